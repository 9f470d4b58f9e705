namespace C1.FenleVel.Export
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Options form for saving as XLSX.
	/// </summary>
	[C1.Win.Localization.EndUserLocalizeOptionsAttribute]
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	public class XlsxOptionsForm : C1.FenleVel.Export.XlsOptionsForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public XlsxOptionsForm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Localization runs after InitializeComponent so the controls it renames already
			// exist; running it earlier would leave the designer's default text in place.
			C1.Win.Localization.StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings),
				this, typeof(XlsxOptionsForm));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is null unless the designer added components, so the check avoids a
			// null dereference.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_grpDocContentType.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontScaling)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numTolerance)).BeginInit();
			this.SuspendLayout();
			// 
			// XlsxOptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(383, 336);
			this.Name = "XlsxOptionsForm";
			this.Text = "Save as XLSX";
			this.m_grpDocContentType.ResumeLayout(false);
			this.m_grpDocContentType.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontScaling)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numTolerance)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
