/*
 * Computes and draws the caption text span between the form icon and the caption buttons.
 * UpdateBounds reads the buttons' and icon's Visible and DrawXOffset values, so it must run after
 * they have updated their own bounds. Render draws the window caption, prefixed with the child
 * caption when that is shown, into that span with ellipsis truncation.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class FormTitle
	{
		C1RibbonForm _form;
		Rectangle _drawingBounds;
		string _caption = string.Empty;
		string _childCaption;
		bool _showChildCaption;

		public FormTitle(C1RibbonForm form)
		{
			_form = form;
		}

		internal int Bottom
		{
			get { return _drawingBounds.Bottom; }
		}

		internal Rectangle TitleBounds
		{
			get { return _drawingBounds; }
		}

		internal string WindowCaption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		internal string ChildCaption
		{
			get { return _childCaption; }
			set { _childCaption = value; }
		}

		internal bool ShowChildCaption
		{
			get { return _showChildCaption; }
			set { _showChildCaption = value; }
		}

		/// <summary>
		/// Without a title bar this returns early and keeps the previous bounds.
		/// </summary>
		internal void UpdateBounds(Rectangle windowRect)
		{
			if (!_form.HasTitleBar)
				return;

			int customBorder = _form.GetCustomBorder();
			var constSet = _form.RibbonStyle.ConstSet;

			int x, y, w, h;
			int textOffset = constSet[StyleConst.FormTextOffsetX];
			
			h = constSet[StyleConst.FormTitleHeight];

			int buttonWidth = constSet[StyleConst.FormButtonWidth];
			// top
			y = 0;
			y += customBorder;

			// left&right
			if (!_form.Rtl)
			{
				// right
				int r;
				// The innermost visible button sets the right limit, checked from the innermost
				// slot outward.
				if (_form.HelpFormButton.Visible)
					r = _form.HelpFormButton.DrawXOffset;
				else if (_form.MinimizeButton.Visible)
					r = _form.MinimizeButton.DrawXOffset;
				else if (_form.MaximizeButton.Visible)
					r = _form.MaximizeButton.DrawXOffset;
				else if (_form.CloseButton.Visible)
					r = _form.CloseButton.DrawXOffset;
				else
					r = windowRect.Width - customBorder;

				// left
				x = textOffset;
				// The left limit starts after the icon (or the border), plus the style's text
				// offset.
				if (_form.FormIcon.Visible)
					x += _form.FormIcon.DrawXOffset + Util.Scale(26); // 26: icon size
				else
					x += customBorder;

				w = r - x;
			}
			else
			{
				// right
				int r;
				// Mirrored, the buttons are on the left, so a button's offset plus its width is
				// the text's left limit, and the icon on the right bounds it.
				if (_form.HelpFormButton.Visible)
					r = _form.HelpFormButton.DrawXOffset + buttonWidth;
				else if (_form.MinimizeButton.Visible)
					r = _form.MinimizeButton.DrawXOffset + buttonWidth;
				else if (_form.MaximizeButton.Visible)
					r = _form.MaximizeButton.DrawXOffset + buttonWidth;
				else if (_form.CloseButton.Visible)
					r = _form.CloseButton.DrawXOffset + buttonWidth;
				else
					r = customBorder;

				// left
				if (_form.FormIcon.Visible)
					x = _form.FormIcon.DrawXOffset - textOffset;
				else
					x = windowRect.Width - textOffset - customBorder;

				// w is taken before x is moved to r, because x still holds the right limit here.
				w = x - r;
				x = r;
			}

			_drawingBounds = new Rectangle(x, y, w, h);
		}

		internal void Render(Graphics g)
		{
			Rectangle r = _drawingBounds;

			// Nothing is drawn if the span is 18 scaled pixels wide or less, or if the caption is
			// empty and no child caption is shown.
			if (r.Width <= Util.Scale(18) || _caption.Length == 0 && !_showChildCaption)
				return;

			Font f = _form.CaptionFontInner;
			
			string text = 
				_showChildCaption ? 
				_childCaption + " - " + _caption : 
				_caption;

			bool active = _form.CaptionActive;

			Color fg = _form.RibbonStyle.ColorSet[active ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
			Color bg = _form.RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormTitle).GetBrushColor();


			var flags = TextFormatFlags.NoPrefix
				| TextFormatFlags.VerticalCenter
				| TextFormatFlags.EndEllipsis
				| TextFormatFlags.SingleLine;

			if (_form.Rtl)
				flags |= TextFormatFlags.RightToLeft | TextFormatFlags.Right;
			
			// An empty background color means the overload without a background is used.
			if(!bg.IsEmpty)
				TextRenderer.DrawText(g, text, f, r, fg, bg, flags);
			else
				TextRenderer.DrawText(g, text, f, r, fg, flags);
		}
	}
}
