/*
 * Combines a delayed, area-keyed tooltip with static helpers for preview controls. A hover handler
 * calls PreviewToolTip.Update with a cookie for the area under the cursor. A restart of the
 * WinForms timer follows each cursor move or cookie change. When the timer fires, the tooltip
 * shows the text that GetToolTips handlers stored for that cookie. Util supplies DPI scaling,
 * parent lookup, XOR and overlay rubber-band drawing, deep control search, page-setup preparation
 * and page-number format conversion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Reflection;
using C1.FenleVel;
using C1.Util.Win;
using Entire = C1.Util;
using System.Collections;
using C1.Win.FenleVel.Design;
using System.ComponentModel;
using C1.Win.Themes;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// PreviewToolTip is a tooltip with the ability to swap its content
	/// when the mouse cursor lingers on a specified area for a given amount of time. 
	/// This is implemented via a timer and through the use of the Tag property.  
	/// </summary>
	[ToolboxItem(false)]
	public class PreviewToolTip : ToolTip
	{
		//----------------------------------------------------
		#region ** fields

		private Control _owner;
		/// <summary>
		/// Maps each cookie to its tooltip text. Only GetToolTips handlers fill it, inside
		/// RefetchTexts, and each timer tick looks the current cookie up here.
		/// </summary>
		private Hashtable _toolTips = new Hashtable();
		/// <summary>
		/// Exists only while tooltips are shown: _init creates it and later disposes and nulls it.
		/// Its Tag holds the cookie of the area being hovered.
		/// </summary>
		private System.Windows.Forms.Timer _toolTipTimer;
		/// <summary>
		/// Screen position recorded by the last Update; a tick shows a tip only if the cursor is
		/// still exactly there.
		/// </summary>
		private Point _toolTipPosition = Point.Empty;
		/// <summary>
		/// Result slot for FindSize, written by the Popup handler; Size.Empty means nothing has
		/// been measured yet.
		/// </summary>
		private Size _foundSize = Size.Empty;
		#endregion

		//----------------------------------------------------
		#region ** events

		// find tooltips requests
		internal class GetToolTipsEventArgs : EventArgs
		{
			private Hashtable _toolTips;
			public GetToolTipsEventArgs(Hashtable toolTips)
			{
				_toolTips = toolTips;
			}
			public Hashtable ToolTips { get { return _toolTips; } }
		}
		internal delegate void GetToolTipsEventHandler(object sender, GetToolTipsEventArgs e);
		private event GetToolTipsEventHandler _getToolTips;
		internal event GetToolTipsEventHandler GetToolTips
		{
			// Adding or removing a handler rebuilds the whole text table at once, so the table
			// always reflects the current set of providers.
			add { _getToolTips += value; RefetchTexts(); }
			remove { _getToolTips -= value; RefetchTexts(); }
		}
		#endregion

		//----------------------------------------------------
		#region ** object model

		internal PreviewToolTip(Control owner)
		{
			// The owner must be set before _init runs, because turning tooltips off hides the tip
			// on this control.
			_owner = owner;
			_init();
		}

        /// <summary>
        /// Routes the hidden base Active through ShowToolTips, so the timer is created or torn down
        /// along with the flag.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool Active 
        { 
            get 
            { 
                return ShowToolTips;
            } 
            set 
            { 
                ShowToolTips = value;
            } 
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool ShowToolTips 
        { 
            get 
            { 
                return base.Active; 
            } 
            set 
            { 
                // The base flag is set first so that _init sees the new state and brings the timer
                // in line with it.
                base.Active = value;
                _init();
            } 
        }
        /// <summary>
        /// A cursor move only restarts the countdown. A new cookie also hides the current tip and
        /// resets the delay to InitialDelay, clamped to at least 1 because Timer rejects a zero
        /// interval. A call with the same position and cookie changes nothing.
        /// </summary>
        internal void Update(object cookie)
		{
			if (!ShowToolTips) return;
			Point pt = Cursor.Position;
			bool wasDirty = false;
			if (_toolTipPosition != pt)
			{
				_toolTipTimer.Stop();
				_toolTipPosition = pt;
				wasDirty = true;
			}
			// A null Tag means no area has been hovered since the timer was created.
			if (_toolTipTimer.Tag == null || !_toolTipTimer.Tag.Equals(cookie))
			{
				Hide(_owner);
				_toolTipTimer.Interval = Math.Max(1, InitialDelay);
				_toolTipTimer.Tag = cookie;
				wasDirty = true;
			}
			// Restarts only on change, so repeated calls over a tip that is already shown do not
			// show it again.
			if (wasDirty) _toolTipTimer.Start();
		}

        #endregion

        //----------------------------------------------------
        #region ** implementation

        internal void RefetchTexts()
		{
			_toolTips.Clear();
			if (_getToolTips != null)
				_getToolTips(this, new GetToolTipsEventArgs(_toolTips));
		}

		/// <summary>
		/// Measures text by showing it once with a one-shot Popup handler that records the size and
		/// cancels the popup. The size is read right after Show, so if Popup is not raised during
		/// Show the result is Size.Empty.
		/// </summary>
		internal Size FindSize(string text)
		{
			_foundSize = Size.Empty;
			Popup += PreviewToolTip_Popup;
			Show(text, _owner);
			return _foundSize;
		}

		private void PreviewToolTip_Popup(object sender, PopupEventArgs e)
		{
			// The handler removes itself after the first size, so later real tooltips are not
			// cancelled.
			if (_foundSize == Size.Empty)
			{
				_foundSize = e.ToolTipSize;
				Popup -= PreviewToolTip_Popup;
				e.Cancel = true;
			}
		}

		private void _init()
		{
			// Does nothing when the presence of the timer already matches ShowToolTips, so setting
			// the same value again neither recreates the timer nor refetches texts.
			if (ShowToolTips == (_toolTipTimer != null)) return;
			if (ShowToolTips)
			{
				RemoveAll();
				RefetchTexts();
				_toolTipTimer = new System.Windows.Forms.Timer();
				_toolTipTimer.Tick += _toolTipTimer_Tick;
			}
			else
			{
				Hide(_owner);
				RemoveAll();
				_toolTips.Clear();
				_toolTipTimer.Tick -= _toolTipTimer_Tick;
				_toolTipTimer.Dispose();
				_toolTipTimer = null;
			}
		}
		private void _toolTipTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				// Stopping first makes each countdown one-shot, so a tip is shown once and not on
				// every interval.
				_toolTipTimer.Stop();
				Point pt = Cursor.Position;
				if (pt == _toolTipPosition)
				{
					// check that a tooltip exists
					var tipText = _toolTips[_toolTipTimer.Tag] as string;
					// A missing or empty text for the cookie shows nothing.
					if (tipText != null && tipText.Length > 0)
					{
						Point ptControl = _owner.PointToClient(pt);
						Size cursorSize = _owner.Cursor.Size;
						// Moves the tip by half the cursor size, so it appears below and to the
						// right of the pointer; a 32x32 cursor gives a shift of 16,16.
						ptControl.Offset(cursorSize.Width / 2, cursorSize.Height / 2);
						Show(tipText, _owner, ptControl, AutoPopDelay);
					}
				}
			}
			catch { }
		}

		#endregion
	}

	[global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal static class Util
	{
		/// <summary>
		/// Thickness in pixels of lines drawn by DrawReversibleLine; with 1, the half-width offset
		/// is 0 and one line is drawn.
		/// </summary>
		static int s_outlineWidth = 1;

        static readonly int s_dpi;
        /// <summary>
        /// Reads the display's horizontal and vertical logical DPI once and stores their integer
        /// average; 96 and 120 give 108.
        /// </summary>
        static Util()
        {
            var ic = Win32.CreateIC("DISPLAY", null, IntPtr.Zero, IntPtr.Zero);
            int dpix = Win32.GetDeviceCaps(ic, (int)Win32.GetDeviceCaps_nIndex.LOGPIXELSX);
            int dpiy = Win32.GetDeviceCaps(ic, (int)Win32.GetDeviceCaps_nIndex.LOGPIXELSY);
            Win32.DeleteDC(ic);
            s_dpi = (dpix + dpiy) / 2;
        }
		
		public static Size ScaleToDpi(Size size)
		{
            // At 144 DPI, 100x50 becomes 150x75. The long casts keep the multiplication from
            // overflowing before the division truncates.
            if (s_dpi != 96)
            {
                // scale to font dpi
                size.Width = (int)((long)size.Width * s_dpi / 96);
                size.Height = (int)((long)size.Height * s_dpi / 96);
            }
			return size;
		}

		/// <summary>
		/// Checks c itself first and then each ancestor; returns null when none matches.
		/// </summary>
		public static C1PrintPreviewControl GetParentPreviewControl(Control c)
		{
			while (c != null)
			{
				if (c is C1PrintPreviewControl) return (C1PrintPreviewControl)c;
				c = c.Parent;
			}
			return null;
		}
        public static C1PrintPreviewDialog GetParentPreviewDialog(Control c)
		{
			while (c != null)
			{
				if (c is C1PrintPreviewDialog) return (C1PrintPreviewDialog)c;
				c = c.Parent;
			}
			return null;
		}

		/// <summary>
		/// ControlPaint.DrawReversibleLine inverts screen pixels, so drawing the same line again
		/// erases it. Equal Y is treated as horizontal and everything else as vertical. The copies
		/// are stacked and centred: a width of 3 starts one pixel before the line and draws offsets
		/// -1, 0 and +1.
		/// </summary>
		public static void DrawReversibleLine(Point p1, Point p2)
		{
			Color c = Color.FromArgb(232, 232, 232);
			if (p1.Y == p2.Y)
			{
					p1.Y = p2.Y = p1.Y - s_outlineWidth / 2;
					for (int i = 0; i < s_outlineWidth; i++)
					{
						ControlPaint.DrawReversibleLine(p1, p2, c);
						p1.Offset(0, 1);
						p2.Offset(0, 1);
					}
			}
			else
			{
				p1.X = p2.X = p1.X - s_outlineWidth / 2;
				for (int i = 0; i < s_outlineWidth; i++)
				{
					ControlPaint.DrawReversibleLine(p1, p2, c);
					p1.Offset(1, 0);
					p2.Offset(1, 0);
				}
			}
		}
		public static void DrawReversibleRect(Rectangle r)
		{
			Point p1, p2, p3, p4;
			p1 = r.Location;
			p2 = new Point(r.Right, r.Top);
			p3 = new Point(r.Right, r.Bottom);
			p4 = new Point(r.Left, r.Bottom);
			DrawReversibleLine(p1, p2);
			DrawReversibleLine(p2, p3);
			DrawReversibleLine(p3, p4);
			DrawReversibleLine(p4, p1);
		}
		public static void DrawReversibleRect(Point p1, Point p2)
		{
			Rectangle r = DrawingUtil.RectFromCorners(p1, p2);
			Util.DrawReversibleRect(r);
		}

		#region ** window

		/// <summary>
		/// Borderless overlay form whose magenta background is keyed transparent. Its Rubber child
		/// shows a checkered pattern clipped by a Region to the current shape. Call DrawBegin
		/// first: it sets the bounds that PointToClient uses in DrawLine and DrawRectangle, which
		/// take screen points. DrawEnd hides the overlay.
		/// </summary>
		public class RubberPainter : Form
		{
			//----------------------------------------------------
			class Rubber : Control
			{
				static int dim = 6;
				internal static Bitmap s_gray = null;
				/// <summary>
				/// Fills a 6x6 bitmap with transparent pixels, then sets alternate pixels black
				/// with each row shifted by one, giving a checkerboard.
				/// </summary>
				static Rubber()
				{
					s_gray = new Bitmap(dim, dim);
					for (int i = 0; i < dim; i++)
						for (int j = 0; j < dim; j++)
							s_gray.SetPixel(i, j, Color.Transparent);
					for (int i = 0; i < dim; i++)
						for (int j = (i % 2 == 0 ? 0 : 1); j < dim; j += 2)
							s_gray.SetPixel(i, j, Color.Black);
				}
				public Rubber()
				{
					SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
					SetStyle(ControlStyles.UserPaint, true);
					SetStyle(ControlStyles.AllPaintingInWmPaint, true);
					SetStyle(ControlStyles.SupportsTransparentBackColor, true);
					SetStyle(ControlStyles.Selectable, false);

					Bounds = Rectangle.Empty;
					BackColor = Color.Transparent;
					BackgroundImage = s_gray;
					Visible = false;
				}
			}
			//----------------------------------------------------

			const int c_width = 4;
			Rubber _rubber = new Rubber();

			public RubberPainter()
			{
				SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
				SetStyle(ControlStyles.UserPaint, true);
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				SetStyle(ControlStyles.SupportsTransparentBackColor, true);
				SetStyle(ControlStyles.Selectable, false);

				FormBorderStyle = FormBorderStyle.None;
				ShowInTaskbar = false;
				BackColor = Color.Magenta;
				StartPosition = FormStartPosition.Manual;
				// The key equals BackColor, so the form itself is see-through everywhere except
				// where Rubber paints.
				TransparencyKey = Color.Magenta;
				Bounds = Rectangle.Empty;
				Visible = false;
				_rubber.Parent = this;
			}
			/// <summary>
			/// Showing the overlay does not take activation from the window being drawn on.
			/// </summary>
			protected override bool ShowWithoutActivation { get { return true; } }

			public void DrawBegin(Rectangle maxArea)
			{
				Bounds = maxArea;
				_rubber.Visible = true;
				Show();
			}
			public void DrawEnd()
			{
				Hide();
			}
			public void DrawLine(Point p1, Point p2)
			{
				p1 = PointToClient(p1);
				p2 = PointToClient(p2);
				Rectangle r;
				// Equal X gives a vertical strip c_width wide centred on the line, otherwise a
				// horizontal strip; (10,5) to (10,25) gives Rectangle(8,5,4,20).
				if (p1.X == p2.X)
					r = new Rectangle(p1.X - c_width / 2, Math.Min(p1.Y, p2.Y), c_width, Math.Abs(p2.Y - p1.Y));
				else
					r = new Rectangle(Math.Min(p1.X, p2.X), p1.Y - c_width / 2, Math.Abs(p2.X - p1.X), c_width);
				// Rubber covers the whole client area, and the Region limits its visible pattern
				// to the strip.
				_rubber.Region = new Region(r);
				_rubber.Bounds = ClientRectangle;
				Refresh();
			}
			public void DrawRectangle(Point p1, Point p2)
			{
				p1 = PointToClient(p1);
				p2 = PointToClient(p2);
				Rectangle r = DrawingUtil.RectFromCorners(p1, p2);
				// Outer rectangle grown by 2 XOR inner rectangle shrunk by 2 leaves a 4-pixel ring
				// centred on the edges; a 10..50 span gives outer 8..52 and inner 12..48.
				Rectangle r2 = r; r.Inflate(-c_width / 2, -c_width / 2); r2.Inflate(c_width / 2, c_width / 2);
				Region region = new Region(r2);
				region.Xor(r);
				_rubber.Region = region;
				_rubber.Bounds = ClientRectangle;
				Refresh();
			}
			protected override void OnPaint(PaintEventArgs e)
			{
			}
		} // public class Util.RubberPainter

		#endregion

		#region ** Controls search routine

		/// <summary>
		/// Retrieve all controls that are instances of the type from a parent control (deep).
		/// </summary>
		/// <param name="parent">Parent control from which to start.</param>
		/// <param name="type">The type with which the controls should be of.</param>
		/// <returns>A list of branch controls</returns>
		public static List<Control> FindChildren(Control parent, Type type)
		{
			// Depth-first and pre-order: each match comes before its own descendants, and every
			// child is searched whether it matched or not.
			List<Control> children = new List<Control>();
			foreach (Control child in parent.Controls)
			{
				if (type.IsInstanceOfType(child))
					children.Add(child);
				children.AddRange(FindChildren(child, type));
			}
			return children;
		}

		/// <summary>
		/// Retrieve all ToolStripItems of a specified type from a parent control (deep).
		/// </summary>
		/// <param name="parent">Parent control from which to start.</param>
		/// <param name="itemType">The ToolStripItem type with which the branch items should be of.</param>
		/// <returns>A list of branch ToolStripItems</returns>
		public static List<ToolStripItem> FindToolStripItems(Control parent, Type itemType)
		{
			List<ToolStripItem> items = new List<ToolStripItem>();
			// Looks only at each strip's own Items collection.
			foreach (ToolStrip strip in FindChildren(parent, typeof(ToolStrip)))
				foreach (ToolStripItem item in strip.Items)
					if (itemType.IsInstanceOfType(item))
						items.Add(item);
			return items;
		}
		#endregion

		#region ** dialog

		public static bool IsCurrentLocaleMetric()
		{
			// LOCALE_IMEASURE returns "0" for metric and "1" for the US system.
			string s = Win32.GetLocaleInfo(Win32.LOCALE.LOCALE_USER_DEFAULT, (uint)Win32.LOCALE_INFO_FLAGS.LOCALE_IMEASURE);
			return (s[0] == '0');
		}
		public static DialogResult ShowPageSetupDialog(PageSetupDialog dialog, Form ownerForm)
		{
			// Replaces a custom paper size with the first predefined printer size of equal width
			// and height, so the dialog can show it by its kind.
			if (dialog.PageSettings.PaperSize.Kind == PaperKind.Custom)
			{
				foreach (PaperSize ps in  dialog.PrinterSettings.PaperSizes)
				{
					if (ps.Kind == PaperKind.Custom) continue;
					if (dialog.PageSettings.PaperSize.Width == ps.Width && dialog.PageSettings.PaperSize.Height == ps.Height)
					{
						dialog.PageSettings.PaperSize = ps;
						break;
					}
				}
			}
			// Converts hundredths of an inch to tenths of a millimetre before the dialog opens;
			// 100 becomes 254. Nothing here converts them back. Only the Windows dialog needs it:
			// without comdlg32 the WinForms dialog converts the margins to millimetres itself.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT && IsCurrentLocaleMetric())
			{
				Margins m = dialog.PageSettings.Margins;
				m.Left = (int)(Math.Round((m.Left / 100f) * 25.4 * 10));
				m.Top = (int)(Math.Round((m.Top / 100f) * 25.4 * 10));
				m.Right = (int)(Math.Round((m.Right / 100f) * 25.4 * 10));
				m.Bottom = (int)(Math.Round((m.Bottom / 100f) * 25.4 * 10));
			}
			return dialog.ShowDialog(ownerForm);
		}

		/// <summary>
		/// Replaces the first run of digits with {0}, so "of 12 pages" becomes "of {0} pages". A
		/// string that has "{0" followed later by a "}" is returned unchanged, as is one with no
		/// ASCII digit. A null input ends in the catch and returns null.
		/// </summary>
		public static string StringWithNumberToFmt(string ofPagesStr)
		{
			try
			{
				// don't alter formatted strings
				int i = ofPagesStr.IndexOf("{0");
				if (i >= 0 && ofPagesStr.IndexOf('}') > i) return ofPagesStr; 
				// replace page number with formatting string
				char[] digits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
				i = ofPagesStr.IndexOfAny(digits);
				if (i == -1) return ofPagesStr; // found nothing
				int cnt = 0;
				// Counts how many digits follow in a row from i; Char.IsDigit also accepts
				// non-ASCII digits once the run has started.
				for (int k = i; k < ofPagesStr.Length && Char.IsDigit(ofPagesStr, k); k++) cnt++;
				return ofPagesStr.Substring(0, i) + "{0}" + ofPagesStr.Substring(i + cnt);
			}
			catch
			{
				return ofPagesStr; // keep as-is
			}
		}

		#endregion
	} // public class Util
}
