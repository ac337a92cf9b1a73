// The stand-in device: the phone the game runs on here. One thread, like Android's main thread,
// holds the activity stack and drives the lifecycle in Android's order; a device clock that moves
// only while "wait" lets real time pass runs posted callbacks and GL frames. The host (the start,
// or a test) launches the app's launcher activity and sends it commands; what leaves the phone is
// printed as a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using OpenTK.Platform.Android;
using StbImageWriteSharp;

namespace Android.Host
{
    public static class Device
    {
        public const int ScreenWidth = 800;
        public const int ScreenHeight = 480;

        private static readonly object OutputLock = new object();
        private static readonly List<Activity> Stack = new List<Activity>();
        private static readonly List<Intent> PendingStarts = new List<Intent>();
        private static readonly List<Activity> PendingFinishes = new List<Activity>();
        private static readonly List<KeyValuePair<double, Action>> Posted = new List<KeyValuePair<double, Action>>();
        private static readonly Dictionary<string, Preferences> PreferenceFiles = new Dictionary<string, Preferences>();
        internal static readonly List<SoundPool> SoundPools = new List<SoundPool>();

        private static TextWriter _output;
        private static Assembly _app;
        private static string _dataFolder;
        private static System.Threading.Thread _mainThread;
        private static Activity _shown;
        private static string _transition;
        private static bool _background;

        internal static Resources Resources;
        internal static Context Application;
        internal static Vibrator Vibrator;
        internal static SensorManager SensorManager;
        internal static AudioManager AudioManager;

        /// <summary> Milliseconds on the device clock since the launch. </summary>
        internal static double Clock;

        /// <summary> The activity on top of the back stack, or null once the app has ended. </summary>
        public static Activity Top
        {
            get { return Stack.Count > 0 ? Stack[Stack.Count - 1] : null; }
        }

        /// <summary> The top activity while the app is in front; null while it is in the background. </summary>
        private static Activity Front
        {
            get { return _background ? null : Top; }
        }

        /// <summary>
        /// Switches the phone on with a fresh state, the app's resources and its data folder, and
        /// launches the app's launcher activity ([Activity(MainLauncher = true)]).
        /// </summary>
        public static void Start(Assembly app, string dataFolder, TextWriter output)
        {
            lock (OutputLock)
            {
                _output = output;
            }
            _app = app;
            _dataFolder = dataFolder;
            _mainThread = System.Threading.Thread.CurrentThread;
            _shown = null;
            _background = false;
            Clock = 0;
            Stack.Clear();
            PendingStarts.Clear();
            PendingFinishes.Clear();
            Posted.Clear();
            PreferenceFiles.Clear();
            SoundPools.Clear();
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = null;
            Android.Runtime.AndroidEnvironment.Reset();
            Type resourceClass = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            Resources = new Resources(resourceClass, Path.Combine(Path.GetDirectoryName(app.Location), "Resources"));
            Application = new AppContext();
            Vibrator = new Vibrator();
            SensorManager = new SensorManager();
            AudioManager = new AudioManager();
            Type launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>() != null && t.GetCustomAttribute<ActivityAttribute>().MainLauncher);
            StartActivity(new Intent(Application, launcher));
            Settle();
        }

        /// <summary> Runs commands, one a line, until "quit", the end of the input or the end of the app. </summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null && Execute(line))
            {
            }
        }

        /// <summary> Runs one command; false once the run is over. </summary>
        public static bool Execute(string command)
        {
            Settle();
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Top != null;
            }
            switch (words[0])
            {
                case "screen":
                    PrintScreen();
                    break;
                case "click":
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "seek":
                    Seek(string.Join(" ", words.Skip(1).Take(words.Length - 2)), int.Parse(words[words.Length - 1]));
                    break;
                case "page":
                    Page(int.Parse(words[1]));
                    break;
                case "tilt":
                    float[] values = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                    Print("tilt: " + SensorManager.Deliver(values) + " listener(s)");
                    Settle();
                    break;
                case "touch":
                    Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    Wait(double.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "back":
                    if (_background)
                    {
                        Print("back: app in the background");
                    }
                    else if (Top != null)
                    {
                        Finish(Top);
                        Settle();
                    }
                    break;
                case "home":
                    Home();
                    break;
                case "launch":
                    Launch();
                    break;
                case "shot":
                    Shot(words[1]);
                    break;
                case "quit":
                    return false;
                default:
                    Print("error: unknown command " + words[0]);
                    break;
            }
            return Top != null;
        }

        internal static void Print(string line)
        {
            lock (OutputLock)
            {
                TextWriter output = _output ?? Console.Out;
                output.WriteLine(line);
                output.Flush();
            }
        }

        internal static void Post(Action action, long delayMillis)
        {
            Posted.Add(new KeyValuePair<double, Action>(Clock + delayMillis, action));
        }

        /// <summary> A screen to open after the current callback, or a view intent to hand out. </summary>
        internal static void StartActivity(Intent intent)
        {
            if (intent.Action == Intent.ActionView)
            {
                Print("open: " + intent.Data);
            }
            else if (intent.Component != null)
            {
                PendingStarts.Add(intent);
            }
            else
            {
                throw new InvalidOperationException("No Activity found to handle Intent { act=" + intent.Action + " }");
            }
        }

        internal static void Finish(Activity activity)
        {
            PendingFinishes.Add(activity);
        }

        internal static void SetTransition(string enterAnim, string exitAnim)
        {
            _transition = Path.GetFileNameWithoutExtension(enterAnim) + "/" + Path.GetFileNameWithoutExtension(exitAnim);
        }

        internal static ISharedPreferences GetSharedPreferences(string name)
        {
            Preferences preferences;
            if (!PreferenceFiles.TryGetValue(name, out preferences))
            {
                preferences = new Preferences(Path.Combine(_dataFolder, "shared_prefs", name + ".xml"));
                PreferenceFiles[name] = preferences;
            }
            return preferences;
        }

        /// <summary> A type named in a layout: the app's, or the device's (java.package.Name too). </summary>
        internal static Type FindType(string name)
        {
            string dotNetName = string.Join(".", name.Split('.').Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1)));
            return _app.GetType(name) ?? typeof(Device).Assembly.GetType(name) ?? typeof(Device).Assembly.GetType(dotNetName);
        }

        /// <summary>
        /// Runs the app's code for one callback. An exception that escapes it is raised through
        /// AndroidEnvironment.UnhandledExceptionRaiser; unhandled there, it goes to the main
        /// thread's uncaught-exception handler.
        /// </summary>
        internal static void Deliver(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                if (!Android.Runtime.AndroidEnvironment.Raise(e))
                {
                    Java.Lang.Thread.Dispatch(Java.Lang.Thread.Main, e);
                }
            }
        }

        /// <summary> The process dies of an exception nothing handled. </summary>
        internal static void Crash(Exception e)
        {
            if (System.Threading.Thread.CurrentThread == _mainThread)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
            }
            Print("crash: " + e);
            Environment.Exit(1);
        }

        /// <summary>
        /// Carries out the screen changes the callbacks asked for: the starting screen pauses, the
        /// new one is created, started and resumed, then the old one stops (and, when finishing or
        /// without history, is destroyed); a finished top screen gives way to the one below.
        /// </summary>
        private static void Settle()
        {
            while (PendingStarts.Count > 0 || PendingFinishes.Count > 0)
            {
                List<Intent> starts = PendingStarts.ToList();
                List<Activity> finishes = PendingFinishes.ToList();
                PendingStarts.Clear();
                PendingFinishes.Clear();
                foreach (Activity activity in finishes)
                {
                    activity.Finishing = true;
                }
                foreach (Intent intent in starts)
                {
                    Activity previous = Top;
                    if (previous != null && previous.State == ActivityState.Resumed)
                    {
                        Lifecycle(previous, ActivityState.Paused);
                    }
                    var activity = (Activity)Activator.CreateInstance(intent.Component);
                    activity.StartIntent = intent;
                    Stack.Add(activity);
                    Lifecycle(activity, ActivityState.Created);
                    Lifecycle(activity, ActivityState.Started);
                    Lifecycle(activity, ActivityState.Resumed);
                    _background = false;
                    if (previous != null)
                    {
                        if (previous.State != ActivityState.Stopped)
                        {
                            Lifecycle(previous, ActivityState.Stopped);
                        }
                        if (previous.Finishing || NoHistory(previous))
                        {
                            Destroy(previous);
                        }
                    }
                }
                foreach (Activity activity in finishes.Where(Stack.Contains))
                {
                    bool wasTop = activity == Top;
                    if (activity.State == ActivityState.Resumed)
                    {
                        Lifecycle(activity, ActivityState.Paused);
                    }
                    if (activity.State != ActivityState.Stopped)
                    {
                        Lifecycle(activity, ActivityState.Stopped);
                    }
                    Destroy(activity);
                    if (wasTop && Top != null && !_background)
                    {
                        Lifecycle(Top, ActivityState.Restarted);
                        Lifecycle(Top, ActivityState.Resumed);
                    }
                }
            }
            Show();
        }

        private static void Lifecycle(Activity activity, ActivityState state)
        {
            Deliver(() => activity.Perform(state));
        }

        private static void Destroy(Activity activity)
        {
            Lifecycle(activity, ActivityState.Destroyed);
            activity.Decor.OnDetached();
            Stack.Remove(activity);
        }

        private static bool NoHistory(Activity activity)
        {
            return activity.GetType().GetCustomAttribute<ActivityAttribute>().NoHistory;
        }

        /// <summary> Lays the top screen out and gives its new GL views their surfaces. </summary>
        private static void Show()
        {
            Activity top = Top;
            if (top != _shown)
            {
                _shown = top;
                Print(top == null ? "app: ended" : "show: " + top.GetType().Name + (_transition != null ? " (" + _transition + ")" : ""));
                _transition = null;
            }
            if (top == null || top.State != ActivityState.Resumed)
            {
                return;
            }
            Layout(top);
            foreach (AndroidGameView view in Visible(top.Decor).OfType<AndroidGameView>().Where(v => !v.HasSurface))
            {
                Deliver(view.Show);
            }
            if (PendingStarts.Count > 0 || PendingFinishes.Count > 0)
            {
                Settle();
            }
        }

        /// <summary> Measures, sizes and draws every shown view of the screen. </summary>
        private static void Layout(Activity activity)
        {
            activity.Decor.Arrange(0, 0, ScreenWidth, ScreenHeight);
            foreach (View view in Visible(activity.Decor))
            {
                view.Draw();
            }
        }

        /// <summary> The views that can be seen (visible, with no invisible or gone parent), in drawing order. </summary>
        private static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return view;
            var group = view as ViewGroup;
            if (group != null)
            {
                foreach (View child in group.ShownChildren.ToList())
                {
                    foreach (View visible in Visible(child))
                    {
                        yield return visible;
                    }
                }
            }
        }

        private static void PrintScreen()
        {
            Activity top = Top;
            if (top == null)
            {
                Print("screen: (none)");
                return;
            }
            if (_background)
            {
                Print("screen: app in the background, " + top.GetType().Name + " stopped");
            }
            else
            {
                Layout(top);
                Print("screen: " + top.GetType().Name);
                foreach (View child in top.Decor.ShownChildren)
                {
                    PrintView(child, "  ");
                }
            }
            foreach (SoundPool pool in SoundPools.ToList())
            {
                foreach (string line in pool.Describe())
                {
                    Print(line);
                }
            }
        }

        private static void PrintView(View view, string indent)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            string line = indent + (view.Id != 0 ? Resources.NameOf(view.Id, "Id") + " " : "") + view.GetType().Name + view.Describe();
            if (view.Drawing != null)
            {
                line += string.Concat(view.Drawing.Drawables.Select(name => " shows " + name));
                line += string.Concat(view.Drawing.Texts.Select(text => " \"" + text + "\""));
            }
            Print(line);
            var group = view as ViewGroup;
            if (group != null)
            {
                foreach (View child in group.ShownChildren.ToList())
                {
                    PrintView(child, indent + "  ");
                }
            }
        }

        /// <summary> Taps the first visible view whose id name, or a text it draws, is the target. </summary>
        private static void Click(string target)
        {
            View view = FindVisible(target);
            if (view == null)
            {
                Print("click: no view " + target);
                return;
            }
            Deliver(view.PerformClick);
            Settle();
        }

        private static View FindVisible(string target)
        {
            if (Front == null)
            {
                return null;
            }
            Layout(Front);
            return Visible(Front.Decor).FirstOrDefault(v => (v.Id != 0 && Resources.NameOf(v.Id, "Id") == target) || (v.Drawing != null && v.Drawing.Texts.Contains(target)));
        }

        private static void Seek(string target, int progress)
        {
            var bar = FindVisible(target) as SeekBar;
            if (bar == null)
            {
                Print("seek: no seek bar " + target);
                return;
            }
            Deliver(() => bar.SetProgress(progress, true));
            Print("seek: " + target + " " + bar.Progress + "/" + bar.Max);
            Settle();
        }

        private static void Page(int page)
        {
            ViewPager pager = Front == null ? null : Visible(Front.Decor).OfType<ViewPager>().FirstOrDefault();
            if (pager == null)
            {
                Print("page: no pager");
                return;
            }
            Deliver(() => pager.CurrentItem = page);
            Print("page: " + pager.CurrentItem + " " + pager.Title(pager.CurrentItem));
            Settle();
        }

        /// <summary> A touch down on the topmost visible view under the point that listens for touches. </summary>
        private static void Touch(float x, float y)
        {
            View view = Front == null ? null : Visible(Front.Decor).LastOrDefault(v => v.HasTouch && x >= v.Left && x < v.Left + v.Width && y >= v.Top && y < v.Top + v.Height);
            if (view == null)
            {
                Print("touch: no view at " + x + "," + y);
                return;
            }
            Deliver(() => view.PerformTouch(new MotionEvent(MotionEventActions.Down, x - view.Left, y - view.Top)));
            Settle();
        }

        /// <summary> The Home key: the top screen pauses and stops, stays on the back stack, and the app goes to the background. </summary>
        private static void Home()
        {
            if (Front == null)
            {
                Print("home: app already in the background");
                return;
            }
            if (Top.State == ActivityState.Resumed)
            {
                Lifecycle(Top, ActivityState.Paused);
            }
            Lifecycle(Top, ActivityState.Stopped);
            _background = true;
            Print("home");
            Settle();
        }

        /// <summary> The app's icon: the app in the background comes back, its top screen restarted, started and resumed. </summary>
        private static void Launch()
        {
            if (!_background)
            {
                Print("launch: app already in front");
                return;
            }
            _background = false;
            _shown = null;
            Lifecycle(Top, ActivityState.Restarted);
            Lifecycle(Top, ActivityState.Resumed);
            Settle();
        }

        /// <summary>
        /// Lets real time pass on the device clock: posted callbacks run when due, and the GL views
        /// of the resumed top screen run a frame whenever theirs is due.
        /// </summary>
        private static void Wait(double milliseconds)
        {
            double start = Clock;
            double end = start + milliseconds;
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                Clock = Math.Min(end, start + watch.Elapsed.TotalMilliseconds);
                RunDue();
                if (Clock >= end)
                {
                    return;
                }
                double next = Math.Min(end, NextDue());
                double sleep = next - (start + watch.Elapsed.TotalMilliseconds);
                if (sleep > 0)
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(sleep));
                }
            }
        }

        private static void RunDue()
        {
            while (true)
            {
                KeyValuePair<double, Action> due = Posted.Where(p => p.Key <= Clock).OrderBy(p => p.Key).FirstOrDefault();
                if (due.Value == null)
                {
                    break;
                }
                Posted.Remove(due);
                Deliver(due.Value);
                Settle();
            }
            foreach (AndroidGameView view in RunningViews().Where(v => v.NextFrameAt <= Clock))
            {
                Deliver(view.Frame);
                Settle();
            }
        }

        private static double NextDue()
        {
            IEnumerable<double> due = Posted.Select(p => p.Key).Concat(RunningViews().Select(v => v.NextFrameAt));
            return due.DefaultIfEmpty(double.PositiveInfinity).Min();
        }

        private static List<AndroidGameView> RunningViews()
        {
            Activity top = Top;
            if (top == null || top.State != ActivityState.Resumed)
            {
                return new List<AndroidGameView>();
            }
            return Visible(top.Decor).OfType<AndroidGameView>().Where(v => v.Running).ToList();
        }

        /// <summary> Saves the picture of the top screen's GL view as a PNG. </summary>
        private static void Shot(string file)
        {
            AndroidGameView view = Top == null ? null : Visible(Top.Decor).OfType<AndroidGameView>().FirstOrDefault(v => v.HasSurface);
            if (view == null)
            {
                Print("shot: no GL surface");
                return;
            }
            byte[] pixels = view.ReadPicture();
            using (System.IO.Stream stream = File.Create(file))
            {
                new ImageWriter().WritePng(pixels, view.Width, view.Height, ColorComponents.RedGreenBlueAlpha, stream);
            }
            Print("shot: " + file + " " + view.Width + "x" + view.Height);
        }

        /// <summary> The application's own context. </summary>
        private sealed class AppContext : Context
        {
        }
    }
}
