/*
 * Ending screen that shows the closing story while the shared fade fades in, switches the fade to
 * out once that finishes, and when fading out ends swaps itself for a Credits screen in the game's
 * component list.
 */
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Stealer
{
    /// <summary>
    /// Screen shown when the game is won.  Tells the ending story, then fades out to the credits.
    /// </summary>
    class Won : State
    {
        const string WonText = "After the heist, he went on to become the richest and most notorious thief \nof the modern era. Combining his skill and wit, and of course a little\nbribery along the way, he was able to evade the authority for several years.\nHowever, one day, when he was ironically caught speeding, his identity was\ndiscovered, and he wound up in prison. But of course, his escape tactics he \npicked up over the years came into play, and he escaped with ease. Now he's\nchanged his ways - Well, he's changed his name, and the color of his baseball \ncap.He's now just a runner, winning marathons and collecting prize money.\nStill a stealer at heart though - He never gets less than first place.";

        public Won(Game game, ATexture textures)
            : base(game, textures)
        {
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // Puts the shared fade into its In state with these speeds; Draw relies on that to
            // step through In, then Out.
            BaseGame.fade.alphaSpeed = 1;
            BaseGame.fade.AlphaChangeDuration = 0.05f;
            BaseGame.fade.CurrentState = Fade.FadeStates.In;
        }

        public override void Update(GameTime gameTime)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The fade is advanced here, while its state changes are made in Draw.
            BaseGame.fade.Update(ref timeDelta);
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the story text.  Fades in, then fades out and moves on to the credits.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // Drawn before the fade in an Immediate batch, so the fade overlay lands on top of the
            // text.
            menuText.Draw(WonText, new Vector2(250, 150));

            // The fade is only drawn while the game holds fewer than three components.
            if (Game.Components.Count < 3)
            {
                BaseGame.fade.draw();
            }

            if (BaseGame.fade.CurrentState == Fade.FadeStates.In)
            {
                if (BaseGame.fade.Ended())
                {
                    BaseGame.fade.CurrentState = Fade.FadeStates.Out;
                }
            }
            else if (BaseGame.fade.Ended())
            {
                Credits credits = new Credits(Game, textures);
                Game.Components.Add(credits);
                // Credits is added before this screen removes itself, so the switch happens within
                // this one Draw call.
                Game.Components.Remove(this);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
