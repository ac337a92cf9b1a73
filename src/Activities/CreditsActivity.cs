/*
 * Shows a full-screen, landscape credits screen whose image buttons each hand a URL from WorldData
 * to an ACTION_VIEW intent, plus a back button that closes the screen. All wiring happens once in
 * OnCreate and nothing is kept on the activity. Each handler reads its WorldData URL when clicked,
 * not when the screen is built.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Activities {
    /// <summary>
    /// Locks the screen to landscape; listing KeyboardHidden and Orientation in
    /// ConfigurationChanges makes Android hand those changes to the running activity instead of
    /// recreating it.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]
    public class CreditsActivity : Activity {
        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            // Window features must be requested before SetContentView, which is why the title bar
            // is removed and full-screen flags are set first.
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

            // Every FindViewById below looks up an id in this layout, so the layout has to be set
            // before any button is fetched.
            SetContentView(Resource.Layout.Credits);

            // Each button opens one WorldData URL with ACTION_VIEW.
            var belvoFenBtn = FindViewById<ImageButton>(Resource.Id.belvofen_button);
            belvoFenBtn.Click +=  delegate {
                var uri = Android.Net.Uri.Parse(WorldData.CompanyUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var belvoFenSiteButton = FindViewById<ImageButton>(Resource.Id.belvofen_site_button);
            belvoFenSiteButton.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.BelvoFenUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var googlePlusButton = FindViewById<ImageButton>(Resource.Id.social_googleplus_button);
            googlePlusButton.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.StoreUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var storeLiteButton = FindViewById<ImageButton>(Resource.Id.store_lite_button);
            storeLiteButton.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.StoreUrlLite);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var facebookButton = FindViewById<ImageButton>(Resource.Id.social_facebook_button);
            facebookButton.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.FacebookUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var twitterButton = FindViewById<ImageButton>(Resource.Id.social_twitter_button);
            twitterButton.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.TwitterUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var externalZenTunnelButton = FindViewById<ImageButton>(Resource.Id.external_zentunnel_button);
            externalZenTunnelButton.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.CompanyStoreUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var paidVersionBtn = FindViewById<ImageButton>(Resource.Id.paid_button);
            // The paid button shows only when DemoVersion is true; Invisible, unlike Gone, keeps
            // its space in the layout so the other buttons stay where they are.
            paidVersionBtn.Visibility = WorldData.DemoVersion ? ViewStates.Visible : ViewStates.Invisible;
            paidVersionBtn.Click += delegate {
                var uri = Android.Net.Uri.Parse(WorldData.StoreUrl);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                StartActivity(intent);
            };

            var backButton = FindViewById<ImageButton>(Resource.Id.back_button);
            backButton.Click += delegate {
                // Finishing the activity returns to whichever screen started it.
                Finish();
            };
        }
    }
}
