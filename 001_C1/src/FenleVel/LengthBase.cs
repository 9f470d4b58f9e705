using System;
using System.Globalization;
using System.ComponentModel;

using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	#region LengthBase class

	/// <summary>
	/// Represents the measured length.
	/// </summary>
	[TypeConverter(typeof(LengthBase.TypeConverter)), Serializable]
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class LengthBase
	{
		/// <summary>
		/// Created once in the static constructor; IsAuto compares against this exact instance, so
		/// every automatic length must be this object.
		/// </summary>
		static private LengthAuto s_auto;

		/// <summary>
		/// Aplicable values of the Unit objects (length units)
		/// </summary>
		static string[] s_unitsNames = new string[] {
			 "def"
			,"doc"
			,"in"
			,"mm"
			,"pc"
			,"pix"
			,"pt"
			,"tw"
			,"inhs"
			,"dsp"
			,"cm"
			,"em"
			,"ex"
			,"ls"
			};

		/// <summary>
		/// Initializes a new instance of the <see cref="LengthBase"/> class.
		/// </summary>
		static LengthBase()
		{
			s_auto = new LengthAuto();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="LengthBase"/> class.
		/// </summary>
		public LengthBase()
		{
		}

		/// <summary>
		/// Base answer for lengths that do not depend on automatic sizing; subclasses may override
		/// it.
		/// </summary>
		internal virtual bool DependsOnAuto
		{
			get {return false;}
		}

		/// <summary>
		/// Converts string <paramref name="s"/> to units of type <paramref name="units"/>.
		/// </summary>
		/// <param name="s">String to convert to units.</param>
		/// <param name="units">Units of the type <see cref="UnitTypeEnum"/>.</param>
		/// <returns>bool True if converted successfully, false otherwise.</returns>
		static public bool StringToUnitType(string s, ref UnitTypeEnum units)
		{
			// Null or empty unit text means Default, so a bare number such as "10" parses with
			// Default units.
			if (s == null || s.Length == 0)
			{
				units = UnitTypeEnum.Default;
				return true;
			}

			// Matching ignores case, so "MM" and "mm" both give the same unit; surrounding spaces
			// are not trimmed and make the match fail.
			s = s.ToLower();
			for(int i = 0; i < s_unitsNames.Length; i++)
			{
				if (s_unitsNames[i] == s)
				{
					units = (UnitTypeEnum)i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Get string of the units.
		/// </summary>
		/// <param name="units">Units of the type <see cref="UnitTypeEnum"/>.</param>
		/// <returns>string The resulting string.</returns>
		static public string UnitTypeToString(UnitTypeEnum units)
		{
			// Default is written as no suffix at all, so ToString of a Default length is just the
			// number and parses back to Default.
			if (units == UnitTypeEnum.Default) return "";
			return s_unitsNames[(int)units];
		}

		/// <summary>
		/// Converts string <paramref name="s"/> to the measured length.
		/// </summary>
		/// <param name="s">String to convert to units.</param>
		/// <param name="dimension">Dimension of the measured length (Width, Height or Default).</param>
		/// <returns>bool True if converted successfully, false otherwise.</returns>
		static public bool StringToDimension(string s, ref DimensionEnum dimension)
		{
			// Null means Default, the same as empty or "default" after trimming.
			if (s == null)
			{
				dimension = DimensionEnum.Default;
				return true;
			}

			// "x" and "y" are aliases for Left and Top; any other word returns false and leaves
			// dimension unchanged.
			s = s.Trim().ToLower();
			if (s.Length == 0 || s == "default") dimension = DimensionEnum.Default;
			else if (s == "left") dimension = DimensionEnum.Left;
			else if (s == "x") dimension = DimensionEnum.Left;
			else if (s == "top") dimension = DimensionEnum.Top;
			else if (s == "y") dimension = DimensionEnum.Top;
			else if (s == "right") dimension = DimensionEnum.Right;
			else if (s == "bottom") dimension = DimensionEnum.Bottom;
			else if (s == "width") dimension = DimensionEnum.Width;
			else if (s == "height") dimension = DimensionEnum.Height;
			else return false;
			return true;
		} // StringToDimension

		#region Parsing

		static internal bool ParseLengthAbs(string s, bool throwException, ref double value, ref UnitTypeEnum units)
		{
			if (s == null || s.Length == 0)
			{
				if (throwException)
					throw new ArgumentException(Strings.LengthBase.Errors.EmptyString);
				else
					return false;
			}

			// Scans the longest numeric prefix: an optional leading minus, digits and dots, and an
			// exponent 'e' or 'E' only when a digit or '-' follows it. For "1.5e-3in" the prefix
			// is "1.5e-3" and the unit text is "in"; for "10mm" the value is 10 with unit "mm".
			int i = 0;
			if (i < s.Length && s[i] == '-') i++;
			while (i < s.Length)
			{
				// An exponent consumes two characters at once, so the sign or first digit after
				// 'e' is taken together with it.
				if (s[i] >= '0' && s[i] <= '9' || s[i] == '.') i++;
				else if (i < s.Length - 1 && (s[i] == 'e' || s[i] == 'E') && (s[i + 1] == '-' || s[i + 1] >= '0' && s[i + 1] <= '9')) i += 2;
				else break;
			}
			// No numeric characters at all, e.g. "mm", is an invalid absolute length.
			if (i <= 0)
			{
				if (throwException)
					throw new ArgumentException(string.Format(Strings.LengthBase.Errors.ParseLengthAbsInvalidString
						, s));
				else
					return false;
			}

			// Invariant culture, so '.' is always the decimal separator whatever the machine
			// locale.
			if (!double.TryParse(s.Substring(0, i), NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out value))
			{
				if (throwException)
					throw new ArgumentException(string.Format(Strings.LengthBase.Errors.ParseLengthAbsInvalidString
						, s));
				else
					return false;
			}
			string u = s.Substring(i);
			// Whatever follows the number must be a whole unit name; "10mm+2mm" fails here because
			// "mm+2mm" is not a unit.
			if (!StringToUnitType(u, ref units))
			{
				if (throwException)
					throw new ArgumentException(string.Format(Strings.LengthBase.Errors.ParseLengthAbsUnsupportedUnits
						, s
						, u));
				else
					return false;
			}

			return true;
		}

		static internal bool ParseLengthRef(string s, bool throwException, ref LengthRef.UnitRefElem[] elements, ref DimensionEnum dimension)
		{
			// Example: "parent.width" splits into ["parent", "width"]; the last part is a
			// dimension, so the elements are [Parent] with dimension Width.
			s = s.Trim();
			if (s.Length == 0)
			{
				if (throwException)
					throw new ArgumentException(string.Format(Strings.LengthBase.Errors.ParseLengthRefInvalidString
						, s));
				else
					return false;
			}

			string[] sa = s.Split('.');
			int n = sa.Length;
			dimension = DimensionEnum.Default;
			// Only the last segment may be a dimension; when it is not recognised, every segment
			// is a reference element and the dimension stays Default.
			if (StringToDimension(sa[sa.Length - 1], ref dimension)) n = sa.Length - 1;
			// A dimension alone, such as "width", refers to the element itself.
			if (n == 0) elements = new LengthRef.UnitRefElem[] {new LengthRef.UnitRefElem(ReferenceEnum.Self)};
			else
			{
				elements = new LengthRef.UnitRefElem[n];
				for(int i = 0; i < n; i++)
				{
					string name = sa[i];
					string namelower = name.ToLower();
					switch(namelower)
					{
						case "parent": elements[i].Source = ReferenceEnum.Parent; break;
						case "self": elements[i].Source = ReferenceEnum.Self; break;
						case "next": elements[i].Source = ReferenceEnum.Next; break;
						case "prev": elements[i].Source = ReferenceEnum.Prev; break;
						case "page": elements[i].Source = ReferenceEnum.Page; break;
						case "pageindex": elements[i].Source = ReferenceEnum.PageIndex; break;
						case "column": elements[i].Source = ReferenceEnum.Column; break;
						default:
							// "pageindex" is tried before "page" so that a numbered page index
							// such as "pageindex2" gets PageIndex with SourceNo 2 rather than
							// being taken for a page. Plain "page", "pageindex" and "column" keep
							// SourceNo 0.
							if (namelower.StartsWith("pageindex") && Utils.TryParseInt(namelower.Substring(9), out elements[i].SourceNo)) elements[i].Source = ReferenceEnum.PageIndex;
							else if (namelower.StartsWith("page") && Utils.TryParseInt(namelower.Substring(4), out elements[i].SourceNo)) elements[i].Source = ReferenceEnum.Page;
							else if (namelower.StartsWith("column") && Utils.TryParseInt(namelower.Substring(6), out elements[i].SourceNo)) elements[i].Source = ReferenceEnum.Column;
							else
							{
								// Any unrecognised segment is kept as a name with its original
								// casing.
								elements[i].Source = ReferenceEnum.Name;
								elements[i].SourceName = name;
							}
							break;
					}
				} // for
			}

			// A column reference must stand alone.
			if (elements[0].Source == ReferenceEnum.Column)
			{
				if (elements.Length > 1)
				{
					if (throwException)
						throw new ArgumentException(string.Format(Strings.LengthBase.Errors.ParseLengthRefInvalidString, s));
					else
						return false;
				}
			}

			// Page can be combined only with column
			if (elements[0].Source == ReferenceEnum.Page)
			{
				// A page may be followed only by a single column, and a page with a number above 0
				// needs a column with a number above 0.
				if (elements.Length > 2 ||
					elements.Length == 2 && elements[1].Source != ReferenceEnum.Column ||
					elements.Length == 2 && elements[0].SourceNo > 0 && elements[1].SourceNo <= 0)
				{
					if (throwException)
						throw new ArgumentException(string.Format(Strings.LengthBase.Errors.ParseLengthRefInvalidString, s));
					else
						return false;
				}
			}

			// PageIndex can be combined only with column
			if (elements[0].Source == ReferenceEnum.PageIndex)
			{
				// Same rule as for a page, except that a page index number of 0 already requires a
				// numbered column.
				if (elements.Length > 2 ||
					elements.Length == 2 && elements[1].Source != ReferenceEnum.Column ||
					elements.Length == 2 && elements[0].SourceNo >= 0 && elements[1].SourceNo <= 0)
				{
					if (throwException)
						throw new ArgumentException(string.Format(Strings.LengthBase.Errors.ParseLengthRefInvalidString, s));
					else
						return false;
				}
			}

			return true;
		} // ParseLengthRef

		/// <summary>
		/// Converts string to the array of arguments for the formula
		/// </summary>
		/// <param name="s">Input string.</param>
		/// <param name="throwException">Whether to throw an exception when unable to convert or just return false.</param>
		/// <param name="elements">Array of arguments - in assembly C1.FenleVel they may be of the next types: LengthBase, string, char, FunctionBase.</param>
		/// <returns>bool True if converted successfully, false otherwise.</returns>
		static internal bool ParseLengthExp(string s, bool throwException, ref object[] elements)
		{
			string errorString;
			// Compiler failures give a general Exception carrying the compiler's own message,
			// unlike the ArgumentException used by the other parsers.
			if (LengthExp.Compiler.Compile(s, out elements, out errorString))
			{
				return true;
			}
			else
			{
				if (throwException)
					throw new Exception(string.Format(Strings.LengthBase.Errors.ParseLengthExpInvalidString, s, errorString));
				else
					return false;
			}
		} // ParseLengthExp
		#endregion

		static internal LengthAbs CreateLengthAbs(double value, UnitTypeEnum units)
		{
			// Returns the shared predefined instance when the value and units match, so common
			// lengths reuse one object.
			foreach(LengthAbs abs in LengthAbs.Predefined.Values)
				if (abs.Value == value && abs.Units == units) return abs;
			return new LengthAbs(value, units);
		}

		static internal LengthExp CreateLengthExp(object[] elements)
		{
			foreach(LengthExp exp in LengthExp.Predefined.Values)
				if (exp.Equals(elements)) return exp;
			return new LengthExp(elements);
		}

		static internal LengthRef CreateLengthRef(LengthRef.UnitRefElem[] elements, DimensionEnum dimension)
		{
			foreach(LengthRef r in LengthRef.Predefined.Values)
				if (r.Equals(elements, dimension)) return r;
			return new LengthRef(elements, dimension);
		}

		/// <summary>
		/// Converts string to the length.
		/// </summary>
		/// <param name="s">Input string.</param>
		/// <param name="throwException">Whether to throw an exception when unable to convert or just return false.</param>
		/// <returns>LengthBase The result.</returns>
		static public LengthBase Parse(string s, bool throwException)
		{
			// "auto" matches in any case; null or empty also mean Auto. The comparison is made
			// before reading s.Length, so null is handled here.
			if (string.Compare(s, "auto", true) == 0 || s == null || s.Length == 0) return LengthBase.Auto;
			// A leading digit, dot or minus is first tried as an absolute length without throwing;
			// on failure the text falls through to the expression or reference parser, which then
			// reports the error.
			if (s[0] >= '0' && s[0] <= '9' || s[0] == '.' || s[0] == '-')
			{
				double value = 0;
				UnitTypeEnum units = UnitTypeEnum.Default;
				if (ParseLengthAbs(s, false, ref value, ref units)) return CreateLengthAbs(value, units);
			}
			// Any operator character or parenthesis makes the text an expression; otherwise it is
			// a dotted reference.
			if (s.IndexOfAny(C1.FenleVel.LengthExp.Compiler.OperatorChars.ToCharArray()) != -1 ||
				s.IndexOf('(') != -1 ||
				s.IndexOf(')') != -1)
			{
				object[] elements = null;
				if (ParseLengthExp(s, throwException, ref elements)) return CreateLengthExp(elements);
				else return null;
			}
			else
			{
				LengthRef.UnitRefElem[] elements = null;
				DimensionEnum dim = DimensionEnum.Default;
				if (ParseLengthRef(s, throwException, ref elements, ref dim)) return CreateLengthRef(elements, dim);
				else return null;
			}
		} // Parse

		/// <summary>
		/// Gets a value indicating whether LengthBase is <see cref="C1.FenleVel.LengthAuto"/>.
		/// </summary>
		public bool IsAuto
		{
			// Reference comparison with the singleton, not Equals.
			get {return (object)this == s_auto;}
		}

		/// <summary>
		/// Gets a value indicating whether LengthBase is empty <see cref="C1.FenleVel.LengthAbs"/>.
		/// </summary>
		public bool IsEmpty
		{
			// Zero in any unit counts as empty, not only the predefined 0 mm.
			get {return this is LengthAbs && ((LengthAbs)this).Value == 0;}
		}

		/// <summary>
		/// Gets a value indicating whether LengthBase is <see cref="C1.FenleVel.LengthAbs"/>.
		/// </summary>
		public bool IsAbs
		{
			get {return this is LengthAbs;}
		}

		#region TypeConverter class

		/// <summary>
		/// Performs conversion between string representation of a LengthBase and an instance of LengthBase.
		/// </summary>
		public class TypeConverter : TypeConverterBase
		{
			/// <summary>
			/// Overridden.
			/// </summary>
			protected override object ObjFromString(System.ComponentModel.ITypeDescriptorContext context, string str)
			{
				return LengthBase.Parse(str, true);
			}
			/// <summary>
			/// Overridden.
			/// </summary>
			protected override string StringFromObj(System.ComponentModel.ITypeDescriptorContext context, object o)
			{
				return o.ToString();
			}
		}
		#endregion

		/// <summary>
		/// Gets a <see cref="LengthAuto"/>.
		/// </summary>
		static public LengthAuto Auto
		{
			get { return s_auto; }
		}
	} // LengthBase
	#endregion

	#region LengthAuto class

	/// <summary>
	/// Length class <see cref="LengthAuto"/>.
	/// </summary>
	[Serializable]
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	public class LengthAuto : LengthBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LengthAuto"/> class.
		/// </summary>
		internal LengthAuto()
		{}

		/// <summary>
		/// Overridden. Determines whether the specified Object is equal to the LengthAuto.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Every LengthAuto is equal to every other one, whatever the instance.
			if (obj is LengthAuto) return true;
			return base.Equals(obj);
		}
		/// <summary>
		/// Overridden. Returns a hash code for the LengthAuto.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// Overridden. Converts the value of the LengthAuto to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			return "auto";
		}
	} // LengthAuto
	#endregion LengthAuto class

	#region LengthAbs class

	/// <summary>
	/// Length class.<see cref="LengthAbs"/>.
	/// </summary>
	[Serializable]
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	public class LengthAbs : LengthBase
	{
		#region Predefined class
		/// <summary>
		/// Contains a collection of predefined instances of LengthAbs.
		/// </summary>
		public sealed class Predefined
		{
			/// <summary>
			/// Field initializers run before the static constructor, so these are already set when
			/// the array is built.
			/// </summary>
			static private LengthAbs s_Empty = new LengthAbs(0, UnitTypeEnum.Mm);
			static private LengthAbs s_LineWidth = new LengthAbs(1, UnitTypeEnum.Point);
			static private LengthAbs s_BoldLineWidth = new LengthAbs(2, UnitTypeEnum.Point);

			static LengthAbs[] s_Predefined;
		
			/// <summary>
			/// Gets predefined instance of the LengthAbs that is empty.
			/// </summary>
			static public LengthAbs Empty { get {return s_Empty;} }
			/// <summary>
			/// Gets predefined instance of the LengthAbs that is LineWidth.
			/// </summary>
			static public LengthAbs LineWidth { get {return s_LineWidth;} }
			/// <summary>
			/// Gets predefined instance of the LengthAbs that is BoldLineWidth.
			/// </summary>
			static public LengthAbs BoldLineWidth { get {return s_BoldLineWidth;} }

			/// <summary>
			/// Initializes the array of predefined lengths.
			/// </summary>
			static Predefined()
			{
				s_Predefined = new LengthAbs[] {
					s_Empty ,s_LineWidth ,s_BoldLineWidth
				};
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="Predefined"/> class.
			/// </summary>
			public Predefined()
			{}
	
			/// <summary>
			/// Gets array of predefined instance of the LengthAbs.
			/// </summary>
			static public LengthAbs[] Values { get { return s_Predefined; } }
		}
		#endregion

		double _value;
		UnitTypeEnum _units;

		/// <summary>
		/// Initializes a new instance of the <see cref="LengthAbs"/> class.
		/// </summary>
		internal LengthAbs()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="LengthAbs"/> class.
		/// </summary>
		/// <param name="s">String to convert to the LengthAbs instance.</param>
		public LengthAbs(string s)
		{
			LengthBase.ParseLengthAbs(s, true, ref _value, ref _units);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="LengthAbs"/> class.
		/// </summary>
		/// <param name="value">Value in given units.</param>
		/// <param name="units">Units of type <see cref="UnitTypeEnum"/>.</param>
		public LengthAbs(double value, UnitTypeEnum units)
		{
			_value = value;
			_units = units;
		} // LengthAbs

		/// <summary>
		/// Overridden. Determines whether the specified Object is equal to the LengthAbs.
		/// </summary>
		public override bool Equals(object obj)
		{
			LengthAbs or = obj as LengthAbs;
			if (or == null) return base.Equals(obj);
			// Exact comparison: 10mm and 1cm are not equal here; use Compare to compare across
			// units.
			return _value == or._value && _units == or._units;
		}
		/// <summary>
		/// Overridden. Returns a hash code for the LengthAbs.
		/// </summary>
		public override int GetHashCode()
		{
			// Truncates the value to an integer; equal lengths still give equal hashes.
			return (int)_value ^ (int)_units;
		}
		/// <summary>
		/// Overridden. Converts the value of the LengthAbs to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			return _value.ToString(Utils.FloatFormatInfo) + LengthBase.UnitTypeToString(_units);
		}

		/// <summary>
		/// Compares this object with other.
		/// </summary>
		/// <param name="other">Other object.</param>
		/// <param name="doc">Document. Can be null.</param>
		/// <param name="font">Font used to calculate units. Can be null.</param>
		/// <returns>
		/// A signed number indicating the relative values of this instance and 
		/// <paramref name="other"/> parameters, -2 if cannot compare.
		/// </returns>
		public int Compare(LengthAbs other, TelviLor doc, System.Drawing.Font font)
		{
			// With equal units the values are compared directly, using a tolerance that depends on
			// the unit.
			if (Units == other.Units) return Utils.Compare(Value, other.Value, Utils.GetComparePrecisionForUnit(this.Units));
			// A document can resolve every unit, including font- and device-dependent ones, to
			// comparable values.
			if (doc != null) return Math.Sign(doc.GetLengthAbsValue(this, font) - doc.GetLengthAbsValue(other, font));
			// Without a document these units cannot be converted, so -2 signals that no comparison
			// is possible.
			if (this.Units == UnitTypeEnum.Default ||
				this.Units == UnitTypeEnum.Em ||
				this.Units == UnitTypeEnum.Ex ||
				this.Units == UnitTypeEnum.LineSpacing ||
				this.Units == UnitTypeEnum.Pixel ||
				other.Units == UnitTypeEnum.Default ||
				other.Units == UnitTypeEnum.Em ||
				other.Units == UnitTypeEnum.Ex ||
				other.Units == UnitTypeEnum.LineSpacing ||
				other.Units == UnitTypeEnum.Pixel) return -2;
			// Both sides are converted to document units and compared with a fixed tolerance of
			// 0.02.
			return Utils.Compare(Utils.ConvertUnits(Value, this.Units, UnitTypeEnum.Document, 0f, 0f),
				Utils.ConvertUnits(other.Value, other.Units, UnitTypeEnum.Document, 0f, 0f), 0.02);
		}

		/// <summary>
		/// Gets value in given units.
		/// </summary>
		public double Value 
		{
			get { return _value; }
		} // Value

		/// <summary>
		/// Gets units of type <see cref="UnitTypeEnum"/>.
		/// </summary>
		public UnitTypeEnum Units 
		{
			get { return _units; }
		} // Units
	} // LengthAbs
	#endregion // LengthAbs
} // FenleVel
