// Stand-in for Mono.Android's Android.Views: views, view groups, the layout inflater, windows and
// touch events. The device lays each shown screen out at its size, asks every view to measure and
// draw, and records what the views draw so that "screen" can print it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public interface IViewParent
    {
    }

    [Flags]
    public enum GravityFlags
    {
        Left = 0x03,
        Top = 0x30,
    }

    public enum MotionEventActions
    {
        Down = 0,
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
    }

    public class Window
    {
        internal WindowManagerFlags Flags;

        internal Window()
        {
        }

        public virtual void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Flags = (Flags & ~mask) | (flags & mask);
        }
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;
        private readonly float _y;

        internal MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; private set; }

        public float GetX()
        {
            return _x;
        }

        public float GetY()
        {
            return _y;
        }
    }

    /// <summary> Builds views from the app's layout files. </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public virtual View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary> Returns the root given when the layout was attached to it, else the layout's root. </summary>
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            XElement element = XDocument.Load(Device.Resources.FileOf(resource, "Layout")).Root;
            View view = Create(element);
            // When root is given but attachToRoot is false, root is ignored here; Android still
            // asks root for layout parameters to put on the returned view.
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Create(XElement element)
        {
            string name = element.Name.LocalName;
            Type type = name.Contains(".") ? Device.FindType(name) : Device.FindType("Android.Widget." + name) ?? Device.FindType("Android.Views." + name);
            if (type == null)
            {
                throw new InvalidOperationException("Error inflating class " + name);
            }
            var view = (View)Activator.CreateInstance(type, _context, new XmlAttributeSet(element));
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).AddView(Create(child));
            }
            return view;
        }

        /// <summary> The attributes of one layout element, named without their namespace prefix. </summary>
        private sealed class XmlAttributeSet : IAttributeSet
        {
            private readonly List<XAttribute> _attributes = new List<XAttribute>();

            internal XmlAttributeSet(XElement element)
            {
                foreach (XAttribute attribute in element.Attributes())
                {
                    if (!attribute.IsNamespaceDeclaration)
                    {
                        _attributes.Add(attribute);
                    }
                }
            }

            public int AttributeCount
            {
                get { return _attributes.Count; }
            }

            public string GetAttributeName(int index)
            {
                return _attributes[index].Name.LocalName;
            }

            public string GetAttributeValue(int index)
            {
                return _attributes[index].Value;
            }
        }
    }

    public class View : Java.Lang.Object
    {
        private const int Exactly = 1 << 30;
        private const int AtMost = 2 << 30;

        private readonly Context _context;
        internal ViewGroup ParentGroup;
        /// <summary>
        /// A view with no id attribute keeps 0 here, so FindViewById(0) can find it; Android gives
        /// such views -1 (NO_ID).
        /// </summary>
        internal int Id;
        internal int Left;
        internal int Top;
        internal int MinWidth;
        internal int MinHeight;
        internal string BackgroundName;
        internal Canvas Drawing;
        private ViewStates _visibility;
        private int _measuredWidth;
        private int _measuredHeight;
        private int _paddingLeft;
        private int _paddingTop;
        private int _paddingRight;
        private int _paddingBottom;

        public View(Context context)
        {
            _context = context;
            // A view built in code starts with match-parent parameters here; on Android its
            // LayoutParameters stay null until a parent supplies some.
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0);
        }

        /// <summary> Reads the attributes every view has: id, visibility, background, padding and size. </summary>
        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
            int width = ViewGroup.LayoutParams.MatchParent;
            int height = ViewGroup.LayoutParams.MatchParent;
            float weight = 0;
            for (int i = 0; attrs != null && i < attrs.AttributeCount; i++)
            {
                string value = attrs.GetAttributeValue(i);
                switch (attrs.GetAttributeName(i))
                {
                    case "id":
                        Id = Device.Resources.IdOf(value);
                        break;
                    case "visibility":
                        _visibility = (ViewStates)Enum.Parse(typeof(ViewStates), value, true);
                        break;
                    case "background":
                        SetBackgroundResource(Device.Resources.IdOf(value));
                        break;
                    case "padding":
                        int padding = Dimension(value);
                        SetPadding(padding, padding, padding, padding);
                        break;
                    case "minWidth":
                        MinWidth = Dimension(value);
                        break;
                    case "minHeight":
                        MinHeight = Dimension(value);
                        break;
                    case "layout_width":
                        width = Dimension(value);
                        break;
                    case "layout_height":
                        height = Dimension(value);
                        break;
                    case "layout_weight":
                        weight = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                }
            }
            LayoutParameters = new ViewGroup.LayoutParams(width, height, weight);
        }

        public Context Context
        {
            get { return _context; }
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public virtual int PaddingBottom
        {
            get { return _paddingBottom; }
        }

        public virtual int PaddingLeft
        {
            get { return _paddingLeft; }
        }

        public virtual int PaddingRight
        {
            get { return _paddingRight; }
        }

        public virtual int PaddingTop
        {
            get { return _paddingTop; }
        }

        public IViewParent Parent
        {
            get { return ParentGroup; }
        }

        protected virtual int SuggestedMinimumHeight
        {
            // Only the minimum height attribute; Android also takes the background drawable's
            // minimum height when a background is set.
            get { return MinHeight; }
        }

        public virtual Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                Invalidate();
            }
        }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return id == Id ? this : null;
        }

        /// <summary> The size a measure spec allows: the spec's own for EXACTLY and AT_MOST, else size. </summary>
        public static int GetDefaultSize(int size, int measureSpec)
        {
            int mode = measureSpec & (3 << 30);
            return mode == Exactly || mode == AtMost ? measureSpec & ~(3 << 30) : size;
        }

        /// <summary> Draws the background; views that show more draw it after calling this. </summary>
        protected virtual void OnDraw(Canvas canvas)
        {
            if (BackgroundName != null)
            {
                canvas.DrawDrawable(BackgroundName);
            }
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // MinWidth is used as it stands, where Android's suggested minimum width also counts
            // the background.
            SetMeasuredDimension(GetDefaultSize(MinWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
        }

        /// <summary> A hook for views; as on the phone, it asks for no drawing (Arrange does). </summary>
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        public virtual void SetBackgroundResource(int resid)
        {
            // Only the name is kept and the file's existence checked; nothing is loaded. An id of
            // 0 throws here, while Android's SetBackgroundResource(0) removes the background.
            BackgroundName = Device.Resources.NameOf(resid, "Drawable");
            Device.Resources.FileOf(resid, "Drawable");
            Invalidate();
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            _measuredWidth = measuredWidth;
            _measuredHeight = measuredHeight;
        }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            _paddingLeft = left;
            _paddingTop = top;
            _paddingRight = right;
            _paddingBottom = bottom;
            Invalidate();
        }

        /// <summary> Drops the last drawing, so the next draw pass asks the view again. </summary>
        public void Invalidate()
        {
            Drawing = null;
        }

        /// <summary> Nothing to do: the device measures and lays out the whole screen on each pass. </summary>
        public void RequestLayout()
        {
        }

        /// <summary> Measures the view for the box its parent gives it, sizes it, then its children. </summary>
        internal void Arrange(int x, int y, int width, int height)
        {
            // Every view is measured EXACTLY at the box it is handed, so layout_width,
            // layout_height and wrap_content never change its size here; Android gives
            // wrap_content an AT_MOST spec and a fixed size its own.
            OnMeasure(width | Exactly, height | Exactly);
            Left = x;
            Top = y;
            if (_measuredWidth != Width || _measuredHeight != Height)
            {
                int oldWidth = Width;
                int oldHeight = Height;
                Width = _measuredWidth;
                Height = _measuredHeight;
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
                // A new size needs a new drawing.
                Invalidate();
            }
            ViewGroup group = this as ViewGroup;
            if (group != null)
            {
                group.ArrangeChildren();
            }
        }

        /// <summary> Asks the view to draw itself when its last drawing is no longer good. </summary>
        internal virtual void Draw()
        {
            if (Drawing == null)
            {
                var canvas = new Canvas();
                OnDraw(canvas);
                Drawing = canvas;
            }
        }

        /// <summary> What "screen" prints about this view beside its id and type. </summary>
        internal virtual string Describe()
        {
            return "";
        }

        internal bool HasTouch
        {
            get { return Touch != null; }
        }

        /// <summary> A tap: the view's own reaction, then its Click handlers. </summary>
        internal virtual void PerformClick()
        {
            EventHandler click = Click;
            if (click != null)
            {
                click(this, EventArgs.Empty);
            }
        }

        internal void PerformTouch(MotionEvent e)
        {
            Touch(this, new TouchEventArgs(e));
        }

        /// <summary> Called when the view leaves the screen's tree, or its screen is destroyed. </summary>
        internal virtual void OnDetached()
        {
            Invalidate();
        }

        /// <summary> The value of the named attribute, or null when the set has none. </summary>
        internal static string AttributeValue(IAttributeSet attrs, string name)
        {
            for (int i = 0; attrs != null && i < attrs.AttributeCount; i++)
            {
                if (attrs.GetAttributeName(i) == name)
                {
                    return attrs.GetAttributeValue(i);
                }
            }
            return null;
        }

        private static int Dimension(string value)
        {
            switch (value)
            {
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
                default:
                    // Units are cut off, so "10dp", "10sp" and "10px" all give 10 pixels; Android
                    // scales dp and sp by the screen density.
                    return int.Parse(value.TrimEnd('p', 'x', 'd', 's'), CultureInfo.InvariantCulture);
            }
        }

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs(MotionEvent e)
            {
                Event = e;
            }

            public MotionEvent Event { get; private set; }
        }
    }

    /// <summary> A view holding others; by default each child fills it, as in a frame. </summary>
    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context)
            : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public virtual void AddView(View child)
        {
            if (child.ParentGroup != null)
            {
                // Android throws Java.Lang.IllegalStateException with this message; this stub
                // throws InvalidOperationException.
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.ParentGroup = this;
            Children.Add(child);
            Invalidate();
        }

        public virtual void RemoveAllViews()
        {
            foreach (View child in Children.ToArray())
            {
                RemoveView(child);
            }
        }

        public virtual void RemoveView(View view)
        {
            if (Children.Remove(view))
            {
                view.ParentGroup = null;
                view.OnDetached();
                Invalidate();
            }
        }

        internal override View FindViewTraversal(int id)
        {
            View found = base.FindViewTraversal(id);
            for (int i = 0; found == null && i < Children.Count; i++)
            {
                found = Children[i].FindViewTraversal(id);
            }
            return found;
        }

        internal virtual void ArrangeChildren()
        {
            foreach (View child in Children)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    child.Arrange(Left, Top, Width, Height);
                }
            }
        }

        internal override void OnDetached()
        {
            base.OnDetached();
            foreach (View child in Children)
            {
                child.OnDetached();
            }
        }

        /// <summary> The children shown: all but the gone ones. </summary>
        internal virtual IEnumerable<View> ShownChildren
        {
            get
            {
                foreach (View child in Children)
                {
                    if (child.Visibility != ViewStates.Gone)
                    {
                        yield return child;
                    }
                }
            }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            internal const int WrapContent = -2;

            /// <summary>
            /// Weight sits on the base parameters here; in Android only LinearLayout.LayoutParams
            /// has a weight.
            /// </summary>
            internal LayoutParams(int width, int height, float weight)
            {
                Width = width;
                Height = height;
                Weight = weight;
            }

            internal int Width { get; private set; }
            internal int Height { get; private set; }
            internal float Weight { get; private set; }
        }
    }
}
