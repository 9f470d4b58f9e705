using System;
using System.ComponentModel;
using System.Drawing;
using C1.FenleVel;
using C1.FenleVel.Design;

namespace C1.Win.FenleVel.Design
{
    /// <summary>
    /// Class name editor for exporter options dialog form.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExporterOptionsDialogClassNameDropDownEditor : DropDownFormClassNameEditor
    {
        /// <summary>
        /// Provides a string that is a first forms namespace.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be used to gain
        /// additional context information.</param>
        /// <param name="provider">An <see cref="IServiceProvider"/> that this editor can use to
        /// obtain services.</param>
        /// <param name="instance">An object this editor is being applied to.</param>
        /// <returns>The forms namespace that is associated with this editor.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override string GetBaseFormClassNameEx(ITypeDescriptorContext context, IServiceProvider provider, object instance)
        {
            // Returns null unless the instance is ExporterOptions whose provider can show options
            // and has a default form class.
            if (instance != null)
            {
                ExporterOptions opts = instance as ExporterOptions;
                if (opts != null && opts.ExportProvider.CanShowOptions && opts.ExportProvider.DefaultOptionsFormClass != null)
                {
                    return opts.ExportProvider.DefaultOptionsFormClass.FullName;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates new instance of <see cref="ExporterOptionsDialogClassNameDropDownEditor"/> class.
        /// </summary>
        public ExporterOptionsDialogClassNameDropDownEditor()
        {
        }
    }

    /// <summary>
    /// Simple TelviLor derived document for testing and sample purposes.
    /// </summary>
    [ToolboxItem(false)]
    public class SampleTelviLor : TelviLor
    {
        // sample name text
        private RenderText _sampleNameRt = new RenderText();
        //
        #region ** object lifetime
        /// <summary>
        /// Initializes a new instance of the SampleTelviLor class.
        /// </summary>
        public SampleTelviLor() : base("LICENSE_KEY_PLACEHOLDER")
        {
            // An empty name makes the watermark fall back to the default sample text.
            _makeTestDoc(string.Empty);
        }

        /// <summary>
        /// Initializes a new instance of the SampleTelviLor class with the specified sample name.
        /// </summary>
        public SampleTelviLor(string documentName) : base("LICENSE_KEY_PLACEHOLDER")
        {
            _makeTestDoc(documentName);
        }
        #endregion

        #region ** object model
        /// <summary>
        /// Gets or sets the name of the sample document (shown as watermark text).
        /// </summary>
        [
        System.Xml.Serialization.XmlIgnore,
        C1Description("SampleTelviLor.SampleName", "Gets or sets the name of the sample document (shown as watermark text)."),
        C1Category("Preview")
        ]
        public string SampleName
        {
            get { return _sampleNameRt.Text; }
            // Null or empty values are replaced by the default text, so the getter returns that
            // text instead.
            set { _sampleNameRt.Text = _sampleName(value); }
        }
        #endregion

        #region ** implementation
        private string _sampleName(string name)
        {
            if (!string.IsNullOrEmpty(name)) return name;
            return DesignStrings.SampleDocument.Sample;
        }
		/// <summary>
		/// Tilts the watermark along the page diagonal, because asin(h/diagonal) equals atan(h/w).
		/// An 800x1100 px page gives asin(1100/1360), about 54 degrees. The 45 set at construction
		/// is replaced on each generation, so page size changes are picked up.
		/// </summary>
		protected override void ExecuteDocumentStartingScript()
		{
			// calculate text angle to span across the page area
			double w = base.PageLayout.PageSettings.Width.ConvertUnit(UnitTypeEnum.Pixel);
			double h = base.PageLayout.PageSettings.Height.ConvertUnit(UnitTypeEnum.Pixel);
			double al = Math.Asin(h / Math.Sqrt(h * h + w * w));
			double angle = al * (180 / Math.PI);
			_sampleNameRt.Style.TextAngle = (float)angle;
			// continue (in case anybody listens to DocumentStarting events)
			base.ExecuteDocumentStartingScript();
		}

		// make test document
		private void _makeTestDoc(string docName)
        {
            // set default font
            base.Style.Font = new Font("Arial", 14);
            // set watermark background color
            base.PageLayout.Watermark = new RenderArea();
            base.PageLayout.Watermark.Style.BackColor = Color.FromArgb(255, 255, 204);
            // add watermark text
            _sampleNameRt.Height = "100%parent";
            _sampleNameRt.Style.TextAngle = 45;
            _sampleNameRt.Text = _sampleName(docName);
            _sampleNameRt.Style.Font = new Font("Arial", 46, FontStyle.Bold);
            _sampleNameRt.Style.TextAlignHorz = AlignHorzEnum.Center;
            _sampleNameRt.Style.TextAlignVert = AlignVertEnum.Center;
            _sampleNameRt.Style.TextColor = Color.FromArgb(102, 204, 204);
            // The same RenderText stays in _sampleNameRt, so SampleName and the angle update reach
            // the watermark.
            base.PageLayout.Watermark.Children.Add(_sampleNameRt);
            // set page header
            RenderTable pageHeader = new RenderTable();
            pageHeader.Height = "0.75in";
            pageHeader.Style.BackColor = Color.FromArgb(204, 255, 153);
            pageHeader.Cells[0, 0].RenderObject = new RenderText(DesignStrings.SampleDocument.PageHeader, AlignHorzEnum.Left);
            pageHeader.Cells[0, 1].RenderObject = new RenderText(DesignStrings.SampleDocument.PageOfPages, AlignHorzEnum.Right);
            base.PageLayout.PageHeader = pageHeader;
            // set page footer
            RenderTable pageFooter = new RenderTable();
            // The footer sets its row height rather than the table height, and its text sits at
            // the bottom.
            pageFooter.Rows[0].Height = "0.75in";
            pageFooter.Style.BackColor = Color.FromArgb(204, 255, 153);
            pageFooter.Style.TextAlignVert = AlignVertEnum.Bottom;
            pageFooter.Cells[0, 0].RenderObject = new RenderText(DesignStrings.SampleDocument.PageFooter, AlignHorzEnum.Left);
            // The date is fixed when the document is constructed.
            pageFooter.Cells[0, 1].RenderObject = new RenderText(DateTime.Today.ToLongDateString(), AlignHorzEnum.Right);
            base.PageLayout.PageFooter = pageFooter;
            // add test content
            for (int i = 0; i < 4; i++)
			{
				RenderText rtxt = new RenderText();
				rtxt.Text = string.Format(DesignStrings.SampleDocument.TextOnPageFmt, i + 1);

				// All outline nodes for a page point to the same rtxt, so each one goes to that
				// page's text.
				OutlineNode pageNode = new OutlineNode(string.Format(DesignStrings.SampleDocument.PageOutlineFmt, i + 1), rtxt, SystemIcons.Information);
				OutlineNode topNode1 = new OutlineNode(string.Format(DesignStrings.SampleDocument.TopNodeFmt, 1), rtxt, SystemIcons.Information);
				topNode1.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 1), rtxt, SystemIcons.Information);
				topNode1.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 2), rtxt, SystemIcons.Information);
				topNode1.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 3), rtxt, SystemIcons.Information);
				pageNode.Children.Add(topNode1);
				OutlineNode topNode2 = new OutlineNode(string.Format(DesignStrings.SampleDocument.TopNodeFmt, 2), rtxt, SystemIcons.Information);
				topNode2.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 1), rtxt, SystemIcons.Information);
				topNode2.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 2), rtxt, SystemIcons.Information);
				topNode2.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 3), rtxt, SystemIcons.Information);
				pageNode.Children.Add(topNode2);
				OutlineNode topNode3 = new OutlineNode(string.Format(DesignStrings.SampleDocument.TopNodeFmt, 3), rtxt, SystemIcons.Information);
				topNode3.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 1), rtxt, SystemIcons.Information);
				topNode3.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 2), rtxt, SystemIcons.Information);
				topNode3.Children.Add(string.Format(DesignStrings.SampleDocument.NestedNodeFmt, 3), rtxt, SystemIcons.Information);
				pageNode.Children.Add(topNode3);

				Outlines.Add(pageNode);

				Body.Children.Add(rtxt);
				// A break before every text except the first gives four pages.
				if (i != 0) rtxt.BreakBefore = BreakEnum.Page;
			}
		}
		#endregion
	}
}
