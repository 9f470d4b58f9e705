/*
 * Adapts a PrintDocument for the preview pane. Each refresh, reflow or margin change renders the
 * whole document into page images through C1PrintController.MakePageImageList and replaces the
 * pane's pages with them, and so does a page-settings change that needs a reflow. Layout,
 * hyperlinks and anchors are then read back from those stored page images, so they reflect the
 * latest render. Page settings live on the document's DefaultPageSettings and are handed out as
 * clones. Saving renders the document again and writes each image as a type flag, a byte length
 * and the image bytes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;

using C1.FenleVel;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// The class handles .NET PrintDocument and .NET PageSettings classes.
	/// </summary>
	internal class DocumentHandlerPrintDoc : DocumentHandlerBase
	{
		private PrintDocument _doc;

		//--------------------------------------------------------------------------------
		#region Constructor
		public DocumentHandlerPrintDoc(FenleVelPane pane, PrintDocument doc) : base(pane)
		{
			_doc = doc;
		}
		#endregion Constructor

		//--------------------------------------------------------------------------------
		#region Disposing
		protected override void Disposing()
		{
			base.Disposing();
		}
		#endregion Disposing

		//--------------------------------------------------------------------------------
		#region Misc

		public override object Document
		{
			get 
			{
				return _doc; 
			}
		}

		public override PageSettings PageSettings
		{
			get
			{
				if (_doc == null || _doc.DefaultPageSettings == null)
					return null;
				// Returns a clone, so callers that edit the result do not change the document
				// until they assign it back through the setter.
				return (PageSettings)_doc.DefaultPageSettings.Clone();
			}
			set
			{
				if (_doc == null)
					throw new WinPreviewException(Strings.DocumentHandler.CannotAssignPageSettings);
				// Captured before the assignment; because the getter clones, this copy still holds
				// the old values for DocumentNeedsReflow to compare against.
				PageSettings oldSettings = PageSettings;
				_doc.DefaultPageSettings = value;
				if (DocumentNeedsReflow(oldSettings))
					this._refreshDocument();
			}
		}

		public override bool CanSetPageSettings
		{
			get
			{
				return (_doc != null);
			}
		}

		public override void RefreshPreview()
		{
			this._refreshDocument();
		}
		#endregion Misc

		//--------------------------------------------------------------------------------
		#region Reflowable
		public override bool Reflowable
		{
			get
			{
				return true;
			}
		}

		public override void Reflow() 
		{
			this._refreshDocument();
		}

		public override void GetPageLayout(int pageIdx, out SizeF pageSize, out RectangleF contentRectangle,
			out float headerHeight, out float footerHeight)
		{
			footerHeight = headerHeight = 0;
			// Header and footer are always zero here. Size and content rectangle come from the
			// stored page image combined with a clone of the current page settings at the pane's
			// DPI.
			Image image = _pane.Pages[pageIdx].GetImage(false);
			PrintingUtil.LayoutPage(image, PageSettings, UnitTypeEnum.Document, 
				this._pane.DpiX, _pane.DpiY, out pageSize, out contentRectangle);
		}
		#endregion Reflowable

		//--------------------------------------------------------------------------------
		#region Change Document

		public override bool SetPageMargin(MarginIndexEnum marginIndex, float value)
		{
			// re-generate and reflow
			if (_doc != null)
			{
				// Margins are in hundredths of an inch (pixels at 100 DPI). Example: 1 inch gives
				// 100. Vertical and unknown indexes change nothing but still cause a refresh.
				Margins margins = _doc.DefaultPageSettings.Margins;
				switch (marginIndex)
				{
					case MarginIndexEnum.Left:
						margins.Left = (int)Math.Round(
							Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.Pixel, 100f, 0));
						break;
					case MarginIndexEnum.Right:
						margins.Right = (int)Math.Round(
							Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.Pixel, 100f, 0));
						break;
					case MarginIndexEnum.Top:
						margins.Top = (int)Math.Round(
							Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.Pixel, 100f, 0));
						break;
					case MarginIndexEnum.Bottom:
						margins.Bottom = (int)Math.Round(
							Utils.ConvertUnits(value, UnitTypeEnum.Document, UnitTypeEnum.Pixel, 100f, 0));
						break;
					case MarginIndexEnum.Vertical:
					default:
						break;
				}
				_refreshDocument();
				return true;
			}
			else
				return false;
		}

		private void _refreshDocument()
		{
			using (DocumentChangingSection changeSection = new DocumentChangingSection(this))
			{
				this._pane.Pages.Clear();
				_pane.Pages.BeginChanges(true);
				// Renders the entire document up front. Null entries are skipped as pages but
				// still advance the progress count.
				ArrayList images = C1PrintController.MakePageImageList(_doc);
				int _imgCnt = 0; // current number of processed images
				foreach (Image image in images)
				{
					if (image != null)
						this._pane.Pages.Add(new PreviewPageSimple(image));
					// Reports the fraction done before counting the current image: for 4 images it
					// reports 0, 0.25, 0.5 and 0.75.
					_pane.OnLongOperation((double)_imgCnt / Math.Max(images.Count, _imgCnt), false);
					_imgCnt++;
	    }
				_pane.Pages.EndChanges();
			}
		}

		#endregion Change Document

		//--------------------------------------------------------------------------------
		#region Map Hyperlinks
		public override C1.FenleVel.C1HyperlinkInfoCollection GetPageHyperlinksMap(int pageIdx)
		{
			// Returns null when the index is past the last page, when the page image is not a
			// metafile, or when no hyperlinks are found, so callers get null rather than an empty
			// collection.
			if (this._pane.Pages.Count <= pageIdx)
				return null;
			Image image = this._pane.Pages[pageIdx].GetImage(false);
			Metafile metafile = image as Metafile;
			if (metafile == null)
				return null;

			C1HyperlinkInfoCollection hyperlinks = new C1HyperlinkInfoCollection();
			MetafileHyperlinksHelper helper = new MetafileHyperlinksHelper();
			helper.GetHyperlinksAndAnchors(metafile, pageIdx, hyperlinks, null, 
				_pane.DpiX, _pane.DpiY);

			return (hyperlinks.Count > 0) ? hyperlinks : null;
		}

		public override C1.FenleVel.C1AnchorInfo FindAnchor(string anchorName)
		{
			C1AnchorInfoCollection anchors = new C1AnchorInfoCollection();
			// Pages are scanned in order and the first exact name match wins, so the same name on
			// a later page is never returned. The collection is cleared per page so earlier pages'
			// anchors are not scanned again.
			for (int i = 0; i < this._pane.Pages.Count; i++)
			{
				Metafile metafile = this._pane.Pages[i].GetImage(false) as Metafile;
				if (metafile == null)
					continue;

				anchors.Clear();
				MetafileHyperlinksHelper helper = new MetafileHyperlinksHelper();
				helper.GetHyperlinksAndAnchors(metafile, i, null, anchors, _pane.DpiX, _pane.DpiY);
				foreach (C1AnchorInfo anchor in anchors)
					if (anchor.Anchor.Name == anchorName)
						return anchor;
			}

			return null;
		}
		#endregion Map Hyperlinks

		//--------------------------------------------------------------------------------
		#region Saving/Loading

		protected override Type GetVisitedDocumentStorageType()
		{
			return typeof(VisitedDocumentStorageImages);
		}

		protected override void SaveDocumentToStream(Stream stream)
		{
			// Renders the document again rather than reading the pane's pages.
			ArrayList images = C1PrintController.MakePageImageList(_doc);
			foreach (Image image in images)
			{
				MemoryStream ms = GraphicsUtils.SaveImageToStream(image, image.RawFormat);
				// Images that cannot be encoded are skipped without any marker. Each saved image
				// is written as a type word (1 for a metafile, 0 otherwise), a length and the raw
				// bytes.
				if (ms != null)
				{
  					byte[] data = ms.ToArray();

					if (image is Metafile)
						Utils.WriteInt(stream, 0x1); // image type
					else
						Utils.WriteInt(stream, 0x0); // image type

					Utils.WriteInt(stream, data.Length);
					stream.Write(data, 0, data.Length);
				}
			}
		}

		#endregion Saving/Loading
	}
}
