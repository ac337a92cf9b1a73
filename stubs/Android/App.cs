// Stand-in for Mono.Android's Android.App: activities and the [Activity] attribute. The device
// (Android.Host.Device) drives each activity's lifecycle and keeps the back stack.
using System;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ActivityAttribute()
        {
        }

        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    /// <summary>
    /// A screen. Its content sits in a full-screen frame; the lifecycle methods must call through
    /// to these bases, as Android demands.
    /// </summary>
    public class Activity : Context
    {
        internal readonly FrameLayout Decor;
        internal Intent StartIntent;
        internal ActivityState State;
        internal bool Finishing;
        internal WindowFeatures Features;
        private readonly Window _window = new Window();
        private bool _superCalled;

        public Activity()
        {
            Decor = new FrameLayout(this);
        }

        public virtual Intent Intent
        {
            get { return StartIntent; }
        }

        public virtual Window Window
        {
            get { return _window; }
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)Decor.FindViewTraversal(id);
        }

        /// <summary> Takes effect once the current callback has returned. </summary>
        public virtual void Finish()
        {
            Device.Finish(this);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            _superCalled = true;
        }

        protected virtual void OnPause()
        {
            _superCalled = true;
        }

        protected virtual void OnRestart()
        {
            _superCalled = true;
        }

        protected virtual void OnResume()
        {
            _superCalled = true;
        }

        protected virtual void OnStop()
        {
            _superCalled = true;
        }

        /// <summary> The enter and exit animations of the screen change just made. </summary>
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim)
        {
            Device.SetTransition(Device.Resources.FileOf(enterAnim, "Animation"), Device.Resources.FileOf(exitAnim, "Animation"));
        }

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            if (Decor.Children.Count > 0)
            {
                throw new InvalidOperationException("requestFeature() must be called before adding content");
            }
            Features |= featureId;
            // This stub always returns true, while Android returns false for a feature the window
            // does not support.
            return true;
        }

        public virtual void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            new LayoutInflater(this).Inflate(layoutResID, Decor, true);
        }

        internal void Perform(ActivityState state)
        {
            _superCalled = false;
            switch (state)
            {
                case ActivityState.Created:
                    // The bundle is always null in this stub, whereas Android passes the saved
                    // state when it recreates an activity.
                    OnCreate(null);
                    break;
                case ActivityState.Restarted:
                    OnRestart();
                    break;
                case ActivityState.Resumed:
                    OnResume();
                    break;
                case ActivityState.Paused:
                    OnPause();
                    break;
                case ActivityState.Stopped:
                    OnStop();
                    break;
                default:
                    // Started and Destroyed run no callback in this stub, unlike Android, which
                    // calls onStart and onDestroy for them.
                    _superCalled = true;
                    break;
            }
            if (!_superCalled)
            {
                // Android throws SuperNotCalledException here, but this stub throws
                // InvalidOperationException.
                throw new InvalidOperationException("Activity " + GetType().Name + " did not call through to super.on" + state);
            }
            State = state == ActivityState.Restarted ? ActivityState.Started : state;
        }
    }

    internal enum ActivityState
    {
        Initial,
        Created,
        Restarted,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }
}
