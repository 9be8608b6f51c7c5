using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using DrateDex;

namespace Stealer
{
	/// <summary>
	/// Draws the slow-motion meter: a bar 0–100 pixels wide at (700, 3) that refills while idle and
	/// flashes while usable.
	/// </summary>
	public class SlowingBar : ITexture
	{
		public float slowingValue = 1f;
		public bool active = false;
		public static SlowingBar Me { get; set; }
		protected float colorTimer;

		public SlowingBar(Game game, SpriteBatch batch) : base(game, batch)
		{
			Me = this;
		}

		public void Load()
		{
			Load("bar");

			position.X = 700;
			position.Y = 3;
			color = new Color(255, 255, 255, 125);

		}

		public void Fill()
		{
			slowingValue = 100;
		}

		public void Update(GameTime time)
		{

			if (!active)
			{
				// Refills by 0.2 each frame, so going from empty to full takes 500 frames.
				slowingValue += .2f;
			}
			if (slowingValue <= 0)
			{
				active = false;
			}
			else if (slowingValue >= 100)
			{
				// Once the value reaches 100 the bar turns active and stops refilling; Used drains
				// 0.5 per call until 0 turns it inactive.
				active = true;
			}

			colorTimer += (float)time.ElapsedGameTime.TotalSeconds;

			// While active, the colour switches between full and half white every 0.1 seconds.
			if (active && colorTimer >= .1f)
			{
				colorTimer = 0;
				if (color == Color.White * .5f)
				{
					color = Color.White;
				}
				else
				{
					color = Color.White * .5f;
				}
			}
			else if (!active)
			{
				color = Color.White;
			}

			Width = (int)slowingValue;

			// Alpha is forced to 127 after the colour change, so the bar stays half transparent in
			// both flash states.
			color.A = 127;
		}

		public void Used()
		{
			slowingValue -= 0.5f;
		}

		public void HitSomething()
		{
			// Emptying the bar makes the next Update deactivate it and start refilling.
			slowingValue = 0;
		}
	}
}
