/*
 * Adds a generic measurement type T to the C1TextBase layout model, so that text items, inline
 * objects, lines and line ranges carry their sizes in T. Text items keep font metrics that
 * subclasses assign through protected setters, and object items keep a width and height. Line
 * ranges link part of a line to an item and report height and ascent from that item, while
 * concrete subclasses supply MeasureHeight and MeasureTop. Lines keep their measured size, ascent,
 * rotated height and centre in public fields.
 */
using System.Drawing.Drawing2D;

namespace C1.FenleVel.Util
{
	internal abstract class C1TextBase<T> : C1TextBase
	{
		#region Fields

		/// <summary>
		/// These layout values are declared here only; subclasses read and write them in T.
		/// </summary>
		protected  T m_TextAlignSize, m_MaxLineWidth, m_MaxLineHeight, m_SummaryHeight;
		protected T m_MaxRightBound;
		protected  T m_RotateOffset;
		protected T m_LinesAlignSize;
		#endregion

        protected C1TextBase() : base() { }

		#region Item

		public abstract class TextItem : C1TextBase.TextItemBase
		{
			/// <summary>
			/// Height reads the same backing field as FontHeight, so setting FontHeight also
			/// changes Height.
			/// </summary>
			public T Height
			{
				get { return _fontHeight; }
			}

			private T _fontHeight;
			public T FontHeight
			{
				get { return _fontHeight; }
				protected set { _fontHeight = value; }
			}

			private T _scriptFontHeight;
			public T ScriptFontHeight
			{
				get { return _scriptFontHeight; }
				protected set { _scriptFontHeight = value; }
			}

			private T _fontAscent;
			public T FontAscent
			{
				get { return _fontAscent; }
				protected set { _fontAscent = value; }
			}

			private T _scriptFontAscent;
			public T ScriptFontAscent
			{
				get { return _scriptFontAscent; }
				protected set { _scriptFontAscent = value; }
			}

			private T _lineGap;
			public T LineGap
			{
				get { return _lineGap; }
				protected set { _lineGap = value; }
			}

			private T _charSpacing;
			public T CharSpacing
			{
				get { return _charSpacing; }
				protected set { _charSpacing = value; }
			}

			protected TextItem(C1TextBase c1Text, Style style, int from, int length, C1Hyperlink hyperlink, C1LinkTarget linkTarget) :
				base(c1Text, style, from, length, hyperlink, linkTarget)
			{
			}
		}
		public abstract class ObjectItem : C1TextBase.ObjectItemBase
		{
			private T _height;
			public T Height
			{
				get { return _height; }
				protected set { _height = value; }
			}
			private T _width;
			public T Width
			{
				get { return _width; }
				protected set { _width = value; }
			}

			public ObjectItem(C1TextBase c1Text, Style style, IC1TextInlineObject obj, int from, C1Hyperlink hyperlink, C1LinkTarget linkTarget) :
				base(c1Text, style, obj, from, hyperlink, linkTarget)
			{
			}
		}
		#endregion

		#region Line

		public abstract class Line : C1TextBase.LineBase
		{
            /// <summary>
            /// These are plain public fields, so any layout code can write them directly with no
            /// validation.
            /// </summary>
            public T Height;
            public T Width;
            public T Ascent;
            public T RotatedHeight;
            public T CenterY;
            public T CenterX;

			public Line(int from, int lengthNoCrLf, int length, int lengthNoSpaces, bool crLf) :
				base(from, lengthNoCrLf, length, lengthNoSpaces, crLf)
			{
			}
		}

		#endregion

		#region Line Ranges

		public abstract class LineRange : LineRangeBase
		{
			public T TopInLine;

			public abstract void MeasureHeight(Line line, C1TextBase<T> c1Text);
			/// <summary>
			/// Both bounds are passed by ref, so an implementation can widen the caller's running
			/// values each time it is called for a range.
			/// </summary>
			public abstract void MeasureTop(Line line, ref T minRangeTop, ref T maxRangeBottom);

			public abstract T Height { get; }
			public abstract T Ascent { get; }
			public abstract T ScriptHeight { get; }
			public abstract T ScriptAscent { get; }

			protected LineRange(ItemBase item, int from) :
				base(item, from)
			{
			}
		}

		public abstract class LineTextRange : LineRange
		{
			private int _length;
			public LineTextRange(ItemBase item, int from, int length) : base (item, from)
			{
				// The stored length is returned unchanged by the Length override.
				_length = length;
			}

			/// <summary>
			/// The cast throws InvalidCastException if the range was built with an item that is not
			/// a TextItem, because the constructor accepts any ItemBase.
			/// </summary>
			public new TextItem Item
			{
				get { return (TextItem)base.Item; }
			}

			public override int Length
			{
				get { return _length; }
			}
			public override T Height
			{
				get { return Item.FontHeight; }
			}
			public override T Ascent
			{
				get { return Item.FontAscent; }
			}
			public override T ScriptHeight
			{
				get { return Item.ScriptFontHeight; }
			}
			public override T ScriptAscent
			{
				get { return Item.ScriptFontAscent; }
			}
		}
		public abstract class LineObjectRange : LineRange
		{
			public LineObjectRange(ItemBase item, int from) :
				base(item, from)
			{
			}

			public new ObjectItem Item
			{
				get { return (ObjectItem)base.Item; }
			}

			public override int Length
			{
				// An inline object always counts as one position, which matches ObjectItem taking
				// a start but no length.
				get { return 1; }
			}
			public override T Height
			{
				get { return Item.Height; }
			}
			public override T Ascent
			{
				// Ascent and both script metrics all return the object's full Height, so an inline
				// object counts entirely as ascent.
				get { return Item.Height; }
			}
			public override T ScriptHeight
			{
				get { return Item.Height; }
			}
			public override T ScriptAscent
			{
				get { return Item.Height; }
			}
		}
		#endregion
	}
}
