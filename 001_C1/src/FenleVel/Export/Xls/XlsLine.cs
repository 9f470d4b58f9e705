/*
 * Collects the straight lines drawn for a spreadsheet export on an XlsMetaBook.
 * XlsLineCollection.Add drops lines that have a negative coordinate, a width of zero or less, or a
 * length under XLDelta. It shifts the rest down by the book's DownPosition and merges a line whose
 * ends fall within XLDelta of an existing one in the same direction. XlsLine stores the endpoints,
 * width and color, and it can test whether a given segment runs along it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

namespace C1.FenleVel.Export.Xls
{
	internal class XlsLine
	{
		PointF _begin;
		PointF _end;
		float _width;
		Color _color;
		internal XlsMetaBook _ownerBook;

		internal XlsLine()
		{
			_width = 1;
			_color = Color.Black;
		}

		public PointF BeginPoint
		{
			get { return _begin; }
			set { _begin = value; }
		}
		public PointF EndPoint
		{
			get { return _end; }
			set { _end = value; }
		}
		public float Width
		{
			get { return _width; }
			set { _width = value; }
		}
		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>
		/// Uses exact float equality, so a line off level by any amount is neither horizontal nor
		/// vertical.
		/// </summary>
		public bool IsHorizontal
		{
			get { return _begin.Y == _end.Y; }
		}
		public bool IsVertical
		{
			get { return _begin.X == _end.X; }
		}

		public bool HasSegment(PointF pt1, PointF pt2, float tolerance)
		{
			return HasSegment(pt1.X, pt1.Y, pt2.X, pt2.Y, tolerance);
		}

		/// <summary>
		/// The direction must agree within a tenth of tolerance, while the position check uses the
		/// full tolerance.
		/// </summary>
		public bool HasSegment(float x1, float y1, float x2, float y2, float tolerance)
		{
			// Direction is compared as the ratio dx/dy. For horizontal segments dy is zero, giving
			// infinity or NaN, so a horizontal segment is taken on a horizontal line by itself.
			if ((IsHorizontal && y1 == y2) || Math.Abs((_begin.X - _end.X)/(_begin.Y - _end.Y) - (x2-x1)/(y2-y1)) <= tolerance/10)
			{
				// The line's bounding box is widened by tolerance on each side, and both segment
				// ends must fall inside it: for the line (0,0)-(0,10), the segment (0,2)-(0,5) has
				// the same ratio 0 and lies within x -t..t and y -t..10+t, so it matches.
				float maxX = Math.Max(_begin.X, _end.X) + tolerance;
				float minX = Math.Min(_begin.X, _end.X) - tolerance;
				float maxY = Math.Max(_begin.Y, _end.Y) + tolerance;
				float minY = Math.Min(_begin.Y, _end.Y) - tolerance;

				if (maxX >= x1 && maxX >= x2 && x1 >= minX && x2 >= minX &&
					maxY >= y1 && maxY >= y2 && y1 >= minY && y2 >= minY)
					return true;
			}
			return false;
		}

		public bool IsInside(RectangleF rc, float tolerance)
		{
			return IsInside(rc.X, rc.Y, rc.Width, rc.Height, tolerance);
		}
		public bool IsInside(float x, float y, float width, float height, float tolerance)
		{
			return false;
		}


		public override string ToString()
		{
			return base.ToString() + string.Format("XL line [{0},{1}] to [{2},{3}]", _begin.X, _begin.Y, _end.X, _end.Y);
		}
	}


	internal class XlsLineCollection : ICollection
	{
		#region privates

		internal ArrayList _lines;
		internal XlsMetaBook _ownerBook;
		private const float XLDelta = 0.17f;

		internal XlsLineCollection(XlsMetaBook book)
		{
			_lines = new ArrayList();
			_ownerBook = book;
		}


		#endregion
		#region IEnumerable

		bool ICollection.IsSynchronized
		{
			get { return _lines.IsSynchronized; }
		}
		object ICollection.SyncRoot
		{
			get { return _lines.SyncRoot; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			_lines.CopyTo(array, index);
		}

		public void CopyTo(XlsLine[] array, int index)
		{
			((ICollection)this).CopyTo(array, index);
		}


		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _lines.GetEnumerator();
		}

		#endregion

		public XlsLine this[int index]
		{
			get { return (XlsLine)_lines[index]; }
		}

		public int Count
		{
			get { return _lines.Count; }
		}

		public XlsLine Add(PointF begin, PointF end, float width, Color clr)
		{
			// Returns null for a negative coordinate, a width of zero or less, or a zero-length
			// line.
			if (begin.X < 0 || begin.Y < 0 || end.X < 0 || end.Y < 0 || width <= 0 || begin == end)
				return null;

			// A line shorter than XLDelta on both axes, such as (0,0)-(0.1,0.1), is also dropped.
			if (Math.Abs(begin.X-end.X) < XLDelta && Math.Abs(begin.Y-end.Y) < XLDelta)
				return null;
			// The offset is applied before the duplicate search, as in XlsFieldCollection.Add.
			begin = new PointF(begin.X, begin.Y + _ownerBook.DownPosition);
			end = new PointF(end.X, end.Y + _ownerBook.DownPosition);


			for (int i = 0; i < _lines.Count; i++)
			{
				XlsLine line = (XlsLine)_lines[i];

				// Only the same direction matches, begin against begin and end against end, so a
				// line drawn in reverse is added as a new line.
				float d = Math.Abs(line.BeginPoint.X - begin.X);
				float b = Math.Abs(line.BeginPoint.Y - begin.Y);
				if (d < XLDelta && b < XLDelta)
				{
					d= Math.Abs(line.EndPoint.X - end.X);
					b = Math.Abs(line.EndPoint.Y - end.Y);
					if (d < XLDelta && b < XLDelta)
					{
						// On a merge, any width above 1 replaces the stored one even if it is
						// smaller, and any color other than Black replaces the stored color.
						if (width > 1)
							line.Width = width;
						if (clr != Color.Black)
							line.Color = clr;
						return line;
					}
				}
			}

			XlsLine newLine = new XlsLine();
			newLine.BeginPoint = begin;
			newLine.EndPoint = end;
			newLine.Width = width;
			newLine.Color = clr;

			newLine._ownerBook = _ownerBook;
			_lines.Add(newLine);
			return newLine;
		}

		/// <summary>
		/// Copies the source line as it is, with no validation, DownPosition shift or merging.
		/// </summary>
		public XlsLine Add(XlsLine sourceLine)
		{
			XlsLine newLine = new XlsLine();
			newLine.BeginPoint = sourceLine.BeginPoint;
			newLine.EndPoint = sourceLine.EndPoint;
			newLine.Width = sourceLine.Width;
			newLine.Color = sourceLine.Color;
			newLine._ownerBook = _ownerBook;
			_lines.Add(newLine);
			return newLine;
		}

		public void Remove(int index)
		{
			_lines.RemoveAt(index);
		}

		public void Remove(XlsLine line)
		{
			_lines.Remove(line);
		}

		public void Clear()
		{
			_lines.Clear();
		}

		public bool Contains(XlsLine line)
		{
			if (!_lines.Contains(line))
				return false;

			return true;
		}
	}
}
