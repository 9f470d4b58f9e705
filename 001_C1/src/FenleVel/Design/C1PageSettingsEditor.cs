/*
 * Provides a design-time editor for page settings that uses a drop-down control, plus a fixed-size
 * dialog form that hosts the same control. The form acts as the control's editor service, so the
 * control's close request closes the form. The OK and use-default buttons both end the dialog with
 * OK, and the cancel button ends it with Cancel.
 */
using C1.FenleVel;
using C1.Win.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SmartAssembly.Attributes;

namespace C1.FenleVel.Design {

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class C1PageSettingsEditor : DropDownEditorBase {

        #region Base overrides

        /// <summary>
        /// Tells the base drop-down editor which control type to use.
        /// </summary>
        protected override Type GetControlType() {
            return typeof(C1PageSettingsEditorControl);
        }
        #endregion
    }

    [DoNotObfuscateType]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class C1PageSettingsEditorForm : Form, IWindowsFormsEditorService {
        private System.ComponentModel.IContainer components;
        private C1PageSettingsEditorControl pageSettingsEditor;

        public C1PageSettingsEditorForm() {
            InitializeComponent();
            StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.DesignStrings), this, typeof(C1PageSettingsEditorForm));

            // Enter and Esc map to the control's buttons. Because each button has a DialogResult,
            // clicking it closes a modal form with that result.
            AcceptButton = pageSettingsEditor.OkButton;
            CancelButton = pageSettingsEditor.CancelButton;

            pageSettingsEditor.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            pageSettingsEditor.UseDefaultButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            pageSettingsEditor.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Routes the control's editor-service calls to this form.
            pageSettingsEditor.EditorService = this;
        }

        /// <summary>
        /// Passes straight through to the hosted control, so set it before showing the form and
        /// read it after OK.
        /// </summary>
        public C1PageSettings PageSettings {
            get {
                return pageSettingsEditor.PageSettings;
            }
            set {
                pageSettingsEditor.PageSettings = value;
            }
        }

        #region IWindowsFormsEditorService

        void IWindowsFormsEditorService.CloseDropDown() {
            Close();
        }

        /// <summary>
        /// Does nothing because the form already hosts the control.
        /// </summary>
        void IWindowsFormsEditorService.DropDownControl(Control control) {
        }

        /// <summary>
        /// Nested dialogs are not opened; the method always reports Cancel.
        /// </summary>
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog) {
            return DialogResult.Cancel;
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pageSettingsEditor = new C1.FenleVel.Design.C1PageSettingsEditorControl();
            this.SuspendLayout();
            // 
            // pageSettingsEditor
            // 
            this.pageSettingsEditor.Location = new System.Drawing.Point(0, 0);
            this.pageSettingsEditor.Name = "pageSettingsEditor";
            this.pageSettingsEditor.Size = new System.Drawing.Size(266, 326);
            this.pageSettingsEditor.TabIndex = 0;
            // 
            // C1PageSettingsEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(266, 327);
            this.Controls.Add(this.pageSettingsEditor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "C1PageSettingsEditorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Paper";
            this.ResumeLayout(false);
        }
    }
}
