/*
 * A text box that repaints itself and its child controls whenever focus or the mouse enters or
 * leaves, and has a static helper that measures the size a text box needs for a given text, font
 * and border.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents the Windows text box control.
	/// </summary>
	[
	ToolboxItem(false)
	]
	internal class ScalableTextBox : ScalableTextControl
	{
		#region Constructors and Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ScalableTextBox"/> class.
		/// </summary>
		public ScalableTextBox() : base()
		{
		}
		#endregion Constructors and Destructor

		#region Protected methods
		protected override void OnEnter(EventArgs e)
		{
			// Invalidate(true) also repaints child controls, so their look follows the focus and
			// hover change.
			Invalidate(true);
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			Invalidate(true);
			base.OnLeave(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			Invalidate(true);
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Invalidate(true);
			base.OnMouseLeave(e);
		}
		#endregion Protected methods

        public static Size GetAutoSize(string text, Font font, bool borderVisible)
        {
            Size s = new Size();
            using (TextBox tb = new TextBox())
            {
                tb.Font = font;
                tb.Text = text;
                if (borderVisible)
                    tb.BorderStyle = BorderStyle.Fixed3D;
                else
                    tb.BorderStyle = BorderStyle.None;
                s = tb.PreferredSize;
                // For null or empty text the width is fixed at 24 and the measured height is kept.
                if (text == null || text.Length <= 0)
                    s.Width = 24;
            }
            return s;
        }

	}
}
