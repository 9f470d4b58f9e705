/*
 * Planet variant of PostNet that changes only the digit table. Each pattern is the PostNet pattern
 * for the same digit with 'N' and 'n' swapped, giving three full-height bars per digit instead of
 * two.
 */
using System;

namespace C1.FenleVel.BarCode
{
	internal class EncoderPlanet : EncoderPostNet
	{
		public EncoderPlanet(BarCodeRenderer owner) : base(owner)
		{
		}

		protected override string RetrievePattern(char c)
		{
			switch (c)
			{
			case '0':
				return "nnNNN";
			case '1':
				return "NNNnn";
			case '2':
				return "NNnNn";
			case '3':
				return "NNnnN";
			case '4':
				return "NnNNn";
			case '5':
				return "NnNnN";
			case '6':
				return "NnnNN";
			case '7':
				return "nNNNn";
			case '8':
				return "nNNnN";
			case '9':
				return "nNnNN";
			default:
				throw new System.ArgumentException();
			}
		}
	}
}
