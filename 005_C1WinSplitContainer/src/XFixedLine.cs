/*
 * Draws a thin separator line for a splitter panel. ApplyTheme colors it with the container's
 * FixedLineColor and sets its thickness from FixedLineWidth, through Width when built vertical and
 * through Height otherwise.
 */
using System.Windows.Forms;

namespace C1.Win.SplitContainer
{
	/// <summary>
	/// RowPanel that is rendered as a line of fixed width.
	/// </summary>
	internal class XFixedLine : C1.Framework.RowPanel
	{
		private C1SplitterPanel _panel;
		private bool _vertical;

		internal XFixedLine(C1SplitterPanel panel, bool vertical) : base(null)
		{
			_panel = panel;
			_vertical = vertical;
		}

		internal C1SplitterPanel Panel
		{
			get
			{
				return _panel;
			}
		}

		internal void ApplyTheme(ScTheme theme)
		{
			C1SplitContainer sc = _panel.SplitContainer;
			C1.Framework.Style style = theme[ScStyles.FixedLine].Clone();
			style.BackColor = sc.FixedLineColor;
			if (_vertical)
				this.Width = sc.FixedLineWidth;
			else
				this.Height = sc.FixedLineWidth;
			Style = style;
		}
	}
} // C1.Win.SplitContainer
