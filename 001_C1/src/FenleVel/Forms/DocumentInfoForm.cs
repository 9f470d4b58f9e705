/*
 * A modal dialog for editing document metadata. SetDocumentInfo copies a DocumentInfo into text
 * boxes and two date pickers, the user edits them, and BuildDocumentInfo reads the controls back
 * into a new DocumentInfo. Setting SupportedFields enables only the label and editor pairs whose
 * flag is in the mask, and shows a warning unless the mask equals All. CreateForm chooses which
 * form type to build, so a derived form can replace this one.
 */
#nullable disable
using System;
using System.Windows.Forms;
using C1.FenleVel.Localization;
using C1.Win.Localization;
#pragma warning disable 1591

namespace C1.FenleVel.Forms
{
    [EndUserLocalizeOptions]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    public class DocumentInfoForm : BaseForm
    {
        /// <summary>
        /// Mask last applied through SupportedFields. It starts at the enum's default value, so
        /// assigning that same value first does nothing: the designer leaves every control enabled
        /// and the warning label visible.
        /// </summary>
        private DocumentInfoFields _supportedFields;
        /// <summary>
        /// Controls are protected so that derived forms built by CreateForm can reach and rearrange
        /// them.
        /// </summary>
        protected Button m_btnOk;
        protected Button m_btnCancel;
        protected TextBox m_txtTitle;
        protected TextBox m_txtAuthor;
        protected TextBox m_txtManager;
        protected TextBox m_txtOperator;
        protected TextBox m_txtCompany;
        protected TextBox m_txtSubject;
        protected TextBox m_txtComment;
        protected TextBox m_txtKeywords;
        protected TextBox m_txtCreator;
        protected TextBox m_txtProducer;
        protected DateTimePicker m_dtpCreationTime;
        protected DateTimePicker m_dtpRevisionTime;
        protected Label m_lblTitle;
        protected Label m_lblAuthor;
        protected Label m_lblManager;
        protected Label m_lblOperator;
        protected Label m_lblCreator;
        protected Label m_lblCompany;
        protected Label m_lblComment;
        protected Label m_lblSubject;
        protected Label m_lblCreationTime;
        protected Label m_lblRevisionTime;
        protected Label m_lblKeywords;
        protected Label m_lblKeywordsHelp;
        protected Label m_lblProducer;
        protected Label m_lblUnsupportedFieldsWarn;
        private System.ComponentModel.IContainer components;

        public DocumentInfoForm()
        {
            // This must run first, because every control field used by the other members is null
            // until it does.
            InitializeComponent();

            // The third argument is always the fixed type DocumentInfoForm, even when a derived
            // form is being constructed.
            StringsManager.LocalizeControl(typeof(Strings), this, typeof(DocumentInfoForm));
        }

        /// <summary>
        /// documentInfo must not be null, because every property of it is read without a check.
        /// </summary>
        public void SetDocumentInfo(DocumentInfo documentInfo)
        {
            m_txtAuthor.Text = documentInfo.Author;
            m_txtComment.Text = documentInfo.Comment;
            m_txtCompany.Text = documentInfo.Company;
            // DateTimePicker.Value throws when the date is outside MinDate..MaxDate. The empty
            // catch then leaves the picker on its current value, which is set when the picker is
            // created unless something else has changed it.
            try
            {
                m_dtpCreationTime.Value = documentInfo.CreationTime;
            }
            catch
            {
            }
            try
            {
                m_dtpRevisionTime.Value = documentInfo.RevisionTime;
            }
            catch
            {
            }
            m_txtCreator.Text = documentInfo.Creator;
            // Keywords are shown as a single text, and BuildDocumentInfo turns that text back into
            // keywords through SetKeywordsAsText.
            m_txtKeywords.Text = documentInfo.GetKeywordsAsText();
            m_txtManager.Text = documentInfo.Manager;
            m_txtOperator.Text = documentInfo.Operator;
            m_txtProducer.Text = documentInfo.Producer;
            m_txtSubject.Text = documentInfo.Subject;
            m_txtTitle.Text = documentInfo.Title;
        }

        /// <summary>
        /// Reads every control, whether or not SupportedFields has disabled it, so a disabled field
        /// still returns the text it shows. If SetDocumentInfo skipped an out-of-range date, the
        /// picker's existing value is returned in its place.
        /// </summary>
        public DocumentInfo BuildDocumentInfo()
        {
            DocumentInfo documentInfo = new DocumentInfo
            {
                Author = m_txtAuthor.Text,
                Comment = m_txtComment.Text,
                Company = m_txtCompany.Text,
                CreationTime = m_dtpCreationTime.Value,
                RevisionTime = m_dtpRevisionTime.Value,
                Creator = m_txtCreator.Text
            };
            // The help label tells users to separate keywords with spaces; SetKeywordsAsText does
            // the splitting.
            documentInfo.SetKeywordsAsText(m_txtKeywords.Text);
            documentInfo.Manager = m_txtManager.Text;
            documentInfo.Operator = m_txtOperator.Text;
            documentInfo.Producer = m_txtProducer.Text;
            documentInfo.Subject = m_txtSubject.Text;
            documentInfo.Title = m_txtTitle.Text;
            return documentInfo;
        }

        public static DocumentInfoForm CreateForm(Type customType, Type defaultType)
        {
            // Uses customType when it is non-null, otherwise defaultType. The chosen type must
            // derive from DocumentInfoForm and have a public parameterless constructor, or the
            // activation or the cast throws.
            return customType != (Type)null ? (DocumentInfoForm)Activator.CreateInstance(customType) : (DocumentInfoForm)Activator.CreateInstance(defaultType);
        }

        /// <summary>
        /// Gets or sets the bit mask <see cref="T:C1.FenleVel.DocumentInfoFields" /> that represents document information fields.
        /// Non-supported fields will be disabled.
        /// </summary>
        public virtual DocumentInfoFields SupportedFields
        {
            get
            {
                return _supportedFields;
            }
            set
            {
                // An unchanged mask skips all the control updates below.
                if (_supportedFields == value)
                    return;
                _supportedFields = value;
                m_lblAuthor.Enabled = (_supportedFields & DocumentInfoFields.Author) != 0;
                m_txtAuthor.Enabled = (_supportedFields & DocumentInfoFields.Author) != 0;
                m_lblComment.Enabled = (_supportedFields & DocumentInfoFields.Comment) != 0;
                m_txtComment.Enabled = (_supportedFields & DocumentInfoFields.Comment) != 0;
                m_lblCompany.Enabled = (_supportedFields & DocumentInfoFields.Company) != 0;
                m_txtCompany.Enabled = (_supportedFields & DocumentInfoFields.Company) != 0;
                m_dtpCreationTime.Enabled = (_supportedFields & DocumentInfoFields.CreationTime) != 0;
                m_lblCreationTime.Enabled = (_supportedFields & DocumentInfoFields.CreationTime) != 0;
                m_lblRevisionTime.Enabled = (_supportedFields & DocumentInfoFields.RevisionTime) != 0;
                m_dtpRevisionTime.Enabled = (_supportedFields & DocumentInfoFields.RevisionTime) != 0;
                m_lblCreator.Enabled = (_supportedFields & DocumentInfoFields.Creator) != 0;
                m_txtCreator.Enabled = (_supportedFields & DocumentInfoFields.Creator) != 0;
                m_lblKeywords.Enabled = (_supportedFields & DocumentInfoFields.Keywords) != 0;
                m_txtKeywords.Enabled = (_supportedFields & DocumentInfoFields.Keywords) != 0;
                m_txtManager.Enabled = (_supportedFields & DocumentInfoFields.Manager) != 0;
                m_lblManager.Enabled = (_supportedFields & DocumentInfoFields.Manager) != 0;
                m_txtOperator.Enabled = (_supportedFields & DocumentInfoFields.Operator) != 0;
                m_lblOperator.Enabled = (_supportedFields & DocumentInfoFields.Operator) != 0;
                m_txtProducer.Enabled = (_supportedFields & DocumentInfoFields.Producer) != 0;
                m_lblProducer.Enabled = (_supportedFields & DocumentInfoFields.Producer) != 0;
                m_txtSubject.Enabled = (_supportedFields & DocumentInfoFields.Subject) != 0;
                m_lblSubject.Enabled = (_supportedFields & DocumentInfoFields.Subject) != 0;
                m_txtTitle.Enabled = (_supportedFields & DocumentInfoFields.Title) != 0;
                m_lblTitle.Enabled = (_supportedFields & DocumentInfoFields.Title) != 0;
                // Any mask other than exactly All shows the warning. For example, All without
                // Keywords shows it, and so does zero.
                m_lblUnsupportedFieldsWarn.Visible = !(_supportedFields == DocumentInfoFields.All);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            // Must run whether or not disposing is true, so the base form releases its own
            // resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Labels sit at x=8 and editors at x=115, in rows 24 pixels apart. TabIndex 0 to 11 moves
        /// through the editors from top to bottom, then goes to OK and Cancel. The AcceptButton and
        /// CancelButton settings, together with each button's DialogResult, make Enter close the
        /// dialog with OK and Esc close it with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            m_lblTitle = new Label();
            m_txtTitle = new TextBox();
            m_txtAuthor = new TextBox();
            m_txtManager = new TextBox();
            m_txtOperator = new TextBox();
            m_txtCompany = new TextBox();
            m_txtSubject = new TextBox();
            m_txtComment = new TextBox();
            m_dtpCreationTime = new DateTimePicker();
            m_dtpRevisionTime = new DateTimePicker();
            m_txtKeywords = new TextBox();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            m_lblAuthor = new Label();
            m_lblManager = new Label();
            m_lblOperator = new Label();
            m_lblCreator = new Label();
            m_lblCompany = new Label();
            m_lblComment = new Label();
            m_lblSubject = new Label();
            m_lblCreationTime = new Label();
            m_lblRevisionTime = new Label();
            m_lblKeywords = new Label();
            m_lblKeywordsHelp = new Label();
            m_txtCreator = new TextBox();
            m_txtProducer = new TextBox();
            m_lblProducer = new Label();
            m_lblUnsupportedFieldsWarn = new Label();
            SuspendLayout();
            // 
            // m_lblTitle
            // 
            m_lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            m_lblTitle.Location = new System.Drawing.Point(8, 10);
            m_lblTitle.Name = "m_lblTitle";
            m_lblTitle.Size = new System.Drawing.Size(104, 16);
            m_lblTitle.TabIndex = 14;
            m_lblTitle.Text = "Title:";
            m_lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_txtTitle
            // 
            m_txtTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtTitle.Location = new System.Drawing.Point(115, 8);
            m_txtTitle.Name = "m_txtTitle";
            m_txtTitle.Size = new System.Drawing.Size(400, 20);
            m_txtTitle.TabIndex = 0;
            // 
            // m_txtAuthor
            // 
            m_txtAuthor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtAuthor.Location = new System.Drawing.Point(115, 32);
            m_txtAuthor.Name = "m_txtAuthor";
            m_txtAuthor.Size = new System.Drawing.Size(400, 20);
            m_txtAuthor.TabIndex = 1;
            // 
            // m_txtManager
            // 
            m_txtManager.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtManager.Location = new System.Drawing.Point(115, 56);
            m_txtManager.Name = "m_txtManager";
            m_txtManager.Size = new System.Drawing.Size(400, 20);
            m_txtManager.TabIndex = 2;
            // 
            // m_txtOperator
            // 
            m_txtOperator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtOperator.Location = new System.Drawing.Point(115, 80);
            m_txtOperator.Name = "m_txtOperator";
            m_txtOperator.Size = new System.Drawing.Size(400, 20);
            m_txtOperator.TabIndex = 3;
            // 
            // m_txtCompany
            // 
            m_txtCompany.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtCompany.Location = new System.Drawing.Point(115, 104);
            m_txtCompany.Name = "m_txtCompany";
            m_txtCompany.Size = new System.Drawing.Size(400, 20);
            m_txtCompany.TabIndex = 4;
            // 
            // m_txtSubject
            // 
            m_txtSubject.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtSubject.Location = new System.Drawing.Point(115, 128);
            m_txtSubject.Name = "m_txtSubject";
            m_txtSubject.Size = new System.Drawing.Size(400, 20);
            m_txtSubject.TabIndex = 5;
            // 
            // m_txtComment
            // 
            m_txtComment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtComment.Location = new System.Drawing.Point(115, 152);
            m_txtComment.Name = "m_txtComment";
            m_txtComment.Size = new System.Drawing.Size(400, 20);
            m_txtComment.TabIndex = 6;
            // 
            // m_dtpCreationTime
            // 
            m_dtpCreationTime.Location = new System.Drawing.Point(115, 224);
            m_dtpCreationTime.Name = "m_dtpCreationTime";
            m_dtpCreationTime.Size = new System.Drawing.Size(197, 20);
            m_dtpCreationTime.TabIndex = 9;
            // 
            // m_dtpRevisionTime
            // 
            m_dtpRevisionTime.Location = new System.Drawing.Point(115, 248);
            m_dtpRevisionTime.Name = "m_dtpRevisionTime";
            m_dtpRevisionTime.Size = new System.Drawing.Size(197, 20);
            m_dtpRevisionTime.TabIndex = 10;
            // 
            // m_txtKeywords
            // 
            m_txtKeywords.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_txtKeywords.Location = new System.Drawing.Point(115, 272);
            m_txtKeywords.Multiline = true;
            m_txtKeywords.Name = "m_txtKeywords";
            m_txtKeywords.Size = new System.Drawing.Size(400, 56);
            m_txtKeywords.TabIndex = 11;
            // 
            // m_btnOk
            // 
            m_btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_btnOk.FlatStyle = FlatStyle.System;
            m_btnOk.Location = new System.Drawing.Point(360, 360);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Size = new System.Drawing.Size(75, 23);
            m_btnOk.TabIndex = 12;
            m_btnOk.Text = "OK";
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.FlatStyle = FlatStyle.System;
            m_btnCancel.Location = new System.Drawing.Point(440, 360);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new System.Drawing.Size(75, 23);
            m_btnCancel.TabIndex = 13;
            m_btnCancel.Text = "Cancel";
            // 
            // m_lblAuthor
            // 
            m_lblAuthor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            m_lblAuthor.Location = new System.Drawing.Point(8, 32);
            m_lblAuthor.Name = "m_lblAuthor";
            m_lblAuthor.Size = new System.Drawing.Size(104, 16);
            m_lblAuthor.TabIndex = 15;
            m_lblAuthor.Text = "Author:";
            m_lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblManager
            // 
            m_lblManager.Location = new System.Drawing.Point(8, 56);
            m_lblManager.Name = "m_lblManager";
            m_lblManager.Size = new System.Drawing.Size(104, 16);
            m_lblManager.TabIndex = 16;
            m_lblManager.Text = "Manager:";
            m_lblManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblOperator
            // 
            m_lblOperator.Location = new System.Drawing.Point(8, 80);
            m_lblOperator.Name = "m_lblOperator";
            m_lblOperator.Size = new System.Drawing.Size(104, 16);
            m_lblOperator.TabIndex = 17;
            m_lblOperator.Text = "Operator:";
            m_lblOperator.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblCreator
            // 
            m_lblCreator.Location = new System.Drawing.Point(8, 176);
            m_lblCreator.Name = "m_lblCreator";
            m_lblCreator.Size = new System.Drawing.Size(104, 16);
            m_lblCreator.TabIndex = 21;
            m_lblCreator.Text = "Creator:";
            m_lblCreator.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblCompany
            // 
            m_lblCompany.Location = new System.Drawing.Point(8, 104);
            m_lblCompany.Name = "m_lblCompany";
            m_lblCompany.Size = new System.Drawing.Size(104, 16);
            m_lblCompany.TabIndex = 18;
            m_lblCompany.Text = "Company:";
            m_lblCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblComment
            // 
            m_lblComment.Location = new System.Drawing.Point(8, 152);
            m_lblComment.Name = "m_lblComment";
            m_lblComment.Size = new System.Drawing.Size(104, 16);
            m_lblComment.TabIndex = 20;
            m_lblComment.Text = "Comment:";
            m_lblComment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblSubject
            // 
            m_lblSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            m_lblSubject.Location = new System.Drawing.Point(8, 128);
            m_lblSubject.Name = "m_lblSubject";
            m_lblSubject.Size = new System.Drawing.Size(104, 16);
            m_lblSubject.TabIndex = 19;
            m_lblSubject.Text = "Subject:";
            m_lblSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblCreationTime
            // 
            m_lblCreationTime.Location = new System.Drawing.Point(8, 224);
            m_lblCreationTime.Name = "m_lblCreationTime";
            m_lblCreationTime.Size = new System.Drawing.Size(104, 16);
            m_lblCreationTime.TabIndex = 23;
            m_lblCreationTime.Text = "Creation time:";
            m_lblCreationTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblRevisionTime
            // 
            m_lblRevisionTime.Location = new System.Drawing.Point(8, 248);
            m_lblRevisionTime.Name = "m_lblRevisionTime";
            m_lblRevisionTime.Size = new System.Drawing.Size(104, 16);
            m_lblRevisionTime.TabIndex = 24;
            m_lblRevisionTime.Text = "Revision time:";
            m_lblRevisionTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblKeywords
            // 
            m_lblKeywords.Location = new System.Drawing.Point(8, 272);
            m_lblKeywords.Name = "m_lblKeywords";
            m_lblKeywords.Size = new System.Drawing.Size(104, 16);
            m_lblKeywords.TabIndex = 25;
            m_lblKeywords.Text = "Keywords:";
            m_lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblKeywordsHelp
            // 
            m_lblKeywordsHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_lblKeywordsHelp.Location = new System.Drawing.Point(115, 328);
            m_lblKeywordsHelp.Name = "m_lblKeywordsHelp";
            m_lblKeywordsHelp.Size = new System.Drawing.Size(400, 16);
            m_lblKeywordsHelp.TabIndex = 27;
            m_lblKeywordsHelp.Text = "Keywords must be delimited by spaces.";
            m_lblKeywordsHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtCreator
            // 
            m_txtCreator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtCreator.Location = new System.Drawing.Point(115, 176);
            m_txtCreator.Name = "m_txtCreator";
            m_txtCreator.Size = new System.Drawing.Size(400, 20);
            m_txtCreator.TabIndex = 7;
            // 
            // m_txtProducer
            // 
            m_txtProducer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtProducer.Location = new System.Drawing.Point(115, 200);
            m_txtProducer.Name = "m_txtProducer";
            m_txtProducer.Size = new System.Drawing.Size(400, 20);
            m_txtProducer.TabIndex = 8;
            // 
            // m_lblProducer
            // 
            m_lblProducer.Location = new System.Drawing.Point(8, 200);
            m_lblProducer.Name = "m_lblProducer";
            m_lblProducer.Size = new System.Drawing.Size(104, 16);
            m_lblProducer.TabIndex = 22;
            m_lblProducer.Text = "Producer:";
            m_lblProducer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_lblUnsupportedFieldsWarn
            // 
            m_lblUnsupportedFieldsWarn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_lblUnsupportedFieldsWarn.BackColor = System.Drawing.SystemColors.Info;
            m_lblUnsupportedFieldsWarn.ForeColor = System.Drawing.SystemColors.InfoText;
            m_lblUnsupportedFieldsWarn.Location = new System.Drawing.Point(8, 360);
            m_lblUnsupportedFieldsWarn.Name = "m_lblUnsupportedFieldsWarn";
            m_lblUnsupportedFieldsWarn.Size = new System.Drawing.Size(288, 16);
            m_lblUnsupportedFieldsWarn.TabIndex = 26;
            m_lblUnsupportedFieldsWarn.Text = "Fields unsupported by the target format are disabled.";
            m_lblUnsupportedFieldsWarn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DocumentInfoForm
            // 
            AcceptButton = m_btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            ClientSize = new System.Drawing.Size(520, 389);
            Controls.Add(m_lblUnsupportedFieldsWarn);
            Controls.Add(m_lblProducer);
            Controls.Add(m_txtProducer);
            Controls.Add(m_txtCreator);
            Controls.Add(m_lblKeywordsHelp);
            Controls.Add(m_lblKeywords);
            Controls.Add(m_lblRevisionTime);
            Controls.Add(m_lblCreationTime);
            Controls.Add(m_lblSubject);
            Controls.Add(m_lblComment);
            Controls.Add(m_lblCompany);
            Controls.Add(m_lblCreator);
            Controls.Add(m_lblOperator);
            Controls.Add(m_lblManager);
            Controls.Add(m_lblAuthor);
            Controls.Add(m_btnCancel);
            Controls.Add(m_btnOk);
            Controls.Add(m_txtKeywords);
            Controls.Add(m_dtpRevisionTime);
            Controls.Add(m_dtpCreationTime);
            Controls.Add(m_txtComment);
            Controls.Add(m_txtSubject);
            Controls.Add(m_txtCompany);
            Controls.Add(m_txtOperator);
            Controls.Add(m_txtManager);
            Controls.Add(m_txtAuthor);
            Controls.Add(m_txtTitle);
            Controls.Add(m_lblTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DocumentInfoForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Document Information";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
