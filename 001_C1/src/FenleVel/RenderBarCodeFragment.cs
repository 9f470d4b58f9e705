/*
 * Lays out and draws a RenderBarCode object by handing itself to BarCodeUtils for each auto-size
 * and draw call. BarCodeUtils gets the actual barcode renderer back through
 * IBarCodeFragment.BuildBarCode.
 */
using C1.FenleVel.Scripting;
using C1.FenleVel.BarCode;
using C1.Win.Interop;
using System.Drawing;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents an isolated portion of a RenderBarCode object.
    /// </summary>
    public class RenderBarCodeFragment : RenderFragment, IBarCodeFragment
    {
        internal RenderBarCodeFragment()
        {
        }

        internal RenderBarCodeFragment(RenderObject ro)
            : base(ro)
        {
        }

        protected override RenderFragment CreateSame()
        {
            return new RenderBarCodeFragment(this.RenderObject);
        }

        protected internal override void GetContentAutoWidth(double height, ref double width)
        {
            width = BarCodeUtils.GetContentAutoWidth(this, height);
        }

        protected internal override void GetContentAutoHeight(double width, ref double height)
        {
            height = BarCodeUtils.GetContentAutoHeight(this, width);
        }

        protected internal override void GetContentAutoSize(ref double width, ref double height)
        {
            BarCodeUtils.GetContentAutoSize(this, ref width, ref height);
        }

        protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
        {
            return DrawingFlagsEnum.BeginHyperlink;
        }

        protected override void InternalDraw(Graphics graphics, DrawParams drawParams)
        {
            BarCodeUtils.Draw(this, graphics, drawParams);
        }

        public RenderBarCode RenderObject
        {
            get
            {
                return (RenderBarCode)base.RenderObject;
            }
        }

        /// <summary>
        /// The text comes from the calculated value when one is stored, otherwise from Text, and is
        /// then formatted with this fragment as script context. The renderer is built from the
        /// resolved text, the code type, ShowText and the style's text angle. Font and text color
        /// are set on it afterwards.
        /// </summary>
        BarCodeRenderer IBarCodeFragment.BuildBarCode()
        {
            string text;
            object newVal;
            if (this.RenderObject.GetCalculatedValue(RenderBarCode.c_flgCVText, out newVal))
                text = (string)newVal;
            else
                text = this.RenderObject.Text;

            text = this.Document.ScriptEngine.Format(text, this, true);

            BarCodeRenderer renderer = BarCodeUtils.CreateBarCodeRenderer(
                text, this.RenderObject.BarCodeType, this.RenderObject.ShowText, this.RenderObject.Style.TextAngle);
            renderer.Font = this.RenderObject.Style.Font;
            renderer.ForeColor = Utils.FromWpfColor(this.RenderObject.Style.TextColor);
            return renderer;
        }

    }
}
