using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DrateDex
{
    /// <summary>
    /// Same frame stepping as AAnimateTexture, but timed by the caller's timeDelta. An ended
    /// non-looping animation stops stepping through playAnimation while Active stays true.
    /// </summary>
    public class AnimateTexture :ITexture
    {
        #region Variables
        
        /// <summary>
        /// The variables above control the animation related features.
        /// </summary>
        public bool Active;
        public bool OnDeactivateRemove;
        float Seconds;
        public float
                     Speed;

        int rowNumber,
                 columnsNumber,
                 rowWidth,
                    columnHeight,
                    currentRow,
                currentColumn,
                texturesNumber;

        public bool playAnimation = true;
        bool
            Continue;
        #endregion


        #region Constructor
        /// <summary>
        /// Used to control the source rectangle.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="rowWidth">The complete width of the texture.</param>
        /// <param name="columnHeight">The complete height of the texture.</param>
        /// <param name="Speed">The Speed of the animation</param>
        /// <param name="Continue">Whether the animation should continue or not.</param>
        /// <param name="Active">Whether the animation is active or not.</param>
        /// <param name="OnDeactivateRemove">Remove Animation On Deactivation</param>
        /// <param name="widthDecrease">The value of decrement in the width part.</param>
        /// <param name="heightDecrease">The value of decrement in the height part.</param>
        /// <param name="texturesNumber">The total number of textures.</param>
        public AnimateTexture(Game game, SpriteBatch SpriteBatch, int rowNumber, int columnsNumber, int rowWidth, int columnHeight, float Speed, bool Continue,
                bool Active, bool OnDeactivateRemove, int widthDecrease, int heightDecrease, int texturesNumber, Texture2D texture) :base(game, SpriteBatch)
        {
            this.Speed = Speed;
            this.rowNumber = rowNumber;
            this.columnsNumber = columnsNumber;
            this.rowWidth = rowWidth;
            this.columnHeight = columnHeight;
            this.Continue = Continue;
            this.Active = Active;
            this.OnDeactivateRemove = OnDeactivateRemove;
            this.SourceWidth = rowWidth;
            this.SourceHeight = columnHeight;
            this.widthDecrease = widthDecrease;
            this.heightDecrease = heightDecrease;
            this.texturesNumber = texturesNumber;
            this.texture = texture;
        }
        #endregion

        /// <summary>
        /// A function to control the frame rate dependent updation.
        /// </summary>
        /// <param name="timeDelta">The time elapsed since the last update.</param>
        public void Update(float timeDelta)
        {
                if (Active)
                    if (playAnimation)
                    {
                        // At most one frame per call, because time beyond Speed is dropped: with
                        // Speed 0.05 and a timeDelta of 0.12, only one frame advances.
                        Seconds += timeDelta;
                        if (Seconds >= Speed)
                        {
                            Seconds = 0;
                            
                            //change the current row by one
                            currentRow += 1;
                            if (currentRow == rowNumber)        //if the number of frames is exceeded
                            {
                                currentRow = 0;
                                currentColumn += 1;

                                if (currentColumn == columnsNumber) //if the animation is over
                                {
                                    // Active stays true, so draw() keeps showing the last frame.
                                    if (!Continue)    //then turn the animation off if continueing
                                                //is false.
                                        this.playAnimation = false;
                                    else
                                        this.ResetFrames();
                                }
                            }

                            //currentColumns * rowNumber + currentRow = current number 
                            //of frame
                            if (GetCurrentFrame() == texturesNumber)
                                if (!Continue)
                                    this.playAnimation = false;
                                else
                                    this.ResetFrames();

                            //an animation that has ended stays on its last frame
                            if (playAnimation)
                            {
                                // Updated only while stepping, so an ended animation keeps its
                                // last drawn frame.
                                SourceX = rowWidth * currentRow;
                                SourceY = columnHeight * currentColumn;
                            }
                        }
                    }
        }
        /// <summary>
        /// Inactive instances draw nothing.
        /// </summary>
        public void draw()
        {
            if (this.Active)
                this.Draw();
        }
        /// <summary>
        /// Returns the current frmae of the drawable texture.
        /// </summary>
        public int GetCurrentFrame()
        {
            // Row-major index, e.g. rowNumber 4, column 2, row 1 give 9.
            return (currentColumn * rowNumber + currentRow);
        }

        /// <summary>
        /// A function to reset the frames.
        /// </summary>
        void ResetFrames()
        {
            // Unlike AAnimateTexture, this also clears Seconds. It does not set playAnimation back
            // to true.
            currentColumn = 0;
            currentRow = 0;
            this.Seconds = 0;
        }

        public void DeActive()
        {
            // playAnimation is left as it is.
            this.Active = false;
            ResetFrames();
        }
    }
}
