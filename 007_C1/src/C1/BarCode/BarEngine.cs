using System;
using System.Collections.Generic;
using System.Text;
using C1.Win.Interop;
using Color = System.Drawing.Color;

namespace C1.BarCode
{
	/// <summary>
	/// Draws and measures one barcode of the current CodeType. Linear symbologies are encoded here
	/// into a RenderBuffer; stacked and matrix symbologies go through their BarCodeBase classes.
	/// Settings are plain values that the control, the document renderer and the option classes
	/// (UpdateBarEngine) assign before each use.
	/// </summary>
	internal partial class BarEngine
	{
		#region settings
		public BarStyle CodeType;
		public BarCodeCaptionPosition CaptionPos;
		public TextAlignment TextAlign = TextAlignment.Center;
		/// <summary>Values shorter than this are padded with leading zeros; 0 or less keeps them.</summary>
		public int FixLength;
		public bool CheckSumEnabled = true;
		public bool CaptionGrouping;
		/// <summary>Bar height in pixels; 0 or less fills the given bounds.</summary>
		public double BarHeight;
		/// <summary>Width of the narrow bar (the module) in pixels.</summary>
		public double BarWidth = 1;
		public double NWRatio = 2;
		/// <summary>When true the module follows BarWidth (linear) or the available size (2D);
		/// otherwise FixedModuleSize, in pixels, is used.</summary>
		public bool IsAutoModuleSize = true;
		public double FixedModuleSize;
		/// <summary>Kept for the callers; the control lays the quiet zone out around the bounds it passes.</summary>
		public QuietZone QuietZone;
		public GS1CompositeType GS1CompositeType;
		public int GS1CompositeColumn;
		/// <summary>When set, drawn as the caption instead of the value (the composite part shows the linear symbol's caption).</summary>
		public string CompositeCaptionLabel;
		#endregion

		#region options
		public bool Code25IntlvBearBar;
		public int Code25IntlvLineStrokeThickness;
		public Color Code25IntlvLineStroke;
		public int Code49Group;
		public bool Code49Grouping;
		public DataMatrixEccMode DataMatrixEccMode;
		public DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize;
		public DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode;
		public DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize;
		public bool DataMatrixStructuredAppend;
		public int DataMatrixStructureNumber;
		public byte DataMatrixFileIdentifier;
		public Encoding DataMatrixEncoding;
		public int Code128BarAdjust;
		public int Code128Dpi;
		public int Code128ModuleSize;
		public MaxiCodeMode MaxiCodeMode;
		public MicroQRCodeMask MicroQRMask;
		public int MicroQREncoding;
		public MicroQRCodeErrorLevel MicroQRErrorLevel;
		public MicroQRVersion MicroQRVersion;
		public MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode;
		public Encoding MicroPDF417Encoding;
		public int MicroPDF417FileID;
		public int MicroPDF417SegmentCount;
		public int MicroPDF417SegmentIndex;
		public MicroPDF417SymbolVersion MicroPDF417Version;
		public int PDF417Col;
		public int PDF417Row;
		public int PDF417Type;
		public int PDF417ErrorLevel;
		public int QRErrorLevel;
		public int QRCodeModel;
		public int QRVersion;
		public int QRCodeMask;
		public bool QRConnection;
		public int QRConnectionNo;
		public Encoding QRCodeEncoding;
		public int RSSRowCount;
		#endregion

		/// <summary>
		/// Starts from the defaults of every options class.
		/// </summary>
		public BarEngine()
		{
			new Code25intlvOptions().UpdateBarEngine(this);
			new Code49Options().UpdateBarEngine(this);
			new DataMatrixOptions().UpdateBarEngine(this);
			new Ean128Fnc1Options().UpdateBarEngine(this);
			new MaxiCodeOptions().UpdateBarEngine(this);
			new MicroQRCodeOptions().UpdateBarEngine(this);
			new MicroPDF417Options().UpdateBarEngine(this);
			new PDF417Options().UpdateBarEngine(this);
			new QRCodeOptions().UpdateBarEngine(this);
			new RssExpandedStackedOptions().UpdateBarEngine(this);
		}

		#region symbology families
		public static bool IsMatrixBarcode(CodeType codeType)
		{
			switch (codeType)
			{
				case C1.BarCode.CodeType.QRCode:
				case C1.BarCode.CodeType.MicroQRCode:
				case C1.BarCode.CodeType.DataMatrix:
				case C1.BarCode.CodeType.MaxiCode:
					return true;
			}
			return false;
		}

		/// <summary>
		/// A composite needs a composite type, a composite value and a linear symbology that
		/// takes a composite component.
		/// </summary>
		public static bool IsCompositeBarcode(CodeType codeType, GS1CompositeOptions options)
		{
			return options != null && options.Type != GS1CompositeType.None && !string.IsNullOrEmpty(options.Value)
				&& GS1CompositeOptions.GetCompositeColumn(codeType) > 0;
		}

		public static bool IsRssStackedBarcode(CodeType codeType)
		{
			switch (codeType)
			{
				case C1.BarCode.CodeType.RSS14Stacked:
				case C1.BarCode.CodeType.RSS14StackedOmnidirectional:
				case C1.BarCode.CodeType.RSSExpandedStacked:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Plain bar codes: encoded by this engine into bars whose height is free.
		/// </summary>
		public static bool IsBarBarcode(CodeType codeType)
		{
			return IsLinear((BarStyle)codeType);
		}

		public static bool ContainsSupplementBarcode(CodeType codeType, string supplement)
		{
			if (string.IsNullOrEmpty(supplement))
			{
				return false;
			}
			switch (codeType)
			{
				case C1.BarCode.CodeType.EAN_13:
				case C1.BarCode.CodeType.EAN_8:
				case C1.BarCode.CodeType.UPC_A:
				case C1.BarCode.CodeType.UPC_E0:
				case C1.BarCode.CodeType.UPC_E1:
					return true;
			}
			return false;
		}
		#endregion

		#region caption
		private string ApplyFixLength(string text)
		{
			text = text ?? string.Empty;
			if (FixLength > 0 && text.Length < FixLength)
			{
				text = new string('0', FixLength - text.Length) + text;
			}
			return text;
		}

		/// <summary>
		/// The human-readable text: the characters the symbol carries (check characters included
		/// where they are shown), or the value itself for 2D symbols.
		/// </summary>
		public string GetCaption(string text)
		{
			text = ApplyFixLength(text);
			if (IsLinear(CodeType))
			{
				StringBuilder sb = new StringBuilder();
				foreach (RenderBuffer.BufferItem item in EncodeLinear(text).Items)
				{
					RenderBuffer.CaptionItem caption = item as RenderBuffer.CaptionItem;
					if (caption != null)
					{
						sb.Append(caption.Caption);
					}
				}
				return sb.ToString();
			}
			if (CodeType == BarStyle.cbsNone)
			{
				return text;
			}
			IBarCode barCode = CreateBarCode(text);
			return barCode.CaptionLabel;
		}

		private double CaptionHeight(IDrawingDevice dc, string caption)
		{
			if (CaptionPos == BarCodeCaptionPosition.None || string.IsNullOrEmpty(caption))
			{
				return 0;
			}
			return dc.MeasureString(caption).Height;
		}

		private void DrawCaption(IDrawingDevice dc, string caption, double x, double width, double y)
		{
			double textWidth = dc.MeasureString(caption).Width;
			switch (TextAlign)
			{
				case TextAlignment.Center:
					x += (width - textWidth) / 2;
					break;
				case TextAlignment.Right:
					x += width - textWidth;
					break;
			}
			dc.DrawString(caption, new Point(x, y));
		}
		#endregion

		#region size and drawing
		/// <summary>
		/// Size of the symbol without its caption. Linear symbols take the bar height or, when it
		/// is 0, the desired height; 2D symbols fit their modules into the desired size when the
		/// module size is automatic.
		/// </summary>
		public Size CalculateSize(IDrawingDevice dc, string text, Size desiredSize)
		{
			text = ApplyFixLength(text);
			if (CodeType == BarStyle.cbsNone)
			{
				return new Size();
			}
			if (IsLinear(CodeType))
			{
				RenderBuffer buffer = EncodeLinear(text);
				double height = BarHeight > 0 ? BarHeight : desiredSize.Height;
				return new Size(LinearWidth(buffer, LinearWidths(CodeType)), height);
			}
			IBarCode barCode = CreateBarCode(text);
			return barCode.CalculateSize(desiredSize);
		}

		/// <summary>
		/// Natural size with the caption: the module sizes as set and no area to fit into.
		/// </summary>
		public Size CalculateSize2(IDrawingDevice dc, string text)
		{
			Size size = CalculateSize(dc, text, new Size());
			if (IsLinear(CodeType) && BarHeight <= 0)
			{
				size.Height = LinearDefaultHeight();
			}
			size.Height += CaptionHeight(dc, CompositeCaptionLabel ?? GetCaption(text));
			return size;
		}

		/// <summary>
		/// Draws the symbol at the top-left of bounds with its caption above or below; linear bars
		/// take the height of bounds less the caption.
		/// </summary>
		public void DrawEx(IDrawingDevice dc, Rect bounds, string text)
		{
			text = ApplyFixLength(text);
			if (CodeType == BarStyle.cbsNone || string.IsNullOrEmpty(text))
			{
				return;
			}
			string caption = CaptionPos == BarCodeCaptionPosition.None ? null : (CompositeCaptionLabel ?? GetCaption(text));
			double captionHeight = CaptionHeight(dc, caption);
			double top = bounds.Y + (CaptionPos == BarCodeCaptionPosition.Above ? captionHeight : 0);
			double height = Math.Max(0, bounds.Height - captionHeight);
			double width;
			if (IsLinear(CodeType))
			{
				RenderBuffer buffer = EncodeLinear(text);
				width = DrawLinear(dc, buffer, bounds.X, top, height, caption != null ? captionHeight : 0);
				if (CodeType == BarStyle.cbsCode25Intlv && Code25IntlvBearBar && Code25IntlvLineStrokeThickness > 0)
				{
					dc.DrawRectangle(new Rect(bounds.X, top, width, height), Code25IntlvLineStrokeThickness, Code25IntlvLineStroke);
				}
				if (caption != null && !IsGroupedCaptionMode)
				{
					DrawCaption(dc, caption, bounds.X, width, CaptionPos == BarCodeCaptionPosition.Above ? bounds.Y : top + height);
				}
				return;
			}
			IBarCode barCode = CreateBarCode(text);
			Size size = barCode.CalculateSize(new Size(bounds.Width, height));
			barCode.Render(dc, Color.Black, new Point(bounds.X, top));
			if (caption != null)
			{
				DrawCaption(dc, caption, bounds.X, size.Width, CaptionPos == BarCodeCaptionPosition.Above ? bounds.Y : top + size.Height);
			}
		}

		/// <summary>
		/// Lays out a GS1 composite: engines[0] is the 2D component drawn above engines[1], the
		/// linear symbol, both with the linear symbol's module (BarWidth). bounds[0] and bounds[1]
		/// receive their rectangles, with the caption space added to the part that draws it.
		/// </summary>
		public static Size CalculateCompositeBarcodeSize(IDrawingDevice dc, Rect rect, BarCodeCaptionPosition captionPosition, float textHeight,
			BarCodeDirection direction, BarEngine[] engines, string[] barcodeDatas, bool measureOnly, out Rect[] bounds, out double moduleSize)
		{
			BarEngine composite = engines[0];
			BarEngine linear = engines[1];
			moduleSize = linear.BarWidth;

			composite.IsAutoModuleSize = false;
			composite.FixedModuleSize = moduleSize;
			composite.BarWidth = moduleSize;
			Size compositeSize = composite.CalculateSize(dc, barcodeDatas[0], new Size());

			bool auto = linear.IsAutoModuleSize;
			double fixedModule = linear.FixedModuleSize;
			linear.IsAutoModuleSize = false;
			linear.FixedModuleSize = moduleSize;
			Size linearSize = linear.CalculateSize(dc, barcodeDatas[1], new Size(0, rect.Height - compositeSize.Height - textHeight));
			if (linearSize.Height <= 0)
			{
				linearSize.Height = linear.LinearDefaultHeight();
			}
			if (measureOnly)
			{
				linear.IsAutoModuleSize = auto;
				linear.FixedModuleSize = fixedModule;
			}

			double above = captionPosition == BarCodeCaptionPosition.Above ? textHeight : 0;
			double below = captionPosition == BarCodeCaptionPosition.Below ? textHeight : 0;
			bounds = new Rect[2];
			bounds[0] = new Rect(rect.X, rect.Y, compositeSize.Width, compositeSize.Height + above);
			bounds[1] = new Rect(rect.X, bounds[0].Bottom, linearSize.Width, linearSize.Height + below);
			return new Size(Math.Max(compositeSize.Width, linearSize.Width), bounds[0].Height + bounds[1].Height);
		}
		#endregion

		#region 2D symbols
		/// <summary>
		/// Builds the BarCodeBase of the current style with the option values of this engine.
		/// </summary>
		private IBarCode CreateBarCode(string text)
		{
			BarCodeBase barCode;
			switch (CodeType)
			{
				case BarStyle.cbsQRCode:
					barCode = new QRCode();
					QRCodeOptions qr = (QRCodeOptions)barCode.Options;
					qr.Model = (QRCodeModel)QRCodeModel;
					qr.ErrorLevel = (QRCodeErrorLevel)QRErrorLevel;
					qr.Version = QRVersion;
					qr.Mask = (QRCodeMask)QRCodeMask;
					qr.Connection = QRConnection;
					qr.ConnectionNumber = QRConnectionNo;
					qr.Encoding = QRCodeEncoding;
					break;
				case BarStyle.cbsMicroQRCode:
					barCode = new MicroQRCode();
					MicroQRCodeOptions mqr = (MicroQRCodeOptions)barCode.Options;
					mqr.Version = MicroQRVersion;
					mqr.ErrorLevel = MicroQRErrorLevel;
					mqr.Mask = MicroQRMask;
					mqr.EncodingCodePage = MicroQREncoding;
					break;
				case BarStyle.cbsPdf417:
					barCode = new PDF417();
					PDF417Options pdf = (PDF417Options)barCode.Options;
					pdf.Column = PDF417Col;
					pdf.Row = PDF417Row;
					pdf.ErrorLevel = PDF417ErrorLevel;
					pdf.Type = (PDF417Type)PDF417Type;
					break;
				case BarStyle.cbsMicroPDF417:
					barCode = new RSS14StackedOmnidirectional.MicroPDF417();
					MicroPDF417Options mpdf = (MicroPDF417Options)barCode.Options;
					mpdf.CompactionMode = MicroPDF417CompactionMode;
					mpdf.Encoding = MicroPDF417Encoding;
					mpdf.FileID = MicroPDF417FileID;
					mpdf.SegmentCount = MicroPDF417SegmentCount;
					mpdf.SegmentIndex = MicroPDF417SegmentIndex;
					mpdf.Version = MicroPDF417Version;
					break;
				case BarStyle.cbsDataMatrix:
					barCode = new RSS14StackedOmnidirectional.DataMatrix();
					DataMatrixOptions dm = (DataMatrixOptions)barCode.Options;
					dm.EccMode = DataMatrixEccMode;
					dm.Ecc200SymbolSize = DataMatrixEcc200SymbolSize;
					dm.Ecc200EncodingMode = DataMatrixEcc200EncodingMode;
					dm.Ecc000_140SymbolSize = DataMatrixEcc000_140SymbolSize;
					dm.StructuredAppend = DataMatrixStructuredAppend;
					dm.StructureNumber = DataMatrixStructureNumber;
					dm.FileIdentifier = DataMatrixFileIdentifier;
					dm.Encoding = DataMatrixEncoding;
					break;
				case BarStyle.cbsCode49:
					barCode = new Code49();
					Code49Options c49 = (Code49Options)barCode.Options;
					c49.Grouping = Code49Grouping;
					c49.Group = Code49Group;
					break;
				case BarStyle.cbsMaxiCode:
					barCode = new MaxiCode();
					((MaxiCodeOptions)barCode.Options).Mode = MaxiCodeMode;
					break;
				case BarStyle.cbsEAN128FNC1:
					barCode = new EAN128FNC1();
					Ean128Fnc1Options fnc1 = (Ean128Fnc1Options)barCode.Options;
					fnc1.Dpi = Code128Dpi;
					fnc1.ModuleSize = Code128ModuleSize;
					fnc1.BarAdjust = Code128BarAdjust;
					break;
				case BarStyle.cbsJapanesePostal:
					barCode = new JapanesePostal();
					break;
				case BarStyle.cbsRSS14:
					barCode = new RSS14();
					break;
				case BarStyle.cbsRSS14Truncated:
					barCode = new RSS14Truncated();
					break;
				case BarStyle.cbsRSS14Stacked:
					barCode = new RSS14Stacked();
					break;
				case BarStyle.cbsRSS14StackedOmnidirectional:
					barCode = new RSS14StackedOmnidirectional();
					break;
				case BarStyle.cbsRSSExpanded:
					barCode = new RSS14StackedOmnidirectional.RSSExpanded();
					break;
				case BarStyle.cbsRSSExpandedStacked:
					barCode = new RSS14StackedOmnidirectional.RSSExpandedStacked();
					((RssExpandedStackedOptions)barCode.Options).RowCount = RSSRowCount;
					break;
				case BarStyle.cbsRSSLimited:
					barCode = new RSS14StackedOmnidirectional.RSSLimited();
					break;
				case BarStyle.cbsCCA:
					barCode = new RSS14StackedOmnidirectional.CCA(GS1CompositeColumn);
					break;
				case BarStyle.cbsCCB:
					barCode = new RSS14StackedOmnidirectional.CCB(GS1CompositeColumn);
					break;
				default:
					throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
			}
			barCode.GS1CompositeType = GS1CompositeType;
			barCode.IsAutoModuleSize = IsAutoModuleSize;
			barCode.FixedModuleSize = FixedModuleSize;
			barCode.Init(text, CheckSumEnabled);
			return barCode;
		}
		#endregion
	}
}
