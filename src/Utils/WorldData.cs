using System;
using OpenTK;
using Android.Util;
using Android.Content;

namespace com.prilador.zentunnellite.Utils
{
	/// <summary>
	/// Global tuning constants and player settings, shared statically across the app.
	/// </summary>
	public static class WorldData
	{
		/// <summary> The version of the app. </summary>
		public static string Version = "1.0.1.012813";

		/// <summary> The log tag prefix for this app. </summary>
		public static string LogTag = "ZenTunnelDemo";

		/// <summary> the name of the icon tag for this app, used to find the icon in resources. </summary>
		public const string IconName = "@drawable/ztL";
		
		/// <summary> whether or not this is the demo version.</summary>
		public static bool DemoVersion = true;
		
		/// <summary> how long to show the splash screen when the app starts. </summary>
		public const int SplashTime = 900;
		
		/// <summary> the key name for the preferences file. </summary>
		public static string PrefsName = "VellaLin.ZenTunnelLite.PrefsFile";
		
		/// <summary> whether or not to have the beta banner turned on. </summary>
		public static bool Beta = false;
		
		/// <summary> when the demo version stops working. </summary>
		public static DateTime BombDate = DateTime.MaxValue;
		/// <summary> the server log level. </summary>
		public static LogPriority ServerLogLevel = LogPriority.Warn;
		
		/// <summary> the random number generator. </summary>
		public static Random Rand = new Random((int)DateTime.Now.Ticks);
		
		/// <summary> the current user play id. </summary>
		public static long UserId;
		
		/// <summary> store URL for the paid app. </summary>
		public static string StoreUrl = "market://details?id=com.prilador.zentunnel";
		/// <summary> store URL for the lite version </summary>
		public static string StoreUrlLite = "market://details?id=com.prilador.zentunnellite";
		/// <summary> store URL for Zen Puddle </summary>
		public static string BelvoFenUrl = "market://details?id=com.prilador.zenpuddle";
		/// <summary> the facebook URL for this developer. </summary>
		public static string FacebookUrl = "http://www.facebook.com/PrilaDor";
		/// <summary> the twitter URL for this developer. </summary>
		public static string TwitterUrl = "https://twitter.com/VellaLin";
		/// <summary> the developer's official web site. </summary>
		public static string CompanyUrl = "http://vellalin.example";
		/// <summary> url to the developer's store front. </summary>
		public static string CompanyStoreUrl = "https://play.google.com/store/apps/developer?id=VellaLin+Games";
		/// <summary> Offsets for ship lasers relative to ship. </summary>
		public static Vector3[] ShipLazerStartOffsets = new Vector3[] { 
			new Vector3(0.0f, 0.52f, -0.5f)
		};
		
		public const float NearPlane = 0.1f;
		public const float FarPlane = 200.0f;
		public const float Fov = 90f;
		/// <summary> The far plane again: nothing beyond it is drawn. </summary>
		public const float RenderDistance = FarPlane;
		/// <summary> Fov in radians. </summary>
		public const float FieldOfView = Fov * (float)Math.PI / 180f;
		public const float MiddleOfFieldOfView = FieldOfView / 2f;
		/// <summary>
		/// Must equal the float field count of Vertex (18), matching the per-attribute sizes below
		/// summed: 3+3+2+2+3+3+1+1.
		/// </summary>
		public const int VertexStructPropertyCount = 18;
		public const int PositionDataSize = 3;
		public const int NormalDataSize = 3;
		public const int UvColorDataSize = 2;
		public const int UvNormalDataSize = 2;
		public const int TangentDataSize = 3;
		public const int BitangentDataSize = 3;
		public const int SpriteSheetIdDataSize = 1;
		public const int ProgramAlterationFlagDataSize = 1;
		public const int BytesPerFloat = 4;
		public const int BytesPerByte = 1;
		/// <summary> 18 floats of 4 bytes: 72. </summary>
		public const int SizeOfVertex = VertexStructPropertyCount * BytesPerFloat;
		public const int WallDynamicVertexArrayLength = 1024;
		public const int DoorDynamicVertexArrayLength = 256;
		public const int LaserDynamicVertexArrayLength = 128;
		public const int ConsoleDynamicVertexArrayLength = 256;
		
		
		public static int DefaultVolume = 50;
		public static int Volume = DefaultVolume;
		public static int MinVolume = 0;
		public static int MaxVolume = 100;
		
		public static int DefaultTiltDegree = 65;
		public static int TiltDegree = DefaultTiltDegree;
		
		public static int DefaultTurnSpeed = 48;
		public static int TurnSpeed = DefaultTurnSpeed;
		public static int MinTurnSpeed = 0;
		public static int MaxTurnSpeed = 100;
		
		public static int DefaultFrameRate = 25;
		public static int FrameRate = DefaultFrameRate;
		public static int MinFrameRate = 10;
		public static int MaxFrameRate = 33;
		
		public static bool DefaultInvertUpDown = false;
		public static bool InvertUpDown = DefaultInvertUpDown;
		
		public static bool DefaultAllowVibration = true;
		public static bool AllowVibration = DefaultAllowVibration;
		
		public static bool DefaultAllowLighting = true;
		public static bool AllowLighting = DefaultAllowLighting;
		
		public const float CameraRadius = 2.0f;
		public const float CameraPadding = 7.0f;
		public const float ShipCollisionLookAsideDistFactor = 1.25f;
		public const float YAcceleration = 40.0f;
		public const float YMaxVelocity = 28.0f;
		public const float YMinVelocity = 10.0f;
		public const float DragForce = 0.1515f;
		/// <summary>
		/// .NET ticks are 100 ns, so 10,000,000 per second.
		/// </summary>
		public const float TicksPerSecond = 10000000f;
		
		public const float BotsRadius = 4.0f;
		public const float BotsHitChance = 1.0f; // per second
		public const float BotsRange = 40.0f;
		public const float BotOneFireRate = 0.5f;
		public const float BotOneHitPoints = 40.0f;
		public const float BotOneLaserDamage = 0.035f;
		public const float BotTwoFireRate = 1f;
		public const float BotTwoHitPoints = 40.0f;
		public const float BotTwoLaserDamage = 0.0175f;
		public const float BotThreeFireRate = 0.25f;
		public const float BotThreeHitPoints = 200.0f;
		public const float BotThreeLaserDamage = 0.07f;
		
		public const int DefaultTunnelSectionsPerLevel = 9;
		public const float DefaultDoorOpenSpeed = 0.025f;
		public const int DefaultSegmentCount = 12;
		public const float DefaultSegmentLength = 15;
		public const float DefaultSegmentVariation = 3;
		public const float DefaultSegmentUpDownVariation = 1.5f;
		public const float DefaultSegmentWallChance = 0.295f;
		public const float DefaultSegmentBotChance = 0.281f;
		public const float DefaultBotOneChance = 1.0f;
		public const float DefaultBotTwoChance = 1.0f;
		public const float DefaultSegmentElseSlidingChance = 0.5f;
		public const float DefaultSegmentMinHeight = 8f;
		public const float DefaultSegmentMinWidth = 12;
		public const float DefaultSegmentMaxHeight = 24f;
		public const float DefaultSegmentMaxWidth = 36;
		public const float DefaultSegmentStartHeight = 16;
		public const float DefaultSegmentStartWidth = 24;
		public const float DefaultSegmentStartCenterX = 0;
		public const float DefaultSegmentStartCenterZ = 0;
		public const float DefaultSegmentStartPosY = 0;
		/// <summary>
		/// A gap slightly wider than the ship's diameter: 2.0 * 2.05 = 4.1.
		/// </summary>
		public const float SplitPadding = CameraRadius * 2.05f;
		
		public const float ShipLaserRange = 95f;
		public const float ShipLaserThickness = 0.29f;
		public const float BotLaserThickness = 0.29f;
		public const float LaserTime = 0.25f;
		public const int TotalShipLasers = 12;
		
		public const float Epsilon = 0.00001f;
		
		private static string _prefPrefix = "pref_";
		private static string _levelPrefix = "Level_";
		
		private static string[] _tips = new string[] {
			"Tilt your phone up and down to fly up and down.",
			"Tilt your phone left and right to fly left and right.",
			"Rubbing on the walls will slow your ship down.",
			"You can reverse up/down steering in the options.",
			"You can change the tilt angle in the options.",
			"Click the robots to shoot them before they shoot you.",
			"Your shields can only withstand so many attacks.",
			"You can see your speed next to the timer.",
			"Pyramid robots are powerful and shoot very quickly.",
			"There are kinds of robots, each with different powers.",
			"Smaller tunnels have easier to avoid robots."
		};
		
		/// <summary>
		/// Maps 0..100 to 0.0..1.0.
		/// </summary>
		public static float GetVolume() { return Volume / 100f; }
		/// <summary>
		/// E.g. the default 65 gives -6.5.
		/// </summary>
		public static float GetTiltDegree() { return TiltDegree / -10f; }
		/// <summary>
		/// E.g. the default 48 gives 48*0.45+25 = 46.6; range 25 to 70 for 0..100.
		/// </summary>
		public static float GetTurnSpeed() { return TurnSpeed * 0.45f + 25f; }
		
		/// <summary>
		/// Missing keys fall back to the defaults; the first run creates a random UserId, which
		/// persists only once SaveToConfig runs. Loaded values are not clamped to the Min/Max
		/// limits.
		/// </summary>
		public static bool LoadFromConfig(ISharedPreferences settings) {
			UserId = settings.GetLong(_prefPrefix + "UserId", (long)(Rand.NextDouble()*long.MaxValue));
			Volume = settings.GetInt(_prefPrefix + "Volume", DefaultVolume);
			TiltDegree = settings.GetInt(_prefPrefix + "TiltDegree", DefaultTiltDegree);
			TurnSpeed = settings.GetInt(_prefPrefix + "TurnSpeed", DefaultTurnSpeed);
			FrameRate = settings.GetInt(_prefPrefix + "FrameRate", DefaultFrameRate);
			InvertUpDown = settings.GetBoolean(_prefPrefix + "InvertUpDown", DefaultInvertUpDown);
			AllowVibration = settings.GetBoolean(_prefPrefix + "AllowVibration", DefaultAllowVibration);
			AllowLighting = settings.GetBoolean(_prefPrefix + "AllowLighting", DefaultAllowLighting);

			foreach (LevelPacks.LevelPack levelPack in LevelPacks.LevelManager.LevelPacks) {
				foreach (LevelPacks.Level level in levelPack.Levels) {
					// Missing best times load as 0.
					level.BestTime = settings.GetFloat(_prefPrefix + _levelPrefix + level.Id, 0);
				}
			}
			
			return true;
		}
		
		public static bool SaveToConfig(ISharedPreferences settings) {
			ISharedPreferencesEditor editor = settings.Edit();
			editor.PutLong(_prefPrefix + "UserId", UserId);
			editor.PutInt(_prefPrefix + "Volume", Volume);
			editor.PutInt(_prefPrefix + "TiltDegree", TiltDegree);
			editor.PutInt(_prefPrefix + "TurnSpeed", TurnSpeed);
			editor.PutInt(_prefPrefix + "FrameRate", FrameRate);
			editor.PutBoolean(_prefPrefix + "InvertUpDown", InvertUpDown);
			editor.PutBoolean(_prefPrefix + "AllowVibration", AllowVibration);
			editor.PutBoolean(_prefPrefix + "AllowLighting", AllowLighting);
			
			foreach (LevelPacks.LevelPack levelPack in LevelPacks.LevelManager.LevelPacks) {
				foreach (LevelPacks.Level level in levelPack.Levels) {
					editor.PutFloat(_prefPrefix + _levelPrefix + level.Id, level.BestTime);
				}
			}

			// Nothing is written until Commit; the keys must match those read in LoadFromConfig.
			editor.Commit();

			return true;
		}
		/// <summary>
		/// Resets only these five settings; FrameRate and AllowLighting keep their current values.
		/// </summary>
		public static void RestoreDefaults() {
			TurnSpeed = DefaultTurnSpeed;
			Volume = DefaultVolume;
			TiltDegree = DefaultTiltDegree;
			InvertUpDown = DefaultInvertUpDown;
			AllowVibration = DefaultAllowVibration;
		}
		public static void ClearLevelScores() {
			foreach (LevelPacks.LevelPack levelPack in LevelPacks.LevelManager.LevelPacks) {
				foreach (LevelPacks.Level level in levelPack.Levels) {
					level.BestTime = 0;
				}
			}
		}
		/// <summary> get a random tip </summary>
		public static string GetTip() {
			// The upper bound of Next is exclusive, so every tip is reachable.
			return _tips[Rand.Next(0, _tips.Length)];
		}
	}
}
