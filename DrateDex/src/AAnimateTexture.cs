using Microsoft.Xna.Framework;

namespace DrateDex
{
    /// <summary>
    /// Steps through a sprite sheet one cell at a time. currentRow walks across the rowNumber cells
    /// of a row and sets SourceX; then currentColumn moves down one and sets SourceY.
    /// </summary>
    public class AAnimateTexture
    {
        #region Variables

        /// <summary>
        /// The variables above control the animation related features.
        /// </summary>
        const float constantFrame = 1 / 60f;
        public bool Active;
        public bool OnDeactivateRemove;
        float Seconds;
        public float
                     Speed;
        public int
                    rowNumber,
                 columnsNumber,
                 rowWidth,
                    columnHeight,
                    currentRow,
                currentColumn,
                texturesNumber;

        bool
            Continue;
        #endregion

        /// <summary>
        /// False pauses stepping without deactivating; the counters and Seconds are kept.
        /// </summary>
        public bool playAnimation = true;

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
        public AAnimateTexture(int rowNumber, int columnsNumber, int rowWidth, int columnHeight, float Speed, bool Continue,
                bool Active, bool OnDeactivateRemove, int widthDecrease, int heightDecrease, int texturesNumber)
        {
            this.Speed = Speed;
            this.rowNumber = rowNumber;
            this.columnsNumber = columnsNumber;
            this.rowWidth = rowWidth;
            this.columnHeight = columnHeight;
            this.Continue = Continue;
            this.Active = Active;
            this.OnDeactivateRemove = OnDeactivateRemove;
            // The source size starts as one cell; AAnimatorManager passes the sheet size divided
            // by the cell counts.
            this.SourceWidth = rowWidth;
            this.SourceHeight = columnHeight;
            this.widthDecrease = widthDecrease;
            this.heightDecrease = heightDecrease;
            this.texturesNumber = texturesNumber;
        }
        /// <summary>
        /// A function to control the frame rate dependent updation.
        /// </summary>
        /// <param name="gameTime">The object which contains all the game time details.</param>
        public int SourceHeight;
        public int SourceWidth;
        public int widthDecrease;
        public int heightDecrease;
        public Vector2 position;
        /// <summary>
        /// AAnimatorManager passes the layer to drawing only when rotation is not zero.
        /// </summary>
        public int layer = 1;
        public Color color = Color.White;
        public float rotation;
        
        /// <summary>
        /// The X position of the source rectangle.
        /// </summary>
        public int SourceX;
        /// <summary>
        /// The Y position of the source rectangle.
        /// </summary>
        public int SourceY;
        public void Update(GameTime gameTime)
        {
            if (Active)
                if (playAnimation)
                {
                    Seconds += constantFrame;
                    if (Seconds >= Speed)
                    {
                        // Time beyond Speed is dropped, so each step waits a full Speed again.
                        Seconds = 0;

                        //change the current row by one
                        currentRow += 1;
                        if (currentRow == rowNumber)        //if the number of frames is exceeded
                        {
                            currentRow = 0;
                            currentColumn += 1;

                            // At the end of a non-looping sheet the counters stay past the grid
                            // (column = columnsNumber), and the Active check below keeps the last
                            // drawn frame.
                            if (currentColumn == columnsNumber) //if the animation is over
                            {
                                if (!Continue)    //then turn the animation off if continueing
                                    //is false.
                                    Active = false;
                                else
                                    ResetFrames();
                            }
                        }

                        //currentColumns * rowNumber + currentRow = current number 
                        //of frame
                        if ((currentColumn * this.rowNumber + currentRow) == texturesNumber)
                            if (Continue)
                                this.ResetFrames();
                            else
                                Active = false;

                        //an animation that has ended stays on its last frame
                        if (Active)
                        {
                            // The texturesNumber check above ends a sheet that has fewer frames
                            // than cells. With 3 by 3 cells and 7 textures it stops or loops when
                            // the index reaches 7 (column 2, row 1).
                            SourceX = rowWidth * currentRow;
                            SourceY = columnHeight * currentColumn;
                        }
                    }
                }
        }
        /// <summary>
        /// Moves the source rectangle at once, even while inactive or paused; Seconds is kept.
        /// </summary>
        public void SetFrame(int row, int column)
        {
            this.currentRow = row;
            this.currentColumn = column;
            SourceX = rowWidth * currentRow;
            SourceY = columnHeight * currentColumn;
        }
        /// <summary>
        /// A function to reset the frames.
        /// </summary>
        void ResetFrames()
        {
            // Counters only; SourceX and SourceY keep their old values until Update next steps a
            // frame.
            currentColumn = 0;
            currentRow = 0;
        }

        /// <summary>
        /// A function to reset the texture and the other
        /// variables.
        /// </summary>
        public void ResetTexture()
        {
            this.ResetFrames();
            this.Seconds = 0;
        }

        /// <summary>
        /// Unlike setting Active directly, this also rewinds the counters. With OnDeactivateRemove
        /// set, AAnimatorManager drops it on its next Update.
        /// </summary>
        public void DeActive()
        {
            this.Active = false;
            ResetFrames();
        }
    }
}
