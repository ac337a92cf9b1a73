// Stand-in for Mono.Android's Android.Widget: text views, buttons, check and toggle buttons, seek
// bars, images, the frame and linear layouts, radio groups, and toasts (printed as "toast: TEXT").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context)
            : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }

    /// <summary> Lays its children in a row or, with orientation="vertical", in a column. </summary>
    public class LinearLayout : ViewGroup
    {
        private readonly bool _vertical;

        public LinearLayout(Context context)
            : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            _vertical = AttributeValue(attrs, "orientation") == "vertical";
        }

        /// <summary>
        /// Children with a size of their own get it; the others share what is left, by weight (a
        /// child without weight counts as weight 1).
        /// </summary>
        internal override void ArrangeChildren()
        {
            List<View> shown = ShownChildren.ToList();
            int total = _vertical ? Height : Width;
            int fixedSize = 0;
            float weights = 0;
            foreach (View child in shown)
            {
                int size = Along(child.LayoutParameters);
                if (size > 0)
                {
                    fixedSize += size;
                }
                else
                {
                    weights += WeightOf(child);
                }
            }
            int position = _vertical ? Top : Left;
            foreach (View child in shown)
            {
                int size = Along(child.LayoutParameters);
                if (size <= 0)
                {
                    // A child whose own size along the row or column is 0 or below gets a share of
                    // the space left, which also covers Android's negative match_parent and
                    // wrap_content values; Android instead sizes wrap_content children to their
                    // content. Example: 300 across, one child fixed at 100 and two unsized
                    // children with weights 0 and 2 count as weights 1 and 2 and get
                    // (int)(200*1/3)=66 and (int)(200*2/3)=133, so one pixel stays unused.
                    size = (int)(Math.Max(0, total - fixedSize) * WeightOf(child) / weights);
                }
                int across = _vertical ? child.LayoutParameters.Width : child.LayoutParameters.Height;
                if (across <= 0)
                {
                    // An unset cross size fills the layout's whole width or height, where Android
                    // would measure a wrap_content child by its content.
                    across = _vertical ? Width : Height;
                }
                if (_vertical)
                {
                    child.Arrange(Left, position, across, size);
                }
                else
                {
                    child.Arrange(position, Top, size, across);
                }
                position += size;
            }
        }

        private int Along(ViewGroup.LayoutParams layoutParams)
        {
            return _vertical ? layoutParams.Height : layoutParams.Width;
        }

        private static float WeightOf(View child)
        {
            return child.LayoutParameters.Weight > 0 ? child.LayoutParameters.Weight : 1;
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height, float weight)
                : base(width, height, weight)
            {
            }
        }
    }

    /// <summary> A LinearLayout whose radio buttons are exclusive: checking one unchecks the others. </summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }

    public class TextView : View
    {
        private string _text = "";
        internal readonly Paint TextPaint = new Paint();

        public TextView(Context context)
            : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            _text = AttributeValue(attrs, "text") ?? "";
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (_text.Length > 0)
            {
                canvas.DrawText(_text, PaddingLeft, Height - PaddingBottom, TextPaint);
            }
        }
    }

    public class Button : TextView
    {
        public Button(Context context)
            : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        private bool _checked;

        protected CompoundButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            _checked = AttributeValue(attrs, "checked") == "true";
        }

        /// <summary> A change of state is announced to the CheckedChange handlers. </summary>
        public virtual bool Checked
        {
            get { return _checked; }
            set
            {
                if (value != _checked)
                {
                    _checked = value;
                    Invalidate();
                    EventHandler<CheckedChangeEventArgs> handlers = CheckedChange;
                    if (handlers != null)
                    {
                        handlers(this, new CheckedChangeEventArgs(value));
                    }
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal override string Describe()
        {
            return _checked ? " checked" : " unchecked";
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; private set; }
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary> Checking a button in a RadioGroup unchecks the group's other buttons. </summary>
        public override bool Checked
        {
            get { return base.Checked; }
            set
            {
                base.Checked = value;
                var group = ParentGroup as RadioGroup;
                if (value && group != null)
                {
                    foreach (RadioButton other in group.Children.OfType<RadioButton>().Where(b => b != this))
                    {
                        other.Checked = false;
                    }
                }
            }
        }

        /// <summary> A tap checks the button; it never unchecks it. </summary>
        internal override void PerformClick()
        {
            Checked = true;
            base.PerformClick();
        }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        internal override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public class SeekBar : View
    {
        private int _max = 100;
        private int _progress;

        public SeekBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary> Progress is kept within the new range. </summary>
        public virtual int Max
        {
            get { return _max; }
            set
            {
                _max = Math.Max(0, value);
                if (_progress > _max)
                {
                    SetProgress(_max, false);
                }
            }
        }

        public virtual int Progress
        {
            get { return _progress; }
            set { SetProgress(value, false); }
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary> Clamps to 0..Max; a change is announced with whether the user made it. </summary>
        internal void SetProgress(int progress, bool fromUser)
        {
            progress = Math.Min(Math.Max(progress, 0), _max);
            if (progress != _progress)
            {
                _progress = progress;
                Invalidate();
                EventHandler<ProgressChangedEventArgs> handlers = ProgressChanged;
                if (handlers != null)
                {
                    handlers(this, new ProgressChangedEventArgs(progress, fromUser));
                }
            }
        }

        internal override string Describe()
        {
            return " " + _progress + "/" + _max;
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            internal ProgressChangedEventArgs(int progress, bool fromUser)
            {
                Progress = progress;
                FromUser = fromUser;
            }

            public int Progress { get; private set; }
            public bool FromUser { get; private set; }
        }
    }

    public class ImageView : View
    {
        private string _imageName;

        public ImageView(Context context)
            : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            string src = AttributeValue(attrs, "src");
            if (src != null)
            {
                SetImageResource(Device.Resources.IdOf(src));
            }
        }

        public virtual void SetImageResource(int resId)
        {
            _imageName = Device.Resources.NameOf(resId, "Drawable");
            Device.Resources.FileOf(resId, "Drawable");
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (_imageName != null)
            {
                canvas.DrawDrawable(_imageName);
            }
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context)
            : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// defStyle is ignored here, while Android uses it as the button's default style attribute.
        /// </summary>
        public ImageButton(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary> A short message over the screen; showing it prints "toast: TEXT". </summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string _text;
        private GravityFlags _gravity;

        private Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The context and duration are ignored: Android shows a toast for a short or long time,
        /// but this one only keeps the text.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        /// <summary>
        /// The offsets are dropped, and the gravity only changes the printed line.
        /// </summary>
        public virtual void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
            _gravity = gravity;
        }

        public virtual void Show()
        {
            // Nothing is shown on screen, unlike Android; the text is printed, followed by the
            // gravity in brackets when one was set.
            Device.Print("toast: " + _text + (_gravity != 0 ? " (" + _gravity + ")" : ""));
        }
    }
}
