/*
 * Stands in when a document matches none of the known kinds: it holds no pane and reports no
 * document, page settings or page matrix. It ignores refresh, reflow and margin changes, and it
 * refuses visited-document storage with NotSupportedException.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
	internal class DocumentHandlerEmpty : DocumentHandlerBase
	{
		/// <summary>
		/// One shared instance serves every unmatched document, since it carries no state.
		/// </summary>
		public static readonly DocumentHandlerEmpty Empty = new DocumentHandlerEmpty();

		/// <summary>
		/// Passing null leaves _pane null, so the base ClientToDocument and DocumentToClient return
		/// false for this handler.
		/// </summary>
		public DocumentHandlerEmpty() : base(null)
		{
		}
		//---------------------------------------------------------------------------------------
		// Base class implementation
		//---------------------------------------------------------------------------------------
		public override object Document
		{
			get { return null; }
		}
		public override System.Drawing.Printing.PageSettings PageSettings
		{
			get
			{
				return null;
			}
			set
			{
				// ignore
			}
		}
		public override bool CanSetPageSettings
		{
			get { return false; }
		}
		public override void RefreshPreview()
		{
			// ignore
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
			return false;
		}
		/// <summary>
		/// An empty matrix, with TestPageAtMatrixPos always false, means no page position is laid
		/// out.
		/// </summary>
		public override Size GetPageMatrixSize()
		{
			return Size.Empty;
		}

		public override void GetPageLayout(int pageIdx, out SizeF pageSize, out RectangleF contentRectangle, out float headerHeight, out float footerHeight)
		{
			pageSize = SizeF.Empty;
			contentRectangle = RectangleF.Empty;
			headerHeight = footerHeight = 0;
		}
		public override bool TestPageAtMatrixPos(FenleVelPane pane, Point page, Size matrix)
		{
			return false;
		}

		/// <summary>
		/// Because this throws, CreateVisitedDocumentStorage fails for this handler before any
		/// storage mode is checked.
		/// </summary>
		protected override Type GetVisitedDocumentStorageType()
		{
			throw new NotSupportedException();
		}

		protected override void SaveDocumentToStream(System.IO.Stream stream)
		{
			throw new NotSupportedException();
		}
		//---------------------------------------------------------------------------------------
		// End of Base class implementation
		//---------------------------------------------------------------------------------------
	}
}
