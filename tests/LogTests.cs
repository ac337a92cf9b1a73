/*
 * Checks that log lines reach the remote log page. A LogPageServer is set as the HTTP proxy, so
 * requests the game sends are recorded as entries that the tests read back from page.Entries. The
 * first test plays a level and expects one warning entry with version, user id and result. The
 * second sends a long message and expects it cut to 185 characters. The third runs the start
 * program in a child process with a broken preference and expects the crash message and its stack
 * split into entries. Each proxy change is undone in a finally block because the proxy setting is
 * process-wide.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Android.Util;
using com.prilador.zentunnellite.Utils;
using LogPage;
using Xunit;

namespace Game.Tests
{
    public class LogTests
    {
        [Fact]
        public void ALevelResultReachesTheLogPageAndInfoLinesDoNot()
        {
            // The page's port is read back from page.Port instead of being fixed, and
            // TextWriter.Null discards what the server would print.
            using (var page = new LogPageServer(0, Path.GetTempFileName(), TextWriter.Null))
            using (var phone = new Phone())
            {
                // DefaultWebProxy is static, so the old value is kept and put back in finally;
                // Phone.cs turns off test parallelism, so no other test sees the swap.
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + page.Port);
                try
                {
                    phone.ToMainMenu();
                    phone.Run("click 01", "wait 300");
                    phone.FinishLevel();
                    // FinishLevel can return before the upload lands, so the test polls for the
                    // first entry; the further 300 ms gives any second entry time to arrive before
                    // Assert.Single.
                    List<LogEntry> entries = WaitForEntries(page, 1);
                    Thread.Sleep(300);

                    // The info line is printed on the device log, yet the single page entry shows
                    // it was not sent.
                    Assert.Contains("log: I/" + WorldData.LogTag + ": Loading with default settings", phone.Output);
                    LogEntry entry = Assert.Single(page.Entries);
                    Assert.Equal(WorldData.Version, entry.Version);
                    Assert.Equal(WorldData.UserId.ToString(), entry.UserId);
                    Assert.StartsWith("level0, ", entry.Message);
                    Assert.EndsWith(", True", entry.Message);
                    // The same text must also appear as a W line in the device output.
                    Assert.Contains("log: W/" + WorldData.LogTag + ": " + entry.Message, phone.Output);
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                }
            }
        }

        [Fact]
        public void AMessageGoesOutEncodedAndCutTo185Characters()
        {
            using (var page = new LogPageServer(0, Path.GetTempFileName(), TextWriter.Null))
            {
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + page.Port);
                try
                {
                    // The prefix holds characters that need encoding in a query (space, &, =, +,
                    // %, /, a non-ASCII letter, ?); the 200 x's bring the length to 14 + 200 =
                    // 214, past the 185 limit.
                    string message = "a b&c=d+e%f/ü?" + new string('x', 200);
                    // Called directly, with no Phone; nothing waits afterwards, so the entry must
                    // already be recorded when LogToWp returns.
                    BpLog.LogToWp(LogPriority.Error, message, false);
                    Assert.Equal(message.Substring(0, 185), Assert.Single(page.Entries).Message);
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                }
            }
        }

        [Fact]
        public void ACrashIsReportedInFullAndEndsTheApp()
        {
            // A fresh folder whose prefs file stores pref_Volume as a string; loading it is
            // expected to fail with the cast error asserted below.
            string folder = Path.Combine(Path.GetTempPath(), "game-crash-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "shared_prefs"));
            File.WriteAllText(Path.Combine(folder, "shared_prefs", WorldData.PrefsName + ".xml"), "<map><string name=\"pref_Volume\">loud</string></map>");
            using (var page = new LogPageServer(0, Path.Combine(folder, "log-page.txt"), TextWriter.Null))
            {
                // The start program runs in its own dotnet process, so the crash can end it
                // without ending the test host; the data folder is its argument.
                var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "start.dll") + "\" \"" + folder + "\"")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                // The child does not share this process's DefaultWebProxy, so the page is given to
                // it through the http_proxy variable.
                start.Environment["http_proxy"] = "http://127.0.0.1:" + page.Port;
                using (Process process = Process.Start(start))
                {
                    // Commands go in on stdin: wait past the splash, press start, dump the screen,
                    // quit; the crash must come before the screen dump prints anything.
                    process.StandardInput.Write("wait 1000\nclick start_button\nscreen\nquit\n");
                    process.StandardInput.Close();
                    string output = process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(60000));

                    Assert.NotEqual(0, process.ExitCode);
                    Assert.DoesNotContain("screen:", output);
                    // Each E line reads "log: E/TAG: text"; searching for ": " from index 5 skips
                    // the "log: " prefix, so "log: E/T: msg" gives "msg".
                    List<string> reported = output.Split('\n').Where(line => line.StartsWith("log: E/")).Select(line => line.Substring(line.IndexOf(": ", 5) + 2)).ToList();
                    List<LogEntry> entries = page.Entries;
                    Assert.Equal(reported, entries.Select(e => e.Message));
                    Assert.Equal("java.lang.String cannot be cast to java.lang.Integer", entries[0].Message);
                    // The first entry is the exception message, the middle ones are full
                    // 185-character chunks of the stack, and the last is the remainder, so more
                    // than two entries are needed.
                    Assert.True(entries.Count > 2);
                    Assert.All(entries.Skip(1).Take(entries.Count - 2), e => Assert.Equal(185, e.Message.Length));
                    string stack = string.Concat(entries.Skip(1).Select(e => e.Message));
                    Assert.Contains("WorldData.LoadFromConfig", stack);
                    Assert.Contains("MainMenuActivity.OnCreate", stack);
                }
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Polls every 20 ms until count entries arrive or 10 seconds pass, then returns whatever
        /// is there so the caller's asserts show any shortfall.
        /// </summary>
        private static List<LogEntry> WaitForEntries(LogPageServer page, int count)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (page.Entries.Count < count && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
            return page.Entries;
        }
    }
}
