using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Printing;

namespace C1.Win.FenleVel
{
	// Document handling behaviors being grouped into a single architecture to support different document models
	internal abstract class DocumentHandlerBase : IDisposable
	{
		protected FenleVelPane _pane;
		protected bool _isDocumentChanging;
		//-----------------------------------------------------------------------------------
		// Interface for derived classes
		//-----------------------------------------------------------------------------------
		// return the document being handled by the concrete document handler class
		// null for an empty handler
		public abstract object Document
		{
			get;
		}
		public abstract PageSettings PageSettings
		{
			get;
			set;
		}
		// the method must unload the then-current document and attempt to refresh the related preview pane
		public abstract void RefreshPreview();
		// whether the handler supports recalculation of margins using PageSetup object
		public abstract bool CanSetPageSettings
		{
			get;
		}
		// whether the underlying document supports reflow such that page layout and size can be changed
		// without refreshing the document, i.e. the conditions for possible optimisations
		public abstract bool Reflowable
		{
			get;
		}
		// reflow the underlying document to regenerate into new page metrics; this call can be ignored
		// by handlers operating over documents which do not support reflow
		public abstract void Reflow();
		// return the idealized document size, margins, and other elements for the document matrix view page
		public abstract void GetPageLayout(int pageIdx, out SizeF pageSize, out RectangleF contentRectangle, out float headerHeight, out float footerHeight);
		// update individual margins of the page
		public abstract bool SetPageMargin(MarginIndexEnum marginIndex, float value);
		//---------------------------------------------------------------------------------------
		// VisitedDocumentStorage support via class descendants
		//---------------------------------------------------------------------------------------
		protected abstract Type GetVisitedDocumentStorageType();
		protected abstract void SaveDocumentToStream(System.IO.Stream stream);
		//-----------------------------------------------------------------------------------
		// End of Interface for derived classes
		//-----------------------------------------------------------------------------------

		//-----------------------------------------------------------------------------------
		// Create proper document handler based on the document object
		//-----------------------------------------------------------------------------------
		public static DocumentHandlerBase NewPreviewDocHandler(FenleVelPane pane, object doc)
		{
			// The order of checks matters: TelviLor and binding lists come before
			// PrintDocument and IEnumerable, because those are broader matches.
			if (doc is DetachedPreviewDoc)
				return new DocumentHandlerDetachedPreviewDoc(pane, (DetachedPreviewDoc)doc);
			if (doc is C1.FenleVel.TelviLor)
				return new DocumentHandlerC1Doc(pane, (C1.FenleVel.TelviLor)doc);
			if (doc is IBindingList)
				return new DocumentHandlerBindingList(pane, (IBindingList)doc);
			if (doc is PrintDocument)
				return new DocumentHandlerPrintDoc(pane, (PrintDocument)doc);
			if (doc is IEnumerable)
				return new DocumentHandlerPageList(pane, (IEnumerable)doc);
			// This check comes after IEnumerable, so it is reached only when the document is not
			// enumerable.
			if (doc is C1.FenleVel.C1MultiDocument)
				return new DocumentHandlerMultiDoc(pane, (C1.FenleVel.C1MultiDocument)doc);
			// empty document handler is available
			return DocumentHandlerEmpty.Empty;
		}

		protected DocumentHandlerBase(FenleVelPane pane)
		{
			_pane = pane;
		}
		public void Dispose()
		{
			Disposing();
		}
		//----------------------------------------------------------------
		// Common structural bits
		//----------------------------------------------------------------
		public FenleVelPane PreviewPane
		{
			get { return _pane; }
		}
		public bool IsDocumentChanging
		{
			get { return _isDocumentChanging; }
		}

		public virtual int GetPageNo(int pageIdx)
		{
			return C1.FenleVel.Export.ExportUtil.PageIndexToPageNumber(pageIdx, this.Document);
		}

		public virtual bool GetDocumentLocationInfo(C1.FenleVel.IDocumentLocation documentLocation, out int pageIndex, out RectangleF pageRect)
		{
			pageIndex = -1;
			pageRect = RectangleF.Empty;
			return false;
		}

		#region Virtual interfaces
		internal virtual bool ProcessTab(bool forward){return false;}
		internal virtual bool ProcessEnter(ref System.Windows.Forms.Keys keyData){return false;}
		public virtual C1.Win.FenleVel.VisitedDocumentStorage CreateVisitedDocumentStorage()
		{
			// create VisitedDocumentStorage object
			VisitedDocumentStorage vds = (VisitedDocumentStorage)Activator.CreateInstance(GetVisitedDocumentStorageType());
			VisitedDocumentStorageEnum type = PreviewPane.HistoryOptions.VisitedDocumentStorage;

			switch(type)
			{
				// save to file
				case VisitedDocumentStorageEnum.File:
				{
					// A new temp file is used for each saved document.
					vds.FileName = System.IO.Path.GetTempFileName();
					using (System.IO.FileStream fs = new System.IO.FileStream(vds.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
					{
						SaveDocumentToStream(fs);
					}
				}
					break;
				case VisitedDocumentStorageEnum.User:
				{
					object userData = null;
					// In User mode the pane's event supplies the data, and nothing is serialized.
					PreviewPane.OnSaveVisitedDocument(ref userData);
					vds.UserData = userData;
					vds.Pane = this.PreviewPane;
				}
					break;
				case VisitedDocumentStorageEnum.Memory:
				{
					using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
					{
						SaveDocumentToStream(mem);
						vds.Data = mem.ToArray();
					}
				}
					break;
				default:
					throw new NotSupportedException();
			}

			return vds;
		}

		public virtual void BuildVisitedDocumentCaption(ref string documentCaption, ref bool hasAutoDocumentCaption)
		{
		}

		protected virtual void Disposing(){}

		#endregion
		#region Document behaviors for matrix view

		public virtual Size GetPageMatrixSize()
		{
			Size size = Size.Empty;
			// Facing layout adds one blank slot before the first page.
			int pageCount = PreviewPane.Pages.Count + (PreviewPane.PageLayout == PageLayoutEnum.Facing ? 1 : 0);
			if (pageCount > 0)
			{
				// The row count is rounded up; for example, 7 slots in 3 columns gives 3 rows.
				size.Height = pageCount / PreviewPane.Cols + (pageCount % PreviewPane.Cols > 0 ? 1 : 0);
				// With Facing and no pages, the width stays 0 even though the slot count is 1.
				size.Width = PreviewPane.Pages.Count > 0 ? PreviewPane.Cols : 0;
			}
			return size;
		}

		public virtual bool TestPageAtMatrixPos(FenleVelPane pane, Point page, Size matrix)
		{
			int pageCount = pane.Pages.Count;
			if (pane.PageLayout == PageLayoutEnum.Facing)
			{
				++pageCount;
				if (page.Y == 0)
				{
					// In Facing layout the first slot of the first row is the blank one.
					return (page.X != 0);
				}
			}
			if (page.Y < matrix.Height - 1)
			{
				return page.X < matrix.Width;
			}
			// Only the last row may be partly filled; for example, 7 slots in 3 columns leaves 1
			// slot in that row.
			int lastRowPagesCount = pageCount % matrix.Width;
			if (lastRowPagesCount == 0)
			{
				return (page.Y < matrix.Height && page.X < matrix.Width);
			}
			return (page.Y < matrix.Height && page.X < lastRowPagesCount);
		}

		// page boundaries in visual output
		public virtual RectangleF GetPageBounds(int pageIdx, bool hideHorzMargins, bool hideVertMargins)
		{
			SizeF pageSize;
			RectangleF contentRectangle;
			float headerHeight, footerHeight;
			GetPageLayout(pageIdx, out pageSize, out contentRectangle, out headerHeight, out footerHeight);
			// Hiding vertical margins crops to the content width; hiding horizontal margins also
			// leaves out the header and footer.
			return new RectangleF(hideVertMargins ? contentRectangle.X : 0,
								  hideHorzMargins ? contentRectangle.Y + headerHeight : 0,
								  hideVertMargins ? contentRectangle.Width : pageSize.Width,
								  hideHorzMargins ? contentRectangle.Height - headerHeight - footerHeight : pageSize.Height);
		}

		#endregion
		#region Coordinates

		public virtual bool ClientToDocument(Point pt, out int pageIdx, out C1.FenleVel.PointD ptPage)
		{
			if (_pane == null)
			{
				pageIdx = -1;
				ptPage = C1.FenleVel.PointD.Empty;
				return false;
			}
			else
			{
				PointF _ptPage;
				bool result = _pane.ClientToDocument(pt, out pageIdx, out _ptPage);
				ptPage = _ptPage;
				return result;
			}

		}
		public virtual bool DocumentToClient(int pageIdx, C1.FenleVel.PointD ptPage, out Point pt)
		{
			if (_pane == null)
			{
				pt = Point.Empty;
				return false;
			}
			else
				return _pane.DocumentToClient(pageIdx, new PointF((float)ptPage.X, (float)ptPage.Y), out pt);
		}
		public bool DocumentToClient(int pageIdx, C1.FenleVel.RectangleD rcPage, out Rectangle rc)
		{
			rc = Rectangle.Empty;
			Point pt;
			if (!DocumentToClient(pageIdx, rcPage.TopLeft, out pt))
				return false;
			Point ptMax;
			if (!DocumentToClient(pageIdx, rcPage.BottomRight, out ptMax))
				return false;
			rc = Rectangle.FromLTRB(pt.X, pt.Y, ptMax.X, ptMax.Y);
			return true;
		}
		#endregion
		public virtual C1.FenleVel.C1AnchorInfo FindAnchor(string anchorName)
		{
			return null;
		}
		public virtual C1.FenleVel.C1HyperlinkInfoCollection GetPageHyperlinksMap(int pageIdx)
		{
			return null;
		}

		protected bool DocumentNeedsReflow(PageSettings oldPageSettings)
		{
			PageSettings currentPageSettings = this.PageSettings;
			// Both settings must be non-null, and Margins is compared by value.
			if (currentPageSettings.Bounds != oldPageSettings.Bounds ||
				currentPageSettings.Margins != oldPageSettings.Margins)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets the changing flag for the section's lifetime and restores the earlier value on
		/// Dispose, so it is safe to nest.
		/// </summary>
		protected class DocumentChangingSection : IDisposable
		{
			private DocumentHandlerBase _owner;
			private bool _wasDocumentChanging;

			public DocumentChangingSection(DocumentHandlerBase owner)
			{
				_owner = owner;
				_wasDocumentChanging = _owner._isDocumentChanging;
				_owner._isDocumentChanging = true;
			}

			public void Dispose()
			{
				_owner._isDocumentChanging = _wasDocumentChanging;
			}
		}
	}
}
