using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// A form showing a document in a <see cref="C1PrintPreviewControl"/> that fills it.
	/// </summary>
	public class C1PrintPreviewDialog : Form
	{
		private C1PrintPreviewControl _previewControl;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1PrintPreviewDialog"/> class.
		/// </summary>
		public C1PrintPreviewDialog()
		{
			_previewControl = new C1PrintPreviewControl();
			_previewControl.Dock = DockStyle.Fill;
			Controls.Add(_previewControl);
			ClientSize = new Size(800, 600);
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Gets the preview pane of the dialog's preview control.
		/// </summary>
		[Browsable(false)]
		public FenleVelPane PreviewPane
		{
			get { return _previewControl.PreviewPane; }
		}
	}
}
