/*
 * Base state for every canvas shape: two corner points, line appearance, wrap, flags, optional
 * shadow and extrusion objects, and the container it belongs to. The corners are stored as given
 * and the bounding box is derived on each read, while setting them through the properties also
 * grows the bounds of the drawing canvas when the owner is an RtfShape that has one. Subclasses
 * only supply ShapeType and AnchorType; ShapeCollection assigns Owner when a shape is added and
 * keys shapes by Id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using C1.ElbeLio.Objects;

namespace C1.ElbeLio.Canvas
{
	internal abstract class DrawingShape
	{
		private IShapeContainer _owner;
		private int _id;

		private Point _start;
		private Point _end;
		private float _rotation;
		private ZIndexType _zIndex;

		private int _lineWidth;
		private Color _lineColor;
		private string _hyperlink;
		private ShapeWrapType _wrap;
		private ShapeFlags _options;

		private ShapeLineStyle _lineStyle;
		private ShapeDashedLineStyle _dashedLineStyle;

		private DrawingExtrusion _extrusion;
		private DrawingShadow _shadow;

		private bool _hidden;
		private object _tag;

		internal abstract ShapeType ShapeType { get; }
		internal abstract AnchorType AnchorType { get; }

		internal DrawingShape()
		{
			_lineColor = Color.FromArgb(255, 0, 0, 0);
			// Id stays -1 until it is assigned; ShapeCollection keys by Id, so only one shape with
			// Id -1 can sit in a collection.
			_id = -1;
		}
		internal DrawingShape(IShapeContainer container)
			: this()
		{
			_owner = container;
		}

		public int Id
		{
			get { return _id; }
			internal set { _id = value; }
		}
		public IShapeContainer Owner
		{
			get { return _owner; }
			internal set { _owner = value; }
		}
		public Point StartPoint
		{
			get { return _start; }
			set
			{
				// Canvas bounds are compared after dividing by 20: an X of 1440 gives 72, and Left
				// drops to 72 only if it was larger, so the canvas never shrinks here.
				if ((_owner is RtfShape) && (((RtfShape)_owner).Canvas != null))
				{
					RtfDrawingCanvas canvas = ((RtfShape)_owner).Canvas;
					canvas.Left = Math.Min(canvas.Left, value.X / 20f);
					canvas.Top = Math.Min(canvas.Top, value.Y / 20f);
				}
				_start = value;
			}
		}
		public Point EndPoint
		{
			get { return _end; }
			set
			{
				if ((_owner is RtfShape) && (((RtfShape)_owner).Canvas != null))
				{
					RtfDrawingCanvas canvas = ((RtfShape)_owner).Canvas;
					// EndPoint can only push Bottom and Right outward, mirroring what StartPoint
					// does for Left and Top.
					canvas.Bottom = Math.Max(canvas.Bottom, value.Y / 20f);
					canvas.Right = Math.Max(canvas.Right, value.X / 20f);
				}
				_end = value;
			}
		}
		public Rectangle Rectangle
		{
			get { return new Rectangle(Left, Top, Width, Height); }
			set
			{
				// Writing through StartPoint and EndPoint keeps the canvas update; a rectangle
				// equal to the current one is skipped.
				if (value != Rectangle)
				{
					StartPoint = new Point(value.Left, value.Top);
					EndPoint = new Point(value.Right, value.Bottom);
				}
			}
		}
		public int Left
		{
			// Corners may come in any order: start (10,50) and end (40,20) give Left 10, Top 20,
			// Right 40, Bottom 50, Width 30 and Height 30.
			get { return Math.Min(_start.X, _end.X); }
		}
		public int Right
		{
			get { return Math.Max(_start.X, _end.X); }
		}
		public int Top
		{
			get { return Math.Min(_start.Y, _end.Y); }
		}
		public int Bottom
		{
			get { return Math.Max(_start.Y, _end.Y); }
		}
		public int Width
		{
			get { return Math.Abs(_start.X - _end.X); }
		}
		public int Height
		{
			get { return Math.Abs(_start.Y - _end.Y); }
		}
		public float Rotation
		{
			get { return _rotation; }
			set { _rotation = value; }
		}
		public ZIndexType ZIndex
		{
			get { return _zIndex; }
			set { _zIndex = value; }
		}
		public bool IsShadow
		{
			get { return _shadow != null; }
			set
			{
				// Setting true keeps an existing shadow with its settings; only a change from
				// false to true builds a fresh one.
				if (value != IsShadow)
				{
					_shadow = value ? new DrawingShadow(this) : null;
				}
			}
		}
		public bool IsHidden
		{
			get { return _hidden; }
			set { _hidden = value; }
		}

		public DrawingShadow Shadow
		{
			get { return _shadow; }
			internal set { _shadow = value; }
		}
		public bool IsExtrusion
		{
			get { return _extrusion != null; }
			set
			{
				if (value != IsExtrusion)
				{
					_extrusion = value ? new DrawingExtrusion(this) : null;
				}
			}
		}
		public DrawingExtrusion Extrusion
		{
			get { return _extrusion; }
			internal set { _extrusion = value; }
		}

		public int LineWidth
		{
			get { return _lineWidth; }
			set { _lineWidth = value; }
		}
		public Color LineColor
		{
			get { return _lineColor; }
			set { _lineColor = value; }
		}
		public ShapeLineStyle LineStyle
		{
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}
		public ShapeDashedLineStyle DashedLineStyle
		{
			get { return _dashedLineStyle; }
			set { _dashedLineStyle = value; }
		}
		public string Hyperlink
		{
			get { return _hyperlink ?? string.Empty; }
			set { _hyperlink = value; }
		}
		public ShapeWrapType Wrap
		{
			get { return _wrap; }
			set { _wrap = value; }
		}
		internal object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		internal ShapeFlags Options
		{
			get { return _options; }
			set { _options = value; }
		}
		internal virtual Dictionary<string, object> Prarameters
		{
			get
			{
				Dictionary<string, object> list = new Dictionary<string, object>();
				// Only values that differ from black and from 9525 are emitted; the setter
				// discards anything it is given.
				if (!RtfColor.IsBlack(LineColor))
				{
					list["lineColor"] = LineColor;
				}
				if (LineWidth != 9525)
				{
					list["lineWidth"] = LineWidth;
				}
				return list;
			}
			set { }
		}

		public DrawingShape Clone()
		{
			// Value fields and references such as Owner and Tag are shared, while shadow and
			// extrusion are copied and rebound to the clone. The clone keeps the same Id, so
			// adding it to the collection that holds the original throws.
			DrawingShape clone = (DrawingShape)MemberwiseClone();
			if (IsExtrusion)
			{
				clone._extrusion = _extrusion.Clone(clone);
			}
			if (IsShadow)
			{
				clone._shadow = _shadow.Clone(clone);
			}
			return clone;
		}
	}
}
