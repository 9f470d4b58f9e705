/*
 * Property-grid converters for Offsets and ImageAlign values. The grid can expand each value into
 * its parts and, since GetCreateInstanceSupported returns true, build a fresh value from the
 * edited parts through CreateInstance. ConvertTo also turns a value into an InstanceDescriptor, so
 * the designer serializer can emit a constructor call with the same parts.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Shows an <see cref="Offsets"/> value as expandable sides in a property grid, builds it
	/// again from the edited sides, and describes it to the designer code serializer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OffsetsConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Accepting InstanceDescriptor lets the designer serializer ask ConvertTo for a
			// constructor call; other targets go to the base converter.
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is Offsets)
			{
				Offsets o = (Offsets)value;
				// The constructor with four strings is chosen, so each side is written as its
				// ToString text, and the round trip depends on that constructor accepting the text
				// back.
				ConstructorInfo ctor = typeof(Offsets).GetConstructor(new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) });
				return new InstanceDescriptor(ctor, new object[] { o.Left.ToString(), o.Top.ToString(), o.Right.ToString(), o.Bottom.ToString() });
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// True makes the grid build a new value through CreateInstance whenever a part is
			// edited, instead of setting that part on the existing value.
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new Offsets(propertyValues["Left"].ToString(), propertyValues["Top"].ToString(),
				propertyValues["Right"].ToString(), propertyValues["Bottom"].ToString());
		}
	}

	/// <summary>
	/// Shows an <see cref="ImageAlign"/> value as expandable settings in a property grid, builds
	/// it again from the edited settings, and describes it to the designer code serializer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ImageAlignConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Parameter types of the ImageAlign constructor, in the order ConvertTo and CreateInstance
		/// pass them: the horizontal and vertical align, then the five flags.
		/// </summary>
		private static readonly Type[] s_CtorTypes = new Type[]
		{
			typeof(ImageAlignHorzEnum), typeof(ImageAlignVertEnum), typeof(bool), typeof(bool), typeof(bool), typeof(bool), typeof(bool)
		};

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is ImageAlign)
			{
				ImageAlign a = (ImageAlign)value;
				return new InstanceDescriptor(typeof(ImageAlign).GetConstructor(s_CtorTypes), new object[]
					{ a.AlignHorz, a.AlignVert, a.StretchHorz, a.StretchVert, a.KeepAspectRatio, a.TileHorz, a.TileVert });
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Each part is unboxed straight to its type, so the dictionary must hold all seven
			// keys, with values of exactly these types.
			return new ImageAlign((ImageAlignHorzEnum)propertyValues["AlignHorz"], (ImageAlignVertEnum)propertyValues["AlignVert"],
				(bool)propertyValues["StretchHorz"], (bool)propertyValues["StretchVert"], (bool)propertyValues["KeepAspectRatio"],
				(bool)propertyValues["TileHorz"], (bool)propertyValues["TileVert"]);
		}
	}
}
