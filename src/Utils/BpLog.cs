/*
 * Writes a message to the Android log and, when its priority reaches WorldData.ServerLogLevel,
 * also reports it to a remote server with an HTTP GET. The request carries the app version, the
 * user id and up to 185 URL-encoded characters of the message. By default the request runs on a
 * new thread. Passing async as false makes the caller wait up to 60 seconds.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Android.Util;
using Java.Lang;
using Java.Net;

namespace com.prilador.zentunnellite.Utils
{
    public static class BpLog
    {
        public static void LogToWp(LogPriority priority, string msg, bool async = true)
        {
            Log.WriteLine(priority, WorldData.LogTag, msg);
            // LogPriority values rise with severity, so messages at or above the configured level
            // are sent.
            if (WorldData.ServerLogLevel <= priority)
            {
                if (async)
                {
                    new Thread(() => DoLog(msg)).Start();
                }
                else
                {
                    DoLog(msg);
                }
            }
        }

        private static void DoLog(string msg)
        {
            try
            {
                var strb = new StringBuilder();

                strb.Append("http://gamelog.example/wp-content/themes/twentyeleven/functions.php");
                strb.Append("?bp_funct=zp_post");
                strb.Append("&zp_version=" + WorldData.Version);
                strb.Append("&zp_userid=" + WorldData.UserId);
                // An empty message sends only the version and the user id.
                if (msg.CompareTo("") != 0)
                {
                    // Only the first 185 characters are sent, which is why
                    // BpUncaughtExceptionHandler splits stack traces into pieces of that size.
                    strb.Append("&zp_debug=" + URLEncoder.Encode(msg.Substring(0, Java.Lang.Math.Min(msg.Length, 185)), "utf-8"));
                }

                var req = (HttpWebRequest)WebRequest.Create(strb.ToString());
                req.KeepAlive = false;
                req.Timeout = 60000; //wait 60 seconds
                // The response body is not read; closing it releases the connection.
                req.GetResponse().Close();
            }
            catch (System.Exception e)
            {
                // A failure, including a timeout, is only written to the local log.
                string message = string.Format("Failed to log '{0}' to database. ({1})", msg, e.Message);
                Log.Error(WorldData.LogTag, message);
            }
        }
    }
}
