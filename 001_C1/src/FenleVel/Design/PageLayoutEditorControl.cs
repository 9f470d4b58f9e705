/*
 * A drop-down editor for a PageLayout's paper settings and column definitions that works on copies
 * and writes them back only when OK is pressed. Assigning PageLayout (or Value) clones the
 * layout's page settings and columns into _pageSettings and _columns, sets the two "use default"
 * check boxes, and refreshes every control. Handlers change only these copies, then call
 * UpdatePaperSizeControls or UpdateColumnsControls, which rebuild the UI inside
 * BeginUpdate/EndUpdate; handlers return early while UpdateLocked is set, so programmatic control
 * changes are not fed back into the copies. The column grid is virtual, reading and writing
 * _columns through CellValueNeeded and CellValuePushed, and btnOk_Click copies the working state
 * into the layout, closes the drop-down and calls PropertyChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;

using C1.FenleVel;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Design
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class PageLayoutEditorControl : DropDownEditorControlBase
	{
		#region Fields
		/// <summary>
		/// Layout being edited; null stands for "use the default layout", and Value returns this
		/// field.
		/// </summary>
		PageLayout _pageLayout;
		/// <summary>
		/// Working copy of the paper settings, changed by the handlers and copied into the layout
		/// only in btnOk_Click.
		/// </summary>
		C1PageSettings _pageSettings;
		/// <summary>
		/// Working copy of the column definitions, also the data source of the virtual grid.
		/// </summary>
		PageColumnDefCollection _columns;

		# region UI
		private IContainer components;
		private Button btnUseDefault;
		private Button btnCancel;
		private ComboBox cbPaperSize;
		private Button btnCustomizePaperSize;
		private CheckBox chkDefaultPaperSize;
		private GroupBox grpPaperSize;
		private GroupBox grpColumns;
		private CheckBox chkDefaultColumns;
		private NumericUpDown numColumnCount;
		private Label lblColumnCount;
		private Button btnOk;
		private Button btnInsert;
		private Button btnDelete;
		private Button btnDown;
		private Button btnUp;
		private DataGridView dgvColumns;
		private DataGridViewTextBoxColumn clWidth;
		private DataGridViewTextBoxColumn clSpacing;
		private CheckBox chkLandscape;
		private Label lblPaperSize;
		private CheckBox chkUsePrinterPaperSize;
		#endregion

		#endregion

		#region Ctor
		public PageLayoutEditorControl()
		{
			InitializeComponent();
			C1.Win.Localization.StringsManager.LocalizeControl(typeof(DesignStrings), this, typeof(PageLayoutEditorControl));
			// The combo box is Sorted, so the list is ordered by display text, not by enum value.
			PaperKind[] paperKinds = (PaperKind[])Enum.GetValues(typeof(PaperKind));
			for (int i = 0; i < paperKinds.Length; i++)
			{
				cbPaperSize.Items.Add(paperKinds[i]);
			}
		}
		#endregion

		#region Methods

		#region Private Impl
		/// <summary>
		/// Only the row count is set here; cell contents are fetched later through CellValueNeeded.
		/// Rows.Clear drops the current cell, so the previous one is restored only if it still
		/// fits, e.g. row 3 is not reselected after shrinking to 2 rows.
		/// </summary>
		private void UpdateColumnsGrid()
		{
			Point currCell = dgvColumns.CurrentCellAddress;
			dgvColumns.Rows.Clear();
			if (_columns.Count > 0)
				dgvColumns.Rows.Add(_columns.Count);
			if (currCell.Y < dgvColumns.Rows.Count && currCell.Y >= 0 &&
				currCell.X < dgvColumns.Columns.Count && currCell.X >= 0)
				dgvColumns.CurrentCell = dgvColumns.Rows[currCell.Y].Cells[currCell.X];
		}

		/// <summary>
		/// Delete needs more than one column, so the list cannot be emptied with it; Up needs a row
		/// above, Down a row below.
		/// </summary>
		private void UpdateColumnsButtons()
		{
			int index = dgvColumns.CurrentCellAddress.Y;
			btnUp.Enabled = !chkDefaultColumns.Checked && index > 0 && index < _columns.Count;
			btnDown.Enabled = !chkDefaultColumns.Checked && index >= 0 && index < _columns.Count - 1;
			btnInsert.Enabled = !chkDefaultColumns.Checked && index >= 0;
			btnDelete.Enabled = !chkDefaultColumns.Checked && _columns.Count > 1 && index >= 0 && index < _columns.Count;
		}

		private void InsertColumn()
		{
			// The new default column goes before the current row, or first when there is no
			// current cell.
			int index = dgvColumns.CurrentCell == null ? 0 : dgvColumns.CurrentCell.RowIndex;
			_columns.Insert(index, new PageColumnDef());
			UpdateColumnsControls();
		}

		private void DeleteColumn()
		{
			int index = dgvColumns.CurrentCell == null ? 0 : dgvColumns.CurrentCell.RowIndex;
			// Keeps at least one column and ignores a current row beyond the list, such as the
			// grid's new-row line.
			if (index >= _columns.Count || _columns.Count <= 1)
				return;
			_columns.RemoveAt(index);
			UpdateColumnsControls();
		}

		private void UpdateColumnsControls()
		{
			BeginUpdate();

			// numColumnCount has a minimum of 1, so an empty list (a layout with no columns) must
			// still show 1; assigning 0 would throw.
			numColumnCount.Value = Math.Max(_columns.Count, 1);
			UpdateColumnsGrid();

			lblColumnCount.Enabled = !chkDefaultColumns.Checked;
			numColumnCount.Enabled = !chkDefaultColumns.Checked;
			dgvColumns.Enabled = !chkDefaultColumns.Checked;
			UpdateColumnsButtons();

			EndUpdate();
		}

		private void UpdatePaperSizeControls()
		{
			BeginUpdate();

			lblPaperSize.Text = string.Format("Current size: {0} x {1}", _pageSettings.Width, _pageSettings.Height);
			cbPaperSize.SelectedItem = _pageSettings.PaperKind;
			chkLandscape.Checked = _pageSettings.Landscape;
			chkUsePrinterPaperSize.Checked = _pageSettings.UsePrinterPaperSize;
			lblPaperSize.Visible = !chkDefaultPaperSize.Checked;
			// Using the printer's paper size disables the paper kind and orientation choices.
			cbPaperSize.Enabled = !chkDefaultPaperSize.Checked && !chkUsePrinterPaperSize.Checked;
			btnCustomizePaperSize.Enabled = !chkDefaultPaperSize.Checked;
			chkLandscape.Enabled = !chkDefaultPaperSize.Checked && !chkUsePrinterPaperSize.Checked;
			
			EndUpdate();
		}

		private void UpdateControls()
		{
			BeginUpdate();

			UpdatePaperSizeControls();
			UpdateColumnsControls();

			EndUpdate();
		}
		#endregion

		#endregion

		#region Properties
		/// <summary>
		/// True when the edited layout is its document's default layout; the setter then disables
		/// and unchecks both "use default" boxes and hides the Use default button.
		/// </summary>
		[Browsable(false)]
		public bool DefaultPageLayout
		{
			get
			{ 
				return 
					_pageLayout != null && _pageLayout.Document != null && 
					_pageLayout.Document.PageLayouts.Default == _pageLayout;
			}
		}
		#endregion

		#region DropDownEditorControlBase
		public override object Value
		{
			get { return PageLayout; }
			set { PageLayout = (PageLayout)value; }
		}
		#endregion

		#region Public

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PageLayout PageLayout
		{
			get { return _pageLayout; }
			set
			{
				_pageLayout = value;
				if (_pageLayout == null || _pageLayout.PageSettings == null)
					_pageSettings = C1PageSettings.CreateDefaultPageSettings();
				else
					_pageSettings = _pageLayout.PageSettings.Clone();

				_columns = new PageColumnDefCollection();
				if (_pageLayout != null && _pageLayout.HasColumns)
				{
					foreach (PageColumnDef column in _pageLayout.Columns)
						_columns.Add(column.Clone());
				}

				chkDefaultColumns.Enabled = !DefaultPageLayout;
				chkDefaultPaperSize.Enabled = !DefaultPageLayout;
				btnUseDefault.Visible = !DefaultPageLayout;
				// Paper size defaults when the layout has no page settings of its own; columns
				// default when it has none.
				chkDefaultPaperSize.Checked = !DefaultPageLayout && (_pageLayout == null || _pageLayout.PageSettings == null);
				chkDefaultColumns.Checked = !DefaultPageLayout && (_pageLayout == null || !_pageLayout.HasColumns);
				UpdateControls();
			}
		}

		#endregion

		#region Event handling
		private void cbtnDefaultPaperSize_CheckedChanged(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			UpdatePaperSizeControls();
		}

		private void cbtnDefaultColumns_CheckedChanged(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			UpdateColumnsControls();
		}

		private void nudColumnCount_ValueChanged(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			int val = (int)numColumnCount.Value;
			// Grows by appending default columns or trims from the end, e.g. 3 columns and value 5
			// add two, value 1 removes the last two.
			if (val > _columns.Count)
			{
				int toAdd = val - _columns.Count;
				for (int i = 0; i < toAdd; i++)
					_columns.Add();
			}
			else
			{
				int toRemove = _columns.Count - val;
				for (int i = 0; i < toRemove; i++)
					_columns.RemoveAt(_columns.Count - 1);
			}
			UpdateColumnsControls();
		}

		private void bUseDefault_Click(object sender, EventArgs e)
		{
			// Value then returns null; no PropertyChanged call is made here.
			_pageLayout = null;
			CloseDropDown();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			CloseDropDown();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// With both parts on default the whole layout is dropped, so Value returns null.
			if (chkDefaultColumns.Checked && chkDefaultPaperSize.Checked)
			{
				_pageLayout = null;
			}
			else
			{
				if (_pageLayout == null)
					_pageLayout = new PageLayout();

				if (chkDefaultPaperSize.Checked)
					_pageLayout.PageSettings = null;
				else
				{
					if (_pageLayout.PageSettings == null)
						_pageLayout.PageSettings = new C1PageSettings();
					_pageLayout.PageSettings.AssignFrom(_pageSettings);
				}

				// Clones are added so the layout does not share column objects with the working
				// list.
				_pageLayout.Columns.Clear();
				if (!chkDefaultColumns.Checked)
				{
					foreach (PageColumnDef item in _columns)
						_pageLayout.Columns.Add(item.Clone());
				}
			}
			CloseDropDown();
			PropertyChanged();
		}

		private void btnCustomizePaperSize_Click(object sender, EventArgs e)
		{
			using (C1.FenleVel.Design.C1PageSettingsEditorForm form = new C1PageSettingsEditorForm())
			{
				// The dialog edits a clone tied to the current layout; the working settings change
				// only on OK.
				C1PageSettings ps = _pageSettings.Clone();
				ps.SetPageLayout(_pageLayout);
				form.PageSettings = ps;
				if (form.ShowDialog() == DialogResult.OK)
				{
					// A null result switches to the default paper size; the CheckedChanged handler
					// then runs unless updates are locked.
					if (form.PageSettings == null)
						chkDefaultPaperSize.Checked = true;
					else
						_pageSettings.AssignFrom(form.PageSettings);
					UpdatePaperSizeControls();
				}
			}
		}

		private void cbPaperSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (UpdateLocked || cbPaperSize.SelectedItem == null)
				return;

			_pageSettings.PaperKind = (PaperKind)cbPaperSize.SelectedItem;
			UpdatePaperSizeControls();
		}

		private void dgvColumns_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// Rows past the list, such as the grid's new-row line, show the default width and
			// spacing.
			if (e.RowIndex >= _columns.Count)
			{
				if (e.ColumnIndex == 0)
					e.Value = PageColumnDef.c_DefWidth;
				else if (e.ColumnIndex == 1)
					e.Value = PageColumnDef.c_DefSpacing;
				return;
			}

			if (e.ColumnIndex == 0)
				e.Value = _columns[e.RowIndex].Width;
			if (e.ColumnIndex == 1)
				e.Value = _columns[e.RowIndex].Spacing;
		}

		private void dgvColumns_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
		{
			if (UpdateLocked)
				return;
			// Editing a row past the end first appends default columns, e.g. with 2 columns and
			// RowIndex 3 the loop adds two, giving 4 so that index 3 exists.
			for (int i = 0; i < e.RowIndex - _columns.Count + 1; i++)
				_columns.Add();

			string val = e.Value as string; 
			// Spaces are removed before parsing, matching the check in dgvColumns_CellValidating.
			val = val.Replace(" ", "");
			switch (e.ColumnIndex)
			{
				case 0:
					_columns[e.RowIndex].Width = new Unit(val);
					break;
				case 1:
					_columns[e.RowIndex].Spacing = new Unit(val);
					break;
			}
			UpdateColumnsControls();
		}

		private void dgvColumns_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Width must parse to an absolute or auto length, spacing only to an absolute one;
			// cancelling keeps the cell in edit mode and shows the row error text. The new-row
			// line is not checked.
			if (!dgvColumns.Rows[e.RowIndex].IsNewRow)
			{
				LengthBase val = LengthBase.Parse((e.FormattedValue as string).Replace(" ", ""), false);
				switch (e.ColumnIndex)
				{
					case 0:
						if (val == null || !(val is LengthAbs || val is LengthAuto))
						{
							e.Cancel = true;
							dgvColumns.Rows[e.RowIndex].ErrorText = Strings.PageColumnDef.Errors.InvalidWidth;
						}
						break;
					case 1:
						if (val == null || !(val is LengthAbs))
						{
							e.Cancel = true;
							dgvColumns.Rows[e.RowIndex].ErrorText = Strings.PageColumnDef.Errors.InvalidSpacing;
						}
						break;
				}
			}
		}

		private void btnInsert_Click(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			InsertColumn();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			DeleteColumn();
		}

		private void dgvColumns_CurrentCellChanged(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			UpdateColumnsButtons();
		}

		private void cbtnLandscape_CheckedChanged(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			_pageSettings.Landscape = chkLandscape.Checked;
			UpdatePaperSizeControls();
		}

		private void chkUsePrinterPaperSize_CheckedChanged(object sender, EventArgs e)
		{
			if (UpdateLocked)
				return;
			_pageSettings.UsePrinterPaperSize = chkUsePrinterPaperSize.Checked;
			UpdatePaperSizeControls();
		}
		#endregion

		#region Designer
		/// <summary>
		/// Disposes the designer component container, then the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout and event wiring; Up and Down get no Click handler, and OK and Use
		/// default carry DialogResult.OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnUseDefault = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cbPaperSize = new System.Windows.Forms.ComboBox();
			this.btnCustomizePaperSize = new System.Windows.Forms.Button();
			this.chkDefaultPaperSize = new System.Windows.Forms.CheckBox();
			this.grpPaperSize = new System.Windows.Forms.GroupBox();
			this.lblPaperSize = new System.Windows.Forms.Label();
			this.chkLandscape = new System.Windows.Forms.CheckBox();
			this.grpColumns = new System.Windows.Forms.GroupBox();
			this.btnInsert = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
			this.btnUp = new System.Windows.Forms.Button();
			this.dgvColumns = new System.Windows.Forms.DataGridView();
			this.clWidth = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clSpacing = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.chkDefaultColumns = new System.Windows.Forms.CheckBox();
			this.numColumnCount = new System.Windows.Forms.NumericUpDown();
			this.lblColumnCount = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.chkUsePrinterPaperSize = new System.Windows.Forms.CheckBox();
			this.grpPaperSize.SuspendLayout();
			this.grpColumns.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numColumnCount)).BeginInit();
			this.SuspendLayout();
			// 
			// btnUseDefault
			// 
			this.btnUseDefault.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnUseDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUseDefault.Location = new System.Drawing.Point(31, 338);
			this.btnUseDefault.Name = "btnUseDefault";
			this.btnUseDefault.Size = new System.Drawing.Size(75, 23);
			this.btnUseDefault.TabIndex = 2;
			this.btnUseDefault.Text = "Use default";
			this.btnUseDefault.Click += new System.EventHandler(this.bUseDefault_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(194, 338);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// cbPaperSize
			// 
			this.cbPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPaperSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbPaperSize.FormattingEnabled = true;
			this.cbPaperSize.Location = new System.Drawing.Point(6, 62);
			this.cbPaperSize.Name = "cbPaperSize";
			this.cbPaperSize.Size = new System.Drawing.Size(170, 21);
			this.cbPaperSize.Sorted = true;
			this.cbPaperSize.TabIndex = 2;
			this.cbPaperSize.SelectedIndexChanged += new System.EventHandler(this.cbPaperSize_SelectedIndexChanged);
			// 
			// btnCustomizePaperSize
			// 
			this.btnCustomizePaperSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCustomizePaperSize.Location = new System.Drawing.Point(182, 60);
			this.btnCustomizePaperSize.Name = "btnCustomizePaperSize";
			this.btnCustomizePaperSize.Size = new System.Drawing.Size(75, 23);
			this.btnCustomizePaperSize.TabIndex = 3;
			this.btnCustomizePaperSize.Text = "Customize...";
			this.btnCustomizePaperSize.UseVisualStyleBackColor = true;
			this.btnCustomizePaperSize.Click += new System.EventHandler(this.btnCustomizePaperSize_Click);
			// 
			// chkDefaultPaperSize
			// 
			this.chkDefaultPaperSize.AutoSize = true;
			this.chkDefaultPaperSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDefaultPaperSize.Location = new System.Drawing.Point(6, 112);
			this.chkDefaultPaperSize.Name = "chkDefaultPaperSize";
			this.chkDefaultPaperSize.Size = new System.Drawing.Size(86, 18);
			this.chkDefaultPaperSize.TabIndex = 5;
			this.chkDefaultPaperSize.Text = "Use default";
			this.chkDefaultPaperSize.UseVisualStyleBackColor = true;
			this.chkDefaultPaperSize.CheckedChanged += new System.EventHandler(this.cbtnDefaultPaperSize_CheckedChanged);
			// 
			// grpPaperSize
			// 
			this.grpPaperSize.Controls.Add(this.chkUsePrinterPaperSize);
			this.grpPaperSize.Controls.Add(this.lblPaperSize);
			this.grpPaperSize.Controls.Add(this.chkLandscape);
			this.grpPaperSize.Controls.Add(this.cbPaperSize);
			this.grpPaperSize.Controls.Add(this.chkDefaultPaperSize);
			this.grpPaperSize.Controls.Add(this.btnCustomizePaperSize);
			this.grpPaperSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpPaperSize.Location = new System.Drawing.Point(3, 3);
			this.grpPaperSize.Name = "grpPaperSize";
			this.grpPaperSize.Size = new System.Drawing.Size(263, 136);
			this.grpPaperSize.TabIndex = 0;
			this.grpPaperSize.TabStop = false;
			this.grpPaperSize.Text = " Paper size ";
			// 
			// lblPaperSize
			// 
			this.lblPaperSize.AutoSize = true;
			this.lblPaperSize.Location = new System.Drawing.Point(6, 46);
			this.lblPaperSize.Name = "lblPaperSize";
			this.lblPaperSize.Size = new System.Drawing.Size(65, 13);
			this.lblPaperSize.TabIndex = 1;
			this.lblPaperSize.Text = "lblPaperSize";
			// 
			// chkLandscape
			// 
			this.chkLandscape.AutoSize = true;
			this.chkLandscape.Location = new System.Drawing.Point(6, 89);
			this.chkLandscape.Name = "chkLandscape";
			this.chkLandscape.Size = new System.Drawing.Size(79, 17);
			this.chkLandscape.TabIndex = 4;
			this.chkLandscape.Text = "Landscape";
			this.chkLandscape.UseVisualStyleBackColor = true;
			this.chkLandscape.CheckedChanged += new System.EventHandler(this.cbtnLandscape_CheckedChanged);
			// 
			// grpColumns
			// 
			this.grpColumns.Controls.Add(this.btnInsert);
			this.grpColumns.Controls.Add(this.btnDelete);
			this.grpColumns.Controls.Add(this.btnDown);
			this.grpColumns.Controls.Add(this.btnUp);
			this.grpColumns.Controls.Add(this.dgvColumns);
			this.grpColumns.Controls.Add(this.chkDefaultColumns);
			this.grpColumns.Controls.Add(this.numColumnCount);
			this.grpColumns.Controls.Add(this.lblColumnCount);
			this.grpColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpColumns.Location = new System.Drawing.Point(3, 145);
			this.grpColumns.Name = "grpColumns";
			this.grpColumns.Size = new System.Drawing.Size(263, 187);
			this.grpColumns.TabIndex = 1;
			this.grpColumns.TabStop = false;
			this.grpColumns.Text = " Columns";
			// 
			// btnInsert
			// 
			this.btnInsert.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnInsert.Location = new System.Drawing.Point(182, 103);
			this.btnInsert.Name = "btnInsert";
			this.btnInsert.Size = new System.Drawing.Size(75, 23);
			this.btnInsert.TabIndex = 6;
			this.btnInsert.TabStop = false;
			this.btnInsert.Text = "&Insert";
			this.btnInsert.UseVisualStyleBackColor = true;
			this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDelete.Location = new System.Drawing.Point(182, 132);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 23);
			this.btnDelete.TabIndex = 7;
			this.btnDelete.TabStop = false;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnDown
			// 
			this.btnDown.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDown.Location = new System.Drawing.Point(182, 74);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(75, 23);
			this.btnDown.TabIndex = 5;
			this.btnDown.TabStop = false;
			this.btnDown.Text = "D&own";
			this.btnDown.UseVisualStyleBackColor = true;
			// 
			// btnUp
			// 
			this.btnUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUp.Location = new System.Drawing.Point(182, 45);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(75, 23);
			this.btnUp.TabIndex = 4;
			this.btnUp.TabStop = false;
			this.btnUp.Text = "&Up";
			this.btnUp.UseVisualStyleBackColor = true;
			// 
			// dgvColumns
			// 
			this.dgvColumns.AllowUserToResizeColumns = false;
			this.dgvColumns.AllowUserToResizeRows = false;
			this.dgvColumns.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clWidth,
            this.clSpacing});
			this.dgvColumns.Location = new System.Drawing.Point(6, 45);
			this.dgvColumns.MultiSelect = false;
			this.dgvColumns.Name = "dgvColumns";
			this.dgvColumns.RowHeadersWidth = 24;
			this.dgvColumns.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvColumns.RowTemplate.Height = 19;
			this.dgvColumns.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dgvColumns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgvColumns.Size = new System.Drawing.Size(170, 110);
			this.dgvColumns.TabIndex = 2;
			this.dgvColumns.VirtualMode = true;
			this.dgvColumns.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvColumns_CellValueNeeded);
			this.dgvColumns.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvColumns_CellValidating);
			this.dgvColumns.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvColumns_CellValuePushed);
			this.dgvColumns.CurrentCellChanged += new System.EventHandler(this.dgvColumns_CurrentCellChanged);
			// 
			// clWidth
			// 
			this.clWidth.HeaderText = "Width";
			this.clWidth.Name = "clWidth";
			// 
			// clSpacing
			// 
			this.clSpacing.HeaderText = "Spacing";
			this.clSpacing.Name = "clSpacing";
			// 
			// chkDefaultColumns
			// 
			this.chkDefaultColumns.AutoSize = true;
			this.chkDefaultColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDefaultColumns.Location = new System.Drawing.Point(6, 161);
			this.chkDefaultColumns.Name = "chkDefaultColumns";
			this.chkDefaultColumns.Size = new System.Drawing.Size(86, 18);
			this.chkDefaultColumns.TabIndex = 3;
			this.chkDefaultColumns.Text = "Use default";
			this.chkDefaultColumns.UseVisualStyleBackColor = true;
			this.chkDefaultColumns.CheckedChanged += new System.EventHandler(this.cbtnDefaultColumns_CheckedChanged);
			// 
			// numColumnCount
			// 
			this.numColumnCount.Location = new System.Drawing.Point(120, 19);
			this.numColumnCount.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
			this.numColumnCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numColumnCount.Name = "numColumnCount";
			this.numColumnCount.Size = new System.Drawing.Size(56, 20);
			this.numColumnCount.TabIndex = 1;
			this.numColumnCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numColumnCount.ValueChanged += new System.EventHandler(this.nudColumnCount_ValueChanged);
			// 
			// lblColumnCount
			// 
			this.lblColumnCount.AutoSize = true;
			this.lblColumnCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblColumnCount.Location = new System.Drawing.Point(6, 21);
			this.lblColumnCount.Name = "lblColumnCount";
			this.lblColumnCount.Size = new System.Drawing.Size(92, 13);
			this.lblColumnCount.TabIndex = 0;
			this.lblColumnCount.Text = "Count of columns:";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(113, 338);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// chkUsePrinterPaperSize
			// 
			this.chkUsePrinterPaperSize.AutoSize = true;
			this.chkUsePrinterPaperSize.Location = new System.Drawing.Point(6, 19);
			this.chkUsePrinterPaperSize.Name = "chkUsePrinterPaperSize";
			this.chkUsePrinterPaperSize.Size = new System.Drawing.Size(128, 17);
			this.chkUsePrinterPaperSize.TabIndex = 0;
			this.chkUsePrinterPaperSize.Text = "Use printer paper size";
			this.chkUsePrinterPaperSize.UseVisualStyleBackColor = true;
			this.chkUsePrinterPaperSize.CheckedChanged += new System.EventHandler(this.chkUsePrinterPaperSize_CheckedChanged);
			// 
			// PageLayoutEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.grpColumns);
			this.Controls.Add(this.grpPaperSize);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnUseDefault);
			this.Name = "PageLayoutEditorControl";
			this.Size = new System.Drawing.Size(269, 364);
			this.grpPaperSize.ResumeLayout(false);
			this.grpPaperSize.PerformLayout();
			this.grpColumns.ResumeLayout(false);
			this.grpColumns.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numColumnCount)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
