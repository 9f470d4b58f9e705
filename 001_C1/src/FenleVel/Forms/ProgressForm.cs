using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.FenleVel.Export;

namespace C1.FenleVel.Forms
{
	/// <summary>
	/// Shows the progress of an export or a print job, with a button that cancels the job when
	/// the job can be cancelled. Without an interactive user the job just runs.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	[ToolboxItem(false)]
	public class ProgressForm : BaseForm
	{
		private ProgressBar m_progressBar;
		private Button m_btnCancel;
		private bool _cancelled;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressForm"/> class.
		/// </summary>
		public ProgressForm()
		{
			m_progressBar = new ProgressBar();
			m_btnCancel = new Button();
			SuspendLayout();
			m_progressBar.Location = new Point(12, 12);
			m_progressBar.Size = new Size(280, 20);
			m_progressBar.Maximum = 100;
			m_btnCancel.Location = new Point(112, 42);
			m_btnCancel.Size = new Size(80, 23);
			m_btnCancel.Text = "&Cancel";
			m_btnCancel.Enabled = false;
			m_btnCancel.Click += delegate { _cancelled = true; };
			ClientSize = new Size(304, 77);
			Controls.Add(m_progressBar);
			Controls.Add(m_btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ControlBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ResumeLayout(false);
		}

		private void OnLongOperation(object sender, C1.Win.LongOperationEventArgs e)
		{
			m_btnCancel.Enabled = e.CanCancel;
			m_progressBar.Value = Math.Max(0, Math.Min(100, (int)(e.Complete * 100)));
			Application.DoEvents();
			if (e.CanCancel && _cancelled)
				e.Cancel = true;
		}

		/// <summary>
		/// Exports the document of the exporter to a file, showing the progress.
		/// </summary>
		public static void DoExport(Exporter exporter, string fileName)
		{
			Run(exporter.ExportProvider.FormatName, delegate(C1.Win.LongOperationEventHandler h)
			{
				exporter.LongOperation += h;
				try { exporter.Export(fileName); }
				finally { exporter.LongOperation -= h; }
			});
		}

		/// <summary>
		/// Exports the document of the exporter to a stream, showing the progress.
		/// </summary>
		public static void DoExport(Exporter exporter, Stream stream)
		{
			Run(exporter.ExportProvider.FormatName, delegate(C1.Win.LongOperationEventHandler h)
			{
				exporter.LongOperation += h;
				try { exporter.Export(stream); }
				finally { exporter.LongOperation -= h; }
			});
		}

		/// <summary>
		/// Prints the document of the print manager, showing the progress.
		/// </summary>
		public static void DoPrint(C1PrintManager printManager, PrinterSettings printerSettings, PageSettings defaultPageSettings)
		{
			Run(printerSettings == null ? null : printerSettings.PrinterName, delegate(C1.Win.LongOperationEventHandler h)
			{
				printManager.LongOperation += h;
				try { printManager.Print(printerSettings, defaultPageSettings); }
				finally { printManager.LongOperation -= h; }
			});
		}

		private delegate void Job(C1.Win.LongOperationEventHandler handler);

		private static void Run(string caption, Job job)
		{
			if (!TelviLor.IsUserInteractive)
			{
				job(null);
				return;
			}
			using (ProgressForm form = new ProgressForm())
			{
				form.Text = caption;
				form.Show();
				try
				{
					job(form.OnLongOperation);
				}
				finally
				{
					form.Close();
				}
			}
		}
	}
}
