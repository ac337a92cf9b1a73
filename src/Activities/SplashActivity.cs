/*
 * Launcher screen that installs crash handlers and then forwards to the title screen after a
 * delay. Java-side uncaught exceptions go to a handler that wraps the previous default handler.
 * Managed exceptions, raised through the Android environment or the app domain, each get a fresh
 * handler with nothing chained behind it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using com.prilador.zentunnellite.Utils;
using Java.Lang;
using Exception = System.Exception;

namespace com.prilador.zentunnellite.Activities
{
    [Activity(MainLauncher = true, ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            
            // The current default handler is captured before it is replaced, so the new handler
            // can pass Java crashes on to it after logging.
            Thread.IUncaughtExceptionHandler defaultHandler = Thread.DefaultUncaughtExceptionHandler;
            Thread.DefaultUncaughtExceptionHandler = new BpUncaughtExceptionHandler(originalHandler: defaultHandler);
            AndroidEnvironment.UnhandledExceptionRaiser += (s, e) =>
            {
                // Built without an original handler, so it only logs and kills the process.
                var handler = new BpUncaughtExceptionHandler();
                handler.MonoUncaughtException(e.Exception);
            };
            System.AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                var handler = new BpUncaughtExceptionHandler();
                handler.MonoUncaughtException((System.Exception)e.ExceptionObject);
            };

            SetContentView(Resource.Layout.Splash);

            // Shows the splash for SplashTime ms; with NoHistory and Finish, Back never returns to it.
            new Handler().PostDelayed(() =>
            {
                var intent = new Intent(this, typeof(TitleActivity));
                this.StartActivity(intent);
                this.Finish();
                // OverridePendingTransition takes effect only after StartActivity or Finish, so it
                // sets the animations for leaving the splash.
                OverridePendingTransition(Resource.Animation.blend_in, Resource.Animation.blend_out);
            }, WorldData.SplashTime);
        }
    }
}
