/*
 * Crash handler that sends an exception's message and stack trace through BpLog synchronously,
 * then kills the process. When it acts as the Java handler, it first passes the throwable on to
 * the handler it replaced, if one was given. MonoUncaughtException handles managed exceptions and
 * chains to nothing. LogIt flattens the trace and sends it in 185-character pieces, the length
 * BpLog keeps.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Util;
using Java.Lang;
using Exception = Java.Lang.Exception;

namespace com.prilador.zentunnellite.Utils
{
    public class BpUncaughtExceptionHandler : Java.Lang.Object, Thread.IUncaughtExceptionHandler
    {
        private Thread.IUncaughtExceptionHandler _originalHandler;

        public BpUncaughtExceptionHandler(Thread.IUncaughtExceptionHandler originalHandler = null)
        {
            _originalHandler = originalHandler;
        }

        public void UncaughtException(Thread thread, Throwable throwable)
        {
            // A Java throwable often has no message, and the log write refuses a null one.
            string message = throwable.Message ?? "";
            string stacktrace = throwable.StackTrace;

            LogIt(message, stacktrace);

            if (_originalHandler != null)
            {
                _originalHandler.UncaughtException(thread, throwable);
            }

            // The process is killed even if the original handler returns.
            Process.KillProcess(Process.MyPid());
        }

        public void MonoUncaughtException(System.Exception throwable)
        {
            string message = throwable.Message;
            string stacktrace = throwable.StackTrace;

            LogIt(message, stacktrace);

            Process.KillProcess(Process.MyPid());
        }

        public void LogIt(string message, string stack)
        {
            int batchSize = 185;
            // If you save the stack trace with a semicolon, and split on the semicolon, bad things can happen
            stack = stack.Replace(";", " ");
            // Line breaks become spaces, so the trace reads as one continuous line.
            stack = stack.Replace("\n", "  ");
            stack = stack.Replace("\r", "  ");
            
            // Each send is synchronous, so the reports finish before the caller kills the process.
            BpLog.LogToWp(LogPriority.Error, message, false);

            int i = 0;
            // Example: a 400-character trace goes out as pieces of 185, 185 and 30 characters.
            while (stack.Length - i > 0)
            {
                BpLog.LogToWp(LogPriority.Error, stack.Substring(i, Java.Lang.Math.Min(batchSize, stack.Length - i)), false);
                i += batchSize;
            }
        }
    }
}
