using System;
using System.Windows.Forms;
using C1.Win.FenleVel;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// The zoom dialog opened by the zoom level buttons: the zoom percentage, the auto zoom modes,
	/// the page rows and columns and the continuous and facing views of the pane. Each change is
	/// applied to the pane at once; the dialog has only a Close button.
	/// </summary>
	internal class ZoomDialog : Form
	{
		private readonly FenleVelPane _pane;
		private readonly NumericUpDown _zoom, _rows, _cols;
		private readonly RadioButton[] _modes;
		private readonly CheckBox _continuous, _facing;
		private bool _reading;

		// the auto zoom modes in the order of their options
		private static readonly ZoomModeEnum[] s_modes = { ZoomModeEnum.ActualSize, ZoomModeEnum.WholePage, ZoomModeEnum.PageWidth, ZoomModeEnum.TextWidth };

		internal ZoomDialog(FenleVelPane pane, ZoomDialogStrings strings)
		{
			_pane = pane;
			Text = strings.DialogCaption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = Util.SizeScale(274, 290);

			AddLabel(this, strings.ZoomLabel, 12, 15);
			_zoom = AddNumber(110, 12, (int)Math.Round(pane.MinZoomFactor * 100), (int)Math.Round(pane.MaxZoomFactor * 100));
			_zoom.ValueChanged += (s, e) => Apply(() => _pane.ZoomFactor = (double)_zoom.Value / 100);

			var autoZoom = new GroupBox { Text = strings.AutoZoomGroupBox, Bounds = Util.RectScale(12, 45, 250, 80) };
			Controls.Add(autoZoom);
			string[] options = { strings.ActualSizeOption, strings.FitWindowOption, strings.FitWidthOption, strings.FitTextWidthOption };
			_modes = new RadioButton[options.Length];
			for (int i = 0; i < options.Length; i++)
			{
				ZoomModeEnum mode = s_modes[i];
				_modes[i] = new RadioButton { Text = options[i], Bounds = Util.RectScale(10 + i % 2 * 120, 20 + i / 2 * 28, 115, 24) };
				_modes[i].CheckedChanged += (s, e) => { if (((RadioButton)s).Checked) Apply(() => _pane.ZoomMode = mode); };
				autoZoom.Controls.Add(_modes[i]);
			}

			AddLabel(this, strings.PageRowsLabel, 12, 138);
			_rows = AddNumber(110, 135, 1, 10);
			_rows.ValueChanged += (s, e) => Apply(() => _pane.Rows = (int)_rows.Value);
			AddLabel(this, strings.PageColumnsLabel, 12, 166);
			_cols = AddNumber(110, 163, 1, 10);
			_cols.ValueChanged += (s, e) => Apply(() => _pane.Cols = (int)_cols.Value);

			_continuous = new CheckBox { Text = strings.ContinuousCheck, Bounds = Util.RectScale(12, 195, 250, 24) };
			_continuous.CheckedChanged += (s, e) => Apply(() => _pane.Continuous = _continuous.Checked);
			_facing = new CheckBox { Text = strings.FacingPagesCheck, Bounds = Util.RectScale(12, 220, 250, 24) };
			_facing.CheckedChanged += (s, e) => Apply(() => _pane.PageLayout = _facing.Checked ? PageLayoutEnum.Facing : PageLayoutEnum.Normal);
			Controls.Add(_continuous);
			Controls.Add(_facing);

			var close = new Button { Text = strings.CloseButton, Bounds = Util.RectScale(187, 253, 75, 25), DialogResult = DialogResult.Cancel };
			Controls.Add(close);
			AcceptButton = CancelButton = close;

			ReadPane();
		}

		private static void AddLabel(Control parent, string text, int x, int y)
		{
			parent.Controls.Add(new Label { Text = text, Bounds = Util.RectScale(x, y, 95, 20) });
		}

		private NumericUpDown AddNumber(int x, int y, int min, int max)
		{
			var n = new NumericUpDown { Minimum = min, Maximum = max, Bounds = Util.RectScale(x, y, 70, 20) };
			Controls.Add(n);
			return n;
		}

		/// <summary>
		/// Applies a change made in the dialog to the pane, then shows what the pane made of it
		/// (an auto zoom mode sets the zoom factor, a zoom factor ends the auto zoom mode).
		/// </summary>
		private void Apply(Action change)
		{
			if (_reading)
				return;
			change();
			ReadPane();
		}

		private void ReadPane()
		{
			_reading = true;
			try
			{
				_zoom.Value = Math.Max(_zoom.Minimum, Math.Min(_zoom.Maximum, (decimal)Math.Round(_pane.ZoomFactor * 100)));
				for (int i = 0; i < _modes.Length; i++)
					_modes[i].Checked = _pane.ZoomMode == s_modes[i];
				_rows.Value = Math.Max(1, Math.Min(10, _pane.Rows));
				_cols.Value = Math.Max(1, Math.Min(10, _pane.Cols));
				_continuous.Checked = _pane.Continuous;
				_facing.Checked = _pane.PageLayout == PageLayoutEnum.Facing;
			}
			finally
			{
				_reading = false;
			}
		}
	}
}
