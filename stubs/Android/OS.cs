// Stand-in for Mono.Android's Android.OS, Android.Net, Android.Runtime and Android.Util: the
// handler on the device clock, the process, the vibrator, URIs, the log and the unhandled-exception
// hook. What leaves the phone (log lines, vibrations) is printed by the device.
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    /// <summary> Posts callbacks to the device's main thread, run when the device clock reaches them. </summary>
    public class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Device.Post(action, delayMillis);
            return true;
        }
    }

    public class Process
    {
        /// <summary> Ends the process at once, as a kill signal does (exit code 137). </summary>
        public static void KillProcess(int pid)
        {
            if (pid != MyPid())
            {
                System.Diagnostics.Process.GetProcessById(pid).Kill();
                return;
            }
            Device.Print("killed: " + pid);
            Environment.Exit(137);
        }

        public static int MyPid()
        {
            return Environment.ProcessId;
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        internal Vibrator()
        {
        }

        public virtual void Vibrate(long milliseconds)
        {
            Device.Print("vibrate: " + milliseconds);
        }
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString)
        {
            return new StringUri(uriString);
        }

        private sealed class StringUri : Uri
        {
            private readonly string _value;

            internal StringUri(string value)
            {
                _value = value;
            }

            public override string ToString()
            {
                return _value;
            }
        }
    }
}

namespace Android.Runtime
{
    public static class AndroidEnvironment
    {
        /// <summary> Raised for an exception that escapes the app's code on the device's main thread. </summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary> A process starting afresh has no handlers. </summary>
        internal static void Reset()
        {
            UnhandledExceptionRaiser = null;
        }

        /// <summary> True when a handler marked the exception handled. </summary>
        internal static bool Raise(Exception e)
        {
            EventHandler<RaiseThrowableEventArgs> handlers = UnhandledExceptionRaiser;
            if (handlers == null)
            {
                return false;
            }
            var args = new RaiseThrowableEventArgs(e);
            handlers(null, args);
            return args.Handled;
        }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        internal RaiseThrowableEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public static class CharSequence
    {
        public static Java.Lang.ICharSequence[] ArrayFromStringArray(string[] val)
        {
            var result = new Java.Lang.ICharSequence[val.Length];
            for (int i = 0; i < val.Length; i++)
            {
                result[i] = val[i] == null ? null : new Java.Lang.JavaString(val[i]);
            }
            return result;
        }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
    }

    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    /// <summary> The phone's log; each entry is printed as "log: P/TAG: MSG". </summary>
    public class Log
    {
        private const string Letters = "??VDIWEA";

        public static int Error(string tag, string msg)
        {
            return WriteLine(LogPriority.Error, tag, msg);
        }

        public static int WriteLine(LogPriority priority, string tag, string msg)
        {
            string line = "log: " + Letters[(int)priority] + "/" + tag + ": " + msg;
            Device.Print(line);
            return line.Length;
        }
    }
}
