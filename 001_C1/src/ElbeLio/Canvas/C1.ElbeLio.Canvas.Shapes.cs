/*
 * Defines a family of canvas shape classes that all derive from TextBoxShape and differ from one
 * another only in the ShapeType value they report, while every one of them reports
 * AnchorType.Default. Each class has four constructors that funnel into a single one taking a
 * container and two corner coordinates; that constructor runs the TextBoxShape constructor with
 * the container, then assigns StartPoint and then EndPoint. The parameterless form uses a null
 * container, start (0,0) and end (-1,-1), and the Point and integer forms also pass a null
 * container. None of the classes declares fields or methods of its own, so all state and behaviour
 * is inherited from TextBoxShape, and code that needs to tell these shapes apart can only do so
 * through the ShapeType property.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.ElbeLio.Canvas
{
	#region TextSimpleShape
	/// <summary>
	/// Subclass reporting ShapeType.TextSimple; it adds no state, so two instances differ only in
	/// the container and points they were given.
	/// </summary>
	internal class TextSimpleShape : TextBoxShape
	{
		#region Constructor
		/// <summary>
		/// Chains to the container overload with a null container, start (0,0) and end (-1,-1), so
		/// the new shape's end point sits one unit left of and above its start point.
		/// </summary>
		public TextSimpleShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextSimpleShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextSimpleShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// The TextBoxShape constructor runs with the container before either point is assigned
		/// here, so while it runs neither point has yet received the values passed in.
		/// </summary>
		public TextSimpleShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion

		#region Properties
		#region ShapeType
		/// <summary>
		/// Fixed per class and independent of the points or container; this value is the only
		/// member that separates this class from its siblings in this file.
		/// </summary>
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextSimple; }
		}
		#endregion
		#region AnchorType
		/// <summary>
		/// Returns Default, the same anchor type used by every other shape in this file.
		/// </summary>
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextOctagonShape
	/// <summary>
	/// Subclass reporting ShapeType.TextOctagon, built through the same constructor chain as the
	/// other shapes here.
	/// </summary>
	internal class TextOctagonShape : TextBoxShape
	{
		#region Constructor
		public TextOctagonShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// Copies X and Y of each Point into the integer form; for points (10,20) and (110,70) the
		/// shape gets StartPoint (10,20), EndPoint (110,70) and a null container.
		/// </summary>
		public TextOctagonShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextOctagonShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextOctagonShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			// Returns TextOctagon whatever the shape's points or container are.
			get { return ShapeType.TextOctagon; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextHexagonShape
	/// <summary>
	/// Subclass reporting ShapeType.TextHexagon.
	/// </summary>
	internal class TextHexagonShape : TextBoxShape
	{
		#region Constructor
		public TextHexagonShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextHexagonShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// Takes raw coordinates without reordering them, so x1 greater than x2 is kept as given;
		/// (50,0,10,30) yields StartPoint (50,0) and EndPoint (10,30).
		/// </summary>
		public TextHexagonShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// The only overload through which a caller can supply an IShapeContainer; every other
		/// overload of this class reaches it with null.
		/// </summary>
		public TextHexagonShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextHexagon; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextCurveShape
	/// <summary>
	/// Subclass reporting ShapeType.TextCurve.
	/// </summary>
	internal class TextCurveShape : TextBoxShape
	{
		#region Constructor
		/// <summary>
		/// Same defaults as the other parameterless constructors here: null container, StartPoint
		/// (0,0), EndPoint (-1,-1).
		/// </summary>
		public TextCurveShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextCurveShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextCurveShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// StartPoint is assigned before EndPoint, after the base constructor has finished with the
		/// container.
		/// </summary>
		public TextCurveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextCurve; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextWaveShape
	/// <summary>
	/// Subclass reporting ShapeType.TextWave, a value of its own that differs from those reported
	/// by TextWave1Shape to TextWave4Shape further down.
	/// </summary>
	internal class TextWaveShape : TextBoxShape
	{
		#region Constructor
		public TextWaveShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextWaveShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// No checks happen here; negative or coinciding coordinates such as (5,5,5,5) pass
		/// straight into StartPoint and EndPoint.
		/// </summary>
		public TextWaveShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextWaveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextWave; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextRingShape
	/// <summary>
	/// Subclass reporting ShapeType.TextRing, kept apart from TextRingInside, TextRingOutside and
	/// TextOnRing, which each report a value of their own.
	/// </summary>
	internal class TextRingShape : TextBoxShape
	{
		#region Constructor
		public TextRingShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// Point is a value type, so pt1 and pt2 arrive as copies and only their X and Y integers
		/// are forwarded; later changes to the caller's variables do not reach this shape.
		/// </summary>
		public TextRingShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextRingShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextRingShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextRing; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextOnCurveShape
	/// <summary>
	/// Subclass reporting ShapeType.TextOnCurve.
	/// </summary>
	internal class TextOnCurveShape : TextBoxShape
	{
		#region Constructor
		public TextOnCurveShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextOnCurveShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextOnCurveShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Container handling and point assignment here follow the same order as in every sibling
		/// class, so a change to one constructor body usually needs the same change in all of them.
		/// </summary>
		public TextOnCurveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			// Read-only with no setter, so an instance keeps reporting TextOnCurve for its whole
			// lifetime.
			get { return ShapeType.TextOnCurve; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextOnRingShape
	/// <summary>
	/// Subclass reporting ShapeType.TextOnRing.
	/// </summary>
	internal class TextOnRingShape : TextBoxShape
	{
		#region Constructor
		public TextOnRingShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextOnRingShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// Example: (0,0,200,100) gives StartPoint (0,0) and EndPoint (200,100) with a null
		/// container.
		/// </summary>
		public TextOnRingShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextOnRingShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextOnRing; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			// No class in this file varies AnchorType by its points or container; each returns the
			// constant Default.
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextPlainTextShape
	/// <summary>
	/// Subclass reporting ShapeType.TextPlainText.
	/// </summary>
	internal class TextPlainTextShape : TextBoxShape
	{
		#region Constructor
		/// <summary>
		/// Delegates through this(...) rather than base(...), so the container overload stays the
		/// single place where this class assigns its points.
		/// </summary>
		public TextPlainTextShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextPlainTextShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextPlainTextShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextPlainTextShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextPlainText; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextStopShape
	/// <summary>
	/// Subclass reporting ShapeType.TextStop.
	/// </summary>
	internal class TextStopShape : TextBoxShape
	{
		#region Constructor
		public TextStopShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextStopShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextStopShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Assigns through the inherited StartPoint and EndPoint properties, so the values pass
		/// through whatever those properties do in TextBoxShape.
		/// </summary>
		public TextStopShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextStop; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextTriangleShape
	/// <summary>
	/// Subclass reporting ShapeType.TextTriangle; TextTriangleInvertedShape below is constructed
	/// the same way but reports a separate value.
	/// </summary>
	internal class TextTriangleShape : TextBoxShape
	{
		#region Constructor
		public TextTriangleShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextTriangleShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// Coordinates are kept exactly as given; (0,100,50,0) stores an end point whose Y is
		/// smaller than the start point's.
		/// </summary>
		public TextTriangleShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextTriangleShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextTriangle; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextTriangleInvertedShape
	/// <summary>
	/// Subclass reporting ShapeType.TextTriangleInverted; since its constructors match
	/// TextTriangleShape's, the two classes differ only in this enum value.
	/// </summary>
	internal class TextTriangleInvertedShape : TextBoxShape
	{
		#region Constructor
		public TextTriangleInvertedShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// Forwards pt1 as the start and pt2 as the end; swapping the arguments swaps the stored
		/// points.
		/// </summary>
		public TextTriangleInvertedShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextTriangleInvertedShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextTriangleInvertedShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextTriangleInverted; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextChevronShape
	/// <summary>
	/// Subclass reporting ShapeType.TextChevron.
	/// </summary>
	internal class TextChevronShape : TextBoxShape
	{
		#region Constructor
		/// <summary>
		/// With no arguments the shape has no container and spans from (0,0) to (-1,-1).
		/// </summary>
		public TextChevronShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextChevronShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextChevronShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextChevronShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			// Returns TextChevron; the inverted sibling below returns TextChevronInverted.
			get { return ShapeType.TextChevron; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextChevronInvertedShape
	/// <summary>
	/// Subclass reporting ShapeType.TextChevronInverted, constructed exactly like TextChevronShape.
	/// </summary>
	internal class TextChevronInvertedShape : TextBoxShape
	{
		#region Constructor
		public TextChevronInvertedShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextChevronInvertedShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextChevronInvertedShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Passing a container here is the only way this class forwards a non-null one to
		/// TextBoxShape.
		/// </summary>
		public TextChevronInvertedShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextChevronInverted; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextRingInsideShape
	/// <summary>
	/// Subclass reporting ShapeType.TextRingInside.
	/// </summary>
	internal class TextRingInsideShape : TextBoxShape
	{
		#region Constructor
		public TextRingInsideShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextRingInsideShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// Example: (20,20,120,120) gives StartPoint (20,20) and EndPoint (120,120), the same
		/// values on both axes.
		/// </summary>
		public TextRingInsideShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextRingInsideShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextRingInside; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextRingOutsideShape
	/// <summary>
	/// Subclass reporting ShapeType.TextRingOutside; apart from this value it is built the same as
	/// TextRingInsideShape.
	/// </summary>
	internal class TextRingOutsideShape : TextBoxShape
	{
		#region Constructor
		public TextRingOutsideShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextRingOutsideShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextRingOutsideShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextRingOutsideShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			// Returns TextRingOutside regardless of how the shape was constructed.
			get { return ShapeType.TextRingOutside; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextArchUpCurveShape
	/// <summary>
	/// Subclass reporting ShapeType.TextArchUpCurve.
	/// </summary>
	internal class TextArchUpCurveShape : TextBoxShape
	{
		#region Constructor
		public TextArchUpCurveShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// For points (0,50) and (300,50) the start and end share a Y value, and they are stored
		/// unchanged at those coordinates.
		/// </summary>
		public TextArchUpCurveShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextArchUpCurveShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextArchUpCurveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextArchUpCurve; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextArchDownCurveShape
	/// <summary>
	/// Subclass reporting ShapeType.TextArchDownCurve, constructed like TextArchUpCurveShape but
	/// reporting its own value.
	/// </summary>
	internal class TextArchDownCurveShape : TextBoxShape
	{
		#region Constructor
		public TextArchDownCurveShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextArchDownCurveShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextArchDownCurveShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// The base constructor receives only the container; the coordinates never reach it as
		/// arguments and are applied through the point properties afterwards.
		/// </summary>
		public TextArchDownCurveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextArchDownCurve; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextCircleCurveShape
	/// <summary>
	/// Subclass reporting ShapeType.TextCircleCurve.
	/// </summary>
	internal class TextCircleCurveShape : TextBoxShape
	{
		#region Constructor
		public TextCircleCurveShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextCircleCurveShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// The two corners need not form a square; (0,0,80,40) is stored as given with a width of
		/// 80 and a height of 40 between the points.
		/// </summary>
		public TextCircleCurveShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextCircleCurveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextCircleCurve; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextButtonCurveShape
	/// <summary>
	/// Subclass reporting ShapeType.TextButtonCurve.
	/// </summary>
	internal class TextButtonCurveShape : TextBoxShape
	{
		#region Constructor
		/// <summary>
		/// Defaults match the other parameterless constructors here: null container, StartPoint
		/// (0,0), EndPoint (-1,-1).
		/// </summary>
		public TextButtonCurveShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextButtonCurveShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextButtonCurveShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextButtonCurveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextButtonCurve; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextArchUpPourShape
	/// <summary>
	/// Subclass reporting ShapeType.TextArchUpPour, one of four Pour classes that differ only in
	/// their ShapeType value.
	/// </summary>
	internal class TextArchUpPourShape : TextBoxShape
	{
		#region Constructor
		public TextArchUpPourShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextArchUpPourShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// Example: (10,10,210,110) gives StartPoint (10,10) and EndPoint (210,110) with a null
		/// container.
		/// </summary>
		public TextArchUpPourShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextArchUpPourShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextArchUpPour; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextArchDownPourShape
	/// <summary>
	/// Subclass reporting ShapeType.TextArchDownPour.
	/// </summary>
	internal class TextArchDownPourShape : TextBoxShape
	{
		#region Constructor
		public TextArchDownPourShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextArchDownPourShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextArchDownPourShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Same container-then-points order as the other constructors in this file.
		/// </summary>
		public TextArchDownPourShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextArchDownPour; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextCirclePourShape
	/// <summary>
	/// Subclass reporting ShapeType.TextCirclePour.
	/// </summary>
	internal class TextCirclePourShape : TextBoxShape
	{
		#region Constructor
		public TextCirclePourShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// pt1 becomes StartPoint and pt2 becomes EndPoint, with no normalisation of which corner
		/// is top-left.
		/// </summary>
		public TextCirclePourShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextCirclePourShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextCirclePourShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextCirclePour; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextButtonPourShape
	/// <summary>
	/// Subclass reporting ShapeType.TextButtonPour.
	/// </summary>
	internal class TextButtonPourShape : TextBoxShape
	{
		#region Constructor
		public TextButtonPourShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextButtonPourShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextButtonPourShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextButtonPourShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			// Returns TextButtonPour; the differently named Curve sibling above returns
			// TextButtonCurve.
			get { return ShapeType.TextButtonPour; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextCurveUpShape
	/// <summary>
	/// Subclass reporting ShapeType.TextCurveUp.
	/// </summary>
	internal class TextCurveUpShape : TextBoxShape
	{
		#region Constructor
		public TextCurveUpShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextCurveUpShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// Equal coordinates such as (30,30,30,30) produce a shape whose start and end coincide.
		/// </summary>
		public TextCurveUpShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextCurveUpShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextCurveUp; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextCurveDownShape
	/// <summary>
	/// Subclass reporting ShapeType.TextCurveDown; constructed like TextCurveUpShape and separated
	/// from it only by this value.
	/// </summary>
	internal class TextCurveDownShape : TextBoxShape
	{
		#region Constructor
		public TextCurveDownShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextCurveDownShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextCurveDownShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Stores the given corners after the base constructor has taken the container.
		/// </summary>
		public TextCurveDownShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextCurveDown; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextCascadeUpShape
	/// <summary>
	/// Subclass reporting ShapeType.TextCascadeUp.
	/// </summary>
	internal class TextCascadeUpShape : TextBoxShape
	{
		#region Constructor
		public TextCascadeUpShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// Example: points (5,60) and (105,10) give StartPoint (5,60) and EndPoint (105,10), end
		/// above start.
		/// </summary>
		public TextCascadeUpShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextCascadeUpShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextCascadeUpShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextCascadeUp; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextCascadeDownShape
	/// <summary>
	/// Subclass reporting ShapeType.TextCascadeDown.
	/// </summary>
	internal class TextCascadeDownShape : TextBoxShape
	{
		#region Constructor
		public TextCascadeDownShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextCascadeDownShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextCascadeDownShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextCascadeDownShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			// Returns TextCascadeDown, which pairs with TextCascadeUp above as the only difference
			// between the two classes.
			get { return ShapeType.TextCascadeDown; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextWave1Shape
	/// <summary>
	/// Subclass reporting ShapeType.TextWave1, the first of four numbered variants that are
	/// constructed identically.
	/// </summary>
	internal class TextWave1Shape : TextBoxShape
	{
		#region Constructor
		public TextWave1Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextWave1Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		/// <summary>
		/// Raw coordinates are forwarded to the container overload with a null container.
		/// </summary>
		public TextWave1Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextWave1Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextWave1; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextWave2Shape
	/// <summary>
	/// Subclass reporting ShapeType.TextWave2.
	/// </summary>
	internal class TextWave2Shape : TextBoxShape
	{
		#region Constructor
		public TextWave2Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextWave2Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextWave2Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Sets StartPoint before EndPoint once the base constructor has run with the container.
		/// </summary>
		public TextWave2Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextWave2; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextWave3Shape
	/// <summary>
	/// Subclass reporting ShapeType.TextWave3.
	/// </summary>
	internal class TextWave3Shape : TextBoxShape
	{
		#region Constructor
		/// <summary>
		/// Produces the same null container, start (0,0) and end (-1,-1) as every other
		/// parameterless constructor in this file.
		/// </summary>
		public TextWave3Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public TextWave3Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextWave3Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextWave3Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextWave3; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion

	#region TextWave4Shape
	/// <summary>
	/// Subclass reporting ShapeType.TextWave4, the last of the numbered wave variants.
	/// </summary>
	internal class TextWave4Shape : TextBoxShape
	{
		#region Constructor
		public TextWave4Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// For points (0,0) and (400,120) the shape stores exactly those corners and no container.
		/// </summary>
		public TextWave4Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public TextWave4Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public TextWave4Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion
		#region Properties
		#region ShapeType
		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextWave4; }
		}
		#endregion
		#region AnchorType
		internal override AnchorType AnchorType
		{
			// Default, like every AnchorType override in this file.
			get { return AnchorType.Default; }
		}
		#endregion
		#endregion
	}
	#endregion
}
