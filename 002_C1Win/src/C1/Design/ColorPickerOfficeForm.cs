/*
 * Draws a fixed palette as a grid of square cells and lets a single click or Escape end the form.
 * The grid shape is worked out once in the constructor, and CellRect places each cell. OnPaint and
 * OnMouseClick both call CellRect, so drawing and hit-testing always agree on where a cell is. The
 * picked value lives in one field, which the Color property and the click handler share.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Design
{
    /// <summary>
    /// Office-style color picker hosted in the drop-down of <see cref="ColorPickerUITypeEditor"/>:
    /// a grid of color cells; clicking a cell sets <see cref="Color"/> and closes the form with OK,
    /// Escape closes it with Cancel.
    /// </summary>
    internal class ColorPickerOfficeForm : Form
    {
        private const int c_cellSize = 16;
        private const int c_cellGap = 2;
        private const int c_columns = 10;

        /// <summary>
        /// Entries are laid out row by row, c_columns per row; the 40 entries here give 4 rows.
        /// </summary>
        private static readonly Color[] s_colors = new Color[]
        {
            Color.White, Color.Black, Color.FromArgb(238, 236, 225), Color.FromArgb(31, 73, 125), Color.FromArgb(79, 129, 189),
            Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162), Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70),
            Color.FromArgb(242, 242, 242), Color.FromArgb(127, 127, 127), Color.FromArgb(221, 217, 195), Color.FromArgb(198, 217, 240), Color.FromArgb(219, 229, 241),
            Color.FromArgb(242, 220, 219), Color.FromArgb(235, 241, 221), Color.FromArgb(229, 224, 236), Color.FromArgb(219, 238, 243), Color.FromArgb(253, 234, 218),
            Color.FromArgb(191, 191, 191), Color.FromArgb(64, 64, 64), Color.FromArgb(148, 138, 84), Color.FromArgb(23, 54, 93), Color.FromArgb(54, 96, 146),
            Color.FromArgb(149, 55, 52), Color.FromArgb(118, 146, 60), Color.FromArgb(95, 73, 122), Color.FromArgb(49, 133, 155), Color.FromArgb(227, 108, 9),
            Color.FromArgb(192, 0, 0), Color.Red, Color.FromArgb(255, 192, 0), Color.Yellow, Color.FromArgb(146, 208, 80),
            Color.FromArgb(0, 176, 80), Color.FromArgb(0, 176, 240), Color.FromArgb(0, 112, 192), Color.FromArgb(0, 32, 96), Color.FromArgb(112, 48, 160),
        };

        /// <summary>
        /// Color.Empty matches no palette entry, so no cell is highlighted until a color is set.
        /// </summary>
        private Color _color = Color.Empty;

        public ColorPickerOfficeForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            // Lets the form see Escape in OnKeyDown even when a child control has focus.
            KeyPreview = true;
            // Rounds up so that a partial last row still gets space: (40 + 9) / 10 = 4 rows.
            int rows = (s_colors.Length + c_columns - 1) / c_columns;
            // Each cell takes its size plus one gap, and one more gap closes the far edge: 10 * 18
            // + 2 = 182 by 4 * 18 + 2 = 74.
            ClientSize = new Size(c_columns * (c_cellSize + c_cellGap) + c_cellGap, rows * (c_cellSize + c_cellGap) + c_cellGap);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Gets or sets the picked color.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            // Repaints so that the highlight frame moves to the new value.
            set { _color = value; Invalidate(); }
        }

        private Rectangle CellRect(int index)
        {
            // For index 13: column 3, row 1, giving x = 2 + 3 * 18 = 56 and y = 2 + 18 = 20.
            return new Rectangle(c_cellGap + (index % c_columns) * (c_cellSize + c_cellGap),
                c_cellGap + (index / c_columns) * (c_cellSize + c_cellGap), c_cellSize, c_cellSize);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < s_colors.Length; i++)
            {
                // Cells are matched by ToArgb, so a named color and an ARGB color with the same
                // value both count as current.
                Rectangle rc = CellRect(i);
                using (Brush brush = new SolidBrush(s_colors[i]))
                    e.Graphics.FillRectangle(brush, rc);
                // the current color is framed
                e.Graphics.DrawRectangle(s_colors[i].ToArgb() == _color.ToArgb() ? SystemPens.Highlight : SystemPens.ControlDark, rc);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < s_colors.Length; i++)
            {
                // A click that lands in a gap hits no cell, and the form stays open.
                if (CellRect(i).Contains(e.Location))
                {
                    _color = s_colors[i];
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }
    }
}
