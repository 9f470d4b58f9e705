/*
 * Besides the stacked omnidirectional RSS-14 class, this file declares further barcode classes
 * nested inside it, so outside code reaches them through RSS14StackedOmnidirectional. Each one
 * builds a fresh inner encoder on every rebuild. The RSS variants pass the composite type and
 * ASCII. DataMatrix and MicroPDF417 copy their option sets, including the option encoding. The
 * composite classes CCA and CCB carry a column value fixed at construction and use ASCII.
 */
using System;
using System.Text;

namespace C1.BarCode
{
	internal class RSS14StackedOmnidirectional : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			return new InnerRSS14StackedOmnidirectional()
			{
				GS1CompositeType = this.GS1CompositeType,
                Encoding = System.Text.Encoding.ASCII
			};
		}

		internal class RSSExpanded : BarCodeBase
		{
			protected override InnerBarCodeBase OnCreateBarCode()
			{
				return new InnerRSSExpanded()
				{
					GS1CompositeType = this.GS1CompositeType,
					Encoding = System.Text.Encoding.ASCII
				};
			}
		}

		internal class RSSExpandedStacked : BarCodeBase
		{
			public RSSExpandedStacked()
			{
				RssExpandedStackedOptions options = new RssExpandedStackedOptions();
				options.SetNotify(this);
				this.m_Options = options;
			}

			protected override InnerBarCodeBase OnCreateBarCode()
			{
				RssExpandedStackedOptions options = (RssExpandedStackedOptions)this.Options;
				// RowCount comes from the options, and MinHeight is set to 1 here, while the other
				// RSS classes in this file do not set it.
				return new InnerRSSExpandedStacked()
				{
					GS1CompositeType = this.GS1CompositeType,
					MinHeight = 1,
					Encoding = System.Text.Encoding.ASCII,
					RowCount = options.RowCount
				};
			}
		}

		internal class RSSLimited : BarCodeBase
		{
			protected override InnerBarCodeBase OnCreateBarCode()
			{
				return new InnerRSSLimited()
				{
					GS1CompositeType = this.GS1CompositeType,
					Encoding = System.Text.Encoding.ASCII
				};
			}
		}

		internal class DataMatrix : BarCodeBase
		{
			public DataMatrix()
			{
				DataMatrixOptions options = new DataMatrixOptions();
				options.SetNotify(this);
				m_Options = options;
			}

			protected override InnerBarCodeBase OnCreateBarCode()
			{
				DataMatrixOptions options = (DataMatrixOptions)this.Options;
				InnerDataMatrix code;
				// Every mode other than ECC200 uses the ECC000-140 encoder. Both encoders receive
				// the symbol sizes for both families, plus the structured-append settings.
				if (options.EccMode != DataMatrixEccMode.ECC200)
				{
					code = new InnerDataMatrix140();
				}
				else
				{
					code = new InnerDataMatrix200();
				}

				code.Ecc200SymbolSize = options.Ecc200SymbolSize;
				code.Ecc000_140SymbolSize = options.Ecc000_140SymbolSize;
				code.Ecc200EncodingMode = options.Ecc200EncodingMode;
				code.EccMode = options.EccMode;
				code.FileIdentifier = options.FileIdentifier;
				code.StructuredAppend = options.StructuredAppend;
				code.StructureNumber = options.StructureNumber;
				code.Encoding = options.Encoding;
				return code;
			}
		}

		internal class MicroPDF417 : BarCodeBase
		{
			public MicroPDF417()
			{
				MicroPDF417Options options = new MicroPDF417Options();
				options.SetNotify(this);
				m_Options = options;
			}

			protected override InnerBarCodeBase OnCreateBarCode()
			{
				InnerMicroPDF417 barcode = new InnerMicroPDF417();
				var options = (MicroPDF417Options)this.Options;
				barcode.CompactionMode = options.CompactionMode;
				barcode.FileID = options.FileID;
				barcode.SegmentCount = options.SegmentCount;
				barcode.SegmentIndex = options.SegmentIndex;
				// The option named Version goes into SymbolVersion.
				barcode.SymbolVersion = options.Version;
				barcode.Encoding = options.Encoding;
				return barcode;
			}
		}

		internal class CCA : BarCodeBase
		{
			private readonly int _column;

			public CCA(int column)
			{
				// The column is read-only, so a different column needs a new instance; option
				// changes still trigger rebuilds.
				_column = column;
				GS1CompositeOptions options = new GS1CompositeOptions();
				options.SetNotify(this);
				m_Options = options;
			}

			protected override InnerBarCodeBase OnCreateBarCode()
			{
				return new InnerCCA(_column)
				{
					Encoding = Encoding.ASCII
				};
			}
		}

		internal class CCB : BarCodeBase
		{
			private readonly int _column;

			public CCB(int column)
			{
				_column = column;
				GS1CompositeOptions options = new GS1CompositeOptions();
				options.SetNotify(this);
				m_Options = options;
			}

			protected override InnerBarCodeBase OnCreateBarCode()
			{
				return new InnerCCB(_column) { Encoding = Encoding.ASCII };
			}
		}
	}
}
