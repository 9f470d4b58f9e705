using System;
using System.Collections;
using System.ComponentModel;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Expandable converter of a structure whose properties are edited one by one in a property
	/// grid: a structure is a value, so every change of a sub-property builds a new instance.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class StructPropertiesConverter : ExpandableObjectConverter
	{
		private readonly Type _type;

		/// <summary>
		/// Creates a converter for the structure of the specified type.
		/// </summary>
		protected StructPropertiesConverter(Type type)
		{
			_type = type;
		}

		/// <summary>
		/// A new instance is built from the property values.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Builds an instance with the writable properties taken from <paramref name="propertyValues"/>.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			object result = Activator.CreateInstance(_type);
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(_type))
			{
				if (!pd.IsReadOnly && propertyValues.Contains(pd.Name))
					pd.SetValue(result, propertyValues[pd.Name]);
			}
			return result;
		}
	}

	/// <summary>
	/// Converter of <see cref="Offsets"/>.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OffsetsConverter : StructPropertiesConverter
	{
		/// <summary>
		/// Creates a new instance of the converter.
		/// </summary>
		public OffsetsConverter()
			: base(typeof(Offsets))
		{
		}
	}

	/// <summary>
	/// Converter of <see cref="ImageAlign"/>.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ImageAlignConverter : StructPropertiesConverter
	{
		/// <summary>
		/// Creates a new instance of the converter.
		/// </summary>
		public ImageAlignConverter()
			: base(typeof(ImageAlign))
		{
		}
	}
}
