/*
 * Enumerates the rows of a dataset's DataTable, loading the table on the first enumeration and
 * reusing it until Dispose. Rows are read through DefaultView, so the dataset's RowFilter applies.
 * Each row is then checked against the dataset filters and the binding filters. A row's
 * DataRowView serves as its record id, and its index in the view is saved in the Record slot of a
 * position.
 */
using System;
using System.Data;
using System.Data.Common;
using C1.FenleVel;

namespace C1.FenleVel.DataBinding
{
	[System.Reflection.Obfuscation(Exclude=true)]
	[SmartAssembly.Attributes.DoNotObfuscate]
	internal class DataHandlerDataSet : DataHandlerDataSetBase<DataRowView>
	{
		private DataTable _dataTable;
		/// <summary>
		/// Index into _dataTable.DefaultView; -1 before the first row.
		/// </summary>
		private int _rowIndex;

		public DataHandlerDataSet(C1DataBinding owner) : base(owner)
		{
		}

		#region DataHandlerBase
		protected override void FillPositionObject(DataHandlerPosition position)
		{
			base.FillPositionObject(position);
			position.Record         = _rowIndex;
		}

		protected override void InternalSetPosition(DataHandlerPosition position)
		{
			_rowIndex = position.Record;
			base.InternalSetPosition(position);
		}

		protected override object GetFieldValue(string fieldName, DataRowView recordId)
		{
			return DatabindingUtils.GetFieldValue(recordId, fieldName);
		}

		protected override void InternalBeginDataEnumeration()
		{
			DataSet dataSet = (DataSet)Owner.CalculatedDataSource;

			// The table is loaded only once; later enumerations only reapply the row filter.
			if (_dataTable == null)
			{
				if (dataSet.Query.DataSource == null)
				{
					Owner.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, Owner.Owner.GetDocumentLocation(), Localization.Strings.DataHandlerDataSetSimple.Errors.DataSourceNotDefined);
					return;
				}

                if (dataSet.Query.DataSource.ConnectionProperties.DataProvider == DataProviderEnum.XmlFile)
                {
                    _dataTable = dataSet.Query.LoadDataTable(Owner.Owner.GetDocument());
                    if (_dataTable == null)
                        return;
                }
                else
                {
                    DbCommand dbCommand = dataSet.Query.CreateCommand();
                    if (dbCommand == null)
                        return;

                    DbDataAdapter dataAdapter = dataSet.Query.DataSource.ConnectionProperties.CreateDataAdapter(dbCommand);
                    try
                    {
                        _dataTable = new DataTable();
                        // A MaxRecords above 0 loads at most that many rows (50 gives Fill(0, 50,
                        // table)); 0 leaves the table empty; a negative value loads all rows.
                        if (dataSet.MaxRecords > 0)
                            dataAdapter.Fill(0, dataSet.MaxRecords, _dataTable);
                        else if (dataSet.MaxRecords != 0)
                            dataAdapter.Fill(_dataTable);
                    }
                    catch (Exception ex)
                    {
                        // On failure the partial table is dropped, so InternalMoveNext returns
                        // false and the binding yields no rows; the error is reported as a
                        // warning.
                        if (_dataTable != null)
                        {
                            _dataTable.Dispose();
                            _dataTable = null;
                        }
                        dataAdapter.Dispose();
                        dbCommand.Dispose();
                        Owner.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, Owner.Owner.GetDocumentLocation(), String.Format(Localization.Strings.DataHandlerDataSet.Errors.FillDataTable, dataSet.Query.CommandText, ex.Message));
                    }
                }
            }

            if (_dataTable != null)
				_dataTable.DefaultView.RowFilter = dataSet.RowFilter;
			_rowIndex	= -1;
		}

		protected override void InternalEndDataEnumeration()
		{
			_rowIndex = -1;
		}

		protected override void InternalFirst()
		{
			_rowIndex = -1;
		}

		protected override bool InternalMoveNext()
		{
			if (_dataTable == null)
				return false;

			// _rowIndex already points at the candidate row when the filters run.
			while (++_rowIndex < _dataTable.DefaultView.Count)
			{
				if (MeetFilters(((DataSet)Owner.CalculatedDataSource).Filters) && MeetFilters(Owner.Filters))
					return true;
			}
			return false;
		}

		protected override DataRowView InternalGetCurrentRecordId()
		{
			return _dataTable.DefaultView[_rowIndex];
		}
		#endregion

		public override void Dispose()
		{
			base.Dispose();
			if (_dataTable != null)
			{
				_dataTable.Dispose();
				_dataTable = null;
			}
		}
	}
}
