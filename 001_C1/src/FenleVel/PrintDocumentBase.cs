/*
 * Prints a TelviLor one page per OnPrintPage call. OnBeginPrint first lets the subclass push
 * settings into the document and regenerate it, then narrows a zero-based page window from the
 * printer's print range. Each page is drawn as a metafile stretched over the physical page bounds.
 * OnEndPrint resets the range to all pages for the next job.
 */
using System;

namespace C1.FenleVel
{
   using System.Drawing.Printing;
   using System.Drawing;

   internal abstract class PrintDocumentBase : PrintDocument
   {
      private int _currPage;
      private int _lastPage;

      protected abstract TelviLor C1Document { get; }

      protected abstract bool IsC1DocumentDirty();

      protected abstract void GenerateC1Document();

      public abstract bool CopyPropertiesToC1Document();
      public abstract void CopyPropertiesFromC1Document();

      private Rectangle GetPhysicalPageBounds(PrintPageEventArgs e)
      {
         double offsetX, offsetY;
         PrintingUtil.GetPhysOffset(e.Graphics, out offsetX, out offsetY);

         Rectangle physRect = e.PageBounds;
         // Shifts the page bounds by the negated physical offset from PrintingUtil.GetPhysOffset,
         // so the metafile is placed relative to the physical page rather than to the Graphics
         // origin.
         physRect.Offset(Utils.Round(-offsetX), Utils.Round(-offsetY));

         return physRect;
      }

      protected override void OnBeginPrint(PrintEventArgs e)
      {
         // The order of this condition matters. CopyPropertiesToC1Document is evaluated first, so
         // settings are pushed into the document even when no regeneration follows.
         if (CopyPropertiesToC1Document() || C1Document.Pages.Count <= 0 || IsC1DocumentDirty())
         {
            GenerateC1Document();
         }

         _currPage = 0;
         _lastPage = C1Document.Pages.Count - 1;

         switch (PrinterSettings.PrintRange)
         {
            case PrintRange.CurrentPage:
               // FromPage is one-based. For FromPage 3, both indices become 2, so exactly one page
               // prints.
               _currPage = _lastPage = Math.Max(_currPage, PrinterSettings.FromPage - 1);
               break;

            case PrintRange.SomePages:
               _currPage = Math.Max(_currPage, PrinterSettings.FromPage - 1);
               // Example: a 10-page document with FromPage 2 and ToPage 20 gives indices 1 through
               // 9.
               _lastPage = Math.Min(_lastPage, PrinterSettings.ToPage - 1);
               break;
         }

         // A document with no pages cancels the whole job.
         e.Cancel = C1Document.Pages.Count <= 0;

         base.OnBeginPrint(e);
      }

      protected override void OnEndPrint(PrintEventArgs e)
      {
         base.OnEndPrint(e);

         PrinterSettings.PrintRange = PrintRange.AllPages;
      }


      protected override void OnPrintPage(PrintPageEventArgs e)
      {
         Rectangle physRect = GetPhysicalPageBounds(e);

         if (_currPage < C1Document.Pages.Count)
         {
            using (Image mf = C1Document.Pages[_currPage].AsMetafile(C1Document.CreationGraphics, C1Document.EmfType, true, true))
            {
               e.Graphics.DrawImage(mf, physRect);
            }
         }
         else
         {
            // An index past the page count, such as a FromPage beyond the document, prints only a
            // black outline of the margins.
            e.Graphics.DrawRectangle(Pens.Black, e.MarginBounds);
         }

         // This is computed before the increment. When the current index equals the last index,
         // this page is the final one.
         e.HasMorePages = (_currPage < _lastPage);
         _currPage++;

         //call events
         base.OnPrintPage(e);
         if (e.Cancel)
         {
            // If an event handler cancels, the job stops even when pages remain.
            e.HasMorePages = false;
         }
      }
   }
}
