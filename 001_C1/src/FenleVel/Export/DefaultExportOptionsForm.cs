/*
 * Supplies the plain export options dialog: it reuses the inherited ExportOptionsFormBase
 * controls, hides the document info and output range buttons, and keeps the preview checkbox with
 * OK and Cancel in a 292 by 70 client area. The constructor lays the controls out first and
 * localizes them second, and Init later titles the window from the export provider's format name.
 */
namespace C1.FenleVel.Export
{
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Reflection;
    using C1.Win.Localization;
    using SmartAssembly.Attributes;

    /// <summary>
    /// Represents the export options dialog for formats that do not support ranges and document info.
    /// </summary>
    [EndUserLocalizeOptionsAttribute]
    [DoNotObfuscateType]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DefaultExportOptionsForm : ExportOptionsFormBase
	{
        #region ** fields
        private IContainer components;
        #endregion

        #region ** ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultExportOptionsForm"/> class.
        /// </summary>
		public DefaultExportOptionsForm() 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // patch the texts
            C1.Win.Localization.StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings), this, typeof(DefaultExportOptionsForm));
        }
		#endregion

        #region overrides 
        /// <summary>
        /// Performs initialization.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Set after base.Init, so this format-based caption is the one that stays if the base
            // also assigns Text.
            Text = string.Format(C1.FenleVel.Localization.Strings.Export.SaveAsFmt, ExportProvider.FormatName);
        } 

        #endregion

        #region dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
            // Runs for both disposing values, so the base form always releases its own resources.
            base.Dispose( disposing );
		}
		#endregion

        #region Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            this.m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOk.Location = new System.Drawing.Point(124, 35);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.Location = new System.Drawing.Point(205, 35);
            // 
            // m_btnDocumentInfo
            // 
            this.m_btnDocumentInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btnDocumentInfo.Location = new System.Drawing.Point(12, 35);
            this.m_btnDocumentInfo.Visible = false;
            // 
            // m_chkPreview
            // 
            this.m_chkPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_chkPreview.Location = new System.Drawing.Point(12, 12);
            // 
            // m_btnOutputRange
            // 
            this.m_btnOutputRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btnOutputRange.Location = new System.Drawing.Point(12, 35);
            this.m_btnOutputRange.Visible = false;
            // 
            // DefaultExportOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(292, 70);
            this.Name = "DefaultExportOptionsForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
