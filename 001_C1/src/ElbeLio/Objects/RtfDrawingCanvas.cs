using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using C1.ElbeLio.Canvas;
using C1.Util;

namespace C1.ElbeLio.Objects
{
	//--------------------------------------------------------------------//
	#region ** RtfDrawingCanvas class

	/// <summary>
	/// Represents drawing canvas.
	/// </summary>
	internal class RtfDrawingCanvas : RtfField, IDocumentContent, IContent
	{
        /// <summary>
        /// Last identifier assigned to a drawing canvas.
        /// </summary>
        static internal int ShapeIdentifier = 1024;
        private int _id;
        /// <summary>
        ///  描画キャンバスのオブジェクト名を文字列形態でセットし、-。 
        /// </summary>
        private string _name;
        private bool _proof;
        /// <summary>
        /// 描画キャンバスの各オブジェクトの図形オブジェクトのコレクションをセットする。 
        /// </summary>
        private RtfShapeCollection _shapes;

		/// <summary>
		/// Initializes a new instance of the <see cref="RtfDrawingCanvas"/> class. 
		/// </summary>
		/// <param name="owner">Owner of the drawn zone to the object.</param>
		/// <exception cref="ArgumentNullException">owner is null.</exception>
		public RtfDrawingCanvas(RtfObject owner)
			:base(owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");

			// The collection must exist before Init runs, and the owner check comes first.
			_shapes = new RtfShapeCollection(this);
			Init();
		}

		/// <summary>
		/// Initializes the drawing zone.
		/// </summary>
		private void Init()
		{
			this._proof = true;
			// Each new canvas takes the next value of the shared static counter, so the first
			// canvas created in the process gets 1025 and ids keep rising across all documents.
			// Write takes a fresh id from the counter and moves the counter past the shape ids
			// it assigns, so shape id ranges of different canvases do not overlap.
			this.Id = ShapeIdentifier = ShapeIdentifier + 1;
		}

        /// <summary>
        /// Gets the shape identifier of the canvas.
        /// </summary>
        public int Id
        {
            get { return _id; }
            internal set { _id = value; }
        }

        /// <summary>
        /// 描画(《Canvas》)オブジェクトの名前を取得また-。
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        /// <summary>
        /// 長方形の取得、あるいは図形を持つ描画キャンバスを得るためにセットします。 
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                float x = this.Left, y = Top;
                float right = Right;
                float bottom = Bottom;
                // Width and height are plain differences and come out negative if Right is less
                // than Left or Bottom is less than Top.
                float width = right - x;
                float height = bottom - y;
                return new RectangleF(x, y, width, height);
            }
            set
            {
                // Setting the rectangle moves the canvas and the group together, so the group
                // starts out equal to the canvas.
                Left = value.Left;
                Top = value.Top;
                Right = value.Right;
                Bottom = value.Bottom;
                GroupLeft = value.Left;
                GroupTop = value.Top;
                GroupRight = value.Right;
                GroupBottom = value.Bottom;
            }
        }

        /// <summary>
        /// 図形組織体を特徴とする現図形のコレクションを取得するメソッド of 描画キャンバス。
        /// </summary>
        public RtfShapeCollection Shapes
        {
            get { return _shapes; }
        }

        /// <summary>
        /// 図形組織体に現図形コレクションの項目を足すメソッド of 描画キャンバス。 
        /// </summary>
        /// <param name="drawingShape">現図形。</param>
        /// <returns>項目の増加した後の図形。図形の項目に付加された後の図形の組織体を返す。 </returns>
        public RtfShape AddShape(DrawingShape drawingShape)
        {
            RtfShape shape = new RtfShape(this, (drawingShape));
            AddShape(shape);
            return shape;
        }

        /// <summary>
        /// Gets or sets the left bound of the canvas.
        /// </summary>
        public float Left
        {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// Gets or sets the top bound of the canvas.
        /// </summary>
        public float Top
        {
            get { return _top; }
            set { _top = value; }
        }

        /// <summary>
        /// Gets or sets the right bound of the canvas.
        /// </summary>
        public float Right
        {
            get { return _right; }
            set { _right = value; }
        }

        /// <summary>
        /// Gets or sets the bottom bound of the canvas.
        /// </summary>
        public float Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        /// <summary>
        /// Gets the width of the canvas.
        /// </summary>
        public float Width
        {
            get { return _right - _left; }
        }

        /// <summary>
        /// Gets the height of the canvas.
        /// </summary>
        public float Height
        {
            get { return _bottom - _top; }
        }

        /// <summary>
        /// Gets or sets the left bound of the shape group.
        /// </summary>
        public float GroupLeft
        {
            // The group bounds getters return the union of the stored group bounds and the canvas
            // bounds, so the group can never be smaller than the canvas. For example, a stored
            // group left of 5 with a canvas Left of 10 gives 5, and a stored 15 gives 10.
            get { return Math.Min(_groupLeft, Left); }
            set { _groupLeft = value; }
        }

        /// <summary>
        /// Gets or sets the top bound of the shape group.
        /// </summary>
        public float GroupTop
        {
            get { return Math.Min(_groupTop, Top); }
            set { _groupTop = value; }
        }

        /// <summary>
        /// Gets or sets the right bound of the shape group.
        /// </summary>
        public float GroupRight
        {
            get { return Math.Max(_groupRight, Right); }
            set { _groupRight = value; }
        }

        /// <summary>
        /// Gets or sets the bottom bound of the shape group.
        /// </summary>
        public float GroupBottom
        {
            get { return Math.Max(_groupBottom, Bottom); }
            set { _groupBottom = value; }
        }

        private float _left = 0;
        private float _top = 0;
        private float _right = 0;
        private float _bottom = 0;
        private float _groupLeft = 0;
        private float _groupTop = 0;
        private float _groupRight = 0;
        private float _groupBottom = 0;
        private bool _flipHorizontal = false;
        private bool _flipVertical = false;
        private bool _lockAspectRatio = true;
        private float _posHorizontal = 0;
        private float _posVertical = 0;
        private bool _allowOverlap = false;
        private bool _behindDocument = false;
        private bool _pseudoInline = true;
        private bool _layoutInCell = true;
        private bool _lockPosition = true;
        private bool _lockRotation = true;
        private ZIndexType _zIndex = ZIndexType.Top;
        private RtfCanvasFlowEnum _canvasFlow = RtfCanvasFlowEnum.Default;
        private RtfCanvasRelationEnum _posRelHoriz = RtfCanvasRelationEnum.Para;
        private RtfCanvasRelationEnum _posRelVert = RtfCanvasRelationEnum.Para;

        /// <summary>
        /// Gets or sets whether the canvas is flipped horizontally.
        /// </summary>
        public bool IsFlipHorizontal
        {
            get { return _flipHorizontal; }
            set { _flipHorizontal = value; }
        }

        /// <summary>
        /// Gets or sets whether the canvas is flipped vertically.
        /// </summary>
        public bool IsFlipVertical
        {
            get { return _flipVertical; }
            set { _flipVertical = value; }
        }

        /// <summary>
        /// Gets or sets whether the aspect ratio is locked.
        /// </summary>
        internal bool IsLockAspectRatio
        {
            get { return _lockAspectRatio; }
            set { _lockAspectRatio = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal position of the canvas.
        /// </summary>
        public float HorizontalPosition
        {
            get { return _posHorizontal; }
            set { _posHorizontal = value; }
        }

        /// <summary>
        /// Gets or sets what the horizontal position is relative to.
        /// </summary>
        public RtfCanvasRelationEnum HorizontalPositionRelation
        {
            get { return _posRelHoriz; }
            set { _posRelHoriz = value; }
        }

        /// <summary>
        /// Gets or sets the vertical position of the canvas.
        /// </summary>
        public float VerticalPosition
        {
            get { return _posVertical; }
            set { _posVertical = value; }
        }

        /// <summary>
        /// Gets or sets what the vertical position is relative to.
        /// </summary>
        public RtfCanvasRelationEnum VerticalPositionRelation
        {
            get { return _posRelVert; }
            set { _posRelVert = value; }
        }

        /// <summary>
        /// Gets or sets whether the canvas may overlap other objects.
        /// </summary>
        internal bool IsAllowOverlap
        {
            get { return _allowOverlap; }
            set { _allowOverlap = value; }
        }

        /// <summary>
        /// Gets or sets whether the canvas is placed behind the document text.
        /// </summary>
        public bool IsBehindDocument
        {
            get { return _behindDocument; }
            set { _behindDocument = value; }
        }

        /// <summary>
        /// Gets or sets whether the canvas is pseudo inline.
        /// </summary>
        internal bool IsPseudoInline
        {
            get { return _pseudoInline; }
            set { _pseudoInline = value; }
        }

        /// <summary>
        /// Gets or sets whether the canvas is laid out in a table cell.
        /// </summary>
        internal bool IsLayoutInCell
        {
            get { return _layoutInCell; }
            set { _layoutInCell = value; }
        }

        /// <summary>
        /// Gets or sets whether the position is locked.
        /// </summary>
        internal bool IsLockPosition
        {
            get { return _lockPosition; }
            set { _lockPosition = value; }
        }

        /// <summary>
        /// Gets or sets whether the rotation is locked.
        /// </summary>
        internal bool IsLockRotation
        {
            get { return _lockRotation; }
            set { _lockRotation = value; }
        }

        /// <summary>
        /// Gets or sets the z-order of the canvas.
        /// </summary>
        internal ZIndexType ZIndex
        {
            get { return _zIndex; }
            set { _zIndex = value; }
        }

        /// <summary>
        /// Gets or sets how text flows around the canvas.
        /// </summary>
        internal RtfCanvasFlowEnum CanvasFlow
        {
            get { return _canvasFlow; }
            set { _canvasFlow = value; }
        }

		/// <summary>
		/// 図形画像に描画(《Canvas》)オブジェクト、キャンバスを変えるメソッド。
		/// </summary>
        /// <returns>変換された後の図形画像。置換された後の図形の描画(《Canvas》)オブジェクトを返す、キャンバス。</returns>
        public System.Drawing.Imaging.Metafile ToMetafile()
        {
            Metafile metafile = null;
            // The frame size is the canvas size truncated to whole pixels. For example, a width of
            // 100.9 gives 100.
            Rectangle bounds = new Rectangle(0, 0, (int)Width, (int)Height);
            // A 1×1 bitmap supplies a reference device context for the metafile. The handle is
            // released before the metafile is drawn on.
            using (Bitmap metaBmp = new Bitmap(1, 1))
            {
                using (Graphics gfx = Graphics.FromImage(metaBmp))
                {
                    IntPtr ipHdc = gfx.GetHdc();
                    metafile = new Metafile(ipHdc, bounds, MetafileFrameUnit.Pixel);
                    gfx.ReleaseHdc(ipHdc);
                }
            }

            using (Graphics gfx = Graphics.FromImage(metafile))
            {
                // The first exception thrown while drawing ends the loop. Shapes already drawn
                // stay in the returned metafile, and the remaining shapes are skipped.
                try
                {
                    foreach (RtfShape shape in this._shapes)
                    {
                        switch (shape.ShapeType)
                        {
                            case ShapeType.Line:
                                using (Pen pen = new Pen(shape.LineColor, (float)shape.LineWidth))
                                {
                                    gfx.DrawLine(pen, shape.Left, shape.Top, shape.Right, shape.Bottom);
                                }
                                break;
                            case ShapeType.Rectangle:
                                if (shape.IsFilled)
                                {
                                    // FillOpacity is scaled down by 256 to get the alpha byte. For
                                    // example, 32768 gives alpha 128.
                                    byte opa = (byte)Math.Min(255, shape.FillOpacity / 256);
                                    Color cl = shape.FillColor;
                                    cl = Color.FromArgb(opa, cl.R, cl.G, cl.B);
                                    using (SolidBrush brush = new SolidBrush(cl))
                                    {
                                        gfx.FillRectangle(brush, shape.Left, shape.Top, shape.Right - shape.Left, shape.Bottom - shape.Top);
                                    }
                                }

                                if (shape.IsLine)
                                {
                                    using (Pen pen = new Pen(shape.LineColor, (float)shape.LineWidth))
                                    {
                                        gfx.DrawRectangle(pen, shape.Left, shape.Top, shape.Right - shape.Left, shape.Bottom - shape.Top);
                                    }
                                }
                                break;
                            case ShapeType.Ellipse:
                                if (shape.IsFilled)
                                {
                                    byte opa = (byte)Math.Min(255, shape.FillOpacity / 256);
                                    Color cl = shape.FillColor;
                                    cl = Color.FromArgb(opa, cl.R, cl.G, cl.B);
                                    using (SolidBrush brush = new SolidBrush(cl))
                                    {
                                        gfx.FillEllipse(brush, shape.Left, shape.Top, shape.Right - shape.Left, shape.Bottom - shape.Top);
                                    }
                                }
                                if (shape.IsLine)
                                {
                                    using (Pen pen = new Pen(shape.LineColor, (float)shape.LineWidth))
                                    {
                                        gfx.DrawEllipse(pen, shape.Left, shape.Top, shape.Right - shape.Left, shape.Bottom - shape.Top);
                                    }
                                }
                                break;
                            case ShapeType.RoundRectangle:
                                // The eight points sit AdjustValue in from each corner along the
                                // edges. A closed curve through them rounds the corners.
                                PointF[] points;
                                GraphicsPath path;
                                float val = shape.AdjustValue;
                                points = new PointF[8];
                                points[0] = new PointF(shape.Left + val, shape.Top);
                                points[1] = new PointF(shape.Right - val, shape.Top);
                                points[2] = new PointF(shape.Right, shape.Top + val);
                                points[3] = new PointF(shape.Right, shape.Bottom - val);
                                points[4] = new PointF(shape.Right - val, shape.Bottom);
                                points[5] = new PointF(shape.Left + val, shape.Bottom);
                                points[6] = new PointF(shape.Left, shape.Bottom - val);
                                points[7] = new PointF(shape.Left, shape.Top + val);
                                path = new GraphicsPath();
                                path.AddClosedCurve(points);
                                if (shape.IsFilled)
                                {
                                    byte opa = (byte)Math.Min(255, shape.FillOpacity / 256);
                                    Color cl = shape.FillColor;
                                    cl = Color.FromArgb(opa, cl.R, cl.G, cl.B);
                                    using (SolidBrush brush = new SolidBrush(cl))
                                    {
                                        gfx.FillPath(brush, path);
                                    }
                                }
                                if (shape.IsLine)
                                {
                                    using (Pen pen = new Pen(shape.LineColor, (float)shape.LineWidth))
                                    {
                                        gfx.DrawPath(pen, path);
                                    }
                                }
                                break;
                            // Text boxes and shape types not listed here are not rendered into the
                            // metafile.
                            case ShapeType.TextBox:
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return metafile;
        }

        /// <summary>
        /// Add new shape.
        /// </summary>
        /// <param name="type">Shape type.</param>
        /// <returns>Shape of added shape.</returns>
        internal RtfShape AddShape(ShapeType type)
        {
            RtfShape shape = new RtfShape(this, type);
            AddShape(shape);
            return shape;
        }

        /// <summary>
        /// Add new shape.
        /// </summary>
        /// <param name="shape">new shape.</param>
        /// <returns>Shape of added shape.</returns>
        internal RtfShape AddShape(RtfShape shape)
        {
            // The first shape added to an empty collection is preceded by a PictureFrame parent
            // spanning the group bounds, which the shapes are linked to. Reset clears the
            // collection, so the next add creates the parent again. Shapes added by Read go
            // straight into the collection and skip this step.
            if (_shapes.Count == 0)
            {
                //every canvas has the parent shape for intra-shapes' linking
                RtfShape parent = new RtfShape(this, ShapeType.PictureFrame);
                parent.Left = this.GroupLeft;
                parent.Top = this.GroupTop;
                parent.Right = this.GroupRight;
                parent.Bottom = this.GroupBottom;

                parent.IsLockText = true;
                parent.IsShadow = true;
                parent.Is3D = true;
                parent.IsConsistOfLines = true;
                parent.IsFill = true;
                parent.IsNoFillHitTest = true;
                parent.IsLine = false;
                parent.IsPreferRelativeResize = false;
                _shapes.Add(parent);
            }
            //abount text box
            if (shape.ShapeType == ShapeType.TextBox || shape.ShapeType == ShapeType.PictureFrame)
            {
                shape.IsLine = false;
            }

            _shapes.Add(shape);
            return shape;
        }

        /// <summary>
        /// Get Poly shape with an array of points.
        /// </summary>
        /// <param name="pts">Array of points.</param>
        /// <returns>Poly Shape.</returns>
        internal RtfShape GetPolyShape(PointF[] pts)
        {
            return GetPolyShape(null, pts);
        }

        /// <summary>
        /// Get Poly shape with an array of points.
        /// </summary>
        /// <param name="points">Array of points.</param>
        /// <param name="types">Types of the points.</param>
        /// <param name="close">True to close the figure.</param>
        /// <returns>Poly Shape.</returns>
        internal RtfShape GetPolyShape(PointF[] points, byte[] types, bool close)
        {
            RtfShape shape = GetPolyShape(null, points);
            List<int> adjusts = new List<int>();

            // The types are GDI+ path point types, read one for each point, so types must be at
            // least as long as points. A leading point that is not a start point still gets a
            // MoveTo so that the path begins with one.
            for (int i = 0; i < points.Length; i++)
            {
                switch (types[i])
                {
                    case 0x00: //Start point 
                        adjusts.Add((int)RtfPolyVectorEnum.MoveTo);
                        break;
                    case (byte)PathPointType.Line:
                        if (i == 0)
                        {
                            adjusts.Add((int)RtfPolyVectorEnum.MoveTo);
                        }
                        adjusts.Add((int)RtfPolyVectorEnum.Line);
                        adjusts.Add(1);
                        break;
                    case (byte)PathPointType.Bezier:
                        if (i == 0)
                        {
                            adjusts.Add((int)RtfPolyVectorEnum.MoveTo);
                        }
                        adjusts.Add((int)RtfPolyVectorEnum.Curve);
                        adjusts.Add(8193);// let the last segment be straight so that it would end up where drawing should continue from
                        // A Bezier segment uses three points. The loop's own increment plus this 2
                        // moves past the two control points onto the segment's end point.
                        i += 2;
                        break;
                    case 0x80: // last CurveTo //End point
                        adjusts.Add((int)RtfPolyVectorEnum.Line);
                        adjusts.Add(1);
                        break;
                    // This flag forces the figure closed even when the caller passed close =
                    // false.
                    case 0x81: // last CurveTo, closeFigure //End point
                        close = true;
                        adjusts.Add((int)RtfPolyVectorEnum.Line);
                        adjusts.Add(1);
                        break;
                    case 0x83:
                        close = true;
                        adjusts.Add((int)RtfPolyVectorEnum.Curve);
                        adjusts.Add(8193);// let the last segment be straight so that it would end up where drawing should continue from
                        break;
                }
            }

            //closing the poly shape
            if (close)
            {
                adjusts.Add((int)RtfPolyVectorEnum.Line);
                adjusts.Add((int)RtfPolyVectorEnum.End);
            }

            adjusts.Add((int)RtfPolyVectorEnum.SegmentEnd);

            SetPoly(shape, points, adjusts.ToArray());
            return shape;
        }

        /// <summary>
        /// Get Poly shape with an array of points.
        /// </summary>
        /// <param name="shape">Shape to be drawn.</param>
        /// <param name="pts">Array of points.</param>
        /// <returns>Poly Shape.</returns>
        internal RtfShape GetPolyShape(RtfShape shape, PointF[] pts)
        {
            // A value of -1 marks a bound as not yet set. Left and top start from the first point,
            // while right and bottom grow through the greater-than test. If the shape given in has
            // a non-empty rectangle, its rectangle is taken as the starting bounds and the points
            // can only widen it.
            float left = -1.0f;
            float top = -1.0f;
            float right = -1.0f;
            float bottom = -1.0f;

            if (shape != null)
            {
                if (!shape.Rectangle.IsEmpty)
                {
                    left = shape.Left;
                    top = shape.Top;
                    right = shape.Right;
                    bottom = shape.Bottom;
                }
            }

            for (int i = 0; i < pts.Length; i++)
            {
                if (pts[i].X < left || left == -1.0f)
                {
                    left = pts[i].X;
                }
                if (pts[i].X > right)
                {
                    right = pts[i].X;
                }
                if (pts[i].Y < top || top == -1.0f)
                {
                    top = pts[i].Y;
                }
                if (pts[i].Y > bottom)
                {
                    bottom = pts[i].Y;
                }
            }

            //if the poly shape with the same rectangle is already created, return it
            for (int i = 0; i < _shapes.Count; i++)
            {
                if (_shapes[i].ShapeType == ShapeType.Poly && _shapes[i].IsRectangleEqual(left, top, right, bottom))
                {
                    //poly shape is created directly by DrawPolyLine etc, whose line property of both shape and drawShape is false. we change the drawShape to shape.
                    if (shape != null)
                    {
                        _shapes[i].LineWidth = Math.Max(_shapes[i].LineWidth, shape.LineWidth);
                        if (shape.LineColor.A > 0)
                        {
                            _shapes[i].LineColor = shape.LineColor;
                        }
                        if (shape.FillColor.A > 0)
                        {
                            _shapes[i].FillColor = shape.FillColor;
                        }
                        if (shape.FillImage != null)
                        {
                            _shapes[i].FillImage = shape.FillImage;
                        }
             
                        if (shape.Hyperlink.Length > 0)
                        {
                            _shapes[i].Hyperlink = shape.Hyperlink;
                        }
                    }

                    return _shapes[i];
                }
            }

            // When no shape is given in, a new shape of type None is added. Otherwise the given
            // shape itself is added to the collection, and only after the reuse check has failed.
            if (shape == null)
            {//new shape to be added
                shape = this.AddShape(C1.ElbeLio.Canvas.ShapeType.None);
            }
            else
            {
                this.AddShape(shape);
            }

            //The minimal amount for the border of a shape.
            shape.Left = left;
            shape.Top = top;
            shape.Right = right;
            shape.Bottom = bottom;
            // The geometry size is the bounding-box size in the same units as the bounds. For
            // example, points spanning x 10 to 40 give GeoRight = 30.
            shape.GeoBottom = bottom - top;
            shape.GeoRight = right - left;
            shape.ShapePath = 4;
            return shape;
        }

        /// <summary>
        /// Add polyshape.
        /// </summary>
        /// <param name="shape">Added shape.</param>
        /// <param name="polyPath">Added polypath.</param>
        /// <param name="closed">True to close the figure.</param>
        internal void AddPolyShape(RtfShape shape, RtfPolyPath[] polyPath, bool closed)
        {
            // An empty path adds nothing and leaves the shape untouched.
            if (polyPath.Length == 0)
            {
                return;
            }

            PointF[] pts = new PointF[polyPath.Length];

            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = new PointF(polyPath[i].X, polyPath[i].Y);
            }
            shape = GetPolyShape(shape, pts);

            List<int> adjusts = new List<int>();
            adjusts.Add((int)RtfPolyVectorEnum.MoveTo);
            // The first point is consumed by the MoveTo, and the loop stops before the last point.
            // A curve step uses three points and a line step uses one. A Line is always appended
            // afterwards so the final point is reached.
            for (int i = 1; i < pts.Length - 1; )
            {
                if (polyPath[i].Curve)
                {
                    adjusts.Add((int)RtfPolyVectorEnum.Curve);
                    adjusts.Add(8193);// let the last segment be straight so that it would end up where drawing should continue from
                    i += 3;
                }
                else
                {
                    adjusts.Add((int)RtfPolyVectorEnum.Line);
                    adjusts.Add(1);// let the last segment be straight so that it would end up where drawing should continue from
                    i++;
                }
            }

            adjusts.Add((int)RtfPolyVectorEnum.Line);

            if (closed)
            {
                adjusts.Add((int)RtfPolyVectorEnum.End);
            }

            adjusts.Add((int)RtfPolyVectorEnum.SegmentEnd);
            SetPoly(shape, pts, adjusts.ToArray());
        }

        /// <summary>
        /// Get Poly shape with an array of points.
        /// </summary>
        /// <param name="pts">Array of points.</param>
        /// <param name="segments">Array of segment indicators.</param>
        /// <returns>Poly Shape.</returns>
        private RtfShape GetPoly(PointF[] pts, int[] segments)
        {
            RtfShape shape = this.GetPolyShape(pts);
            SetPoly(shape, pts, segments);
            return shape;
        }

        /// <summary>
        /// Set drawn points by set polygon shape.
        /// </summary>
        /// <param name="shape">Shape to be drawn.</param>
        /// <param name="pts">Drawn points.</param>
        /// <param name="segments">Array of segment indicators.</param>
        private void SetPoly(RtfShape shape, PointF[] pts, int[] segments)
        {
            // SetPoly must run after the shape bounds are final, because every vertex is taken as
            // an offset from shape.Left and shape.Top.
            int[,] verticis = new int[pts.Length, 2];
            for (int i = 0; i < pts.Length; i++)
            {
                // Vertices are stored relative to the shape's top-left corner and scaled by 20,
                // matching the divide-by-20 used when reading. For example, the point (15.5, 10)
                // in a shape at Left 10, Top 5 becomes (110, 100).
                verticis[i, 0] = (int)Math.Round((pts[i].X - shape.Left) * 20);
                verticis[i, 1] = (int)Math.Round((pts[i].Y - shape.Top) * 20);
            }
            shape.Verticies = verticis;
            shape.SegmentInfo = segments;
        }

        /// <summary>
        /// Get Poly shape with an array of points.
        /// </summary>
        /// <param name="pts">Array of points.</param>
        /// <param name="closed">True if it's closed drawing,false if not.</param>
        /// <param name="curve">True if it's curve,false if not.</param>
        /// <returns>Poly Shape.</returns>
        private RtfShape GetPoly(PointF[] pts, bool closed, bool curve)
        {
            // Segment count: a curve uses (n - 1) / 3 Bezier segments and a line uses n - 1
            // segments. For example, 7 curve points give 2 curves, and 4 line points give 3 lines.
            int count = Math.Abs(curve ? ((pts.Length - 1) / 3) : pts.Length - 1);
            List<int> segments = new List<int>();
            segments.Add((int)RtfPolyVectorEnum.MoveTo);

            for (int i = 0; i < count; i++)
            {
                segments.Add(curve ? (int)RtfPolyVectorEnum.Curve : (int)RtfPolyVectorEnum.Line);
                segments.Add(curve ? 8193 : 1);
            }
            // The trailing Line is appended whether or not the figure is closed. Only End depends
            // on closed.
            segments.Add((int)RtfPolyVectorEnum.Line);
            if (closed)
            {
                segments.Add((int)RtfPolyVectorEnum.End);
            }
            segments.Add((int)RtfPolyVectorEnum.SegmentEnd);

            return GetPoly(pts, segments.ToArray());
        }

        /// <summary>
        /// Get Polyline shape.
        /// </summary>
        /// <param name="pts">Array of points.</param>
        /// <returns>Poly Shape.</returns>
        internal RtfShape GetPolyline(PointF[] pts)
        {
            return GetPoly(pts, false, false);
        }

        /// <summary>
        /// Get Polygon shape.
        /// </summary>
        /// <param name="pts">Array of points.</param>
        /// <returns>Poly Shape.</returns>
        internal RtfShape GetPolygon(PointF[] pts)
        {
            return GetPoly(pts, true, false);
        }
        /// <summary>
        /// Get curve shape.
        /// </summary>
        /// <param name="pts">Array of points.</param>
        /// <returns>Poly Shape.</returns>
        internal RtfShape GetCurve(PointF[] pts)
        {
            // A curve counts as closed when its first and last points are identical. An empty
            // array throws here.
            bool closed = (pts[0].X == pts[pts.Length - 1].X && pts[0].Y == pts[pts.Length - 1].Y);
            return GetPoly(pts, closed, true);
        }

        /// <summary>
        /// Get Pie shape.
        /// </summary>
        /// <param name="rc">Drawing laying out.</param>
        /// <param name="startAngle">Starting angle in degrees.</param>
        /// <param name="sweepAngle">Sweep angle in degrees.</param>
        /// <param name="clockwise">True if clockwise.</param>
        /// <returns>Poly shape.</returns>
        internal RtfShape GetPie(RectangleF rc, float startAngle, float sweepAngle,
            bool clockwise)
        {
            float cx = (rc.Left + rc.Right) / 2;
            float cy = (rc.Top + rc.Bottom) / 2;
            float widthRadius = rc.Width / 2;
            float heightRadius = rc.Height / 2;

            // Angles are converted to radians, and a negative sweep is normalised by swapping
            // start and end, so the arc is always walked in increasing angle.
            startAngle = (float)(startAngle / 180f * Math.PI);
            sweepAngle = (float)(sweepAngle / 180f * Math.PI);
            float endAngle = startAngle + sweepAngle;
            if (endAngle < startAngle)
            {
                float tmp = startAngle;
                startAngle = endAngle;
                endAngle = tmp;
            }

            // With counter-clockwise drawing the sine term changes sign, which mirrors the points
            // vertically about the centre.
            float creator = clockwise ? 1 : -1;

            List<PointF> points = new List<PointF>();
            points.Add(new PointF(cx, cy));

            List<int> segments = new List<int>();
            segments.Add((int)RtfPolyVectorEnum.MoveTo);
            segments.Add((int)RtfPolyVectorEnum.Line);
            segments.Add(1);

            int i = 0;
            bool end = false;
            for (float angle = startAngle; !end; )
            {
                if (angle > endAngle)
                {
                    angle = endAngle;
                    end = true;
                }
                points.Add(new PointF(cx + (float)(widthRadius * Math.Cos(angle)),
                    cy + (float)(heightRadius * Math.Sin(angle) * creator)));

                // A Curve entry is opened for every third arc point, so each one covers three
                // sampled points.
                if (i % 3 == 0)
                {
                    segments.Add((int)RtfPolyVectorEnum.Curve);
                    segments.Add(8193);// let the last segment be straight so that it would end up where drawing should continue from
                }
                i++;

                // Sample points are taken every π/30 radians (6 degrees), plus one point clamped
                // exactly at the end angle. For example, a 90 degree sweep gives 16 points on the
                // arc.
                angle += (float)(Math.PI / 30f);
            }

            // The last segment entry becomes a straight Line of one point.
            segments[segments.Count - 2] = (int)RtfPolyVectorEnum.Line;
            segments[segments.Count - 1] = 1;
            // The pie returns to the centre point, and the figure is closed with Line, End and
            // SegmentEnd.
            points.Add(new PointF(cx, cy));

            segments.Add((int)RtfPolyVectorEnum.Line);
            segments.Add((int)RtfPolyVectorEnum.End);
            segments.Add((int)RtfPolyVectorEnum.SegmentEnd);

            PointF[] pts = points.ToArray();
            int[] segm = segments.ToArray();

            return GetPoly(pts, segm);
        }

        /// <summary>
        /// Get Arc shape.
        /// </summary>
        /// <param name="rc">Drawing laying out.</param>
        /// <param name="startAngle">Starting angle in degrees.</param>
        /// <param name="sweepAngle">Sweep angle in degrees.</param>
        /// <param name="clockwise">True if clockwise.</param>
        /// <returns>Shape that added Arc.</returns>
        internal RtfShape GetArc(RectangleF rc, float startAngle, float sweepAngle,
            bool clockwise)
        {
            float cx = (rc.Left + rc.Right) / 2;
            float cy = (rc.Top + rc.Bottom) / 2;
            float widthRadius = rc.Width / 2;
            float heightRadius = rc.Height / 2;

            startAngle = (float)(startAngle / 180f * Math.PI);
            sweepAngle = (float)(sweepAngle / 180f * Math.PI);
            float endAngle = startAngle + sweepAngle;
            if (endAngle < startAngle)
            {
                float tmp = startAngle;
                startAngle = endAngle;
                endAngle = tmp;
            }

            float creator = clockwise ? 1 : -1;

            PointF start = new PointF(cx + (float)(widthRadius * Math.Cos(startAngle)),
                cy + (float)(heightRadius * Math.Sin(startAngle) * creator));
            PointF end = new PointF(cx + (float)(widthRadius * Math.Cos(endAngle)),
                cy + (float)(heightRadius * Math.Sin(endAngle) * creator));
            // The arc's box spans only the start and end points, not the whole ellipse. The flip
            // flags record the direction from start to end, so the same box with the opposite
            // direction is treated as a different shape.
            float left = Math.Min(start.X, end.X);
            float top = Math.Min(start.Y, end.Y);
            float right = Math.Max(start.X, end.X);
            float bottom = Math.Max(start.Y, end.Y);

            bool hori = end.Y < start.Y;
            bool vert = end.X < start.X;

            RtfShape shape;
            // An arc is reused only when the box and both flip flags match.
            for (int i = 0; i < _shapes.Count; i++)
            {
                shape = _shapes[i];
                if (shape.ShapeType == ShapeType.Arc && shape.IsRectangleEqual(left, top, right, bottom)
                    && shape.IsFlipHorizontal == hori && shape.IsFlipVertical == vert)
                {
                    return shape;
                }
            }

            shape = AddShape(ShapeType.Arc);
            shape.Rectangle = new RectangleF(left, top, right - left, bottom - top);
            shape.IsFlipHorizontal = hori;
            shape.IsFlipVertical = vert;
            return shape;
        }

        /// <summary>
        /// Get Line shape.
        /// </summary>
        /// <param name="x1">X1 coordinate of the first point.</param>
        /// <param name="y1">Y1 coordinate of the first point.</param>
        /// <param name="x2">X2 coordinate of the second point.</param>
        /// <param name="y2">Y2 coordinate of the second point.</param>
        /// <returns>Shape that added line.</returns>
        internal RtfShape GetLine(float x1, float y1, float x2, float y2)
        {
            RtfShape shape;
            // The rectangle is normalised to a positive size. The direction of the line is kept in
            // the flip flags: horizontal flip when x1 is greater than x2, and vertical flip when
            // y1 is greater than y2.
            RectangleF rc = new RectangleF(
                Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            bool hori = x1 > x2;
            bool vert = y1 > y2;

            // A line is reused only when the rectangle and both flips match, so lines running in
            // opposite directions over the same box stay as separate shapes.
            for (int i = 0; i < _shapes.Count; i++)
            {
                shape = _shapes[i];
                if (shape.ShapeType == ShapeType.Line
                    && shape.IsRectangleEqual(rc)
                    && shape.IsFlipHorizontal == hori && shape.IsFlipVertical == vert)
                {
                    return shape;
                }
            }

            shape = AddShape(ShapeType.Line);
            shape.IsFlipHorizontal = hori;
            shape.IsFlipVertical = vert;
            shape.Rectangle = rc;
            return shape;
        }

        /// <summary>
        /// Get rectangle shape.
        /// </summary>
        /// <param name="rc">Drawed rectangle area.</param>
        /// <returns>Shape that added rectangle.</returns>
        internal RtfShape GetRectangle(RectangleF rc)
        {
            RtfShape shape;

            // Any existing rectangle with the same bounds is returned unchanged, so later calls
            // with the same bounds share one shape.
            for (int i = 0; i < _shapes.Count; i++)
            {
                shape = _shapes[i];
                if (shape.ShapeType == ShapeType.Rectangle && shape.IsRectangleEqual(rc))
                {
                    return shape;
                }
            }

            shape = AddShape(ShapeType.Rectangle);
            shape.Rectangle = rc;
            return shape;
        }

        /// <summary>
        /// Get rouund Rectangle shape.
        /// </summary>
        /// <param name="rc">Drawed rectangle area.</param>
        /// <param name="adjust">Adujust value.</param>
        /// <returns>Shape that added rectangle.</returns>
        internal RtfShape GetRoundRectangle(RectangleF rc, float adjust)
        {
            RtfShape shape;

            // Matching is on bounds only. A reused round rectangle keeps its first adjust value,
            // and the new adjust value is ignored.
            for (int i = 0; i < _shapes.Count; i++)
            {
                shape = _shapes[i];
                if (shape.ShapeType == ShapeType.RoundRectangle && shape.IsRectangleEqual(rc))
                {
                    return shape;
                }
            }

            shape = AddShape(ShapeType.RoundRectangle);
            shape.Rectangle = rc;
            shape.AdjustValue = (float)adjust;
            return shape;
        }

        /// <summary>
        /// Get Ellipse shape.
        /// </summary>
        /// <param name="rc">Drawn area.</param>
        /// <returns>Shape that added Ellipse.</returns>
        internal RtfShape GetEllipse(RectangleF rc)
        {
            RtfShape shape;

            for (int i = 0; i < _shapes.Count; i++)
            {
                shape = _shapes[i];
                if (shape.ShapeType == ShapeType.Ellipse && shape.IsRectangleEqual(rc))
                {
                    return shape;
                }
            }

            shape = AddShape(ShapeType.Ellipse);
            shape.Rectangle = rc;
            return shape;
        }

        /// <summary>
        /// Get text box shape.
        /// </summary>
        /// <param name="rc">Drawn area.</param>
        /// <param name="overlapping">Expression whether rectangle overlaps or not.</param>
        /// <returns>Shape of textbox.</returns>
        internal RtfShape GetText(RectangleF rc, bool overlapping = false)
        {
            RtfShape shape;

            for (int i = 0; i < _shapes.Count; i++)
            {
                shape = _shapes[i];
                if (shape.ShapeType == ShapeType.TextBox && shape.IsRectangleEqual(rc))
                {
                    // When overlapping is true, the text of a reused text box is cleared so that
                    // the caller's new content replaces it rather than adding to it.
                    if (overlapping)
                        ((TextBoxShape)shape.DrawingShape).Content.Clear();
                    return shape;
                }
            }

            shape = AddShape(ShapeType.TextBox);
            shape.Rectangle = rc;
            return shape;
        }

        /// <summary>
        /// Get image shape.
        /// </summary>
        /// <param name="rc">Drawn area.</param>
        /// <returns>Shape that added Image.</returns>
        internal RtfShape GetImage(RectangleF rc)
        {
            RtfShape shape;

            for (int i = 0; i < _shapes.Count; i++)
            {
                shape = _shapes[i];
                // Only picture frames that hold a picture are matched, so the parent frame, which
                // has no picture, is never reused as an image.
                if ((shape.ShapeType == ShapeType.PictureFrame) && shape.Picture != null
                    && shape.IsRectangleEqual(rc))
                {
                    return shape;
                }
            }

            shape = AddShape(ShapeType.PictureFrame);
            shape.Rectangle = rc;
            return shape;
        }

        private string GetRelationName(RtfCanvasRelationEnum relation, bool vertical)
        {
            switch (relation)
            {
                case RtfCanvasRelationEnum.Margin:
                    return (vertical) ? "shpbymargin" : "shpbxmargin";
                case RtfCanvasRelationEnum.Page:
                    return (vertical) ? "shpbypage" : "shpbxpage";
                case RtfCanvasRelationEnum.Para:
                    return (vertical) ? "shpbypara" : "shpbxpara";
                case RtfCanvasRelationEnum.Column:
                    return (vertical) ? "shpbycolumn" : "shpbxcolumn";
            }
            // Relations other than the four listed produce an empty control name.
            return "";
        }

        private bool ReadRelation(string name, out RtfCanvasRelationEnum relation, out bool vertical)
        {
            // When the name is not recognised, the out values stay at Para and horizontal, and
            // false is returned.
            relation = RtfCanvasRelationEnum.Para;
            vertical = false;
            switch (name)
            {
                case "shpbymargin": relation = RtfCanvasRelationEnum.Margin; vertical = true; return true;
                case "shpbxmargin": relation = RtfCanvasRelationEnum.Margin; return true;
                case "shpbypage": relation = RtfCanvasRelationEnum.Page; vertical = true; return true;
                case "shpbxpage": relation = RtfCanvasRelationEnum.Page; return true;
                case "shpbypara": relation = RtfCanvasRelationEnum.Para; vertical = true; return true;
                case "shpbxpara": relation = RtfCanvasRelationEnum.Para; return true;
                case "shpbycolumn": relation = RtfCanvasRelationEnum.Column; vertical = true; return true;
                case "shpbxcolumn": relation = RtfCanvasRelationEnum.Column; return true;
            }
            return false;
        }

        internal override void Read(RtfReader reader)
        {
            // The reader depth at entry marks the canvas group. Reading ends when a closed group
            // is met at a shallower depth.
            int offset = reader.Depth;
            RtfParamCollection parameters = new RtfParamCollection(this);

            while (reader.Read(false))
            {
                switch (reader.ElementType)
                {
                    case RtfElementType.TextAttribute:
                        break;
                    case RtfElementType.NameAttribure:
                        switch (reader.Name)
                        {
                            case "shpinst":
                                break;
                            case "noproof":
                                this._proof = false;
                                break;
                            case "sp":
                                parameters.Read(reader);
                                break;
                            case "shp":
                                RtfShape shape = new RtfShape(this);
                                shape.Read(reader);
                                // Shapes that read back empty are dropped.
                                if (shape.IsEmpty)
                                {
                                    break;
                                }
                                this.Shapes.Add(shape);
                                break;
                            default:
                                RtfCanvasRelationEnum relation;
                                bool vertical;
                                // Names of the form shpbx/shpby with margin, page, para or column
                                // set the horizontal or vertical relation. Other names are passed
                                // to the general formatter.
                                if (ReadRelation(reader.Name, out relation, out vertical))
                                {

                                    if (vertical)
                                        VerticalPositionRelation = relation;
                                    else
                                        HorizontalPositionRelation = relation;
                                }
                                else
                                    RtfInnerDocument.RtfFormat(reader);
                                break;
                        }
                        break;
                    case RtfElementType.NumberAttribure:
                        RtfNumberElement num = (RtfNumberElement)reader.Element;
                        switch (reader.Name)
                        {
                            case "shpfhdr":
                                break;
                            case "shplid":
                                this.Id = num.Number;
                                break;
                            case "shpleft":
                                // The bounds are read from the RTF numbers divided by 20, the
                                // inverse of the scale used for vertices.
                                this.Left = num.Number / 20f;
                                break;
                            case "shptop":
                                this.Top = num.Number / 20f;
                                break;
                            case "shpright":
                                this.Right = num.Number / 20f;
                                break;
                            case "shpbottom":
                                this.Bottom = num.Number / 20f;
                                break;
                            case "shpwr":
                                this.CanvasFlow = (RtfCanvasFlowEnum)num.Number;
                                break;
                            // A value of 1 marks the flow as InText, overriding any shpwr value
                            // read earlier.
                            case "shpwrk":
                                if (num.Number == 1)
                                {
                                    this.CanvasFlow = RtfCanvasFlowEnum.InText;
                                }
                                break;
                            case "shpfblwtxt":
                                this.IsBehindDocument = (num.Number == 1);
                                break;
                            default:
                                RtfInnerDocument.RtfFormat(reader);
                                break;
                        }
                        break;
                    case RtfElementType.OrdinaryGroup:
                        RtfGroupElement group = (RtfGroupElement)reader.Element;
                        if (offset > reader.Depth && group.Closed)
                        {
                            // Parameters gathered from sp groups are applied once the whole group
                            // has been read, so group bounds and positions come from the
                            // parameters.
                            this.Parameters = parameters;
                            return;
                        }
                        break;
                    case RtfElementType.NewLine:
                        break;
                    case RtfElementType.SpecificGroup:
                        break;
                    default:
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the canvas in RTF format.
        /// </summary>
        /// <param name="writer">RTF writer.</param>
        internal override void Write(RtfWriter writer)
        {
            writer.WriteStartGroup();
            writer.WriteName("shpgrp");
            writer.WriteStartSpecificGroup();

            writer.WriteName("shpinst");
            writer.WriteNumber("shpleft", this.Left);
            writer.WriteNumber("shptop", this.Top);
            writer.WriteNumber("shpright", this.Right);
            writer.WriteNumber("shpbottom", this.Bottom);
            writer.WriteNumber("shpfhdr", 0);
            writer.WriteName(GetRelationName(this.HorizontalPositionRelation, false));
            writer.WriteName("shpbxignore");
            writer.WriteName(GetRelationName(this.VerticalPositionRelation, true));
            writer.WriteName("shpbyignore");

            // InText has no shpwr value of its own. It is written as Default plus shpwrk 1, which
            // Read maps back to InText.
            writer.WriteNumber("shpwr", (int)(CanvasFlow == RtfCanvasFlowEnum.InText ? RtfCanvasFlowEnum.Default : CanvasFlow));

            writer.WriteNumber("shpwrk", (this.CanvasFlow == RtfCanvasFlowEnum.InText) ? 1 : 0);
            writer.WriteNumber("shpfblwtxt", this.IsBehindDocument ? 1 : 0);
            writer.WriteName("shplockanchor");
            this.Id = ShapeIdentifier = ShapeIdentifier + 1;
            writer.WriteNumber("shplid", this.Id);

            Parameters.Write(writer);

            // Slot 0 is expected to hold the parent frame that AddShape creates first. Its bounds
            // are refreshed from the group bounds just before writing, so growth of the group
            // since the frame was created is still captured. This indexing throws on a canvas with
            // no shapes, so Write needs IsEmpty to be false.
            _shapes[0].Left = GroupLeft;
            _shapes[0].Top = GroupTop;
            _shapes[0].Right = GroupRight;
            _shapes[0].Bottom = GroupBottom;

            // Shape ids run on from the canvas id in collection order, so the parent frame always
            // gets Id + 1. For example, a canvas with Id 1025 and three shapes writes them as
            // 1026, 1027 and 1028. Any id a shape had before is overwritten here.
            int index = Id;
            for (int i = 0; i < _shapes.Count; i++)
            {
                _shapes[i].Id = ++index;
            }
            ShapeIdentifier = index;

            _shapes.Write(writer);

            writer.WriteEndGroup();
            writer.WriteEndGroup();
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        public override bool IsEmpty
        {
            // The parent frame counts as a shape, so a canvas is non-empty as soon as any shape
            // has been added.
            get { return _shapes == null || _shapes.Count == 0; }
        }

        /// <summary>
        /// Returns a string that represents the canvas.
        /// </summary>
        /// <returns>String that represents the canvas.</returns>
        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            output.Append(this.Name);
            output.AppendFormat(",N=", this.Shapes.Count);
            if (Merged)
            {
                output.Append(" SHAPE \\\\* MERGEFORMAT");
            }

            return output.ToString();
        }

        /// <summary>
        /// Restore post.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            _shapes.Clear();
        }

        internal override void BeforeWrite(ElbeLioDocument document)
        {
            // Each shape gets its BeforeWrite pass in collection order.
            foreach (RtfShape shape in this._shapes)
            {
                shape.BeforeWrite(document);
            }
        }

        private RtfParamCollection Parameters
        {
            get
            {
                RtfParamCollection parameters = new RtfParamCollection(this);
                parameters["groupLeft"] = GroupLeft;
                parameters["groupTop"] = this.GroupTop;
                parameters["groupRight"] = this.GroupRight;
                parameters["groupBottom"] = this.GroupBottom;
                parameters["fFlipH"] = this.IsFlipHorizontal;
                parameters["fFlipV"] = this.IsFlipVertical;
                parameters["fLockRotation"] = this.IsLockRotation;
                parameters["fLockAspectRatio"] = this.IsLockAspectRatio;
                parameters["fLockPosition"] = this.IsLockPosition;
                parameters["posh"] = this.HorizontalPosition;
                parameters["posrelh"] = this.HorizontalPositionRelation;
                parameters["posv"] = this.VerticalPosition;
                parameters["posrelv"] = this.VerticalPositionRelation;
                parameters["fLayoutInCell"] = this.IsLayoutInCell;
                parameters["fAllowOverlap"] = this.IsAllowOverlap;
                parameters["fBehindDocument"] = this.IsBehindDocument;
                // dgmt is always written as 0.
                parameters["dgmt"] = 0;
                parameters["fPseudoInline"] = this.IsPseudoInline;
                return parameters;
            }
            set
            {
                // A null or empty collection leaves every property as it is. Keys that are missing
                // leave their own property unchanged.
                if (value == null || value.IsEmpty) return;
                // Group bounds and positions are divided by 20.
                if (value.Contains("groupLeft")) this.GroupLeft = Convert.ToInt32(value["groupLeft"]) / 20f;
                if (value.Contains("groupTop")) this.GroupTop = Convert.ToInt32(value["groupTop"]) / 20f;
                if (value.Contains("groupRight")) this.GroupRight = Convert.ToInt32(value["groupRight"]) / 20f;
                if (value.Contains("groupBottom")) this.GroupBottom = Convert.ToInt32(value["groupBottom"]) / 20f;
                if (value.Contains("fFlipH")) this.IsFlipHorizontal = (bool)value["fFlipH"];
                if (value.Contains("fFlipV")) this.IsFlipVertical = (bool)value["fFlipV"];
                if (value.Contains("fLockRotation")) this.IsLockRotation = (bool)value["fLockRotation"];
                if (value.Contains("fLockAspectRatio")) this.IsLockAspectRatio = (bool)value["fLockAspectRatio"];
                if (value.Contains("fLockPosition")) this.IsLockPosition = (bool)value["fLockPosition"];
                if (value.Contains("posh")) this.HorizontalPosition = Convert.ToInt32(value["posh"]) / 20f;
                if (value.Contains("posrelh")) this.HorizontalPositionRelation = (RtfCanvasRelationEnum)value["posrelh"];
                if (value.Contains("posv")) this.VerticalPosition = Convert.ToInt32(value["posv"]) / 20f;
                if (value.Contains("posrelv")) this.VerticalPositionRelation = (RtfCanvasRelationEnum)value["posrelv"];
                if (value.Contains("fLayoutInCell")) this.IsLayoutInCell = (bool)value["fLayoutInCell"];
                if (value.Contains("fAllowOverlap")) this.IsAllowOverlap = (bool)value["fAllowOverlap"];
                if (value.Contains("fBehindDocument")) this.IsBehindDocument = (bool)value["fBehindDocument"];
                if (value.Contains("fPseudoInline")) this.IsPseudoInline = (bool)value["fPseudoInline"];
                if (value.Contains("fLayoutInCell")) this.IsLayoutInCell = (bool)value["fLayoutInCell"];
            }
        }
    }
	#endregion
}
