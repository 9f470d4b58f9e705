using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using C1.FenleVel;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// The ExportUtil class contains a few useful methods wich Exporters uses.
	/// </summary>
	public static class ExportUtil
	{
		#region Public Methods

		/// <summary>
		/// Checks if the specified page exists in the document.
		/// </summary>
		/// <param name="pageNo">The page number to check.</param>
		/// <param name="pages"></param>
		/// <param name="document">The PrintDocument or a list of Image to check wich page belongs to.</param>
		/// <returns>True if page exists in the document, False otherwise.</returns>
		public static bool PageExists(int pageNo, IList pages, object document)
		{
			// When a page list is supplied it decides the answer and the document is not
			// consulted. Page numbers are 1-based, so pageNo 1 maps to list index 0.
			if (pages != null)
				return (pageNo > 0) && (pageNo - 1 < pages.Count);
			else
			{
				// A C1 document (a TelviLor or a multi-document, as in GetPages and
				// GetPageMetafile) is checked here; any other document without a page list
				// throws.
				var doc = Utils.AsC1Document(document);
				if (doc != null)
					return (pageNo > 0) && (pageNo - 1 < doc.PageCount);
				else
					throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);
			}
		}

		/// <summary>
		/// Returns a page of document as an Image.
		/// </summary>
		/// <param name="pageNo">The page number to get.</param>
		/// <param name="pages"></param>
		/// <param name="document">The PrintDocument or a list of Image to get page from.</param>
		/// <param name="pdp"></param>
		/// <returns>A page of document as an Image.</returns>
		public static Metafile GetPageMetafile(int pageNo, IList pages, object document, PageDrawParams pdp)
		{
			Metafile img = null;

			// The list entry is cast with "as", so an entry that is not a Metafile yields null
			// rather than throwing.
			if (pages != null)
				img = pages[pageNo - 1] as Metafile;
			else
			{
				var doc = Utils.AsC1Document(document);
				if (doc == null)
					throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);

				// A page number beyond PageCount returns null instead of throwing; a number below
				// 1 is not checked here.
				if (pageNo <= doc.PageCount)
					img = doc.PageAsMetafile(pageNo - 1, pdp);
			}

			return img;
		}

		public static Metafile GetPageMetafile(IC1Document document, int pageIdx, PageDrawParams pdp)
		{
			return document.PageAsMetafile(pageIdx, pdp);
		}

		public static Metafile GetPageMetafile(TelviLor document, int pageIdx)
		{
			var page = document.Pages[pageIdx];
			if (page != null)
			{
				return page.AsMetafile();
			}

			return null;
		}

		public static IList GetPages(object document, out int pageCount)
		{
			pageCount = 0;

			// A C1 document renders pages on demand, so null is returned and callers must fetch
			// each page from the document.
			if (Utils.IsC1Document(document))
			{
				pageCount = Utils.AsC1Document(document).PageCount;
				return null;
			}

			if (document is PrintDocument)
			{
				// A PrintDocument is rendered to page images up front, so the whole document is
				// printed once here.
				ArrayList a = C1PrintController.MakePageImageList((PrintDocument)document);
				pageCount = a.Count;
				return a;
			}

			// The metafile list is copied into a new ArrayList, so later changes to the caller's
			// collection do not affect the export.
			if (Utils.ObjectIsMetafileList(document, false))
			{
				ArrayList a = new ArrayList();
				foreach (object img in (IEnumerable)document)
				{
					a.Add(img);
				}

				pageCount = a.Count;
				return a;
			}

			throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);
		}

		/// <summary>
		/// Page numbers need not start at 1 or be ordered, so every page is scanned and pick keeps
		/// the one it prefers: for numbers 5, 3 and 7, Math.Min gives 3 and Math.Max gives 7. An
		/// empty document reports 0.
		/// </summary>
		private static int ScanPageNumbers(IC1Document doc, Func<int, int, int> pick)
		{
			int count = doc.PageCount;
			if (count <= 0)
				return 0;
			int pageNo = doc.GetPageNo(0);
			for (int i = 1; i < count; i++)
				pageNo = pick(pageNo, doc.GetPageNo(i));
			return pageNo;
		}

		public static int GetMinPageNumber(object document)
		{
			if (Utils.IsC1Document(document))
				return ScanPageNumbers(Utils.AsC1Document(document), Math.Min);

			if (document is PrintDocument)
				return 1;

			if (Utils.ObjectIsMetafileList(document, false))
			{
				// The loop only tests for a first element: 1 if the list has any page, 0 if it is
				// empty.
				foreach (object page in (IEnumerable)document)
				{
					return 1;
				}
				return 0;
			}

			throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);
		}

		public static int GetMaxPageNumber(object document, int pageCount)
		{
			if (Utils.IsC1Document(document))
				return ScanPageNumbers(Utils.AsC1Document(document), Math.Max);

			// Int32.MaxValue means the count is unknown; a PrintDocument then reports a fixed
			// 32000.
			if (document is PrintDocument)
				return (pageCount != Int32.MaxValue) ? pageCount : 32000;

			if (Utils.ObjectIsMetafileList(document, false))
			{
				// A known count is trusted as given; otherwise the list is enumerated and counted.
				if (pageCount != Int32.MaxValue)
					return pageCount;

				int count = 0;
				foreach (object page in (IEnumerable)document)
				{
					count++;
				}
				return count;
			}

			throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);
		}

		public static int GetMaxPageNumber(object document)
		{
			return GetMaxPageNumber(document, Int32.MaxValue);
		}

		public static int[] PageIndicesToPageNumbers(int[] pageIndices, object document)
		{
			List<int> list = new List<int>();
			if (Utils.IsC1Document(document))
			{
				IC1Document doc = Utils.AsC1Document(document);
				for (int i = 0; i < pageIndices.Length; i++)
					list.Add(doc.GetPageNo(pageIndices[i]));
			}
			else if ((document is PrintDocument) || Utils.ObjectIsMetafileList(document, false))
			{
				// These kinds number pages consecutively from 1, so index 0 maps to page 1 and
				// index 4 to page 5.
				for (int i = 0; i < pageIndices.Length; i++)
					list.Add(pageIndices[i] + 1);
			}
			else
			{
				throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);
			}
			return list.ToArray();
		}

		public static int PageIndexToPageNumber(int pageIndex, object document)
		{
			if (Utils.IsC1Document(document))
				return Utils.AsC1Document(document).GetPageNo(pageIndex);
			else if ((document is PrintDocument) || Utils.ObjectIsMetafileList(document, false))
				return pageIndex + 1;
			else
			{
				throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);
			}
		}
		#endregion
	}
}
