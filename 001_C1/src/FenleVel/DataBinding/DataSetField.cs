using System.ComponentModel;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using SmartAssembly.Attributes;


namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Specifies a single named column of the result set.
	/// </summary>
	[C1ClassSerialization(true)]
    public class DataSetField : NamedCollectionItem
	{
		[XmlAttribute("DataField")]
		private string				_dataField;
		[XmlElement("Expression")]
		private Expression			_expression;

		#region Serialization

		/// <summary>
		/// Ids start at 1001 so they do not collide with the ids used by the NamedCollectionItem
		/// base.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1001;
		private const int c_pidDataField = c_pidFirst + 0;
		private const int c_pidExpression = c_pidFirst + 1;

		/// <summary>
		/// Base properties are written first; on read, ids not handled here are passed to the base.
		/// </summary>
		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);

			writer.WriteStringPropIfNotEmpty(c_pidDataField, _dataField);
			if (_expression.ShouldSerialize())
				writer.WriteObjectProp(c_pidExpression, _expression, false, false);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidDataField:
					_dataField = reader.ReadString();
					break;
				case c_pidExpression:
					reader.ReadObject(_expression, null, null);
					break;
				default:
					base.NS_DeserializeProp(reader);
					break;
			}
		}

		/// <summary>
		/// Reflection-discovered serialization hook; kept in step with the
		/// Expression.ShouldSerialize check used by the native writer.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
        [DoNotObfuscate]
        private bool ShouldSerializeExpression()
		{
			return _expression.Text.Length > 0;
		}
		#endregion

		#region Initialization

		public DataSetField() : base()
		{
			_expression = new Expression();
		}

		public DataSetField(string name) : this()
		{
			Name = name;
		}

		public DataSetField(string name, string dataField) : this(name)
		{
			_dataField = dataField;
		}

		#endregion

		/// <summary>
		/// An empty or null name is rejected with ArgumentException, so every field keeps a usable
		/// name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void SetName(string newName)
		{
            if (newName == null || newName.Length == 0)
                throw new System.ArgumentException();
			base.SetName(newName);
		}

		/// <summary>
		/// Only the data field and expression are copied; a source of another type leaves this
		/// field unchanged.
		/// </summary>
		public override void AssignFrom(NamedCollectionItem source)
		{
			DataSetField field = source as DataSetField;
			if (field != null)
			{
				_dataField = field._dataField;
				_expression.AssignFrom(field.Expression);
			}
		}

		#region Properties

		/// <summary>
		/// An expression that computes the data item. This property takes precendence
		/// over the <see cref="DataSetField.DataField"/> property and therefore if the
		/// expression is not empty, the data field is ignored.
		/// </summary>
		public Expression Expression
		{
			get { return _expression; }
		}

		/// <summary>
		/// Name of the field to extract from the result set.
		/// </summary>
		public string DataField
		{
			get { return _dataField == null ? string.Empty : _dataField; }
			set { _dataField = value; }
		}

		/// <summary>
		/// An expression that computes the data item.
		/// </summary>
		public string ExpressionText
		{
			get { return _expression.Text; }
			set { _expression.Text = value; }
		}
		#endregion
	}
}
