/*
 * Exercises the main menu, options, credits and stored preferences through a Phone. The tests read
 * plain-text screen dumps and use reflection to reach private fields of the game's objects. Items
 * turns a dump into per-level groups: each level button line together with the deeper-indented
 * lines under it. Those groups let the tests compare names, times and medals level by level.
 * Preferences are either written as a shared_prefs XML file before the menu loads, or saved and
 * reloaded through WorldData. A second Phone on the same folder checks that the choices survive a
 * new run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Support.V4.View;
using com.prilador.zentunnellite;
using com.prilador.zentunnellite.Components;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Utils;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Moves every option off its starting value: one radio button, three seek bars and three
        /// toggles. One test uses it to check each stored setting, the other to check what restore
        /// defaults undoes.
        /// </summary>
        private static readonly string[] ChangeEverySetting = { "click tilt_25_degree", "seek turn_speed_seek 30", "seek music_volume_seek 70", "seek framerate_seek 20", "click controls_switch", "click vibration_switch", "click lighting_switch" };

        [Fact]
        public void MainMenuPagesThePacksWithLevelsOrABuyButton()
        {
            using (var phone = new Phone())
            {
                Assert.Contains("show: MainMenuActivity", phone.ToMainMenu());
                string training = phone.Run("screen");
                // The title strip of the first page shows its own title and the next pack's.
                Assert.Contains("tutorial_header PagerTitleStrip alpha 0.3 \"Training\" \"The Escape\"", training);
                // The dump lists items row by row, so with 01–04 down one column and 05–08 down
                // the other they come out interleaved.
                Assert.Equal(new[] { "01", "05", "02", "06", "03", "07", "04", "08" }, Items(training).Select(item => item[0]));
                Assert.Contains("level_description_text TextView \"The Trench\"", training);
                Level first = LevelManager.LevelPacks[0].Levels[0];
                // The PropertyChanged handler count on the first level is taken now, so after
                // paging away and back it can show that rebuilt pages added no handlers.
                int hooked = Phone.Get<PropertyChangedEventHandler>(first, "PropertyChanged").GetInvocationList().Length;

                var titles = new List<string>();
                for (int page = 0; page < 5; page++)
                {
                    // Each page command prints "page: N " and then the title; the prefix is cut
                    // off, so "page: 0 Training" gives "Training".
                    titles.Add(phone.Run("page " + page).Trim().Substring(("page: " + page + " ").Length));
                    string screen = phone.Run("screen");
                    // Only the first two packs list eight levels; pages 2 to 4 show no level items
                    // and a buy button instead.
                    Assert.Equal(page < 2 ? 8 : 0, Items(screen).Count);
                    Assert.Equal(page >= 2, screen.Contains("item_buy_button Button"));
                }
                Assert.Equal(new[] { "Training", "The Escape", "The Windy Road", "The Ambush", "The Outskirts" }, titles);

                // Pages rebuilt after a swipe away leave no handlers or buttons of the old ones behind.
                phone.Run("page 0");
                // The adapter of the pager on the current activity keeps the buttons it made in
                // _levelButtons.
                PagerAdapter adapter = Device.Top.FindViewById<ViewPager>(Resource.Id.level_select_view_pager).Adapter;
                List<ScaleButton> buttons = Phone.Get<List<ScaleButton>>(adapter, "_levelButtons");
                // Sixteen is eight for each of the two packs with levels, so pages rebuilt after
                // the swipes replaced their buttons instead of adding to them.
                Assert.Equal(16, buttons.Count);
                Assert.Equal(hooked, Phone.Get<PropertyChangedEventHandler>(first, "PropertyChanged").GetInvocationList().Length);
                // Changing a kept button's text shows up in the next dump, proving the list holds
                // the buttons actually on screen.
                buttons[0].SetText("X1");
                Assert.Contains("ScaleButton shows level_button \"X1\"", phone.Run("screen"));
                phone.Run("page 4");
                // Page 4 is a pack without levels, so its buy button opens the store page.
                Assert.Contains("open: " + WorldData.StoreUrl, phone.Run("click item_buy_button"));

                Assert.Contains("show: OptionsActivity", phone.Run("click mm_options_button"));
                // Back returns to the menu before the next button is pressed.
                Assert.Contains("show: CreditsActivity", phone.Run("back", "click mm_credits_button"));
                Assert.Contains("open: " + WorldData.StoreUrlLite, phone.Run("back", "click mm_exlevelpacks_button"));
            }
        }

        [Fact]
        public void EachLevelShowsTheTimeGoalAndMedalItsBestTimeEarns()
        {
            using (var phone = new Phone())
            {
                List<Level> levels = LevelManager.LevelPacks[0].Levels;
                // Sets one time per medal band for levels 0–3: under gold, between gold and
                // silver, between silver and bronze, and 5 past bronze. For example, gold 20 and
                // silver 30 would give level 1 a time of 25. The expected result is gold, silver,
                // bronze and then no medal.
                float[] times = { levels[0].ParTimeGold - 1, (levels[1].ParTimeGold + levels[1].ParTimeSilver) / 2, (levels[2].ParTimeSilver + levels[2].ParTimeBronze) / 2, levels[3].ParTimeBronze + 5 };
                // Each float is stored as pref_Level_<id>, where id is the index into times; the
                // invariant culture writes a dot as the decimal mark on any machine locale.
                WritePreferences(phone.DataFolder, times.Select((time, id) => "<float name=\"pref_Level_" + id + "\" value=\"" + time.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\" />"));
                phone.ToMainMenu();

                // Keys each item by its button text; ToDictionary throws if two items share a
                // name.
                Dictionary<string, List<string>> items = Items(phone.Run("screen")).ToDictionary(item => item[0]);
                string[] medals = { "games_achievement_gold", "games_achievement_silver", "games_achievement_bronze", null };
                for (int id = 0; id < 4; id++)
                {
                    string text = string.Join("\n", items[levels[id].Name]);
                    Assert.Contains("ScaleButton shows level_button_complete", text);
                    Assert.Contains("level_time_par TextView \"" + levels[id].BestTimeStr + "\"", text);
                    Assert.Contains("level_dynamic_goal_par TextView \"" + levels[id].DynamicGoal + "\"", text);
                    // The null medal for level 3 makes the search text just "ImageView shows ",
                    // which must then be absent, so no medal image is shown.
                    Assert.Equal(medals[id] != null, text.Contains("ImageView shows " + medals[id]));
                }
                // Level 02's item also shows the gold target as a time, written as 0: followed by
                // its gold par.
                Assert.Contains("- Gold at 0:" + levels[1].ParTimeGold, string.Join("\n", items["02"]));
                // Level 05 has no stored time, so its button keeps the plain look.
                Assert.Contains("ScaleButton shows level_button \"05\"", string.Join("\n", items["05"]));
            }
        }

        [Fact]
        public void OptionsShowAndStoreEachSettingWithTheSeekBarMinimumOffset()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                string options = phone.Run("click mm_options_button", "screen");
                // The state expected on a fresh data folder, before any change.
                Assert.Contains("tilt_65_degree RadioButton checked", options);
                Assert.Contains("tilt_45_degree RadioButton unchecked", options);
                Assert.Contains("turn_speed_seek SeekBar 48/100", options);
                Assert.Contains("framerate_seek SeekBar 15/23", options);
                Assert.Contains("controls_switch ToggleButton unchecked", options);
                Assert.Contains("paid_button ImageButton", options);

                string changed = phone.Run(ChangeEverySetting.Concat(new[] { "screen" }).ToArray());
                // Exactly one radio button may be checked after the click; the first word of each
                // trimmed line is the view id.
                Assert.Equal(new[] { "tilt_25_degree" }, changed.Split('\n').Where(line => line.Contains("RadioButton checked")).Select(line => line.Trim().Split(' ')[0]));
                Assert.Equal(25, WorldData.TiltDegree);
                Assert.Equal(30, WorldData.TurnSpeed);
                Assert.Equal(70, WorldData.Volume);
                // The bar value 20 is stored with MinFrameRate added, so the bar starts at 0 while
                // the rate starts at that minimum; a minimum of 10 would give 30.
                Assert.Equal(WorldData.MinFrameRate + 20, WorldData.FrameRate);
                Assert.True(WorldData.InvertUpDown);
                Assert.False(WorldData.AllowVibration);
                Assert.False(WorldData.AllowLighting);

                // The paid button on the options screen opens the store page.
                Assert.Contains("open: " + WorldData.StoreUrl, phone.Run("click paid_button"));
                Assert.Contains("show: MainMenuActivity", phone.Run("click back_button"));
            }
        }

        [Fact]
        public void RestoreDefaultsResetsFiveSettingsAndRelaunchesTheScreen()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                phone.Run("click mm_options_button");
                phone.Run(ChangeEverySetting);
                // Keeps the current activity so the test can show that restore starts a new
                // OptionsActivity object.
                object before = Device.Top;

                string relaunched = phone.Run("click restore_defaults_button", "screen");
                Assert.Contains("show: OptionsActivity", relaunched);
                Assert.NotSame(before, Device.Top);
                Assert.Contains("tilt_65_degree RadioButton checked", relaunched);
                Assert.Contains("turn_speed_seek SeekBar 48/100", relaunched);
                Assert.Contains("music_volume_seek SeekBar 50/100", relaunched);
                Assert.Contains("controls_switch ToggleButton unchecked", relaunched);
                Assert.Contains("vibration_switch ToggleButton checked", relaunched);
                // The frame rate stays at the 20 set before and lighting stays off: restore resets
                // only the five settings above.
                Assert.Contains("framerate_seek SeekBar 20/23", relaunched);
                Assert.Contains("lighting_switch ToggleButton unchecked", relaunched);
                Assert.Contains("show: MainMenuActivity", phone.Run("back"));
            }
        }

        [Fact]
        public void CreditsButtonsOpenTheirLinks()
        {
            using (var phone = new Phone())
            {
                phone.ToMainMenu();
                phone.Run("click mm_credits_button");
                string opened = phone.Run("click belvofen_button", "click belvofen_site_button", "click social_googleplus_button", "click store_lite_button", "click social_facebook_button", "click social_twitter_button", "click external_zentunnel_button", "click paid_button");
                string[] urls = { WorldData.CompanyUrl, WorldData.BelvoFenUrl, WorldData.StoreUrl, WorldData.StoreUrlLite, WorldData.FacebookUrl, WorldData.TwitterUrl, WorldData.CompanyStoreUrl, WorldData.StoreUrl };
                // Each click prints one open line; dropping the empty entries left by newlines
                // lets the list match the eight URLs in click order, with the store page appearing
                // twice.
                Assert.Equal(urls.Select(url => "open: " + url), opened.Split('\n', StringSplitOptions.RemoveEmptyEntries));
                Assert.Contains("show: MainMenuActivity", phone.Run("click back_button"));
            }
        }

        [Fact]
        public void SettingsChosenInOneRunAreShownInTheNext()
        {
            using (var first = new Phone())
            {
                first.ToMainMenu();
                // The two backs leave the options screen and then the menu after the tilt and turn
                // speed changes.
                first.Run("click mm_options_button", "click tilt_90_degree", "seek turn_speed_seek 70", "back", "back");

                // The second Phone uses the first one's folder without owning it, so only the
                // first deletes the folder; it starts the game again from what the first run
                // stored.
                var second = new Phone(first.DataFolder);
                second.ToMainMenu();
                string options = second.Run("click mm_options_button", "screen");
                Assert.Contains("tilt_90_degree RadioButton checked", options);
                Assert.Contains("turn_speed_seek SeekBar 70/100", options);
            }
        }

        [Fact]
        public void PreferencesKeepEverySettingAndBestTime()
        {
            using (var phone = new Phone())
            {
                // Prefs taken from the current activity are written with SaveToConfig, then read
                // back after another launch on the same folder.
                ISharedPreferences prefs = Device.Top.GetSharedPreferences(WorldData.PrefsName, FileCreationMode.Private);
                // A user id beyond the int range shows that the long is stored whole.
                WorldData.UserId = 1234567890123L;
                WorldData.Volume = 11;
                WorldData.TiltDegree = 25;
                WorldData.TurnSpeed = 12;
                WorldData.FrameRate = 31;
                WorldData.InvertUpDown = true;
                WorldData.AllowVibration = false;
                WorldData.AllowLighting = false;
                // Only level 7 gets a best time, so level 6 can show that untouched levels read 0.
                LevelManager.GetLevel(7).BestTime = 41.25f;
                WorldData.SaveToConfig(prefs);

                // Launches again on the same folder, so the prefs below come from the new run's
                // activity.
                new Phone(phone.DataFolder);
                // Moves every checked value away from what was saved, with FrameRate and
                // AllowLighting set by hand, and clears the best times. Each assert after
                // LoadFromConfig can then pass only if its value came from the file.
                WorldData.RestoreDefaults();
                WorldData.FrameRate = WorldData.DefaultFrameRate;
                WorldData.AllowLighting = true;
                WorldData.ClearLevelScores();
                WorldData.LoadFromConfig(Device.Top.GetSharedPreferences(WorldData.PrefsName, FileCreationMode.Private));
                Assert.Equal(1234567890123L, WorldData.UserId);
                // One array comparison reports all seven settings at once: volume, tilt, turn
                // speed, frame rate, invert, vibration, lighting.
                Assert.Equal(new object[] { 11, 25, 12, 31, true, false, false }, new object[] { WorldData.Volume, WorldData.TiltDegree, WorldData.TurnSpeed, WorldData.FrameRate, WorldData.InvertUpDown, WorldData.AllowVibration, WorldData.AllowLighting });
                Assert.Equal(41.25f, LevelManager.GetLevel(7).BestTime);
                Assert.Equal(0f, LevelManager.GetLevel(6).BestTime);
            }
        }

        /// <summary> The level items of a main-menu screen: each from its button line, name first. </summary>
        private static List<List<string>> Items(string screen)
        {
            var items = new List<List<string>>();
            List<string> current = null;
            foreach (string line in screen.Split('\n'))
            {
                // Counts leading spaces; lines under a button in the dump are indented by at least
                // 12.
                int indent = line.Length - line.TrimStart().Length;
                if (line.Contains("ScaleButton"))
                {
                    // The name is the last word without quotes: a line ending level_button "05"
                    // gives 05.
                    current = new List<string> { line.Substring(line.LastIndexOf(' ') + 1).Trim('"'), line.Trim() };
                    items.Add(current);
                }
                else if (current != null && indent >= 12)
                {
                    // Deeper lines after a button belong to that button's item.
                    current.Add(line.Trim());
                }
                else
                {
                    // Any shallower line ends the item, so indented lines under other views
                    // further down are not attached to it.
                    current = null;
                }
            }
            return items;
        }

        private static void WritePreferences(string folder, IEnumerable<string> entries)
        {
            Directory.CreateDirectory(Path.Combine(folder, "shared_prefs"));
            // Replaces the whole prefs file with a map of the given entries; it has to be written
            // before the menu loads for the values to take effect.
            File.WriteAllText(Path.Combine(folder, "shared_prefs", WorldData.PrefsName + ".xml"), "<map>" + string.Join("", entries) + "</map>");
        }
    }
}
