using System;
using System.IO;
using System.Reflection;
using Android.Host;
using com.prilador.zentunnellite.Activities;
using com.prilador.zentunnellite.Cameras;
using OpenTK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Launches the game on the stand-in device as the start does, with a temporary data folder,
    /// and collects what the device prints.
    /// </summary>
    internal sealed class Phone : IDisposable
    {
        private readonly bool _ownsFolder;
        private readonly StringWriter _text = new StringWriter();
        private readonly TextWriter _output;

        public Phone(string dataFolder = null)
        {
            _ownsFolder = dataFolder == null;
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            _output = TextWriter.Synchronized(_text);
            Device.Start(typeof(SplashActivity).Assembly, DataFolder, _output);
        }

        public string DataFolder { get; private set; }

        /// <summary> Everything printed since the launch. </summary>
        public string Output
        {
            get
            {
                lock (_output)
                {
                    return _text.ToString();
                }
            }
        }

        /// <summary> Runs the commands; returns what they printed. </summary>
        public string Run(params string[] commands)
        {
            int start = Output.Length;
            foreach (string command in commands)
            {
                Device.Execute(command);
            }
            return Output.Substring(start);
        }

        /// <summary> From the splash to the main menu. </summary>
        public string ToMainMenu()
        {
            return Run("wait 1000", "click start_button");
        }

        /// <summary> Moves the ship past all the geometry; the next frame ends the level. </summary>
        public string FinishLevel()
        {
            Camera camera = Get<Camera>(Get<TunnelView>(Device.Top, "_tunnelView"), "_camera");
            camera.Eye = new Vector3(camera.Eye.X, 1e6f, camera.Eye.Z);
            return Run("wait 200", "screen");
        }

        public void Dispose()
        {
            if (_ownsFolder && Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }

        /// <summary> A private field or property of the game's own objects. </summary>
        public static T Get<T>(object target, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            FieldInfo field = target.GetType().GetField(name, flags);
            return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name, flags).GetValue(target));
        }

        /// <summary> Calls a private method of the game's own objects. </summary>
        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }
    }
}
