using System;
using System.Collections;
using System.Collections.Generic;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using System.Xml.Serialization;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a named anchor within a document.
	/// </summary>
	[C1ClassSerialization( true )]
	public class C1Anchor : IC1NativeSerializable
	{
		[XmlAttribute("Name")] private string _name;
		[XmlAttribute("Description")] private string _description;
		[C1TypeSerialization(C1TypeSerializationEnum.Default)]
		[XmlElement("UserData")]
		[C1CheckSerializable]
		[C1IgnoreDeserializeError]
		private object _userData;


		#region Native Serialization

		/// <summary>
		/// The first pid this class can use for native serialization (in ctor, for instance)
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		
		/// <summary>
		/// Ids 1 to 3 belong to this class; C1AnchorText starts its own ids at 1001 so the two sets
		/// never collide in one stream.
		/// </summary>
		private const int c_pidName = c_pidFirst;
		private const int c_pidDescription = 2;
		private const int c_pidUserData = 3;

		/// <summary>
		/// Override for native serialization
		/// </summary>
		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// serialize only non-null persistent properties
			writer.WriteStringPropIfNotEmpty(c_pidName, _name);
			// Null and empty strings are both skipped, so after a round trip an empty name or
			// description comes back as null; the Name and Description getters hide the difference
			// by returning an empty string.
			writer.WriteStringPropIfNotEmpty(c_pidDescription, _description);
			writer.WriteObjectPropIfNotNull(c_pidUserData, _userData, false, false);
		}

		/// <summary>
		/// Override for native serialization
		/// </summary>
		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// Reads until the stream reports no more properties; each property is handled by the
			// virtual NS_DeserializeProp so derived classes see their own ids first.
			while( reader.ReadProp() )
				NS_DeserializeProp(reader);
		}

		/// <summary>
		/// When overriding, don't forget to call base class method in default section
		/// </summary>
		/// <param name="reader"></param>
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch(reader.PropId)
			{
				case c_pidName :
					_name = reader.ReadString();
					break;
				case c_pidDescription :
					_description = reader.ReadString();
					break;
				case c_pidUserData :
					_userData = reader.ReadObject();
					break;
				// Unknown ids are ignored, which lets documents carrying properties from derived
				// or newer classes still load.
				default:
					break;
			}
		}

		/// <summary>
		/// Explicit interface implementation
		/// </summary>
		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		/// <summary>
		/// Explicit interface implementation
		/// </summary>
		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		#endregion


		/// <summary>
		/// Creates a new instance of C1Anchor.
		/// </summary>
		public C1Anchor()
		{
		}

		/// <summary>
		/// Creates a new instance of C1Anchor.
		/// </summary>
		public C1Anchor(string name)
		{
			_name = name;
		}
		
		/// <summary>
		/// Creates a new instance of C1Anchor.
		/// </summary>
		public C1Anchor(string name, string description)
		{
			_name = name;
			_description = description;
		}
		
		/// <summary>
		/// Creates a new instance of C1Anchor.
		/// </summary>
		public C1Anchor(string name, string description, object userData)
		{
			_name = name;
			_description = description;
			_userData = userData;
		}
		/// <summary>
		/// Anchor name.
		/// </summary>
		public string Name
		{
			get
			{
				if(_name != null)
					return _name;
				return string.Empty;
			}
		}
		/// <summary>
		/// Anchor description.
		/// </summary>
		public string Description
		{
			get
			{
				if(_description != null)
					return _description;
				return string.Empty;
			}
		}
		/// <summary>
		/// User data.
		/// </summary>
		public object UserData
		{
			get{return _userData;}
		}
	}

	/// <summary>
	/// Represents a named anchor with a position.
	/// </summary>
	public class C1AnchorText : C1Anchor
	{
		/// <summary>
		/// Serialized with default 0, so a zero position is not written and stays 0 on load.
		/// </summary>
		[XmlAttribute("Position")] private int _position;

		#region Native Serialization

		/// <summary>
		/// The first pid this class can use for native serialization (in ctor, for instance)
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = C1Anchor.c_pidFirst + 1000;
		
		/// <summary>
		/// Equals 1001, above the base class range of 1 to 3.
		/// </summary>
		private const int c_pidPosition = c_pidFirst;

		/// <summary>
		/// Override for native serialization
		/// </summary>
		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			
			writer.WriteIntProp(c_pidPosition, _position, 0);
		}


		/// <summary>
		/// When overriding, don't forget to call base class method in default section
		/// </summary>
		/// <param name="reader"></param>
		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			// Any id other than the position falls through to the base switch, keeping name,
			// description and user data readable.
			if( reader.PropId == c_pidPosition)
				_position = reader.ReadInt();
			else
				base.NS_DeserializeProp(reader);
		}

		#endregion


		/// <summary>
		/// Creates a new instance of C1AnchorText.
		/// </summary>
		public C1AnchorText()
		{
		}

		/// <summary>
		/// Creates a new instance of C1AnchorText.
		/// </summary>
		public C1AnchorText(string name) : base(name)
		{
		}
		
		/// <summary>
		/// Creates a new instance of C1AnchorText.
		/// </summary>
		public C1AnchorText(string name, string description) : base(name, description)
		{
		}
		
		/// <summary>
		/// Creates a new instance of C1AnchorText.
		/// </summary>
		public C1AnchorText(string name, string description, object userData) : base(name, description, userData)
		{
		}

		/// <summary>
		/// Creates a new instance of C1AnchorText.
		/// </summary>
		public C1AnchorText(string name, int position) : base(name)
		{
			_position = position;
		}
		
		/// <summary>
		/// Creates a new instance of C1AnchorText.
		/// </summary>
		public C1AnchorText(string name, string description, int position) : base(name, description)
		{
			_position = position;
		}
		
		/// <summary>
		/// Creates a new instance of C1AnchorText.
		/// </summary>
		public C1AnchorText(string name, string description, object userData, int position ) : base(name, description, userData)
		{
			_position = position;
		}

		/// <summary>
		/// Anchor position.
		/// </summary>
		public int Position
		{
			get { return _position; }
		}



	}

	/// <summary>
	/// Implements a collection of anchors.
	/// </summary>
	public class C1AnchorCollection : CollectionBase
	{
		/// <summary>
		/// Add Anchor at the end of list.
		/// </summary>
		/// <param name="anchor">Anchor to add to collection</param>
		/// <returns>Anchor index in the collection</returns>
		public int Add(C1Anchor anchor)
		{
			this.InnerList.Add(anchor);
			// Assumes the item went to the end of the list, so the returned index is Count - 1;
			// for example, adding to a collection of 3 returns 3.
			return this.Count - 1;
		}
		/// <summary>
		/// Insert anchor at specified position.
		/// </summary>
		/// <param name="index">Position where the anchor will be added</param>
		/// <param name="anchor">Anchor to add to collection</param>
		public void Insert(int index, C1Anchor anchor)
		{
			// Writes straight to InnerList, so the CollectionBase OnInsert and OnValidate hooks do
			// not run and no type or null check is made.
			this.InnerList.Insert(index, anchor);
		}

		/// <summary>
		/// Removes the anchor from the list.
		/// </summary>
		/// <param name="anchor">Anchor to remove from collection</param>
		public void Remove(C1Anchor anchor)
		{
			this.InnerList.Remove(anchor);
		}

		/// <summary>
		/// Find the anchor index in collection
		/// </summary>
		/// <param name="anchor">Anchor for search</param>
		/// <returns>Anchor index or -1 if not found.</returns>
		public int IndexOf(C1Anchor anchor)
		{
			return this.InnerList.IndexOf(anchor);
		}

		/// <summary>
		/// Find the anchor in collection by name property
		/// </summary>
		/// <param name="anchorName">Name of Anchor for search</param>
		/// <returns>Anchor object or null if not found.</returns>
		public C1Anchor FindByName(string anchorName)
		{
			// Linear scan that returns the first match, so with duplicate names the earliest
			// anchor wins; a null anchorName never matches because Name returns an empty string
			// for a null name.
			foreach (C1Anchor anchor in this)
			{
				if (anchor.Name == anchorName)
					return anchor;
			}
			return null;
		}

		/// <summary>
		/// Gets or sets anchor at specified position.
		/// </summary>
		/// <param name="index">zero-based index to access the collection.</param>
		/// <returns>Anchor object</returns>
		public C1Anchor this[int index]
		{
			get
			{
				return (C1Anchor)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}

	}
}
