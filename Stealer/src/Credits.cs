/*
 * Runs the credits screen, which scrolls a column of credits upward over time and then hands
 * control back to the main menu. Entering it plays the menu cue, stops the escape sound and starts
 * a fade-in. Each Update moves the shared vertical offset up, and Draw places the logo and every
 * text line relative to that offset. The screen ends when the offset passes its limit or the
 * player presses Start or B; it then removes itself from the game components and adds a new
 * MainMenu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using DrateDex;

namespace Stealer
{
    class Credits : State
    {
        /// <summary>
        /// Scroll speed in pixels per second.
        /// </summary>
        const int movingSpeed = 50;
        /// <summary>
        /// Vertical offset shared by every drawn element; it starts below the visible area and
        /// decreases each frame.
        /// </summary>
        float yPosition = 700;

        string[] thanksNames = new string[]{
            "Dana Fox",
            "Evan Cole",
            "Nora Blake",
            "Ian Price",
            "Omar Wells",
            "Rita Lane",
            "Leo Lane",
            "Max Stone"
        };

        public Credits(Game game, ATexture textures)
            : base(game, textures)
        {
        }

        protected override void LoadContent()
        {
            BaseGame.Me.sound.PlayCue("ThiefEscapeMenu");
            BaseGame.Me.aSound.Stop("ThiefEscape.wav");
            base.LoadContent();

            textures.Add("intro");

            BaseGame.fade.CurrentState = DrateDex.Fade.FadeStates.In;
        }

        public override void Update(GameTime gameTime)
        {

            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            yPosition -= movingSpeed * timeDelta;
            // At 50 pixels per second, going from 700 to below -1700 takes 2400 / 50 = 48 seconds.
            if (yPosition < -1700 || controller.ButtonPressed(Buttons.Start, BaseGame.playerConnectedController) || controller.ButtonPressedFrame(Buttons.B, BaseGame.playerConnectedController))
            {
                // Removing this component before adding the menu leaves only one of the two
                // screens registered.
                Game.Components.Remove(this);
                MainMenu m = new MainMenu(Game, textures);
                Game.Components.Add(m);
            }

            // The fade advances with the same frame time as the scroll.
            BaseGame.fade.Update(ref timeDelta);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            // Every text offset below is measured from the logo's top edge, so the whole column
            // moves as one block.
            textures.Draw("intro", 350, yPosition);

            text.Draw("Programmer : ", new Vector2(730, yPosition + 300));
            text.Draw("Sam Carter", new Vector2(745, yPosition + 330));
            text.Draw("Pixel Artist : ", new Vector2(735, yPosition + 450));
            text.Draw("Alex Morgan", new Vector2(725, yPosition + 480));
            text.Draw("Music and SFX : ", new Vector2(715, yPosition + 600));
            text.Draw("Chris Lane", new Vector2(720, yPosition + 630));
            text.Draw("www.music-site.example", new Vector2(690, yPosition + 660));
            text.Draw("Special thanks to : ", new Vector2(705, yPosition + 750));
            for (int i = 0; i < thanksNames.Length; i++)
            {
                // Each name is centred on x = 830 by subtracting half its measured width, so a
                // 100-pixel-wide name starts at 780; rows are 30 pixels apart, beginning 780 below
                // the offset.
                text.Draw(thanksNames[i], new Vector2(830 - text.Font.MeasureString(thanksNames[i]).X / 2, yPosition + 780 + (i * 30)));
            }
            text.Draw("Visit our website : www.studio.example", new Vector2(580, yPosition + 1060), Color.Orange);

            BaseGame.fade.draw();
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
