/*
 * Holds one expression string, either as an item of an ExpressionCollection or as a member of
 * another object. A null text reads back as empty and is neither serialized nor reported by
 * ShouldSerialize. Clone copies only the text into a new instance.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;


namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Represents an expression.
	/// </summary>
	/// <remarks>
	/// You should not instantiate objects of this class yourself. It is used by a wide
	/// range of C1PrintReport features.
	/// </remarks>
	[C1ClassSerialization(true)]
	public class Expression : IOwnedCollectionItem, ICloneable, IC1NativeSerializable
	{
		[C1ParentReference]
		private ExpressionCollection	_owner;
		[XmlAttribute("Text")]
		private string				_text;

		#region Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		private const int c_pidText = 1;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteStringPropIfNotEmpty(c_pidText, _text);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// Unlike the other types here, the parent is taken with as. A parent that is not an
			// ExpressionCollection leaves the owner null instead of throwing.
			_owner = reader.Serializer.ParentObject as ExpressionCollection;

			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidText:
					_text = reader.ReadString();
					break;
			}
		}
		
		internal bool ShouldSerialize()
		{
			// False for both null and empty text, so an expression set to "" is omitted just like
			// one never set.
			return !string.IsNullOrEmpty(_text);
		}
		#endregion

		#region Initialization

		public Expression()
		{
		}

		public Expression(string expression) : this()
		{
			_text = expression;
		}

		#endregion

		public void AssignFrom(Expression source)
		{
			_text = source._text;
		}

		public Expression Clone()
		{
			// The clone receives the text only; its owner stays null.
			Expression clone = new Expression();
			clone.AssignFrom(this);
			return clone;
		}

		#region Properties

		/// <summary>
		/// Text of the expression.
		/// </summary>
		public string Text
		{
			get { return _text == null ? string.Empty : _text; }
			set { _text = value; }
		}
		#endregion

		#region IOwnedCollectionItem

		object IOwnedCollectionItem.Owner
		{
			get { return _owner; }
			set { _owner = (ExpressionCollection)value; }
		}
		#endregion

		#region ICloneable
		
		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		#region IC1NativeSerializable

        void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

        #endregion
	}
}
