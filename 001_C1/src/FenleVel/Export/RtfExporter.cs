using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using C1.ElbeLio;
using C1.ElbeLio.Objects;
using C1.FenleVel.Scripting;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// RTF exporter: writes a <see cref="TelviLor"/> through an <see cref="ElbeLioDocument"/>, as RTF
	/// or, when <see cref="ComplexExporter.OpenXmlDocument"/> is set, as DOCX.
	/// </summary>
	/// <remarks>
	/// By default the document flows: paragraphs, texts, tables, images and hyperlinks become their
	/// word-processor counterparts, the page settings, header and footer become the section's, page
	/// breaks stay and the objects on the pages of the output range are written. With drawing
	/// canvases (always when paginated) each generated page is drawn into a canvas instead.
	/// </remarks>
	public class RtfExporter : ComplexExporter
	{
		private bool _useDrawingCanvas;
		private bool _shapesWord2007Compatible;

		private TelviLor _doc;
		private ElbeLioDocument _rtf;

		/// <summary>
		/// Creates instance of <see cref="RtfExporter"/>.
		/// </summary>
		public RtfExporter()
		{
			Clear();
		}

		#region ** properties

		/// <summary>
		/// Indicates whether exporter should generate drawing canvases (one for each page).
		/// Paginated output always does.
		/// </summary>
		[Browsable(true), Category("Misc"), DefaultValue(false)]
		public bool UseDrawingCanvas
		{
			get { return Paginated || _useDrawingCanvas; }
			set { _useDrawingCanvas = value; }
		}

		/// <summary>
		/// Indicates whether OpenXml documents should use word 2007 compatible shapes or word 2010 shapes.
		/// </summary>
		[Browsable(true), Category("Misc"), DefaultValue(true)]
		public bool ShapesWord2007Compatible
		{
			get { return _shapesWord2007Compatible; }
			set { _shapesWord2007Compatible = value; }
		}

		internal override UnitTypeEnum UnitType
		{
			// ElbeLioDocument measures in points.
			get { return UnitTypeEnum.Point; }
		}

		#endregion

		#region ** base overrides

		/// <summary>
		/// Gets <see cref="ExportProvider"/> that creates this <see cref="Exporter"/>.
		/// </summary>
		public override ExportProvider ExportProvider
		{
			get { return OpenXmlDocument ? new DocxExportProvider() : new RtfExportProvider(); }
		}

		/// <summary>
		/// Copies properties of this object to properties of export option form.
		/// </summary>
		protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
		{
			base.CopyPropertiesToOptionsForm(f);
			RtfOptionsForm form = (RtfOptionsForm)f;
			form.UseDrawingCanvas = UseDrawingCanvas;
			form.ShapesWord2007Compatible = ShapesWord2007Compatible;
		}

		/// <summary>
		/// Copies properties of export option form to properties of this object.
		/// </summary>
		protected override void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
		{
			base.CopyPropertiesFromOptionsForm(f);
			RtfOptionsForm form = (RtfOptionsForm)f;
			UseDrawingCanvas = form.UseDrawingCanvas;
			ShapesWord2007Compatible = form.ShapesWord2007Compatible;
		}

		/// <summary>
		/// Should not be used: pages are taken from the generated document.
		/// </summary>
		protected override void ProcessPage(Metafile pageImage, C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes all settings and clears created resources.
		/// </summary>
		protected override void Clear()
		{
			base.Clear();
			_useDrawingCanvas = false;
			_shapesWord2007Compatible = true;
		}

		/// <summary>
		/// Builds the word-processor document and writes it to the output stream or file.
		/// </summary>
		protected override void InternalExport()
		{
			// The provider does not ask for a generated document, so pages and fragments (sizes
			// of tables and images) are made here.
			EnsureGeneratedDocument();
			_doc = Utils.AsTelviLor(Document);
			_rtf = new ElbeLioDocument();
			try
			{
				_rtf.ShapesWord2007Compatible = ShapesWord2007Compatible;
				if (DocumentInfo != null)
					SetDocumentInfo(DocumentInfo);

				if (UseDrawingCanvas)
					ExportPages();
				else
				{
					SetPageSettings(_doc.PageLayout.PageSettings);
					ExportObject(_doc.PageLayout.PageHeader, _rtf.CurrentSection.Header.Content);
					ExportObject(_doc.PageLayout.PageFooter, _rtf.CurrentSection.Footer.Content);
					foreach (RenderObject ro in _doc.Body.Children)
						ExportObject(ro, null);
				}

				FileFormat format = OpenXmlDocument ? FileFormat.OpenXml : FileFormat.Rtf;
				if (OutputStream != null)
					_rtf.Save(OutputStream, format);
				else
				{
					using (FileStream fs = new FileStream(OutputFileName, FileMode.Create))
						_rtf.Save(fs, format);
					OutputFiles.Add(OutputFileName);
				}
			}
			finally
			{
				_rtf = null;
				_doc = null;
			}
		}

		#endregion

		#region ** document and pages

		// The exporter's document info (by default the document's) becomes the file's info.
		private void SetDocumentInfo(DocumentInfo di)
		{
			IC1WordInfo info = _rtf.Info;
			info.Title = di.Title;
			info.Author = di.Author;
			info.Operator = di.Operator;
			info.Manager = di.Manager;
			info.Company = di.Company;
			info.Subject = di.Subject;
			info.Comment = di.Comment;
			info.Keywords = di.Keywords;
			info.CreationTime = di.CreationTime;
			info.RevisionTime = di.RevisionTime;
			if (!string.IsNullOrEmpty(di.Creator))
				_rtf.Creator = di.Creator;
		}

		// Page size and margins in points; a changed size starts a new section.
		private void SetPageSettings(C1PageSettings ps)
		{
			if (ps == null)
				return;
			_rtf.PageSize = new SizeF((float)GetUnitValue(ps.Width, 595), (float)GetUnitValue(ps.Height, 842));
			_rtf.Landscape = ps.Landscape;
			_rtf.LeftMargin = (float)GetUnitValue(ps.LeftMargin, 72);
			_rtf.TopMargin = (float)GetUnitValue(ps.TopMargin, 72);
			_rtf.RightMargin = (float)GetUnitValue(ps.RightMargin, 72);
			_rtf.BottomMargin = (float)GetUnitValue(ps.BottomMargin, 72);
		}

		// Each page of the output range is drawn into a drawing canvas of its own page.
		private void ExportPages()
		{
			OutputRange range = Range;
			bool first = true;
			for (int k = 0; k < PageCount; k++)
			{
				int m = Paginated && range.Inverted ? PageCount - k - 1 : k;
				if (Paginated && !range.Contains(m + 1))
					continue;

				C1Page page = _doc.Pages[m];
				PageIndex = m;
				SetPageSettings(page.PageSettings);
				if (!first)
					_rtf.PageBreak();
				first = false;
				using (Metafile mf = page.AsMetafile())
					_rtf.DrawMetafile(mf);
			}
		}

		#endregion

		#region ** render objects

		// Adds an object to the cell content given, or to the document.
		private void Add(RtfObject obj, IRtfContent content)
		{
			if (content == null)
				_rtf.Add(obj);
			else
				content.Add(obj);
		}

		private void ExportObject(RenderObject ro, IRtfContent content)
		{
			if (ro == null || ro.Visibility != VisibilityEnum.Visible)
				return;
			// A body object (outside cells, header and footer) is written when a part of it lies on
			// a page of the output range, after its page break.
			if (content == null && !ro.Fragments.Cast<RenderFragment>().Any(rf => Range.Contains(rf.PageIndex + 1)))
				return;
			if (content == null && ro.BreakBefore == BreakEnum.Page)
				_rtf.PageBreak();

			if (content == null && ro.Anchors != null)
				foreach (C1Anchor anchor in ro.Anchors)
					_rtf.AddBookmark(ro.GetAnchorName(anchor));

			if (ro is RenderParagraph)
				ExportParagraph((RenderParagraph)ro, content);
			else if (ro is RenderText)
				ExportText((RenderText)ro, content);
			else if (ro is RenderTable)
				ExportTable((RenderTable)ro, content);
			else if (ro is RenderImage)
			{
				RenderImage ri = (RenderImage)ro;
				if (ri.Image != null)
					AddInline(NewPicture(ri.Image, GetRenderBounds(ri, ro.FirstFragment != null ? ro.FirstFragment.PageIndex : 0)),
						ro.Hyperlink, RtfHorizontalAlignment.Undefined, content);
			}
			else if (ro is RenderRichText)
			{
				// The rich text is read by the engine's RTF reader and its content merged here.
				ElbeLioDocument part = new ElbeLioDocument();
				// The newest document makes itself the default; the exported one stays it.
				ElbeLioDocument._defaultDocument = _rtf;
				part.ParseRtfText(((RenderRichText)ro).Rtf);
				_rtf.Merging(part, content);
			}
			else if (ro.Children != null)
			{
				// Areas and other containers: their children in order.
				foreach (RenderObject child in ro.Children)
					ExportObject(child, content);
			}
			if (content == null && ro.BreakAfter == BreakEnum.Page)
				_rtf.PageBreak();
		}

		private void ExportText(RenderText rt, IRtfContent content)
		{
			string text = rt.Text;
			object co;
			if (rt.GetCalculatedValue(0, out co))
				text = co as string;
			IScriptContext sc = rt.FirstFragment;
			RtfParagraph p = new RtfParagraph();
			p.Alignment = GetAlignment(rt.Style.GetTextAlignHorz(sc));
			AddRun(p, text, rt.Style, sc, rt.Hyperlink);
			Add(p, content);
		}

		private void ExportParagraph(RenderParagraph rp, IRtfContent content)
		{
			RtfParagraph p = new RtfParagraph();
			p.Alignment = GetAlignment(rp.Style.GetTextAlignHorz(rp.FirstFragment));
			foreach (ParagraphObject po in rp.Content)
			{
				C1Hyperlink link = po.Hyperlink ?? rp.Hyperlink;
				if (po is ParagraphText)
				{
					object obj;
					string text = po.GetCalculatedValue(0, out obj) ? obj as string : ((ParagraphText)po).Text;
					AddRun(p, text, po.Style, po.FirstFragment, link);
				}
				else if (po is ParagraphImage && ((ParagraphImage)po).Image != null)
				{
					RtfPicture picture = NewPicture(((ParagraphImage)po).Image, RectangleD.Empty);
					p.Add(Link(picture, link));
				}
			}
			Add(p, content);
		}

		// Runs of text in the style's font and colour (page tags replaced, one line break between
		// lines), inside a HYPERLINK field when the text has a link.
		private void AddRun(RtfParagraph p, string text, Style style, IScriptContext sc, C1Hyperlink link)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text ?? string.Empty);
			TextReplaces(sb, link);
			bool created;
			// The run keeps the font until the document is saved, so it is not disposed here.
			Font font = style.GetFont(sc, out created) ?? _rtf.CurrentFont;
			Color color = style.GetTextColor(sc);
			RtfHyperlink h = NewLink(link);
			IRtfContent target = h != null ? (IRtfContent)h : p;
			string[] lines = sb.ToString().Replace("\r\n", "\n").TrimEnd('\n').Split('\n', '\r');
			for (int i = 0; i < lines.Length; i++)
			{
				if (i > 0)
					target.Add(new RtfLineBreak());
				RtfString run = new RtfString(lines[i], font);
				if (!Utils.IsColorEmpty(color))
					run.ForeColor = color;
				target.Add(run);
			}
			if (h != null)
				p.Add(h);
		}

		// The object inside a HYPERLINK field when the link has a target.
		private RtfObject Link(RtfObject obj, C1Hyperlink link)
		{
			RtfHyperlink h = NewLink(link);
			if (h == null)
				return obj;
			h.Add(obj);
			return h;
		}

		// A HYPERLINK field to the link's URL, or null when the link leads nowhere.
		private RtfHyperlink NewLink(C1Hyperlink link)
		{
			if (link == null || link.LinkTarget == null)
				return null;
			string url = BuildLinkURL(link);
			return string.IsNullOrEmpty(url) ? null : new RtfHyperlink(url);
		}

		// A picture (with its link) in a paragraph of its own.
		private void AddInline(RtfObject obj, C1Hyperlink link, RtfHorizontalAlignment align, IRtfContent content)
		{
			RtfParagraph p = new RtfParagraph();
			p.Alignment = align;
			p.Add(Link(obj, link));
			Add(p, content);
		}

		// A picture sized as laid out (in points); an empty bounds keeps the image's own size.
		private RtfPicture NewPicture(Image image, RectangleD bounds)
		{
			RtfPicture picture = new RtfPicture(_rtf.CurrentSection, image);
			if (!bounds.IsEmpty)
			{
				picture.Width = (float)bounds.Width;
				picture.Height = (float)bounds.Height;
			}
			return picture;
		}

		private void ExportTable(RenderTable rt, IRtfContent content)
		{
			int rows = rt.Rows.Count;
			int cols = rt.Cols.Count;
			if (rows == 0 || cols == 0)
				return;

			RtfTable table = new RtfTable(rows, cols);
			LineDef left, top, right, bottom, vert, horz;
			GetGridLines(rt.Style, rt.FirstFragment, out left, out top, out right, out bottom, out vert, out horz);
			for (int row = 0; row < rows; row++)
			{
				for (int col = 0; col < cols; col++)
				{
					TableCell cell = rt.Cells.FindCell(row, col);
					RtfCell rtfCell = table[row, col];
					double width = GetColumnWidth(rt, col);
					if (width > 0)
						rtfCell.Width = (float)width;
					// The grid lines are the cells' borders: the outer lines on the table's edges.
					SetBorders(rtfCell, col == 0 ? left : vert, row == 0 ? top : horz,
						(cell != null ? cell.LastCol : col) == cols - 1 ? right : vert,
						(cell != null ? cell.LastRow : row) == rows - 1 ? bottom : horz);
					// A spanned cell is written once, at its top left position.
					if (cell == null || cell.Row != row || cell.Col != col)
						continue;
					if (cell.SpanRows > 1 || cell.SpanCols > 1)
						rtfCell.SetMerged(cell.SpanRows, cell.SpanCols);
					ExportObject(cell.RenderObject, rtfCell.Content);
				}
			}
			Add(table, content);
		}

		// Single borders of the lines' widths (points) and colours; no line, no border.
		private void SetBorders(RtfCell cell, LineDef left, LineDef top, LineDef right, LineDef bottom)
		{
			cell.SetRectBorder(RtfBorderStyle.Single, Color.Black, 0);
			cell.LeftBorderWidth = GetBorderWidth(left);
			cell.TopBorderWidth = GetBorderWidth(top);
			cell.RightBorderWidth = GetBorderWidth(right);
			cell.BottomBorderWidth = GetBorderWidth(bottom);
			if (cell.LeftBorderWidth > 0)
				cell.LeftBorderColor = left.Color;
			if (cell.TopBorderWidth > 0)
				cell.TopBorderColor = top.Color;
			if (cell.RightBorderWidth > 0)
				cell.RightBorderColor = right.Color;
			if (cell.BottomBorderWidth > 0)
				cell.BottomBorderColor = bottom.Color;
		}

		private float GetBorderWidth(LineDef line)
		{
			return line == null || line.Color.A == 0 ? 0 : (float)GetUnitValue(line.Width, 0);
		}

		// Column width (points) from the first table fragment that holds the column.
		private double GetColumnWidth(RenderTable rt, int col)
		{
			foreach (RenderTableFragment rf in rt.Fragments)
				for (int i = 0; i < rf.ColsOrdinals.Length; i++)
					if (rf.ColsOrdinals[i] == col)
						return GetUnitValue(rf.ColsSizes[i]);
			return 0;
		}

		private static RtfHorizontalAlignment GetAlignment(AlignHorzEnum align)
		{
			switch (align)
			{
				case AlignHorzEnum.Left: return RtfHorizontalAlignment.Left;
				case AlignHorzEnum.Center: return RtfHorizontalAlignment.Center;
				case AlignHorzEnum.Right: return RtfHorizontalAlignment.Right;
				case AlignHorzEnum.Justify: return RtfHorizontalAlignment.Justify;
				default: return RtfHorizontalAlignment.Undefined;
			}
		}

		#endregion
	}
}
