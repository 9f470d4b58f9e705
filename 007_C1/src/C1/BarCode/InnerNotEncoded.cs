namespace C1.BarCode
{
	/// <summary>
	/// Symbologies whose encoders are not written in this build: ZXing.Net has no writer for
	/// them, and each rests on normative tables of its standard that are not at hand here
	/// (Code 49: the word patterns; DataBar Limited: the 89 check character patterns;
	/// Data Matrix ECC 000-140: the bit placement and convolutional codes). They refuse every
	/// value with a BarCodeException that names the symbology.
	/// </summary>
	internal abstract class InnerNotEncoded : InnerGridBarCode
	{
		protected abstract string SymbologyName { get; }

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			throw NotEncoded(SymbologyName);
		}

		internal static BarCodeException NotEncoded(string symbology)
		{
			return new BarCodeException(symbology + " is not encoded in this build.");
		}
	}

	internal class InnerCode49 : InnerNotEncoded
	{
		public bool Grouping;
		public int GroupNo;
		protected override string SymbologyName { get { return "Code 49"; } }
	}

	internal class InnerDataMatrix140 : InnerDataMatrix
	{
		protected override void Encode()
		{
			throw InnerNotEncoded.NotEncoded("Data Matrix ECC 000-140");
		}

		protected override void CalculateAutoModuleSize()
		{
		}

		protected override C1.Win.Interop.Size OnCalculateSize()
		{
			return new C1.Win.Interop.Size();
		}

		protected override void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor)
		{
		}
	}
}

namespace C1.BarCode
{
	internal class InnerRSSLimited : InnerNotEncoded
	{
		protected override string SymbologyName { get { return "GS1 DataBar Limited"; } }
	}
}
