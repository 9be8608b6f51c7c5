/*
 * A prompt event that, while active, waits for either of two buttons on the player's controller or
 * for one keyboard key. When one is pressed it clears the single-player event flag, turns itself
 * off and removes itself from EventsManager. The text fields and pictureDrawn are only stored
 * here.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrateDex;

namespace Stealer
{
    public class Event : Enemy
    {
        public bool active = false;

        public string instructions;

        public string coachWords;

        public Buttons DeActiveButton1;

        public Buttons DeActiveButton2;

        public Keys DeActiveKeys;

        public EventsManager.PictureDrawn pictureDrawn = EventsManager.PictureDrawn.None;

        public string writtenWord;
        public int currentCharacter;

        public void Update()
        {
            if (active)
            {
                // The checks fire only on the frame a button or key goes down, so one press
                // dismisses the event once.
                if (controller.ButtonPressedFrame(DeActiveButton1, BaseGame.playerConnectedController) || AKeyboard.KeyPressedFrame(DeActiveKeys) || (controller.ButtonPressedFrame(DeActiveButton2,BaseGame.playerConnectedController)))
                {
                    SinglePlayer.Me.SetEvent(false);
                    active = false;
                    // SinglePlayer is told the event ended before the event is removed from the
                    // manager.
                    EventsManager.Remove(this);
                }
            }
        }
    }
}
