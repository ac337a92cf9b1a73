/*
 * Builds the options screen and binds each control straight to a WorldData setting: radio buttons
 * for tilt, seek bars for turn speed, music volume and frame rate, and toggles for inverted
 * controls, vibration and lighting. Every control is first set from the stored value and only then
 * given a handler that writes user changes back, so nothing is kept on the activity itself.
 * Restoring defaults resets WorldData and restarts this screen so every control reads the new
 * values again.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.prilador.zentunnellite.Utils;
using System;

namespace com.prilador.zentunnellite.Activities {
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]
    public class OptionsActivity : Activity {

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

            SetContentView(Resource.Layout.Options);

            // Exactly one radio button is checked when TiltDegree is 90, 65, 45, 25 or 0; any
            // other stored value leaves all five unchecked.
            int currentDegree = WorldData.TiltDegree;
            var degrees90RadioButton = FindViewById<RadioButton>(Resource.Id.tilt_90_degree);
            var degrees65RadioButton = FindViewById<RadioButton>(Resource.Id.tilt_65_degree);
            var degrees45RadioButton = FindViewById<RadioButton>(Resource.Id.tilt_45_degree);
            var degrees25RadioButton = FindViewById<RadioButton>(Resource.Id.tilt_25_degree);
            var degrees0RadioButton = FindViewById<RadioButton>(Resource.Id.tilt_0_degree);
            degrees90RadioButton.Checked = (90 == currentDegree);
            degrees65RadioButton.Checked = (65 == currentDegree);
            degrees45RadioButton.Checked = (45 == currentDegree);
            degrees25RadioButton.Checked = (25 == currentDegree);
            degrees0RadioButton.Checked = (0 == currentDegree);

            // Click fires only on a user tap, so the checks made above never write back to
            // TiltDegree.
            degrees90RadioButton.Click += delegate { WorldData.TiltDegree = 90; };
            degrees65RadioButton.Click += delegate { WorldData.TiltDegree = 65; };
            degrees45RadioButton.Click += delegate { WorldData.TiltDegree = 45; };
            degrees25RadioButton.Click += delegate { WorldData.TiltDegree = 25; };
            degrees0RadioButton.Click += delegate { WorldData.TiltDegree = 0; };


            var speedSeek = FindViewById<SeekBar>(Resource.Id.turn_speed_seek);
            // SeekBar progress starts at zero, so the bar covers the range shifted down by the
            // minimum: with a range of 5 to 20 the bar runs 0 to 15, and a stored 12 shows as
            // progress 7.
            speedSeek.Max = WorldData.MaxTurnSpeed - WorldData.MinTurnSpeed;
            speedSeek.Progress = WorldData.TurnSpeed - WorldData.MinTurnSpeed;

            // Adding the minimum back reverses the shift: progress 7 in that example stores 12.
            // The handler is attached after Progress is set, so the initial position is not passed
            // to it.
            speedSeek.ProgressChanged += delegate(object s, SeekBar.ProgressChangedEventArgs e) {
                WorldData.TurnSpeed = e.Progress + WorldData.MinTurnSpeed;
            };


            // Volume uses the same offset mapping between MinVolume and MaxVolume.
            var volumeSeek = FindViewById<SeekBar>(Resource.Id.music_volume_seek);
            volumeSeek.Max = WorldData.MaxVolume - WorldData.MinVolume;
            volumeSeek.Progress = WorldData.Volume - WorldData.MinVolume;

            volumeSeek.ProgressChanged += delegate(object s, SeekBar.ProgressChangedEventArgs e) {
                WorldData.Volume = e.Progress + WorldData.MinVolume;
            };


            // Frame rate uses the same offset mapping between MinFrameRate and MaxFrameRate.
            var framerateSeek = FindViewById<SeekBar>(Resource.Id.framerate_seek);
            framerateSeek.Max = WorldData.MaxFrameRate - WorldData.MinFrameRate;
            framerateSeek.Progress = WorldData.FrameRate - WorldData.MinFrameRate;

            framerateSeek.ProgressChanged += delegate(object s, SeekBar.ProgressChangedEventArgs e) {
                WorldData.FrameRate = e.Progress + WorldData.MinFrameRate;
            };


            var invertSwitch = FindViewById<ToggleButton>(Resource.Id.controls_switch);
            // Checked is set before CheckedChange is subscribed, so loading the stored value does
            // not run the handler.
            invertSwitch.Checked = WorldData.InvertUpDown;
            invertSwitch.CheckedChange += delegate(object s, CompoundButton.CheckedChangeEventArgs e) {
                WorldData.InvertUpDown = e.IsChecked;
            };

            var vibrationSwitch = FindViewById<ToggleButton>(Resource.Id.vibration_switch);
            vibrationSwitch.Checked = WorldData.AllowVibration;
            vibrationSwitch.CheckedChange += delegate(object s, CompoundButton.CheckedChangeEventArgs e) {
                WorldData.AllowVibration = e.IsChecked;
            };

            var lightingSwitch = FindViewById<ToggleButton>(Resource.Id.lighting_switch);
            lightingSwitch.Checked = WorldData.AllowLighting;
            lightingSwitch.CheckedChange += delegate(object s, CompoundButton.CheckedChangeEventArgs e) {
                WorldData.AllowLighting = e.IsChecked;
            };


            var restoreDefaultButton = FindViewById<TextView>(Resource.Id.restore_defaults_button);
            // After the reset, starting this activity's own Intent and finishing the current
            // instance brings up a fresh screen whose controls read the default values.
            restoreDefaultButton.Click += delegate {
                WorldData.RestoreDefaults();
                StartActivity(Intent);
                Finish();
            };

            var paidVersionBtn = FindViewById<ImageButton>(Resource.Id.paid_button);
            // Visible only in the demo build; the click opens the store URL.
            paidVersionBtn.Visibility = WorldData.DemoVersion ? ViewStates.Visible : ViewStates.Invisible;
            paidVersionBtn.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.StoreUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var backButton = FindViewById<ImageButton>(Resource.Id.back_button);
            backButton.Click += delegate {
                Finish();
            };
        }
    }
}
