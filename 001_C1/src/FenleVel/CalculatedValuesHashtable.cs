/*
 * Keeps calculated property values by integer key, plus a 128-bit flag set marking which keys are
 * data dependent, and keeps the flags in step as values are set and deleted. Native serialization
 * writes the values, then writes the flags only when they need saving.
 */
namespace C1.FenleVel
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class CalculatedValuesHashtable: PropsHashtable<object>
	{
		private BitVector128 _dataDependentFlags;

		#region Serialization
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1001;
		const int c_pidDataDependentFlags = c_pidFirst;
		const int c_pidValues = 1002;

		/// <summary>
		/// A table whose only content is flags is still written.
		/// </summary>
		internal override bool ShouldSerialize()
		{
			return
				base.ShouldSerialize() ||
				this._dataDependentFlags.ShouldSerialize();
		}

		internal override void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			writer.WriteObjectArrayProp(c_pidValues, this.Values, false, true);

			if (this._dataDependentFlags.ShouldSerialize())
				writer.WriteStructProp(c_pidDataDependentFlags, this._dataDependentFlags);
		}

		internal override void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidDataDependentFlags: reader.ReadStruct(ref this._dataDependentFlags); break;
				case c_pidValues: this.Values = reader.ReadObjectArray<object>(); break;
				default: base.NS_DeserializeProp(reader); break;
			}
		}
		#endregion

		#region C1.FenleVel.CalculatedValuesHashtable, methods

		public void ClearDataIndependentValues()
		{
			// Walks from the last key down to the first and deletes each value whose flag is
			// clear, so only data-dependent values remain.
			for (int i = this.Count - 1; i >= 0; i--)
				if (!this.IsDataDependent(this.Keys[i]))
					this.DeletePropValue(this.Keys[i]);
		}

		public override void DeletePropValue(int propKey)
		{
			base.DeletePropValue(propKey);
			// Clearing the bit means a deleted key no longer reports IsDataDependent as true.
			this._dataDependentFlags.SetBit(propKey, false);
		}

		public void SetPropValue(int propKey, object value, bool dataDependent)
		{
			this._dataDependentFlags.SetBit(propKey, dataDependent);
			this.SetPropValue(propKey, value);
		}

		public bool IsDataDependent(int propKey)
		{
			return this._dataDependentFlags.IsBitSet(propKey);
		}

		internal decimal GetDataDependentFlags()
		{
			return this._dataDependentFlags.GetValue();
		}

		/// <summary>
		/// Takes the packed decimal form that GetDataDependentFlags returns.
		/// </summary>
		internal void SetDataDependentFlags(decimal value)
		{
			this._dataDependentFlags.SetValue(value);
		}
		#endregion
	}
}
