using System;
using System.Drawing;
using C1.Util.Win;

namespace C1.FenleVel
{
	/// <summary>
	/// Paints the input controls of a document (text boxes, combo boxes, buttons, check boxes and
	/// radio buttons) at a zoom factor. The public methods lay the control out and call the
	/// protected ones, which the painter of each forms style implements on a GDI device context.
	/// </summary>
	internal abstract class PainterBase
	{
		#region Painters

		private static PainterBase s_StandardPainter;
		private static PainterBase s_AcrobatPainter;
		private static WinXpPainter s_WinXpPainter;

		/// <summary>
		/// The themed painter; it is shared, and its theme is rebuilt under a lock on it.
		/// </summary>
		internal static WinXpPainter WinXpPainter
		{
			get
			{
				if (s_WinXpPainter == null)
					s_WinXpPainter = new WinXpPainter();
				return s_WinXpPainter;
			}
		}

		/// <summary>
		/// Gets the painter of the forms style: themed controls when visual styles are on,
		/// classic controls otherwise, Acrobat-like controls for the Acrobat style.
		/// </summary>
		internal static PainterBase GetPainter(FormsStyleEnum formsStyle)
		{
			if (formsStyle == FormsStyleEnum.Acrobat)
			{
				if (s_AcrobatPainter == null)
					s_AcrobatPainter = new AcrobatPainter();
				return s_AcrobatPainter;
			}
			if (XPTheme.Available)
				return WinXpPainter;
			if (s_StandardPainter == null)
				s_StandardPainter = new StandardPainter();
			return s_StandardPainter;
		}

		#endregion

		#region Helpers

		protected static readonly Color COLOR_BTNTEXT = SystemColors.ControlText;
		protected static readonly Color COLOR_3DDKSHADOW = SystemColors.ControlDarkDark;
		protected static readonly Color COLOR_3DLIGHT = SystemColors.ControlLight;

		/// <summary>The size of the box of a check box or radio button at zoom 1.</summary>
		private const int c_CheckBoxSize = 13;
		/// <summary>The gap between the box and the text at zoom 1.</summary>
		private const int c_CheckBoxTextGap = 3;

		/// <summary>
		/// Shrinks bounds by margin (scaled by zoomFactor) on each side.
		/// </summary>
		protected static Rectangle OffsetRect(Rectangle bounds, double zoomFactor, int margin)
		{
			int m = Utils.Round(margin * zoomFactor);
			bounds.Inflate(-m, -m);
			return bounds;
		}

		/// <summary>
		/// The DrawFrameControl state flags of a control state.
		/// </summary>
		protected static uint ControlStateToDFCS(ControlStateEnum state)
		{
			uint res = 0;
			if ((state & ControlStateEnum.Checked) != 0)
				res |= (uint)Win32.MenuArrowState.Checked;
			if ((state & (ControlStateEnum.Disabled | ControlStateEnum.ReadOnly)) != 0)
				res |= (uint)Win32.MenuArrowState.Inactive;
			if ((state & ControlStateEnum.Pushed) != 0)
				res |= (uint)Win32.MenuArrowState.Pushed;
			return res;
		}

		/// <summary>
		/// The DrawText format flags that align text as the content alignment says.
		/// </summary>
		protected static uint ContentAlignmentToDT(ContentAlignment alignment)
		{
			Win32.DrawTextFormatFlags res = Win32.DrawTextFormatFlags.NoPrefix;
			switch (alignment)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					res |= Win32.DrawTextFormatFlags.Center;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					res |= Win32.DrawTextFormatFlags.Right;
					break;
			}
			switch (alignment)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					res |= Win32.DrawTextFormatFlags.VerticalCenter;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					res |= Win32.DrawTextFormatFlags.Bottom;
					break;
			}
			return (uint)res;
		}

		/// <summary>
		/// Splits bounds into the box of a check box (or radio button) and its text, as the check
		/// alignment says.
		/// </summary>
		private static void LayoutCheck(Rectangle bounds, ContentAlignment checkAlign, double zoomFactor,
			out Rectangle checkBounds, out Rectangle textBounds)
		{
			int size = Math.Min(Utils.Round(c_CheckBoxSize * zoomFactor), Math.Min(bounds.Width, bounds.Height));
			int gap = Utils.Round(c_CheckBoxTextGap * zoomFactor);
			int x, y;
			switch (checkAlign)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					x = bounds.Left + (bounds.Width - size) / 2;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					x = bounds.Right - size;
					break;
				default:
					x = bounds.Left;
					break;
			}
			switch (checkAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					y = bounds.Top;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					y = bounds.Bottom - size;
					break;
				default:
					y = bounds.Top + (bounds.Height - size) / 2;
					break;
			}
			checkBounds = new Rectangle(x, y, size, size);
			textBounds = bounds;
			if (x == bounds.Left && bounds.Width > size + gap)
			{
				textBounds.X += size + gap;
				textBounds.Width -= size + gap;
			}
			else if (x + size == bounds.Right && bounds.Width > size + gap)
				textBounds.Width -= size + gap;
		}

		#endregion

		#region Public painting

		public abstract Rectangle GetTextBoxContentAreaBounds(Rectangle bounds, double zoomFactor);

		/// <summary>
		/// The area of the inner edit control of a text box with a border.
		/// </summary>
		public Rectangle GetTextBoxEditAreaBounds(Rectangle bounds, double zoomFactor)
		{
			return GetTextBoxContentAreaBounds(bounds, zoomFactor);
		}

		public void DrawTextBox(IntPtr controlHandle, Graphics graphics, Rectangle bounds, ControlStateEnum state,
			Color backColor, Color foreColor, double zoomFactor, bool borderVisible)
		{
			using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, true))
			{
				PrepareTextBoxBackground(controlHandle, dc, bounds, state);
				DrawTextBox(controlHandle, dc, bounds, state, backColor, foreColor, borderVisible);
			}
		}

		public void DrawComboBox(IntPtr controlHandle, Graphics graphics, Rectangle bounds, ControlStateEnum state,
			Color backColor, Color foreColor, string s, Font f, Rectangle textBounds, bool drawText, double zoomFactor, bool borderVisible)
		{
			using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, true))
			{
				PrepareComboBoxBackground(controlHandle, dc, bounds, state);
				DrawComboBox(controlHandle, dc, bounds, state, backColor, foreColor, s, f, textBounds, drawText, borderVisible);
			}
		}

		/// <summary>
		/// Draws the drop-down button of a combo box; bounds is the button itself.
		/// </summary>
		public void DrawComboBoxButton(IntPtr controlHandle, Graphics graphics, Rectangle bounds, ControlStateEnum state, double zoomFactor)
		{
			using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, true))
			{
				PrepareComboBoxButtonBackground(controlHandle, dc, bounds, state);
				DrawComboBoxButton(controlHandle, dc, bounds, state);
			}
		}

		public void DrawButton(IntPtr controlHandle, Graphics graphics, Rectangle bounds, ControlStateEnum state,
			Color backColor, Color foreColor, string s, Font f, ContentAlignment textAlign, double zoomFactor)
		{
			using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, true))
			{
				PrepareButtonBackground(controlHandle, dc, bounds, state);
				DrawButton(controlHandle, dc, bounds, state, backColor, foreColor, s, f, textAlign);
			}
		}

		public void DrawCheckBox(IntPtr controlHandle, Graphics graphics, Rectangle bounds, ControlStateEnum state,
			Color backColor, Color foreColor, string s, Font f, Color parentBackColor, ContentAlignment textAlign,
			ContentAlignment checkAlign, CheckMarkStyleEnum checkMarkStyle, double zoomFactor)
		{
			Rectangle checkBounds, textBounds;
			LayoutCheck(bounds, checkAlign, zoomFactor, out checkBounds, out textBounds);
			using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, true))
			{
				FillBackground(dc, bounds, backColor, parentBackColor);
				PrepareCheckBoxBackground(controlHandle, dc, checkBounds, state);
				DrawCheckBoxCheck(controlHandle, dc, checkBounds, state);
				DrawCheckBoxText(controlHandle, dc, textBounds, state, foreColor, s, f, textAlign);
			}
		}

		public void DrawRadioButton(IntPtr controlHandle, Graphics graphics, Rectangle bounds, ControlStateEnum state,
			Color backColor, Color foreColor, string s, Font f, Color parentBackColor, ContentAlignment textAlign,
			ContentAlignment checkAlign, double zoomFactor)
		{
			Rectangle checkBounds, textBounds;
			LayoutCheck(bounds, checkAlign, zoomFactor, out checkBounds, out textBounds);
			using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, true))
			{
				FillBackground(dc, bounds, backColor, parentBackColor);
				PrepareRadioButtonBackground(controlHandle, dc, checkBounds, state);
				DrawRadioButtonCheck(controlHandle, dc, checkBounds, state);
				DrawRadioButtonText(controlHandle, dc, textBounds, state, foreColor, s, f, textAlign);
			}
		}

		/// <summary>
		/// An empty back color shows the back color of the parent.
		/// </summary>
		private static void FillBackground(GraphicsUtils.GdiDc dc, Rectangle bounds, Color backColor, Color parentBackColor)
		{
			Color color = Utils.IsColorEmpty(backColor) ? parentBackColor : backColor;
			if (!Utils.IsColorEmpty(color) && color.A != 0)
				dc.FillRect(bounds, color);
		}

		#endregion

		#region Painting of a forms style

		protected virtual void PrepareTextBoxBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
		{
		}

		protected virtual void PrepareComboBoxBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
		{
		}

		protected virtual void PrepareComboBoxButtonBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
		{
		}

		protected virtual void PrepareButtonBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
		{
		}

		protected virtual void PrepareCheckBoxBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
		{
		}

		protected virtual void PrepareRadioButtonBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
		{
		}

		protected abstract void DrawTextBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
			Color foreColor, bool borderVisible);

		protected abstract void DrawComboBoxButton(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state);

		protected abstract void DrawComboBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
			Color foreColor, string s, Font f, Rectangle textBounds, bool drawText, bool borderVisible);

		protected abstract void DrawButton(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
			Color foreColor, string s, Font f, ContentAlignment textAlign);

		protected abstract void DrawCheckBoxText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor,
			string s, Font f, ContentAlignment textAlign);

		protected abstract void DrawCheckBoxCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state);

		protected abstract void DrawRadioButtonText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor,
			string s, Font f, ContentAlignment textAlign);

		protected abstract void DrawRadioButtonCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state);

		#endregion
	}
}
