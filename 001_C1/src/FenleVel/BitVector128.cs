/*
 * Holds 128 flags in two 64-bit words: bits 0–63 go in _flags1 and bits 64–127 in _flags2. The
 * flags can be read and written one bit at a time or as a single decimal number. The native
 * serializer writes them and reads them back under property ids 1 and 2.
 */
using System;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	internal struct BitVector128 : IC1NativeSerializable
	{

		private UInt64 _flags1;
		private UInt64 _flags2;

		// 2^64, the value of bit 64: one unit of the upper word.
		private const decimal c_upperWordUnit = 18446744073709551616m;

		internal bool ShouldSerialize()
		{
			return _flags1 != (UInt64)0L || _flags2 != (UInt64)0L;
		}

		public override string ToString()
		{
			return this.GetValue().ToString();
		}

		public void Clear()
		{
			_flags1 = (UInt64)0L;
			_flags2 = (UInt64)0L;
		}

		public bool IsBitSet(int bit)
		{
			// Bit 70, for example, lands on bit 6 of _flags2.
			if (bit >= 64)
			{
				return ((long)_flags2 & (1L << (bit - 64))) != 0L;
			}
			return ((long)_flags1 & (1L << bit)) != 0L;
		}

		public void SetBit(int bit, bool value)
		{
			if (bit >= 64)
			{
				if (value)
				{
					_flags2 |= (1UL << (bit - 64));
				}
				else
				{
					_flags2 &= ~(1UL << (bit - 64));
				}
			}
			else
			{
				if (value)
				{
					_flags1 |= (1UL << bit);
				}
				else
				{
					_flags1 &= ~(1UL << bit);
				}
			}
		}

		/// <summary>
		/// Combines the words as _flags2 × 2^64 + _flags1, so _flags2 = 1 and _flags1 = 5 give
		/// 18446744073709551621.
		/// </summary>
		public decimal GetValue()
		{
			if (_flags2 > (UInt64)0L)
			{
				return decimal.Multiply((decimal)_flags2, c_upperWordUnit) + (decimal)_flags1;
			}
			return (decimal)_flags1;

		}
		public void SetValue(decimal value)
		{
			// Values above UInt64.MaxValue are split by quotient and remainder of 2^64, so 2^64 +
			// 5 gives _flags2 = 1 and _flags1 = 5. The decimal-to-ulong casts drop any fractional
			// part.
			if (value > new decimal(0xffffffffffffffffL))
			{
				_flags2 = (UInt64)(value / c_upperWordUnit);
				_flags1 = (UInt64)(value % c_upperWordUnit);
			}
			else
			{
				_flags2 = 0L;
				_flags1 = (UInt64)value;
			}

		}

		# region IC1NativeSerializable Members

		private const int c_pidFirst = 1;

		private const int c_pidFlags1 = c_pidFirst + 0;
		private const int c_pidFlags2 = c_pidFirst + 1;

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			writer.WriteUint64Prop(c_pidFlags1, _flags1, 0);
			writer.WriteUint64Prop(c_pidFlags2, _flags2, 0);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
			{
				switch (reader.PropId)
				{
					case c_pidFlags1:
						_flags1 = reader.ReadUint64();
						break;
					case c_pidFlags2:
						_flags2 = reader.ReadUint64();
						break;
				}
			}
		}
		#endregion
	}
}
