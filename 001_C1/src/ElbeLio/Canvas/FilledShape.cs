/*
 * Adds to DrawingShape an inner RTF content list, exposed through IRtfContent and IEnumerable by
 * forwarding to that list, a lazily created DrawingFill, and three text-fit flags stored as bits
 * in Options.
 */
using System.Collections;
using System.Drawing;
using C1.ElbeLio.Objects;

namespace C1.ElbeLio.Canvas
{
	internal abstract class FilledShape : DrawingShape, IRtfContent, IEnumerable
	{
		private RtfInnerContent _content;
		private Color _fillColor;
		private DrawingFill _fill;

		internal FilledShape()
			: this(null)
		{
		}
		internal FilledShape(IShapeContainer container)
			: base(container)
		{
			// The cast yields null when the container is not an RtfObject; the Content getter
			// attaches the owner later.
			_content = new RtfInnerContent(container as RtfObject);
			_fillColor = Color.FromArgb(0, 255, 255, 255);
		}

		RtfObject IRtfContent.Current
		{
			get { return _content.Current; }
		}
		int IRtfContent.Count
		{
			get { return _content.Count; }
		}

		void IRtfContent.Add(RtfObject obj)
		{
			_content.Add(obj);
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _content.GetEnumerator();
		}

		public RtfInnerContent Content
		{
			get
			{
				// Owner can be assigned after construction, as ShapeCollection does on add, so the
				// owner is patched in on first access.
				if ((_content.Owner == null) && (Owner is RtfObject))
				{
					_content.Owner = (RtfObject)Owner;
				}
				return _content;
			}
			internal set { _content = value; }
		}
		public bool IsFilled
		{
			// Reads the fill without creating it: no fill, or one with alpha 0 and no image, means
			// false.
			get { return (_fill != null) ? ((_fill.Color.A > 0) || (_fill.Image != null)) : false; }
		}
		public DrawingFill Fill
		{
			get
			{
				if (_fill == null)
				{
					_fill = new DrawingFill(this);
				}
				return _fill;
			}
			internal set { _fill = value; }
		}
		public bool IsFitShapeToText
		{
			get { return (Options & ShapeFlags.FitShapeToText) != 0; }
			set
			{
				// Each flag setter touches only its own bit, leaving the other Options flags
				// intact.
				if (value)
				{
					Options |= ShapeFlags.FitShapeToText;
				}
				else
				{
					Options &= ~ShapeFlags.FitShapeToText;
				}
			}
		}
		public bool IsFitTextToShape
		{
			get { return (Options & ShapeFlags.FitTextToShape) != 0; }
			set
			{
				if (value)
				{
					Options |= ShapeFlags.FitTextToShape;
				}
				else
				{
					Options &= ~ShapeFlags.FitTextToShape;
				}
			}
		}
		public bool IsWrapText
		{
			get { return (Options & ShapeFlags.WrapText) != 0; }
			set
			{
				if (value)
				{
					Options |= ShapeFlags.WrapText;
				}
				else
				{
					Options &= ~ShapeFlags.WrapText;
				}
			}
		}
	}
}
