// Stand-in for Mono.Android's Java.Lang bindings: the Java object base, threads and throwables the
// game uses. Java threads run on .NET threads; an uncaught throwable goes to the default handler.
using System;
using Android.Host;

namespace Java.Lang
{
    /// <summary>
    /// Base of every bound Java object. An int stored where an object is expected is boxed as a
    /// java.lang.Integer, and only such a box casts back to int.
    /// </summary>
    public class Object
    {
        public Object()
        {
        }

        public static implicit operator Object(int value)
        {
            return new Integer(value);
        }

        public static explicit operator int(Object value)
        {
            Integer integer = value as Integer;
            if (integer == null)
            {
                throw new InvalidCastException((value == null ? "null" : value.GetType().FullName) + " cannot be cast to java.lang.Integer");
            }
            return integer.Value;
        }

        private sealed class Integer : Object
        {
            internal readonly int Value;

            internal Integer(int value)
            {
                Value = value;
            }

            public override bool Equals(object obj)
            {
                return obj is Integer other && other.Value == Value;
            }

            public override int GetHashCode()
            {
                return Value;
            }

            public override string ToString()
            {
                return Value.ToString();
            }
        }
    }

    /// <summary> A Java throwable: keeps the message and stack trace of the failure it wraps. </summary>
    public class Throwable : System.Exception
    {
        private readonly string _stackTrace;

        internal Throwable(System.Exception cause)
            : base(cause.Message, cause)
        {
            _stackTrace = cause.StackTrace ?? "";
        }

        public override string StackTrace
        {
            get { return _stackTrace; }
        }
    }

    public class Exception : Throwable
    {
        internal Exception(System.Exception cause)
            : base(cause)
        {
        }
    }

    public interface ICharSequence
    {
    }

    /// <summary> A java.lang.String seen as a CharSequence. </summary>
    internal sealed class JavaString : Object, ICharSequence
    {
        private readonly string _value;

        internal JavaString(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return _value;
        }
    }

    public static class Math
    {
        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }
    }

    /// <summary>
    /// A Java thread: Start runs the body on a thread of its own. A throwable that escapes it goes
    /// to DefaultUncaughtExceptionHandler, or, with none set, ends the process as on the phone.
    /// </summary>
    public class Thread : Object
    {
        private readonly Action _runHandler;

        public Thread(Action runHandler)
        {
            _runHandler = runHandler;
        }

        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }

        /// <summary> The device's main thread, which the device reports its own crashes on. </summary>
        internal static readonly Thread Main = new Thread(null);

        public void Start()
        {
            new System.Threading.Thread(() =>
            {
                try
                {
                    _runHandler();
                }
                catch (System.Exception e)
                {
                    Dispatch(this, e);
                }
            }).Start();
        }

        /// <summary> Hands a failure to the default handler; with none, the process dies. </summary>
        internal static void Dispatch(Thread thread, System.Exception e)
        {
            IUncaughtExceptionHandler handler = DefaultUncaughtExceptionHandler;
            if (handler == null)
            {
                Device.Crash(e);
                return;
            }
            handler.UncaughtException(thread, e as Throwable ?? new Throwable(e));
        }

        public interface IUncaughtExceptionHandler
        {
            void UncaughtException(Thread t, Throwable e);
        }
    }
}

namespace Java.Net
{
    /// <summary> java.net.URLEncoder: form encoding, spaces as '+', other bytes as %XX. </summary>
    public static class URLEncoder
    {
        public static string Encode(string s, string enc)
        {
            byte[] bytes = System.Text.Encoding.GetEncoding(enc).GetBytes(s);
            var result = new System.Text.StringBuilder();
            foreach (byte b in bytes)
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.' || c == '-' || c == '*' || c == '_')
                {
                    result.Append(c);
                }
                else if (c == ' ')
                {
                    result.Append('+');
                }
                else
                {
                    result.Append('%').Append(b.ToString("X2"));
                }
            }
            return result.ToString();
        }
    }
}
