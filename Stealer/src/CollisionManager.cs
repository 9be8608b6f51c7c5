/*
 * Runs the per-frame collision checks for a side-scrolling runner and answers one-off collision
 * queries, all against shared singletons (Player, ScrollingLevel and the various managers). Update
 * builds the player's hitbox from the running texture and runs checks in a fixed order: thrown
 * knives and pickups (single player only), then enemies, then constraints, then buildings. The
 * building check decides whether gravity is added or velocity is cleared. OnScreen culls every
 * check by scaling coordinates with the screen-to-1920x1080 ratios held in static fields. Only the
 * constructor sets those fields, so it must run before any OnScreen call does anything useful.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using DrateDex;

namespace Stealer
{
    public class CollisionManager
    {

        /// <summary>
        /// Scroll speed removed per constraint hit, e.g. 800 drops to 675.
        /// </summary>
        private const float constraintDecreasing = 125;
        /// <summary>
        /// Scales the speed lost when clamping to the minimum into extra texture speed.
        /// </summary>
        private const float textureSpeedDecreasing = 0.005f;
        /// <summary>
        /// Equals 31.25, added to vertical velocity on each building check that finds no overlap.
        /// The probes subtract (int)(gravity * 0.016f), which truncates 0.5 to 0, so they only
        /// shift while gravity is at least 62.5.
        /// </summary>
        public static float gravity = (500f) / 16f;

        /// <summary>
        /// Floor for ScrollingLevel speed. Constraint hits never push the speed below it.
        /// </summary>
        public const int minimumSpeed = 500;

        /// <summary>
        /// Static, so every instance shares them and the most recent constructor wins.
        /// </summary>
        private static float screenWidth;
        private static float screenHeight;

        /// <summary>
        /// Design-resolution scale factors, e.g. a 1280x720 screen gives about 0.667 on both axes.
        /// They stay 0 until the constructor runs, which makes OnScreen return false.
        /// </summary>
        private static float xOffset;
        private static float yOffset;

        public CollisionManager(float ScreenWidth, float ScreenHeight)
        {
            screenWidth = ScreenWidth;
            screenHeight = ScreenHeight;
            xOffset = ScreenWidth / 1920;
            yOffset = ScreenHeight / 1080;
        }

        /// <summary>
        /// Tests each thrown knife as a 70x40 box from its position. The first knife to hit a live
        /// on-screen cop kills it, is removed, and ends the whole method. So at most one cop dies
        /// per frame, and any later knives wait until the next frame.
        /// </summary>
        private void CheckKnivesCollision(List<Block> blocks)
        {
            List<Cop> cops = CopsManager.Me.GetCops();
            List<Knife> knives = KnivesManager.Me.GetKnives();

            for (int i = 0; i < knives.Count; i++)
            {
                Vector2 knifePos = knives[i].GetPosition();
                Rectangle knifeRec = new Rectangle((int)knifePos.X, (int)knifePos.Y, 70, 40);

                for (int j = 0; j < cops.Count; j++)
                {
                    if (OnScreen(cops[j].rectangle) && cops[j].alive && knifeRec.Intersects(cops[j].rectangle))
                    {
                        cops[j].Die();
                        BaseGame.Me.sound.Play("KnifePHit");
                        KnivesManager.Me.Remove(knives[i]);
                        // Returning here also keeps the loop from touching the knife that was just
                        // removed from the list.
                        return;
                    }
                }

                foreach (Block block in blocks)
                {
                    // Culling uses the block extended downward by roofHeight, but the hit test
                    // below uses the plain block rectangle.
                    if (knives[i].Alive && OnScreen(new Rectangle(block.rectangle.X, block.rectangle.Y, block.rectangle.Width, block.rectangle.Height + block.roofHeight)))
                    {
                        // The building test uses the knife box moved 10 px right. Every
                        // overlapping block triggers CollisionedBuilding while the knife is Alive.
                        Rectangle myKnifeRec = new Rectangle(knifeRec.X + 10, knifeRec.Y, knifeRec.Width, knifeRec.Height);
                        if (myKnifeRec.Intersects(block.rectangle))
                        {
                            BaseGame.Me.sound.Play("KnifeHit");
                            knives[i].CollisionedBuilding();
                        }
                    }
                }

                foreach (Constraint constraint in ConstraintsManager.Me.constraints)
                {
                    // Deactivating the constraint keeps the same one from being hit again. This
                    // test does not check knife Alive.
                    if (OnScreen(constraint.rectangle) && constraint.active && knifeRec.Intersects(constraint.rectangle))
                    {
                        BaseGame.Me.sound.Play("DishCrash");
                        knives[i].CollisionedSettalite();
                        constraint.Deactivate();
                    }
                }
            }
        }

        /// <summary>
        /// Kills the player on the first overlap found, checking planes, then cops, then rockets.
        /// Each return means Die runs at most once per call.
        /// </summary>
        private void CheckEnemiesCollision(Rectangle playerRectangle)
        {
            List<Plane> planes = PlaneManager.Me.GetPlanes();
            foreach (Plane plane in planes)
            {
                if (OnScreen(plane.rectangle) && playerRectangle.Intersects(plane.rectangle))
                {
                    Player.Me.Die();
                    return;
                }
            }

            List<Cop> cops = CopsManager.Me.GetCops();
            foreach (Cop cop in cops)
            {
                // Cop hitbox is shifted and trimmed, e.g. a 100x150 cop at (500,300) becomes
                // (490,330,45,150). Dead cops are ignored.
                if (OnScreen(cop.rectangle) && playerRectangle.Intersects(new Rectangle(cop.rectangle.X - 10, cop.rectangle.Y + 30, cop.rectangle.Width - 55, cop.rectangle.Height)) && cop.alive) 
                {
                    Player.Me.Die();
                    return;
                }
            }

            List<Rocket> rockets = RocketManager.Me.GetRockets();
            foreach (Rocket rocket in rockets)
            {
                // Rocket hitbox drops 25 px from each side, so a 120-wide rocket hits over 70 px.
                if (OnScreen(rocket.rectangle) && playerRectangle.Intersects(new Rectangle(rocket.rectangle.X + 25, rocket.rectangle.Y, rocket.rectangle.Width - 50, rocket.rectangle.Height)))
                {
                    Player.Me.Die();
                    return;
                }
            }
        }

        /// <summary>
        /// Lands or drops the player using two probes built from the running texture, not from
        /// playerRectangle. One probe sits at the texture position and the other 1 px lower.
        /// playerRectangle is only used for side hits. Falling buildings and girders are widened
        /// leftward by roofHeight and rightward by topWidth + 15.
        /// </summary>
        private void CheckBuildingsCollision(List<Block> blocks, Rectangle playerRectangle)
        {
            ITexture activeTexture = Player.Me.GetRunningTexture();
            Rectangle sourcePlayerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y - (int)(gravity * 0.016f), activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);
            // One pixel lower than sourcePlayerRec, so a player whose bottom exactly meets a block
            // top grounds here. XNA Intersects treats touching edges as no overlap, so the
            // unshifted probe misses and gravity is still added.
            Rectangle playerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y - (int)(gravity * 0.016f) + 1, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);

            bool hasIntersected = false;
            foreach (Block block in blocks)
            {
                Rectangle blockRec = block.rectangle;

                if (block.type == Block.BlockType.fallingbuilding || block.type == Block.BlockType.girders)
                {
                    blockRec.X -= block.roofHeight;
                    blockRec.Width += (block.topWidth + 15);
                }

                // Culling uses the unwidened block rectangle.
                if (OnScreen(block.rectangle))
                {
                    // Once a block has set hasIntersected, later blocks no longer ground the
                    // player or get Collisioned.
                    if (!hasIntersected && playerRec.Intersects(blockRec))
                    {
                        block.Collisioned();
                        Player.Me.Grounded();
                    }

                    if (!hasIntersected && sourcePlayerRec.Intersects(blockRec))
                        hasIntersected = true;

                    Rectangle restRec = blockRec;

                    if (block.type == Block.BlockType.fallingbuilding || block.type == Block.BlockType.girders)
                    {
                        // For these widened types, the side test is moved 2 px down.
                        restRec.Y += 2;
                    }

                    // Counts as a side hit only when the player's left edge is left of the block's
                    // left edge.
                    if (restRec.Intersects(playerRectangle) && playerRectangle.X < restRec.X)
                    {
                        Player.Me.CollisionedWithBuilding();
                    }
                }
            }

            // Gravity accumulates on each frame without overlap. Any overlap zeroes velocity.
            if (hasIntersected == false)
            {
                Player.Me.AddVelocity(0, gravity);
            }
            else
            {
                Player.Me.ClearVelocity();
            }
        }

        /// <summary>
        /// Collects energy bars, reported to the manager by index, and knife pickups, removed by
        /// value and added to the player's knives. Each pickup plays its own sound.
        /// </summary>
        private void CheckBarsCollision(Rectangle playerRectangle)
        {
            List<Rectangle> rectangles = EnergyBarsManager.Me.GetBars();

            for (int i = 0; i < rectangles.Count; i++)
            {
                if (OnScreen(rectangles[i]))
                {
                    if (playerRectangle.Intersects(rectangles[i]))
                    {
                        EnergyBarsManager.Me.UsedBar(i);
                        BaseGame.Me.sound.Play("ItemCollect");
                    }
                }
            }
            

            List<Rectangle> knives = KnivesCollectingManager.Me.GetKnives();

            for (int i = 0; i < knives.Count; i++)
            {
                if(OnScreen(knives[i]))
                {
                    if (playerRectangle.Intersects(knives[i]))
                    {
                        KnivesCollectingManager.Me.Remove(knives[i]);
                        Player.Me.GainKnives();
                        BaseGame.Me.sound.Play("KnifeCollect");
                    }
                }
                
                
            }
        }

        /// <summary>
        /// For each active, on-screen constraint the player overlaps, it deactivates the constraint
        /// and notifies SlowingBar. It then lowers the scroll speed by 125, or clamps it to 500
        /// when that would go below the floor.
        /// </summary>
        private void CheckConstraintsCollision(Rectangle playerRectangle)
        {
            Player.Me.GetRunningTexture();
        
            List<Constraint> constraints = ConstraintsManager.Me.GetConstraints();

            foreach (Constraint constraint in constraints)
            {
                if (OnScreen(constraint.rectangle) && playerRectangle.Intersects(constraint.rectangle) && constraint.active)
                {
                    constraint.Deactivate();
                    SlowingBar.Me.HitSomething();

                    // With speed 600, 600 - 125 = 475 < 500, so control goes to the clamp branch
                    // below.
                    if (ScrollingLevel.Me.speed - constraintDecreasing >= minimumSpeed)
                    {
                        if (Player.Me.GetState() == Player.TextureStates.dash)
                        {
                            // The dash is ended before the speed test is repeated, so that test
                            // sees any state EndDashMove changes.
                            Player.Me.EndDashMove();
                            if (ScrollingLevel.Me.speed - constraintDecreasing >= minimumSpeed)
                            {
                                ScrollingLevel.Me.speed -= constraintDecreasing;
                                Player.Me.GetRunningTexture().Speed += 0.01f;
                            }
                            else
                            {
                                // Converts the speed lost in clamping into texture speed, e.g.
                                // (600 - 500) * 0.016 * 0.005 = 0.008.
                                Player.Me.GetRunningTexture().Speed += (ScrollingLevel.Me.speed - minimumSpeed) * 0.016f * textureSpeedDecreasing;
                                ScrollingLevel.Me.speed = minimumSpeed;
                                Player.Me.ColissionWithConstraint();
                            }
                        }
                        else
                        {
                            ScrollingLevel.Me.speed -= constraintDecreasing;
                            Player.Me.GetRunningTexture().Speed += 0.01f;
                        }


                        // saveSpeed is lowered only in the usual state, or in the slow state while
                        // not dashing.
                        if (Player.Me.GetSpeedState() == Player.MovingStates.usual || (Player.Me.GetSpeedState() == Player.MovingStates.slow && Player.Me.GetState() != Player.TextureStates.dash))
                        {
                            Player.Me.saveSpeed -= constraintDecreasing;
                        }

                        Player.Me.ColissionWithConstraint();

                    }
                    else
                    {
                        // At exactly 500 this adds 0 and leaves the speed at 500.
                        Player.Me.GetRunningTexture().Speed += (ScrollingLevel.Me.speed - minimumSpeed) * 0.016f * textureSpeedDecreasing;
                        ScrollingLevel.Me.speed = minimumSpeed;
                        Player.Me.ColissionWithConstraint();
                    }
                }
            }
        }


        /// <summary>
        /// Builds the player box 2 px above the texture position. For a dash, enemies are tested
        /// with the box moved 20 px down, then it is restored for constraints and buildings.
        /// Buildings run last, so grounding and gravity are decided after any constraint slowdown
        /// this frame.
        /// </summary>
        public void Update()
        {
            List<Block> blocks = ScrollingLevel.Me.GetBlocks();
            ITexture activeTexture = Player.Me.GetRunningTexture();
            int yAdd = 0;

            if(Player.Me.GetState() == Player.TextureStates.dash) yAdd = 20;

            Rectangle playerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y - 2, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);
            // Knives and pickups are only checked in single-player mode.
            if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.SinglePlayer)
            {
                CheckKnivesCollision(blocks);
                CheckBarsCollision(playerRec);
                
            }
            
            playerRec.Y += yAdd;

            CheckEnemiesCollision(playerRec);
            playerRec.Y -= yAdd;

            CheckConstraintsCollision(playerRec);
            

            Player.Me.GetActiveTexture();
            CheckBuildingsCollision(blocks, playerRec);
        }

        /// <summary>
        /// Tests a zero-size rectangle. The left test then needs X * xOffset &gt; 0, so a point at
        /// x = 0 counts as off screen.
        /// </summary>
        public static bool OnScreen(Vector2 position)
        {
            return OnScreen(new Rectangle((int)position.X, (int)position.Y, 0, 0));
        }

        /// <summary>
        /// Scales the rectangle to screen space. It must overlap horizontally from 0 to screenWidth
        /// - 600 * xOffset, and vertically from 0 to screenHeight. At 1920x1080 the offsets are 1,
        /// so X must be under 1320 and X + Width over 0.
        /// </summary>
        public static bool OnScreen(Rectangle positionRec)
        {
            if (positionRec.X * xOffset + positionRec.Width * xOffset > 0 && positionRec.X * xOffset < screenWidth - 600 * xOffset && positionRec.Y * yOffset + positionRec.Height * yOffset > 0 && yOffset * positionRec.Y < screenHeight)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same 1 px-low probe as the landing check, but against unwidened blocks and
        /// without on-screen culling.
        /// </summary>
        public static bool onGround()
        {
            List<Block> blocks = ScrollingLevel.Me.GetBlocks();
            ITexture activeTexture = Player.Me.GetRunningTexture();
            Rectangle playerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y - (int)(gravity * 0.016f) + 1, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);

            foreach (Block block in blocks)
            {
                if (playerRec.Intersects(block.rectangle))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Probes 120 px below the player and returns the type of the first overlapping block in
        /// list order. Returns null if none overlaps.
        /// </summary>
        public static Block.BlockType? OnGroundType()
        {
            List<Block> blocks = ScrollingLevel.Me.GetBlocks();
            ITexture activeTexture = Player.Me.GetRunningTexture();
            Rectangle playerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y + 120, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);

            foreach (Block block in blocks)
            {
                if (playerRec.Intersects(block.rectangle))
                {
                    return block.type;
                }
            }
            return null;

        }

        /// <summary>
        /// Like onGround, but the probe is 40 px lower, so it reports ground that is near but not
        /// yet touched.
        /// </summary>
        public static bool onGroundDistance()
        {
            List<Block> blocks = ScrollingLevel.Me.GetBlocks();
            ITexture activeTexture = Player.Me.GetRunningTexture();
            Rectangle playerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y + 40, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);

            foreach (Block block in blocks)
            {
                if (playerRec.Intersects(block.rectangle))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Widens falling buildings and girders like the landing check, but without the extra 15
        /// px. Returns true on the first overlap.
        /// </summary>
        public static bool CheckBuildingsCollision(Rectangle rectangle)
        {
            List<Block> blocks = ScrollingLevel.Me.GetBlocks();

            foreach (Block block in blocks)
            {
                Rectangle blockRec = block.rectangle;

                if (block.type == Block.BlockType.fallingbuilding || block.type == Block.BlockType.girders)
                {
                    blockRec.X -= block.roofHeight;
                    blockRec.Width += block.topWidth;
                }

                if (rectangle.Intersects(blockRec))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only for a partial overlap with an inverse block. A rectangle entirely inside one
        /// (Contains is inclusive) or entirely outside returns false.
        /// </summary>
        public static bool CheckInverseBuildingsCollision(Rectangle rectangle)
        {
            List<InverseBlock> blocks = InverseBuildingsManager.Me.GetBlocks();

            foreach (InverseBlock block in blocks)
            {
                Rectangle blockRec = block.rectangle;

                if (rectangle.Intersects(blockRec) && !blockRec.Contains(rectangle))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Predicts the next frame: the player moved by the velocity truncated to int, against
        /// blocks scrolled left by speed * timeDelta and raised 1 px. At speed 600 and timeDelta
        /// 0.016, blocks move 9 px (9.6 truncated). A hit clears the player's velocity before
        /// returning true.
        /// </summary>
        public static bool checkMyCollision(Vector2 velocity, float timeDelta)
        {
            
            List<Block> blocks = ScrollingLevel.Me.GetBlocks();
            ITexture activeTexture = Player.Me.GetRunningTexture();
            Rectangle playerRec = new Rectangle((int)activeTexture.position.X + (int)velocity.X, (int)activeTexture.position.Y + (int)velocity.Y, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);

            foreach (Block block in blocks)
            {
                Rectangle blockRec = block.rectangle;
                blockRec.X -= (int)(ScrollingLevel.Me.speed * timeDelta);
                blockRec.Y -=  1;

                if (playerRec.Intersects(blockRec))
                {
                    Player.Me.ClearVelocity();
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Uses the unshifted player box against the level's end board.
        /// </summary>
        public static bool PlayerCollisionWithEndBuild()
        {
            ITexture activeTexture = Player.Me.GetRunningTexture();
            Rectangle playerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);

            if (playerRec.Intersects(ScrollingLevel.Me.GetEndBoard())) return true;
            return false;
        }

        /// <summary>
        /// Same unshifted player box, tested against the event's rectangle.
        /// </summary>
        public static bool CheckPlayerEventCollision(Event evented)
        {
            ITexture activeTexture = Player.Me.GetRunningTexture();
            Rectangle playerRec = new Rectangle((int)activeTexture.position.X, (int)activeTexture.position.Y, activeTexture.SourceWidth - activeTexture.widthDecrease, activeTexture.SourceHeight - activeTexture.heightDecrease);
            
                if (evented.rectangle.Intersects(playerRec)) return true;
            

            return false;
        }
    }
}
