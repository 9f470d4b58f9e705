/*
 * A save-options dialog for the C1D exporter that adds one Embed TrueType fonts check box to the
 * base export options layout. C1dExporterBase.CopyPropertiesToOptionsForm sets EmbedTrueTypeFonts
 * and EmbedTrueTypeFontsEnabled before the dialog is used. CopyPropertiesFromOptionsForm reads
 * EmbedTrueTypeFonts back afterwards and applies it only while font embedding may be changed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using C1.FenleVel.Localization;
using System.Reflection;
using C1.Win.Localization;
using SmartAssembly.Attributes;

namespace C1.FenleVel.Export
{
    [EndUserLocalizeOptions]
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    [DoNotObfuscateType]
    public class C1dOptionsForm : ExportOptionsFormBase
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.CheckBox m_chkEmbedFonts;

        /// <summary>
        /// \~English Initializes a new instance of the <see cref="T:C1dOptionsForm" /> class.
        /// Constructor.
        /// \~Japanese 新しく <see cref="T:C1dOptionsForm" /> クラスのインスタンスを初期化します。
        /// コンストラクタ
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public C1dOptionsForm()
		{
			InitializeComponent();
			// Localization runs after InitializeComponent, so the controls it localizes already
			// exist.
			StringsManager.LocalizeControl(typeof(Strings), this, typeof(C1dOptionsForm));
		}

		/// <summary>
		/// Embed TrueType fonts into the output C1D file.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool EmbedTrueTypeFonts
		{
			// Both properties read and write the check box directly and keep no state of their
			// own, so they work only after InitializeComponent has created m_chkEmbedFonts.
			get { return m_chkEmbedFonts.Checked; }
			set { m_chkEmbedFonts.Checked = value; }
		}

		/// <summary>
		/// Determines whether the value of "Embed TrueType fonts" can be changed.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool EmbedTrueTypeFontsEnabled
		{
			get { return m_chkEmbedFonts.Enabled; }
			set { m_chkEmbedFonts.Enabled = value; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
            base.Dispose(disposing);
		}

		/// <summary>
		/// Puts the new check box at the top, moves the inherited buttons and preview box below it,
		/// and hides the output range button, which shares a location with the document info
		/// button.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_chkEmbedFonts = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(243, 37);
            this.m_btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.m_btnOk.TabIndex = 2;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.m_btnCancel.Location = new System.Drawing.Point(243, 69);
            this.m_btnCancel.TabIndex = 3;
            // 
            // m_btnDocumentInfo
            // 
            this.m_btnDocumentInfo.Location = new System.Drawing.Point(12, 69);
            this.m_btnDocumentInfo.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.m_btnDocumentInfo.TabIndex = 5;
            // 
            // m_chkPreview
            // 
            this.m_chkPreview.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.m_chkPreview.Location = new System.Drawing.Point(12, 40);
            this.m_chkPreview.TabIndex = 1;
            // 
            // m_btnOutputRange
            // 
            this.m_btnOutputRange.Location = new System.Drawing.Point(12, 69);
            this.m_btnOutputRange.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.m_btnOutputRange.Visible = false;
            // 
            // m_chkEmbedFonts
            // 
            this.m_chkEmbedFonts.AutoSize = true;
            this.m_chkEmbedFonts.FlatStyle = FlatStyle.System;
            this.m_chkEmbedFonts.Location = new System.Drawing.Point(12, 12);
            this.m_chkEmbedFonts.Name = "m_chkEmbedFonts";
            this.m_chkEmbedFonts.Size = new System.Drawing.Size(140, 18);
            this.m_chkEmbedFonts.TabIndex = 0;
            this.m_chkEmbedFonts.Text = "Embed TrueType fonts";
            // 
            // C1dOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 104);
            this.Controls.Add(this.m_chkEmbedFonts);
            this.Name = "C1dOptionsForm";
            this.Text = "Save as C1D";
            this.Controls.SetChildIndex(this.m_btnDocumentInfo, 0);
            this.Controls.SetChildIndex(this.m_btnOutputRange, 0);
            this.Controls.SetChildIndex(this.m_btnOk, 0);
            this.Controls.SetChildIndex(this.m_btnCancel, 0);
            this.Controls.SetChildIndex(this.m_chkPreview, 0);
            this.Controls.SetChildIndex(this.m_chkEmbedFonts, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
