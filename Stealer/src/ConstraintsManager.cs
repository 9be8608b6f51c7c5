using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Stealer
{
    /// <summary>
    /// Manages the constraints in the game.
    /// </summary>
    public class ConstraintsManager : Manager//Constraints are anything that has a rotation when drawn
    {
        const int width = 31;
        const int height = 39;
        ATexture textures;
        public float speed;

        public static ConstraintsManager Me { get; set; }
        public List<Constraint> constraints = new List<Constraint>();

        public ConstraintsManager(ATexture textures)
        {
            this.textures = textures;

            // Me always refers to the most recently constructed manager.
            Me = this;
        }

        /// <summary>
        /// Moves the constraint to a certain point so the world can travel.
        /// </summary>
        /// <param name="point"></param>
        public void MoveToPoint(float point)
        {
            for (int i = 0; i < constraints.Count; i++)
            {
                constraints[i].rectangle.X += (int)point;
            }
        }

        public override void Add(Vector2 position)
        {
            Constraint constraint = new Constraint();
            constraint.rectangle.X = (int)position.X;
            // Every constraint added here is a dish, placed 5 pixels below the requested point and
            // sized 37x45.
            constraint.rectangle.Y = (int)position.Y + 5;
            constraint.rectangle.Width = 37;
            constraint.rectangle.Height = 45;
            constraint.type = Constraint.ConstraintType.dish;
            constraints.Add(constraint);
            // The texture is registered under the type name, which Draw uses as the lookup key.
            textures.Add(constraint.type.ToString());
            base.Add(position);
        }

        public List<Constraint> GetConstraints()
        {
            return constraints;
        }

        /// <summary>
        /// Update to change the rotation of the constraints and have the effect of a floating balloon go up and down.
        /// </summary>
        /// <param name="timeDelta"></param>
        public void Update(ref float timeDelta)
        {
            speed = ScrollingLevel.Me.speed;
            // The speed is converted once per frame so every constraint shifts by the same whole
            // number of pixels. Convert.ToInt32 rounds to nearest, so a speed of 300 at 0.0166 s
            // gives 5.
            int totalSpeed = Convert.ToInt32(speed * timeDelta);

            for (int i = 0; i < constraints.Count; i++)
            {
                constraints[i].rectangle.X -= totalSpeed;

                constraints[i].Update(timeDelta);
                // A constraint is removed once it is fully past the left edge. Stepping i back
                // keeps the item that slid into slot i from being skipped.
                if (constraints[i].rectangle.X + constraints[i].rectangle.Width < 0)
                {
                    constraints.RemoveAt(i);
                    i--;
                }
            }
        }
        /// <summary>
        /// Draws all the constraints.
        /// </summary>
        public void Draw()
        {
            for (int i = 0; i < constraints.Count; i++)
            {
                if (CollisionManager.OnScreen(constraints[i].rectangle))
                {
                    if (!constraints[i].active)//If constraint is a dish that hasn't been picked up
                    {
                        // Inactive constraints are drawn at their horizontal centre with their
                        // color and rotation. Active ones are drawn at their corner, white and
                        // unrotated.
                        textures.Draw(constraints[i].type.ToString(), constraints[i].rectangle.X + constraints[i].rectangle.Width / 2, constraints[i].rectangle.Y + 5, constraints[i].rectangle.Width, constraints[i].rectangle.Height, constraints[i].color, constraints[i].rotation, 7);
                    }
                    else//Ohters called cheques, etc
                    {
                        textures.Draw(constraints[i].type.ToString(), constraints[i].rectangle.X, constraints[i].rectangle.Y, constraints[i].rectangle.Width, constraints[i].rectangle.Height, Color.White, 0, 1);
                    }
                }
            }
        }
    }
}
