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
		/// Gets the preview control of the dialog.
		/// </summary>
		[Browsable(false)]
		public C1PrintPreviewControl PrintPreviewControl
		{
			get { return _previewControl; }
		}

		/// <summary>
		/// Gets or sets the document shown by the dialog.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Document
		{
			get { return _previewControl.Document; }
			set { _previewControl.Document = value; }
		}
	}
}
