using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Stealer
{
    /// <summary>
    /// A constraint, which breaks when collided with so will need to be repaired.
    /// </summary>
    public class Constraint : Health
    {
        public enum ConstraintType { chequeOne, chequeTwo, key, dish };//Type of constraint.  All but Key will need repairing - Key isn't a constraint immediately but once off the ground becomes a constraint.

        public ConstraintType type;
        private const float speedTo = 100;
        Color constColor;//Color of the constraint.

        public Constraint()
        {
            // The index is copied once at construction, so later changes to
            // BaseGame.Me.gamepadIndex do not reach this constraint.
            gamepadConnected = BaseGame.Me.gamepadIndex;
        }
        public ushort gamepadConnected;
        public override void Update(float timeDelta)
        {
            base.Update(timeDelta);
            if (active)
            {
                rectangle.Y -= (int)(Math.Sin(timestamp * 0.3) * 0.5);
            }
            BreakConstraint();
        }
        
        private const float gameTime = 0.0166666675f;

        /// <summary>
        /// Moves the constraint to a point so that world will appear.
        /// </summary>
        /// <param name="point"></param>
        public override void MoveToPoint(float point)
        {
            // The cast truncates toward zero, so any fraction of a pixel is dropped on every call.
            rectangle.X += (int)point;
        }

        public void BreakConstraint()
        {
            // A key never breaks here. Any other type breaks while it is touched and Y is held,
            // and once deactive is set this check no longer passes.
            if ((type != ConstraintType.key && beingTouched && BaseGame.Me.inputs.buttons[Buttons.Y]) && !deactive)
            {
                if (beingTouched)
                {
                    if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer)
                    {
                        deactive = true;
                    }
                    else
                    {
                        deactive = true;
                    }
                }
            }
        }
    }
}
