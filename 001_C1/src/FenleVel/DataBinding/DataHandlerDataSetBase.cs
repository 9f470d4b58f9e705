/*
 * Adds to the base handler the resolution of field names through the dataset's field definitions,
 * leaving raw column reads to GetFieldValue in subclasses.
 */
using System;
using System.Data.Common;
using C1.FenleVel;
using C1.FenleVel.Scripting;

namespace C1.FenleVel.DataBinding
{
	[System.Reflection.Obfuscation(Exclude=true)]
	[SmartAssembly.Attributes.DoNotObfuscate]
	internal abstract class DataHandlerDataSetBase<TRecordId> : DataHandlerBase<TRecordId>, IDBDataHandler
	{
		private TRecordId _scriptRecordId;

		public DataHandlerDataSetBase(C1DataBinding owner) : base(owner)
		{
		}

		# region DataHandlerBase
		protected override void InternalGetFields(FieldCollection fields)
		{
			((DataSet)Owner.CalculatedDataSource).GetFields(fields);
		}

		/// <summary>
		/// An unknown name is read as a raw column; a field with a DataField reads that column; a
		/// field with ExpressionText evaluates it with this handler as the script context; a field
		/// with neither gives null.
		/// </summary>
		protected override object InternalGetValue(string fieldName, TRecordId recordId)
		{
			DataSetField field = ((DataSet)Owner.CalculatedDataSource).Fields[fieldName];
			if (field == null)
			{
				return GetFieldValue(fieldName, recordId);
			}
	
			if (field.DataField.Length > 0)
				return GetFieldValue(field.DataField, recordId);
			else if (field.ExpressionText.Length > 0)
			{
				// Stored so that field reads made by the expression through
				// IDBDataHandler.GetFieldValue use this record rather than the enumeration's
				// current one.
				_scriptRecordId = recordId;

				object value;
				DependenciesEnum dependencies;
				if (!Document.ScriptEngine.Calculate(field.ExpressionText, this, out value, out dependencies))
				{
					Owner.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, Owner.Owner.GetDocumentLocation(), String.Format(Localization.Strings.DataHandlerDataSetBase.Errors.InvalidExpression, field.Name, field.ExpressionText));
					return null;
				}
				return value;
			}
			else
				return null;
		}

		#region IDBDataHandler Members
		object IDBDataHandler.GetFieldValue(string fieldName)
		{
			return InternalGetValue(fieldName, _scriptRecordId);
		}

		DataSet IDBDataHandler.DataSet { get { return (DataSet)Owner.CalculatedDataSource; } }
		#endregion
		#endregion

		protected abstract object GetFieldValue(string fieldName, TRecordId recordId);
	}
}
