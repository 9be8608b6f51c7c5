using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrateDex
{
    /// <summary>
    /// Animations, AnimationsNames and AnimationsPaths are parallel lists: index i in each
    /// describes the same animation, so every add and remove must touch all three at the same
    /// index. Names are not checked for duplicates, and lookups by name use IndexOf, which finds
    /// the first match. An unknown name gives index -1, which makes the List indexer or RemoveAt
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    public class AAnimatorManager
    {
        /// <summary>
        /// The textures that you re going to animate. *this is to use for the update method so you
        /// dont have to write so much code.
        /// </summary>
        ATexture textures;

        /// <summary>
        /// List of the animation you are adding.
        /// </summary>
        List<AAnimateTexture> Animations = new List<AAnimateTexture>();

        /// <summary>
        /// A list that contains the names of the animations.
        /// </summary>
        List<string> AnimationsNames = new List<string>();
        /// <summary>
        /// A list that contains the path of the animations
        /// </summary>
        List<string> AnimationsPaths = new List<string>();

        /// <summary>
        /// The constructor of the animation.
        /// </summary>
        /// <param name="textures">The textures that you want to animate</param>
        public AAnimatorManager(ATexture textures)
        {
            this.textures = textures;
        }

        /// <summary>
        /// Add a new animation to the Manager. There are more details here because it
        /// adds the animation to ATexture as well to save you from writing a lot of code.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row of the animation.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="animationName">The name of this animation.</param>
        /// <param name="path">The path where the animation texture is [Content\[Path Here]].</param>
        public void AddAnimation(int rowNumber, int columnsNumber, string animationName, string path)
        {
            // The default Speed is 0.04, a frame about every third AAnimateTexture.Update call.
            this.AddAnimation(rowNumber, columnsNumber, 0.04f, animationName, path);
        }
        /// <summary>
        /// Add a new animation to the Manager. There are more details here because it
        /// adds the animation to ATexture as well to save you from writing a lot of code.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row of the animation.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="Speed">The Speed of the animation</param>
        /// <param name="animationName">The name of this animation.</param>
        /// <param name="path">The path where the animation texture is [Content\[Path Here]].</param>
        public void AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path)
        {
            this.AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, false);
        }
        /// <summary>
        /// Add a new animation to the Manager. There are more details here because it
        /// adds the animation to ATexture as well to save you from writing a lot of code.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row of the animation.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="Speed">The Speed of the animation</param>
        /// <param name="animationName">The name of this animation.</param>
        /// <param name="path">The path where the animation texture is [Content\[Path Here]].</param>
        /// <param name="Continue">Whether the animation should continue or not.</param>
        public void AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue)
        {
            // Animations added through this overload start inactive and are not removed on
            // deactivation.
            this.AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, false, false);
        }
       public void AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue
            , bool OnDeactivateRemove)
        {
            // Starts inactive.
            this.AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, false, OnDeactivateRemove);
        }
        /// <summary>
        /// Add a new animation to the Manager. There are more details here because it adds the animation to ATexture as well to save you from writing a lot of code.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row of the animation.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="Speed">The Speed of the animation</param>
        /// <param name="animationName">The name of this animation.</param>
        /// <param name="path">The path where the animation texture is [Content\[Path Here]].</param>
        /// <param name="Continue">Whether the animation should continue or not.</param>
        /// <param name="Active">Whether the animation is active or not.</param>
        public void AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue, bool Active, bool OnDeactivateRemove)
        {
            // No size decrease; the frame count then becomes rowNumber * columnsNumber.
            this.AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, Active, OnDeactivateRemove,0,0);
        }
        /// <summary>
        /// Add a new animation to the Manager. There are more details here because it adds the animation to ATexture as well to save you from writing a lot of code.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row of the animation.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="Speed">The Speed of the animation</param>
        /// <param name="animationName">The name of this animation.</param>
        /// <param name="path">The path where the animation texture is [Content\[Path Here]].</param>
        /// <param name="Continue">Whether the animation should continue or not.</param>
        /// <param name="Active">Whether the animation is active or not.</param>
        /// <param name="texturesNumber">The total number of textures in the sheet.</param>
        public void AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue, bool Active, bool OnDeactivateRemove, int texturesNumber)
        {
            // No size decrease, and an explicit frame count that may be smaller than the number of
            // cells.
            this.AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, Active, OnDeactivateRemove,0,0,texturesNumber);
        }
        /// <summary>
        /// Add a new animation to the Manager. There are more details here because it adds the animation to ATexture as well to save you from writing a lot of code.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row of the animation.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="Speed">The Speed of the animation</param>
        /// <param name="animationName">The name of this animation.</param>
        /// <param name="path">The path where the animation texture is [Content\[Path Here]].</param>
        /// <param name="Continue">Whether the animation should continue or not.</param>
        /// <param name="Active">Whether the animation is active or not.</param>
        /// <param name="widthDecrease">The value of decrement in the width part.</param>
        /// <param name="hightDecrease">The value of decrement in the height part.</param>
        public void AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue, bool Active, bool OnDeactivateRemove, int widthDecrease, int hightDecrease)
        {
            // Every cell counts as a frame, e.g. 4 by 3 cells give 12.
            AddAnimation(rowNumber, columnsNumber, Speed, animationName, path, Continue, Active, OnDeactivateRemove, widthDecrease, hightDecrease, rowNumber * columnsNumber);
        }


        /// <summary>
        /// Add a new animation to the Manager. There are more details here because it adds the animation to ATexture as well to save you from writing a lot of code.
        /// </summary>
        /// <param name="rowNumber">Number of textures in each row of the animation.</param>
        /// <param name="columnsNumber">Number of textures in each column.</param>
        /// <param name="Speed">The Speed of the animation</param>
        /// <param name="animationName">The name of this animation.</param>
        /// <param name="path">The path where the animation texture is [Content\[Path Here]].</param>
        /// <param name="Continue">Whether the animation should continue or not.</param>
        /// <param name="Active">Whether the animation is active or not.</param>
        /// <param name="widthDecrease">The value of decrement in the width part.</param>
        /// <param name="hightDecrease">The value of decrement in the height part.</param>
        /// <param name="texturesNumber">The total number of textures in the sheet.</param>
        /// <param name="OnDeactivateRemove">Remove the animation from the memory when deactivated.</param>
        public void AddAnimation(int rowNumber, int columnsNumber, float Speed, string animationName, string path, bool Continue, 
            bool Active, bool OnDeactivateRemove, int widthDecrease, int hightDecrease, int texturesNumber)
        {
            // Add loads a path only once, so animations sharing a path share one texture.
            // GetTexture below needs the texture to be loaded first.
            textures.Add(path);

            Texture2D texture = textures.GetTexture(path);

            // Integer division: a 500 px sheet with 3 cells per row gives 166 px cells, and the
            // last 2 px are never sampled.
            int width = texture.Width / rowNumber;

            int height = texture.Height / columnsNumber;

            AAnimateTexture Animation = new AAnimateTexture(rowNumber,columnsNumber,width,height,Speed,Continue,Active,OnDeactivateRemove,widthDecrease,
                hightDecrease,texturesNumber);

            // Adding in the same order to all three lists keeps their indices aligned.
            Animations.Add(Animation);

            AnimationsNames.Add(animationName);

            AnimationsPaths.Add(path);
        }

        /// <summary>
        /// Update the Animations on the list.
        /// </summary>
        /// <param name="gameTime">The object which contains all the game time details.</param>
        public void Update(GameTime gameTime)
        {
            // Update runs before the removal check, so an animation that ends during this call is
            // removed in the same pass.
            for (int i = 0; i < Animations.Count; i++)
            {
                Animations[i].Update(gameTime);
                if (!Animations[i].Active && Animations[i].OnDeactivateRemove)
                {
                    // The texture stays loaded in ATexture, since other animations may use the
                    // same path.
                    Animations.RemoveAt(i);
                    AnimationsPaths.RemoveAt(i);
                    AnimationsNames.RemoveAt(i);
                    // Steps back so the element shifted into slot i is not skipped.
                    i--;
                }
            }
        }

        /// <summary>
        /// Draw all the animations that are active [Active = true].
        /// </summary>
        public void DrawAll()
        {
            // Draws every entry, whether Active or not; an inactive one shows the frame it stopped
            // on.
            for (int i = 0; i < Animations.Count; i++)
            {
                // A nonzero rotation uses the overload whose origin is the centre of the source
                // cell, so the sprite is centred on position and drawn at its layer. Otherwise
                // position is the top-left corner and the layer is 1. The destination size is the
                // cell minus widthDecrease/heightDecrease while the source is the whole cell, so
                // the decrease scales the frame down rather than cropping it: a 128 px cell with
                // widthDecrease 28 is drawn 100 px wide before screen scaling.
                if(Animations[i].rotation != 0)
                    textures.Draw(AnimationsPaths[i], this.Animations[i].position.X,Animations[i].position.Y,this.Animations[i].SourceWidth - Animations[i].widthDecrease,
                    this.Animations[i].SourceHeight - Animations[i].heightDecrease, this.Animations[i].SourceX, this.Animations[i].SourceY,
                    this.Animations[i].SourceWidth, this.Animations[i].SourceHeight,Animations[i].color, Animations[i].rotation,Animations[i].layer);
                else
                    textures.Draw(AnimationsPaths[i], this.Animations[i].position.X, Animations[i].position.Y, this.Animations[i].SourceWidth - Animations[i].widthDecrease,
                   this.Animations[i].SourceHeight - Animations[i].heightDecrease, this.Animations[i].SourceX, this.Animations[i].SourceY,
                   this.Animations[i].SourceWidth, this.Animations[i].SourceHeight, Animations[i].color);
            }
        }

        /// <summary>
        /// Draw The Specific Animation.
        /// </summary>
        /// <param name="animationName">The name of the animationn.</param>
        public void Draw(string animationName)
        {
            // Throws for an unknown name.
            int i = AnimationsNames.IndexOf(animationName);
            if (Animations[i].rotation != 0)
                textures.Draw(AnimationsPaths[i], this.Animations[i].position.X, Animations[i].position.Y, this.Animations[i].SourceWidth - Animations[i].widthDecrease,
                this.Animations[i].SourceHeight - Animations[i].heightDecrease, this.Animations[i].SourceX, this.Animations[i].SourceY,
                this.Animations[i].SourceWidth, this.Animations[i].SourceHeight, Animations[i].color, Animations[i].rotation, Animations[i].layer);
            else
                textures.Draw(AnimationsPaths[i], this.Animations[i].position.X, Animations[i].position.Y, this.Animations[i].SourceWidth - Animations[i].widthDecrease,
               this.Animations[i].SourceHeight - Animations[i].heightDecrease, this.Animations[i].SourceX, this.Animations[i].SourceY,
               this.Animations[i].SourceWidth, this.Animations[i].SourceHeight, Animations[i].color);
        }

        /// <summary>
        /// Makes the animation true.
        /// </summary>
        /// <param name="animationName">The names of the animation.</param>
        public void ActiveAnimation(string animationName)
        {
            // Counters and Seconds are left as they were, so the animation continues from where it
            // stopped.
            Animations[AnimationsNames.IndexOf(animationName)].Active = true;
        }

        /// <summary>
        /// Makes the animation false.
        /// </summary>
        /// <param name="animationName">The names of the animation.</param>
        public void InActiveAnimation(string animationName)
        {
            // Unlike AAnimateTexture.DeActive, the current frame is kept. With OnDeactivateRemove
            // set, the next Update removes the animation.
            Animations[AnimationsNames.IndexOf(animationName)].Active = false;
        }

        /// <summary>
        /// Gets the activity of the specified animation.
        /// </summary>
        /// <param name="animationName">The names of the animation.</param>
        public bool IsActive(string animationName)
        {
            return Animations[AnimationsNames.IndexOf(animationName)].Active;
        }

        /// <summary>
        /// Removes the animation from memory.
        /// </summary>
        /// <param name="animationName">The names of the animation.</param>
        public void Remove(string animationName)
        {
            // An unknown name throws at the first RemoveAt, before any list changes.
            int animationIndex = AnimationsNames.IndexOf(animationName);
            Animations.RemoveAt(animationIndex);
            AnimationsPaths.RemoveAt(animationIndex);
            AnimationsNames.RemoveAt(animationIndex);
        }

        /// <summary>
        /// Removes all the animations from memory.
        /// </summary>
        public void Clear()
        {
            // Loaded textures stay in ATexture.
            Animations.Clear();
            AnimationsPaths.Clear();
            AnimationsNames.Clear();
        }

        /// <summary>
        /// Resets the animation(s) to the first frame.
        /// </summary>
        public void Reset()
        {
            // Rewinds counters and timers only; Active is unchanged.
            foreach (AAnimateTexture animation in Animations)
            {
                animation.ResetTexture();
            }
        }

        /// <summary>
        /// Gets the specified animation.
        /// </summary>
        /// <param name="animationName">The names of the animation.</param>
        /// <returns>A texture.</returns>
        public AAnimateTexture GetTexture(string animationName)
        {
            // Returns the stored object, so changes to its position, color or rotation show in the
            // next draw.
            int index = AnimationsNames.IndexOf(animationName);
            return this.Animations[index];
        }

    }
}
