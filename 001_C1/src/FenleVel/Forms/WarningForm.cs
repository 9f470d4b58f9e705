using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using C1.FenleVel;
using C1.FenleVel.Localization;
using C1.Util.Licensing;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Design;
using C1.Util.Win;
using System.Reflection;
using C1.Win.Localization;

namespace C1.FenleVel.Forms
{
	/// <summary>
	/// Form with warning message and optional checkbox used for disabling warning output.
	/// Warning won't be shown if specified registry key contains value "1".
	/// </summary>
	[EndUserLocalizeOptions]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	public class WarningForm : BaseForm
	{
		/// <summary>
		/// The flag is the default (unnamed) value of the key, stored as the string "1"; any other
		/// value or type leaves warnings on.
		/// </summary>
		private const string c_DisableValue = "1";
        private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.CheckBox m_chkDisableWarning;
		protected System.Windows.Forms.Button m_btnOk;
		protected System.Windows.Forms.Label m_lblWarningText;

		/// <summary>
		/// Event is generated when warning message is about to be shown or hidden. Should be used only for testing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static event EventHandler ShowingDialog;


		/// <summary>
		/// Creates an instance of the <see cref="WarningForm"/>.
		/// </summary>
		public WarningForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			StringsManager.LocalizeControl(typeof(Strings), this, typeof(WarningForm));
		}


		/// <summary>
		/// Generates event before a warning message box shows.
		/// </summary>
		private static void OnShowingDialog()
		{
			if (ShowingDialog != null)
			{
				ShowingDialog(null, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Displays warning dialog box, unless if warnings are disabled.
		/// </summary>
		/// <param name="warningText">Warning text that will be displayed.</param>
		/// <param name="warningDisableRegistryKey">Registry key that contains disable warning flag.</param>
		public static void ShowWarning(string warningText, string warningDisableRegistryKey)
		{
			// Without an interactive user no dialog is shown and the registry is not touched.
			if (!TelviLor.IsUserInteractive)
				return;

			RegistryKey rk;
			try
			{
				// CreateSubKey opens the key for writing, so the flag can be saved after the
				// dialog closes; any registry failure skips the warning.
				rk = Registry.CurrentUser.CreateSubKey(warningDisableRegistryKey);
				if (rk.GetValue(string.Empty, null) as string == c_DisableValue)
				{
					return;
				}
			}
			catch
			{
				return;
			}

			using (WarningForm dlg = new WarningForm())
			{
				// set custom warning text
				dlg.m_lblWarningText.Text = warningText;

				// show dialog
				OnShowingDialog();
				dlg.ShowDialog();

				// if DisableFlag is checked then saving DisableValue to registry
				if (dlg.m_chkDisableWarning.Checked)
				{
					// The key stays open from before the dialog, so no second registry lookup is
					// needed here.
					rk.SetValue(string.Empty, c_DisableValue);
				}
			}
		}


        /// <summary>
        /// Returns true, if warnings are disabled.
        /// </summary>
        /// <param name="warningDisableRegistryKey">Registry key that contains disable warning flag.</param>
        /// <returns></returns>
        public static bool IsWarningDisabled(string warningDisableRegistryKey)
		{
			try
			{
				// OpenSubKey is read-only and returns null for a missing key, which means warnings
				// were never disabled.
				RegistryKey rk = Registry.CurrentUser.OpenSubKey(warningDisableRegistryKey);

				if (rk == null)
					return false;

				return rk.GetValue(string.Empty, null) as string == c_DisableValue;
			}
			catch
			{
				// A failing registry read counts as disabled, the opposite of a missing key, so an
				// unreadable key never leads to a warning.
				return true;
			}
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_chkDisableWarning = new System.Windows.Forms.CheckBox();
			this.m_btnOk = new System.Windows.Forms.Button();
			this.m_lblWarningText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_chkDisableWarning
			// 
			this.m_chkDisableWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_chkDisableWarning.AutoSize = true;
			this.m_chkDisableWarning.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkDisableWarning.Location = new System.Drawing.Point(12, 131);
			this.m_chkDisableWarning.Name = "m_chkDisableWarning";
			this.m_chkDisableWarning.Size = new System.Drawing.Size(178, 18);
			this.m_chkDisableWarning.TabIndex = 0;
			this.m_chkDisableWarning.Text = "Don\'t show this message again";
			// 
			// m_btnOk
			// 
			this.m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnOk.Location = new System.Drawing.Point(303, 128);
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.Size = new System.Drawing.Size(75, 23);
			this.m_btnOk.TabIndex = 1;
			this.m_btnOk.Text = "OK";
			// 
			// m_lblWarningText
			// 
			this.m_lblWarningText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblWarningText.Location = new System.Drawing.Point(13, 13);
			this.m_lblWarningText.Name = "m_lblWarningText";
			this.m_lblWarningText.Size = new System.Drawing.Size(365, 100);
			this.m_lblWarningText.TabIndex = 2;
			this.m_lblWarningText.Text = "lblWarningText";
			// 
			// WarningForm
			// 
			this.AcceptButton = this.m_btnOk;
			this.CancelButton = this.m_btnOk;
			this.ClientSize = new System.Drawing.Size(390, 163);
			this.Controls.Add(this.m_lblWarningText);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.m_chkDisableWarning);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WarningForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Warning";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
