/*
 * Shows the XLS export options as an extension of the shared complex-exporter options form, adding
 * content type, font scaling, tolerance, one-page-per-sheet and data-only controls.
 * ProcessPaginated and two CheckedChanged handlers keep these choices consistent. One page per
 * sheet needs pagination, and data-only excludes both pagination and fixed positioning. The
 * content type and tolerance controls are live only when paginated. The properties read and write
 * the controls directly, forcing PagePerSheet to false without pagination and DataOnly to false
 * when Document is not a TelviLor.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using SmartAssembly.Attributes;
using System.ComponentModel;
using C1.FenleVel.Localization;
using C1.Win.Localization;

namespace C1.FenleVel.Export
{
	#region XlsOptionsForm

	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
    [EndUserLocalizeOptions]
    public class XlsOptionsForm : ComplexExporterOptionsForm
    {
		#region Private-Membres
		
		/// <summary>
		/// Designer component container, released in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Variable of the <see cref="BookContent"/> property.
		/// </summary>
		protected System.Windows.Forms.GroupBox m_grpDocContentType;
		/// <summary>
		/// Variable of the <see cref="BookContent"/> property with <see cref="Xls.XlsBookContentEnum.Auto" /> value.
		/// </summary>
		protected System.Windows.Forms.RadioButton m_rbtnContentAuto;
		/// <summary>
		/// Variable of the <see cref="BookContent"/> property with <see cref="Xls.XlsBookContentEnum.Text" /> value.
		/// </summary>
		protected System.Windows.Forms.RadioButton m_rbtnContentText;
		/// <summary>
		/// Variable of the <see cref="BookContent"/> property with <see cref="Xls.XlsBookContentEnum.Table" /> value.
		/// </summary>
		protected System.Windows.Forms.RadioButton m_rbtnContentTable;
		/// <summary>
		/// Variable of the <see cref="FontScaling"/> property.
		/// </summary>
		protected System.Windows.Forms.Label m_lblFontsSizeDelta;
		/// <summary>
		/// Variable of the <see cref="FontScaling"/> property.
		/// </summary>
		protected System.Windows.Forms.NumericUpDown m_numFontScaling;
		/// <summary>
		/// Variable of the <see cref="Tolerance"/> property.
		/// </summary>
		protected System.Windows.Forms.Label m_lblTolerance;
		/// <summary>
		/// Variable of the <see cref="Tolerance"/> property.
		/// </summary>
		protected System.Windows.Forms.NumericUpDown m_numTolerance;
		/// <summary>
		/// Variable of the <see cref="PagePerSheet"/> property.
		/// </summary>
		protected System.Windows.Forms.CheckBox m_chkPagePerSheet;
		/// <summary>
		/// Variable of the <see cref="DataOnly"/> property.
		/// </summary>
		protected System.Windows.Forms.CheckBox m_chkDataOnly;
		
		#endregion

		#region Constructors

		[EditorBrowsable(EditorBrowsableState.Never)]
        public XlsOptionsForm()
		{
			// Must run first: it creates the controls and wires both CheckedChanged handlers.
			InitializeComponent();
			StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings), this, typeof(XlsOptionsForm));
		}

		#endregion

		#region Protected-Methods

		/// <summary>
		/// Base runs first. With pagination on, one page per sheet is enabled and data-only is
		/// cleared and locked. With neither pagination nor fixed positioning, one page per sheet is
		/// cleared and locked and data-only is enabled.
		/// </summary>
		protected override void ProcessPaginated()
		{
			base.ProcessPaginated();

			if (m_chkPaginated.Checked)
			{
				m_chkPagePerSheet.Enabled = true;
			}
			else
			{
				// The chained assignment sets Checked to false first, then Enabled.
				m_chkPagePerSheet.Enabled = m_chkPagePerSheet.Checked = false;
			}

			if (m_chkPaginated.Checked || m_chkFixedPositioning.Checked)
			{
				// Clearing data-only raises m_chkDataOnly_CheckedChanged when it was checked,
				// which re-enables the pagination and fixed-positioning checkboxes.
				m_chkDataOnly.Enabled = m_chkDataOnly.Checked = false;
			}
			else
			{
				m_chkDataOnly.Enabled = true;
			}

			// Content type and tolerance apply only to paginated output, so they are disabled
			// otherwise.
			m_grpDocContentType.Enabled = Paginated;
			m_rbtnContentAuto.Enabled = Paginated;
			m_rbtnContentText.Enabled = Paginated;
			m_rbtnContentTable.Enabled = Paginated;
			m_lblTolerance.Enabled = Paginated;
			m_numTolerance.Enabled = Paginated;
		}

		#endregion
		
		#region Properties

		/// <summary>
		/// Gets or sets what document content type should be in the result document.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual C1.FenleVel.Export.Xls.XlsBookContentEnum BookContent
		{
			get
			{
				if (m_rbtnContentAuto.Checked) return C1.FenleVel.Export.Xls.XlsBookContentEnum.Auto;
				if (m_rbtnContentText.Checked) return C1.FenleVel.Export.Xls.XlsBookContentEnum.Text;
				if (m_rbtnContentTable.Checked) return C1.FenleVel.Export.Xls.XlsBookContentEnum.Table;
				// Falls back to Auto when no radio button is checked.
				return C1.FenleVel.Export.Xls.XlsBookContentEnum.Auto;
			}
			set
			{
				// Any value other than Text or Table selects Auto; e.g. Table sets Table true and
				// both Text and Auto false.
				m_rbtnContentText.Checked = value == C1.FenleVel.Export.Xls.XlsBookContentEnum.Text;
				m_rbtnContentTable.Checked = value == C1.FenleVel.Export.Xls.XlsBookContentEnum.Table;
				m_rbtnContentAuto.Checked = value != C1.FenleVel.Export.Xls.XlsBookContentEnum.Text && value != C1.FenleVel.Export.Xls.XlsBookContentEnum.Table;
			}
		}

        /// <summary>
        /// Gets or sets the font scaling settings.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual float FontScaling
        {
			get
			{
				return (float)m_numFontScaling.Value;
			}
			set
			{
				// A value outside the control's Minimum..Maximum makes NumericUpDown throw
				// ArgumentOutOfRangeException.
				m_numFontScaling.Value = (decimal)value;
			}
        }

		/// <summary>
		/// Gets or sets the tolerance when analyzing PrintDocument structure.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int Tolerance
		{
			get
			{
				// Casting the decimal truncates it; the control shows no decimal places, so it
				// holds whole numbers.
				return (int)m_numTolerance.Value;
			}
			set
			{
				// Values above the control's Maximum of 10 or below 0 throw
				// ArgumentOutOfRangeException.
				m_numTolerance.Value = (decimal)value;
			}
		}

		/// <summary>
		/// Fit page width to sheet width.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool PagePerSheet
		{
			get
			{
				// Reads false whenever output is not paginated.
				if (!this.Paginated) return false;

				return m_chkPagePerSheet.Checked;
			}
			set
			{
				// Coerced so a non-paginated form never stores one page per sheet.
				if (!this.Paginated) value = false;
				m_chkPagePerSheet.Checked = value;
			}
		}

		/// <summary>
		/// Export data rows only.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool DataOnly
		{
			get
			{
				// Data-only applies only to a TelviLor; for any other document it reads
				// false and cannot be set true.
				if (!(Document is TelviLor)) return false;
				return m_chkDataOnly.Checked;
			}
			set
			{
				if (!(Document is TelviLor)) value = false;
				m_chkDataOnly.Checked = value;
			}
		}

		#endregion
			
		/// <summary>
		/// Checking data-only clears both layout options, reruns ProcessPaginated to refresh
		/// dependent controls, and only then locks both layout checkboxes. Unchecking only unlocks
		/// them.
		/// </summary>
		private void m_chkDataOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_chkDataOnly.Checked)
			{
				m_chkPaginated.Checked = m_chkFixedPositioning.Checked = false;
				ProcessPaginated();
				m_chkPaginated.Enabled = m_chkFixedPositioning.Enabled = false;
			}
			else
			{
				m_chkPaginated.Enabled = m_chkFixedPositioning.Enabled = true;
			}
		}

		/// <summary>
		/// Wired in InitializeComponent. Checking fixed positioning clears and locks data-only, and
		/// that clearing triggers the data-only handler's unlock branch.
		/// </summary>
		private void m_chkFixedPositioning_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_chkFixedPositioning.Checked)
			{
				m_chkDataOnly.Enabled = m_chkDataOnly.Checked = false;
			}
			else
			{
				m_chkDataOnly.Enabled = true;
			}
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Designer generated code

        /// <summary>
        /// Wires the fixed-positioning handler on the inherited checkbox and hides the document
        /// info button. BeginInit/EndInit bracket the NumericUpDown setup so Minimum, Maximum and
        /// Value are applied together.
        /// </summary>
        private void InitializeComponent()
		{
			this.m_grpDocContentType = new System.Windows.Forms.GroupBox();
			this.m_rbtnContentTable = new System.Windows.Forms.RadioButton();
			this.m_rbtnContentText = new System.Windows.Forms.RadioButton();
			this.m_rbtnContentAuto = new System.Windows.Forms.RadioButton();
			this.m_lblFontsSizeDelta = new System.Windows.Forms.Label();
			this.m_numFontScaling = new System.Windows.Forms.NumericUpDown();
			this.m_numTolerance = new System.Windows.Forms.NumericUpDown();
			this.m_lblTolerance = new System.Windows.Forms.Label();
			this.m_chkPagePerSheet = new System.Windows.Forms.CheckBox();
			this.m_chkDataOnly = new System.Windows.Forms.CheckBox();
			this.m_grpDocContentType.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontScaling)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numTolerance)).BeginInit();
			this.SuspendLayout();
			// 
			// m_chkFixedPositioning
			// 
			this.m_chkFixedPositioning.CheckedChanged += new System.EventHandler(this.m_chkFixedPositioning_CheckedChanged);
			// 
			// m_chkOpenXmlDocument
			// 
			this.m_chkOpenXmlDocument.Location = new System.Drawing.Point(12, 253);
			this.m_chkOpenXmlDocument.TabIndex = 8;
			// 
			// m_btnOk
			// 
			this.m_btnOk.Location = new System.Drawing.Point(216, 301);
			this.m_btnOk.TabIndex = 12;
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Location = new System.Drawing.Point(297, 301);
			this.m_btnCancel.TabIndex = 13;
			// 
			// m_btnDocumentInfo
			// 
			this.m_btnDocumentInfo.Location = new System.Drawing.Point(12, 301);
			this.m_btnDocumentInfo.TabIndex = 10;
			this.m_btnDocumentInfo.Visible = false;
			// 
			// m_chkPreview
			// 
			this.m_chkPreview.Location = new System.Drawing.Point(12, 277);
			this.m_chkPreview.TabIndex = 9;
			// 
			// m_btnOutputRange
			// 
			this.m_btnOutputRange.Location = new System.Drawing.Point(114, 301);
			this.m_btnOutputRange.TabIndex = 11;
			// 
			// m_grpDocContentType
			// 
			this.m_grpDocContentType.Controls.Add(this.m_rbtnContentTable);
			this.m_grpDocContentType.Controls.Add(this.m_rbtnContentText);
			this.m_grpDocContentType.Controls.Add(this.m_rbtnContentAuto);
			this.m_grpDocContentType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_grpDocContentType.Location = new System.Drawing.Point(12, 59);
			this.m_grpDocContentType.Name = "m_grpDocContentType";
			this.m_grpDocContentType.Size = new System.Drawing.Size(360, 96);
			this.m_grpDocContentType.TabIndex = 2;
			this.m_grpDocContentType.TabStop = false;
			this.m_grpDocContentType.Text = " Type of document content: ";
			// 
			// m_rbtnContentTable
			// 
			this.m_rbtnContentTable.AutoSize = true;
			this.m_rbtnContentTable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_rbtnContentTable.Location = new System.Drawing.Point(6, 67);
			this.m_rbtnContentTable.Name = "m_rbtnContentTable";
			this.m_rbtnContentTable.Size = new System.Drawing.Size(187, 18);
			this.m_rbtnContentTable.TabIndex = 2;
			this.m_rbtnContentTable.Text = "Table (document is mostly tables)";
			// 
			// m_rbtnContentText
			// 
			this.m_rbtnContentText.AutoSize = true;
			this.m_rbtnContentText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_rbtnContentText.Location = new System.Drawing.Point(6, 43);
			this.m_rbtnContentText.Name = "m_rbtnContentText";
			this.m_rbtnContentText.Size = new System.Drawing.Size(170, 18);
			this.m_rbtnContentText.TabIndex = 1;
			this.m_rbtnContentText.Text = "Text (document is mostly text)";
			// 
			// m_rbtnContentAuto
			// 
			this.m_rbtnContentAuto.AutoSize = true;
			this.m_rbtnContentAuto.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_rbtnContentAuto.Location = new System.Drawing.Point(6, 19);
			this.m_rbtnContentAuto.Name = "m_rbtnContentAuto";
			this.m_rbtnContentAuto.Size = new System.Drawing.Size(113, 18);
			this.m_rbtnContentAuto.TabIndex = 0;
			this.m_rbtnContentAuto.Text = "Auto (autodetect)";
			// 
			// m_lblFontsSizeDelta
			// 
			this.m_lblFontsSizeDelta.AutoSize = true;
			this.m_lblFontsSizeDelta.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_lblFontsSizeDelta.Location = new System.Drawing.Point(69, 189);
			this.m_lblFontsSizeDelta.Name = "m_lblFontsSizeDelta";
			this.m_lblFontsSizeDelta.Size = new System.Drawing.Size(145, 13);
			this.m_lblFontsSizeDelta.TabIndex = 5;
			this.m_lblFontsSizeDelta.Text = "Change fonts size by (points):";
			this.m_lblFontsSizeDelta.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_numFontScaling
			// 
			this.m_numFontScaling.DecimalPlaces = 1;
			this.m_numFontScaling.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			this.m_numFontScaling.Location = new System.Drawing.Point(227, 187);
			this.m_numFontScaling.Maximum = new decimal(new int[] { 25, 0, 0, 65536 });
			this.m_numFontScaling.Minimum = new decimal(new int[] { 35, 0, 0, -2147418112 });
			this.m_numFontScaling.Name = "m_numFontScaling";
			this.m_numFontScaling.Size = new System.Drawing.Size(64, 20);
			this.m_numFontScaling.TabIndex = 6;
			this.m_numFontScaling.Value = new decimal(new int[] { 1, 0, 0, -2147483648 });
			// 
			// m_numTolerance
			// 
			this.m_numTolerance.Location = new System.Drawing.Point(227, 161);
			this.m_numTolerance.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.m_numTolerance.Name = "m_numTolerance";
			this.m_numTolerance.Size = new System.Drawing.Size(64, 20);
			this.m_numTolerance.TabIndex = 4;
			// 
			// m_lblTolerance
			// 
			this.m_lblTolerance.AutoSize = true;
			this.m_lblTolerance.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_lblTolerance.Location = new System.Drawing.Point(14, 163);
			this.m_lblTolerance.Name = "m_lblTolerance";
			this.m_lblTolerance.Size = new System.Drawing.Size(200, 13);
			this.m_lblTolerance.TabIndex = 3;
			this.m_lblTolerance.Text = "Tolerance detecting text bounds (points):";
			this.m_lblTolerance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_chkPagePerSheet
			// 
			this.m_chkPagePerSheet.AutoSize = true;
			this.m_chkPagePerSheet.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkPagePerSheet.Location = new System.Drawing.Point(12, 229);
			this.m_chkPagePerSheet.Name = "m_chkPagePerSheet";
			this.m_chkPagePerSheet.Size = new System.Drawing.Size(126, 18);
			this.m_chkPagePerSheet.TabIndex = 7;
			this.m_chkPagePerSheet.Text = "One page per sheet";
			// 
			// m_chkDataOnly
			// 
			this.m_chkDataOnly.AutoSize = true;
			this.m_chkDataOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkDataOnly.Location = new System.Drawing.Point(227, 229);
			this.m_chkDataOnly.Name = "m_chkDataOnly";
			this.m_chkDataOnly.Size = new System.Drawing.Size(108, 18);
			this.m_chkDataOnly.TabIndex = 7;
			this.m_chkDataOnly.Text = "Export data only";
			this.m_chkDataOnly.CheckedChanged += new System.EventHandler(this.m_chkDataOnly_CheckedChanged);
			// 
			// XlsOptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(383, 336);
			this.Controls.Add(this.m_chkDataOnly);
			this.Controls.Add(this.m_chkPagePerSheet);
			this.Controls.Add(this.m_lblTolerance);
			this.Controls.Add(this.m_numTolerance);
			this.Controls.Add(this.m_numFontScaling);
			this.Controls.Add(this.m_lblFontsSizeDelta);
			this.Controls.Add(this.m_grpDocContentType);
			this.Name = "XlsOptionsForm";
			this.Text = "Save as XLS";
			this.Controls.SetChildIndex(this.m_chkOpenXmlDocument, 0);
			this.Controls.SetChildIndex(this.m_chkFixedPositioning, 0);
			this.Controls.SetChildIndex(this.m_chkPaginated, 0);
			this.Controls.SetChildIndex(this.m_btnOutputRange, 0);
			this.Controls.SetChildIndex(this.m_btnOk, 0);
			this.Controls.SetChildIndex(this.m_chkPreview, 0);
			this.Controls.SetChildIndex(this.m_btnCancel, 0);
			this.Controls.SetChildIndex(this.m_grpDocContentType, 0);
			this.Controls.SetChildIndex(this.m_lblFontsSizeDelta, 0);
			this.Controls.SetChildIndex(this.m_numFontScaling, 0);
			this.Controls.SetChildIndex(this.m_numTolerance, 0);
			this.Controls.SetChildIndex(this.m_lblTolerance, 0);
			this.Controls.SetChildIndex(this.m_btnDocumentInfo, 0);
			this.Controls.SetChildIndex(this.m_chkPagePerSheet, 0);
			this.Controls.SetChildIndex(this.m_chkDataOnly, 0);
			this.m_grpDocContentType.ResumeLayout(false);
			this.m_grpDocContentType.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontScaling)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numTolerance)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
	#endregion
}
