/*
 * Shows the intro splash with two lines of text. On load it starts the menu music and fades in.
 * Draw counts time, and after 3 seconds it switches the fade to Out. Update waits for that fade to
 * end and then replaces this component with MainMenu. In trial mode the intro is left on the first
 * Update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using DrateDex;
using Microsoft.Xna.Framework.Input;

namespace Stealer
{
    public class GameIntro : State
    {
        public GameIntro(Game game, ATexture textures)
            : base(game, textures)
        { }
        protected override void LoadContent()
        {
            BaseGame.Me.sound.PlayCue("ThiefEscapeMenu");
            base.LoadContent();
            textures.Add("intro");
            BaseGame.fade.CurrentState = Fade.FadeStates.In;
        }
        public override void Update(GameTime gameTime)
        {
            // Trial mode skips both the fade-out check and the wait for the fade to end.
            if (BaseGame.fade.CurrentState == Fade.FadeStates.Out || Guide.IsTrialMode)
            {
                if (BaseGame.fade.Ended() || Guide.IsTrialMode)
                {
                    // This state is removed before MainMenu is added, so only one menu state is in
                    // the component list.
                    Game.Components.Remove(this);
                    MainMenu mainMenu = new MainMenu(Game, textures);
                    Game.Components.Add(mainMenu);
                }
            }
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            BaseGame.fade.Update(ref timeDelta);
            base.Update(gameTime);
        }
        float timer;
        public override void Draw(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The timer lives in Draw, so the switch to Out depends on Draw being called. After 3
            // seconds the state is set again every frame.
            if (timer >= 3)
                BaseGame.fade.CurrentState = Fade.FadeStates.Out;
            spriteBatch.Begin();
            textures.Draw("intro", 350, 200);
            text.Draw("Visit our website : www.gamestudio.example", new Vector2(520, 550), Color.White, 0, Vector2.Zero);
            text.Draw("There's almost new things", new Vector2(610, 600), Color.White, 0, Vector2.Zero);
            // The fade is drawn last inside the batch, so it covers the picture and the text.
            BaseGame.fade.draw();
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
