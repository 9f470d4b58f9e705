/*
 * Lays out and draws a RenderBarCodeEx object. Each draw or sizing call builds a short-lived owner
 * that resolves the text, font, color and code type from the render object. That owner feeds a
 * BarcodeExRenderer, which draws into the content rectangle or reports a pixel size. Sizes are
 * converted from pixels at the document's creation DPI into the document's resolved units. When
 * measuring throws for any reason, a fixed 70 x 30 mm size is used instead. The owner is disposed
 * at the end of each call, which frees the font only if it was created for that call.
 */
using C1.FenleVel.BarCode;
using C1.FenleVel.Scripting;
using C1.FenleVel.Util;
using C1.Win.Interop;
using System;
using System.Drawing;

namespace C1.FenleVel
{
    /// <summary>
    /// Packs actual properties of the <see cref="RenderBarCodeEx"/> object.
    /// </summary>
    public class RenderBarCodeExFragment : RenderFragment
    {
        /// <summary>
        /// Fallback content width in millimetres, used when measuring the barcode fails.
        /// </summary>
        internal const double c_DefWidthMm = 70;

        /// <summary>
        /// Fallback content height in millimetres, used when measuring the barcode fails.
        /// </summary>
        internal const double c_DefHeightMm = 30;

        internal RenderBarCodeExFragment()
        {
        }

        internal RenderBarCodeExFragment(RenderObject ro)
            : base(ro)
        {
        }

        protected override RenderFragment CreateSame()
        {
            return new RenderBarCodeExFragment(this.RenderObject);
        }

        protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
        {
            return DrawingFlagsEnum.BeginHyperlink;
        }

        /// <summary>
        /// Both using declarations are disposed at the end of the method, so the clip set to
        /// drawParams.ContentClip is restored and the owner's font is released after drawing. The
        /// barcode is placed inside DrawInnerPx using the style's horizontal and vertical image
        /// alignment, converted to barcode alignment values.
        /// </summary>
        protected override void InternalDraw(Graphics graphics, DrawParams drawParams)
        {
            using BarcodeExRendererOwner barcodeExRendererOwner = new BarcodeExRendererOwner(this.RenderObject, this);
            using GraphicsUtils.ClipRec clipRec = new GraphicsUtils.ClipRec(graphics, drawParams.ContentClip);
            BarcodeExRenderer barcodeExRenderer = new BarcodeExRenderer(barcodeExRendererOwner, graphics);
            Rectangle innerPx = drawParams.DrawInnerPx;
            barcodeExRenderer.Draw(new Rect(innerPx.X, innerPx.Y, innerPx.Width, innerPx.Height),
                barcodeExRendererOwner.Text,
                BarCodeUtils.ImageAlignHorzToBarcodeAlign((ImageAlignHorzEnum)this.RenderObject.Style.GetPropValue((int)StylePropEnum.ImageAlignHorz, this)),
                BarCodeUtils.ImageAlignVertToBarcodeAlign((ImageAlignVertEnum)this.RenderObject.Style.GetPropValue((int)StylePropEnum.ImageAlignVert, this))
                )
                ;
        }

        /// <summary>
        /// Measures with the document's creation graphics rather than a target device, so the pixel
        /// size is converted using CreationDpi. Any exception, such as text the chosen code type
        /// cannot encode, yields the default 70 x 30 mm size instead of failing layout.
        /// </summary>
        protected internal override void GetContentAutoSize(ref double width, ref double height)
        {
            using BarcodeExRendererOwner barcodeExRendererOwner = new BarcodeExRendererOwner(this.RenderObject, this);
            BarcodeExRenderer barcodeExRenderer = new BarcodeExRenderer(barcodeExRendererOwner, this.Document.CreationGraphics);

            try
            {
                C1.Win.Interop.Size size = barcodeExRenderer.GetSize(barcodeExRendererOwner.Text);
                width = Document.ToRU(size.Width, UnitTypeEnum.Pixel, Document.CreationDpi);
                height = Document.ToRU(size.Height, UnitTypeEnum.Pixel, Document.CreationDpi);
            }
            catch
            {
                width = Document.ToRU(c_DefWidthMm, UnitTypeEnum.Mm);
                height = Document.ToRU(c_DefHeightMm, UnitTypeEnum.Mm);
            }
        }

        /// <summary>
        /// The height argument is not used; the width comes from the same unconstrained
        /// measurement, or from the 70 mm default on failure.
        /// </summary>
        protected internal override void GetContentAutoWidth(double height, ref double width)
        {
            using BarcodeExRendererOwner barcodeExRendererOwner = new BarcodeExRendererOwner(this.RenderObject, this);
            BarcodeExRenderer barcodeExRenderer = new BarcodeExRenderer(barcodeExRendererOwner, this.Document.CreationGraphics);

            try
            {
                C1.Win.Interop.Size size = barcodeExRenderer.GetSize(barcodeExRendererOwner.Text);
                width = Document.ToRU(size.Width, UnitTypeEnum.Pixel, Document.CreationDpi);
            }
            catch
            {
                width = Document.ToRU(c_DefWidthMm, UnitTypeEnum.Mm);
            }
        }

        /// <summary>
        /// The width argument is not used; only the measured height, or the 30 mm default, is
        /// returned.
        /// </summary>
        protected internal override void GetContentAutoHeight(double width, ref double height)
        {
            using BarcodeExRendererOwner barcodeExRendererOwner = new BarcodeExRendererOwner(this.RenderObject, this);
            BarcodeExRenderer barcodeExRenderer = new BarcodeExRenderer(barcodeExRendererOwner, this.Document.CreationGraphics);

            try
            {
                C1.Win.Interop.Size size = barcodeExRenderer.GetSize(barcodeExRendererOwner.Text);
                height = Document.ToRU(size.Height, UnitTypeEnum.Pixel, Document.CreationDpi);
            }
            catch
            {
                height = Document.ToRU(c_DefHeightMm, UnitTypeEnum.Mm);
            }
        }

        public RenderBarCodeEx RenderObject
        {
            get
            {
                return (RenderBarCodeEx)base.RenderObject;
            }
        }

        /// <summary>
        /// Captures everything the renderer needs from one RenderBarCodeEx at construction, so the
        /// script formatting and font creation happen once per draw or measure call.
        /// </summary>
        private class BarcodeExRendererOwner : IBarcodeExRendererOwner, IDisposable
        {
            private bool _disposeFont;
            private BarcodeOptions _options;
            private string _text;
            private Font _font;
            private Color _foreColor;
            private C1.BarCode.CodeType _codeStyle;

            public BarcodeExRendererOwner(RenderBarCodeEx renderBarCodeEx, IScriptContext scriptContext)
            {

                this._options = renderBarCodeEx.Options;

                object obj;
                // A precomputed calculated text takes priority over the raw Text. Either way, the
                // result is formatted again with the fragment as script context.
                if (renderBarCodeEx.GetCalculatedValue(RenderBarCodeEx.c_flgCVText, out obj))
                {
                    _text = (string)obj;
                }
                else
                {
                    _text = renderBarCodeEx.Text;
                }

                _text = renderBarCodeEx.Document.ScriptEngine.Format(_text, scriptContext, true);

                // GetFont reports through _disposeFont whether it created a new font; Dispose
                // relies on this flag.
                _font = renderBarCodeEx.Style.GetFont(scriptContext, out _disposeFont);
                _foreColor = Utils.FromWpfColor(renderBarCodeEx.Style.TextColor);
                // If the bar code type has no entry in the mapping, TryGetValue leaves _codeStyle
                // at the default CodeType value and no error is raised.
                BarCodeExUtils.MappingCodeTypeToBarCodeEnum.TryGetValue(renderBarCodeEx.BarCodeType, out _codeStyle);
            }

            #region IDisposable Members

            /// <summary>
            /// Only a font this owner was told to dispose is freed. Clearing the field makes a
            /// second Dispose call do nothing.
            /// </summary>
            public void Dispose()
            {
                if (_disposeFont && _font != null)
                {
                    _font.Dispose();
                    _font = null;
                }
            }

            #endregion

            #region IBarcodeExRendererOwner Members

            public BarcodeOptions Options
            {
                get
                {
                    return _options;
                }
            }

            public Font Font
            {
                get
                {
                    return _font;
                }
            }

            public Color ForeColor
            {
                get
                {
                    return _foreColor;
                }
            }

            public string Text
            {
                get
                {
                    return _text;
                }
            }

            public C1.BarCode.CodeType CodeStyle
            {
                get
                {
                    return _codeStyle;
                }
            }


            #endregion
        }
    }
}
