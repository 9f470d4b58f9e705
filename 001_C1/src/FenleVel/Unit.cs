using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	/// <summary>
	///  Represents length (width, height, coordinates of point, line width, etc.).
	/// </summary>
	/// <remarks>
	///  Object Unit can contain one of next four kind of values:
	///  <list type="bullet">
	///   <item> absolute numeric value in selected unit of measure (UnitTypeEnum.Default - in inches); </item>
	///   <item>
	///    some value in Auto, Empty, LineWidth, BoldLineWidth predefined values. For example,
	///    "Auto" can be used to let the document maker to determine length automatically, and
	///    "Empty" can be used to specify that for some parameter that document is to be created
	///    with empty value. "LineWidth" is useful to specify an average line width taken from app's
	///    settings, that gives the chance for the document's designer to track app's method of
	///    line width selection. As well, line width can be taken in tu from all possible types.
	///   </item>
	///   <item>
	///    reference to some item's length (say, to page, parent element width)
	///    raw or multiplied by some coefficient;
	///   </item>
	///   <item>
	///    series of lengths, some of them absolute, and some referenced to other items (the values
	///    can be added or subtracted).
	///   </item>
	///  </list>
	/// </remarks>
	[Serializable]
#if (!MONO && !METRO)
	[TypeConverter(typeof(TypeConverter))]
#endif
	public struct Unit : IC1NativeSerializable
	{
		private LengthBase _unit;
		private static Unit s_Auto;
		private static Unit s_Empty;
		private static Unit s_LineWidth;
		private static Unit s_BoldLineWidth;

	    static Unit()
		{
			s_Auto = new Unit(LengthBase.Auto);
			s_Empty = new Unit(LengthAbs.Predefined.Empty);
			s_LineWidth = new Unit(LengthAbs.Predefined.LineWidth);
			s_BoldLineWidth = new Unit(LengthAbs.Predefined.BoldLineWidth);
		}

		#region Constructors
		/// <summary>
		///  Initializes a new <see cref="Unit">Unit</see> class instance from a string.
		/// </summary>
		/// <param name="str">String containing length (see <see cref="Unit">Unit</see> class remarks
		///  for supported length types). String value is case-insensitive.</param>
		public Unit(string str)
		{
			_unit = LengthBase.Parse(str, true);
		}

		/// <summary>
		///  Initializes a new <see cref="Unit">Unit</see> class instance from absolute coordinate value
		///  and measuring unit.
		/// </summary>
		public Unit(double value, UnitTypeEnum unitType)
		{
			_unit = new LengthAbs(value, unitType);
		}

		/// <summary>
		///  Initializes a new <see cref="Unit">Unit</see> class instance from internal
		///  <see cref="LengthBase">LengthBase</see> structure.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Unit(LengthBase lengthBase)
		{
			if (null == lengthBase)
				_unit = LengthAbs.Predefined.Empty;
			else
				_unit = lengthBase;
		}

		/// <summary>
		///  Initializes a new <see cref="Unit">Unit</see> class instance from reference to some
		///  element (represented by «source» parameter), its dimensions (scaled by «percent» coefficient).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Unit(double percent, ReferenceEnum source, DimensionEnum dimension)
		{
			_unit = new LengthExp(percent, new LengthRef(source, dimension), LengthExp.Percent);
		}
		/// <summary>
		///  Initializes a new <see cref="Unit">Unit</see> class instance from percentage coefficient,
		///  element addressed to parent element, and element's dimension (width or height).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Unit(double percent, DimensionEnum dimension)
			: this(percent, ReferenceEnum.Parent, dimension)
		{}
		#endregion

		#region Private Properties
		private LengthAbs AsAbs
		{
			get
			{
				LengthAbs lengthAbs = AsUnit as LengthAbs;
				if (null == lengthAbs)
					throw new Exception(string.Format(FenleVel.Localization.Strings.Unit.Errors.ValueIsNotNumber, this));
				return lengthAbs;
			}
		}

		internal bool DependsOnAuto
		{
			get { return _unit.DependsOnAuto; }
		}
		#endregion

		#region Object overrides
		/// <summary>
		///  Converts the length to its string representation.
		/// </summary>
		public override string ToString()
		{
			return AsUnit.ToString();
		}

		/// <summary>
		///  Compares this length with another object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Unit)
				return AsUnit.Equals(((Unit)obj).AsUnit);
			return base.Equals(obj);
		}

		/// <summary>
		///  Returns the hash code of the length.
		/// </summary>
		public override int GetHashCode()
		{
			return AsUnit.GetHashCode();
		}
		#endregion

		#region Conversion
		/// <summary>
		///  Converts an absolute length to the specified unit of measure.
		/// </summary>
		public double ConvertUnit(UnitTypeEnum destUnitType)
		{
			if (destUnitType == UnitTypeEnum.Pixel)
				throw new Exception(FenleVel.Localization.Strings.Unit.Errors.CantConvertToPixels);
			LengthAbs lengthAbs = AsUnit as LengthAbs;
			if (null == lengthAbs)
				throw new Exception(FenleVel.Localization.Strings.Unit.Errors.UnitIsNotAbs);
			if (lengthAbs.Units == UnitTypeEnum.Pixel)
				throw new Exception(FenleVel.Localization.Strings.Unit.Errors.CantConvertFromPixels);
			return Utils.ConvertUnits(lengthAbs.Value, lengthAbs.Units, destUnitType, 0f, 0f);
		}

		/// <summary>
		///  Converts an absolute length to the specified unit of measure using the destination resolution.
		/// </summary>
		public double ConvertUnit(UnitTypeEnum destUnitType, float destDpi)
		{
			LengthAbs lengthAbs = AsUnit as LengthAbs;
			if (null == lengthAbs)
				throw new Exception(FenleVel.Localization.Strings.Unit.Errors.UnitIsNotAbs);
			if (lengthAbs.Units == UnitTypeEnum.Pixel)
				throw new Exception(FenleVel.Localization.Strings.Unit.Errors.CantConvertFromPixels);
			return Utils.ConvertUnits(lengthAbs.Value, lengthAbs.Units, destUnitType, 0f, destDpi);
		}

		/// <summary>
		///  Converts an absolute length to the specified unit of measure using the source and destination resolutions.
		/// </summary>
		public double ConvertUnit(float sourceDpi, UnitTypeEnum destUnitType, float destDpi)
		{
			LengthAbs lengthAbs = AsUnit as LengthAbs;
			if (null == lengthAbs)
				throw new Exception(FenleVel.Localization.Strings.Unit.Errors.UnitIsNotAbs);
			return Utils.ConvertUnits(lengthAbs.Value, lengthAbs.Units, destUnitType, sourceDpi, destDpi);
		}
		#endregion

		#region Public Properties
		/// <summary>
		///  Gets a value indicating whether the length is an absolute zero value.
		/// </summary>
		public bool IsEmpty
		{
			get { return IsAbs && Value == 0d; }
		}

		/// <summary>
		///  Gets the numeric value of an absolute length.
		/// </summary>
		public double Value
		{
			get { return AsAbs.Value; }
		}

		/// <summary>
		///  Gets the unit of measure of an absolute length.
		/// </summary>
		public UnitTypeEnum Units
		{
			get { return AsAbs.Units; }
		}

		/// <summary>
		///  Gets a value indicating whether the length is determined automatically.
		/// </summary>
		public bool IsAuto
		{
			get { return AsUnit.IsAuto; }
		}

		/// <summary>
		///  Gets a value indicating whether the length is an absolute value.
		/// </summary>
		public bool IsAbs
		{
			get { return AsUnit is LengthAbs; }
		}

		/// <summary>
		///  Gets a value indicating whether the length refers to the parent's width.
		/// </summary>
		public bool IsParentWidth
		{
			get
			{
				LengthRef lengthRef = _unit as LengthRef;
				if (null == lengthRef)
					return false;
				return lengthRef.Elements.Length == 1 && lengthRef.Elements[0].Source == ReferenceEnum.Parent && lengthRef.Dimension == DimensionEnum.Width;
			}
		}

		/// <summary>
		///  Gets a value indicating whether the length refers to the parent's height.
		/// </summary>
		public bool IsParentHeight
		{
			get
			{
				LengthRef lengthRef = _unit as LengthRef;
				if (null == lengthRef)
					return false;
				return lengthRef.Elements.Length == 1 && lengthRef.Elements[0].Source == ReferenceEnum.Parent && lengthRef.Dimension == DimensionEnum.Height;
			}
		}

		/// <summary>
		///  Gets a value indicating whether the length refers to the parent's default dimension.
		/// </summary>
		public bool IsParent
		{
			get
			{
				LengthRef lengthRef = _unit as LengthRef;
				if (null == lengthRef)
					return false;
				return lengthRef.Elements.Length == 1 && lengthRef.Elements[0].Source == ReferenceEnum.Parent && lengthRef.Dimension == DimensionEnum.Default;
			}
		}

		/// <summary>
		///  Gets the internal <see cref="LengthBase">LengthBase</see> representation of the length.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public LengthBase AsUnit
		{
			get
			{
				if (null == _unit)
					_unit = LengthAbs.Predefined.Empty;
				return _unit;
			}
		}
		#endregion

		#region Static Methods and Operators
		/// <summary>
		///  Creates a <see cref="Unit">Unit</see> from a string, number, <see cref="LengthBase">LengthBase</see> or another Unit.
		/// </summary>
		public static Unit FromObject(object obj)
		{
			if (null == obj)
				throw new Exception(FenleVel.Localization.Strings.Unit.Errors.CantBuildUnitFromNull);
			string str = obj as string;
			if (null != str)
				return new Unit(str);
			if (Utils.IsNumber(obj))
				return new Unit(Utils.AsNumber(obj), UnitTypeEnum.Default);
			LengthBase lengthBase = obj as LengthBase;
			if (null != lengthBase)
				return new Unit(lengthBase);
			if (obj is Unit)
				return new Unit(((Unit)obj).AsUnit);
			throw new Exception(string.Format(FenleVel.Localization.Strings.Unit.Errors.CantBuildUnitFromType, obj.GetType()));
		}

		public static bool operator ==(Unit u1, Unit u2)
		{
			return u1.AsUnit.Equals(u2.AsUnit);
		}

		public static bool operator !=(Unit u1, Unit u2)
		{
			return !u1.AsUnit.Equals(u2.AsUnit);
		}

		public static implicit operator double(Unit value)
		{
			LengthAbs lengthAbs = value.AsUnit as LengthAbs;
			if (null != lengthAbs && lengthAbs.Units == UnitTypeEnum.Default)
				return lengthAbs.Value;
			throw new InvalidCastException(string.Format(FenleVel.Localization.Strings.Unit.Errors.ValueIsNotNumber, value.AsUnit));
		}

		public static implicit operator string(Unit value)
		{
			return value.AsUnit.ToString();
		}

		public static implicit operator Unit(double value)
		{
			return new Unit(new LengthAbs(value, UnitTypeEnum.Default));
		}

		public static implicit operator Unit(int value)
		{
			return new Unit(new LengthAbs(value, UnitTypeEnum.Default));
		}

		public static implicit operator Unit(string value)
		{
			return new Unit(value);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static implicit operator Unit(LengthBase value)
		{
			return new Unit(value);
		}
		#endregion

		#region Predefined Values
		/// <summary>
		///  Gets the length that is determined automatically.
		/// </summary>
		public static Unit Auto
		{
			get { return s_Auto; }
		}

		/// <summary>
		///  Gets the empty length.
		/// </summary>
		public static Unit Empty
		{
			get { return s_Empty; }
		}

		/// <summary>
		///  Gets the standard line width.
		/// </summary>
		public static Unit LineWidth
		{
			get { return s_LineWidth; }
		}

		/// <summary>
		///  Gets the standard bold line width.
		/// </summary>
		public static Unit BoldLineWidth
		{
			get { return s_BoldLineWidth; }
		}
		#endregion

		#region ! Serialization

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			writer.WriteObject(_unit, false, true);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			_unit = (LengthBase)reader.ReadObject(null, null, null);
			reader.ReadEnd();
		}
		#endregion

#if (!MONO && !METRO)
		public class TypeConverter : TypeConverterBase
		{
			protected override object ObjFromString(ITypeDescriptorContext context, string str)
			{
				return new Unit(LengthBase.Parse(str, true));
			}

			protected override string StringFromObj(ITypeDescriptorContext context, object o)
			{
				return o.ToString();
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
			{
				if (type == typeof(InstanceDescriptor))
					return true;
				return base.CanConvertTo(context, type);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type type)
			{
				if (type == typeof(InstanceDescriptor))
				{
					ConstructorInfo ctor = typeof(Unit).GetConstructor(new Type[] { typeof(string) });
					if (ctor != null)
						return new InstanceDescriptor(ctor, new object[] { value.ToString() });
				}
				return base.ConvertTo(context, culture, value, type);
			}
		}
#endif
	}
}
