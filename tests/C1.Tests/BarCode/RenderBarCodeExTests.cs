/*
 * Checks the barcode wrappers against the engines behind them. One test generates a document that
 * holds a QR code and compares its single fragment with the size a separately configured BarEngine
 * computes, converted to document units. The other test gives the UPC-E and EAN-128 renderers good
 * text and bad text.
 */
using System;
using C1.BarCode;
using C1.FenleVel;
using C1.FenleVel.BarCode;
using C1.Win.Interop;
using Xunit;

namespace C1.Tests
{
	public class RenderBarCodeExTests
	{
		/// <summary>
		/// Every drawing call here does nothing, and MeasureString returns an empty size. This lets
		/// CalculateSize2 run without a real graphics surface.
		/// </summary>
		private class NoTextDevice : IDrawingDevice
		{
			public Size MeasureString(string text) { return new Size(); }
			public void FillRectangle(Rect bounds) { }
			public void DrawRectangle(Rect bounds, int strokeThickness, System.Drawing.Color stroke) { }
			public void DrawString(string text, Point point) { }
			public void FillPolygon(Point[] bounds) { }
			public void DrawEllipse(Point center, double rx, double ry, double width) { }
		}

		[Fact]
		public void DocumentLaysTheBarCodeOutAtTheEngineSize()
		{
			var doc = new TelviLor();
			var rbc = new RenderBarCodeEx { BarCodeType = BarCodeEnum.QRCode, Text = "HELLO 123" };
			// The caption is off here and in the engine below, so both sizes cover only the
			// symbol.
			rbc.Options.CaptionPosition = BarCodeCaptionPosition.None;
			doc.Body.Children.Add(rbc);
			doc.Generate();
			Assert.Single(rbc.Fragments);

			// The renderer's module for matrix symbols: 75 twips in whole pixels at the creation dpi.
			float dpi = doc.CreationDpi;
			// At 96 dpi the module is Math.Round(75 / 1440.0 * 96) = 5 pixels exactly; at 120 dpi
			// 6.25 rounds to 6.
			var engine = new BarEngine
			{
				CodeType = BarStyle.cbsQRCode,
				CaptionPos = BarCodeCaptionPosition.None,
				IsAutoModuleSize = false,
				FixedModuleSize = Math.Round(75 / 1440.0 * dpi),
			};
			Size size = engine.CalculateSize2(new NoTextDevice(), "HELLO 123");
			Assert.True(size.Width > 0);
			var bounds = rbc.Fragments[0].Bounds;
			// The pixel sizes are converted at the same dpi that gave the module, and are compared
			// to six decimal places.
			Assert.Equal(doc.ToRU(size.Width, UnitTypeEnum.Pixel, dpi), bounds.Width, 6);
			Assert.Equal(doc.ToRU(size.Height, UnitTypeEnum.Pixel, dpi), bounds.Height, 6);
		}

		[Fact]
		public void EncodersTakeWellFormedTextAndRefuseAWrongCheckDigit()
		{
			System.Drawing.SizeF size;
			var renderer = new BarCodeRenderer { CodeType = CodeTypeEnum.UpcE };
			renderer.Text = "012345000058";
			Assert.True(renderer.Measure(out size));
			renderer.Text = "012345000059";
			// Measure returns false for the second string, which differs only in its last digit,
			// and ErrorCode records the reason.
			Assert.False(renderer.Measure(out size));
			Assert.Equal(ErrorCode.CanNotEncode, renderer.ErrorCode);

			// EAN-128 text in barcode form: a fixed-length group of exactly its length
			renderer = new BarCodeRenderer { CodeType = CodeTypeEnum.Ean128 };
			renderer.Text = "\u00ca0112345678901231\u00ca10AB";
			Assert.True(renderer.Measure(out size));
		}
	}
}
