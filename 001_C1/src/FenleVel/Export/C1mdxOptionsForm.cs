/*
 * A save-options dialog for the C1MDX exporter that only rearranges the controls inherited from
 * ExportOptionsFormBase and adds none of its own. C1mdxExportProvider returns this type as its
 * default options form class.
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
    public class C1mdxOptionsForm : ExportOptionsFormBase
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// \~English Initializes a new instance of the <see cref="T:C1mdxOptionsForm" /> class.
        /// Constructor.
        /// \~Japanese 新しく <see cref="T:C1mdxOptionsForm" /> クラスのインスタンスを初期化します。
        /// コンストラクタ
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1mdxOptionsForm()
        {
            InitializeComponent();
            // Localization runs after InitializeComponent, so the controls it localizes already
            // exist.
            StringsManager.LocalizeControl(typeof(Strings), this, typeof(C1mdxOptionsForm));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hides the output range button, which sits at the same location as the document info
        /// button, and sizes the client area for two rows of controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(243, 12);
            this.m_btnOk.TabIndex = 2;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(243, 44);
            this.m_btnCancel.TabIndex = 3;
            // 
            // m_btnDocumentInfo
            // 
            this.m_btnDocumentInfo.Location = new System.Drawing.Point(12, 44);
            this.m_btnDocumentInfo.TabIndex = 5;
            // 
            // m_chkPreview
            // 
            this.m_chkPreview.Location = new System.Drawing.Point(12, 15);
            this.m_chkPreview.TabIndex = 1;
            // 
            // m_btnOutputRange
            // 
            this.m_btnOutputRange.Location = new System.Drawing.Point(12, 44);
            this.m_btnOutputRange.Visible = false;
            // 
            // C1dOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 78);
            this.Name = "C1dOptionsForm";
            this.Text = "Save as C1MDX";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
