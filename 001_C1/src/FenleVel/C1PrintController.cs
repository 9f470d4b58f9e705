using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using C1.Util.Win;
using System.ComponentModel;


namespace C1.FenleVel
{
    /// <summary>
    /// Provides the necessary interface that will cause a <see cref="PrintDocument"/> 
    /// to generate an enhanced metafile for each page of the document and add 
    /// these metafiles to a list.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class C1PrintController : PreviewPrintController
    {
        private IList _pages;
        private Metafile _currentPage;
        private Graphics _g;
        private bool _adjustForPrinterPhysicalOffset;

        private IntPtr _refDC = IntPtr.Zero;
        private Point _refOffset = Point.Empty;
        private PointF _refDpi = PointF.Empty;

        /// <summary>
        /// Initializes an instance of the C1PrintController class.
        /// </summary>
        /// <param name="pages">List to be populated with images of pages print document.</param>
        /// <param name="adjustForPrinterPhysicalOffset">Indicates whether function should take into account 
        /// the printer's physical offset into account (true), or not.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PrintController(IList pages, bool adjustForPrinterPhysicalOffset)
        {
            _adjustForPrinterPhysicalOffset = adjustForPrinterPhysicalOffset;
            _pages = pages;
        }
        /// <summary>
        /// Begins the control.
        /// </summary>
        /// <param name="document">Print document.</param>
        /// <param name="e">Give <see cref="PrintEventArgs"/> objects to the <see cref="PrintDocument.Print"/> methods.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            // Any error from the base start is ignored so page capture can still go ahead.
            try
            {
                base.OnStartPrint(document, e);
            }
            catch
            {
            }
            _pages.Clear();
            // Metafiles are recorded against this reference DC, which must stay alive until
            // OnEndPrint deletes it.
            _refDC = CreateBestReferenceDC(ref _refOffset, ref _refDpi);
            if (!_adjustForPrinterPhysicalOffset)
            {
                _refOffset = Point.Empty;
            }
        }
        /// <summary>
        /// Ends the control.
        /// </summary>
        /// <param name="document">Print document.</param>
        /// <param name="e">Give <see cref="PrintEventArgs"/> objects to the <see cref="PrintDocument.Print"/> methods.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            Win32.DeleteDC(_refDC);
            _refDC = IntPtr.Zero;

            base.OnEndPrint(document, e);
        }
        /// <summary>
        /// Begins the generation of a page.
        /// </summary>
        /// <param name="document">Print document.</param>
        /// <param name="e">Give <see cref="PrintPageEventArgs"/> objects to the <see cref="PrintDocument.PrintPage"/> event.</param>
        /// <returns><see cref="Graphics"/></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            // Page bounds are in hundredths of an inch and are converted to reference device
            // pixels. For example, 850 at 600 dpi gives 5100.
            RectangleF frameRect = new RectangleF(0, 0, e.PageBounds.Width / 100f * _refDpi.X, e.PageBounds.Height / 100f * _refDpi.Y);

            // The frame is shifted by the physical offset, which is zero unless the offset
            // adjustment was requested.
            frameRect.Offset(-_refOffset.X, -_refOffset.Y);
            
            EmfType emfType = C1PrintOptions.MsPrintDocumentPrintEmfType;
            Metafile page = new Metafile(_refDC, frameRect, MetafileFrameUnit.Pixel, emfType);
            _currentPage = page;
            _g = Graphics.FromImage(page);
            return _g;
        }


        private bool OffsetCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            byte[] dataArray = new byte[dataSize];
            if (dataSize != 0)
            {
                Marshal.Copy(data, dataArray, 0, dataSize);
            }
            _currentPage.PlayRecord(recordType, flags, dataSize, dataArray);

            return true;
        }

        /// <summary>
        /// Ends the generation of a page.
        /// </summary>
        /// <param name="document">Print document.</param>
        /// <param name="e">Give <see cref="PrintPageEventArgs"/> objects to the <see cref="PrintDocument.PrintPage"/> event.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            // The Graphics is disposed before the page is stored, which finishes the metafile
            // recording.
            _g.Dispose();
            _pages.Add(_currentPage);
            _currentPage = null;
            // Lets the UI process messages between pages while a long document is printing.
            Application.DoEvents();
        }

        /// <summary>
        /// Populates the image list with images of the pages generated by the specified print document.
        /// </summary>
        /// <param name="doc">Print document.</param>
        /// <returns>List <see cref="ArrayList"/> of images of pages.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ArrayList MakePageImageList(PrintDocument doc)
        {
            ArrayList list = new ArrayList();
            // The physical-offset adjustment is turned on only for documents that also implement
            // IBindingList.
            bool adjustForPrinterPhysicalOffset = doc is IBindingList;
            PrintController controller = new C1PrintController(list, adjustForPrinterPhysicalOffset);
            PrintController oldController = doc.PrintController;
            doc.PrintController = controller;
            // If Print throws, the previous controller is not put back.
            doc.Print();
            doc.PrintController = oldController;
            return list;
        }
    }
}
