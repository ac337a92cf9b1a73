/*
 * Runs one tunnel level as a full-screen landscape activity. It hosts a TunnelView inside a frame
 * layout, hands it the vibrator, and feeds it accelerometer readings scaled into SensorValues.
 * OnPause and OnResume stop and restart both the sensor listener and the view's game and rendering
 * thread, so readings stop while the activity is paused. EndLevel shows the results overlay. Its
 * buttons either finish back to the caller or start a fresh TunnelActivity and finish this one.
 * The splash layout is shown in between and hidden again by OnResume or OnRestart.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Hardware;
using com.prilador.zentunnellite.LevelPacks;
using System.Drawing;
using com.prilador.zentunnellite.Utils;
using System;

namespace com.prilador.zentunnellite.Activities
{
	[Activity(ScreenOrientation = ScreenOrientation.Landscape,
			  ConfigurationChanges=ConfigChanges.KeyboardHidden|ConfigChanges.Orientation)]			
	public class TunnelActivity : Activity, ISensorEventListener
	{

		TunnelView _tunnelView;

		FrameLayout _frameLayout;

		SensorManager _sensorManager;
		Sensor _accelSensor;
		Vibrator _vibrator;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// Android requires window features to be requested before SetContentView, so this call
			// must stay ahead of the layout being set below.
			RequestWindowFeature(WindowFeatures.NoTitle);  
			Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

			_vibrator = (Vibrator)GetSystemService (VibratorService);

			_sensorManager = (SensorManager)GetSystemService(Context.SensorService);
			_accelSensor = _sensorManager.GetDefaultSensor(SensorType.Accelerometer);
			// Unregistering first keeps this activity registered as a listener only once.
			_sensorManager.UnregisterListener(this);
			_sensorManager.RegisterListener(this, _accelSensor, SensorDelay.Ui);


			// The view is created in code and added to the layout's frame below, the same
			// FrameLayout that EndLevel later covers with its overlay.
			_tunnelView = new TunnelView (this, null);
			_tunnelView.Vibrator = _vibrator;
			// Set our view from the "Main" layout resource
			SetContentView (Resource.Layout.TunnelMain);
			_frameLayout = FindViewById<FrameLayout>(Resource.Id.tunnel_frame_layout);
			_frameLayout.AddView (_tunnelView);
		}

		public void EndLevel()
		{
			_tunnelView.PauseGame();
	
			LayoutInflater inflater = (LayoutInflater)GetSystemService(LayoutInflaterService);
			View overlayView = inflater.Inflate(Resource.Layout.EndLevelView, null);

			// The overlay must be attached before the lookups below, because the activity's
			// FindViewById only searches views already in its hierarchy.
			_frameLayout.AddView (overlayView);



			TextView endLevelTitle = FindViewById<TextView>(Resource.Id.endlevel_title);
			endLevelTitle.Text = _tunnelView.IsInWinState() ? "Level Complete" : "Level Failed";
			TextView endLevelMessage = FindViewById<TextView>(Resource.Id.endlevel_message);
			endLevelMessage.Text = "";


			if (_tunnelView.IsInWinState())
			{
				// A stored BestTime of 0 or less counts as no record. With a best of 12.5 and this
				// run at 10.2 the result is 10.2; with a best of 0 and this run at 15 it becomes
				// 15. Only winning runs reach this.
				LevelManager.CurentLevel.BestTime = LevelManager.CurentLevel.BestTime > 0 ? Math.Min(LevelManager.CurentLevel.BestTime, _tunnelView.CurLevelTime()) : _tunnelView.CurLevelTime();
				endLevelMessage.Text = LevelManager.CurentLevel.GetDynamicGoal(_tunnelView.CurLevelTime());
			}

			TextView endLevelResults = FindViewById<TextView>(Resource.Id.endlevel_results);
			// The #.0 format drops a leading zero, so 0.5 seconds shows as .5.
			endLevelResults.Text = string.Format("Your time: {0:#.0} seconds", _tunnelView.CurLevelTime());

			com.prilador.zentunnellite.Utils.BpLog.LogToWp(Android.Util.LogPriority.Warn, string.Format("level{0:0}, {1:#.0}, {2}", LevelManager.CurentLevel.Id,  _tunnelView.CurLevelTime(), _tunnelView.IsInWinState()), true);

		
			ImageButton restartBtn = FindViewById<ImageButton>(Resource.Id.endlevel_retry);
			restartBtn.Click += (object o, EventArgs e) => 
				{
					_frameLayout.RemoveView(overlayView);
					// The splash is shown as a loading screen while the replacement activity
					// starts; OnResume and OnRestart hide it again.
					LinearLayout splashLinearLayout = FindViewById<LinearLayout>(Resource.Id.splashscreen); 
					TextView splashTip = FindViewById<TextView>(Resource.Id.splashscreen_message);
					splashTip.Text = WorldData.GetTip();
					splashLinearLayout.Visibility = ViewStates.Visible;

					_frameLayout.RemoveView(_tunnelView);
					Intent tunnelActivityIntent = new Intent(this, typeof(TunnelActivity));
					StartActivity(tunnelActivityIntent);
					Finish(); 
				};


			ImageButton menuBtn = FindViewById<ImageButton>(Resource.Id.endlevel_menu);
			menuBtn.Click += (object o, EventArgs e) => 
				{
					Finish();
				};

			ImageButton nextBtn = FindViewById<ImageButton>(Resource.Id.endlevel_next);
			nextBtn.Click += (object o, EventArgs e) => 
				{
					_frameLayout.RemoveView(overlayView);
					LinearLayout splashLinearLayout = FindViewById<LinearLayout>(Resource.Id.splashscreen); 
					TextView splashTip = FindViewById<TextView>(Resource.Id.splashscreen_message);
					splashTip.Text = WorldData.GetTip();
					splashLinearLayout.Visibility = ViewStates.Visible;
	
					_frameLayout.RemoveView(_tunnelView);
					// The level is advanced before StartActivity, so it is already current when
					// the replacement activity starts.
					LevelManager.MakeNextLevelCurent();
					Intent tunnelActivityIntent = new Intent(this, typeof(TunnelActivity));
					StartActivity(tunnelActivityIntent);
					Finish(); 
				};
			}

		protected override void OnPause ()
		{
			base.OnPause ();

			if (_sensorManager != null) {
				// Sensor delivery stops here and is registered again in OnResume.
				_sensorManager.UnregisterListener(this); 
			}
			if (_tunnelView != null) 
			{
				// Game state and the rendering thread are paused separately, and OnResume resumes
				// them in the same pairing.
				_tunnelView.PauseGame(); 
				_tunnelView.Pause(); /* Pauses the OpenGL thread */ 
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			if (_tunnelView != null) {
				// Registration needs a sensor. GetDefaultSensor gives null on a device without an
				// accelerometer, and then this step is skipped.
				if (_sensorManager != null && _accelSensor != null) {
					_sensorManager.UnregisterListener(this);
					_sensorManager.RegisterListener(this, _accelSensor, SensorDelay.Ui);
				}
		
				_tunnelView.ResumeGame(); 
				_tunnelView.Resume(); /* Resumes the OpenGL thread */ 
			}

			LinearLayout splashLinearLayout = FindViewById<LinearLayout>(Resource.Id.splashscreen); 
			if (splashLinearLayout != null) {
				splashLinearLayout.Visibility = ViewStates.Gone;
			}
		}

		protected override void OnRestart()
		{
			base.OnRestart();

			LinearLayout splashLinearLayout = FindViewById<LinearLayout>(Resource.Id.splashscreen); 
			if (splashLinearLayout != null) {
				splashLinearLayout.Visibility = ViewStates.Gone;
			}
		}

		public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy)
		{
	
		}

		public void OnSensorChanged(SensorEvent e)
		{
			if (_tunnelView != null) {
				if (e.Sensor.Type != SensorType.Accelerometer) {
					return;
				}
	
				// Each axis is divided by 19.6133, twice standard gravity, so ±2 g maps to ±1; a
				// reading of 9.80665 on axis 1 gives an X of 0.5. Axis 1 drives X, and axis 0,
				// offset by the configured tilt, drives Y.
				_tunnelView.SensorValues = new PointF ((e.Values [1]) / 19.6133f, (e.Values [0] + WorldData.GetTiltDegree ()) / 19.6133f);
			}
		}
	}
}
