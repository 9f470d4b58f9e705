namespace C1.FenleVel.Export
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using C1.Win.Localization;

	/// <summary>
	/// Provides the logic to set up the methods of exporting to and
	/// from the <b>C1dx</b> format.
	/// </summary>
	public class C1dxExportProvider : ExportProvider
	{
		/// <summary>
		/// Returns true if the document is a TelviLor.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool CanExportObject(object obj)
		{
			return Utils.IsTelviLor(obj);
		}

		/// <summary>
		/// Returns true if the document type is a TelviLor.
		/// </summary>
		/// <param name="documentType"></param>
		/// <returns></returns>
		public override bool CanExportType(Type documentType)
		{
			return Utils.IsTelviLorType(documentType);
		}

		/// <summary>
		/// Returns an instance of the C1dxExporter.
		/// </summary>
		/// <returns></returns>
		public override Exporter NewExporter()
		{
			return new C1dxExporter();
		}

		/// <summary>
		/// The preferred ordinal of this format.
		/// </summary>
		public override int PreferredOrdinal // C1dx
		{
			// This value places C1dx after XPS (200) in ordered format lists.
			get { return 300; }
		}

		/// <summary>
		/// The name of this format.
		/// </summary>
		public override string FormatName
		{
			get { return C1.FenleVel.Localization.Strings.Export.C1dxFormatName;}
		}

		/// <summary>
		/// The default file extension for this format.
		/// </summary>
		public override string DefaultExtension
		{
			get { return "c1dx"; }
		}

		/// <summary>
		/// True.
		/// </summary>
		public override bool CanExportToStream
		{
			// Unlike XPS, this format can be written to a stream as well as to a file.
			get { return true; }
		}

		/// <summary>
		/// The class for options form of the exporter.
		/// </summary>
		public override Type DefaultOptionsFormClass
		{
			get	{ return typeof(C1dOptionsForm); }
		}

		/// <summary>
		/// Fields supported for the purpose of DocumentInfo property.
		/// </summary>
		public override DocumentInfoFields SupportedDocumentInfoFields
		{
			get { return DocumentInfoFields.All; }
		}

		/// <summary>
		/// Specifies whether the output file is previewed by default.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override bool PreviewOutputFileByDefault
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether document should be made when exporting using this provider.
		/// (Always false)
		/// </summary>
		protected internal override bool ShouldEnsureGeneratedDocument
		{
			get { return false; }
		}
	}

	/// <summary>
	/// An <see cref="Exporter"/> for <b>C1dx format</b>.
	/// </summary>
	public class C1dxExporter : C1dExporterBase
	{
		/// <summary>
		/// Copies the exporter parameters to the options form.
		/// </summary>
		/// <param name="f"></param>
		protected override void CopyPropertiesToOptionsForm(C1.FenleVel.Export.ExportOptionsFormBase f)
		{
			base.CopyPropertiesToOptionsForm (f);
		}

		/// <summary>
		/// Gets the format currently exported by the exporter.
		/// </summary>
		public override C1DocumentFormatEnum C1DocumentFormat
		{
			get {return C1DocumentFormatEnum.C1dx;}
		}

		/// <summary>
		/// The provider that this exporter was created from (if the exporter was
		/// not directly instantiated in code).
		/// </summary>
		public override ExportProvider ExportProvider
		{
			get{ return ExportProviders.C1dxExportProvider; }
		}
	}


	/// <summary>
	/// Base class for export options forms with pagination settings.
	/// </summary>
	[C1.Win.Localization.EndUserLocalizeOptionsAttribute]
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	public class ComplexExporterOptionsForm : ExportOptionsFormBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.CheckBox m_chkPaginated;
		protected System.Windows.Forms.CheckBox m_chkFixedPositioning;
		protected System.Windows.Forms.CheckBox m_chkOpenXmlDocument;

		/// <summary>
		/// Default constructor.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public ComplexExporterOptionsForm() : base() 
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			C1.Win.Localization.StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings),
				this, typeof(ComplexExporterOptionsForm));
		}

		/// <summary>
		/// Process the change of "m_chkPaginated" control.
		/// </summary>
		protected virtual void ProcessPaginated()
		{
			// A paginated export always uses fixed positioning, so that box is forced on and
			// locked; an output range is offered only for paginated output.
			if (Paginated)
			{
				m_chkFixedPositioning.Enabled = false;
				m_chkFixedPositioning.Checked = true;
				m_btnOutputRange.Enabled = true;
			}
			else
			{
				m_chkFixedPositioning.Enabled = true;
				m_chkFixedPositioning.Checked = false;
				m_btnOutputRange.Enabled = false;
			}
		}

		private void m_chkPaginated_CheckedChanged(object sender, System.EventArgs e)
		{
			ProcessPaginated();
		}

		/// <summary>
		/// Init method.
		/// </summary>
		protected override void Init()
		{
			base.Init ();
			// For documents other than print documents, pagination cannot be turned off, so the
			// box is locked in the checked state.
			if (!AllowNotPaginated)
			{
				m_chkPaginated.Enabled = false;
				m_chkPaginated.Checked = true;
			}
			// This is called explicitly because setting Checked to its current value raises no
			// CheckedChanged event, and the dependent controls still need initializing.
			ProcessPaginated();
		}

		/// <summary>
		/// Gets whether the not "Paginated" option allowed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public bool AllowNotPaginated
		{
			get { return Utils.IsTelviLor(Document); }
		}

		/// <summary>
		/// Gets or sets whether the document will be rendered respective its pagination.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public virtual bool Paginated
		{
			get
			{
				// The getter reports true whenever unpaginated output is not allowed, whatever the
				// checkbox shows.
				if (!AllowNotPaginated)
					return true;
				return m_chkPaginated.Checked;
			}
			set
			{
				if (!AllowNotPaginated)
					value = true;
				m_chkPaginated.Checked = value;
				// This call is explicit because CheckedChanged does not fire when the value is
				// unchanged.
				ProcessPaginated();
			}
		}
		/// <summary>
		/// Gets or sets whether the document will be rendered with fixed positioning.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public virtual bool FixedPositioning
		{
			get
			{
				// Paginated output implies fixed positioning regardless of the checkbox state.
				return Paginated || m_chkFixedPositioning.Checked;
			}
			set
			{
				// While paginated, a false value is turned into true, so the box cannot be
				// cleared.
				if (Paginated)
					value = true;	// check only
				m_chkFixedPositioning.Checked = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the document will be exported as an Open XML document.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public virtual bool OpenXmlDocument
		{
			get {return m_chkOpenXmlDocument.Checked;}
			set {m_chkOpenXmlDocument.Checked = value;}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_chkPaginated = new System.Windows.Forms.CheckBox();
            this.m_chkFixedPositioning = new System.Windows.Forms.CheckBox();
            this.m_chkOpenXmlDocument = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(248, 238);
            this.m_btnOk.TabIndex = 6;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(329, 238);
            this.m_btnCancel.TabIndex = 7;
            // 
            // m_btnDocumentInfo
            // 
            this.m_btnDocumentInfo.Location = new System.Drawing.Point(114, 238);
            this.m_btnDocumentInfo.TabIndex = 5;
            // 
            // m_chkPreview
            // 
            this.m_chkPreview.Location = new System.Drawing.Point(12, 214);
            // 
            // m_btnOutputRange
            // 
            this.m_btnOutputRange.Location = new System.Drawing.Point(12, 238);
            // 
            // m_chkPaginated
            // 
            this.m_chkPaginated.AutoSize = true;
            this.m_chkPaginated.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkPaginated.Location = new System.Drawing.Point(12, 12);
            this.m_chkPaginated.Name = "m_chkPaginated";
            this.m_chkPaginated.Size = new System.Drawing.Size(242, 18);
            this.m_chkPaginated.TabIndex = 0;
            this.m_chkPaginated.Text = "Preserve pagination of the original document";
            this.m_chkPaginated.UseVisualStyleBackColor = true;
            this.m_chkPaginated.CheckedChanged += new System.EventHandler(this.m_chkPaginated_CheckedChanged);
            // 
            // m_chkFixedPositioning
            // 
            this.m_chkFixedPositioning.AutoSize = true;
            this.m_chkFixedPositioning.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkFixedPositioning.Location = new System.Drawing.Point(12, 35);
            this.m_chkFixedPositioning.Name = "m_chkFixedPositioning";
            this.m_chkFixedPositioning.Size = new System.Drawing.Size(110, 18);
            this.m_chkFixedPositioning.TabIndex = 1;
            this.m_chkFixedPositioning.Text = "Fixed positioning";
            this.m_chkFixedPositioning.UseVisualStyleBackColor = true;
            // 
            // m_chkOpenXmlDocument
            // 
            this.m_chkOpenXmlDocument.AutoSize = true;
            this.m_chkOpenXmlDocument.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_chkOpenXmlDocument.Location = new System.Drawing.Point(12, 190);
            this.m_chkOpenXmlDocument.Name = "m_chkOpenXmlDocument";
            this.m_chkOpenXmlDocument.Size = new System.Drawing.Size(133, 18);
            this.m_chkOpenXmlDocument.TabIndex = 2;
            this.m_chkOpenXmlDocument.Text = "Open XML document";
            this.m_chkOpenXmlDocument.UseVisualStyleBackColor = true;
            // 
            // ComplexExporterOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 273);
            this.Controls.Add(this.m_chkOpenXmlDocument);
            this.Controls.Add(this.m_chkPaginated);
            this.Controls.Add(this.m_chkFixedPositioning);
            this.Name = "ComplexExporterOptionsForm";
            this.Text = "ComplexExporterOptionsForm";
            this.Controls.SetChildIndex(this.m_btnOk, 0);
            this.Controls.SetChildIndex(this.m_btnCancel, 0);
            this.Controls.SetChildIndex(this.m_btnDocumentInfo, 0);
            this.Controls.SetChildIndex(this.m_btnOutputRange, 0);
            this.Controls.SetChildIndex(this.m_chkFixedPositioning, 0);
            this.Controls.SetChildIndex(this.m_chkPreview, 0);
            this.Controls.SetChildIndex(this.m_chkPaginated, 0);
            this.Controls.SetChildIndex(this.m_chkOpenXmlDocument, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
