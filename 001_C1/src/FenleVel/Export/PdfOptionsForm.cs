/*
 * Dialog for PDF export settings: each public property reads or writes the checked state or text
 * of a control built in InitializeComponent, so values assigned before the dialog is shown appear
 * in it and values read afterwards reflect the user's edits. Password setters fill both the entry
 * box and its confirmation box, and the OK handler closes the dialog with DialogResult.OK only
 * once both pairs match and any restrictions without an owner password are accepted. Viewer
 * preferences live in a field, not a control, and are edited through a separate dialog. Checking
 * PDF/A forces font embedding on and remembers the earlier choice so it can be restored.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using SmartAssembly.Attributes;

using C1.FenleVel;
using C1.FenleVel.Localization;
using C1.Win.Localization;

namespace C1.FenleVel.Export
{
    [EndUserLocalizeOptions]
	[ Obfuscation( Exclude = true, ApplyToMembers = true ) ]
	[ DoNotObfuscateType ]
    public partial class PdfOptionsForm : ExportOptionsFormBase
    {
        #region ** fields

        /// <summary>
        /// Null until assigned through ViewerPreferences or until the viewer preferences dialog
        /// first returns OK.
        /// </summary>
        PdfViewerPreferences _viewerPreferences;

        /// <summary>
        /// Font embedding choice saved when PDF/A is checked and put back when it is unchecked.
        /// </summary>
        bool _previousEmbedFont;

        #endregion
        #region ** constructor
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfOptionsForm() 
        {
            InitializeComponent();

            // Reads the checkbox, so it must follow InitializeComponent; it gives the restore
            // value if PDF/A is unchecked without having been checked first.
            _previousEmbedFont = EmbedTrueTypeFonts;
            // Runs after the designer code, so localized texts replace the captions set there.
            StringsManager.LocalizeControl(typeof(Strings), this, typeof(PdfOptionsForm));
        }
        #endregion
        #region ** overrides
        /// <summary>
        /// Adds nothing beyond the base initialization.
        /// </summary>
        protected override void Init()
        {
            base.Init();
        }

        #endregion
        #region ** properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool UseCompression
        {
            get { return this.m_chkCompress.Checked; }
            set { this.m_chkCompress.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool PdfACompatible
        {
            get { return m_chkPdfA2b.Checked; }
            set { m_chkPdfA2b.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool EmbedTrueTypeFonts
        {
            get { return this.m_chkEmbedFonts.Checked; }
            set { this.m_chkEmbedFonts.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string SecurityOwnerPassword
        {
            get { return this.m_txtSecurityOwnerPassword.Text; }
            // Writing both boxes keeps them equal, so a password supplied in code passes the match
            // check in the OK handler.
            set { this.m_txtSecurityOwnerPassword.Text = this.m_txtSecurityConfirmOwnerPassword.Text = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string SecurityUserPassword
        {
            get { return this.m_txtSecurityUserPassword.Text; }
            // Same paired write as the owner password, for the document open password.
            set { this.m_txtSecurityUserPassword.Text = this.m_txtSecurityConfirmUserPassword.Text = value; }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual PdfSecurity.EncryptionType Encryption
        {
            get
            {
                // Buttons are tested in order RC4 40, RC4 128, AES 128; the designer leaves all
                // three unchecked, so before any selection the getter reports AES_128 although no
                // button shows it.
                if ( this.m_rbtEncryptionRC4_40.Checked )
                    return PdfSecurity.EncryptionType.RC4_40;
                else if ( this.m_rbtEncryptionRC4_128.Checked )
                    return PdfSecurity.EncryptionType.RC4_128;
                else if ( this.m_rbtEncryptionAES_128.Checked )
                    return PdfSecurity.EncryptionType.AES_128;
                return PdfSecurity.EncryptionType.AES_128;
            }
            set
            {
                // A value outside the three cases leaves the current selection as it is.
                switch ( value )
                {
                    case PdfSecurity.EncryptionType.RC4_40:
                        this.m_rbtEncryptionRC4_40.Checked = true; break;
                    case PdfSecurity.EncryptionType.RC4_128:
                        this.m_rbtEncryptionRC4_128.Checked = true; break;
                    case PdfSecurity.EncryptionType.AES_128:
                        this.m_rbtEncryptionAES_128.Checked = true; break;
                    default: break;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SecurityAllowPrint
        {
            get { return this.m_chkSecurityAllowPrint.Checked; }
            set { this.m_chkSecurityAllowPrint.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SecurityAllowCopyContent
        {
            get { return this.m_chkSecurityAllowCopyContent.Checked; }
            set { this.m_chkSecurityAllowCopyContent.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SecurityAllowEditContent
        {
            get { return this.m_chkSecurityAllowEditContent.Checked; }
            set { this.m_chkSecurityAllowEditContent.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SecurityAllowEditAnnotations
        {
            get { return this.m_chkSecurityAllowEditAnnotations.Checked; }
            set { this.m_chkSecurityAllowEditAnnotations.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool FormFields
        {
            get { return m_chkFormFields.Checked; }
            set { m_chkFormFields.Checked = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PdfViewerPreferences ViewerPreferences
        {
            // When the viewer preferences dialog returns OK, AssignFrom is called on this same
            // instance, so an object passed in here is updated in place.
            get { return _viewerPreferences; }
            set { _viewerPreferences = value; }
        }

        [Browsable(false)]
        public new PdfExporter Exporter
        {
            // A non-null base exporter of another type makes this cast throw InvalidCastException.
            get { return (PdfExporter)base.Exporter; }
        }

        #endregion
        #region ** event handlers

        /// <summary>
        /// The designer sets the OK button's DialogResult to None, so the dialog stays open unless
        /// this handler sets DialogResult at its end.
        /// </summary>
        private void m_btnOk_Click( object sender, System.EventArgs e )
        {
            // Focus goes to the password box itself, not its confirmation, so the user retypes
            // from the start.
            if (m_txtSecurityConfirmOwnerPassword.Text != m_txtSecurityOwnerPassword.Text)
            {
                ActiveControl = m_txtSecurityOwnerPassword;
                MessageBox.Show(this, Strings.PdfOptionsForm.ErrorOwnerPwdMismatch, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (m_txtSecurityConfirmUserPassword.Text != m_txtSecurityUserPassword.Text)
            {
                ActiveControl = m_txtSecurityUserPassword;
                MessageBox.Show(this, Strings.PdfOptionsForm.ErrorUserPwdMismatch, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Restrictions are only applied together with an owner password; an empty owner
            // password with any permission unchecked leads to the warning below.
            if (m_txtSecurityOwnerPassword.Text == null || m_txtSecurityOwnerPassword.Text.Length == 0)
            {
                if (!m_chkSecurityAllowCopyContent.Checked ||
                    !m_chkSecurityAllowEditAnnotations.Checked ||
                    !m_chkSecurityAllowEditContent.Checked ||
                    !m_chkSecurityAllowPrint.Checked)
                {
                    // Answering No returns focus to the owner password box and keeps the dialog
                    // open; Yes falls through and closes it with OK.
                    if (MessageBox.Show(this, Strings.PdfOptionsForm.RestrictionsWarning, Strings.Warning, 
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        ActiveControl = m_txtSecurityOwnerPassword;
                        return;
                    }
                }
            }

            this.DialogResult = DialogResult.OK;
        }

        private void m_btnViewerPreferences_Click(object sender, EventArgs e)
        {
            // The exporter supplies the form class to create, with PdfViewerPreferencesForm as the
            // default type.
            using (var form = PdfViewerPreferencesForm.CreateForm(Exporter.PdfViewerPreferencesFormClass, typeof(PdfViewerPreferencesForm)))
            {
                // Existing preferences are loaded so the dialog starts from the current values
                // instead of defaults.
                if (_viewerPreferences != null)
                {
                    form.SetViewerPreferences(_viewerPreferences);
                }

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The first OK creates the object; later OKs copy into the existing one so
                    // other holders of the reference see the change.
                    if (_viewerPreferences == null)
                    {
                        _viewerPreferences = form.BuildViewerPreferences();
                    }
                    else
                    {
                        _viewerPreferences.AssignFrom(form.BuildViewerPreferences());
                    }
                }
            }
        }

        private void m_chkPdfA2b_CheckedChanged(object sender, EventArgs e)
        {
            // Example: embedding off, PDF/A checked, so false is saved, embedding is forced on and
            // its box is disabled; PDF/A unchecked, so embedding returns to false and the box is
            // enabled again.
            if (m_chkPdfA2b.Checked)
            {
                this._previousEmbedFont = EmbedTrueTypeFonts;
                EmbedTrueTypeFonts = true;
                m_chkEmbedFonts.Enabled = false;
            }
            else
            {
                EmbedTrueTypeFonts = this._previousEmbedFont;
                m_chkEmbedFonts.Enabled = true;
            }
        }

        #endregion
    }
}
