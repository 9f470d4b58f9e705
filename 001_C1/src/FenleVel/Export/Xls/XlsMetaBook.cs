/*
 * Receives drawing calls in page points (lines, solid fills, text runs and images) and turns them
 * into cells of a spreadsheet. Fields and lines pile up in two collections until Create runs four
 * passes in a fixed order. Arrange turns thin fills into lines and joins text runs. Calculate
 * builds row and column boundaries and merged ranges. Fill writes values and styles, and
 * SetBorders turns lines into cell borders. These passes share the current sheet, a style cache
 * keyed by field, and the bookmark and hyperlink lists that Save resolves before it writes the
 * book and releases it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;
using C1.ZenraFen;


namespace C1.FenleVel.Export.Xls
{
	internal class XlsMetaBook
	{
		#region parameters

		/// <summary>
		/// The workbook being built; Save sets it to null after writing, so any later Save returns
		/// at once without writing.
		/// </summary>
		private BelbeNix _book;
		/// <summary>
		/// Target sheet for every pass; with OnePagePerSheet, PageBreak swaps in a new sheet, and
		/// earlier sheets keep whatever Create already wrote to them.
		/// </summary>
		private XLSheet _sheet;
		private PageSettings _ps;

		// measured in pixels
		internal int _marginLeft;
		internal int _marginTop;
		internal int _marginRight;
		internal int _marginBottom;
		/// <summary>
		/// One point is 20 twips; row heights, column widths and all grid comparisons in Calculate,
		/// Fill and SetBorders are in twips, so page coordinates are multiplied by this first.
		/// </summary>
		internal const int PointToTwips = 20;
		/// <summary>
		/// Scales PageSettings margins and paper size into page units; Fill also uses it as the
		/// text-width-to-column-width ratio at or below which a string is treated as fitting on one
		/// line.
		/// </summary>
		internal const float PageFactor = 0.7f;

		/// <summary>
		/// Maps each XlsField to the XLStyle that GetStyle built for it, so repeated GetStyle calls
		/// for the same field return the same object.
		/// </summary>
		private Hashtable _styles; 

		private SizeF _pageSize;

		/// <summary>
		/// Scale factors set by DrawMetafile from the target rectangle plus margins divided by the
		/// image size in points.
		/// </summary>
		private float _xFactor;
		private float _yFactor;

		private XlsFieldCollection _fields;
		private XlsLineCollection _lines;

		private Pen _pen;
		private Font _font;
		private Brush _brush;

		private bool _detectDataType;
		private bool _useMargins;

		private float _fontScale;	//increment or decrement the font size in Pt (from -3.5 to 2.5)

		private bool _pagePerSheet;	// Place every page into the separate sheet
		/// <summary>
		/// Grows by one page height at each PageBreak when pages share a sheet.
		/// </summary>
		private float _downPosition;
		/// <summary>
		/// Distance in page units under which two positions count as the same; grid code multiplies
		/// it by PointToTwips, so the default 4 becomes 80 twips there.
		/// </summary>
		private int _tolerance;

		internal string _bookmark;
		/// <summary>
		/// Bookmark name mapped to an array of sheet name, row and column, filled by Fill; the
		/// first field carrying a given name keeps the entry.
		/// </summary>
		private SortedList _bookmarks;
		/// <summary>
		/// Each entry is an object array of link text, sheet name, row and column, recorded by Fill
		/// and written to cells by Save.
		/// </summary>
		private ArrayList _hyperlinks;

		/// <summary>
		/// Starts as Auto; the first IsTable read replaces Auto with Table or Text, so the
		/// detection runs only once.
		/// </summary>
		private XlsBookContentEnum _bookContent;

		private string _hyperlink;

		#endregion

		#region constructor

		internal XlsMetaBook()
		{
			_ps = new PageSettings();
			// Default page is A4 in points; margins come from a fresh PageSettings scaled by
			// PageFactor, and SetPageSettings can replace both.
			_pageSize = new SizeF(595.35f, 842);	//by default A4
			_xFactor = 1.0f;
			_yFactor = 1.0f;
			_bookContent = XlsBookContentEnum.Auto;
			_detectDataType = false;
			_fontScale = -1;
			_useMargins = true;
			_tolerance = 4;
			_pagePerSheet = true;

			_customCallback = null;

			_marginLeft = (int)(_ps.Margins.Left * PageFactor);		//px
			_marginTop = (int)(_ps.Margins.Top * PageFactor);
			_marginRight = (int)(_ps.Margins.Right * PageFactor);
			_marginBottom = (int)(_ps.Margins.Bottom * PageFactor);

			_font = new Font("Arial", 10f);
			_brush = Brushes.Black;
			_pen = Pens.Black;
			_styles = new Hashtable();

			_fields = new XlsFieldCollection(this);
			_lines = new XlsLineCollection(this);
			_hyperlinks = new ArrayList();
			_bookmarks = new SortedList();

			_book = new BelbeNix();
			// The new book's first sheet is the initial target of all drawing and layout.
			_sheet = _book.Sheets[0];
		}

		#endregion

		#region methods

		/// <summary>
		/// Positions after which BreakLines may end a line: space, hyphen, tab, carriage return and
		/// line feed.
		/// </summary>
		private static string _breakChars = " -\t\n\r";

		/// <summary>
		/// Signature of an optional hook taking the book, the converter, an EMF+ record type, its
		/// flags and a BinaryReader; _customCallback stays null unless a caller assigns one.
		/// </summary>
		internal delegate bool MetafileCallback(XlsMetaBook book, XlsMetafileConverter meta, EmfPlusRecordType recordType, int flags, BinaryReader br);
		//callback for parse EMF+ recordtype
		internal MetafileCallback _customCallback;

		/// <summary>
		/// Arrange must come first because it adds lines and drops fields that Calculate uses as
		/// grid boundaries. Calculate gives each field the Row, Column and alignment that Fill
		/// reads. SetBorders comes last because Fill assigns whole style objects to cells, which
		/// would replace any border set before it.
		/// </summary>
		internal void Create()
		{
			Arrange();
			Calculate();
			Fill();
			SetBorders();
		}

		#endregion

		#region properties

		internal Pen Pen
		{
			get { return _pen; }
		}

		internal Font Font
		{
			get { return _font; }
		}

		internal Brush Brush
		{
			get { return _brush; }
		}

		internal XlsLineCollection Lines
		{
			get { return _lines; }
		}

		internal XlsFieldCollection Fields
		{
			get { return _fields; }
		}

		internal float XFactor
		{
			get { return _xFactor; }
			set { _xFactor = value; }
		}

		internal float YFactor
		{
			get { return _yFactor; }
			set { _yFactor = value; }
		}

		internal bool IsTable
		{
			get
			{
				switch (_bookContent)
				{
					// Auto decides from the collected geometry. Example: 10 fields and 4 lines, 3
					// horizontal and 1 vertical, give 4/10 = 0.4 and y/x = 2/4 = 0.5, both above
					// 0.3, so the book is a table.
					case XlsBookContentEnum.Auto:
						// Counters start at 1, so y/x never divides by zero; with no fields the
						// first ratio is infinite if there are lines and NaN if not, and NaN
						// compares false, giving Text.
						int x = 1;
						int y = 1;

						foreach (XlsLine line in _lines)
						{
							if (line.IsHorizontal) x++;
							if (line.IsVertical) y++;
						}

						bool table = ((float)_lines.Count / (float)_fields.Count) > 0.3f && ((float)y / (float)x) > 0.3f;
						// Caching the answer means later reads return the same result even after
						// Arrange adds lines.
						_bookContent = (table) ? XlsBookContentEnum.Table : XlsBookContentEnum.Text;

						return table;

					case XlsBookContentEnum.Table:
						return true;
				}

				return false;
			}
		}

		internal string Hyperlink
		{
			// Never returns null; DrawImage copies this value onto each image field it creates.
			get { return (_hyperlink != null) ? _hyperlink : ""; }
			set { _hyperlink = value; }
		}

		internal bool DetectDataType
		{
			get { return _detectDataType; }
			set { _detectDataType = value; }
		}

		internal string Author
		{
			get { return _book._author; }
			set { _book._author = value; }
		}

		internal bool UseMargins
		{
			get { return _useMargins; }
			set { _useMargins = value; }
		}

		/// <summary>
		/// Each margin getter returns 0 when UseMargins is false; Calculate, Fill and SetBorders
		/// subtract these, so the grid then starts at the page edge instead of the margin edge.
		/// </summary>
		internal int MarginTop
		{
			get { return (!_useMargins) ? 0 : _marginTop; }
		}

		internal int MarginLeft
		{
			get { return (!_useMargins) ? 0 : _marginLeft; }
		}

		internal int MarginRight
		{
			get { return (!_useMargins) ? 0 : _marginRight; }
		}

		internal int MarginBottom
		{
			get { return (!_useMargins) ? 0 : _marginBottom; }
		}

		internal float FontScale
		{
			get { return _fontScale; }
			set
			{
				if (value < -3.5 || value > 2.5) throw new ArgumentOutOfRangeException();
				_fontScale = value;
			}
		}

		internal XlsBookContentEnum BookContent
		{
			get { return _bookContent; }
			set { _bookContent = value; }
		}

		internal int Tolerance
		{
			get { return _tolerance; }
			set
			{
				if (value < 0 || value > 10) throw new ArgumentOutOfRangeException();
				_tolerance = value;
			}
		}

		internal bool OnePagePerSheet
		{
			get { return _pagePerSheet; }
			set { _pagePerSheet = value; }
		}

		internal float DownPosition
		{
			get { return _downPosition; }
			set { _downPosition = value; }
		}

		internal SizeF PageSize
		{
			get { return _pageSize; }
			set { _pageSize = value; }
		}

		/// <summary>
		/// Area inside the margins in page units, used by DrawMetafile to fit an image; it reads
		/// the margin fields directly, so it is not affected by UseMargins.
		/// </summary>
		internal RectangleF ClientRectangle
		{
			get
			{
				float width = _pageSize.Width - _marginLeft - _marginRight;
				float height = _pageSize.Height - _marginTop - _marginBottom;

				return new RectangleF(_marginLeft, _marginTop, width, height);
			}
		}

		/// <summary>
		/// A null argument keeps the current pen; SetFont and SetBrush follow the same rule, so a
		/// call passing null keeps the last value set.
		/// </summary>
		internal void SetPen(Pen pen)
		{
			if (pen != null) _pen = pen;
		}

		internal void SetFont(Font font)
		{
			if (font != null) _font = font;
		}

		internal void SetBrush(Brush brush)
		{
			if (brush != null) _brush = brush;
		}

		#endregion

		#region implementation

		/// <summary>
		/// Hyperlinks are applied here rather than in Fill because a "#name" link may point at a
		/// bookmark defined on a later page or sheet.
		/// </summary>
		public void Save(string path)
		{
			if (_book == null) return;

			foreach (object[] objs in _hyperlinks)
			{
				string link = objs[0].ToString();

				// Internal links are rewritten to a sheet-and-cell reference. Example: bookmark
				// "x" stored as sheet "Sheet1", row 2, column 1 becomes "#Sheet1!B3", since rows
				// are zero-based and ColumnToString maps 1 to "B".
				if (link.StartsWith("#"))
				{
					if (_bookmarks.Contains(link.Substring(1)))
					{
						object[] o = (object[])_bookmarks[link.Substring(1)];

						link = "#" + o[0].ToString() + "!" + ColumnToString((int)o[2]) + ((int)o[1] + 1).ToString();
					}
					else
					{
						// A link to a bookmark that was never recorded is skipped, and that cell
						// gets no hyperlink.
						continue;
					}
				}

				int row = (int)objs[2];
				int col = (int)objs[3];

				_book.Sheets[objs[1].ToString()][row, col].Hyperlink = link;
			}

			_book.Save(path);

			// Releasing the book, sheet and style cache makes this instance single-use after
			// saving.
			_book = null;
			_sheet = null;
			_styles = null;
		}

		/// <summary>
		/// Cleans the raw fields before any grid exists: thin solid fills become lines, and in text
		/// mode background colors pass to the text on top of them and neighboring text runs are
		/// joined. Emptied fields are removed at the end.
		/// </summary>
		private void Arrange()
		{
			// Reading IsTable here settles the Auto decision using the field and line counts from
			// before this pass adds any lines.
			bool table = IsTable;

			XlsField prev = null;
			XlsField prev2 = null;

			Color backColor = Color.White;
			XlsBackStyleEnum backStyle = XlsBackStyleEnum.Opaque;
			RectangleF rcRect = RectangleF.Empty;
				
			for (int i=0; i<_fields.Count; i++)
			{
				XlsField field = _fields[i];

				//Remove empty rectangles
				if (field.Value == null && !Utils.IsColorTransparent(field.BackColor))
				{
					// A valueless fill ends any chain of adjacent text runs, so the merge
					// candidates are cleared.
					prev2 = prev;
					prev = null;

					// horizontal line
					if (field.Height < Tolerance)
					{
						// A fill thinner than Tolerance becomes a line along its center with the
						// fill's height as thickness. Example: Top 100 and Height 2 give a
						// horizontal line at y 101, width 2, and the field is emptied.
						float centerVert = field.Top + field.Height / 2;
						_lines.Add(new PointF(field.Left, centerVert), new PointF(field.Right, centerVert),
							field.Height, field.BackColor);
						field.SetEmpty();

						continue;
					}
					// vertical line
					else if (field.Width < Tolerance)
					{
						float centerHorz = field.Left + field.Width / 2;
						_lines.Add(new PointF(centerHorz, field.Top), new PointF(centerHorz, field.Bottom),
							field.Width, field.BackColor);
						field.SetEmpty();

						continue;
					}
				}

				// Background inheritance, merging and width equalizing run only in text mode;
				// tables keep their cells as drawn.
				if (!table)
				{
					// Fills and images set the current background. A rectangle grown by Tolerance
					// on every side is kept only when that background is not opaque white, so
					// later text inside it can take its color.
					if (field.Value == null || field.Value is Image)
					{
						prev2 = prev;
						prev = null;

						backColor = field.BackColor;
						backStyle = field.BackStyle;
						
						if (!Utils.IsColorWhite(backColor) || backStyle != XlsBackStyleEnum.Opaque)
							rcRect = new RectangleF(field.Left - Tolerance, field.Top - Tolerance,
								field.Width + 2 * Tolerance, field.Height + 2 * Tolerance);
						else
							rcRect = RectangleF.Empty;
					}
					else
					{
						RectangleF rc = new RectangleF(field.Left, field.Top, field.Width, field.Height);

						// Text lying fully inside the last colored background gets that
						// background's color and style.
						if (!rcRect.IsEmpty && rcRect.Contains(rc))
						{
							field.BackColor = backColor;
							field.BackStyle = backStyle;
						}

						//merge rectangles
						if (prev != null
							&& Math.Abs(prev.Top - field.Top) < Tolerance
							&& Math.Abs(prev.Bottom - field.Bottom) < Tolerance
							&& Math.Abs(prev.Right - field.Left) < 3*Tolerance
							&& prev.Text.Length > 0 && field.Text.Length > 0
							&& prev.StyleEqual(field))
						{
							// Two runs join when their tops and bottoms match within Tolerance,
							// the gap is under 3*Tolerance, both have text and their styles are
							// equal. Example with Tolerance 4: prev spans 10 to 50 and field
							// starts at 55, a gap of 5 < 12, so prev absorbs it.
							string fieldvalue = prev.Text + field.Text;
							prev.Width = field.Right - prev.Left;
							
							// A middle-aligned run that absorbed a neighbor becomes JustMiddle;
							// Fill later settles this as Justify, Left or General from the
							// measured width. prev is not moved on after a merge, so a row of
							// touching runs collapses into the first one.
							if (prev.Align == XlsFieldAlignEnum.LeftMiddle
								|| prev.Align == XlsFieldAlignEnum.CenterMiddle
								|| prev.Align == XlsFieldAlignEnum.RightMiddle)
								prev.Align = XlsFieldAlignEnum.JustMiddle;

							prev.Value = fieldvalue;
							field.SetEmpty();
						}
						else
						{
							// For stacked, left-aligned lines of text, a middle line directly
							// under prev2 takes prev2's width when it is narrower than 1.2 times
							// that width. This applies only when the next field, or the end of the
							// list, also starts at the same left edge.
							if (prev != null && prev2 != null
								&& field.Top >= prev.Bottom
								&& Math.Abs(prev.Top - prev2.Bottom) < Tolerance
								&& Math.Abs(prev2.Left-prev.Left) < Tolerance)
							{
								if (i+1 == _fields.Count || Math.Abs(prev.Left - _fields[i+1].Left) < Tolerance)
									if (prev.Width < 1.2f * prev2.Width)
										prev.Width = prev2.Width;
							}

							prev2 = prev;
							prev = field;
						}
					}
				}
			}

			// The index advances only when nothing is removed, because Remove shifts the next
			// field into position i.
			for (int i=0; i<_fields.Count; ) 
			{
				if (_fields[i].IsEmpty)
				{
					_fields.Remove(i);
				}
				else i++;
			}
		}

		/// <summary>
		/// Puts on the cell either a Clone of its style or a new XLStyle, so that SetBorders edits
		/// the object the cell now holds.
		/// </summary>
		private XLStyle GetStyle(int row, int col)
		{
			XLStyle st = _sheet[row, col].Style;
			if (st != null)
			{
				st = st.Clone();
			}
			else
			{
				st = new XLStyle(_book);
			}

			_sheet[row, col].Style = st;

			return st;
		}

		/// <summary>
		/// Maps pen width to a border weight: above 2 is Thick, above 1 up to 2 is Medium, anything
		/// else is Thin. Example: 1.5 gives Medium and 1 gives Thin.
		/// </summary>
		private XLLineStyleEnum GetLineStyle(float width)
		{
			if (width > 2) return XLLineStyleEnum.Thick;
			if (width > 1) return XLLineStyleEnum.Medium;

			return XLLineStyleEnum.Thin;
		}

		/// <summary>
		/// Builds the style for a field from an optional base style (cloned) and caches it. Once
		/// cached, the base argument of later calls is ignored.
		/// </summary>
		private XLStyle GetStyle(XlsField field, XLStyle style)
		{
			if (_styles.Contains(field))
			{
				return (XLStyle)_styles[field];
			}

			bool existing = style != null;

			if (style != null)
			{
				style = style.Clone();
			}
			else
			{
				style = new XLStyle(_book);
			}

			if (!existing || field.Text.Length > 0)
			{
				// The font size is shifted by _fontScale and truncated, with a floor of 1.
				// Example: 10.5 pt with the default -1 gives 9.
				int size = (int)(field.Font.Size + _fontScale);
				style.Font = new Font(field.Font.FontFamily, Math.Max(size, 1), field.Font.Style, field.Font.Unit,
					field.Font.GdiCharSet, field.Font.GdiVerticalFont);
			}

			// Fore color is set when the field's color passes the transparency check or the field
			// has text.
			if (!Utils.IsColorTransparent(field.ForeColor) || field.Text.Length > 0)
			{
				style.ForeColor = field.ForeColor;
			}

			if (field.BackStyle == XlsBackStyleEnum.Opaque
				&& !Utils.IsColorTransparent(field.BackColor))
			{
				// Back color is copied only for opaque backgrounds whose color passes the
				// transparency check, so a transparent field keeps the base style's back color.
				style.BackColor = field.BackColor;
			}

			// Alignment from the grid, set by Calculate, wins over the field's drawn Align value;
			// Align is mapped only when both grid alignments are Undefined.
			if (field.AlignHorz == XLAlignHorzEnum.Undefined
				&& field.AlignVert == XLAlignVertEnum.Undefined)
			{
				switch (field.Align)
				{
					case XlsFieldAlignEnum.LeftTop:
						style.AlignHorz = XLAlignHorzEnum.Left;
						style.AlignVert = XLAlignVertEnum.Top;
						break;

					case XlsFieldAlignEnum.LeftMiddle:
						style.AlignHorz = XLAlignHorzEnum.Left;
						style.AlignVert = XLAlignVertEnum.Center;
						break;

					case XlsFieldAlignEnum.LeftBottom:
						style.AlignHorz = XLAlignHorzEnum.Left;
						style.AlignVert = XLAlignVertEnum.Bottom;
						break;

					case XlsFieldAlignEnum.RightTop:
						style.AlignHorz = XLAlignHorzEnum.Right;
						style.AlignVert = XLAlignVertEnum.Top;
						break;

					case XlsFieldAlignEnum.RightMiddle:
						style.AlignHorz = XLAlignHorzEnum.Right;
						style.AlignVert = XLAlignVertEnum.Center;
						break;

					case XlsFieldAlignEnum.RightBottom:
						style.AlignHorz = XLAlignHorzEnum.Right;
						style.AlignVert = XLAlignVertEnum.Bottom;
						break;

					case XlsFieldAlignEnum.CenterTop:
						style.AlignHorz = XLAlignHorzEnum.Center;
						style.AlignVert = XLAlignVertEnum.Top;
						break;

					case XlsFieldAlignEnum.CenterMiddle:
						style.AlignHorz = XLAlignHorzEnum.Center;
						style.AlignVert = XLAlignVertEnum.Center;
						break;

					case XlsFieldAlignEnum.CenterBottom:
						style.AlignHorz = XLAlignHorzEnum.Center;
						style.AlignVert = XLAlignVertEnum.Bottom;
						break;

					case XlsFieldAlignEnum.JustTop:
						style.AlignHorz = XLAlignHorzEnum.Justify;
						style.AlignVert = XLAlignVertEnum.Top;
						break;

					case XlsFieldAlignEnum.JustMiddle:
						style.AlignHorz = XLAlignHorzEnum.Justify;
						style.AlignVert = XLAlignVertEnum.Center;
						break;

					case XlsFieldAlignEnum.JustBottom:
						style.AlignHorz = XLAlignHorzEnum.Justify;
						style.AlignVert = XLAlignVertEnum.Bottom;
						break;

					case XlsFieldAlignEnum.General:
						style.AlignHorz = XLAlignHorzEnum.General;
						style.AlignVert = XLAlignVertEnum.Top;
						break;
				}
			}
			else
			{
				if (field.AlignHorz != XLAlignHorzEnum.Undefined)
				{
					style.AlignHorz = field.AlignHorz;
				}

				if (field.AlignVert != XLAlignVertEnum.Undefined)
				{
					style.AlignVert = field.AlignVert;
				}
			}

			style.WordWrap = field.WordWrap;

			// Rotation is kept only for fields with a value and a nonzero angle; everything else
			// gets 0.
			if (field.Value != null && field.Angle != 0)
			{
				int angle = (int)Math.Round(field.Angle);
				
				// Tables snap to 90 or 180 by closeness. Example: 80 gives 90, 260 gives 180, and
				// 150 gives 0.
				if (IsTable) 
				{
					if (Math.Abs(angle - 90) < 45) angle = 90;
					else if (Math.Abs(angle - 270) < 45) angle = 180;
					else angle = 0;
				}
				else
				{
					// Text mode maps 270 to 359 onto 450 minus the angle (300 gives 150), maps -90
					// to -1 onto 90 minus the angle (-30 gives 120), keeps 1 to 90, and sets
					// everything else to 0.
					if (angle >= 270 && angle < 360) angle = 450 - angle;
					else if (angle < 0 && angle >= -90) angle = 90 - angle;
					else if (angle <= 0 || angle > 90) angle = 0;
				}

				style.Rotation = angle;
			}
			else style.Rotation = 0;

			// A null or empty translated format leaves the base style's Format untouched.
			string fmt = TranslateFormat(field);
			if (fmt != null && fmt.Length > 0)
			{
				style.Format = fmt;
			}

			_styles.Add(field, style);

			return style;
		}

		/// <summary>
		/// Optional sign, digits with at most one dot, and an optional trailing percent sign. It
		/// also matches an empty string and a lone dot, which GetNumberValue rules out.
		/// </summary>
		private static readonly Regex RegexNumber = new Regex(@"^((?'sign'\+|\-|)(?'num'\d*\.?\d*)(?'unit'%)?)$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

		/// <summary>
		/// Like RegexNumber but with an optional dollar sign before the sign and another after the
		/// number; it is tried only after the number pattern fails.
		/// </summary>
		private static readonly Regex RegexCurrency = new Regex(@"^((?'cur'\$|)(?'sign'\+|\-|)(?'num'\d*\.?\d*)(?'unit'\$|)?)()$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

		/// <summary>
		/// Month and day of one or two digits, each followed by a slash, then an optional year of
		/// two to four digits.
		/// </summary>
		private static readonly Regex RegexDate = new Regex(@"^((?'month'\d{1,2})/(?'day'\d{1,2})/(?'year'\d{2,4})?)$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

		private static readonly Regex RegexDateTime = new Regex(@"^((?'month'\d{1,2})/(?'day'\d{1,2})/(?'year'\d{2,4}) (?'hour'\d{1,2}):(?'minute'\d{1,2}):(?'second'\d{1,2})?)$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

		/// <summary>
		/// Parses a field's text as a plain number or a currency amount, setting field.Format as a
		/// side effect and returning the value through the out parameter. It returns false, with
		/// value 0, when neither pattern applies.
		/// </summary>
		private bool GetNumberValue(XlsField field, out double value)
		{
			value = 0;
			
			string numSeparator = NumberFormatInfo.InvariantInfo.NumberDecimalSeparator;
			string txt = XlsExporter.ToText(field.Text, typeof(double));

			// Empty text counts as not numeric.
			if (txt.Length == 0) return false;

			try
			{
				Match match = RegexNumber.Match(txt);

				// Without a decimal separator the format becomes "0" and with one it becomes
				// "0.00", each with a percent variant. Example: "12.5" gives format "0.00" and
				// value 12.5; "42" gives "0".
				if (match.Success && !txt.Equals(numSeparator))
				{
					bool hasNumSeparator = txt.IndexOf(numSeparator) > -1;
					bool isPercentValue = txt.TrimEnd()[txt.Length-1] == '%';

					if (!hasNumSeparator)
					{
						if (isPercentValue) field.Format = "0%";
						else field.Format = "0";
					}
					else
					{
						txt = txt.Replace(numSeparator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
						
						if (isPercentValue) field.Format = "0.00%";
						else field.Format = "0.00";
					}

					value = Convert.ToDouble(txt);

					return true;
				}

				// The current culture's currency symbol is first normalized to the invariant one.
				// After a currency match, both symbols are stripped and the format becomes
				// "currency".
				string curSymbol = NumberFormatInfo.InvariantInfo.CurrencySymbol;
				txt = txt.Replace(NumberFormatInfo.CurrentInfo.CurrencySymbol, curSymbol);
				match = RegexCurrency.Match(txt);

				if (match.Success && !txt.Equals(numSeparator) && !txt.Equals(curSymbol+numSeparator))
				{
					txt = txt.Replace(curSymbol, "").Replace("$", "");
					txt = txt.Replace(numSeparator, NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
					field.Format = "currency";

					value = Convert.ToDouble(txt.Trim());

					return true;
				}
			}
			catch (FormatException)
			{
				field.Format = null;
			}

			return false;
		}

		/// <summary>
		/// Sets only Format, to "date" or "M/D/YY H:mm", and leaves the field's value as text.
		/// Example: "3/15/20" matches the date pattern and gets "date".
		/// </summary>
		private bool GetDateTimeFormat(XlsField field)
		{
			string txt = XlsExporter.ToText(field.Text, typeof(DateTime));

			try
			{
				if (RegexDate.Match(txt).Success)
				{
					field.Format = "date";

					return true;
				}
				else if (RegexDateTime.Match(txt).Success)
				{
					field.Format = "M/D/YY H:mm";

					return true;
				}
			}
			catch (FormatException)
			{
				field.Format = null;
			}

			return false;
		}

		/// <summary>
		/// Picks the cell number format for a field. With DetectDataType on and no explicit format,
		/// the text is tested for a date first and then for a number. A numeric match replaces
		/// field.Value with the parsed double, so the cell receives a number.
		/// </summary>
		private string TranslateFormat(XlsField field)
		{
			string format = field.Format;

			//detect "numeric" or "datetime" format
			if (format.Length == 0 && DetectDataType && field.Text.Length > 0)
			{
				if (GetDateTimeFormat(field))
				{
					format = field.Format;
				}
				else
				{
					double value;
					if (GetNumberValue(field, out value))
					{
						format = field.Format;
						field.Value = value;
					}
				}
			}

			// Keywords are tested in order, and "long date" must come before "date" because it
			// contains it. Explicit patterns containing "#", "0" or "mm" pass through unchanged,
			// which is how "M/D/YY H:mm" reaches the style. Any other format gives null.
			if (format != null && (format.Length > 0))
			{
				string str = format.ToLower();

				if (str.IndexOf("currency") > -1)
				{
					return XlsExporter.GetCurrencyFormat(NumberFormatInfo.CurrentInfo);
				}
				else if (str.IndexOf("percent") > -1)
				{
					return "0.00" + NumberFormatInfo.CurrentInfo.PercentSymbol;
				}
				else if (str.IndexOf("long date") > -1)
				{
					return XLStyle.FormatDotNetToXL(DateTimeFormatInfo.CurrentInfo.LongDatePattern, typeof(DateTime));
				}
				else if (str.IndexOf("date") > -1)
				{
					return XLStyle.FormatDotNetToXL(DateTimeFormatInfo.CurrentInfo.ShortDatePattern, typeof(DateTime));
				}
				else if (str.IndexOf("#") > -1)
				{
					return format;
				}
				else if (str.IndexOf("0") > -1)
				{
					return format;
				}
				else if (str.IndexOf("mm") > -1)
				{
					return format;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Inserts a boundary into a sorted list unless it is negative or within Tolerance of one
		/// already there. Example with Tolerance 4 and list {0, 20}: 22 is dropped, while 30 is
		/// added, giving {0, 20, 30}.
		/// </summary>
		private void Add(ArrayList al, double position)
		{
			if (position < 0) return;

			foreach (double d in al)
			{
				if (Math.Abs(d - position) < Tolerance)
				{
					return;
				}
			}

			al.Add(position);
			al.Sort();
		}

		/// <summary>
		/// Derives the sheet grid from boundaries relative to the margin edge. Lines give single
		/// positions; fields give their top, bottom, left and right edges. Each field is then
		/// placed at its nearest cell, and merged ranges are set for fields that span several
		/// cells.
		/// </summary>
		private void Calculate()
		{
			ArrayList _rowsArray = new ArrayList();
			_rowsArray.Add(0.0);

			ArrayList _colsArray = new ArrayList();
			_colsArray.Add(0.0);

			bool table = IsTable;

			foreach (XlsLine line in _lines)
			{
				double d;

				if (line.IsHorizontal)
				{
					d = line.BeginPoint.Y - MarginTop;

					Add(_rowsArray, d);
				}
				else if (line.IsVertical)
				{
					d = line.BeginPoint.X - MarginLeft;

					Add(_colsArray, d);
				}
			}

			foreach (XlsField field in _fields)
			{
				double d1 = field.Top - MarginTop;
				double d2 = field.Left - MarginLeft;

				// In table mode, a field with a value whose top-left lies strictly inside the
				// outermost line boundaries adds no boundaries of its own, so the ruled lines
				// alone define the table grid.
				if (!table || field.Value == null ||
					!(d1 > (double)_rowsArray[0] && d1 < (double)_rowsArray[_rowsArray.Count - 1] &&
					d2 > (double)_colsArray[0] && d2 < (double)_colsArray[_colsArray.Count - 1]))
				{
					Add(_rowsArray, d1);
					Add(_rowsArray, d1 + field.Height);

					Add(_colsArray, d2);
					Add(_colsArray, d2 + field.Width);
				}
			}

			// Differences between neighboring boundaries become sizes in twips, capped at 65535
			// rows and 255 columns. Example: row boundaries {0, 20, 35} give heights of 400 and
			// 300 twips.
			for (int i=0; i<Math.Min(_rowsArray.Count - 1, 65535); i++)
			{
				double height = (double)_rowsArray[i + 1] - (double)_rowsArray[i];

				_sheet.Rows[i].Height = (int)Math.Round(height * PointToTwips);
			}

			for (int i = 0; i < Math.Min(_colsArray.Count - 1, 255); i++)
			{
				double width = (double)_colsArray[i + 1] - (double)_colsArray[i];

				_sheet.Columns[i].Width = (int)Math.Round(width * PointToTwips);
			}

			foreach (XlsField field in _fields)
			{
				int left = (int)Math.Round(field.Left * PointToTwips);
				int top = (int)Math.Round(field.Top * PointToTwips);
				int width = (int)Math.Round(field.Width * PointToTwips);
				int height = (int)Math.Round(field.Height * PointToTwips);

				// Margins are removed in twips so field positions line up with the grid, which
				// starts at 0 on the margin edge.
				left -= MarginLeft * PointToTwips;
				top -= MarginTop * PointToTwips;
				
				int tolerance = PointToTwips * Tolerance;
				// Rectangle grown by one twip on each side, used below to find lines that lie
				// entirely inside the field.
				Rectangle rc = new Rectangle(left - 1, top - 1, width + 2, height + 2);

				XLAlignHorzEnum alignHorz;
				XLAlignVertEnum alignVert;

				int row = GetNearestRow(field, top, out alignVert);
				int col = GetNearestColumn(field, left, out alignHorz);

				field.AlignHorz = alignHorz;
				field.AlignVert = alignVert;
				field.Column = col;
				field.Row = row;

				int rowCount = 0;
				int colCount = 0;

				int h = height;
				// Only valueless fields, which are background fills, paint their style onto every
				// cell they cover here; Fill styles fields that have values.
				XLStyle style = (field.Value == null) ? GetStyle(field, null) : null;

				// Counts the rows and columns a field covers by subtracting cell sizes from its
				// size. Columns are counted only on the first row and then reused. Example with
				// tolerance 80: width 1500 over columns of 1000 and 800 leaves 500, then -300,
				// which is below 160, so colCount is 2.
				for (int r=row; r<_sheet.Rows.Count; r++)
				{
					if (h < tolerance / 3) break;
					rowCount++;

					if (colCount > 0) 
					{
						for (int c=0; c<colCount; c++)
						{
							if (style != null) _sheet[r, col + c].Style = style;
						}
					}
					else 
					{
						int w = width;
						for (int c=col; c<_sheet.Columns.Count; c++)
						{
							if (w < tolerance / 3) break;
							colCount++;

							if (style != null) _sheet[r, c].Style = style;

							w -= _sheet.Columns[c].Width;

							if (w < tolerance*2) break;
						}
					}

					h -= _sheet.Rows[r].Height;
					// A row stops the count once the remaining height is at most tolerance;
					// integer division makes tolerance/3 equal 26 at the default.
					if (h <= tolerance) break;
				}

				if (rowCount > 1 || colCount > 1)
				{
					// Only text fields, or any field in a table, can become merged ranges.
					if (table || field.Text.Length != 0)
					{
						// A ruled line crossing the field's interior splits it, so its span falls
						// back to one row or column. This happens when a horizontal line runs
						// across the field's whole width strictly inside its height, or lies
						// entirely within rc; vertical lines are checked the same way.
						foreach (XlsLine line in _lines)
						{
							if (rowCount <= 1 && colCount <= 1) break;

							int beginX = (int)Math.Round((line.BeginPoint.X - MarginLeft) * PointToTwips);
							int beginY = (int)Math.Round((line.BeginPoint.Y - MarginTop) * PointToTwips);
							int endX = (int)Math.Round((line.EndPoint.X - MarginLeft) * PointToTwips);
							int endY = (int)Math.Round((line.EndPoint.Y - MarginTop) * PointToTwips);

							if (line.IsHorizontal)
							{
								if (left > Math.Min(beginX, endX) - tolerance
									&& left + width < Math.Max(beginX, endX) + tolerance)
								{
									if (rowCount > 1 && beginY > top + tolerance
										&& beginY < (top + height - tolerance))
									{
										rowCount = 1;
									}
								}
								else if (rowCount > 1 && rc.Contains(beginX, beginY)
									&& rc.Contains(endX, beginY))
								{
									rowCount = 1;
								}
							}
							else if (line.IsVertical)
							{
								if (top > Math.Min(beginY, endY) - tolerance
									&& top + height < Math.Max(beginY, endY) + tolerance)
								{
									if (colCount > 1 && beginX > left + tolerance
										&& beginX < left + width - tolerance)
									{
										colCount = 1;
									}
								}
								else if (colCount > 1 && rc.Contains(beginX, beginY)
									&& rc.Contains(beginX, endY))
								{
									colCount = 1;
								}
							}
						}

						if (rowCount > 1 || colCount > 1)
						{
							// avoid overlapping
							foreach (XLCellRange range in _sheet.MergedCells)
							{
								// Any existing merge that overlaps the new area loses one row or
								// column from its longer side, or one of each if square. It is
								// removed if it shrinks to one cell or still overlaps; the break
								// ends the foreach once the collection has changed.
								XLCellRange area = new XLCellRange(row, row + rowCount - 1, col, col + colCount - 1);

								if (range.Intersects(area))
								{
									if (range.RowCount > range.ColumnCount) range.RowTo--;
									else if (range.ColumnCount > range.RowCount) range.ColumnTo--;
									else
									{
										range.RowTo--;
										range.ColumnTo--;
									}

									if ((range.RowCount <= 1 && range.ColumnCount <= 1) 
										|| range.Intersects(area))
									{
										_sheet.MergedCells.Remove(range);
										break;
									}
								}
							}

							_sheet.MergedCells.Add(row, col, rowCount, colCount);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes each field's value into its cell. A field landing inside a merged range is
		/// redirected to the range's top-left cell, and a second value arriving at a filled cell is
		/// appended as text. Alignment is set from the field's position, widths are measured to
		/// settle word wrap, and bookmarks and hyperlinks are recorded for Save.
		/// </summary>
		private void Fill()
		{
			XlsField previousField = null;

			foreach (XlsField field in _fields)
			{
				if (field.Value != null)
				{
					int row = field.Row;
					int col = field.Column;

					XLAlignHorzEnum alignHorzFld = field.AlignHorz;
					XLAlignVertEnum alignVertFld = field.AlignVert;
					float colWidth = _sheet.Columns[col].Width;

					bool single = true;

					for (int i=0; i< _sheet.MergedCells.Count; i++)
					{
						XLCellRange mergedRange = (XLCellRange)_sheet.MergedCells[i];

						// At the top-left of a merge, colWidth becomes the width of the whole
						// range so later width ratios compare against the merged area.
						if (row == mergedRange.RowFrom && col == mergedRange.ColumnFrom)
						{
							for (int c = col + 1; c <= mergedRange.ColumnTo; c++)
							{
								colWidth += _sheet.Columns[c].Width;
							}
							break;
						}
						else if (mergedRange.Contains(null, row, col))
						{
							single = false;

							// Position within the merge sets alignment. Example: for columns 2 to
							// 5 the middle is (2+5+1)/2 = 4, so column 4 gives Center, column 5
							// gives Right and column 3 keeps its alignment; rows work the same
							// way.
							if (col != mergedRange.ColumnFrom)
							{
								if (col == (mergedRange.ColumnFrom + mergedRange.ColumnTo+1) / 2)
								{
									alignHorzFld = XLAlignHorzEnum.Center;
								}
								else if (col > (mergedRange.ColumnFrom + mergedRange.ColumnTo + 1) / 2)
								{
									alignHorzFld = XLAlignHorzEnum.Right;
								}
							}

							if (row != mergedRange.RowFrom)
							{
								if (row == (mergedRange.RowFrom + mergedRange.RowTo + 1) / 2)
								{
									alignVertFld = XLAlignVertEnum.Center;
								}
								else if (row > (mergedRange.RowFrom + mergedRange.RowTo + 1) / 2)
								{
									alignVertFld = XLAlignVertEnum.Bottom;
								}
							}

							row = mergedRange.RowFrom;
							col = mergedRange.ColumnFrom;

							colWidth = 0;
							for (int c = col; c <= mergedRange.ColumnTo; c++)
							{
								colWidth += _sheet.Columns[c].Width;
							}
							break;
						}
					}

					object valueCurr = _sheet[row, col].Value;

					// Called after any redirect, so the style is built from the target cell's
					// current style. The cache means a field keeps the style from its first call.
					XLStyle xlStyle = GetStyle(field, _sheet[row, col].Style);

					// An undecided horizontal alignment is taken from the cell above unless that
					// one is Undefined or General.
					if (row > 0 && alignHorzFld == XLAlignHorzEnum.Undefined)
					{
						XLStyle xlUpperStyle = _sheet[row - 1, col].Style;

						if (xlUpperStyle != null && xlUpperStyle.AlignHorz != XLAlignHorzEnum.Undefined
							&& !xlUpperStyle.AlignHorz.Equals(XLAlignHorzEnum.General))
						{
							alignHorzFld = xlUpperStyle.AlignHorz;
						}
					}

					if (valueCurr == null)
					{
						if (!single && xlStyle != null)
						{
							if (alignHorzFld != XLAlignHorzEnum.Undefined) xlStyle.AlignHorz = alignHorzFld;
							if (alignVertFld != XLAlignVertEnum.Undefined) xlStyle.AlignVert = alignVertFld;
						}

						if (field.Value is Image)
						{
							// Picture offsets are the field position in twips, relative to the
							// margin, minus the value GetColumnWidth or GetRowHeight returns for
							// the cell, floored at 0; the field's margins become clip amounts in
							// twips.
							int left = (int)Math.Max(0, Math.Round((field.Left - MarginLeft) * PointToTwips) - _sheet.GetColumnWidth(col));
							int top = (int)Math.Max(0, Math.Round((field.Top - MarginTop) * PointToTwips) - _sheet.GetRowHeight(row));
							int width = (int)Math.Round(field.Width * PointToTwips);
							int height = (int)Math.Round(field.Height * PointToTwips);

							valueCurr = new XLPictureShape(field.Value as Image, left, top,
								width, height) 
							{ 
								Hyperlink = field.Hyperlink,
								LeftClip = (int)Math.Round(field.MarginLeft * PointToTwips), 
								TopClip = (int)Math.Round(field.MarginTop * PointToTwips),
								RightClip = (int)Math.Round(field.MarginRight * PointToTwips),
								BottomClip = (int)Math.Round(field.MarginBottom * PointToTwips)
							};

							// An image resets previousField, so the next text in this cell starts
							// on a new line.
							previousField = null;
						}
						else
						{
							valueCurr = field.Value;
							previousField = field;
						}
					}
					else 
					{
						// When the cell is already filled, alignment comes only from the cell
						// above, and the field's own format is dropped.
						alignHorzFld = XLAlignHorzEnum.Undefined;
						alignVertFld = XLAlignVertEnum.Undefined;

						if (field.Format.Length > 0)
						{
							field.Format = "";	//we shouldn't export field's formatted format to *.Xls
						}

						XLStyle xlStyleUpper = null;
						if (row > 0)
						{
							xlStyleUpper = _sheet[row - 1, col].Style;
						}
						if (xlStyleUpper != null)
						{
							alignHorzFld = xlStyleUpper.AlignHorz;
							alignVertFld = xlStyleUpper.AlignVert;
						}

						string valueCurrSt = valueCurr as string;

						// An existing picture is moved into the sheet's Shapes at this cell with a
						// rectangle the size of its start-to-end span, and the cell takes the new
						// field's value.
						if (valueCurrSt == null && valueCurr is XLPictureShape)
						{
							XLPictureShape picture = valueCurr as XLPictureShape;
							// define start and endpoints
							picture.Rectangle = new Rectangle(0, 0,
								Math.Abs(picture.EndPoint.X - picture.StartPoint.X),
								Math.Abs(picture.EndPoint.Y - picture.StartPoint.Y));

							picture._col = col;
							picture._row = row;

							picture.Hyperlink = field.Hyperlink;

							valueCurr = field.Value;
							previousField = field;

							_sheet.Shapes.Add(picture);
						}

						// A non-text value that has a format turns into text before anything is
						// appended. If another field at this cell still has a format, its raw text
						// is used instead and its format is cleared.
						if (valueCurrSt == null && xlStyle.Format.Length > 0)
						{
							valueCurrSt = valueCurr.ToString();
							XlsField previous = _fields.GetFieldWithFormat(row, col);
							if (previous != null)
							{
								previous.Format = null;
								valueCurrSt = previous.Text;
							}
						}

						if (valueCurrSt != null && field.Text.Length > 0)
						{
							// Text on the same line as the previous field (tops within Tolerance)
							// with no rotation is appended directly; anything else starts a new
							// line. The cell then wraps and its format is cleared.
							if (previousField != null && xlStyle.Rotation == 0
								&& Math.Abs(field.Top - previousField.Top) < Tolerance)
							{
								valueCurr = valueCurrSt + field.Text;
							}
							else
							{
								valueCurr = valueCurrSt + "\n" + field.Text;
							}

							xlStyle.WordWrap = true;
							xlStyle.Format = "";

							previousField = field;
						}
					}

					// A cell outside any merge, or at a merge's top-left, gets the field's style
					// with the resolved alignment.
					if (single)
					{
						if (alignHorzFld != XLAlignHorzEnum.Undefined) xlStyle.AlignHorz = alignHorzFld;
						if (alignVertFld != XLAlignVertEnum.Undefined) xlStyle.AlignVert = alignVertFld;

						_sheet[row, col].Style = xlStyle;
					}

					else if (valueCurr is string && _sheet[row, col].Style != null)
					{
						// A field inside a merge but not at its corner adjusts the corner's
						// existing style. Alignment and font change only while the corner is
						// empty, and colors are filled in only where the corner's are transparent.
						XLStyle xlUpLStyle = _sheet[row, col].Style;

						if (_sheet[row, col].Value == null)
						{
							if (alignHorzFld != XLAlignHorzEnum.Undefined) xlUpLStyle.AlignHorz = alignHorzFld;
							if (alignVertFld != XLAlignVertEnum.Undefined) xlUpLStyle.AlignVert = alignVertFld;

							if (field.Font != null)
							{
								xlUpLStyle.Font = new Font(field.Font.FontFamily, (int)(field.Font.Size + _fontScale),
									field.Font.Style);
							}
						}

						if (Utils.IsColorTransparent(xlUpLStyle.ForeColor)
							&& !Utils.IsColorTransparent(field.ForeColor))
						{
							xlUpLStyle.ForeColor = field.ForeColor;
						}

						if (Utils.IsColorTransparent(xlUpLStyle.BackColor)
							&& !Utils.IsColorTransparent(field.BackColor))
						{
							xlUpLStyle.BackColor = field.BackColor;
						}
					}

					_sheet[row, col].Value = valueCurr;

					if (_sheet[row, col].Style != null)
					{
						// Width checks use the book's current _font, not the field's font, and run
						// only in text mode for strings. Example: text 50 pt wide is 1000 twips;
						// in a 2000-twip column the ratio 0.5 is at most 0.7, so wrapping is
						// turned off.
						if (_sheet[row, col].Style.AlignHorz == XLAlignHorzEnum.Left)
						{
							if (!IsTable && valueCurr is string)
							{
								SizeF size = MeasureString(valueCurr as string, _font);

								if ((size.Width * PointToTwips / colWidth) <= PageFactor)
								{
									_sheet[row, col].Style.WordWrap = false;
								}
							}
						}

						else if (_sheet[row,col].Style.AlignHorz == XLAlignHorzEnum.Justify)
						{
							// Justify is first reset to General. A ratio above 0.7 up to 1
							// restores Justify, and a ratio at or below 0.7 gives Left; in both
							// cases wrapping is off, while longer text stays General.
							_sheet[row,col].Style.AlignHorz = XLAlignHorzEnum.General;

							if (!IsTable && valueCurr is string)
							{
								SizeF size = MeasureString(valueCurr as string, _font);
								float align = (size.Width*PointToTwips / colWidth);

								if (align > PageFactor && align <= 1)
								{
									_sheet[row,col].Style.AlignHorz = XLAlignHorzEnum.Justify;
									_sheet[row,col].Style.WordWrap = false;
								}

								else if (align <= PageFactor)
								{
									_sheet[row,col].Style.AlignHorz = XLAlignHorzEnum.Left;
									_sheet[row,col].Style.WordWrap = false;
								}
							}
						}
					}

					// A DateTime value with no format gets the current culture's short date
					// pattern.
					if (valueCurr is DateTime)
					{
						if (xlStyle.Format == null || xlStyle.Format.Length == 0)
						{
							xlStyle.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
						}
					}

					if (field.Bookmark != null && field.Bookmark.Length > 0)
					{
						if (!_bookmarks.Contains(field.Bookmark))
						{
							_bookmarks.Add(field.Bookmark, new object[]{_sheet.Name, row, col});
						}
					}

					if (field.Hyperlink != null && field.Hyperlink.Length > 0)
					{
						object[] arr = new object[]{field.Hyperlink, _sheet.Name, row, col};
						_hyperlinks.Add(arr);
					}
				}
			}
		}

		/// <summary>
		/// Turns each collected line into cell borders by walking the grid in twips. A horizontal
		/// line marks the first row at or below it as a top border, or the row ending at it as a
		/// bottom border, across the columns it spans. A vertical line marks one column's left or
		/// right border in each row it spans.
		/// </summary>
		private void SetBorders()
		{
			int tolerance = PointToTwips * Tolerance;
			
			foreach (XlsLine line in _lines)
			{
				bool top = false;
				
				int beginX = (int)Math.Round((line.BeginPoint.X - MarginLeft) * PointToTwips);
				int beginY = (int)Math.Round((line.BeginPoint.Y - MarginTop) * PointToTwips);
				int endX = (int)Math.Round((line.EndPoint.X - MarginLeft) * PointToTwips);
				int endY = (int)Math.Round((line.EndPoint.Y - MarginTop) * PointToTwips);

				int top1 = 0;

				for (int row=0; row<_sheet.Rows.Count; row++)
				{
					int left1 = 0;
					int height1 = _sheet.Rows[row].Height;

					for (int col=0; col<_sheet.Columns.Count; col++)
					{
						int width1 = _sheet.Columns[col].Width;

						if (line.IsHorizontal)
						{
							// Only columns lying entirely within the line's horizontal extent,
							// give or take tolerance, take the border.
							if (left1 > Math.Min(beginX, endX) - tolerance
								&& left1 + width1 < Math.Max(beginX, endX) + tolerance)
							{
								float dist = (top1 - beginY);

								// The first row whose top is at the line, or below it, gets a top
								// border. A row ending within tolerance/2 of the line gets a
								// bottom border instead. A row above the line stops the column
								// walk so the next row is tried.
								if (Math.Abs(dist) < tolerance || dist > 0)
								{
									XLStyle st = GetStyle(row, col);
									st.BorderTop = GetLineStyle(line.Width);
									st.BorderColorTop = line.Color;
									
									top = true;
								}
								else if (Math.Abs(top1 + height1 - beginY) < tolerance/2)
								{
									XLStyle st = GetStyle(row, col);
									st.BorderBottom = GetLineStyle(line.Width);
									st.BorderColorBottom = line.Color;
									
									top = true;
								}
								else break;
							}
						}
						else if (line.IsVertical
							&& top1 > Math.Min(beginY, endY) - tolerance
							&& top1 + height1 < Math.Max(beginY, endY) + tolerance)
						{
							float dist = (left1 - beginX);

							// In each row the line spans, the first column whose left edge is at
							// or past the line gets a left border, or one whose right edge is
							// within tolerance/2 gets a right border; then the walk moves to the
							// next row.
							if (Math.Abs(dist) < tolerance || dist > 0)
							{
								XLStyle st = GetStyle(row, col);
								st.BorderLeft = GetLineStyle(line.Width);
								st.BorderColorLeft = line.Color;
							
								break;
							}
							else if (Math.Abs(left1 + width1 - beginX) < tolerance/2)
							{
								XLStyle st = GetStyle(row, col);
								st.BorderRight = GetLineStyle(line.Width);
								st.BorderColorRight = line.Color;
								
								break;
							}
						}
						else break;

						// The column walk stops once it has moved more than 2*tolerance beyond the
						// line's right end.
						left1 += width1;

						if (left1 > Math.Max(beginX, endX) + 2 * tolerance)
						{
							break;
						}
					}

					top1 += height1;

					// One row of horizontal borders is enough, and the row walk also stops
					// 2*tolerance past the line's lower end.
					if (top || top1 > Math.Max(beginY, endY) + 2 * tolerance)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns the row holding the field and, through va, the vertical alignment implied by
		/// where the field sits in that row. When no row holds it, the row with the nearest edge is
		/// returned.
		/// </summary>
		private int GetNearestRow(XlsField f, int y, out XLAlignVertEnum va)
		{
			int res = 0;
			int index = 0;

			double nearest = double.MaxValue;
			double distance;
			
			va = XLAlignVertEnum.Undefined;
			
			int height = (int)Math.Round(f.Height*PointToTwips);
			int tolerance = PointToTwips * Tolerance;

			bool top = true;

			// Middle alignments and JustBottom measure from the field's bottom edge rather than
			// its top.
			switch(f.Align)
			{
				case XlsFieldAlignEnum.LeftMiddle:
				case XlsFieldAlignEnum.CenterMiddle:
				case XlsFieldAlignEnum.RightMiddle:
				case XlsFieldAlignEnum.JustBottom:
					top = false;
					break;
			}

			if (!top) y += height;
			
			for (int i=0; i<_sheet.Rows.Count; i++)
			{
				int h = _sheet.Rows[i].Height;

				// A row holds the field when its span covers y to y+height within tolerance.
				// Example with tolerance 80: rows 0 to 400 and 400 to 800 and a field at 420,
				// height 300, fit row 1; the top gap of 20 is not above 80, so va stays Undefined.
				if (res <= y + tolerance && res + h >= y + height - tolerance)
				{
					// When the field starts more than tolerance below the row top, nearly equal
					// top and bottom gaps give Center and a larger top gap gives Bottom.
					if(y - res > tolerance)
					{
						if ((Math.Abs((y - res) - (res + h) + y + height)) < tolerance)
							va = XLAlignVertEnum.Center;
						else if ((y - res) > (res + h - y - height))
							va = XLAlignVertEnum.Bottom;
					}

					return i;
				}
				if (top)
					distance = Math.Abs(res - y);
				else 
					distance = Math.Abs(res + h-y);
				
				// The nearest row is tracked as a fallback, and the scan stops once rows begin
				// more than tolerance past the field's end.
				if (distance < nearest)
				{
					nearest = distance;
					index = i;
				}
				else if (res - tolerance > y + height)
					break;

				res += h;
			}

			return index;
		}

		/// <summary>
		/// Column counterpart of GetNearestRow. Right alignments measure from the right edge, and
		/// the gaps to the column's left (W1) and right (W2) set the alignment.
		/// </summary>
		private int GetNearestColumn(XlsField f, int x, out XLAlignHorzEnum ha)
		{
			int res = 0;
			int index = 0;

			double nearest = double.MaxValue;
			double distance;
			
			ha = XLAlignHorzEnum.Undefined;
			
			int width = (int)Math.Round(f.Width*PointToTwips);
			int tolerance = PointToTwips * Tolerance;

			bool left = true;

			switch (f.Align)
			{
				case XlsFieldAlignEnum.RightTop:
				case XlsFieldAlignEnum.RightMiddle:
				case XlsFieldAlignEnum.RightBottom:
					left = false;
					break;
			}

			if (!left) x += width;

			for (int i=0; i<_sheet.Columns.Count; i++)
			{
				int w = _sheet.Columns[i].Width;
				
				if (res <= x + tolerance && res + w >= x + width - tolerance)
				{
					float W1 = x - res;
					float W2 = res + w - x - width;

					// Gaps within tolerance/2 of each other, both above tolerance/2, give Center.
					// A small right gap with a left gap over three times larger gives Right, and
					// the mirror case gives Left. Example with tolerance 80: column 0 to 2000 and
					// a field at 1500, width 450, leave W1 = 1500 and W2 = 50, so the result is
					// Right.
					if (W2 > 0 && W1 > 0)
					{
						if (Math.Abs(W1 - W2) < tolerance/2
							&& W2 > tolerance/2 && W1 > tolerance/2)
						{
							ha = XLAlignHorzEnum.Center;
						}
						else if (W2 < tolerance && W1 / W2 > 3 && W1 > tolerance)
						{
							ha = XLAlignHorzEnum.Right;
						}
						else if (W1 < tolerance && W2 / W1 > 3 && W2 > tolerance)
						{
							ha = XLAlignHorzEnum.Left;
						}
					}

					return i;
				}
				if (left)
					distance = Math.Abs(res - x);
				else 
					distance = Math.Abs(res + w - x);
				
				if (distance < nearest)
				{
					nearest = distance;
					index = i;
				}
				else if (res - tolerance > x + width)
					break;

				res += w;
			}

			return index;
		}

		/// <summary>
		/// Converts pixels to points using the image's resolution, falling back to 96 dpi when a
		/// resolution is 0. Example: 192 pixels at 96 dpi give 144 points.
		/// </summary>
		internal static SizeF GetImageSizeInPoints(Image img)
		{
			float resX = img.HorizontalResolution, resY = img.VerticalResolution;

			if (resX == 0) resX = 96;
			if (resY == 0) resY = 96;

			float resWidth = (float)(Math.Round((img.Width * 72f / resX), 4));
			float resHeight = (float)(Math.Round((img.Height * 72f / resY), 4));

			return new SizeF(resWidth, resHeight);
		}

		internal void BeginPath(Pen pen, Brush brush)
		{
			SetPen(pen);
			SetBrush(brush);
		}

		internal void EndPath()
		{
		}

		internal void PageBreak()
		{
			// With pages sharing a sheet, only the vertical offset grows. Otherwise the collected
			// fields and lines are discarded and a new sheet becomes the target, so Create must
			// run before the break.
			if (!OnePagePerSheet)
			{
				_downPosition += _pageSize.Height;
			}
			else
			{
				_lines.Clear();
				_fields.Clear();

				_sheet = new XLSheet(_book);
				_book.Sheets.Add(_sheet);
			}
		}

		internal void FillStroke(bool close, bool fill, bool stroke)
		{
		}

		// 2D Drawing methods

		public void DrawLine(Pen pen, PointF pt1, PointF pt2)
		{
			DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
		}

		public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			// Null or transparent pens draw nothing; every stroke method starts with this check.
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;

			SetPen(pen);
			_lines.Add(new PointF(x1, y1), new PointF(x2, y2), pen.Width, pen.Color);
		}

		public void DrawPolyline(Pen pen, PointF[] points)
		{
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;

			SetPen(pen);

			for (int i=0; i < points.Length - 1; i++) 
			{
				_lines.Add(points[i], points[i+1], pen.Width, pen.Color);
			}
		}

		public void DrawPolygon(Pen pen, PointF[] points)
		{
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;

			SetPen(pen);

			// The last edge joins the final point back to the first, closing the polygon.
			for (int i=0; i < points.Length; i++)
			{
				PointF pt;

				if (i == points.Length - 1) pt = points[0];
				else pt = points[i+1]; 

				_lines.Add(points[i], pt, pen.Width, pen.Color);
			}
		}

		public void FillPolygon(Brush brush, PointF[] points)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || Utils.IsColorTransparent(solidBrush.Color)) return;

			SetBrush(brush);

			RectangleF rc;
			// A four-point polygon that bounds a rectangle also becomes a valueless fill field,
			// which Arrange and Calculate treat as a background or as a line.
			bool rect = IsRectangle(points, out rc);

			if (rect)
			{
				_fields.Add(null, rc).BackColor = solidBrush.Color;
			}

			// The outline is added as lines in the brush color, using the current pen's width.
			Pen pen = new Pen(brush, _pen.Width);

			for (int i=0; i < points.Length; i++)
			{
				PointF pt;

				if (i == points.Length - 1) pt = points[0];
				else pt = points[i+1]; 
				
				_lines.Add(points[i], pt, pen.Width, pen.Color);

			} //i
		}

		/// <summary>
		/// Accepts four points whose diagonals 0-2 and 1-3 bound the same non-empty box. Example:
		/// (0,0), (10,0), (10,5), (0,5) give (0,0,10,5) from both diagonals.
		/// </summary>
		private bool IsRectangle(PointF[] pts, out RectangleF rc)
		{
			rc = RectangleF.Empty;

			if (pts.Length != 4) return false;

			RectangleF rc1 = new RectangleF(Math.Min(pts[0].X, pts[2].X), Math.Min(pts[0].Y, pts[2].Y),
				Math.Abs(pts[0].X - pts[2].X), Math.Abs(pts[0].Y - pts[2].Y));

			RectangleF rc2 = new RectangleF(Math.Min(pts[1].X, pts[3].X), Math.Min(pts[1].Y, pts[3].Y),
				Math.Abs(pts[1].X - pts[3].X), Math.Abs(pts[1].Y - pts[3].Y));

			if (rc1.IsEmpty || !rc1.Equals(rc2)) return false;
			rc = rc1;

			return true;
		}

		public void DrawBeziers(Pen pen, PointF[] points)
		{
			// Bezier point counts must be 3n+1, such as 4 or 7.
			if (points.Length < 4 || points.Length % 3 != 1)
			{
				throw new InvalidOperationException("DrawBeziers requires a vector with 3n+1 points (n>=1).");
			}

			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;
			SetPen(pen);
		}

		public void FillBeziers(Brush brush, PointF[] points)
		{
			if (points.Length < 4 || points.Length % 3 != 1)
			{
				throw new InvalidOperationException("DrawBeziers requires a vector with 3n+1 points (n>=1).");
			}

			if (points[0].X == points[points.Length-1].X
				&& points[0].Y == points[points.Length-1].Y)
			{
				SolidBrush solidBrush = brush as SolidBrush;
				if (solidBrush == null || Utils.IsColorTransparent(solidBrush.Color)) return;
				SetBrush(brush);
			}
		}

		public void DrawRectangle(Pen pen, float x, float y, float width, float height)
		{
			DrawRectangle(pen, new RectangleF(x, y, width, height));
		}

		public void DrawRectangle(Pen pen, RectangleF rc)
		{
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;

			SetPen(pen);

			// The four edges are added as separate lines, which Calculate and SetBorders handle
			// one by one.
			_lines.Add(new PointF(rc.Left, rc.Top), new PointF(rc.Right, rc.Top), pen.Width, pen.Color);
			_lines.Add(new PointF(rc.Right, rc.Top), new PointF(rc.Right, rc.Bottom), pen.Width, pen.Color);
			_lines.Add(new PointF(rc.Right, rc.Bottom), new PointF(rc.Left, rc.Bottom), pen.Width, pen.Color);
			_lines.Add(new PointF(rc.Left, rc.Bottom), new PointF(rc.Left, rc.Top), pen.Width, pen.Color);
		}

		public void FillRectangle(Brush brush, float x, float y, float width, float height)
		{
			FillRectangle(brush, new RectangleF(x, y, width, height));
		}

		public void FillRectangle(Brush brush, RectangleF rc)
		{
			SolidBrush br = brush as SolidBrush;
			if (br == null || Utils.IsColorTransparent(br.Color)) return;
			SetBrush(br);

			// A solid fill becomes a valueless field colored with the brush; Arrange turns it into
			// a line if it is thinner than Tolerance.
			_fields.Add(null, rc).BackColor = br.Color;
		}

		public void DrawRectangle(Pen pen, RectangleF rc, SizeF corners)
		{
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;
			SetPen(pen);
		}

		public void FillRectangle(Brush brush, RectangleF rc, SizeF corners)
		{
			SolidBrush br = brush as SolidBrush;
			if (br == null || Utils.IsColorTransparent(br.Color)) return;
			SetBrush(brush);
		}

		public void DrawEllipse(Pen pen, float x, float y, float width, float height)
		{
			DrawEllipse(pen, new RectangleF(x, y, width, height));
		}

		public void DrawEllipse(Pen pen, RectangleF rc)
		{
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;
			SetPen(pen);
		}

		public void FillEllipse(Brush brush, float x, float y, float width, float height)
		{
			FillEllipse(brush, new RectangleF(x, y, width, height));
		}

		public void FillEllipse(Brush brush, RectangleF rc)
		{
			SolidBrush br = brush as SolidBrush;
			if (br == null || Utils.IsColorTransparent(br.Color)) return;
			SetBrush(brush);
		}

		public void DrawPie(Pen pen, RectangleF rc, float startAngle, float sweepAngle)
		{
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;
			SetPen(pen);
		}

		public void FillPie(Brush brush, RectangleF rc, float startAngle, float sweepAngle)
		{
			SolidBrush br = brush as SolidBrush;
			if (br == null || Utils.IsColorTransparent(br.Color)) return;
			SetBrush(brush);
		}

		public void DrawArc(Pen pen, RectangleF rc, float startAngle, float sweepAngle)
		{
			if (pen == null || Utils.IsColorTransparent(pen.Color)) return;
			SetPen(pen);
		}

		public void FillArc(Brush brush, RectangleF rc, float startAngle, float sweepAngle)
		{
			SolidBrush br = brush as SolidBrush;
			if (br == null || Utils.IsColorTransparent(br.Color)) return;
			SetBrush(brush);
		}

		// help methods

		private static Point[] BreakLines(string text, Font font, RectangleF rc, StringFormat sf)
		{
			// Splits text into lines and returns one Point per line, with X the start index and Y
			// the length. Text is broken only at _breakChars, measuring from the line start
			// through each break character against rc.Width.
			ArrayList result = new ArrayList();

			int breakPos = -1;
			int startPos = 0;
			int rightPos = text.Length;
			bool beyondRight = false;
			// With NoWrap set, no measuring happens, so lines end only at carriage returns and
			// line feeds.
			bool getNewLine = (sf.FormatFlags & StringFormatFlags.NoWrap) == 0;

			for (int i=0; i<rightPos; i++)
			{
				char ch = text[i];				
				
				if (_breakChars.IndexOf(ch) >=0)
				{
					if (getNewLine) beyondRight = MeasureText(text.Substring(startPos, i-startPos+1), font).Width > rc.Width;
					if (!beyondRight) breakPos = i;

					// A line break ends the current line. If the text already overflowed, the part
					// up to the last fitting break is emitted first, and a carriage return
					// followed by a line feed counts as one break.
					if (ch == '\r' || ch == '\n') 
					{
						if (beyondRight && breakPos > -1) 
						{
							result.Add(new Point(startPos, breakPos - startPos + 1));
							startPos = breakPos + 1;
						}

						result.Add(new Point(startPos,  i - startPos));
						if (ch == '\r' && i + 1 < rightPos && text[i+1] == '\n') i++;

						startPos = i + 1;
						beyondRight = false;
						breakPos = -1;
						continue;
					}

					// On overflow the line ends after the last break that fit, or at this
					// character if none did, and scanning resumes after it.
					if (beyondRight)
					{
						if (breakPos < 0) breakPos = i; 
						
						result.Add(new Point(startPos,  breakPos - startPos + 1));
						i = startPos = breakPos + 1;
						beyondRight = false;
						breakPos = -1;
					}
				}
			}

			// Leftover text after the last break becomes the final line, split once more if it
			// overflows.
			if (startPos < rightPos)
			{
				if (getNewLine && !beyondRight) beyondRight = MeasureText(text.Substring(startPos, rightPos-startPos), font).Width > rc.Width;
				if (beyondRight && breakPos > -1) 
				{
					result.Add(new Point(startPos, breakPos - startPos + 1));
					startPos = breakPos + 1;
				}
				
				result.Add(new Point(startPos, rightPos - startPos));
			}

			return (Point[])result.ToArray(typeof(Point));
		}

		private SizeF MeasureText(string text)
		{
			return MeasureText(text, _font);
		}

		/// <summary>
		/// Measures single-line text in points through a temporary 1x1 bitmap; a null font gives
		/// SizeF.Empty.
		/// </summary>
		private static SizeF MeasureText(string text, Font font)
		{
			SizeF res = SizeF.Empty;

			if (font != null)
			{
				using (Bitmap bmp = new Bitmap(1, 1))
				{
					using (Graphics tempGraph = Graphics.FromImage(bmp))
					{
						//set the page unit of the temporary Graphics object
						tempGraph.PageUnit = GraphicsUnit.Point;
						res = tempGraph.MeasureString(text, font);
					}
				}
			}

			return res;
		}

		// public methods
		public static SizeF MeasureString(string text, Font font, float width, StringFormat sf)
		{
			// A negative width means a single unwrapped measurement through MeasureText.
			if (width < 0) return MeasureText(text, font);

			FontFamily fm = font.FontFamily;
			int lineSpacing = fm.GetLineSpacing(font.Style);
			int emHeight = fm.GetEmHeight(font.Style);

			// Line height is the font size times the family's line spacing over its em height.
			// Example: 10 pt with spacing 2304 and em 2048 gives 11.25; three lines then give
			// 33.75 + 0.5 = 34.25.
			float height = (float)(((font.Size * lineSpacing) / emHeight));
			height = (float)(((font.Size * font.FontFamily.GetLineSpacing(font.Style)) / font.FontFamily.GetEmHeight(font.Style)));

			RectangleF rc = new RectangleF(0, 0, width, int.MaxValue);
			height = BreakLines(text, font, rc, sf).Length * height + 0.5f;

			return new SizeF(width, height);
		}

		public static SizeF MeasureString(string text, Font font, float width)
		{
			return MeasureString(text, font, width, StringFormat.GenericDefault);
		}

		public static SizeF MeasureString(string text, Font font)
		{
			return MeasureString(text, font, -1, StringFormat.GenericDefault);
		}

		public XlsField DrawString(string text, RectangleF rc)
		{
			return DrawString(text, _font, _brush, rc);
		}

		public XlsField DrawString(string text, Font font, Brush brush, RectangleF rc)
		{
			StringFormat sf = new StringFormat();
			return DrawString(text, font, brush, rc, sf);
		}

		/// <summary>
		/// Records a text run as a field. Null or empty text adds nothing and returns null.
		/// </summary>
		public XlsField DrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf)
		{
			if (text == null || text.Length == 0) return null;

			// The font and brush become current even when later calls omit them, which is also the
			// font Fill measures with.
			SetFont(font);
			SetBrush(brush);

			StringFormatFlags flags = sf.FormatFlags;

			// Wrapping is on unless NoWrap is set, and DirectionVertical text gets an angle of
			// 180.
			bool word = (sf.FormatFlags & StringFormatFlags.NoWrap) == 0;
			bool rotated = (sf.FormatFlags & StringFormatFlags.DirectionVertical) != 0;

			XlsField field = _fields.Add(text, rc);

			field.Angle = (rotated) ? 180 : 0;
			field.WordWrap = word;
			// Only a solid brush sets the fore color; other brushes leave the field's default.
			if (_brush is SolidBrush) field.ForeColor = ((SolidBrush)_brush).Color;
			field.Font = _font;
	
			return field;
		}

		public XlsField DrawImage(Image image, RectangleF rc)
		{
			return DrawImage(image, rc, RectangleF.Empty);
		}

		public XlsField DrawImage(Image image, RectangleF rcImage, RectangleF rcClip)
		{
			// A null image or empty rectangle adds nothing; otherwise the field carries the
			// current Hyperlink.
			if (image == null || rcImage == RectangleF.Empty) return null;
			
			XlsField field = _fields.Add(image, rcImage, rcClip);
			field.Hyperlink = Hyperlink;

			return field;
		}

		/// <summary>
		/// Places a metafile at the top-left of the client area, shrinking it to fit while keeping
		/// its aspect ratio.
		/// </summary>
		public void DrawMetafile(Metafile image)
		{
			float x = ClientRectangle.Left;
			float y = ClientRectangle.Top;

			SizeF imgSz = GetImageSizeInPoints(image);

			float w = imgSz.Width;
			float h = imgSz.Height;

			float W = ClientRectangle.Width;
			float H = ClientRectangle.Height;

			// When both sides overflow, the side that overflows more sets the scale. Example: a
			// 1000x700 image in a 500x700 area overflows only in width, so it becomes 500x350.
			if (w > W && h > H)
			{
				if (w / W > h / H)
				{
					h = (W / w) * h;
					w = W;
				}
				else
				{
					w = (H / h) * w;
					h = H;
				}
			}
			else if (w > W)
			{
				h = (W / w) * h;
				w = W;
			}
			else if (h > H)
			{
				w = (H / h) * w;
				h = H;
			}

			DrawMetafile(image, new RectangleF(x, y, w, h));
		}

		public void DrawMetafile(Metafile image, RectangleF rc, bool parseEmfPlus = false)
		{
			if (image == null || rc == RectangleF.Empty) return;

			SizeF imgSz = GetImageSizeInPoints(image);

			// The scale factors include both margins, then XlsMetafileConverter is given this book
			// to render the image into.
			_xFactor = (rc.Width + _marginLeft + _marginRight) / imgSz.Width;
			_yFactor = (rc.Height + _marginTop + _marginBottom) / imgSz.Height;

			XlsMetafileConverter meta = new XlsMetafileConverter(this);
			meta.Render(image, parseEmfPlus);
		}

		#endregion

		#region GDI+ auxiliary methods

		internal void SetPageSettings(PageSettings ps)
		{
			// Paper size and margins are scaled by PageFactor, and the page height gets Tolerance
			// added. Page size and margins are replaced only when a value differs, while _ps is
			// always replaced.
			SizeF pageSize = new SizeF((float)(ps.PaperSize.Width * PageFactor), (float)(ps.PaperSize.Height * PageFactor) + Tolerance);

			int marginLeft = (int)(ps.Margins.Left * PageFactor);
			int marginTop = (int)(ps.Margins.Top * PageFactor);
			int marginRight = (int)(ps.Margins.Right * PageFactor);
			int marginBottom = (int)(ps.Margins.Bottom * PageFactor);

			_ps = ps;

			if (pageSize != _pageSize || marginLeft != _marginLeft || marginTop != _marginTop 
				|| marginRight != _marginRight || marginBottom != _marginBottom)
			{
				_pageSize = pageSize;

				_marginLeft = marginLeft;
				_marginTop = marginTop;
				_marginRight = marginRight;
				_marginBottom = marginBottom;
			}
		}

		#endregion

		#region statics
		/// <summary>
		/// Converts a zero-based column index to a letter reference. Example: 0 gives "A" and 27
		/// gives "AB", since 27 % 26 = 1 is "B" and 27 / 26 = 1 is "A".
		/// </summary>
		internal static string ColumnToString(int col)
		{
			char ch = (char)((col % 26) + 65);
			int pos = col / 26;
			if (pos == 0) return ch.ToString();
			return ((char)(pos + 64)).ToString() + ch.ToString();
		}

		/// <summary>
		/// Inverse of ColumnToString for one or two letters, read right to left. Example: "AB"
		/// gives 2 + 1*26 = 28, minus 1, which is 27.
		/// </summary>
		internal static int ColumnToInteger(string colRef)
		{			
			int length = colRef.Length;
			int res = 0;
			int mult = 0;

			for(int i=length-1; i>-1; i--)
			{
				int k = System.Convert.ToInt32(colRef[i]);
				if (mult == 0)
				{
					res += k - 64;
				}
				else
				{
					res += (k - 64) * mult * 26;
				}
				mult++;
			}
			return res - 1;
		}
		#endregion
	}
}
