using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using System.IO;
using System.ComponentModel;
using C1.FenleVel;
using C1.FenleVel.Scripting;
using System.Drawing.Imaging;
using System.Windows;
using C1.Util;
using System.Drawing.Drawing2D;
using Point = System.Drawing.Point;
using C1.Win;
using System.Collections.Generic;
using System.Drawing.Design;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// HTML exporter.
	/// </summary>
	public class HtmlExporter : ComplexExporter
	{
		/// <summary>
		/// Specifies the location of page links.
		/// </summary>
		public enum LinksLocationsEnum
		{
			/// <summary>
			/// Page links are not created.
			/// </summary>
			None,
			/// <summary>
			/// The document page 
			/// which is controlled by the <see cref="HtmlExporter.Range" /> property.
			/// </summary>
			TopPage,
			/// <summary>
			/// Left frame browser window.
			/// </summary>
			LeftFrame,
			/// <summary>
			/// Right frame of browser window.
			/// </summary>
			RightFrame,
			/// <summary>
			/// Top frame of browser window.
			/// </summary>
			TopFrame,
			/// <summary>
			/// Bottom frame of browser window.
			/// </summary>
			BottomFrame
		}

		/// <summary>
		/// The mode of document links generation.
		/// </summary>
		public enum LinksModeEnum
		{
			/// <summary>
			/// Document links are not created.
			/// </summary>
			None,
			/// <summary>
			/// Additional pages containing the document outlines are generated.
			/// </summary>
			DocumentOutline,
			/// <summary>
			/// Additional pages containing the page numbers are generated.
			/// </summary>
			PageNumbers
		}

		internal const int PointToTwips = 20;
		internal const int TwipsToInch = 1440;

		private string _exportFolder = "";
		private string _imageFolder;
		private string _ext = ".htm";
		private bool _pagePerFile;
		private bool _pageSeparators;

		private C1HtmlWriter _sb;
		private C1HtmlWriter _sh;
		private C1HtmlWriter _so;

		private HtmlStyles _css;
		private HtmlFields _hfs;

		private string _framefilename;
		private string _leftframename;
		private string _mainframename;

		private string _cssfilename;
		private C1PageSettings _ps;
		private double _ml;
		private double _mt;
		private double _mb;
		private double _bh;
		private double _hh;
		private double _wp;

		private HtmlStyle _curStyle;
		private double _left, _top;
		private RectangleD _bounds;

		private HtmlField _prev;
		private bool _dopagehref;
		private bool _startStage;

		private int _curlev;

		private TelviLor _doc;
		private int _objCount;
		private int _imgCount;

		//export parameters
		bool _generateOutline, _generatePageLinks;
		Dictionary<RenderObject, HtmlField> _usedObjects;
		private Dictionary<Image, string> _storesImages;
		private LinksLocationsEnum _linksLocation;

		private RenderFragment _currentFragment;

		private int _maxhorzpages;
		private float _scaling;
		private string _navBar;
		private bool _exactHeight;

		private bool _cellInside;
		private string _firstFile;

		/// <summary>
		/// Creates instance of <see cref="HtmlExporter"/>.
		/// </summary>
		public HtmlExporter()
		{
			Clear();
		}

		/// <summary>
		/// Specifies the relative path to store images.<br/>
		/// The path is relative to the path of the exported HTML file.
		/// </summary>
		[Browsable(true),
#if C1_4_UI
Editor(typeof(FolderNameEditor), typeof(UITypeEditor)),
#endif
Category("Images")]
		public string ImageFolder
		{
			get { return _imageFolder; }
			set { _imageFolder = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the document outline should be generated in the HTML file.
		/// </summary>
		[Browsable(true), Category("Misc")]
		public bool GenerateOutline
		{
			get
			{
				return _generateOutline;
			}
			set
			{
				_generateOutline = value;
			}
		}

		/// <summary>
		/// True to create a new HTML page for each layout document page.
		/// </summary>
		[Browsable(true), Category("Page")]
		public bool PagePerFile
		{
			get
			{
				if (!Paginated) return false;
				return _pagePerFile; 
			}
			set { _pagePerFile = value; }
		}

		/// <summary>
		/// Gets or sets the value indicating whether navigational links are included in the output document.
		/// </summary>
		/// <remarks>
		/// Navigational links allow you to move between pages in a multi-page
		/// document.
		/// </remarks>
		[Browsable(true),Category("Misc")]
		public bool GeneratePageLinks
		{
			get
			{
				if (!Paginated) return false;
				return _generatePageLinks;
			}
			set { _generatePageLinks = value; }
		}

		/// <summary>
		/// True to draw a horizontal line between consecutive layout document pages.
		/// </summary>
		[Browsable(true), Category("Page")]
		public bool GeneratePageSeparators
		{
			get
			{
				if (!Paginated || _pagePerFile) return false;
				return _pageSeparators; 
			}
			set { _pageSeparators = value; }
		}

		/// <summary>
		/// Gets or sets the value specifying the location of navigational links within
		/// the output HTML.
		/// </summary>
		[Browsable(true),Category("Misc")]
		public LinksLocationsEnum LinksLocation
		{
			get
			{
				if (!Paginated) return LinksLocationsEnum.None;
				return _linksLocation; 
			}
			set { _linksLocation = value; }
		}

		/// <summary>
		/// Indicates scale factor.
		/// </summary>
		[Browsable(true), Category("Misc")]
		public float Scaling
		{
			get { return _scaling; }
			set { _scaling = value; }
		}

		/// <summary>
		/// Indicates navigation bar.
		/// </summary>
		[Browsable(true), Category("Misc"), DefaultValue(""),
		 Editor(typeof(NavigationBarEditor), typeof(UITypeEditor))]
		public string ExportNavBar
		{
			get
			{
				if (!Paginated) return "";
				return _navBar;
			}
			set { _navBar = value; }
		}

		/// <summary>
		/// Indicates strict layout preserving.
		/// </summary>
		[Browsable(true), Category("Misc"), DefaultValue(true)]
		public bool PreserveExactHeight
		{
			get { return _exactHeight; }
			set { _exactHeight = value; }
		}

		/// <summary>
		/// Indicates maximum horizontal page links.
		/// </summary>
		[Browsable(true), Category("Misc"), DefaultValue(0)]
		public int MaxHorzPageLinks
		{
			get { return _maxhorzpages; }
			set { _maxhorzpages = value; }
		}

		internal override UnitTypeEnum UnitType
		{
			get { return UnitTypeEnum.Pixel; }
		}

		/// <summary>
		/// Copies properties of this object to properties of export option form.
		/// </summary>
		protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
		{
			base.CopyPropertiesToOptionsForm(f);
			HtmlOptionsForm htmlOptionsForm = (HtmlOptionsForm)f;
			htmlOptionsForm.ImageFolder = ImageFolder;
			htmlOptionsForm.Scaling = Scaling * 100;
			htmlOptionsForm.PagePerFile = PagePerFile;
			htmlOptionsForm.GeneratePageSeparators = GeneratePageSeparators;
			htmlOptionsForm.GenerateOutline = GenerateOutline;
			htmlOptionsForm.GeneratePageLinks = GeneratePageLinks;
			htmlOptionsForm.LinksLocation = LinksLocation;
		}

		/// <summary>
		/// Copies properties of export option form to properties of this object.
		/// </summary>
		protected override void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
		{
			base.CopyPropertiesFromOptionsForm(f);
			HtmlOptionsForm htmlOptionsForm = (HtmlOptionsForm)f;
			ImageFolder = htmlOptionsForm.ImageFolder;
			Scaling = htmlOptionsForm.Scaling / 100;
			PagePerFile = htmlOptionsForm.PagePerFile;
			GeneratePageSeparators = htmlOptionsForm.GeneratePageSeparators;
			GenerateOutline = htmlOptionsForm.GenerateOutline;
			GeneratePageLinks = htmlOptionsForm.GeneratePageLinks;
			LinksLocation = htmlOptionsForm.LinksLocation;
		}

		#region ** base overrides
		/// <summary>
		/// Gets <see cref="ExportProvider"/> that creates this <see cref="Exporter"/>.
		/// </summary>
		public override ExportProvider ExportProvider
		{
			get { return ExportProviders.HtmlExportProvider; }
		}

		/// <summary>
		/// Should not be used.
		/// </summary>
		/// <param name="pageImage"></param>
		/// <param name="metafileInfo"></param>
		/// <param name="pageNo"></param>
		/// <param name="firstPage"></param>
		protected override void ProcessPage(Metafile pageImage, C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Resets the exporter and discards all created resources before new export
		/// process.
		/// </summary>
		protected override void Reset()
		{
			base.Reset();
			_startStage = true;
		}

		#endregion

		#region ** Clear

		/// <summary>
		/// Removes all settings and clears created resources.
		/// </summary>
		protected override void Clear()
		{
			base.Clear();
			_linksLocation = LinksLocationsEnum.None;
			_usedObjects = new Dictionary<RenderObject, HtmlField>();
			_storesImages = new Dictionary<Image, string>();
			_imageFolder = "Images";
			_exactHeight = true;
			_scaling = 1;
			_navBar = "";
		}

		#endregion

		#region ** export process

		/// <summary>
		/// Calls export of document. Used by exporting directly to file.
		/// </summary>
		protected override void InternalExport()
		{
			if (OutputFileName == null || OutputFileName.Length == 0) 
				return;

			try
			{
				_firstFile = null;
				FileInfo fi = new FileInfo(OutputFileName);
				string html = Path.GetFileNameWithoutExtension(fi.Name);
				
				_exportFolder = fi.DirectoryName + Path.DirectorySeparatorChar;
				
				_ext = Path.GetExtension(OutputFileName);
				if (_ext.Length <= 1) _ext = ".htm";

				string fullpath = _exportFolder + _imageFolder;

				if (!Directory.Exists(fullpath))
					Directory.CreateDirectory(fullpath);

				_cssfilename = html + ".css";
				
				if (_generateOutline || _generatePageLinks)
				{
                    if ((_linksLocation == LinksLocationsEnum.LeftFrame ||
						_linksLocation == LinksLocationsEnum.RightFrame ||
						_linksLocation == LinksLocationsEnum.TopFrame ||
						_linksLocation == LinksLocationsEnum.BottomFrame))
					{
						_framefilename = html;
						_leftframename = html + "_nav";
						if (_pagePerFile) _mainframename = html + "_pg";
						else _mainframename = html + "_pages";
					}
					else
					{
						if (_pagePerFile) _mainframename = html + "_pg";
						else _mainframename = html;
						_framefilename = _leftframename = "";
					}
				}
				else
				{
					if (_pagePerFile) _mainframename = html + "_pg";
					else _mainframename = html;
					_framefilename = _leftframename = "";
				}

				_doc = Utils.AsTelviLor(Document);
				DoExport();
			}
			finally
			{
				End();
			}
		}

		private FileStream CreateFileStream(string name, bool firstOutputFile)
		{
			FileStream fs = new FileStream(name, FileMode.Create);
			if (firstOutputFile) OutputFiles.Insert(0, name);
			else OutputFiles.Add(name);
			return fs;
		}

		#endregion

		#region ** private 

		internal static string ToText(double value)
		{
			return Math.Round(value).ToString();
		}

		internal static string ToTextPlusOne(double value)
		{
			return (1 + Math.Round(value)).ToString();
		}

		internal static string QuotedPx(double value)
		{
			return Quoted(Math.Round(value).ToString() + "px");
		}

		internal static string Quoted(double value)
		{
			return Quoted(Math.Round(value).ToString());
		}

		internal static string Quoted(string s)
		{
			string Quot = "\"";
			return Quot + s + Quot ;
		}

		#region ** properties helpers

		private RectangleF GetContentRect(HtmlField hf)
		{
			if (hf.Bounds.IsEmpty) return RectangleF.Empty;
			double left = GetUnitValue(hf.Bounds.Left + hf.Padding.Left);
			double top = GetUnitValue(hf.Bounds.Top + hf.Padding.Top);
			double right = GetUnitValue(hf.Bounds.Right - hf.Padding.Right);
            double bottom = GetUnitValue(hf.Bounds.Bottom - hf.Padding.Bottom);
			return new RectangleF((float)left, (float)top, (float)(right - left), (float)(bottom - top));
		}

		private RectangleF GetBoundsRect(HtmlField hf)
		{
			RectangleD bounds = hf.Bounds;
			if (bounds.IsEmpty) return RectangleF.Empty;

			float x = (float)GetUnitValue(bounds.Left);
			float y = (float)GetUnitValue(bounds.Top);
			float width = (float)GetUnitValue(bounds.Width);
			float height = (float)GetUnitValue(bounds.Height);

			if (!Paginated)
			{   // Calculating width and height of empty table to preview it in designer
				width = height = 0;
				if (hf.Object is RenderTable)
				{
					RenderTable rt = (RenderTable)hf.Object;
					int rows = rt.Rows.Count;
					int cols = rt.Cols.Count;
					for (int i = 0; i < rows; i++) height += (float)GetUnitValue(GetRowHeight(rt, i));
					for (int i = 0; i < cols; i++) width += (float)GetUnitValue(GetColumnWidth(rt, i));
				}
				if (width <= 0 || height <= 0)
				{
					if (hf.Object is RenderObject)
					{
						width = height = 0;
						foreach (RenderFragment fr in ((RenderObject)hf.Object).Fragments)
						{
							if (fr.TopEdge) width += (float)GetUnitValue(fr.Bounds.Width);
							if (fr.LeftEdge) height += (float)GetUnitValue(fr.Bounds.Height);
						}
					}
				}
			}
			return new RectangleF(x, y, width, height);
		}

		private string Coords(HtmlField hf, bool page)
		{
			RectangleF bounds = GetBoundsRect(hf);
			if (bounds == RectangleF.Empty) return "";

			RenderObject ro = (hf.Object as RenderObject);
			bool clip = (ro != null && ro.Clip);

			float height = bounds.Height, width = bounds.Width;
			if (clip && Paginated)
			{
				float cr = (float)GetUnitValue(_ps.Width, 0) - (float)GetUnitValue(_ps.RightMargin, 0);
				float cb = (float)(_bh - _mb);
				if (cr > 0) if (bounds.Right > cr || ro.Width.IsAuto) width = cr - bounds.Left;
				if (cb > 0) if (bounds.Bottom > cb || ro.Height.IsAuto) height = cb - bounds.Top + (ro.Height.IsAuto ? (float)_mb : 0);
			}
            float adj = (Paginated ? 3.5f : 0.5f);
			StringBuilder cs = new StringBuilder();

			if (!page && hf.Parent != null)
			{	//child element inside parent
				RectangleF parbounds = GetBoundsRect(hf.Parent);
				
				cs.Append("position:");
				if (Paginated) cs.Append("absolute;");
				else cs.Append("relative;");
				cs.Append("left:").Append(ToText(((bounds.Left - parbounds.Left) * _scaling))).Append("px;");
                if (Paginated)
                    cs.Append("top:").Append(ToText(((bounds.Top - parbounds.Top) * _scaling))).Append("px;");
                else cs.Append("top:0px;");
				cs.Append("width:").Append(ToText(((bounds.Width + adj) * _scaling))).Append("px;");

				if (_exactHeight)
				{
                    cs.Append("height:").Append(ToText((bounds.Height) * _scaling)).Append("px;");
					if (clip) cs.AppendFormat("clip:rect(0px {0}px {1}px 0px);",
                        ToTextPlusOne((width + adj) * _scaling), ToTextPlusOne(height * _scaling));
				}
			}
			else
			{
				cs.Append("position:");
				cs.Append((Paginated ? "absolute;" : "relative;"));
                cs.Append("left:").Append(ToText(bounds.Left * _scaling)).Append("px;");
				if (Paginated)
                    cs.Append("top:").Append(ToText((bounds.Top + _hh) * _scaling)).Append("px;");
                else cs.Append("top:0px;");

				if (Paginated)
				{
					cs.Append("width:").Append(ToText(((bounds.Width + adj) * _scaling))).Append("px;");
					if (_exactHeight)
					{
                        cs.Append("height:").Append(ToText(bounds.Height * _scaling)).Append("px;");
						if (clip) cs.AppendFormat("clip:rect(0px {0}px {1}px 0px);", 
                            ToTextPlusOne((width + adj) * _scaling), ToTextPlusOne(height * _scaling));
					}
				}
				else if (FixedPositioning)
				{
					cs.Append("width:").Append(ToText(((bounds.Width + adj) * _scaling))).Append("px;");
                    cs.Append("height:").Append(ToText((bounds.Height) * _scaling)).Append("px;");
				}
				else if (hf.Object is RenderTable && _hfs.IndexOf(hf) == _hfs.Count - 1)
				{
					if (GetTableSizingMode((RenderTable)hf.Object) != TableSizingModeEnum.Auto) cs.Append("width:0px;height:0px;");
				}
				cs.Append("border-width:0px;");

				int z = hf.ZOrder;
				if (z != 0) cs.Append("z-index:").Append(z);
			}
			if (cs.Length > 0)
			{
				string temp = cs.ToString();
				cs.Remove(0, cs.Length);
                cs.Append(" style=").Append(Quoted(temp)).Append(" ");
			}
			return cs.ToString();
		}

		private void PageMargins()
		{
			_ml = Math.Round(GetUnitValue(_ps.LeftMargin, 0));
			_mt = Math.Round(GetUnitValue(_ps.TopMargin, 0));
			_mb = Math.Round(GetUnitValue(_ps.BottomMargin, 0));
			_bh = Math.Round(GetUnitValue(_ps.Height, 1123));
			if (Paginated) _bh += _bh / 4;
			if (_wp == 0)
				_wp = Math.Round(GetUnitValue(_ps.Width, 794));
		}

		internal string ReplaceSpecial(string text, C1Hyperlink link)
		{
			StringBuilder sb = new StringBuilder(text);
			ReplaceSpecial(sb, link);
			return sb.ToString();
		}

		internal void ReplaceSpecial(StringBuilder sb, C1Hyperlink link)
		{
			sb.Replace("&", "&amp;");
			sb.Replace("<", "&lt;");
			sb.Replace(">", "&gt;");
			sb.Replace("\"", "&quot;");
			sb.Replace("®", "&reg;");
			sb.Replace("—", "&mdash;");
			sb.Replace("–", "&ndash;");
			sb.Replace("\u0099", "&trade;");
			sb.Replace("\t", new string(' ', 8));
			sb.Replace(Environment.NewLine, "\r");
			sb.Replace('\n', '\r');
			sb.Replace("\r", "<br />");
			TextReplaces(sb, link);
		}
		
		internal string StoreImage(Image img, string imgfolder, string dir)
		{
			if (img == null) return string.Empty;
			if (_storesImages.ContainsKey(img)) return _storesImages[img];

			string path;
			ImageFormat imf = img.RawFormat;
			do
			{
				path = imgfolder + Path.DirectorySeparatorChar + _imgCount.ToString();
				++_imgCount;
				
				if (imf.Equals(ImageFormat.Jpeg) || imf.Guid.Equals(ImageFormat.Jpeg.Guid))
				{
					path += ".jpg";
					imf = ImageFormat.Jpeg;
				}
				else if (imf.Equals(ImageFormat.Gif) || imf.Guid.Equals(ImageFormat.Gif.Guid))
				{
					path += ".gif";
					imf = ImageFormat.Gif;
				}
				else
				{
					path += ".png";
					imf = ImageFormat.Png;
				}
			} while (File.Exists(dir + path));
			
			SaveImage(img, dir + path, imf);
			OutputFiles.Add(_exportFolder + path);
			path = path.Replace('\\', '/');
			_storesImages.Add(img, path);
			return path;
		}

		private void SaveImage(Image img, string path, ImageFormat imgf)
		{
			try
			{
				img.Save(path, imgf);
			}
			catch (Exception)
			{
				Bitmap bmp = new Bitmap(img);
				bmp.Save(path, imgf);
			}
		}

		#region ** size of images

		private string CalcImageSize(RenderObject ro, RectangleF rect)
		{
			Image img = null;
			if (ro is RenderImage) img = ((RenderImage)ro).Image;
			return CalcImageSize(img, ro.Style, ro.FirstFragment, rect);
		}

		private string CalcImageSize(Image img)
		{
			return CalcImageSize(img, null, null, new RectangleF(0, 0, img.Width, img.Height));
		}

		private string CalcImageSize(Image img, Style style, C1.FenleVel.Scripting.IScriptContext sc)
		{
			return CalcImageSize(img, style, sc, new RectangleF(0, 0, img.Width, img.Height));
		}

		private string CalcImageSize(Image img, Style style, C1.FenleVel.Scripting.IScriptContext sc, RectangleF rect)
		{
			if (img == null) return "";
			StringBuilder sb = new StringBuilder();
			double width = Math.Round(GetUnitValue(UnitTypeEnum.Pixel, rect.Width));
			double height = Math.Round(GetUnitValue(UnitTypeEnum.Pixel, rect.Height));
			if (style != null && sc != null)
			{
				ImageAlign ia = style.GetImageAlign(sc);
				if (ia.KeepAspectRatio)
				{
					ImageAlignHorzEnum ha = ia.AlignHorz;
					if (ia.StretchHorz && ia.StretchVert)
					{
						if (width / img.Width > height / img.Height) width = height / img.Height * img.Width;
						else height = (width / img.Width) * img.Height;
					}
					else
					{   // leaves a free space
						if (!ia.StretchHorz) width = img.Width;
						if (!ia.StretchVert) height = img.Height;
					}
					sb.Append(" width=").Append(QuotedPx(width * _scaling));
					sb.Append(" height=").Append(QuotedPx(height * _scaling));
					return sb.ToString();
				}
				if (ia.StretchHorz || ia.StretchVert)
				{
					if (ia.StretchHorz) sb.Append(" width=").Append(QuotedPx(width * _scaling));
					if (ia.StretchVert) sb.Append(" height=").Append(QuotedPx(height * _scaling));
					return sb.ToString();
				}
			}
			if (width < img.Width) sb.Append(" width=").Append(QuotedPx(width * _scaling)); else sb.Append(" width=").Append(QuotedPx(img.Width * _scaling));
			if (height < img.Height) sb.Append(" height=").Append(QuotedPx(height * _scaling)); else sb.Append(" height=").Append(QuotedPx(img.Height * _scaling));
			return sb.ToString();
		}

		private string CalcImageSize(Style style, C1.FenleVel.Scripting.IScriptContext sc, RectangleF rect)
		{
			StringBuilder sb = new StringBuilder();
			double width = Math.Round(rect.Width);
			double height = Math.Round(rect.Height);
			if (style != null)
			{
				ImageAlign ia = style.GetImageAlign(sc);
				if (ia.StretchHorz || ia.StretchVert)
				{
					if (ia.StretchHorz) sb.Append(" width=").Append(QuotedPx(width * _scaling));
					if (ia.StretchVert) sb.Append(" height=").Append(QuotedPx(height * _scaling));
					return sb.ToString();
				}
			}
            sb.Append(" width=").Append(QuotedPx(width * _scaling));
            sb.Append(" height=").Append(QuotedPx(height * _scaling));
			return sb.ToString();
		}

		#endregion

		private string BodyColor()
		{
			Color c = _doc.Style.GetBackColor(_doc);
			if (Utils.IsColorEmpty(c)) return " bgcolor=\"#FFFFFF\"";
			else return " bgcolor=\"" + HtmlStyle.ColorToStr(c) + "\"";
		}

		private void SetGridLines(HtmlStyle cs, LineDef vertLine, LineDef horzLine)
		{
			if (vertLine != null && vertLine.Width != Unit.Empty)
			{
				if (vertLine.Color.A > 0)
				{
					double vertLineWidth = GetUnitValue(vertLine.Width, 0);
					if (vertLineWidth > 0 && cs["blWidth"].Length == 0 && cs.IsLeftBorder)
					{
						cs["blWidth"] = cs.ToPixels(vertLine.Width);
						cs["blColor"] = HtmlStyle.ColorToStr(vertLine.Color);
						cs["blStyle"] = "solid";
					}
					if (vertLineWidth > 0 && cs["brWidth"].Length == 0)
					{
						cs["brWidth"] = cs.ToPixels(vertLine.Width);
						cs["brColor"] = HtmlStyle.ColorToStr(vertLine.Color);
						cs["brStyle"] = "solid";
					}
				}
			}
			if (horzLine != null && horzLine.Width != Unit.Empty)
			{
				if (horzLine.Color.A > 0)
				{
					double horzLineWidth = GetUnitValue(horzLine.Width, 0);
					if (horzLineWidth > 0 && cs["btWidth"].Length == 0 && cs.IsTopBorder)
					{
						cs["btWidth"] = cs.ToPixels(horzLine.Width);
						cs["btColor"] = HtmlStyle.ColorToStr(horzLine.Color);
						cs["btStyle"] = "solid";
					}
					if (horzLineWidth > 0 && cs["bbWidth"].Length == 0)
					{
						cs["bbWidth"] = cs.ToPixels(horzLine.Width);
						cs["bbColor"] = HtmlStyle.ColorToStr(horzLine.Color);
						cs["bbStyle"] = "solid";
					}
				}
			}
		}

		private void SetGridLines(HtmlStyle cs, Style style, C1.FenleVel.Scripting.IScriptContext sc)
		{
			LineDef horzLine, vertLine;
			SetGridLines(cs, style, sc, out horzLine, out vertLine);
		}

		private void SetGridLines(HtmlStyle cs, Style style, C1.FenleVel.Scripting.IScriptContext sc, out LineDef vertLine, out LineDef horzLine)
		{
			vertLine = horzLine = null;

			if (style == null || sc == null) return;

			LineDef left, top, right, bottom;
			GetGridLines(style, sc, out left, out top, out right, out bottom, out vertLine, out horzLine);

			if (IsGridLines(left, top, right, bottom, vertLine, horzLine))
				SetGridLines(cs, left, top, right, bottom);
		}

		private void SetGridLines(HtmlStyle cs, LineDef leftLine, LineDef topLine, LineDef rightLine, LineDef bottomLine)
		{
			if (leftLine != null && cs.IsLeftBorder)
			{
				if (leftLine.Color.A > 0)
				{
					double w = GetUnitValue(leftLine.Width, 0);
					if (w >= 0 && cs["blWidth"].Length == 0)
					{
						cs["blWidth"] = cs.ToZeroPixels(leftLine.Width);
						if (w > 0)
						{
							cs["blColor"] = HtmlStyle.ColorToStr(leftLine.Color);
							cs["blStyle"] = "solid";
						}
					}
				}
			}
			if (topLine != null && cs.IsTopBorder)
			{
				if (topLine.Color.A > 0)
				{
					double w = GetUnitValue(topLine.Width, 0);
					if (w >= 0 && cs["btWidth"].Length == 0)
					{
						cs["btWidth"] = cs.ToZeroPixels(topLine.Width);
						if (w > 0)
						{
							cs["btColor"] = HtmlStyle.ColorToStr(topLine.Color);
							cs["btStyle"] = "solid";
						}
					}
				}
			}
			if (rightLine != null)
			{
				if (rightLine.Color.A > 0)
				{
					double w = GetUnitValue(rightLine.Width, 0);
					if (w >= 0 && cs["brWidth"].Length == 0)
					{
						cs["brWidth"] = cs.ToZeroPixels(rightLine.Width);
						if (w > 0)
						{
							cs["brColor"] = HtmlStyle.ColorToStr(rightLine.Color);
							cs["brStyle"] = "solid";
						}
					}
				}
			}
			if (bottomLine != null)
			{
				if (bottomLine.Color.A > 0)
				{
					double w = GetUnitValue(bottomLine.Width, 0);
					if (w >= 0 && cs["bbWidth"].Length == 0)
					{
						cs["bbWidth"] = cs.ToZeroPixels(bottomLine.Width);
						if (w > 0)
						{
							cs["bbColor"] = HtmlStyle.ColorToStr(bottomLine.Color);
							cs["bbStyle"] = "solid";
						}
					}
				}
			}
		}

		private void SetGroupCellStyle(HtmlStyle cs, Style style, C1.FenleVel.Scripting.IScriptContext sc)
		{
			if (style == null) return;
			Color fr = style.GetTextColor(sc);
			if (!Utils.IsColorEmpty(fr) && cs["fontColor"] == "") cs["fontColor"] = HtmlStyle.ColorToStr(fr);
			if (cs["bgColor"] == string.Empty)
			{
				Color col = style.GetBackColor(sc);
				if (!Utils.IsColorEmpty(col)) cs["bgColor"] = HtmlStyle.ColorToStr(col);
				else
				{
					SolidBrush br = style.GetBrush(sc) as SolidBrush;
					if (br != null)cs["bgColor"] = HtmlStyle.ColorToStr(br.Color);
				}
			}
			if (cs["bgImage"] == string.Empty && style.HasActualBackgroundImage(sc))
			{
				using (C1.FenleVel.DictionaryImageLink.ImageInfo dici = style.GetBackgroundImage(sc))
				{
					Image img = dici.Image;
					if (img != null)
					{
						string imgname = StoreImage(img, _imageFolder, _exportFolder);
						if (imgname.Length > 0)
						{
							cs["bgImage"] = imgname;
							cs["bgRepeat"] = "no-repeat";
							ImageAlign ia = style.GetBackgroundImageAlign(sc);
							if (ia.TileHorz && ia.TileVert) cs["bgRepeat"] = "repeat";
							else if (ia.TileHorz) cs["bgRepeat"] = "repeat-x";
							else if (ia.TileVert) cs["bgRepeat"] = "repeat-y";
							else
							{
                                // position
                                int x = 0, y = 0;
                                switch (ia.AlignHorz)
                                {
                                    case ImageAlignHorzEnum.Center: x = 50; break;
                                    case ImageAlignHorzEnum.Right: x = 100; break;
                                }
                                switch (ia.AlignVert)
                                {
                                        case ImageAlignVertEnum.Center: y = 50; break;
                                        case ImageAlignVertEnum.Bottom: y = 100; break;
                                }
                                cs["bgPosition"] = string.Format("{0}% {1}%", x, y);
							}
						}
					}
				}
			}
			SetGridLines(cs, style, sc);
		}

		private void SetGroupsCellStyle(RenderTable rt, HtmlStyle cs, int row, int col,int rows,int cols)
		{
			RenderTableFragment tbFrag = rt.FirstFragment as RenderTableFragment;
			RectangleD totalBounds = rt.FirstFragment.Bounds;
			rt.GetCellRangeBounds(col, row, 1, 1, ref tbFrag, ref totalBounds);
			foreach (TableVectorGroup rowTvg in rt.RowGroups)
			{
				if (row >= rowTvg.Position && row <= rowTvg.LastPosition)
				{
					SetGroupCellStyle(cs, rowTvg.Style, tbFrag);
					break;
				}
			}
			foreach (TableVectorGroup colTvg in rt.ColGroups)
			{
				if (col >= colTvg.Position && col <= colTvg.LastPosition)
				{
					SetGroupCellStyle(cs, colTvg.Style, tbFrag);
					break;
				}
			}
			foreach (UserCellGroup ucg in rt.UserCellGroups)
			{
				foreach (Rectangle recCell in ucg.Ranges)
				{
					if (row >= recCell.Top && row < recCell.Bottom && col >= recCell.Left && col < recCell.Right)
					{
						SetGroupCellStyle(cs, ucg.Style, tbFrag);
						break;
					}
				}
			}

			LineDef left, top, right, bottom, vertLine, horzLine;
			GetGridLines(rt.Style, rt.FirstFragment, out left, out top, out right, out bottom, out vertLine, out horzLine);

			if (col > 0) left = null;
			if (row > 0) top = null;
			if (col < cols - 1) right = null;
			if (row < rows - 1) bottom = null;
			
			cs.IsLeftBorder = col == 0;
			cs.IsTopBorder = row == 0;
			if (left != null || top != null || right != null || bottom != null)
				SetGridLines(cs, left, top, right, bottom);
			if (vertLine != null || horzLine != null)
				SetGridLines(cs, vertLine, horzLine);
		}

		private bool IsVisibleCell(TableCell tc, int row, int col, out TableCell mainCell)
		{
			RenderTable rt = tc.Table;
			mainCell = null;
			for (int countrow = row; countrow >= 0; countrow--)
			{
				for (int countcol = col; countcol >= 0; countcol--)
				{
					if (countrow == row && countcol == col)
					{
					}
					else
					{
						mainCell = rt.Cells[countrow, countcol];
						int rspan = mainCell.SpanRows, cspan = mainCell.SpanCols;
						if (rspan > 1 || cspan > 1)
						{
							if (rspan > 1 && row > countrow + rspan && col < countcol + cspan) return true;
							if (cspan > 1 && col > countcol + cspan) return true;
							if (row >= countrow && row < countrow + rspan && col >= countcol && col < countcol + cspan) return false;
						}
					}
				}
			}
			return true;
		}

		internal void PairTags(StringBuilder sb, string tag)
		{
			PairTags(sb, tag, "");
		}

		internal void PairTags(StringBuilder sb, string tag, string attr)
		{
			sb.Insert(0, '>').Insert(0, attr.Trim()).Insert(0, ' ').Insert(0, tag.Trim()).Insert(0, '<');
			sb.Append("</").Append(tag).Append('>');
		}

		internal string GetHtmlText(Style style, object obj, string text, C1Hyperlink hlink)
		{
			StringBuilder sb = new StringBuilder(string.IsNullOrEmpty(text) ? "&nbsp;" : text);
			C1.FenleVel.Scripting.IScriptContext sc = HtmlStyle.GetContext(obj);
			if (text.Length > 0) ReplaceSpecial(sb, hlink);
			if (hlink != null && hlink.LinkTarget != null)
			{
				string url = BuildLinkURL(hlink);
				if (url != null && url.Length > 0)
				{
					string nsc = _css.FindOrAddLinkStyle(style, sc, hlink);
					StringBuilder attrs = new StringBuilder();
					if (nsc != null && nsc.Length > 0) attrs.Append(string.Format(" class=\"{0}\"", nsc));
					attrs.Append(string.Format(" href=\"{0}\"", url));
					PairTags(sb, "a", attrs.ToString());
				}
			}

			if (style != null)
			{
				switch (style.GetTextPosition(sc))
				{
					case TextPositionEnum.Subscript: PairTags(sb, "sub"); break;
					case TextPositionEnum.Superscript: PairTags(sb, "sup"); break;
					default:
						break;
				}
				string namecl = _css.FindOrAddStyle(style, obj);
				if (namecl != null && namecl.Length > 0)
				{
					if (sb.Length == 1 && sb[0] == ' ')
					{
						sb.Remove(0, sb.Length);
						sb.Append("&nbsp;");
					}
					sb.Insert(0, string.Format("<span class={0}>", Quoted(namecl)));
					sb.Append("</span>");
				}
			}
			return sb.ToString();
		}

		internal string GetHtmlText(Style style, object obj, Image img, C1Hyperlink hlink)
		{
			StringBuilder sb = new StringBuilder();
			C1.FenleVel.Scripting.IScriptContext sc = HtmlStyle.GetContext(obj);
			string imgname = StoreImage(img, _imageFolder, _exportFolder);
			if (imgname.Length > 0)
			{
				sb.Append("<img src=" + Quoted(imgname));
				sb.Append(string.Format(" alt=\"{0}\"", img.Size.ToString()));
				sb.Append(" border=\"0\"");
				sb.Append(CalcImageSize(img, style, sc)).Append(" />");
			}

			if (hlink != null && hlink.LinkTarget != null)
			{
				string url = BuildLinkURL(hlink);
				if (url != null && url.Length > 0)
				{
					string nsc = _css.FindOrAddLinkStyle(style, sc, hlink);
					StringBuilder attrs = new StringBuilder();
					if (nsc != null && nsc.Length > 0) attrs.Append(string.Format(" class=\"{0}\"", nsc));
					attrs.Append(string.Format(" href=\"{0}\"", url));
					PairTags(sb, "a", attrs.ToString());
				}
			}

			return sb.ToString();
		}

		private string GetHtmlRtfText(string rtf)
		{
			return GetHtmlRtfText(rtf, 0, -1);
		}

		private string GetHtmlRtfText(string rtf, int start, int length)
		{
			using (RtfToHtml rth = new RtfToHtml(this, start, length))
			{
				rth.Rtf = rtf;
				rth.Execute();
				return rth.HtmlBody;
			}
		}

		private string GetHtmlRenderRichText(RenderRichText rrt)
		{
			return GetHtmlRenderRichText(rrt.Rtf, rrt);
		}

		private string GetHtmlRenderRichText(string rtf, RenderObject ro)
		{
			if (!InPage(ro)) return string.Empty;

			if (Paginated && ro.Fragments.Count > 1)
			{
				foreach (RenderFragment rf in ro.Fragments)
				{
					if (rf.PageIndex == PageIndex && InCurrentFragment(rf))
					{
						RenderRichTextFragment rrtf = rf as RenderRichTextFragment;
						if (rrtf != null)
						{
							int start = rrtf.FirstCharIndex;
							int length = rrtf.LastCharIndex - rrtf.FirstCharIndex;
							return GetHtmlRtfText(rtf, start, length);
						}
					}
				}
			}

			return GetHtmlRtfText(rtf);
		}

		private string GetHtmlRenderParagraph(RenderParagraph rp)
		{
			if (rp == null || rp.Content.Count <= 0) return string.Empty;
			if (!InPage(rp)) return string.Empty;
			StringBuilder sb = new StringBuilder();
			HtmlStyle cs = _css.GetStyle(rp);
			_curStyle = null;
			sb.AppendFormat("<div class={0}>", Quoted(cs.Name));
			foreach (ParagraphObject po in rp.Content)
			{
				if (po is ParagraphText)
				{
					object obj;
					string text;
					if (po.GetCalculatedValue(0, out obj))
						text = obj as string;
					else
						text = ((ParagraphText)po).Text;
                    sb.Append(GetHtmlText(po.Style, rp, text, po.Hyperlink));
				}
				else if (po is ParagraphImage)
				{
					sb.Append(GetHtmlText(po.Style, rp, ((ParagraphImage)po).Image, po.Hyperlink));
				}
			}
			sb.Append("</div>");
			return sb.ToString();
		}

		private string GetHtmlRenderText(RenderText rt)
		{
			return GetHtmlRenderText(rt.Text, rt);
		}

		private string GetHtmlRenderText(string text, RenderObject ro)
		{
			if (!InPage(ro))
				return string.Empty;
			// calculated value
			object co;
			if (ro.GetCalculatedValue(0, out co)) text = co as string;
			if (Paginated && ro.Fragments.Count > 1)
			{
				foreach (RenderFragment rf in ro.Fragments)
				{
					if (rf.PageIndex == PageIndex && InCurrentFragment(rf))
					{
						RenderTextFragment rtf = rf as RenderTextFragment;
						if (rtf != null)
						{
							int start = Math.Min(rtf.FirstCharIndex, text.Length);
							int lenght = Math.Min(rtf.LastCharIndex - rtf.FirstCharIndex, text.Length - start);
							text = text.Substring(start, lenght);
							break;
						}
					}
				}
			}

			if (text.Length > 2 && text.Substring(text.Length - 2, 2) == Environment.NewLine)
				text = text.Substring(0, text.Length - 2);

			return GetHtmlText(ro.Style, ro, text, ro.Hyperlink);
		}

		private string GetHtmlRenderArea(RenderArea ra)
		{
			StringBuilder sb = new StringBuilder();
			bool writeBorder = false;
			bool writeLayout = false;
			HtmlStyle cs = _css.GetStyle(ra);
			_curStyle = null;
			if (FixedPositioning && ra.Children != null && ra.Children.Count == 1)
			{
				RenderObject ro = ra.Children[0];
				cs.LoadStyle(ro);
				RectangleD bounds = ro.FirstFragment != null ? ro.FirstFragment.InnerBounds : ra.FirstFragment.InnerBounds;
				StringBuilder csw = new StringBuilder("position:relative;left:0px;top:0px;");
				csw.Append("width:").Append(ToText(GetUnitValue(bounds.Width) * _scaling)).Append("px;");
				csw.Append("height:").Append(ToText(GetUnitValue(bounds.Height) * _scaling)).Append("px;");
				sb.AppendFormat("<div style={0} class={1}>", Quoted(csw.ToString()), Quoted(cs.Name));
				writeLayout = true;
				writeBorder = true;
			}
			else if (cs.IsBorderOrBackground)
			{
				sb.AppendFormat("<div class={0}>", Quoted(cs.Name));
				writeBorder = true;
			}

			bool optlinebreak = false;

			foreach (RenderObject obj in ra.Children)
			{
				string code = GetHtmlRenderObject(obj);
				if (writeLayout)
				{
					int p = code.IndexOf(" class=\"");
					if (p != -1)
					{
						int q = code.IndexOf("\"", p + 8);
						if (q != -1) code = code.Substring(0, p) + code.Substring(q + 1);
					}
				}
				if (writeBorder || !Paginated || _cellInside || obj.Fragments == null || obj.Fragments.Count != 1 ||
					(obj.Children != null && obj.Children.Count != 0) || !AddField(obj, code))
				{
					if (code.Length > 0)
					{
						if (sb.Length > 0)
						{
							if (optlinebreak)
								sb.Append("<br />");
						}

						optlinebreak = (obj.Stacking == StackingRulesEnum.BlockTopToBottom && obj.SplitHorzBehavior != SplitBehaviorEnum.Never);
						sb.Append(code);
					}
				}
			}
			if (writeBorder) sb.Append("</div>");
			return sb.ToString();
		}

		private string GetHtmlRenderImage(RenderImage ri)
		{
			if (ri.Image == null || !InPage(ri)) return "";
			RectangleD rf = GetRenderBounds(ri);
			SizeF size;
			if (rf.IsEmpty) size = new SizeF((float)GetUnitValue(UnitTypeEnum.Pixel, ri.Image.Width), (float)GetUnitValue(UnitTypeEnum.Pixel, ri.Image.Height));
			else size = new SizeF((float)rf.Width, (float)rf.Height);

			float width = size.Width, height = size.Height;
			return GetHtmlRenderImage(ri.Image, ri, new RectangleF(0, 0, (float)width, (float)height));
		}

		private string GetHtmlRenderImage(RenderImage ri, RectangleF rc)
		{
			if (Paginated && ri.Image == null)
			{
				return GetHtmlRenderText(string.Empty, ri);
			}
			return GetHtmlRenderImage(ri.Image, ri, rc);
		}

		private string GetHtmlRenderImage(Image img, RenderObject ro, RectangleF rc)
		{
			if (img == null || !InPage(ro)) return string.Empty;
			if (Paginated && ro.Fragments.Count > 1)
			{
				foreach (RenderFragment rf in ro.Fragments)
				{
					if (rf.PageIndex == PageIndex && rf is RenderImageFragment)
					{
						img = GetFragment(rf, rf.BoundsOnPage);
						break;
					}
				}
			}
			return GetHtmlImage(img, ro.Style, ro.FirstFragment, rc);
		}
		
		private string GetHtmlImage(Image img)
		{
			return GetHtmlImage(img, null, null, new RectangleF(0, 0, img.Width, img.Height));
		}

		private string GetHtmlImage(Image img, Style style, C1.FenleVel.Scripting.IScriptContext sc)
		{
			return GetHtmlImage(img, style, sc, new RectangleF(0, 0, img.Width, img.Height));
		}

		private string GetHtmlImage(Image img, Style style, C1.FenleVel.Scripting.IScriptContext sc, RectangleF rc)
		{
			if (img == null || rc.IsEmpty) return string.Empty;
			string imgname = StoreImage(img, _imageFolder, _exportFolder);
			StringBuilder sb = new StringBuilder();
			if (imgname.Length > 0)
			{
				sb.Append("<img src=").Append(Quoted(imgname));
				sb.Append(string.Format(" alt=\"{0}\"", img.Size.ToString()));
				sb.Append(" border=\"0\"");
				sb.Append(CalcImageSize(img, style, sc, rc)).Append(" />");
			}
			return sb.ToString();
		}

		private ArrayList GetTableArray(RenderTable rt, int[] rowsOrdinals, double[] rowsSizes, int[] colsOrdinals, double[] colsSizes)
		{
			ArrayList al = new ArrayList(rowsOrdinals.Length);
			double right = 0;
			double cellLineWidth = 0;
			double rowLineHeight = 0;
			double leftFactor = 0;
			double topFactor = 0;
			
			RenderTableFragment fragment = rt.FirstFragment as RenderTableFragment;
			RectangleD totalBounds = rt.FirstFragment.Bounds;
			
			for (int rowIndex = 0; rowIndex < rowsOrdinals.Length; rowIndex++)
			{
				int row = rowsOrdinals[rowIndex];
				TableRow tr = rt.Rows[row];
				StringCollection sc = new StringCollection();
				al.Add(sc);
				double height = 0;
				if (tr.Height != Unit.Auto)
					height = GetUnitValue(rowsSizes[rowIndex]);
				if (height <= 0)
				{
					if (FixedPositioning || rt.ColumnSizingMode != TableSizingModeEnum.Default)
						height = GetUnitValue(rowsSizes[rowIndex]);
				}
				height += rowLineHeight + topFactor;
				if (height > 0)
				{
					sc.Add(string.Format("style=\"height:{0}px;\"", Math.Round(height * _scaling)));
				}
				else
				{
					sc.Add("");
				}
				bool first = true;
				for (int colIndex = 0; colIndex < colsOrdinals.Length; colIndex++)
				{
					int col = colsOrdinals[colIndex];
					TableCol tc = rt.Cols[col];
					TableCell cell = rt.Cells[row, col];

					#region ** spans
					int spanrows = cell.SpanRows;
					int spancols = cell.SpanCols;

					if (spanrows > 1)
					{
						for (int counter = 1; counter < cell.SpanRows; counter++)
						{
							if (!rt.Rows[row + counter].Visible) spanrows--;
						}
					}
					if (spancols > 1)
					{
						for (int counter = 1; counter < cell.SpanCols; counter++)
						{
							if (!rt.Cols[col + counter].Visible) spancols--;
						}
					}
					#endregion

					rt.GetCellRangeBounds(col, row, spancols, spanrows, ref fragment, ref totalBounds);

					RenderObject ro = rt.GetCellRenderObject(row, col);
					Style style = rt.GetCellStyle(row, col);
					TableCell mainCell = null;

					if (!tr.Visible || ( ( !tc.Visible && spancols <= 1 ) || ( !IsVisibleCell(cell, row, col, out mainCell) ) ))
					{
						if (first && row > rowIndex && (rowIndex == 0 || rowsOrdinals[rowIndex - 1] == rowIndex - 1))
						{
							ro = null;
							cell = new TableCell(rt.Cells, row, col);
							cell.AssignFrom(mainCell, false, false, false, false);
							spanrows -= row - mainCell.RowInt;
							spancols -= col - mainCell.ColInt;
						}
						else if (mainCell != null && (!rt.Rows[mainCell.Row].Visible || !rt.Cols[mainCell.Col].Visible))
						{
							ro = rt.GetCellRenderObject(mainCell.Row, mainCell.Col);
							style = rt.GetCellStyle(mainCell.Row, mainCell.Col);
							cell = mainCell;
						}
						else
						{
							sc.Add(null);
							sc.Add(null);
							continue;
						}
					}
					first = false;
					double width = 0;
					if (tc.Width != Unit.Auto && cell.SpanCols == 1)
						width = cellLineWidth + leftFactor + GetUnitValue(tc.Width, 0) + right;
					if (width <= 0)
					{
						if (tc.Width != Unit.Auto || FixedPositioning || rt.ColumnSizingMode != TableSizingModeEnum.Default)
						{
							width = 0;
							for (int j = 0; j < spancols; j++)
							{
								double temp = (colIndex + j < colsSizes.Length) ? colsSizes[colIndex + j] : 0;
								width += cellLineWidth + GetUnitValue(temp) + right;
							}
							if (width == 0)
							{
								sc.Add(null);
								sc.Add(null);
								continue;
							}
						}
					}

					HtmlStyle cs = new HtmlStyle(_css.UniqueName, this);
					cs.Parent = _curStyle;
					bool write = true;
					#region ** borders
					if (col > 0)
					{
						Style cst = rt.GetCellStyle(row, col - 1);
						if (cst != null)
						{
							if (cst.Borders != null)
							{
								if (cst.Borders.Right != null)
								{
									write = cst.Borders.Right.IsEmpty();
								}
							}
						}
					}
					cs.IsLeftBorder = write;
					write = true;
					if (row > 0)
					{
						Style cst = rt.GetCellStyle(row - 1, col);
						if (cst != null)
						{
							if (cst.Borders != null)
							{
								if (cst.Borders.Bottom != null)
								{
									write = cst.Borders.Bottom.IsEmpty();
								}
							}
						}
					}
					cs.IsTopBorder = write;
					#endregion
					// loading styles
					cs.LoadStyle(tr.Style, cell);
					cs.LoadStyle(tc.Style, cell);
					cs.LoadStyle(style, cell);
					if (ro != null) cs.LoadStyle(ro);
					if (IsGridLines(style, fragment))
					{
						// grid lines
						SetGridLines(cs, style, fragment);
					}
					else if (ro != null)
					{
						SetGridLines(cs, ro.Style, fragment);
					}
					// groups
					SetGroupsCellStyle(rt, cs, row, col,rowsOrdinals.Length,colsOrdinals.Length);
					HtmlStyle temp1 = _css.GetEqualStyle(cs);
					if (temp1 != null)
					{
						cs = temp1;
					}
					else
					{
						_css.Add(cs.Name, cs);
						_css.NextNameId();
					}
					cs.IsTableCell = true;

					StringBuilder sb = new StringBuilder();

					if (width > 0)
					{
						if (spancols == 1 || rowIndex == rowsOrdinals.Length - 1)
						{
							sb.Append(string.Format("width={0} class={1}", QuotedPx(width * _scaling), Quoted(cs.Name)));
						}
						else
						{
							sb.Append(string.Format("class={0}", Quoted(cs.Name)));
						}
					}
					else
					{
						sb.Append(string.Format("class={0}", Quoted(cs.Name)));
					}

					if (spanrows > 1) sb.Append(string.Format(" rowspan={0}", Quoted(spanrows)));
					if (spancols > 1) sb.Append(string.Format(" colspan={0}", Quoted(spancols)));
					
					sc.Add(sb.ToString());

					HtmlStyle s = _curStyle;
					_curStyle = cs;
					_cellInside = true;
					string obj = ro != null ? GetHtmlRenderObject(ro) : "";
					sc.Add(obj.Length > 0 ? obj : "&nbsp;");
					_cellInside = false;
					_curStyle = s;
				}
			}
			return al;
		}

		private double GetRowHeight(RenderTable rt, int row)
		{
			foreach (RenderTableFragment rf in rt.Fragments)
			{
				for (int i = 0; i < rf.RowsOrdinals.Length; i++)
				{
					if (row == rf.RowsOrdinals[i])
                        return rf.RowsSizes[i];
				}
			}
			return 0;
		}

		private double GetColumnWidth(RenderTable rt, int col)
		{
			foreach (RenderTableFragment rf in rt.Fragments)
			{
				for (int i = 0; i < rf.ColsOrdinals.Length; i++)
				{
					if (col == rf.ColsOrdinals[i])
                        return rf.ColsSizes[i];
				}
			}
			return 0;
		}

		private TableSizingModeEnum GetTableSizingMode(RenderTable rt)
		{
			TableSizingModeEnum tsm = TableSizingModeEnum.Default;
			for (int i = 0; i < rt.Cols.Count; i++)
			{
				if (rt.Cols[i].SizingMode != TableSizingModeEnum.Default)
					if (tsm == TableSizingModeEnum.Default) tsm = rt.Cols[i].SizingMode;
					else if (tsm != rt.Cols[i].SizingMode)
					{
						tsm = TableSizingModeEnum.Default;
						break;
					}
			}
			return tsm;
		}

		private string GetHtmlRenderTable(RenderTable rt)
		{
			int[] rowsOrdinals = null;
			int[] colsOrdinals = null;
			double[] rowsSizes = null;
			double[] colsSizes = null;
			if (FixedPositioning) _curStyle = null;
			else if (_curStyle != null) _curStyle.ResetLayoutStyle();
			if (Paginated)
			{
				foreach (RenderTableFragment rf in rt.Fragments)
				{
					if (rf.PageIndex == PageIndex)
					{
						rowsOrdinals = rf.RowsOrdinals;
						colsOrdinals = rf.ColsOrdinals;
						rowsSizes = rf.RowsSizes;
						colsSizes = rf.ColsSizes;
						break;
					}
				}
			}
			else
			{
				rowsOrdinals = new int[rt.Rows.Count];
				colsOrdinals = new int[rt.Cols.Count];
				rowsSizes = new double[rowsOrdinals.Length];
				colsSizes = new double[colsOrdinals.Length];
				for (int i = 0; i < rowsOrdinals.Length; i++)
				{
					rowsOrdinals[i] = i;
					rowsSizes[i] = GetRowHeight(rt, i);
				}
				for (int i = 0; i < colsOrdinals.Length; i++)
				{
					colsOrdinals[i] = i;
					colsSizes[i] = GetColumnWidth(rt, i);
				}
			}
			if (rowsOrdinals == null || rowsSizes == null || colsOrdinals == null || colsSizes == null) return string.Empty;
			ArrayList al = GetTableArray(rt, rowsOrdinals, rowsSizes, colsOrdinals, colsSizes);
			if (al.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				string cellPadding = "0";
				string cellSpacing = "0";
				double tableWidth = 0;
				foreach (double w in colsSizes) tableWidth += GetUnitValue(w);

				HtmlStyle cs = new HtmlStyle(_css.UniqueName, this);
				cs.Parent = _curStyle;
				cs.LoadStyle(rt);
				HtmlStyle temp = _css.GetEqualStyle(cs);
				if (temp != null)
				{
					cs = temp;
				}
				else
				{
					_css.Add(cs.Name, cs);
					_css.NextNameId();
				}
				sb.Append("<table");
				if (FixedPositioning || GetTableSizingMode(rt) != TableSizingModeEnum.Auto) sb.Append(string.Format(" width={0}", QuotedPx(tableWidth * _scaling)));
				sb.Append(string.Format(" cellpadding={0}", Quoted(cellPadding)));
				sb.Append(string.Format(" cellspacing={0}", Quoted(cellSpacing)));
				sb.Append(string.Format(" class=\"{0}\"", cs.Name));
				sb.Append(">");
				for (int i = 0; i < al.Count; i++)
				{
					StringCollection sc = (StringCollection)al[i];
					if (FixedPositioning && string.IsNullOrEmpty(sc[0])) continue;
					sb.Append(Environment.NewLine);
					sb.Append("<tr");
					if (sc[0].Length > 0) sb.Append(' ').Append(sc[0]);
					sb.Append(">");
					for (int j = 1; j < sc.Count; j++)
					{
						if (sc[j] != null)
						{
							if (j % 2 != 0)
							{
								sb.Append("<td"); 
								if (sc[j].Length > 0) sb.Append(' ').Append(sc[j]);
								sb.Append(">");
							}
							else
							{
								sb.Append(sc[j]).Append("</td>");
							}
						}
					}
					sb.Append("</tr>");
				}
				sb.Append(Environment.NewLine);
				sb.Append("</table>");
				return sb.ToString();
			}

			return "";
		}

		#region ** Write RenderObject

		private string GetHtmlRenderObject(RenderObject ro)
		{
			bool isImage = false;
			bool optlinebreak = false;
			StringBuilder sb = new StringBuilder();
			if ((ro == null) || (ro.Visibility != VisibilityEnum.Visible))
				return String.Empty;

            if ( ro.FirstFragment == null && ro.Copies != null )
            {
                // page number copy that's out of page
                StackingRulesEnum stkr = ro.Stacking;
                foreach (RenderObject child in ro.Copies)
                {
                    string html = GetHtmlRenderObject(child);
                    if (html.Length > 0)
                    {
                        if (sb.Length > 0)
                        {
                            switch (stkr)
                            {
                                case StackingRulesEnum.BlockTopToBottom:
                                    sb.Append("<br />");
                                    break;
                                case StackingRulesEnum.InlineLeftToRight:
                                    sb.Append(" ");
                                    break;
                            }
                        }
                        
                        stkr = child.Stacking;
                        sb.Append(html);
                    }
                }
                return sb.ToString();
            }

			if (!InPage(ro)) return String.Empty;

			if( ro.Anchors != null && ro.Anchors.Count > 0 )
			{
				foreach( C1.FenleVel.C1Anchor anchor in ro.Anchors )
				{
					sb.Insert(0, string.Format("<a name=\"{0}\"></a>", ro.GetAnchorName(anchor)));
				}
			}

			if (ro is RenderArea)
			{
				RectangleD bounds = GetRenderFragment(ro).Bounds;
				double left, top;
				if (Paginated && ro.Stacking == StackingRulesEnum.InlineLeftToRight && ro.Fragments.Count > 1)
				{
					Image img = null;
					foreach (RenderFragment fr in ro.Fragments)
					{
						if (fr.PageIndex == PageIndex && fr is RenderAreaFragment)
						{
							img = GetFragment(fr);
							break;
						}
					}
					if (img != null)
						return GetHtmlImage(img, ro.Style, ro.FirstFragment);
				}
                {
                    left = _left;
                    {
                        top = _top;
                        _left += bounds.Left;
                        _top += bounds.Top;
                        sb.Append(GetHtmlRenderArea((RenderArea)ro));
                        _left = left;
                        _top = top;

                        if (sb.Length == 0)
                        {
                            // only borders, backgrounds and inline images might be here
                            foreach (RenderFragment fr in ro.Fragments)
                            {
                                if (fr.PageIndex == PageIndex && InCurrentFragment(fr))
                                {
                                    Image img = GetBackground(fr);
                                    if (img == null) break;
                                    RectangleF rcd = bounds.ToRectangleF();
                                    sb.Append(GetHtmlImage(img, ro.Style, ro.FirstFragment, new RectangleF(rcd.X, rcd.Y, img.Width, img.Height)));
                                    isImage = true;
                                    break;
                                }
                            }
                        }
                    }
                }
			}
			else if (ro is RenderImage)
			{
				isImage = true;
				sb.Append(GetHtmlRenderImage((RenderImage)ro));
			}
			else if (ro is RenderRichText)
			{
				sb.Append(GetHtmlRenderRichText((RenderRichText)ro));
				optlinebreak = true;
			}
			else if (ro is RenderParagraph)
			{
				sb.Append(GetHtmlRenderParagraph((RenderParagraph)ro));
				optlinebreak = true;
			}
			else if (ro is RenderText)
			{
				isImage = true;
				sb.Append(GetHtmlRenderText((RenderText)ro));
			}
			else if (ro is RenderTable)
			{
				double left = _left;
				double top = _top;
				RectangleD bounds = GetRenderFragment(ro).Bounds;
				_left += bounds.Left;
				_top += bounds.Top;
				sb.Append(GetHtmlRenderTable((RenderTable)ro));
				_left = left;
				_top = top;
			}
			else  // other render objects are exported as images
			{
				Image img = null;
				C1.FenleVel.Scripting.IScriptContext sc = null;
				foreach (RenderFragment fr in ro.Fragments)
				{
					if (fr.PageIndex == PageIndex && InCurrentFragment(fr))
					{
						img = GetFragment(fr);
						sc = fr;
						break;
					}
				}
				if (img != null && sc != null)
				{
					sb.Append(GetHtmlImage(img, ro.Style, sc));
					isImage = true;
				}
			}

			// add hyperlink
			if (ro.Hyperlink != null && ro.Hyperlink.LinkTarget != null)
			{
				string url = BuildLinkURL(ro.Hyperlink);
				if (url != null && url.Length > 0)
				{
					string nsc = _css.FindOrAddLinkStyle(ro.Style, ro.FirstFragment, ro.Hyperlink);
					StringBuilder attrs = new StringBuilder();
					if (nsc != null && nsc.Length > 0) attrs.Append(string.Format(" class=\"{0}\"", nsc));
					attrs.Append(string.Format(" href=\"{0}\"", url));
					PairTags(sb, "a", attrs.ToString());
				}
			}

			if (!Paginated && optlinebreak)
				sb.Append("<br />");

			if (isImage && Paginated && !_cellInside)
			{
				if (!ro.X.IsAuto)
				{
					if (!ro.Y.IsAuto)
					{
						if (AddField(ro, sb.ToString()))
						{
							return String.Empty;
						}
					}
				}
			}

			return sb.ToString();
		}

		private bool AddField(RenderObject ro, string textCode)
		{
			return AddField(ro.FirstFragment, ro, textCode);
		}

		private bool AddField(RenderFragment rf, RenderObject ro, string textCode)
		{
			double left, top;
			bool first = (rf == ro.FirstFragment);
			_bounds = rf.Bounds;
			if (!Paginated && first)
			{
				if (!ro.X.IsAuto)
				{
					if (!ro.Y.IsAuto)
					{
						left = _left + GetDocumentUnitValue(ro.X, _bounds.Left);
						top = _top + GetDocumentUnitValue(ro.Y, _bounds.Top);
					}
					else
					{
						left = _left + _bounds.Left;
						top = _top + _bounds.Top;
					}
				}
				else
				{
					left = _left + _bounds.Left;
					top = _top + _bounds.Top;
				}
			}
			else
			{
				left = _left + _bounds.Left;
				top = _top + _bounds.Top;
			}
			if (left > 0 && top > 0 && textCode.Length > 0)
			{
				HtmlStyle cs = _css.GetStyle(ro);
				double width = first ? GetDocumentUnitValue(ro.Width, _bounds.Width) : _bounds.Width;
				double height = first ? GetDocumentUnitValue(ro.Height, _bounds.Height) : _bounds.Height;

				RectangleD bounds = new RectangleD(left, top, width, height);
				HtmlField hf = new HtmlField(ro, bounds, PageIndex);
				if (ro.Parent != null)
				{
					hf.Parent = _hfs.GetField(ro.Parent);
				}
				hf.Style = _curStyle = cs;
				hf.ZOrder = ro.ZOrder;
				hf.Text = textCode;
				hf.Tag = "div";
				_hfs.Add(hf);
				return true;
			}
			return false;
		}

		#endregion
		#endregion

		private void DoExport()
		{
			_css = new HtmlStyles(this);

			_hfs = new HtmlFields(this);

			_wp = 0;

			_ps = _doc.PageLayout.PageSettings;
			if (_ps != null) PageMargins();

			if (_generateOutline) StartOutline();

			PrepareStyles();

			ExportRenderTree();

			if (_pagePerFile) ExportCssTable();

			if (_generateOutline || _generatePageLinks)
			{
				if (_linksLocation == LinksLocationsEnum.LeftFrame ||
					_linksLocation == LinksLocationsEnum.RightFrame ||
					_linksLocation == LinksLocationsEnum.TopFrame ||
					_linksLocation == LinksLocationsEnum.BottomFrame)
				{
					DoFrames();
					DoContentFrame();
				}
			}

			_startStage = false;
			PrepareStyles();
			_css.Clear();
			_css = null;
		}

		private void End()
		{
			// if both null, don't do anything ...
			if (_sh == null && _sb == null)
				return;

			FileStream fs;
			if (_pagePerFile)
			{
				int p = PageIndex+1;
				if (_doc != null && PageIndex < PageCount)
					p = _doc.Pages[PageIndex].PageNo;
				string fileName = _exportFolder + _mainframename + p.ToString("000") + _ext;
				fs = CreateFileStream(fileName, _firstFile == null);
				if (_firstFile == null) _firstFile = fileName;
			}
			else
				fs = CreateFileStream(_exportFolder + _mainframename + _ext, true);

			if (_sh != null)
			{
				_sh.WriteTo(fs);
				_sh.Close();
				_sh = null;
			}
			if (_sb != null)
			{
				_sb.WriteTo(fs);
				_sb.Close();
				_sb = null;
			}

			fs.Close();
			fs = null;
		}

		private void PrepareStyles()
		{

		}

		private void AddOutline(OutlineNodeCollection nodes, bool anchor, int level)
		{
			AddOutline(nodes, anchor, level, "");
		}

		private void AddOutline(OutlineNodeCollection nodes, bool anchor, int level, string path)
		{
			int i = 1;
			foreach (OutlineNode node in nodes)
			{
				if (node.LinkTarget != null)
				{
					DocumentLocation dl = node.LinkTarget.GetDocumentLocation(-1, _doc);
					if (dl != null && PageIndex == dl.PageIndex)
					{
						string id = string.Format("prv{0}{1}_{2}_{3}", path, i, level, PageIndex);
						if (anchor) AddOutlineAnchor(node, id);
						else AddOutlineHref(node, id);
					}
				}
				if (node.HasChildren) AddOutline(node.Children, anchor, level + 1, path + i.ToString() + "-");
				++i;
			}
		}

		private void AddOutlineAnchor(OutlineNode oi, string id)
		{
			_sb.StartTag("a", false, false);
			_sb.WriteStr(" name=" + Quoted("oi" + id));
			_sb.EndStartTag(false);
			_sb.EndTag("a", true);
		}

		private void AddOutlineHref(OutlineNode node, string id)
		{
			for (int i = 2; i <= node.Level; ++i) _so.WriteStr("&nbsp;&nbsp;");
			if (node.Level >= 2) _so.WriteStr("&bull;&nbsp;");
			_so.StartTag("a", false, false);
			string href = "#oi" + id;
			if ( _pagePerFile ) href = _mainframename + _doc.Pages[PageIndex].PageNo.ToString("000") + _ext + href; 
			else if (_linksLocation > LinksLocationsEnum.TopPage) href = _mainframename + _ext + href;
			_so.WriteStr(" href=" + Quoted(href));
			if (_linksLocation > LinksLocationsEnum.TopPage) _so.WriteStr(" target=\"main_frame\"");
			_so.EndStartTag(false);
			_so.WriteStr(node.Caption);
			_so.EndTag("a", false);
			_so.StartTag("br", true, true);
		}

		private void DoHtmlHeader()
		{
			_sh = new C1HtmlWriter();

			_sh.StartHtml();
			_sh.StartHead();

			_sh.StartTag("title", true, false);
			string title = "";
			if (_doc.DocumentInfo.Title == "")
				title = string.IsNullOrEmpty(_mainframename) ? "C1Document" : _mainframename;
			else
				title = _doc.DocumentInfo.Title;
			if (_pagePerFile)
				title += this.PageIndex.ToString();
			_sh.WriteStr(title);
			_sh.EndTag("title", true);

			if (_pagePerFile)
			{
				_sh.StartTag("link", false, false);
				_sh.WriteStr(" rel=\"stylesheet\" href=" + Quoted(_cssfilename) + "type=" + Quoted("text/css"));
				_sh.EndStartTag(true);
			}
			else
			{
				_sh.StartTag("style type=\"text/css\"", true, false);
				_sh.WriteStr("<!--");
				_sh.WriteLine();
				_css.WriteStyleTag(_sh);
				_sh.WriteStr("-->");
				_sh.EndTag("style", true);
			}

			_sh.EndHead();
		}

		private void ExportCssTable()
		{
			C1HtmlWriter writer = new C1HtmlWriter();
			_css.WriteStyleTag(writer);
			FileStream fs = CreateFileStream(_exportFolder + _cssfilename, false);
			writer.WriteTo(fs);
			writer.Close();
			writer = null;
			fs.Close();
			fs = null;
		}

		private void StartOutline()
		{
			_so = new C1HtmlWriter();
		}

		private void StartBody()
		{
			_sb = new C1HtmlWriter();
			_sb.StartTag("body", false, false);
			_sb.WriteStr(BodyColor());
			_sb.EndStartTag(true); 

			int pagecount = _doc.Pages.Count;
			if (_generatePageLinks && _linksLocation == LinksLocationsEnum.TopPage)
				ExportHorzPageNumbers(_sb, 1, pagecount);
		}

		private void EndBody()
		{
			_sb.EndTag("body", true);
			_sb.EndTag("html", false);
		}

		private void DoContentFrame()
		{
			C1HtmlWriter writer = new C1HtmlWriter();
			writer.StartHtml();
			writer.StartHead();
			writer.StartTag("title", true, false);
			if (_doc.DocumentInfo.Title == "")
				writer.WriteStr("C1Document - contents");
			else
				writer.WriteStr(_doc.DocumentInfo.Title + " - contents");
			writer.EndTag("title", true);
			writer.EndHead();

			writer.StartTag("body", false, false);
			writer.EndStartTag(true);

			writer.StartTag("p", false, false);
			writer.WriteStr(" style=" + Quoted("font-family:Arial;font-size:8pt"));
			writer.EndStartTag(true);

			int pagecount = _doc.Pages.Count;
			if (GeneratePageLinks)
			{
				if (_linksLocation == LinksLocationsEnum.LeftFrame || _linksLocation == LinksLocationsEnum.RightFrame)
					ExportVertPageNumbers(writer, 1, pagecount);
				else
					ExportHorzPageNumbers(writer, 1, pagecount);
			}
			else
			{
				ExportOutline(writer);
			}

			writer.EndTag("p", true);
			writer.EndTag("body", true);
			writer.EndHtml();

			FileStream fs = CreateFileStream(_exportFolder + _leftframename + _ext, false);
			writer.WriteTo(fs);
			writer.Close();
			writer = null;
			fs.Close();
			fs = null;
		}

		private void ExportOutline(C1HtmlWriter writer)
		{
			writer.Flush();
			_so.WriteTo(writer);
			_so.Close();
			_so = null;
		}

		private void DoFrames()
		{
			C1HtmlWriter writer = new C1HtmlWriter();
			writer.StartHtml();
			writer.StartHead();
			writer.StartTag("title", true, false);
			if (_doc.DocumentInfo.Title == "")
				writer.WriteStr("C1Document");
			else
				writer.WriteStr(_doc.DocumentInfo.Title);
			writer.EndTag("title", true);
			writer.EndHead();
			
			writer.StartTag("frameset", false, false);
			switch (_linksLocation )
			{
				case LinksLocationsEnum.LeftFrame : 
					writer.WriteStr(" cols=\"15%,*\" frameborder=\"YES\" border=\"1\" framespacing=\"0\" rows=\"*\"");
					break;
				case LinksLocationsEnum.RightFrame : 
					writer.WriteStr(" cols=\"85%,*\" frameborder=\"YES\" border=\"1\" framespacing=\"0\" rows=\"*\"");
					break;
				case LinksLocationsEnum.TopFrame : 
					writer.WriteStr(" cols=\"*\" frameborder=\"YES\" border=\"1\" framespacing=\"0\" rows=\"10%,*\"");
					break;
				case LinksLocationsEnum.BottomFrame : 
					writer.WriteStr(" cols=\"*\" frameborder=\"YES\" border=\"1\" framespacing=\"0\" rows=\"90%,*\"");
					break;
			}

			int pageIndex = _doc != null ? _doc.Pages.MinPageNo : 1;
			string mainFileName = _pagePerFile ? _mainframename + pageIndex.ToString("000") + _ext : _mainframename + _ext;

			writer.EndStartTag(true);
			writer.StartTag("frame", false, false);
			if (_linksLocation == LinksLocationsEnum.LeftFrame || _linksLocation == LinksLocationsEnum.TopFrame)
				writer.WriteStr(" name=\"left_frame\" src=" + Quoted(_leftframename + _ext));
			else
				writer.WriteStr(" name=\"main_frame\" src=" + Quoted(mainFileName));
			writer.EndStartTag(true);
			writer.StartTag("frame", false, false);
			if (_linksLocation == LinksLocationsEnum.LeftFrame || _linksLocation == LinksLocationsEnum.TopFrame)
				writer.WriteStr(" name=\"main_frame\" scrolling=\"AUTO\" src=" + Quoted(mainFileName));
			else
				writer.WriteStr(" name=\"left_frame\" scrolling=\"AUTO\" src=" + Quoted(_leftframename + _ext));
			writer.EndStartTag(true);
			writer.EndTag("frameset", true);
			writer.EndHtml();

			FileStream fs = CreateFileStream(_exportFolder + _framefilename + _ext, true);
			writer.WriteTo(fs);
			writer.Close();
			writer = null;
			fs.Close();
			fs = null;
		}

		private void PageNumHref(int number, string text, C1HtmlWriter writer)
		{
			if (Range.Contains(number))
			{
				writer.StartTag("a", false, false);
				if (_pagePerFile)
					writer.WriteStr(" href=" + Quoted(_mainframename + number.ToString("000") + _ext));
				else if (_linksLocation == LinksLocationsEnum.TopPage)
					writer.WriteStr(" href=" + Quoted("#page" + number.ToString()));
				else
					writer.WriteStr(" href=" + Quoted(_mainframename + _ext + "#page" + number.ToString()));
				if (_linksLocation > LinksLocationsEnum.TopPage)
					writer.WriteStr(" target=\"main_frame\"");
				writer.EndStartTag(false);
				writer.WriteStr(text);
				writer.EndTag("a", false);
			}
		}

		private void ExportHorzPageNumbers(C1HtmlWriter writer, int startPage, int endPage)
		{
			writer.StartTag("div", false, false);
			if (_linksLocation == LinksLocationsEnum.TopPage)
				writer.WriteStr(" style=" + Quoted("text-align:center; position:absolute; top:" + 
                    ToText(_hh * _scaling) + "px; width:" + (_wp * _scaling).ToString() + "px"));
			else
				writer.WriteStr(" style=" + Quoted("text-align:center; width:" + (_wp * _scaling).ToString() + "px"));
			writer.EndStartTag(false);

			if (_linksLocation == LinksLocationsEnum.TopPage)
			{
				writer.StartTag("a", false, false);
				int pageNum = _doc != null ? _doc.Pages[PageIndex].PageNo : PageIndex + 1;
				writer.WriteStr(" name=" + Quoted(GetNewPageBookmark(pageNum, PageIndex)));
				writer.EndStartTag(false);
				writer.EndTag("a", true);

				_dopagehref = false;
			}

			if (_navBar.Length > 0 && _linksLocation == LinksLocationsEnum.TopPage)
			{
				writer.WriteStr(ExportHorzNavBar());
			}
			else
			{
				writer.WriteStr("Page: ");

				int pp_top = 1;
				int pp_bottom = PageCount;

				if (startPage < pp_top) startPage = pp_top;
				if (startPage > pp_bottom) startPage = pp_bottom;
				if (endPage < pp_top) endPage = pp_top;
				if (endPage > pp_bottom) endPage = pp_bottom;

				if (_maxhorzpages > 0)
				{
					if (endPage - startPage > _maxhorzpages)
						endPage = startPage + _maxhorzpages;
				}

				if (startPage > pp_top)
				{
					PageNumHref(startPage - 1, "&lt;&lt;&lt;", writer);
					writer.WriteStr(" ");
				}

				for (int i = startPage; i <= endPage; i++)
				{
					PageNumHref(i, i.ToString(), writer);
					writer.WriteStr(" ");
				}

				if (endPage < pp_bottom)
				{
					endPage++;
					PageNumHref(endPage, "&gt;&gt;&gt;", writer);
				}
			}
			writer.EndTag("div", true);
		}

		private void ExportVertPageNumbers(C1HtmlWriter writer, int startPage, int endPage)
		{
			writer.WriteStr("Pages:");
			writer.WriteLine();

			int pp_top = 1;
			int pp_bottom = PageCount;

			if (startPage < pp_top) startPage = pp_top;
			if (startPage > pp_bottom) startPage = pp_bottom;
			if (endPage < pp_top) endPage = pp_top;
			if (endPage > pp_bottom) endPage = pp_bottom;

			if (_maxhorzpages > 0)
			{
				if (endPage - startPage > _maxhorzpages)
					endPage = startPage + _maxhorzpages;
			}

			if (startPage > pp_top)
			{
				writer.StartTag("p", true, false);
				PageNumHref(startPage - 1, "Previous...", writer);
				writer.EndTag("p", true);
			}

			for (int i = startPage; i <= endPage; i++)
			{
				writer.StartTag("p", true, false);
				PageNumHref(i, "Page " + i.ToString(), writer);
				writer.EndTag("p", true);
			}

			if (endPage < pp_bottom)
			{
				endPage++;
				writer.StartTag("p", true, false);
				PageNumHref(endPage, "More...", writer);
				writer.EndTag("p", true);
			}
		}

		private string ExportHorzNavBar()
		{
			if (_navBar.Length == 0 || _linksLocation != LinksLocationsEnum.TopPage) return "";

			int firstpage = 1;
			int lastpage = PageCount;
			int curpage = PageIndex + 1;

			int nextpage = Math.Min(curpage+1, lastpage);
			int prevpage = Math.Max(curpage - 1, firstpage);

			string firstref; string nextref; string previousref; string lastref;

			if (_pagePerFile)
			{
				firstref = " href=" + Quoted(_mainframename + firstpage.ToString("000") + _ext);
				nextref = " href=" + Quoted(_mainframename + nextpage.ToString("000") + _ext);
				previousref = " href=" + Quoted(_mainframename + prevpage.ToString("000") + _ext);
				lastref = " href=" + Quoted(_mainframename + lastpage.ToString("000") + _ext);
			}
			else
			{
				firstref = " href=" + Quoted("#page" + firstpage.ToString());
				previousref = " href=" + Quoted("#page" + prevpage.ToString());
				nextref = " href=" + Quoted("#page" + nextpage.ToString());
				lastref = " href=" + Quoted("#page" + lastpage.ToString());
			}

			string res = _navBar;
			int n = res.IndexOf("%s");
			if (n >= 0) res = res.Substring(0, n) + firstref + res.Substring(n + 2);

			n = res.IndexOf("%s");
			if (n >= 0) res = res.Substring(0, n) + previousref + res.Substring(n + 2);

			n = res.IndexOf("%d");
			if (n >= 0) res = res.Substring(0, n) + curpage.ToString() + res.Substring(n + 2);

			n = res.IndexOf("%d");
			if (n >= 0) res = res.Substring(0, n) + lastpage.ToString() + res.Substring(n + 2);

			n = res.IndexOf("%s");
			if (n >= 0) res = res.Substring(0, n) + nextref + res.Substring(n + 2);

			n = res.IndexOf("%s");
			if (n >= 0) res = res.Substring(0, n) + lastref + res.Substring(n + 2);

			return res;
		}

		private void DrawLine()
		{
			if (Paginated)
			{
				_hh += _bh;

				if (_pageSeparators)
				{
					_sb.StartTag("hr", false, false);
					_sb.WriteStr(" style=" + Quoted("position:absolute; top:" + ToText(_hh * _scaling) + "px"));
					_sb.EndStartTag(true);
				}
				else
				{
					_hh -= (_mt + _mb) / 2;
				}

				int pagecount = _doc.Pages.Count;
				if ((PageIndex + 1 < pagecount) && _generatePageLinks && _linksLocation == LinksLocationsEnum.TopPage)
					ExportHorzPageNumbers(_sb, 1, pagecount);
			}
		}

		private void CompleteHtmlFile()
		{
			EndBody();
			DoHtmlHeader();
			End();
		}

		private void ExportRenderTree()
		{
			_hh = 0;
			_usedObjects.Clear();
			if (!_pagePerFile) StartBody();

			OutputRange rnge = Range;
			int toprange = Paginated ? Math.Min(PageCount, rnge.PageCount) : PageCount;

			int counter = 0;

			for (int k = 0; k < PageCount; k++)
			{
				int m = Paginated && rnge.Inverted ? PageCount - k - 1 : k;
				if (!Paginated || rnge.Contains(m + 1))
				{
					if (m_LongOperation != null) m_LongOperation(this, new C1.Win.LongOperationEventArgs((double)(++counter) / (2 * toprange), false));

					C1Page page = _doc.Pages[m];
					PageIndex = m;
					_left = _top = 0d;
					ArrayList oh = new ArrayList();//object headers
					ArrayList oo = new ArrayList();//other objects
					ArrayList of = new ArrayList();//object footers
					foreach (RenderFragment rf in page.Fragments)
					{
						RenderObject ro = rf.RenderObject;
						if (ro is RenderEmpty) continue;
						if (ro == _doc.PageLayout.PageHeader || ro.OwnerInt is DocumentHeader)
						{
							oh.Add(rf);
						}
						else if (ro == _doc.PageLayout.PageFooter || ro.OwnerInt is DocumentFooter)
						{
							of.Add(rf);
						}
						else
						{
							oo.Add(rf);
						}
					}
					foreach (RenderFragment rf in oh)
					{
						FragmentExport(rf);
					}
					foreach (RenderFragment rf in oo)
					{
						FragmentExport(rf);
					}
					foreach (RenderFragment rf in of)
					{
						FragmentExport(rf);
					}
				}
			}

			counter = 0;

			for (int pageCount = 0; pageCount < PageCount; pageCount++)
			{
				int i = Paginated && rnge.Inverted ? PageCount - pageCount - 1 : pageCount;
				if (!Paginated || rnge.Contains(i + 1))
				{
					if (m_LongOperation != null) m_LongOperation(this, new C1.Win.LongOperationEventArgs(0.5 + (double)(++counter) / (2 * toprange), false));

					C1Page page = _doc.Pages[i];
					_ps = page.PageSettings;
					PageMargins();
					_prev = null;
					if (_pagePerFile) StartBody();
					PageIndex = i;
					if (_generateOutline && _doc.Outlines != null && _doc.Outlines.Count > 0) AddOutline(_doc.Outlines, false, 1);
					_dopagehref = true;

					// Texts after any other objects
					List<HtmlField> texts = new List<HtmlField>();
					foreach (HtmlField hf in _hfs)
					{
						if (hf.PageIndex == i)
						{
							if (hf.Fragment == null) texts.Add(hf);
							else FieldExport(hf);
						}
					}
					foreach (HtmlField hf in texts)
					{
						RectangleF bounds = GetBoundsRect(hf);
						if (hf.Text.Length > 0 && !bounds.IsEmpty)
						{
							hf.ZOrder = (hf.ZOrder < int.MaxValue ? 1 + hf.ZOrder : hf.ZOrder);
							FieldExport(hf);
						}
					}

					while (_prev != null)
					{
						_sb.EndTag(_prev.Tag, true);
						_prev = _prev.Parent;
					}
					if (_pagePerFile) CompleteHtmlFile();
					else DrawLine();
				}
			}

			if (!_pagePerFile) CompleteHtmlFile();
		}

		private C1Page FindAnchorPage(string anchorName)
		{
			C1AnchorInfo aai = _doc.FindAnchor(anchorName);
			if (aai != null && aai.PageIndex >= 0 && aai.PageIndex < _doc.Pages.Count)
				return _doc.Pages[aai.PageIndex];
			return null;
		}

		internal override string BuildLinkURL(C1Hyperlink hlink)
		{
			if (hlink.LinkTarget is C1LinkTargetAnchor && _pagePerFile)
			{
				C1Page page = FindAnchorPage( ((C1LinkTargetAnchor)hlink.LinkTarget).AnchorName );
				if ( page != null )
				{
					return string.Format( "{0}{1}{3}{2}", 
                        _mainframename, page.PageNo.ToString("000"), ((C1LinkTargetAnchor)hlink.LinkTarget).URL, _ext);
				}
				else
					return hlink.LinkTarget.URL;
			}
			return base.BuildLinkURL(hlink);
		}

		private void FragmentExport(RenderFragment rf)
		{
			_curlev = rf.Level;

			RenderObject ro = rf.RenderObject;
			if (ro is RenderEmpty) return;
			if (_startStage)
			{
				if (!Paginated && _usedObjects.ContainsKey(ro))
					return;

				HtmlStyle cs = _css.GetStyle(ro);
				HtmlField hf = new HtmlField(rf);
				if (ro.Parent != null)
				{
					hf.Parent = _hfs.GetField(ro.Parent);
				}
				hf.Style = _curStyle = cs;
				hf.ZOrder = ro.ZOrder;
				hf.Tag = "div";

				if (!Paginated)
					_usedObjects.Add(ro, hf);

				_currentFragment = rf;
				_left = _top = 0d;
				_bounds = rf.Bounds;

				if (ro is RenderImage)
				{
					ImageAlign x = ro.Style.GetImageAlign(rf);
					if (x.TileHorz || x.TileVert) hf.Text = "tile";
					else hf.Text = GetHtmlRenderImage((RenderImage)ro, GetContentRect(hf));
				}
				else
				{
					hf.Text = GetHtmlRenderObject(ro);
				}

				if (!Paginated || ro is RenderArea || ro is RenderImage || ro is RenderRichText || ro is RenderParagraph ||
					ro is RenderText || ro is RenderTable)
				{
					if (hf.Text.Length > 0)
					{
						if (hf.Object != null && hf.Object is RenderTextBase)
						{
							hf.ZOrder = (ro.ZOrder < int.MaxValue ? 2 + ro.ZOrder : ro.ZOrder);
						}
						_hfs.Add(hf);
					}
				}
				else
				{
					bool exists = false;
					foreach (object obj in _hfs)
						if (((HtmlField)obj).Object == hf.Object)
						{
							exists = true; break;
						}
					if (!exists) _hfs.Add(hf);
				}
				_currentFragment = null;
			}
		}

		private RenderFragment GetRenderFragment(RenderObject ro)
		{
			foreach (RenderFragment rf in ro.Fragments)
			{
				if (rf.PageIndex == PageIndex && InCurrentFragment(rf)) return rf;
			}
			return ro.FirstFragment;
		}

		private bool InCurrentFragment(RenderFragment rf)
		{
			if (!Paginated || _currentFragment == null) return true;
			RenderFragment cur = rf;
			while (true)
			{
				if (_currentFragment == cur) return true;
				if (cur.Parent == null) break;
				cur = cur.Parent;
			}
			return false;
		}

		private void FieldExport(HtmlField hf)
		{
			if (hf == null) return;
			if (_prev != null)
			{
				while (_prev.Level >= hf.Level)
				{
					if (!_prev.IsEmpty) _sb.EndTag(_prev.Tag, true);
					_prev = _prev.Parent;
					if (_prev == null || _prev.Parent == null) break;
				}
			}

			if (hf.Tag.Length > 0)
			{
				_sb.StartTag(hf.Tag, false, false);

				_sb.WriteStr(" id=" + Quoted("v" + _objCount.ToString()));
				++_objCount;

				bool first = false;
				if (hf.Object is RenderObject)
				{
					RenderObject ro = (RenderObject)hf.Object;
					first = (ro.Parent == null || ro.Name == "Page" || ro.Name == "pageHeader" || ro.Name == "pageFooter" ||  hf.ZOrder != 0 || hf.Fragment == null);
				}

				// coords
				_sb.WriteStr(Coords(hf, first));

				// styles
				if (hf.Parent != null)
				{
					if (hf.Parent.Parent == null || hf.Style.Name.CompareTo(hf.Parent.Style.Name) != 0)
						_sb.WriteStr(hf.Style.GetStyleClass());
				}
				else
				{
					if (hf.Style != null)
						_sb.WriteStr(hf.Style.GetStyleClass());
				}

				_sb.EndStartTag((hf.Tag != "p"));

				if (_dopagehref)
				{
					TelviLor d = Utils.AsTelviLor(Document);
					int p = d != null ? d.Pages[PageIndex].PageNo : PageIndex + 1;
					if (Paginated)
					{
						_sb.StartTag("div", false, false);
						_sb.WriteStr( " style=\"position:absolute;left:0px;top:0px;width:1px;height:1px;\"");
						_sb.EndStartTag(false);
						_sb.StartTag( "a", false, false);
						_sb.WriteStr( " name=" + Quoted( this.GetNewPageBookmark( p, this.PageIndex)));
						_sb.EndStartTag( false);
						_sb.EndTag( "a", false);
						_sb.EndTag( "div", true);
					}
					else
					{
						_sb.StartTag( "a", false, false);
						_sb.WriteStr( " name=" + Quoted( this.GetNewPageBookmark( p, this.PageIndex)));
						_sb.EndStartTag( false);
						_sb.EndTag( "a", false);
					}
                    _dopagehref = false;
				}
				if (_generateOutline && _doc.Outlines != null && _doc.Outlines.Count > 0)
					AddOutline(_doc.Outlines, true, 1);
			}

			if (hf.Object is RenderObject)
			{
				RenderObject ro = (RenderObject)hf.Object;
				C1Hyperlink hl = ro.Hyperlink;
				if (hl != null)
				{
					_sb.StartTag(string.Format("a href=\"{0}\"", BuildLinkURL(hl)), true, true);
				}

				C1.FenleVel.C1AnchorCollection anchors = ro.Anchors;
				foreach (C1.FenleVel.C1Anchor anchor in anchors)
				{
					_sb.StartTag(string.Format("a name=\"{0}\"", ro.GetAnchorName(anchor)), true, true);
				}

				if (ro is RenderImage && hf.Text != "tile") _sb.WriteStr(hf.Text);
				else if (hf.Text.Length > 0 && hf.Tag == "div")
				{
					string text = hf.Text;
					if (text.StartsWith("<span") && text.EndsWith("span>"))
					{
						int p = text.IndexOf('>');
						if (text.Substring(13, p - 14) == hf.Style.Name && text.IndexOf("<span", 5) == -1)
							text = "<div" + text.Substring(5, text.Length - 10) + "div>";
					}
					_sb.WriteStr(text);
				}
				else
				{
					Image img = DrawField(hf);
					if (img != null) _sb.WriteStr(GetHtmlImage(img, ro.Style, ro.FirstFragment));
				}

				foreach (object obj in anchors)
				{
					C1.FenleVel.C1Anchor anchor = (C1.FenleVel.C1Anchor)obj;
					_sb.EndTag("a", true);
				}

				if (hl != null)
				{
					_sb.EndTag("a", true);
				}
			}
			else if (hf.Text.Length > 0)
			{
				_sb.WriteStr(hf.Text);
			}
			_prev = hf;
		}

		internal static bool HtmlCompatible(RenderObject ro)
		{
			if (ro is RenderImage || ro is RenderParagraph || ro is RenderRichText ||
				ro is RenderTable || (ro is RenderText && ((RenderText)ro).TextLength > 0))
				return true;
			return false;
		}

		private Image GetBackground(RenderFragment rf)
		{
			return GetBackground(rf, rf.RenderObject, rf.Bounds);
		}

        private Image GetBackground(RenderFragment rf, RectangleD r)
        {
            return GetBackground(rf, rf.RenderObject, r);
        }

        private Image GetBackground(RenderFragment rf, RenderObject ro, RectangleD rcd)
        {
            if (ro == null || rf == null || rcd.IsEmpty) return null;
            Style style = ro.Style;
            Color backColor = style.GetBackColor(rf);
            if (Utils.IsColorWhite(backColor) || backColor.A == 0)
            {
                if (!style.HasActualBackgroundImage(rf))
                    return null;
            }

            int width = 1 + (int)Math.Round(GetUnitValue(rcd.Width));
            int height = 1 + (int)Math.Round(GetUnitValue(rcd.Height));
            TelviLor doc = Utils.AsTelviLor(Document);
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                Rectangle r = new Rectangle(0, 0, bmp.Width, bmp.Height);
                using (C1.FenleVel.DictionaryImageLink.ImageInfo ii = style.GetBackgroundImage(rf))
                {
                    Image img = ii.Image;
                    if (img != null)
                    {
                        ImageAlign ia = style.GetBackgroundImageAlign(rf);
                        if (ia.TileHorz || ia.TileVert)
                        {
                            WrapMode wm = WrapMode.Clamp;
                            if (ia.TileHorz && ia.TileVert) wm = WrapMode.Tile;
                            else if (ia.TileHorz) wm = WrapMode.TileFlipX;
                            else if (ia.TileVert) wm = WrapMode.TileFlipY;
                            TextureBrush tBrush = new TextureBrush(img, wm, r);
                            g.FillRectangle(tBrush, r);
                        }
                        else
                        {
                            g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                        }
                    }
                    else if (!Utils.IsColorEmpty(backColor))
                    {
                        SolidBrush sb = new SolidBrush(Utils.FromWpfColor(backColor));
                        g.FillRectangle(sb, r);
                    }
                    else
                    {
                        Color temp = backColor;
                        if (temp.IsEmpty) temp = Color.White;
                        SolidBrush sb = new SolidBrush(temp);
                        g.FillRectangle(sb, r);
                    }
                }
                return bmp;
            }
        }
		
		private void DrawFragment(Graphics g, RenderFragment rf, RectangleD r)
        {
            TelviLor doc = Utils.AsTelviLor(Document);
            Rectangle nr;
            if (doc != null)
                nr = doc.FromRU(r, g.DpiX, g.DpiY, false);
            else
                nr = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
			rf.Draw(g, nr, Rectangle.Empty, true, true, false);
        }

		private Image GetFragment(RenderFragment rf)
		{
			return GetFragment(rf, rf.RenderObject, rf.Bounds);
		}

        private Image GetFragment(RenderFragment rf, RectangleD r)
        {
            return GetFragment(rf, rf.RenderObject, r);
        }

		private Image GetFragment(RenderFragment rf, RenderObject ro, RectangleD rcd)
		{
			if (ro == null || rf == null || rcd.IsEmpty) return null;
            Style style = ro.Style;

            int width = 1 + (int)Math.Round(GetUnitValue(rcd.Width));
            int height = 1 + (int)Math.Round(GetUnitValue(rcd.Height));
            TelviLor doc = Utils.AsTelviLor(Document);
            Color backColor = style.GetBackColor(rf);
            Bitmap bmp = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				Rectangle r = new Rectangle(0, 0, bmp.Width, bmp.Height);
				using (C1.FenleVel.DictionaryImageLink.ImageInfo ii = style.GetBackgroundImage(rf))
				{
					Image img = ii.Image;
					if (img != null)
					{
						ImageAlign ia = style.GetBackgroundImageAlign(rf);
						if (ia.TileHorz || ia.TileVert)
						{
							WrapMode wm = WrapMode.Clamp;
							if (ia.TileHorz && ia.TileVert) wm = WrapMode.Tile;
							else if (ia.TileHorz) wm = WrapMode.TileFlipX;
							else if (ia.TileVert) wm = WrapMode.TileFlipY;
							TextureBrush tBrush = new TextureBrush(img, wm, r);
							g.FillRectangle(tBrush, r);
						}
						else
						{
							g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
						}
					}
					else if (!Utils.IsColorEmpty(backColor))
					{
                        SolidBrush sb = new SolidBrush(Utils.FromWpfColor(backColor));
						g.FillRectangle(sb, r);
					}
					else
					{
						if (backColor.IsEmpty) backColor = Color.White;
						SolidBrush sb = new SolidBrush(backColor);
						g.FillRectangle(sb, r);
					}
				}
				
				if ( ro is RenderArea && ro.Stacking != StackingRulesEnum.InlineLeftToRight )
				{
					foreach( RenderObject child in ((RenderArea)ro).Children )
					{
						if ( !HtmlCompatible(child) )
						{
							foreach( RenderFragment f in child.Fragments )
							{
								if ( f.PageIndex == PageIndex )
								{
									DrawFragment( g, f, f.Bounds );
								}
							}
						}
					}
				}
				else
					DrawFragment(g, rf, new RectangleD(0, 0, rcd.Width, rcd.Height));
				if (IsEmptyBitmap(bmp, r)) return null;

				return bmp;
			}
		}

		private Image DrawField(HtmlField hf)
		{
			return GetFragment(hf.Fragment, hf.Object as RenderObject, hf.Bounds);
		}

		#endregion

		#region ** RtfToHtml classes

		#region ** TextAttributes
		internal class TextAttributes
		{
			public Color TextColor;
			public Font TextFont;

			public bool Equals(TextAttributes ta)
			{
				bool res = false;
				res = ta.TextColor.Equals(TextColor);
				if ( res )
					res = ta.TextFont.Equals(TextFont);
				return res;
			}
		}

		#endregion

		#region ** ParaAttributes
		internal class ParaAttributes
		{
			public System.Windows.Forms.HorizontalAlignment Alignment;
			public int FirstIndent;
			public int LeftIndent;
			public int RightIndent;
			public int BulletIndent;
			public bool Bullet;

			public bool Equals(ParaAttributes pa)
			{
				bool res = false;
				res = pa.Alignment.Equals(Alignment);
				if ( res ) res = pa.Bullet.Equals(Bullet);
				if ( res ) res = pa.BulletIndent.Equals(BulletIndent);
				if ( res ) res = pa.FirstIndent.Equals(FirstIndent);
				if ( res ) res = pa.LeftIndent.Equals(LeftIndent);
				if ( res ) res = pa.RightIndent.Equals(RightIndent);
				return res;
			}
		}

		#endregion

		#region ** RtfToHtml
		internal class RtfToHtml : IDisposable
		{
			private int _start;
			private int _length;
			private StringBuilder _html;
			private RichTextBox _rtfBox;
			private TextAttributes _curTA;
			private ParaAttributes _curPA;

			private object _owner;

			public RtfToHtml(object owner) : this(owner, 0, -1) {}

			public RtfToHtml(object owner, int start, int length)
			{
				_owner = owner;
				_start = start;
				_length = length;
				_html = new StringBuilder();
				_rtfBox = new RichTextBox();
				_curTA = new TextAttributes();
				_curPA = new ParaAttributes();
			}

			public void Dispose()
			{
				_rtfBox.Dispose();
			}

			#region ** public

			#region ** properties

			public string Rtf
			{
				set	{ _rtfBox.Rtf = value; }
				get { return _rtfBox.Rtf; }
			}

			public string HtmlBody
			{
				get
				{
					if ( _html.Length <= 0 )
						return "<div />\r\n";
					return _html.ToString();
				}
			}

			#endregion

			#region ** methods

			public bool Execute()
			{
				ScanText();
				return true;
			}

			#endregion

			#endregion

			#region ** private

			private void ScanText()
			{
				int start = _start;
				int len = _length == -1 ? _rtfBox.TextLength : _length;
				if (len == 0 || start > _rtfBox.TextLength) return;
				int chars = Math.Min(_start + len, _rtfBox.TextLength);
				_rtfBox.Select(start, 1);
				OpenParaTag();
				OpenTextTag();
				string prevText = _rtfBox.SelectedText;
				start++;
				for (; start < chars; start++)
				{
					if (EndOfLine(ref start))
					{
						WriteText(prevText);
						CloseTextTag();
						CloseParaTag();
						while (start < chars && EndOfLine(ref start))
						{
							WriteText("\r\n");
						}
						if (start >= chars) return;
						_rtfBox.Select(start, 1);
						OpenParaTag();
						OpenTextTag();
						prevText = _rtfBox.SelectedText;
						start++;
					}
					_rtfBox.Select(start, 1);
					if (TextAttrsChanged() && prevText.Length > 0)
					{
						WriteText(prevText);
						CloseTextTag();
						OpenTextTag();
						prevText = "";
					}
					prevText += _rtfBox.SelectedText;
				}
				WriteText(prevText);
				CloseTextTag();
				CloseParaTag();
			}

			private bool EndOfLine(ref int charpos)
			{
				bool res = _rtfBox.Text[charpos] == '\n';
				if (res) charpos = charpos + 1;
				else
					if (charpos < _rtfBox.TextLength - 1)
				{
					res = (_rtfBox.Text[charpos] == '\r' && _rtfBox.Text[charpos + 1] == '\n');
					if (res) charpos = charpos + 2;
				}
				return res;
			}

			#region ** open/close tags

			private void OpenParaTag()
			{
				_curPA.Alignment = _rtfBox.SelectionAlignment;
				_curPA.Bullet = _rtfBox.SelectionBullet;
				_curPA.BulletIndent = _rtfBox.BulletIndent;
				_curPA.FirstIndent = _rtfBox.SelectionHangingIndent;
				_curPA.LeftIndent = _rtfBox.SelectionIndent;
				_curPA.RightIndent = _rtfBox.SelectionRightIndent;
				_html.Append("<div ").Append(Styles.GetStyle(_curPA).GetStyleClass()).Append('>');
			}

			private void CloseParaTag()
			{
				_html.Append("</div>\r\n");
			}

			private void OpenTextTag()
			{
				_curTA.TextFont = _rtfBox.SelectionFont;
				_curTA.TextColor = _rtfBox.SelectionColor;
				_html.Append("<span ").Append(Styles.GetStyle(_curTA).GetStyleClass()).Append('>');
			}

			private void CloseTextTag()
			{
				_html.Append("</span>");
			}

			#endregion

			#region ** functions

			private void WriteText(string text)
			{
				HtmlExporter owh = _owner as HtmlExporter;
				if (owh != null)
					_html.Append(owh.ReplaceSpecial(text, null));
				HtmlClipboardExport owc = _owner as HtmlClipboardExport;
				if (owc != null)
					_html.Append(owc.ReplaceSpecial(text));
			}

			private bool TextAttrsChanged()
			{
				bool res = false;
				res = _curTA.TextColor.Equals(_rtfBox.SelectionColor);
				if ( res ) res = _curTA.TextFont.Equals(_rtfBox.SelectionFont);
				return !res;
			}

			#endregion

			private HtmlStyles Styles
			{
				get
				{
					HtmlExporter owh = _owner as HtmlExporter;
					if (owh != null)
						return owh._css;
					HtmlClipboardExport owc = _owner as HtmlClipboardExport;
					if (owc != null)
						return owc._css;
					throw new NullReferenceException();
				}
			}

			#endregion
		}
		#endregion

		#endregion

		#region ** HtmlField
		internal class HtmlField
		{
			private RenderFragment _rf;
			private RectangleD _bounds;
			private OffsetsD _padding; 
			private HtmlField _parent;
			private HtmlStyle _style;
			private int _pageIndex;

			private string _text;
			private string _tag;
			private object _obj;
			private int _zOrder;
			private int _level;

			public HtmlField(RenderFragment rf)
			{
				_rf = rf;
				_obj = rf.RenderObject;
				_padding = rf.Padding;
				_bounds = rf.Bounds;
				_pageIndex = rf.PageIndex;
				_zOrder = rf.RenderObject.ZOrder;
				_level = rf.Level;
			}

			public HtmlField(object obj, RectangleD bounds, int pageIndex) : this(obj, bounds, new OffsetsD(0, 0, 0, 0), pageIndex) {}

			public HtmlField(object obj, RectangleD bounds, OffsetsD padding, int pageIndex)
			{
				_obj = obj;
				_padding = padding;
				_bounds = bounds;
				_pageIndex = pageIndex;
			}

			public HtmlField Parent
			{
				get { return _parent; }
				set { _parent = value; }
			}

			public HtmlStyle Style
			{
				get { return _style; }
				set { _style = value; }
			}

			public string Tag
			{
				get { return _tag != null ? _tag : ""; }
				set { _tag = value; }
			}

			public string Text
			{
				get { return _text != null ? _text : ""; }
				set { _text = value; }
			}

			public RenderFragment Fragment
			{
				get { return _rf; }
			}

			public object Object
			{
				get { return _obj; }
			}

			public int PageIndex
			{
				get { return _pageIndex; }
			}

			public RectangleD Bounds
			{
				get { return _bounds; }
			}

			public OffsetsD Padding
			{
				get { return _padding; }
			}

			public int Level
			{
				get { return _level; }
				set { _level = value; }
			}

			public int ZOrder
			{
				get { return _zOrder; }
				set { _zOrder = value; }
			}

			public bool IsEmpty
			{
				get
				{
					if (_text != null && _text.Length > 0) return false;
					if (_style == null) return false;
					if (_style.Name == "body") return true;
					if (_style.GetStyleClass().Length == 0) return true;
					return false;
				}
			}

			public void SetOffset(double x, double y)
			{
				_bounds = new RectangleD(x + _bounds.X, y + _bounds.Y, _bounds.Width, _bounds.Height);
			}
		}

		internal class HtmlFields : System.Collections.CollectionBase
		{
			private object _owner;

			public HtmlFields(object owner)
			{
				_owner = owner;
			}

			public HtmlExporter Exporter
			{
				get { return _owner as HtmlExporter; }
			}

			public HtmlField this[int index]
			{
				get { return (HtmlField)List[index]; }
				set { List[index] = value; }
			}

			public int Add(HtmlField value)
			{
				return List.Add(value);
			}

			public int IndexOf(HtmlField value)
			{
				return List.IndexOf(value);
			}

			public void Insert(int index, HtmlField value)
			{
				List.Insert(index, value);
			}

			public void Remove(HtmlField value)
			{
				List.Remove(value);
			}

			public bool Contains(HtmlField value)
			{
				return List.Contains(value);
			}

			protected override void OnInsert(int index, Object value)
			{
				if (value.GetType() != typeof(HtmlField))
					throw new ArgumentException("Value must be of type HtmlField.", "value");
			}

			protected override void OnRemove(int index, Object value)
			{
				if (value.GetType() != typeof(HtmlField))
					throw new ArgumentException("Value must be of type HtmlField.", "value");
			}

			protected override void OnSet(int index, Object oldValue, Object newValue)
			{
				if (oldValue.GetType() != typeof(HtmlField) || newValue.GetType() != typeof(HtmlField))
					throw new ArgumentException("Values must be of type HtmlField.");
			}

			protected override void OnValidate(Object value)
			{
				if (value.GetType() != typeof(HtmlField))
					throw new ArgumentException("Value must be of type HtmlField.", "value");
			}

			public int GetFieldIndex(RenderObject ro)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].Object == ro) return i;
				}
				return -1;
			}

			public HtmlField GetField(RenderObject ro)
			{
				int n = GetFieldIndex(ro);
				return n >= 0 ? this[n] : null;
			}
		}
		#endregion

		#region ** HtmlStyle
		internal class HtmlStyle
		{
			private NameValueCollection _attrs;
			private bool _topBorder;
			private bool _leftBorder;
			private bool _firstClear;
			private bool _tableCell;

			private object _owner;
			private string _name;
			private object _tag;

			private HtmlStyle _parent;

			public HtmlExporter Exporter
			{
				get { return _owner as HtmlExporter; }
			}

			public HtmlStyles Styles
			{
				get
				{
					if (_owner is HtmlExporter)
						return ((HtmlExporter)_owner)._css;
					if (_owner is HtmlClipboardExport)
						return ((HtmlClipboardExport)_owner)._css;
					return null;
				}
			}

			public string Name
			{
				get { return _name; }
			}

			public bool IsTopBorder
			{
				get { return _topBorder; }
				set { _topBorder = value; }
			}

			public bool IsLeftBorder
			{
				get { return _leftBorder; }
				set { _leftBorder = value; }
			}

			public bool IsTableCell
			{
				get { return _tableCell; }
				set { _tableCell = value; }
			}

			public bool IsBorderOrBackground
			{
				get
				{
					if (!_attrs["blStyle"].Equals("none") && !_attrs["blWidth"].Equals("0")) return true;
					if (!_attrs["brStyle"].Equals("none") && !_attrs["brWidth"].Equals("0")) return true;
					if (!_attrs["btStyle"].Equals("none") && !_attrs["btWidth"].Equals("0")) return true;
					if (!_attrs["bbStyle"].Equals("none") && !_attrs["bbWidth"].Equals("0")) return true;
					if (_attrs["bgColor"] != null) return true;
					if (_attrs["bgImage"] != null) return true;
					return false;
				}
			}

			public HtmlStyle Parent
			{
				get { return _parent; }
				set { _parent = value; }
			}

			public object Tag
			{
				get { return _tag; }
				set { _tag = value; }
			}

			public HtmlStyle(string name, object owner)
			{
				_name = name;
				_owner = owner; 
				_attrs = new NameValueCollection();
				_firstClear = _topBorder = _leftBorder = true;
			}

			~HtmlStyle()
			{
				_attrs.Clear();
			}

			public string this[string name]
			{
				get
				{
					string value = _attrs[name];
					if ( value == null ) return string.Empty;
					return value;
				}
				set
				{
					if ( value != null && value.Length > 0 )
					{
						_attrs[name] = value;
					}
				}
			}

			public void LoadLinkStyle(C1HyperlinkTextAttrs textAttrs, C1HyperlinkTextAttrs normalAttrs)
			{
				_attrs.Clear();
				if (!Utils.IsColorEmpty(textAttrs.ForeColor))
					_attrs["fontColor"] = ColorToStr(textAttrs.ForeColor);
				else if (normalAttrs != null && !Utils.IsColorEmpty(normalAttrs.ForeColor))
					_attrs["fontColor"] = ColorToStr(normalAttrs.ForeColor);

				if (!Utils.IsColorEmpty(textAttrs.BackColor))
					_attrs["bgColor"] = ColorToStr(textAttrs.BackColor);
				else if (normalAttrs != null && !Utils.IsColorEmpty(normalAttrs.BackColor))
					_attrs["bgColor"] = ColorToStr(normalAttrs.BackColor);

				if (textAttrs.Underline)
					_attrs["textDecoration"] = "underline";
				else
					_attrs["textDecoration"] = "none";
			}

			public static C1.FenleVel.Scripting.IScriptContext GetContext(object obj)
			{
				if (obj is RenderObject)
				{
					return ((RenderObject)obj).FirstFragment;
				}
				else if (obj is TableCell)
				{
					TableCell tc = (TableCell)obj;
					RectangleD totalBounds = tc.Table.FirstFragment.Bounds;
					RenderTableFragment tbFrag = tc.Table.FirstFragment as RenderTableFragment;
					tc.Table.GetCellRangeBounds(tc.Col, tc.Row, tc.SpanCols, tc.SpanRows, ref tbFrag, ref totalBounds);
					return tbFrag;
				}
				else if (obj is ParagraphObject)
				{
					return ((ParagraphObject)obj).FirstFragment;
				}
				return null;
			}

			public void LoadStyle(Style style, object obj)
			{
				LoadStyle(style, obj, true);
			}

			public void LoadStyle(Style style, object obj, bool backImage)
			{
				if (style == null) return;
				_tag = obj;
				C1.FenleVel.Scripting.IScriptContext sc = GetContext(obj);

				if (_firstClear)
				{
					_attrs.Clear();
					if (obj != null)
					{
						_attrs["textAlign"] = "left";
						_attrs["vertAlign"] = "top";
					}
					if (_parent != null && !_parent._name.Equals("body"))
					{
						for (int i = 0; i < _parent._attrs.Count; ++i)
						{
							_attrs.Set(_parent._attrs.GetKey(i), _parent._attrs[i]);
						}
						if (_parent.IsTableCell) ResetLayoutStyle();
						_firstClear = false;
					}
				}

				Style.FontRef fr = style.GetFont(sc);
				Font font = fr.Font;
				if (font != null && font.FontFamily.Name.Length > 0)
				{
					_attrs["textDecoration"] = "none";
					_attrs["fontFamily"] = font.FontFamily.Name;
					float fsize = font.SizeInPoints * Exporter._scaling;
					if (obj is RenderText && ((RenderText)obj).Text.Length == 0) fsize = 0;
					_attrs["fontSize"] = Math.Round(fsize).ToString() + "pt";
					if (font.Italic) _attrs["fontStyle"] = "italic"; else _attrs["fontStyle"] = "normal";
					if (font.Bold) _attrs["fontWeight"] = "bold"; else _attrs["fontWeight"] = "normal";
					if (font.Strikeout) _attrs["textDecoration"] = "line-through";
					if (font.Underline)
						if (_attrs["textDecoration"] == "none") _attrs["textDecoration"] = "underline";
						else _attrs["textDecoration"] = _attrs["textDecoration"] + " underline";
				}

				Color foreColor = style.GetTextColor(sc);
				Color backColor = style.GetBackColor(sc);
				if (!Utils.IsColorEmpty(foreColor)) _attrs["fontColor"] = ColorToStr(foreColor);
				else if (!Utils.IsColorEmpty(backColor)) _attrs["fontColor"] = ColorToStr(backColor);

				// line height
				_attrs["lineHeight"] = "";
				// text align
				_attrs["textAlign"] = style.GetTextAlignHorz(sc).ToString().ToLower();
				switch (style.GetTextAlignVert(sc))
				{
					case AlignVertEnum.Center: _attrs["vertAlign"] = "middle"; break;
					case AlignVertEnum.Bottom: _attrs["vertAlign"] = "bottom"; break;
					default: _attrs["vertAlign"] = "top"; break;
				}

				if (font != null)
				{
					double t = Exporter.GetUnitValue(style.GetSpacingTop(sc), 0);
					double b = Exporter.GetUnitValue(style.GetSpacingBottom(sc), 0);
					if (t > 0 || b > 0)
					{
						if (t == b)
						{
							double a = font.SizeInPoints * Exporter._scaling;
							int c = 100 + (int)((50 * (t + b) / a));
							_attrs["lineHeight"] = c.ToString() + "%";
						}
					}
				}

				if (obj is RenderImage || obj is ParagraphImage)
				{
					Image img = null;
					if (obj is RenderImage) img = ((RenderImage)obj).Image;
					else if (obj is ParagraphImage) img = ((ParagraphImage)obj).Image;
					if (img != null)
					{
						ImageAlign x = style.GetImageAlign(sc);
						if (x.TileHorz || x.TileVert)
						{
							string imgname = Exporter.StoreImage(img, Exporter._imageFolder, Exporter._exportFolder);
							if (imgname.Length > 0)
							{
								_attrs["bgImage"] = imgname;
								_attrs["bgRepeat"] = "no-repeat";
								if (x.TileHorz && x.TileVert) _attrs["bgRepeat"] = "repeat";
								else if (x.TileHorz) _attrs["bgRepeat"] = "repeat-x";
								else if (x.TileVert) _attrs["bgRepeat"] = "repeat-y";
							}
						}
						else
						{// vertical position
							switch (x.AlignVert)
							{
								case ImageAlignVertEnum.Center: _attrs["vertAlign"] = "middle"; break;
								case ImageAlignVertEnum.Bottom: _attrs["vertAlign"] = "bottom"; break;
								default: _attrs["vertAlign"] = "top"; break;
							}
							AttrChroma(style, sc);
						}
						_attrs["textAlign"] = x.AlignHorz.ToString().ToLower();
					}
				}

				_attrs["paddingLeft"] = ToPixels(style.GetPaddingLeft(sc));
				_attrs["paddingTop"] = ToPixels(style.GetPaddingTop(sc));
				_attrs["paddingRight"] = ToPixels(style.GetPaddingRight(sc));
				_attrs["paddingBottom"] = ToPixels(style.GetPaddingBottom(sc));

				if (_attrs["blStyle"] == null) _attrs["blStyle"] = "none";
				if (_attrs["btStyle"] == null) _attrs["btStyle"] = "none";
				if (_attrs["brStyle"] == null) _attrs["brStyle"] = "none";
				if (_attrs["bbStyle"] == null) _attrs["bbStyle"] = "none";

				LineDef line = style.GetBorderLeft(sc);
				if (_leftBorder && line != null)
				{
					if (_firstClear) _attrs["blColor"] = ColorToStr(Color.Black);
					string w = ToPixels(line.Width);
					if (w.Length > 0)
					{
						_attrs["blWidth"] = w;
						_attrs["blColor"] = ColorToStr(line.Color);
						_attrs["blStyle"] = "solid";
					}
				}

				line = style.GetBorderRight(sc);
				if (line != null)
				{
					if (_firstClear) _attrs["brColor"] = ColorToStr(Color.Black);
					string w = ToPixels(line.Width);
					if (w.Length > 0)
					{
						_attrs["brWidth"] = w;
						_attrs["brColor"] = ColorToStr(line.Color);
						_attrs["brStyle"] = "solid";
					}
				}

				line = style.GetBorderTop(sc);
				if (_topBorder && line != null)
				{
					if (_firstClear) _attrs["btColor"] = ColorToStr(Color.Black);
					string w = ToPixels(line.Width);
					if (w.Length > 0)
					{
						_attrs["btWidth"] = w;
						_attrs["btColor"] = ColorToStr(line.Color);
						_attrs["btStyle"] = "solid";
					}
				}

				line = style.GetBorderBottom(sc);
				if (line != null)
				{
					if (_firstClear) _attrs["bbColor"] = ColorToStr(Color.Black);
					string w = ToPixels(line.Width);
					if (w.Length > 0)
					{
						_attrs["bbWidth"] = w;
						_attrs["bbColor"] = ColorToStr(line.Color);
						_attrs["bbStyle"] = "solid";
					}
				}

				if (!Utils.IsColorEmpty(backColor)) _attrs["bgColor"] = ColorToStr(backColor);
				if (backImage && style.HasActualBackgroundImage(sc))
				{
					using (C1.FenleVel.DictionaryImageLink.ImageInfo ii = style.GetBackgroundImage(sc))
					{
						if (ii.Image != null)
						{
							Image img = ii.Image;
							string imgname = Exporter.StoreImage(img, Exporter._imageFolder, Exporter._exportFolder);
							if (imgname.Length > 0)
							{
								_attrs["bgImage"] = imgname;
								_attrs["bgRepeat"] = "no-repeat";
								ImageAlign x = style.GetBackgroundImageAlign(sc);
								if (x.TileHorz && x.TileVert) _attrs["bgRepeat"] = "repeat";
								else if (x.TileHorz) _attrs["bgRepeat"] = "repeat-x";
								else if (x.TileVert) _attrs["bgRepeat"] = "repeat-y";
								else
								{
									// position
									int cx = 0, cy = 0;
									switch (x.AlignHorz)
									{
										case ImageAlignHorzEnum.Center: cx = 50; break;
										case ImageAlignHorzEnum.Right: cx = 100; break;
									}
									switch (x.AlignVert)
									{
										case ImageAlignVertEnum.Center: cy = 50; break;
										case ImageAlignVertEnum.Bottom: cy = 100; break;
									}
									_attrs["bgPosition"] = string.Format("{0}% {1}%", cx, cy);
								}
							}
						}
					}
				}
				if (obj is RenderPolygon)
				{
					RenderPolygon ro = (RenderPolygon)obj;
					bool write = true;
					_attrs["btStyle"] = _attrs["bbStyle"] = _attrs["blStyle"] = _attrs["brStyle"] = "none";
					if (ro.Name == "Rectangle")
					{
						_attrs["blStyle"] = "solid";
						_attrs["brStyle"] = "solid";
						_attrs["btStyle"] = "solid";
						_attrs["bbStyle"] = "solid";
					}
					else if (ro.Name == "CellVertLine")
					{
						_attrs["blStyle"] = "solid";
					}
					else if (ro.Name == "CellHorzLine")
					{
						_attrs["btStyle"] = "solid";
					}
					else if (ro.Name == "Line")
					{
						PointF p1 = new PointF((float)Exporter.GetUnitValue(ro.Line.Points[0].X, 0), (float)Exporter.GetUnitValue(ro.Line.Points[0].Y, 0));
						PointF p2 = new PointF((float)Exporter.GetUnitValue(ro.Line.Points[1].X, 0), (float)Exporter.GetUnitValue(ro.Line.Points[1].Y, 0));
						if (p1.X == p2.X) _attrs["blStyle"] = "solid";
						else if (p1.Y == p2.Y) _attrs["btStyle"] = "solid";
						else write = false;
					}
					else write = false;
					if (write) _attrs["fontSize"] = "1pt"; else AttrChroma(style, sc);
				}
				else if (obj is RenderShapeBase)
				{
					AttrChroma(style, sc);
				}
				_firstClear = false;
			}

			public void LoadStyle(RenderObject ro)
			{
				if (ro is RenderText && ((RenderText)ro).Text == null) return;
				LoadStyle(ro.Style, ro, !(ro is RenderArea));
			}

			public void LoadStyle(ParagraphObject po)
			{
				if (po is ParagraphText && ((ParagraphText)po).Text == null) return;
				LoadStyle(po.Style, po);
			}

			public void LoadStyle(Style style)
			{
				LoadStyle(style, null, true);
			}

			public void LoadStyle(Style style, bool backImage)
			{
				LoadStyle(style, null, backImage);
			}

			public void LoadInlineStyle(string inline)
			{
				_attrs.Clear();
				int p = inline.IndexOf("face=");
				int i;
				string s;
				if (p > 0)
				{
                    string oine = inline.Substring(p + 5);
                    p = oine.IndexOf("' ");
                    if (p > 0) oine = oine.Substring(0, p);
                    _attrs["fontFamily"] = oine.Replace("'", "");
				}
				p = inline.IndexOf("size=");
				if (p > 0)
				{
					string oine = inline.Substring(p + 5);
					p = oine.IndexOf(" ");
					if (p > 0) oine = oine.Substring(0, p);
					double d;
					try { d = Convert.ToDouble(oine); }
                    catch { d = Convert.ToDouble(oine.Replace('.', ',')); }
					_attrs["fontSize"] = Math.Round(d * Exporter._scaling).ToString() + "pt";
				}

				p = inline.IndexOf("backcolor color=");
				if (p > 0)
				{
					s = inline.Substring(p + 16);
					inline = inline.Replace("backcolor color=", "bgc=");
					p = s.IndexOf(" ");
					if (p > 0) s = s.Substring(0, p);
					_attrs["bgColor"] = s.Replace("'", "");
				}

				p = inline.IndexOf("backcolor=");
				if (p > 0)
				{
					s = inline.Substring(p + 10);
					inline = inline.Replace("backcolor=", "bgc=");
					p = s.IndexOf(" ");
					if (p > 0) s = s.Substring(0, p);
					_attrs["bgColor"] = s.Replace("'", "");
				}

				p = inline.IndexOf("color=");
				if (p > 0)
				{
					s = inline.Substring(p + 6);
					p = s.IndexOf(" ");
					if (p > 0) s = s.Substring(0, p);
					_attrs["fontColor"] = s.Replace("'", "");
				}

				p = inline.IndexOf("inverse");
				if (p > 0)
				{
					_attrs["inverse"] = "inverse";
				}

				p = inline.IndexOf("style=");
				if (p > 0)
				{
					s = inline.Substring(p + 6);
					p = s.IndexOf(" ");
					if (p > 0) s = s.Substring(0, p);
					s = s.Replace("'", "");
					bool minus = false, italic = false, bold = false, strike = false, underline = false;
					for (i = 0; i < s.Length; ++i)
					{
						switch (s[i])
						{
							case 'a':
								bold = !minus;
								italic = !minus;
								strike = !minus;
								underline = !minus;
								break;
							case 'b':
								bold = !minus;
								break;
							case 'i':
								italic = !minus;
								break;
							case 's':
								strike = !minus;
								break;
							case 'u':
								underline = !minus;
								break;
							default: break;
						}
						minus = s[i] == '-';
					}

					if (!italic) _attrs["fontStyle"] = "normal";
					else _attrs["fontStyle"] = "italic";
					if (!bold) _attrs["fontWeight"] = "normal";
					else _attrs["fontWeight"] = "bold";
					if (!strike && !underline)
						_attrs["textDecoration"] = "none";
					else
					{
						if (strike) _attrs["textDecoration"] = "line-through"; else _attrs["textDecoration"] = "";
						if (underline) _attrs["textDecoration"] = _attrs["textDecoration"] + " underline";
					}
				}
			}

			public void LoadStyle(ParaAttributes pa)
			{
				_attrs.Clear();
				_attrs["textAlign"] = pa.Alignment.ToString();
				_attrs["paddingLeft"] = Math.Round(pa.LeftIndent * Exporter._scaling).ToString();
				_attrs["paddingRight"] = Math.Round(pa.RightIndent * Exporter._scaling).ToString();
				_attrs["lineHeight"] = "90%";
			}

			public void LoadStyle(TextAttributes ta)
			{
				_attrs.Clear();
				if (ta.TextFont != null) _attrs["fontFamily"] = ta.TextFont.FontFamily.Name;
				else _attrs["fontFamily"] = "Times";
				float scale = (Exporter != null) ? Exporter._scaling : 1;
				if (ta.TextFont != null) _attrs["fontSize"] = Math.Round(ta.TextFont.SizeInPoints * scale).ToString() + "pt";
				else _attrs["fontSize"] = Math.Round(10 * scale).ToString() + "pt";
				_attrs["fontColor"] = ColorToStr(ta.TextColor);
				bool bold = false, italic = false, underline = false, strike = false;
				if (ta.TextFont != null)
				{
					bold = ta.TextFont.Bold;
					italic = ta.TextFont.Italic;
					underline = ta.TextFont.Underline;
					strike = ta.TextFont.Strikeout;
				}
				if (!italic) _attrs["fontStyle"] = "normal";
				else _attrs["fontStyle"] = "italic";
				if (!bold) _attrs["fontWeight"] = "normal";
				else _attrs["fontWeight"] = "bold";
				if (!strike && !underline) _attrs["textDecoration"] = "none";
				else
				{
					if (strike) _attrs["textDecoration"] = "line-through"; else _attrs["textDecoration"] = "";
					if (underline) _attrs["textDecoration"] = _attrs["textDecoration"] + " underline";
				}
			}

			public void LoadLayoutStyle()
			{
				_attrs.Clear();
				_attrs["blWidth"] = "1";
				_attrs["btWidth"] = "1";
				_attrs["brWidth"] = "1";
				_attrs["bbWidth"] = "1";
				_attrs["blStyle"] = "dashed";
				_attrs["brStyle"] = "dashed";
				_attrs["btStyle"] = "dashed";
				_attrs["bbStyle"] = "dashed";
				_attrs["blColor"] = "Gray";
				_attrs["brColor"] = "Gray";
				_attrs["btColor"] = "Gray";
				_attrs["bbColor"] = "Gray";
			}

			public string GetStyleClass()
			{
				if (GetStyleStr().Length > 0) return "class=" + Quoted(_name);
				return "";
			}

			internal void ResetLayoutStyle()
			{
				_attrs["blStyle"] = _attrs["brStyle"] = _attrs["btStyle"] = _attrs["bbStyle"] = "none";
				_attrs["blWidth"] = _attrs["brWidth"] = _attrs["btWidth"] = _attrs["bbWidth"] = "";
				_attrs["blColor"] = _attrs["brColor"] = _attrs["btColor"] = _attrs["bbColor"] = ColorToStr(Color.Black);
				_attrs["bgColor"] = null;
				_attrs["bgImage"] = null;
			}

			public string HoverVisitedAttr()
			{
				StringBuilder sb = new StringBuilder();
				for ( int i = 0; i < _attrs.Count; ++i )
				{
					sb.Append( string.Format( "{0}:{1};", _attrs.Keys[i], _attrs[i] ) );
				}
				return sb.ToString();
			}

			public string GetStyleStr()
			{
				if (_name.StartsWith("Hp") /* hyperlinks */) return HoverVisitedAttr();
				return TextAttr() + Borders() + Background() + Margin() + Padding() + Aligns();
			}

			public bool StylesEqual(HtmlStyle second)
			{
				if (_attrs.Count != second._attrs.Count) return false;
				for (int i = 0; i < _attrs.Count; ++i)
				{
					if (_attrs.Get(i) != second._attrs.Get(i)) return false;
				}
				return true;
			}

			private string Borders()
			{
				StringBuilder s = new StringBuilder();
				
				bool cl = _attrs.Get("blColor") == _attrs.Get("brColor") && _attrs.Get("brColor") == _attrs.Get("bbColor") && _attrs.Get("bbColor") == _attrs.Get("btColor");
				bool wl = _attrs.Get("blWidth") == _attrs.Get("brWidth") && _attrs.Get("brWidth") == _attrs.Get("bbWidth") && _attrs.Get("bbWidth") == _attrs.Get("btWidth");
				bool sl = _attrs.Get("blStyle") == _attrs.Get("brStyle") && _attrs.Get("brStyle") == _attrs.Get("bbStyle") && _attrs.Get("bbStyle") == _attrs.Get("btStyle");
				
				if (cl && wl && sl && _attrs.Get("blStyle") == "solid")
				{
					if (CanWrite("blColor") || CanWrite("blWidth"))
					{
						s.Append("border-color:").Append(_attrs["blColor"]).Append("; ");
						s.Append("border-style:").Append(_attrs["blStyle"]).Append("; ");
						s.Append("border-width:").Append(_attrs["blWidth"]).Append("; ");
					}
				}
				else
				{
					if (_attrs.Get("blStyle") == "solid")
					{
						if (NotEmpty("blColor") || NotEmpty("blWidth"))
						{
							s.Append("border-left-color:").Append(_attrs["blColor"]).Append("; ");
							s.Append("border-left-style:").Append(_attrs["blStyle"]).Append("; ");
							s.Append("border-left-width:").Append(_attrs["blWidth"]).Append("; ");
						}
					}
					if (_attrs.Get("brStyle") == "solid")
					{
						if (NotEmpty("brColor") || NotEmpty("brWidth"))
						{
							s.Append("border-right-color:").Append(_attrs["brColor"]).Append("; ");
							s.Append("border-right-style:").Append(_attrs["brStyle"]).Append("; ");
							s.Append("border-right-width:").Append(_attrs["brWidth"]).Append("; ");
						}
					}
					if (_attrs.Get("bbStyle") == "solid")
					{
						if (NotEmpty("bbColor") || NotEmpty("bbWidth"))
						{
							s.Append("border-bottom-color:").Append(_attrs["bbColor"]).Append("; ");
							s.Append("border-bottom-style:").Append(_attrs["bbStyle"]).Append("; ");
							s.Append("border-bottom-width:").Append(_attrs["bbWidth"]).Append("; ");
						}
					}
					if (_attrs.Get("btStyle") == "solid")
					{
						if (NotEmpty("btColor") || NotEmpty("btWidth"))
						{
							s.Append("border-top-color:").Append(_attrs["btColor"]).Append("; ");
							s.Append("border-top-style:").Append(_attrs["btStyle"]).Append("; ");
							s.Append("border-top-width:").Append(_attrs["btWidth"]).Append("; ");
						}
					}
				}

				return s.ToString();
			}

			private string Background()
			{
				StringBuilder s = new StringBuilder();

				if ( NotEmpty("inverse") )
				{
					string buf = GetParentAttr("fontColor");
					if ( buf.Length > 0 )
					{
						s.Append( "background-color:" ).Append( buf ).Append("; ");
					}
				}
				else if (CanWrite("bgColor")) s.Append("background-color:").Append(_attrs["bgColor"]).Append("; ");
			
				if (CanWrite("bgImage")) s.Append("background-image:url(").Append(_attrs["bgImage"]).Append("); ");
				if (CanWrite("bgRepeat")) s.Append("background-repeat:").Append(_attrs["bgRepeat"]).Append("; ");
				if (CanWrite("bgPosition")) s.Append("background-position:").Append(_attrs["bgPosition"]).Append("; ");

				return s.ToString();
			}

			private string TextAttr()
			{
				if (_name == "layout")
					return "";

				StringBuilder s = new StringBuilder();

				if (CanWrite("fontFamily")) s.Append("font-family:").Append(_attrs["fontFamily"]).Append("; ");
				if (CanWrite("fontSize")) s.Append("font-size:").Append(_attrs["fontSize"]).Append("; ");
				if ( NotEmpty("inverse") )
				{
					string buf = GetParentAttr("bgColor");
					if ( buf.Length > 0 )
					{
						s.Append( "color:" ).Append( buf ).Append("; ");
					}
				}
				else if (CanWrite("fontColor")) s.Append("color:").Append(_attrs["fontColor"]).Append("; ");
				if (CanWrite("fontStyle")) s.Append("font-style:").Append(_attrs["fontStyle"]).Append("; ");
				if (CanWrite("fontWeight")) s.Append("font-weight:").Append(_attrs["fontWeight"]).Append("; ");
				if (_name == "body") 
				{
					if (_attrs.Get("textDecoration") == "none") 
						s.Append("text-decoration:").Append(_attrs["textDecoration"]).Append("; ");
				}
				else
				{
					if (GetBodyAttr("textDecoration") != "none" || CanWrite("textDecoration"))
						s.Append("text-decoration:").Append(_attrs["textDecoration"]).Append("; ");
					s.Append("word-wrap:break-word;"); 
				}
				if (CanWrite("lineHeight")) s.Append(" line-height:").Append(_attrs["lineHeight"]).Append("; ");

				return s.ToString();
			}

			private string Margin()
			{
				StringBuilder s = new StringBuilder();
				return s.ToString();
			}

			private string Padding()
			{
				StringBuilder s = new StringBuilder();
				if (_attrs.Get("paddingLeft") == _attrs.Get("paddingRight") && _attrs.Get("paddingRight") == _attrs.Get("paddingTop") &&
					_attrs.Get("paddingTop") == _attrs.Get("paddingBottom") && CanWrite("paddingLeft"))
				{
					s.Append("padding:").Append(_attrs["paddingLeft"]).Append("; ");
				}
				else
				{
					if (CanWrite("paddingLeft")) s.Append("padding-left:").Append(_attrs["paddingLeft"]).Append("; ");
					if (CanWrite("paddingRight")) s.Append("padding-right:").Append(_attrs["paddingRight"]).Append("; ");
					if (CanWrite("paddingTop")) s.Append("padding-top:").Append(_attrs["paddingTop"]).Append("; ");
					if (CanWrite("paddingBottom")) s.Append("padding-bottom:").Append(_attrs["paddingBottom"]).Append("; ");
				}
				return s.ToString();
			}

			private string Aligns()
			{
				if (_name == "layout")
					return "";

				StringBuilder s = new StringBuilder();
				if (CanWrite("textAlign")) s.Append("text-align:").Append(_attrs["textAlign"]).Append("; ");
				if (CanWrite("vertAlign")) s.Append("vertical-align:").Append(_attrs["vertAlign"]).Append("; ");
				if (CanWrite("filter")) s.Append("filter:").Append(_attrs["filter"]).Append("; ");
				return s.ToString();
			}

			private void GetPrevFont(RenderObject ro)
			{
				if (ro is RenderText && ((RenderText)ro).Text == null) return;
				if (_parent == null || _parent._name == "body") return;
				for (int i = 0; i < _parent._attrs.Count; ++i)
				{
					_attrs.Set(_parent._attrs.GetKey(i), _parent._attrs[i]);
				}
			}

			private void CopyFromBody()
			{
				for (int i = 0; i < Styles.BodyStyle._attrs.Count; ++i)
				{
					_attrs.Set(Styles.BodyStyle._attrs.GetKey(i), Styles.BodyStyle._attrs[i]);
				}
			}

			private bool NotEmpty(string prop)
			{
				if (_attrs.Get(prop) == null) return false;
				return _attrs[prop].Length > 0;
			}

			private string GetParentAttr(string prop)
			{
				if (_parent == null) return "";
				if (string.IsNullOrEmpty(_parent._attrs.Get(prop))) return "";
				return _parent._attrs[prop];
			}

			private string GetBodyAttr(string prop)
			{
				HtmlStyle bh = Styles.ItemByName("body");
				if (bh != null && bh._attrs != null)
				{
					string value = bh._attrs.Get(prop);
					if (value != null && value.Length > 0)
						return value;
				}
				return "";
			}

			private bool CanWrite(string prop)
			{
				if (_attrs.Get(prop) == null || _attrs[prop].Length == 0) return false;
				if (_parent == null) return true;

				if (Name == "body")	return true;

				return true;
			}

			public static string ColorToStr(Color c)
			{
				if (c.IsEmpty || c.Name == "Transparent")
					return "";
				
				StringBuilder sb = new StringBuilder();
				if (c.IsNamedColor)
					sb.Append(Color.FromArgb(c.ToArgb()).Name);
				else
					sb.Append(c.Name);

				if (sb.Length < 6)
				{
					sb.Insert(0, new String('0', 6 - sb.Length));
				}
				else
				{
					sb.Remove(0, 2);
				}
				sb.Insert(0, '#');
				return sb.ToString();
			}

			private void AttrChroma(Style style, C1.FenleVel.Scripting.IScriptContext sc)
			{
				string color = "#C2CBCF";
				if (!style.GetBackColor(sc).Equals(Color.LightGray))
				{
					_attrs["filter"] = "progid:DXImageTransform.Microsoft.Chroma(Color=" + color + ")";
				}
			}

			internal string ToPixels(Unit unit)
			{
				if (unit.Value == 0) return string.Empty;
				return ToZeroPixels(unit);
			}

			internal string ToZeroPixels(Unit unit)
			{
				double v;
				if (unit.Units == UnitTypeEnum.Document)
					v = Utils.ConvertUnits(unit.Value, Exporter._doc.DefaultUnit, UnitTypeEnum.Pixel, 96, 96) * Exporter._scaling;
				else
					v = Exporter.GetUnitValue(unit, 0) * Exporter._scaling;
				int t = (int)Math.Round(v);
				if (t == 0 && v > 0) t = 1;
				return t.ToString() + "px";
			}

			internal string ToPoints(Unit unit)
			{
				if (unit.Value == 0) return string.Empty;
				double v;
				if (unit.Units == UnitTypeEnum.Document)
					v = Math.Round(Utils.ConvertUnits(unit.Value, Exporter._doc.DefaultUnit, UnitTypeEnum.Point, 96, 96), 1) * Exporter._scaling;
				else
					v = Math.Round(Exporter.GetUnitValue(unit, 0), 1) * Exporter._scaling;
				
				return v.ToString(CultureInfo.InvariantCulture) + "pt";
			}
		}

		internal class HtmlStyles : System.Collections.Specialized.NameObjectCollectionBase
		{
			private const string Prefix = "d";
			private int _idCount;
			private int _inlineCount;
			private int _textaCount;
			private int _paraCount;
			private HtmlStyle _body;
			private HtmlStyle _layout;

			private object _owner;

			public HtmlStyles(object owner)
			{
				_owner = owner;
				_layout = new HtmlStyle("layout", _owner);
				_layout.LoadLayoutStyle();
			}

			public void Add(string Key, HtmlStyle style)
			{
				base.BaseAdd(Key, style);
			}

			public void Clear()
			{
				base.BaseClear();
			}

			public void Remove(string Key)
			{
				base.BaseRemove(Key);
			}

			public HtmlExporter Exporter
			{
				get { return _owner as HtmlExporter; }
			}

			public string UniqueName
			{
				get	{ return Prefix + _idCount.ToString(); }
			}

			public void NextNameId()
			{
				_idCount++;
			}

			public object this[int index]
			{
				get
				{
					if (index < 0 || index >= Count)
						throw new ArgumentOutOfRangeException();
					return (HtmlStyle)base.BaseGet(index);
				}
				set
				{
					if (index > Count - 1 || index < 0)
						throw new ArgumentOutOfRangeException();
					object old = this[index];
					base.BaseRemoveAt(index);
					base.BaseAdd(((HtmlStyle)value).Name, old);
				}
			}

			public HtmlStyle ItemByName(string Key)
			{
				return (HtmlStyle)base.BaseGet(Key);
			}

			public void WriteStyleTag(C1HtmlWriter writer)
			{
				for (int i = 0; i < Count; ++i)
				{
					HtmlStyle temp = (HtmlStyle)this[i];
					writer.WriteStr("." + temp.Name + " {" + temp.GetStyleStr() + "}");
					writer.WriteLine();
				}
			}

			private HtmlStyle GetCurrentStyle()
			{
				if (_owner is HtmlExporter)
					return ((HtmlExporter)_owner)._curStyle;
				if (_owner is HtmlClipboardExport)
					return ((HtmlClipboardExport)_owner)._curStyle;
				return null;
			}

			public HtmlStyle GetStyle(RenderObject ro)
			{
				RenderObject p = ro.Parent;
				HtmlStyle cs;
				if (p != null)
				{
					cs = new HtmlStyle(Prefix + _idCount.ToString(), _owner);
					HtmlField hf = Exporter._hfs.GetField(p);
					if (hf != null)
						cs.Parent = hf.Style;
					else
						cs.Parent = null;
				}
				else
				{
					if (ro is RenderEmpty)
					{
						_body = new HtmlStyle("body", _owner);
						_body.Parent = null;
						_body.LoadStyle(ro);
						return _body;
					}
					else
					{
						cs = new HtmlStyle(Prefix + _idCount.ToString(), _owner);
						cs.Parent = null;
					}
				}

				cs.LoadStyle(ro);
				HtmlStyle temp = GetEqualStyle(cs);
				if (temp != null)
				{
					return temp;
				}
				else
				{
					Add(cs.Name, cs);
					_idCount++;
				}
				return cs;
			}

			public HtmlStyle GetStyle(string inline)
			{
				HtmlStyle cs = new HtmlStyle("In" + _inlineCount.ToString(), _owner);
				cs.Parent = GetCurrentStyle();
				cs.LoadInlineStyle(inline);
				HtmlStyle temp = GetEqualStyle(cs);
				if (temp != null)
				{
					return temp;
				}
				else
				{
					Add(cs.Name, cs);
					_inlineCount++;
				}
				return cs;
			}

			public HtmlStyle GetStyle(HtmlExporter.TextAttributes ta)
			{
				HtmlStyle cs = new HtmlStyle("Ta" + _textaCount.ToString(), _owner);
				cs.Parent = GetCurrentStyle();
				cs.LoadStyle(ta);
				HtmlStyle temp = GetEqualStyle(cs);
				if (temp != null)
				{
					return temp;
				}
				else
				{
					Add(cs.Name, cs);
					_textaCount++;
				}
				return cs;
			}

			public HtmlStyle GetStyle(HtmlExporter.ParaAttributes pa)
			{
				HtmlStyle cs = new HtmlStyle("Pa" + _paraCount.ToString(), _owner);
				cs.Parent = GetCurrentStyle();
				cs.LoadStyle(pa);
				HtmlStyle temp = GetEqualStyle(cs);
				if (temp != null)
				{
					return temp;
				}
				else
				{
					Add(cs.Name, cs);
					_paraCount++;
				}
				return cs;
			}

			internal HtmlStyle GetEqualStyle(HtmlStyle cs)
			{
				for( int i = 0; i < Count; ++i )
				{
					HtmlStyle temp = (HtmlStyle)this[i]; 
					if (temp.StylesEqual(cs))
					{
						return temp;
					}
				}
				return null;
			}

			public HtmlStyle BodyStyle
			{
				get { return _body; }
			}

			internal string FindOrAddStyle(Style style, object obj)
			{
				HtmlStyle cs = new HtmlStyle(Prefix + _idCount.ToString(), _owner);
				cs.Parent = GetCurrentStyle();
				cs.LoadStyle(style, obj);
				HtmlStyle temp = GetEqualStyle(cs);
				if (temp != null)
				{
					return temp.Name;
				}
				Add(cs.Name, cs);
				++_idCount;
				return cs.Name;
			}

			private HtmlStyle GetLinkStyle(string state, C1HyperlinkAttrs textAttrs, C1HyperlinkAttrs normalAttrs)
			{
				StringBuilder sb = new StringBuilder("In");
				sb.Append(_inlineCount);
				if (state.Length > 0) sb.Append(':').Append(state);

				HtmlStyle cs = new HtmlStyle(sb.ToString(), _owner);
				cs.Parent = GetCurrentStyle();
				cs.LoadLinkStyle(textAttrs as C1HyperlinkTextAttrs, normalAttrs as C1HyperlinkTextAttrs);
				HtmlStyle found = null;
				for (int i = 0; i < Count; ++i)
				{
					HtmlStyle temp = (HtmlStyle)this[i]; 
					if (temp.StylesEqual(cs))
					{
						if (state.Length <= 0 || temp.Name.EndsWith(":" + state))
						{
							found = temp;
							break;
						}
					}
				}
				if (found != null) return found;
				else
				{
					Add(cs.Name, cs);
					_inlineCount++;
				}
				return cs;
			}

			internal string FindOrAddLinkStyle(Style style, C1.FenleVel.Scripting.IScriptContext sc, C1Hyperlink hlink)
			{
				C1HyperlinkAttrs hla = style.GetHyperlinkAttrs(sc);
				HtmlStyle normal = null;
				if (hla != null)
					normal = GetLinkStyle("", hla, null);
				if ((hlink.State & C1HyperlinkStateEnum.Active) != 0)
					GetLinkStyle("active", style.GetActiveHyperlinkAttrs(sc), hla);
				if ((hlink.State & C1HyperlinkStateEnum.Visited) != 0)
					GetLinkStyle("visited", style.GetVisitedHyperlinkAttrs(sc), hla);
				if ((hlink.State & C1HyperlinkStateEnum.Hover) != 0)
					GetLinkStyle("hover", style.GetHoverHyperlinkAttrs(sc), hla);
				
				if ( normal == null )
					return null;
				return normal.Name;
			}
		}
		#endregion

		#region ** C1HtmlWriter
		internal class C1HtmlWriter
		{
			private MemoryStream _ms;
			private StreamWriter _sw;
			private string _Lt = "<";
			private string _Gt = ">";
			private string _Line = "\x000D\x000A";

			public C1HtmlWriter()
			{
				_ms = new MemoryStream();
				_sw = new StreamWriter(_ms);
			}

			public void Close()
			{
				_sw.Close();
				_sw = null;
				_ms = null;
			}

			public void Flush()
			{
				_sw.Flush();
			}

			public void WriteStr(string s)
			{
				_sw.Write(s);
			}

			public void WriteTo(Stream fs)
			{
				_sw.Flush();
				_ms.WriteTo(fs);
			}

			public void WriteTo(C1HtmlWriter fs)
			{
				_sw.Flush();
				_ms.WriteTo(fs._ms);
			}

			public void WriteLine()
			{
				WriteStr(_Line);
			}

			public void StartHtml()
			{
				WriteStr("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
				WriteLine();
				WriteStr("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
				WriteLine();
				WriteStr("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
				WriteLine();
			}

			public void EndHtml()
			{
				WriteStr("</html>");
			}

			public void StartHead()
			{
				StartTag("head", true, true);
				WriteStr("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8;\" />");
				WriteLine();
			}

			public void EndHead()
			{
				EndTag("head", true);
			}

			public void StartTag(string tagname, bool full, bool line)
			{
				WriteStr(_Lt + tagname);
				if (full) WriteStr(_Gt);
				if (line) WriteLine();
			}

			public void EndStartTag(bool line)
			{
				WriteStr(_Gt);
				if (line) WriteLine();
			}

			public void EndTag(string tagname, bool line)
			{
				if (tagname.Length == 0) return;
				WriteStr(_Lt + "/" + tagname + _Gt);
				if (line) WriteLine();
			}

			public override string ToString()
			{
				_sw.Flush();
				return System.Text.Encoding.UTF8.GetString((_ms.ToArray()));
			}
		}
		#endregion
	}
}
