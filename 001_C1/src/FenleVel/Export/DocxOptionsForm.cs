/*
 * Offers the DOCX save dialog by reusing the RTF options dialog unchanged, altering only its name,
 * default caption and client size, then localizing the texts.
 */
namespace C1.FenleVel.Export
{
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
    using System.Reflection;
    using C1.Win.Localization;
    using SmartAssembly.Attributes;

    /// <summary>
    /// Represents the DOCX options dialog.
    /// </summary>
    [EndUserLocalizeOptionsAttribute]
    [DoNotObfuscateType]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class DocxOptionsForm : RtfOptionsForm
    {
        private IContainer components;

        #region ** constructor 

        /// <summary>
        /// Initializes a new instance of the <see cref="DocxOptionsForm"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DocxOptionsForm() : base()
        {
            InitializeComponent();
            // Runs after InitializeComponent so localized strings can replace the default caption
            // set there; in the other order they would be overwritten.
            C1.Win.Localization.StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings), this, typeof(DocxOptionsForm));
        }

        #endregion

        #region ** dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion

        #region ** Designer generated code

        /// <summary>
        /// The RTF controls already exist because the base constructor runs before this one; this
        /// only sets the form's own size to 416 by 187 and its title.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DocxOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 187);
            this.Name = "DocxOptionsForm";
            this.Text = "Save as DOCX";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
