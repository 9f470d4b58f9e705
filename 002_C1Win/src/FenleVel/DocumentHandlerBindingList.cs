/*
 * Keeps the pane's pages in step with an IBindingList document. The constructor subscribes to
 * ListChanged, and each add, change, delete or move is mirrored on the pane's page collection as
 * PreviewPageExternal pages that carry their list index. A full refresh clears the pane and, when
 * the list is also a PrintDocument, runs a print pass through a cancelling controller before
 * falling back to one page per list item. Page settings and margins work only in that
 * PrintDocument case, and edits to them can end in a refresh.
 */
using System;
using System.Drawing.Printing;
using C1.FenleVel;
using System.Drawing.Imaging;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using C1.FenleVel.Export;

namespace C1.Win.FenleVel
{
	// document handler adapter to support any object implementing IBindingList service interface
	internal class DocumentHandlerBindingList : DocumentHandlerBase
	{
		public DocumentHandlerBindingList(FenleVelPane pane, IBindingList doc) : base(pane)
		{
			_doc = doc;
			// Page settings, margin edits and the print pass all depend on this field; for a list
			// that is not a PrintDocument, _printDoc stays null.
			if (_doc is PrintDocument)
				_printDoc = (PrintDocument)_doc;
			// The list holds this delegate, so the subscription must be undone in Disposing or the
			// list keeps calling into a replaced handler.
			_doc.ListChanged += new ListChangedEventHandler(_bindingListChangedHandler);
		}
		protected override void Disposing()
		{
			if (_doc != null)
			{
				// A fresh delegate removes the earlier one because delegates compare equal by
				// target and method.
				_doc.ListChanged -= new ListChangedEventHandler(_bindingListChangedHandler);
				_doc = null;
			}
			base.Disposing ();
		}
		//---------------------------------------------------------------------------------------
		// DocumentHandlerBase implementation
		//---------------------------------------------------------------------------------------
		public override object Document
		{
			get { return _doc; }
		}
		public override PageSettings PageSettings
		{
			get
			{
				if (_printDoc == null || _printDoc.DefaultPageSettings == null)
					return null;
				// A clone is returned, so callers cannot change the document's settings without
				// going through the setter.
				return (PageSettings)_printDoc.DefaultPageSettings.Clone();
			}
			set
			{
				if (_printDoc == null)
					throw new WinPreviewException(Strings.DocumentHandler.CannotAssignPageSettings);
				// Taken before the assignment; because the getter clones, this copy keeps the old
				// bounds and margins for DocumentNeedsReflow.
				PageSettings oldPageSettings = PageSettings;
				_printDoc.DefaultPageSettings = value;
				if (_pane != null && _pane.PrinterSettings != null)
					_printDoc.PrinterSettings = _pane.PrinterSettings;
				// Only a change in bounds or margins rebuilds the pages; other changes keep the
				// current ones.
				if (DocumentNeedsReflow(oldPageSettings))
				{
					_refreshDocument();
				}
			}
		}
		public override bool CanSetPageSettings
		{
			get	{return _printDoc != null;	}
		}
		public override void RefreshPreview ()
		{
			_refreshDocument ();
		}
		public override bool Reflowable
		{
			get { return true; }
		}
		public override void Reflow()
		{
			_refreshDocument();
		}
		public override void GetPageLayout(int pageIdx, out SizeF pageSize, out RectangleF contentRectangle, out float headerHeight, out float footerHeight)
		{
			// The size comes from the page's own image together with the document's page settings,
			// which are null when the list is not a PrintDocument; no header or footer is
			// reported.
			PrintingUtil.LayoutPage(_pane.Pages[pageIdx].GetImage(false), PageSettings, UnitTypeEnum.Document, _pane.DpiX, _pane.DpiY, out pageSize, out contentRectangle);
			headerHeight = footerHeight = 0;
		}
		public override bool SetPageMargin(MarginIndexEnum marginIndex, float value)
		{
			if (_printDoc != null)
			{
				PageSettings pageSettings = _printDoc.DefaultPageSettings;
				switch (marginIndex)
				{
					case MarginIndexEnum.Left:
						// Margins are given in document units and stored in hundredths of an inch;
						// horizontal margins use DpiX and vertical margins use DpiY.
						_printDoc.DefaultPageSettings.Margins.Left = (int)(Math.Round(Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.InHs, _pane.DpiX, 0)));
						break;
					case MarginIndexEnum.Right:
						_printDoc.DefaultPageSettings.Margins.Right = (int)(Math.Round(Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.InHs, _pane.DpiX, 0)));
						break;
					case MarginIndexEnum.Top:
						_printDoc.DefaultPageSettings.Margins.Top = (int)(Math.Round(Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.InHs, _pane.DpiY, 0)));
						break;
					case MarginIndexEnum.Bottom:
						_printDoc.DefaultPageSettings.Margins.Bottom = (int)(Math.Round(Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.InHs, _pane.DpiY, 0)));
						break;
					case MarginIndexEnum.Vertical:
						{
						}
						break;
				}
				// Any margin index leads to a full rebuild and a true result; false means there is
				// no PrintDocument to hold margins.
				_refreshDocument();
				return true;
			}
			return false;
		}
		//---------------------------------------------------------------------------------------
		// end of 'DocumentHandlerBase implementation'
		//---------------------------------------------------------------------------------------



		//---------------------------------------------------------------------------------------
		// Implementation Details
		//---------------------------------------------------------------------------------------

		private IBindingList _doc;
		private PrintDocument _printDoc;

		private void _bindingListChangedHandler(object sender, ListChangedEventArgs e)
		{
			// IsDocumentChanging reads true for the whole switch, and its previous value is
			// restored on exit, so nested sections keep the outer state.
			using (new DocumentChangingSection(this)) // this sets the lock
			{
				switch (e.ListChangedType)
				{
						// new page added
					case ListChangedType.ItemAdded:
						// The flag is true only for an append at the end, the same value the
						// initial load passes for fast display.
						_pages.BeginChanges(e.NewIndex == _pages.Count);
						_pages.Insert(e.NewIndex, new PreviewPageExternal(_doc, e.NewIndex));
						// Later pages shift up by one and must learn their new list index; e.g.
						// inserting at 2 into five pages renumbers the old pages 2..4 to 3..5. The
						// cast relies on every page here being a PreviewPageExternal.
						for (int i = e.NewIndex+1; i < _pages.Count; ++i)
							((PreviewPageExternal)_pages[i]).Index = i;
						_pages.EndChanges();
						break;
							// this should never happen with the print-doc event sink...
					case ListChangedType.ItemChanged:
						// The page object is replaced by a new one for the same index rather than
						// updated in place.
						_pages[e.NewIndex] = new PreviewPageExternal(_doc, e.NewIndex);
						break;
						// likewise
					case ListChangedType.ItemDeleted:
						_pages.BeginChanges();
						_pages.RemoveAt(e.NewIndex);
						// After a removal every later page moves down by one, so renumbering
						// starts at the removed position.
						for (int i = e.NewIndex; i < _pages.Count; ++i)
							((PreviewPageExternal)_pages[i]).Index = i;
						_pages.EndChanges();
						break;
						// likewise
					case ListChangedType.ItemMoved:
						_pages.BeginChanges();
						PreviewPageBase p = _pages[e.OldIndex];
						_pages.RemoveAt(e.OldIndex);
						_pages.Insert(e.NewIndex, p);
						// Only pages between the two positions change index; e.g. moving 1 to 4
						// renumbers positions 1 through 4 and leaves the rest alone.
						for (int i = Math.Min(e.OldIndex, e.NewIndex); i <= Math.Max(e.OldIndex, e.NewIndex); ++i)
							((PreviewPageExternal)_pages[i]).Index = i;
						_pages.EndChanges();
						break;
					case ListChangedType.Reset:
						// A Reset clears the pages only when its NewIndex is nonzero, and any
						// exception from Clear is swallowed.
						try
						{
							// signals to clear the bound list completely
							if (e.NewIndex != 0)
								_pages.Clear();
						}
						catch {}// might not be supported
						break;
						// should not happen in our proper enclosing element list implementation
					case ListChangedType.PropertyDescriptorAdded:
					case ListChangedType.PropertyDescriptorChanged:
					case ListChangedType.PropertyDescriptorDeleted:
						break;
				}
			}
		}
		//---------------------------------------------------------------------------------------
		private PreviewPages _pages
		{
			// The handler keeps no pages of its own; every edit goes straight to the pane's
			// collection.
			get { return _pane.Pages; }
		}

		private void _refreshDocument()
		{
			using (new DocumentChangingSection(this)) // this sets the lock
			{
				// Clearing first lets the IsEmpty test below tell whether the print pass produced
				// any pages.
				_pages.Clear();
				_pages.BeginChanges(true /* for initial document loading use fast display */);
				// pare down PrintPage for pages accumulation
				if (_printDoc != null)
				{
					// The document's own controller is swapped out only for this pass and put back
					// afterwards, so later real printing uses it.
					PrintController oldController = _printDoc.PrintController;
					_printDoc.PrintController = new BindingListController();
					_printDoc.Print();
					_printDoc.PrintController = oldController;
				}
				// no pages were accumulated by printing - take them from the list
				if (_pages.IsEmpty)
				{
					// Progress is reported after each page as i/Count; e.g. four items report 0,
					// 0.25, 0.5 and 0.75.
					for(int i = 0; i < _doc.Count; ++i)
					{
						_pages.Add(new PreviewPageExternal(_doc, i));
						_pane.OnLongOperation((double)i/(double)_doc.Count, false);
					}
				}
				_pages.EndChanges();
			}
		}

		// A do-nothing print controller used for
		// accumulation of our pages for binding to binding list documents of arbitrary type
		private class BindingListController : PrintController
		{
			/// <summary>
			/// OnStartPage hands back a Graphics over this small private bitmap, so page drawing
			/// lands in memory; both start hooks set Cancel on their event args.
			/// </summary>
			private Bitmap _bmp = new Bitmap(10, 10);

			public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
			{
				e.Cancel = true;
			}
			public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
			{
				e.Cancel = true;
				return Graphics.FromImage(_bmp);
			}
		}

		public override C1HyperlinkInfoCollection GetPageHyperlinksMap(int pageIdx)
		{
			// The list is indexed directly by page index; items that are not metafiles have no
			// hyperlinks, and an empty result becomes null.
			Metafile metafile = _doc[pageIdx] as Metafile;
			if (metafile == null)
				return null;
			C1HyperlinkInfoCollection hyperlinks = new C1HyperlinkInfoCollection();
			MetafileHyperlinksHelper helper = new MetafileHyperlinksHelper();
			helper.GetHyperlinksAndAnchors(metafile, pageIdx, hyperlinks, null, _pane.DpiX, _pane.DpiY);
			return hyperlinks.Count > 0 ? hyperlinks : null;
		}

		public override C1AnchorInfo FindAnchor(string anchorName)
		{
			// The counter advances for every item, metafile or not, so it stays equal to the
			// item's list position.
			int pageIndex = 0;
			C1AnchorInfoCollection anchors = new C1AnchorInfoCollection();
			foreach (object obj in _doc)
			{
				Metafile metafile = obj as Metafile;
				if (metafile != null)
				{
					// The collection is reused and cleared per page, so only the current page's
					// anchors are searched; the first match in list order wins.
					anchors.Clear();
					MetafileHyperlinksHelper helper = new MetafileHyperlinksHelper();
					helper.GetHyperlinksAndAnchors(metafile, pageIndex, null, anchors, _pane.DpiX, _pane.DpiY);
					foreach (C1AnchorInfo anchorInfo in anchors)
					{
						if (anchorInfo.Anchor.Name == anchorName)
							return anchorInfo;
					}
				}
				++pageIndex;
			}
			return null;
		}

		/// <summary>
		/// CreateVisitedDocumentStorage instantiates this type and fills it from
		/// SaveDocumentToStream.
		/// </summary>
		protected override Type GetVisitedDocumentStorageType()
		{
			return typeof(VisitedDocumentStorageImages);
		}

		protected override void SaveDocumentToStream(Stream stream)
		{
			// Each image is written as a flag (1 for a metafile, 0 otherwise), a byte length and
			// the bytes, the layout VisitedDocumentStorageImages reads back; an image for which
			// SaveImageToStream returns null is left out.
			foreach (Image img in _doc)
			{
				MemoryStream ms = GraphicsUtils.SaveImageToStream(img, img.RawFormat);
				if (ms != null)
				{
					// trying to read an image from the memory stream which was
					// closed there already produces an error - use byte[] instead
					byte[] data = ms.ToArray();
					if (img is Metafile)
					{
						// metafile
						Utils.WriteInt(stream, 1);
					}
					else
					{
						// some image
						Utils.WriteInt(stream, 0);
					}
					Utils.WriteInt(stream, data.Length);
					stream.Write(data, 0, data.Length);
				}
			}
		}

	}
}
