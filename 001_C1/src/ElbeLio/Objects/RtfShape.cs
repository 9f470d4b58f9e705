/*
 * Connects a DrawingShape model object to the RTF shp group. Read collects the sp properties into
 * an RtfParamCollection as it consumes the group. Only when the enclosing group closes does it
 * hand them to the Parameters setter, which turns them into shape state. Write goes the other way:
 * the Parameters getter rebuilds a collection from that state on every call. Geometry, colours,
 * rotation and fill live on the wrapped DrawingShape, and many RTF-only flags live in this
 * object's own fields. Changing ShapeType swaps the wrapped shape for a new subclass and carries
 * the common settings across.
 */
using System;
using System.IO;
using System.Text;
using C1.ElbeLio.Canvas;

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// Whenever a shape is attached, through the constructor that takes one or through the
	/// ShapeType setter, its Owner is set to this instance.
	/// </summary>
	internal class RtfShape : RtfObject, IShapeContainer
	{
		/// <summary>
		/// The wrapped shape. Most geometry and appearance properties below read and write it
		/// directly and so expect it to be non-null. Wrap, ZIndex and Hyperlink check for null
		/// first.
		/// </summary>
		private DrawingShape _shape;
		/// <summary>
		/// Cached picture. The Picture getter fills it lazily from a PictureShape image, or it is
		/// assigned from a parsed pib property.
		/// </summary>
		private RtfPicture _picture;
		/// <summary>
		/// Emitted as shplid. It is separate from the Id property, which goes to the wrapped
		/// shape's Id. Init takes it from the shared canvas counter, and Read replaces it with a
		/// parsed shplid.
		/// </summary>
		private int _id;
		private bool _flipHorizontal;
		private bool _flipVertical;
		private int _shapePath;
		private bool _fill;
		/// <summary>
		/// Only ORed into IsFilled, so clearing it cannot hide a fill that the wrapped shape
		/// reports.
		/// </summary>
		private bool _filled;
		private bool _arrowheads;
		private bool _layoutInCell;
		private bool _lineEndArrowhead;
		private bool _recolorFillAsPicture;
		private bool _useShapeAnchor;
		private bool _line;
		private bool _ofLines;
		private bool _lockText;
		private bool _shadow;
		private bool _3d;
		private bool _noFillHitTest;
		private bool _preferRelativeResize;
		/// <summary>
		/// 65535 is the Init default and works as the not-set marker, because lTxid is only emitted
		/// for larger values.
		/// </summary>
		private int _textId;
		private bool _fitShapeToText;
		/// <summary>
		/// Holds the parsed geoRight after the Parameters setter divides it by 20. The getter
		/// writes it back unchanged, and only when it is positive.
		/// </summary>
		private float _geoRight;
		private float _geoBottom;
		/// <summary>
		/// Used only for RoundRectangle shapes, where the getter omits it when it equals 200.
		/// </summary>
		private float _adjustValue;
		/// <summary>
		/// Passed through untouched between the pVerticies and pSegmentInfo properties; nothing in
		/// this class interprets the arrays.
		/// </summary>
		private int[,] _verticies;
		private int[] _segmentInfo;
		/// <summary>
		/// When non-empty, takes precedence over the wrapped shape's own Hyperlink in the getter.
		/// </summary>
		private string _hyperlink;

		#region Constructors
		/// <summary>
		/// Delegates to the ShapeType constructor, so a fresh NoneShape is built and attached.
		/// </summary>
		internal RtfShape(RtfObject owner) : this(owner, ShapeType.None)
		{
		}
		/// <summary>
		/// Adopts an existing shape instead of building one. A null shape throws before Init runs,
		/// so no identifier is taken from the counter in that case.
		/// </summary>
		internal RtfShape(RtfObject owner, DrawingShape shape) : base(owner)
		{
			if (shape == null)
			{
				throw new ArgumentNullException("shape");
			}
			Init();
			_shape = shape;
			_shape.Owner = this;
		}
		/// <summary>
		/// _shape is still null when the ShapeType setter runs, so the setter skips both its early
		/// return and its copying step and just builds and attaches the shape for the requested
		/// type.
		/// </summary>
		internal RtfShape(RtfObject owner, ShapeType type) : base(owner)
		{
			Init();
			ShapeType = type;
		}
		#endregion

		/// <summary>
		/// Sets the defaults that the Parameters getter compares against, such as TextId 65535, so
		/// a fresh shape emits few properties. The identifier comes from pre-incrementing the
		/// static RtfDrawingCanvas.ShapeIdentifier, so each call, including every Reset, takes the
		/// next number from the shared counter.
		/// </summary>
		private void Init()
		{
			_id = ++RtfDrawingCanvas.ShapeIdentifier;
			_layoutInCell = true;
			_arrowheads = true;
			_line = true;
			_preferRelativeResize = true;
			_textId = 65535;
			// In Reset this runs after the shape has already been replaced, so there it reaches
			// the new shape whenever that shape is a FilledShape.
			IsWrapText = false;
		}

		#region Properties
		internal ShapeType ShapeType
		{
			// The getter assumes _shape is set. In both constructors Init runs before the shape
			// is set, and its IsWrapText call tolerates a null _shape only because of the `as`
			// cast.
			get { return _shape.ShapeType; }
			// Setting the type the shape already has does nothing and keeps the existing shape
			// object. Any other value builds a new shape of the matching subclass. HostControl
			// throws NotSupportedException before anything is changed.
			set
			{
				if (_shape != null && _shape.ShapeType == value)
				{
					return;
				}
				DrawingShape shape = null;
				switch (value)
				{
					case ShapeType.None: shape = new NoneShape(); break;
					case ShapeType.Rectangle: shape = new RectangleShape(); break;
					case ShapeType.RoundRectangle: shape = new RoundRectangleShape(); break;
					case ShapeType.Ellipse: shape = new EllipseShape(); break;
					case ShapeType.Diamond: shape = new DiamondShape(); break;
					case ShapeType.IsocelesTriangle: shape = new IsoscelesTriangleShape(); break;
					case ShapeType.RightTriangle: shape = new RightTriangleShape(); break;
					case ShapeType.Parallelogram: shape = new ParallelogramShape(); break;
					case ShapeType.Trapezoid: shape = new TrapezoidShape(); break;
					case ShapeType.Hexagon: shape = new HexagonShape(); break;
					case ShapeType.Octagon: shape = new OctagonShape(); break;
					case ShapeType.Plus: shape = new PlusShape(); break;
					case ShapeType.Star: shape = new StarShape(); break;
					case ShapeType.Arrow: shape = new ArrowShape(); break;
					case ShapeType.ThickArrow: shape = new ThickArrowShape(); break;
					case ShapeType.HomePlate: shape = new HomePlateShape(); break;
					case ShapeType.Cube: shape = new CubeShape(); break;
					case ShapeType.Balloon: shape = new BalloonShape(); break;
					case ShapeType.Seal: shape = new SealShape(); break;
					case ShapeType.Arc: shape = new ArcShape(); break;
					case ShapeType.Line: shape = new LineShape(); break;
					case ShapeType.Plaque: shape = new PlaqueShape(); break;
					case ShapeType.Can: shape = new CanShape(); break;
					case ShapeType.Donut: shape = new DonutShape(); break;
					case ShapeType.TextSimple: shape = new TextSimpleShape(); break;
					case ShapeType.TextOctagon: shape = new TextOctagonShape(); break;
					case ShapeType.TextHexagon: shape = new TextHexagonShape(); break;
					case ShapeType.TextCurve: shape = new TextCurveShape(); break;
					case ShapeType.TextWave: shape = new TextWaveShape(); break;
					case ShapeType.TextRing: shape = new TextRingShape(); break;
					case ShapeType.TextOnCurve: shape = new TextOnCurveShape(); break;
					case ShapeType.TextOnRing: shape = new TextOnRingShape(); break;
					case ShapeType.StraightConnector1: shape = new StraightConnector1Shape(); break;
					case ShapeType.BentConnector2: shape = new BentConnector2Shape(); break;
					case ShapeType.BentConnector3: shape = new BentConnector3Shape(); break;
					case ShapeType.BentConnector4: shape = new BentConnector4Shape(); break;
					case ShapeType.BentConnector5: shape = new BentConnector5Shape(); break;
					case ShapeType.CurvedConnector2: shape = new CurvedConnector2Shape(); break;
					case ShapeType.CurvedConnector3: shape = new CurvedConnector3Shape(); break;
					case ShapeType.CurvedConnector4: shape = new CurvedConnector4Shape(); break;
					case ShapeType.CurvedConnector5: shape = new CurvedConnector5Shape(); break;
					case ShapeType.Callout1: shape = new Callout1Shape(); break;
					case ShapeType.Callout2: shape = new Callout2Shape(); break;
					case ShapeType.Callout3: shape = new Callout3Shape(); break;
					case ShapeType.AccentCallout1: shape = new AccentCallout1Shape(); break;
					case ShapeType.AccentCallout2: shape = new AccentCallout2Shape(); break;
					case ShapeType.AccentCallout3: shape = new AccentCallout3Shape(); break;
					case ShapeType.BorderCallout1: shape = new BorderCallout1Shape(); break;
					case ShapeType.BorderCallout2: shape = new BorderCallout2Shape(); break;
					case ShapeType.BorderCallout3: shape = new BorderCallout3Shape(); break;
					case ShapeType.AccentBorderCallout1: shape = new AccentBorderCallout1Shape(); break;
					case ShapeType.AccentBorderCallout2: shape = new AccentBorderCallout2Shape(); break;
					case ShapeType.AccentBorderCallout3: shape = new AccentBorderCallout3Shape(); break;
					case ShapeType.Ribbon: shape = new RibbonShape(); break;
					case ShapeType.Ribbon2: shape = new Ribbon2Shape(); break;
					case ShapeType.Chevron: shape = new ChevronShape(); break;
					case ShapeType.Pentagon: shape = new PentagonShape(); break;
					case ShapeType.NoSmoking: shape = new NoSmokingShape(); break;
					case ShapeType.Seal8: shape = new Seal8Shape(); break;
					case ShapeType.Seal16: shape = new Seal16Shape(); break;
					case ShapeType.Seal32: shape = new Seal32Shape(); break;
					case ShapeType.WedgeRectCallout: shape = new WedgeRectCalloutShape(); break;
					case ShapeType.WedgeRRectCallout: shape = new WedgeRRectCalloutShape(); break;
					case ShapeType.WedgeEllipseCallout: shape = new WedgeEllipseCalloutShape(); break;
					case ShapeType.Wave: shape = new WaveShape(); break;
					case ShapeType.FoldedCorner: shape = new FoldedCornerShape(); break;
					case ShapeType.LeftArrow: shape = new LeftArrowShape(); break;
					case ShapeType.DownArrow: shape = new DownArrowShape(); break;
					case ShapeType.UpArrow: shape = new UpArrowShape(); break;
					case ShapeType.LeftRightArrow: shape = new LeftRightArrowShape(); break;
					case ShapeType.UpDownArrow: shape = new UpDownArrowShape(); break;
					case ShapeType.IrregularSeal1: shape = new IrregularSeal1Shape(); break;
					case ShapeType.IrregularSeal2: shape = new IrregularSeal2Shape(); break;
					case ShapeType.LightningBolt: shape = new LightningBoltShape(); break;
					case ShapeType.Heart: shape = new HeartShape(); break;
					case ShapeType.PictureFrame: shape = new PictureShape(); break;
					case ShapeType.QuadArrow: shape = new QuadArrowShape(); break;
					case ShapeType.LeftArrowCallout: shape = new LeftArrowCalloutShape(); break;
					case ShapeType.RightArrowCallout: shape = new RightArrowCalloutShape(); break;
					case ShapeType.UpArrowCallout: shape = new UpArrowCalloutShape(); break;
					case ShapeType.DownArrowCallout: shape = new DownArrowCalloutShape(); break;
					case ShapeType.LeftRightArrowCallout: shape = new LeftRightArrowCalloutShape(); break;
					case ShapeType.UpDownArrowCallout: shape = new UpDownArrowCalloutShape(); break;
					case ShapeType.QuadArrowCallout: shape = new QuadArrowCalloutShape(); break;
					case ShapeType.Bevel: shape = new BevelShape(); break;
					case ShapeType.LeftBracket: shape = new LeftBracketShape(); break;
					case ShapeType.RightBracket: shape = new RightBracketShape(); break;
					case ShapeType.LeftBrace: shape = new LeftBraceShape(); break;
					case ShapeType.RightBrace: shape = new RightBraceShape(); break;
					case ShapeType.LeftUpArrow: shape = new LeftUpArrowShape(); break;
					case ShapeType.BentUpArrow: shape = new BentUpArrowShape(); break;
					case ShapeType.BentArrow: shape = new BentArrowShape(); break;
					case ShapeType.Seal24: shape = new Seal24Shape(); break;
					case ShapeType.StripedRightArrow: shape = new StripedRightArrowShape(); break;
					case ShapeType.NotchedRightArrow: shape = new NotchedRightArrowShape(); break;
					case ShapeType.BlockArc: shape = new BlockArcShape(); break;
					case ShapeType.SmileyFace: shape = new SmileyFaceShape(); break;
					case ShapeType.VerticalScroll: shape = new VerticalScrollShape(); break;
					case ShapeType.HorizontalScroll: shape = new HorizontalScrollShape(); break;
					case ShapeType.CircularArrow: shape = new CircularArrowShape(); break;
					case ShapeType.NotchedCircularArrow: shape = new NotchedCircularArrowShape(); break;
					case ShapeType.UturnArrow: shape = new UturnArrowShape(); break;
					case ShapeType.CurvedRightArrow: shape = new CurvedRightArrowShape(); break;
					case ShapeType.CurvedLeftArrow: shape = new CurvedLeftArrowShape(); break;
					case ShapeType.CurvedUpArrow: shape = new CurvedUpArrowShape(); break;
					case ShapeType.CurvedDownArrow: shape = new CurvedDownArrowShape(); break;
					case ShapeType.CloudCallout: shape = new CloudCalloutShape(); break;
					case ShapeType.EllipseRibbon: shape = new EllipseRibbonShape(); break;
					case ShapeType.EllipseRibbon2: shape = new EllipseRibbon2Shape(); break;
					case ShapeType.FlowChartProcess: shape = new FlowChartProcessShape(); break;
					case ShapeType.FlowChartDecision: shape = new FlowChartDecisionShape(); break;
					case ShapeType.FlowChartInputOutput: shape = new FlowChartInputOutputShape(); break;
					case ShapeType.FlowChartPredefinedProcess: shape = new FlowChartPredefinedProcessShape(); break;
					case ShapeType.FlowChartInternalStorage: shape = new FlowChartInternalStorageShape(); break;
					case ShapeType.FlowChartDocument: shape = new FlowChartDocumentShape(); break;
					case ShapeType.FlowChartMultidocument: shape = new FlowChartMultidocumentShape(); break;
					case ShapeType.FlowChartTerminator: shape = new FlowChartTerminatorShape(); break;
					case ShapeType.FlowChartPreparation: shape = new FlowChartPreparationShape(); break;
					case ShapeType.FlowChartManualInput: shape = new FlowChartManualInputShape(); break;
					case ShapeType.FlowChartConnector: shape = new FlowChartConnectorShape(); break;
					case ShapeType.FlowChartPunchedCard: shape = new FlowChartPunchedCardShape(); break;
					case ShapeType.FlowChartPunchedTape: shape = new FlowChartPunchedTapeShape(); break;
					case ShapeType.FlowChartSummingJunction: shape = new FlowChartSummingJunctionShape(); break;
					case ShapeType.FlowChartOr: shape = new FlowChartOrShape(); break;
					case ShapeType.FlowChartCollate: shape = new FlowChartCollateShape(); break;
					case ShapeType.FlowChartSort: shape = new FlowChartSortShape(); break;
					case ShapeType.FlowChartExtract: shape = new FlowChartExtractShape(); break;
					case ShapeType.FlowChartMerge: shape = new FlowChartMergeShape(); break;
					case ShapeType.FlowChartOfflineStorage: shape = new FlowChartOfflineStorageShape(); break;
					case ShapeType.FlowChartOnlineStorage: shape = new FlowChartOnlineStorageShape(); break;
					case ShapeType.FlowChartMagneticTape: shape = new FlowChartMagneticTapeShape(); break;
					case ShapeType.FlowChartMagneticDisk: shape = new FlowChartMagneticDiskShape(); break;
					case ShapeType.FlowChartMagneticDrum: shape = new FlowChartMagneticDrumShape(); break;
					case ShapeType.FlowChartDisplay: shape = new FlowChartDisplayShape(); break;
					case ShapeType.FlowChartDelay: shape = new FlowChartDelayShape(); break;
					case ShapeType.TextPlainText: shape = new TextPlainTextShape(); break;
					case ShapeType.TextStop: shape = new TextStopShape(); break;
					case ShapeType.TextTriangle: shape = new TextTriangleShape(); break;
					case ShapeType.TextTriangleInverted: shape = new TextTriangleInvertedShape(); break;
					case ShapeType.TextChevron: shape = new TextChevronShape(); break;
					case ShapeType.TextChevronInverted: shape = new TextChevronInvertedShape(); break;
					case ShapeType.TextRingInside: shape = new TextRingInsideShape(); break;
					case ShapeType.TextRingOutside: shape = new TextRingOutsideShape(); break;
					case ShapeType.TextArchUpCurve: shape = new TextArchUpCurveShape(); break;
					case ShapeType.TextArchDownCurve: shape = new TextArchDownCurveShape(); break;
					case ShapeType.TextCircleCurve: shape = new TextCircleCurveShape(); break;
					case ShapeType.TextButtonCurve: shape = new TextButtonCurveShape(); break;
					case ShapeType.TextArchUpPour: shape = new TextArchUpPourShape(); break;
					case ShapeType.TextArchDownPour: shape = new TextArchDownPourShape(); break;
					case ShapeType.TextCirclePour: shape = new TextCirclePourShape(); break;
					case ShapeType.TextButtonPour: shape = new TextButtonPourShape(); break;
					case ShapeType.TextCurveUp: shape = new TextCurveUpShape(); break;
					case ShapeType.TextCurveDown: shape = new TextCurveDownShape(); break;
					case ShapeType.TextCascadeUp: shape = new TextCascadeUpShape(); break;
					case ShapeType.TextCascadeDown: shape = new TextCascadeDownShape(); break;
					case ShapeType.TextWave1: shape = new TextWave1Shape(); break;
					case ShapeType.TextWave2: shape = new TextWave2Shape(); break;
					case ShapeType.TextWave3: shape = new TextWave3Shape(); break;
					case ShapeType.TextWave4: shape = new TextWave4Shape(); break;
					case ShapeType.TextInflate: shape = new TextInflateShape(); break;
					case ShapeType.TextDeflate: shape = new TextDeflateShape(); break;
					case ShapeType.TextInflateBottom: shape = new TextInflateBottomShape(); break;
					case ShapeType.TextDeflateBottom: shape = new TextDeflateBottomShape(); break;
					case ShapeType.TextInflateTop: shape = new TextInflateTopShape(); break;
					case ShapeType.TextDeflateTop: shape = new TextDeflateTopShape(); break;
					case ShapeType.TextDeflateInflate: shape = new TextDeflateInflateShape(); break;
					case ShapeType.TextDeflateInflateDeflate: shape = new TextDeflateInflateDeflateShape(); break;
					case ShapeType.TextFadeRight: shape = new TextFadeRightShape(); break;
					case ShapeType.TextFadeLeft: shape = new TextFadeLeftShape(); break;
					case ShapeType.TextFadeUp: shape = new TextFadeUpShape(); break;
					case ShapeType.TextFadeDown: shape = new TextFadeDownShape(); break;
					case ShapeType.TextSlantUp: shape = new TextSlantUpShape(); break;
					case ShapeType.TextSlantDown: shape = new TextSlantDownShape(); break;
					case ShapeType.TextCanUp: shape = new TextCanUpShape(); break;
					case ShapeType.TextCanDown: shape = new TextCanDownShape(); break;
					case ShapeType.FlowChartAlternateProcess: shape = new FlowChartAlternateProcessShape(); break;
					case ShapeType.FlowChartOffpageConnector: shape = new FlowChartOffpageConnectorShape(); break;
					case ShapeType.Callout90: shape = new Callout90Shape(); break;
					case ShapeType.AccentCallout90: shape = new AccentCallout90Shape(); break;
					case ShapeType.BorderCallout90: shape = new BorderCallout90Shape(); break;
					case ShapeType.AccentBorderCallout90: shape = new AccentBorderCallout90Shape(); break;
					case ShapeType.LeftRightUpArrow: shape = new LeftRightUpArrowShape(); break;
					case ShapeType.Sun: shape = new SunShape(); break;
					case ShapeType.Moon: shape = new MoonShape(); break;
					case ShapeType.BracketPair: shape = new BracketPairShape(); break;
					case ShapeType.BracePair: shape = new BracePairShape(); break;
					case ShapeType.Seal4: shape = new Seal4Shape(); break;
					case ShapeType.DoubleWave: shape = new DoubleWaveShape(); break;
					case ShapeType.ActionButtonBlank: shape = new ActionButtonBlankShape(); break;
					case ShapeType.ActionButtonHome: shape = new ActionButtonHomeShape(); break;
					case ShapeType.ActionButtonHelp: shape = new ActionButtonHelpShape(); break;
					case ShapeType.ActionButtonInformation: shape = new ActionButtonInformationShape(); break;
					case ShapeType.ActionButtonForwardNext: shape = new ActionButtonForwardNextShape(); break;
					case ShapeType.ActionButtonBackPrevious: shape = new ActionButtonBackPreviousShape(); break;
					case ShapeType.ActionButtonEnd: shape = new ActionButtonEndShape(); break;
					case ShapeType.ActionButtonBeginning: shape = new ActionButtonBeginningShape(); break;
					case ShapeType.ActionButtonReturn: shape = new ActionButtonReturnShape(); break;
					case ShapeType.ActionButtonDocument: shape = new ActionButtonDocumentShape(); break;
					case ShapeType.ActionButtonSound: shape = new ActionButtonSoundShape(); break;
					case ShapeType.ActionButtonMovie: shape = new ActionButtonMovieShape(); break;
					case ShapeType.HostControl: throw new NotSupportedException();
					case ShapeType.TextBox: shape = new TextBoxShape(); break;
				}
				// Copying happens only when an existing shape is being replaced, not when the
				// first shape is attached during construction.
				if (_shape != null)
				{
					// carry the common settings over to the new shape
					shape.Rectangle = _shape.Rectangle;
					shape.DashedLineStyle = _shape.DashedLineStyle;
					shape.Hyperlink = _shape.Hyperlink;
					shape.LineColor = _shape.LineColor;
					shape.LineStyle = _shape.LineStyle;
					shape.LineWidth = _shape.LineWidth;
					shape.Options = _shape.Options;
					shape.Rotation = _shape.Rotation;
					shape.Tag = _shape.Tag;
					shape.IsHidden = _shape.IsHidden;
					// Extrusion and shadow are cloned with the new shape as their owner, and only
					// when the old shape reports them; otherwise the new shape keeps its own
					// defaults.
					if (_shape.IsExtrusion)
					{
						shape.Extrusion = _shape.Extrusion.Clone(shape);
					}
					if (_shape.IsShadow)
					{
						shape.Shadow = _shape.Shadow.Clone(shape);
					}
					// Fill and text settings move only when both the old and the new type are
					// FilledShape. On a switch to or from an unfilled type, the new shape does not
					// receive them.
					FilledShape newFilled = shape as FilledShape;
					FilledShape oldFilled = _shape as FilledShape;
					if (newFilled != null && oldFilled != null)
					{
						if (oldFilled.IsFilled)
						{
							newFilled.Fill = oldFilled.Fill.Clone(shape);
						}
						newFilled.IsFitShapeToText = oldFilled.IsFitShapeToText;
						newFilled.IsFitTextToShape = oldFilled.IsFitTextToShape;
						newFilled.IsWrapText = oldFilled.IsWrapText;
						// This is how text that Read takes from shptxt, before the properties are
						// applied, reaches the final shape when the parsed shapeType changes the
						// type.
						newFilled.Content = oldFilled.Content;
					}
				}
				// Owner is set on the new shape before it replaces _shape, and the old shape is no
				// longer referenced here afterwards.
				shape.Owner = this;
				_shape = shape;
			}
		}

		public DrawingShape DrawingShape
		{
			get { return _shape; }
		}

		/// <summary>
		/// Finds a canvas only when this shape sits directly in an RtfShapeCollection that is owned
		/// by an RtfDrawingCanvas; any other owner gives null. Parameters looks for the canvas with
		/// GetNearOwner instead.
		/// </summary>
		public RtfDrawingCanvas Canvas
		{
			get
			{
				RtfShapeCollection collection = Owner as RtfShapeCollection;
				if (collection == null)
				{
					return null;
				}
				return collection.Owner as RtfDrawingCanvas;
			}
		}

		/// <summary>
		/// Reads and writes the wrapped shape's Id. Write emits _id as shplid, not this value.
		/// </summary>
		internal int Id
		{
			get { return _shape.Id; }
			set { _shape.Id = value; }
		}

		/// <summary>
		/// Re-parents the content to this object on every read, so content carried over from a
		/// previous shape is owned here before it is filled or written. Shapes that are not
		/// FilledShape give null, which Read and Write treat as having no text.
		/// </summary>
		internal IRtfContent ResultContent
		{
			get
			{
				FilledShape filled = _shape as FilledShape;
				if (filled != null)
				{
					RtfInnerContent content = filled.Content;
					content.Owner = this;
					return content;
				}
				return null;
			}
		}

		// geometry is kept in twips by the shape and exposed in points
		internal float Left
		{
			// Integer twips divided by 20, so 205 twips reads as 10.25 points.
			get { return _shape.Left / 20f; }
			// Rounds to the nearest twip with Math.Round's default to-even rule: 0.125 point (2.5
			// twips) becomes 2 and 0.375 point (7.5 twips) becomes 8. The other three rectangle
			// components are kept.
			set { _shape.Rectangle = new System.Drawing.Rectangle((int)Math.Round((double)(value * 20f)), _shape.Top, _shape.Width, _shape.Height); }
		}

		internal float Top
		{
			get { return _shape.Top / 20f; }
			set { _shape.Rectangle = new System.Drawing.Rectangle(_shape.Left, (int)Math.Round((double)(value * 20f)), _shape.Width, _shape.Height); }
		}

		internal float Right
		{
			get { return _shape.Right / 20f; }
			// Keeps Left fixed and derives the width. With Left at 100 twips, setting Right to 10
			// points gives 200 - 100 = 100 twips of width. A right edge left of Left gives a
			// negative width, and nothing here clamps it.
			set { _shape.Rectangle = new System.Drawing.Rectangle(_shape.Left, _shape.Top, (int)Math.Round((double)(value * 20f)) - _shape.Left, _shape.Height); }
		}

		internal float Bottom
		{
			get { return _shape.Bottom / 20f; }
			// Works like Right, measured from Top.
			set { _shape.Rectangle = new System.Drawing.Rectangle(_shape.Left, _shape.Top, _shape.Width, (int)Math.Round((double)(value * 20f)) - _shape.Top); }
		}

		internal float Width
		{
			get { return _shape.Width / 20f; }
			// Changes only the size. Left and Top stay where they are, so the right edge moves.
			set { _shape.Rectangle = new System.Drawing.Rectangle(_shape.Left, _shape.Top, (int)Math.Round((double)(value * 20f)), _shape.Height); }
		}

		internal float Height
		{
			get { return _shape.Height / 20f; }
			set { _shape.Rectangle = new System.Drawing.Rectangle(_shape.Left, _shape.Top, _shape.Width, (int)Math.Round((double)(value * 20f))); }
		}

		internal System.Drawing.RectangleF Rectangle
		{
			get { return new System.Drawing.RectangleF(_shape.Left / 20f, _shape.Top / 20f, _shape.Width / 20f, _shape.Height / 20f); }
			// Rounds each component on its own, so the right edge can land off the rounded value
			// of left plus width. For example, left 0.125 and width 0.125 points round to 2 and 2
			// twips, so the edge ends at 4 twips, although 0.25 points is 5 twips.
			set
			{
				_shape.Rectangle = new System.Drawing.Rectangle(
					(int)Math.Round((double)(value.Left * 20f)),
					(int)Math.Round((double)(value.Top * 20f)),
					(int)Math.Round((double)(value.Width * 20f)),
					(int)Math.Round((double)(value.Height * 20f)));
			}
		}

		internal bool IsFlipHorizontal
		{
			get { return _flipHorizontal; }
			set { _flipHorizontal = value; }
		}

		internal bool IsFlipVertical
		{
			get { return _flipVertical; }
			set { _flipVertical = value; }
		}

		internal int ShapePath
		{
			get { return _shapePath; }
			set { _shapePath = value; }
		}

		/// <summary>
		/// Wraps the PictureShape's image on the first read and caches it. After that the cached
		/// picture is returned even if the shape's image or type changes, until the setter replaces
		/// it. Other shapes with no assigned picture give null.
		/// </summary>
		internal RtfPicture Picture
		{
			get
			{
				PictureShape pictureShape = _shape as PictureShape;
				if (_picture == null && pictureShape != null && pictureShape.Image != null)
				{
					_picture = new RtfPicture((RtfObject)this, pictureShape.Image);
				}
				return _picture;
			}
			set { _picture = value; }
		}

		internal float Rotation
		{
			get { return _shape.Rotation; }
			set { _shape.Rotation = value; }
		}

		internal bool IsFill
		{
			get { return _fill; }
			set { _fill = value; }
		}

		/// <summary>
		/// The Parameters getter uses this to decide on fillColor and fillType and to write
		/// fFilled. So a parsed fFilled of false still reads back as true for a shape whose fill
		/// reports IsFilled.
		/// </summary>
		internal bool IsFilled
		{
			get { return _filled || (_shape is FilledShape && ((FilledShape)_shape).IsFilled); }
			set { _filled = value; }
		}

		internal bool IsArrowheads
		{
			get { return _arrowheads; }
			set { _arrowheads = value; }
		}

		internal bool IsLayoutInCell
		{
			get { return _layoutInCell; }
			set { _layoutInCell = value; }
		}

		internal System.Drawing.Color LineColor
		{
			get { return _shape.LineColor; }
			set { _shape.LineColor = value; }
		}

		/// <summary>
		/// Converts with truncating integer arithmetic. Setting 12700 stores 18 and reads back
		/// 12700, and 6350 stores 9 and reads back 6350. But 9525 stores 13 and reads back 12700 *
		/// 13 / 18 = 9172, which is no longer the value the Parameters getter omits.
		/// </summary>
		internal int LineWidth
		{
			get { return 12700 * _shape.LineWidth / 18; }
			set { _shape.LineWidth = 18 * value / 12700; }
		}

		internal int LineDashing
		{
			// Casts straight between the enum and the int written as lineDashing; 0 is the value
			// the getter leaves out.
			get { return (int)_shape.DashedLineStyle; }
			set { _shape.DashedLineStyle = (ShapeDashedLineStyle)value; }
		}

		internal bool IsLineEndArrowhead
		{
			get { return _lineEndArrowhead; }
			set { _lineEndArrowhead = value; }
		}

		/// <summary>
		/// Shapes that are unfilled, or not FilledShape, report white with alpha 0, which is fully
		/// transparent. The setter writes to the fill even while IsFilled is false, so the colour
		/// can be stored before fFilled is applied.
		/// </summary>
		internal System.Drawing.Color FillColor
		{
			get
			{
				FilledShape filled = _shape as FilledShape;
				if (filled != null && filled.IsFilled)
				{
					return filled.Fill.Color;
				}
				return System.Drawing.Color.FromArgb(0, 255, 255, 255);
			}
			set
			{
				FilledShape filled = _shape as FilledShape;
				if (filled != null)
				{
					filled.Fill.Color = value;
				}
			}
		}

		/// <summary>
		/// 65536 is returned for unfilled shapes and is also the value the Parameters getter treats
		/// as the default and omits.
		/// </summary>
		internal int FillOpacity
		{
			get
			{
				FilledShape filled = _shape as FilledShape;
				if (filled != null && filled.IsFilled)
				{
					return filled.Fill.Opacity;
				}
				return 65536;
			}
			set
			{
				FilledShape filled = _shape as FilledShape;
				if (filled != null)
				{
					filled.Fill.Opacity = value;
				}
			}
		}

		internal bool IsRecolorFillAsPicture
		{
			get { return _recolorFillAsPicture; }
			set { _recolorFillAsPicture = value; }
		}

		internal bool IsUseShapeAnchor
		{
			get { return _useShapeAnchor; }
			set { _useShapeAnchor = value; }
		}

		internal bool IsLine
		{
			// _line defaults to true in Init, so this stays true unless it is set false. Even
			// then, a positive line width on the wrapped shape keeps it true.
			get { return _line || (_shape != null && _shape.LineWidth > 0); }
			set { _line = value; }
		}

		internal bool IsConsistOfLines
		{
			get { return _ofLines; }
			set { _ofLines = value; }
		}

		internal bool IsLockText
		{
			get { return _lockText; }
			set { _lockText = value; }
		}

		internal bool IsShadow
		{
			get { return _shadow; }
			set { _shadow = value; }
		}

		internal bool Is3D
		{
			get { return _3d; }
			set { _3d = value; }
		}

		internal bool IsNoFillHitTest
		{
			get { return _noFillHitTest; }
			set { _noFillHitTest = value; }
		}

		internal bool IsPreferRelativeResize
		{
			get { return _preferRelativeResize; }
			set { _preferRelativeResize = value; }
		}

		internal int TextId
		{
			get { return _textId; }
			set { _textId = value; }
		}

		/// <summary>
		/// Only a TextBoxShape carries a text flow. Other shapes report LeftToRight and ignore
		/// assignments, and the setter assigns only when the value differs.
		/// </summary>
		internal RtfTextFlow TextFlow
		{
			get
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox == null)
				{
					return RtfTextFlow.LeftToRight;
				}
				return textBox.TextFlow;
			}
			set
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox != null && TextFlow != value)
				{
					textBox.TextFlow = value;
				}
			}
		}

		/// <summary>
		/// Shapes that are not text boxes report 4500 here and 2340 for top and bottom. Those are
		/// the numbers the Parameters getter treats as defaults, so such shapes emit no margins.
		/// </summary>
		internal int TextLeft
		{
			get
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox == null)
				{
					return 4500;
				}
				return textBox.TextMarginLeft;
			}
			set
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox != null && TextLeft != value)
				{
					textBox.TextMarginLeft = value;
				}
			}
		}

		internal int TextTop
		{
			get
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox == null)
				{
					return 2340;
				}
				return textBox.TextMarginTop;
			}
			set
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox != null && TextTop != value)
				{
					textBox.TextMarginTop = value;
				}
			}
		}

		internal int TextRight
		{
			get
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox == null)
				{
					return 4500;
				}
				return textBox.TextMarginRight;
			}
			set
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox != null && TextRight != value)
				{
					textBox.TextMarginRight = value;
				}
			}
		}

		internal int TextBottom
		{
			get
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox == null)
				{
					return 2340;
				}
				return textBox.TextMarginBottom;
			}
			set
			{
				TextBoxShape textBox = _shape as TextBoxShape;
				if (textBox != null && TextBottom != value)
				{
					textBox.TextMarginBottom = value;
				}
			}
		}

		/// <summary>
		/// False for shapes that are not FilledShape, and assignments to them are ignored. The
		/// setter writes only when the value changes.
		/// </summary>
		internal bool IsWrapText
		{
			get
			{
				FilledShape filled = _shape as FilledShape;
				if (filled == null)
				{
					return false;
				}
				return filled.IsWrapText;
			}
			set
			{
				FilledShape filled = _shape as FilledShape;
				if (filled != null && IsWrapText != value)
				{
					filled.IsWrapText = value;
				}
			}
		}

		internal bool IsHidden
		{
			get { return _shape.IsHidden; }
			set { _shape.IsHidden = value; }
		}

		internal bool IsFitShapeToText
		{
			get { return _fitShapeToText; }
			set { _fitShapeToText = value; }
		}

		internal float GeoRight
		{
			get { return _geoRight; }
			set { _geoRight = value; }
		}

		internal float GeoBottom
		{
			get { return _geoBottom; }
			set { _geoBottom = value; }
		}

		internal float AdjustValue
		{
			get { return _adjustValue; }
			set { _adjustValue = value; }
		}

		internal int[,] Verticies
		{
			get { return _verticies; }
			set { _verticies = value; }
		}

		internal int[] SegmentInfo
		{
			get { return _segmentInfo; }
			set { _segmentInfo = value; }
		}

		/// <summary>
		/// Never returns null. It falls back from the local link to the shape's link and then to an
		/// empty string, then strips one leading '#', so "#top" reads as "top". The setter stores
		/// the raw value.
		/// </summary>
		internal string Hyperlink
		{
			get
			{
				string link = string.Empty;
				if (!string.IsNullOrEmpty(_hyperlink))
				{
					link = _hyperlink;
				}
				else if (_shape != null && !string.IsNullOrEmpty(_shape.Hyperlink))
				{
					link = _shape.Hyperlink;
				}
				if (link.StartsWith("#"))
				{
					return link.Substring(1);
				}
				return link;
			}
			set { _hyperlink = value; }
		}

		/// <summary>
		/// Tolerates a missing shape, unlike most shape-backed properties, and reports Default when
		/// no shape is attached.
		/// </summary>
		internal ShapeWrapType Wrap
		{
			get
			{
				if (_shape == null)
				{
					return ShapeWrapType.Default;
				}
				return _shape.Wrap;
			}
			set
			{
				if (_shape != null)
				{
					_shape.Wrap = value;
				}
			}
		}

		internal ZIndexType ZIndex
		{
			get
			{
				if (_shape == null)
				{
					return ZIndexType.Default;
				}
				return _shape.ZIndex;
			}
			set
			{
				if (_shape != null)
				{
					_shape.ZIndex = value;
				}
			}
		}

		/// <summary>
		/// Assigning an image switches the fill to Picture type, and assigning null switches it to
		/// Solid. The getter returns null unless the shape is a FilledShape that reports IsFilled.
		/// </summary>
		internal System.Drawing.Image FillImage
		{
			get
			{
				FilledShape filled = _shape as FilledShape;
				if (filled == null || !filled.IsFilled)
				{
					return null;
				}
				return filled.Fill.Image;
			}
			set
			{
				FilledShape filled = _shape as FilledShape;
				if (filled != null)
				{
					filled.Fill.FillType = value != null ? FillType.Picture : FillType.Solid;
					filled.Fill.Image = value;
				}
			}
		}
		#endregion

		#region Methods
		internal bool IsRectangleEqual(System.Drawing.RectangleF rc)
		{
			return IsRectangleEqual(rc.Left, rc.Top, rc.Right, rc.Bottom);
		}

		/// <summary>
		/// Compares in points with a tolerance just under 1 point on every edge. A stored left of
		/// 10.25 matches 10.9 but not 11.25.
		/// </summary>
		internal bool IsRectangleEqual(float left, float top, float right, float bottom)
		{
			System.Drawing.RectangleF rect = Rectangle;
			return Math.Abs(rect.Left - left) < 1f
				&& Math.Abs(rect.Top - top) < 1f
				&& Math.Abs(rect.Right - right) < 1f
				&& Math.Abs(rect.Bottom - bottom) < 1f;
		}

		/// <summary>
		/// Consumes one shp group. The sp properties are collected rather than applied, and the
		/// collection goes to the Parameters setter only when the enclosing group closes. Text from
		/// shptxt and pard goes into the current shape's content straight away, before shapeType is
		/// applied. If the reader runs out before that closing group, the collected properties are
		/// never applied.
		/// </summary>
		internal override void Read(RtfReader reader)
		{
			// Depth at entry. A closed group reported at a smaller depth marks the end of this
			// shape.
			int depth = reader.Depth;
			RtfInnerContent content;
			RtfParamCollection parameters = new RtfParamCollection(this);
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.TextAttribute:
						continue;
					case RtfElementType.NameAttribure:
						switch (reader.Name)
						{
							case "shpinst":
								continue;
							case "sp":
								// Each sp group becomes one entry in the collection.
								parameters.Read(reader);
								continue;
							case "shptxt":
								// Reads one more element before the text and passes the result of
								// that read to RtfTest.
								ElbeLioDocument.RtfTest(reader.Read(false));
								content = ResultContent as RtfInnerContent;
								if (content == null)
								{
									continue;
								}
								// Clears earlier paragraphs so that the shptxt text replaces the
								// content instead of extending it.
								content.Clear();
								// When RtfContent.Read returns false, the element the reader
								// stopped on goes to RtfFormat.
								if (!RtfContent.Read(reader, (IRtfContent)content))
								{
									RtfInnerDocument.RtfFormat(reader);
								}
								continue;
							// A paragraph outside shptxt is also added to the shape content, but
							// only if it reads as non-empty. Shapes without content skip it.
							case "pard":
								content = ResultContent as RtfInnerContent;
								if (content == null)
								{
									continue;
								}
								RtfParagraph paragraph = new RtfParagraph((RtfObject)this);
								paragraph.Read(reader);
								if (!paragraph.IsEmpty)
								{
									content.Add(paragraph);
								}
								continue;
							default:
								// Unrecognised control words go to RtfFormat instead of being
								// dropped.
								RtfInnerDocument.RtfFormat(reader);
								continue;
						}
					case RtfElementType.NumberAttribure:
						{
							RtfNumberElement number = (RtfNumberElement)reader.Element;
							if (reader.Name == "shplid")
							{
								// The parsed shplid replaces the identifier Init took from the
								// counter, so Write echoes the document's own id.
								_id = number.Number;
								continue;
							}
							RtfInnerDocument.RtfFormat(reader);
							continue;
						}
					case RtfElementType.OrdinaryGroup:
						{
							RtfGroupElement group = (RtfGroupElement)reader.Element;
							if (depth <= reader.Depth || !group.Closed)
							{
								continue;
							}
							// Applying the properties here, after all the text has been read, is
							// what lets the ShapeType setter carry that text onto the final shape
							// type.
							Parameters = parameters;
							return;
						}
					case RtfElementType.NewLine:
						continue;
					case RtfElementType.SpecificGroup:
						continue;
				}
				// Any element type not listed in the switch reaches RtfFormat.
				RtfInnerDocument.RtfFormat(reader);
			}
		}

		/// <summary>
		/// Emits shp and then a specific group holding: shplid from _id; every property from a
		/// freshly built Parameters collection; and, for filled shapes with at least one content
		/// item, a shptxt group. The two closing calls balance the outer group and the specific
		/// group.
		/// </summary>
		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			writer.WriteName("shp");
			writer.WriteStartSpecificGroup();
			writer.WriteNumber("shplid", _id);
			Parameters.Write(writer);
			if (_shape is FilledShape)
			{
				RtfInnerContent content = ResultContent as RtfInnerContent;
				if (content != null && content.Count > 0)
				{
					writer.WriteStartGroup();
					writer.WriteName("shptxt");
					writer.WriteSpace();
					content.Write(writer);
					writer.WriteEndGroup();
				}
			}
			writer.WriteEndGroup();
			writer.WriteEndGroup();
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}

		/// <summary>
		/// Replaces the shape with a NoneShape, carrying over its rectangle, line and other common
		/// settings, unless it already is one. Then Init reruns, which takes a new identifier and
		/// restores the Init defaults. Fields that Init does not set, such as the flip flags,
		/// picture, hyperlink and geometry extras, keep their values.
		/// </summary>
		internal override void Reset()
		{
			base.Reset();
			ShapeType = ShapeType.None;
			Init();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
			// Only filled shapes have content to prepare here. The picture and fill image are
			// prepared later, inside the Parameters getter.
			FilledShape filled = _shape as FilledShape;
			if (filled != null)
			{
				filled.Content.BeforeWrite(document);
			}
		}

		/// <summary>
		/// Builds a new collection on every read, and reading it has side effects. The Picture
		/// getter may create and cache a picture, the picture and fill image go through
		/// BeforeWrite, and a new RtfPicture wraps the fill image each time. shapeType, the flip
		/// flags, fFilled, fLine and fLayoutInCell are always written; most other properties only
		/// when they differ from their defaults.
		/// </summary>
		internal virtual RtfParamCollection Parameters
		{
			get
			{
				RtfParamCollection parameters = new RtfParamCollection(this);
				// Position is written only when an owner up the chain is a drawing canvas. The
				// values are edges in points, offset by the canvas Left and Top.
				RtfDrawingCanvas canvas = GetNearOwner(typeof(RtfDrawingCanvas)) as RtfDrawingCanvas;
				if (canvas != null)
				{
					float canvasLeft = canvas.Left;
					float canvasTop = canvas.Top;
					// Lines use their start and end points instead of a bounding box, divided by
					// 20 like the other coordinates. Start (400, 0) and end (0, 200) on a canvas
					// at (10, 10) give relLeft 30, relTop 10, relRight 10 and relBottom 20.
					if (ShapeType == ShapeType.Line)
					{
						System.Drawing.Point start = DrawingShape.StartPoint;
						System.Drawing.Point end = DrawingShape.EndPoint;
						parameters["relLeft"] = canvasLeft + start.X / 20d;
						parameters["relTop"] = canvasTop + start.Y / 20d;
						parameters["relRight"] = canvasLeft + end.X / 20d;
						parameters["relBottom"] = canvasTop + end.Y / 20d;
					}
					else
					{
						parameters["relLeft"] = canvasLeft + Left;
						parameters["relTop"] = canvasTop + Top;
						parameters["relRight"] = canvasLeft + Right;
						parameters["relBottom"] = canvasTop + Bottom;
					}
				}
				parameters["fRelFlipH"] = IsFlipHorizontal;
				parameters["fRelFlipV"] = IsFlipVertical;
				parameters["shapeType"] = ShapeType;
				// Zero or negative geometry extents, shape paths and rotations are not written.
				if (GeoRight > 0f)
				{
					parameters["geoRight"] = GeoRight;
				}
				if (GeoBottom > 0f)
				{
					parameters["geoBottom"] = GeoBottom;
				}
				if (ShapePath > 0)
				{
					parameters["shapePath"] = ShapePath;
				}
				if (Rotation > 0f)
				{
					parameters["rotation"] = Rotation;
				}
				// Text properties are written for text boxes and for any shape whose TextId was
				// raised above the 65535 default.
				if (TextId > 65535 || ShapeType == ShapeType.TextBox)
				{
					if (TextId > 65535)
					{
						parameters["lTxid"] = TextId;
					}
					if ((int)TextFlow != 0)
					{
						parameters["txflTextFlow"] = (int)TextFlow;
					}
					if (IsLockText)
					{
						parameters["fLockText"] = IsLockText;
					}
					if (TextLeft != 4500f)
					{
						// Margins are written as 20 times the stored value and read back divided
						// by 20 with integer division. A stored 4572 goes out as 91440, and a
						// parsed 91450 comes back as 4572.
						parameters["dxTextLeft"] = 20 * TextLeft;
					}
					if (TextTop != 2340f)
					{
						parameters["dyTextTop"] = 20 * TextTop;
					}
					if (TextRight != 4500f)
					{
						parameters["dxTextRight"] = 20 * TextRight;
					}
					if (TextBottom != 2340f)
					{
						parameters["dyTextBottom"] = 20 * TextBottom;
					}
					if (!IsWrapText)
					{
						// When the shape does not wrap, WrapText carries Tight if the shape fits
						// to its text and the Wrap setting otherwise, cast through byte before
						// int.
						parameters["WrapText"] = (int)(byte)(IsFitShapeToText ? ShapeWrapType.Tight : Wrap);
					}
					if (IsWrapText || IsFitShapeToText)
					{
						parameters["fFitShapeToText"] = IsFitShapeToText;
					}
				}
				// 200 is also what the setter's division by 20 makes of a parsed 4000, so that
				// value is not written back.
				if (ShapeType == ShapeType.RoundRectangle && AdjustValue != 200f)
				{
					parameters["adjustValue"] = AdjustValue;
				}
				if (ShapeType == ShapeType.PictureFrame)
				{
					parameters["cxk"] = 0;
				}
				// Reading Picture here may create it lazily from a PictureShape image.
				if (Picture != null)
				{
					Picture.BeforeWrite(Document);
					parameters["pib"] = Picture;
					parameters["pibFlags"] = 2;
				}
				if (FillImage != null)
				{
					RtfPicture fillPicture = new RtfPicture(FillImage);
					fillPicture.BeforeWrite(Document);
					parameters["fillBlip"] = fillPicture;
				}
				if (Verticies != null)
				{
					parameters["pVerticies"] = Verticies;
				}
				if (SegmentInfo != null)
				{
					parameters["pSegmentInfo"] = SegmentInfo;
				}
				if (IsShadow)
				{
					parameters["fShadowOK"] = IsShadow;
				}
				if (Is3D)
				{
					parameters["f3DOK"] = Is3D;
				}
				if (IsConsistOfLines)
				{
					parameters["fLineOK"] = IsConsistOfLines;
				}
				if (IsFilled)
				{
					parameters["fillColor"] = FillColor;
				}
				if (FillOpacity != 65536)
				{
					parameters["fillOpacity"] = FillOpacity;
				}
				// fRecolorFillAsPicture is written with a non-default opacity, and always for text
				// boxes.
				if (FillOpacity != 65536 || ShapeType == ShapeType.TextBox)
				{
					parameters["fRecolorFillAsPicture"] = IsRecolorFillAsPicture;
				}
				// fUseShapeAnchor is written when the flag is set, or for a text box that wraps
				// its text, in which case it may go out as false.
				if (IsUseShapeAnchor || (ShapeType == ShapeType.TextBox && IsWrapText))
				{
					parameters["fUseShapeAnchor"] = IsUseShapeAnchor;
				}
				if (IsFill)
				{
					parameters["fFillOK"] = IsFill;
				}
				parameters["fFilled"] = IsFilled;
				FilledShape filledShape = _shape as FilledShape;
				if (IsFilled && filledShape != null && filledShape.Fill != null)
				{
					// fillType is written as the decimal string of the FillType's byte value.
					int fillType = (byte)filledShape.Fill.FillType;
					parameters["fillType"] = fillType.ToString();
				}
				// A transparent line colour suppresses every line property and makes fLine false
				// even when IsLine is true.
				bool hasLine = IsLine && !RtfColor.IsTransparent(LineColor);
				if (hasLine)
				{
					// Black is the colour left out as the default, just as 9525 is the width left
					// out.
					if (!RtfColor.IsBlack(LineColor))
					{
						parameters["lineColor"] = LineColor;
					}
					if (IsLineEndArrowhead)
					{
						parameters["lineEndArrowhead"] = IsLineEndArrowhead;
					}
					if (!IsArrowheads)
					{
						parameters["fArrowheadsOK"] = IsArrowheads;
					}
					if (LineWidth != 9525)
					{
						parameters["lineWidth"] = LineWidth;
					}
					if (LineDashing != 0)
					{
						parameters["lineDashing"] = LineDashing;
					}
				}
				if (IsNoFillHitTest)
				{
					parameters["fNoFillHitTest"] = IsNoFillHitTest;
				}
				parameters["fLine"] = hasLine;
				if (!IsPreferRelativeResize)
				{
					parameters["fPreferRelativeResize"] = IsPreferRelativeResize;
				}
				// The link is written as an RTF fragment into a memory buffer, and the buffer's
				// bytes become pihlShape. The link text appears in hlfr and again in hlsrc for
				// absolute links or hlloc for other links.
				if (Hyperlink.Length > 0)
				{
					using (MemoryStream stream = new MemoryStream())
					using (RtfWriter linkWriter = new RtfWriter(Document, (Stream)stream))
					{
						string link = Hyperlink;
						bool isAbsolute = RtfHyperlink.IsAbsoluteLink(link);
						// An absolute link with no trailing slash gets one appended, so after a
						// round trip it differs from the stored value.
						if (isAbsolute && link[link.Length - 1] != '/')
						{
							link += "/";
						}
						linkWriter.WriteStartSpecificGroup();
						linkWriter.WriteName("hl");
						linkWriter.WriteStartGroup();
						linkWriter.WriteName("hlfr");
						linkWriter.WriteText(link, true);
						linkWriter.WriteEndGroup();
						linkWriter.WriteStartGroup();
						linkWriter.WriteName(isAbsolute ? "hlsrc" : "hlloc");
						linkWriter.WriteText(link, true);
						linkWriter.WriteEndGroup();
						linkWriter.WriteEndGroup();
						parameters["pihlShape"] = stream.ToArray();
						// fIsButton is set to 1 whenever a link is written.
						parameters["fIsButton"] = 1;
					}
				}
				if ((int)ZIndex != 0)
				{
					// Any non-zero ZIndex is written as dhgt, cast through int to long.
					parameters["dhgt"] = (long)(int)ZIndex;
				}
				if (IsHidden)
				{
					parameters["fHidden"] = IsHidden;
				}
				parameters["fLayoutInCell"] = IsLayoutInCell;
				return parameters;
			}
			// Applies a parsed collection. A null or empty collection changes nothing, and absent
			// keys keep their current values. shapeType is applied before the text block and the
			// fill keys. So a text-box type in the same collection enables the margin reading, and
			// the colours land on the final shape.
			set
			{
				if (value == null || value.IsEmpty)
				{
					return;
				}
				// Without a drawing-canvas owner, the rel coordinates are ignored. Each given edge
				// is read as an integer, divided by 20 and offset by the canvas origin, so relLeft
				// 2400 with a canvas Left of 100 gives 120 - 100 = 20 points. Missing edges keep
				// their current values.
				RtfDrawingCanvas canvas = GetNearOwner(typeof(RtfDrawingCanvas)) as RtfDrawingCanvas;
				if (canvas != null)
				{
					float canvasLeft = canvas.Left;
					float canvasTop = canvas.Top;
					float left = Left;
					float top = Top;
					float right = Right;
					float bottom = Bottom;
					if (value.Contains("relLeft"))
					{
						left = Convert.ToInt32(value["relLeft"]) / 20f - canvasLeft;
					}
					if (value.Contains("relTop"))
					{
						top = Convert.ToInt32(value["relTop"]) / 20f - canvasTop;
					}
					if (value.Contains("relRight"))
					{
						right = Convert.ToInt32(value["relRight"]) / 20f - canvasLeft;
					}
					if (value.Contains("relBottom"))
					{
						bottom = Convert.ToInt32(value["relBottom"]) / 20f - canvasTop;
					}
					// Right and bottom become width and height, so an edge pair that arrives
					// reversed gives a negative size.
					Rectangle = new System.Drawing.RectangleF(left, top, right - left, bottom - top);
				}
				if (value.Contains("fRelFlipH"))
				{
					IsFlipHorizontal = (bool)value["fRelFlipH"];
				}
				if (value.Contains("fRelFlipV"))
				{
					IsFlipVertical = (bool)value["fRelFlipV"];
				}
				if (value.Contains("shapeType"))
				{
					ShapeType = (ShapeType)value["shapeType"];
				}
				if (value.Contains("geoRight"))
				{
					GeoRight = Convert.ToInt32(value["geoRight"]) / 20f;
				}
				if (value.Contains("geoBottom"))
				{
					GeoBottom = Convert.ToInt32(value["geoBottom"]) / 20f;
				}
				if (value.Contains("shapePath"))
				{
					ShapePath = Convert.ToInt32(value["shapePath"]);
				}
				if (value.Contains("rotation"))
				{
					// Divided by 20 like the geometry extents, so a parsed 1800 becomes 90.
					Rotation = Convert.ToInt32(value["rotation"]) / 20f;
				}
				// ShapeType here reflects any change made from shapeType just above.
				if (value.Contains("lTxid") || ShapeType == ShapeType.TextBox)
				{
					if (value.Contains("lTxid"))
					{
						TextId = (int)value["lTxid"];
					}
					if (value.Contains("txflTextFlow"))
					{
						TextFlow = (RtfTextFlow)value["txflTextFlow"];
					}
					if (value.Contains("fLockText"))
					{
						IsLockText = (bool)value["fLockText"];
					}
					if (value.Contains("dxTextLeft"))
					{
						// Integer division drops any remainder, so 91450 becomes 4572.
						TextLeft = Convert.ToInt32(value["dxTextLeft"]) / 20;
					}
					if (value.Contains("dyTextTop"))
					{
						TextTop = Convert.ToInt32(value["dyTextTop"]) / 20;
					}
					if (value.Contains("dxTextRight"))
					{
						TextRight = Convert.ToInt32(value["dxTextRight"]) / 20;
					}
					if (value.Contains("dyTextBottom"))
					{
						TextBottom = Convert.ToInt32(value["dyTextBottom"]) / 20;
					}
					// Only a WrapText of 2 has an effect, and it turns wrapping off. Any other
					// value leaves IsWrapText as it is.
					if (value.Contains("WrapText") && (int)value["WrapText"] == 2)
					{
						IsWrapText = false;
					}
					if (value.Contains("fFitShapeToText"))
					{
						IsFitShapeToText = (bool)value["fFitShapeToText"];
					}
				}
				if (value.Contains("adjustValue"))
				{
					// A parsed 4000 becomes 200, the RoundRectangle value the getter omits.
					AdjustValue = (float)value["adjustValue"] / 20f;
				}
				if (value.Contains("pib"))
				{
					// A pib that is not an RtfPicture is ignored, and any existing picture is
					// kept.
					RtfPicture picture = value["pib"] as RtfPicture;
					if (picture != null)
					{
						Picture = picture;
					}
				}
				if (value.Contains("pVerticies"))
				{
					Verticies = (int[,])value["pVerticies"];
				}
				if (value.Contains("pSegmentInfo"))
				{
					SegmentInfo = (int[])value["pSegmentInfo"];
				}
				if (value.Contains("fShadowOK"))
				{
					IsShadow = (bool)value["fShadowOK"];
				}
				if (value.Contains("f3DOK"))
				{
					Is3D = (bool)value["f3DOK"];
				}
				if (value.Contains("fLineOK"))
				{
					IsConsistOfLines = (bool)value["fLineOK"];
				}
				if (value.Contains("fillColor"))
				{
					// Colour and opacity go to the fill even when the shape is not yet marked
					// filled. Shapes that are not FilledShape drop them.
					FillColor = (System.Drawing.Color)value["fillColor"];
				}
				if (value.Contains("fillOpacity"))
				{
					FillOpacity = (int)value["fillOpacity"];
				}
				if (value.Contains("fRecolorFillAsPicture"))
				{
					IsRecolorFillAsPicture = (bool)value["fRecolorFillAsPicture"];
				}
				if (value.Contains("fUseShapeAnchor"))
				{
					IsUseShapeAnchor = (bool)value["fUseShapeAnchor"];
				}
				if (value.Contains("fFillOK"))
				{
					IsFill = (bool)value["fFillOK"];
				}
				if (value.Contains("fFilled"))
				{
					IsFilled = (bool)value["fFilled"];
				}
				if (value.Contains("lineColor"))
				{
					LineColor = (System.Drawing.Color)value["lineColor"];
				}
				if (value.Contains("lineEndArrowhead"))
				{
					// Unboxed as an int and treated as set when non-zero, unlike the bool flags
					// around it.
					IsLineEndArrowhead = (int)value["lineEndArrowhead"] != 0;
				}
				if (value.Contains("fArrowheadsOK"))
				{
					IsArrowheads = (bool)value["fArrowheadsOK"];
				}
				if (value.Contains("lineWidth"))
				{
					// Goes through the LineWidth conversion, so 9525 is stored as 13.
					LineWidth = (int)value["lineWidth"];
				}
				if (value.Contains("fNoFillHitTest"))
				{
					IsNoFillHitTest = (bool)value["fNoFillHitTest"];
				}
				if (value.Contains("fLine"))
				{
					IsLine = (bool)value["fLine"];
				}
				if (value.Contains("fPreferRelativeResize"))
				{
					IsPreferRelativeResize = (bool)value["fPreferRelativeResize"];
				}
				if (value.Contains("pihlShape"))
				{
					// The link fragment is encoded as UTF-8 and parsed again. Every text element
					// overwrites Hyperlink, so with the hlfr and hlsrc or hlloc groups the getter
					// writes, the last text seen wins. The group names themselves are skipped, and
					// other control words go to RtfFormat.
					using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes((string)value["pihlShape"])))
					using (RtfReader linkReader = new RtfReader(Document, stream))
					{
						while (linkReader.Read(false))
						{
							switch (linkReader.ElementType)
							{
								case RtfElementType.TextAttribute:
									Hyperlink = linkReader.Value;
									break;
								case RtfElementType.NameAttribure:
									string name = linkReader.Name;
									if (name == "hl" || name == "hlfr" || name == "hlsrc" || name == "hlloc")
									{
										break;
									}
									RtfInnerDocument.RtfFormat(linkReader);
									break;
								case RtfElementType.NumberAttribure:
									RtfInnerDocument.RtfFormat(linkReader);
									break;
								case RtfElementType.NewLine:
								case RtfElementType.OrdinaryGroup:
								case RtfElementType.SpecificGroup:
									break;
								default:
									RtfInnerDocument.RtfFormat(linkReader);
									break;
							}
						}
					}
				}
				if (value.Contains("dhgt"))
				{
					// Converted through int into the ZIndexType enum.
					ZIndex = (ZIndexType)Convert.ToInt32(value["dhgt"]);
				}
				if (value.Contains("fHidden"))
				{
					IsHidden = (bool)value["fHidden"];
				}
				if (value.Contains("fLayoutInCell"))
				{
					IsLayoutInCell = (bool)value["fLayoutInCell"];
				}
			}
		}
		#endregion
	}
}
