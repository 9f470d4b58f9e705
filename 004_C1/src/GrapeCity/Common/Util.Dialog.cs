/*
 * Shows a fixed-size dialog that describes a product's license state. The constructor stores the
 * product, the license data and an optional about-box callback. It builds the controls in
 * InitializeComponent, then InitializeResource fills in texts, colors and link handlers from
 * LicenseResource, based on the activation state and on whether the license is a runtime one.
 * InitializeComponent must run first, because InitializeResource uses every control it creates.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;

using GrapeCity.Common.Resources;

namespace GrapeCity.Common
{
  internal class LicenseDialog<T> : Form where T : Product, new()
	{
		private T _product;
		private ILicenseData<T> _license;
		/// <summary>
		/// Optional callback for the about button; when it is null, the button stays hidden.
		/// </summary>
		private System.Action _showAboutBox;
		private IContainer components;
		protected Panel headerPanel;
		protected Panel footerPanel;
		protected Button aboutButton;
		protected Button okButton;
		protected Label headerText;
		protected PictureBox headerIcon;
		protected FlowLayoutPanel bodyLayoutPanel;
		protected Label bodyText;
		protected LinkLabel bodyWebLink;
		protected LinkLabel bodyActivateLink;
		protected Label bodyDetailHeader;
		protected TextBox bodyDetail;

		public LicenseDialog(T product, ILicenseData<T> license, System.Action showAboutBox)
		{
			_product = product;
			_license = license;
			_showAboutBox = showAboutBox;
			InitializeComponent();
			InitializeResource();
			if (_showAboutBox == null)
			{
				aboutButton.Visible = false;
			}
		}

		/// <summary>
		/// Puts keyboard focus on the OK button each time the form is activated, instead of on a
		/// link.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			okButton.Focus();
			base.OnActivated(e);
		}

		protected virtual void InitializeResource()
		{
			T product = _product;
			bool isRuntime = _license.IsRuntime;
			ActivationState state = _license.State;
			int leftDays = _license.GetLeftDays();
			// The dialog kind picks the header icon and colors; a kind outside the three cases
			// keeps the default look.
			LicenseDialogKind kind = LicenseResource.GetDialogKind(_license.State);
			switch (kind)
			{
				case LicenseDialogKind.Info:
					headerIcon.Image = new Bitmap(LicenseResource.InfoIcon);
					headerPanel.BackColor = Color.Green;
					headerText.ForeColor = Color.White;
					break;
				case LicenseDialogKind.Warning:
					headerIcon.Image = new Bitmap(LicenseResource.WarningIcon);
					headerPanel.BackColor = Color.Orange;
					headerText.ForeColor = Color.Black;
					break;
				case LicenseDialogKind.Error:
					headerIcon.Image = new Bitmap(LicenseResource.ErrorIcon);
					headerPanel.BackColor = Color.Orange;
					headerText.ForeColor = Color.Black;
					break;
			}
			Icon = new Icon(LicenseResource.GrapeCityIcon);
			Text = LicenseResource.GetDialogTitle();
			headerText.Text = LicenseResource.GetDialogHeaderText(product, isRuntime, state, leftDays);
			// Scales the default font by 1.25, so for example an 8.25pt default gives a 10.3125pt
			// header.
			headerText.Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.25f);
			LicenseDialogWebLinkTarget linkTarget;
			bodyText.Text = LicenseResource.GetDialogBodyText(product, isRuntime, state, leftDays, out linkTarget);
			// A non-runtime license offers the activation link, an optional web link and the about
			// button, and hides the detail box.
			if (!isRuntime)
			{
				bodyDetailHeader.Visible = false;
				bodyDetail.Visible = false;
				bodyActivateLink.Visible = true;
				bodyActivateLink.Text = LicenseResource.GetDialogActivateLinkText();
				bodyActivateLink.LinkClicked += RunActivateTool;
				// The web link is filled in only for a non-default state other than InvalidLicense
				// with a non-default target; a non-default state with a default target leaves the
				// link's visibility as it was.
				if (state != default(ActivationState) && state != ActivationState.InvalidLicense)
				{
					if (linkTarget != default(LicenseDialogWebLinkTarget))
					{
						bodyWebLink.Visible = true;
						bodyWebLink.Text = LicenseResource.GetDialogWebLinkText(linkTarget);
						switch (linkTarget)
						{
							case LicenseDialogWebLinkTarget.GotoWebFAQ:
								bodyWebLink.LinkClicked += GotoLink_FAQ;
								break;
							case LicenseDialogWebLinkTarget.GotoWebActivation:
								bodyWebLink.LinkClicked += GotoLink_Activation;
								break;
							case LicenseDialogWebLinkTarget.GotoWebShop:
								bodyWebLink.LinkClicked += GotoLink_Shop;
								break;
						}
					}
				}
				else
				{
					bodyWebLink.Visible = false;
				}
				aboutButton.Text = LicenseResource.GetDialogAboutButtonText();
				if (_showAboutBox == null)
				{
					aboutButton.Visible = false;
				}
				else
				{
					aboutButton.Visible = true;
					// Handlers are attached on each call, so calling InitializeResource a second
					// time would stack a second handler on each link and button.
					aboutButton.Click += (sender, e) => _showAboutBox();
				}
			}
			else
			{
				// A runtime license shows read-only license details (base date, machine name,
				// serial key) in place of links and the about button.
				bodyDetailHeader.Visible = true;
				bodyDetail.Visible = true;
				bodyWebLink.Visible = false;
				bodyActivateLink.Visible = false;
				aboutButton.Visible = false;
				bodyDetailHeader.Text = LicenseResource.GetDialogDetailHeaderText();
				bodyDetail.Text = LicenseResource.GetDialogDetailInfo(product, isRuntime, state, _license.BaseDate, _license.MachineName, _license.SerialKey);
			}
			okButton.Text = LicenseResource.GetDialogOKButtonText();
		}

		protected void RunActivateTool(object sender, LinkLabelLinkClickedEventArgs e)
		{
			GcNetFxLicenseProvider<T>.RunActivateTool();
		}

		protected void GotoLink_FAQ(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Any exception from launching the browser is caught and ignored, so a click never
			// throws out of the dialog.
			try
			{
				Process.Start(new ProcessStartInfo { FileName = "http://www.vendor.example/support/portal/", UseShellExecute = true });
			}
			catch
			{
			}
		}

		protected void GotoLink_Activation(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(new ProcessStartInfo { FileName = "http://www.vendor.example/support/portal/", UseShellExecute = true });
			}
			catch
			{
			}
		}

		protected void GotoLink_Shop(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(new ProcessStartInfo { FileName = "http://www.vendor.example/product/pricing", UseShellExecute = true });
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only the components container is disposed here; the base Form disposes the child
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The body is docked Fill and added before the footer and header, so those two claim the
		/// bottom and top edges and the body takes what remains; its top-down, non-wrapping flow
		/// stacks the visible body controls in one column.
		/// </summary>
		private void InitializeComponent()
		{
			headerPanel = new Panel();
			headerText = new Label();
			headerIcon = new PictureBox();
			footerPanel = new Panel();
			aboutButton = new Button();
			okButton = new Button();
			bodyLayoutPanel = new FlowLayoutPanel();
			bodyText = new Label();
			bodyWebLink = new LinkLabel();
			bodyActivateLink = new LinkLabel();
			bodyDetailHeader = new Label();
			bodyDetail = new TextBox();
			headerPanel.SuspendLayout();
			((ISupportInitialize)headerIcon).BeginInit();
			footerPanel.SuspendLayout();
			bodyLayoutPanel.SuspendLayout();
			SuspendLayout();

			headerPanel.AutoSize = true;
			headerPanel.Controls.Add(headerText);
			headerPanel.Controls.Add(headerIcon);
			headerPanel.Dock = DockStyle.Top;
			headerPanel.Location = new Point(0, 0);
			headerPanel.Name = "headerPanel";
			headerPanel.Padding = new Padding(2);
			headerPanel.Size = new Size(400, 50);
			headerPanel.TabIndex = 0;

			headerText.AutoSize = true;
			headerText.Location = new Point(48, 7);
			headerText.Margin = new Padding(0, 5, 5, 5);
			headerText.MaximumSize = new Size(345, 0);
			headerText.MinimumSize = new Size(345, 0);
			headerText.Name = "headerText";
			headerText.Size = new Size(345, 13);
			headerText.TabIndex = 0;

			headerIcon.Location = new Point(7, 7);
			headerIcon.Margin = new Padding(5);
			headerIcon.Name = "headerIcon";
			headerIcon.Size = new Size(36, 36);
			headerIcon.SizeMode = PictureBoxSizeMode.StretchImage;
			headerIcon.TabIndex = 0;
			headerIcon.TabStop = false;

			footerPanel.AutoSize = true;
			footerPanel.Controls.Add(aboutButton);
			footerPanel.Controls.Add(okButton);
			footerPanel.Dock = DockStyle.Bottom;
			footerPanel.Location = new Point(0, 286);
			footerPanel.Name = "footerPanel";
			footerPanel.Size = new Size(400, 38);
			footerPanel.TabIndex = 2;

			aboutButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			aboutButton.AutoSize = true;
			aboutButton.Location = new Point(7, 7);
			aboutButton.Margin = new Padding(5);
			aboutButton.Name = "aboutButton";
			aboutButton.Size = new Size(80, 24);
			aboutButton.TabIndex = 0;
			aboutButton.UseVisualStyleBackColor = true;

			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			okButton.AutoSize = true;
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(313, 7);
			okButton.Margin = new Padding(5);
			okButton.Name = "okButton";
			okButton.Size = new Size(80, 24);
			okButton.TabIndex = 1;
			okButton.UseVisualStyleBackColor = true;

			bodyLayoutPanel.AutoSize = true;
			bodyLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			bodyLayoutPanel.Controls.Add(bodyText);
			bodyLayoutPanel.Controls.Add(bodyWebLink);
			bodyLayoutPanel.Controls.Add(bodyActivateLink);
			bodyLayoutPanel.Controls.Add(bodyDetailHeader);
			bodyLayoutPanel.Controls.Add(bodyDetail);
			bodyLayoutPanel.Dock = DockStyle.Fill;
			bodyLayoutPanel.FlowDirection = FlowDirection.TopDown;
			bodyLayoutPanel.Location = new Point(0, 50);
			bodyLayoutPanel.Name = "flowLayoutPanel1";
			bodyLayoutPanel.Padding = new Padding(2);
			bodyLayoutPanel.Size = new Size(400, 236);
			bodyLayoutPanel.TabIndex = 1;
			bodyLayoutPanel.WrapContents = false;

			bodyText.AutoSize = true;
			bodyText.Location = new Point(7, 7);
			bodyText.Margin = new Padding(5);
			bodyText.MaximumSize = new Size(386, 0);
			bodyText.MinimumSize = new Size(386, 70);
			bodyText.Name = "bodyText";
			bodyText.Size = new Size(386, 70);
			bodyText.TabIndex = 0;

			bodyWebLink.AutoSize = true;
			bodyWebLink.Location = new Point(12, 82);
			bodyWebLink.Margin = new Padding(10, 0, 10, 0);
			bodyWebLink.Name = "bodyWebLink";
			bodyWebLink.Size = new Size(0, 13);
			bodyWebLink.TabIndex = 1;

			bodyActivateLink.AutoSize = true;
			bodyActivateLink.Location = new Point(12, 95);
			bodyActivateLink.Margin = new Padding(10, 0, 10, 0);
			bodyActivateLink.Name = "bodyActivateLink";
			bodyActivateLink.Size = new Size(0, 13);
			bodyActivateLink.TabIndex = 2;

			bodyDetailHeader.AutoSize = true;
			bodyDetailHeader.Location = new Point(7, 113);
			bodyDetailHeader.Margin = new Padding(5, 5, 5, 0);
			bodyDetailHeader.Name = "bodyDetailHeader";
			bodyDetailHeader.Size = new Size(0, 13);
			bodyDetailHeader.TabIndex = 3;

			bodyDetail.Location = new Point(7, 131);
			bodyDetail.Margin = new Padding(5);
			bodyDetail.Multiline = true;
			bodyDetail.Name = "bodyDetail";
			bodyDetail.ReadOnly = true;
			bodyDetail.Size = new Size(386, 100);
			bodyDetail.TabIndex = 4;
			bodyDetail.WordWrap = false;

			AcceptButton = okButton;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = SystemColors.Window;
			ClientSize = new Size(400, 324);
			Controls.Add(bodyLayoutPanel);
			Controls.Add(footerPanel);
			Controls.Add(headerPanel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "LicenseDialog";
			StartPosition = FormStartPosition.CenterScreen;
			headerPanel.ResumeLayout(false);
			headerPanel.PerformLayout();
			((ISupportInitialize)headerIcon).EndInit();
			footerPanel.ResumeLayout(false);
			footerPanel.PerformLayout();
			bodyLayoutPanel.ResumeLayout(false);
			bodyLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
