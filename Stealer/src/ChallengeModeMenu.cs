/*
 * Runs the menu shown before challenge mode. Each frame it checks four gamepads, and the keyboard
 * on the pass for pad 0. Up and down move a highlight that wraps around three entries. A confirm
 * press records which pad confirmed, then replaces this component with the chosen screen. Draw
 * centres each entry on x 780 and shows the highlighted one in orange.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using DrateDex;
namespace Stealer
{
    class ChallengeModeMenu:State
    {
        /// <summary>
        /// Index into menuChoices of the highlighted entry. Both up and down wrap it, so it stays
        /// in 0..Length-1.
        /// </summary>
        private int choosed = 0;
        private string[] menuChoices = { "Start challenge mode", "Highscores","Back" };
        public ChallengeModeMenu(Game game,ATexture textures)
            : base(game,textures)
        {

        }

        protected override void LoadContent()
        {
            base.LoadContent();
            textures.Add("menu");
            textures.Add("menusquare");
        }
        public override void Update(GameTime gameTime)
        {
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            BaseGame.fade.Update(ref delta);
            // Pads 0 to 3 are checked in the same frame, so presses on two pads in one frame both
            // take effect. Keys are checked only when i is 0, so one key press is counted once.
            for (int i = 0; i < 4; i++)
            {
                if (controller.ButtonPressedFrame(Buttons.DPadDown,i)||controller.ButtonPressedFrame(Buttons.LeftThumbstickDown,i)||(i == 0 && AKeyboard.KeyPressedFrame(Keys.Down)))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    // The modulo wraps down-presses from the last entry (index 2) back to 0.
                    choosed = (choosed + 1) % menuChoices.Length;
                }
                if (controller.ButtonPressedFrame(Buttons.DPadUp,i) || controller.ButtonPressedFrame(Buttons.LeftThumbstickUp, i)||(i == 0 && AKeyboard.KeyPressedFrame(Keys.Up)))
                {
                    BaseGame.Me.sound.Play("MenuMove");
                    choosed--;
                    if (choosed < 0)
                        choosed = menuChoices.Length - 1;
                }
                if (controller.ButtonPressedFrame(Buttons.A, i) || controller.ButtonPressedFrame(Buttons.B, i)||controller.ButtonPressedFrame(Buttons.X, i)||(i == 0 && AKeyboard.KeyPressedFrame(Keys.Enter)))
                {
                    BaseGame.Me.sound.Play("MenuSelect");
                    // The pad that confirmed is stored globally, so later states read input from
                    // that pad.
                    BaseGame.playerConnectedController = i;
                    // Indices follow menuChoices: 0 starts challenge mode, 1 opens highscores, 2
                    // returns to the main menu.
                    if(choosed==2)
                    {
                        Game.Components.Remove(this);
                        MainMenu menu = new MainMenu(Game, textures);
                        Game.Components.Add(menu);
                    }
                    else if (choosed == 0)
                    {
                        Game.Components.Remove(this);
                        ChallengeMode challengeMode = new ChallengeMode(Game, textures);
                        // This branch hands the new state to BaseGame.ActiveGameState instead of
                        // adding it to Game.Components directly.
                        BaseGame.Me.ActiveGameState<ChallengeMode>(challengeMode, BaseGame.gameStates.ChallengeMode); 
                        
                    }
                    else
                    {
                       Game.Components.Remove(this);
                       Highscore highscore = new Highscore(Game, textures);
                       Game.Components.Add(highscore); 
                    }
                }
                else if (controller.ButtonPressedFrame(Buttons.Back,i))
                {
                    // Back on any pad leaves for the main menu the same way as choosing entry 2.
                    Game.Components.Remove(this);
                    MainMenu menu = new MainMenu(Game, textures);
                    Game.Components.Add(menu);
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            textures.Draw("menu",0,0,1550,648);
            textures.Draw("menusquare", 600, 140);
            // The count 3 matches menuChoices. Each entry is centred on x 780 by subtracting half
            // its measured width. Rows are 100 pixels apart from y 190, e.g. entry 2 is at y 390.
            for (int i = 0; i < 3; i++)
            {
                if (choosed == i)
                    menuText.Draw(menuChoices[i], new Vector2(
                        780 - (menuText.Font.MeasureString(menuChoices[i]) / 2).X,190 + i * 100), Color.Orange);
                else
                    menuText.Draw(menuChoices[i], new Vector2(
                    780 - (menuText.Font.MeasureString(menuChoices[i]) / 2).X, 190 + i * 100), Color.White);
            }
            // The fade is drawn after the menu so it lies over it.
            BaseGame.fade.draw();
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
