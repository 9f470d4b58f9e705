/*
 * Computes an aggregate of a script expression over the rows of a data binding: sum, average,
 * count, min, max, distinct count, first, last, variance or standard deviation. The aggregate's
 * settings are stored through both XML attributes and native property ids. Reading Value runs
 * CalculateValue once. CalculateValue picks document-wide or per-group enumeration from Running
 * and walks the binding's data handler. On each row it evaluates ExpressionText through the
 * document's script engine and feeds the result to an AggFuncBase accumulator made by GetFunc,
 * which is reset, iterated per row and then read. If the handler is already enumerating, its
 * position is saved and restored afterwards; otherwise the enumeration is begun and ended around
 * the calculation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using C1.FenleVel;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using C1.FenleVel.Scripting;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Represents a data agregate function within a data binding.
	/// </summary>
	[C1ClassSerialization(true)]
	public class Aggregate : NamedCollectionItem
	{
		#region static fields

		internal const AggregateFuncEnum c_DefFunc = AggregateFuncEnum.Sum;
		internal const bool c_DefIgnoreNullValues = true;
		internal const RunningEnum c_DefRunning = RunningEnum.Document;

		/// <summary>
		/// Shared placeholder returned by the collection's string indexer when a name is not found;
		/// its Value is null.
		/// </summary>
		private static Aggregate s_EmptyAggregate;

		#endregion

		#region Static Construction

		static Aggregate()
		{
			// Built with the internal constructor, so it has an expression but no name, and
			// SetName is never called for it.
			s_EmptyAggregate = new Aggregate();
		}

		#endregion

		#region field members

		[XmlAttribute("Func")]
		[System.ComponentModel.DefaultValue(AggregateFuncEnum.Sum)]
		private AggregateFuncEnum		_func;
		[XmlAttribute("IgnoreNullValues")]
		[System.ComponentModel.DefaultValue(true)]
		private bool					_ignoreNullValues = true;
		[XmlElement("Expression")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)] // so use ShouldSerializeExpression
		private Expression				_expression;
		[C1Reference()]
		[XmlAttribute("DataBinding")]
		private C1DataBinding			_dataBinding;
		[XmlAttribute("Running")]
		[System.ComponentModel.DefaultValue(RunningEnum.Document)]
		private RunningEnum				_running;
	
		#endregion

		#region constructors

		internal Aggregate()
		{
			// Creating the expression here keeps _expression non-null, which ExpressionText,
			// ShouldSerializeExpression, NS_Serialize and AssignFrom rely on.
			_expression = new Expression();
		}

		/// <summary>
		/// Initializes a new instance of the Aggregate Class.
		/// </summary>
		/// <param name="name">The name for a new instance of the Aggregate Class.</param>
		public Aggregate(string name) : this()
		{
			// Goes through SetName, so a null or empty name throws ArgumentException.
			Name = name;
		}

		/// <summary>
		/// Initializes a new instance of the Aggregate Class with specified
		/// specified expression, data binding, running mode and aggregate function.
		/// </summary>
		/// <param name="name">The name for a new instance of the Aggregate Class.</param>
		/// <param name="expressionText">The expression for a new instance of the Aggregate Class.</param>
		/// <param name="dataBinding">The databinding for a new instance of the Aggregate Class.</param>
		/// <param name="running">The running mode for a new instance of the Aggregate Class.</param>
		/// <param name="func">The function for a new instance of the Aggregate Class.</param>
		public Aggregate(string name, string expressionText, C1DataBinding dataBinding, RunningEnum running, AggregateFuncEnum func) : this(name)
		{
			ExpressionText = expressionText;
			DataBinding = dataBinding;
			Running = running;
			Func = func;
		}

		#endregion

		#region serialization

		/// <summary>
		/// Reports whether the expression text is non-empty, so an empty expression is left out of
		/// XML output.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude=true )]
		private bool ShouldSerializeExpression()
		{
			return _expression.Text.Length > 0;
		}

		// native ids follow those of NamedCollectionItem (the name)
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1001;
		/// <summary>
		/// With c_pidFirst = 1001 the ids run Func 1001, IgnoreNullValues 1002, Expression 1003,
		/// DataBinding 1004, Running 1005.
		/// </summary>
		private const int c_pidFunc = c_pidFirst + 0;
		private const int c_pidIgnoreNullValues = c_pidFirst + 1;
		private const int c_pidExpression = c_pidFirst + 2;
		private const int c_pidDataBinding = c_pidFirst + 3;
		private const int c_pidRunning = c_pidFirst + 4;

		/// <summary>
		/// Writes the name, then the function, the null handling, the expression, a reference to
		/// the data binding (written with its object) and the running mode.
		/// </summary>
		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			// Each enum and bool is passed with its default constant, which the writer receives
			// alongside the value.
			writer.WriteEnumProp(c_pidFunc, (long)_func, (long)c_DefFunc);
			writer.WriteBoolProp(c_pidIgnoreNullValues, _ignoreNullValues, c_DefIgnoreNullValues);
			if (_expression.ShouldSerialize())
				writer.WriteObjectProp(c_pidExpression, _expression, false, false);
			// Written as a reference, so the binding object itself is stored with its own owner
			// and only linked here.
			writer.WriteRefProp(c_pidDataBinding, _dataBinding);
			writer.WriteEnumProp(c_pidRunning, (long)_running, (long)c_DefRunning);
		}

		/// <summary>
		/// Called once per property id found by the reader; ids not matched here, such as the name,
		/// fall through to the base class.
		/// </summary>
		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidFunc:
					_func = (AggregateFuncEnum)reader.ReadEnum();
					break;
				case c_pidIgnoreNullValues:
					_ignoreNullValues = reader.ReadBool();
					break;
				case c_pidExpression:
					reader.ReadObject(_expression, null, null);
					break;
				case c_pidDataBinding:
					// the binding may be read after the aggregate
					reader.ReadRef(delegate (object v) { _dataBinding = (C1DataBinding)v; });
					break;
				case c_pidRunning:
					_running = (RunningEnum)reader.ReadEnum();
					break;
				default:
					base.NS_DeserializeProp(reader);
					break;
			}
		}

		#endregion

		#region NamedCollectionItem Members

		/// <summary>
		/// Sets the name of this aggregate; the name must not be null or empty.
		/// </summary>
		/// <param name="newName">The new name of this aggregate.</param>
		protected override void SetName(string newName)
		{
			if (newName == null || newName.Length == 0)
				throw new ArgumentException();
			base.SetName(newName);
		}

		#endregion

		#region Calculation

		//helpers

		private object CalculateAggregateExpressionValue()
		{
			object ret;
			DependenciesEnum deps;
			// On success ret holds the row's value; deps is received but not used here.
			if (!DataBinding.Document.ScriptEngine.Calculate(ExpressionText, DataBinding, out ret, out deps))
			{
				// A failing expression adds a warning to the owner's document and yields null for
				// that row, so each function then treats it as a null value.
				DataBinding.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, DataBinding.Owner.GetDocumentLocation(), 
					string.Format (Strings.Aggregate.Errors.InvalidAggregateExpression, ExpressionText));
				return null;
			}
			return ret;
		}

		private object CalculateGroupAggregate()
		{
			IDataHandler dh = DataBinding.DataHandler;
			DataHandlerPosition oldPos = null;
			// When no enumeration is running, the first record is entered and its group
			// enumerated, so the result covers only that first group.
			if (dh.DataEnumerationStarted == false)
			{
				dh.BeginDataEnumeration();
				dh.MoveNext();
				dh.BeginGroupEnumeration();
			}
			else
			{
				// Inside a running enumeration the current position is saved and GroupFirst is
				// called, so the GroupMoveNext loop starts from the beginning of the current
				// group.
				oldPos = dh.GetPosition();
				dh.GroupFirst();
			}
			try
			{
				AggFuncBase agg = AggFuncBase.GetFunc(_func);
				agg.Reset();
				while (dh.GroupMoveNext())
				{
					object val = CalculateAggregateExpressionValue();
					agg.Iterate(val, IgnoreNullValues);
				}
				return agg.GetValue();
			}
			finally
			{
				// The finally block undoes exactly what was set up: restore the saved position, or
				// end the group and data enumerations begun above.
				if (oldPos != null)
				{
					dh.SetPosition(oldPos);
				}
				else
				{
					dh.EndGroupEnumeration();
					dh.EndDataEnumeration();
				}
			}
		}

		private object CalculateDocumentAggregate()
		{
            IDataHandler dh = DataBinding.DataHandler;
			DataHandlerPosition oldPos = null;
			if (dh.DataEnumerationStarted == false)
			{
				dh.BeginDataEnumeration();
			}
			else
			{
				oldPos = dh.GetPosition();
				dh.First();
			}
			try
			{
				AggFuncBase agg = AggFuncBase.GetFunc(_func);
				agg.Reset();
				// With grouping, every outer record opens its group and every group row is
				// aggregated. Without grouping, each record is aggregated directly.
				if (DataBinding.Grouping.Defined)
				{
					// iterate through it
					while (dh.MoveNext())
					{
						dh.BeginGroupEnumeration();
						while (dh.GroupMoveNext())
						{
							object val = CalculateAggregateExpressionValue();
							agg.Iterate(val, IgnoreNullValues);
						}
						dh.EndGroupEnumeration();
					}	
				}
				else
				{
					while (dh.MoveNext())
					{
						object val = CalculateAggregateExpressionValue();
						agg.Iterate(val, IgnoreNullValues);
					}
				}
				return agg.GetValue();
			}
			finally
			{
				if (oldPos != null)
				{
					dh.SetPosition(oldPos);
				}
				else
				{
					dh.EndDataEnumeration();
				}
			}
		}


		private void CalculateValue()
		{
			object val = null;
			// Group running with no grouping defined falls back to the whole document. Any other
			// Running value leaves the result null but still marks it calculated.
			switch (Running)
			{
				case RunningEnum.Document:
					val = CalculateDocumentAggregate();
					break;
				case RunningEnum.Group:
					if (DataBinding.Grouping.Defined)
						val = CalculateGroupAggregate();
					else val = CalculateDocumentAggregate();
					break;
			}
			_value = val;
			_valueCalculated = true;
		}

		#endregion

		#region Base Functionality

		#region AggregateEmptyAggregate

		internal static Aggregate EmptyAggregate
		{
			get { return s_EmptyAggregate;  }
		}

		#endregion

		#region AssignFrom

		/// <summary>
		/// Assigns the values of another aggregate to this aggregate.
		/// </summary>
		/// <param name="source">The source object to assign from.</param>
		public override void AssignFrom(NamedCollectionItem source)
		{
			// A source that is not an Aggregate is ignored. The name is left unchanged, the
			// expression is copied through its own AssignFrom, and the data binding reference is
			// shared rather than copied.
			Aggregate ag = source as Aggregate;
			if (ag != null)
			{
				_func = ag._func;
				_ignoreNullValues = ag._ignoreNullValues;
				_expression.AssignFrom(ag._expression);
				_dataBinding = ag._dataBinding;
				_running = ag._running;
			}
		}
		#endregion

		#endregion

		#region AggregateProperties

		/// <summary>
		/// Gets The owner collection of this aggregate.
		/// </summary>
		public AggregateCollection Owner
		{
			get { return (AggregateCollection)base.Owner; }
		}

		/// <summary>
		/// Gets or sets the function of this aggregate.
		/// </summary>
		public AggregateFuncEnum Func
		{
			get { return _func; }
			set { _func = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicate whether to ignore null values when
		/// iterating.
		/// </summary>
		public bool IgnoreNullValues
		{
			get { return _ignoreNullValues; }
			set { _ignoreNullValues = value; }
		}

		/// <summary>
		/// Gets the expression of this aggregate.
		/// </summary>
		public Expression Expression
		{
			get { return _expression; }
		}

		/// <summary>
		/// Gets or sets the text expression of this aggregate.
		/// </summary>
		public string ExpressionText
		{
			get { return _expression.Text; }
			set { _expression.Text = value; }
		}

		/// <summary>
		/// Gets or sets the databinding this aggregate is calculated for.
		/// </summary>
		public C1DataBinding DataBinding
		{
			get { return _dataBinding; }
			set { _dataBinding = value; }
		}

		/// <summary>
		/// Gets or sets the running way of this aggregate.
		/// </summary>
		public RunningEnum Running
		{
			get { return _running; }
			set { _running = value; }
		}

		/// <summary>
		/// Set after the first calculation so later reads of Value reuse _value. ResetValue clears
		/// only this flag; ClearTemporaryInfo also drops the stored value.
		/// </summary>
		private bool _valueCalculated;
		private object _value;
		/// <summary>
		/// Gets the value of this aggregate.
		/// </summary>
		public object Value
		{
			get 
			{
				// The placeholder has no data binding, so it returns null instead of calculating.
				if (this == Aggregate.EmptyAggregate) 
					return null;
				if (!_valueCalculated)
					CalculateValue();
				return _value;
			}
		}

		#endregion

		#region Support

		internal void ClearTemporaryInfo()
		{
			_value = null;
			_valueCalculated = false;
		}
		internal void ResetValue()
		{
			_valueCalculated = false;
		}

		#endregion

		#region AggFunc

		/// <summary>
		/// Accumulator protocol: Reset before use, Iterate once per row with the row value, then
		/// GetValue for the result. A new instance is made per calculation.
		/// </summary>
		internal abstract class AggFuncBase
		{
			public abstract void Reset();
			public abstract object GetValue();
			public abstract void Iterate(object value, bool ignoreNullValues);

			public static AggFuncBase GetFunc(AggregateFuncEnum func)
			{
				switch (func)
				{
					case AggregateFuncEnum.Sum:				return new AggSum();
					case AggregateFuncEnum.Average:			return new AggAverage();
					case AggregateFuncEnum.Count:			return new AggCount();
					case AggregateFuncEnum.Min:				return new AggMin();
					case AggregateFuncEnum.Max:				return new AggMax();
					case AggregateFuncEnum.CountDistinct:	return new AggCountDistinct();
					case AggregateFuncEnum.First:			return new AggFirst();
					case AggregateFuncEnum.Last:			return new AggLast();
					case AggregateFuncEnum.Var:				return new AggVar();
					case AggregateFuncEnum.VarP:			return new AggVarP();
					case AggregateFuncEnum.StDev:			return new AggStDev();
					case AggregateFuncEnum.StDevP:			return new AggStDevP();
					default:
						// An enum value without a case here throws NotImplementedException.
						throw new NotImplementedException();
				}
			}
		}

		internal class AggSum : AggFuncBase
		{
			private double _value;
			public override void Reset()
			{
				_value = 0;
			}
			public override object GetValue()
			{
				return _value;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				// Only values for which Utils.IsNumber is true are added, and ignoreNullValues is
				// not consulted; with none, the sum is 0.
				if (Utils.IsNumber(value))
					_value += Utils.AsNumber(value);
			}
		}

		internal class AggCount : AggFuncBase
		{
			private int _value;
			public override void Reset()
			{
				_value = 0;
			}
			public override object GetValue()
			{
				return _value;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				// With ignoreNullValues true only non-null rows count. Otherwise every row counts:
				// values 1, null, 3 give 2 or 3.
				if (ignoreNullValues && DatabindingUtils.IsNull(value))
					return;
				_value++;
			}
		}

		internal class AggAverage : AggFuncBase
		{
			private double _value;
			private int _count;
			public override void Reset()
			{
				_value = 0; _count = 0;
			}
			public override object GetValue()
			{
				// Returns 0 when no numeric value was seen. For example, 2, null, 4 with nulls
				// ignored gives 6 / 2 = 3.
				return (_count == 0) ? 0 : _value / _count;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				if (DatabindingUtils.IsNull(value) && ignoreNullValues)
					return;
				if (!Utils.IsNumber(value))
					return;
				_count++;
				_value += Utils.AsNumber(value);
			}
		}

		internal class AggMin : AggFuncBase
		{
			private object _value;
			public override void Reset()
			{
				_value = null;
			}
			public override object GetValue()
			{
				return _value;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				if (ignoreNullValues && DatabindingUtils.IsNull(value))
					return;
				// The first value that is not skipped becomes the current minimum. If that value
				// is null, the next value replaces it; for 5, 3, 7 the result is 3.
				if (_value == null)
				{
					_value = value;
					return;
				}
				if (Utils.CompareObjects(value, _value) < 0)
					_value = value;
			}
		}

		internal class AggMax : AggFuncBase
		{
			private object _value;
			public override void Reset()
			{
				_value = null;
			}
			public override object GetValue()
			{
				return _value;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				if (ignoreNullValues && DatabindingUtils.IsNull(value))
					return;
				// Mirrors AggMin with the comparison reversed; for 5, 3, 7 the result is 7.
				if (_value == null)
				{
					_value = value;
					return;
				}
				if (Utils.CompareObjects(value, _value) > 0)
					_value = value;
			}
		}

		internal class AggCountDistinct : AggFuncBase
		{
			private Hashtable _processedValues;
			private int _count = 0;
			private bool _nullProcessed;
			public override void Reset()
			{
				_processedValues = new Hashtable();
				_count = 0;
			}
			public override object GetValue()
			{
				return _count;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				if (ignoreNullValues && DatabindingUtils.IsNull(value)) return;
				// When nulls are not ignored, all nulls together count as one distinct value. For
				// 1, 1, null, 2 the count is 3, or 2 when nulls are ignored.
				if (DatabindingUtils.IsNull(value))
				{
					if (_nullProcessed) return;
					_nullProcessed = true;
					_count++;
					return;
				}
				// Non-null values are compared as Hashtable keys, using their Equals and
				// GetHashCode.
				if (_processedValues.ContainsKey(value)) return;

				_processedValues.Add(value, null);
				_count++;
			}
		}

		internal class AggFirst : AggFuncBase
		{
			private object _value;
			private bool _hasValue;
			public override void Reset()
			{
				_hasValue = false;
				_value = null;
			}
			public override object GetValue()
			{
				return _value;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				// Only the first accepted value is kept. With nulls ignored, null, 5, 6 gives 5;
				// otherwise the leading null is kept and the result is null.
				if (!_hasValue)
				{
					if (ignoreNullValues && DatabindingUtils.IsNull(value)) return;
					_hasValue = true;
					_value = value;
				}
			}
		}

		internal class AggLast : AggFuncBase
		{
			private object _value;
			public override void Reset()
			{
				_value = null;
			}
			public override object GetValue()
			{
				return _value;
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				// Each accepted value overwrites the previous one, so the last non-skipped row
				// wins.
				if (ignoreNullValues && DatabindingUtils.IsNull(value)) return;
				_value = value;
			}
		}

		internal abstract class AggVarStDevBase : AggFuncBase
		{
			/// <summary>
			/// All values are kept, so the mean is known before the squared deviations are summed
			/// in a second pass.
			/// </summary>
			private List<double> _values;
			public override void Reset()
			{
				_values = new List<double>();
			}
			protected abstract object GetValue(double average, double sumSquares, int valuesCount);

			public override object GetValue()
			{
				// No values gives null for all four subclasses.
				if (_values.Count <= 0) return null;

				//calculate average;

				double average = 0;
				foreach (double val in _values)
					average += val;
				average = average / _values.Count;

				double sumSquares = 0;
				foreach (double val in _values)
					sumSquares += (val - average) * (val - average);

				// For 2, 4, 6 the average is 4 and sumSquares is 4 + 0 + 4 = 8, which the subclass
				// then divides.
				return GetValue(average, sumSquares, _values.Count);
			}
			public override void Iterate(object value, bool ignoreNullValues)
			{
				// A null row counts as 0 when nulls are not ignored. Values that are not numbers
				// are skipped either way.
				if (DatabindingUtils.IsNull(value))
				{
					if (ignoreNullValues) return;
					_values.Add(0);
					return;
				}
				if (!Utils.IsNumber(value))
					return;
				_values.Add(Utils.AsNumber(value));
			}
		}

		internal class AggVar : AggVarStDevBase
		{
			protected override object GetValue(double average, double sumSquares, int valuesCount)
			{
				// Sample variance needs at least two values. For 2, 4, 6 it is 8 / 2 = 4.
				if (valuesCount < 2) return null;
				return sumSquares / (valuesCount - 1);
			}
		}

		internal class AggVarP : AggVarStDevBase
		{
			protected override object GetValue(double average, double sumSquares, int valuesCount)
			{
				// Population variance divides by the full count: 8 / 3 for 2, 4, 6. A single value
				// gives 0.
				return sumSquares / valuesCount;
			}
		}

		internal class AggStDev : AggVarStDevBase
		{
			protected override object GetValue(double average, double sumSquares, int valuesCount)
			{
				// Square root of the sample variance: 2 for 2, 4, 6, and null for fewer than two
				// values.
				if (valuesCount < 2) return null;
				return Math.Sqrt(sumSquares / (valuesCount - 1));
			}
		}

		internal class AggStDevP : AggVarStDevBase
		{
			protected override object GetValue(double average, double sumSquares, int valuesCount)
			{
				// Square root of the population variance: about 1.63 for 2, 4, 6.
				return Math.Sqrt(sumSquares / valuesCount);
			}
		}


		#endregion
	}
}
