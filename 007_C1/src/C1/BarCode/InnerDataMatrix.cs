/*
 * Generates Data Matrix symbols on conversion by running Encode and then PlaceModule, reporting
 * any encoding failure as a BarCodeException.
 */
using C1.BarCode;

namespace C1.BarCode
{
	internal abstract class InnerDataMatrix : InnerBarCodeBase
	{
		protected virtual void Encode()
		{
			// The default only allocates gh sized by MaxCodeWords, so overriding that property
			// changes the buffer length.
			this.gh = new byte[this.MaxCodeWords];
		}

		protected virtual void PlaceModule(){}

		public const int QuietZone = 0;

		public virtual int MaxCodeWords
		{
			get{ return 4096; }
		}

		public DataMatrixEcc200SymbolSize  Ecc200SymbolSize  = DataMatrixEcc200SymbolSize .SquareAuto;
        public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize = DataMatrixEcc000_140SymbolSize.Auto;

        public DataMatrixEcc200EncodingMode Ecc200EncodingMode = DataMatrixEcc200EncodingMode.Auto;
        public DataMatrixEccMode EccMode = DataMatrixEccMode.ECC200;

        public bool StructuredAppend = false;
        public int StructureNumber = 0;
        public byte FileIdentifier = 0;
        public bool UseISOStandardPlacement = false;

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			try
			{
				this.Encode();
			}
			catch(BarCodeException exp)
			{
				throw exp;
			}
			catch
			{
				// Any other exception from Encode becomes a bare BarCodeException, so callers
				// catch one type.
				throw new BarCodeException();
			}
			// Reached only when Encode returns normally.
			PlaceModule();
		}
	}
}
