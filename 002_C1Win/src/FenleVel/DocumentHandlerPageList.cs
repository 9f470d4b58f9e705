/*
 * Turns any enumerable of images into fixed preview pages: RefreshPreview walks the sequence and
 * adds each non-null image to the pane as a PreviewPageSimple. It supports no reflow and no margin
 * edits, and its page settings are only a lazily built default. Hyperlinks and anchors come from
 * items that are metafiles. For history, each image is saved as a flag, a length and bytes, which
 * VisitedDocumentStorageImages reads back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using C1.FenleVel;
using System.Collections;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using C1.FenleVel.Export;
using System.IO;

namespace C1.Win.FenleVel
{

	// document handler adapter to support serialized flat lists of System.Drawing.Image
	internal class DocumentHandlerPageList : DocumentHandlerBase
	{
		public DocumentHandlerPageList(FenleVelPane pane, IEnumerable doc) : base(pane)
		{
			_doc = doc;
		}
		public override object Document
		{
			get { return _doc; }
		}
		public override System.Drawing.Printing.PageSettings PageSettings
		{
			get
			{
				// Built on first read from the pane's printer settings when there are any,
				// otherwise from the default constructor.
				if (_pageSettings == null)
				{
					if (_pane.PrinterSettings != null)
						_pageSettings = new PageSettings(_pane.PrinterSettings);
					else
						_pageSettings = new PageSettings();
				}
				return _pageSettings;
			}
			set
			{
				_pageSettings = value;
			}
		}
		public override bool CanSetPageSettings
		{
			get { return false; }
		}
		public override void RefreshPreview()
		{
			double pageCounter = 0;
			double pageCount;
			// A plain enumerable has no count, so 1000 is the guess; Math.Max below caps the
			// fraction at 1, e.g. item 1200 reports 1200/1200.
			if (_doc is ICollection)
				pageCount = ((ICollection)_doc).Count;
			else
				pageCount = 1000;
			// The foreach casts each item to Image, so an item of another type throws
			// InvalidCastException; a null item still advances the counter.
			foreach (Image image in _doc)
			{
				if (image != null) // handle error returns non-constructed images, e.g. out of memory
					_pane.Pages.Add(new PreviewPageSimple(image));
				_pane.OnLongOperation(pageCounter/Math.Max(pageCount, pageCounter), false);
				++pageCounter;
			}
		}
		public override bool Reflowable
		{
			get { return false; }
		}
		public override void Reflow()
		{
			// ignore
		}
		public override bool SetPageMargin(MarginIndexEnum marginIndex, float value)
		{
			return false; // ignore
		}

		public override void GetPageLayout(int pageIdx, out SizeF pageSize, out RectangleF contentRectangle, out float headerHeight, out float footerHeight)
		{
			Image pageImage = null;
			// Only an IList gives direct access to the page image; for other sequences LayoutPage
			// receives null.
			if (_doc is IList) {
				pageImage = ((IList)_doc)[pageIdx] as Image;
			}

			PrintingUtil.LayoutPage(pageImage, null, UnitTypeEnum.Document, _pane.DpiX, _pane.DpiY, out pageSize, out contentRectangle);

			headerHeight = footerHeight = 0;
		}
		public override C1HyperlinkInfoCollection GetPageHyperlinksMap(int pageIdx)
		{
			int idx = 0;
			Metafile metafile = null;
			// A plain IEnumerable has no indexer, so the walk stops at the pageIdx-th item; a
			// non-metafile or an index past the end gives null.
			foreach (object obj in _doc) {
				if (idx == pageIdx) {
					metafile = obj as Metafile;
					break;
				}
				++idx;
			}

			if (metafile == null)
				return null;
			C1HyperlinkInfoCollection hyperlinks = new C1HyperlinkInfoCollection();
			MetafileHyperlinksHelper helper = new MetafileHyperlinksHelper();
			helper.GetHyperlinksAndAnchors(metafile, pageIdx, hyperlinks, null, _pane.DpiX, _pane.DpiY);
			return hyperlinks.Count > 0 ? hyperlinks : null;
		}
		
		public override C1AnchorInfo FindAnchor(string anchorName)
		{
			// The counter counts every item, so the anchor's page index equals the item's
			// position.
			int pageIndex = 0;
			C1AnchorInfoCollection anchors = new C1AnchorInfoCollection();
			foreach (object obj in _doc) {
				Metafile metafile = obj as Metafile;
				if (metafile != null) {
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

		protected override Type GetVisitedDocumentStorageType()
		{
			return typeof(VisitedDocumentStorageImages);
		}

		protected override void SaveDocumentToStream(Stream stream)
		{
			// Uses the same flag, length and bytes layout as the binding-list handler; images for
			// which SaveImageToStream returns null are skipped.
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

		//--------------------------------------------------------------------------------------
		// Implementation Details
		//--------------------------------------------------------------------------------------
		IEnumerable _doc;	
		/// <summary>
		/// Stays null until the PageSettings getter builds it, or until the setter assigns it.
		/// </summary>
		PageSettings _pageSettings;
	}
}
