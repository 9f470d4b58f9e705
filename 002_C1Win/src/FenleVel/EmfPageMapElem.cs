/*
 * Holds one text run from an EMF page map: the index of its record, its flags, its bounding
 * rectangle, its text and the horizontal offset of every character boundary. CharRect and
 * CharIdxAt use those offsets to turn characters into rectangles and points into characters.
 * CompareTo orders elements in reading order: line by line from the top, then left to right. It
 * also places a Point against an element, returning 0 when the element's rectangle contains that
 * point.
 */
using System;
using System.Drawing;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Accumulates elements in Emf file.
	/// </summary>
	internal class EmfPageMapElem : IComparable
	{
		int _emfRecordIndex = -1;
		EmfPageMap.MapItemFlags _flags;
		Rectangle _rect;
		string _text;
		/// <summary>
		/// Offsets from _rect.X; characters i and i+1 bound character i, so there is one more entry
		/// than there are characters.
		/// </summary>
		int[] _charmap;
		/// <summary>
		/// Stays -1 until SetIdx is called.
		/// </summary>
		int _idx = -1;

		public EmfPageMapElem(int emfRecordIndex, EmfPageMap.MapItemFlags flags, Rectangle rect, string text, int[] charmap)
		{
			_emfRecordIndex = emfRecordIndex;
			_flags = flags;
			_rect = rect;
			_text = text;
			_charmap = charmap;
		}

		public void SetIdx(int idx)
		{
			_idx = idx;
		}

		public int EmfRecordIndex
		{
			get { return _emfRecordIndex; }
		}

		public int Idx
		{
			get { return _idx; }
		}

		public EmfPageMap.MapItemFlags Flags 
		{ 
			get { return _flags; } 
		}
	
		public Rectangle Rect 
		{ 
			get { return _rect; } 
		}
	
		public string Text 
		{ 
			get { return _text; } 
		}
	
		public Rectangle CharRect(int charIdx) 
		{ 
			// E.g. X 100, charmap {0,5,12}: character 1 spans X 105, width 7.
			return new Rectangle(_rect.X + _charmap[charIdx], _rect.Y,
				_charmap[charIdx + 1] - _charmap[charIdx], _rect.Height); 
		}

		public Rectangle CharRect(int charIdx, int count)
		{
			return new Rectangle(_rect.X + _charmap[charIdx], _rect.Y,
				_charmap[charIdx + count] - _charmap[charIdx], _rect.Height);
		}
	
		// returns character index or -1 if at given point (p) there is no character
		public int CharIdxAt(Point p)
		{
			if (_rect.Contains(p))
			{
				// Stops one short of the array's end because each character needs the next
				// boundary.
				for (int i = 0; i < _charmap.Length -1; i++)
					if (CharRect(i).Contains(p)) return i;
			}
			return -1;
		}
	
		int IComparable.CompareTo(object o)
		{
			if (o is EmfPageMapElem) return _compareToOther((EmfPageMapElem)o);
			if (o is Point) return _compareToPoint((Point)o);
			// Any other argument, including null, throws.
			throw new ArgumentException();
		}
	
		private int _compareToOther(EmfPageMapElem other)
		{
			if (_rect == other.Rect) return 0;
			if (EmfPageMap.SameLine(_rect, other.Rect))
			{
				if (_rect.X > other.Rect.X) return 1; else if (_rect.X < other.Rect.X) return -1; else return _tieBreak(other.Rect);
			}
			else
			{
				if (_rect.Y == other.Rect.Y && _rect.X == other.Rect.X) return _tieBreak(other.Rect);
				// On different lines, the smaller Y comes first, then the smaller X.
				if (_rect.Y < other.Rect.Y || (_rect.Y == other.Rect.Y && _rect.X < other.Rect.X)) return -1; else return 1;
			}
		}

		private int _tieBreak(Rectangle r)
		{
			// X is already equal in both callers, so only Y and then size decide.
			if (_rect.Y != r.Y) return _rect.Y < r.Y ? -1 : 1;
			if (_rect.Width != r.Width) return _rect.Width < r.Width ? -1 : 1;
			if (_rect.Height != r.Height) return _rect.Height < r.Height ? -1 : 1;
			return 0;
		}
	
		private int _compareToPoint(Point p)
		{
			if (_rect.Contains(p)) return 0;
			// -1 means the element lies before the point: it ends at or above the point, or it
			// shares the point's row and ends at or left of it.
			if (_rect.Bottom <= p.Y || (_rect.Top <= p.Y && _rect.Right <= p.X)) return -1; else return 1;
		}
	}
}
