/*
 * Collects every distinct image the document draws, with the pages it appears on. Sources are
 * image fragments, inline paragraph images, and the background images of fragment, table row,
 * column, group and cell styles. Images are deduplicated by name, or by a SHA-1 hash of their
 * encoded bytes when they have no name. GetPageImages then splits the collected images for one
 * page into those first met there and those met on an earlier page, so a writer can emit each
 * image once and refer back to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Xps.Packaging;
using C1.FenleVel.Scripting;
using C1.FenleVel.Util;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace C1.FenleVel.Export.Xps
{
    internal class XpsPagedImages
    {
        /// <summary>
        /// Kept in discovery order. The first entry of each PagedImage's PageIndices is the page
        /// where the image was first found.
        /// </summary>
        private List<PagedImage> _pagedImages = new List<PagedImage>();

        public XpsPagedImages(TelviLor c1doc)
        {
            _scanPages(c1doc.Pages);
        }

        public void GetPageImages(int pageIndex, out List<PagedImage> firstUse, out List<PagedImage> reuse)
        {
            firstUse = new List<PagedImage>();
            reuse = new List<PagedImage>();
            for (int i = 0; i < _pagedImages.Count; ++i)
            {
                // PageIndices always has at least one entry, because the PagedImage constructor
                // adds the creating page. For example, indices [1, 4] put the image in firstUse on
                // page 1 and in reuse on page 4.
                if (_pagedImages[i].PageIndices[0] == pageIndex)
                    firstUse.Add(_pagedImages[i]);
                else if (_pagedImages[i].PageIndices.Contains(pageIndex))
                    reuse.Add(_pagedImages[i]);
            }
        }

        public class PagedImage
        {
            private byte[] _imageData;
            private object _imageKey;
            private List<int> _pageIndices;
            private XpsImageType _xpsImageType;
            private SizeF _imageSize;
            private float _imageDpiX, _imageDpiY;

            public PagedImage(Image image, string imageName, int pageIndex)
            {
                // Encoding happens for every candidate image, including ones _addImage then finds
                // to be duplicates, because an unnamed image's key is derived from these bytes.
                _imageData = GetImageData(image, out _xpsImageType, true, out _imageDpiX, out _imageDpiY);
                _imageSize = image.Size;
                _pageIndices = new List<int>();
                _pageIndices.Add(pageIndex);
                // A non-empty name takes precedence over content, so two images with the same name
                // share one entry whatever their pixels.
                if (string.IsNullOrEmpty(imageName))
                    _imageKey = s_makeDataKey(_imageData);
                else
                    _imageKey = imageName;
            }

            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            public static byte[] GetImageData(Image image, out XpsImageType xpsImageType, bool getDpi, out float dpiX, out float dpiY)
            {
                ImageFormat imageFormat;
                ImageFormat rawFormat = image.RawFormat;
                ImageCodecInfo imageCodecInfo = GraphicsUtils.FindImageCodecInfo(rawFormat);
                // The codec's MIME type is lowercased before matching. When no codec is found the
                // value is null, which falls to the PNG default.
                string mimeType = imageCodecInfo == null ? null : imageCodecInfo.MimeType.ToLower();
                switch (mimeType)
                {
                    case ("image/jpeg"):
                        xpsImageType = XpsImageType.JpegImageType;
                        imageFormat = ImageFormat.Jpeg;
                        break;
                    case ("image/tiff"):
                        xpsImageType = XpsImageType.TiffImageType;
                        imageFormat = ImageFormat.Tiff;
                        break;
                	// Any format other than JPEG or TIFF, including GIF, BMP and metafiles, is
                	// re-encoded as PNG.
                	default:
                        xpsImageType = XpsImageType.PngImageType;
                        imageFormat = ImageFormat.Png;
                        break;
                }
                MemoryStream stream = GraphicsUtils.SaveImageToStream(image, imageFormat, false);
                if (stream == null)
                    throw new System.Exception("Unexpected error, can not save image data to stream.");
                try
                {
                    byte[] imageData = stream.ToArray();
                    // Resolution is read back from the re-encoded bytes, so it reflects what the
                    // stored data carries. Callers that pass getDpi false get zero for both
                    // values.
                    if (getDpi)
                        using (Image img = Image.FromStream(stream))
                        {
                            dpiX = img.HorizontalResolution;
                            dpiY = img.VerticalResolution;
                        }
                    else
                        dpiX = dpiY = 0;
                    return imageData;
                }
                finally
                {
                    // Runs after the using block has disposed the image loaded from this stream.
                    // This matters because a GDI+ image loaded from a stream needs that stream
                    // open for its whole lifetime.
                    stream.Dispose();
                }
            }

            /// <summary>
            /// Produces the same key the constructor would, without keeping the bytes or decoding
            /// the resolution, so a caller can look up an existing entry cheaply.
            /// </summary>
            public static object MakeKey(Image image, string imageName)
            {
                if (!string.IsNullOrEmpty(imageName))
                    return imageName;
                XpsImageType xpsImageType;
                float dpiX, dpiY;
                byte[] imageData = GetImageData(image, out xpsImageType, false, out dpiX, out dpiY);
                return s_makeDataKey(imageData);
            }

            /// <summary>
            /// One hasher is shared by all instances and threads. Calls go through a lock because a
            /// HashAlgorithm instance is not safe for concurrent use.
            /// </summary>
            private static SHA1CryptoServiceProvider s_sha = new SHA1CryptoServiceProvider();

            private static object s_makeDataKey(byte[] data)
            {
                if (data.Length == 0)
                    return 0;
                byte[] hash;
                lock (s_sha)
                    hash = s_sha.ComputeHash(data);
                // A SHA-1 digest is 20 bytes, giving a 28-character Base64 string.
                return Convert.ToBase64String(hash);
            }

            public bool CompareImage(PagedImage pagedImage)
            {
                // Uses object.Equals, so string keys compare by value and a string key never
                // matches the integer key.
                return _imageKey.Equals(pagedImage._imageKey);
            }

            public object ImageKey { get { return _imageKey; } }
            public byte[] ImageData { get { return _imageData; } }
            public XpsImageType XpsImageType { get { return _xpsImageType; } }
            public SizeF ImageSize { get { return _imageSize; } }
            public float ImageDpiX { get { return _imageDpiX; } }
            public float ImageDpiY { get { return _imageDpiY; } }
            public List<int> PageIndices { get { return _pageIndices; } }
        }

        private void _scanPages(C1PageCollection pages)
        {
            foreach (C1Page page in pages)
                if (page.HasFragments)
                    _scanFragmentImages(page.Fragments);
        }

        private void _scanFragmentImages(RenderFragmentCollection fragments)
        {
            foreach (RenderFragment frag in fragments)
            {
                // Each fragment's own background image is collected before any image specific to
                // its type.
                _addBackgroundImage(frag.RenderObject.Style, frag, frag.PageIndex);
                if (frag is RenderImageFragment)
                {
                    RenderImage ri = ((RenderImageFragment)frag).RenderObject;
                    _addImage(ri.Image, ri.ImageName, frag.PageIndex);
                }
                else if (frag is RenderTableFragment)
                    _scanTableStyles((RenderTableFragment)frag);
                else if (frag is RenderParagraphFragment)
                    _scanParagraphFragment((RenderParagraphFragment)frag);
                if (frag.HasChildren)
                    _scanFragmentImages(frag.Children);
            }
        }

        private void _addBackgroundImage(Style style, IScriptContext context, int pageIndex)
        {
            // Yields null when the style has no background image. The direct cast throws if the
            // property holds any other type.
            DictionaryImageLink dil = (DictionaryImageLink)style.GetPropValue((int)DocumentStylePropEnum.BackgroundImage, context);
            if (dil != null)
                _addImage(dil.Image, dil.ItemName, pageIndex);
        }

        private void _addImage(Image image, string imageName, int pageIndex)
        {
            if (image == null)
                return;
            PagedImage pagedImage = new PagedImage(image, imageName, pageIndex);
            // Linear search over all images found so far. On a match, only the new page index is
            // recorded and the new instance is dropped.
            foreach (PagedImage p in _pagedImages)
                if (pagedImage.CompareImage(p))
                {
                    if (!p.PageIndices.Contains(pageIndex))
                        p.PageIndices.Add(pageIndex);
                    return;
                }
            _pagedImages.Add(pagedImage);
        }

        private void _scanParagraphFragment(RenderParagraphFragment rpf)
        {
            foreach (ParagraphObject item in rpf.RenderObject.Content)
            {
                ParagraphImage pi = item as ParagraphImage;
                if (pi != null)
                    _addImage(pi.Image, pi.ImageName, rpf.PageIndex);
            }
        }

        private void _scanTableStyles(RenderTableFragment rtf)
        {
            // Every table part is credited to the fragment's page, and its style is evaluated with
            // the fragment as the script context.
            int pi = rtf.PageIndex;
            foreach (TableVectorGroup tvg in rtf.RowGroups)
                _addBackgroundImage(tvg.Style, rtf, pi);
            foreach (TableVector tv in rtf.Rows)
                _addBackgroundImage(tv.Style, rtf, pi);
            foreach (TableVectorGroup tvg in rtf.ColGroups)
                _addBackgroundImage(tvg.Style, rtf, pi);
            foreach (TableVector tv in rtf.Cols)
                _addBackgroundImage(tv.Style, rtf, pi);
            foreach (UserCellGroup ucg in rtf.UserCellGroups)
                _addBackgroundImage(ucg.Style, rtf, pi);
            foreach (TableCell cell in rtf.Cells)
                _addBackgroundImage(cell.Style, rtf, pi);
        }
    }
}
