/*
 * Builds a side-scrolling level out of foreground building blocks and background blocks, scrolls
 * them each frame and draws them. AddBlock and AddBackGroundBlock fill two lists, taking sizes
 * from textures loaded through the shared ATexture. AddEndBuilding then places a board and an end
 * building just past the rightmost block and sets levelLength. Update moves blocks left by speed
 * times the time step, moves the background at half that rate, and deactivates blocks far off the
 * left edge; MoveToPoint shifts by a fixed amount instead. Draw and DrawBGBlocks render only
 * active, on-screen pieces, with a different layout for each building type.
 */
#region

using System;
using System.Collections.Generic;
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Stealer
{
    /// <summary>
    ///     Builds the level and holds all that is needed to draw its buildings.
    /// </summary>
    public class ScrollingLevel
    {
        private const int verticalWindow = 9;
        private const int buildingHeight = 0;
        /// <summary>
        /// Width and height of the collision box that GetEndBuildRect returns for the end building.
        /// </summary>
        private const int endBuildWidth = 364;
        private const int endBuildHeight = 618;

        /// <summary>
        /// Foreground buildings in the order they were added. The constructor replaces this list
        /// with one that has a capacity of 1000.
        /// </summary>
        public List<Block> blocks = new List<Block>();
        /// <summary>
        /// Background blocks. Update scrolls them at half the foreground distance, and DrawBGBlocks
        /// expects them in left-to-right order.
        /// </summary>
        public List<BlockBG> blocksBG = new List<BlockBG>();
        private readonly ATexture textures;
        /// <summary>
        /// Horizontal (20) and vertical (30) gap added after each window of a standard building. It
        /// is used both when sizing window grids in AddBlock and when placing them in Draw.
        /// </summary>
        private Vector2 windowsOffset = new Vector2(20, 30);
        /// <summary>
        /// Scroll rate. Update subtracts speed times timeDelta from X, so a positive value moves
        /// the level left. InverseDirection flips its sign.
        /// </summary>
        public float speed;

        /// <summary>
        /// Running total of horizontal scroll. Update lowers it by each frame's distance and
        /// MoveToPoint raises it by the given point.
        /// </summary>
        public float moved;
        /// <summary>
        /// Seed for the lit-window pattern, carried over from block to block. The pattern of each
        /// block therefore depends on how many windows were generated before it.
        /// </summary>
        private int generateRandom;

        /// <summary>
        /// Takes the texture store, the initial speed, and the design resolution that back-buffer
        /// pixels are scaled against.
        /// </summary>
        public ScrollingLevel(ATexture textures, float speed, GraphicsDevice device, float wantedWidth,
            float wantedHeight)
        {
            this.textures = textures;
            this.speed = speed;
            // Publishes this instance through the static Me, so the most recently constructed
            // level is the one other code reaches.
            Me = this;
            moved = 0;
            // Ratio of back-buffer pixels to design units, used to map a block's position into the
            // background render target. A 1920-wide back buffer with wantedWidth 1280 gives 1.5.
            xOffset = device.PresentationParameters.BackBufferWidth/wantedWidth;
            yOffset = device.PresentationParameters.BackBufferHeight/wantedHeight;
            blocks = new List<Block>(1000);
        }

        public static ScrollingLevel Me { get; set; }

        /// <summary>
        /// Set by AddEndBuilding to the end building's X at the moment it is placed. Later
        /// scrolling does not update it.
        /// </summary>
        public float levelLength { get; set; }
        /// <summary>
        /// Stays at this placeholder until AddEndBuilding sets it. Update and MoveToPoint still
        /// move it before that call.
        /// </summary>
        private Vector2 endBuildingPos = new Vector2(-1700, 0);
        private Vector2 boardPos = new Vector2(-1700, 0);
        float xOffset;
        float yOffset;
        Texture2D windowTex;
        Texture2D litWindowTex;
        Texture2D windowedBuildingWindow;
        /// <summary>
        /// Gates the drawing of the board and the end building in Draw.
        /// </summary>
        private bool endBuildingAdded;


        /// <summary>
        /// Records a background block at (x, y). Its width comes from the texture named after its
        /// type, which is loaded here if needed.
        /// </summary>
        public void AddBackGroundBlock(int x, int y, BlockBG.BlockType type)
        {
            var block = new BlockBG();
            block.position.X = x;
            block.position.Y = y;
            block.type = type;
            block.width = textures.Add(type.ToString()).Width;
            blocksBG.Add(block);
        }

        /// <summary>
        /// Needs at least one block. With an empty list, reading blocks[0] throws. The rightmost
        /// block is the one with the largest X; on ties the first one wins.
        /// </summary>
        public void AddEndBuilding()
        {
            //find the last building
            int lastIndex = 0;
            for (var i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].rectangle.X > blocks[lastIndex].rectangle.X)
                {
                    lastIndex = i;
                }
            }

            //add the end building's textures
            textures.Add("end1");
            textures.Add("end2");
            var board = textures.Add("boards");
            //set the positions
            boardPos.X = blocks[lastIndex].rectangle.X + blocks[lastIndex].rectangle.Width;
            boardPos.Y = blocks[lastIndex].rectangle.Y - 10;

            // The end building overlaps the board by 110 and sits 280 above it. With a 500-wide
            // board texture and the board at (5800, 290), it lands at (6190, 10).
            endBuildingPos.X = boardPos.X + board.Width - 110;
            endBuildingPos.Y = boardPos.Y - 280;
            endBuildingAdded = true;
            levelLength = endBuildingPos.X;
        }

        /// <summary>
        ///     Gets the rectangle to check collisions with
        /// </summary>
        /// <returns></returns>
        public Rectangle GetEndBuildRect()
        {
            // The box starts endBuildWidth plus 100 to the right of the end building's drawn X and
            // is 364 by 618. With endBuildingPos.X at 6190, its left edge is 6654.
            return new Rectangle((int) endBuildingPos.X + endBuildWidth + 100, (int) endBuildingPos.Y, endBuildWidth,
                endBuildHeight);
        }

        /// <summary>
        ///     Gets the end board (its collider)
        /// </summary>
        /// <returns></returns>
        public Rectangle GetEndBoard()
        {
            // A fixed 400 by 400 box whose top is 100 above the board's Y.
            return new Rectangle((int) boardPos.X, (int) boardPos.Y - 100, 400, 400);
        }

        /// <summary>
        /// Creates a block and derives its drawing measurements from its textures. Later rows and
        /// columns depend on the type: falling buildings and girders, windowed (reflective)
        /// buildings, and every other type as a standard building with a lit-window grid.
        /// </summary>
        public void AddBlock(int x, int y, int width, int height, Block.BlockType type)
        {
            var block = new Block();
            block.rectangle.X = x;
            block.rectangle.Y = y;
            block.rectangle.Width = width;
            block.rectangle.Height = height;
            block.type = type;
            // Only types that have roof and top-corner textures read them here. Falling buildings
            // and girders fill the same fields from other textures further down.
            if (type != Block.BlockType.fallingbuilding && type != Block.BlockType.girders)
            {
                block.roofHeight = textures.Add(type + "roof").Height;
                block.topWidth = textures.Add(type + "TopL").Width;
                block.topHeight = textures.Add(type + "TopR").Height;
            }

            block.windowWidth = textures.Add(type.ToString()).Width;
            block.outlinesWidth = textures.Add(type + "outL").Width;
            // Loads outR ahead of the GetTexture call below, which looks it up without loading.
            textures.Add(type + "outR");
            if (type == Block.BlockType.fallingbuilding || type == Block.BlockType.girders)
            {
                // For these two types the fields are reused: topHeight comes from the outR height,
                // roofHeight from the left-piece height, and topWidth from the right-piece width.
                // Draw reads them with these meanings.
                block.topHeight = textures.GetTexture(type + "outR").Height;
                block.roofHeight = textures.Add(type + "left").Height;
                block.topWidth = textures.Add(type + "right").Width;
                if (type == Block.BlockType.fallingbuilding)
                    textures.Add(type + "2");
                block.windowsCount = block.rectangle.Width/block.windowWidth;
            }
            else if (type == Block.BlockType.windowedBuilding)

            {
                // Kept in a field so Draw can tile this pane without a lookup. It is shared by
                // every windowed building.
                windowedBuildingWindow = textures.GetTexture(type.ToString());
                block.windowHeight = windowedBuildingWindow.Height;
                block.windowsCount = block.rectangle.Width/block.windowWidth;
                // Trims the width to a whole number of panes. A width of 1000 with 120-wide panes
                // gives 8 panes and a width of 960.
                block.rectangle.Width -= block.rectangle.Width - block.windowsCount*block.windowWidth;
                // Rows of panes fill the height minus three pane heights.
                block.numberOfWindowsH = block.rectangle.Height/block.windowHeight - 3;
            }
            else
            {
                var temp = 0;
                // Ledge buildings get top and roof heights 15 shorter. Draw places the roof and
                // corners with these heights.
                if (type == Block.BlockType.LedgeBuilding)
                    temp = 15;
                block.topHeight = block.topHeight - temp;
                block.roofHeight = block.roofHeight - temp;

                litWindowTex = textures.Add("windowlit");
                windowTex = textures.Add("T//window");
                // Standard buildings use a fixed 41 by 45 window slot, replacing the width just
                // read from the texture.
                block.windowWidth = 41;
                block.windowHeight = 45;
                // Each column takes 41 plus 20 units, and each row 45 plus 30 units, less six
                // rows. A 700 by 900 block gives 11 columns and 12 minus 6, so 6 rows.
                block.windowsCount = block.rectangle.Width/((int) (block.windowWidth + windowsOffset.X));
                block.numberOfWindowsH = block.rectangle.Height/((int) (block.windowHeight + windowsOffset.Y)) - 6;

                // Only inner columns 1 to windowsCount minus 2 get flags, stored column by column.
                // This matches the index z + (j - 1) * numberOfWindowsH used in Draw.
                for (int ii = 1; ii < block.windowsCount - 1; ii++)
                {
                    for (int i = 0; i < block.numberOfWindowsH; i++)
                    {
                        // Deterministic sequence starting from the shared seed. From 0 it goes 1,
                        // 3, 6, 10, giving lit, unlit, unlit, lit, because a window is lit when
                        // the value is not divisible by 3.
                        generateRandom += (generateRandom + 3)/2;
                        block.lit.Add(generateRandom%3 != 0);
                    }
                }

                // Trims the width to whole columns. The 700-wide example becomes 11 times 61,
                // which is 671.
                block.rectangle.Width -= block.rectangle.Width - block.windowsCount*((int) (block.windowWidth + windowsOffset.X));
            }
            // Recomputes rows with the standard slot and six-row margin for every non-windowed
            // type. For falling buildings and girders this uses whatever windowHeight the block
            // holds.
            if (type != Block.BlockType.windowedBuilding)
            {
                block.numberOfWindowsH = block.rectangle.Height/((int) (block.windowHeight + windowsOffset.Y)) - 6;
            }

            blocks.Add(block);
        }

        /// <summary>
        /// Preloads the same texture names AddBlock would request for a type, without creating a
        /// block. Every type other than falling buildings and girders also loads the two standard
        /// window textures.
        /// </summary>
        public void LoadAllContent(Block.BlockType type)
        {
            if (type != Block.BlockType.fallingbuilding && type != Block.BlockType.girders)
            {
                textures.Add(type + "roof");

                textures.Add(type + "TopL");
                textures.Add(type + "TopR");
            }
            textures.Add(type.ToString());

            textures.Add(type + "outL");
            textures.Add(type + "outR");

            if (type == Block.BlockType.fallingbuilding || type == Block.BlockType.girders)
            {
                textures.Add(type + "left");
                textures.Add(type + "right");
                if (type == Block.BlockType.fallingbuilding)
                    textures.Add(type + "2");
            }
            else
            {
                textures.Add("windowlit");
                textures.Add("T//window");
            }
        }

        public void LoadAllContent(BlockBG.BlockType type)
        {
            textures.Add(type.ToString());
        }

        public List<Block> GetBlocks()
        {
            return blocks;
        }

        public List<BlockBG> GetBlocksBG()
        {
            return blocksBG;
        }

        public float GetMoved()
        {
            return moved;
        }

        /// <summary>
        /// Shifts foreground blocks, the board and the end building right by point, and adds point
        /// to moved. Background blocks are not moved. Blocks get the value truncated to an int,
        /// while the board and end building get the full float.
        /// </summary>
        public void MoveToPoint(float point)
        {
            moved += point;
            for (var i = 0; i < blocks.Count; i++)
            {
                blocks[i].rectangle.X += (int) point;
            }
            boardPos.X += point;
            endBuildingPos.X += point;
        }

        public void InverseDirection()
        {
            speed = -speed;
        }

        public void Update(float timeDelta)
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even. A speed of
            // 300 and a timeDelta of 0.016 give 4.8, which becomes 5.
            var distance = Convert.ToInt32((speed)*timeDelta);
            for (var i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].active)
                {
                    blocks[i].rectangle.X -= distance;
                    blocks[i].Update(timeDelta);
                    // Once a block's right edge is more than 1000 units left of 0 it is
                    // deactivated. Nothing shown here reactivates it, so it is no longer moved or
                    // drawn.
                    if (blocks[i].rectangle.X + blocks[i].rectangle.Width + 1000 < 0)
                        blocks[i].active = false;
                }
            }
            for (var i = 0; i < blocksBG.Count; i++)
            {
                if (blocksBG[i].active)
                {
                    // Background blocks move half the foreground distance, which gives parallax.
                    blocksBG[i].position.X -= distance / 2f;
                    if (blocksBG[i].position.X + blocksBG[i].width + 1000 < 0)
                        blocksBG[i].active = false;
                }
            }
            boardPos.X -= distance;
            endBuildingPos.X -= distance;
            moved -= distance;
        }

        /// <summary>
        /// Left edge of the nearest off-screen block found right of 0 during the current Draw pass.
        /// Blocks at or beyond it are skipped.
        /// </summary>
        int leftBuildingRefused;
        public bool ReflectionBuildingAppearing;

        public void Draw()
        {
            // Reset each frame. It becomes true only if a windowed building is drawn in this pass.
            ReflectionBuildingAppearing = false;
            if (endBuildingAdded)
            {
                textures.Draw("boards", boardPos.X, boardPos.Y, Color.White, 5.1f);
                textures.Draw("end1", endBuildingPos.X, endBuildingPos.Y, Color.White, 0.5f);
                textures.Draw("end2", endBuildingPos.X + 182 - 70, endBuildingPos.Y - 31, Color.White, 1.5f);
            }

            // Starts unlimited, so the first blocks are tested only against the screen.
            leftBuildingRefused = int.MaxValue;
            for (var i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].active)
                {
                    // This if has no else of its own inside the type chain. The else-if near the
                    // end belongs to it and runs for blocks that are off screen or at or beyond
                    // the current limit.
                    if (blocks[i].rectangle.X < leftBuildingRefused && CollisionManager.OnScreen(blocks[i].rectangle))
                        if (blocks[i].type == Block.BlockType.fallingbuilding || blocks[i].type == Block.BlockType.girders)
                        {
                            textures.Draw(blocks[i].type + "outL", blocks[i].rectangle.X - blocks[i].outlinesWidth,
                                blocks[i].rectangle.Y,
                                blocks[i].outlinesWidth, blocks[i].topHeight, Color.White, Vector2.Zero, 0, 3);

                            textures.Draw(blocks[i].type + "outL",
                                blocks[i].rectangle.X + blocks[i].rectangle.Width - blocks[i].windowsCount
                                - blocks[i].windowsCount,
                                blocks[i].rectangle.Y,
                                blocks[i].outlinesWidth, blocks[i].topHeight, Color.White, Vector2.Zero, 0, 3);

                            // Side pieces are stacked once per row. Each step moves down topHeight
                            // minus 1, so pieces overlap by a pixel: with topHeight 50, row 2 sits
                            // 98 below the top.
                            for (int j = 0; j < blocks[i].numberOfWindowsH; j++)
                            {
                                textures.Draw(blocks[i].type + "outR",
                                    blocks[i].rectangle.X + blocks[i].rectangle.Width - (blocks[i].windowsCount - blocks[i].windowsCount / 2) * 2 - blocks[i].windowsCount,
                                    blocks[i].rectangle.Y + j * blocks[i].topHeight - j,
                                    blocks[i].outlinesWidth, blocks[i].topHeight, Color.White, Vector2.Zero, 0, 3);

                                textures.Draw(blocks[i].type + "outR",
                                    blocks[i].rectangle.X - blocks[i].outlinesWidth,
                                    blocks[i].rectangle.Y + j * blocks[i].topHeight - j,
                                    blocks[i].outlinesWidth, blocks[i].topHeight, Color.White, Vector2.Zero, 0, 3);
                            }

                            textures.Draw(blocks[i].type + "left", blocks[i].rectangle.X - blocks[i].topWidth,
                                blocks[i].rectangle.Y,
                                blocks[i].topWidth,
                                blocks[i].roofHeight, Color.White, Vector2.Zero, 0, 4);

                            textures.Draw(blocks[i].type + "right",
                                blocks[i].rectangle.X + blocks[i].rectangle.Width - (blocks[i].windowsCount - blocks[i].windowsCount / 2) * 2 - blocks[i].windowsCount,
                                blocks[i].rectangle.Y, blocks[i].topWidth,
                                blocks[i].roofHeight, Color.White, Vector2.Zero, 0, 4);

                            if (blocks[i].type == Block.BlockType.fallingbuilding)
                                textures.Draw(blocks[i].type + "2", blocks[i].rectangle.X, blocks[i].rectangle.Y, blocks[i].topWidth,
                                    blocks[i].roofHeight, Color.White, Vector2.Zero, 0, 4);
                            else
                            {
                                textures.Draw(blocks[i].type.ToString(), blocks[i].rectangle.X, blocks[i].rectangle.Y, blocks[i].topWidth,
                                    blocks[i].roofHeight, Color.White, Vector2.Zero, 0, 4);
                            }

                            // Body strips are laid left to right after the left piece. Each one is
                            // shifted 2 more units left than the last so that neighbouring strips
                            // overlap.
                            for (int j = 0; j < blocks[i].windowsCount; j++)
                            {
                                textures.Draw(blocks[i].type.ToString(), blocks[i].rectangle.X + blocks[i].topWidth + j * blocks[i].windowWidth - (j + 1) * 2,
                                    blocks[i].rectangle.Y,
                                    blocks[i].windowWidth,
                                    blocks[i].roofHeight, Color.White, Vector2.Zero, 0, 3);
                            }
                        }
                        else if (blocks[i].type == Block.BlockType.windowedBuilding)

                        {
                            ReflectionBuildingAppearing = true;
                            // Fills the front with the matching region of the background render
                            // target. The source rectangle is the block's span scaled by xOffset
                            // and yOffset, so a block at X 400 with xOffset 1.5 samples from X
                            // 600.
                            textures.Draw(BaseGame.Me.backGroundRT,
                               blocks[i].rectangle.X,blocks[i].rectangle.Y + blocks[i].roofHeight, blocks[i].windowWidth * blocks[i].windowsCount, blocks[i].rectangle.Height,
                                   new Rectangle((int)(blocks[i].rectangle.X * xOffset), 0, (int)(blocks[i].windowWidth * blocks[i].windowsCount * xOffset), (int)(blocks[i].rectangle.Height * yOffset)), Color.White, 1.5f);
                            textures.Draw(blocks[i].type + "outL", blocks[i].rectangle.X - blocks[i].outlinesWidth,
                                blocks[i].rectangle.Y,
                                blocks[i].outlinesWidth, blocks[i].rectangle.Height, Color.White, Vector2.Zero, 0, 3);
                            textures.Draw(blocks[i].type + "outR",
                                blocks[i].rectangle.X + blocks[i].rectangle.Width,
                                blocks[i].rectangle.Y,
                                blocks[i].outlinesWidth, blocks[i].rectangle.Height, Color.White, Vector2.Zero, 0, 3);

                            textures.Draw(blocks[i].type + "TopL", blocks[i].rectangle.X - blocks[i].topWidth,
                                blocks[i].rectangle.Y,
                                blocks[i].topWidth,
                                blocks[i].topHeight, Color.White, Vector2.Zero, 0, 4);

                            textures.Draw(blocks[i].type + "TopR",
                                blocks[i].rectangle.X + blocks[i].rectangle.Width, blocks[i].rectangle.Y, blocks[i].topWidth,
                                blocks[i].topHeight, Color.White, Vector2.Zero, 0, 4);

                            textures.Draw(blocks[i].type + "roof", blocks[i].rectangle.X, blocks[i].rectangle.Y, blocks[i].rectangle.Width,
                                blocks[i].roofHeight, Color.White, Vector2.Zero, 0, 4);

                            for (int j = 0; j < blocks[i].windowsCount; j++)
                            {
                                // Culls per column by testing only the top pane. When it is
                                // visible, the whole column is drawn.
                                if (CollisionManager.OnScreen(new Rectangle(blocks[i].rectangle.X + j * blocks[i].windowWidth, blocks[i].rectangle.Y + blocks[i].roofHeight, blocks[i].windowWidth, blocks[i].windowHeight)))
                                {
                                    for (int z = 0; z < blocks[i].numberOfWindowsH; z++)
                                    {
                                        textures.Draw(windowedBuildingWindow, blocks[i].rectangle.X + j * blocks[i].windowWidth,
                                            blocks[i].rectangle.Y + blocks[i].roofHeight + z * blocks[i].windowHeight,
                                            blocks[i].windowWidth,
                                            blocks[i].windowHeight, Color.White, Vector2.Zero, 0, 2);
                                    }
                                }

                            }
                        }
                        else
                        {
                            textures.Draw(blocks[i].type + "outL", blocks[i].rectangle.X - blocks[i].outlinesWidth,
                                            blocks[i].rectangle.Y,
                                            blocks[i].outlinesWidth, blocks[i].rectangle.Height, Color.White, Vector2.Zero, 0, 3);

                            textures.Draw(blocks[i].type + "outR",
                                blocks[i].rectangle.X + blocks[i].rectangle.Width,
                                blocks[i].rectangle.Y, blocks[i].outlinesWidth,
                                blocks[i].rectangle.Height, Color.White, Vector2.Zero, 0, 3);

                            textures.Draw(blocks[i].type + "TopL", blocks[i].rectangle.X - blocks[i].topWidth,
                                blocks[i].rectangle.Y,
                                blocks[i].topWidth,
                                blocks[i].topHeight, Color.White, Vector2.Zero, 0, 4);

                            textures.Draw(blocks[i].type + "TopR",
                                blocks[i].rectangle.X + blocks[i].rectangle.Width, blocks[i].rectangle.Y, blocks[i].topWidth,
                                blocks[i].topHeight, Color.White, Vector2.Zero, 0, 4);

                            textures.Draw(blocks[i].type + "roof", blocks[i].rectangle.X, blocks[i].rectangle.Y, blocks[i].rectangle.Width,
                                blocks[i].roofHeight, Color.White, Vector2.Zero, 0, 4);

                            // The body texture is stretched over the whole rectangle, and the
                            // windows are drawn over it.
                            textures.Draw(blocks[i].type.ToString(), blocks[i].rectangle.X, blocks[i].rectangle.Y, blocks[i].rectangle.Width,
                                blocks[i].rectangle.Height, Color.White, Vector2.Zero, 0, 2);

                            // The first and last columns are left bare. Flags exist only for the
                            // inner columns, as built in AddBlock.
                            for (int j = 1; j < blocks[i].windowsCount - 1; j++)
                            {
                                for (int z = 0; z < blocks[i].numberOfWindowsH; z++)
                                {
                                    if (CollisionManager.OnScreen(new Rectangle(blocks[i].rectangle.X + j*blocks[i].windowWidth + (int) windowsOffset.X*j,
                                        (int) windowsOffset.Y + blocks[i].rectangle.Y + blocks[i].roofHeight + z*blocks[i].windowHeight + (int) windowsOffset.Y*z,
                                        blocks[i].windowWidth,
                                        blocks[i].windowHeight)))
                                    {
                                        // With 6 rows, the window in column 2, row 3 reads flag 3
                                        // plus 1 times 6, which is 9.
                                        if (blocks[i].lit[(z + (j - 1) * blocks[i].numberOfWindowsH)])
                                            textures.Draw(litWindowTex,
                                                blocks[i].rectangle.X + j*blocks[i].windowWidth + windowsOffset.X*j,
                                                windowsOffset.Y + blocks[i].rectangle.Y + blocks[i].roofHeight +
                                                z*blocks[i].windowHeight + windowsOffset.Y*z, blocks[i].windowWidth,
                                                blocks[i].windowHeight, Color.White, Vector2.Zero, 0, 5);
                                        else
                                            textures.Draw(windowTex,
                                                blocks[i].rectangle.X + j*blocks[i].windowWidth + windowsOffset.X*j,
                                                windowsOffset.Y + blocks[i].rectangle.Y + blocks[i].roofHeight +
                                                z*blocks[i].windowHeight + windowsOffset.Y*z, blocks[i].windowWidth,
                                                blocks[i].windowHeight, Color.White, Vector2.Zero, 0, 5);
                                    }
                                }
                            }
                        }
                    else if (blocks[i].rectangle.X < leftBuildingRefused && blocks[i].rectangle.X > 0)
                    {
                        // An off-screen block right of 0 lowers the limit. Later blocks at or
                        // beyond its X are not drawn this frame.
                        leftBuildingRefused = blocks[i].rectangle.X;
                    }
                }
            }
        }

        /// <summary>
        /// Draws active, on-screen background blocks. Each layer value is i divided by 10, minus 4,
        /// so index 0 gets -4 and index 15 gets -2.5.
        /// </summary>
        public void DrawBGBlocks()
        {
            for (var i = 0; i < blocksBG.Count; i++)
            {
                if (blocksBG[i].active)
                {
                    if (CollisionManager.OnScreen(new Rectangle((int) blocksBG[i].position.X, (int) blocksBG[i].position.Y,
                        blocksBG[i].width, textures.GetTexture(blocksBG[i].type.ToString()).Height)))
                    {
                        textures.Draw(blocksBG[i].type.ToString(), blocksBG[i].position.X, blocksBG[i].position.Y,
                            Color.White, i/10f - 4);
                    }
                    else if (blocksBG[i].position.X > 0) return;
                }
            }
        }

        /// <summary>
        /// Same as DrawBGBlocks but drawn shifted by offset. The early-return test uses the
        /// unshifted X.
        /// </summary>
        public void DrawBGBlocks(Vector2 offset)
        {
            for (var i = 0; i < blocksBG.Count; i++)
            {
                if (blocksBG[i].active)
                {
                    if (CollisionManager.OnScreen(new Rectangle((int)blocksBG[i].position.X + (int)offset.X, (int)blocksBG[i].position.Y + (int)offset.Y,
                        blocksBG[i].width, textures.GetTexture(blocksBG[i].type.ToString()).Height)))
                    {
                        textures.Draw(blocksBG[i].type.ToString(), blocksBG[i].position.X + offset.X, blocksBG[i].position.Y + offset.Y,
                            Color.White, i / 10f - 4);
                    }
                    else if (blocksBG[i].position.X > 0) return;
                }
            }
        }
    }
}
