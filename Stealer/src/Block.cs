/*
 * A Block is one building piece, held as a rectangle plus the measurements used to draw it. Only a
 * fallingbuilding reacts to Collisioned. After that call, each Update first shakes the block
 * sideways for a short time and then moves it down on every call. Until Collisioned has been
 * called, Update changes nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Stealer
{
    public class Block
    {
        /// <summary>
        /// Of these types, only fallingbuilding changes behaviour here; all others ignore
        /// Collisioned.
        /// </summary>
        public enum BlockType { simpleBuilding, LedgeBuilding, windowedBuilding, fallingbuilding, girders, brownfancy };
        public Block.BlockType type;

        public bool active = true;

        /// <summary>
        /// Position and size of the block; Update moves its X while shaking and its Y while
        /// falling.
        /// </summary>
        public Rectangle rectangle;

        public int outlinesWidth;
        public int topHeight;
        public int topWidth;
        public int roofHeight;
        public int windowWidth;
        public int windowHeight;
        public int windowsCount;
        public int numberOfWindowsH;
        public List<bool> lit = new List<bool>();

        //Falling Building
        bool falling = false;
        /// <summary>
        /// Total time spent shaking. Once it reaches shakingDuration, the shaking ends and falling
        /// begins.
        /// </summary>
        float durationTimer = 0;
        float shakingTimer = 0;
        /// <summary>
        /// At 60 updates per second, timeDelta is about 0.0167, so shaking lasts about 33 updates,
        /// with a sideways step roughly every 5 updates.
        /// </summary>
        const float shakingDuration = 0.55f;
        const float shakingSpeedTimer = 0.07f;
        const int fallingSpeed = 2;
        bool shake = true;
        /// <summary>
        /// Alternates between +10 and -10, so an even number of steps returns the block to its
        /// start X and an odd number leaves it 10 pixels right.
        /// </summary>
        int shakeDirection = 10;

        //To Fall The Block
        public void Collisioned()
        {
            // Calling this again, or after the block is already falling, has no further effect.
            if (type == BlockType.fallingbuilding)
                falling = true;
        }

        /// <summary>
        /// Falling moves the rectangle 2 pixels per call whatever timeDelta is, so the fall speed
        /// follows the frame rate. Nothing here stops the fall.
        /// </summary>
        public void Update(float timeDelta)
        {
            //If this is a falling block
            if (falling == true)
            {
                //If we are still shaking
                if (shake == true)
                {
                    // Both timers advance only while shaking; after that they stay frozen.
                    durationTimer += timeDelta;
                    shakingTimer += timeDelta;

                    //Stop shaking after sometime
                    if (durationTimer >= shakingDuration)
                        shake = false;

                    //Stop the timer and change shaking direction to right, left, right, left
                    if (shakingTimer >= shakingSpeedTimer)
                    {
                        // The first step moves right by 10, the next back left by 10, and so on.
                        rectangle.X += shakeDirection;
                        shakeDirection *= -1;
                        // The step timer restarts from zero, so leftover time beyond 0.07 is
                        // dropped rather than carried into the next step.
                        shakingTimer = 0;
                    }
                }
                //Fall
                else
                    rectangle.Y += fallingSpeed;
            }
        }
      
    }
}
