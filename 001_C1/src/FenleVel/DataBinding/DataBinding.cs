using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;

using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using C1.FenleVel;
using C1.FenleVel.DataBinding;
using C1.FenleVel.Export;

using C1.FenleVel.Localization;

namespace C1.FenleVel.DataBinding
{
#region Query

/// <summary>
/// Represents an SQL query.
/// </summary>
[C1ClassSerialization(true)]
public class Query : ICollectionOwner, IC1NativeSerializable
{
	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="Query"/> class.
	/// </summary>
	public Query()
	{
        _parameters = new QueryParameterCollection(this);
	}

	#endregion // Constructor

	#region Serialization

	internal const CommandTypeEnum c_DefCommandType = CommandTypeEnum.Text;
	internal const int c_DefTimeout = 0;

	#region Serialization fields

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal const int c_pidFirst = 1;

	[XmlAttribute("DataSource")]
	[C1Reference]
	private DataSource _dataSource;
	[XmlAttribute("CommandType")]
	[DefaultValue(CommandTypeEnum.Text)]
	private CommandTypeEnum _commandType;
	[XmlAttribute("CommandText")]
	private string _commandText;
	[XmlAttribute("Timeout")]
	[DefaultValue(0)]
	private int _timeout;
	[XmlElement("Parameters")]
	[C1TypeSerialization(C1TypeSerializationEnum.Content)]
	private QueryParameterCollection _parameters;

	/// <summary>
	/// These ids are written into the saved document; changing one breaks reading of documents
	/// saved before.
	/// </summary>
	private const int c_pidDataSource = 1;
	private const int c_pidCommandType = 2;
	private const int c_pidCommandText = 3;
	private const int c_pidTimeout = 4;
	/// <summary>
	/// c_pidFirst is 1, so this is 5, following right after c_pidTimeout; property ids must stay
	/// unique and unchanged, or saved documents will be read into the wrong fields.
	/// </summary>
	private const int c_pidParameters = c_pidFirst + 4;

	#endregion // Serialization fields

	internal virtual void NS_Serialize(C1WriterBase writer)
	{
		writer.WriteRefProp(c_pidDataSource, _dataSource);
		// A value equal to the given default is not written, so a missing property on reading
		// leaves the field at its constructor value, which must match these defaults.
		writer.WriteEnumProp(c_pidCommandType, (int)_commandType, (int)c_DefCommandType);
		writer.WriteStringPropIfNotEmpty(c_pidCommandText, _commandText);
		writer.WriteIntProp(c_pidTimeout, _timeout, c_DefTimeout);
        writer.WriteListPropIfNotEmpty(c_pidParameters, _parameters, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
	}

	internal virtual void NS_Deserialize(C1ReaderBase reader)
	{
		// Properties are read in stream order and unknown ids are skipped by the switch below, so
		// a stream with extra properties still loads.
		while (reader.ReadProp())
			NS_DeserializeProp(reader);
	}

	internal virtual void NS_DeserializeProp(C1ReaderBase reader)
	{
		switch (reader.PropId)
		{
			case c_pidDataSource:
                // The data source is set through a callback, because the referenced object may
                // only be resolved after this property has been read.
                reader.ReadRef(delegate (Object v)
                {
                    _dataSource = (DataSource)v;
                }
                );
				break;
			case c_pidCommandType:
				_commandType = (CommandTypeEnum)reader.ReadEnum();
				break;
			case c_pidCommandText:
				_commandText = reader.ReadString();
				break;
			case c_pidTimeout:
				_timeout = reader.ReadInt();
				break;
			case c_pidParameters:
                reader.ReadObject(_parameters, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
                break;
		}
	}

	/// <summary>
	/// True when any property differs from its default; false means this query need not be saved at
	/// all.
	/// </summary>
	internal bool ShouldSerialize()
	{
		return (_dataSource != null ||
				_commandType != c_DefCommandType ||
				!string.IsNullOrEmpty(_commandText)  || 
				_timeout != c_DefTimeout  || 
				_parameters.Count > 0);
	}

	#endregion // Serialization

	#region Public methods

	internal DbCommand CreateCommand()
    {
        // Open is called before a command is built; when it returns false the caller gets null and
        // has to treat that as "no data" rather than as an error.
        if (!_dataSource.Open())
            return null;

        DbCommand cmd = _dataSource.Connection.CreateCommand();
        switch (_commandType)
        {
            case CommandTypeEnum.Text:
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = CommandText;
                break;
            case CommandTypeEnum.StoredProcedure:
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = CommandText;
                break;
            case CommandTypeEnum.TableDirect:
                cmd.CommandType = System.Data.CommandType.TableDirect;
                cmd.CommandText = CommandText;
                break;
        }

        if (_parameters.Count > 0)
        {
            // Parameters are added through AddWithValue found by reflection, because
            // DbParameterCollection itself declares no such method; a provider collection without
            // it gets no parameters, and the command runs without them.
            MethodInfo method = cmd.Parameters.GetType().GetMethod("AddWithValue", new Type[] { typeof(string), typeof(object) });
            if (method != null)
            {
                foreach (QueryParameter param in _parameters)
                    method.Invoke(cmd.Parameters, new object[] { param.Name, param.Value });
            }
        }

        // Timeout is 0 by default, and that value is still copied, so the command gets a
        // CommandTimeout of 0 rather than the provider's own default.
        if (this.Timeout >= 0)
        {
            cmd.CommandTimeout = this.Timeout;
        }

        return cmd;
    }

    /// <summary>
    /// Returns a DataSet only for the XmlFile provider, reading the connect string as the file
    /// location; other providers and read failures give null, and failures are also reported as a
    /// document warning rather than thrown.
    /// </summary>
    internal System.Data.DataSet LoadDataSet(TelviLor doc)
    {
        if (_dataSource.ConnectionProperties.DataProvider != DataProviderEnum.XmlFile)
            return null;

        try
        {
            return DatabindingUtils.ReadXmlDataSet(_dataSource.ConnectionProperties.ConnectString);
        }
        catch (System.Exception ex)
        {
            doc.AddWarning(GenerateErrorEnum.DataBinding, null, string.Format(Strings.Query.Errors.LoadXmlFile, _dataSource.ConnectionProperties.ConnectString, ex.Message));
            return null;
        }
    }

    /// <summary>
    /// The DataSet comes back through ds so the caller can dispose it after using the table; ds is
    /// null whenever it could not be loaded.
    /// </summary>
    internal DataTable LoadDataTable(TelviLor doc, out System.Data.DataSet ds)
    {        
        ds = LoadDataSet(doc);

        if (ds == null)
            return null;

        // For XML sources CommandText names a table in the loaded DataSet instead of holding a
        // query; a missing table adds a warning and returns null.
        DataTable dt = ds.Tables[this.CommandText];
        if (dt == null)
            doc.AddWarning(GenerateErrorEnum.DataBinding, null, string.Format(Strings.Query.Errors.DataTableNotExistsInXmlFile, this.CommandText, _dataSource.ConnectionProperties.ConnectString));

        return dt;
    }

    /// <summary>
    /// Overload for callers that do not need the DataSet; it is left undisposed here.
    /// </summary>
    internal DataTable LoadDataTable(TelviLor doc)
    {
        System.Data.DataSet ds;
        return LoadDataTable(doc, out ds);
    }

    /// <summary>
    /// Adds one Field per result column to fields, without clearing it first, so callers wanting a
    /// fresh list must clear it themselves.
    /// </summary>
    internal void GetFields(FieldCollection fields, TelviLor doc)
    {
        if (_dataSource.ConnectionProperties.DataProvider == DataProviderEnum.XmlFile)
        {
            System.Data.DataSet ds;
            DataTable dt = LoadDataTable(doc, out ds);
            try
            {
                if (dt == null)
                    return;

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    fields.Add(new Field(dt.Columns[i].ColumnName));
                }
            }
            finally
            {
                // The DataSet is disposed even when the table is missing, because LoadDataTable
                // can return a loaded set together with a null table.
                if (ds != null)
                    ds.Dispose();
            }
        }
        else
        {
            DbCommand cmd = CreateCommand();
            if (cmd == null)
                return;

            try
            {
                // The reader is only used for column names, but ExecuteReader still runs the whole
                // command against the source.
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        fields.Add(new Field(reader.GetName(i)));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Execution errors become a document warning, and fields keeps whatever columns
                // were added before the failure.
                doc.AddWarning(GenerateErrorEnum.DataBinding, null, string.Format(Strings.Query.Errors.GetFields, ex.Message));
            }
            finally
            {
                // Disposing the command leaves the data source's connection as it is.
                cmd.Dispose();
            }
        }
    }

    #endregion // Public methods

	#region Public properties

	/// <summary>
	/// Gets or sets the data source.
	/// </summary>
	public DataSource DataSource
	{
		get { return _dataSource; }
		set 
		{ 			
			_dataSource = value;
		}
	}

	/// <summary>
	/// Gets or sets the command type.
	/// </summary>
	public CommandTypeEnum CommandType
	{
		get { return _commandType; }
		set { _commandType = value; }
	}

	/// <summary>
	/// Gets or sets the text of command.
	/// </summary>
	public string CommandText
	{
		// Never returns null; an unset text reads as empty, which is also what CreateCommand
		// sends.
		get { return _commandText ?? string.Empty; }
		set { _commandText = value; }
	}

	/// <summary>
	/// Specifies the time to wait for sql query execution to complete, in seconds.
	/// </summary>
	public int Timeout
	{
		get { return _timeout; }
		set 
		{
			if (value < 0)
				throw new ArgumentException();
			_timeout = value; 
		}
	}

	/// <summary>
	/// Gets the collection of named parameters for sql query.
	/// </summary>
	public QueryParameterCollection Parameters
	{
		get { return _parameters; }
	}

	#endregion // Public properties

	#region Public methods

	/// <summary>
	/// Copies properties from another <see cref="Query"/> object.
	/// </summary>
	/// <param name="source">Source object to copy properties from.</param>
	public void AssignFrom(Query source)
	{
		// The data source is shared by reference, not copied, while the parameters are copied into
		// this query's own collection.
		_dataSource = source._dataSource;
		_commandType = source._commandType;
		_commandText = source._commandText;
		_timeout = source._timeout;
        _parameters.AssignFrom(source._parameters);
	}

	#endregion // Public methods

    #region ICollectionOwner Members

    /// <summary>
    /// The owner callbacks do nothing; the query places no rules on adding, removing or replacing
    /// parameters.
    /// </summary>
    void ICollectionOwner.OnClear(object sender)
    {
    }

    void ICollectionOwner.OnClearComplete(object sender)
    {
    }

    void ICollectionOwner.OnInsert(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnRemove(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
    {
    }

    void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
    {
    }

    #endregion

	#region IC1NativeSerializable Members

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

#endregion // Query

#region QueryParameter

/// <summary>
/// Represents a named parameter for sql query.
/// </summary>
[C1ClassSerialization(true)]
public class QueryParameter : NamedCollectionItem
{
	#region Constructor

	internal QueryParameter() 
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="QueryParameter"/> class with the specified parameter name.
	/// </summary>
	/// <param name="name">Parameter name.</param>
	public QueryParameter(string name)
		: this()
	{
		this.Name = name;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="QueryParameter"/> class with the specified parameter name and value.
	/// </summary>
	/// <param name="name">Parameter name.</param>
	/// <param name="value">Parameter value.</param>
	public QueryParameter(string name, object value)
		: this(name)
	{
		_value = value;
	}

	#endregion // Constructor

	#region Serialization

	#region Serialization fields

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal new const int c_pidFirst = 1001;

	[XmlElement("Value")]
	[C1TypeSerialization(C1TypeSerializationEnum.Default)]
	private object _value;

	private const int c_pidValue = c_pidFirst + 0;

	#endregion // Serialization fields

	internal override void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
	{
		base.NS_Serialize(writer);

        // A null value is not written, so after reading such a parameter its value stays null.
        writer.WriteObjectPropIfNotNull(c_pidValue, _value, false);
	}

	internal override void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
	{
		switch (reader.PropId)
		{
			case c_pidValue:
				// This is in a derived class, so its ids start at 1001, leaving the lower range to
				// the base class; any other id is passed to the base.
				_value = reader.ReadObject();
				break;
			default:
				base.NS_DeserializeProp(reader);
				break;
		}
	}

	#endregion // Serialization

	#region Protected methods

	/// <summary>
	/// Sets the name of object.
	/// </summary>
	/// <param name="newName">New name.</param>
	protected override void SetName(string newName)
	{
		// Null or empty names are rejected, since parameters are found by name and passed to the
		// command under that name.
		if (newName == null || newName.Length == 0)
			throw new ArgumentException();
		base.SetName(newName);
	}

	#endregion // Protected methods

	#region Public methods

	/// <summary>
	/// Copies properties from another <see cref="NamedCollectionItem"/> object.
	/// </summary>
	/// <param name="source">Source object to copy properties from.</param>
	public override void AssignFrom(NamedCollectionItem source)
	{
        // Only the value is copied here; the name is left as it is, and a source that is not a
        // QueryParameter changes nothing.
        QueryParameter param = source as QueryParameter;
        if (param != null)
        {
            _value = param.Value;
        }
	}

	#endregion // Public methods

    #region Public properties

    /// <summary>
    /// Gets the parent <see cref="QueryParameterCollection"/> object.
    /// </summary>
    public new QueryParameterCollection Owner
    {
        get { return (QueryParameterCollection)base.Owner; }
    }

    /// <summary>
    /// Gets or sets the value of query parameter.
    /// </summary>
    public object Value
    {
        get { return _value; }
        set { _value = value; }
    }

    #endregion // Public properties
}

#endregion // QueryParameter

#region QueryParameterCollection

/// <summary>
/// Represents a collection of query parameters.
/// </summary>
public class QueryParameterCollection : NamedCollection
{
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="QueryParameterCollection"/> class using specified owner.
    /// </summary>
    /// <param name="owner">Owner object.</param>
    public QueryParameterCollection(Query owner)
        : base(owner)
    {
    }

    #endregion // Constructor

    #region Public methods

    /// <summary>
    /// Add an item to the collection.
    /// </summary>
    /// <param name="parameter">The <see cref="QueryParameter"/> to be added to the end of the collection.</param>
    public int Add(QueryParameter parameter)
    {
        return base.AddInt(parameter);
    }

    #endregion // Public methods

    #region Public properties

    /// <summary>
    /// Gets the parent <see cref="Query"/> object.
    /// </summary>
    public new Query Owner
    {
        get { return (Query)base.Owner; }
    }

    /// <summary>
    /// Gets the query parameter at the specified index.
    /// </summary>
    public new QueryParameter this[int index]
    {
        get { return (QueryParameter)base.GetByIndex(index); }
    }

    /// <summary>
    /// Gets the parameter with specified name.
    /// </summary>
    public new QueryParameter this[string name]
    {
        get
        {
            // Returns null for an unknown name instead of throwing.
            int ndx = IndexOfName(name);
            if (ndx != -1)
                return this[ndx];
            return null;
        }
    }

    #endregion // Public properties
}

#endregion // QueryParameterCollection

#region Sorting

/// <summary>
/// Represents a sorting set.
/// </summary>
[C1ClassSerialization(true)]
public class Sorting : ICollectionOwner, IC1NativeSerializable
{
    #region Constructor

    internal Sorting()
    {
        _expressions = new SortExpressionCollection(this);
    }

    internal Sorting(C1DataBinding owner)
        : this()
    {
        _owner = owner;
    }

    #endregion // Constructor

    #region DataBinding
    [C1ParentReference]
    private C1DataBinding _owner;
    #endregion

    #region Serialization

    #region Serialization fields

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;

    [XmlElement("Expressions")]
    [C1TypeSerialization(C1TypeSerializationEnum.Content)]
    [C1CollectionSerialization(false, false)]
    private SortExpressionCollection _expressions;

    private const int c_pidExpressions = 1;

    #endregion // Serialization fields

    internal virtual void NS_Serialize(C1WriterBase writer)
    {
        writer.WriteListPropIfNotEmpty(c_pidExpressions, _expressions, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
    }

    internal virtual void NS_Deserialize(C1ReaderBase reader)
    {
        // The owner is taken from the serializer's parent object, since the parent reference is
        // not part of the stream itself.
        _owner = (C1DataBinding)reader.Serializer.ParentObject;
        while (reader.ReadProp())
            NS_DeserializeProp(reader);
    }

    internal virtual void NS_DeserializeProp(C1ReaderBase reader)
    {
        switch (reader.PropId)
        {
            case c_pidExpressions:
                reader.ReadObject(_expressions, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
                break;
        }
    }

    /// <summary>
    /// An empty sort set is left out of the saved document; reading then leaves the collection
    /// empty, which is the same state.
    /// </summary>
    internal bool ShouldSerialize()
    {
        return (_expressions.Count > 0);
    }

    #endregion // Serialization

    #region Public methods

    /// <summary>
    /// Copies properties from another <see cref="Sorting"/> object.
    /// </summary>
    /// <param name="source">Source object to copy properties from.</param>
    public void AssignFrom(Sorting source)
    {
        _expressions.AssignFrom(source._expressions);
    }

    #endregion // Public methods

    #region Public properties

    /// <summary>
    /// Gets the value indicates whether sorting is defined.
    /// </summary>
    public bool Defined
    {
        get { return (_expressions.Count > 0); }
    }

    /// <summary>
    /// Gets the collection of sort expressions.
    /// </summary>
    public SortExpressionCollection Expressions
    {
        get { return _expressions; }
    }

    #endregion // Public properties

    #region ICollectionOwner Members

    void ICollectionOwner.OnClear(object sender)
    {
    }

    void ICollectionOwner.OnClearComplete(object sender)
    {
    }

    void ICollectionOwner.OnInsert(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnRemove(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
    {
    }

    void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
    {
    }

    void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
    {
    }

    #endregion

    #region IC1NativeSerializable Members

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

#endregion // Sorting

#region SortExpression

/// <summary>
/// Represents a sort expression.
/// </summary>
[C1ClassSerialization(true)]
public class SortExpression : IOwnedCollectionItem, ICloneable, IC1NativeSerializable
{
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SortExpression"/> class with default parameters.
    /// </summary>
    public SortExpression()
    {
        // The Expression is created here and never replaced, so Expression and ExpressionText
        // never see a null object.
        _expression = new Expression();
        _direction = c_DefDirection;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SortExpression"/> class using specified expression and sort direction.
    /// </summary>
    public SortExpression(string expression, SortDirectionEnum direction)
        : this()
    {
        _direction = direction;
        _expression.Text = expression;
    }

    #endregion // Constructor

    #region Serialization

    internal const SortDirectionEnum c_DefDirection = SortDirectionEnum.Ascending;

    #region Serialization fields

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;

    [C1ParentReference]
    private SortExpressionCollection _owner;

    [XmlElement("Expression")]
    [C1TypeSerialization(C1TypeSerializationEnum.Content)]
    private Expression _expression;
    [XmlAttribute("Direction")]
    [DefaultValue(c_DefDirection)]
    private SortDirectionEnum _direction;

    private const int c_pidExpression = 1;
    private const int c_pidDirection = 2;

    #endregion // Serialization fields

    internal virtual void NS_Serialize(C1WriterBase writer)
    {
        // The expression is written only when it has content; on reading, a missing expression
        // keeps the empty one made by the constructor.
        if (_expression.ShouldSerialize())
        {
            writer.WriteObjectProp(c_pidExpression, _expression, false, false);
        }
        writer.WriteEnumProp(c_pidDirection, (int)_direction, (int)c_DefDirection);
    }

    internal virtual void NS_Deserialize(C1ReaderBase reader)
    {
        // Restores the parent collection link, which IOwnedCollectionItem.Owner otherwise sets
        // when the item is added.
        _owner = (SortExpressionCollection)reader.Serializer.ParentObject;
        while (reader.ReadProp())
            NS_DeserializeProp(reader);
    }

    internal virtual void NS_DeserializeProp(C1ReaderBase reader)
    {
        switch (reader.PropId)
        {
            case c_pidExpression:
                reader.ReadObject(_expression);
                break;
            case c_pidDirection:
                _direction = (SortDirectionEnum)reader.ReadEnum();
                break;
        }
    }

    #endregion // Serialization

    #region Public methods

    /// <summary>
    /// Copies properties from another <see cref="SortExpression"/>.
    /// </summary>
    /// <param name="source">Source object to copy properties from.</param>
    public void AssignFrom(SortExpression source)
    {
        // The expression's content is copied into this object's own Expression, so the source and
        // this copy can change independently.
        _expression.AssignFrom(source._expression);
        _direction = source._direction;
    }

    /// <summary>
    /// Creates a copy of this sort expression.
    /// </summary>
    /// <returns>Cloned sort expression.</returns>
    public SortExpression Clone()
    {
        // The clone has no owner; it joins a collection only once it is added.
        SortExpression clone = new SortExpression();
        clone.AssignFrom(this);
        return clone;
    }

    #endregion // Public methods

    #region Public properties

    /// <summary>
    /// Gets the expression object.
    /// </summary>
    public Expression Expression
    {
        get { return _expression; }
    }

    /// <summary>
    /// Gets or sets the direction to sort.
    /// </summary>
    public SortDirectionEnum Direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    /// <summary>
    /// Gets or sets the text of the sort expression.
    /// </summary>
    public string ExpressionText
    {
        get { return _expression.Text; }
        set { _expression.Text = value; }
    }

    #endregion // Public properties

    #region ICloneable Members

    object ICloneable.Clone()
    {
        return this.Clone();
    }

    #endregion // ICloneable Members

    #region IOwnedCollectionItem Members

    object IOwnedCollectionItem.Owner
    {
        get { return _owner; }
        set { _owner = (SortExpressionCollection)value; }
    }

    #endregion // IOwnedCollectionItem Members

    #region IC1NativeSerializable Members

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

#endregion // SortExpression

#region SortExpressionCollection

/// <summary>
/// Represents a collection of sort expressions.
/// </summary>
public class SortExpressionCollection : OwnedCollection
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SortExpressionCollection"/> class from the specified owner.
    /// </summary>
    public SortExpressionCollection(ICollectionOwner owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Adds a SortExpression instance to the collection.
    /// </summary>
    public SortExpression Add(string expression)
    {
        // The default direction is Ascending, the same as c_DefDirection.
        return Add(expression, SortDirectionEnum.Ascending);
    }

    /// <summary>
    /// Adds a SortExpression instance to the collection.
    /// </summary>
    public SortExpression Add(string expression, SortDirectionEnum sortDirection)
    {
        SortExpression se = new SortExpression(expression, sortDirection);
        // Add returns the new index, which is dropped here; the created expression is returned
        // instead.
        this.Add(se);
        return se;
    }

    /// <summary>
    /// Adds a SortExpression instance to the collection.
    /// </summary>
    public int Add(SortExpression expression)
    {
        return base.AddInt(expression);
    }

    /// <summary>
    /// Gets the sort expression object at the specified index.
    /// </summary>
    public new SortExpression this[int index]
    {
        get { return (SortExpression)GetByIndex(index); }
        set { SetByIndex(index, value); }
    }
}

#endregion // SortExpressionCollection
}
