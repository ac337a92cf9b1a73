// Stand-in for the Android support library's Android.Support.V4.View: the view pager with its
// adapter and title strip. The pager keeps the current page and its neighbours instantiated, and
// shows the current one.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter()
        {
        }

        public abstract int Count { get; }

        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
            throw new System.NotSupportedException("Required method destroyItem was not overridden");
        }

        /// <summary> No title unless the adapter gives one. </summary>
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }

        public virtual Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
        {
            throw new System.NotSupportedException("Required method instantiateItem was not overridden");
        }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
    }

    public class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> _items = new Dictionary<int, Java.Lang.Object>();
        private PagerAdapter _adapter;
        private int _currentItem;

        public ViewPager(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public virtual PagerAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                Populate();
            }
        }

        /// <summary> A swipe to that page (kept within the adapter's pages). </summary>
        public virtual int CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = _adapter == null ? value : System.Math.Max(0, System.Math.Min(value, _adapter.Count - 1));
                Populate();
            }
        }

        internal string Title(int position)
        {
            Java.Lang.ICharSequence title = position >= 0 && position < _adapter.Count ? _adapter.GetPageTitleFormatted(position) : null;
            return title == null ? null : title.ToString();
        }

        /// <summary> Destroys the pages out of reach, then instantiates the current page and its neighbours. </summary>
        private void Populate()
        {
            if (_adapter == null)
            {
                return;
            }
            foreach (int position in _items.Keys.ToList())
            {
                if (System.Math.Abs(position - _currentItem) > 1)
                {
                    _adapter.DestroyItem(this, position, _items[position]);
                    _items.Remove(position);
                }
            }
            for (int position = _currentItem - 1; position <= _currentItem + 1; position++)
            {
                if (position >= 0 && position < _adapter.Count && !_items.ContainsKey(position))
                {
                    _items[position] = _adapter.InstantiateItem(this, position);
                }
            }
            foreach (Android.Views.View child in Children)
            {
                child.Invalidate();
            }
        }

        /// <summary> The title strip, and the page of the current item. </summary>
        internal override IEnumerable<Android.Views.View> ShownChildren
        {
            get
            {
                Java.Lang.Object current;
                _items.TryGetValue(_currentItem, out current);
                return base.ShownChildren.Where(child => child is PagerTitleStrip || (current != null && _adapter.IsViewFromObject(child, current)));
            }
        }
    }

    /// <summary> Shows the titles of the previous, current and next pages of its pager. </summary>
    public class PagerTitleStrip : Android.Views.View
    {
        private float _nonPrimaryAlpha = 0.6f;
        private readonly Paint _paint = new Paint();

        public PagerTitleStrip(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public virtual void SetNonPrimaryAlpha(float alpha)
        {
            _nonPrimaryAlpha = alpha;
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var pager = (ViewPager)Parent;
            for (int position = pager.CurrentItem - 1; position <= pager.CurrentItem + 1; position++)
            {
                string title = pager.Adapter == null ? null : pager.Title(position);
                if (title != null)
                {
                    canvas.DrawText(title, 0, Height, _paint);
                }
            }
        }

        internal override string Describe()
        {
            return " alpha " + _nonPrimaryAlpha.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
