/*
 * Builds the cockpit console overlay from textured quads laid out in image pixel coordinates and
 * scaled into scene units. Callers set the shield, speed, timer and damage properties, then call
 * GetNextVertexBatch each frame. That call returns one vertex list holding any damage overlays,
 * the two console halves, a shield icon picked from ShieldsPercent, a speed needle rotated by the
 * smoothed speed, and the timer text, all offset by the ship position. Field initializers and the
 * constructor read TextureManager.TextureMap, so those textures must be loaded before an instance
 * is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Console
{
	public class ShipConsole
	{
		/// <summary>
		/// Converts image pixels to scene units; for example, the 935-pixel console width becomes
		/// about 1.936 units.
		/// </summary>
		const float imageToSceneScaleFactor = 0.0020707506f;

		Decal consoleTop = new Decal(new Vector3( -468f, 237.59502f,169) * imageToSceneScaleFactor, new Vector2(935,164) * imageToSceneScaleFactor, TextureManager.TextureMap[TextureId.TopConsole], ProgramAlterationId.IgnoreLight);
		Decal consoleBottom = new Decal(new Vector3(-468, 237.59502f,-322) * imageToSceneScaleFactor, new Vector2(935,164) * imageToSceneScaleFactor, TextureManager.TextureMap[TextureId.BottomConsole], ProgramAlterationId.IgnoreLight);

		Decal[] shields;

		Decal speed = new Decal(new Vector3(144, 237.1121f,-245) * imageToSceneScaleFactor, new Vector2(33,61) * imageToSceneScaleFactor, TextureManager.TextureMap[TextureId.Speedneedle], ProgramAlterationId.IgnoreLight);
		Vector3 speedRotOrigin = new Vector3( 160, 0, -229) * imageToSceneScaleFactor;


		private int _ammoCount;
		List<Decal> ammo = new List<Decal>();


		public long TimerTicks { get; set; }
		Vector3 timerPos = new Vector3(220, 237.1121f, -245) * imageToSceneScaleFactor;

		Vector3 winPos = new Vector3(-217, 236.62918f, -40) * imageToSceneScaleFactor;
		Vector3 failPos = new Vector3(-192, 236.62918f, -10) * imageToSceneScaleFactor;
		Vector3 failPos2 = new Vector3(-204, 236.62918f, -70) * imageToSceneScaleFactor;


		Decal consoleTopDammage = new Decal(new Vector3(-468, 239.52669f, 129) * imageToSceneScaleFactor, new Vector2(935,164) * imageToSceneScaleFactor, TextureManager.TextureMap[TextureId.Damage], ProgramAlterationId.IgnoreLight);
		Decal consoleBottomDammage =  new Decal(new Vector3(-468, 239.04376f, -260) * imageToSceneScaleFactor, new Vector2(935,164) * imageToSceneScaleFactor, TextureManager.TextureMap[TextureId.Damage], ProgramAlterationId.IgnoreLight);
		Vector3 bottomDammageRotOrigin = new Vector3( 0, 0, -178) * imageToSceneScaleFactor;
		Decal consoleLeftDammage =  new Decal(new Vector3(-868, 238.56085f, -120) * imageToSceneScaleFactor, new Vector2(935,164) * imageToSceneScaleFactor, TextureManager.TextureMap[TextureId.Damage], ProgramAlterationId.IgnoreLight);
		Vector3 leftDammageRotOrigin = new Vector3( -400, 0,0) * imageToSceneScaleFactor;
		Decal consoleRightDammage =  new Decal(new Vector3(68, 238.07794f, -120) * imageToSceneScaleFactor, new Vector2(935,164) * imageToSceneScaleFactor, TextureManager.TextureMap[TextureId.Damage], ProgramAlterationId.IgnoreLight);
		Vector3 rightDammageRotOrigin = new Vector3( 400, 0, 0) * imageToSceneScaleFactor;



		public bool ShowDammageTop { get; set; }
		public bool ShowDammageBottom { get; set; }
		public bool ShowDammageLeft { get; set; }
		public bool ShowDammageRight { get; set; }

		public ShipConsole()
		{

			ShieldsPercent = 1;
			Vector3 shieldPos = new Vector3(-478, 237.1121f, -325)*imageToSceneScaleFactor;
			Vector2 shieldSize = new Vector2(207, 209) * imageToSceneScaleFactor;
			// All five shield decals share one position and size and differ only in texture;
			// GetShieldIndex picks which one is drawn.
			shields = new Decal[] {
				new Decal(shieldPos, shieldSize, TextureManager.TextureMap[TextureId.Shield0], ProgramAlterationId.IgnoreLight),
				new Decal(shieldPos, shieldSize, TextureManager.TextureMap[TextureId.Shield1], ProgramAlterationId.IgnoreLight),
				new Decal(shieldPos, shieldSize, TextureManager.TextureMap[TextureId.Shield2], ProgramAlterationId.IgnoreLight),
				new Decal(shieldPos, shieldSize, TextureManager.TextureMap[TextureId.Shield3], ProgramAlterationId.IgnoreLight),
				new Decal(shieldPos, shieldSize, TextureManager.TextureMap[TextureId.Shield4], ProgramAlterationId.IgnoreLight),
			};
			Vector3 ammoPos = new Vector3(-197, 237.1121f,-225)* imageToSceneScaleFactor;
			Vector2 ammoSize = new Vector2(25,17)* imageToSceneScaleFactor;
			// Adds one ammo decal per ship laser, laid out left to right. The step between decals
			// is already in scene units and is not scaled.
			for (int n = 0, maxAmmo = WorldData.TotalShipLasers; n < maxAmmo; n++)
			{
				ammo.Add(new Decal(ammoPos, ammoSize, TextureManager.TextureMap[TextureId.AmmoBlue], ProgramAlterationId.IgnoreLight));
				ammoPos = new Vector3(ammoPos.X + 0.047420185f, ammoPos.Y, ammoPos.Z);
			}
		}

		public List<Vertex> GetNextVertexBatch(Vector3 shipPosition)
		{
			List<Vertex> wall = new List<Vertex>();
			if (ShowDammageTop)
			{
				wall.AddRange(consoleTopDammage.GetNextVertexBatch(shipPosition, Vector3.Zero, 0));
			}
			if (ShowDammageBottom)
			{
				// Each damage overlay turns about its own pivot: bottom by 180 degrees, left by
				// -90 and right by 90.
				wall.AddRange(consoleBottomDammage.GetNextVertexBatch(shipPosition, bottomDammageRotOrigin, 180));
			}
			if (ShowDammageLeft)
			{
				wall.AddRange(consoleLeftDammage.GetNextVertexBatch(shipPosition, leftDammageRotOrigin, -90));
			}
			if (ShowDammageRight)
			{
				wall.AddRange(consoleRightDammage.GetNextVertexBatch(shipPosition, rightDammageRotOrigin, 90));
			}

			wall.AddRange(consoleTop.GetNextVertexBatch(shipPosition, Vector3.Zero, 0));
			wall.AddRange(consoleBottom.GetNextVertexBatch(shipPosition, Vector3.Zero, 0));
			wall.AddRange(shields[GetShieldIndex()].GetNextVertexBatch(shipPosition, Vector3.Zero, 0));

			// The needle sweeps 190 degrees: a displayed speed of 0 gives -95, 0.5 gives 0, and 1
			// gives 95. DisplaySpeedPercent changes state on each read, so it is read once per
			// batch.
			wall.AddRange(speed.GetNextVertexBatch(shipPosition, speedRotOrigin, -95+DisplaySpeedPercent*190));
			wall.AddRange(TextureFont.GetVertexBatchString(Timer, shipPosition + timerPos, .1f));


			return wall;
		}

		/// <summary>
		/// Converts TimerTicks using WorldData.TicksPerSecond and formats the result with a leading
		/// colon and one decimal.
		/// </summary>
		public string Timer { get { return String.Format(":{0:#.0}", TimerTicks / WorldData.TicksPerSecond); } }

		public int AmmoCount 
		{
			get { return _ammoCount; }
			// Only the upper bound is enforced here.
			set { _ammoCount = Math.Min(value, WorldData.TotalShipLasers); }
		}

		enum DecalLayer
		{
			Text = 490,
			ConsoleParts = 491,
			Console = 492,
			Screen1 = 493,
			Screen2 = 494,
			Screen3 = 495,
			Screen4 = 496,
			Far = 497
		}


		public float ShieldsPercent { get; set; }

		int flashCount = 0;
		private int GetShieldIndex()
		{
			// With five shields this is ShieldsPercent × 4.9, truncated: 1 gives 4, 0.5 gives 2,
			// and 0.3 gives 1.
			int i = (int)(ShieldsPercent * (shields.Length - 0.1f));
			// At index 1 or lower the icon flashes. flashCount cycles through 0–15, one step per
			// call, giving index 1 for 9 of every 16 calls and index 0 for the rest.
			if (i <= 1)
			{
				flashCount = (flashCount+1) % 16;
				if (flashCount <= 8) { return 1; } else { return 0;}
			}
			return Math.Max(0, i);
		}

		float lastSpeed = 0;
		/// <summary>
		/// Smooths the needle. Each read moves lastSpeed toward SpeedPercent by at most 0.02 upward
		/// or 0.2 downward, so the needle rises slowly and drops fast. From 0.5, a target of 0.9
		/// gives 0.52 and a target of 0.1 gives 0.3.
		/// </summary>
		private float DisplaySpeedPercent 
		{
			get
			{
				if (SpeedPercent > lastSpeed)
				{
					lastSpeed = Math.Min(lastSpeed + .02f, SpeedPercent);
				}
				else
				{
					lastSpeed = Math.Max(lastSpeed - .2f, SpeedPercent);
				}
				return lastSpeed;
			}
		}

		public float SpeedPercent { get; set; }
	}
}
