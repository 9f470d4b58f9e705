using System;
using System.Drawing;
using System.Text;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using C1.FenleVel.DataBinding;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;
using C1.FenleVel.Util;
using System.Drawing.Drawing2D;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents the page used for presenting a document that contains the contents
	/// of a page.
	/// </summary>
	[C1ClassSerialization(true)]
	public class C1Page : IOwnedCollectionItem, ICollectionOwner, IDocumentLocation, IScriptContext, IC1NativeSerializable, IComparable
	{
		#region Serialization

		[C1ParentReference]
		private C1PageCollection _owner;
		[XmlAttribute("X")]
		private int _x;
		[XmlAttribute("Y")]
		private int _y;
		[XmlAttribute("PageNo")]
		private int _pageNo;
		[XmlAttribute("PageCount")]
		private int _pageCount;
		[XmlElement("PageSettings")]
		private C1PageSettings _pageSettings;
		[XmlElement("Fragments")]
		[C1CollectionSerialization(false, true)]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private RenderFragmentCollection _fragments;
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		[XmlElement("ResolvedPage")]
		[C1ReferenceDest]
		private ResolvedPage _resolvedPage;
		private PageResolvedInfo _resolvedInfo;

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		private const int c_pidX = 1;
		private const int c_pidY = 2;
		private const int c_pidPageNo = 3;
		private const int c_pidPageCount = 4;
		private const int c_pidPageSettings = 5;
		private const int c_pidFragments = 6;
		private const int c_pidResolvedPage = 7;

		/// <summary>
		/// Default constructor (needed for serialization/deserialization).
		/// </summary>
		internal C1Page()
		{
			_pageSettings = new C1PageSettings();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="x">X coordinate of the page.</param>
		/// <param name="y">Y coordinate of the page.</param>
		/// <param name="pageSettings">The page setting of the created page.</param>
		internal C1Page(int x, int y, C1PageSettings pageSettings, int pageNo, int pageCount)
		{
			_pageSettings = new C1PageSettings();
			_pageSettings.AssignFrom(pageSettings);
			_x = x;
			_y = y;
			_pageNo = pageNo;
			_pageCount = pageCount;
		}

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteIntProp(c_pidX, _x);
			writer.WriteIntProp(c_pidY, _y);
			writer.WriteIntProp(c_pidPageNo, _pageNo);
			writer.WriteIntProp(c_pidPageCount, _pageCount);
			writer.WriteObjectPropIfNotNull(c_pidPageSettings, _pageSettings, false, false);
			writer.WriteObjectPropIfNotNull(c_pidResolvedPage, _resolvedPage, true, false);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			_owner = (C1PageCollection)reader.Serializer.ParentObject;
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidX: _x = reader.ReadInt(); break;
				case c_pidY: _y = reader.ReadInt(); break;
				case c_pidPageNo: _pageNo = reader.ReadInt(); break;
				case c_pidPageCount: _pageCount = reader.ReadInt(); break;
				case c_pidPageSettings: reader.ReadObject(_pageSettings, null, null); break;
				case c_pidResolvedPage:
					_resolvedPage = (ResolvedPage)reader.ReadObject(_resolvedPage, null, typeof(ResolvedPage));
					break;
			}
		}

		#endregion

		#region Page methods

		/// <summary>
		/// Writes outline information to the metafile stream.
		/// </summary>
		/// <param name="outlines">Collection of outlines to write.</param>
		/// <param name="graphics">Graphics object for Dpi values.</param>
		/// <param name="level">Search level.</param>
		private void WriteOutlines(OutlineNodeCollection outlines, Graphics graphics, int level)
		{
			foreach (OutlineNode on in outlines)
			{
				if (on.LinkTarget != null)
				{
					DocumentLocation dl = on.LinkTarget.GetDocumentLocation(-1, this.Document);
					if (dl != null && dl.PageIndex == this.Index)
					{
						// store link location information
						string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "%PDFHdr|{0}|{1}", level, on.Caption);
						// Converts the target bounds from document units to device pixels at the
						// surface's DPI, then rounds to whole pixels.
						Rectangle r = Utils.Round(Utils.ConvertUnits(dl.Bounds, dl.Units, UnitTypeEnum.Pixel, dl.Dpi, dl.Dpi, graphics.DpiX, graphics.DpiY));
						using (MemoryStream ms = new MemoryStream())
						{
							using (BinaryWriter bw = new BinaryWriter(ms))
							{
								// Comment layout: marker, left, top, right, bottom, character
								// count of the text, then the text as UTF-16 bytes.
								bw.Write((uint)0x88880001);
								bw.Write(r.X);
								bw.Write(r.Y);
								bw.Write(r.Right);
								bw.Write(r.Bottom);
								// Counts characters, not bytes; the UTF-16 payload that follows is
								// twice this length.
								bw.Write((uint)text.Length);
								bw.Write(Encoding.Unicode.GetBytes(text));
								bw.Close();
								graphics.AddMetafileComment(ms.ToArray());
							}
						}
					}

					// process children
					if (on.HasChildren)
					{
						// Nesting depth increases by one per level, starting from the level passed
						// in by the caller.
						WriteOutlines(on.Children, graphics, level + 1);
					}
				}
			}
		}

		/// <summary>
		/// Finds the input button (RenderInputButton) whose AcceptButton
		/// property is set, i.e. the default button control.
		/// </summary>
		/// <param name="fragments">Collection of fragments to search.</param>
		/// <returns>Reference to an input fragment.</returns>
		private RenderInputButton GetAcceptButton(RenderFragmentCollection fragments)
		{
			// Search for the AcceptButton which is the tag for a default button control.
			foreach (RenderFragment rf in fragments)
			{
				object
					ro = rf.RenderObject as RenderInputButton;
				if (ro != null && ((RenderInputButton)ro).AcceptButton)
					return (RenderInputButton)ro;
				if (rf.HasChildren)
				{
					ro = GetAcceptButton(rf.Children);
					if (ro != null)
						return (RenderInputButton)ro;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches for input fragments.
		/// </summary>
		/// <param name="fragments">Collection of fragments to search.</param>
		/// <param name="list">ArrayList of fragments.</param>
		private void GetInputFragments(RenderFragmentCollection fragments, ArrayList list)
		{
			foreach (RenderFragment rf in fragments)
			{
				if (rf is RenderInputFragment)
					list.Add(rf);

				if (rf.HasChildren)
					GetInputFragments(rf.Children, list);
			}
		}

		private void ProcessDocumentTitle(DocumentTitle documentTitle, RenderFragment titleFragment)
		{
			if (titleFragment == null)
				return;

			PageAreaBase partPageArea = documentTitle.GetPagePart(this);
			FragmentResolvedInfo fragmentResolvedInfo = titleFragment.RenderObject.ResolvedInfo;
			// Stretches the header or footer fragment over the whole page part before resolving
			// it.
			fragmentResolvedInfo.SetLeftTop(partPageArea, partPageArea.Bounds.Left, partPageArea.Bounds.Top);
			fragmentResolvedInfo.SetRightBottom(partPageArea, partPageArea.Bounds.Right, partPageArea.Bounds.Bottom);
			fragmentResolvedInfo.Width = partPageArea.Bounds.Width;
			fragmentResolvedInfo.Height = partPageArea.Bounds.Height;

			// The title must know the current page before Resolve so page-dependent content comes
			// out for this page.
			documentTitle.CurrentPage = this.ResolvedPage;
			titleFragment.Resolve();
		}

		private void ProcessDocumentLayer(DocumentLayer documentLayer)
		{
			if (documentLayer.Content == null)
				return;

			RenderFragment rootFragment = documentLayer.BuildFragmentOfContent();
			// Sets the current page before resolving so the layer's content is built for this
			// page.
			documentLayer.CurrentPage = this.ResolvedPage;
			rootFragment.Resolve();
		}

		private DocHandlerBase DocHandler
		{
			get
			{
				if (this.Document != null)
					return this.Document.DocHandler;
				return null;
			}
		}
		#endregion

		#region Internal methods
		internal void ClearTemporaryInfo()
		{
			if (_resolvedPage != null)
				_resolvedPage.ClearTemporaryInfo();
		}

		internal void Resolve()
		{
			// Reuses an existing resolved page and creates one only on first resolve.
			if (_resolvedPage == null)
				_resolvedPage = new ResolvedPage(this);

			RenderFragment titleFragment, footerFragment;
			_resolvedPage.Resolve(out titleFragment, out footerFragment);
			// Header and footer are processed after the page body resolves, because the body
			// resolve is what yields their fragments.
			ProcessDocumentTitle(this.Document.Header, titleFragment);
			ProcessDocumentTitle(this.Document.Footer, footerFragment);
			this.ProcessDocumentLayer(this.Document.WaterMark);
			this.ProcessDocumentLayer(this.Document.Overlay);
		}

		internal void PrepareForReresolving(C1PageSettings pageSettings)
		{
			// Drops the resolved state; detaching the fragments from their render objects before
			// discarding the list keeps objects from pointing at fragments that no longer belong
			// to a page.
			_resolvedPage = null;
			if (pageSettings != null)
				_pageSettings.AssignFrom(pageSettings);
			if (this.HasFragments)
			{
				foreach (RenderFragment rf in this._fragments)
					rf.DetachFromRenderObject();
			}
			this._fragments = null;
		}
		#endregion

		#region C1.FenleVel.C1Page, properties and methods

		/// <summary>
		/// Gets the property value which is usually based on _pageNo (field of this page),
		/// but not calling Document.DocHandler.GetPageNo in order to
		/// prevent any recursion.
		/// </summary>
		internal int PageNoInt
		{
			get
			{
				return _pageNo;
			}
			set
			{
				_pageNo = value;
			}
		}

		/// <summary>
		/// Gets the property value which is usually based on _pageCount (field of this page),
		/// but not calling Document.DocHandler.GetPageCount in order to
		/// prevent any recursion.
		/// </summary>
		internal int PageCountInt
		{
			get
			{
				return _pageCount;
			}
			set
			{
				_pageCount = value;
			}
		}

		/// <summary>
		/// Unique ID of the page.
		/// </summary>
		/// <remarks>Based on the values of <see name="X"/> and <see name="Y"/>.</remarks>
		public long ID
		{
			get
			{
				// Y goes in the high 32 bits and X in the low bits, e.g. X=3, Y=2 gives
				// 0x0000000200000003.
				return ((long)_y << 32) + _x;
			}
		}
		/// <overload>
		/// Draws the page.
		/// </overload>
		/// <summary>
		/// Draws the page.
		/// </summary>
		/// <param name="graphics">Graphics device to draw on.</param>
		/// <param name="pdp">Parameters used for drawing page.</param>
		public void Draw(Graphics graphics, PageDrawParams pdp)
		{
			if (!this.HasFragments)
				return;

			// Fragment bounds are converted to pixels below, so the surface must measure in pixels
			// too.
			graphics.PageUnit = GraphicsUnit.Pixel;
			foreach (RenderFragment rf in this._fragments)
			{
				Rectangle clipRectangle;
				// With page clipping each fragment is clipped to its own page area; otherwise the
				// whole page, margins included, is the clip.
				if (Document.ClipPage)
					clipRectangle = Document.FromRU(rf.PageArea.Bounds, graphics.DpiX, graphics.DpiY, false);
				else
					clipRectangle = Document.FromRU(new RectangleD(0, 0, this.ResolvedPage.FullWidth, this.ResolvedPage.FullHeight), graphics.DpiX, graphics.DpiY, false);

				rf.Draw(graphics, Document.FromRU(rf.Bounds, graphics.DpiX, graphics.DpiY, false), clipRectangle, true, pdp);
			}
			if (pdp.WriteMetafileComments)
			{
				// Outline comments are optional; any failure while writing them is swallowed so
				// the drawn page is still returned.
				try
				{
					WriteOutlines(this.Document.Outlines, graphics, 1);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Draws the page.
		/// </summary>
		/// <param name="graphics">Graphics device to draw on.</param>
		/// <param name="renderInputControls">Whether to render input controls.</param>
		/// <param name="writeMetafileComments">Whether to write metafile comments (outlines).</param>
		public void Draw(Graphics graphics, bool renderInputControls, bool writeMetafileComments)
		{
			PageDrawParams pdp = new PageDrawParams();
			pdp.RenderInputControls = renderInputControls;
			pdp.WriteMetafileComments = writeMetafileComments;
			this.Draw(graphics, pdp);
		}

		/// <summary>
		/// Draws the page.
		/// </summary>
		/// <remarks>Writes metafile comments (outlines).</remarks>
		/// <param name="graphics">Graphics device to draw on.</param>
		/// <param name="renderInputControls">Whether to render input controls.</param>
		public void Draw(Graphics graphics, bool renderInputControls)
		{
			this.Draw(graphics, renderInputControls, true);
		}

		/// <overload>
		/// Gets the page as an equivalent metafile.
		/// </overload>
		/// <summary>
		/// Gets the page as an equivalent metafile.
		/// </summary>
		/// <returns>Metafile.</returns>
		public Metafile AsMetafile()
		{
			return this.AsMetafile(this.Document.EmfType, true);
		}
		/// <summary>
		/// Gets the page as an equivalent metafile.
		/// </summary>
		/// <param name="renderInputControls">Whether input controls shall be drawn.</param>
		/// <returns>Metafile.</returns>
		public Metafile AsMetafile(bool renderInputControls)
		{
			return this.AsMetafile(this.Document.CreationGraphics, this.Document.EmfType, true, renderInputControls);
		}
		/// <summary>
		/// Gets the page as an equivalent metafile.
		/// </summary>
		/// <param name="emfType">EMF type of the metafile.</param>
		/// <param name="whiten">Whether rectangle shall be whitened before drawing the contents.</param>
		/// <returns>Metafile.</returns>
		public Metafile AsMetafile(EmfType emfType, bool whiten)
		{
			return this.AsMetafile(this.Document.CreationGraphics, emfType, whiten, true);
		}
		/// <summary>
		/// Gets the page as an equivalent metafile.
		/// </summary>
		/// <param name="referenceGraphics">Graphics object for DPI values. May be null.</param>
		/// <param name="emfType">EMF type of the metafile.</param>
		/// <param name="whiten">Whether rectangle shall be whitened before drawing the contents.</param>
		/// <param name="renderInputControls">Whether input controls shall be drawn.</param>
		/// <returns>Metafile.</returns>
		public Metafile AsMetafile(Graphics referenceGraphics, EmfType emfType, bool whiten, bool renderInputControls)
		{
			return this.AsMetafile(referenceGraphics, emfType, whiten, renderInputControls, SmoothingMode.Default);
		}
		/// <summary>
		/// Gets the page as an equivalent metafile.
		/// </summary>
		/// <param name="referenceGraphics">Graphics object for DPI values. May be null.</param>
		/// <param name="emfType">EMF type of the metafile.</param>
		/// <param name="whiten">Whether rectangle shall be whitened before drawing the contents.</param>
		/// <param name="renderInputControls">Whether input controls shall be drawn.</param>
		/// <param name="smoothingMode">Smoothing mode for displaying the metafile.</param>
		/// <returns>Metafile.</returns>
		public Metafile AsMetafile(Graphics referenceGraphics, EmfType emfType, bool whiten, bool renderInputControls, SmoothingMode smoothingMode)
		{
			PageDrawParams pdp = new PageDrawParams(emfType, whiten, renderInputControls, false, true, smoothingMode);
			return this.AsMetafile(referenceGraphics, pdp);
		}
		/// <summary>
		/// Gets the page as an equivalent metafile.
		/// </summary>
		/// <param name="referenceGraphics">Graphics object for DPI values. May be null.</param>
		/// <param name="pdp">Parameters used for drawing page on the metafile.</param>
		/// <returns>Metafile.</returns>
		public Metafile AsMetafile(Graphics referenceGraphics, PageDrawParams pdp)
		{
			return this.InternalAsMetafile(referenceGraphics, pdp);
		}

		private Metafile InternalAsMetafile(Graphics referenceGraphics, PageDrawParams pdp)
		{
			Metafile mf;
			C1MetafileInfo metafileInfo;
			RectangleF r;

			// Without a reference graphics the screen supplies the DPI and the device context for
			// the metafile.
			using (GraphicsHolder gh = (referenceGraphics == null) ? GraphicsHolder.FromScreen() : GraphicsHolder.FromGraphics(referenceGraphics))
			{

				float dpiX = gh.Graphics.DpiX;
				float dpiY = gh.Graphics.DpiY;

				// The device context is held only while the metafile is created and must be
				// released before drawing into it.
				IntPtr hdc = gh.Graphics.GetHdc();
				try
				{
					// Frame size is the full page in pixels at the reference DPI.
					r = new RectangleF(0, 0,
						(float)Document.FromRU(ResolvedPage.FullWidth, UnitTypeEnum.Pixel, dpiX),
						(float)Document.FromRU(ResolvedPage.FullHeight, UnitTypeEnum.Pixel, dpiY));
					mf = new Metafile(hdc, r, MetafileFrameUnit.Pixel,
						pdp.EmfType ?? Document.EmfType);
					// Records the page size in millimetres and the DPI, noting whether the DPI
					// differs from screen resolution.
					metafileInfo = new C1MetafileInfo(
						(float)Document.FromRU(ResolvedPage.FullWidth, UnitTypeEnum.Mm, dpiX),
						(float)Document.FromRU(ResolvedPage.FullHeight, UnitTypeEnum.Mm, dpiY),
						dpiX,
						dpiY,
						!GraphicsUtils.IsScreenResolution(dpiX, dpiY));
				}
				finally
				{
					gh.Graphics.ReleaseHdc(hdc);
				}
			}

			// Serializes drawing into metafiles across all pages and threads.
			lock (typeof(C1Page))
			{
				using (Graphics gr = Graphics.FromImage(mf))
				{
					// The info comes first in the metafile, ahead of any drawing.
					metafileInfo.WriteToMetafile(gr);

					gr.PageUnit = GraphicsUnit.Pixel;
					if (pdp.Whiten)
						gr.FillRectangle(Brushes.White, r);
					gr.SmoothingMode = pdp.SmoothingMode ?? SmoothingMode.Default;
					Draw(gr, pdp);
				}
			}
			return mf;
		}

		/// <summary>
		/// Returns an <see cref="C1HyperlinkInfo"/> reference indicating the hyperlink
		/// at the specified location.
		/// </summary>
		/// <remarks>
		/// <para>The location is importable for doc handler, but also for several
		/// internal tasks.</para>
		/// <para>The location is specified in page coordinates. This is done due to two
		/// reasons. Firstly, it is difficult to say how doc handler could pass document
		/// coordinates as it should not know the origin. Secondly, it is easier to get
		/// the coordinates of the required location and to call the method of document
		/// object - a one step operation.</para>
		/// </remarks>
		/// <param name="ptPage">Point to check, in page coordinates.</param>
		/// <returns>Reference to an <see cref="C1HyperlinkInfo"/> object.</returns>
		public C1HyperlinkInfo FindHyperlink(PointD ptPage)
		{
			RenderFragment rf;

			rf = this.FindFragment(ptPage);
			if (rf == null)
				return null;
			// Makes the point relative to the fragment's inner area before asking it for a
			// hyperlink.
			return rf.FindHyperlink(new PointD(ptPage.X - rf.Bounds.X - rf.InnerLeft, ptPage.Y - rf.Bounds.Y - rf.InnerTop));
		}

		/// <summary>
		/// Returns a <see cref="RenderFragment"/> reference indicating the fragment
		/// at the specified location.
		/// </summary>
		/// <remarks>The location is in page coordinates.</remarks>
		/// <param name="ptPage">Point to check, in page coordinates.</param>
		/// <returns>The fragment found at the specified location.</returns>
		public RenderFragment FindFragment(PointD ptPage)
		{
			if (!this.HasFragments)
				return null;
			return this.Fragments.FindByPosition(ptPage);
		}

		/// <summary>
		/// Collects and returns all hyperlinks on this page.
		/// </summary>
		/// <returns>Collections of hyperlinks on this page.</returns>
		public C1HyperlinkInfoCollection GetHyperlinks()
		{
			if (!this.HasFragments)
				return null;

			C1HyperlinkInfoCollection result = new C1HyperlinkInfoCollection();
			// Fragments are visited last to first; the result is null rather than empty when no
			// links exist.
			for (int i = _fragments.Count - 1; i >= 0; i--)
				_fragments[i].GetHyperlinks(result);
			return result.Count == 0 ? null : result;
		}

		/// <summary>
		/// Returns an array of <see cref="RenderInputFragment"/>.
		/// </summary>
		/// <param name="sort">Whether the returned array shall be sorted.</param>
		/// <returns>Array of input fragments.</returns>
		public RenderInputFragment[] GetInputFragments(bool sort)
		{
			if (!this.HasFragments)
				return new RenderInputFragment[] { };
			ArrayList arrayList = new ArrayList();

			GetInputFragments(this.Fragments, arrayList);
			if (sort)
				arrayList.Sort(TabOrderComparer.Instance);

			return (RenderInputFragment[])arrayList.ToArray(typeof(RenderInputFragment));
		}

		/// <overload>
		/// Returns position of all words in text lines on the page.
		/// </overload>
		/// <summary>
		/// Returns position of all words in text lines on the page.
		/// </summary>
		/// <param name="targetDpi">Target DPI.</param>
		/// <param name="separators">Word separators.</param>
		/// <returns>List of ungrouped text words.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public List<TextWordsRunInfo> GetTextRunInfos(float targetDpi, char[] separators)
		{
			List<TextWordsRunInfo> result = new List<TextWordsRunInfo>();
			// The Fragments getter creates an empty collection if none exists, so this never fails
			// on a page without fragments.
			foreach (RenderFragment rf in this.Fragments)
				result.AddRange(rf.GetTextRunInfos(targetDpi, true, separators));
			return result;
		}

		/// <overload>
		/// Searches all words in text lines on the page.
		/// </overload>
		/// <summary>
		/// Searches all words in text lines on the page.
		/// </summary>
		/// <param name="text">Text to search.</param>
		/// <param name="matchCase">Whether match case in search.</param>
		/// <param name="targetDpi">Target DPI.</param>
		/// <returns>List of found words.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public List<FoundTextEntry> SearchText(string text, bool matchCase, float targetDpi)
		{
			List<TextLineFragInfo> lineFrags = new List<TextLineFragInfo>();
			foreach (RenderFragment rf in this.Fragments)
				lineFrags.AddRange(rf.GetTextLineFragInfos());

			Dictionary<int, TextLineFragInfo> offsets = new Dictionary<int, TextLineFragInfo>();
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < lineFrags.Count; i++)
			{
				var lineFrag = lineFrags[i];
				// Joins all line pieces into one string and maps each piece's start offset to it,
				// so a match position can be traced back to its line.
				lineFrag.Index = offsets.Count;
				offsets.Add(sb.Length, lineFrag);
				sb.Append(lineFrag.Text);
				// A space stands for the line break unless the piece ends mid-word; e.g. "ab"+"cd"
				// unsplit gives "ab cd ".
				if (!lineFrag.SplitWord) sb.Append(' ');
			}
			string fullText = sb.ToString();

			StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

			List<FoundTextEntry> result = new List<FoundTextEntry>();
			if (string.IsNullOrEmpty(text))
				return result;
			// Stops at the last character, so a one-character match at the very end is not tried.
			for (int i = 0; i < fullText.Length - 1; )
			{
				if ((i = fullText.IndexOf(text, i, cmp)) < 0)
					break;

				int startIndex = -1, lineOffset = -1;
				// Scans backwards for the nearest recorded start offset, which is the line piece
				// holding the match start.
				for (int j = i; j >= 0; j--)
				{
					if (offsets.ContainsKey(j))
					{
						startIndex = offsets[j].Index;
						lineOffset = i - j;
						break;
					}
				}

				// build run
				FoundTextEntry result_i = new FoundTextEntry();
				int len = text.Length;
				// A match may span several line pieces; each contributes one run of up to its
				// remaining length.
				while (len > 0)
				{
					TextLineFragInfo lineFrag = lineFrags[startIndex];
					int l = Math.Min(len, lineFrag.Text.Length - lineOffset);

					RectangleD run = lineFrag.Fragment.GetTextRunPosition(lineFrag.LineIndex, lineFrag.LineFragIndex, lineOffset, l, targetDpi);
					result_i.AddRun(run, lineFrag.Text.Substring(lineOffset, l));
					lineOffset = 0;
					len -= l;

					// Also consumes the joining space that sits between two unsplit pieces.
					if (!lineFrag.SplitWord) len--;
					startIndex++;
				}

				result.Add(result_i);

				// Skips past the whole match, so overlapping matches are not reported.
				i += text.Length;
			}
			return result;
		}

		#endregion

		#region IOwnedCollectionItem Members

		/// <summary>
		/// Gets or sets a reference to the owner collections.
		/// </summary>
		public C1PageCollection Owner
		{
			get
			{
				return _owner;
			}
			internal set
			{
				_owner = value;
			}
		}
		#endregion

		#region C1.FenleVel.C1Page, properties

		/// <summary>
		/// Gets <see cref="C1.FenleVel.RenderInputButton"/> object when this page object
		/// contains the accepting button (Default button) among the input fragments.
		/// </summary>
		public RenderInputButton AcceptButton
		{
			get
			{
				if (!this.HasFragments)
					return null;

				return GetAcceptButton(this.Fragments);
			}
		}

		/// <summary>
		/// Gets or sets the horizontal coordinate of the page in the document's page grid.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public int X
		{
			get
			{
				return _x;
			}
			internal set
			{
				_x = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical coordinate of the page in the document's page grid.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public int Y
		{
			get
			{
				return _y;
			}
			internal set
			{
				_y = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="C1.FenleVel.ResolvedPage" /> instance which is the logical
		/// presentation of the page as to the report's content.
		/// If this property returns null (when the document is not resolved),
		/// use the <see cref="ResolvedInfo"/> property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ResolvedPage ResolvedPage
		{
			get
			{
				return _resolvedPage;
			}
		}

		/// <summary>
		/// Returns the <see cref="C1.FenleVel.PageResolvedInfo"/> information object for this page.
		/// Do not keep this object for the future reference, because the Document rendering mechanism
		/// will dispose it after it is not needed.
		/// </summary>
		public PageResolvedInfo ResolvedInfo
		{
			get
			{
				if (_resolvedInfo == null && _resolvedPage != null)
					_resolvedInfo = new PageResolvedInfo(_resolvedPage);
				return _resolvedInfo;
			}
		}

		/// <summary>
		/// Gets the settings for the page.
		/// </summary>
		public C1PageSettings PageSettings
		{
			get
			{
				return _pageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the page number.
		/// </summary>
		public int PageNo
		{
			get
			{
				// int.MinValue means the handler has no number to give, so the stored number is
				// used instead.
				int i = int.MinValue;
				DocHandlerBase dh = this.DocHandler;
				if (dh != null)
					i = dh.GetPageNo(this);
				if (i != int.MinValue)
					return i;

				return _pageNo;
			}
			set
			{
				// Notifies the document only on a real change.
				if (_pageNo == value)
					return;
				_pageNo = value;
				if (this.Document != null)
					this.Document.OnPageChangedInt(this);
			}
		}

		/// <summary>
		/// Gets or sets the total page count.
		/// </summary>
		public int PageCount
		{
			get
			{
				int i = int.MinValue;
				DocHandlerBase dh = this.DocHandler;
				if (dh != null)
					i = dh.GetPageCount(this);
				if (i != int.MinValue)
					return i;
				return _pageCount;
			}
			set
			{
				if (_pageCount == value)
					return;
				_pageCount = value;
				if (this.Document != null)
					this.Document.OnPageChangedInt(this);
			}
		}

		/// <summary>
		/// Gets a reference to the parent document which is not null for properly
		/// added pages only.
		/// </summary>
		public TelviLor Document
		{
			get
			{
				if (_owner != null)
					return _owner.Document;
				return null;
			}
		}

		/// <summary>
		/// Returns whether the page has any fragments.
		/// </summary>
		public bool HasFragments
		{
			get
			{
				// False both when no collection exists and when it is empty; reading the flag
				// never creates the collection.
				return _fragments != null && _fragments.Count > 0;
			}
		}

		/// <summary>
		/// Gets a collection of fragments in the page.
		/// </summary>
		public RenderFragmentCollection Fragments
		{
			get
			{
				// Created lazily on first access, which also makes HasFragments-guarded code
				// cheaper.
				if (_fragments == null)
					_fragments = new RenderFragmentCollection(this);
				return _fragments;
			}
		}

		/// <summary>
		/// Gets the index of the page within the document's page collection.
		/// </summary>
		public int Index
		{
			get
			{
				if (_owner != null)
					return _owner.IndexOf(this);
				return -1;
			}
		}

		/// <summary>
		/// Gets whether the page is empty (contains only a header, footer, watermark and overlay)
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// Only fragments from the document body count; header, footer, watermark and
				// overlay fragments do not make a page non-empty.
				if (!HasFragments)
					return true;
				foreach (RenderFragment rf in _fragments)
					if (rf.RenderObject.DocumentPart == Document.Body)
						return false;
				return true;
			}
		}
		#endregion

		#region Nested types

		/// <summary>
		/// Orders input fragments top to bottom, then left to right when their tops are equal
		/// within tolerance.
		/// </summary>
		private class TabOrderComparer : IComparer
		{
			#region IComparer Members

			int IComparer.Compare(object x, object y)
			{
				RenderInputFragment f1 = (RenderInputFragment)x;
				RenderInputFragment f2 = (RenderInputFragment)y;

				// Tolerant equality keeps fields on the same visual row ordered by X despite tiny
				// Y differences.
				if (f1.FC.EQ(f1.InnerBoundsOnPage.Y, f2.InnerBoundsOnPage.Y))
					return Math.Sign(f1.InnerBoundsOnPage.X - f2.InnerBoundsOnPage.X);

				return Math.Sign(f1.InnerBoundsOnPage.Y - f2.InnerBoundsOnPage.Y);
			}

			#endregion

			public static TabOrderComparer Instance = new TabOrderComparer();
		}

		#endregion

		#region Implemention of ICollectionOwner

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnClear(object sender)
		{
		}

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnClearComplete(object sender)
		{
		}

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnInsert(object sender, int index, object item)
		{
		}

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
		{
			// Only changes to this page's own fragment list mark the page changed.
			if (sender == this._fragments)
			{
				if (this.Document != null)
					this.Document.OnPageChangedInt(this);
			}
		}

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnRemove(object sender, int index, object item)
		{
		}

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
		{
			if (sender == this._fragments)
			{
				if (this.Document != null)
					this.Document.OnPageChangedInt(this);
			}
		}

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
		{
		}

		/// <summary>
		/// ICollectionOwner method.
		/// </summary>
		void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
		{
			if (sender == this._fragments)
			{
				if (this.Document != null)
					this.Document.OnPageChangedInt(this);
			}
		}
		#endregion

		#region Explicit implemention of IDocumentLocation

		int IDocumentLocation.PageIndex
		{
			get
			{
				// Location data is only meaningful after the page has been resolved.
				if (_resolvedPage == null)
					throw new Exception(Strings.Page.Errors.PageIsNotResolved);
				return this.Index;
			}
		}

		int IDocumentLocation.PageNo
		{
			get
			{
				if (_resolvedPage == null)
					throw new Exception(Strings.Page.Errors.PageIsNotResolved);
				return this.PageNo;
			}
		}

		RectangleD IDocumentLocation.Location
		{
			get
			{
				if (_resolvedPage == null)
					throw new Exception(Strings.Page.Errors.PageIsNotResolved);
				return _resolvedPage.Bounds;
			}
		}

		UnitTypeEnum IDocumentLocation.LocationUnit
		{
			get
			{
				return this.Document.ResolvedUnit;
			}
		}

		float IDocumentLocation.LocationDpi
		{
			get
			{
				return this.Document.CreationDpi;
			}
		}
		#endregion

		#region Explicit implemention of IScriptContext

		TelviLor IScriptContext.Document
		{
			get { return this.Document; }
		}

		C1Page IScriptContext.Page
		{
			get { return this; }
		}

		C1DataBinding IScriptContext.GetActiveDataBinding()
		{
			return null;
		}

		C1Hyperlink IScriptContext.Hyperlink
		{
			get { return null; }
		}

		C1LinkTarget IScriptContext.LinkTarget
		{
			get { return null; }
		}
		#endregion

		#region IC1NativeSerializable Members

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			this.NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			this.NS_Deserialize(reader);
		}
		#endregion

		#region IComparable Members

		int IComparable.CompareTo(object obj)
		{
			if (obj is C1Page)
			{
				C1Page p = (C1Page)obj;
				// Orders by row then column; an object that is not a page is cast to a Point, the
				// form page lookup passes in.
				return Y == p.Y ? X - p.X : Y - p.Y;
			}
			else
			{
				Point p = (Point)obj;
				return Y == p.Y ? X - p.X : Y - p.Y;
			}
		}

		object IOwnedCollectionItem.Owner
		{
			get
			{
				return this._owner;
			}
			set
			{
				this._owner = (C1PageCollection)value;
			}
		}
		#endregion
	}
}
