/*
 * Places and draws the window icon at the leading edge of a ribbon form's caption. UpdateBounds
 * decides whether the icon is visible, then sets a hit rectangle and drawing offsets for either
 * normal or mirrored layout. Render draws the form's WindowIcon at those offsets as a scaled
 * 26-pixel square.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class FormIcon
	{
		C1RibbonForm _form;

		public FormIcon(C1RibbonForm form)
		{
			_form = form;
		}

		internal nint Icon { get; set; }
		public Rectangle Bounds { get; protected set; }
		public int DrawXOffset { get; protected set; }
		public int DrawYOffset { get; protected set; }
		public bool Visible { get; protected set; }
		protected C1RibbonForm Form
		{
			get { return _form; }
		}

		/// <summary>
		/// Returns true only when visibility changed. Fixed dialog and tool-window border styles
		/// never show the icon.
		/// </summary>
		internal virtual bool UpdateBounds(Rectangle windowRect)
		{
			bool oldVisible = Visible;
			Visible = false;

			var borderStyle = _form.FormBorderStyle;

			if (_form.HasSystemMenu && _form.ShowIcon && _form.HasTitleBar
                && borderStyle != FormBorderStyle.FixedDialog
                && borderStyle != FormBorderStyle.SizableToolWindow
                && borderStyle != FormBorderStyle.FixedToolWindow)
			{
				Visible = true;

				int customBorder = _form.GetCustomBorder();

				// icon
				var constSet = _form.RibbonStyle.ConstSet;
				var offsetX = constSet[StyleConst.FormIconOffsetX] + customBorder;
				var offsetY = constSet[StyleConst.FormIconOffsetY] + customBorder;
				var titleHeight = constSet[StyleConst.FormTitleHeight];
				var size = Util.Scale(26);

				if (!_form.Rtl)
				{
					// Bounds runs from the border to the far side of the icon over the full title
					// height. The draw offset also includes the style's icon offsets.
					Bounds = new Rectangle(windowRect.X + customBorder,
										   windowRect.Y + customBorder,
										   offsetX + size - customBorder,
										   titleHeight);
					DrawXOffset = offsetX;
					DrawYOffset = offsetY;
				}
				else
				{
					Bounds = new Rectangle(windowRect.Right - offsetX - size,
										   windowRect.Y + customBorder,
										   offsetX + size - customBorder,
										   titleHeight);
					// Mirrored, the offset is measured back from the right side: a width of 800,
					// an offsetX of 12 and a size of 26 give 762.
					DrawXOffset = windowRect.Width - offsetX - size;
					DrawYOffset = offsetY;
				}
			}

			return Visible != oldVisible;
		}

		internal virtual void Render(Graphics g)
		{
			if (Visible && _form.WindowIcon != null)
			{
				int iconSize = Util.Scale(26);
				g.DrawImage(_form.WindowIcon, DrawXOffset, DrawYOffset, iconSize, iconSize);
			}
		}
	}
}
