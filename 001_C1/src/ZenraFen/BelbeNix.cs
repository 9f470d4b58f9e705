/*
 * Holds one workbook: its sheets, the font, style, number-format and shared-string tables, the
 * color palette and theme color schemas, and reads and writes them as BIFF8 inside an OLE storage,
 * as OpenXML through OpenXmlReader and OpenXmlWriter, or as CSV through the first sheet. The font,
 * style, format and string tables are scratch state that only lives during file I/O. StartLoad
 * empties them so BIFF records can fill them by index, and FinishLoad clears them once the sheets
 * hold their own styles. StartSave rebuilds them from sheet contents before writing, and
 * FinishSave clears them again. Column widths follow the default font through a
 * twips-per-character value that is measured with GDI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Collections;
using System.Drawing;
using System.Xml;

namespace C1.ZenraFen
{
    internal class BelbeNix : System.ICloneable
    {
        // fields
        internal XLSheetCollection      _sheets;            // collection of sheets
        /// <summary>
        /// Keyed by number-format id. Reset and StartSave fill it with the built-in formats. FORMAT
        /// records read during a BIFF load overwrite entries with the same id, and FinishLoad and
        /// FinishSave empty it.
        /// </summary>
        internal Dictionary<Int16,string> _formats;          // formats collection

        /// <summary>
        /// Loaded from the SST record during a BIFF load. StartSave rebuilds it from every
        /// non-empty string cell value, and FinishLoad and FinishSave clear it.
        /// </summary>
        internal SharedStringTable      _sst;               // table of shared strings
        /// <summary>
        /// The position of a style in this list is its XF index. During a save the first 21 entries
        /// are the fixed set built by StartSave, and GetStyleIndex appends each cell, row or column
        /// style after them.
        /// </summary>
        internal XLStyleList            _styles;            // list of XF records
        internal List<BiffRecordStyle>  _nStyles;           // list of STYLE records
        /// <summary>
        /// The position of a font in this list is its font index. On a BIFF load the fifth record
        /// is stored twice, and on a BIFF save position 4 is skipped, so the two directions use the
        /// same numbering.
        /// </summary>
        internal XLFontList             _fonts;             // list of fonts
        internal XLFont                 _defaultFont;       // workbook default font
        /// <summary>
        /// Set only by the DefaultFont setter. It stays 0 until the first assignment, so that first
        /// call measures the font but does not rescale any column widths.
        /// </summary>
        internal int                    _twipsPerChar;      // count of twips per space character (width of column in chars)
        internal string                 _author;            // name of creator
        internal CalculationMode        _calcMode;          // calculation mode
        /// <summary>
        /// True only when a DATEMODE record holds the value 1. Reset sets it back to false.
        /// </summary>
        internal bool                   _use1904DateSystem; // flag for non-standart base date
        /// <summary>
        /// Set by ColorFromIndex when reading SystemColors throws UnauthorizedAccessException.
        /// After that, system color indexes always resolve to the fixed fallback colors.
        /// </summary>
        internal bool                   _noAccess;          // work on client (Silverlight) without elevated trust
        internal CompatibilityMode      _compatibilityMode; // compatibility mode (Excel 2003 or Excel 2007)
        /// <summary>
        /// Also decides whether the BIFF save writes _linkTable at all.
        /// </summary>
        internal bool                   _keepFormulas;      // keep all formulas or only last value calculated in C1XL
        /// <summary>
        /// Stays null until the first EXTERNSHEET, EXTERNNAME, XCT or CRN record is read.
        /// LinkTableCorrect prunes it after the sheets are known, and SaveToStgStream writes it
        /// back only while KeepFormulas is set.
        /// </summary>
        private OpaqueRecordList        _linkTable;         // links table with unallow links removed    
        /// <summary>
        /// Collects workbook-level drawing and extension records that the loader keeps unparsed.
        /// OpaqueAnalyze parses it after loading, and OpaqueCreate regenerates it before a BIFF
        /// save, except in OpaqueCopy mode where it passes through unchanged.
        /// </summary>
        private OpaqueRecordList        _opaqueTable;       // opaque copy
        /// <summary>
        /// One record list per chart, either an embedded chart substream or a chart sheet found
        /// while loading.
        /// </summary>
        private List<OpaqueRecordList>  _charts;            // charts opaque table      
        /// <summary>
        /// Has three states. Null means no XML map. An empty string means an UNK_XML_BOOK_2 record
        /// was seen and the "XML" stream still has to be read. Any other value is the map text,
        /// which the BIFF save writes back to an "XML" stream.
        /// </summary>
        private string                  _xmlMapInfo;
        /// <summary>
        /// StartLoad sets it to true and FinishLoad sets it to false. A load with fillSheets set to
        /// false never calls FinishLoad, so it stays true after such a load.
        /// </summary>
        internal bool                   _loading;           // loading file flag
        /// <summary>
        /// Empty or null means the current culture's separator is used, as the ListSeparator getter
        /// shows.
        /// </summary>
        internal string                 _listSeparator;     // list separator in formulas/regions
        internal List<Image>            _images;            // pictures list
        internal List<Image>            _hfImages;          // returned header/footer images list
       /// <summary>
       /// Maps a schema name to its theme colors. ColorSchemaName treats the first key as the
       /// active schema, and Reset empties the dictionary.
       /// </summary>
       private Dictionary<string, Color[]> _colorSchemas;  // themes colors

        /// <summary>
        /// On a BIFF save only formats whose id is at or above this value get FORMAT records. Lower
        /// ids are left to the reader's built-in set.
        /// </summary>
        internal const int FIRSTUSERFORMAT = 0xB0;        // index of first user-defined format
        internal const int MAXBIFFLEN = 0x2020;           // maximum length of Biff record
        /// <summary>
        /// Either empty, which means standard colors are used, or eight base colors followed by the
        /// custom entries; ApplyPalette keeps it in one of these two shapes.
        /// </summary>
        private List<Color> _palette = new List<Color>(); // palette
        /// <summary>
        /// Because this is constant true, the SST record is written whenever the shared string
        /// table has entries.
        /// </summary>
        internal const bool SAVESST = true;               // save shared string table

        public BelbeNix()
        {
            // Clear runs Reset and then adds one sheet, so a new workbook always starts with one
            // empty sheet, the Arial 10 default font and the built-in formats.
            Clear();
            _keepFormulas = true;
            UseTempStorage = true;
            FileFormat = FileFormat.OpenXml;
        }

		#region public interface
        /// <summary>
        /// Gets the collection of XLSheet objects.
        /// </summary>
        [Browsable(false)]
        public XLSheetCollection Sheets
        {
            get
            {
                return _sheets;
            }
        }

        /// <summary>
        /// Font used by default for cells with default style and also to calculate 
        /// default width for all columns.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Font DefaultFont
        {
            get
            {
                return _defaultFont.Font;
            }
            set
            {
                // A null font is replaced with Arial 10, so DefaultFont never returns null after
                // this setter has run.
                if (value == null)
                {
                    value = new System.Drawing.Font("Arial", 10);
                }
                // The previous font is kept so that cells whose style still uses it can be moved
                // to the new font further down.
                XLFont oldFont = _defaultFont;

                _defaultFont = XLFont.Create(value, Color.Black);

                int oldTwips = _twipsPerChar;
                try {
                    // Measures the average digit width with GDI. If that throws, the catch block
                    // uses the size formula instead: for a 10 pt font at 96 DPI that gives 10 *
                    // (960 + 96) / 100 = 105 twips.
                    _twipsPerChar = this.GetTwipsPerChar(value);

                } catch {
                    System.Drawing.PointF dpi = GetDpi();
                    _twipsPerChar = (int)(value.SizeInPoints * (960 + dpi.X) / 100);
                }
                // Rescaling happens only when an earlier value exists and the value has changed.
                // The first call from Reset sees 0 and skips it, and so does a font with the same
                // measured width.
                if (oldTwips > 0 && oldTwips != _twipsPerChar)
                {
                    // Uses the mean of the new and old widths against the old width, so widths
                    // move by half the relative change. For example, old 100 and new 120 give
                    // (220) / (200) = 1.1, and a stored width of 1100 becomes 1000.
                    float twipRatio = (float)(_twipsPerChar + oldTwips) / (2 * oldTwips);
                    foreach (XLSheet sheet in this.Sheets)
                    {
                        // The default column width is divided by the same ratio, so a wider font
                        // character leads to a smaller stored value.
                        sheet._defColWidth = (ushort)Math.Round(sheet._defColWidth / twipRatio);

                        for (int j = 0; j < sheet.Columns.Count; j++)
                        {
                            int w = sheet.Columns[j].Width;
                            XLColumn col = sheet.Columns[j];
                            int curWidth = col._width;
                            // Columns with no explicit width (0 or less) are not touched, so they
                            // keep following the sheet default.
                            if (curWidth > 0)
                            {
                                col._width = (int)Math.Round(curWidth / twipRatio);
                            }
                        }

                        // Scans every row and column position on every sheet. Each cell whose
                        // style font is the old default font is switched to the new one, and cells
                        // with other fonts are left alone.
                        for (int i = 0; i < sheet.Rows.Count; i++)
                            for (int j = 0; j < sheet.Columns.Count; j++)
                            {
                                XLCell cell = sheet[i, j];
                                if (cell != null)
                                {
                                    XLStyle style = cell.Style;
                                    if (style != null && style.Font == oldFont.Font)
                                    {
                                        style.Font = _defaultFont.Font;
                                    }
                                }
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets workbook <see cref="C1.ZenraFen.KeepFormulas"/> option.
        /// </summary>
        [DefaultValue(true)]
        public bool KeepFormulas
        {
            get
            {
                return _keepFormulas;
            }
            set
            {
                _keepFormulas = value;
            }
        }

        /// <summary>
        /// Gets or sets flag indicating whether Excel files should be copied without any changes with help of opaque handling.
        /// </summary>
        [DefaultValue(false)]
        public bool OpaqueCopy { get; set; }

		/// <summary>
		/// Clear C1XLSheet instance - remove all data
		/// </summary>
		public void Clear()
        {
            // Reset replaces the sheet collection with an empty one, so Clear must add a sheet
            // afterwards to keep the workbook saveable.
            this.Reset();                // reset all global variables
            this.Sheets.Add();  // add default sheet
        }


        /// <summary>
        /// Gets or sets the name of the program that created the file.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                _author = value;
            }
        }

        /// <summary>
        /// Gets or sets list separator that should be used for formulas and regions string representation.
        /// Default value is the value of this settings on user computer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ListSeparator
        {
            get
            {
                // The culture fallback is read again on every access, so it follows any change to
                // the current culture until a separator is set explicitly.
                if (!string.IsNullOrEmpty(_listSeparator))
                    return _listSeparator;
                return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            }
            set
            {
                _listSeparator = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseDefaultCsvEncoding { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseTempStorage { get; set; }

        /// <summary>
        /// Gets group of CalculationMode constants indicating calculation mode of workbook.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CalculationMode CalculationMode
        {
            get
            {
                return _calcMode;
            }
            set
            {
                _calcMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the array of colors used in current workbook.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color[] Palette
        {
            get
            {
                // Builds a new array on every read. Changing that array has no effect until it is
                // assigned back through the setter.
                return _palette.ToArray();
            }
            set
            {
                // Passing exist = true keeps the caller's first eight colors when they already
                // match the base colors. Otherwise ApplyPalette puts the base colors in front.
                ApplyPalette(value, true);
            }
        }

        /// <summary>
        /// Gets or sets mode of operation in which cell reference are returned. See <see cref="XLReferenceMode"/> enumeration for possible values.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XLReferenceMode ReferenceMode { get; set; }

        /// <summary>
        /// true when loading workbook.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLoading
        {
            get
            {
                return _loading;
            }
        }

        /// <summary>
        /// Gets or sets the compatibility mode of the work book. 
        /// </summary>
        [DefaultValue(CompatibilityMode.Excel2003)]
        public CompatibilityMode CompatibilityMode
        {
            get
            {
                return _compatibilityMode;
            }
            set
            {
                _compatibilityMode = value;
            }
        }

        internal FileFormat FileFormat { get; set; }
        
        internal int MaxRows
        {
            get
            {
                return GetMaxRows(CompatibilityMode);
            }
        }

        internal int MaxColumns
        {
            get
            {
                return GetMaxColumns(CompatibilityMode);
            }
        }

        internal int MaxStyles
        {
            get
            {
                return GetMaxStyles(CompatibilityMode);
            }
        }

        /// <summary>
        /// The row, column and style limits per mode are: NoLimits allows 2^30 of each; Excel2003
        /// allows 65536 rows, 256 columns and 4050 styles; Excel2007, and any other value, allows
        /// 1048576 rows, 18278 columns and 65536 styles.
        /// </summary>
        internal static int GetMaxRows(CompatibilityMode mode)
        {
            switch (mode)
            {
                case CompatibilityMode.NoLimits: return 1024 * 1024 * 1024;
                case CompatibilityMode.Excel2003: return 65536;
                case CompatibilityMode.Excel2007:
                default:
                    return 1048576;
            }
        }

        internal static int GetMaxColumns(CompatibilityMode mode)
        {
            switch (mode)
            {
                case CompatibilityMode.NoLimits: return 1024 * 1024 * 1024;
                case CompatibilityMode.Excel2003: return 256;
                case CompatibilityMode.Excel2007:
                default:
                    return 18278;
            }
        }

        private static int GetMaxStyles(CompatibilityMode mode)
        {
            switch (mode)
            {
                case CompatibilityMode.NoLimits: return 1024 * 1024 * 1024;
                case CompatibilityMode.Excel2003: return 4050;
                case CompatibilityMode.Excel2007:
                default:
                    return 65536;
            }
        }

        /// <summary>
        /// Either returns true or throws ArgumentException, so callers that test the result only
        /// ever continue with true.
        /// </summary>
        private bool CheckLimits(CompatibilityMode mode)
        {
            return CheckLimits(GetMaxRows(mode), GetMaxColumns(mode), GetMaxStyles(mode));
        }

        private bool CheckLimits(int maxRows, int maxCols, int maxStyles)
        {
            // The style count is checked before any sheet. Note that during a BIFF load, or
            // between saves, this list can hold fewer styles than the sheets will produce.
            if (_styles.Count > maxStyles)
                throw new ArgumentException(Strings.CannotSaveBookTooManyStyles);

            // Sheet row and column counts are checked against the limits; the first sheet that is
            // over either limit stops the save with an exception.
            foreach (XLSheet sheet in this.Sheets)
            {
                if (sheet.Rows.Count > maxRows)
                    throw new ArgumentException(Strings.CannotSaveBookTooManyRows);
                if (sheet.Columns.Count > maxCols)
                    throw new ArgumentException(Strings.CannotSaveBookTooManyCols);
            }
            return true;
        }

        private bool CheckLimits(FileFormat format)
        {
            CompatibilityMode mode = this.CompatibilityMode;
            if (mode != CompatibilityMode.NoLimits)
            {
                // NoLimits is kept as it is. Otherwise BIFF8 and CSV are checked against Excel2003
                // limits and every other format against Excel2007 limits, so a sheet with 70000
                // rows cannot be saved as .xls or .csv.
                mode = (format == FileFormat.Biff8 || format == FileFormat.Csv) ? CompatibilityMode.Excel2003 : CompatibilityMode.Excel2007;
            }
            return CheckLimits(mode);
        }

		internal Dictionary<string, string> MinorFaces
		{
			get
			{
				this.DefaultFaces();
				// The getter fills in the default table first, so callers never see a null or
				// empty dictionary.
				return _minorFaces;
			}
			set
			{
				_minorFaces = value;
			}
		}

		internal Dictionary<string, string> MajorFaces
		{
			get
			{
				this.DefaultFaces();
				return _majorFaces;
			}
			set
			{
				_majorFaces = value;
			}
		}

		private Dictionary<string, string> _minorFaces;
		private Dictionary<string, string> _majorFaces;

		/// <summary>
		/// Builds script-to-face dictionaries from the table below. The major face is taken from
		/// the second column. The minor face is taken from the third column, or from the second one
		/// when the third is empty.
		/// </summary>
		internal void DefaultFaces()
		{
			// Returns early only when both dictionaries already have entries. Otherwise only the
			// missing or empty one is rebuilt, so a custom table assigned through a setter is
			// kept.
			if (_minorFaces != null && _minorFaces.Count > 0 && _majorFaces != null && _majorFaces.Count > 0)
				return;
			string[,] faces = new string[,]
			{
				{"Grek", "", ""},
				{"Cyrl", "", ""},
				{"Jpan", "ＭＳ Ｐゴシック", ""},
				{"Hang", "맑은 고딕", ""},
				{"Hans", "宋体", ""},
				{"Hant", "微軟正黑體", "新細明體"},
				{"Arab", "Times New Roman", "Arial"},
				{"Hebr", "Times New Roman", "Arial"},
				{"Thai", "Angsana New", "Cordia New"},
				{"Ethi", "Nyala", ""},
				{"Beng", "Vrinda", ""},
				{"Gujr", "Shruti", ""},
				{"Khmr", "MoolBoran", "DaunPenh"},
				{"Knda", "Tunga", ""},
				{"Guru", "Raavi", ""},
				{"Cans", "Euphemia", ""},
				{"Cher", "Plantagenet Cherokee", ""},
				{"Yiii", "Microsoft Yi Baiti", ""},
				{"Tibt", "Microsoft Himalaya", ""},
				{"Thaa", "MV Boli", ""},
				{"Deva", "Mangal", ""},
				{"Telu", "Gautami", ""},
				{"Taml", "Latha", ""},
				{"Syrc", "Estrangelo Edessa", ""},
				{"Orya", "Kalinga", ""},
				{"Mlym", "Kartika", ""},
				{"Laoo", "DokChampa", ""},
				{"Sinh", "Iskoola Pota", ""},
				{"Mong", "Mongolian Baiti", ""},
				{"Viet", "Times New Roman", "Arial"}

			};
			if (_majorFaces == null || _majorFaces.Count == 0)
			{
				_majorFaces = new Dictionary<string, string>();
				for (int i = 0; i < faces.GetLength(0); i++)
				{
					_majorFaces.Add(faces[i, 0], faces[i, 1]);
				}
			}

			if (_minorFaces == null || _minorFaces.Count == 0)
			{
				_minorFaces = new Dictionary<string, string>();
				for (int i = 0; i < faces.GetLength(0); i++)
				{
					// For example, the "Thai" row gives the major face "Angsana New" and the minor
					// face "Cordia New", while the "Jpan" row has an empty third column and uses
					// its second column for both.
					_minorFaces.Add(faces[i, 0], string.IsNullOrEmpty(faces[i, 2]) ? faces[i, 1] : faces[i, 2]);
				}
			}
		}

		#region Theme

		internal string ColorSchemaName
		{
			get
			{
				// Returns the first key in enumeration order as the active schema. When no schema
				// has been stored it returns "Office", which GetColorSchema answers with the
				// default colors.
				if (_colorSchemas.Count > 0)
				{
					foreach (var colorSchemaName in _colorSchemas.Keys)
					{
						return colorSchemaName;
					}
				}
				return "Office";
			}
		}

		internal Color[] GetColorSchema(string schemaName)
		{
			// Returns the stored array itself, not a copy. Unknown names, empty names and null
			// entries all fall back to XLStyle.DefaultColorSchema.
			if (!string.IsNullOrEmpty(schemaName) && _colorSchemas.ContainsKey(schemaName) && _colorSchemas[schemaName] != null)
			{
				return _colorSchemas[schemaName];
			}
			return XLStyle.DefaultColorSchema;
		}
		internal void SetColorSchema(string schemaName, Color[] colors)
		{
			var colorSchema = XLStyle.DefaultColorSchema;
			// Passing a null array stores the default schema array under this name.
			if (colors == null)
				colors = colorSchema;
			else
			{
				var newCols = new List<Color>();
				// The result always has exactly as many entries as the default schema. Any missing
				// or empty position is filled from the default, and extra input entries are
				// dropped.
				for (var i = 0; i < colorSchema.Length; i++)
				{
					if (i < colors.Length && !XLStyle.IsEmpty(colors[i]))
						newCols.Add(colors[i]);
					else
						newCols.Add(colorSchema[i]);
				}
				colors = newCols.ToArray();
			}
			// Adds the schema or replaces it, so calling this twice with the same name keeps only
			// the second set of colors.
			if (_colorSchemas.ContainsKey(schemaName))
				_colorSchemas[schemaName] = colors;
			else
				_colorSchemas.Add(schemaName, colors);
		}
		internal Color GetColorByName(string colorName, string schemaName)
		{
			// Unknown color names resolve to index 0, so they return the first schema color rather
			// than failing.
			var ind = GetColorIndex(colorName);
			return GetColorSchema(schemaName)[ind];
		}
		internal void SetColorByName(string colorName, string schemaName, Color clr)
		{
			var ind = GetColorIndex(colorName);
			// Copies the array before editing it, because GetColorSchema can return the stored
			// schema or the shared default array. The change is then stored only through
			// SetColorSchema.
			var colors = (Color[])GetColorSchema(schemaName).Clone();
			if (colors[ind] != clr)
			{
				colors[ind] = clr;
				this.SetColorSchema(schemaName, colors);
			}
		}

		internal Color GetThemeColor(int theme)
		{
			// Always uses the active schema chosen by ColorSchemaName.
			var colorSchema = GetColorSchema(this.ColorSchemaName);
			return XLStyle.GetThemeColor(theme, colorSchema);
		}

		internal bool IsThemeColor(Color clr, out int theme, out double tint)
		{
			// Tries each theme color in order and returns true for the first one that matches.
			// Three tests are used: an exact match with tint 0; for colors with alpha below 255, a
			// darkening tint taken from the alpha; for opaque colors, a lightening tint estimated
			// per channel.
			tint = 0;
			theme = 0;
			var colorSchema = GetColorSchema(this.ColorSchemaName);
			for (int j = 0; j < colorSchema.Length; j++)
			{
				{
					if (clr.Equals(colorSchema[j]))
					{
						tint = 0;
						theme = j;
						return true;
					}
				}
				if (clr.A < 255)
				{
					// Alpha is read as a negative tint: alpha 128 gives 128/255 - 1 ≈ -0.498. The
					// match only counts if XLStyle.GetTintColor produces exactly this color from
					// the theme color.
					var tintTmp = clr.A / 255.0 - 1;
					{
						if (XLStyle.GetTintColor(colorSchema[j], tintTmp).Equals(clr))
						{
							tint = tintTmp;
							theme = j;
							return !double.IsNaN(tint);
						}
					}
				}
				else
				{
					// Each channel gives the tint that would lighten the theme channel toward 255
					// to reach the color. For theme R = 0 and color R = 128 this is 1 - 127/255.1
					// ≈ 0.502. The 0.1 keeps the denominator above zero when the theme channel is
					// 255.
					var dR = 1.0 - ((255.0 - clr.R) / (255.1 - colorSchema[j].R));
					var dG = 1.0 - ((255.0 - clr.G) / (255.1 - colorSchema[j].G));
					var dB = 1.0 - ((255.0 - clr.B) / (255.1 - colorSchema[j].B));
					// A negative value in any channel means the color is darker than the theme
					// color in that channel, so it cannot be a lightening of it.
					if (!(dR < 0 || dG < 0 || dB < 0))
					{
						// The allowed spread shrinks as a channel moves further from the theme
						// value. A difference of 127 gives 0.5/128 ≈ 0.004, while an unchanged
						// channel gives 0.5.
						var dE = 0.5 / Math.Abs(1 + clr.R - colorSchema[j].R);
						var dF = 0.5 / Math.Abs(1 + clr.G - colorSchema[j].G);
						var dH = 0.5 / Math.Abs(1 + clr.B - colorSchema[j].B);
						// All three channel estimates must agree with each other within a third of
						// the summed spreads of the two channels being compared.
						if (Math.Abs(dR - dG) < (dE + dF) / 3.0 && Math.Abs(dG - dB) < (dF + dH) / 3.0 && Math.Abs(dR - dB) < (dE + dH) / 3.0)
						{
							// Averages only channels whose spread is below 0.1, which means the
							// channel differs from the theme channel by more than about 4.
							// Channels close to the theme value give unstable estimates.
							var i = 0;
							double tintTmp = 0;
							if (dE < 0.1)
							{
								tintTmp += dR;
								i++;
							}
							if (dF < 0.1)
							{
								tintTmp += dG;
								i++;
							}
							if (dH < 0.1)
							{
								tintTmp += dB;
								i++;
							}
							// When no channel qualified, i is 0 and the tint is NaN, so the method
							// returns false straight away with theme set to j, without trying
							// later theme colors.
							tint = tintTmp / i;
							theme = j;
							return !double.IsNaN(tint);
						}
					}
				}
			}

			return false;
		}
		private static int GetColorIndex(string colorName)
		{
			// Lowercases the trimmed name before matching and returns positions 0 to 11 of a
			// schema. Names that match no case fall through to 0.
			switch (colorName.Trim().ToLower())
			{
				case "window":
				case "lt1":
				case "bg1":
					return 0;
				case "windowText":
				case "dk1":
				case "tx1":
					return 1;
				case "lt2":
				case "bg2":
					return 2;
				case "dk2":
				case "tx2":
					return 3;
				case "accent1":
					return 4;
				case "accent2":
					return 5;
				case "accent3":
					return 6;
				case "accent4":
					return 7;
				case "accent5":
					return 8;
				case "accent6":
					return 9;
				case "hlink":
				case "hyperlink":
					return 10;
				case "folhlink":
				case "folhyperlink":
				case "followedhlink":
				case "folowedhyperlink":
					return 11;
			}
			return 0;
		}
		#endregion

		/// <summary>
		/// Loads XLSheet instance from file
		/// </summary>
		/// <param name="fileName">File to load from</param>
		public void Load(string fileName)
        {
            // The format is taken from the file extension, and the sheets are filled.
            Load(fileName, GetFileFormat(fileName), true);
        }

        public void Load(string fileName, bool fillSheets)
        {
            Load(fileName, GetFileFormat(fileName), fillSheets);
        }

        /// <summary>
        /// Load XLSheet instance from file
        /// </summary>
        /// <param name="fileName">File to load from</param>
        /// <param name="format"> see <see cref="C1.ZenraFen.FileFormat"/></param>
        public void Load(string fileName, FileFormat format)
        {
            Load(fileName, format, true);
        }

        public void Load(string fileName, FileFormat format, bool fillSheets)
        {
            // Sets FileFormat before loading, so a later call to Save(fileName) without a format
            // does not depend on it, while code that reads FileFormat sees what was loaded.
            this.FileFormat = format;
            FileInfo info = new FileInfo(fileName);
            // The file length is given to the BIFF reader. Stream loads do not update it and keep
            // whatever value was set before.
            this.FileLength = info.Length;

            switch (format)
            {
                case FileFormat.Csv:
                    // CSV goes only into the first sheet. Any other sheets and the workbook tables
                    // are left as they are.
                    if (this.Sheets.Count > 0)
                        this.Sheets[0].LoadCsv(fileName);
                    break;
                case FileFormat.OpenXml:
                case FileFormat.OpenXmlTemplate:
                case FileFormat.OpenXmlMacro:
                    LoadInternalOpenXml(fileName, fillSheets);
                    break;

                case FileFormat.OpaqueBiff8:
                    {
                        // OpaqueBiff8 is an ordinary BIFF8 load with OpaqueCopy forced on. The
                        // finally block restores the caller's setting even when the load throws.
                        bool opaqueCopy = this.OpaqueCopy;
                        try
                        {
                            this.OpaqueCopy = true;
                            LoadInternalBiff(fileName, fillSheets);
                        }
                        finally
                        {
                            this.OpaqueCopy = opaqueCopy;
                        }
                        break;
                    }

                case FileFormat.Biff8:
                    LoadInternalBiff(fileName, fillSheets);
                    break;
            }
        }

        /// <summary>
        /// Save XLSheet instance into file (format is determined by the file extension)
        /// </summary>
        /// <param name="fileName">file to save into</param>
        public void Save(string fileName)
        {
            this.Save(fileName, GetFileFormat(fileName));
        }

        /// <summary>
        /// Save XLSheet localData into file
        /// </summary>
        /// <param name="fileName"> name of file to save into</param>
        /// <param name="format"> see <see cref="C1.ZenraFen.FileFormat"/></param>
        public void Save(string fileName, FileFormat format)
        {
            // Limits are checked for the target format before FileFormat is changed or anything is
            // written, so a workbook that is too large leaves no partial file behind.
            if (this.CheckLimits(format))
            {
                this.FileFormat = format;
                switch (format)
                {
                    case FileFormat.Csv:
                        if (this.Sheets.Count > 0)
                            this.Sheets[0].SaveCsv(fileName);
                        break;
                    case FileFormat.OpenXml:
                    case FileFormat.OpenXmlTemplate:
                    case FileFormat.OpenXmlMacro:
                        SaveInternalOpenXml(fileName);
                        break;

                    case FileFormat.OpaqueBiff8:
                        {
                            bool opaqueCopy = this.OpaqueCopy;
                            try
                            {
                                this.OpaqueCopy = true;
                                this.SaveInternalBiff(fileName);
                            }
                            finally
                            {
                                // Restores OpaqueCopy in a finally block, so a failed save does
                                // not leave the workbook in copy mode.
                                this.OpaqueCopy = opaqueCopy;
                            }
                        }
                        break;

                    case FileFormat.Biff8:
                        this.SaveInternalBiff(fileName);
                        break;
                }
            }
        }

        /// <summary>
        /// Load XLSheet instance from stream
        /// </summary>
        /// <param name="stream"> stream to load from</param>
        public void Load(Stream stream)
        {
            // A stream has no extension to look at, so the overloads without a format assume
            // BIFF8.
            Load(stream, FileFormat.Biff8, true);
        }

        public void Load(Stream stream, bool fillSheets)
        {
            Load(stream, FileFormat.Biff8, fillSheets);
        }

        /// <summary>
        /// Load XLSheet instance from stream
        /// </summary>
        /// <param name="stream"> stream to load from</param>
        /// <param name="format"> see <see cref="C1.ZenraFen.FileFormat"/></param>
        public void Load(Stream stream, FileFormat format)
        {
            Load(stream, format, true);
        }

        public void Load(Stream stream, FileFormat format, bool fillSheets)
        {
            switch (format)
            {
                case FileFormat.Csv:
                    if (this.Sheets.Count > 0)
                        this.Sheets[0].LoadCsv(stream);
                    break;
                case FileFormat.OpenXml:
                case FileFormat.OpenXmlTemplate:
                case FileFormat.OpenXmlMacro:
                // For streams, any format that has no case here, OpaqueBiff8 included, is read as
                // OpenXML.
                default:
                    LoadInternalOpenXml(stream, fillSheets);
                    break;

                case FileFormat.Biff8:
                    LoadInternalBiff(stream, fillSheets);
                    break;
            }
        }

        /// <summary>
        /// Save XLSheet instance into stream (using BIFF8 format)
        /// </summary>
        /// <param name="stream">Stream to save into</param>
        public void Save(Stream stream)
        {
            Save(stream, FileFormat.Biff8);
        }

        /// <summary>
        /// Save XLSheet localData into stream
        /// </summary>
        /// <param name="stream">Stream to save into</param>
        /// <param name="format"> see <see cref="C1.ZenraFen.FileFormat"/></param>
        public void Save(Stream stream, FileFormat format)
        {
            if (this.CheckLimits(format))
            {
                this.FileFormat = format;
                switch (format)
                {
                    case FileFormat.Csv:
                        if (this.Sheets.Count > 0)
                            this.Sheets[0].SaveCsv(stream);
                        break;
                    case FileFormat.OpenXml:
                    case FileFormat.OpenXmlTemplate:
                    case FileFormat.OpenXmlMacro:
                    // As with loading, formats that have no case of their own are written as
                    // OpenXML.
                    default:
                        SaveInternalOpenXml(stream);
                        break;

                    case FileFormat.Biff8:
                        this.SaveInternalBiff(stream);
                        break;
                }
            }
        }

        internal long FileLength { get; set; }

        /// <summary>
        /// Convert pix to twips
        /// </summary>
        /// <param name="pix"> input value in pixels</param>
        /// <returns> output value in twips</returns>
        public static int PixelsToTwips(double pix)
        {
             System.Drawing.PointF dpi = GetDpi();
             // Uses the cached horizontal DPI. At 96 DPI, 10 pixels become 10 * 1440 / 96 = 150
             // twips, cut down to a whole number.
             return (int)(pix* 1440 / dpi.X);
        }

        /// <summary>
        /// Convert twips to pixels
        /// </summary>
        /// <param name="twip"> input value in pixels</param>
        /// <returns> output value in twips</returns>
        public static int TwipsToPixels(double twip)
        {
            System.Drawing.PointF dpi = GetDpi();
            // The inverse of PixelsToTwips: at 96 DPI, 150 twips become 10 pixels.
            return (int)(twip / 1440 * dpi.X);
        }

        /// <summary>
        /// The static cache is shared by every workbook in the process. Empty means it has not been
        /// measured yet.
        /// </summary>
        private static System.Drawing.PointF _dpi = System.Drawing.PointF.Empty;
        private static System.Drawing.PointF GetDpi()
        {
            // Measures once, through a temporary WinForms control's Graphics, and returns the
            // cached value on every later call.
            if (_dpi.X == 0)
            {
                using (System.Windows.Forms.Control c = new System.Windows.Forms.Control())
                    using (System.Drawing.Graphics g = c.CreateGraphics())
                {
                    _dpi = new System.Drawing.PointF(g.DpiX, g.DpiY);
                }
            }
            return _dpi;
        }

        /// <summary>
		/// Create copy (clone) of this object
        /// </summary>
        /// <returns></returns>
        object System.ICloneable.Clone()
        {
            return this.Clone();
        }

        public BelbeNix Clone()
        {
            // MemberwiseClone copies references, so the string table, formats, palette list, image
            // lists, color schemas and opaque records stay shared with the original. Only styles,
            // fonts and sheets are replaced below.
            BelbeNix r = (BelbeNix)this.MemberwiseClone();

            r._styles = new XLStyleList();

            // Create styles
            foreach (XLStyle st in _styles)
            {
                // Each style is cloned with the new workbook as its owner, so changes made to the
                // copy's styles do not reach the original.
                r._styles.Add(st.Clone(r));
            }

            // Create fonts
            r._fonts = new XLFontList();

            // Create the sheets
            r._sheets = this.Sheets.Clone(r);

            // The clone starts with an empty font list and sheets cloned against the new workbook.
            return r;
        }
        #endregion

        internal string vbaCodeName { get; set; }
        internal Guid vbaCodeGuid { get; set; }
        internal byte[] vbaCodeData { get; set; }

        /// <summary>
        /// Reset all internal data in BelbeNix
        /// </summary>
        internal void Reset()
        {
            // A new shared string table replaces the old one. Loading and saving expect this table
            // to start empty before they fill it.
            _sst = new SharedStringTable(this); // table of shared strings
            _styles = new XLStyleList();
            _nStyles = new List<BiffRecordStyle>(); 
            _images = new List<Image>();
            _hfImages = new List<Image>();
            _linkTable = null;
            _opaqueTable = null;
            _charts = new List<OpaqueRecordList>();
            // The sheet collection must be replaced before DefaultFont is set below, because the
            // setter enumerates Sheets to rescale column widths; at this point the new collection
            // is still empty.
            _sheets = new XLSheetCollection(this);
            _calcMode = CalculationMode.Auto;
            _use1904DateSystem = false;

            // Going through the property measures the font again and resets _twipsPerChar.
            DefaultFont = new Font("Arial", 10);

            //* Add formats

            _formats = new Dictionary<Int16,string>();
            IDictionary formats = BuiltInFormats.GetFormats();
            foreach (Int16 key in formats.Keys) 
            {
                _formats[key] = (string)formats[key];
            }

            // add fonts

            _fonts = new XLFontList();
            // After a reset the default font is font index 0. StartLoad clears this list again, so
            // that the first FONT record read from a file takes index 0.
            _fonts.Add(_defaultFont);
            // An empty schema set makes ColorSchemaName return "Office" and makes every color
            // lookup use the default schema.
            _colorSchemas = new Dictionary<string, Color[]>();

            vbaCodeName = string.Empty;
            vbaCodeGuid = Guid.Empty;
            vbaCodeData = null;
        }

        /// <summary>
        /// Convert width in chars to twips
        /// </summary>
        internal int TwipsPerChar
        {
            get
            {
                return _twipsPerChar;
            }
        }

        internal int CharsToTwips(int value)
        {
            System.Drawing.PointF dpi = GetDpi();
            // Converts a character count to twips through the maximum digit width in pixels. With
            // 105 twips per char at 96 DPI, mdw ≈ 1.458, and 8 chars give (2048 - 87) / 256 *
            // 1.458 ≈ 11.17. That truncates to 11 pixels, and 11 * 15 gives 165 twips.
            float mdw = TwipsPerChar / 72.0f;
            return (int)((int)((256f * value - (int)(128 / mdw)) / 256 * mdw) * (1440 / dpi.X));
        }

        internal int TwipsToChars(int value)
        {
            System.Drawing.PointF dpi = GetDpi();
            float mdw = TwipsPerChar / 72.0f;
            // The inverse of CharsToTwips with the same mdw. With the numbers above, 165 twips
            // give 165 * 96 / 1.458 / 1440 ≈ 7.54, plus 0.75 * 1.458 ≈ 1.09, which truncates to 8
            // chars.
            return (int)((value * dpi.X / mdw) / 1440 + 0.75 * mdw);
        }

        /// <summary>
        /// Raise an exception
        /// </summary>
        /// <param name="msg">Exception message</param>
        internal static void Throw(string msg)
        {
            Throw(msg, false);
        }

        /// <summary>
        /// Raise an exception
        /// </summary>
        /// <param name="msg">Exception message</param>
        /// <param name="badArgument">the problem is with incorrect argument value...</param>
        internal static void Throw(string msg, bool badArgument)
        {
            // Bad arguments raise ArgumentException. Anything else, such as damaged file content,
            // raises FormatException.
            if (badArgument)
                throw new ArgumentException(msg);
            else
                throw new FormatException(msg);
        }

        /// <summary/>
        internal static int GetCodePage(System.Globalization.CultureInfo ci)
        {
            return ci.TextInfo.ANSICodePage;
        }

        /// <summary>
        /// Returns Color from given index using current Palette.
        /// </summary>
        internal Color ColorFromIndex(int index)
        {
            // The SystemColors properties are tried only until one access throws
            // UnauthorizedAccessException. After that _noAccess skips straight to the fixed colors
            // below.
            if (!_noAccess)
            {
                try
                {
                    // Indexes 64, 65, 32767 and 80 map to the Window, WindowFrame, WindowText and
                    // Info system colors.
                    if (index == 64)
                        return SystemColors.Window;

                    if (index == 65)
                        return SystemColors.WindowFrame;

                    if (index == 32767)
                        return SystemColors.WindowText;

                    if (index == 80)
                        return SystemColors.Info;
                }
                catch (UnauthorizedAccessException)
                {
                    _noAccess = true;
                }
            }

            // Fixed fallback values for the same four indexes, used when system colors cannot be
            // read.
            if (index == 64)
                return XLStyle.GetSysColor(System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
            if (index == 65)
                return XLStyle.GetSysColor(System.Drawing.Color.FromArgb(0xFF, 0x00, 0x41, 0x7F));
            if (index == 32767)
                return XLStyle.GetSysColor(System.Drawing.Color.FromArgb(0xFF, 0x00, 0x00, 0x00));
            if (index == 80)
                return XLStyle.GetSysColor(System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xE0));
            // Index 0 gives fully transparent white rather than the palette's first entry.
            if (index == 0)
            {
                return Color.FromArgb(0x00, 255, 255, 255); // transparent
            }

            // Each Palette access copies the list. Palette entries are stored with alpha 0, so the
            // alpha is set to 255 here to return opaque colors.
            if (Palette != null && index < Palette.Length)
            {
                return System.Drawing.Color.FromArgb(0xFF, Palette[index].R, Palette[index].G, Palette[index].B);
            }

            // Indexes beyond the palette, and every index when the palette is empty, use XLStyle's
            // standard color table.
            return XLStyle.ColorFromIndex(index);
        }

        /// <summary>
        /// Returns index from given color using current Palette.
        /// </summary>
        internal Int16 IndexFromColor(System.Drawing.Color color)
        {
            // The system color checks mirror those in ColorFromIndex, so system colors round-trip
            // through the same indexes.
            if (color == SystemColors.Window)
                return 64;
            if (color == SystemColors.WindowFrame)
                return 65;
            if (color == SystemColors.WindowText)
                return 32767;
            if (color == SystemColors.Info)
                return 80;
            // Transparent colors are written as index 64, the same index used for the Window
            // color.
            if (XLStyle.IsTransparent(color))
                return 64;

            // The palette is searched only when it holds custom entries beyond the eight base
            // colors. The search runs from the end, so when two entries are the same the higher
            // index wins. Alpha is ignored.
            if (Palette != null && Palette.Length > 8)
            {
                for (int i = Palette.Length - 1; i >= 0; i--)
                {
                    if (color.R == Palette[i].R && color.G == Palette[i].G && color.B == Palette[i].B)
                        return (short)i;
                }
            }

            // Colors that are not in the palette get the nearest standard index from XLStyle.
            return XLStyle.IndexFromColor(color);
        }

        internal void ApplyPalette(Color[] palette, bool exist)
        {
            _palette.Clear();

            // Null or empty input leaves the palette empty. Palette then returns an empty array
            // and ColorFromIndex uses standard colors. In this case styles are not remapped.
            if (palette == null || palette.Length == 0)
            {
                // default colors should be used
                return;
            }

            // The eight base colors have alpha 0, like colors read from a PALETTE record, so the
            // equality test below compares like with like.
            List<Color> defaultcolors = new List<Color>();
            defaultcolors.Add(Color.FromArgb(0x00, 0, 0, 0));
            defaultcolors.Add(Color.FromArgb(0x00, 255, 255, 255));
            defaultcolors.Add(Color.FromArgb(0x00, 255, 0, 0));
            defaultcolors.Add(Color.FromArgb(0x00, 0, 255, 0));
            defaultcolors.Add(Color.FromArgb(0x00, 0, 0, 255));
            defaultcolors.Add(Color.FromArgb(0x00, 255, 255, 0));
            defaultcolors.Add(Color.FromArgb(0x00, 255, 0, 255));
            defaultcolors.Add(Color.FromArgb(0x00, 0, 255, 255));

            // With exist set, the input is used as it is only when its first eight entries equal
            // the base colors. A shorter or different input gets the base colors put in front of
            // it.
            if (exist)
            {
                for (int i = 0; i < defaultcolors.Count; i++)
                {
                    if (i >= palette.Length || defaultcolors[i] != palette[i])
                    {
                        exist = false;
                        break;
                    }

                }
            }
            // A loaded PALETTE record passes exist = false, so its entries always start at
            // position 8. This matches the save code, which writes entries from position 8 onward.
            if (!exist)
                _palette.AddRange(defaultcolors);
            _palette.AddRange(palette);

            // Each style color that exactly equals the standard color for its index is replaced by
            // the palette color at that index. Colors that were set to some other value, and
            // transparent ones, are kept.
            foreach (XLStyle style in _styles)
            {
                if (!XLStyle.IsTransparent(style.ForeColor))
                {
                    Int16 index = XLStyle.IndexFromColor(style.ForeColor);
                    if (style.ForeColor == XLStyle.ColorFromIndex(index))
                    {
                        style.ForeColor = ColorFromIndex(index);
                    }
                }
                if (!XLStyle.IsTransparent(style.BackColor))
                {
                    Int16 index = XLStyle.IndexFromColor(style.BackColor);
                    if (style.BackColor == XLStyle.ColorFromIndex(index))
                    {
                        // BackColor and PatternColor are written to their fields directly, while
                        // ForeColor goes through its property.
                        style._backColor = ColorFromIndex(index);
                    }
                }
                if (!XLStyle.IsTransparent(style.PatternColor))
                {
                    Int16 index = XLStyle.IndexFromColor(style.PatternColor);
                    if (style.PatternColor == XLStyle.ColorFromIndex(index))
                    {
                        style._patternColor = ColorFromIndex(index);
                    }
                }
            }
        }

        private static FileFormat GetFileFormat(string fileName)
        {

            // The extension is compared in lower case. ".zip" counts as OpenXML. Any other
            // extension, or none, means BIFF8.
            switch (Path.GetExtension(fileName).ToLower())
            {
                case ".csv":
                    return FileFormat.Csv;
                case ".xlsx":
                case ".zip":
                    return FileFormat.OpenXml;
                case ".xlsm":
                    return FileFormat.OpenXmlMacro;
                case ".xltx":
                    return FileFormat.OpenXmlTemplate;

                default:
                    return FileFormat.Biff8;
            }
        }

        private void LoadInternalBiff(string fileName, bool fillSheets)
        {
            // read from stream
            try
            {
                // BIFF8 files are loaded under Excel2003 limits, which stay in effect after the
                // load.
                this.CompatibilityMode = CompatibilityMode.Excel2003;
                using (C1OleStorage stg = C1OleStorage.Open(fileName))
                    this.LoadFromStg(stg, fillSheets);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // The same not-found COM code that LoadFromStg handles. Here it is reported as an
                // invalid format only when the file exists; otherwise the original COMException is
                // rethrown.
                if (ex.ErrorCode == -2147287038 && System.IO.File.Exists(fileName))
                {
                    Throw(Strings.InvalidFileFormat);
                }
                throw;
            }
        }

        private void LoadInternalBiff(Stream stream, bool fillSheets)
        {
            // read from stream
            this.CompatibilityMode = CompatibilityMode.Excel2003;
            using (C1OleStorage stg = C1OleStorage.Open(stream))
                this.LoadFromStg(stg, fillSheets);
        }

        private void LoadInternalOpenXml(string fileName, bool fillSheets)
        {
            // read from stream
            this.CompatibilityMode = CompatibilityMode.Excel2007;
            OpenXmlReader reader = new OpenXmlReader(this);
            reader.Load(fileName, fillSheets);
        }

        private void LoadInternalOpenXml(Stream stream, bool fillSheets)
        {
            // read from stream
            this.CompatibilityMode = CompatibilityMode.Excel2007;
            OpenXmlReader reader = new OpenXmlReader(this);
            reader.Load(stream, fillSheets);
        }

        /// <summary>
        /// Write bytes from storage into stream
        /// </summary>
        /// <param name="stg">The storage</param>
        private void LoadFromStg(C1OleStorage stg, bool fillSheets)
        {
            // Init temp variables
            this.StartLoad();

            // Read content of stream into Stream
            try
            {
                // Reads the main BIFF stream. StartLoad has already emptied the tables that the
                // records fill by index.
                using (C1OleStream oleStream = stg.OpenStream("Workbook"))
                {
                    this.LoadFromStgStream(oleStream, fillSheets);
                }
            }
            catch (System.Runtime.InteropServices.COMException comex)
            {
                // The error code is STG_E_FILENOTFOUND, so a storage without a "Workbook" stream
                // is retried under the name "BOOK". Other COM errors go on to the caller.
                if (comex.ErrorCode == -2147287038)
                {
                    // STG_E_FILENOTFOUND
                    using (C1OleStream oleStream = stg.OpenStream("BOOK"))
                    {
                        this.LoadFromStgStream(oleStream, fillSheets);
                    }
                }
                else
                    throw;
            }

            // load XML map
            if (fillSheets && _xmlMapInfo != null)
            {
                // Only entered when the globals contained the XML map marker record, which set
                // _xmlMapInfo to an empty string, and when the sheets are being filled.
                try
                {
                    using (C1OleStream oleStream = stg.OpenStream("XML"))
                    using (StreamReader reader = new StreamReader(oleStream, Encoding.UTF8))
                    {
                        StringBuilder sb = new StringBuilder();
                        // Lines are appended until the accumulated text parses as a complete XML
                        // document. Errors whose message starts with "Unexpected " mean the text
                        // is still incomplete, until the stream ends. Any other error becomes a
                        // COMException, which the outer handler turns into a dropped map.
                        while (true)
                        {
                            string line = reader.ReadLine();
                            sb.Append(line);
                            XmlDocument doc = new XmlDocument();
                            try
                            {
                                doc.LoadXml(sb.ToString());
                                break;
                            }
                            catch (XmlException ex)
                            {
                                if (line == null || !ex.Message.StartsWith("Unexpected "))
                                {
                                    throw new COMException();
                                }
                            }
                        }
                        // The whole accumulated text, not just the parsed document, becomes the
                        // map that a BIFF save writes back.
                        _xmlMapInfo = sb.ToString();
                    }
                }
                catch (COMException)
                {
                    // ok
                    _xmlMapInfo = null;
                }
            }

            // Without fillSheets the load tables are kept and IsLoading stays true.
            if (fillSheets)
                FinishLoad();
        }

        /// <summary>
        /// Open read stream and read BIFF records
        /// </summary>
        /// <param name="stream">stream to read from</param>
        private void LoadFromStgStream(Stream stream, bool fillSheets)
        {
            // Reads BIFF records one at a time. Each Read moves to the next record and sets Code
            // and Size.
            BiffReader br = new BiffReader(stream, this.FileLength);
            br.Read();

            // The globals substream must open with a BOF record of stream type GLOBALS in the
            // Excel 97 layout. Anything else raises FormatException.
            if (br.Code != BiffCode.BOF)
                Throw(Strings.InvalidFileFormat);

            BiffRecordBOF bof = new BiffRecordBOF(br);
            if (bof.StreamType != StreamType.GLOBALS || !bof.IsExcel97)
                Throw(Strings.InvalidFileFormat);

            // These hold the sixth and seventh WINDOW1 values. They are applied only after the
            // sheets are loaded, because the sheet collection is still growing during this loop.
            int firstSheetIndex = 0;
            int formSheetIndex = -1;

            while (true)
            {
                br.Read();
                if (br.Code == BiffCode.EOF)
                    break;
                switch (br.Code)
                {
                    case BiffCode.FILEPASS:
                        // Encrypted workbooks are not read at all.
                        throw new FileLoadException(Strings.FilePasswordProtected);

                    case BiffCode.WRITEACCESS:
                        // The author is read only when the record has the expected size, the
                        // stored length fits inside it and the options byte is zero. The reader is
                        // then rewound to read the full string, and the trailing padding is
                        // trimmed.
                        if (br.Size == 112)
                        {
                            // correct size expected
                            Int16 length = br.ReadInt16();
                            byte options = br.ReadByte();
                            if (length < br.Size)
                            {
                                if (options == 0)
                                {
                                    br.Position = 0;
                                    _author = br.ReadString().TrimEnd();
                                }
                            }
                        }
                        break;

                    case BiffCode.WINDOW1:
                        br.ReadInt16();       // flags
                        br.ReadInt16();       // left UI
                        br.ReadInt16();       // top UI
                        br.ReadInt16();       // width UI
                        br.ReadInt16();       // height UI
                        // Read in the same order SaveToStgStream writes them: the first value goes
                        // to the selected sheets, and the second becomes Sheets.FirstIndex.
                        formSheetIndex = br.ReadInt16();     // first displayed sheet
                        firstSheetIndex = br.ReadInt16();    // selected sheet
                        break;

                    // Read the fonts
                    case BiffCode.FONT:
                        XLFont font = new XLFont(br);
                        _fonts.Add(font);

                        // hack for Excel bug
                        if (_fonts.Count == 5)
                            _fonts.Add(font);
                        break;

                    // Read the cell XF localData
                    case BiffCode.XF:
                        XLStyle style = new XLStyle(this, br);
                        _styles.Add(style);
                        // default cell style is in the first XF record
                        if (_styles.Count == 1)
                        {
                            var st = _styles[0];
                            DefaultFont = st.Font;
                        }
                        break;

                    // Read the Shared String Table
                    case BiffCode.SST:
                        _sst.Load(br);
                        break;

                    // Load the sheets
                    case BiffCode.BOUNDSHEET:
                        // BOUNDSHEET records that are not worksheets are dropped here. Their
                        // substreams are never read as sheets.
                        XLSheet sheet = new XLSheet(this, br);
                        if (sheet.IsWorkSheet)
                            _sheets.Add(sheet);
                        break;

                    case BiffCode.FORMAT:
                        Int16 id = br.ReadInt16();
                        string format = br.ReadString();
                        // A FORMAT record with a built-in id replaces the built-in text for this
                        // workbook.
                        _formats[id] = format;
                        break;

                    case BiffCode.STYLE:
                        BiffRecordStyle biffStyle = new BiffRecordStyle(br);
                        _nStyles.Add(biffStyle);
                        break;

                    case BiffCode.DATEMODE:
                        _use1904DateSystem = br.ReadInt16() == 1;
                        break;

                    case BiffCode.SUPBOOK:
                        br.ReadInt16(); // count of sheets on import workbook

                        // Only the sheet count is read; a short record also gives up one more
                        // value. Nothing from SUPBOOK is kept.
                        if (br.Size <= 4)
                            br.ReadInt16(); // flag of added sheet, virtual workbook
                        break;

                    // embedded substream
                    case BiffCode.BOF:
                        bof = new BiffRecordBOF(br);
                        OpaqueRecordList chart = null;
                        // A chart substream that sits inside the globals has all its records
                        // stored as a new chart list. Any other substream type is skipped record
                        // by record until its EOF.
                        if (bof.StreamType == StreamType.CHART)
                        {
                            chart = new OpaqueRecordList();
                            _charts.Add(chart);
                        }
                        while (br.Code != BiffCode.EOF)
                        {
                            if (chart != null)
                                chart.Read(br);
                            else
                                br.Read();
                        }
                        break;

                    case BiffCode.EXTERNSHEET:
                    case BiffCode.EXTERNNAME:
                    case BiffCode.XCT:
                    case BiffCode.CRN:
                        // Link records are kept as raw records so they can be written back.
                        // LinkTableCorrect removes entries that point at sheets that do not exist.
                        if (_linkTable == null)
                        {
                            _linkTable = new OpaqueRecordList();
                        }
                        _linkTable.Read(br);
                        break;
                    case BiffCode.MSODRAWINGGROUP:
                    case BiffCode.MSODRAWINGEX:
                    case BiffCode.BOOKEXT:
                    case BiffCode.MSODRAWINGSELECTION:
                    case BiffCode.EXCEL9FILE:
                    case BiffCode.RECALCID:
                    case BiffCode.UNK_XML_BOOK_2:
                        // This record marks that the storage has an "XML" stream. The empty string
                        // tells LoadFromStg to read it.
                        if (br.Code == BiffCode.UNK_XML_BOOK_2)
                        {
                            _xmlMapInfo = string.Empty;
                        }
                        if (_opaqueTable == null)
                        {
                            _opaqueTable = new OpaqueRecordList();
                        }
                        _opaqueTable.Read(br);
                        break;

                    case BiffCode.NOTE:
                    case BiffCode.MSODRAWING:
                    case BiffCode.TXO:
                    case BiffCode.NAME:
                    case BiffCode.NAMECOMMENT:
                    case BiffCode.OBJ:
                    case BiffCode.FILTERMODE:
                        // should be unparsed/unsupported
                        break;

                    case BiffCode.PALETTE:
                        List<Color> loadedPalette = new List<Color>();
                        UInt16 pC = br.ReadUInt16();
                        // Normal layout: a 16-bit count followed by 4 bytes per color (red, green,
                        // blue and one byte that is skipped). The colors get alpha 0.
                        if (br.Size >= 4 * pC + 2)
                        {
                            for (int size = 0; size < pC; size++)
                            {
                                loadedPalette.Add(Color.FromArgb(0x00, br.ReadByte(), br.ReadByte(), br.ReadByte()));
                                br.ReadByte();
                            }
                        }
                        else
                        {
                            // Horrible, but appears to match Excel's behaviour, even in cases which don't 
                            // seem to make sense.
                            // Excel appears to be truncating the last color to fit in the specified bytes.
                            //    (also the indexes are reversed)
                            //
                            // No documentation for this behaviour, found by trial and error.

                            BitArray bits = new BitArray(br.ReadBytes(br.Size - 2));

                            for (int i = 0; i < pC; i++)
                            {
                                // Short layout: each color is a 6-bit index packed into the
                                // record, with the most significant bit at position p. BitArray
                                // numbers bits from the lowest bit of each byte. For example, bits
                                // p..p+5 = 1,0,0,0,0,1 give 0x20 + 1 = 33, which is then looked up
                                // through ColorFromIndex.
                                int p = i * 6;
                                int ci = 0;
                                if (bits.Get(p + 5)) ci += 1;
                                if (bits.Get(p + 4)) ci += 2;
                                if (bits.Get(p + 3)) ci += 4;
                                if (bits.Get(p + 2)) ci += 8;
                                if (bits.Get(p + 1)) ci += 0x10;
                                if (bits.Get(p)) ci += 0x20;
                                loadedPalette.Add(this.ColorFromIndex(ci));
                            }
                        }
                        // exist = false always puts the eight base colors in front of the loaded
                        // colors.
                        ApplyPalette(loadedPalette.ToArray(), false);
                        break;
                }
            }

            // Parse Opaque biff-records
            OpaqueAnalyze();

            // Read the sheets
            List<XLSheet> charts = new List<XLSheet>();
            // Each sheet finds its own substream type in the same stream. Only worksheets are
            // loaded into cells, and only when fillSheets is set.
            foreach (XLSheet sheet in _sheets)
            {
                StreamType type = sheet.GetStreamType(stream);
                switch (type)
                {
                    case StreamType.SHEET:
                        if (fillSheets)
                            sheet.Load(stream, this.FileLength);
                        break;
                    case StreamType.CHART:
                        if (fillSheets)
                            ReadChart(sheet, stream);
                        // Chart sheets and other non-worksheet substreams are collected and
                        // removed after the loop, because the collection cannot change while it is
                        // being enumerated.
                        charts.Add(sheet);
                        break;
                    default:
                        charts.Add(sheet);
                        break;
                }
            }
            foreach (XLSheet sheet in charts)
            {
                this._sheets.Remove(sheet);
            }
            // Runs after the chart sheets are removed, so link entries are checked against the
            // final sheet count.
            LinkTableCorrect();

            if (formSheetIndex >= 0)
                Sheets.AddSelected(formSheetIndex);
            Sheets.FirstIndex = firstSheetIndex;
        }

        private void ReadChart(XLSheet sheet, Stream stream)
        {
            // Each chart sheet gets its own record list, read from the sheet's offset up to its
            // EOF record. A substream that does not start with BOF raises FormatException.
            OpaqueRecordList opaqueTable = new OpaqueRecordList();
            _charts.Add(opaqueTable);
            stream.Position = sheet._offset;
            BiffReader chartReader = new BiffReader(stream, -1);
            chartReader.Read();
            if (chartReader.Code != BiffCode.BOF)
                Throw(Strings.InvalidFileFormat);
            while (true)
            {
                opaqueTable.Read(chartReader);
                chartReader.Read();
                if (chartReader.Code == BiffCode.EOF)
                    break;
            }
        }

        private void LinkTableCorrect()
        {
            if (_linkTable == null)
            {
                return;
            }
            for (int i = 0; i < _linkTable.Count; i++)
            {
                if (_linkTable[i].Code == BiffCode.XCT)
                {
                    byte[] buf = _linkTable[i].Buffer;
                    // The first two bytes form a little-endian 16-bit count. Values above 32767
                    // are read as a negative 16-bit number and replaced by its magnitude, so
                    // 0xFFFE gives 2.
                    int ccrn = (buf[1] << 8) + buf[0];
                    if (ccrn > 32767)
                    {
                        // From big-endian to little-endian
                        ccrn = 0xFFFF - ccrn + 1;
                    }

                    // The index of the first sheet referenced, from bytes 2 and 3.
                    int itabFirst = (buf[3] << 8) + buf[2];

                    // Drops the XCT record when it points past the last sheet or holds no CRN
                    // records, together with up to that many CRN records that follow it.
                    if (itabFirst < 0 || itabFirst >= Sheets.Count || ccrn == 0)
                    {
                        // Remove the link
                        _linkTable.RemoveAt(i);

                        // Remove CRNs as well
                        for (; ccrn > 0 && _linkTable[i].Code == BiffCode.CRN; ccrn--)
                        {
                            _linkTable.RemoveAt(i);
                        }

                        // Stepping back one place makes the loop look again at the record that has
                        // just moved into position i.
                        i--;
                    }
                }
            }
        }


        /// <summary>
        /// Init variables before loading data
        /// </summary>
        internal void StartLoad()
        {
            _loading = true;
            // Reset puts defaults back (Arial font, built-in formats, one empty sheet collection).
            // The lists are then emptied so that the file's FONT, XF and STYLE records start at
            // index 0.
            Reset();
            // clear data
            _fonts.Clear();
            _sst.Clear();
            _styles.Clear();
            _nStyles.Clear();
        }

        /// <summary>
        /// Finish loading - clear all variables containes only load data
        /// </summary>
        internal void FinishLoad()
        {
            // The first XF record is the default cell style. A file without XF records uses a new
            // style for this workbook.
            var defStyle = _styles.Count > 0 ? _styles[0] : new XLStyle(this);

            this.DefaultFont = defStyle.Font;
            // The font object is set again after the setter, so the default font becomes the
            // style's own XLFont instance, which cells loaded with that style share.
            this._defaultFont = defStyle._font;
            // finish loading
            _fonts.Clear();
            // Formats are cleared as well. StartSave rebuilds them from the built-ins, and loaded
            // sheets hold their format strings in their styles.
            _formats.Clear();
            _sst.Clear();
            _styles.Clear();
            _nStyles.Clear();
            _loading = false;
        }

        internal void OpaqueCreate()
        {
            if (_opaqueTable == null)
            {
                _opaqueTable = new OpaqueRecordList();
            }
            // Outside OpaqueCopy mode the workbook-level drawing records are regenerated from the
            // current content. A list that ends up empty is set to null, so SaveToStgStream writes
            // nothing for it.
            if (!OpaqueCopy)
            {
                OpaqueCreator creator = new OpaqueCreator(_opaqueTable, this);
                creator.Create();
                if (_opaqueTable.Count == 0)
                {
                    _opaqueTable = null;
                }
            }
        }

        internal void OpaqueAnalyze()
        {
            // Parses the kept records into workbook objects only when they are not just being
            // copied and at least one was read.
            if (!OpaqueCopy && _opaqueTable != null && _opaqueTable.Count > 0)
            {
                OpaqueParser parser = new OpaqueParser(_opaqueTable, this);
                parser.Parse();
            }
        }

        /// <summary>
        /// Write bytes from localData into storage
        /// </summary>
        /// <param name="fileName">The file to save into</param>
        private void SaveInternalBiff(string fileName)
        {
            // StartSave builds the font, format, style and string tables that SaveToStgStream
            // writes; FinishSave clears them again at the end.
            this.StartSave(null);

            using (C1OleStorage stg = C1OleStorage.Create(fileName))
            {
                // Open chunk as stream

                using (C1OleStream oleStream = stg.CreateStream("Workbook"))
                {
                    // The Workbook stream is written under Excel2003 limits. The caller's mode is
                    // put back afterwards.
                    CompatibilityMode compatibilityMode = this.CompatibilityMode;
                    this.CompatibilityMode = CompatibilityMode.Excel2003;
                    // Write localData into oleStream
                    this.SaveToStgStream(oleStream);

                    this.CompatibilityMode = compatibilityMode;
                }

                // The XML map is written only when there is map text, so the empty "marker only"
                // state writes no stream.
                if (!string.IsNullOrEmpty(_xmlMapInfo))
                {
                    using (C1OleStream oleStream = stg.CreateStream("XML"))
                    {
                        byte[] xmlMap = Encoding.UTF8.GetBytes(_xmlMapInfo);
                        oleStream.Write(xmlMap, 0, xmlMap.Length);
                    }
                }
            }

            this.FinishSave();
        }

        private void SaveInternalBiff(Stream stream)
        {
            this.StartSave(null);

            using (C1OleStorage stg = C1OleStorage.Create(stream))
            {

                // Open chunk as stream
                using (C1OleStream oleStream = stg.CreateStream("Workbook"))
                {
                    CompatibilityMode compatibilityMode = this.CompatibilityMode;
                    this.CompatibilityMode = CompatibilityMode.Excel2003;
                    // Write localData into oleStream
                    this.SaveToStgStream(oleStream);

                    this.CompatibilityMode = compatibilityMode;
                }

                if (!string.IsNullOrEmpty(_xmlMapInfo))
                {
                    using (C1OleStream oleStream = stg.CreateStream("XML"))
                    {
                        byte[] xmlMap = Encoding.UTF8.GetBytes(_xmlMapInfo);
                        oleStream.Write(xmlMap, 0, xmlMap.Length);
                    }
                }
            }

            this.FinishSave();
        }

        private void SaveInternalOpenXml(string fileName)
        {
            OpenXmlWriter writer = new OpenXmlWriter(this);
            // StartSave fills the writer's Prepares list with one entry per sheet, holding used
            // bounds, per-row column extremes and page breaks, before Save runs.
            this.StartSave(writer.Prepares);
            writer.Save(fileName);
            this.FinishSave();
        }

        private void SaveInternalOpenXml(Stream stream)
        {
            OpenXmlWriter writer = new OpenXmlWriter(this);
            this.StartSave(writer.Prepares);
            writer.Save(stream);
            this.FinishSave();
        }

        private void SaveToStgStream(Stream stream)
        {
            // Repeats the StartSave check because this method writes the sheet catalog and needs
            // at least one sheet.
            if (Sheets.Count == 0)
                Throw(Strings.CannotSaveEmptyBook, true);

            BiffWriter wr = new BiffWriter(stream, -1);
            BiffRecordBOF bof = new BiffRecordBOF(StreamType.GLOBALS);

            bof.Save(wr);

            // author's name
            if (_author != null && _author.Length > 0)
            {
                // author
                wr.Open(BiffCode.WRITEACCESS);
                wr.Write(_author);
                // Pads the author with spaces up to 109 characters, so the record has a fixed size
                // whatever the name length.
                for (int l = _author.Length; l < 109; l++)
                    wr.Write((byte)0x20);
                wr.Close();
            }

            // Write window1
            Int16 firstIndex = (short)Math.Max(0, Sheets.FirstIndex);
            // Hidden sheets are skipped so the first displayed tab is visible.
            for (; firstIndex < Sheets.Count - 1 && !Sheets[firstIndex].Visible; firstIndex++)
            {
            }
            // The selected sheet is never written as lower than the first displayed sheet.
            int selIndex = Math.Max(firstIndex, Sheets.GetSelectedIndex());

            // Apart from the two sheet indexes, every value in this record is a fixed constant.
            wr.Open(BiffCode.WINDOW1);
            wr.Write((Int16)100);       // left UI
            wr.Write((Int16)100);       // top UI
            wr.Write((Int16)9000);      // width UI
            wr.Write((Int16)8000);      // height UI
            wr.Write((Int16)0x0038);    // bits
            wr.Write((Int16)selIndex);  // selected sheet
            wr.Write((Int16)firstIndex);  // displayed sheet
            wr.Write((Int16)1);         // selected sheets count
            wr.Write((Int16)600);       // width of tabs
            wr.Close();

            // write fonts and load to collection
            for (int i = 0; i < _fonts.Count; i++)
            {
                // Skips position 4. This matches the load side, which stores the fifth FONT record
                // twice.
                if (i != 4)
                {
                    _fonts[i].Save(wr, this);
                }
            }

            // Save formats
            foreach (Int16 key in _formats.Keys)
            {
                // Only user-defined formats are written; built-in ids below FIRSTUSERFORMAT are
                // left out.
                if (key >= FIRSTUSERFORMAT)
                {
                    wr.Open(BiffCode.FORMAT);
                    wr.Write(key);
                    wr.Write(_formats[key]);
                    wr.Close();
                }
            }

            // Write styles
            foreach (XLStyle style in _styles)
            {
                style.Save(wr);
            }

            foreach (BiffRecordStyle nStyle in _nStyles)
            {
                nStyle.Save(wr);
            }

            // Remembers where the sheet catalog starts, so it can be written again once the sheets
            // have been saved.
            long boundsheetOffset = stream.Position;

            // Save blank catalog
            foreach (XLSheet sheet in _sheets)
            {
                sheet.SaveCatalog(wr);
            }


            // External link records are written only while formulas are being kept.
            if (KeepFormulas && _linkTable != null)
                _linkTable.Save(wr);

            // Only custom entries are written: the count leaves out the eight base colors. Each
            // color is red, green, blue and a zero byte, the same layout the loader reads back.
            if (Palette != null && Palette.Length > 8)
            {
                wr.Open(BiffCode.PALETTE);
                wr.Write((ushort)(Palette.Length - 8));
                for (int i = 8; i < Palette.Length; i++)
                {
                    wr.Write(Palette[i].R);
                    wr.Write(Palette[i].G);
                    wr.Write(Palette[i].B);
                    wr.Write((byte)0);
                }
                wr.Close();
            }

            // The drawing records are regenerated at this point, after all cell pictures have been
            // turned into shapes by StartSave.
            OpaqueCreate();

            if (_opaqueTable != null)
            {
                _opaqueTable.Save(wr);
            }

            wr.Open(BiffCode.SUPBOOK);
            wr.Write((Int16)_sheets.Count);      // count of sheets
            wr.Write((ushort)0x0401);  // count of images + pseudo ref
            wr.Close();

            // sst
            if (SAVESST && _sst.Count > 0)
                _sst.Save(wr);

            wr.Open(BiffCode.EOF);
            wr.Close();

            // Each sheet's substream is written after the globals EOF record.
            foreach (XLSheet sheet in _sheets)
            {
                sheet.Save(stream);
            }
            // Seeks back and writes the catalog again over the placeholder once the sheets are
            // saved, so the entries can carry what sheet.Save recorded. This second write
            // overwrites the same bytes, so it must have the same length as the first.
            stream.Position = boundsheetOffset;
            foreach (XLSheet sheet in _sheets)
            {
                sheet.SaveCatalog(wr);
            }
            // Removes the picture shapes that StartSave created from cell values. A shape is
            // removed when its cell holds that same shape or its image, so saving again does not
            // add the picture twice.
            foreach (XLSheet sheet in _sheets)
            {
                int i = 0;
                while (i < sheet.Shapes.Count)
                {
                    var shape = sheet.Shapes[i];
                    if (shape is XLPictureShape)
                    {
                        var cell = sheet.GetCell(shape.Row, shape.Column);
                        if (cell != null && (cell._value is XLShape && cell._value == shape || cell._value == ((XLPictureShape)shape).Image))
                        {
                            sheet.Shapes.Remove(shape);
                            continue;
                        }
                    }
                    i++;
                }
            }
        }

        private void StartSave(List<OpenXmlWriter.Prepare> prepares)
        {
            // Saving needs at least one sheet and at least one visible sheet. Otherwise
            // ArgumentException is thrown before any table is touched.
            if (Sheets.Count == 0)
                Throw(Strings.CannotSaveEmptyBook, true);

            XLRow row;

            bool hasVisible = false;
            foreach (XLSheet sheet in this.Sheets)
                if (sheet.Visible)
                {
                    hasVisible = true;
                    break;
                }
            if (!hasVisible)
                Throw(Strings.CannotSaveWithoutSheets, true);


            // Formats start again from the built-in set. FinishLoad and FinishSave leave this
            // dictionary empty.
            _formats.Clear();
            IDictionary formats = BuiltInFormats.GetFormats();
            foreach (Int16 key in formats.Keys)
            {
                _formats[key] = (string)formats[key];
            }
            // Five copies of the default font fill positions 0 to 4, so fonts added by styles
            // start at index 5.
            _fonts.Clear();
            _fonts.Add(this._defaultFont);
            _fonts.Add(this._defaultFont);
            _fonts.Add(this._defaultFont);
            _fonts.Add(this._defaultFont);
            _fonts.Add(this._defaultFont);
            _nStyles.Clear();
            _nStyles.Add(new BiffRecordStyle(0xFFFF8010, 3, 0xFF));
            _nStyles.Add(new BiffRecordStyle(0xFFFF8011, 6, 0xFF));
            _nStyles.Add(new BiffRecordStyle(0xFFFF8012, 4, 0xFF));
            _nStyles.Add(new BiffRecordStyle(0xFFFF8013, 7, 0xFF));
            _nStyles.Add(new BiffRecordStyle(0xFFFF8000, 0, 0xFF));
            _nStyles.Add(new BiffRecordStyle(0xFFFF8014, 5, 0xFF));

            // A fixed set of 21 XF records is put first (5, then 10 from the loop, then 1, then
            // 5). GetStyleIndex therefore gives the first cell style index 21.
            _styles.Clear();
            _styles.Add(new XLStyle(this, 0, 0, 0xFFF5, 0x00FC));
            _styles.Add(new XLStyle(this, 1, 0, 0xFFF5, 0x0008));
            _styles.Add(new XLStyle(this, 1, 0, 0xFFF5, 0x0008));
            _styles.Add(new XLStyle(this, 2, 0, 0xFFF5, 0x0008));
            _styles.Add(new XLStyle(this, 2, 0, 0xFFF5, 0x0008));
            for (int i = 5; i <= 14; i++)
            {
                _styles.Add(new XLStyle(this, 0, 0, 0xFFF5, 0x0008));
            }
            _styles.Add(new XLStyle(this, 0, 0, 0x0001, 0x0000));
            _styles.Add(new XLStyle(this, 1, 43, 0xFFF5, 0x0004));
            _styles.Add(new XLStyle(this, 1, 41, 0xFFF5, 0x0004));
            _styles.Add(new XLStyle(this, 1, 44, 0xFFF5, 0x0004));
            _styles.Add(new XLStyle(this, 1, 42, 0xFFF5, 0x0004));
            _styles.Add(new XLStyle(this, 1, 9, 0xFFF5, 0x0004));

            // Emptied so that only strings from the current sheet contents are written.
            _sst.Clear();

            // A selected sheet that is hidden is replaced by the first visible sheet after it, or
            // by the last visible sheet before it when none follows. With visible sheets 0 and 2,
            // a hidden selected sheet 1 becomes 2, and a hidden selected sheet 3 also becomes 2.
            List<Int32> indexes = this.Sheets._selectedIndexes;
            for (int i = 0; i < indexes.Count; i++)
            {
                int index = indexes[i];
                if (index > -1 && index < Sheets.Count && !Sheets[index].Visible)
                {
                    this.Sheets._selectedIndexes.Remove(index);

                    int newIndex = -1;
                    for (int n = 0; n < Sheets.Count; n++)
                    {
                        if (Sheets[n].Visible)
                        {
                            newIndex = n;
                            if (n > index)
                            {
                                break;
                            }
                        }
                    }

                    if (newIndex >= 0)
                    {
                        Sheets.AddSelected(newIndex);
                    }
                }
            }

            // The first displayed sheet is moved off a hidden sheet using the same rule. At least
            // one sheet is visible at this point, so newIndex is never -1.
            int firstIndex = Sheets.FirstIndex;
            if (firstIndex > -1 && firstIndex < Sheets.Count && !Sheets[firstIndex].Visible)
            {
                // find new first index
                int newIndex = -1;
                for (int n = 0; n < Sheets.Count; n++)
                {
                    if (Sheets[n].Visible)
                    {
                        newIndex = n;
                        if (n > firstIndex)
                        {
                            break;
                        }
                    }
                }
                Sheets.FirstIndex = newIndex;
            }

            foreach (XLSheet sheet in _sheets)
            {
                // One Prepare entry per sheet. The code below always adds to the last entry, so
                // each sheet's data goes into its own entry.
                if (prepares != null)
                {
                    prepares.Add(new OpenXmlWriter.Prepare(sheet));
                }
                XLPrintSettings settings = sheet.PrintSettings;
                if (settings != null)
                {
                    // Header and footer pictures are named by position (LH, CH, RH, LF, CF, RF)
                    // and tied to this sheet.
                    if (settings.HeaderPictureLeft is XLPictureShape)
                    {
                        SetToPicture(((XLPictureShape)settings.HeaderPictureLeft), sheet, "LH");
                    }
                    if (settings.HeaderPictureCenter is XLPictureShape)
                    {
                        SetToPicture(((XLPictureShape)settings.HeaderPictureCenter), sheet, "CH");
                    }
                    if (settings.HeaderPictureRight != null && settings.HeaderPictureRight is XLPictureShape)
                    {
                        SetToPicture(((XLPictureShape)settings.HeaderPictureRight), sheet, "RH");
                    }
                    if (settings.FooterPictureLeft is XLPictureShape)
                    {
                        SetToPicture(((XLPictureShape)settings.FooterPictureLeft), sheet, "LF");
                    }
                    if (settings.FooterPictureCenter is XLPictureShape)
                    {
                        SetToPicture(((XLPictureShape)settings.FooterPictureCenter), sheet, "CF");
                    }
                    if (settings.FooterPictureRight is XLPictureShape)
                    {
                        SetToPicture(((XLPictureShape)settings.FooterPictureRight), sheet, "RF");
                    }
                }
                // A selected range that overlaps any later range in the list is removed, and the
                // later one is kept. For example, with A1:B2 followed by B2:C3, A1:B2 is dropped.
                // Removing them after the scan keeps the indexes valid while it runs.
                List<XLCellRange> toRemove = new List<XLCellRange>();
                for (int i = 0; i < sheet.SelectedCells.Count; i++)
                {
                    XLCellRange cr1 = sheet.SelectedCells[i];
                    for (int j = i+1; j < sheet.SelectedCells.Count; j++ )
                    {
                        XLCellRange cr2 = sheet.SelectedCells[j];
                        if (cr2.RowFrom <= cr1.RowTo && cr2.RowTo >= cr1.RowFrom && cr2.ColumnFrom <= cr1.ColumnTo && cr2.ColumnTo >= cr1.ColumnFrom)
                        {
                            toRemove.Insert(0, cr1);
                            break;
                        }
                    }
                }
                foreach (XLCellRange cr in toRemove)
                {
                    sheet.SelectedCells.Remove(cr);
                }
                #region collect styles
                // level is the outline level of the collapsed group that is still open, or -1.
                // Columns and rows deeper than it are made hidden until one comes back to that
                // level or lower.
                int level = -1;
                for (int j = 0; j < sheet.Columns.Count; j++)
                {
                    XLColumn col = sheet.Columns[j];
                    if (col != null)
                    {
                        // Correction of outline levels and visibility
                        if (col.OutlineLevel <= level)
                        {
                            level = -1;
                        }
                        else if (level >= 0)
                        {
                            col.Visible = false;
                        }
                        if (level == -1 && col.Collapsed)
                        {
                            level = col.OutlineLevel;
                            // With the summary column on the right, the collapsed column closes
                            // the group before it. Columns to its left with a deeper level are
                            // hidden instead, and tracking stops. For example, levels 1, 1, 0 with
                            // the third column collapsed hide the first two.
                            if (sheet.OutlinesRight)
                            {
                                int k = j;
                                while (--k >= 0)
                                {
                                    XLColumn nextCol = sheet.Columns[k];
                                    if (nextCol == null || nextCol.OutlineLevel <= level)
                                    {
                                        break;
                                    }
                                    nextCol.Visible = false;
                                }
                                level = -1;
                            }
                        }

                        // Registering each column style adds it to _styles, so it gets an XF index
                        // before anything is written.
                        this.GetStyleIndex(col.Style);
                        if (prepares != null && col.PageBreak)
                        {
                            prepares[prepares.Count - 1].ColBreaks.Add(j);
                        }
                    }

                }
                for (int i = 0; i < sheet.Rows.Count; i++)
                {
                    row = sheet.Rows[i];
                    if (row != null)
                    {
                        // Correction of outline levels and visibility
                        if (row.OutlineLevel <= level)
                        {
                            level = -1;
                        }
                        else if (level >= 0)
                        {
                            row.Visible = false;
                        }
                        if (level == -1 && row.Collapsed)
                        {
                            level = row.OutlineLevel;
                            // The same rule for rows. When summary rows are below the detail, the
                            // collapsed row hides the deeper rows above it.
                            if (sheet.OutlinesBelow)
                            {
                                int k = i;
                                while (--k >= 0)
                                {
                                    XLRow nextRow = sheet.Rows[k];
                                    if (nextRow == null || nextRow.OutlineLevel <= level)
                                    {
                                        break;
                                    }
                                    nextRow.Visible = false;
                                }
                                level = -1;
                            }
                        }
                        if (prepares != null && row.PageBreak)
                        {
                            prepares[prepares.Count - 1].RowBreaks.Add(i);
                        }
                        // A row without cells, style, custom height or hiding adds nothing to the
                        // file and is skipped, so it also gets no Extreme entry.
                        int numCols = row._cells == null ? 0 : row._cells.Count;

                        if (numCols == 0 && row._style == null && row.Height == -1 && row.Visible == true)
                            continue;

                        if (row._style != null)
                            this.GetStyleIndex(row.Style);
                        int firstCol = numCols;
                        int lastCol = 0;
                        for (int j = 0; j < numCols; j++)
                        {
                            XLCell cell = sheet.GetCell(i, j);
                            if (cell != null)
                            {
                                if (cell._value != null)
                                {
                                    // Only non-empty strings, or StringBuilder contents, go into
                                    // the shared string table.
                                    if (cell._value is string || cell._value is StringBuilder)
                                    {
                                        if (cell._value.ToString().Length > 0)
                                        {
                                            string s = cell._value.ToString();
                                            _sst.Add(s);
                                        }
                                    }
                                }

                                this.GetStyleIndex(cell.Style);
                                if (cell._value is XLShape)
                                {
                                    // Shape values are cloned for the save and tagged with this
                                    // workbook's font list. FinishSave finds them by that tag,
                                    // which still matches because _fonts is only cleared, not
                                    // replaced, in between.
                                    XLShape shape = ((XLShape)cell._value).Clone();
                                    shape.Tag = this._fonts;
                                    // A shape left at position 0, 0 is placed at its cell.
                                    if (shape._row == 0 && shape._col == 0)
                                    {
                                        shape._row = i;
                                        shape._col = j;
                                    }
                                    // Clearing the sheet's kept drawing records makes the sheet's
                                    // drawing data depend on the shapes added here, not on records
                                    // kept from loading.
                                    if (sheet._opaqueTable != null)
                                    {
                                        sheet._opaqueTable.Clear();
                                    }
                                    sheet.Shapes.Add(shape);
                                }
                                else if (cell._value is Image)
                                {
                                    // A plain image in a cell becomes a picture shape at that
                                    // cell, tagged in the same way so that FinishSave removes it.
                                    XLShape shape = new XLPictureShape(((Image)cell._value));
                                    shape.Tag = this._fonts;
                                    shape._row = i;
                                    shape._col = j;
                                    if (sheet._opaqueTable != null)
                                    {
                                        sheet._opaqueTable.Clear();
                                    }
                                    sheet.Shapes.Add(shape);
                                }

                                if (prepares != null)
                                {
                                    object value = cell._value;
                                    OpenXmlWriter.Prepare prep = prepares[prepares.Count - 1];
                                    // For OpenXML, only cells with content widen the bounds: a
                                    // value other than a picture, a hyperlink, a formula, or a
                                    // style that is not only a style XF.
                                    if ((value != null && !(value is XLPictureShape) && !(value is Image)) ||
                                        cell.Hyperlink != null || cell._formula != null || (cell.Style != null && !cell.Style.IsStyleXF))
                                    {
                                        if (i < prep.MinRow)
                                        {
                                            prep.MinRow = i;
                                        }
                                        if (j < prep.MinCol)
                                        {
                                            prep.MinCol = j;
                                        }
                                        if (i > prep.MaxRow)
                                        {
                                            prep.MaxRow = i;
                                        }
                                        if (j > prep.MaxCol)
                                        {
                                            prep.MaxCol = j;
                                        }
                                        if (j < firstCol)
                                        {
                                            firstCol = j;
                                        }
                                        if (j > lastCol)
                                        {
                                            lastCol = j;
                                        }
                                    }
                                }
                            }
                        }
                        // A row where no cell has content still has firstCol = numCols and lastCol
                        // = 0, so it is recorded as the range 0 to 0.
                        if (firstCol > lastCol)
                        {
                            firstCol = lastCol;
                        }
                        if (prepares != null)
                        {
                            prepares[prepares.Count - 1].Extrimes.Add(new OpenXmlWriter.Extreme(i, firstCol, lastCol));
                        }
                    }
                }
                if (prepares != null)
                {
                    // Done runs once per sheet, after all its columns and rows have been seen.
                    prepares[prepares.Count - 1].Done();
                }
                #endregion
            }
        }

        internal int GetStyleIndex(XLStyle style)
        {
            // The lookup goes by the style's unique code, so equal styles share one XF index.
            int styleIndex = GetExistingStyleIndex(style);
            if (styleIndex >= 0 && styleIndex < _styles.Count)
            {
                // Index 0 is the default style and is left as it is. Any other style that a cell,
                // row or column uses stops being a style-only XF.
                if (styleIndex > 0)
                {
                    _styles[styleIndex].IsStyleXF = false;
                }

                return styleIndex;
            }
            // A style that is not already in the list is appended. Its index is then the last
            // position, for example 21 for the first new style after the fixed set.
            _styles.Add(style);

            return _styles.Count - 1;
        }

        private int GetExistingStyleIndex(XLStyle style)
        {
            if (style == null)
            {
                // A null style maps to XF 0, the default cell style.
                return 0;	// No style assigned to cell... We will use default
            }
            // The style's font and format indexes are updated against this workbook before its
            // unique code is read, so the code matches this workbook's tables.
            style.UpdateIndexes(this);
            return _styles.GetIndex(style.UniqueCode);
        }

        private void FinishSave()
        {
            // Clears the same tables StartSave filled. The list object is kept, so the shape tag
            // check below still compares against the same reference.
            this._fonts.Clear();
            this._formats.Clear();
            this._sst.Clear();
            this._styles.Clear();
            this._nStyles.Clear();
            foreach (XLSheet sheet in this._sheets)
            {
                for (int i = 0; i < sheet.Shapes.Count; i++)
                {
                    // Removes every shape StartSave tagged, so saving does not leave extra shapes
                    // on the sheets. The index is stepped back after each removal.
                    if (sheet.Shapes[i].Tag == this._fonts)
                    {
                        sheet.Shapes.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        private static void SetToPicture(XLPictureShape picture, XLSheet sheet, string name)
        {
            // A name that already starts with the position code, such as "LH2", is kept. Any other
            // name becomes the bare code.
            if (!picture.Name.StartsWith(name))
            {
                picture.Name = name;
            }
            picture._sheet = sheet;
        }

        private int GetTwipsPerChar(Font font)
        {
            System.Drawing.PointF dpi = GetDpi();
            // Fallback value if the GDI measurement below fails.
            int twips = (int)(font.SizeInPoints * (960 + dpi.X) / 100);
            using (System.Windows.Forms.Control c = new System.Windows.Forms.Control())
                using (System.Drawing.Graphics g = c.CreateGraphics())
            {
                // The width of the ten digits divided by ten gives the average digit width. For
                // example, 70 pixels gives 7 pixels, which is 105 twips at 96 DPI.
                string sttr = "1234567890";
                var hdc = g.GetHdc();
                var hf = CreateFontHandle(font);
                var obj = SelectObject(hdc, hf);
                System.Drawing.Size size = new System.Drawing.Size();
                if (GetTextExtentPoint32(hdc, sttr, sttr.Length, ref size))
                {
                    twips = PixelsToTwips(size.Width / (float)sttr.Length);
                }
                // The original GDI object is selected back before the font is deleted, and the
                // device context is released last.
                SelectObject(hdc, obj);
                DeleteObject(hf);
                g.ReleaseHdc(hdc);
            }
            return twips;
        }

        [DllImport("user32.dll")]
        static extern IntPtr GetDC(System.IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern int ReleaseDC(System.IntPtr hWnd, System.IntPtr hDC);


        /// <summary>
        /// Sequential layout with the same field order as the Win32 LOGFONT structure, so
        /// Font.ToLogFont can fill it and CreateFontIndirect can read it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class LOGFONT
        {
            public Int32 lfHeight = 0;
            public Int32 lfWidth = 0;
            public Int32 lfEscapement = 0;
            public Int32 lfOrientation = 0;
            public Int32 lfWeight = 0;
            public byte lfItalic = 0;
            public byte lfUnderline = 0;
            public byte lfStrikeOut = 0;
            public byte lfCharSet = 0;
            public byte lfOutPrecision = 0;
            public byte lfClipPrecision = 0;
            public byte lfQuality = 0;
            public byte lfPitchAndFamily = 0;
            /// <summary>
            /// The face name is held inline as a fixed 32-character buffer, as LOGFONT expects.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName = null;
        }

        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr CreateFontIndirect(LOGFONT lplf);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        internal static extern bool GetTextExtentPoint32(IntPtr hdc, [MarshalAs(UnmanagedType.LPTStr)]string lpString, int cbString, ref Size lpSize);

        [DllImport("gdi32.dll")]
        internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

        [DllImport("gdi32.dll")]
        internal static extern int DeleteObject(IntPtr obj);

        static IntPtr CreateFontHandle(Font font)
        {
            var WINDOWS_LOGFONT = new LOGFONT();
            // A 1x1 bitmap supplies a Graphics object for ToLogFont without needing a window.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                font.ToLogFont(WINDOWS_LOGFONT, g);
            }
            // The caller owns the returned GDI font handle and must release it with DeleteObject,
            // as GetTwipsPerChar does.
            return CreateFontIndirect(WINDOWS_LOGFONT);
        }
    }
}
