/*
 * Models one caption button (help, minimize, maximize or close) of a ribbon form. UpdateBounds
 * places it inward from the window's right edge, or from the left edge under Rtl, and sets its
 * visible and enabled flags from the form's box settings. UpdateState maps the form's hot button,
 * pressed button and caption activity onto a visual state. Render then picks a glyph and colors
 * for that state and draws it at the offsets stored by the last UpdateBounds call. Both update
 * methods report whether anything changed, and Dispose releases the cached path icon renderer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class FormButton : IDisposable
	{
		public FormButton(C1RibbonForm form, FormButtonStyle style)
		{
			Form = form;
			ButtonStyle = style;
        }

        public bool Visible { get; protected set; }
		public bool Enabled { get; protected set; }
		public Rectangle Bounds 
		{ 
			get { return _bounds; }
			protected set { _bounds = value; } 
		}
		public int DrawXOffset { get; protected set; }
		public int DrawYOffset { get; protected set; }

		protected C1RibbonForm Form { get; }
		protected FormButtonStyle ButtonStyle { get; }
		protected FormButtonState ButtonState { get; private set; }
		protected PathIconRenderer Renderer 
		{ 
			get { return _renderer; }
			set { _renderer = value; }
		}
		protected C1PathIcon Icon 
		{ 
			get { return _icon; }
			set { _icon = value; }
		}
		protected StyleGlyph Glyph 
		{ 
			get { return _glyph; }
			set { _glyph = value; }
		}

		#region Methods

		/// <summary>
		/// Starts from Active and overrides it by priority. Disabled beats everything. Pressed
		/// needs this button to be both pressed and still hot. Hot applies only while no button is
		/// pressed. An inactive caption is checked last. For example, if Close is pressed and the
		/// mouse moves over Minimize, neither button is Pressed or Hot. Hidden buttons return false
		/// and keep their state.
		/// </summary>
		internal bool UpdateState()
		{
			if (!Visible)
				return false;

			FormButtonState oldState = ButtonState;
			ButtonState = FormButtonState.Active;

			if (!Enabled)
				ButtonState = FormButtonState.Inactive;
			else if (Form.PressedButton == ButtonStyle && Form.HotButton == ButtonStyle)
				ButtonState = FormButtonState.Pressed;
			else if (Form.PressedButton == FormButtonStyle.None && Form.HotButton == ButtonStyle)
				ButtonState = FormButtonState.Hot;
			else if (!Form.CaptionActive)
				ButtonState = FormButtonState.Inactive;

			return ButtonState != oldState;
		}

		/// <summary>
		/// Slots are one button width each, counted from the outer edge inward: Close is outermost,
		/// Maximize and Help share the second slot, and Minimize takes the third. For example, with
		/// a right edge of 1000, a border of 8 and a width of 46, Close starts at 946, Maximize or
		/// Help at 900, and Minimize at 854.
		/// </summary>
		internal virtual bool UpdateBounds(Rectangle windowRect)
		{
			int customBorder, customBorderOffset; // outer custom border
			customBorder = customBorderOffset = Form.GetCustomBorder();

			int width, height;

			var constSet = Form.RibbonStyle.ConstSet;

			// The style's vertical button offset applies only when the form is not maximized.
			if (Form.State != FormWindowState.Maximized)
				customBorderOffset += constSet[StyleConst.FormButtonOffsetY];
			width = constSet[StyleConst.FormButtonWidth];
			height = constSet[StyleConst.FormButtonHeight];

			int x, y;
			y = windowRect.Y + customBorderOffset;
			
			if (!Form.Rtl)
			{
				x = windowRect.Right - customBorder;
				switch (ButtonStyle)
				{
					case FormButtonStyle.Help:
						x -= width * 2;
						break;
					case FormButtonStyle.Minimize:
						x -= width * 3;
						break;
					case FormButtonStyle.Maximize:
						x -= width * 2;
						break;
					case FormButtonStyle.Close:
						x -= width;
						break;
				}
			}
			else
			{
				// Here x is the left edge of the slot. Close has no case, so it sits right at the
				// border and the others step rightward from it.
				x = windowRect.X + customBorder;

				switch (ButtonStyle)
				{
					case FormButtonStyle.Help:
						x += width;
						break;
					case FormButtonStyle.Minimize:
						x += width * 2;
						break;
					case FormButtonStyle.Maximize:
						x += width;
						break;
				}
			}

			// These offsets are relative to the window; Render and FormTitle use them as drawing
			// coordinates.
			DrawXOffset = x - windowRect.X;
			DrawYOffset = y - windowRect.Y;
			_bounds = new Rectangle(x, y, width, height);

			bool oldVisible = Visible;
			bool oldEnabled = Enabled;

			Visible = false;
			Enabled = false;

			// Help shows only when neither box is enabled, which is why it can share the Maximize
			// slot. If just one of minimize or maximize is enabled, the other still shows, but
			// disabled.
			switch (ButtonStyle)
			{
				case FormButtonStyle.Help:
					if (Form.HelpButton && !Form.MinimizeBox && !Form.MaximizeBox)
					{
						Visible = true;
						Enabled = true;
					}
					break;
				case FormButtonStyle.Minimize:
					if (Form.MinimizeBox)
					{
						Visible = true;
						Enabled = true;
					}
					else if (Form.MaximizeBox)
					{
						Visible = true;
						Enabled = false;
					}
					break;
				case FormButtonStyle.Maximize:
					if (Form.MaximizeBox)
					{
						Visible = true;
						Enabled = true;
					}
					else if (Form.MinimizeBox)
					{
						Visible = true;
						Enabled = false;
					}
					break;
				case FormButtonStyle.Close:
					Visible = true;
					Enabled = Form.CloseButtonEnabled;
					break;
			}

			// Without a system menu the button is hidden, whatever was chosen above.
			if (!Form.HasSystemMenu)
				Visible = false;

			return Visible != oldVisible || Enabled != oldEnabled;
		}

		/// <summary>
		/// The stored draw offsets are shifted back by xOffset and yOffset. Under Rtl, xOffset is
		/// negated first, so it shifts the mirrored way.
		/// </summary>
		internal virtual void Render(Graphics g, int xOffset, int yOffset)
		{
			if (!Visible)
				return;

			// get glyph
			StyleGlyph glyph = StyleGlyph.None;

			// Minimize on a minimized form and Maximize on a maximized form both show the restore
			// glyph.
			if (ButtonStyle == FormButtonStyle.Close)
				glyph = StyleGlyph.CloseButton;
			else if (ButtonStyle == FormButtonStyle.Minimize && Form.State == FormWindowState.Minimized
				|| ButtonStyle == FormButtonStyle.Maximize && Form.State == FormWindowState.Maximized)
				glyph = StyleGlyph.RestoreButton;
			else if (ButtonStyle == FormButtonStyle.Minimize)
				glyph = StyleGlyph.MinimizeButton;
			else if (ButtonStyle == FormButtonStyle.Maximize)
				glyph = StyleGlyph.MaximizeButton;
			else if (ButtonStyle == FormButtonStyle.Help)
				glyph = StyleGlyph.HelpButton;

			// get glyph color & background
			Color glyphColor = Color.Empty;
			IBrushProvider bgColor = null;
			var style = Form.RibbonStyle;

			// Only the Hot and Pressed states get a background brush, and Close has its own colors
			// for both.
			switch (ButtonState)
			{
				case FormButtonState.Active:
					glyphColor = style.ColorSet[StyleColor.FormActiveGlyph];
					break;
				case FormButtonState.Hot:
					if (ButtonStyle == FormButtonStyle.Close)
					{
						glyphColor = style.ColorSet[StyleColor.FormHotCloseButton];
						bgColor = style.BrushSet.GetBrushProvider(StyleBrush.FormHotCloseButton);
					}
					else
					{
						glyphColor = style.ColorSet[StyleColor.FormHotGlyph];
						bgColor = style.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
					}
					break;
				case FormButtonState.Inactive:
					glyphColor = style.ColorSet[Enabled ? StyleColor.FormInactiveGlyph : StyleColor.FormInactiveDisabledGlyph];
					break;						   
				case FormButtonState.Pressed:
					if (ButtonStyle == FormButtonStyle.Close)
					{
						glyphColor = style.ColorSet[StyleColor.FormPressedCloseButton];
						bgColor = style.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
					}
					else
					{
						glyphColor = style.ColorSet[StyleColor.FormPressedGlyph];
						bgColor = style.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
					}
					break;
			}

			if (Form.Rtl)
				xOffset = -xOffset;
			Rectangle r = new Rectangle(DrawXOffset - xOffset, DrawYOffset - yOffset, _bounds.Width, _bounds.Height);

			// render bg
			if (bgColor != null)
			{
				var br = bgColor.GetBrush(r);
				if (br != null)
				{
					g.FillRectangle(br, r);
					// The provider tells whether the brush it returned must be disposed by the
					// caller.
					if (bgColor.DisposeBrushAfterUse)
						br.Dispose();
				}
			}

			// render glyphs
			var image = style.GlyphSet.GetColored(glyph, glyphColor, Form.Rtl);

			// When the glyph set has no ready colored image, the glyph is drawn from a path icon.
			// The icon and renderer are rebuilt only when the glyph changes, and the old renderer
			// is disposed.
			if (image == null)
			{
				if (_glyph != glyph)
				{
					_glyph = glyph;
					_icon = style.GlyphSet.CreateIcon(glyph);

					if (_renderer != null)
						_renderer.Dispose();
					_renderer = new PathIconRenderer(_icon, 96);
				}

				_renderer.Color = glyphColor;
				_renderer.DeviceDpi = Util.DeviceDpi;
				_renderer.RightToLeft = Form.RightToLeftLayout && ((Control)Form).RightToLeft == RightToLeft.Yes;
				var iconSize = Util.SizeScale(_icon.Size);

				if (_renderer != null)
				{
					image = _renderer.GetImage();
					if (image != null)
					{
						// This centers the icon in the slot: a 46-wide slot and a 10-wide icon put
						// it 18 pixels from r.X.
						g.DrawImage(image, (r.Width - iconSize.Width) / 2 + r.X, (r.Height - iconSize.Height) / 2 + r.Y, iconSize.Width, iconSize.Height);
					}
				}
			}
			else
			{
				var iconSize = style.GlyphSet.GetSize(glyph);
				g.DrawImage(image, (r.Width - iconSize.Width) / 2 + r.X, (r.Height - iconSize.Height) / 2 + r.Y, iconSize.Width, iconSize.Height);
			}
		}

		#endregion

		PathIconRenderer _renderer;
		C1PathIcon _icon;
		StyleGlyph _glyph;
		Rectangle _bounds;

		bool _disposed;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The _disposed flag makes repeated calls do nothing; only the renderer is released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				if (_renderer != null)
					_renderer.Dispose();
			}
			_disposed = true;
		}
	}
}
