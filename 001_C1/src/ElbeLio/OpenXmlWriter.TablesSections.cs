/*
 * Writes tables, rows, cells and sections as WordprocessingML elements through an XmlWriter, using
 * the `_nsMain` namespace. WriteSection groups loose inline objects into paragraphs, writes
 * everything else, then closes with WriteSectionProperties and recurses into nested sections.
 * WriteTable builds one list of column boundary positions and hands it to every WriteRow, which
 * threads a running x position through WriteCell calls: each call returns where the next cell
 * starts. Every element is opened and closed in strict nesting order on the shared writer, so each
 * start must be matched before the caller's next element. Style lookups go through `_document`,
 * and header/footer relation ids come from `_relations[_domain]`.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Xml;
using C1.ElbeLio.Objects;

namespace C1.ElbeLio
{
	internal partial class OpenXmlWriter
	{
		#region private

		/// <summary>
		/// Saves any rtf content (a paragraph, a cell etc.).
		/// </summary>
		private void WriteContent(XmlWriter writer, IRtfContent content, bool emulator)
		{
			// Paragraphs and hyperlinks have their own writers; any other content is written
			// object by object.
			if (content is RtfParagraph)
			{
				WriteParagraph(writer, (RtfParagraph)content);
			}
			else if (content is RtfHyperlink)
			{
				WriteHyperlink(writer, (RtfHyperlink)content);
			}
			else
			{
				// With emulator set, the loose objects are wrapped in one w:p; the start and end
				// are guarded by the same flag so the element stays balanced.
				if (emulator)
					writer.WriteStartElement("p", _nsMain);

				foreach (RtfObject obj in content)
				{
					WriteObject(writer, obj);
				}

				if (emulator) 
					writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Saves a table.
		/// </summary>
		private void WriteTable(XmlWriter writer, RtfTable table)
		{
			// table properties
			writer.WriteStartElement("tbl", _nsMain);
			writer.WriteStartElement("tblPr", _nsMain);
			// The style name is written only when the style is registered in the document's style
			// collection, so it always refers to a defined style.
			if (table.Style != null && _document.Inner.Styles.Contains(table.Style))
			{
				writer.WriteStartElement("tblStyle", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, table.Style.Name);
				writer.WriteEndElement();
			}
			// A negative width writes no tblW at all, and a width of zero is written with type
			// auto.
			if (table.Width >= 0)
			{
				writer.WriteStartElement("tblW", _nsMain);
				writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(table.Width));
				if (table.Width == 0)
					writer.WriteAttributeString("w", "type", _nsMain, "auto");
				writer.WriteEndElement();
			}

			// Only the horizontal part of the alignment is used; left alignments leave val empty
			// and no jc element is written.
			string val = string.Empty;
			switch (table.Alignment)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					val = "center";
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					val = "right";
					break;
			}
			if (!string.IsNullOrEmpty(val))
			{
				writer.WriteStartElement("jc", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, val);
				writer.WriteEndElement();
			}

			writer.WriteStartElement("tblInd", _nsMain);
			writer.WriteAttributeString("w", "w", _nsMain, "78");
			writer.WriteAttributeString("w", "type", _nsMain, "dxa");
			writer.WriteEndElement();

			// Explicit borders are written only when the table has no style.
			if (table.Style == null)
				WriteBorders(writer, "tblBorders", table);

			writer.WriteStartElement("tblLayout", _nsMain);
			writer.WriteAttributeString("w", "type", _nsMain, "fixed");
			writer.WriteEndElement();

			writer.WriteEndElement();

			// table columns positions
			var positions = new List<float>();
			// positions holds the cumulative x offsets of column boundaries, starting at 0; each
			// gridCol width is the difference between neighbours, so n widths give n+1 positions.
			positions.Add(0);
			// With explicit widths 50, 30 and 20, positions become 0, 50, 80, 100 and three
			// gridCol elements follow.
			if (table.Widths.Count > 0)
			{
				float pos = 0;
				for (var i = 0; i < table.Widths.Count; i++)
				{
					pos += table.Widths[i];
					positions.Add(pos);
				}
			}
			else
			{
				// Without explicit widths, boundaries come from the right edges of visible cells
				// in every row, and an edge within 2 points of a known one is treated as the same
				// boundary. Rows of 40+60 and 70+30 give edges 40, 100 and 70 (the second 100
				// matches), so the grid is 40, 30, 30.
				for (var i = 0; i < table.Rows.Count; i++)
				{
					float position = 0;
					for (var j = 0; j < table.ColumnCount; j++)
					{
						var cell = table[i, j];
						if (cell != null && cell.IsVisible)
						{
							// Cells with zero or negative width are skipped and do not advance
							// position.
							float width = cell.Width;
							if (width > 0)
							{
								int finded = -1;
								position += width;
								for (var k = 0; k < positions.Count; k++)
								{
									if (Math.Abs(positions[k] - position) < 2)
									{
										finded = k;
										break;
									}
								}
								if (finded < 0)
								{
									positions.Add(position);
								}
							}
						}
					}
				}
				// Sorting is needed because edges found in later rows can fall between earlier
				// ones.
				positions.Sort();
			}

			// columns
			writer.WriteStartElement("tblGrid", _nsMain);
			float prev_pos = positions[0];
			for (var i = 1; i < positions.Count; i++)
			{
				float cur_pos = positions[i];
				float width = cur_pos - prev_pos;
				writer.WriteStartElement("gridCol", _nsMain);
				writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(width));
				writer.WriteEndElement();
				prev_pos = cur_pos;
			}
			writer.WriteEndElement();

			// rows
			for (var i = 0; i < table.Rows.Count; i++)
			{
				// Every row gets the same positions list, so the cells of all rows map onto one
				// shared grid.
				WriteRow(writer, table.Rows[i], positions);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Saves a table row.
		/// </summary>
		private void WriteRow(XmlWriter writer, RtfRow row, List<float> positions)
		{
			// row properties
			writer.WriteStartElement("tr", _nsMain);
			writer.WriteAttributeString("w", "rsidR", _nsMain, "00000000");
			writer.WriteAttributeString("w", "rsidRPr", _nsMain, "00C871B3");
			// tblPrEx repeats the table style and sets top and bottom cell margins for this row;
			// these spacing values are written as they are, without PointToTwips.
			writer.WriteStartElement("tblPrEx", _nsMain);
			if (row.Table.Style != null && _document.Inner.Styles.Contains(row.Table.Style))
			{
				writer.WriteStartElement("tblStyle", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, row.Table.Style.Name);
				writer.WriteEndElement();
			}
			writer.WriteStartElement("tblCellMar", _nsMain);
			writer.WriteStartElement("top", _nsMain);
			writer.WriteAttributeString("w", "w", _nsMain, row.TopCellSpacing.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("w", "type", _nsMain, "dxa");
			writer.WriteEndElement();
			writer.WriteStartElement("bottom", _nsMain);
			writer.WriteAttributeString("w", "w", _nsMain, row.BottomCellSpacing.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("w", "type", _nsMain, "dxa");
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();

			// maxWidth starts as the last boundary, which is the total grid width.
			float maxWidth = positions[positions.Count - 1];
			if (row.Height != 0 || row.WidthPercent != 100)
			{
				writer.WriteStartElement("trPr", _nsMain);
				if (row.Height != 0)
				{
					writer.WriteStartElement("trHeight", _nsMain);
					// Any height below 1 is written as 1.
					writer.WriteAttributeString("w", "val", _nsMain, PointToTwips(Math.Max(1, row.Height)));
					writer.WriteEndElement();
				}
				if (row.WidthPercent != 100)
				{
					// With a grid width of 400 and WidthPercent 75, gridAfter is 100 and maxWidth
					// drops to 300; the row ends with one skipped grid column described by
					// gridAfter and wAfter.
					var gridAfter = maxWidth * (1 - row.WidthPercent / 100f);
					maxWidth -= gridAfter;
					writer.WriteStartElement("gridAfter", _nsMain);
					writer.WriteAttributeString("w", "val", _nsMain, "1");
					writer.WriteEndElement();
					writer.WriteStartElement("wAfter", _nsMain);
					writer.WriteAttributeString("w", "val", _nsMain, PointToTwips(gridAfter));
					writer.WriteAttributeString("w", "type", _nsMain, "dxa");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			string val = string.Empty;
			switch (row.Alignment)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					val = "center";
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					val = "right";
					break;
			}
			if (!string.IsNullOrEmpty(val))
			{
				writer.WriteStartElement("jc", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, val);
				writer.WriteEndElement();
			}

			// columns
			float cur_pos = 0;
			int i = 0;
			while (i < Math.Min(63, row.Cells.Count)) // Max cell count is 63.
			{
				var cell = row.Cells[i];
				// WriteCell returns the x position where the next cell starts, which becomes its
				// position argument.
				cur_pos = WriteCell(writer, cell, cur_pos, maxWidth, positions);
				// For a hidden cell, the step uses the merged cell's MergedColumns, so the index
				// skips the whole horizontal merge; Math.Max keeps the step at least 1 so the loop
				// always advances.
				if (!cell.IsVisible)
					cell = cell.MergedCell;
				i += Math.Max(cell.MergedColumns, 1);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Saves a table cell.
		/// </summary>
		private float WriteCell(XmlWriter writer, RtfCell cell, float position, float width, List<float> positions)
		{
			// cells properties
			writer.WriteStartElement("tc", _nsMain);
			writer.WriteStartElement("tcPr", _nsMain);
			// tcW carries the cell's own width, but the span computation below uses the merged
			// cell's width when there is one.
			float width2 = cell.Width;
			writer.WriteStartElement("tcW", _nsMain);
			writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(width2));
			writer.WriteAttributeString("w", "type", _nsMain, "dxa");
			writer.WriteEndElement();
			if (cell.MergedCell != null)
				width2 = cell.MergedCell.Width;

			// Counts grid columns from cell.Index whose boundary lies right of position (with a
			// 2-point tolerance), stopping at the first boundary that reaches position + width2.
			// With positions 0, 40, 70, 100, position 0, width2 70 and index 0, columns 1 and 2
			// are counted and the loop stops, giving gridSpan 2.
			int cols = 0;
			int index = cell.Index;
			for (var i = index; i < positions.Count; i++)
			{
				if (position < positions[i] - 2)
				{
					cols++;
					if (position + width2 <= positions[i] + 2)
						break;
				}
			}

			// The first cell of a horizontal merge uses its declared MergedColumns instead of the
			// computed span.
			if ((cell.Merge == RtfMergeCellType.BothFirst || cell.Merge == RtfMergeCellType.HorizontalFirst))
			{
				cols = cell.MergedColumns;
			}

			if (cols > 1)
			{
				writer.WriteStartElement("gridSpan", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, cols.ToString());
				writer.WriteEndElement();
			}
			// vMerge with restart opens a vertical merge, and vMerge without val continues the one
			// above.
			if (cell.Merge == RtfMergeCellType.VerticalFirst ||
				cell.Merge == RtfMergeCellType.BothFirst ||
				cell.Merge == RtfMergeCellType.VerticalPrevious ||
				cell.Merge == RtfMergeCellType.BothPrevious)
			{
				writer.WriteStartElement("vMerge", _nsMain);
				if (cell.Merge == RtfMergeCellType.VerticalFirst ||
					cell.Merge == RtfMergeCellType.BothFirst)
					writer.WriteAttributeString("w", "val", _nsMain, "restart");
				writer.WriteEndElement();
			}

			// Borders and margins are written when the table has no style or the cell's borders
			// are not the default.
			if (cell.Table.Style == null || !cell.DefaultBorder)
			{
				WriteBorders(writer, "tcBorders", cell, true);
				WriteCellMargings(writer, "tcMar", cell);
			}

			// Shading comes from the first non-transparent fill among cell, row and table; when
			// the table is transparent too, no shd element is written.
			var filledObject = !RtfColor.IsTransparent(cell.BackFilling) ? (RtfFilledObject)cell : (RtfFilledObject)(!RtfColor.IsTransparent(cell.Row.BackFilling) ? (RtfFilledObject)cell.Row : (RtfFilledObject)cell.Table);
			if (!RtfColor.IsTransparent(filledObject.BackFilling))
			{
				writer.WriteStartElement("shd", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, GetPatternText(filledObject.Pattern));
				writer.WriteAttributeString("w", "color", _nsMain, GetColorText(filledObject.ForeFilling, Color.FromArgb(0, 255, 255, 255)));
				writer.WriteAttributeString("w", "fill", _nsMain, GetColorText(filledObject.BackFilling, Color.FromArgb(0, 255, 255, 255)));
				writer.WriteEndElement();
			}

			// The vertical part of the alignment maps to vAlign; top alignments write nothing.
			string val = string.Empty;
			switch (cell.Alignment)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					val = "center";
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					val = "bottom";
					break;
			}
			if (!string.IsNullOrEmpty(val))
			{
				writer.WriteStartElement("vAlign", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, val);
				writer.WriteEndElement();
			}

			// TopToBottom becomes tbRl, and any other non-left-to-right flow becomes btLr.
			if (cell.TextFlow != RtfTextFlow.LeftToRight)
			{
				writer.WriteStartElement("textDirection", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, cell.TextFlow == RtfTextFlow.TopToBottom ? "tbRl" : "btLr");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			//cell content
			if (cell.Content.Count > 0)
			{
				// worded ends up reflecting only the last object written: true after a string or a
				// paragraph, false otherwise.
				var worded = false;
				foreach (RtfObject obj in cell.Content)
				{
					if (obj is RtfString)
					{
						// Each string gets its own paragraph with fixed properties and the cell's
						// horizontal alignment as jc.
						writer.WriteStartElement("p", _nsMain);
						writer.WriteStartElement("pPr", _nsMain);
						writer.WriteStartElement("widowControl", _nsMain);
						writer.WriteAttributeString("w", "val", _nsMain, "0");
						writer.WriteEndElement();
						writer.WriteStartElement("autoSpaceDN", _nsMain);
						writer.WriteAttributeString("w", "val", _nsMain, "0");
						writer.WriteEndElement();
						writer.WriteStartElement("adjustRightInd", _nsMain);
						writer.WriteAttributeString("w", "val", _nsMain, "0");
						writer.WriteEndElement();
						writer.WriteStartElement("spacing", _nsMain);
						writer.WriteAttributeString("w", "lineRule", _nsMain, "auto");
						writer.WriteAttributeString("w", "line", _nsMain, "240");
						writer.WriteAttributeString("w", "after", _nsMain, "0");
						writer.WriteEndElement();
						val = string.Empty;
						switch (cell.Alignment)
						{
							case ContentAlignment.TopCenter:
							case ContentAlignment.MiddleCenter:
							case ContentAlignment.BottomCenter:
								val = "center";
								break;
							case ContentAlignment.TopRight:
							case ContentAlignment.MiddleRight:
							case ContentAlignment.BottomRight:
								val = "right";
								break;
						}
						if (!string.IsNullOrEmpty(val))
						{
							writer.WriteStartElement("jc", _nsMain);
							writer.WriteAttributeString("w", "val", _nsMain, val);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
						WriteObject(writer, obj);
						writer.WriteEndElement();
						worded = true;
					}
					else
					{
						worded = obj is RtfParagraph;
						WriteObject(writer, obj);
					}
				}
				// When the last object was not a paragraph, an empty w:p is appended so the cell
				// closes with a paragraph element.
				if (!worded)
				{
					writer.WriteStartElement("p", _nsMain);
					writer.WriteEndElement();
				}
			}
			else
			{
				// An empty cell still gets a paragraph, using the document's current font and the
				// cell's fore color.
				var p = new RtfParagraph(cell);
				p.Font = _document.CurrentFont;
				p.ForeFilling = cell.ForeFilling;
				WriteObject(writer, p);
			}
			writer.WriteEndElement();
			// The index advances by the span (at least 1). The next start is that boundary, or
			// position + width2 past the end of the grid; in the example above, index 2 gives 70.
			index += Math.Max(1, cols);
			return index >= positions.Count ? position + width2 : positions[index];
		}

		/// <summary>
		/// Saves section properties.
		/// </summary>
		private void WriteSectionProperties(XmlWriter writer, RtfSection section, bool last)
		{
			writer.WriteStartElement("sectPr", _nsMain);
			writer.WriteAttributeString("w", "rsidR", _nsMain, last ? "003E491C" : "00000000");

			// type
			if (section.SectionBreak != RtfSectionBreak.Default)
			{
				writer.WriteStartElement("type", _nsMain);
				switch (section.SectionBreak)
				{
					case RtfSectionBreak.Even:
						writer.WriteAttributeString("w", "val", _nsMain, "evenPage");
						break;
					case RtfSectionBreak.None:
						writer.WriteAttributeString("w", "val", _nsMain, "continuous");
						break;
					case RtfSectionBreak.Odd:
						writer.WriteAttributeString("w", "val", _nsMain, "oddPage");
						break;
				}
				writer.WriteEndElement();
			}

			// header and footer
			if (section.Header.Content.Count > 0)
			{
				// SaveHeaderFooter returns a file name, and the relation id is its 1-based
				// position in `_relations[_domain]`, so rId numbering follows the order in which
				// relations were recorded.
				var fileName = SaveHeaderFooter(section.Header);
				var rId = 1 + _relations[_domain].IndexOf(fileName);
				writer.WriteStartElement("headerReference", _nsMain);
				writer.WriteAttributeString("w", "type", _nsMain, "default");
				writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", rId));
				writer.WriteEndElement();
			}
			if (section.Footer.Content.Count > 0)
			{
				var fileName = SaveHeaderFooter(section.Footer);
				var rId = 1 + _relations[_domain].IndexOf(fileName);
				writer.WriteStartElement("footerReference", _nsMain);
				writer.WriteAttributeString("w", "type", _nsMain, "default");
				writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", rId));
				writer.WriteEndElement();
			}

			//Page size
			SizeF pageSize = section.PageSize;
			// Page size is multiplied by 20, rounded and capped at short.MaxValue; 612 by 792
			// gives 12240 by 15840. A width greater than the height adds the landscape
			// orientation.
			var w = Math.Min((int)Math.Round(pageSize.Width * 20), short.MaxValue);
			var h = Math.Min((int)Math.Round(pageSize.Height * 20), short.MaxValue);
			writer.WriteStartElement("pgSz", _nsMain);
			writer.WriteAttributeString("w", "w", _nsMain, w.ToString());
			writer.WriteAttributeString("w", "h", _nsMain, h.ToString());
			if (pageSize.Width > pageSize.Height)
				writer.WriteAttributeString("w", "orient", _nsMain, "landscape");
			writer.WriteEndElement();

			// Margins
			writer.WriteStartElement("pgMar", _nsMain);
			writer.WriteAttributeString("w", "top", _nsMain, PointToTwips(section.TopMargin));
			writer.WriteAttributeString("w", "right", _nsMain, PointToTwips(section.RightMargin));
			writer.WriteAttributeString("w", "bottom", _nsMain, PointToTwips(section.BottomMargin));
			writer.WriteAttributeString("w", "left", _nsMain, PointToTwips(section.LeftMargin));
			writer.WriteAttributeString("w", "header", _nsMain, PointToTwips(section.HeaderY));
			writer.WriteAttributeString("w", "footer", _nsMain, PointToTwips(section.FooterY));
			writer.WriteAttributeString("w", "gutter", _nsMain, "0");
			writer.WriteEndElement();

			// Borders
			if (section.TopBorderWidth > 0 || section.BottomBorderWidth > 0 || section.LeftBorderWidth > 0 || section.RightBorderWidth > 0)
				WriteBorders(writer, "pgBorders", section);

			writer.WriteStartElement("cols", _nsMain);

			// num is written only for a non-empty column list, while space is always written.
			var length = section.Columns.Count;
			var hasWidth = false;
			if (length > 0)
				writer.WriteAttributeString("w", "num", _nsMain, section.Columns.Count.ToString());
			writer.WriteAttributeString("w", "space", _nsMain, PointToTwips(section.ColumnsX));
			// Individual col elements are written only if at least one column has a width other
			// than -1. Those with -1 get no w, and the last column gets no space.
			for (var i = 0; i < length; i++)
			{
				if (section.Columns[i].Width != -1)
				{
					hasWidth = true;
					break;
				}
			}
			if (hasWidth)
			{
				for (var i = 0; i < length; i++)
				{
					var column = section.Columns[i];
					writer.WriteStartElement("col", _nsMain);
					if (column.Width != -1)
						writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(column.Width));
					if (i < length - 1)
						writer.WriteAttributeString("w", "space", _nsMain, PointToTwips(column.RightSpacing));
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();

			writer.WriteStartElement("docGrid", _nsMain);
			writer.WriteAttributeString("w", "linePitch", _nsMain, "360");
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Saves a section.
		/// </summary>
		private void WriteSection(XmlWriter writer, RtfSection section, bool last = true)
		{
			// p gathers consecutive inline content into one paragraph; breaks and bookmarks are
			// excluded. It is written when a block-level object arrives or when the loop ends.
			RtfParagraph p = null;
			List<RtfSection> innerSections = new List<RtfSection>();

			var toc_field = section.TocField;
			foreach (RtfObject obj in section.Content)
			{
				// Header and footer objects are skipped here, since they are reached through
				// references in the section properties. Nested sections are collected and written
				// after this section.
				if (obj is RtfHeaderFooter)
					continue;
				if (obj is RtfSection)
				{
					innerSections.Add((RtfSection)obj);
					continue;
				}
				if (obj.IsEmpty) continue;

				if (obj is IParagraphContent && !(obj is RtfBreak || obj is RtfBookmark))
				{
					if (p == null)
						p = new RtfParagraph(section);

					var pict = obj as RtfPicture;
					// A picture sets the gathered paragraph's alignment, so the last picture wins.
					if (pict != null)
						p.Alignment = pict.Alignment;

					p.Add(obj);
					continue;
				}

				if (p != null)
				{
					WriteObject(writer, p);
					p = null;
					// A line break that ends a pending paragraph is absorbed by that flush and not
					// written on its own; one with no pending paragraph is written normally.
					if (obj is RtfLineBreak) continue;
				}
				WriteObject(writer, obj);
			}

			if (p != null) 
				WriteObject(writer, p);

			// The section counts as last only if the caller says so and it has no nested sections.
			// Otherwise its sectPr is nested inside a paragraph's pPr, while the last sectPr is
			// written bare.
			last &= innerSections.Count == 0;

			if (!last)
			{
				writer.WriteStartElement("p", _nsMain);
				writer.WriteStartElement("pPr", _nsMain);
				WriteBorders(writer, "bBdr", section);
			}

			WriteSectionProperties(writer, section, last);
			if (!last)
			{
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			// The end of the table of contents field is written in its own paragraph after the
			// section properties.
			if (toc_field != null)
			{
				writer.WriteStartElement("p", _nsMain);
				WriteFieldBlock(writer, toc_field, FieldCharType.End);
				writer.WriteEndElement();
			}

			// Nested sections are written only for RtfInnerDocument, and only the final one is
			// passed last = true.
			if (section is RtfInnerDocument)
				for (var i = 0; i < innerSections.Count; i++)
					WriteSection(writer, innerSections[i], i == innerSections.Count - 1);
		}

		/// <summary>
		/// Saves a table cell margings.
		/// </summary>
		private void WriteCellMargings(XmlWriter writer, string name, RtfCell cell)
		{
			// tcMar is written only when at least one padding is positive; then all four sides are
			// written, zeros included.
			if (cell.LeftPadding > 0 || cell.RightPadding > 0 || cell.TopPadding > 0 || cell.BottomPadding > 0)
			{
				writer.WriteStartElement(name, _nsMain);
				writer.WriteStartElement("top", _nsMain);
				writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(cell.TopPadding));
				writer.WriteAttributeString("w", "type", _nsMain, "dxa");
				writer.WriteEndElement();
				writer.WriteStartElement("left", _nsMain);
				writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(cell.LeftPadding));
				writer.WriteAttributeString("w", "type", _nsMain, "dxa");
				writer.WriteEndElement();
				writer.WriteStartElement("bottom", _nsMain);
				writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(cell.BottomPadding));
				writer.WriteAttributeString("w", "type", _nsMain, "dxa");
				writer.WriteEndElement();
				writer.WriteStartElement("right", _nsMain);
				writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(cell.RightPadding));
				writer.WriteAttributeString("w", "type", _nsMain, "dxa");
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Saves borders collection.
		/// </summary>
		private void WriteBorders(XmlWriter writer, string name, RtfBorderObject bo)
		{
			// This overload passes false as the fourth argument.
			WriteBorders(writer, name, bo, false);
		}

		#endregion private
	}
}
