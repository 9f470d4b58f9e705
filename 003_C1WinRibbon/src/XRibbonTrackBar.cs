/*
 * Shows a track bar made of a minus repeat button, a slider panel holding a thumb, and a plus
 * repeat button. Every change to the value goes through SetValue, which clamps the value to
 * Minimum..Maximum and writes the item's Value only when it differs. The buttons step the value, a
 * press or drag on the slider maps the mouse x to a value through XToValue, and the accessible
 * value setter parses an integer. Layout places the thumb with ValueToX. Rendering draws the line
 * and ticks with the same mapping before the children, so the thumb sits on top. ApplyStyleSet
 * sets the thumb width that Track depends on.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The element of a RibbonTrackBar: a minus button, the slider with its ticks and thumb, and a
	/// plus button. The buttons step the value by StepFrequency (repeating while held down); the
	/// thumb is dragged or the slider clicked to set the value.
	/// </summary>
	internal class XRibbonTrackBar : XRibbonElement
	{
		private RibbonRepeatButtonElement _minusButton;
		private RibbonRepeatButtonElement _plusButton;
		private RowPanel _slider;
		private Element _thumb;
		/// <summary>
		/// Set by a left press inside the slider; while it is set, every mouse move recomputes the
		/// value from the mouse x. It is cleared on any mouse up or when capture is lost.
		/// </summary>
		private bool _dragging;

		internal XRibbonTrackBar(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();

			_minusButton = new RibbonRepeatButtonElement(this, "Decrease");
			_minusButton.Click += (s, e) => Step(-1);
			_plusButton = new RibbonRepeatButtonElement(this, "Increase");
			_plusButton.Click += (s, e) => Step(1);

			_thumb = new Element();
			_slider = new RowPanel();
			_slider.Children.Add(_thumb);
			_slider.HitTestable = true;

			Children.Add(_minusButton);
			Children.Add(_slider);
			Children.Add(_plusButton);
		}

		#region Settings pushed by SharedTrackBar

		internal int ButtonPressDelay
		{
			get { return _minusButton.Delay; }
			// Both buttons get the same value, but the getter reads only the minus button, so they
			// stay equal only while they are set through here.
			set { _minusButton.Delay = _plusButton.Delay = value; }
		}

		internal int ButtonPressInterval
		{
			get { return _minusButton.Interval; }
			set { _minusButton.Interval = _plusButton.Interval = value; }
		}

		/// <summary>The width of the slider part (scaled pixels).</summary>
		internal int BarWidth
		{
			get { return _slider.Width; }
			set
			{
				_slider.Width = value;
				// Marks the element for layout so the thumb and tick positions follow the new
				// width.
				SetDirty();
			}
		}

		#endregion

		private RibbonTrackBar TrackBar
		{
			get { return (RibbonTrackBar)RibbonItem; }
		}

		internal override bool CanBeAddedToQat
		{
			get { return true; }
		}

		internal override bool AllowShowInMore
		{
			get { return true; }
		}

		#region Value

		/// <summary>Moves the value by steps of StepFrequency, kept within Minimum..Maximum.</summary>
		private void Step(int direction)
		{
			RibbonTrackBar tb = TrackBar;
			if (!IsEnabled || tb.Initializing)
				return;
			// Math.Max makes a zero or negative StepFrequency move by 1. For example, Value 10,
			// StepFrequency 5 and direction -1 ask for 5; with Minimum 8, SetValue clamps that to
			// 8.
			SetValue(tb.Value + direction * Math.Max(1, tb.StepFrequency));
		}

		private void SetValue(int value)
		{
			RibbonTrackBar tb = TrackBar;
			value = Math.Max(tb.Minimum, Math.Min(tb.Maximum, value));
			// The value is compared first so that a clamped value equal to the current one is not
			// assigned again.
			if (tb.Value != value)
				tb.Value = value;
		}

		/// <summary>The room the thumb's centre can travel in (slider content, less the thumb width).</summary>
		private Rectangle Track
		{
			get
			{
				Rectangle r = _slider.ContentBounds;
				int half = _thumb.Width / 2;
				// The track is inset by half the thumb width on each side, so the thumb's centre
				// never lets the thumb leave the content. For example, content X 10 and width 100
				// with an 11-wide thumb gives half 5, a track X of 15 and a width of 90. The width
				// is floored at 0 when the thumb is wider than the content.
				return new Rectangle(r.X + half, r.Y, Math.Max(0, r.Width - 2 * half), r.Height);
			}
		}

		private int ValueToX(int value)
		{
			RibbonTrackBar tb = TrackBar;
			Rectangle t = Track;
			int range = tb.Maximum - tb.Minimum;
			// Maps linearly in slider coordinates; the long product keeps (value - Minimum) *
			// width from overflowing. An empty or inverted range puts the thumb at the track
			// start. For example, with range 0..100 and track 15/90, value 50 gives 15 + 45 = 60.
			return range <= 0 ? t.X : t.X + (int)((long)(value - tb.Minimum) * t.Width / range);
		}

		private int XToValue(int x)
		{
			RibbonTrackBar tb = TrackBar;
			Rectangle t = Track;
			if (t.Width <= 0)
				return tb.Minimum;
			// Inverse of ValueToX with rounding, and not clamped here; SetValue clamps it. For
			// example, x 60 on track 15/90 with range 0..100 gives round(45 * 100 / 90) = 50.
			return tb.Minimum + (int)Math.Round((double)(x - t.X) * (tb.Maximum - tb.Minimum) / t.Width);
		}

		/// <summary>The mouse x relative to the slider.</summary>
		private int SliderX(MouseEventArgs e)
		{
			XView host = HostControl;
			// Without a host the mouse is treated as being at the slider's left edge.
			return host == null ? 0 : e.X - host.GetBounds(_slider).X;
		}

		#endregion

		#region Layout and painting

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			IsStatusBarItem = IsHostedInStatusBar;
			Height = rs.ConstSet[IsStatusBarItem ? StyleConst.StatusBarHeight : StyleConst.SmallItemHeight];
			Style = xss[XElementStyles.TrackBarOuter];
			_minusButton.Style = xss[XElementStyles.TrackBarButton];
			_plusButton.Style = xss[XElementStyles.TrackBarButton];
			Size glyph = rs.GlyphSet.GetSize(StyleGlyph.MinusButton);
			// Each button's size is its glyph size inflated by the button style.
			_minusButton.Size = _minusButton.Style.Inflate(glyph);
			_plusButton.Size = _plusButton.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.PlusButton));
			_slider.Style = xss[XElementStyles.TrackBarSlider];
			_slider.Height = Height - Style.Padding.Height;
			_thumb.Style = xss[XElementStyles.TrackBarThumb];
			// The thumb size comes from style constants; Track and ValueToX depend on this width.
			_thumb.Size = new Size(rs.ConstSet[StyleConst.TrackBarThumbWidth], rs.ConstSet[StyleConst.TrackBarThumbHeight]);
			SetDirty();
		}

		protected override void LayoutChildren(Graphics g)
		{
			base.LayoutChildren(g);
			// The thumb stands at the place of the value, centred on the slider's height.
			Rectangle r = _slider.ContentBounds;
			// Subtracting half the thumb width centres the thumb on the x of the value.
			int x = ValueToX(TrackBar.Value) - _thumb.Width / 2;
			int y = r.Y + (r.Height - _thumb.Height) / 2;
			_thumb.SetBounds(g, new Rectangle(x, y, _thumb.Width, _thumb.Height));
		}

		private StyleColor SliderColor
		{
			get
			{
				if (IsStatusBarItem)
					return IsEnabled ? StyleColor.StatusTrackBar : StyleColor.StatusTrackBarDisabled;
				return IsEnabled ? StyleColor.RibbonTrackBar : StyleColor.RibbonTrackBarDisabled;
			}
		}

		private StyleColor GlyphColor(Element button)
		{
			bool sb = IsStatusBarItem;
			// The precedence is disabled, then pressed, then hot, then normal, each with a status
			// bar and a ribbon variant.
			if (!IsEnabled)
				return sb ? StyleColor.StatusTrackBarDisabledGlyph : StyleColor.RibbonTrackBarDisabledGlyph;
			if (button.IsPressed)
				return sb ? StyleColor.StatusTrackBarPressedGlyph : StyleColor.RibbonTrackBarPressedGlyph;
			if (button.IsHot)
				return sb ? StyleColor.StatusTrackBarHotGlyph : StyleColor.RibbonTrackBarHotGlyph;
			return sb ? StyleColor.StatusTrackBarGlyph : StyleColor.RibbonTrackBarGlyph;
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			switch (ds.Name)
			{
				case "TrackBarButton":
					// Any element other than the minus button gets the plus glyph.
					StyleGlyph glyph = te == _minusButton ? StyleGlyph.MinusButton : StyleGlyph.PlusButton;
					ds.BackImage = rs.GlyphSet.GetColored(glyph, rs.ColorSet[GlyphColor(te)], false);
					return true;
				case "TrackBarThumb":
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(IsEnabled ? StyleBrush.Pressed : StyleBrush.None);
					ds.Border = Util.ThickScale(1);
					ds.BorderBrush = rs.ColorSet.GetBrush(SliderColor);
					return true;
			}
			return false;
		}

		/// <summary>Draws the line of the slider and its ticks (every TickFrequency) under the thumb.</summary>
		public override void RenderChildren(Graphics g, Rectangle r)
		{
			RibbonStyle rs = RibbonStyle;
			if (rs != null && _slider.Visible)
			{
				// The slider rectangle relative to this element is shifted into the drawing
				// rectangle's coordinates and then deflated by the slider style. The line runs
				// through its vertical middle.
				Rectangle sb = _slider.GetBounds(this);
				sb.Offset(r.Location);
				sb = _slider.RenderStyle.Deflate(sb);
				int y = sb.Y + sb.Height / 2;
				using (Pen pen = new Pen(rs.ColorSet[SliderColor]))
				{
					g.DrawLine(pen, sb.X, y, sb.Right - 1, y);
					RibbonTrackBar tb = TrackBar;
					int tickHeight = rs.ConstSet[StyleConst.TrackBarTickHeight];
					// Ticks are drawn only for a positive TickFrequency and tick height; a zero
					// frequency would never advance the loop.
					if (tb.TickFrequency > 0 && tickHeight > 0)
					{
						Point o = _slider.GetBounds(this).Location;
						// Ticks fall at Minimum plus each multiple of TickFrequency, so Maximum
						// gets a tick only when the range divides evenly. For example, 0..10 with
						// frequency 3 gives ticks at 0, 3, 6 and 9.
						for (int v = tb.Minimum; v <= tb.Maximum; v += tb.TickFrequency)
						{
							// ValueToX is relative to the slider origin, so the undeflated slider
							// location is added rather than the deflated rectangle.
							int x = r.X + o.X + ValueToX(v);
							g.DrawLine(pen, x, y - tickHeight / 2, x, y + tickHeight / 2);
						}
					}
				}
			}
			// The children are rendered after the line and ticks, so the thumb covers them.
			base.RenderChildren(g, r);
		}

		#endregion

		#region Mouse

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && IsEnabled && HostControl != null
				&& HostControl.GetBounds(_slider).Contains(e.Location))
			{
				CheckFocus();
				_dragging = true;
				// A press on the slider moves the value to the pressed point at once and starts
				// the drag.
				SetValue(XToValue(SliderX(e)));
			}
			else if (e.Button == MouseButtons.Right)
			{
				// The right click is prepared here and performed on mouse up.
				PrepareRightClick(e);
			}
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragging)
				SetValue(XToValue(SliderX(e)));
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// A release of any button ends the drag.
			_dragging = false;
			if (e.Button == MouseButtons.Right)
				PerformRightClick(e);
		}

		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			base.OnMouseLostCapture(e);
			// Losing capture also ends the drag, so later moves no longer change the value.
			_dragging = false;
		}

		#endregion

		#region Accessibility

		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.Slider; }
		}

		protected override string AccValue
		{
			get { return TrackBar.Value.ToString(); }
			set
			{
				int v;
				// Text that is not an integer is ignored; an integer is clamped by SetValue.
				if (int.TryParse(value, out v))
					SetValue(v);
			}
		}

		/// <summary>
		/// Only the two buttons are exposed as accessible children; the slider and thumb are not.
		/// </summary>
		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList list = new ArrayList();
				list.Add(_minusButton);
				list.Add(_plusButton);
				return list;
			}
		}

		#endregion
	}
}
