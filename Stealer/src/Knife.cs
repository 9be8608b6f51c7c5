/*
 * Moves one thrown knife and keeps its spin animation in step. A knife flies right while alive;
 * after a hit it drifts with the scroll. Hitting a satellite makes it pop upward and fall, while
 * hitting a building freezes it on a random frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Stealer
{
    class Knife
    {
		Vector2 position;
		Vector2 velocity = Vector2.Zero;

		public bool Alive = true;

		public int animationIndex;
		bool applyGravity = false;
		
		public Knife()
		{

		}
		public Knife(Vector2 Position,int index)
		{
			position = Position;
			animationIndex = index;
			// Each knife's animation is keyed by "KnifeSpin" plus its index, so every later lookup
			// depends on that index.
			KnivesManager.Me.aAnimatorManager.AddAnimation(5, 3, .005f, "KnifeSpin" + index
				, "knifespin",true, true,false,90,90);
		}

		public void Update(float speed,float timeDelta)
		{
			// The animation receives the position from before this frame's move.
			KnivesManager.Me.aAnimatorManager.GetTexture("KnifeSpin" + animationIndex).position = position;
			if (Alive)
			{
				// The forward step is clamped to 10–100 pixels per frame, so even at speed zero an
				// alive knife moves 10 pixels.
				position.X += (int)MathHelper.Clamp(ScrollingLevel.Me.speed * speed * timeDelta, 10, 100);
			}
			else
			{
				position.X -= (int)(ScrollingLevel.Me.speed * timeDelta);
				position += velocity * timeDelta;
				// Gravity adds 12.5 each frame and is not scaled by timeDelta.
				if (applyGravity) velocity.Y += 12.5f;
			}
		}		
        public void CollisionedSettalite()
        {
			Alive = false;
			velocity = new Vector2(0, -250);
			applyGravity = true;
        }
		public void CollisionedBuilding()
		{
			Alive = false;
			Random Rnd = new Random();
			// Returns 0, 1 or 2.
			int number = Rnd.Next(0,3);
			KnivesManager.Me.aAnimatorManager.GetTexture("KnifeSpin" + animationIndex).SetFrame( number, 2);
			KnivesManager.Me.aAnimatorManager.GetTexture("KnifeSpin" + animationIndex).playAnimation = false;
		}

		public Vector2 GetPosition()
		{
			return position;
		}
	}
}
