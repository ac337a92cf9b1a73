/*
 * An ImageButton that draws one line of bold, centred text scaled to fill the area inside its
 * padding. Whenever the size or a setting changes, OnSizeChanged first works out the text size
 * from the available height and then the horizontal stretch from the available width. Setters
 * reuse the current Width and Height to force that recalculation, and ForceSquare also asks for a
 * new layout so OnMeasure can make the button as wide as it is tall.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.prilador.zentunnellite.Components {
	public class ScaleButton : ImageButton {
		private string _text = "";

		private Paint _textPaint;

		private int _viewWidth;
		private int _viewHeight;
		private int _textBaseline;
		private bool _stretchX;
		private bool _forceSquare;

		public ScaleButton(Context context) : base(context) {
			Init();
		}

		public ScaleButton(Context context, IAttributeSet attrs) : base(context, attrs) {
			ParseAttrs(attrs);
			Init();
		}

		public ScaleButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
			ParseAttrs(attrs);
			Init();
		}

		/// <summary>
		/// Text is read from a raw attribute named text in any letter case; stretchX comes from the
		/// first entry of the styleScaleButton styleable and defaults to true. The TypedArray is
		/// recycled once read.
		/// </summary>
		void ParseAttrs(IAttributeSet attrs) {
			for(int x = 0; x < attrs.AttributeCount; x++) {
				string attr = attrs.GetAttributeName(x);
				if(attr.Equals("text", StringComparison.OrdinalIgnoreCase)) {
					_text = attrs.GetAttributeValue(x);
				}
			}
			TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.styleScaleButton);
			_stretchX = a.GetBoolean(0, true);
			a.Recycle();
		}

		public void SetText(string text) {
			_text = text;
			// Recomputes the text size and stretch with the current dimensions, then redraws.
			OnSizeChanged(Width, Height, Width, Height);
			Invalidate();
		}

		public void SetStretchX(bool stretchX) {
			_stretchX = stretchX;
			OnSizeChanged(Width, Height, Width, Height);
			Invalidate();
		}

		public void ForceSquare(bool force) {
			_forceSquare = force;
			OnSizeChanged(Width, Height, Width, Height);
			RequestLayout();
		}

		void Init() {
			_textPaint = new TextPaint();
			_textPaint.TextAlign = Paint.Align.Center;
			_textPaint.AntiAlias = true;
			_textPaint.SetTypeface(Typeface.DefaultBold);
		}

		void AdjustTextScale() {
			_textPaint.TextScaleX = 1;
			Rect bounds = new Rect();
			_textPaint.GetTextBounds(_text, 0, _text.Length, bounds);
			// The baseline offset is the text's extent below the baseline plus the bottom padding,
			// so OnDraw keeps descenders clear of the padding.
			_textBaseline = bounds.Bottom + PaddingBottom;

			// Stretching sets TextScaleX so the measured text width fills the width inside the
			// padding exactly.
			if(_stretchX) {
				int width = bounds.Right - bounds.Left;
				float chosenWidth = _viewWidth - PaddingLeft - PaddingRight;
				float scaleX = chosenWidth / width;
				_textPaint.TextScaleX = scaleX;
			}
		}

		void AdjustTextSize() {
			if(String.IsNullOrEmpty(_text)) {
				return;
			}

			// Text is measured at a reference size of 100 and scaled in proportion: with 56 pixels
			// of usable height and a measured height of 70, scale is 0.8 and the size becomes 80.
			_textPaint.TextSize = 100f;
			_textPaint.TextScaleX = 1;
			Rect bounds = new Rect();
			_textPaint.GetTextBounds(_text, 0, _text.Length, bounds);
			int height = bounds.Bottom - bounds.Top;
			float chosenHeight = _viewHeight - PaddingTop - PaddingBottom;
			float scale = chosenHeight / height;

			_textPaint.TextSize = scale * 100f;
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh) {
			base.OnSizeChanged(w, h, oldw, oldh);
			_viewWidth = w;
			_viewHeight = h;
			AdjustTextSize();
			// Size must be set before the horizontal scale, because the stretch is measured at the
			// final text size.
			AdjustTextScale();
		}

		protected override void OnDraw(Canvas canvas) {
			base.OnDraw(canvas);
			// With centred alignment, x is the middle of the view; y lifts the baseline by the
			// stored offset from the bottom edge.
			canvas.DrawText(_text, _viewWidth / 2, _viewHeight - _textBaseline, _textPaint);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
			// Forcing square takes the height from the height spec and uses it for both
			// dimensions, ignoring the width spec.
			if(_forceSquare) {
				var height = GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec);
				SetMeasuredDimension(height, height);
			} else {
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			}
		}
	}
}
