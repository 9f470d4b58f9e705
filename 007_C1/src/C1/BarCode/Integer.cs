/*
 * Arbitrary-precision signed integer arithmetic: a value is held as a sign flag plus a
 * little-endian list of base-10000 limbs, each from 0 to 9999. Strings and longs come in through
 * the constructors and implicit casts, and go out through ToString and the explicit long cast.
 * Every mixed-type operator overload reduces to its Integer-Integer form. The signed + and -
 * operators compare magnitudes with Comp and then call the magnitude helpers Add and Subtract; *
 * and Divide work on magnitudes and set the sign at the end. Overflow when casting to long is
 * reported through the nested NumericException, whose text comes from the Defines table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.BarCode
{
	#region Integer
	/// <summary>
	/// The operators never change their operands; each one builds a new Integer, so ++ and --
	/// rebind the variable instead of mutating a shared object.
	/// </summary>
	internal class Integer
	{
		/// <summary>
		/// Magnitude limbs, least significant first; 123456 is stored as [3456, 12], and an empty
		/// list reads as zero in ToString.
		/// </summary>
		protected List<int> m_Vals = new List<int>();
		/// <summary>
		/// Sign flag; the limbs in m_Vals hold only the magnitude.
		/// </summary>
		protected bool m_Signed = false;
		/// <summary>
		/// This is the limb base, not a digit count: each limb holds four decimal digits, which
		/// ToString pads with d4 and SetValue groups by place value up to 1000.
		/// </summary>
		protected const int MaxDigits = 10000;

		#region public 

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Integer() { }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Integer(string val)
		{
			this.SetValue(val);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Integer(long val)
		{
			m_Vals.Clear();
			m_Signed = val < 0;
			if (m_Signed) val = -val;
			// The do-while always adds at least one limb, so 0 becomes [0] rather than an empty
			// list.
			do
			{
				m_Vals.Add((int)(val % MaxDigits));
				val /= MaxDigits;
			} while (val != 0);
		}

		/// <summary>
		/// コピー
		/// </summary>
		public virtual object Clone()
		{
			Integer ret = new Integer();
			ret.m_Signed = this.m_Signed;
			// ToList gives the clone its own list, so Subtract can borrow in place on the copy
			// without touching the original.
			ret.m_Vals = m_Vals.ToList();
			return ret;
		}
		#endregion public 

		#region Property

		/// <summary>
		/// toStringを実装
		/// </summary>
		/// <returns>数値文字列</returns>
		public override string ToString()
		{
			string val = "";
			if (m_Vals.Count == 0) val = "0";
			else
			{
				int i;
				// Every limb below the top one is padded to four digits and the top one is not:
				// [5, 12] gives "0005" and then "120005".
				for (i = 0; i < m_Vals.Count - 1; i++)
					val = m_Vals[i].ToString("d4", System.Globalization.CultureInfo.CurrentCulture) + val;
				val = m_Vals[i].ToString(System.Globalization.CultureInfo.CurrentCulture) + val;
			}
			if (m_Signed) val = "-" + val;
			return val;
		}
		#endregion Property

		#region Operator

		#region Add

		/// <summary>
		/// 足す演算
		/// </summary>
		public static Integer operator +(Integer a, string b)
		{
			return a + new Integer(b);
		}

		/// <summary>
		/// 足す演算
		/// </summary>
		public static Integer operator +(Integer a, long b)
		{
			return a + new Integer(b);
		}

		/// <summary>
		/// 足す演算
		/// </summary>
		public static Integer operator +(Integer a, Integer b)
		{
			// Mixed signs become a magnitude subtraction, and Comp(..., false) picks the larger
			// operand so that Subtract never goes below zero; 3 + (-5) takes Subtract(-5, 3) = 2
			// and marks it negative, giving -2.
			if (!a.m_Signed && b.m_Signed)
			{
				if (Comp(a, b, false) >= 0)
					return Integer.Subtract(a, b);

				Integer ret2 = Integer.Subtract(b, a);
				ret2.m_Signed = true;
				return ret2;
			}
			if (a.m_Signed && !b.m_Signed)
			{
				// Subtract(b, a) clones b, so the result is unsigned when |a| <= |b|, and that
				// includes zero.
				if (Comp(a, b, false) <= 0)
					return Integer.Subtract(b, a);

				Integer ret2 = Integer.Subtract(a, b);
				ret2.m_Signed = true;
				return ret2;
			}
			// When both signs match, the magnitudes are added and the shared sign is kept.
			Integer ret = Integer.Add(a, b);
			ret.m_Signed = a.m_Signed;
			return ret;
		}

		/// <summary>
		/// ++ 演算
		/// </summary>
		public static Integer operator ++(Integer a)
		{
			return a + new Integer(1);
		}
		#endregion Add

		#region Subtract

		/// <summary>
		/// 引く演算
		/// </summary>
		public static Integer operator -(Integer a, string b)
		{
			return a - new Integer(b);
		}

		/// <summary>
		/// 引く演算
		/// </summary>
		public static Integer operator -(Integer a, long b)
		{
			return a - new Integer(b);
		}

		/// <summary>
		/// 引く演算
		/// </summary>
		public static Integer operator -(Integer a, Integer b)
		{
			// A negative minus a positive grows in magnitude: -3 - 4 adds 3 and 4 and marks the 7
			// negative.
			if (a.m_Signed && !b.m_Signed)
			{
				Integer ret = Integer.Add(a, b);
				ret.m_Signed = true;
				return ret;
			}

			// A positive minus a negative adds the magnitudes, and Add returns an unsigned result.
			if (!a.m_Signed && b.m_Signed)
				return Integer.Add(a, b);

			int i = Comp(a, b, false);

			//同じ
			if (i == 0)
				return new Integer(0);

			Integer ret2;
			//前の方が小さい
			if (i < 0)
			{
				// The result takes the opposite of a's sign: -3 - (-5) gives 5 - 3 = 2, unsigned.
				ret2 = Integer.Subtract(b, a);
				ret2.m_Signed = !a.m_Signed;
			}
			else
			{
				ret2 = Integer.Subtract(a, b);
				ret2.m_Signed = a.m_Signed;
			}
			return ret2;
		}

		/// <summary>
		/// -- 演算
		/// </summary>
		public static Integer operator --(Integer a)
		{
			return a - new Integer(1);
		}
		#endregion Subtract

		#region Multiply
		/// <summary>
		/// 掛ける演算
		/// </summary>
		public static Integer operator *(Integer a, string b)
		{
			return a * new Integer(b);
		}

		/// <summary>
		/// 掛ける演算
		/// </summary>
		public static Integer operator *(Integer a, long b)
		{
			return a * new Integer(b);
		}

		/// <summary>
		/// 掛ける演算
		/// </summary>
		public static Integer operator *(Integer a, Integer b)
		{
			// Schoolbook multiplication on limbs: the partial product of limbs i and j lands at
			// index i + j, and va + vb limbs are enough to hold the whole product.
			int i, j;
			Integer ret;

			int va = a.m_Vals.Count, vb = b.m_Vals.Count;
			int tmp, num = va + vb;

			ret = new Integer();
			ret.m_Vals = new List<int>(new int[num]);

			for (i = 0; i < vb; i++)
			{
				for (j = 0; j < va; j++)
				{
					// A limb product is at most 9999 * 9999 = 99980001, which fits in int; its
					// high part goes one limb higher.
					tmp = b.m_Vals[i] * a.m_Vals[j];
					if (tmp < MaxDigits) ret.m_Vals[i + j] += tmp;
					else
					{
						ret.m_Vals[i + j + 1] += tmp / MaxDigits;
						ret.m_Vals[i + j] += (tmp % MaxDigits);
					}
				}
			}
			// A second pass pushes each accumulated limb's overflow upward; 9999 * 9999 ends as
			// [1, 9998], which reads "99980001".
			for (i = 0; i < num; i++)
			{
				if (ret.m_Vals[i] < MaxDigits) continue;
				ret.m_Vals[i + 1] += (ret.m_Vals[i] / MaxDigits);
				ret.m_Vals[i] %= MaxDigits;
			}
			// Leading zero limbs are trimmed; a zero product keeps a single zero limb.
			for (i = num - 1; i > 0 && ret.m_Vals[i] == 0; i--, num--) ;
			if (ret.m_Vals.Count != num)
				ret.m_Vals.RemoveRange(num, ret.m_Vals.Count - num);
			// The result is negative only when the operand signs differ and it is not zero.
			ret.m_Signed = !(a.m_Signed == b.m_Signed) && ret.m_Vals.Any(v => v != 0);
			return ret;
		}
		#endregion Multiply

		#region Divide
		/// <summary>
		/// 割る演算
		/// </summary>
		public static Integer operator /(Integer a, string b)
		{
			return a / new Integer(b);
		}

		/// <summary>
		/// 割る演算
		/// </summary>
		public static Integer operator /(Integer a, long b)
		{
			return a / new Integer(b);
		}

		/// <summary>
		/// 割る演算
		/// </summary>
		public static Integer operator /(Integer a, Integer b)
		{
			return Divide(a, b, true);
		}

		/// <summary>
		/// 余り演算
		/// </summary>
		public static Integer operator %(Integer a, string b)
		{
			return a % new Integer(b);
		}

		/// <summary>
		/// 余り演算
		/// </summary>
		public static Integer operator %(Integer a, long b)
		{
			return a % new Integer(b);
		}

		/// <summary>
		/// 余り演算
		/// </summary>
		public static Integer operator %(Integer a, Integer b)
		{
			return Divide(a, b, false);
		}
		#endregion Divide

		#region NotEqual
		/// <summary>
		/// 等しくない演算
		/// </summary>
		public static bool operator !=(Integer a, string b)
		{
			return a != new Integer(b);
		}

		/// <summary>
		/// 等しくない演算
		/// </summary>
		public static bool operator !=(Integer a, long b)
		{
			return a != new Integer(b);
		}

		/// <summary>
		/// 等しくない演算
		/// </summary>
		public static bool operator !=(Integer a, Integer b)
		{
			// Comp with true compares signed values, so -1 < 1 and -5 < -3 for all the comparison
			// operators.
			return Comp(a, b, true) != 0;
		}
		#endregion NotEqual

		#region Equal
		/// <summary>
		/// 等しい演算
		/// </summary>
		public static bool operator ==(Integer a, string b)
		{
			return a == new Integer(b);
		}

		/// <summary>
		/// 等しい演算
		/// </summary>
		public static bool operator ==(Integer a, long b)
		{
			return a == new Integer(b);
		}

		/// <summary>
		/// 等しい演算
		/// </summary>
		public static bool operator ==(Integer a, Integer b)
		{
			return Comp(a, b, true) == 0;
		}
		#endregion Equal

		#region GEqual
		/// <summary>
		/// 以上演算
		/// </summary>
		public static bool operator >=(Integer a, string b)
		{
			return a >= new Integer(b);
		}

		/// <summary>
		/// 以上演算
		/// </summary>
		public static bool operator >=(Integer a, long b)
		{
			return a >= new Integer(b);
		}

		/// <summary>
		/// 以上演算
		/// </summary>
		public static bool operator >=(Integer a, Integer b)
		{
			return Comp(a, b, true) >= 0;
		}
		#endregion GEqual

		#region LEqual
		/// <summary>
		/// 以下演算
		/// </summary>
		public static bool operator <=(Integer a, string b)
		{
			return a <= new Integer(b);
		}

		/// <summary>
		/// 以下演算
		/// </summary>
		public static bool operator <=(Integer a, long b)
		{
			return a <= new Integer(b);
		}

		/// <summary>
		/// 以下演算
		/// </summary>
		public static bool operator <=(Integer a, Integer b)
		{
			return Comp(a, b, true) <= 0;
		}
		#endregion LEqual

		#region GThan
		/// <summary>
		/// 超える演算
		/// </summary>
		public static bool operator >(Integer a, string b)
		{
			return a > new Integer(b);
		}

		/// <summary>
		/// 超える演算
		/// </summary>
		public static bool operator >(Integer a, long b)
		{
			return a > new Integer(b);
		}

		/// <summary>
		/// 超える演算
		/// </summary>
		public static bool operator >(Integer a, Integer b)
		{
			return Comp(a, b, true) > 0;
		}
		#endregion GThan

		#region LThan
		/// <summary>
		/// 未満演算
		/// </summary>
		public static bool operator <(Integer a, string b)
		{
			return a < new Integer(b);
		}

		/// <summary>
		/// 未満演算
		/// </summary>
		public static bool operator <(Integer a, long b)
		{
			return a < new Integer(b);
		}

		/// <summary>
		/// 未満演算
		/// </summary>
		public static bool operator <(Integer a, Integer b)
		{
			return Comp(a, b, true) < 0;
		}
		#endregion LThan
		#endregion Operator

		#region Cast

		#region Implicit
		/// <summary>
		/// 暗黙的型変換
		/// </summary>
		public static implicit operator Integer(long val)
		{
			return new Integer(val);
		}

		/// <summary>
		/// 暗黙的型変換
		/// </summary>
		public static implicit operator Integer(string val)
		{
			return new Integer(val);
		}

		/// <summary>
		/// 暗黙的型変換
		/// </summary>
		public static implicit operator string(Integer val)
		{
			return val.ToString();
		}
		#endregion Implicit

		#region Explicit
		/// <summary>
		/// 明示的型変換
		/// </summary>
		public static explicit operator long(Integer val)
		{
			// Horner's scheme from the top limb down: [5, 12] gives 12, then 12 * 10000 + 5 =
			// 120005.
			long ret = 0;

			for (int i = val.m_Vals.Count - 1; i >= 0; i--)
			{
				long tmp = ret;
				ret *= MaxDigits;
				// Dividing back detects a lost multiplication, and a negative sum after adding the
				// limb detects wraparound; either case throws Overflow before the sign is applied.
				if (tmp != ret / MaxDigits)
					throw new NumericException(NumericError.Overflow);
				ret += val.m_Vals[i];
				if (ret < 0)
					throw new NumericException(NumericError.Overflow);
			}
			if (val.m_Signed) ret = -ret;
			return ret;
		}
		#endregion Explicit
		#endregion Cast

		#region Override
		/// <summary>
		/// equalsを実装
		/// </summary>
		public override bool Equals(object obj)
		{
			// Equals and GetHashCode keep the default object behaviour; == and != are the members
			// that compare values.
			return base.Equals(obj);
		}

		/// <summary>
		/// GetHashCodeを実装
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion Override

		#region private

		/// <summary>
		/// 値から複合型に変換するメソッド
		/// </summary>
		protected void SetValue(string val)
		{
			// Only the limbs are reset here; m_Signed is set for a leading '-' and otherwise left
			// as it was.
			m_Vals.Clear();
			// max is 1000, the highest place value inside one limb; digits are read right to left,
			// and a limb is pushed once the place value would reach 10000.
			int i = val.Length, max = MaxDigits / 10;
			// An empty string adds no limb, which leaves an empty list that reads as zero.
			if (i > 0)
			{
				//符号文字の分を外す
				int top = val[0] == '-' ? 1 : 0;
				if (top == 1)
					m_Signed = true;
				// Leading zeros are skipped so the top limb is nonzero; an all-zero string skips
				// the digit loop and yields [0].
				for (; top < i && val[top] == '0'; top++) ;
				int sub = 0, plus = 1, vsub = val.Length - 1;
				for (; vsub >= top; vsub--)
				{
					char wc = val[vsub];
					if (wc >= '0' && wc <= '9')
					{
						// For "123456", the digits 6, 5, 4 and 3 build 3456; then 2 starts a new
						// limb and 1 makes it 12, giving [3456, 12].
						if (plus > max)
						{
							m_Vals.Add(sub);
							plus = 1;
							sub = 0;
						}
						sub += (wc - 0x30) * plus;
						plus *= 10;
					}
					else
					{
						// A non-digit discards every digit to its right and parsing restarts, so
						// "12a34" yields 12.
						m_Vals.Clear();
						plus = 1;
						sub = 0;
					}
				}
				m_Vals.Add(sub);
			}
		}
		#endregion private

		#region protected static

		/// <summary>
		/// 比較処理
		/// </summary>
		protected static int Comp(Integer a, Integer b, bool flg)
		{
			// With flg false only magnitudes are compared; with flg true, differing signs decide
			// at once, and for two negatives each magnitude result is inverted.
			bool sign = false;
			if (flg)
			{
				sign = a.m_Signed;
				if (a.m_Signed && !b.m_Signed) return -1;
				else if (!a.m_Signed && b.m_Signed) return 1;
			}

			// A longer limb list means a larger magnitude, which holds only because leading zero
			// limbs are trimmed.
			int va = a.m_Vals.Count, vb = b.m_Vals.Count;
			if (va > vb)
				return (!sign) ? 1 : -1;
			else if (va < vb)
				return (!sign) ? -1 : 1;
			for (int i = va - 1; i >= 0; i--)
			{
				if (a.m_Vals[i] > b.m_Vals[i])
					return (!sign) ? 1 : -1;
				else if (a.m_Vals[i] < b.m_Vals[i])
					return (!sign) ? -1 : 1;
			}
			return 0;
		}

		/// <summary>
		/// 加算
		/// </summary>
		protected static Integer Add(Integer a, Integer b)
		{
			int i;
			int tanni = 0;
			int va = a.m_Vals.Count, vb = b.m_Vals.Count;
			int val;
			Integer ret = new Integer();
			// The loop runs past both operands while a carry remains, so 9999 + 1 gives [0, 1];
			// the result is always unsigned and callers set the sign.
			for (i = 0; (i < va) || (i < vb) || (tanni != 0); i++)
			{
				val = tanni;
				tanni = 0;
				if (i < va) val += a.m_Vals[i];
				if (i < vb) val += b.m_Vals[i];
				if (val >= MaxDigits)
				{
					tanni = val / MaxDigits;
					val %= MaxDigits;
				}
				ret.m_Vals.Add(val);
			}
			return ret;
		}

		/// <summary>
		/// 減算
		/// </summary>
		private static Integer Subtract(Integer a, Integer b)
		{
			// Precondition: |a| >= |b|, which every caller checks with Comp first. The clone keeps
			// a's sign, and borrows are applied in place on its limbs.
			Integer ret = (Integer)a.Clone();
			int i;
			int va = a.m_Vals.Count, vb = b.m_Vals.Count;
			for (i = 0; i < va || i < vb; i++)
			{
				// A limb left at -1 by the previous borrow becomes 9999 and passes the borrow on;
				// 100000000 - 1 turns [0, 0, 1] into [9999, 9999, 0], which is then trimmed to
				// [9999, 9999].
				if (ret.m_Vals[i] < 0)
				{
					ret.m_Vals[i] = MaxDigits - 1;
					ret.m_Vals[i + 1] -= 1;
				}
				if (i < vb)
				{
					if (ret.m_Vals[i] < b.m_Vals[i])
					{
						ret.m_Vals[i + 1] -= 1;
						ret.m_Vals[i] += MaxDigits;
					}
					ret.m_Vals[i] -= b.m_Vals[i];
				}
			}
			// Leading zero limbs are trimmed, keeping at least one, so Comp can still compare by
			// length.
			for (i = va - 1; i > 0 && ret.m_Vals[i] == 0; i--, va--) ;
			if (ret.m_Vals.Count != va)
				ret.m_Vals.RemoveRange(va, ret.m_Vals.Count - va);
			return ret;
		}

		/// <summary>
		/// 割り算
		/// </summary>
		private static Integer Divide(Integer a, Integer b, bool flg)
		{
			Integer ret = new Integer(0);
			Integer tmp = (Integer)a.Clone();

			int i;
			int va = b.m_Vals.Count;
			int j;
			int vc;
			long top2 = 0, top, top3;

			// top2 packs the one or two most significant limbs of the divisor into a long, and vc
			// counts the divisor limbs below them.
			for (i = va - 1, j = 0; (i >= 0) && (j < 2); j++)
				top2 = top2 * MaxDigits + b.m_Vals[i--];

			vc = i + 1;

			// Each pass removes a multiple x of the divisor from the running remainder tmp, until
			// the divisor exceeds what is left.
			while (Comp(b, tmp, false) <= 0)
			{
				int ofst = tmp.m_Vals.Count;

				// The leading limbs of tmp are gathered until they reach top2; top3 is the trial
				// quotient, and ofst counts the tmp limbs left below.
				for (i = ofst - 1, j = 0, top = 0;
					 (i >= 0) && (top < top2);
					 j++)
					top = top * MaxDigits + tmp.m_Vals[i--];

				// When the divisor is [0] and tmp has limbs, top2 is 0 and this long division
				// throws DivideByZeroException.
				top3 = top / top2;
				ofst = i + 1;

				Integer x;
				// The trial quotient is shifted by ofst - vc limbs, four zeros per limb. For
				// 100000 / 3: top2 = 3 and tmp's top limb 10 gives 3, shifted to 30000; the next
				// pass takes 10000 and gives 3333, leaving quotient 33333 and remainder 1.
				if (ofst > vc)
				{
					x = new Integer(top3.ToString() + new string('0', (ofst - vc) * 4));
				}
				else
				{
					x = new Integer(top3);
				}
				int shift = ofst > vc ? ofst - vc : 0;
				Integer step = new Integer("1" + new string('0', shift * 4));
				// An estimate that is too large is lowered by step, which drops one limb whenever
				// x no longer exceeds it, until x * b fits within tmp.
				while (Comp(tmp, x * b, false) < 0)
				{
					while (shift > 0 && Comp(x, step, false) <= 0)
					{
						shift--;
						step = new Integer("1" + new string('0', shift * 4));
					}
					x = Subtract(x, step);
				}
				tmp = Subtract(tmp, x * b);
				ret = Add(ret, x);
			}
			// The same routine serves for / and %; flg selects the quotient or the remainder, and
			// the quotient gets the sign of the operand signs xor, the remainder that of the dividend; zero is unsigned.
			Integer ret2 = flg ? ret : tmp;
			ret2.m_Signed = (flg ? !(a.m_Signed == b.m_Signed) : a.m_Signed) && ret2.m_Vals.Any(v => v != 0);
			return ret2;
		}
		#endregion protected static

		/// <summary>
		/// エラーメッセージの定義
		/// </summary>
		public class Defines
		{
			/// <summary>
			/// Pairs an error code with its message text for NumericException.
			/// </summary>
			public class NumericErrMessage
			{
				internal NumericError cd;
				internal string Message;

				internal NumericErrMessage(NumericError code, string message)
				{
					cd = code;
					Message = message;
				}
			}

			/// <summary>
			/// Lookup table for NumericException; a code that is not in the table falls back to
			/// "Error = " plus the code name.
			/// </summary>
			public static NumericErrMessage[] MessageList = new NumericErrMessage[]{
				new NumericErrMessage(NumericError.Overflow, "Overflow")
			};
		}

		/// <summary>
		/// エラーコード
		/// </summary>
		public enum NumericError
		{
			// ReSharper disable once InconsistentNaming
			// ReSharper disable once IdentifierTypo
			Overflow = 1
		}

		/// <summary>
		/// エラークラス
		/// </summary>
		[Serializable]
		// ReSharper disable once InconsistentNaming
		// ReSharper disable once IdentifierTypo
		public class NumericException : ApplicationException
		{
			/// <summary>
			/// Message text chosen by the NumericError constructor and returned by Message.
			/// </summary>
			internal string m_Message;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public NumericException()
				: base()
			{
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public NumericException(string message)
				: base(message)
			{
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public NumericException(string message, Exception innerException)
				: base()
			{ }

			// ReSharper disable once UnusedParameter.Local
			protected NumericException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
				: base()
			{ }

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public NumericException(NumericError cd)
				: base()
			{
				int i;
				// Linear search of MessageList for the first entry with this code; if none
				// matches, i ends equal to the list length.
				for (i = 0; i < Defines.MessageList.Length; i++)
					if (Defines.MessageList[i].cd == cd)
						break;
				if (i < Defines.MessageList.Length)
					m_Message = Defines.MessageList[i].Message;
				else
					m_Message = "Error = " + cd.ToString();
			}

			/// <summary>
			/// ステータスメッセージ
			/// </summary>
			public override string Message
			{
				get { return this.m_Message; }
			}
		}
	}
	#endregion Integer
}
