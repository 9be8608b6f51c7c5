/*
 * Keeps checkpoint positions that scroll left with the level and bob up and down. It records a
 * save when the player passes one and restores that save by moving the level, the camera and the
 * other managers back. Update moves the checkpoints each frame and writes the level offset, camera
 * position and index into savePoint. ApplySave later replays that state into each singleton
 * manager and into the checkpoint list. Draw compares each index with savePoint.index to pick the
 * sprite.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DrateDex;

namespace Stealer
{
    public class CheckPointsManager : Manager
    {
        public List<Vector2> checkPoints;
        public SavedPoint savePoint;
        ATexture texture;
        public CheckPointsManager(ATexture texture)
        {
            this.texture = texture;
            texture.Add("casesheet");
            savePoint = new SavedPoint();
            checkPoints = new List<Vector2>();
        }
        public void Clear()
        {
            checkPoints.Clear();
        }
        public void ApplySave()
        {
            // A zero camera position means no save has been taken yet, so nothing is restored.
            if (savePoint.cameraPosition == Vector2.Zero)
                return;
            ScrollingLevel.Me.MoveToPoint(savePoint.levelMoved);
            // Only Y is restored: the player keeps its current X and is placed 30 units above the
            // saved checkpoint.
            Player.Me.SetPosition(new Vector2(Player.Me.GetPosition().X, savePoint.currentCheckPoint.Y - 30));
            BaseGame.Me.camera2D.position = savePoint.cameraPosition;
            CopsManager.Me.MoveToPoint(savePoint.levelMoved);
            ConstraintsManager.Me.MoveToPoint(savePoint.levelMoved);
            EnergyBarsManager.Me.MoveToPoint(savePoint.levelMoved);
            PlaneManager.Me.MoveToPoint(savePoint.levelMoved);
            KnivesCollectingManager.Me.MoveToPoint(savePoint.levelMoved);
            InverseBuildingsManager.Me.MoveToPoint(savePoint.levelMoved);
            RocketManager.Me.MoveToPoint(savePoint.levelMoved);
            EventsManager.Me.MoveToPoint(savePoint.levelMoved);
            // Checkpoints get the same offset as the other managers, so they stay lined up with
            // the restored level.
            for (int i = 0; i < checkPoints.Count; i++)
            {
                Vector2 temp = checkPoints[i];
                temp.X += savePoint.levelMoved;
                checkPoints[i] = temp;
            }
            // Needs savePoint.index to be a valid index; Update sets it when a save is recorded.
            savePoint.currentCheckPoint = checkPoints[savePoint.index];
        }
        public override void Add(Vector2 position)
        {
            checkPoints.Add(position);
            base.Add(position);
        }
        float movingTimer = 0;
        public void Update(ref float timeDelta)
        {

            savePoint.currentCheckPoint.X -= ScrollingLevel.Me.speed;
            movingTimer += timeDelta;
            for (int i = 0; i < checkPoints.Count; i++)
            {
                Vector2 temp = checkPoints[i];
                // One timer drives every checkpoint: for 2 seconds Y grows by 20 per second, for
                // the next 2 it shrinks by the same amount, and past 4 the timer resets.
                if (movingTimer <= 2)
                temp.Y += timeDelta * 20;
                else if (movingTimer <= 4)
                temp.Y -= timeDelta * 20;
                else
                    movingTimer = 0;
                // The step is rounded to whole units, e.g. speed 300 at timeDelta 1/60 moves 5.
                temp.X -= Convert.ToInt32(ScrollingLevel.Me.speed * timeDelta);
                checkPoints[i] = temp;
                // A save fires when the player's X reaches a visible checkpoint that is not
                // already the saved one.
                if (Player.Me.GetPosition().X >= checkPoints[i].X && this.savePoint.index != i && CollisionManager.OnScreen(checkPoints[i]))
                {
                    savePoint.currentCheckPoint = checkPoints[i];
                    // Stores the level's moved amount plus two frames of scrolling.
                    savePoint.levelMoved = ScrollingLevel.Me.GetMoved() + ScrollingLevel.Me.speed * timeDelta * 2;
                    savePoint.cameraPosition = BaseGame.Me.camera2D.position;
                    savePoint.index = i;
                    BaseGame.Me.sound.Play("CheckPoint");
                }
            }
        }
        public void Draw()
        {
            for (int i = 0; i < checkPoints.Count; i++)
            {
                if (CollisionManager.OnScreen(checkPoints[i]))
                {
                    // The sheet cell is 164x124, at x 164 for the saved checkpoint and x 0 for the
                    // others, and is drawn at 50x30.
                    if (savePoint.index == i)
                        texture.Draw("casesheet", checkPoints[i].X, checkPoints[i].Y, 50, 30, 164, 0, 164, 124, Color.White);
                    else
                        texture.Draw("casesheet", checkPoints[i].X, checkPoints[i].Y, 50, 30, 0, 0, 164, 124, Color.White);
                }
            }
        }
    }
}
