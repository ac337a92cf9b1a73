/*
 * Launches the game once and reads its printed screen dumps to check three things: the splash is
 * still up at 850 ms, the title screen has replaced it by 950 ms, and back on the title ends the
 * app.
 */
using Android.Host;
using Xunit;

namespace Game.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void SplashGivesWayToTheTitleAfter900MsAndBackOnTheTitleEndsTheApp()
        {
            using (var phone = new Phone())
            {
                Assert.Contains("screen: SplashActivity", phone.Run("screen"));
                Assert.Contains("screen: SplashActivity", phone.Run("wait 850", "screen"));

                // The extra 100 ms crosses the 900 ms mark, so the switch must fall between 850
                // and 950 ms.
                string title = phone.Run("wait 100", "screen");
                Assert.Contains("show: TitleActivity", title);
                Assert.Contains("start_button ImageButton", title);
                Assert.Contains("version_text TextView \"1.0.1.012813\"", title);

                Assert.Contains("app: ended", phone.Run("back"));
                Assert.Null(Device.Top);
            }
        }
    }
}
