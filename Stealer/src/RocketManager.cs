using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Stealer
{
    /// <summary>
    /// Holds all the rockets in the game
    /// </summary>
    public class RocketManager : Manager
    {
        /// <summary>
        /// Rockets are kept in the order they were added.
        /// </summary>
        List<Rocket> rockets = new List<Rocket>();

        ATexture textures;
        public static RocketManager Me;

        Texture2D texture;

        private int playerNumber;//Number of the player on the current screen

        public RocketManager(ATexture textures)
        {
            this.textures = textures;
            textures.Add("rocket");
            texture = textures.GetTexture("rocket");
            // Me refers to the most recently constructed manager, so a later instance replaces an
            // earlier one.
            Me = this;
        }

        public RocketManager(ATexture textures,int PlayerNumber)
        {
            this.textures = textures;
            textures.Add("rocket");
            texture = textures.GetTexture("rocket");
            Me = this;
            // Each added rocket copies this number as its gamepad index; the other constructor
            // leaves it 0.
            playerNumber = PlayerNumber;
        }

        public override void Add(Vector2 position)
        {
            Rocket rocket = new Rocket();
            // The spawn point becomes the top-left corner of an 80 by 200 box.
            rocket.rectangle = new Rectangle((int)position.X,(int)position.Y,80,200);
            rocket.position = new Vector2(position.X,position.Y);//Create vector of position so the rocket doesn't crash when moving to point
            rocket.gamepadNum = playerNumber;
            rockets.Add(rocket);
            base.Add(position);
        }

        /// <summary>
        /// Moves the rockets to a certain point so there the world appears. Rockets out of the screen are removed.
        /// </summary>
        /// <param name="point"></param>
        public void MoveToPoint(float point)
        {
            for (int i = 0; i < rockets.Count; i++)
            {
                rockets[i].MoveToPoint(point);

                // This removes rockets less than 200 pixels ahead of the player. The decrement
                // keeps the element that shifts into slot i from being skipped.
                if (rockets[i].rectangle.X - 200 < Player.Me.GetPosition().X)
                {
                    rockets.Remove(rockets[i]);
                    i--;
                }
            }
        }

        /// <summary>
        /// Update to check the rockets collision and calculate their velocity.  Will then choose what sounds to play.
        /// </summary>
        /// <param name="timeDelta"></param>
        public void Update(float timeDelta)
        {
            //Check collision
            foreach (Rocket rocket in rockets)
            {
                if (rocket.active)
                {
                    rocket.Update(timeDelta);

                    // An inactive rocket is no longer updated, so its rumble is stopped here.
                    if (rocket.rectangle.X + rocket.rectangle.Width + 200 < 0)//If passed player
                    {
                        rocket.active = false;
                        if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer)
                        {
                            Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)rocket.gamepadNum, 0, 0);
                        }
                        else
                        {
                            Microsoft.Xna.Framework.Input.GamePad.SetVibration((PlayerIndex)BaseGame.playerConnectedController, 0, 0);
                        }
                    }
                }
            }
        }

        public void Draw()
        {
            foreach (Rocket rocket in rockets)
            {
                // Rockets whose top is at or above -200 are not drawn.
                if (rocket.rectangle.Y > -200)
                {
                    if (rocket.crashed)
                    {
                        // The texture holds two frames side by side. Crashed rockets use the right
                        // half, drawn offset by 166 and 200 pixels.
                        textures.Draw("rocket", rocket.rectangle.X + 166, rocket.rectangle.Y + 200, rocket.rectangle.Width, rocket.rectangle.Height, texture.Width / 2, 0, texture.Width / 2, texture.Height, Color.White, 0f, 3f);
                    }
                    else
                    {
                        textures.Draw("rocket", rocket.rectangle.X, rocket.rectangle.Y, rocket.rectangle.Width, rocket.rectangle.Height, 0, 0, texture.Width / 2, texture.Height, Color.White);
                    }
                }
            }
        }

        public List<Rocket> GetRockets()
        {
            // This is the live list, so changes made by callers affect the manager.
            return rockets;
        }

    }
}
