/*
 * Provides the base Windows Forms dialog for export options that every format shares: whether to
 * preview the result, document info fields, and which pages to output. CreateForm builds either
 * the custom subclass or the default type, attaches the Exporter, then calls Init, which enables
 * each option only when the exporter and its provider support it. The document-info and
 * output-range buttons each open a child dialog, seed it with the current value, and keep the
 * result only when the child closes with OK. The DocumentInfo and Range properties hold the user's
 * choices for the caller to read after this dialog closes.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Localization;

using C1.FenleVel.Forms;
using System.Reflection;

namespace C1.FenleVel.Export
{
    /// <summary>
    /// Represents the base form for export options.
    /// </summary>
    [EndUserLocalizeOptions]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    public class ExportOptionsFormBase : BaseForm
    {
        /// <summary>
        /// These controls are protected so derived option forms can move or read them; OK and
        /// Cancel close the dialog through their DialogResult values set in InitializeComponent.
        /// </summary>
        protected Button m_btnOk;
        protected Button m_btnCancel;
        protected Button m_btnDocumentInfo;
        protected CheckBox m_chkPreview;
        protected Button m_btnOutputRange;

        /// <summary>
        /// Null until the user confirms the document info dialog or a caller sets it; later edits
        /// go through AssignFrom on this same instance rather than replacing it.
        /// </summary>
        private DocumentInfo _documentInfo;
        private OutputRange _range;
        private Exporter _exporter;
        /// <summary>
        /// Stays -1 until CanSetOutputRange reads the page count from the document; it becomes the
        /// page limit given to the range dialog.
        /// </summary>
        private int _maxPageNumber = -1;

        private System.ComponentModel.IContainer components = null;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExportOptionsFormBase()
        {
            // The controls must exist before localization walks over them.
            InitializeComponent();
            // Localize the form.
            StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings), this, typeof(ExportOptionsFormBase));
        }

        /// <summary>
        /// Needs _exporter to be set first, which is why CreateForm calls it only after assigning
        /// the exporter; with no exporter every option is disabled and Preview is unchecked.
        /// </summary>
        protected virtual void Init()
        {
            m_btnDocumentInfo.Enabled = CanSetDocumentInfo();
            m_btnOutputRange.Enabled = CanSetOutputRange();
            m_chkPreview.Enabled = CanPreview();
            // Clearing the check stops Preview from reporting true for an exporter that cannot
            // preview.
            if (!m_chkPreview.Enabled)
            {
                m_chkPreview.Checked = false;
            }
        }

        public static ExportOptionsFormBase CreateForm(Exporter exporter, Type customType, Type defaultType)
        {
            // customType takes priority when given; either type must derive from
            // ExportOptionsFormBase or the cast throws, and its parameterless constructor runs
            // before any exporter is attached.
            ExportOptionsFormBase form = (ExportOptionsFormBase)(customType == null ? System.Activator.CreateInstance(defaultType) : System.Activator.CreateInstance(customType));
                
            form._exporter = exporter;
            
            form.Init();
            
            return form;
        }

        /// <summary>
        /// Gets the exporter that owns the dialog. 
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Exporter Exporter
        {
            get
            {
                return _exporter;
            }
        }

        /// <summary>
        /// Gets the export provider to export the document.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExportProvider ExportProvider
        {
            get { return _exporter == null ? null : _exporter.ExportProvider; }
        }

        /// <summary>
        /// Gets the document to export.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Document
        {
            get { return _exporter == null ? null : _exporter.Document; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether to open the generated
        /// document in a viewer application, after the document is generated.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Preview
        {
            get { return this.m_chkPreview.Checked; }
            set { this.m_chkPreview.Checked = value; }
        }

        /// <summary>
        /// Gets the document info to export.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DocumentInfo DocumentInfo
        {
            get { return _documentInfo; }
            set { _documentInfo = value; }
        }

        /// <summary>
        /// Gets the range to export.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OutputRange Range
        {
            get { return _range; }
            set { _range = value; }
        }

        private void m_btnDocumentInfo_Click(object sender, EventArgs e)
        {
            if (!CanSetDocumentInfo())
            {
                return;
            }
            // The using block disposes the child dialog once it closes, whatever the result.
            using (DocumentInfoForm form = DocumentInfoForm.CreateForm(this.Exporter.DocumentInfoFormClass, typeof(DocumentInfoForm)))
            {
                form.SupportedFields = this.ExportProvider.SupportedDocumentInfoFields;
                if (_documentInfo != null)
                {
                    form.SetDocumentInfo(_documentInfo);
                }
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Cancel leaves _documentInfo untouched; on OK the first result becomes the
                    // stored instance and later results are merged into it.
                    if (_documentInfo == null)
                    {
                        _documentInfo = form.BuildDocumentInfo();
                    }
                    else
                    {
                        _documentInfo.AssignFrom(form.BuildDocumentInfo());
                    }
                }
            }
        }

        private void m_btnOutputRange_Click(object sender, EventArgs e)
        {
            if (!CanSetOutputRange())
            {
                return;
            }
            using (OutputRangeForm form = OutputRangeForm.CreateForm(this.Exporter.RangeFormClass, typeof(OutputRangeForm)))
            {
                if (_range != null)
                {
                    form.SetOutputRange(_range);
                }
                // Each range type is offered only if the provider can export it; MaxPageNumber was
                // just refreshed by the CanSetOutputRange call at the top of this handler.
                form.AllowAll = this.ExportProvider.CanExportRange(OutputRangeTypeEnum.All);
                form.AllowPageList = this.ExportProvider.CanExportRange(OutputRangeTypeEnum.PageList);
                form.AllowPageRange = this.ExportProvider.CanExportRange(OutputRangeTypeEnum.PageRange);
                form.MaxPageNumber = _maxPageNumber;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Unlike document info, the range is replaced by a new object on every OK.
                    _range = form.BuildOutputRange();
                }
            }
        }

        private bool CanPreview()
        {
            if (this.Exporter == null)
            {
                return false;
            }
            return this.Exporter.CanPreview;
        }

        /// <summary>
        /// Returns false when there is no provider or the provider supports no document info
        /// fields.
        /// </summary>
        private bool CanSetDocumentInfo()
        {
            if (this.ExportProvider == null)
            {
                return false;
            }
            if (this.ExportProvider.SupportedDocumentInfoFields == DocumentInfoFields.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Besides answering, this caches the document's page count in _maxPageNumber. A count of
        /// zero or less, such as -1, disables range selection, and so does a provider that can
        /// export none of All, PageList or PageRange.
        /// </summary>
        private bool CanSetOutputRange()
        {
            if (this.Exporter == null)
            {
                return false;
            }
            _maxPageNumber = ExportUtil.GetMaxPageNumber(this.Exporter.Document);
            if (_maxPageNumber <= 0)
            {
                return false;
            }
            if (!this.ExportProvider.CanExportRange(OutputRangeTypeEnum.All) &&
                !this.ExportProvider.CanExportRange(OutputRangeTypeEnum.PageList) &&
                !this.ExportProvider.CanExportRange(OutputRangeTypeEnum.PageRange))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Designer components are released only on an explicit Dispose, not from the finalizer
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnDocumentInfo = new System.Windows.Forms.Button();
            this.m_chkPreview = new System.Windows.Forms.CheckBox();
            this.m_btnOutputRange = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_btnOk.Location = new System.Drawing.Point(124, 238);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 0;
            this.m_btnOk.Text = "&OK";
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_btnCancel.Location = new System.Drawing.Point(205, 238);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 1;
            this.m_btnCancel.Text = "&Cancel";
            // 
            // m_btnDocumentInfo
            // 
            this.m_btnDocumentInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_btnDocumentInfo.Location = new System.Drawing.Point(12, 238);
            this.m_btnDocumentInfo.Name = "m_btnDocumentInfo";
            this.m_btnDocumentInfo.Size = new System.Drawing.Size(96, 23);
            this.m_btnDocumentInfo.TabIndex = 2;
            this.m_btnDocumentInfo.Text = "Document info...";
            this.m_btnDocumentInfo.Click += new System.EventHandler(this.m_btnDocumentInfo_Click);
            // 
            // m_chkPreview
            // 
            this.m_chkPreview.AutoSize = true;
            this.m_chkPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkPreview.Location = new System.Drawing.Point(12, 215);
            this.m_chkPreview.Name = "m_chkPreview";
            this.m_chkPreview.Size = new System.Drawing.Size(70, 18);
            this.m_chkPreview.TabIndex = 3;
            this.m_chkPreview.Text = "Preview";
            // 
            // m_btnOutputRange
            // 
            this.m_btnOutputRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_btnOutputRange.Location = new System.Drawing.Point(12, 12);
            this.m_btnOutputRange.Name = "m_btnOutputRange";
            this.m_btnOutputRange.Size = new System.Drawing.Size(96, 23);
            this.m_btnOutputRange.TabIndex = 4;
            this.m_btnOutputRange.Text = "Output range...";
            this.m_btnOutputRange.Click += new System.EventHandler(this.m_btnOutputRange_Click);
            // 
            // ExportOptionsFormBase
            // 
            this.AcceptButton = this.m_btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.m_btnOutputRange);
            this.Controls.Add(this.m_chkPreview);
            this.Controls.Add(this.m_btnDocumentInfo);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportOptionsFormBase";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ExportOptionsFormBase";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
