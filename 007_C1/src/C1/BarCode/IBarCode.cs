/*
 * Internal contract for one barcode symbol: Init takes the value and a check-digit flag,
 * CalculateSize turns a desired size into an actual one, and Render draws through an
 * IDrawingDevice.
 */
using C1.Win.Interop;
using Color = System.Drawing.Color;

namespace C1.BarCode
{
    internal interface IBarCode
    {
        void Init(string value, bool checkDigit);
        string CaptionLabel { get; }
        bool HasFnc1Support { get; }
        BarCodeOptionsBase Options { get; }

        void Render(IDrawingDevice dc, Color fillColor, Point location);

        Size CalculateSize(Size desiredSize);

        //For 1D barcode
        double FixedModuleSize { get; set; }
        bool IsAutoModuleSize { get; set; }

        GS1CompositeType GS1CompositeType { get; set; }
    }
}
