using System;
using System.Collections;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents the attributes of a tab position within a collection.
	/// </summary>
	[C1.FenleVel.Serialization.C1ClassSerialization(true)]

	public class TabPosition : IC1NativeSerializable
	{
		///@{ Default values
		internal const TabAlignmentEnum c_DefTabAlignment = TabAlignmentEnum.Left;
		internal const char c_DefFillChar = ' ';
		///@}

		///@{ Properties
		[System.Xml.Serialization.XmlAttribute("Position")]
		private Unit _position;
		[System.Xml.Serialization.XmlAttribute("Alignment")]
		[System.ComponentModel.DefaultValue(TabAlignmentEnum.Left)]
		private TabAlignmentEnum _alignment;
		[System.Xml.Serialization.XmlAttribute("FillChar")]
		[System.ComponentModel.DefaultValue(' ')]
		private char _fillChar;
		///@}

		///@{ NativeSerialization group
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		/// <summary>
		/// Ids are positional and stored in written documents; reordering them would misread
		/// existing data.
		/// </summary>
		private const int c_pidPosition = c_pidFirst + 0;
		private const int c_pidAlignment = c_pidFirst + 1;
		private const int c_pidFillChar = c_pidFirst + 2;
		///@}

		///@{ Constructor
		internal TabPosition()
		{
			// The parameterless constructor is used by deserialization and leaves the position at
			// its default value.
			_alignment = c_DefTabAlignment;
			_fillChar = c_DefFillChar;
		}
		///@}

		/// <include file='Doc/TabPosition.xml' path='Class/Constructor[@name="constructor1"]/*' />

		public TabPosition(Unit position) : this(position, c_DefTabAlignment)
		{
		}
		/// <include file='Doc/TabPosition.xml' path='Class/Constructor[@name="constructor2"]/*' />

		public TabPosition(Unit position, TabAlignmentEnum alignment) : this(position, alignment, c_DefFillChar)
		{
		}
		/// <include file='Doc/TabPosition.xml' path='Class/Constructor[@name="constructor3"]/*' />

		public TabPosition(Unit position, TabAlignmentEnum alignment, char fillChar)
		{
			// An auto position cannot be laid out, so it is rejected at once.
			if (position.IsAuto)
				throw new Exception(string.Format(Strings.TabPosition.Errors.AutoPosition));

            _position = position;
			_alignment = alignment;
			_fillChar = fillChar;
		}

		///@{ NS serlialization
		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteStructProp(c_pidPosition, _position);
			// Alignment and fill char are written only when they differ from the defaults the
			// internal constructor sets, so on reading they fall back to those defaults.
			writer.WriteEnumProp(c_pidAlignment, (long)this._alignment, (long)c_DefTabAlignment);
			writer.WriteCharProp(c_pidFillChar, _fillChar, c_DefFillChar);
		}
	
		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidPosition: reader.ReadStruct(ref _position); break;
				case c_pidAlignment: _alignment = (TabAlignmentEnum)reader.ReadEnum(); break;
				// Unknown ids are silently ignored, so data from a newer format still loads.
				case c_pidFillChar: _fillChar = reader.ReadChar(); break;
			}
		}
		///@}

		/// <summary>
		/// Assigns fields of the specified TabPosition to this instance.
		/// </summary>
		/// <param name="source">Source TabPosition</param>
		public void AssignFrom(TabPosition source)
		{            
			// Copies the position without the auto check; the source already passed it.
			this._position = source._position;
			this._alignment = source._alignment;
			this._fillChar = source._fillChar;
		}

		///@{ Properties
        /// <summary>
		/// Gets or sets the tab position in document-absolute coordinates. 
		/// For RenderText object position is counted from the very left border of the text component . For all other container components 
		/// position is counted from the very right border of base object's left margin. That is, position 
		/// 0 means the very beginning of the document, including the left page margin. Position 2 inch means a position 2 inches from 
		/// the very beginning of the line, not including the left page margin. Tab allowed to expand to the next page if the text placed 
		/// at different pages.
		/// </summary>
        /// <remarks>Do not use percents, use absolute units.</remarks>
        public Unit Position
        {
            get { return _position; }
            set
            {
                // The same auto check applies as in the constructor.
                if (value.IsAuto)
                    throw new Exception(string.Format(Strings.TabPosition.Errors.AutoPosition));

                _position = value;
            }
        }

		/// <include file='Doc/TabPosition.xml' path='Class/Property[@name="Alignment"]/*' />
		public TabAlignmentEnum Alignment
		{
			get { return _alignment; }
			set { _alignment = value; }
		}

		/// <include file='Doc/TabPosition.xml' path='Class/Property[@name="FillChar"]/*' />
		public char FillChar
		{
			get { return _fillChar; }
			set { _fillChar = value; }
		}
		///@}

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}
	}

	/// <summary>
	/// Represents a collection of tab positions.
	/// </summary>
	public class TabPositionCollection : CollectionBase
	{
		/// <include file='Doc/TabPositionCollection.xml' path='Class/Method[@name="addUnit"]/*' />
		public int Add(Unit tabPosition)
		{
			return Add(new TabPosition(tabPosition));
		}

		/// <include file='Doc/TabPositionCollection.xml' path='Class/Method[@name="addUnitAlignment"]/*' />
		public int Add(Unit tabPosition, TabAlignmentEnum tabAlignment)
		{
			return Add(new TabPosition(tabPosition, tabAlignment));
		}

		/// <include file='Doc/TabPositionCollection.xml' path='Class/Method[@name="addUnitAlignmentChar"]/*' />
		public int Add(Unit tabPosition, TabAlignmentEnum tabAlignment, char fillChar)
		{
			// Adds directly without the auto check; the TabPosition constructor performs it.
			return this.InnerList.Add( new TabPosition(tabPosition, tabAlignment, fillChar) );
		}

		/// <include file='Doc/TabPositionCollection.xml' path='Class/Method[@name="addTabPosition"]/*' />
		public int Add(TabPosition tabPosition) 
		{
			// Null and duplicate entries are not rejected.
			return this.InnerList.Add(tabPosition);
		}

		/// <include file='Doc/TabPositionCollection.xml' path='Class/Method[@name="insert"]/*' />
		public void Insert(
			int index, 
			TabPosition tabPosition) 
		{
			this.InnerList.Insert(index, tabPosition);
		}
		
		/// <include file='Doc/TabPositionCollection.xml' path='Class/Method[@name="remove"]/*' />
		public void Remove(TabPosition tabPosition) 
		{
			this.InnerList.Remove(tabPosition);
		}

		/// <include file='Doc/TabPositionCollection.xml' path='Class/Method[@name="indexOf"]/*' />
		public int IndexOf(TabPosition tabPosition) 
		{
			return this.InnerList.IndexOf(tabPosition);
		}
		
		/// <include file='Doc/TabPositionCollection.xml' path='Class/Member[@name="item_Index"]/*' />
		public TabPosition this[int index] 
		{
			get	{ return (TabPosition)this.InnerList[index]; }
			set { this.InnerList[index] = value; }
		}
	}
}
