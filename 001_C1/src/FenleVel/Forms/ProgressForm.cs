using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using C1.FenleVel.Export;
using C1.Win;

namespace C1.FenleVel.Forms
{
	/// <summary>
	/// A small window that shows the progress of an export or of printing and lets the user
	/// cancel it. The operation runs on the calling thread; the window is updated (and its Cancel
	/// button handled) from the operation's LongOperation events.
	/// </summary>
	internal class ProgressForm : Form
	{
		private ProgressBar _progressBar;
		private Button _btnCancel;
		private bool _cancelled;

		private ProgressForm()
		{
			_progressBar = new ProgressBar();
			_progressBar.SetBounds(12, 12, 296, 20);
			_progressBar.Minimum = 0;
			_progressBar.Maximum = 100;
			_btnCancel = new Button();
			_btnCancel.SetBounds(233, 42, 75, 23);
			_btnCancel.Text = "Cancel";
			_btnCancel.Enabled = false;
			_btnCancel.Click += (s, e) => _cancelled = true;
			Controls.Add(_progressBar);
			Controls.Add(_btnCancel);
			ClientSize = new Size(320, 77);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
		}

		/// <summary>
		/// Exports to a file, showing the progress.
		/// </summary>
		public static void DoExport(Exporter exporter, string fileName)
		{
			Run(h => exporter.LongOperation += h, h => exporter.LongOperation -= h, () => exporter.Export(fileName));
		}

		/// <summary>
		/// Exports to a stream, showing the progress.
		/// </summary>
		public static void DoExport(Exporter exporter, Stream stream)
		{
			Run(h => exporter.LongOperation += h, h => exporter.LongOperation -= h, () => exporter.Export(stream));
		}

		/// <summary>
		/// Prints with the specified printer and page settings, showing the progress.
		/// </summary>
		public static void DoPrint(C1PrintManager printManager, PrinterSettings printerSettings, PageSettings defaultPageSettings)
		{
			Run(h => printManager.LongOperation += h, h => printManager.LongOperation -= h,
				() => printManager.Print(printerSettings, defaultPageSettings));
		}

		private static void Run(Action<LongOperationEventHandler> attach, Action<LongOperationEventHandler> detach, Action operation)
		{
			using (ProgressForm form = new ProgressForm())
			{
				LongOperationEventHandler handler = form.OnLongOperation;
				attach(handler);
				try
				{
					form.Show();
					form.Update();
					operation();
				}
				finally
				{
					detach(handler);
					form.Close();
				}
			}
		}

		private void OnLongOperation(object sender, LongOperationEventArgs e)
		{
			_progressBar.Value = (int)Math.Round(Math.Max(0, Math.Min(1, e.Complete)) * 100);
			_btnCancel.Enabled = e.CanCancel;
			// lets the Cancel button be pressed while the operation runs
			Application.DoEvents();
			if (_cancelled && e.CanCancel)
				e.Cancel = true;
		}
	}
}
