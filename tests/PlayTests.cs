/*
 * Plays levels on a Phone and checks flight, steering, firing, pausing, level end, collisions,
 * bots and tunnel geometry. Device commands such as click, wait, touch, tilt, home, launch and
 * shot drive the game. Reflection reaches into the running TunnelView to read or move its camera,
 * tunnel, console and bots, and to call its private TestCollision. Waits advance game time, so a
 * value read before a wait is compared with the same value read after it. The last test builds a
 * Tunnel directly, without a Phone.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Host;
using com.prilador.zentunnellite.Activities;
using com.prilador.zentunnellite.Cameras;
using com.prilador.zentunnellite.Console;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Sound;
using com.prilador.zentunnellite.Tunnels;
using com.prilador.zentunnellite.Utils;
using OpenTK;
using OpenTK.Graphics.ES20;
using StbImageSharp;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        [Fact]
        public void ALevelStartsFliesForwardSteersAndFires()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                // Level 5 is made current first, so the assert below shows that clicking 01
                // selects level 0 instead of keeping the current level.
                LevelManager.MakeLevelCurent(5);
                string start = phone.Run("click 01");
                Assert.Contains("show: TunnelActivity", start);
                // The engine loop plays on stream 1; the pause test below expects the same stream
                // id.
                Assert.Contains("sound: play PartialEngineSound stream 1 loop -1", start);
                Assert.Equal(0, LevelManager.CurentLevel.Id);

                TunnelView view = Phone.Get<TunnelView>(Device.Top, "_tunnelView");
                Camera camera = Phone.Get<Camera>(view, "_camera");
                // Forward flight is along Y, so this reading, taken before any frame runs, must be
                // the smallest.
                float startY = camera.Eye.Y;
                Assert.Contains("TunnelView 800x480 running", phone.Run("wait 500", "screen"));
                // No GL error may have been raised by the frames drawn during the wait.
                Assert.Equal(All.NoError, GL.GetError());
                float y = camera.Eye.Y;
                float speed = camera.Yvelocity;
                phone.Run("wait 500");
                // Y grows across both waits, and the velocity rising shows the ship speeds up.
                Assert.True(startY < y && y < camera.Eye.Y);
                Assert.True(camera.Yvelocity > speed);

                // Two taps in a row fire only once: a single laser sound, which Assert.Single
                // checks, and a 22 vibration.
                string fire = phone.Run("touch 400 240", "touch 400 240");
                Assert.Single(Regex.Matches(fire, "sound: play LaserBlaster"));
                Assert.Contains("vibrate: 22", fire);
                // Plays, loops and adjusts the laser sound directly, then checks its stream line
                // in the dump and that stopping removes that line.
                SoundManager.PlaySound(SoundManager.Sound.LaserBlast, 1, -1, 1);
                SoundManager.SetVolume(SoundManager.Sound.LaserBlast, 0.75f);
                SoundManager.SetRate(SoundManager.Sound.LaserBlast, 2);
                Assert.Matches("stream \\d+ LaserBlaster playing looping volume 0.25/0.25 rate 2.00", phone.Run("screen"));
                SoundManager.StopSound(SoundManager.Sound.LaserBlast);
                Assert.DoesNotContain("looping volume 0.25", phone.Run("screen"));

                // Writing the shot inside the data folder means Dispose removes it; the folder is
                // created in case the game has not made it yet.
                string shot = Path.Combine(phone.DataFolder, "shot.png");
                Directory.CreateDirectory(phone.DataFolder);
                phone.Run("shot " + shot);
                ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(shot), ColorComponents.RedGreenBlueAlpha);
                Assert.Equal(new[] { 800, 480 }, new[] { image.Width, image.Height });
                // More than two distinct byte values across the RGBA data shows that something
                // besides a single fill was drawn.
                Assert.True(image.Data.Distinct().Count() > 2, "the frame is one colour");

                // The tilt reaches the one listener that the running tunnel registered.
                Assert.Contains("tilt: 1 listener(s)", phone.Run("tilt 0 5 6.5"));
                string steered = "";
                // Waits up to 40 × 250 ms = 10 s for the 90 vibration; the X check after it shows
                // the tilt moved the ship 4 to 20 to the side.
                for (int i = 0; i < 40 && !steered.Contains("vibrate: 90"); i++)
                {
                    steered += phone.Run("wait 250");
                }
                Assert.Contains("vibrate: 90", steered);
                Assert.InRange(camera.Eye.X, 4, 20);
            }
        }

        [Fact]
        public void LeavingTheTunnelPausesItAndComingBackResumesIt()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                phone.Run("click 01", "wait 300");
                Camera camera = Phone.Get<Camera>(Phone.Get<TunnelView>(Device.Top, "_tunnelView"), "_camera");

                // Home pauses the engine stream, removes the tilt listener and leaves no view for
                // touches.
                string left = phone.Run("home");
                // Read after home, so the 300 ms wait that follows must leave Y unchanged.
                float y = camera.Eye.Y;
                left += phone.Run("wait 300", "tilt 0 1 0", "touch 400 240", "screen");
                Assert.Contains("sound: pause stream 1", left);
                Assert.Contains("tilt: 0 listener(s)", left);
                Assert.Contains("touch: no view", left);
                Assert.Contains("screen: app in the background", left);
                Assert.Equal(y, camera.Eye.Y);

                // Launch shows the same level again without the splash and resumes stream 1 and
                // the tilt listener; Y grows once frames run again.
                string back = phone.Run("launch", "wait 300", "tilt 0 1 0", "screen");
                Assert.Contains("show: TunnelActivity", back);
                Assert.Contains("sound: resume stream 1", back);
                Assert.Contains("tilt: 1 listener(s)", back);
                Assert.DoesNotContain("splashscreen", back);
                Assert.True(camera.Eye.Y > y);
            }
        }

        [Fact]
        public void ReachingTheEndShowsTheResultKeepsTheBestTimeAndMovesOn()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                phone.Run("click 01", "wait 300");
                // Its returned dump holds the end-of-level dialog.
                string end = phone.FinishLevel();
                TunnelView view = Phone.Get<TunnelView>(Device.Top, "_tunnelView");
                // The dialog texts are rebuilt from this time; {0:#.0} prints one decimal and no
                // leading zero, so 12.34 gives 12.3 and 0.5 gives .5.
                float time = view.CurLevelTime();
                Level level = LevelManager.GetLevel(0);
                Assert.Contains("endlevel_title TextView \"Level Complete\"", end);
                Assert.Contains("endlevel_message TextView \"" + level.GetDynamicGoal(time) + "\"", end);
                Assert.Contains("endlevel_results TextView \"" + string.Format("Your time: {0:#.0} seconds", time) + "\"", end);
                Assert.Contains("log: W/" + WorldData.LogTag + ": level0, ", end);
                Assert.Equal(time, level.BestTime);

                string retry = phone.Run("click endlevel_retry", "screen");
                Assert.Contains("show: TunnelActivity", retry);
                Assert.DoesNotContain("splashscreen", retry);
                phone.Run("wait 600");
                // The retry runs 600 ms before finishing, against 300 ms the first time; that
                // slower run must not replace the stored best time.
                Assert.Contains("\"Level Complete\"", phone.FinishLevel());
                Assert.Equal(time, level.BestTime);

                Assert.Contains("show: TunnelActivity", phone.Run("click endlevel_next"));
                // Next moves on to level 1.
                Assert.Equal(1, LevelManager.CurentLevel.Id);
                phone.Run("wait 300");
                phone.FinishLevel();
                Assert.Contains("show: MainMenuActivity", phone.Run("click endlevel_menu"));
                string menu = phone.Run("screen");
                foreach (string name in new[] { "01", "02" })
                {
                    Assert.Contains("ScaleButton shows level_button_complete \"" + name + "\"", menu);
                }
                // Both quick finishes earn gold, so exactly two gold medals show on the menu.
                Assert.Equal(2, Regex.Matches(menu, "ImageView shows games_achievement_gold").Count);

                LevelManager.MakeLevelCurent(39);
                // Taking the next level after level 39 wraps round to level 0.
                LevelManager.MakeNextLevelCurent();
                Assert.Equal(0, LevelManager.CurentLevel.Id);
            }
        }

        [Fact]
        public void WallsPushTheShipOutAndAWallAheadStopsIt()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                phone.Run("click 01");
                TunnelView view = Phone.Get<TunnelView>(Device.Top, "_tunnelView");
                Camera camera = Phone.Get<Camera>(view, "_camera");

                camera.Eye = new Vector3(0, 100, 0);
                // Besides the eye, TestCollision gets a distance of 2, a triangle's three corners,
                // its normal and a frame time of 0.04. Here the wall is the plane x = 1.5 facing
                // −x, so the eye at x 0 is only 1.5 from it.
                bool side = (bool)Phone.Call(view, "TestCollision", camera.Eye, 2f, new Vector3(1.5f, 90, -10), new Vector3(1.5f, 110, -10), new Vector3(1.5f, 100, 10), new Vector3(-1, 0, 0), 0.04f);
                Assert.True(side);
                // The eye is pushed back to 2 from the plane: 1.5 − 2 = −0.5. The camera then
                // drags along the wall instead of stopping.
                Assert.Equal(-0.5f, camera.Eye.X, 3);
                Assert.True(camera.IsDragging);
                Assert.False(camera.ShouldStop);

                camera.Eye = new Vector3(0, 100, 0);
                camera.Yvelocity = 20;
                // A wall across Y at 101.5 facing −Y lies 1.5 ahead.
                bool ahead = (bool)Phone.Call(view, "TestCollision", camera.Eye, 2f, new Vector3(10, 101.5f, -10), new Vector3(-10, 101.5f, -10), new Vector3(0, 101.5f, 10), new Vector3(0, -1, 0), 0.04f);
                Assert.True(ahead);
                // The eye is pushed back to 101.5 − 2 = 99.5.
                Assert.Equal(99.5f, camera.Eye.Y, 3);
                camera.Update(0.04f);
                // The next Update zeroes the velocity of 20 set above.
                Assert.Equal(0, camera.Yvelocity);

                // A wall at x 5 is 5 away, farther than 2, so there is no hit.
                Assert.False((bool)Phone.Call(view, "TestCollision", new Vector3(0, 100, 0), 2f, new Vector3(5, 90, -10), new Vector3(5, 110, -10), new Vector3(5, 100, 10), new Vector3(-1, 0, 0), 0.04f));
            }
        }

        [Fact]
        public void TheShipLaserKillsTheBotsItsRayCrosses()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                phone.Run("click 01");
                TunnelView view = Phone.Get<TunnelView>(Device.Top, "_tunnelView");
                // With the eye at Y 10, the bots at 30 are 20 ahead, and the third sits 5 past the
                // laser range.
                Phone.Get<Camera>(view, "_camera").Eye = new Vector3(0, 10, 0);
                Tunnel tunnel = Phone.Get<Tunnel>(view, "_tunnel");
                Bot onRay = NewBot(true, 30);
                Bot offRay = NewBot(false, 30);
                Bot outOfRange = NewBot(true, 10 + WorldData.ShipLaserRange + 5);
                tunnel.Bots.AddRange(new[] { onRay, offRay, outOfRange });

                // A touch in the middle of the 800x480 view fires; only the bot on the ray's side
                // and within range dies.
                Assert.Contains("vibrate: 22", phone.Run("wait 50", "touch 400 240"));
                Assert.False(onRay.Alive);
                Assert.True(offRay.Alive);
                Assert.True(outOfRange.Alive);
            }
        }

        [Fact]
        public void BotShotsCostShieldsAndEmptyShieldsFailTheLevel()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                phone.Run("click 01", "wait 100");
                TunnelView view = Phone.Get<TunnelView>(Device.Top, "_tunnelView");
                Camera camera = Phone.Get<Camera>(view, "_camera");
                ShipConsole console = Phone.Get<ShipConsole>(view, "_console");
                // A bot 25 ahead whose hits cost 0.3 of the shields, so one hit takes them from 1
                // to 0.7.
                Bot bot = NewBot(true, camera.Eye.Y + 25);
                bot.Dammage = 0.3f;
                Phone.Get<Tunnel>(view, "_tunnel").Bots.Add(bot);

                string shot = phone.Run("wait 200");
                Assert.Contains("sound: play BotLaserBlast", shot);
                Assert.Contains("vibrate: 19", shot);
                Assert.Equal(0.7f, console.ShieldsPercent, 3);

                // A miss after a hit costs nothing.
                typeof(Bot).GetProperty("HitChance").SetValue(bot, 0f);
                string missed = phone.Run("wait 1000");
                Assert.Contains("sound: play BotLaserBlast", missed);
                Assert.DoesNotContain("vibrate: 19", missed);
                Assert.Equal(0.7f, console.ShieldsPercent, 3);

                // With every shot hitting for full damage, the shields empty and the level fails,
                // storing no best time.
                typeof(Bot).GetProperty("HitChance").SetValue(bot, 1f);
                bot.Dammage = 1;
                string failed = phone.Run("wait 1500", "screen");
                Assert.Contains("endlevel_title TextView \"Level Failed\"", failed);
                Assert.True(view.IsInFailState());
                Assert.Equal(0f, LevelManager.GetLevel(0).BestTime);
            }
        }

        [Fact]
        public void TheTunnelKeepsOnlyTheTrianglesInTheWindowAndEndsPastTheLastOne()
        {
            // The tunnel is built for level 0 without launching the game.
            LevelManager.MakeLevelCurent(0);
            var tunnel = new Tunnel();
            tunnel.Build();
            // _tempWallVerts holds every wall vertex, three per triangle; WallVerts gets only
            // those that PrepareVerts keeps.
            List<Vertex> all = Phone.Get<List<Vertex>>(tunnel, "_tempWallVerts");

            // With eye Y 50 and 30, the window runs from Y 50 to 80; a triangle is kept if some
            // corner is at or past 50 and some corner at or before 80, so triangles crossing an
            // edge count.
            tunnel.PrepareVerts(new Vector3(0, 50, 0), 30);
            int inWindow = Triangles(all).Count(t => t.Any(v => v.PosY >= 50) && t.Any(v => v.PosY <= 80));
            Assert.Equal(inWindow * 3, tunnel.WallVerts.Count);
            Assert.All(Triangles(tunnel.WallVerts), t => Assert.True(t.Any(v => v.PosY >= 50) && t.Any(v => v.PosY <= 80)));
            // The window must drop some triangles, or this test would pass without any culling.
            Assert.True(inWindow < all.Count / 3);
            Assert.False(tunnel.EndReached);

            // One past the farthest vertex leaves nothing in the window and marks the end as
            // reached.
            tunnel.PrepareVerts(new Vector3(0, all.Max(v => v.PosY) + 1, 0), 30);
            Assert.Empty(tunnel.WallVerts);
            Assert.True(tunnel.EndReached);
        }

        /// <summary> A bot on one half of a 24 x 16 tunnel centred on x 0 at the given depth. </summary>
        private static Bot NewBot(bool onLeft, float y)
        {
            // The bounds span x −6 to 18 and z −8 to 8 at depth y.
            return new BotOne(-1000, 1000)
            {
                MaxBottomLeftPos = new Vector3(-6, y, -8),
                MaxBottomRightPos = new Vector3(18, y, -8),
                MaxTopLeftPos = new Vector3(-6, y, 8),
                MaxTopRightPos = new Vector3(18, y, 8),
                OnLeft = onLeft,
            };
        }

        private static IEnumerable<Vertex[]> Triangles(List<Vertex> verts)
        {
            // Groups the list in threes; one or two vertices left over at the end are ignored.
            for (int i = 0; i + 2 < verts.Count; i += 3)
            {
                yield return new[] { verts[i], verts[i + 1], verts[i + 2] };
            }
        }
    }
}
