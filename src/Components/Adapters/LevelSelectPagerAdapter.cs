/*
 * Supplies one ViewPager page per level pack. A pack not yet purchased gets a page with a buy
 * button that opens the store URL; a purchased pack gets a grid of level items dealt across four
 * columns, each with a text, a best time, a goal, a medal slot and a ScaleButton. Each level's
 * PropertyChanged is watched so a new best time refreshes that item and recolours every live
 * button. InstantiateItem records, per page view, an action that removes those handlers and
 * buttons, and DestroyItem runs it when the pager drops the page. Clicking a level shows a tip,
 * makes it the current level and starts TunnelActivity.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Java.Lang;
using com.prilador.zentunnellite.Activities;
using com.prilador.zentunnellite.LevelPacks;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Components.Adapters
{
    public class LevelSelectPagerAdapter : PagerAdapter
    {
        /// <summary>
        /// Holds the buttons of every page built and not yet destroyed, so a best-time change on one
        /// level can recolour buttons on all pages.
        /// </summary>
        private readonly List<ScaleButton> _levelButtons = new List<ScaleButton>();

        /// <summary>
        /// Per page built, what DestroyItem runs to take its level handlers and buttons off again.
        /// </summary>
        private readonly Dictionary<View, System.Action> _pageUnhooks = new Dictionary<View, System.Action>();

        /// <summary>
        /// Set from the pager container on every InstantiateItem call; LevelClick and DestroyItem
        /// rely on these being set by an earlier page build.
        /// </summary>
        private Context _context;
        private View _view;

        #region PagerAdapter overrides

        /// <summary>
        /// Titles come from the pack at the same index as the page; the single-element array call
        /// is how the pack name string is turned into an ICharSequence.
        /// </summary>
        public override ICharSequence GetPageTitleFormatted(int page)
        {
            var levelpack = LevelManager.LevelPacks[page];
            return CharSequence.ArrayFromStringArray(new[] { levelpack.Name })[0];
        }

        public override Java.Lang.Object InstantiateItem(View collection, int position)
        {
            _view = collection;
            _context = collection.Context;
            
            var inflater = (LayoutInflater) _context.GetSystemService ("layout_inflater");

            var levelPack = LevelManager.LevelPacks[position];
            View levelView = null;

            // Pages for unpurchased packs get no level buttons and no entry in _pageUnhooks.
            if (!levelPack.Purchased)
            {
                levelView = inflater.Inflate(Resource.Layout.PurchaseOverlay, null, false);
                var buyButton = levelView.FindViewById<Button>(Resource.Id.item_buy_button);
                buyButton.Click += delegate
                {
                    var uri = Android.Net.Uri.Parse(WorldData.StoreUrl);
                    var intent = new Intent(Intent.ActionView, uri);
                    _context.StartActivity(intent);

                };
            }
            else
            {
                levelView = inflater.Inflate(Resource.Layout.LevelButtonView, null, false);

                var colControls = new List<LinearLayout>
                                      {
                                          levelView.FindViewById<LinearLayout>(Resource.Id.level_select_column_1),
                                          levelView.FindViewById<LinearLayout>(Resource.Id.level_select_column_2),
                                          levelView.FindViewById<LinearLayout>(Resource.Id.level_select_column_3),
                                          levelView.FindViewById<LinearLayout>(Resource.Id.level_select_column_4),
                                      };

                // colCounter counts levels placed so far and decides the column; unhook collects
                // one removal step per level on this page.
                int colCounter = 0;
                System.Action unhook = null;

                foreach (var level in levelPack.Levels)
                {
                    View levelItemView = inflater.Inflate(Resource.Layout.LevelButtonDetailView, null, false);
                    var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent, 1f);
                    levelItemView.LayoutParameters = layoutParams;
                    var levelDescriptionText = levelItemView.FindViewById<TextView>(Resource.Id.level_description_text);
                    levelDescriptionText.Text = level.ShortDescription;

                    var levelTimePar = levelItemView.FindViewById<TextView>(Resource.Id.level_time_par);
                    var levelDynamicGoalPar = levelItemView.FindViewById<TextView>(Resource.Id.level_dynamic_goal_par);
                    var phClock = levelItemView.FindViewById<FrameLayout>(Resource.Id.ph_clock_layout);
                    // Fills the item once now; the handler below refills it whenever the level
                    // reports a BestTimeStr change.
                    UpdateLevelGoalResult(level, levelTimePar, levelDynamicGoalPar, phClock);
                    // Only BestTimeStr changes are acted on: the item's text and medal are
                    // refreshed and then every tracked button is recoloured, since the same level
                    // can have buttons on other pages.
                    PropertyChangedEventHandler onChanged = (sender, propertyEvent) =>
                                                 {
                                                     switch(propertyEvent.PropertyName)
                                                     {
                                                         case "BestTimeStr":
                                                             UpdateLevelGoalResult(sender as Level, 
                                                                 levelTimePar, levelDynamicGoalPar, phClock);
                                                             UpdateAllLevelButtons();
                                                             break;
                                                     }
                                                 };
                    level.PropertyChanged += onChanged;

                    var buttonFrame = levelItemView.FindViewById<FrameLayout>(Resource.Id.level_button_layout);
                    var levelButton = new ScaleButton(_context);
                    // The level id is stored in Tag so LevelClick and UpdateAllLevelButtons can
                    // find the level again from the button.
                    levelButton.Tag = level.Id;
                    levelButton.Click += LevelClick;
                    // A BestTime of zero or less means the level is not yet completed and gets the
                    // plain background; a positive time gets the completed one.
                    if (0 >= level.BestTime)
                        levelButton.SetBackgroundResource(Resource.Drawable.level_button);
                    else
                        levelButton.SetBackgroundResource(Resource.Drawable.level_button_complete);
                    levelButton.SetText(level.Name);
                    levelButton.SetPadding(26, 32, 26, 32);
                    levelButton.SetStretchX(true);
                    levelButton.ForceSquare(true);
                    buttonFrame.AddView(levelButton);
                    _levelButtons.Add(levelButton);
                    // Each level adds its own step to the combined delegate, so running it once
                    // removes every handler and button added for this page.
                    unhook += () =>
                    {
                        level.PropertyChanged -= onChanged;
                        _levelButtons.Remove(levelButton);
                    };

                    // Levels are dealt round-robin across the four columns: the first goes to
                    // column 1, the fifth back to column 1, and the sixth (counter 5, 5 % 4 = 1)
                    // to column 2.
                    int colIndex = colCounter++ % (colControls.Count);
                    colControls[colIndex].AddView(levelItemView);
                }
                _pageUnhooks[levelView] = unhook;
            }
            // The page is added to the pager and also returned, which IsViewFromObject relies on
            // by comparing the two.
            if( levelView != null)
                ((ViewPager) _view).AddView(levelView);

            return levelView;
        }

        /// <summary>
        /// Shows the best time and goal text, then picks the highest medal the best time earns,
        /// checking gold, then silver, then bronze; -1 stands for no medal.
        /// </summary>
        private void UpdateLevelGoalResult(Level level, TextView levelTimePar, TextView levelDynamicGoalPar, FrameLayout medalPos)
        {
            levelTimePar.Text = level.BestTimeStr;
            levelDynamicGoalPar.Text = level.DynamicGoal;
            var medal = level.HasGold(level.BestTime) ? Resource.Drawable.games_achievement_gold :
                        level.HasSilver(level.BestTime) ? Resource.Drawable.games_achievement_silver :
                        level.HasBronze(level.BestTime) ? Resource.Drawable.games_achievement_bronze :
                        -1;
            // The medal slot is cleared and refilled only when a medal is earned; with no medal
            // whatever the slot held before stays.
            if (-1 < medal)
            {
                var medalView = new ImageView(_context);
                medalView.SetImageResource(medal);
                medalPos.RemoveAllViews();
                medalPos.AddView(medalView);
            }
        }
        
        /// <summary>
        /// Walks every button on pages that still exist and sets its background from the level's
        /// current BestTime, using the same rule as when the button was built.
        /// </summary>
        private void UpdateAllLevelButtons()
        {
            foreach (var button in _levelButtons)
            {
                int levelId = (int)button.Tag;
                var level = LevelManager.GetLevel(levelId);
                if (level.BestTime <= 0)
                    button.SetBackgroundResource(Resource.Drawable.level_button);
                else
                    button.SetBackgroundResource(Resource.Drawable.level_button_complete);
            }
        }

        private void LevelClick(object sender, System.EventArgs e)
        {
            // The tip overlay lives in the LinearLayout holding the pager, so it is looked up
            // through the pager's parent, not through the page.
            var linLayout = _view.Parent as LinearLayout;
            var tipsLayout = linLayout.FindViewById<LinearLayout>(Resource.Id.level_select_tip_overlay);
            var tipText = linLayout.FindViewById<TextView>(Resource.Id.level_select_tip_text);

            tipText.Text = WorldData.GetTip();
            tipsLayout.Visibility = ViewStates.Visible;


            // Tag holds the boxed level id set when the button was built; the level becomes
            // current before TunnelActivity is started.
            var levelId = (int) (sender as ScaleButton).Tag;
            LevelManager.MakeLevelCurent(levelId);

            var levelIntent = new Intent(_context, typeof(TunnelActivity));
            _context.StartActivity(levelIntent);
        }
        #endregion

        public override int Count
        {
            get { return LevelManager.LevelPacks.Count; }
        }

        /// <summary>
        /// InstantiateItem returns the page view itself as its key object, so a page matches its
        /// key only when both are the same instance.
        /// </summary>
        public override bool IsViewFromObject(View p0, Java.Lang.Object p1)
        {
            return p0 == p1;
        }

        /// <summary>
        /// Removes the page from the pager, then runs and forgets the page's unhook action if one
        /// was stored; purchase-overlay pages have none, so Remove returns false and nothing runs.
        /// </summary>
        public override void DestroyItem(View p0, int p1, Java.Lang.Object p2)
        {
            ((ViewPager) _view).RemoveView((View) p2);
            System.Action unhook;
            if (_pageUnhooks.Remove((View) p2, out unhook))
                unhook();
        }
    }
}
