/*
 * Shows a fixed help screen of captions and pictures explaining the controls. Pressing A, B, X, Y
 * or Start on the player's controller closes it. If it was opened with a play state, that state is
 * reloaded. If fewer than two game components remain after closing, a new MainMenu is added.
 * LoadContent registers the pictures by name and Draw refers to the same names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using DrateDex;

namespace Stealer
{
    class ControlsMenu : State
    {
        /// <summary>
        /// Stays null when the two-argument constructor is used, and then closing does not reload
        /// anything.
        /// </summary>
        PlayState playState;

        public ControlsMenu(Game game,DrateDex.ATexture textures):base(game,textures)
        {
        }

        public ControlsMenu(Game game,PlayState playstate,DrateDex.ATexture textures) : base(game, textures)
        {
            playState = playstate;
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // These names are the keys the Draw calls use; a name added here but spelled
            // differently in Draw would not match.
            textures.Add(@"jump");
            textures.Add(@"double jump");
            textures.Add(@"slidingControl");
            textures.Add(@"boost");
            textures.Add(@"slowingControls2");
            textures.Add(@"knives");
            textures.Add(@"walljump1");
            textures.Add(@"walljump2");
            textures.Add(@"walljump3");
            // Starts the fade in each time the screen loads.
            BaseGame.fade.CurrentState = DrateDex.Fade.FadeStates.In;
        }

        public override void Update(GameTime gameTime)
        {
            if (controller.ButtonPressedFrame(Buttons.A, BaseGame.playerConnectedController) ||
                controller.ButtonPressedFrame(Buttons.B, BaseGame.playerConnectedController) ||
                controller.ButtonPressedFrame(Buttons.X, BaseGame.playerConnectedController) ||
                controller.ButtonPressedFrame(Buttons.Y, BaseGame.playerConnectedController) ||
                controller.ButtonPressedFrame(Buttons.Start, BaseGame.playerConnectedController))
            {
                // Removing this screen first means the count checked below no longer includes it.
                Game.Components.Remove(this);
                if (playState != null)
                {
                    // The play state that opened this screen is reloaded before control returns to
                    // it.
                    playState.Reload();
                }

                // With this screen removed, a count of zero or one leads to a new MainMenu. When
                // two or more components remain, nothing is added and control stays with them.
                if (Game.Components.Count < 2)
                {
                    MainMenu menu = new MainMenu(Game,textures);
                    Game.Components.Add(menu);
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Captions are laid out at fixed pixel positions in three columns (x around 200, 640
            // to 670, and 1060 to 1100) and three rows (y 0, 240 and 410 to 480).
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            text.Draw("Use A Button to jump",new Vector2(200,0));
            text.Draw("Press A two times \n  for double jump",new Vector2(670,0));
            text.Draw("Use RT button to slide",new Vector2(1060,0));
            text.Draw("Use RB to boost when\n you have full energy",new Vector2(200,240));
            text.Draw("Use LB to slow down when\n      slowing bar is full",new Vector2(640,240));
            text.Draw("Use X Button to \n  throw knives",new Vector2(1100,240));
            text.Draw("To perform wall jump :",new Vector2(630,410),Color.Red);
            text.Draw("First jump toward\n     the building",new Vector2(200,470));
            text.Draw("       Then hold the \nleft on d-pad or left stick", new Vector2(535, 480));
            text.Draw(" Then hold the right on d-pad or\nleft stick to jump off the billboard", new Vector2(930, 480));

            // Each picture is drawn under its caption. The arguments follow the pattern x, y,
            // width, height, and every call sits between Begin and End.
            textures.Draw(@"double jump", 700, 90, 210, 130);
            textures.Draw(@"slidingControl", 1110, 90, 230, 130);
            textures.Draw(@"jump", 260, 90, 200, 130);
            textures.Draw(@"boost", 260, 330, 200, 130);
            textures.Draw(@"slowingControls2", 690, 330, 300, 50);
            textures.Draw(@"knives", 1130, 330, 180, 110);
            textures.Draw(@"walljump1", 250, 550, 180, 110);
            textures.Draw(@"walljump2", 620, 555, 180, 110);
            textures.Draw(@"walljump3", 1075, 555, 180, 110);
    
            spriteBatch.End();
            base.Draw(gameTime);
        }

    }
}
