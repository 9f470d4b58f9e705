/*
 * Dialog for choosing which pages to output: all pages, a from-to range, or a typed page list,
 * each optionally in inverted order. SetOutputRange loads an OutputRange into the controls, and
 * BuildOutputRange reads them back into a new one. The OK handler checks the input first and
 * closes with DialogResult.OK only when it is valid. Editing the numbers or the list text selects
 * the matching radio button, and the Allow properties enable or disable each choice together with
 * its related controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using C1.FenleVel;
using C1.FenleVel.Localization;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using C1.Win.Localization;

namespace C1.FenleVel.Forms
{
	/// <summary>
	/// Form for 'Output range' specifying.
	/// </summary>
	[EndUserLocalizeOptions]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	public class OutputRangeForm : C1.FenleVel.Forms.BaseForm
	{
        private System.ComponentModel.IContainer components;

		protected System.Windows.Forms.RadioButton m_rbtnAll;
		protected System.Windows.Forms.RadioButton m_rbtnPageRange;
		protected System.Windows.Forms.RadioButton m_rbtnPageList;

		protected System.Windows.Forms.Label m_lblFrom;
		protected System.Windows.Forms.NumericUpDown m_numFromPageNumber;
		protected System.Windows.Forms.Label m_lblTo;
		protected System.Windows.Forms.NumericUpDown m_numToPageNumber;
		protected System.Windows.Forms.TextBox m_txtPageList;
		protected System.Windows.Forms.CheckBox m_chkInverted;
		protected System.Windows.Forms.Button m_btnOk;
		protected System.Windows.Forms.Button m_btnCancel;

		/// <summary>
		/// Creates an instance of the <see cref="OutputRangeForm"/>.
		/// </summary>
		public OutputRangeForm()
		{
			// The controls must exist before localization replaces their texts.
			InitializeComponent();

			StringsManager.LocalizeControl(typeof(Strings), this, typeof(OutputRangeForm));
		}

		/// <summary>
		/// Sets the output range.
		/// </summary>
		/// <param name="range"><see cref="OutputRange"/>.</param>
		public virtual void SetOutputRange(OutputRange range)
		{
			// Each case selects its radio button and fills only that type's controls; the other
			// controls keep their current values.
			switch (range.Type)
			{
				case OutputRangeTypeEnum.All: m_rbtnAll.Checked = true;
					break;
				case OutputRangeTypeEnum.PageList: 
					m_rbtnPageList.Checked = true;
					m_txtPageList.Text = range.ToString();
					break;
				case OutputRangeTypeEnum.PageRange:
					m_rbtnPageRange.Checked = true;
					// The Maximum first takes the range's highest page, so that a range above the
					// current Maximum does not make NumericUpDown throw.
					MaxPageNumber = Math.Max(range.FromPage, range.ToPage);
					this.m_numFromPageNumber.Value = range.FromPage;
					this.m_numToPageNumber.Value = range.ToPage;
					break;
			}

			// Inversion is copied for every range type.
			m_chkInverted.Checked = range.Inverted;
			// The Maximum is set after the values, so page values above it are clamped to it.
			m_numToPageNumber.Maximum = range.MaxPageNumber;
			m_numFromPageNumber.Maximum = range.MaxPageNumber;
		}

		/// <summary>
		/// Builds the output range.
		/// </summary>
		/// <returns><see cref="OutputRange"/>.</returns>
		public virtual OutputRange BuildOutputRange()
		{
			OutputRange r;
			if (m_rbtnAll.Checked)
			{
				r = new OutputRange();
			}
			else if (m_rbtnPageRange.Checked)
			{
				r = new OutputRange((int)m_numFromPageNumber.Value, (int)m_numToPageNumber.Value);
			}
			else if (m_rbtnPageList.Checked)
			{
				// The text is passed as typed. The OK handler is what rejects text that
				// OutputRange.ParseString cannot read.
				r = new OutputRange(m_txtPageList.Text);
			}
			else
			{
				// Reached only when no radio button is checked.
				return null;
			}

			r.Inverted = m_chkInverted.Checked;
			return r;
		}

        /// <summary>
        /// Creates an instance of OutputRangeForm.
        /// </summary>
        /// <param name="customType"></param>
        /// <param name="defaultType"></param>
        /// <returns></returns>
        public static OutputRangeForm CreateForm(System.Type customType, System.Type defaultType)
		{
			// customType is used when given and must derive from OutputRangeForm, or the cast
			// throws InvalidCastException. Activator also needs a public parameterless constructor
			// on whichever type is used.
			if (customType != null)
				return (OutputRangeForm)Activator.CreateInstance(customType);
			else
				return (OutputRangeForm)Activator.CreateInstance(defaultType);
		}

        /// <summary>
        /// Enables the range all.
        /// </summary>
        public bool AllowAll
		{
			get
			{
				return m_rbtnAll.Enabled;
			}
			set
			{
				m_rbtnAll.Enabled = value;
			}
		}

        /// <summary>
        /// Enables the page range.
        /// </summary>
        public bool AllowPageRange
		{
			get
			{
				return m_rbtnPageRange.Enabled;
			}
			set
			{
				// The radio button, both labels and both number boxes switch together, so that
				// none stays editable while the choice is off.
				m_rbtnPageRange.Enabled = value;
				m_lblFrom.Enabled = value;
				m_numFromPageNumber.Enabled = value;
				m_lblTo.Enabled = value;
				m_numToPageNumber.Enabled = value;
			}
		}

        /// <summary>
        /// Enables the page list.
        /// </summary>
        public bool AllowPageList
		{
			get
			{
				return m_rbtnPageList.Enabled;
			}
			set
			{
				m_rbtnPageList.Enabled = value;
				m_txtPageList.Enabled = value;
			}
		}

        /// <summary>
        /// Enables the inverted pages.
        /// </summary>
        public bool AllowInverted
		{
			get
			{
				return m_chkInverted.Enabled;
			}
			set
			{
				m_chkInverted.Enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets maximal page number.
		/// </summary>
		public int MaxPageNumber
		{
			get
			{
				// Reads only the To box; the setter keeps both boxes at the same Maximum.
				return (int)m_numToPageNumber.Maximum;
			}
			set
			{
				m_numToPageNumber.Maximum = value;
				m_numFromPageNumber.Maximum = value;
			}
		}

		/// <summary>
		/// Wired to ValueChanged of both number boxes, so changing either one selects the page
		/// range choice. Values set from code, such as in SetOutputRange, do the same.
		/// </summary>
		private void m_numFromPageNumber_ValueChanged(object sender, EventArgs e)
		{
			m_rbtnPageRange.Checked = true;
		}

		private void m_txtPagesList_TextChanged(object sender, EventArgs e)
		{
			m_rbtnPageList.Checked = true;
		}

		/// <summary>
		/// On invalid input the offending control gets focus, a message is shown and DialogResult
		/// is left unset, so the dialog stays open. Example: from 5 to 3 is rejected. The Cancel
		/// button closes through its own DialogResult.
		/// </summary>
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			if (m_rbtnPageRange.Checked)
			{
				if (m_numFromPageNumber.Value > m_numToPageNumber.Value)
				{
					ActiveControl = m_numFromPageNumber;
					MessageBox.Show(this, Strings.OutputRangeForm.InvalidPagesRange, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else if (m_rbtnPageList.Checked)
			{
				// ParseString returns null for a list it cannot read.
				if (OutputRange.ParseString(m_txtPageList.Text) == null)
				{
					ActiveControl = m_txtPageList;
					MessageBox.Show(this, Strings.OutputRangeForm.InvalidPagesList, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			DialogResult = DialogResult.OK;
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
			this.m_rbtnAll = new System.Windows.Forms.RadioButton();
			this.m_rbtnPageRange = new System.Windows.Forms.RadioButton();
			this.m_rbtnPageList = new System.Windows.Forms.RadioButton();
			this.m_lblFrom = new System.Windows.Forms.Label();
			this.m_numFromPageNumber = new System.Windows.Forms.NumericUpDown();
			this.m_lblTo = new System.Windows.Forms.Label();
			this.m_numToPageNumber = new System.Windows.Forms.NumericUpDown();
			this.m_txtPageList = new System.Windows.Forms.TextBox();
			this.m_chkInverted = new System.Windows.Forms.CheckBox();
			this.m_btnOk = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_numFromPageNumber)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numToPageNumber)).BeginInit();
			this.SuspendLayout();
			// 
			// m_rbtnAll
			// 
			this.m_rbtnAll.AutoSize = true;
			this.m_rbtnAll.Checked = true;
			this.m_rbtnAll.Location = new System.Drawing.Point(12, 12);
			this.m_rbtnAll.Name = "m_rbtnAll";
			this.m_rbtnAll.Size = new System.Drawing.Size(36, 17);
			this.m_rbtnAll.TabIndex = 0;
			this.m_rbtnAll.TabStop = true;
			this.m_rbtnAll.Text = "All";
			// 
			// m_rbtnPageRange
			// 
			this.m_rbtnPageRange.AutoSize = true;
			this.m_rbtnPageRange.Location = new System.Drawing.Point(12, 39);
			this.m_rbtnPageRange.Name = "m_rbtnPageRange";
			this.m_rbtnPageRange.Size = new System.Drawing.Size(55, 17);
			this.m_rbtnPageRange.TabIndex = 1;
			this.m_rbtnPageRange.Text = "Pages";
			// 
			// m_rbtnPageList
			// 
			this.m_rbtnPageList.AutoSize = true;
			this.m_rbtnPageList.Location = new System.Drawing.Point(12, 66);
			this.m_rbtnPageList.Name = "m_rbtnPageList";
			this.m_rbtnPageList.Size = new System.Drawing.Size(70, 17);
			this.m_rbtnPageList.TabIndex = 2;
			this.m_rbtnPageList.Text = "Pages list";
			// 
			// m_lblFrom
			// 
			this.m_lblFrom.AutoSize = true;
			this.m_lblFrom.Location = new System.Drawing.Point(90, 41);
			this.m_lblFrom.Name = "m_lblFrom";
			this.m_lblFrom.Size = new System.Drawing.Size(27, 13);
			this.m_lblFrom.TabIndex = 3;
			this.m_lblFrom.Text = "from";
			// 
			// m_numFromPageNumber
			// 
			this.m_numFromPageNumber.Location = new System.Drawing.Point(120, 37);
			this.m_numFromPageNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_numFromPageNumber.Name = "m_numFromPageNumber";
			this.m_numFromPageNumber.Size = new System.Drawing.Size(68, 20);
			this.m_numFromPageNumber.TabIndex = 4;
			this.m_numFromPageNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_numFromPageNumber.ValueChanged += new System.EventHandler(this.m_numFromPageNumber_ValueChanged);
			// 
			// m_lblTo
			// 
			this.m_lblTo.AutoSize = true;
			this.m_lblTo.Location = new System.Drawing.Point(194, 41);
			this.m_lblTo.Name = "m_lblTo";
			this.m_lblTo.Size = new System.Drawing.Size(16, 13);
			this.m_lblTo.TabIndex = 5;
			this.m_lblTo.Text = "to";
			// 
			// m_numToPageNumber
			// 
			this.m_numToPageNumber.Location = new System.Drawing.Point(212, 37);
			this.m_numToPageNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_numToPageNumber.Name = "m_numToPageNumber";
			this.m_numToPageNumber.Size = new System.Drawing.Size(68, 20);
			this.m_numToPageNumber.TabIndex = 6;
			this.m_numToPageNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_numToPageNumber.ValueChanged += new System.EventHandler(this.m_numFromPageNumber_ValueChanged);
			// 
			// m_txtPageList
			// 
			this.m_txtPageList.Location = new System.Drawing.Point(91, 64);
			this.m_txtPageList.Name = "m_txtPageList";
			this.m_txtPageList.Size = new System.Drawing.Size(189, 20);
			this.m_txtPageList.TabIndex = 7;
			this.m_txtPageList.TextChanged += new System.EventHandler(this.m_txtPagesList_TextChanged);
			// 
			// m_chkInverted
			// 
			this.m_chkInverted.AutoSize = true;
			this.m_chkInverted.Location = new System.Drawing.Point(12, 110);
			this.m_chkInverted.Name = "m_chkInverted";
			this.m_chkInverted.Size = new System.Drawing.Size(92, 17);
			this.m_chkInverted.TabIndex = 8;
			this.m_chkInverted.Text = "Inverted order";
			// 
			// m_btnOk
			// 
			this.m_btnOk.Location = new System.Drawing.Point(124, 138);
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.Size = new System.Drawing.Size(75, 23);
			this.m_btnOk.TabIndex = 9;
			this.m_btnOk.Text = "&OK";
			this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(205, 138);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 10;
			this.m_btnCancel.Text = "&Cancel";
			// 
			// OutputRangeForm
			// 
			this.AcceptButton = this.m_btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 172);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.m_chkInverted);
			this.Controls.Add(this.m_txtPageList);
			this.Controls.Add(this.m_numToPageNumber);
			this.Controls.Add(this.m_lblTo);
			this.Controls.Add(this.m_numFromPageNumber);
			this.Controls.Add(this.m_lblFrom);
			this.Controls.Add(this.m_rbtnPageList);
			this.Controls.Add(this.m_rbtnPageRange);
			this.Controls.Add(this.m_rbtnAll);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OutputRangeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Pages";
			((System.ComponentModel.ISupportInitialize)(this.m_numFromPageNumber)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numToPageNumber)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
