/*
 * Reads field values and field lists for enumerable data sources. Property descriptors are fetched
 * once from the subclass's ITypedList; when none exist, public readable instance properties are
 * found by reflection on the record or the first object.
 */
using System;
using System.Reflection;
using System.Data;
using System.ComponentModel;
using SmartAssembly.Attributes;

namespace C1.FenleVel.DataBinding
{
	[Obfuscation(Exclude = true)]
	[DoNotObfuscate]
	abstract class DataHandlerIEnumerableBase : DataHandlerBase<object>
	{
		/// <summary>
		/// Set on the first lookup, even when no descriptors are found, so GetITypedList runs at
		/// most once.
		/// </summary>
		private bool _propertiesResolved;
		private PropertyDescriptorCollection _properties;

		protected override object InternalGetValue(String fieldName, Object recordId)
		{
			if (recordId == null)
				return null;

			ResolveProperties();
			if (_properties == null)
			{
				// Reflection uses each record's runtime type, so records of different types can
				// expose different fields.
				PropertyInfo prop = recordId.GetType().GetProperty(fieldName, BindingFlags.Public | BindingFlags.Instance);
				if (prop != null && prop.CanRead)
					return prop.GetValue(recordId, null);
				return null;
			}
			else
			{
				// An unknown field name yields null rather than an exception.
				PropertyDescriptor pd = _properties[fieldName];
				if (pd != null)
					return pd.GetValue(recordId);
				return null;
			}
		}

		protected override void InternalGetFields(C1.FenleVel.DataBinding.FieldCollection fields)
		{
			ResolveProperties();
			if (_properties != null)
			{
				foreach (PropertyDescriptor pd in _properties)
					fields.Add(new Field(pd.Name));
			}
			else
			{
				Object firstObj = GetFirstObject();
				// With no first object and no descriptors, no fields are added.
				if (firstObj == null)
					return;

				foreach (PropertyInfo prop in firstObj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (prop.CanRead)
						fields.Add(new Field(prop.Name));
				}
			}
		}

		protected abstract object GetFirstObject();

		protected abstract ITypedList GetITypedList();
		
		private void ResolveProperties()
		{
			if (_propertiesResolved)
				return;

			_propertiesResolved = true;
			ITypedList typedList = GetITypedList();
			if (typedList != null)
				_properties = typedList.GetItemProperties(null);
		}

		public DataHandlerIEnumerableBase(C1DataBinding owner) : base(owner)
		{
		}
	}
}
