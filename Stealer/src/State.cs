/*
 * Provides the base for game screens: a drawable component that holds the shared texture set, the
 * sprite batch and two text renderers. LoadContent takes the sprite batch from BaseGame and
 * rebuilds the shared fade and the fonts for a 1920×1080 target. SetFade and Reload act on the
 * fade instance kept on BaseGame, which every state shares.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrateDex;

namespace Stealer
{
    public class State : DrawableGameComponent
    {
		/// <summary>
		/// The fixed design resolution is passed to the fade and text renderers for scaling.
		/// </summary>
		private const int targetScreenWidth = 1920;
		private const int targetScreenHeight = 1080;
        protected SpriteBatch spriteBatch;         // The sprite batch.
        public AText text;          // The sprite font draing the this state
        protected AText menuText;          // The sprite menu draing the this state
        protected ATexture  textures;
        		
		public State(Game game, ATexture textures)
            : base(game)
        {
            this.textures = textures;
        }

        /// <summary>
        /// Writes only the alpha of the shared fade's color; 0 clears the dimming.
        /// </summary>
        public void SetFade(byte value)
        {
            BaseGame.fade.color.A = value;
        }

        /// <summary>
        /// Replaces the shared fade with a new one. It uses spriteBatch, which is assigned only in
        /// LoadContent.
        /// </summary>
        public void Reload()
        {
            BaseGame.fade = new Fade(Game, spriteBatch, GraphicsDevice, 3, targetScreenWidth, targetScreenHeight);
        }

        protected override void LoadContent()
        {
            // spriteBatch must be assigned before the Fade and AText constructors below, because
            // both receive it.
            spriteBatch = BaseGame.spriteBatch;
            BaseGame.fade = new Fade(Game, spriteBatch, GraphicsDevice, 3, targetScreenWidth, targetScreenHeight);
            text = new AText(Game.Content, "Font", spriteBatch, targetScreenWidth, targetScreenHeight);
			menuText = new AText (Game.Content, "usualFont", spriteBatch, targetScreenWidth, targetScreenHeight);
            base.LoadContent();
        }
    }
}
