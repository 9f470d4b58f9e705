/*
 * Holds the positioned text boxes gathered for a spreadsheet export and keeps them in order.
 * XlsFieldCollection.Add places each box on the owning XlsMetaBook and adds the book's
 * DownPosition to its top. It merges a box that lands within XLDelta of an existing one, and it
 * records the smallest positive left and top on the book as margins. XlsField keeps the box's
 * geometry, style and value, and it remembers the previous value so that clearing Format can bring
 * it back. FieldComparer sets the order for Sort: boxes that overlap vertically go by ZOrder
 * first, then by top, background style and left.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using C1.ZenraFen;

namespace C1.FenleVel.Export.Xls
{
	internal class XlsField
	{
		string _format;
		float _left, _top, _width, _height;
		int _zOrder;
		XlsFieldAlignEnum _align;
		XlsBackStyleEnum _backStyle;
		XlsBorderStyleEnum _borderStyle;
		float _lineWidth;
		Color _backColor, _foreColor, _borderColor;
		XlsBorderFlags _borderFlags;
		float _marginLeft, _marginTop, _marginRight, _marginBottom;
		bool _visible, _wordWrap;
		string _hyperlink, _bookmark;
		float _angle;
		Font _font;

		/// <summary>
		/// _row and _col start at -1, so a field not yet placed in a cell matches no
		/// GetFieldWithFormat lookup for a nonnegative cell.
		/// </summary>
		int _row, _col;
		XLAlignHorzEnum _ha;
		XLAlignVertEnum _va;
		object _value;
		/// <summary>
		/// _safeValue holds the value that the last Value assignment replaced; the Format setter
		/// puts it back when the format is cleared.
		/// </summary>
		object _safeValue;
		XlsMetaBook _ownerBook;
		object _tag;

		internal XlsField(XlsMetaBook book)
		{
			_ownerBook = book;
			// The colors start as Transparent, not the Black and White that SetEmpty assigns, so a
			// new field and an emptied one differ in their colors.
			_foreColor = Color.Transparent;
			_backColor = Color.Transparent;
			_borderColor = Color.Transparent;
			_backStyle = XlsBackStyleEnum.Opaque;
			_borderStyle = XlsBorderStyleEnum.Solid;
			_align = XlsFieldAlignEnum.General;
			_ha = XLAlignHorzEnum.Undefined;
			_va = XLAlignVertEnum.Undefined;
			_visible = true;
			_wordWrap = true;
			_row = _col = -1;
		}


	
		public string Text
		{
			// Strings come back with each CRLF turned into a bare LF. Doubles are shown as
			// currency when Format contains a dollar sign and as fixed-point otherwise, both in
			// the current culture, so 12.5 takes the currency pattern with Format "$0.00" and "f"
			// with "0.00". Any other value type, and null, give an empty string.
			get
			{
				string s = "";
				if (_value == null)
					return s;

				if (_value is string)
				{
					s = _value.ToString();
					while (s.IndexOf("\r\n") > -1)
						s = s.Replace("\r\n", "\n");
				}
				else if (_value is double)
				{
					if (Format.IndexOf("$") > -1)
						s = ((double)_value).ToString("c");
					else
						s = ((double)_value).ToString("f");
				}		
				return s;
			}
		
	
		}
		public string Format
		{
			get
			{
				if(_format != null)
					return _format; else
				return "";
			}
			set
			{
				if (_format != value)
				{
					if (value == null || value.Length == 0)		// restore value on reset format
					{
						// Only a null or empty format restores the value, and only once, since
						// _safeValue is then cleared: after Value = 2.0 and then Value = "2.00",
						// setting Format to "" puts 2.0 back.
						if (_safeValue != null)
						{
							_value = _safeValue;
							_safeValue = null;
						}
					}

					_format = value;
				}
				
			}
		}
		public float Left
		{
			get	{ return _left;	}
			set	{ _left = value; }
		}
		public float Top
		{
			get { return _top; }
			set { _top = value; }
		}
		public float Right
		{
			get { return _left+_width; }
		
		}
		public float Bottom
		{
			get { return _top+_height; }

		}
		public float Width
		{
			get { return _width; }
			// Negative sizes clamp to zero; XlsFieldCollection.Add turns a negative width or
			// height into a shift of left or top before it sets them here.
			set { _width = Math.Max(0, value); }
		}
		public float Height
		{
			get { return _height; }
			set { _height = Math.Max(0, value); }
		}

		public XlsFieldAlignEnum Align
		{
			get { return _align; }
			set { _align = value; }
		}
		public int ZOrder
		{
			get { return _zOrder; }
			set { _zOrder = value; }
		}
		/// <summary>
		/// Moves this field above or below every other field in the owning book. min and max start
		/// at this field's own order, so with orders 1, 3 and 5 elsewhere and 2 here, top gives 6
		/// and bottom gives 0; with no other fields the result is one step from the current value.
		/// </summary>
		public void SetZOrder(bool top)
		{
			if (_ownerBook == null) return;
			int min = _zOrder, max = _zOrder;
			foreach (XlsField f in _ownerBook.Fields)
			{
				if (f.Equals(this)) continue;
				if (f._zOrder < min)
					min = f._zOrder;
				if (f._zOrder > max)
					max = f._zOrder;
			}
			_zOrder = top ? max + 1 : min - 1;
		}
		
		public XlsBackStyleEnum BackStyle
		{
			get { return _backStyle; }
			set { _backStyle = value; }
		}
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor=value; }
		}
		[DefaultValue(typeof(Color), "Black")]
		public Color ForeColor
		{
			get { return _foreColor;	}
			set
			{
				if (_foreColor == value)
					return;
				_foreColor = value;
			}
		}
		public XlsBorderStyleEnum BorderStyle
		{
			get { return _borderStyle; }
			set { _borderStyle = value; }
		}
		public float LineWidth
		{
			get {return _lineWidth;}
			set	{ _lineWidth = value; }
		}
		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; }
		}
		public XlsBorderFlags BorderFlags
		{
			get { return _borderFlags; }
			set { _borderFlags = value; }
		}

		public float MarginLeft
		{
			get { return _marginLeft; }
			set { _marginLeft = value; }
		}
		public float MarginTop
		{
			get { return _marginTop; }
			set { _marginTop = value; }
		}
		public float MarginRight
		{
			get { return _marginRight; }
			set { _marginRight = value; }
		}
		public float MarginBottom
		{
			get { return _marginBottom; }
			set { _marginBottom = value; }
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
		public bool WordWrap
		{
			get { return _wordWrap; }
			set { _wordWrap = value; }
		}
		public float Angle
		{
			get	
			{
				// Angle reads as 0 while there is no value, whatever was assigned.
				if (Value == null) return 0;
				return _angle; 
			}
			set { _angle = value; }
		}
		public string Hyperlink
		{
			get { return _hyperlink; }
			set { _hyperlink = value; }
		}
		public string Bookmark
		{
			get { return _bookmark; }
			set { _bookmark = value; }
		}
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}
		public object Value
		{
			get { return _value; }
			set 
			{ 
				// Each assignment, even of the same value, moves the old value into _safeValue and
				// replaces whatever was kept there.
				_safeValue = _value;
				_value = value; 
			}
		}
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		public int Row
		{
			get { return _row; }
			set { _row = value; }
		}
		public int Column
		{
			get { return _col; }
			set { _col = value; }
		}
		public XLAlignHorzEnum AlignHorz
		{
			get { return _ha; }
			set { _ha = value; }
		}
		public XLAlignVertEnum AlignVert
		{
			get { return _va; }
			set { _va = value; }
		}

		public bool IsEmpty
		{
			get
			{
				// Checks the same six settings that SetEmpty assigns; position, font, format,
				// margins and border flags play no part.
				return 
					_value == null && 
					Utils.IsColorBlack(_foreColor) &&
					Utils.IsColorWhite(_backColor) &&
					Utils.IsColorBlack(_borderColor) &&
					_backStyle == XlsBackStyleEnum.Opaque &&
					_borderStyle == XlsBorderStyleEnum.Solid;
			}
		}
		public void SetEmpty()
		{
			_value = null;
			_foreColor = Color.Black;
			_backColor = Color.White;
			_borderColor = Color.Black;
			_backStyle = XlsBackStyleEnum.Opaque;
			_borderStyle = XlsBorderStyleEnum.Solid;
		}
		/// <summary>
		/// Values count as alike when both are null or share a runtime type, so 1.0 and 2.0 match.
		/// Format must be equal, with an unset format matching an empty one; hyperlink must be
		/// equal too. The font is compared only when this field has one, and colors, back and
		/// border styles and Align must match. Position, size, margins, border flags, line width
		/// and cell alignment are ignored.
		/// </summary>
		public bool StyleEqual(XlsField other)
		{
			if (_value == null && other.Value != null)
				return false;
			if (_value != null)
			{
				if (other.Value == null)
					return false;
				if (!_value.GetType().Equals(other.Value.GetType()))
					return false;
			}

			if (_format == null && other.Format.Length > 0)
				return false;
			if (_format != null)
			{
				if (other.Format == null)
					return false;
				if (!_format.Equals(other.Format))
					return false;
			}

			if (_font != null)
			{
				if (other.Font == null)
					return false;
				if (!_font.Equals(other.Font))
					return false;
			}

			if (_foreColor != other.ForeColor)
				return false;
			if (_backColor != other.BackColor)
				return false;
			if (_borderColor != other.BorderColor)
				return false;

			if (_backStyle != other.BackStyle)
				return false;
			if (_borderStyle != other.BorderStyle)
				return false;

			if (_hyperlink != other.Hyperlink)
				return false;

			if (_align != other.Align)
				return false;

			return true;
		}


		public override string ToString()
		{
			// Formats with the current culture, so the coordinates print with the local decimal
			// separator.
			return base.ToString() + string.Format(CultureInfo.CurrentCulture," ['{0}' at {1},{2},{3},{4}]", Value, Left, Top, Width, Height);
		}

		internal void Render(float x, float y)
		{
			Render(x, y, false);
		}

		float Render(float x, float y, bool measure)
		{
			return 0;
		}

	
	}

	internal class FieldComparer : IComparer
	{
		#region IComparer Members
		public int Compare(object x, object y)
		{
			XlsField f1 = (XlsField)x;
			XlsField f2 = (XlsField)y;

			int rc = 0;

			// When either field's top falls within the other's vertical span the fields share a
			// band, and the lower ZOrder sorts first.
			if ((f1.Top >= f2.Top && f1.Top <= f2.Top + f2.Height) || (f2.Top >= f1.Top && f2.Top <= f1.Top + f1.Height))
			{
				rc = f1.ZOrder - f2.ZOrder;
				if (rc != 0)
					return rc;
			}

			// Tops are scaled by 100 and truncated, so tops less than 0.01 apart compare equal:
			// 10.004 against 10.001 gives (int)0.3 = 0 and falls through to the later keys.
			rc = (int)(f1.Top*100 - f2.Top*100);
			if (rc!=0)
				return rc;

			rc = (int)f2.BackStyle - (int)f1.BackStyle;							// back color before other fields
			if (rc != 0)
				return rc;

			// Left uses the same truncation, so fields less than 0.01 apart return 0, and
			// ArrayList.Sort, which is unstable, may place them either way.
			rc = (int)(f1.Left*100 - f2.Left*100);		
			return rc;
		}
	
		#endregion
	}

	internal class XlsFieldCollection : ICollection
	{
		#region privates

		internal ArrayList _fields;
		internal XlsMetaBook _ownerBook;

		/// <summary>
		/// XLDelta is the tolerance within which two positions or sizes count as the same box.
		/// </summary>
		private const float XLDelta = 0.17f;

		internal XlsFieldCollection(XlsMetaBook book)
		{
			_fields = new ArrayList();
			_ownerBook = book;
		}
		
		#endregion
		#region IEnumerable

		bool ICollection.IsSynchronized
		{
			get { return _fields.IsSynchronized; }
		}
		object ICollection.SyncRoot
		{
			get { return _fields.SyncRoot; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			_fields.CopyTo(array,index);
		}

		public void CopyTo(XlsField[] array, int index)
		{
			((ICollection)this).CopyTo(array, index);
		}


		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _fields.GetEnumerator();
		}

		#endregion
			
		public XlsField this[int index]
		{
			get { return (XlsField)_fields[index]; }
		}

		public int Count
		{
			get{ return _fields.Count; }
		}

		public XlsField Add(object obj, float left, float top, float width, float height)
		{
			// A negative size flips the box: left 10 with width -4 becomes left 6 with width 4,
			// and height works the same way on top.
			if (width < 0)
			{
				left += width;
				width = -width;
			}
			if (height < 0)
			{
				top += height;
				height = -height;
			}
			// The book's DownPosition is added before the duplicate search, so matching is done in
			// shifted coordinates.
			top =top + _ownerBook.DownPosition;

			// A field whose left, top, width and height all lie within XLDelta of the request is
			// reused. Its value is replaced only by a non-null obj, and the first match in list
			// order wins.
			for (int i = 0; i < _fields.Count; i++)
			{
				XlsField f = (XlsField)_fields[i];
				if (Math.Abs(f.Left - left) < XLDelta && Math.Abs(f.Top - top) < XLDelta)
				{
					if (Math.Abs(f.Width - width) < XLDelta && Math.Abs(f.Height - height) < XLDelta)
					{
						if (obj != null)
							f.Value = obj;
						return f;
					}
				}
			}
	
			XlsField fld = new XlsField(_ownerBook);
			fld.Value = obj;
			fld.Left = left;
			fld.Top = top;
			fld.Width = width;
			fld.Height = height;

			// The book's margins track the smallest positive left and top, truncated to int, so a
			// field at left 12.7 lowers a margin of 20 to 12; only newly created fields update
			// them.
			if (left > 0 && left < _ownerBook._marginLeft)
				_ownerBook._marginLeft = (int)left;
			if (top > 0 && top < _ownerBook._marginTop)
				_ownerBook._marginTop = (int)top;
					
			fld.Font = _ownerBook.Font;
			_fields.Add(fld);
			return fld;
		}
	
		public XlsField Add(object obj, RectangleF rc)
		{	
			return Add(obj, rc.Left, rc.Top, rc.Width, rc.Height);
		}

		public XlsField Add(object obj, RectangleF rc, RectangleF clip)
		{
			// Each margin is how far the clip edge lies inside the field rectangle, or zero where
			// the clip reaches or passes it: rc (0,0,100,20) and clip (5,2,90,16) give margins 5,
			// 2, 5 and 2.
			XlsField fld = Add(obj, rc);
			fld.MarginLeft = Math.Max(0, clip.Left - rc.Left);
			fld.MarginTop = Math.Max(0, clip.Top - rc.Top);
			fld.MarginRight = Math.Max(0, rc.Right - clip.Right);
			fld.MarginBottom = Math.Max(0, rc.Bottom - clip.Bottom);			
			return fld;
		}

		public void Remove(int index)
		{
			_fields.RemoveAt(index);
		}

		public void Remove(XlsField f)
		{
			_fields.Remove(f);
		}

		public void Clear()
		{
			_fields.Clear();
		}

		public bool Contains(XlsField f)
		{
			if (!_fields.Contains(f))
				return false;

			return true;
		}

		/// <summary>
		/// Sorting reorders _fields in place, so an index taken before Sort can point at a
		/// different field afterwards.
		/// </summary>
		public void Sort()
		{
			_fields.Sort(new FieldComparer());
		}


		/// <summary>
		/// Returns the first field in list order at that cell with a nonempty Format, or null; when
		/// several qualify, calling Sort first can change which one is found.
		/// </summary>
		public XlsField GetFieldWithFormat(int row, int col)
		{
			foreach (XlsField fld in _fields)
			{
				if (fld.Row == row && fld.Column == col && fld.Format.Length > 0)
					return fld;
			}
			return null;
		}
	}
}
