/*
 * Shows the RTF export options as an extension of the shared complex-exporter options form, adding
 * a drawing-canvas checkbox and a Word 2007 shapes checkbox. The shapes checkbox is enabled only
 * while both OpenXmlDocument and UseDrawingCanvas are true. Both checkboxes' changes, and every
 * ProcessPaginated call, re-evaluate that rule. While pagination is on, drawing canvases are
 * forced on and locked.
 */
using System.Windows.Forms;
using System.Reflection;
using SmartAssembly.Attributes;
using System.ComponentModel;
using C1.FenleVel.Localization;
using C1.Win.Localization;

namespace C1.FenleVel.Export
{
	#region RtfOptionsForm

	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	[EndUserLocalizeOptions]
	public class RtfOptionsForm : ComplexExporterOptionsForm
	{
		#region Private-Members

		/// <summary>
		/// Designer component container, released in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Variable of the <see cref="UseDrawingCanvas"/> property.
		/// </summary>
		protected System.Windows.Forms.CheckBox m_chkUseDrawingCanvas;
		/// <summary>
		/// Indicates whether OpenXml documents should use word 2007 compatible shapes or word 2010 shapes.
		/// </summary>
		protected System.Windows.Forms.CheckBox m_chkShapesWord2007Compatible;

		#endregion

		#region Constructors

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RtfOptionsForm()
		{
			InitializeComponent();
			// The checkbox fields stay null until InitializeComponent creates them, so
			// localization and the handlers below must come after it.
			StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings), this, typeof(RtfOptionsForm));

			// Either change recomputes only Enabled on the shapes checkbox; e.g. unchecking
			// OpenXml disables it but leaves its Checked value as it was.
			m_chkOpenXmlDocument.CheckedChanged += (s, e) => { UpdateShapesWord2007CompatibleEnabled(); };
			m_chkUseDrawingCanvas.CheckedChanged += (s, e) => { UpdateShapesWord2007CompatibleEnabled(); };
		}

		#endregion

		private void UpdateShapesWord2007CompatibleEnabled()
		{
			m_chkShapesWord2007Compatible.Enabled = OpenXmlDocument && UseDrawingCanvas;
		}

		#region Protected-Methods

		/// <summary>
		/// Calls the base first so Paginated already reflects the new state, then locks the canvas
		/// checkbox on or unlocks it and resets it to unchecked, which clears any earlier choice.
		/// </summary>
		protected override void ProcessPaginated()
		{
			base.ProcessPaginated();
			if (Paginated)
			{
				m_chkUseDrawingCanvas.Enabled = false;
				m_chkUseDrawingCanvas.Checked = true;
			}
			else
			{
				m_chkUseDrawingCanvas.Enabled = true;
				m_chkUseDrawingCanvas.Checked = false;
			}

			// Recomputed explicitly because the Checked assignments above raise CheckedChanged
			// only when the value actually changes.
			UpdateShapesWord2007CompatibleEnabled();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Indicates whether exporter should generate drawing canvases.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseDrawingCanvas
		{
			get
			{
				// Reads true under pagination whatever the checkbox shows.
				return Paginated || m_chkUseDrawingCanvas.Checked;
			}
			set
			{
				// Coerced so the checkbox and the getter agree while paginated.
				if (Paginated) value = true;
				m_chkUseDrawingCanvas.Checked = value;
			}
		}

		/// <summary>
		/// Indicates whether OpenXml documents should use word 2007 compatible shapes or word 2010 shapes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShapesWord2007Compatible
		{
			get
			{
				// Returns the raw checkbox state even while it is disabled.
				return m_chkShapesWord2007Compatible.Checked;
			}
			set
			{
				m_chkShapesWord2007Compatible.Checked = value;
			}
		}

		#endregion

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

		private void InitializeComponent()
		{
			m_chkUseDrawingCanvas = new System.Windows.Forms.CheckBox();
			m_chkShapesWord2007Compatible = new System.Windows.Forms.CheckBox();
			SuspendLayout();
			// 
			// m_chkOpenXmlDocument
			// 
			this.m_chkOpenXmlDocument.Location = new System.Drawing.Point(12, 106);
			this.m_chkOpenXmlDocument.TabIndex = 3;
			// 
			// m_btnOk
			// 
			this.m_btnOk.Location = new System.Drawing.Point(245, 154);
			this.m_btnOk.TabIndex = 7;
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Location = new System.Drawing.Point(326, 154);
			this.m_btnCancel.TabIndex = 8;
			// 
			// m_btnDocumentInfo
			// 
			this.m_btnDocumentInfo.Location = new System.Drawing.Point(114, 154);
			this.m_btnDocumentInfo.TabIndex = 6;
			// 
			// m_chkPreview
			// 
			this.m_chkPreview.Location = new System.Drawing.Point(12, 130);
			this.m_chkPreview.TabIndex = 4;
			// 
			// m_btnOutputRange
			// 
			this.m_btnOutputRange.Location = new System.Drawing.Point(12, 154);
			this.m_btnOutputRange.TabIndex = 5;
			// 
			// m_chkUseDrawingCanvas
			// 
			this.m_chkUseDrawingCanvas.AutoSize = true;
			this.m_chkUseDrawingCanvas.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkUseDrawingCanvas.Location = new System.Drawing.Point(12, 58);
			this.m_chkUseDrawingCanvas.Name = "m_chkUseDrawingCanvas";
			this.m_chkUseDrawingCanvas.Size = new System.Drawing.Size(273, 18);
			this.m_chkUseDrawingCanvas.TabIndex = 2;
			this.m_chkUseDrawingCanvas.Text = "Create drawing canvases in the resulting document";
			this.m_chkUseDrawingCanvas.UseVisualStyleBackColor = true;
			// 
			// m_chkShapesWord2007Compatible
			// 
			this.m_chkShapesWord2007Compatible.AutoSize = true;
			this.m_chkShapesWord2007Compatible.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkShapesWord2007Compatible.Location = new System.Drawing.Point(12, 82);
			this.m_chkShapesWord2007Compatible.Name = "m_chkShapesWord2007Compatible";
			this.m_chkShapesWord2007Compatible.Size = new System.Drawing.Size(200, 18);
			this.m_chkShapesWord2007Compatible.TabIndex = 2;
			this.m_chkShapesWord2007Compatible.Text = "Shapes compatible with Word 2007";
			this.m_chkShapesWord2007Compatible.UseVisualStyleBackColor = true;
			// 
			// RtfOptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(416, 187);
			this.Controls.Add(this.m_chkUseDrawingCanvas);
			this.Controls.Add(this.m_chkShapesWord2007Compatible);
			this.Name = "RtfOptionsForm";
			this.Text = "Save as RTF";
			this.Controls.SetChildIndex(this.m_chkShapesWord2007Compatible, 0);
			this.Controls.SetChildIndex(this.m_chkUseDrawingCanvas, 0);
			this.Controls.SetChildIndex(this.m_chkPreview, 0);
			this.Controls.SetChildIndex(this.m_btnOk, 0);
			this.Controls.SetChildIndex(this.m_btnOutputRange, 0);
			this.Controls.SetChildIndex(this.m_btnDocumentInfo, 0);
			this.Controls.SetChildIndex(this.m_btnCancel, 0);
			this.Controls.SetChildIndex(this.m_chkOpenXmlDocument, 0);
			this.Controls.SetChildIndex(this.m_chkFixedPositioning, 0);
			this.Controls.SetChildIndex(this.m_chkPaginated, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
	#endregion
}
