/*
 * Holds the ordered list of expressions that a data binding groups its data by. The grouping
 * counts as defined, and is serialized, exactly when that list is non-empty. The native format
 * stores only the list, under a single property ID, and AssignFrom copies it in place. The owning
 * C1DataBinding is set by the constructor or, when reading, from the serializer's parent object.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;

using C1.FenleVel.Serialization;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Contains information about way the report dataset is grouped.
	/// </summary>
	[C1ClassSerialization(true)]
	public class Grouping : ICollectionOwner, IC1NativeSerializable
	{
		[XmlElement("OutlineExpression")]
		private Expression			_outlineExpession { get { return null; } set {} }
		[C1ParentReference]
		private C1DataBinding		_owner;
		/// <summary>
		/// Created in the constructor and never replaced, so a reference returned by Expressions
		/// stays valid through deserialization and AssignFrom.
		/// </summary>
		[C1CollectionSerialization(false, false)]
		[XmlElement("Expressions")]
		[C1TypeSerialization(C1TypeSerializationEnum.Content)]
		private ExpressionCollection	_expressions;

		#region Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		private const int c_pidExpressions = 1;

		/// <summary>
		/// Leaves the owner null; NS_Deserialize sets it later from the serializer's parent.
		/// </summary>
		internal Grouping()
		{
			_expressions = new ExpressionCollection(this);
		}

		internal Grouping(C1DataBinding owner) : this()
		{
			_owner = owner;
		}

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteListPropIfNotEmpty(c_pidExpressions, Expressions,
				OwnedCollectionBaseItemsNoReferencedSerializer.Instance, false);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// A non-null parent of any type other than C1DataBinding makes this cast throw
			// InvalidCastException.
			_owner = (C1DataBinding)reader.Serializer.ParentObject;

			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidExpressions:
					reader.ReadObject(_expressions, OwnedCollectionBaseItemsNoReferencedSerializer.Instance, null);
					break;
			}
		}

		internal bool ShouldSerialize()
		{
			return _expressions.Count > 0;
		}
		#endregion

		public void AssignFrom(Grouping source)
		{
			_expressions.AssignFrom(source._expressions);
		}

		#region Properties

		/// <summary>
		/// Uses the same test as ShouldSerialize: at least one expression.
		/// </summary>
		public bool Defined
		{
			get { return _expressions.Count > 0; }
		}

		public C1DataBinding Owner
		{
			get { return _owner; }
		}

		public ExpressionCollection Expressions
		{
			get { return _expressions; }
		}
		#endregion

		#region ICollectionOwner

		/// <summary>
		/// The expression collection reports its changes here. Every handler is empty, so edits to
		/// the list need no reaction from the grouping.
		/// </summary>
		void ICollectionOwner.OnClear(object sender) {}
		void ICollectionOwner.OnClearComplete(object sender) {}
		void ICollectionOwner.OnInsert(object sender, int index, object item) {}
		void ICollectionOwner.OnInsertComplete(object sender, int index, object item) {}
		void ICollectionOwner.OnRemove(object sender, int index, object item) {}
		void ICollectionOwner.OnRemoveComplete(object sender, int index, object item) {}
		void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue) {}
		void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue) {}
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
