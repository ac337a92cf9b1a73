/*
 * Sets up the landscape, full-screen main menu. It loads shared game state from private
 * preferences before building the layout, then wires a level-select pager and three buttons, and
 * writes the state back whenever the activity stops. The options and credits buttons open their
 * own activities. The store button opens a view of one of two store addresses, chosen by the demo
 * flag. On restart and on resume it hides the ad holder view if the layout contains one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using com.prilador.zentunnellite.Components;
using com.prilador.zentunnellite.Components.Adapters;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation,
        ScreenOrientation = ScreenOrientation.Landscape)] 
    public class MainMenuActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The title bar has to be removed before SetContentView below, because Android rejects
            // window features requested after content is set.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

            // WorldData is loaded before the layout is inflated, so everything built below sees
            // the saved state. OnStop writes back to this same preferences file.
            var prefs = GetSharedPreferences(WorldData.PrefsName, FileCreationMode.Private);
            WorldData.LoadFromConfig(prefs);

            SetContentView(Resource.Layout.MainMenu);

            var pagerTitleStrip = FindViewById<PagerTitleStrip>(Resource.Id.tutorial_header);
            // Titles of the pages beside the current one are drawn at 30 percent opacity.
            pagerTitleStrip.SetNonPrimaryAlpha(0.3f);

            var adapter = new LevelSelectPagerAdapter();
            var viewPager = FindViewById<ViewPager>(Resource.Id.level_select_view_pager);
            viewPager.Adapter = adapter;
            viewPager.CurrentItem = 0;

            //Options button
            var optionsButton = FindViewById<ImageButton>(Resource.Id.mm_options_button);
            optionsButton.Click += (o, e) =>
            {
                Intent i = new Intent(this, typeof (OptionsActivity));
                this.StartActivity(i);
            };

            //Credits button
            var creditsButton = FindViewById<ImageButton>(Resource.Id.mm_credits_button);
            creditsButton.Click += (o, e) =>
            {
                Intent i = new Intent(this, typeof(CreditsActivity));
                this.StartActivity(i);
            };

            var buyExtraLevelpacksButton = FindViewById<ImageButton>(Resource.Id.mm_exlevelpacks_button);
            buyExtraLevelpacksButton.Click += (o, e) =>
            {
                // ActionView with a parsed URI hands the address to whichever app the system
                // resolves for it.
                Intent webIntent = new Intent(Intent.ActionView);
                if (WorldData.DemoVersion)
                {
                    webIntent.SetData(Android.Net.Uri.Parse(WorldData.StoreUrlLite));
                }
                else
                {
                    webIntent.SetData(Android.Net.Uri.Parse(WorldData.StoreUrl));
                }
                this.StartActivity(webIntent);
            };

        }

        protected override void OnStop()
        {
            base.OnStop();
            
            var prefs = GetSharedPreferences(WorldData.PrefsName, FileCreationMode.Private);
            // Saving here persists state each time the menu leaves the screen, including when an
            // activity opened from it covers it.
            WorldData.SaveToConfig(prefs);
        }

        protected override void OnRestart()
        {
            base.OnRestart();

            // FindViewById returns null when the layout has no view with this id, hence the check.
            LinearLayout adholder = FindViewById<LinearLayout>(Resource.Id.adholder);
            if (adholder != null)
            {
                adholder.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // OnResume also runs after OnRestart, so this hiding happens on every return to the
            // menu.
            LinearLayout adholder = FindViewById<LinearLayout>(Resource.Id.adholder);
            if (adholder != null)
            {
                adholder.Visibility = ViewStates.Gone;
            }
        }
    }
    
}
