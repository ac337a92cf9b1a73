/*
 * Shows the landscape title screen with a start button and the version string from WorldData.
 * Pressing start opens the main menu, unless this is a beta build whose end time in WorldData has
 * passed, in which case a toast asks for an upgrade.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.prilador.zentunnellite.Utils;
using System;

namespace com.prilador.zentunnellite.Activities {
	[Activity(ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]
	public class TitleActivity : Activity {
		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);

			RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
			Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

			SetContentView(Resource.Layout.Title);

			var button = FindViewById<ImageButton>(Resource.Id.start_button);
			button.Click += (o, e) => {
				// Start is allowed for any non-beta build, or for a beta while BombDate is still
				// later than the current UTC time.
				if (!WorldData.Beta || WorldData.BombDate > DateTime.UtcNow) {
					var activity = new Intent(this, typeof(MainMenuActivity));
					StartActivity(activity);
				} else {
					ShowBetaEndedToast();
				}
			};
			TextView versionText = FindViewById<TextView>(Resource.Id.version_text);
			versionText.Text = WorldData.Version;
		}

		private void ShowBetaEndedToast() {
			Toast toast = Toast.MakeText(ApplicationContext, "This beta version has ended, please upgrade to the latest version.", ToastLength.Long);
			// The toast is anchored at the top-left corner with no offset.
			toast.SetGravity(GravityFlags.Left | GravityFlags.Top, 0, 0);
			toast.Show();
		}
	}
}
