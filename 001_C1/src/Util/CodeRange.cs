using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Util
{
	/// <summary>
	/// An inclusive range of UTF-16 code units, from _first to _last. The constructors enforce
	/// first &lt;= last, so a single character is the range (c, c).
	/// </summary>
	public class CodeRange : ICloneable
	{
		#region Implementation

		/// <summary>
		/// The fields are internal so that CodeRanges can widen ranges in place while merging.
		/// Bypassing the constructor this way skips the first &lt;= last check.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("First")]
		[DefaultValue(0)]
		internal ushort _first;
		[System.Xml.Serialization.XmlAttribute("Last")]
		[DefaultValue(0)]
		internal ushort _last;

		#endregion

		#region Constructor

		internal CodeRange()
		{
		}

		internal CodeRange(ushort first, ushort last)
		{
			// A reversed range is rejected here, because the merge logic in CodeRanges assumes
			// every range is ordered.
			if (first > last)
			{
				throw new ArgumentException();
			}
			_first = first;
			_last = last;
		}

		public CodeRange(char ch)
			: this(ch, ch)
		{
		}

		public CodeRange(char first, char last)
			: this((ushort)first, (ushort)last)
		{
		}

		#endregion

		#region Public methods

		public CodeRange Clone()
		{
			return new CodeRange(_first, _last);
		}

		/// <summary>
		/// Inclusive on both ends, so a range contains itself.
		/// </summary>
		public bool Contains(CodeRange cr)
		{
			return cr._first >= _first && cr._last <= _last;
		}

		#region Surrogate chars

		public static bool IsSurrogateHigh(char ch)
		{
			return ch >= 0xD800 && ch <= 0xDBFF;
		}

		public static bool IsSurrogateLow(char ch)
		{
			return ch >= 0xDC00 && ch <= 0xDFFF;
		}

		/// <summary>
		/// Returns false rather than throwing when idx leaves no room for idx + 1. A negative idx,
		/// or the last index, both give false.
		/// </summary>
		public static bool IsSurrogatePair(string text, int idx)
		{
			if (idx < 0 || idx > text.Length - 2)
				return false;
			return IsSurrogateHigh(text[idx]) && IsSurrogateLow(text[idx + 1]);
		}

		public static bool IsSurrogatePair(char[] text, int idx)
		{
			if (idx < 0 || idx > text.Length - 2)
				return false;
			return IsSurrogateHigh(text[idx]) && IsSurrogateLow(text[idx + 1]);
		}

		/// <summary>
		/// Example: high 0xD83D and low 0xDE00 give 0x3D * 0x400 + 0x200 + 0x10000 = 0x1F600. The
		/// inputs are not checked to be surrogates.
		/// </summary>
		public static int ToUtf32(char highSurrogate, char lowSurrogate)
		{
			return (highSurrogate - 0xD800) * 0x400 + (lowSurrogate - 0xDC00) + 0x10000;
		}

		public static int ToUtf32(string text, int idx)
		{
			// No bounds check is made here, so idx + 1 must be inside the string, or the indexer
			// throws.
			char high = text[idx], low = text[idx + 1];
			return ToUtf32(high, low);
		}

		// based on http://en.wikipedia.org/wiki/UTF16#Example_UTF-16_encoding_procedure

		static public string FromUtf32(int codePoint)
		{
			// Values below 0x10000 map to a single char. Example for the surrogate split: 0x1F600
			// - 0x10000 = 0xF600, 0xF600 / 0x400 = 0x3D gives 0xD83D, and 0xF600 % 0x400 = 0x200
			// gives 0xDE00.
			if (codePoint < 0x10000)
				return Char.ToString((char)codePoint);

			// split into surrogates
			codePoint -= 0x10000;
			return new string(new[] {
				(char)(codePoint / 0x400 + 0xD800),
				(char)(codePoint % 0x400 + 0xDC00) });
		}
		#endregion

		#endregion

		#region Public Properties

		public int First
		{
			get { return _first; }
		}

		public int Last
		{
			get { return _last; }
		}

		#endregion

		#region ICloneable

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion
	}

	#region CodeRanges

	/// <summary>
	/// Implements a collection of CodeRange that are useful to describe Unicode ranges supported
	/// by FontDef.
	/// </summary>
	/// <remarks>Code Ranges are used by fonts to describe which glyphs it supports, that is,
	/// which characters of the font can be properly displayed. The FontDef object has a
	/// CodeRanges property that describes which glyphs are contained in the font file 
	/// <see cref="System.Drawing.Font">System.Drawing.Font</see> class).
	/// 
	/// <para>This class is a List&#60;<see cref="CodeRange" />&#62; with additional methods
	/// for convenience and for managing of Code Ranges.</para>
	/// </remarks>
	public class CodeRanges : List<CodeRange>, ICloneable
	{
		#region Building methods

		/// <summary>
		/// Binary search over ranges that are sorted and do not overlap. If c sits just outside a
		/// range, that range is widened to cover c and merged with the neighbour it now touches.
		/// Returns true when c ends up covered, with index pointing at the covering range.
		/// Otherwise returns false, with index set to the slot where a new range must be inserted
		/// to keep the order.
		/// </summary>
		private bool FindCodeRangeIndex(ushort c, out int index)
		{
			if (this.Count == 0)
			{
				index = 0;
				return false;
			}

			int lo = 0;
			int hi = this.Count - 1;

			do
			{
				index = (hi - lo) / 2 + lo;
				CodeRange range = this[index];
				if (c >= range._first && c <= range._last)
					return true;

				// Example: for [A-C] and [E-G], adding D extends [A-C] to [A-D]. E minus D is 1,
				// so the ranges touch and are folded into one [A-G].
				if (range._first - 1 == c)
				{
					range._first = c;
					// After a merge, the surviving range sits one slot lower, so index is moved
					// back to it.
					if (index > 0 && (this[index]._first - this[index - 1]._last) <= 1)
					{
						this[index - 1]._last = this[index]._last;
						this.RemoveAt(index);
						index = (index - 1);
					}
					return true;
				}

				if (range._last + 1 == c)
				{
					range._last = c;
					if (index < Count - 1 && (this[index + 1]._first - this[index]._last) <= 1)
					{
						this[index + 1]._first = this[index]._first;
						RemoveAt(index);
					}
					return true;
				}

				if (range._last < c)
					lo = index + 1;
				else
					hi = index - 1;
			} while (lo <= hi);

			index = lo;
			return false;
		}

		/// <summary>
		/// Inserts [first, last] while keeping the list sorted, non-overlapping and free of
		/// touching neighbours. Both ends are located first, and FindCodeRangeIndex may already
		/// have widened or merged ranges at each end. Every range lying between the two ends is
		/// then removed and absorbed.
		/// </summary>
		private void AddCodeRange(ushort first, ushort last)
		{
			int firstIdx;
			bool hasFirst = FindCodeRangeIndex(first, out firstIdx);
			int lastIdx;
			bool hasLast = FindCodeRangeIndex(last, out lastIdx);

			if (hasFirst)
			{
				// If last is already covered, the merged range must reach that range's end. If
				// not, lastIdx is an insertion slot, and the range just before it is the last one
				// absorbed.
				if (hasLast)
					last = this[lastIdx]._last;
				else
					lastIdx--;

				for (int i = 0; i < lastIdx - firstIdx; i++)
					RemoveAt(firstIdx + 1);
				this[firstIdx]._last = last;
			}
			else if (hasLast)
			{
				this[lastIdx]._first = first;
				for (int i = 0; i < lastIdx - firstIdx; i++)
					RemoveAt(firstIdx);
			}
			else if (firstIdx == lastIdx)
				Insert(firstIdx, new CodeRange(first, last));
			else
			{
				// lastIdx is an insertion slot: the range just before it is the last one absorbed,
				// and the one at firstIdx is kept to hold [first, last].
				--lastIdx;
				for (int i = 0; i < lastIdx - firstIdx; i++)
					RemoveAt(firstIdx + 1);
				this[firstIdx]._first = first;
				this[firstIdx]._last = last;
			}
		}
		#endregion

		#region Public methods

		#region Building methods

		/// <summary>
		/// Adds CodeRange items getting the values from an array of chars.
		/// </summary>
		/// <remarks>Each character of the array is added individually to the
		/// CodeRanges collection.</remarks>
		/// <param name="chars">Array of chars to add.</param>
		public void Add(char[] chars)
		{
			for (int i = 0; i < chars.Length; i++)
			{
				Add(chars[i]);
			}
		}

		/// <summary>
		/// Adds CodeRange items getting the values from a string.
		/// </summary>
		/// <remarks>Each character of the string generates a corresponding CodeRange in the
		/// CodeRanges collection.</remarks>
		/// <param name="s">String to add.</param>
		public void Add(string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				Add(s[i]);
			}
		}

		/// <summary>
		/// Overloaded. Adds a CodeRange item from a char value.
		/// </summary>
		/// <remarks>This overload adds a specific, individual UTF-16 character
		/// (<see cref="CodeRange" />) into the collection.</remarks>
		/// <param name="c">Char value to add.</param>
		public void Add(char c)
		{
			// A new single-character range is inserted only when the search could neither find c
			// nor extend a neighbour to cover it.
			int idx;
			if (!FindCodeRangeIndex(c, out idx))
			{
				Insert(idx, new CodeRange(c));
			}
		}
		/// <summary>
		/// Overloaded. Adds a CodeRange item from a <see cref="CodeRange" /> object.
		/// </summary>
		/// <remarks>This overload adds a CodeRange object (<see cref="CodeRange" />)
		/// into the collection.</remarks>
		/// <param name="cr"><see cref="CodeRange">CodeRange</see> object to add.</param>
		public void Add(CodeRange cr)
		{
			AddCodeRange(cr._first, cr._last);
		}

		/// <summary>
		/// Overloaded. Adds a CodeRange item from two char values.
		/// </summary>
		/// <remarks>This overload adds into the collection of CodeRange a range specified by
		/// two unicode characters, that marks the first - last character of the range.</remarks>
		/// <param name="first">First char of the range.</param>
		/// <param name="last">Last char of the range.</param>
		public void Add(char first, char last)
		{
			AddCodeRange(first, last);
		}

		/// <summary>
		/// Adds a CodeRange item without checking if the argument value already exixsts.
		/// </summary>
		/// <param name="cr">CodeRange object to be added.</param>
		public void AddNoCheck(CodeRange cr)
		{
			base.Add(cr);
		}

		/// <summary>
		/// Adds a collection of CodeRange objects.
		/// </summary>
		/// <remarks>This overload adds a collection of CodeRange objects,
		/// <see cref="CodeRange" />, that implement collection,
		/// <see cref="System.Collections.Generic.IEnumerable" />.  This enables a list of individual
		/// CodeRange objects to be added at the call to this method.</remarks>
		/// <param name="crs">A collection of CodeRange objects to be added.</param>
		public void Add(IEnumerable<CodeRange> crs)
		{
			foreach (CodeRange cr in crs)
			{
				this.Add(cr);
			}
		}
		#endregion

		/// <summary>
		/// Converts this collection of code ranges to an array of chars.
		/// </summary>
		/// <returns>Returns an array of chars.</returns>
		public char[] GetGlyphs()
		{
			List<char> chars = new List<char>();
			foreach (CodeRange r in this)
				for (int c = r._first; c <= r._last; c++)
					chars.Add((char)c);
			return chars.ToArray();
		}

		/// <summary>
		/// Creates a new CodeRanges that is a copy of the current CodeRanges instance.
		/// </summary>
		/// <returns>Returns a new CodeRanges object.</returns>
		public CodeRanges Clone()
		{
			// AddNoCheck keeps the source order unchanged, and the ranges are cloned so that
			// merging in the copy cannot change the original.
			CodeRanges res = new CodeRanges();
			foreach (CodeRange cr in this)
				res.AddNoCheck(cr.Clone());
			return res;
		}

		/// <summary>
		/// Copies the CodeRanges collection from the source object to this instance.
		/// </summary>
		/// <param name="source">Source <see cref="CodeRanges" /> object.</param>
		public void AssignFrom(CodeRanges source)
		{
			Clear();
			foreach (CodeRange cr in source)
				AddNoCheck(cr.Clone());
		}

		/// <summary>
		/// Tests if this instance contains a range for each of the 0x0000-0xFFFF characters.
		/// </summary>
		/// <remarks>If it contains a range for each character the method
		/// returns <b>true</b>.
		/// </remarks>
		/// <returns>True if the instance contains a range for each of the 0x0000-0xFFFF characters.
		/// </returns>
		public bool ContainsAllChars()
		{
			int count = 0;
			// Summing lengths is only correct because ranges never overlap. 0x10000 is every value
			// from 0x0000 to 0xFFFF.
			foreach (CodeRange r in this)
				count += r.Last - r.First + 1;
			return count == 0x10000;
		}

		#endregion

		#region ICloneable

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion
	}
	#endregion
}
