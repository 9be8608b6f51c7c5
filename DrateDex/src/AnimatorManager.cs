/*
 * Holds named sprite-sheet animations in three index-aligned lists (animations, names and paths)
 * and drives them each frame. The AddAnimation overloads fill in defaults and end in the
 * eleven-argument one, which loads the sheet through the caller's ContentManager, derives the
 * frame size and builds an AnimateTexture. Update advances every animation and drops those that
 * turned inactive with OnDeactivateRemove set, and DrawAll draws the rest in insertion order. Name
 * lookups use IndexOf, so an unknown name makes the list indexers throw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DrateDex
{
    public class AnimatorManager
    {
        List<AnimateTexture> Animations = new List<AnimateTexture>();
        List<string> AnimationsNames = new List<string>();
        List<string> AnimationsPaths = new List<string>();
        ContentManager content;
        SpriteBatch spriteBatch;
        Game game;


        /// <summary>
        /// The sheet is loaded through the ContentManager passed in, unlike ATexture, which creates
        /// its own, so these assets live as long as the caller's manager.
        /// </summary>
        public AnimatorManager(Game game, SpriteBatch spriteBatch,float wantedWidth,float wantedHeight,ContentManager content)
        {
            this.content = content;
            this.game = game;
            this.spriteBatch = spriteBatch;
        }
        public void SetSpriteBatch(SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch;
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber, string animationName, string path)
        {
            // The defaults are speed 0.04, with Continue, Active and OnDeactivateRemove false and
            // no size decrease.
            return AddAnimation(rowNumber, columnsNumber,0.04f, animationName, path);
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber,float Speed, string animationName, string path)
        {
            return AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, false);
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path,bool Continue)
        {
            return AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, false, false);
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path,bool Continue,bool OnDeactivateRemove)
        {
            return AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, false, OnDeactivateRemove);
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path,bool Continue,bool Active,bool OnDeactivateRemove)
        {
            // The two zeros bind to widthDecrease and hightDecrease, so this call reaches the
            // overload that sets the frame count to rowNumber * columnsNumber.
            return AddAnimation(rowNumber, columnsNumber, Speed, animationName, path,Continue,Active,OnDeactivateRemove,0,0);
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue, bool Active, bool OnDeactivateRemove,int texturesNumber)
        {
            // The frame count comes from the caller here instead of being rowNumber *
            // columnsNumber.
            return AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, Active, OnDeactivateRemove, 0, 0,texturesNumber);
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue, bool Active, bool OnDeactivateRemove, int widthDecrease, int hightDecrease)
        {
            return AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, Active, OnDeactivateRemove, widthDecrease, hightDecrease, rowNumber * columnsNumber);
        }
        public AnimateTexture AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue, bool Active, bool OnDeactivateRemove, int widthDecrease, int hightDecrease,int texturesNumber)
        {
            // A repeated name returns the existing animation; the path and the other arguments are
            // ignored, and nothing is loaded.
            if (AnimationsNames.Contains(animationName))
            return GetTexture(animationName);
            Texture2D tempText = content.Load<Texture2D>(path);
            // Uses integer division over the sheet: a 512x256 sheet with rowNumber 4 and
            // columnsNumber 2 gives h 128 and v 128, and leftover pixels are dropped. A rowNumber
            // or columnsNumber of 0 throws DivideByZeroException.
            int h = tempText.Width / rowNumber;
            int v = tempText.Height / columnsNumber;
            AnimateTexture animation = new AnimateTexture(game, spriteBatch, rowNumber, columnsNumber, h, v, Speed, Continue , Active,OnDeactivateRemove,widthDecrease,hightDecrease,texturesNumber, tempText);
            Animations.Add(animation);
            AnimationsNames.Add(animationName);
            AnimationsPaths.Add(path);
            return animation;
        }
        public void Update(float timeDelta)
        {
            for (int i = 0; i < Animations.Count; i++)
            {
                Animations[i].Update(timeDelta);
                // The check runs after Update, so an animation that goes inactive this frame is
                // removed before the next DrawAll.
                if(!Animations[i].Active && Animations[i].OnDeactivateRemove)
                {
                    Animations.RemoveAt(i);
                    AnimationsPaths.RemoveAt(i);
                    AnimationsNames.RemoveAt(i);
                    // Steps back so the element that shifted into slot i is not skipped.
                    i--;
                }
            }
        }
        public void DrawAll()
        {
            for (int i = 0; i < Animations.Count; i++)
            {
                Animations[i].draw();
            }
        }
        public void Draw(string animationName)
        {
            int index = AnimationsNames.IndexOf(animationName);
            Animations[index].draw();
        }
        public bool Present(string animationName)
        {
            return AnimationsNames.Contains(animationName);
        }
        public void ActiveAnimation(string animationName)
        {
            Animations[AnimationsNames.IndexOf(animationName)].Active = true;
        }
        public void InActiveAnimation(string animationName)
        {
            Animations[AnimationsNames.IndexOf(animationName)].Active = false;
        }
        /// <summary>
        /// Calls DeActive on every animation and removes none of them.
        /// </summary>
        public void ResetFrames()
        {
            for (int i = 0; i < Animations.Count; i++)
            {
                Animations[i].DeActive();
            }
        }
        public bool IsActive(string animationName)
        {
            return Animations[AnimationsNames.IndexOf(animationName)].Active;
        }
        public void Remove(string animationName)
        {
            // All three lists are trimmed at the same index to keep them aligned.
            int index = AnimationsNames.IndexOf(animationName);
            Animations.RemoveAt(index);
            AnimationsPaths.RemoveAt(index);
            AnimationsNames.RemoveAt(index);
        }
        public void Clear()
        {
            // Empties the lists only; the loaded sheets stay in the caller's ContentManager.
            Animations.Clear();
            AnimationsPaths.Clear();
            AnimationsNames.Clear();
        }
        public AnimateTexture GetTexture(string animationName)
        {
            int index = AnimationsNames.IndexOf(animationName);
            return Animations[index];
        }
    }
}
