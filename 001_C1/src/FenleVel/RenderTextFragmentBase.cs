/*
 * Models one slice of a text render object's characters, starting at FirstCharIndex and spanning
 * Length characters, together with the slice's own tab stops and left indent. Layout, sizing,
 * drawing and splitting are handed to TextUtils. BuildC1Text assembles a C1TextBase from the
 * owner's style and this fragment's state, then lets the subclass add content through
 * InternalBuildC1Text. The character-geometry and hyperlink methods measure a freshly built text
 * object against the inner draw size and shift its results by the DrawInner offset. The
 * lines-direction flag is computed lazily from the text angle before each draw.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using System.Drawing.Printing;

using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Util;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Abstract parent class for RenderText and RenderField.
	/// Contains their common properties and methods.
	/// </summary>
	public abstract class RenderTextFragmentBase : RenderFragment, IRenderTextFragment
	{
		#region InternalConsts
		/// <summary>
		/// Bits stored through GetFlag/SetFlag; c_flgIsLinesVerticalCalculated records that
		/// IsLinesVertical holds a resolved value, so EnsureIsLinesVerticalResolved can skip
		/// recomputing it.
		/// </summary>
		internal const int c_flgIsNewParagraph = 0x00000040;
		internal const int c_flgIsLinesVertical = 0x00000080;
		internal const int c_flgIsLinesVerticalCalculated = 0x00000100;

		internal const int c_DefFirstCharIndex = 0;
		/// <summary>
		/// A Length of -1 means the fragment runs to the end of the owner's text (see
		/// LastCharIndex), and BuildC1Text then leaves ForceJustifyOfLastLine off.
		/// </summary>
		internal const int c_DefLength = -1;
		internal const double c_DefLeftIdent = 0;
		#endregion
		
		#region Private Fields
		[XmlAttribute("FirstCharIndex")]
		[System.ComponentModel.DefaultValue(c_DefFirstCharIndex)]
		private int _firstCharIndex = c_DefFirstCharIndex;
		[XmlAttribute("Length")]
		[System.ComponentModel.DefaultValue(c_DefLength)]
		private int _length = c_DefLength;
		/// <summary>
		/// Offsets of the tab stops for this fragment, matched by index to the owner's
		/// TabPositions; BuildC1Text reads one entry per owner tab, so whenever the owner has tabs
		/// this array must be at least that long.
		/// </summary>
		[XmlElement("TabPositions")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private double[] _tabPositions;
		[XmlAttribute("LeftIndent")]
		[System.ComponentModel.DefaultValue(c_DefLeftIdent)]
        private double _leftIndent = c_DefLeftIdent;
		#endregion

		#region NativeSerialization

		/// <summary>
		/// Property ids for native serialization start here and run to c_pidFirst + 3; ids outside
		/// this class's range are passed on to the base reader, so they must not collide with ids
		/// the base handles.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1001;

		private const int c_pidFirstCharIndex = c_pidFirst + 0;
		private const int c_pidLength = c_pidFirst + 1;
		private const int c_pidTabPositions = c_pidFirst + 2;
		private const int c_pidLeftIndent = c_pidFirst + 3;

		/// <summary>
		/// Base properties are written first and this fragment's four follow; the scalar writers
		/// also receive the matching default constant.
		/// </summary>
		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			writer.WriteIntProp(c_pidFirstCharIndex, _firstCharIndex, c_DefFirstCharIndex);
			writer.WriteIntProp(c_pidLength, _length, c_DefLength);
			writer.WriteDoubleArrayProp(c_pidTabPositions, _tabPositions);
			writer.WriteDoubleProp(c_pidLeftIndent, _leftIndent, c_DefLeftIdent);
		}

		/// <summary>
		/// Each id this class owns sets the matching field; any other id goes to the base so
		/// inherited properties still load.
		/// </summary>
		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch(reader.PropId)
			{
				case c_pidFirstCharIndex:
					_firstCharIndex = reader.ReadInt();
					break;
				case c_pidLength:
					_length = reader.ReadInt();
					break;
				case c_pidTabPositions:
					_tabPositions = reader.ReadDoubleArray();
					break;
				case c_pidLeftIndent:
					_leftIndent = reader.ReadDouble();
					break;
				default:
					base.NS_DeserializeProp(reader);
					break;
			}
		}
		#endregion

		#region Internal Props
		internal int FirstCharIndex
		{
			get { return _firstCharIndex; }
			set { _firstCharIndex = value; }
		}

		internal int Length
		{
			get { return _length; }
			set { _length = value; }
		}

		/// <summary>
		/// Exclusive end of the slice in the owner's text: first 10 with length 5 gives 15, while
		/// length -1 gives the owner's whole TextLength.
		/// </summary>
		internal int LastCharIndex
		{
			get 
			{
				if (_length == -1)
					return RenderObject.TextLength;
				return _firstCharIndex + _length;
			}
		}
		
		internal bool IsNewParagraph
		{
			get { return this.GetFlag(c_flgIsNewParagraph); }
			set { SetFlag(c_flgIsNewParagraph, value); }
		}

		internal bool IsLinesVertical
		{
			get { return this.GetFlag(c_flgIsLinesVertical); }
			set 
			{ 
				// Also marking the value as calculated means an explicitly assigned direction is
				// not overwritten by the angle-based rule on the next draw.
				SetFlag(c_flgIsLinesVertical, value);
				SetFlag(c_flgIsLinesVerticalCalculated, true); //resolved autonomous
			}
		}

		internal bool IsLinesVerticalCalculated
		{
			get { return this.GetFlag(c_flgIsLinesVerticalCalculated); }
			set { SetFlag(c_flgIsLinesVerticalCalculated, value); }
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Abstract member for building C1Text.
		/// Overidden in RenderText and RenderField;
		/// </summary>
		internal abstract void InternalBuildC1Text(C1TextBase c1Text, bool drawing);

		internal RenderTextFragmentBase() 
		{}

		internal RenderTextFragmentBase(RenderObject ro) : base(ro)
		{}

		#endregion
		
		#region Overriden BaseSite members
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override SplitParams CreateSplitParams()
		{
			return new TextSplitParams();
		}

        /// <summary>
        /// All three auto-size overrides replace the ref result with the text measurement from
        /// TextUtils rather than adjusting the incoming value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoHeight(double width, ref double height)
		{
			height = TextUtils.GetContentAutoHeight(this, width);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoWidth(double height, ref double width)
		{
			width = TextUtils.GetContentAutoWidth(this, height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoSize(ref double width, ref double height)
		{
			TextUtils.GetContentAutoSize(this, ref width, ref height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveChildrenLayout(LengthBase width, LengthBase height)
		{
			base.ResolveChildrenLayout(width, height);
			TextUtils.CheckTextPropsResolved(this);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
		{
			// Same renderer test as BuildC1Text: GDI+ rendering, or GDI unavailable, gives no
			// flags, otherwise UseOldScaling; ContentIsEmpty is added whenever the owner has no
			// text. Keep the two tests in step.
			DrawingFlagsEnum res = Document.UseGdiPlusTextRendering || !C1TextBase.IsGdiTextAvailable ? DrawingFlagsEnum.None : DrawingFlagsEnum.UseOldScaling;
			if (!RenderObject.HasText)
				res |= DrawingFlagsEnum.ContentIsEmpty;
			return res;
		}
      
        /// <summary>
        /// Runs once until the calculated flag is cleared: the real text angle is converted from
        /// degrees to radians and lines count as vertical when |cos| &gt;= |sin|. At 0 degrees cos
        /// is 1, so the flag is true; at 90 degrees sin dominates, so it is false; at 45 degrees
        /// the tie resolves to true.
        /// </summary>
        private void EnsureIsLinesVerticalResolved()
		{
			if (IsLinesVerticalCalculated)
				return;
			double angle = C1TextBase.GetRealTextAngle(
				RenderObject.Style.GetTextAngle(this),
				RenderObject.IsVerticalText()) * Math.PI / 180;
			IsLinesVertical = Math.Abs(Math.Cos(angle)) >= Math.Abs(Math.Sin(angle));
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalDraw(GraphicsUtils.GdiDc dc, DrawParams drawParams)
		{
			// Resolves IsLinesVertical, which BuildC1Text turns into LinesDirection, before any
			// drawing reads it; the Graphics overload below does the same.
			EnsureIsLinesVerticalResolved();
			TextUtils.Draw((RenderFragment)this, dc, drawParams.ContentClip, drawParams.DrawInnerPx, drawParams.WriteMetafileComments);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalDraw(Graphics graphics, DrawParams drawParams)
		{
			EnsureIsLinesVerticalResolved();
			TextUtils.Draw((RenderFragment)this, graphics, drawParams.ContentClip, drawParams.DrawInnerPx, drawParams.WriteMetafileComments);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool FindVertSplitPosContent(SplitParams p)
		{
			// The content-based split is used only when TextUtils decides this text splits by
			// content; otherwise the generic base search applies. The horizontal variant follows
			// the same rule.
			if (TextUtils.IsSplitVertByContent(this))
				return TextUtils.FindVertSplitPosContent(this, p);
			return base.FindVertSplitPosContent(p);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool FindHorzSplitPosContent(SplitParams p)
		{
			if (TextUtils.IsSplitHorzByContent(this))
				return TextUtils.FindHorzSplitPosContent(this, p);
			return base.FindHorzSplitPosContent(p);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void SplitHorzContent(RenderFragment newFragment, SplitParams p)
		{
			TextUtils.SplitHorzContent(this, newFragment, p);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void SplitVertContent(RenderFragment newFragment, SplitParams p)
		{
			TextUtils.SplitVertContent(this, newFragment, p); 
		}
		#endregion

		#region Public Methods and Props
		/// <summary>
		/// Chooses C1GdiPlusText or C1Text by the same test as GetDrawingFlags. The fragment starts
		/// a paragraph when the owner has no first fragment, when it is that first fragment, or
		/// when its own flag is set. Last-line justification is forced whenever Length is explicit.
		/// </summary>
		internal C1TextBase BuildC1Text(bool drawing)
		{
			C1TextBase c1Text;
			if (Document.UseGdiPlusTextRendering || !C1TextBase.IsGdiTextAvailable)
				c1Text = new C1GdiPlusText();
			else
				c1Text = new C1Text();
			c1Text.Style = RenderObject.Style;
			c1Text.Context = this;
			c1Text.VerticalText = RenderObject.IsVerticalText();
			c1Text.HorzAlign = RenderObject.Style.GetTextAlignHorz(this);
			c1Text.VertAlign = RenderObject.Style.GetTextAlignVert(this);
			c1Text.LinesDirection = IsLinesVertical ? C1TextBase.LinesDirectionEnum.Vertical : C1TextBase.LinesDirectionEnum.Horizontal;
			c1Text.IsNewParagraph = RenderObject.FirstFragment == null || RenderObject.FirstFragment == this || IsNewParagraph;
			c1Text.TextIndent = _leftIndent;
			c1Text.ForceJustifyOfLastLine = _length != c_DefLength;

			if (RenderObject.HasTabPositions)
			{
				// Alignment and fill character come from the owner's tab definitions, while the
				// position comes from this fragment's array at the same index.
				for (int i = 0; i < RenderObject.TabPositions.Count; i++)
					c1Text.TabPositions.Add(new C1TextBase.TabPosition(_tabPositions[i], RenderObject.TabPositions[i].Alignment, RenderObject.TabPositions[i].FillChar));
			}

			// The subclass adds its content only after every shared setting has been applied.
			InternalBuildC1Text(c1Text, drawing);
			return c1Text;
		}

		/// <summary>
		/// Builds a text object that is not meant for drawing and measures it against the inner
		/// draw width and height. The caller owns the result: the public methods dispose it, and
		/// AddHyperlinkInfo keeps it in the caller's dictionary.
		/// </summary>
		internal C1TextBase PrepareForGetCharMethods()
		{
			C1TextBase c1Text = BuildC1Text(false);
			c1Text.Measure(Document, DrawInnerWidth, DrawInnerHeight, false, false);
			return c1Text;
		}
		
		/// <summary>
		/// Character regions come back relative to the text. They are shifted by the DrawInner
		/// offset and clipped to the rectangle from (0,0) to InnerWidth by InnerHeight. A null
		/// region from the text object is passed through as null.
		/// </summary>
		internal Region GetCharRangeRegion(C1TextBase c1Text, int startCharIndex, int length)
		{
			Region region = c1Text.GetCharsRegion(startCharIndex, length);
			if (region == null)
				return null;
			region.Translate((float)DrawInner.Left, (float)DrawInner.Top);
			region.Intersect(new RectangleF(0, 0, (float)InnerWidth, (float)InnerHeight));
			return region;
		}
		
		internal void AddHyperlinkInfo(
			C1HyperlinkInfoCollection hyperlinks, Dictionary<RenderFragment, C1TextBase> c1Texts, 
			C1Hyperlink hyperlink, C1LinkTarget linkTarget, 
			int hyperlinkFirstCharIndex, int hyperlinkLength)
		{
			// Returns at once when the hyperlink range [first, first+length) misses this
			// fragment's [FirstCharIndex, LastCharIndex). Otherwise every fragment of the owner is
			// visited, so one info collects the link's areas across pages.
			if (hyperlinkFirstCharIndex >= LastCharIndex ||
				hyperlinkFirstCharIndex + hyperlinkLength <= _firstCharIndex)
				return;
			C1HyperlinkInfo ret = new C1HyperlinkInfo(hyperlink, linkTarget);
			foreach (RenderTextFragmentBase rtf in RenderObject.Fragments)
			{
				int lastCharIndex = rtf.LastCharIndex;
				if (hyperlinkFirstCharIndex < lastCharIndex && 
					hyperlinkFirstCharIndex + hyperlinkLength > rtf.FirstCharIndex)
				{
					// Converts to indices relative to the fragment: a link at 8 of length 12
					// against a fragment covering 10 to 15 gives start max(0, -2) = 0 and end
					// min(10, 5) = 5, so 5 characters.
					int startCharIndex = Math.Max(0, hyperlinkFirstCharIndex - rtf.FirstCharIndex);
                    int endCharIndex = Math.Min(hyperlinkFirstCharIndex + hyperlinkLength - rtf.FirstCharIndex, lastCharIndex - rtf.FirstCharIndex);
					C1TextBase c1Text;
					// Measured texts are cached per fragment in the caller's dictionary, so later
					// links in the same fragment reuse them.
					if (!c1Texts.TryGetValue(rtf, out c1Text))
					{
						c1Text = rtf.PrepareForGetCharMethods();
						c1Texts.Add(rtf, c1Text);
					}
					Region rgn = rtf.GetCharRangeRegion(c1Text, startCharIndex, endCharIndex - startCharIndex);
					if (rgn != null)
					{
						C1HyperlinkInfo.Area area = new C1HyperlinkInfo.Area(rtf.PageArea.Page.Index, rgn);
						// The region is moved out to page coordinates by adding the bounds and
						// inner offset of that fragment and every ancestor in turn.
						RenderFragment parent = rtf;
						do
						{
							area.Region.Translate(
								(float)(parent.Bounds.Left + parent.InnerLeft),
								(float)(parent.Bounds.Top + parent.InnerTop));
							parent = parent.Parent;
						} while (parent != null);
						ret.Areas.Add(area);
					}
				}
			}
			// A link is reported only when at least one fragment produced a non-empty region for
			// it.
			if (ret.Areas.Count > 0)
				hyperlinks.Add(ret);
		}

		/// <summary>
		/// Hit-tests pt against this fragment's share of the link. The measured text is created on
		/// first need and returned through the ref parameter for the caller to reuse. On a hit,
		/// areas are gathered from every overlapping fragment of the owner.
		/// </summary>
		internal C1HyperlinkInfo CheckHyperlink(PointD pt, C1Hyperlink hyperlink, int hyperlinkFirstCharIndex, int hyperlinkLength, ref C1TextBase c1Text)
		{
			if (hyperlinkFirstCharIndex >= LastCharIndex ||
				_firstCharIndex >= hyperlinkFirstCharIndex + hyperlinkLength)
				return null;

			if (c1Text == null)
				c1Text = PrepareForGetCharMethods();
			
			int startCharIndex = Math.Max(hyperlinkFirstCharIndex, _firstCharIndex);
			int endCharIndex = Math.Min(hyperlinkFirstCharIndex + hyperlinkLength, LastCharIndex);
			Region region = c1Text.GetCharsRegion(startCharIndex, endCharIndex - startCharIndex);
			if (region != null)
			{
				// The hit-test region is disposed in the finally block whether or not the point
				// falls inside it. The per-fragment areas use separate regions, each from the
				// public GetCharRangeRegion, which measures its own text.
				try
				{
					if (region.IsVisible(pt.ToPointF()))
					{
						C1LinkTarget lt = this.RenderObject.GetLinkTarget(this);
						C1HyperlinkInfo ret = new C1HyperlinkInfo(hyperlink, lt);
						foreach (RenderTextFragmentBase rtf in RenderObject.Fragments)
						{
							if (hyperlinkFirstCharIndex < rtf.LastCharIndex && hyperlinkFirstCharIndex + hyperlinkLength > rtf.FirstCharIndex)
							{
								startCharIndex = Math.Max(hyperlinkFirstCharIndex, rtf.FirstCharIndex);
								endCharIndex = Math.Min(hyperlinkFirstCharIndex + hyperlinkLength, rtf.LastCharIndex);
								Region rgn = rtf.GetCharRangeRegion(startCharIndex, endCharIndex - startCharIndex);
								if (rgn != null)
								{
									ret.Areas.Add(new C1HyperlinkInfo.Area(rtf.PageArea.Page.Index, rgn));
								}
							}
						}
						return ret;
					}
				}
				finally
				{
					region.Dispose();
				}
			}
			return null;
		}
		
		/// <summary>
		/// Gets a <see cref="RectangleD"/> structure that bounds the character
		/// at the given index in <b>Text</b> property of the source <see cref="RenderText"/> fragment.
		/// </summary>
		/// <param name="charIndex">Index of the character in <b>Text</b> property of the source <see cref="RenderText"/> fragment.</param>
		/// <returns><see cref="RectangleD"/> structure that bounds the given character.</returns>
		public RectangleD GetCharRect(int charIndex)
		{
			// Each call builds, measures and disposes its own text object, so repeated queries pay
			// the full measurement each time. The rectangle is shifted into fragment coordinates
			// by the DrawInner offset.
			using (C1TextBase c1Text = this.PrepareForGetCharMethods())
			{
				int prevLiesWithin;
				RectangleD ret = c1Text.GetCharRect(charIndex, out prevLiesWithin);
				ret.Offset(DrawInner.Left, DrawInner.Top);
				return ret;
			}
		}

		/// <summary>
		/// Gets PointD-coordinates of character at the given index in <b>Text</b> property of the source <see cref="RenderText"/> fragment.
		/// </summary>
		/// <param name="charIndex">Index of the character in <b>Text</b> property of the source <see cref="RenderText"/> fragment.</param>
		/// <returns>An <see cref="System.Array"/> of <see cref="PointD"/>.</returns>
		public PointD[] GetCharPoints(int charIndex)
		{
			using (C1TextBase c1Text = this.PrepareForGetCharMethods())
			{
				PointD[] ret = c1Text.GetCharPoints(charIndex);
				// A null result is returned as is; otherwise every point is shifted by the
				// DrawInner offset.
				if (ret == null)
					return null;
				for (int i = 0; i < ret.Length; i++)
				{
					ret[i].Offset(DrawInner.Left, DrawInner.Top);
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets a <see cref="RectangleD"/>-structures array diveded by lines that bounds the selected characters.
		/// </summary>
		/// <param name="startCharIndex">Index of the first character of the text.</param>
		/// <param name="length">Count of characters of the text.</param>
		/// <returns>An <see cref="System.Array"/> of <see cref="RectangleD"/>.</returns>
		public RectangleD[] GetCharRangeRects(int startCharIndex, int length)
		{
			using (C1TextBase c1Text = this.PrepareForGetCharMethods())
			{
				RectangleD[] ret = c1Text.GetCharRangeRects(startCharIndex, length);
				// A null result is returned as is; otherwise each line rectangle is shifted by the
				// DrawInner offset.
				if (ret == null)
					return null;
				for (int i = 0; i < ret.Length; i++)
				{
					ret[i].Offset(DrawInner.Left, DrawInner.Top);
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets a <see cref="Region"/> that bounds the selected characters.
		/// </summary>
		/// <param name="startCharIndex">Index of the first character of the text.</param>
		/// <param name="length">Count of characters of the text.</param>
		/// <returns><see cref="Region"/> that bounds the selected characters.</returns>
		public Region GetCharRangeRegion(int startCharIndex, int length)
		{
			using (C1TextBase c1Text = this.PrepareForGetCharMethods())
			{
				return GetCharRangeRegion(c1Text, startCharIndex, length);
			}
		}
		#endregion

		#region Overriden BaseSite members
        [EditorBrowsable(EditorBrowsableState.Never)]
		public override void AssignFrom(RenderFragment source)
		{
			base.AssignFrom(source);

			// Text fields are copied only from another text fragment. Tab positions are cloned so
			// the two fragments never share one array, and an empty array becomes null.
			RenderTextFragmentBase rtf = source as RenderTextFragmentBase;
			if (rtf != null)
			{
				_firstCharIndex = rtf._firstCharIndex;
				_length = rtf._length;
				if (rtf._tabPositions == null || rtf._tabPositions.Length == 0)
					_tabPositions = null;
				else
					_tabPositions = (double[])rtf._tabPositions.Clone();
				_leftIndent = rtf._leftIndent;
			}
		}
        
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetAnchorRect(C1Anchor anchor, ref RectangleD anchorRect, ref bool anchorVisible)
		{
			C1AnchorText anchorText = anchor as C1AnchorText;
			if (anchorText != null)
			{
				// The anchor is visible only when its position lies within this fragment's slice.
				// The loop walks back from the anchor's index relative to the fragment until a
				// character yields points; each step measures a new text object.
				anchorVisible = anchorText.Position >= _firstCharIndex && anchorText.Position < LastCharIndex;
				if (anchorVisible)
				{
					for (int i = anchorText.Position - _firstCharIndex; i >= 0; i--)
					{
						PointD[] charPoints = GetCharPoints(i);
						if (charPoints != null && charPoints.Length > 0)
						{
							anchorRect = new RectangleD(charPoints[0].X, charPoints[0].Y, 1, 1);
							return;
						}
					}
					// When no character at or before the anchor yields points, the anchor falls
					// back to the fragment's top-left corner.
					anchorVisible = true;
					anchorRect = new RectangleD(Bounds.Left, Bounds.Top, 1, 1);
				}
				return;
			}
			base.GetAnchorRect(anchor, ref anchorRect, ref anchorVisible);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetHyperlinks(C1HyperlinkInfoCollection hyperlinks)
		{
			// Hyperlinks are gathered from child fragments only; text links are produced
			// separately through AddHyperlinkInfo and CheckHyperlink.
			if (HasChildren)
			{
				foreach (object o in base.Children)
				{
					RenderFragment rf = o as RenderFragment;
					rf.GetHyperlinks(hyperlinks);
				}
			}
		}
		#endregion

		#region RenderObject
		public RenderTextBase RenderObject
		{
			// Narrows the base owner to RenderTextBase; an owner of any other type makes this cast
			// throw InvalidCastException.
			get { return (RenderTextBase)base.RenderObject; }
		}
		#endregion

		#region IRenderTextFragment

		bool IRenderTextFragment.VerticalText
		{
			get { return RenderObject.IsVerticalText(); }
		}

        /// <summary>
        /// Lets callers that hold the interface reach the inherited generic split, bypassing the
        /// overrides above that forward to TextUtils.
        /// </summary>
        void IRenderTextFragment.BaseSplitHorzContent(RenderFragment newFragment, SplitParams p)
		{
			base.SplitHorzContent(newFragment, p);
		}

	    void IRenderTextFragment.BaseSplitVertContent(RenderFragment newFragment, SplitParams p)
		{
			base.SplitVertContent(newFragment, p);
		}

		C1TextBase IRenderTextFragment.BuildC1Text(bool drawing)
		{
			return BuildC1Text(drawing);
		}

		int IRenderTextFragment.FirstCharIndex
		{
			get { return _firstCharIndex; }
			set { _firstCharIndex = value; }
		}

		int IRenderTextFragment.Length
		{
			get { return _length; }
			set { _length = value; }
		}

		bool IRenderTextFragment.IsLinesVertical
		{
			get { return IsLinesVertical; }
			// Goes through the property so that setting it also marks the direction as calculated.
			set { IsLinesVertical = value; }
		}

		bool IRenderTextFragment.IsNewParagraph
		{
			get { return IsNewParagraph; }
			set { IsNewParagraph = value; }
		}

		double IRenderTextFragment.LeftIndent
		{
			get { return _leftIndent; }
			set { _leftIndent = value; }
		}

		double[] IRenderTextFragment.TabPositions
		{
			get { return _tabPositions; }
			set { _tabPositions = value; }
		}

		#endregion


	}
}
