using System;
using System.Drawing;
using System.Windows.Forms;
using C1.FenleVel;
using C1.Util;
using C1.Win.Themes;
using C1.Win.Themes.Shared;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security;
using System.Collections;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Represents the barebones control showing the preview of the associated
    /// document. To add functionality, other FenleVel components can be
    /// connected to this control.
    /// </summary>
    public partial class FenleVelPane : Panel, IC1ThemeControl, INotifyPropertyChanged, ISupportInitialize, ICollectionOwner
    {
        #region Design
        /// <summary>
        /// Converter of design-time objects into their string representation,
        /// regardless of which assembly they are in.
        /// 
        /// Holds the design-time object internally as a reference and returns
        /// its name, so that the property grid will make a dropdown holding
        /// all components of compatible type which are visible on that form.
        /// 
        /// The "none" string indicates no document connected.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public class DocumentTypeConverter : TypeConverter
        {
            [EditorBrowsable(EditorBrowsableState.Never)]
            public override bool IsValid(ITypeDescriptorContext context, object o)
            {
                // Accepts any `IEnumerable`, so collection components on the form also show up as
                // candidate documents.
                return Utils.IsTelviLor(o) || o is C1MultiDocument
                    || o is PrintDocument || o is IEnumerable;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
            {
                if (type == typeof(string))
                    return true;
                return base.CanConvertFrom(context, type);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
            {
                if (type == typeof(string))
                    return true;
                return base.CanConvertTo(context, type);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object o)
            {
                if (o.GetType() == typeof(string))
                {
                    string s = (string)o;
                    // The localized "none" text maps back to null, which means no document is
                    // connected. This is the inverse of what `ConvertTo` returns for null.
                    if (s == Strings.Global.None)
                        return null;
                    // A name is resolved by searching the design container for a sited component
                    // with that exact name. If no component matches, the result is null, just as
                    // for "none".
                    foreach (IComponent component in context.Container.Components)
                    {
                        if (component.Site != null && component.Site.Name == s)
                            return component;
                    }
                    return null;
                }
                return base.ConvertFrom(context, culture, o);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object o, Type type)
            {
                if (type == typeof(string))
                {
                    if (o == null)
                        return Strings.Global.None;
                    // Only sited components have a name to show. An unsited component shows as
                    // "unknown", and a non-component value shows as "none".
                    Component c = o as Component;
                    if (c != null)
                    {
                        if (c.Site != null)
                            return c.Site.Name;
                        return Strings.Global.Unknown;
                    }
                    return Strings.Global.None;
                }
                return base.ConvertTo(context, culture, o, type);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                // Null goes first so that the "(none)" entry appears at the top of the dropdown.
                list.Add(null); //don't use "none" here so "(none)" appears at top of list
                // Without a context or a container, only the null entry can be offered.
                if (context == null)
                    return new StandardValuesCollection(list);
                IContainer container = context.Container;
                if (container == null)
                    return new StandardValuesCollection(list);
                // Any component in the container accepted by IsValid
                // can be a document.
                foreach (object obj in container.Components)
                {
                    if (IsValid(context, obj))
                        list.Add(obj);
                }
                return new StandardValuesCollection(list);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Exclusive, so the property grid allows only the listed components and rejects
                // typed text that is not in the list.
                return true;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }
        #region lock history actions

        /// <summary>
        /// Class represents layout section of current preview.
        /// </summary>
        public partial class LayoutSection : System.IDisposable
        {
            private FenleVelPane _pane;
            private HistorySavedActionsEnum _historyItemAction;
        }

		#endregion
		#endregion

		#region MarginResizer

		/// <summary>
		/// Helper class representing the margin resizer behavior.
		/// </summary>
		private class MarginResizer
		{
			/// <summary>
			/// Associated page.
			/// </summary>
			private PageDesc _pd;
			/// <summary>
			/// Associated margin.
			/// </summary>
			private MarginIndexEnum _marginIndex;
			/// <summary>
			/// Associated ruler rectangle.
			/// </summary>
			private Rectangle _rulerRect = Rectangle.Empty;
			/// <summary>
			/// Associated ruler zero.
			/// </summary>
			private int _rulerZero;
			/// <summary>
			/// The zoom factor.
			/// </summary>
			private double _zoomFactor;
			/// <summary>
			/// Indicates whether the page is displayed with system of metric measurement.
			/// </summary>
			private bool _metric = true;
			/// <summary>
			/// Be ready to resize the given margin.
			/// </summary>
			/// <param name="pd">The page.</param>
			/// <param name="marginIndex">The margin.</param>
			public MarginResizer(PageDesc pd, MarginIndexEnum marginIndex, Rectangle rulerRect, double zoomFactor, bool metric)
			{
				// Each margin measures from the ruler edge it belongs to: left and top from the
				// near edge, right and bottom from the far edge. For right and bottom, the current
				// value is therefore negative as the mouse moves inward, which is why
				// `MarginValue` takes the absolute value.
				_pd = pd;
				_marginIndex = marginIndex;
				_rulerRect = rulerRect;
				_zoomFactor = zoomFactor;
				_metric = metric;

				switch (_marginIndex)
				{
					case MarginIndexEnum.Left:
						_rulerZero = _rulerRect.Left;
						break;
					case MarginIndexEnum.Right:
						_rulerZero = _rulerRect.Right;
						break;
					case MarginIndexEnum.Top:
						_rulerZero = _rulerRect.Top;
						break;
					case MarginIndexEnum.Bottom:
						_rulerZero = _rulerRect.Bottom;
						break;
				}
			}

			/// <summary>
			/// Move the ruler rectangle
			/// </summary>
			/// <param name="dz">The offset.</param>
			public void Offset(int dz)
			{
				// The ruler zero moves together with the rectangle, so that values measured after
				// a scroll stay relative to the same page edge.
				if (TopBottom)
					_rulerRect.Offset(0, dz);
				else
					_rulerRect.Offset(dz, 0);
				_rulerZero += dz;
			}

			// Current value.
			private double _currValue;

			/// <summary>
			/// Update the coordinate for the current mouse position.
			/// </summary>
			/// <param name="dz">The mouse position.</param>
			/// <param name="dpi">The dpi.</param>
			/// <param name="round">Whether to perform rounding (true means round, false don't round).</param>
			/// <returns>The updated coordinate.</returns>
			public int UpdateCoord(int dz, double dpi, bool round)
			{
				// Perform rounding, if necessary.
				if (round)
				{
					// When rounding, the drag snaps to a grid step of `roundAbs` pixels. In
					// non-metric regions at 96 dpi and zoom 1, the step is 96 / 4 / 2 = 12 px, an
					// eighth of an inch. An offset of 17 px then rounds to 1 step, which is 12 px.
					const int roundPlaces = 4;
					float roundAbs = (_metric) ? (float)(dpi * _zoomFactor * def_maxZoomFactor / 25.4 / roundPlaces)
						: (float)(dpi * _zoomFactor / roundPlaces / 2.0);
					int t = (int)Math.Round(((dz - _rulerZero) / roundAbs));
					_currValue = t * roundAbs;
				}
				else
				{
					// Without rounding, the raw pixel offset from the ruler zero is kept.
					_currValue = dz - _rulerZero;
				}

				// The result is an absolute client coordinate again, so the caller can draw the
				// drag line at the snapped position.
				return (int)Math.Round(_rulerZero + _currValue);
			}

			/// <summary>
			/// Gets the cursor operation.
			/// </summary>
			public CursorOpEnum CursorOp
			{
				get
				{
					switch (_marginIndex)
					{
						case MarginIndexEnum.Left:
							return CursorOpEnum.ResizeMarginLeft;
						case MarginIndexEnum.Right:
							return CursorOpEnum.ResizeMarginRight;
						case MarginIndexEnum.Top:
							return CursorOpEnum.ResizeMarginTop;
						case MarginIndexEnum.Bottom:
							return CursorOpEnum.ResizeMarginBottom;
						default:
							return CursorOpEnum.None;
					}
				}
			}
			/// <summary>
			/// Gets the margin.
			/// </summary>
			public MarginIndexEnum MarginIndex
			{
				get
				{
					return _marginIndex;
				}
			}
			/// <summary>
			/// Gets the rulerRect.
			/// </summary>
			public Rectangle RulerRect
			{
				get
				{
					return _rulerRect;
				}
			}
			/// <summary>
			/// Whether this is top or bottom margin.
			/// </summary>
			public bool TopBottom
			{
				get
				{
					return _marginIndex == MarginIndexEnum.Top || _marginIndex == MarginIndexEnum.Bottom;
				}
			}
			/// <summary>
			/// Gets the cursor.
			/// </summary>
			public Cursor Cursor
			{
				get
				{
					return (TopBottom) ? Cursors.SizeNS : Cursors.SizeWE;
				}
			}
			/// <summary>
			/// Gets the margin value.
			/// </summary>
			public float MarginValue
			{
				get
				{
					// This converts pixels on screen back to unzoomed units by dividing out the
					// zoom factor. With zoom 2 and an offset of -40 px, the value is 20.
					return (float)Math.Abs(_currValue / _zoomFactor);
				}
			}
		}
		#endregion

		#region PageDesc and PageMargins

		/// <summary>
		/// Page descriptor, current preview coordinates.
		/// </summary>
		internal class PageDesc
		{
			/// <summary>
			/// The page index.
			/// </summary>
			public int PageIdx = -1;
			/// <summary>
			/// Page preview display rectangle relative to the top page top in the pane.
			/// </summary>
			public RectangleF PreviewRect = RectangleF.Empty;
			/// <summary>
			/// Page size in document units converted to pixels (Width and Height grow towards right and bottom).
			/// </summary>
			public SizeF PageSize = SizeF.Empty;
			/// <summary>
			/// Page upper-left point relative to the preview pane.
			/// </summary>
			public PointF LocInPreview = PointF.Empty;
			/// <summary>
			/// The page zoom.
			/// </summary>
			public double PageZoom = 1;
			/// <summary>
			/// The page margins in pixels.
			/// </summary>
			public PageMargins Margins = new PageMargins(0, 0, 0, 0);
			/// <summary>
			/// Position in physical paper.
			/// </summary>
			public PointF LocInPaper = PointF.Empty;
		}

		/// <summary>
		/// Helper structure to store page margins.
		/// </summary>
		internal struct PageMargins
		{
			// Zeros.
			public static readonly PageMargins Empty = new PageMargins();

			#region Instance fields

			private float _left;    // Left.
			private float _right;   // Right.
			private float _top;     // Top.
			private float _bottom;  // Bottom.
			#endregion

			#region Constructor

			/// <summary>
			/// Create new page margins.
			/// </summary>
			/// <param name="left">Left value.</param>
			/// <param name="right">Right value.</param>
			/// <param name="top">Top value.</param>
			/// <param name="bottom">Bottom value.</param>
			public PageMargins(float left, float right, float top, float bottom)
			{
				_left = left;
				_right = right;
				_top = top;
				_bottom = bottom;
			}
			#endregion

			#region Public properties

			/// <summary>
			/// Gets or sets the left margin.
			/// </summary>
			public float Left { get { return _left; } set { _left = value; } }

			/// <summary>
			/// Gets or sets the right margin.
			/// </summary>
			public float Right { get { return _right; } set { _right = value; } }

			/// <summary>
			/// Gets or sets the top margin.
			/// </summary>
			public float Top { get { return _top; } set { _top = value; } }

			/// <summary>
			/// Gets or sets the bottom margin.
			/// </summary>
			public float Bottom { get { return _bottom; } set { _bottom = value; } }
			#endregion
		}
		#endregion

        #region private fields

        // Indicates that the paper access needs special support.
        private static PrinterAccessEnum s_printerAccess = PrinterAccessEnum.Default;
        
        private static readonly Color c_invertColor = Color.FromArgb(232, 232, 232);
       
        #region default values
        private static readonly Color def_pagesFillColor = Color.White;

        private static readonly Size def_pagesPadding = new Size(12, 14);
        private static readonly Size def_pagesPaddingSmall = new Size(4, 4);
        private static readonly Size def_sidesPadding = new Size(14, 18);
        // zoom steps
        static readonly float[] def_zoomSteps = new float[] { 0.05f, 0.25f, 0.5f, 0.75f, 1.0f, 1.25f, 1.5f, 2.0f, 4.0f, 8.0f, 10.0f };
        #endregion
        #endregion

        #region FenleVel Properties
        /// <summary>
        /// Gets the set of cursors used in the preview.
        /// </summary>
        [C1Description("FenleVelPane.PreviewCursors", "The set of cursors used in the preview.")]
        [C1Category("Preview")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FenleVelCursors PreviewCursors
        {
            get
            {
                return this._cursors;
            }
        }

        /// <summary> 
        /// Gets the options controlling the behavior of export modules.
        /// </summary>
        [C1Description("FenleVelPane.ExportOptions", "Options controlling the behavior of export modules.")]
        [C1Category("Preview")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ExportOptions ExportOptions
        {
            get
            {
                return _exportOptions;
            }
        }

        /// <summary>
        /// Indicates whether the ExportOptions property should be persisted.
        /// </summary>
        /// <returns>True if the ExportOptions has changed from the default, false otherwise.</returns>
        protected bool ShouldSerializeExportOptions()
        {
            return _exportOptions.ShouldSerialize();
        }

        /// <summary>
        /// Gets the print preview control containing the current preview pane, or null.
        /// </summary>
        [C1Description("FenleVelPane.PrintPreviewControl", "The print preview control containing the current preview pane, or null.")]
        [C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public C1PrintPreviewControl PrintPreviewControl
        {
            get
            {
                return Util.GetParentPreviewControl(this);
            }
        }

        /// <summary>
        /// Indicates whether anything is selected in the current preview pane.
        /// </summary>
        [C1Description("FenleVelPane.HasSelection", "Indicates whether anything is selected in the current preview pane.")]
        [C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool HasSelection
        {
            get
            {
                return !_selection.IsEmpty;
            }
        }
        #endregion
        #region Compatibility Properties

        [Browsable(true)]
        [C1Description("FenleVelPane.CompatibilityOptions", "The CompatibilityOptions object which determines compatibility with previous versions of FenleVelPane.")]
        [C1Category("Preview")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public CompatibilityOptions CompatibilityOptions
        {
            get
            {
                return this._compatibilityOptions;
            }
        }

        protected bool ShouldSerializeCompatibilityOptions()
        {
            return this._compatibilityOptions.ShouldSerialize();
        }
        protected void ResetCompatibilityOptions()
        {
            this._compatibilityOptions.Reset();
        }


        #endregion

        #region MarginResizer
        /// <summary>
        /// Make a vertical ruler margin resizer.
        /// </summary>
        /// <param name="y">Y position of the mouse.</param>
        /// <returns>New margin resizer or NULL.</returns>
        private MarginResizer _makeVertMarginResizer(int y)
        {
            // No resizer is offered while margins are hidden, when no row is visible, below 5%
            // zoom, without the checked ruler, or when the pages do not fit the paper or are not
            // reflowable.
            if (_hidingHorzMargins ||
                _visibleRowIdx == -1 ||
                this.ZoomFactor < 0.05 ||
                (this.ShowRulers & ShowRulersFlags.Horizontal) == 0 ||
                !this.PagesFitPaper ||
                !this.Reflowable)
            {
                return null;
            }

            // Only the start page's margins can be dragged. Other visible pages are never
            // hit-tested.
            PageDesc pd = _pageDescOfVisiblePage(this.StartPageIdx);
            if (pd != null)
            {
                PointF loc = _documentToClient(pd, new PointF(0, pd.Margins.Top));
                // A hit is a mouse position within 5 px of the margin line, because the test is
                // strictly less than 6.
                if (Math.Abs((int)Math.Round(loc.Y) - y) < 6)
                    return new MarginResizer(pd, MarginIndexEnum.Top, this.VertPageRulerRectangle, this.ZoomFactor, System.Globalization.RegionInfo.CurrentRegion.IsMetric);

                // The bottom margin line lies at the page height minus the bottom margin, measured
                // from the page top.
                loc = _documentToClient(pd, new PointF(0, pd.PreviewRect.Height - pd.Margins.Bottom));
                if (Math.Abs((int)Math.Round(loc.Y) - y) < 6)
                    return new MarginResizer(pd, MarginIndexEnum.Bottom, this.VertPageRulerRectangle, this.ZoomFactor, System.Globalization.RegionInfo.CurrentRegion.IsMetric);
            }
            return null;
        }

        /// <summary>
        /// Make a horizontal ruler margin resizer.
        /// </summary>
        /// <param name="x">X position of the mouse.</param>
        /// <returns>New margin resizer or NULL.</returns>
        private MarginResizer _makeHorzMarginResizer(int x)
        {
            if (_hidingVertMargins ||
                _visibleRowIdx == -1 ||
                this.ZoomFactor < 0.05 ||
                (this.ShowRulers & ShowRulersFlags.Vertical) == 0 ||
                !this.PagesFitPaper ||
                !this.Reflowable)
            {
                return null;
            }

            PageDesc pd = _pageDescOfVisiblePage(this.StartPageIdx);
            if (pd != null)
            {
                // The left and right margins are hit-tested the same way along X.
                PointF loc = _documentToClient(pd, new PointF(pd.Margins.Left, 0));
                if (Math.Abs((int)Math.Round(loc.X) - x) < 6)
                    return new MarginResizer(pd, MarginIndexEnum.Left, this.HorzPageRulerRectangle, this.ZoomFactor, System.Globalization.RegionInfo.CurrentRegion.IsMetric);

                loc = _documentToClient(pd, new PointF(pd.PreviewRect.Width - pd.Margins.Right, 0));
                if (Math.Abs((int)Math.Round(loc.X) - x) < 6)
                    return new MarginResizer(pd, MarginIndexEnum.Right, this.HorzPageRulerRectangle, this.ZoomFactor, System.Globalization.RegionInfo.CurrentRegion.IsMetric);
            }

            return null;
        }

        #endregion

        #region scroll helpers

        private void _adjustVertScrollPos()
        {
            // In page-by-page mode only, this centres the shown rows vertically when they are
            // shorter than the view. It adds half the spare space, in unzoomed units. For example,
            // a view 1000 units high with rows 600 high is shifted down by 200.
            if (Continuous) return;
            int rtop, rheight;
            _calcShowableRowsTopHeight(out rtop, out rheight);
            if (rheight > 0)
            {
                double d = PreviewRectangle.Height / ZoomFactor - rheight;
                if (d > 0)
                    _updateScrollPosition(0, d / 2.0, false);
            }
        }
        /// <summary>
        /// Set the scroll with exact page size.
        /// </summary>
        /// <param name="adjustScrollPos">Whether to try to keep the scroll position</param>
        private void _setScrollSize(bool adjustScrollPos)
        {
            Rectangle r = PreviewRectangle;
            // A view with no area, for example while the control is minimised, leaves the scroll
            // bars untouched.
            if (r.Width <= 0 || r.Height <= 0)
                return;

            // In continuous mode, or without page restriction, the vertical range covers the whole
            // layout. Otherwise it covers only the shown rows plus the padding on both sides.
            if (this.Continuous || !this.RestrictScrollToPage)
            {
                int h = (int)Math.Round(this._maxSize.Height * this.ZoomFactor);
                s_setScrollSize(this._vscrollbar, r.Height, h, c_scrolly);
            }
            else
            {
                int top, height;
                _calcShowableRowsTopHeight(out top, out height);
                height += this.SidesPadding.Height * 2;
                height = (int)Math.Round(height * this.ZoomFactor);
                s_setScrollSize(this._vscrollbar, r.Height, height, c_scrolly);
            }

            int w = (int)Math.Round(this._maxSize.Width * this.ZoomFactor);
            // The horizontal bar always spans the full layout width and uses a small step of 4 px.
            s_setScrollSize(this._hscrollbar, r.Width, w, 4);
            if (adjustScrollPos)
            {
                // The current bar values are turned back into scroll positions so that the
                // clamping in `_updateScrollPosition` applies to the new range.
                _updateScrollPosition(-this._hscrollbar.Value / this.ZoomFactor, -this._vscrollbar.Value / this.ZoomFactor, true);
            }
        }
        private static void s_setScrollSize(ScrollBar sb, int size, int vsize, int schange)
        {
            sb.Minimum = 0;
            // Scrolling is possible only when the content is larger than the view. Otherwise the
            // bar is reset to 0 and disabled.
            if (vsize - size > 0)
            {
                if (sb.Maximum != vsize)
                {
                    // When the range changes, the value is scaled so the relative position is
                    // kept. For example, a value of 50 on a maximum of 200 becomes 100 when the
                    // maximum becomes 400.
                    int val = (sb.Maximum > 0) ? (int)Math.Round(((double)sb.Value * vsize) / sb.Maximum) : 0;
                    sb.Maximum = vsize;
                    sb.Value = val;
                }
                // `LargeChange` equals the view size, so one page-click scrolls exactly one
                // screenful.
                sb.LargeChange = size;
                sb.SmallChange = schange;
                sb.Enabled = true;
            }
            else
            {
                sb.Maximum = 0;
                sb.Value = 0;
                sb.Enabled = false;
            }
        }

        private void _layoutScrollbars()
        {
            // The bars are placed after the tools area, and each one leaves room for the other at
            // the corner.
            _hscrollbar.Location = new Point(_toolsArea.Width, Height - SystemInformation.HorizontalScrollBarHeight);
            _hscrollbar.Width = Width - SystemInformation.VerticalScrollBarWidth - _toolsArea.Width;
            _vscrollbar.Location = new Point(Width - SystemInformation.VerticalScrollBarWidth, _toolsArea.Height);
            _vscrollbar.Height = Height - SystemInformation.HorizontalScrollBarHeight - _toolsArea.Height;
        }

        /// <summary>
        /// Process horizontal scroll event.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void _hscrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            // While the thumb is dragged, history is locked so the drag records a single entry.
            // The entry is recorded on the first event that is not a drag event.
            if (e.Type == ScrollEventType.ThumbTrack && !IsHistoryLocked)
            {
                LockHistory();
            }
            _scrollSimple((e.NewValue - e.OldValue) / ZoomFactor, 0);
            if (e.Type != ScrollEventType.ThumbTrack && IsHistoryLocked)
            {
                UnlockHistory(HistorySavedActionsEnum.Scroll, Strings.History.Scroll);
            }
            // The bar value is reset from the position actually reached, because clamping may have
            // stopped short of `e.NewValue`.
            e.NewValue = (int)Math.Round(-_scrollPosition.X * ZoomFactor);
        }
        /// <summary>
        /// Process vertical scroll event.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void _vscrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            // Check if the scrolling should depend on the rows.
            // Possible reason - single mode, no thumbnails visible.
            bool useRows = this.Continuous || !this.RestrictScrollToPage;

            switch (e.Type)
            {
                case ScrollEventType.First:
                    // Scroll positions are zero or negative offsets. Asking for `int.MaxValue` is
                    // clamped to 0, which is the top, and `int.MinValue` is clamped to the lowest
                    // allowed position, which is the bottom.
                    _setScrollPosition(int.MaxValue, int.MaxValue);
                    break;
                case ScrollEventType.Last:
                    _setScrollPosition(int.MinValue, int.MinValue);
                    break;
                case ScrollEventType.LargeDecrement:
                    // Bar steps are in zoomed pixels and are divided by the zoom to get layout
                    // units.
                    _scroll(0, -(this._vscrollbar.LargeChange) / this.ZoomFactor, useRows);
                    break;
                case ScrollEventType.LargeIncrement:
                    _scroll(0, (this._vscrollbar.LargeChange) / this.ZoomFactor, useRows);
                    break;
                case ScrollEventType.SmallDecrement:
                    _scroll(0, -(this._vscrollbar.SmallChange) / this.ZoomFactor, useRows);
                    break;
                case ScrollEventType.SmallIncrement:
                    _scroll(0, (this._vscrollbar.SmallChange) / this.ZoomFactor, useRows);
                    break;
                case ScrollEventType.ThumbPosition:
                    // In restricted page mode the thumb does not scroll directly. Dragging shows a
                    // page-number tip, and the drop jumps to that page.
                    if (this.Continuous || this.RestrictScrollToPage)
                        _scroll(0, (e.NewValue - e.OldValue) / this.ZoomFactor, useRows);
                    else
                        _scrollThumbPosition(e);
                    break;
                case ScrollEventType.ThumbTrack:
                    if (!IsHistoryLocked)
                    {
                        LockHistory();
                    }

                    if (this.Continuous || this.RestrictScrollToPage)
                        _scroll(0, (e.NewValue - e.OldValue) / this.ZoomFactor, useRows);
                    else
                        _scrollThumbTrack(e);
                    break;
                case ScrollEventType.EndScroll:
                    break;
                default:
                    break;
            }

            // Every event other than a drag event ends a locked drag and stores one scroll history
            // entry.
            if (e.Type != ScrollEventType.ThumbTrack && IsHistoryLocked)
            {
                UnlockHistory(HistorySavedActionsEnum.Scroll, Strings.History.Scroll);
            }

            // In restricted page mode the bar value is left as the event set it, because the
            // position there is measured from the shown rows and not from the whole layout.
            if (useRows)
                e.NewValue = (int)Math.Round(-_scrollPosition.Y * ZoomFactor);
        }
        /// <summary>
        /// React to the scroll bar dragging.
        /// </summary>
        /// <param name="se">The scroll event.</param>
        private void _scrollThumbTrack(ScrollEventArgs se)
        {
            // The tip is shown only for vertical drags in page-by-page mode when at least one row
            // is laid out.
            if (this.Continuous || se.ScrollOrientation != ScrollOrientation.VerticalScroll || this._pageDescs.GetLength(0) == 0)
                return;

            // Measure the tool tip once, using the widest text.
            if (_scrollingToolTipWidth == 0)
            {
                string widestText = string.Format(Strings.PreviewPane.ScrollPageOfPagesFmt, Pages.Count, Pages.Count);
                _scrollingToolTipWidth = _toolTip.FindSize(widestText).Width;
            }

            // Calculate bottom value of the dragging thumb.
            double bottom = se.OldValue;
            // When dragging down, the bottom of the thumb is used, so the estimate follows the
            // edge moving toward new pages.
            if (se.NewValue > se.OldValue)
                bottom = se.NewValue + this._vscrollbar.LargeChange;
            else if (se.NewValue < se.OldValue)
                bottom = se.NewValue;

            // Estimate the current page number as it would be if
            // the value of the scroll bar is "bottom".
            int rowIdx = (int)Math.Round(((double)this._pageDescs.GetLength(0) * bottom) / (double)this._vscrollbar.Maximum);
            rowIdx = Math.Max(0, Math.Min(this._pageDescs.GetLength(0) - 1, rowIdx));

            // The column should be the left one.
            int colIdx = -1;
            // Take the page.
            for (colIdx = 0; colIdx < this._pageDescs.GetLength(1); colIdx++)
            {
                if (this._pageDescs[rowIdx, colIdx] != null)
                    break;
            }
            // The chosen page is remembered so that the drop in `_scrollThumbPosition` jumps to
            // the page the tip showed.
            if (rowIdx >= 0 && colIdx >= 0)
            {
                this._scrollingToPageIdx = this._pageDescs[rowIdx, colIdx].PageIdx;
                string tipText = string.Format(Strings.PreviewPane.ScrollPageOfPagesFmt, _scrollingToPageIdx + 1, Pages.Count);
                _toolTip.Show(tipText, this, this.Width - _scrollingToolTipWidth - SystemInformation.VerticalScrollBarWidth, this.Height / 2);
            }

            this.Invalidate();
        }
        /// <summary>
        /// React to the scroll bar dropping.
        /// </summary>
        /// <param name="se">The scroll event.</param>
        private void _scrollThumbPosition(ScrollEventArgs se)
        {
            this._toolTip.Hide(this);
            // The drop hides the tip and moves to the page picked during the drag, if that page
            // still exists.
            PageDesc pd = this._pageDescByPageIdx(this._scrollingToPageIdx);
            if (pd != null)
                this._vscrollToPage(pd);
        }

        /// <summary>
        /// Scroll the current preview so that the given page is positioned at the top.
        /// </summary>
        /// <param name="pd">The given page.</param>
        private void _vscrollToPage(PageDesc pd)
        {
            // The start page is set first, so that the row limits used when clamping the scroll
            // belong to this page's rows.
            this._setStartPageIdx(pd.PageIdx);
            float x = this._scrollPosition.X;
            // The target places the page top at the smaller of the side padding and the page
            // padding below the view top.
            double y = (-pd.PreviewRect.Y - _pagesOffset.Y + Math.Min(this.SidesPadding.Height, this.PagesPaddingCurr.Height));
            this._updateScrollPosition(x, y, true);
        }
        #endregion
        #region scroll helpers

        /// <summary>
        /// Scroll the preview by the given units or to the another row if allowed.
        /// </summary>
        /// <param name="dx">horizontal difference.</param>
        /// <param name="dy">vertical difference.</param>
        /// <param name="allowRowChange">whether to allow change row.</param>
        private void _scroll(double dx, double dy, bool allowRowChange)
        {
            if (this.Continuous)
            {
                this._scrollSimple(dx, dy);
            }
            else
            {
                // In page-by-page mode, scrolling moves within the shown rows first. Only when
                // that fails, and row changes are allowed, does it jump by a full screen of rows.
                if (this._scrollSimple(dx, dy) == false)
                {
                    if (allowRowChange && dy != 0)
                    {
                        // When moving up to an earlier set of rows, the view is placed at the
                        // bottom of those rows, so the scroll continues smoothly upward.
                        if (this._scrollRows((int)Math.Sign(dy) * this.Rows) && dy < 0)
                        {
                            int rtop, rheight;
                            _calcShowableRowsTopHeight(out rtop, out rheight);
                            this._updateScrollPosition(0, -rheight, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scroll the preview by the given rows.
        /// </summary>
        /// <param name="nrows">The number of rows to scroll.</param>
        /// <returns>Whether there was a change caused by scrolling.</returns>
        private bool _scrollRows(int nrows)
        {
            int row, col;
            // This returns false when the start page is not in the layout, or when clamping leaves
            // the row unchanged, for example at the first or last row.
            if (!this._pageDescByPageIdx(this.StartPageIdx, out row, out col))
                return false;
            int np = row + nrows;
            np = Math.Max(0, Math.Min(np, this._pageDescs.GetLength(0) - 1));
            if (np == row)
                return false;
            PageDesc pd = null;
            // A jump lands on the first non-empty column of the target row.
            for (col = 0; col < this._pageDescs.GetLength(1); col++)
            {
                if (this._pageDescs[np, col] != null)
                {
                    pd = this._pageDescs[np, col];
                    break;
                }
            }
            if (pd == null)
                return false;

            this._vscrollToPage(pd);
            return true;
        }

        /// <summary>
        /// Scroll the preview by the given units.
        /// </summary>
        /// <param name="dx">horizontal difference.</param>
        /// <param name="dy">vertical difference.</param>
        /// <returns>Whether there was a change caused by scrolling</returns>
        private bool _scrollSimple(double dx, double dy)
        {
            // A zero move counts as success, so callers do not change rows.
            if (dx == 0 && dy == 0)
                return true;
            if (!this._canScrollCurrentView(dx != 0, dy != 0))
                return false;
            bool result = this._updateScrollPosition(-dx, -dy, false);
            this.Invalidate();
            // `Update` repaints at once, so the view follows continuous scroll events without lag.
            this.Update();
            return result;
        }

        /// <summary>
        /// Set the scroll to the given position.
        /// </summary>
        /// <param name="x">horizontal position.</param>
        /// <param name="y">vertical position.</param>
        private void _setScrollPosition(double x, double y)
        {
            if (this.Continuous)
            {
                this._updateScrollPosition(x, y, true);
                return;
            }
            double dy = this._scrollPosition.Y - y;
            // The average row height converts a jump distance into a number of rows. For example,
            // a layout 2000 high with 4 rows gives 500 per row, so a distance of 1200 moves 2
            // rows.
            double r = (this._pageDescs.GetLength(0) > 0) ? this._maxSize.Height / this._pageDescs.GetLength(0) : 0;
            int rnum = (int)(Math.Abs(dy) / r) * Math.Sign(dy);
            if (rnum != 0)
            {
                this._scrollRows(rnum);
                // After the row jump, the exact requested position is applied. It is clamped to
                // the new rows.
                this._updateScrollPosition(x, y, true);
            }
            else
            {
                this._scroll(this._scrollPosition.X - x, dy, true);
            }
        }

        /// <summary>
        /// Do scrolling.
        /// </summary>
        /// <param name="x">The value that can differ from the current one,
        /// if absolute = false, then it's the delta from the current.</param>
        /// <param name="y">The value that can differ from the current one,
        /// if absolute = false, then it's the delta from the current.</param>
        /// <param name="absolute">Whether the value to set is absolute (false - it's relative).</param>
        /// <returns>Whether there was a change caused by scrolling.</returns>
        private bool _updateScrollPosition(double x, double y, bool absolute)
        {
            bool doUpdateVisibleRowsInterval = true;
            int rtop = 0;
            if (!absolute)
            {
                // In relative mode, `x` and `y` are deltas added to the current offsets.
                x = this._scrollPosition.X + x;
                y = this._scrollPosition.Y + y;
            }
            Rectangle r = this.PreviewRectangle;
            // The offset may not go further left than needed to show the right edge of the layout.
            if (x < (r.Width / ZoomFactor - _maxSize.Width))
                x = (r.Width / ZoomFactor - _maxSize.Width);
            if (this.Continuous)
            {
                if (y < (r.Height / ZoomFactor - _maxSize.Height))
                {
                    y = (r.Height / ZoomFactor - _maxSize.Height);
                    // When clamping leaves less than one zoomed step of movement, recomputing the
                    // visible rows is skipped.
                    doUpdateVisibleRowsInterval = (Math.Round((y - this._scrollPosition.Y) / ZoomFactor) != 0);
                }
            }
            else
            {
                int rheight;
                _calcShowableRowsTopHeight(out rtop, out rheight);
                // In page-by-page mode, the vertical offset is bounded so that only the shown rows
                // plus padding can be scrolled.
                int maximalpos = this.SidesPadding.Height + _pagesOffset.Y;
                if (y > maximalpos - rtop)
                {
                    y = maximalpos - rtop;
                    doUpdateVisibleRowsInterval = (Math.Round((y - this._scrollPosition.Y) / ZoomFactor) != 0);
                }
                else if (y < (r.Height / ZoomFactor - rtop - rheight - maximalpos))
                {
                    y = (r.Height / ZoomFactor - rtop - rheight - maximalpos);
                    doUpdateVisibleRowsInterval = (Math.Round((y - this._scrollPosition.Y) / ZoomFactor) != 0);
                }
            }

            float oldy = this._scrollPosition.Y;
            this._scrollPosition.X = (float)Math.Min(0, x);
            // Offsets are never positive, so the layout's top-left never moves right of or below
            // the view origin.
            this._scrollPosition.Y = (float)Math.Min(0, y);
            if (this._hscrollbar.Enabled)
            {
                this._hscrollbar.Value = (int)Math.Min(this._hscrollbar.Maximum, Math.Max(this._hscrollbar.Minimum,
                    Math.Round((-_scrollPosition.X * ZoomFactor))));
            }
            if (this._vscrollbar.Enabled)
            {
                float vy = -_scrollPosition.Y;
                // In restricted page mode the bar counts from the top of the shown rows, so the
                // row offset is added back.
                if (!this.Continuous && this.RestrictScrollToPage)
                    vy += (-rtop + this.SidesPadding.Height);
                this._vscrollbar.Value = (int)Math.Min(this._vscrollbar.Maximum, Math.Max(this._vscrollbar.Minimum,
                    Math.Round(vy * ZoomFactor)));
            }
            if (doUpdateVisibleRowsInterval)
                this._updateVisibleRowsInterval(true);
            this.Invalidate();
            OnPropertyChanged("PreviewScrollPosition");
            // History is not recorded while a page layout is in progress.
            if (_inPageLayout == 0)
            {
                this.AddCurrentViewStateToHistory(HistorySavedActionsEnum.Scroll, Strings.History.Scroll, false);
            }
            // Only a vertical move of more than one unit counts as a change. Callers use a false
            // result to decide whether to switch rows.
            return Math.Abs(oldy - this._scrollPosition.Y) > 1;
        }

        /// <summary>
        /// Update the array of visible rows.
        /// </summary>
        /// <param name="resetVisibleRowIdx">
        /// Indicates that the interval is reset explicitly, otherwise it is updated from the current contents of renderer region.
        /// </param>
        private void _updateVisibleRowsInterval(bool resetVisibleRowIdx)
        {
            bool bv = false;
            int pgmatch = this.StartPageIdx;
            double pgvsbl = 0;

            if (this.Continuous)
            {
                // In continuous mode, the visible rows are the first unbroken run of rows with any
                // visible page. The search stops at the first hidden row after that run.
                if (resetVisibleRowIdx)
                    this._visibleRowIdx = 0;

                this._visibleRowCount = 0;
                for (int r = this._visibleRowIdx; r < this._pageDescs.GetLength(0); r++)
                {
                    bool bfound = false;
                    for (int c = 0; c < this._pageDescs.GetLength(1); c++)
                    {
                        PageDesc pd = this._pageDescs[r, c];
                        if (pd != null)
                        {
                            double v = this._getPageVisibility(pd);
                            // The start page becomes the most visible page. On a tie, the current
                            // start page is kept, so equal visibility does not make the page
                            // number jump.
                            if (v == pgvsbl)
                            {
                                if (pd.PageIdx == this.StartPageIdx)
                                    pgmatch = pd.PageIdx;
                            }
                            else if (v > pgvsbl)
                            {
                                pgvsbl = v;
                                pgmatch = pd.PageIdx;
                            }
                            bfound |= (v > 0);
                        }
                    }

                    if (bfound)
                    {
                        if (!bv)
                        {
                            this._visibleRowIdx = r;
                            bv = true;
                        }
                        this._visibleRowCount++;
                    }
                    else if (bv)
                        break;
                }
                this._setStartPageIdx(pgmatch);
            }
            else
            {
                // In page-by-page mode, the visible rows are the next `Rows` rows starting at the
                // start page's row. There are fewer near the end.
                if (resetVisibleRowIdx)
                {
                    int row, col;
                    _pageDescByPageIdx(this.StartPageIdx, out row, out col);
                    this._visibleRowIdx = row >= 0 ? row : 0;
                }
                this._visibleRowCount = Math.Min(this.Rows, this._pageDescs.GetLength(0) - this._visibleRowIdx);

                for (int r = this._visibleRowIdx; r < this._visibleRowIdx + this._visibleRowCount; r++)
                {
                    for (int c = 0; c < this._pageDescs.GetLength(1); c++)
                    {
                        PageDesc pd = this._pageDescs[r, c];
                        if (pd != null)
                        {
                            double v = this._getPageVisibility(pd);
                            if (v == pgvsbl)
                            {
                                if (pd.PageIdx == this.StartPageIdx)
                                    pgmatch = pd.PageIdx;
                            }
                            else if (v > pgvsbl)
                            {
                                pgvsbl = v;
                                pgmatch = pd.PageIdx;
                            }
                        }
                    }
                }
                this._setStartPageIdx(pgmatch);
                bv = true;
            }

            // When nothing is visible in continuous mode, all rows are treated as visible.
            if (!bv)
            {
                this._visibleRowIdx = 0;
                this._visibleRowCount = this._pageDescs.GetLength(0);
            }
        }

        /// <summary>
        /// Determines if the preview allows scrolling.
        /// </summary>
        /// <param name="testX">Whether horisontal axis should be tested.</param>
        /// <param name="testY">Whether vertical axis should be tested.</param>
        /// <returns>Whether the preview can be scrolled.</returns>
        private bool _canScrollCurrentView(bool testX, bool testY)
        {
            Rectangle r = PreviewRectangle;
            if (testX)
            {
                // Scrolling is possible on an axis only when the zoomed content plus padding on
                // both sides is larger than the view.
                if ((this._maxSize.Width * this.ZoomFactor + this.SidesPadding.Width * 2) > r.Width)
                    return true;
            }
            if (testY)
            {
                int rtop, rheight;
                _calcShowableRowsTopHeight(out rtop, out rheight);
                if ((rheight * this.ZoomFactor + this.SidesPadding.Height * 2) > r.Height)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Scroll to the area outside the mouse position
        /// </summary>
        /// <param name="mousePos">mouse position relative to the parent</param>
        /// <param name="allowRowChange">whether to allow change row.</param>
        private void _scrollToOutsideMouse(Point mousePos, bool allowRowChange)
        {
            Rectangle r = PreviewRectangle;
            // Auto-scrolling happens only while the mouse is outside the preview area. The scroll
            // distance equals how far the mouse is past the nearest edge, in pixels.
            if (r.Contains(mousePos) || !_canScrollCurrentView(true, true))
                return;
            int dx = 0;
            if (mousePos.X < r.Left)
                dx = mousePos.X - r.Left;
            else if (mousePos.X > r.Right)
                dx = mousePos.X - r.Right;

            int dy = 0;
            if (mousePos.Y < r.Top)
                dy = mousePos.Y - r.Top;
            else if (mousePos.Y > r.Bottom)
                dy = mousePos.Y - r.Bottom;

            _scroll(dx, dy, allowRowChange);
        }

        #endregion
    }
}
