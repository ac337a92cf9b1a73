/*
 * Holds one level's generation settings, its three medal par times and the player's best time, and
 * derives medal-goal text from them. Setting BestTime raises change events for BestTime and for
 * the two strings computed from it, so bound views refresh all three.
 */
using System;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Utils;
using System.ComponentModel;

namespace com.prilador.zentunnellite.LevelPacks
{
    public class Level : INotifyPropertyChanged
    {
        

		#region Property support
		public int Id { get; set; }
	    public string Name { get; set; }
        public string ShortDescription { get; set; }
		
		public float ParTimeGold { get; set; }
		public float ParTimeSilver { get; set; }
		public float ParTimeBronze { get; set; }
		
		private float _bestTime;
		public float BestTime {
			get {
				return _bestTime;
			}
			set {
				// Changes within Epsilon raise no events. BestTimeStr and DynamicGoal are computed
				// from BestTime, so their change is announced too.
				if(Math.Abs(value - _bestTime) > WorldData.Epsilon ) {
					_bestTime = value;
					NotifyPropertyChanged("BestTime");
					NotifyPropertyChanged("BestTimeStr");
					NotifyPropertyChanged("DynamicGoal");
				}
			}
		}
		
		public string BestTimeStr {
			get {
				// The negated test also returns empty for zero, negative and NaN times.
				if(!(BestTime > 0f)) return "";
				// The "#." format rounds to whole seconds, so 45.6 shows as "0:46".
				return "0:" + BestTime.ToString("#.");
			}
		}
		
		public string DynamicGoal {
			get { 
				// Tiers are checked from best to worst, and each shows the next better medal's
				// par. With gold 30, silver 40, bronze 50 and best 35, the text is "- Gold at
				// 0:30".
				if(HasGold(BestTime)) return "- EXCEPTIONAL!";
				if(HasSilver(BestTime)) return string.Format("- Gold at 0:{0:#.}", ParTimeGold);
				if(HasBronze(BestTime)) return string.Format("- Silver at 0:{0:#.}", ParTimeSilver);
				if(HasPartisipation(BestTime)) return string.Format("- Bronze at 0:{0:#.}", ParTimeBronze);
				return "";
			}
		}
		
		/// <summary>
		/// Uses the same tiers as DynamicGoal, but for any given time and with longer wording.
		/// </summary>
		public string GetDynamicGoal(float sec) {
			if(HasGold(sec)) return "Gold Medal - EXCEPTIONAL!";
			if(HasSilver(sec)) return string.Format("Silver Medal (Gold at {0:#.} seconds)", ParTimeGold);
			if(HasBronze(sec)) return string.Format("Bronze Medal (Silver at {0:#.} seconds)", ParTimeSilver);
			if(HasPartisipation(sec)) return string.Format("So close (Bronze Medal at {0:#.} seconds)", ParTimeBronze);
			return "";
		}
		
		/// <summary>
		/// With ascending par times the tiers do not overlap, and a time of zero or less matches
		/// none of them.
		/// </summary>
		public bool HasGold(float sec) {
			return 0f < sec && sec <= ParTimeGold;
		}
		public bool HasSilver(float sec) {
			return ParTimeGold < sec && sec <= ParTimeSilver;
		}
		public bool HasBronze(float sec) {
			return ParTimeSilver < sec && sec <= ParTimeBronze;
		}
		public bool HasPartisipation(float sec) {
			// Has no upper bound, so every time slower than bronze lands here.
			return ParTimeBronze < sec;
		}
			
        public int TunnelSectionsPerLevel { get; set; }
		public float DoorOpenSpeed { get; set; }
		
		public int SegmentCount { get; set; }
        public float SegmentLength { get; set; }
        public float SegmentVariation { get; set; }
        public float SegmentUpDownVariation { get; set; }
        public float SegmentWallChance { get; set; }
        public float SegmentBotChance { get; set; }
        public float BotOneChance { get; set; }
        public float BotTwoChance { get; set; }
        public float SegmentElseSlidingChance { get; set; }

        public TextureId WallTextureId { get; set; }
        public TextureId WallTexture2Id { get; set; }
		#endregion
		
		#region INotifyPropertyChanged Support

		
		public event PropertyChangedEventHandler PropertyChanged;
		
		private void NotifyPropertyChanged(string propertyName) {
			// Without subscribers the event is null, so nothing is raised.
			if(PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	
    }
}
