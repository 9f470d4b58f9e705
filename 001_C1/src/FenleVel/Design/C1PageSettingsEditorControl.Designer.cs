using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using C1.FenleVel;

using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;


using  SmartAssembly.Attributes;
namespace C1.FenleVel.Design
{
    /// <summary>
    /// Summary description for C1PageSettingsEditorControl.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    class C1PageSettingsEditorControl : DropDownEditorControlBase
    {
        private C1PageSettings _pageSettings; 
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox grpPaperSize;
		private UnitEditor tbHeight;
		private UnitEditor tbWidth;
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.ComboBox cbPaperSize;
		private System.Windows.Forms.GroupBox grpMargins;
		private System.Windows.Forms.Label lblRight;
		private System.Windows.Forms.Label lblBottom;
		private System.Windows.Forms.Label lblLeft;
		private System.Windows.Forms.Label lblTop;
		private UnitEditor tbTop;
		private UnitEditor tbRight;
		private UnitEditor	tbBottom;
		private UnitEditor tbLeft;
		private System.Windows.Forms.GroupBox grpOrientation;
		private System.Windows.Forms.RadioButton rbtnLandscape;
		private System.Windows.Forms.RadioButton rbtnPortrait;
		private System.Windows.Forms.PictureBox pbPortrait;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.PictureBox pbLandscape;
		private System.Windows.Forms.Button btnUseDefault;
        private CheckBox chkUsePrinterPaperSize;
        private bool _landscape;
		
		public C1PageSettingsEditorControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			C1.Win.Localization.StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.DesignStrings), this, typeof(C1PageSettingsEditorControl));
			
			// add paper kind
			Array paperKindArr = Enum.GetValues(typeof(PaperKind));
			for(int i =0 ; i < paperKindArr.Length ; i++)
			{
				cbPaperSize.Items.Add(paperKindArr.GetValue(i));
			}

		}

		private void Swap(UnitEditor v1, UnitEditor v2)
		{
			Unit temp = v1.Value;
			v1.Value = v2.Value;
			v2.Value = temp;
		}

		private void UpdateControls()
		{
			C1PageSettings ps = _pageSettings;
			if(ps == null)
				ps = C1PageSettings.CreateDefaultPageSettings();

			BeginUpdate();
            chkUsePrinterPaperSize.Checked = ps.UsePrinterPaperSize;
			cbPaperSize.SelectedItem = ps.PaperKind;
			tbWidth.Value = ps.Width;
			tbHeight.Value = ps.Height;
			_landscape = ps.Landscape;
			if(ps.Landscape)
			{
				rbtnLandscape.Checked = true;
                pbLandscape.Visible = true;
                pbPortrait.Visible = false;
			}
			else
			{
				rbtnPortrait.Checked = true;
                pbLandscape.Visible = false;
                pbPortrait.Visible = true;
			}

			tbLeft.Value = ps.LeftMargin;
			tbTop.Value = ps.TopMargin;
			tbRight.Value = ps.RightMargin;
			tbBottom.Value = ps.BottomMargin;

            if (_pageSettings != null && _pageSettings.PageLayout != null && _pageSettings.PageLayout.Document != null)
            {
                this.btnUseDefault.Visible = _pageSettings.PageLayout != _pageSettings.PageLayout.Document.PageLayouts.Default;
            }
			EndUpdate();
        }


        #region Properties
		public override object Value
		{
			get
			{
				return PageSettings;
			}
			set
			{
				PageSettings = (C1PageSettings)value;
			}
		}

        /// <summary>
        /// PageSetting which should be propertied.
        /// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public C1PageSettings PageSettings
		{
			get { return _pageSettings; }
			set
			{
				_pageSettings = value;
				UpdateControls();
			}
		}

        /// <summary>
        /// OK button on the window.
        /// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button OkButton
		{
			get { return btnOk; }
		}

        /// <summary>
        /// Cancel button on the editor.
        /// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button CancelButton
		{
			get { return btnCancel; }
		}
        /// <summary>
        /// Button for using the default property value.
        /// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button UseDefaultButton
		{
			get { return btnUseDefault; }
		}

        /// <summary>
        /// Checkbox to use the paper size of the default printer
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CheckBox UsePrinterPaperSize
        {
            get { return this.chkUsePrinterPaperSize; }
        }

		#endregion

        #region Control event
        private void cbPaperSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(UpdateLocked || cbPaperSize.SelectedItem == null)
				return;
			BeginUpdate();
			C1PageSettings.Paper paper = C1PageSettings.PaperByKind((PaperKind)cbPaperSize.SelectedItem);

			if(rbtnLandscape.Checked)
			{
				tbWidth.Value = paper.Height;
				tbHeight.Value = paper.Width;
			}
			else
			{
				tbWidth.Value = paper.Width;
				tbHeight.Value = paper.Height;
			}
			EndUpdate(); 
		}

		private void tbWidth_ValueChanged(object sender, EventArgs e)
		{
			if(UpdateLocked)
				return;
			BeginUpdate();

			bool lndscape;
			PaperKind paperKind;	
		
			// calc real width/height for document
			C1PageSettings.SelectPaperSize(_pageSettings != null ? _pageSettings.Document : null, tbWidth.Value, tbHeight.Value, out paperKind, out lndscape);

			cbPaperSize.SelectedItem = paperKind;
			rbtnLandscape.Checked = lndscape;
			_landscape = lndscape;

			EndUpdate(); 
		}

		private void rbPortrait_Click(object sender, EventArgs e)
		{
			if(UpdateLocked || rbtnLandscape.Checked == _landscape)
				return;
			BeginUpdate();
			_landscape = rbtnLandscape.Checked;
			if(rbtnLandscape.Checked)
			{
                pbLandscape.Visible = true;
                pbPortrait.Visible = false;
			}
			else
			{
                pbLandscape.Visible = false;
                pbPortrait.Visible = true;
			}

			Swap(tbWidth, tbHeight);
			Swap(tbLeft, tbTop);
			Swap(tbRight, tbBottom);
			EndUpdate(); 
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			CloseDropDown();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if(_pageSettings == null)
				_pageSettings = new C1PageSettings();

            _pageSettings.UsePrinterPaperSize = this.chkUsePrinterPaperSize.Checked;
            _pageSettings.Landscape = rbtnLandscape.Checked;
            if ((PaperKind)cbPaperSize.SelectedItem == PaperKind.Custom)
            {
                _pageSettings.Width = tbWidth.Value;
                _pageSettings.Height = tbHeight.Value;
                _pageSettings.PaperKind = PaperKind.Custom;
            }
            else
            {
                _pageSettings.PaperKind = (PaperKind)cbPaperSize.SelectedItem;
            }
			_pageSettings.LeftMargin = tbLeft.Value;
			_pageSettings.TopMargin = tbTop.Value;
			_pageSettings.RightMargin = tbRight.Value;
            _pageSettings.BottomMargin = tbBottom.Value;
            
            CloseDropDown();
			PropertyChanged();
		}

		private void btnReset_Click(object sender, EventArgs e)
		{
			_pageSettings = null; // reset
			CloseDropDown();
		}

        #endregion

        #region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C1PageSettingsEditorControl));
			this.grpPaperSize = new System.Windows.Forms.GroupBox();
			this.tbHeight = new UnitEditor();
			this.tbWidth = new UnitEditor();
			this.lblHeight = new System.Windows.Forms.Label();
			this.lblWidth = new System.Windows.Forms.Label();
			this.cbPaperSize = new System.Windows.Forms.ComboBox();
			this.grpMargins = new System.Windows.Forms.GroupBox();
			this.tbRight = new UnitEditor();
			this.tbBottom = new UnitEditor();
			this.tbLeft = new UnitEditor();
			this.lblRight = new System.Windows.Forms.Label();
			this.lblBottom = new System.Windows.Forms.Label();
			this.lblLeft = new System.Windows.Forms.Label();
			this.lblTop = new System.Windows.Forms.Label();
			this.tbTop = new UnitEditor();
			this.grpOrientation = new System.Windows.Forms.GroupBox();
			this.pbLandscape = new System.Windows.Forms.PictureBox();
			this.pbPortrait = new System.Windows.Forms.PictureBox();
			this.rbtnLandscape = new System.Windows.Forms.RadioButton();
			this.rbtnPortrait = new System.Windows.Forms.RadioButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnUseDefault = new System.Windows.Forms.Button();
            this.chkUsePrinterPaperSize = new CheckBox();
			this.grpPaperSize.SuspendLayout();
			this.grpMargins.SuspendLayout();
			this.grpOrientation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbLandscape)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPortrait)).BeginInit();
			this.SuspendLayout();
			// 
			// grpPaperSize
			// 
			this.grpPaperSize.Controls.Add(this.tbHeight);
			this.grpPaperSize.Controls.Add(this.tbWidth);
			this.grpPaperSize.Controls.Add(this.lblHeight);
			this.grpPaperSize.Controls.Add(this.lblWidth);
			this.grpPaperSize.Controls.Add(this.cbPaperSize);
			this.grpPaperSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpPaperSize.Location = new System.Drawing.Point(3, 28);
			this.grpPaperSize.Name = "grpPaperSize";
			this.grpPaperSize.Size = new System.Drawing.Size(260, 102);
			this.grpPaperSize.TabIndex = 0;
			this.grpPaperSize.TabStop = false;
			this.grpPaperSize.Text = " &Paper size ";
			// 
			// tbHeight
			// 
			this.tbHeight.Location = new System.Drawing.Point(101, 72);
			this.tbHeight.Name = "tbHeight";
			this.tbHeight.Size = new System.Drawing.Size(70, 20);
			this.tbHeight.TabIndex = 2;
			this.tbHeight.Text = "0mm";
			this.tbHeight.Value = new Unit("0mm");
			this.tbHeight.ValueChanged += new System.EventHandler(this.tbWidth_ValueChanged);
			// 
			// tbWidth
			// 
			this.tbWidth.Location = new System.Drawing.Point(101, 46);
			this.tbWidth.Name = "tbWidth";
			this.tbWidth.Size = new System.Drawing.Size(70, 20);
			this.tbWidth.TabIndex = 1;
			this.tbWidth.Text = "0mm";
			this.tbWidth.Value = new Unit("0mm");
			this.tbWidth.ValueChanged += new System.EventHandler(this.tbWidth_ValueChanged);
			// 
			// lblHeight
			// 
			this.lblHeight.AutoSize = true;
			this.lblHeight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblHeight.Location = new System.Drawing.Point(6, 75);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(41, 13);
			this.lblHeight.TabIndex = 5;
			this.lblHeight.Text = "&Height:";
			// 
			// lblWidth
			// 
			this.lblWidth.AutoSize = true;
			this.lblWidth.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblWidth.Location = new System.Drawing.Point(6, 49);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(38, 13);
			this.lblWidth.TabIndex = 4;
			this.lblWidth.Text = "&Width:";
			// 
			// cbPaperSize
			// 
			this.cbPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPaperSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbPaperSize.FormattingEnabled = true;
			this.cbPaperSize.Location = new System.Drawing.Point(6, 19);
			this.cbPaperSize.Name = "cbPaperSize";
			this.cbPaperSize.Size = new System.Drawing.Size(165, 21);
			this.cbPaperSize.Sorted = true;
			this.cbPaperSize.TabIndex = 0;
			this.cbPaperSize.SelectedIndexChanged += new System.EventHandler(this.cbPaperSize_SelectedIndexChanged);
			// 
			// grpMargins
			// 
			this.grpMargins.Controls.Add(this.tbRight);
			this.grpMargins.Controls.Add(this.tbBottom);
			this.grpMargins.Controls.Add(this.tbLeft);
			this.grpMargins.Controls.Add(this.lblRight);
			this.grpMargins.Controls.Add(this.lblBottom);
			this.grpMargins.Controls.Add(this.lblLeft);
			this.grpMargins.Controls.Add(this.lblTop);
			this.grpMargins.Controls.Add(this.tbTop);
			this.grpMargins.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpMargins.Location = new System.Drawing.Point(3, 216);
			this.grpMargins.Name = "grpMargins";
			this.grpMargins.Size = new System.Drawing.Size(260, 75);
			this.grpMargins.TabIndex = 2;
			this.grpMargins.TabStop = false;
			this.grpMargins.Text = " Margins ";
			// 
			// tbRight
			// 
			this.tbRight.Location = new System.Drawing.Point(177, 45);
			this.tbRight.Name = "tbRight";
			this.tbRight.Size = new System.Drawing.Size(70, 20);
			this.tbRight.TabIndex = 7;
			this.tbRight.Text = "0mm";
			this.tbRight.Value = new Unit("0mm");
			// 
			// tbBottom
			// 
			this.tbBottom.Location = new System.Drawing.Point(177, 19);
			this.tbBottom.Name = "tbBottom";
			this.tbBottom.Size = new System.Drawing.Size(70, 20);
			this.tbBottom.TabIndex = 5;
			this.tbBottom.Text = "0mm";
			this.tbBottom.Value = new Unit("0mm");
			// 
			// tbLeft
			// 
			this.tbLeft.Location = new System.Drawing.Point(50, 45);
			this.tbLeft.Name = "tbLeft";
			this.tbLeft.Size = new System.Drawing.Size(70, 20);
			this.tbLeft.TabIndex = 3;
			this.tbLeft.Text = "0mm";
			this.tbLeft.Value = new Unit("0mm");
			// 
			// lblRight
			// 
			this.lblRight.AutoSize = true;
			this.lblRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblRight.Location = new System.Drawing.Point(126, 48);
			this.lblRight.Name = "lblRight";
			this.lblRight.Size = new System.Drawing.Size(35, 13);
			this.lblRight.TabIndex = 6;
			this.lblRight.Text = "Right:";
			// 
			// lblBottom
			// 
			this.lblBottom.AutoSize = true;
			this.lblBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblBottom.Location = new System.Drawing.Point(126, 22);
			this.lblBottom.Name = "lblBottom";
			this.lblBottom.Size = new System.Drawing.Size(43, 13);
			this.lblBottom.TabIndex = 4;
			this.lblBottom.Text = "Bottom:";
			// 
			// lblLeft
			// 
			this.lblLeft.AutoSize = true;
			this.lblLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblLeft.Location = new System.Drawing.Point(6, 48);
			this.lblLeft.Name = "lblLeft";
			this.lblLeft.Size = new System.Drawing.Size(28, 13);
			this.lblLeft.TabIndex = 2;
			this.lblLeft.Text = "Left:";
			// 
			// lblTop
			// 
			this.lblTop.AutoSize = true;
			this.lblTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblTop.Location = new System.Drawing.Point(6, 22);
			this.lblTop.Name = "lblTop";
			this.lblTop.Size = new System.Drawing.Size(29, 13);
			this.lblTop.TabIndex = 0;
			this.lblTop.Text = "Top:";
			// 
			// tbTop
			// 
			this.tbTop.Location = new System.Drawing.Point(50, 19);
			this.tbTop.Name = "tbTop";
			this.tbTop.Size = new System.Drawing.Size(70, 20);
			this.tbTop.TabIndex = 1;
			this.tbTop.Text = "0mm";
			this.tbTop.Value = new Unit("0mm");
			// 
			// grpOrientation
			// 
			this.grpOrientation.Controls.Add(this.pbLandscape);
			this.grpOrientation.Controls.Add(this.pbPortrait);
			this.grpOrientation.Controls.Add(this.rbtnLandscape);
			this.grpOrientation.Controls.Add(this.rbtnPortrait);
			this.grpOrientation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpOrientation.Location = new System.Drawing.Point(3, 136);
			this.grpOrientation.Name = "grpOrientation";
			this.grpOrientation.Size = new System.Drawing.Size(260, 74);
			this.grpOrientation.TabIndex = 1;
			this.grpOrientation.TabStop = false;
			this.grpOrientation.Text = " Orientation ";
			// 
			// pbLandscape
			// 
			this.pbLandscape.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbLandscape.Image = ((System.Drawing.Image)(resources.GetObject("pbLandscape.Image")));
			this.pbLandscape.Location = new System.Drawing.Point(177, 21);
			this.pbLandscape.Name = "pbLandscape";
			this.pbLandscape.Size = new System.Drawing.Size(49, 39);
			this.pbLandscape.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbLandscape.TabIndex = 3;
			this.pbLandscape.TabStop = false;
			// 
			// pbPortrait
			// 
			this.pbPortrait.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbPortrait.Image = ((System.Drawing.Image)(resources.GetObject("pbPortrait.Image")));
			this.pbPortrait.Location = new System.Drawing.Point(177, 21);
			this.pbPortrait.Name = "pbPortrait";
			this.pbPortrait.Size = new System.Drawing.Size(49, 39);
			this.pbPortrait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbPortrait.TabIndex = 2;
			this.pbPortrait.TabStop = false;
			// 
			// rbtnLandscape
			// 
			this.rbtnLandscape.AutoSize = true;
			this.rbtnLandscape.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnLandscape.Location = new System.Drawing.Point(9, 44);
			this.rbtnLandscape.Name = "rbtnLandscape";
			this.rbtnLandscape.Size = new System.Drawing.Size(84, 18);
			this.rbtnLandscape.TabIndex = 1;
			this.rbtnLandscape.TabStop = true;
			this.rbtnLandscape.Text = "Landscape";
			this.rbtnLandscape.UseVisualStyleBackColor = true;
			this.rbtnLandscape.Click += new System.EventHandler(this.rbPortrait_Click);
			// 
			// rbtnPortrait
			// 
			this.rbtnPortrait.AutoSize = true;
			this.rbtnPortrait.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnPortrait.Location = new System.Drawing.Point(9, 21);
			this.rbtnPortrait.Name = "rbtnPortrait";
			this.rbtnPortrait.Size = new System.Drawing.Size(64, 18);
			this.rbtnPortrait.TabIndex = 0;
			this.rbtnPortrait.TabStop = true;
			this.rbtnPortrait.Text = "Portrait";
			this.rbtnPortrait.UseVisualStyleBackColor = true;
			this.rbtnPortrait.Click += new System.EventHandler(this.rbPortrait_Click);
			// 
			// btnOk
			// 
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOk.Location = new System.Drawing.Point(107, 297);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(188, 297);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnUseDefault
			// 
			this.btnUseDefault.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUseDefault.Location = new System.Drawing.Point(19, 297);
			this.btnUseDefault.Name = "btnUseDefault";
			this.btnUseDefault.Size = new System.Drawing.Size(75, 23);
			this.btnUseDefault.TabIndex = 5;
			this.btnUseDefault.Text = "Use default";
			this.btnUseDefault.UseVisualStyleBackColor = true;
			this.btnUseDefault.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// chkUsePrinterPaperSize
			// 
            this.chkUsePrinterPaperSize.AutoSize = true;
            this.chkUsePrinterPaperSize.Location = new System.Drawing.Point(3, 5);
            this.chkUsePrinterPaperSize.Name = "chkUsePrinterPaperSize";
            this.chkUsePrinterPaperSize.Size = new System.Drawing.Size(128, 17);
            this.chkUsePrinterPaperSize.TabIndex = 6;
            this.chkUsePrinterPaperSize.Text = "Use printer paper size";
            this.chkUsePrinterPaperSize.UseVisualStyleBackColor = true;
            this.chkUsePrinterPaperSize.CheckedChanged += new System.EventHandler(this.chkUsePrinterPaperSize_CheckedChanged);
			// 
			// C1PageSettingsEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkUsePrinterPaperSize);
			this.Controls.Add(this.btnUseDefault);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.grpOrientation);
			this.Controls.Add(this.grpMargins);
			this.Controls.Add(this.grpPaperSize);
			this.Name = "C1PageSettingsEditorControl";
			this.Size = new System.Drawing.Size(266, 323);
			this.grpPaperSize.ResumeLayout(false);
			this.grpPaperSize.PerformLayout();
			this.grpMargins.ResumeLayout(false);
			this.grpMargins.PerformLayout();
			this.grpOrientation.ResumeLayout(false);
			this.grpOrientation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbLandscape)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPortrait)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		private void chkUsePrinterPaperSize_CheckedChanged(object sender, EventArgs e)
		{
			grpPaperSize.Enabled = !chkUsePrinterPaperSize.Checked;
			cbPaperSize.Enabled = !chkUsePrinterPaperSize.Checked;
			lblWidth.Enabled = !chkUsePrinterPaperSize.Checked;
			tbWidth.Enabled = !chkUsePrinterPaperSize.Checked;
			lblHeight.Enabled = !chkUsePrinterPaperSize.Checked;
			tbHeight.Enabled = !chkUsePrinterPaperSize.Checked;
			grpOrientation.Enabled = !chkUsePrinterPaperSize.Checked;
			rbtnLandscape.Enabled = !chkUsePrinterPaperSize.Checked;
			rbtnPortrait.Enabled = !chkUsePrinterPaperSize.Checked;
			pbLandscape.Enabled = !chkUsePrinterPaperSize.Checked;
		}
	}
}
