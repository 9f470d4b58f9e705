/*
 * Lets a document's page header, footer, watermark and overlay each be laid out as one content
 * object per page. DocumentPart holds the owning document plus transient resolving state (a
 * resolving stack and the current resolved page), which ClearTemporaryInfo drops. Each subclass
 * takes its content from the document's current page layout and names the page area it occupies.
 * BuildFragmentOfContent produces the content's main fragment; AcceptFragment prepares it and
 * hands it to PutFragment, which recurses through child fragments to fix their page positions. To
 * the render tree the part looks like a parentless container whose only possible child is that
 * content.
 */
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	/// <summary>
	/// Provides base functionality for <see cref="DocumentTitle"/> and <see cref="DocumentLayer"/> classes.
	/// </summary>
	internal abstract class DocumentPart : IRenderObjectContainer, IDocumentPart, IDocumentTreeNode
	{
		private TelviLor _document;
		/// <summary>
		/// Read and written only through the IDocumentPart interface, and cleared together with the
		/// current page by ClearTemporaryInfo.
		/// </summary>
		private ResolvingStack _resolvingStack;
		/// <summary>
		/// Page being resolved. GetCurrentPage and the base GetCurrentColumn return it, and the
		/// header and footer overrides read its Header or Footer, so it must be assigned before
		/// those are called.
		/// </summary>
		private ResolvedPage _currentPage;

		//---------------------------------------
		#region ** Constructors and destructors
		//---------------------------------------

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentPart"/> class.
		/// </summary>
		/// <param name="document">Parent document</param>
		public DocumentPart(TelviLor document)
		{
			_document = document;
		}

		//---------------------------------------
		#endregion
		//---------------------------------------

		//---------------------------------------
		#region ** Methods
		//---------------------------------------

		protected internal virtual void ClearTemporaryInfo()
		{
			// Both resolving fields go back to null, so a later resolve pass must set CurrentPage
			// again before the page or column is read.
			_resolvingStack = null;
			_currentPage = null;
		}

		/// <summary>
		/// Called by resolving logic for determining the pageArea, x and y co-ordinates. 
		/// on which the the renderfragment should be added.
		/// </summary>
		protected virtual void GetChildAutoPos(RenderFragment rf,
			ref PageAreaBase pageArea,
			ref double x, ref double y,
			out bool newAreaStarted,
			out bool curPageAreaWidthChanged)
		{
			// The base version leaves pageArea, x and y as passed in and reports neither a new
			// area nor a width change; DocumentLayer overrides this to pin content to the page
			// origin.
			newAreaStarted = false;
			curPageAreaWidthChanged = false;
		}

		/// <summary>
		/// Get current <b>ResolvedPage</b>
		/// </summary>
		protected virtual ResolvedPage GetCurrentPage()
		{
			return _currentPage;
		}

		/// <summary>
		/// Get current <b>PageAreaBase</b>
		/// </summary>
		protected virtual PageAreaBase GetCurrentColumn()
		{
			// ResolvedPage is returned as a PageAreaBase, so for parts without their own area the
			// whole page serves as the column.
			return _currentPage;
		}

		/// <summary>
		/// Puts <b>RenderFragment</b> object on the document.
		/// </summary>
		internal void PutFragment(RenderFragment rf, PageAreaBase pageArea, double leftOnPage, double topOnPage, double widthOnPage, double heightOnPage)
		{
			// The fragment is registered with its render object and bound to the page area before
			// its coordinates are recorded.
			FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
			rf.RenderObject.Fragments.Add(rf);
			rf.PageArea = pageArea;

			// Only a fragment without a parent gets absolute Bounds and joins the page's own
			// fragment list; children are reached through their parent fragment.
			if (rf.Parent == null)
			{
				rf.Bounds = new RectangleD(leftOnPage, topOnPage, widthOnPage, heightOnPage);
				rf.PageArea.Page.Fragments.Add(rf);
			}
			// The render object's resolved info receives absolute corners: left 10, top 20, width
			// 30, height 5 give left-top (10, 20) and right-bottom (40, 25).
			ri.SetLeftTop(pageArea, leftOnPage, topOnPage);
			ri.SetRightBottom(pageArea, leftOnPage + widthOnPage, topOnPage + heightOnPage);

			if (rf.HasChildren)
			{
				// A child's Bounds are relative to the parent's inner area, so its absolute left
				// is parent left + child Left + InnerLeft; for example 10 + 3 + 2 = 15.
				double leftInner = rf.InnerLeft;
				double topInner = rf.InnerTop;

				foreach (RenderFragment innerRf in rf.Children)
				{
					PutFragment(innerRf, pageArea,
						leftOnPage + innerRf.Bounds.Left + leftInner,
						topOnPage + innerRf.Bounds.Top + topInner,
						innerRf.Bounds.Width,
						innerRf.Bounds.Height);
				}
			}

			// Called after all children are placed, so each fragment finishes only after its whole
			// subtree.
			rf.ResolvingFinished();
		}

		/// <summary>
		/// Resolves a <b>RenderFragment</b> object on the document and passes to <see cref="PutFragment"/> method.
		/// </summary>
		internal void AcceptFragment(RenderFragment rf)
		{
            // The position comes from the render object's resolved info, so LeftTopPageArea, Left,
            // Top, Width and Height must already be set there before this is called.
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
			rf.PrepareLayout(0, 0);
			PutFragment(rf, ri.LeftTopPageArea, ri.Left, ri.Top, ri.Width, ri.Height);
			// The render object is marked finished only after its whole fragment tree has been
			// placed.
			rf.RenderObject.ResolvingFinished();
		}

		internal RenderFragment BuildFragmentOfContent()
		{
			// Returns null when the part has no content. Data binding is resolved with null
			// arguments and may return a different object, whose dimensions are reset and whose
			// stored main fragment is cleared before MainFragment is read.
			RenderObject ro = this.Content;
			if (ro == null) return null;

			ro = ro.ResolveDataBinding(null, null);
			ro.ResetLayoutDimensions();
			ro.MainFragmentInt = null;
			return ro.MainFragment;
		}

		//---------------------------------------
		#endregion
		//---------------------------------------

		//---------------------------------------
		#region ** Properties
		//---------------------------------------

		/// <summary>
		/// Gets <see cref="PageArea"/> object from <see cref="C1Page"/> object.
		/// </summary>
		/// <param name="page"><b>C1Page</b></param>
		/// <returns><b>PageArea</b></returns>
		public abstract PageArea GetPagePart(C1Page page);

		/// <summary>
		/// Gets an underlying <see cref="TelviLor"/> instance.
		/// </summary>
		public TelviLor Document
		{
			get { return _document; }
		}

		/// <summary>
		/// Gets content of resolving part.
		/// </summary>
		public abstract RenderObject Content { get; }

		public ResolvedPage CurrentPage
		{
			get { return _currentPage; }
			set { _currentPage = value; }
		}

		/// <summary>
		/// The resolving stack is exposed only through the interface; the class itself never reads
		/// it.
		/// </summary>
		ResolvingStack IDocumentPart.ResolvingStack
		{
			get { return _resolvingStack; }
			set { _resolvingStack = value; }
		}

		void IDocumentPart.GetChildAutoPos(RenderFragment rf,
			ref PageAreaBase pageArea,
			ref double x, ref double y,
			out bool newAreaStarted,
			out bool curPageAreaWidthChanged)
		{
			GetChildAutoPos(rf, ref pageArea, ref x, ref y, out newAreaStarted, out curPageAreaWidthChanged);
		}

		void IDocumentPart.AcceptFragment(RenderFragment rf)
		{
			AcceptFragment(rf);
		}

		/// <summary>
		/// Page actions are not applied inside a title or layer: the outputs are null and false,
		/// and a LayoutChange warning is added to the document instead.
		/// </summary>
		void IDocumentPart.DoPageActions(PageActions pageActions, PageAreaBase curPageArea, out PageAreaBase pageArea, out bool curPageAreaSizeChanged)
		{
			pageArea = null;
			curPageAreaSizeChanged = false;

			Document.AddWarning(GenerateErrorEnum.LayoutChange, null, Strings.DocumentTitle.Errors.DoLayoutChange);
		}

		PageArea IDocumentPart.GetPagePart(ResolvedPage resolvedPage)
		{
			return GetPagePart(resolvedPage.Page);
		}

		/// <summary>
		/// These parts have no page lookup by number or index; both methods return null.
		/// </summary>
		ResolvedPage IDocumentPart.GetPageByPageNo(int pageNo)
		{
			return null;
		}

		ResolvedPage IDocumentPart.GetPageByPageIndex(int pageIndex)
		{
			return null;
		}

		ResolvedPage IDocumentPart.CurrentPage
		{
			get { return GetCurrentPage(); }
		}

		PageAreaBase IDocumentPart.CurrentColumn
		{
			get { return GetCurrentColumn(); }
		}

		IDocumentPart IRenderObjectContainer.DocumentPart
		{
			get { return this; }
		}

		/// <summary>
		/// The part is not a render object itself. Its only possible child is Content, so the count
		/// is 0 or 1, index 0 maps to Content and any other index to null.
		/// </summary>
		RenderObject IRenderObjectContainer.RenderObject
		{
			get { return null; }
		}

		int IRenderObjectContainer.RenderObjectCount
		{
			get { return Content != null ? 1 : 0; }
		}

		RenderObject IRenderObjectContainer.this[int index]
		{
			get { return index == 0 ? Content : null; }
		}

		int IRenderObjectContainer.IndexOfRenderObject(RenderObject ro)
		{
			// Identity comparison: only the very same Content instance gets index 0.
			return ReferenceEquals(Content, ro) ? 0 : -1;
		}

		/// <summary>
		/// Empty body, so no name clash is checked or reported for the content.
		/// </summary>
		void IRenderObjectContainer.CheckRenderObjectName(RenderObject ro, string newName)
		{
		}

		//---------------------------------------
		#endregion
		//---------------------------------------

        #region ** F-interface
        IDocumentTreeNode IDocumentTreeNode.Parent
        {
            // Parent, Next and Prev are all null, making the part a root with no siblings in the
            // document tree.
            get { return null; }
        }

        IDocumentTreeNode IDocumentTreeNode.Next
        {
            get { return null; }
        }

        IDocumentTreeNode IDocumentTreeNode.Prev
        {
            get { return null; }
        }

        IDocumentTreeNode IDocumentTreeNode.GetChildByName(string childName)
        {
            RenderObject ro = Content;
            if (ro == null) return null;
            // String.Compare with ignoreCase true, so "Header" matches "header". A match returns
            // the content's main fragment rather than the render object.
            if (string.Compare(ro.Name, childName, true) != 0) return null;
            return ro.MainFragment;
        }

        IDocumentTreeNode IDocumentTreeNode.GetChildById(int childId)
        {
            RenderObject ro = Content;
            if (ro == null) return null;
            if (ro.Id != childId) return null;
            return ro.MainFragment;
        }
        #endregion
	}

	/// <summary>
	/// Provides page title bar object
	/// </summary>
	internal abstract class DocumentTitle : DocumentPart
	{
		public DocumentTitle(TelviLor document) : base(document)
		{
		}
	}

	/// <summary>
	/// Provides page header object
	/// </summary>
	internal class DocumentHeader : DocumentTitle
	{
		public DocumentHeader(TelviLor document) : base(document)
		{
		}

		protected override PageAreaBase GetCurrentColumn()
		{
			// Needs CurrentPage to be set; the header's column is the page's Header area.
			return CurrentPage.Header;
		}

		public override PageArea GetPagePart(C1Page page)
		{
			return page.ResolvedPage.Header;
		}

		public override RenderObject Content
		{
			get
			{
				// With no current page layout the part has no content, and the container reports
				// zero children.
				if (Document.CurrentPageLayout == null) return null;
				return Document.CurrentPageLayout.PageHeader;
			}
		}
	}

	/// <summary>
	/// Provides page footer object
	/// </summary>
	internal class DocumentFooter : DocumentTitle
	{
		public DocumentFooter(TelviLor document) : base(document)
		{
		}

		protected override PageAreaBase GetCurrentColumn()
		{
			// Needs CurrentPage to be set; the footer's column is the page's Footer area.
			return CurrentPage.Footer;
		}

		public override PageArea GetPagePart(C1Page page)
		{
			return page.ResolvedPage.Footer;
		}

		public override RenderObject Content
		{
			get
			{
				if (Document.CurrentPageLayout == null) return null;
				return Document.CurrentPageLayout.PageFooter;
			}
		}
	}

	internal abstract class DocumentLayer : DocumentPart
	{
		public DocumentLayer(TelviLor document) : base(document)
		{
		}

		#region ** abstracts
		protected override void GetChildAutoPos(RenderFragment rf,
			ref PageAreaBase pageArea,
			ref double x, ref double y,
			out bool newAreaStarted,
			out bool curPageAreaWidthChanged)
		{
			// Layer content always starts at the top-left of the whole current page's bounds and
			// never opens a new area, so the watermark and overlay cover the page rather than
			// flowing with the body.
			pageArea = CurrentPage;
			x = pageArea.Bounds.X;
			y = pageArea.Bounds.Y;
			newAreaStarted = false;
			curPageAreaWidthChanged = false;
		}
		#endregion

	}

	/// <summary>
	/// Provides watermark object
	/// </summary>
	internal class DocumentWatermark : DocumentLayer
	{
		public DocumentWatermark(TelviLor document) : base(document)
		{
		}

		public override PageArea GetPagePart(C1Page page)
		{
			// The watermark spans the whole resolved page, not a header or footer area.
			return page.ResolvedPage;
		}

		public override RenderObject Content
		{
			get
			{
				if (Document.CurrentPageLayout == null) return null;
				return Document.CurrentPageLayout.Watermark;
			}
		}
	}

	/// <summary>
	/// Provides layout layer object
	/// </summary>
	internal class DocumentOverlay : DocumentLayer
	{
		public DocumentOverlay(TelviLor document) : base(document)
		{
		}

		public override PageArea GetPagePart(C1Page page)
		{
			// Like the watermark, the overlay's page part is the entire resolved page.
			return page.ResolvedPage;
		}

		public override RenderObject Content
		{
			get
			{
				if (Document.CurrentPageLayout == null) return null;
				return Document.CurrentPageLayout.Overlay;
			}
		}
	}
}
