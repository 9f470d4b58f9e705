/*
 * Stores style properties as a table of values keyed by integer ids, a parallel table of script
 * expressions, and two 128-bit flag sets that mark values computed from expressions and values
 * that depended on data. A read checks the own value, the own expression, values derived from an
 * own Font, the owner, then the AmbientParent or Parent chain chosen by the property's Ambient
 * flag, and finally the default in s_PropDescs. SetPropValue writes values, keeps a stored Font in
 * step with its sub-properties and sets the flags. Values persist through native ids or XML
 * wrapper properties. ResolveStyleProperties stores computed values and ClearCalculatedValues
 * removes them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	#region Style
	/// <summary>
	/// The object that defines a style.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[C1ClassSerialization(true)]
	public class Style : IDictionaryItemLinkOwner, IC1NativeSerializable
	{
		/// <summary>
		/// Shared by the Font default and the separate FontName and FontSize defaults in
		/// s_PropDescs. Because the composed default font and the default sub-properties agree,
		/// GetFont builds no new font when nothing is set anywhere in the chain.
		/// </summary>
		internal const string c_DefFontName = "Arial";
		internal const float c_DefFontSize = 10;
		/// <summary>
		/// Property keys. Each value is at once the index of its entry in s_PropDescs, the bit
		/// position in _calculatedValues and _dataDependentValues, and the key stored in the values
		/// and expressions tables. A new key must therefore sit at the same position in
		/// s_PropDescs; for example, key 29 must find the TextColor descriptor.
		/// </summary>
		internal const int c_propSpacingLeft = 0;
		internal const int c_propSpacingTop = 1;
		internal const int c_propSpacingRight = 2;
		internal const int c_propSpacingBottom = 3;
		internal const int c_propBorderLeft = 4;
		internal const int c_propBorderTop = 5;
		internal const int c_propBorderRight = 6;
		internal const int c_propBorderBottom = 7;
		internal const int c_propPaddingLeft = 8;
		internal const int c_propPaddingTop = 9;
		internal const int c_propPaddingRight = 10;
		internal const int c_propPaddingBottom = 11;
		internal const int c_propImageAlignAlignHorz = 12;
		internal const int c_propImageAlignAlignVert = 13;
		internal const int c_propImageAlignStretchHorz = 14;
		internal const int c_propImageAlignStretchVert = 15;
		internal const int c_propImageAlignKeepAspectRatio = 16;
		internal const int c_propImageAlignTileHorz = 17;
		internal const int c_propImageAlignTileVert = 18;
		internal const int c_propBackgroundImageAlignAlignHorz = 19;
		internal const int c_propBackgroundImageAlignAlignVert = 20;
		internal const int c_propBackgroundImageAlignStretchHorz = 21;
		internal const int c_propBackgroundImageAlignStretchVert = 22;
		internal const int c_propBackgroundImageAlignKeepAspectRatio = 23;
		internal const int c_propBackgroundImageAlignTileHorz = 24;
		internal const int c_propBackgroundImageAlignTileVert = 25;
		internal const int c_propBackgroundImage = 26;
		/// <summary>
		/// The keys for Font, TextColor and BackColor are public, so code outside the assembly can
		/// pass them to the static GetPropValue, while the attribute hides them from editors.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const int c_propFont = 27;
		internal const int c_propBrush = 28;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const int c_propTextColor = 29;
		internal const int c_propTextAngle = 30;
		internal const int c_propTextAlignHorz = 31;
		internal const int c_propTextAlignVert = 32;
		internal const int c_propLineSpacing = 33;
		internal const int c_propWordWrap = 34;
		internal const int c_propTextPosition = 35;
		internal const int c_propVisitedHyperlinkAttrs = 36;
		internal const int c_propHoverHyperlinkAttrs = 37;
		internal const int c_propTreatLastLineNotEndOfParagraph = 38;
		internal const int c_propEolIsEndOfParagraph = 39;
		internal const int c_propMeasureTrailingSpaces = 40;
		internal const int c_propGridLineLeft = 41;
		internal const int c_propGridLineTop = 42;
		internal const int c_propGridLineRight = 43;
		internal const int c_propGridLineBottom = 44;
		internal const int c_propGridLineVert = 45;
		internal const int c_propGridLineHorz = 46;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const int c_propBackColor = 47;
		internal const int c_propMinOrphanLines = 48;
		internal const int c_propClientAreaOnly = 49;
		internal const int c_propShapeLine = 50;
		internal const int c_propShapeFillBrush = 51;
		internal const int c_propShapeFillColor = 52;
		internal const int c_propHyperlinkAttrs = 53;
		internal const int c_propActiveHyperlinkAttrs = 54;
		internal const int c_propFlowAlign = 55;
		internal const int c_propFlowAlignChildren = 56;
		internal const int c_propTextIndent = 57;
		internal const int c_propFontName = 58;
		internal const int c_propFontSize = 59;
		internal const int c_propFontBold = 60;
		internal const int c_propFontItalic = 61;
		internal const int c_propFontUnderline = 62;
		internal const int c_propFontStrikeout = 63;
		internal const int c_propCharSpacing = 64;
		internal const int c_propCharWidth = 65;
		internal const int c_propBorderRadiusX = 66;
		internal const int c_propBorderRadiusY = 67;
		internal const int c_propWordWrapMode = 68;
		internal const int c_propShadowTransparency = 69;
		internal const int c_propShadowSize = 70;
		internal const int c_propShadowDistance = 71;
		internal const int c_propShadowAngle = 72;
		internal const int c_propShadowColor = 73;
		internal const int c_propRightToLeft = 74;
		/// <summary>
		/// Keys run from 0 to 74, 75 in all, well below the 128 bits the flag vectors hold. The
		/// loops over all 128 bits index s_PropDescs by bit position, so only bits for real keys
		/// may ever be set.
		/// </summary>
		internal const int c_propMaxAttrIndex = c_propRightToLeft;			// should be the same as last attribute in enumeration
		internal const int c_propMax = 75;									// should be greater than last attribute in enumeration

		/// <summary>
		/// The object that uses this style. Lookups ask it between this style's own values and the
		/// parent chains. It also supplies the Dictionary for image links and the EmbeddedFonts
		/// used to build fonts.
		/// </summary>
		private IStyleOwner _owner;
		/// <summary>
		/// Created lazily by the Children getter. HasChildren only tests for null, so even an empty
		/// collection counts once it has been read.
		/// </summary>
		private StyleCollection _children;
		/// <summary>
		/// Source for properties whose descriptor has Ambient set; _parent below serves all the
		/// others. Both are assigned through their properties so the referenced style's _childCount
		/// stays correct.
		/// </summary>
		private Style _ambientParent;
		private Style _parent;
		/// <summary>
		/// Count of styles that name this one as Parent or AmbientParent; a style naming it in both
		/// slots counts twice. ShouldSerialize keeps a referenced style even when that style holds
		/// no values.
		/// </summary>
		private int _childCount;
		/// <summary>
		/// Bit n set means the stored value for key n was written by ResolveStyleProperties from an
		/// expression. While the bit is set, InternalGetPropValue won't evaluate that key's
		/// expression, and ClearCalculatedValues uses the bit to find values to remove.
		/// </summary>
		private BitVector128 _calculatedValues;
		/// <summary>
		/// Bit n set means the expression for key n depended on data. ClearCalculatedValues(false)
		/// keeps such values together with both of their bits.
		/// </summary>
		private BitVector128 _dataDependentValues;
		/// <summary>
		/// Key-to-value table. It stays null until the first write, and every reader checks for
		/// that.
		/// </summary>
		private ValuesTable _values;
		/// <summary>
		/// Key-to-expression table, null until an expression is set.
		/// </summary>
		private ExprsTable _exprs;

		/// <summary>
		/// Metadata for one property key; an entry's position in s_PropDescs is its key.
		/// </summary>
		private struct PropDesc
		{
			public string Name;														// name of the property
			/// <summary>
			/// In GetPropValueNoDef this flag decides the search. When set, AmbientParent and the
			/// owner's ambient lookups are used; otherwise Parent and the owner's non-ambient
			/// lookup are used.
			/// </summary>
			public bool Ambient;													// is the property ambient?
			/// <summary>
			/// Returned by GetPropValue when nothing in the chain has a value. Several entries are
			/// null, so accessors such as GetPaddingLeft substitute LengthAbs.Predefined.Empty
			/// themselves. Reference-type defaults are single instances handed to every caller.
			/// </summary>
			public object DefaultValue;												// default value
			/// <summary>
			/// Target type used by ParseValue when an expression result is converted.
			/// </summary>
			public Type Type;														// type of property
			/// <summary>
			/// Instantiated through Activator.CreateInstance by the SerializeValues getter. Each
			/// serializer type therefore needs a parameterless constructor, and its Value setter
			/// must accept the stored value's type.
			/// </summary>
			public Type SerializerType;												// type of property serializer

			public PropDesc(string name, bool ambient, object defaultValue,
				Type type, Type serializerType)
			{
				Name = name;
				Ambient = ambient;
				DefaultValue = defaultValue;
				Type = type;
				SerializerType = serializerType;
			}
		}

		/// <summary>
		/// One entry per key, in key order. The Font default is a single Font built when the class
		/// is initialised and shared by every style that falls back to it. GetFont reports it as
		/// not created, so a FontRef holding it never disposes it.
		/// </summary>
		private static readonly PropDesc[] s_PropDescs = new PropDesc[] {
			new PropDesc("SpacingLeft", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("SpacingTop", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("SpacingRight", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("SpacingBottom", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("BorderLeft", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("BorderTop", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("BorderRight", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("BorderBottom", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("PaddingLeft", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("PaddingTop", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("PaddingRight", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("PaddingBottom", false, null, typeof(LengthAbs), typeof(LengthBasePropSerializer)),

			new PropDesc("ImageAlign_AlignHorz",
				true, ImageAlignHorzEnum.Left, typeof(ImageAlignHorzEnum), typeof(ImageAlignHorzEnumPropSerializer)),
			new PropDesc("ImageAlign_AlignVert",
				true, ImageAlignVertEnum.Top, typeof(ImageAlignVertEnum), typeof(ImageAlignVertEnumPropSerializer)),
			new PropDesc("ImageAlign_StretchHorz", true, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("ImageAlign_StretchVert", true, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("ImageAlign_KeepAspectRatio", true, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("ImageAlign_TileHorz", true, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("ImageAlign_TileVert", true, false, typeof(bool), typeof(BoolPropSerializer)),

			new PropDesc("BackgroundImageAlign_AlignHorz",
				false, ImageAlignHorzEnum.Left, typeof(ImageAlignHorzEnum), typeof(ImageAlignHorzEnumPropSerializer)),
			new PropDesc("BackgroundImageAlign_AlignVert",
				false, ImageAlignVertEnum.Top, typeof(ImageAlignVertEnum), typeof(ImageAlignVertEnumPropSerializer)),
			new PropDesc("BackgroundImageAlign_StretchHorz", false, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("BackgroundImageAlign_StretchVert", false, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("BackgroundImageAlign_KeepAspectRatio", false, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("BackgroundImageAlign_TileHorz", false, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("BackgroundImageAlign_TileVert", false, false, typeof(bool), typeof(BoolPropSerializer)),

			new PropDesc("BackgroundImage", false, null, typeof(DictionaryImageLink), typeof(DictionaryImageLinkPropSerializer)),
			new PropDesc("Font", true, new Font(c_DefFontName, c_DefFontSize),
				typeof(Font), typeof(FontPropSerializer)),
			new PropDesc("Brush", false, null, typeof(Brush), typeof(BrushPropSerializer)),
			new PropDesc("TextColor", true, Color.Black, typeof(Color), typeof(ColorPropSerializer)),
			new PropDesc("TextAngle", true, 0F, typeof(float), typeof(FloatPropSerializer)),
			new PropDesc("TextAlignHorz", true, AlignHorzEnum.Left, typeof(AlignHorzEnum), typeof(AlignHorzEnumPropSerializer)),
			new PropDesc("TextAlignVert", true, AlignVertEnum.Top, typeof(AlignVertEnum), typeof(AlignVertEnumPropSerializer)),
			new PropDesc("LineSpacing", true, 100F, typeof(float), typeof(FloatPropSerializer)),
			new PropDesc("WordWrap", true, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("TextPosition",
				false, TextPositionEnum.Normal, typeof(TextPositionEnum), typeof(TextPositionEnumPropSerializer)),
			new PropDesc("VisitedHyperlinkAttrs",
				true, C1HyperlinkTextAttrs.VisitedDefault, typeof(C1HyperlinkTextAttrs), typeof(C1HyperlinkTextAttrsPropSerializer)),
			new PropDesc("HoverHyperlinkAttrs",
				true, C1HyperlinkTextAttrs.HoverDefault, typeof(C1HyperlinkTextAttrs), typeof(C1HyperlinkTextAttrsPropSerializer)),
			new PropDesc("TreatLastLineNotEndOfParagraph", true, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("EolIsEndOfParagraph", true, true, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("MeasureTrailingSpaces", true, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("GridLineLeft", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("GridLineTop", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("GridLineRight", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("GridLineBottom", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("GridLineVert", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("GridLineHorz", false, null, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("BackColor", false, Color.Empty, typeof(Color), typeof(ColorPropSerializer)),
			new PropDesc("MinOrphanLines", false, 0, typeof(int), typeof(IntPropSerializer)),
			new PropDesc("ClientAreaOnly", false, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("ShapeLine", false, LineDef.Default, typeof(LineDef), typeof(LineDefPropSerializer)),
			new PropDesc("ShapeFillBrush", false, null, typeof(Brush), typeof(BrushPropSerializer)),
			new PropDesc("ShapeFillColor", false, Color.Transparent, typeof(Color), typeof(ColorPropSerializer)),
			new PropDesc("HyperlinkAttrs",
				true, C1HyperlinkTextAttrs.NormalDefault, typeof(C1HyperlinkTextAttrs), typeof(C1HyperlinkTextAttrsPropSerializer)),
			new PropDesc("ActiveHyperlinkAttrs", true, null, typeof(C1HyperlinkTextAttrs), typeof(C1HyperlinkTextAttrsPropSerializer)),
			new PropDesc("FlowAlign", false, FlowAlignEnum.Default, typeof(FlowAlignEnum), typeof(FlowAlignEnumPropSerializer)),
			new PropDesc("FlowAlignChildren", false, FlowAlignEnum.Near, typeof(FlowAlignEnum), typeof(FlowAlignEnumPropSerializer)),
			new PropDesc("TextIndent", false, null, typeof(LengthBase), typeof(LengthBasePropSerializer)),

			new PropDesc("FontName", true, c_DefFontName, typeof(string), typeof(StringPropSerializer)),
			new PropDesc("FontSize", true, c_DefFontSize, typeof(float), typeof(FloatPropSerializer)),
			new PropDesc("FontBold", true, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("FontItalic", true, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("FontUnderline", true, false, typeof(bool), typeof(BoolPropSerializer)),
			new PropDesc("FontStrikeout", true, false, typeof(bool), typeof(BoolPropSerializer)),

			new PropDesc("CharSpacing", true, LengthAbs.Predefined.Empty, typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("CharWidth", true, 100F, typeof(float), typeof(FloatPropSerializer)),
			new PropDesc("RadiusX", false, null, typeof(LengthBase), typeof(LengthBasePropSerializer)),
			new PropDesc("RadiusY", false, null, typeof(LengthBase), typeof(LengthBasePropSerializer)),
			new PropDesc("WordWrapMode", true, WordWrapMode.Normal, typeof(WordWrapMode), typeof(WordWrapModePropSerializer)),

			new PropDesc("ShadowTransparency", true, 100F, typeof(float), typeof(FloatPropSerializer)),
			new PropDesc("ShadowSize", true, 100F, typeof(float), typeof(FloatPropSerializer)),
			new PropDesc("ShadowDistance", true, new LengthAbs(2, UnitTypeEnum.Mm), typeof(LengthAbs), typeof(LengthBasePropSerializer)),
			new PropDesc("ShadowAngle", true, 45F, typeof(float), typeof(FloatPropSerializer)),
			new PropDesc("ShadowColor", true, Color.Black, typeof(Color), typeof(ColorPropSerializer)),

			new PropDesc("RightToLeft", true, false, typeof(bool), typeof(BoolPropSerializer))
		};

		#region Property serializers

		/// <summary>
		/// Base of the XML wrappers that pair a property name with its value. Each subclass gives
		/// the value a concrete field type so it can be written as a typed attribute or element.
		/// Its Value setter casts and throws InvalidCastException for a value of another type.
		/// </summary>
		[C1ClassSerialization(true)]
		internal abstract class PropSerializer
		{
			/// <summary>
			/// Matched case-insensitively against s_PropDescs names by GetPropDescIndex when read
			/// back; unknown names are dropped.
			/// </summary>
			[XmlAttribute("Name")]
			string _name;

			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}
			public abstract object Value
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Holds bool keys such as WordWrap, FontBold and the image stretch, tile and aspect flags.
		/// </summary>
		internal class BoolPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			bool _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (bool)value; }
			}
		}

		/// <summary>
		/// Holds the int key MinOrphanLines.
		/// </summary>
		internal class IntPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			int _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (int)value; }
			}
		}

		/// <summary>
		/// Holds float keys such as TextAngle, LineSpacing, FontSize, CharWidth and the shadow
		/// transparency, size and angle.
		/// </summary>
		internal class FloatPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			float _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (float)value; }
			}
		}

		/// <summary>
		/// Serves both LengthAbs and LengthBase keys; the field is typed LengthBase, which also
		/// accepts LengthAbs values.
		/// </summary>
		internal class LengthBasePropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			LengthBase _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (LengthBase)value; }
			}
		}

		/// <summary>
		/// Holds LineDef keys: the four borders, the six grid lines and ShapeLine.
		/// </summary>
		internal class LineDefPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			LineDef _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (LineDef)value; }
			}
		}

		/// <summary>
		/// Horizontal image alignment for both the ImageAlign and the BackgroundImageAlign keys.
		/// </summary>
		internal class ImageAlignHorzEnumPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			ImageAlignHorzEnum _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (ImageAlignHorzEnum)value; }
			}
		}

		/// <summary>
		/// Vertical image alignment for both groups of image keys.
		/// </summary>
		internal class ImageAlignVertEnumPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			ImageAlignVertEnum _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (ImageAlignVertEnum)value; }
			}
		}

		/// <summary>
		/// Holds the FontName key.
		/// </summary>
		internal class StringPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			string _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (string)value; }
			}
		}

		/// <summary>
		/// Written as an element because a DictionaryImageLink is an object rather than a scalar.
		/// After reading, the SerializeValues setter points the link's Owner back at the style.
		/// </summary>
		internal class DictionaryImageLinkPropSerializer : PropSerializer
		{
			[XmlElement("Value")]
			[C1TypeSerialization(C1TypeSerializationEnum.None)]
			DictionaryImageLink _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (DictionaryImageLink)value; }
			}
		}

		/// <summary>
		/// Unlike the other wrappers, this one stores something other than it receives. The setter
		/// turns a Font into its invariant-culture string, but the getter returns that string.
		/// After an XML read the values table therefore holds a string under the Font key until an
		/// owner is known and the string is rebuilt into a Font.
		/// </summary>
		internal class FontPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			string _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (string)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(
						(System.ComponentModel.ITypeDescriptorContext)null,
						System.Globalization.CultureInfo.InvariantCulture,
						(Font)value);
				}
			}
		}

		/// <summary>
		/// Holds TextAlignHorz.
		/// </summary>
		internal class AlignHorzEnumPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			AlignHorzEnum _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (AlignHorzEnum)value; }
			}
		}

		/// <summary>
		/// Holds TextAlignVert.
		/// </summary>
		internal class AlignVertEnumPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			AlignVertEnum _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (AlignVertEnum)value; }
			}
		}

		/// <summary>
		/// Holds TextPosition.
		/// </summary>
		internal class TextPositionEnumPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			TextPositionEnum _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (TextPositionEnum)value; }
			}
		}

		/// <summary>
		/// Written as an element because hyperlink attributes are a compound object.
		/// </summary>
		internal class C1HyperlinkTextAttrsPropSerializer : PropSerializer
		{
			[XmlElement("Value")]
			C1HyperlinkTextAttrs _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (C1HyperlinkTextAttrs)value; }
			}
		}

		/// <summary>
		/// Holds FlowAlign and FlowAlignChildren.
		/// </summary>
		internal class FlowAlignEnumPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			FlowAlignEnum _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (FlowAlignEnum)value; }
			}
		}

		/// <summary>
		/// Holds WordWrapMode.
		/// </summary>
		internal class WordWrapModePropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			WordWrapMode _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (WordWrapMode)value; }
			}
		}

		/// <summary>
		/// The Brush field itself is not serialized. SerializeValue exposes it wrapped in a
		/// C1DBrush, and reading calls BuildBrush to get a Brush back.
		/// </summary>
		internal class BrushPropSerializer : PropSerializer
		{
			Brush _value;

			[XmlElement("Brush")]
			[C1TypeSerialization(C1TypeSerializationEnum.None)]
			C1DBrush SerializeValue
			{
				get { return new C1DBrush(_value); }
				set { _value = value.BuildBrush(); }
			}

			public override object Value
			{
				get { return _value; }
				set { _value = (Brush)value; }
			}
		}

		/// <summary>
		/// Holds Color keys: TextColor, BackColor, ShapeFillColor and ShadowColor.
		/// </summary>
		internal class ColorPropSerializer : PropSerializer
		{
			[XmlAttribute("Value")]
			Color _value;

			public override object Value
			{
				get { return _value; }
				set { _value = (Color)value; }
			}
		}

		#endregion

		#endregion

		#region Style values storage

		#region Values table

		/// <summary>
		/// Value table of a style. PropsHashtable keeps parallel Keys and Values arrays with a
		/// Count, and this subclass adds only the native reading and writing of the values array.
		/// </summary>
		private class ValuesTable : PropsHashtable<object>
		{
			// unique ID
			internal const int c_pidFirst = 1001;

			/// <summary>
			/// 1001 is the single id this subclass adds; NS_DeserializeProp hands every other id to
			/// the base class.
			/// </summary>
			private const int c_pidValues = c_pidFirst;

			#region IC1NativeSerializable interface

			internal override void NS_Serialize(C1WriterBase writer)
			{
				// The base class writes first, then the values array is written; reading matches
				// by id rather than by position.
				base.NS_Serialize(writer);

				writer.WriteObjectArrayProp(c_pidValues, Values, false, true);
			}

			internal override void NS_DeserializeProp(C1ReaderBase reader)
			{
				switch (reader.PropId)
				{
					case c_pidValues:
						// Replaces the values array as a whole; the keys arrive through the base
						// class's own ids.
						Values = reader.ReadObjectArray<object>();
						break;
					default:
						base.NS_DeserializeProp(reader);
						break;
				}
			}

			#endregion
		}

		#endregion

		#region Exprs table

		/// <summary>
		/// Same scheme as ValuesTable, but for expression strings written as a string array.
		/// </summary>
		private class ExprsTable : PropsHashtable<string>
		{
			// unique ID
			internal const int c_pidFirst = 1001;

			private const int c_pidValues = c_pidFirst;

			#region IC1NativeSerializable interface

			internal override void NS_Serialize(C1WriterBase writer)
			{
				base.NS_Serialize(writer);

				// Expressions are plain strings, so the string-array writer is enough here.
				writer.WriteStringArrayProp(c_pidValues, Values);
			}

			internal override void NS_DeserializeProp(C1ReaderBase reader)
			{
				switch (reader.PropId)
				{
					case c_pidValues:
						Values = reader.ReadStringArray();
						break;
					default:
						base.NS_DeserializeProp(reader);
						break;
				}
			}

			#endregion
		}

		#endregion

		#endregion

		#region Styles stuff

		/// <summary>
		/// Leaves owner, parents and tables null; CreateInlineStyle and deserialization fill them
		/// in.
		/// </summary>
		internal Style()
		{
		}

		/// <summary>
		/// The owner must be non-null. Both chains start at the owner's current Style, and each
		/// setter raises that style's _childCount, so it counts this new style twice.
		/// </summary>
		internal Style(IStyleOwner owner)
			: this()
		{
			_owner = owner;
			Parent = _owner.Style;
			AmbientParent = _owner.Style;
		}

		#region IC1NativeSerializable interface

		/// <summary>
		/// Native writer. Each item is written only when it carries something. Parents are written
		/// as references, so a shared parent is stored once, and children go through the
		/// owned-collection serializer only when the list is not empty.
		/// </summary>
		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			#region Save props

			// The flag vectors are written before the tables, but the reader dispatches on ids, so
			// reading back does not depend on this order.
			if (_calculatedValues.ShouldSerialize())
				writer.WriteStructProp(c_pidCalculatedValues, _calculatedValues);
			if (_dataDependentValues.ShouldSerialize())
				writer.WriteStructProp(c_pidDataDependentValues, _dataDependentValues);

			if (_exprs != null && _exprs.ShouldSerialize())
				writer.WriteObjectProp(c_pidExprs, _exprs);
			if (_values != null && _values.ShouldSerialize())
				writer.WriteObjectProp(c_pidValues, _values);

			writer.WriteRefProp(c_pidParent, _parent);
			writer.WriteRefProp(c_pidAmbientParent, _ambientParent);

			writer.WriteListPropIfNotEmpty(c_pidChildren, _children, OwnedCollectionBaseSerializer.Instance);

			#endregion
		}

		/// <summary>
		/// Reads every property first, then completes the links that need the owner. The font step
		/// runs last because it needs both _values and _owner.
		/// </summary>
		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			#region Load props

			while (reader.ReadProp())
				NS_DeserializeProp(reader);

			#endregion

			// owner could be changed in NS_Deserialize, so find it here again
			_owner = null;
			// The owner is looked up again on the deserialization stack. The search starts one
			// below the top entry and stops at the nearest object that implements IStyleOwner; if
			// none is found, _owner stays null.
			for (var i = reader.Serializer.DeserializeStack.Count - 2; i >= 0; i--)
			{
				var owner = reader.Serializer.DeserializeStack[i] as IStyleOwner;
				if (owner != null)
				{
					_owner = owner;
					break;
				}
			}
			// restore owner for dictionary item links
			if (_values != null)
			{
				// Image links read from the stream get this style as their Owner, because
				// IDictionaryItemLinkOwner.Dictionary resolves through this style's owner.
				for (var i = 0; i < _values.Count; i++)
				{
					var link = _values.Values[i] as DictionaryItemLink;
					if (link != null)
						link.Owner = this;
				}
			}

			// Builds the real Font from a stored font string through the owner's EmbeddedFonts.
			// With no owner the string stays in the table. A value that is already a Font fails
			// the string test and is left alone.
			if (_owner != null)
			{
				var index = GetPropIndex(c_propFont);
				if (index != -1)
				{
					// at first we need to restore fonts embedded in the document because none of Style's
					// constructors of their descendants create containers (ValuesTable)
					var fontString = _values.Values[index] as string;
					if (fontString != null)
						SetPropValue(c_propFont, EmbeddedFontCollection.BuildFont
							(_owner.EmbeddedFonts, fontString, null, null));
				}
			}
		}

		/// <summary>
		/// Dispatches one property by id; ids without a case are ignored without error.
		/// </summary>
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidCalculatedValues:
					reader.ReadStruct(ref _calculatedValues);
					break;
				case c_pidDataDependentValues:
					reader.ReadStruct(ref _dataDependentValues);
					break;

				case c_pidExprs:
					// A fresh table is handed to ReadObject, and the returned object replaces it,
					// discarding any earlier table.
					_exprs = new ExprsTable();
					_exprs = (ExprsTable)reader.ReadObject(_exprs);
					break;
				case c_pidValues:
					_values = new ValuesTable();
					_values = (ValuesTable)reader.ReadObject(_values);
					break;
				case c_pidParent:
					// Parent references resolve through a callback, possibly after the referenced
					// style has been read. They go through the setters, so _childCount on the
					// target is raised.
					reader.ReadRef(v => Parent = (Style)v);
					break;
				case c_pidAmbientParent:
					reader.ReadRef(v => AmbientParent = (Style)v);
					break;
				case c_pidChildren:
					// The collection is read into whatever _children currently holds and then
					// replaces it.
					_children = (StyleCollection)reader.ReadObject(_children, OwnedCollectionBaseSerializer.Instance);
					break;
				case c_pidOwner:
					// The owner read here may be replaced again by the stack search in
					// NS_Deserialize.
					reader.ReadRef(v => _owner = (IStyleOwner)v);
					break;
			}
		}

		/// <summary>
		/// Ids written into native streams; they must keep their numbers for previously written
		/// streams to read back.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		private const int c_pidCalculatedValues = 2;
		private const int c_pidDataDependentValues = 3;
		private const int c_pidExprs = 4;
		private const int c_pidValues = 5;
		private const int c_pidParent = 6;
		private const int c_pidAmbientParent = 7;
		private const int c_pidChildren = 8;
		private const int c_pidOwner = 9;

		#endregion

		#region Serialization

		/// <summary>
		/// XML form of _calculatedValues: the names of the set bits joined by commas. For example,
		/// bits 29 and 31 set give "TextColor,TextAlignHorz". It returns null when GetValue reports
		/// zero.
		/// </summary>
		[XmlAttribute("CalculatedValues")]
		private string SerializeCalculatedValues
		{
			get
			{
				if (_calculatedValues.GetValue() == 0)
					return null;
				var sb = new System.Text.StringBuilder();
				for (var i = 0; i < 128; i++)
					if (_calculatedValues.IsBitSet(i))
					{
						sb.Append(s_PropDescs[i].Name);
						sb.Append(',');
					}
				// Drops the trailing comma left by the loop.
				if (sb.Length > 0)
					sb.Remove(sb.Length - 1, 1);
				return sb.ToString();
			}

			set
			{
				// Clears all bits first, then sets one bit per recognised name. Unknown names and
				// empty pieces are skipped, so "TextColor,,Foo" sets only bit 29.
				_calculatedValues.Clear();
				var propNameList = value.Split(',');
				var propCount = propNameList.Length;
				for (var i = 0; i < propCount; i++)
				{
					var prop = GetPropDescIndex(propNameList[i]);
					if (prop >= 0)
						_calculatedValues.SetBit(prop, true);
				}
			}
		}

		/// <summary>
		/// Same format and rules as SerializeCalculatedValues, applied to _dataDependentValues.
		/// </summary>
		[XmlAttribute("DataDependentValues")]
		private string SerializeDataDependentValues
		{
			get
			{
				if (_dataDependentValues.GetValue() == 0)
					return null;
				var sb = new System.Text.StringBuilder();
				for (var i = 0; i < 128; i++)
					if (_dataDependentValues.IsBitSet(i))
					{
						sb.Append(s_PropDescs[i].Name);
						sb.Append(',');
					}
				if (sb.Length > 0)
					sb.Remove(sb.Length - 1, 1);
				return sb.ToString();
			}

			set
			{
				_dataDependentValues.Clear();
				var propNameList = value.Split(',');
				var propCount = propNameList.Length;
				for (var i = 0; i < propCount; i++)
				{
					var prop = GetPropDescIndex(propNameList[i]);
					if (prop >= 0)
						_dataDependentValues.SetBit(prop, true);
				}
			}
		}

		/// <summary>
		/// XML form of the expressions, one "Name=expression" string per entry, for example
		/// "TextAngle=45".
		/// </summary>
		[XmlElement("Exprs")]
		string[] SerializeExprs
		{
			get
			{
				if (_exprs == null || _exprs.IsEmpty())
					return null;

				var exprs = new System.Collections.Generic.List<string>();
				for (var i = 0; i < _exprs.Count; i++)
					exprs.Add(String.Format("{0}={1}", s_PropDescs[_exprs.Keys[i]].Name, _exprs.Values[i]));
				return exprs.ToArray();
			}

			set
			{
				// A missing or empty array leaves the style with no expression table.
				if (value == null || value.Length == 0)
				{
					_exprs = null;
					return;
				}

				if (_exprs == null)
					_exprs = new ExprsTable();
				else
					_exprs.Clear();

				for (var i = 0; i < value.Length; i++)
				{
					// Splits at the first '=' only, so the expression keeps any later '='. For
					// example, "TextAngle=a=b" gives the key TextAngle and the expression "a=b".
					// Names that are not found are skipped.
					var sep = value[i].IndexOf('=');
					var prop = GetPropDescIndex(value[i].Substring(0, sep));
					if (prop >= 0)
						_exprs.SetPropValue(prop, value[i].Substring(sep + 1));
				}
			}
		}

		/// <summary>
		/// XML form of the stored values: one typed wrapper per entry, built from the descriptor's
		/// SerializerType and named after the descriptor.
		/// </summary>
		[XmlElement("Values")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		System.Collections.Generic.List<PropSerializer> SerializeValues
		{
			get
			{
				if (_values == null || _values.IsEmpty())
					return null;

				var vals = new System.Collections.Generic.List<PropSerializer>();
				for (var i = 0; i < _values.Count; i++)
				{
					var val = (PropSerializer)Activator.CreateInstance(s_PropDescs[_values.Keys[i]].SerializerType);
					val.Name = s_PropDescs[_values.Keys[i]].Name;
					val.Value = _values.Values[i];
					vals.Add(val);
				}
				return vals;
			}

			set
			{
				// A missing or empty list leaves the style with no value table.
				if (value == null || value.Count <= 0)
				{
					_values = null;
					return;
				}

				if (_values == null)
					_values = new ValuesTable();
				else
					_values.Clear();

				for (var i = 0; i < value.Count; i++)
				{
					var prop = GetPropDescIndex(value[i].Name);
					if (prop >= 0)
					{
						// Image links get this style as their Owner again. A Font arrives as its
						// string and stays a string until an owner is set.
						var image = value[i].Value as DictionaryImageLink;
						if (image != null)
							image.Owner = this;
						_values.SetPropValue(prop, value[i].Value);
					}
				}
			}
		}

		/// <summary>
		/// Per-property XML attributes. Each reads or writes the raw stored value through GetProp
		/// and SetProp, so no inheritance, default, font sync or flag update takes place.
		/// </summary>
		[XmlAttribute("SpacingLeft")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _spacingLeft
		{
			get { return (LengthBase)GetProp(c_propSpacingLeft); }
			set { SetProp(c_propSpacingLeft, value); }
		}

		[XmlAttribute("SpacingRight")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _spacingRight
		{
			get { return (LengthBase)GetProp(c_propSpacingRight); }
			set { SetProp(c_propSpacingRight, value); }
		}

		[XmlAttribute("SpacingTop")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _spacingTop
		{
			get { return (LengthBase)GetProp(c_propSpacingTop); }
			set { SetProp(c_propSpacingTop, value); }
		}

		[XmlAttribute("SpacingBottom")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _spacingBottom
		{
			get { return (LengthBase)GetProp(c_propSpacingBottom); }
			set { SetProp(c_propSpacingBottom, value); }
		}

		[XmlAttribute("PaddingLeft")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _paddingLeft
		{
			get { return (LengthBase)GetProp(c_propPaddingLeft); }
			set { SetProp(c_propPaddingLeft, value); }
		}

		[XmlAttribute("PaddingRight")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _paddingRight
		{
			get { return (LengthBase)GetProp(c_propPaddingRight); }
			set { SetProp(c_propPaddingRight, value); }
		}

		[XmlAttribute("PaddingTop")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _paddingTop
		{
			get { return (LengthBase)GetProp(c_propPaddingTop); }
			set { SetProp(c_propPaddingTop, value); }
		}

		[XmlAttribute("PaddingBottom")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _paddingBottom
		{
			get { return (LengthBase)GetProp(c_propPaddingBottom); }
			set { SetProp(c_propPaddingBottom, value); }
		}

		[XmlAttribute("BorderLeft")]
		[C1SerializeIgnoreAttribute]
		private LineDef _borderLeft
		{
			get { return (LineDef)GetProp(c_propBorderLeft); }
			set { SetProp(c_propBorderLeft, value); }
		}

		[XmlAttribute("BorderRight")]
		[C1SerializeIgnoreAttribute]
		private LineDef _borderRight
		{
			get { return (LineDef)GetProp(c_propBorderRight); }
			set { SetProp(c_propBorderRight, value); }
		}

		[XmlAttribute("BorderTop")]
		[C1SerializeIgnoreAttribute]
		private LineDef _borderTop
		{
			get { return (LineDef)GetProp(c_propBorderTop); }
			set { SetProp(c_propBorderTop, value); }
		}

		[XmlAttribute("BorderBottom")]
		[C1SerializeIgnoreAttribute]
		private LineDef _borderBottom
		{
			get { return (LineDef)GetProp(c_propBorderBottom); }
			set { SetProp(c_propBorderBottom, value); }
		}

		[XmlAttribute("BorderRadiusX")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _borderRadiusX
		{
			get { return (LengthBase)GetProp(c_propBorderRadiusX); }
			set { SetProp(c_propBorderRadiusX, value); }
		}

		[XmlAttribute("BorderRadiusY")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _borderRadiusY
		{
			get { return (LengthBase)GetProp(c_propBorderRadiusY); }
			set { SetProp(c_propBorderRadiusY, value); }
		}

		/// <summary>
		/// Image alignment attributes use short IA_ names rather than the descriptor names.
		/// </summary>
		[XmlAttribute("IA_AlignHorz")]
		[C1SerializeIgnoreAttribute]
		private ImageAlignHorzEnum _imageAlign_AlignHorz
		{
			get { return (ImageAlignHorzEnum)GetProp(c_propImageAlignAlignHorz); }
			set { SetProp(c_propImageAlignAlignHorz, value); }
		}

		[XmlAttribute("IA_AlignVert")]
		[C1SerializeIgnoreAttribute]
		private ImageAlignVertEnum _imageAlign_AlignVert
		{
			get { return (ImageAlignVertEnum)GetProp(c_propImageAlignAlignVert); }
			set { SetProp(c_propImageAlignAlignVert, value); }
		}

		[XmlAttribute("IA_StretchHorz")]
		[C1SerializeIgnoreAttribute]
		private bool _imageAlign_StretchHorz
		{
			get { return (bool)GetProp(c_propImageAlignStretchHorz); }
			set { SetProp(c_propImageAlignStretchHorz, value); }
		}

		[XmlAttribute("IA_StretchVert")]
		[C1SerializeIgnoreAttribute]
		private bool _imageAlign_StretchVert
		{
			get { return (bool)GetProp(c_propImageAlignStretchVert); }
			set { SetProp(c_propImageAlignStretchVert, value); }
		}

		[XmlAttribute("IA_KeepAspectRatio")]
		[C1SerializeIgnoreAttribute]
		private bool _imageAlign_KeepAspectRatio
		{
			get { return (bool)GetProp(c_propImageAlignKeepAspectRatio); }
			set { SetProp(c_propImageAlignKeepAspectRatio, value); }
		}

		[XmlAttribute("IA_TileHorz")]
		[C1SerializeIgnoreAttribute]
		private bool _imageAlign_TileHorz
		{
			get { return (bool)GetProp(c_propImageAlignTileHorz); }
			set { SetProp(c_propImageAlignTileHorz, value); }
		}

		[XmlAttribute("IA_TileVert")]
		[C1SerializeIgnoreAttribute]
		private bool _imageAlign_TileVert
		{
			get { return (bool)GetProp(c_propImageAlignTileVert); }
			set { SetProp(c_propImageAlignTileVert, value); }
		}

		/// <summary>
		/// Background image alignment attributes use the BIA_ prefix.
		/// </summary>
		[XmlAttribute("BIA_AlignHorz")]
		[C1SerializeIgnoreAttribute]
		private ImageAlignHorzEnum _backgroundImageAlign_AlignHorz
		{
			get { return (ImageAlignHorzEnum)GetProp(c_propBackgroundImageAlignAlignHorz); }
			set { SetProp(c_propBackgroundImageAlignAlignHorz, value); }
		}

		[XmlAttribute("BIA_AlignVert")]
		[C1SerializeIgnoreAttribute]
		private ImageAlignVertEnum _backgroundImageAlign_AlignVert
		{
			get { return (ImageAlignVertEnum)GetProp(c_propBackgroundImageAlignAlignVert); }
			set { SetProp(c_propBackgroundImageAlignAlignVert, value); }
		}

		[XmlAttribute("BIA_StretchHorz")]
		[C1SerializeIgnoreAttribute]
		private bool _backgroundImageAlign_StretchHorz
		{
			get { return (bool)GetProp(c_propBackgroundImageAlignStretchHorz); }
			set { SetProp(c_propBackgroundImageAlignStretchHorz, value); }
		}

		[XmlAttribute("BIA_StretchVert")]
		[C1SerializeIgnoreAttribute]
		private bool _backgroundImageAlign_StretchVert
		{
			get { return (bool)GetProp(c_propBackgroundImageAlignStretchVert); }
			set { SetProp(c_propBackgroundImageAlignStretchVert, value); }
		}

		[XmlAttribute("BIA_KeepAspectRatio")]
		[C1SerializeIgnoreAttribute]
		private bool _backgroundImageAlign_KeepAspectRatio
		{
			get { return (bool)GetProp(c_propBackgroundImageAlignKeepAspectRatio); }
			set { SetProp(c_propBackgroundImageAlignKeepAspectRatio, value); }
		}

		[XmlAttribute("BIA_TileHorz")]
		[C1SerializeIgnoreAttribute]
		private bool _backgroundImageAlign_TileHorz
		{
			get { return (bool)GetProp(c_propBackgroundImageAlignTileHorz); }
			set { SetProp(c_propBackgroundImageAlignTileHorz, value); }
		}

		[XmlAttribute("BIA_TileVert")]
		[C1SerializeIgnoreAttribute]
		private bool _backgroundImageAlign_TileVert
		{
			get { return (bool)GetProp(c_propBackgroundImageAlignTileVert); }
			set { SetProp(c_propBackgroundImageAlignTileVert, value); }
		}

		/// <summary>
		/// Written as an element because the link is an object; values set here bypass
		/// SetPropValue's link handling and store the given link directly.
		/// </summary>
		[XmlElement("BackgroundImage")]
		[C1SerializeIgnoreAttribute]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private DictionaryImageLink _backgroundImage
		{
			get { return (DictionaryImageLink)GetProp(c_propBackgroundImage); }
			set { SetProp(c_propBackgroundImage, value); }
		}

		/// <summary>
		/// Brush is written as a C1DBrush element, and the setter rebuilds a Brush with BuildBrush.
		/// </summary>
		[XmlElement("Brush")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		[C1SerializeIgnoreAttribute]
		private C1DBrush _brush
		{
			get { return new C1DBrush((Brush)GetProp(c_propBrush)); }
			set { SetProp(c_propBrush, value.BuildBrush()); }
		}

		[XmlAttribute("TextColor")]
		[C1SerializeIgnoreAttribute]
		private Color _textColor
		{
			// Unboxes the stored Color; nothing is resolved from parents here.
			get { return (Color)GetProp(c_propTextColor); }
			set { SetProp(c_propTextColor, value); }
		}

		[XmlAttribute("TextAngle")]
		[C1SerializeIgnoreAttribute]
		private float _textAngle
		{
			get { return (float)GetProp(c_propTextAngle); }
			set { SetProp(c_propTextAngle, value); }
		}

		[XmlAttribute("TextAlignHorz")]
		[C1SerializeIgnoreAttribute]
		private AlignHorzEnum _textAlignHorz
		{
			get { return (AlignHorzEnum)GetProp(c_propTextAlignHorz); }
			set { SetProp(c_propTextAlignHorz, value); }
		}

		[XmlAttribute("TextAlignVert")]
		[C1SerializeIgnoreAttribute]
		private AlignVertEnum _textAlignVert
		{
			get { return (AlignVertEnum)GetProp(c_propTextAlignVert); }
			set { SetProp(c_propTextAlignVert, value); }
		}

		[XmlAttribute("LineSpacing")]
		[C1SerializeIgnoreAttribute]
		private float _lineSpacing
		{
			get { return (float)GetProp(c_propLineSpacing); }
			set { SetProp(c_propLineSpacing, value); }
		}

		[XmlAttribute("WordWrap")]
		[C1SerializeIgnoreAttribute]
		private bool _wordWrap
		{
			get { return (bool)GetProp(c_propWordWrap); }
			set { SetProp(c_propWordWrap, value); }
		}

		[XmlAttribute("TextPosition")]
		[C1SerializeIgnoreAttribute]
		private TextPositionEnum _textPosition
		{
			get { return (TextPositionEnum)GetProp(c_propTextPosition); }
			set { SetProp(c_propTextPosition, value); }
		}

		[XmlAttribute("TreatLastLineNotEndOfParagraph")]
		[C1SerializeIgnoreAttribute]
		private bool _treatLastLineNotEndOfParagraph
		{
			get { return (bool)GetProp(c_propTreatLastLineNotEndOfParagraph); }
			set { SetProp(c_propTreatLastLineNotEndOfParagraph, value); }
		}

		[XmlAttribute("EolIsEndOfParagraph")]
		[C1SerializeIgnoreAttribute]
		private bool _eolIsEndOfParagraph
		{
			get { return (bool)GetProp(c_propEolIsEndOfParagraph); }
			set { SetProp(c_propEolIsEndOfParagraph, value); }
		}

		[XmlAttribute("MeasureTrailingSpaces")]
		[C1SerializeIgnoreAttribute]
		private bool _measureTrailingSpaces
		{
			get { return (bool)GetProp(c_propMeasureTrailingSpaces); }
			set { SetProp(c_propMeasureTrailingSpaces, value); }
		}

		[XmlAttribute("BackColor")]
		[C1SerializeIgnoreAttribute]
		private Color _backColor
		{
			get { return (Color)GetProp(c_propBackColor); }
			set { SetProp(c_propBackColor, value); }
		}

		/// <summary>
		/// Hyperlink attributes are written as elements because they are compound objects.
		/// </summary>
		[XmlElement("ActiveHyperlinkAttrs")]
		[C1SerializeIgnoreAttribute]
		private C1HyperlinkAttrs _activeHyperlinkAttrs
		{
			get { return (C1HyperlinkAttrs)GetProp(c_propActiveHyperlinkAttrs); }
			set { SetProp(c_propActiveHyperlinkAttrs, value); }
		}

		[XmlElement("HyperlinkAttrs")]
		[C1SerializeIgnoreAttribute]
		private C1HyperlinkAttrs _hyperlinkAttrs
		{
			get { return (C1HyperlinkAttrs)GetProp(c_propHyperlinkAttrs); }
			set { SetProp(c_propHyperlinkAttrs, value); }
		}

		[XmlElement("VisitedHyperlinkAttrs")]
		[C1SerializeIgnoreAttribute]
		private C1HyperlinkAttrs _visitedHyperlinkAttrs
		{
			get { return (C1HyperlinkAttrs)GetProp(c_propVisitedHyperlinkAttrs); }
			set { SetProp(c_propVisitedHyperlinkAttrs, value); }
		}

		[XmlElement("HoverHyperlinkAttrs")]
		[C1SerializeIgnoreAttribute]
		private C1HyperlinkAttrs _hoverHyperlinkAttrs
		{
			get { return (C1HyperlinkAttrs)GetProp(c_propHoverHyperlinkAttrs); }
			set { SetProp(c_propHoverHyperlinkAttrs, value); }
		}

		/// <summary>
		/// MinOrphanLines is stored as an int, matching its descriptor type.
		/// </summary>
		[XmlAttribute("MinOrphanLines")]
		[C1SerializeIgnoreAttribute]
		private int _minOrphanLines
		{
			get { return (int)GetProp(c_propMinOrphanLines); }
			set { SetProp(c_propMinOrphanLines, value); }
		}

		[XmlAttribute("ClientAreaOnly")]
		[C1SerializeIgnoreAttribute]
		private bool _clientAreaOnly
		{
			get { return (bool)GetProp(c_propClientAreaOnly); }
			set { SetProp(c_propClientAreaOnly, value); }
		}

		[XmlAttribute("ShapeFillColor")]
		[C1SerializeIgnoreAttribute]
		private Color _shapeFillColor
		{
			get { return (Color)GetProp(c_propShapeFillColor); }
			set { SetProp(c_propShapeFillColor, value); }
		}

		/// <summary>
		/// Same wrapping as _brush, applied to ShapeFillBrush.
		/// </summary>
		[XmlElement("ShapeFillBrush")]
		[C1SerializeIgnoreAttribute]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private C1DBrush _shapeFillBrush
		{
			get { return new C1DBrush((Brush)GetProp(c_propShapeFillBrush)); }
			set { SetProp(c_propShapeFillBrush, value.BuildBrush()); }
		}

		[XmlAttribute("ShapeLine")]
		[C1SerializeIgnoreAttribute]
		private LineDef _shapeLine
		{
			get { return (LineDef)GetProp(c_propShapeLine); }
			set { SetProp(c_propShapeLine, value); }
		}

		[XmlAttribute("FlowAlign")]
		[C1SerializeIgnoreAttribute]
		private FlowAlignEnum _flowAlign
		{
			get { return (FlowAlignEnum)GetProp(c_propFlowAlign); }
			set { SetProp(c_propFlowAlign, value); }
		}

		[XmlAttribute("FlowAlignChildren")]
		[C1SerializeIgnoreAttribute]
		private FlowAlignEnum _flowAlignChildren
		{
			get { return (FlowAlignEnum)GetProp(c_propFlowAlignChildren); }
			set { SetProp(c_propFlowAlignChildren, value); }
		}

		[XmlAttribute("TextIndent")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _textIndent
		{
			get { return (LengthBase)GetProp(c_propTextIndent); }
			set { SetProp(c_propTextIndent, value); }
		}

		[XmlAttribute("CharSpacing")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _charSpacing
		{
			get { return (LengthBase)GetProp(c_propCharSpacing); }
			set { SetProp(c_propCharSpacing, value); }
		}

		[XmlAttribute("CharWidth")]
		[C1SerializeIgnoreAttribute]
		private float _charWidth
		{
			get { return (float)GetProp(c_propCharWidth); }
			set { SetProp(c_propCharWidth, value); }
		}

		[XmlAttribute("WordWrapMode")]
		[C1SerializeIgnoreAttribute]
		private WordWrapMode _wordWrapMode
		{
			get { return (WordWrapMode)GetProp(c_propWordWrapMode); }
			set { SetProp(c_propWordWrapMode, value); }
		}

		[XmlAttribute("ShadowTransparency")]
		[C1SerializeIgnoreAttribute]
		private float _shadowTransparency
		{
			get { return (float)GetProp(c_propShadowTransparency); }
			set { SetProp(c_propShadowTransparency, value); }
		}

		[XmlAttribute("ShadowSize")]
		[C1SerializeIgnoreAttribute]
		private float _shadowSize
		{
			get { return (float)GetProp(c_propShadowSize); }
			set { SetProp(c_propShadowSize, value); }
		}

		[XmlAttribute("ShadowDistance")]
		[C1SerializeIgnoreAttribute]
		private LengthBase _shadowDistance
		{
			get { return (LengthBase)GetProp(c_propShadowDistance); }
			set { SetProp(c_propShadowDistance, value); }
		}

		[XmlAttribute("ShadowAngle")]
		[C1SerializeIgnoreAttribute]
		private float _shadowAngle
		{
			get { return (float)GetProp(c_propShadowAngle); }
			set { SetProp(c_propShadowAngle, value); }
		}

		[XmlAttribute("GridLineLeft")]
		[C1SerializeIgnoreAttribute]
		private LineDef _gridLineLeft
		{
			get { return (LineDef)GetProp(c_propGridLineLeft); }
			set { SetProp(c_propGridLineLeft, value); }
		}

		[XmlAttribute("GridLineRight")]
		[C1SerializeIgnoreAttribute]
		private LineDef _gridLineRight
		{
			get { return (LineDef)GetProp(c_propGridLineRight); }
			set { SetProp(c_propGridLineRight, value); }
		}

		[XmlAttribute("GridLineTop")]
		[C1SerializeIgnoreAttribute]
		private LineDef _gridLineTop
		{
			get { return (LineDef)GetProp(c_propGridLineTop); }
			set { SetProp(c_propGridLineTop, value); }
		}

		[XmlAttribute("GridLineBottom")]
		[C1SerializeIgnoreAttribute]
		private LineDef _gridLineBottom
		{
			get { return (LineDef)GetProp(c_propGridLineBottom); }
			set { SetProp(c_propGridLineBottom, value); }
		}

		[XmlAttribute("GridLineVert")]
		[C1SerializeIgnoreAttribute]
		private LineDef _gridLineVert
		{
			get { return (LineDef)GetProp(c_propGridLineVert); }
			set { SetProp(c_propGridLineVert, value); }
		}

		[XmlAttribute("GridLineHorz")]
		[C1SerializeIgnoreAttribute]
		private LineDef _gridLineHorz
		{
			get { return (LineDef)GetProp(c_propGridLineHorz); }
			set { SetProp(c_propGridLineHorz, value); }
		}

		/// <summary>
		/// The Font is written as its invariant-culture string. The setter stores the string
		/// itself, and SerializeOwner or NS_Deserialize later turn it into a Font.
		/// </summary>
		[XmlAttribute("Font")]
		[C1SerializeIgnoreAttribute]
		private string _font
		{
			get { return System.ComponentModel.TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(
					(System.ComponentModel.ITypeDescriptorContext)null,
					System.Globalization.CultureInfo.InvariantCulture,
					GetProp(c_propFont));
			}
			set { SetProp(c_propFont, value); }
		}

		/// <summary>
		/// FontName is an attribute of its own, separate from the Font attribute, so both can be
		/// present and are restored independently.
		/// </summary>
		[XmlAttribute("FontName")]
		[C1SerializeIgnoreAttribute]
		private string _fontName
		{
			get { return (string)GetProp(c_propFontName); }
			set { SetProp(c_propFontName, value); }
		}

		[XmlAttribute("FontSize")]
		[C1SerializeIgnoreAttribute]
		private float _fontSize
		{
			get { return (float)GetProp(c_propFontSize); }
			set { SetProp(c_propFontSize, value); }
		}

		[XmlAttribute("FontBold")]
		[C1SerializeIgnoreAttribute]
		private bool _fontBold
		{
			get { return (bool)GetProp(c_propFontBold); }
			set { SetProp(c_propFontBold, value); }
		}

		[XmlAttribute("FontItalic")]
		[C1SerializeIgnoreAttribute]
		private bool _fontItalic
		{
			get { return (bool)GetProp(c_propFontItalic); }
			set { SetProp(c_propFontItalic, value); }
		}

		[XmlAttribute("FontUnderline")]
		[C1SerializeIgnoreAttribute]
		private bool _fontUnderline
		{
			get { return (bool)GetProp(c_propFontUnderline); }
			set { SetProp(c_propFontUnderline, value); }
		}

		[XmlAttribute("FontStrikeout")]
		[C1SerializeIgnoreAttribute]
		private bool _fontStrikeout
		{
			get { return (bool)GetProp(c_propFontStrikeout); }
			set { SetProp(c_propFontStrikeout, value); }
		}

		/// <summary>
		/// Assigning the owner also rebuilds a Font from a stored font string, because building one
		/// needs the owner's EmbeddedFonts. This conversion only sees a font string that was
		/// already loaded when the owner is assigned.
		/// </summary>
		[XmlAttribute("Owner")]
		[C1Reference]
		private IStyleOwner SerializeOwner
		{
			get { return _owner; }
			set
			{
				_owner = value;

				if (_owner != null)
				{
					// Same conversion as the one at the end of NS_Deserialize.
					var index = GetPropIndex(c_propFont);
					if (index != -1)
					{
						var fontString = _values.Values[index] as string;
						if (fontString != null)
							SetPropValue(c_propFont, EmbeddedFontCollection.BuildFont
								(_owner.EmbeddedFonts, fontString, null, null));
					}
				}
			}
		}

		/// <summary>
		/// Goes through the Parent setter so the parent's _childCount is raised.
		/// </summary>
		[XmlAttribute("Parent")]
		[C1Reference]
		private Style SerializeParent
		{
			get { return _parent; }
			set { Parent = value; }
		}

		[XmlAttribute("AmbientParent")]
		[C1Reference]
		private Style SerializeAmbientParent
		{
			get { return _ambientParent; }
			set { AmbientParent = value; }
		}

		/// <summary>
		/// Children are restored straight into the field, without the lazy creation of the Children
		/// getter.
		/// </summary>
		[XmlElement("Children")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		[C1CollectionSerialization(false, true)]
		private StyleCollection SerializeChildren
		{
			get { return _children; }
			set { _children = value; }
		}

		#endregion

		#region Props access

		/// <summary>
		/// Returns the raw stored value or null; no expressions, inheritance or defaults are
		/// involved.
		/// </summary>
		private object GetProp(int propKey)
		{
			var index = GetPropIndex(propKey);
			if (index != -1)
				return _values.Values[index];
			return null;
		}

		/// <summary>
		/// Creates the table on first use. Unlike SetPropValue, it leaves the flags and any stored
		/// Font untouched.
		/// </summary>
		private void SetProp(int propKey, object value)
		{
			if (_values == null)
				_values = new ValuesTable();
			_values.SetPropValue(propKey, value);
		}

		/// <summary>
		/// Derives a font sub-property from a Font stored on this style. It runs only after neither
		/// an own value nor an expression result was found. For example, a stored Font of Arial 12
		/// bold gives 12f for FontSize and true for FontBold; keys other than the six give null.
		/// </summary>
		private object GetFontPropValue(int propKey)
		{
			var index = GetPropIndex(c_propFont);
			if (index != -1)
			{
				var font = (Font)_values.Values[index];
				switch (propKey)
				{
					case c_propFontName:
						return font.Name;
					case c_propFontSize:
						return font.Size;
					case c_propFontBold:
						return ((font.Style & FontStyle.Bold) == FontStyle.Bold);
					case c_propFontItalic:
						return ((font.Style & FontStyle.Italic) == FontStyle.Italic);
					case c_propFontUnderline:
						return ((font.Style & FontStyle.Underline) == FontStyle.Underline);
					case c_propFontStrikeout:
						return ((font.Style & FontStyle.Strikeout) == FontStyle.Strikeout);
				}
			}
			return null;
		}

		/// <summary>
		/// Linear, case-insensitive search of descriptor names; for example, "textcolor" gives 29.
		/// Unknown names give -1.
		/// </summary>
		private int GetPropDescIndex(string propName)
		{
			for (var i = 0; i < s_PropDescs.Length; i++)
				if (String.Compare(s_PropDescs[i].Name, propName, true) == 0)
					return i;
			return -1;
		}

		#endregion

		#region Style methods

		/// <summary>
		/// Removes values that ResolveStyleProperties stored, together with both bits, then does
		/// the same for each child style. With clearDataBindingDependent false, values whose
		/// expression depended on data stay. For example, a TextColor that is calculated only is
		/// removed, while a calculated, data-dependent BackColor stays.
		/// </summary>
		internal void ClearCalculatedValues(bool clearDataBindingDependent)
		{
			for (var i = 0; i < 128; i++)
			{
				if (_calculatedValues.IsBitSet(i))
					if (clearDataBindingDependent || !_dataDependentValues.IsBitSet(i))
					{
						DeletePropValue(i);
						_calculatedValues.SetBit(i, false);
						_dataDependentValues.SetBit(i, false);
					}
			}

			// Only a children collection that has been created is walked.
			if (HasChildren)
			{
				foreach (var o in _children)
					((Style)o).ClearCalculatedValues(clearDataBindingDependent);
			}
		}

		/// <summary>
		/// -1 when there is no expression table or no expression for the key.
		/// </summary>
		internal int GetPropExprIndex(int propKey)
		{
			if (_exprs == null)
				return -1;

			return _exprs.GetPropIndex(propKey);
		}

		/// <summary>
		/// null when the key has no expression.
		/// </summary>
		internal string GetPropExpr(int propKey)
		{
			var index = GetPropExprIndex(propKey);
			if (index != -1)
				return _exprs.Values[index];
			return null;
		}

		/// <summary>
		/// A null or empty expression removes the key's expression; otherwise the expression is
		/// stored, creating the table on first use.
		/// </summary>
		internal void SetPropExpr(int propKey, string expr)
		{
			if (string.IsNullOrEmpty(expr))
			{
				if (_exprs != null)
					_exprs.DeletePropValue(propKey);
				return;
			}

			if (_exprs == null)
				_exprs = new ExprsTable();
			_exprs.SetPropValue(propKey, expr);
		}

		/// <summary>
		/// -1 when there is no value table or the key isn't stored.
		/// </summary>
		internal int GetPropIndex(int propKey)
		{
			if (_values == null)
				return -1;
			return _values.GetPropIndex(propKey);
		}

		/// <summary>
		/// Resolves a key from this style alone. An expression is evaluated on every call and not
		/// cached, and only when a context is given, the key has no stored value and its calculated
		/// bit is clear. A failed evaluation, an empty expression or a result ParseValue can't
		/// convert falls through to the value derived from a stored Font.
		/// </summary>
		internal object InternalGetPropValue(int propKey, IScriptContext context)
		{
			// check attributes
			var index = GetPropIndex(propKey);
			if (index != -1)
				return _values.Values[index];

			// check exprs
			if (context != null)
			{
				index = GetPropExprIndex(propKey);
				if (index != -1 && !_calculatedValues.IsBitSet(propKey))
				{
					var expr = _exprs.Values[index];
					object value;
					DependenciesEnum deps;
					if (!string.IsNullOrEmpty(expr) &&
						context.Document.ScriptEngine.Calculate(expr, context, out value, out deps))
					{
						// For example, a TextAngle expression returning the string "30" is
						// converted by ParseFloat to 30f and returned without being stored.
						value = ParseValue(context, value, s_PropDescs[propKey].Type);
						if (value != null)
							return value;
					}
				}
			}

			// check font
			return GetFontPropValue(propKey);
		}

		/// <summary>
		/// Overwrites both bits. SetPropValue(key, value) passes false for both, so a manual write
		/// clears a calculated mark.
		/// </summary>
		internal void SetPropFlags(int propKey, bool calculated, bool dataDependent)
		{
			_calculatedValues.SetBit(propKey, calculated);
			_dataDependentValues.SetBit(propKey, dataDependent);
		}

		/// <summary>
		/// Rebuilds the Font stored on this style so it reflects a changed sub-property. With no
		/// stored Font it does nothing, and GetFont composes the font from the sub-properties
		/// instead.
		/// </summary>
		private void UpdateFont(int propKey, object value)
		{
			var index = GetPropIndex(c_propFont);
			if (index == -1)
				return;

			var font = (Font)_values.Values[index];
			switch (propKey)
			{
				case c_propFontName:
					_values.SetPropValue(c_propFont, new Font((string)value, font.Size,
						font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont));
					break;
				case c_propFontSize:
					_values.SetPropValue(c_propFont, new Font(font.Name, (float)value,
						font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont));
					break;
				case c_propFontBold:
				case c_propFontItalic:
				case c_propFontUnderline:
				case c_propFontStrikeout:
					// For example, a Font of Arial 10 Regular with FontBold set to true gives
					// style Bold and a new Font(font, Bold); false clears the bit with &= ~.
					var fontStyle = (FontStyle)0;
					switch (propKey)
					{
						case c_propFontBold:
							fontStyle = FontStyle.Bold; break;
						case c_propFontItalic:
							fontStyle = FontStyle.Italic; break;
						case c_propFontUnderline:
							fontStyle = FontStyle.Underline; break;
						case c_propFontStrikeout:
							fontStyle = FontStyle.Strikeout; break;
					}
					var style = font.Style;
					if ((bool)value)
						style |= fontStyle;
					else
						style &= ~fontStyle;
					_values.SetPropValue(c_propFont, new Font(font, style));
					break;
			}
		}

		/// <summary>
		/// A null value removes the stored value but still records the flags. A BackgroundImage
		/// value updates one DictionaryImageLink per style: a string becomes its ItemName, and
		/// anything else is cast to Image. Font sub-properties are stored and then folded into any
		/// stored Font by UpdateFont.
		/// </summary>
		internal void SetPropValue(int propKey, object value, bool calculated, bool dataDependent)
		{
			if (value == null)
			{
				if (_values != null)
					_values.DeletePropValue(propKey);
			}
			else
			{
				if (_values == null)
					_values = new ValuesTable();

				switch (propKey)
				{
					case c_propBackgroundImage:
						DictionaryImageLink dil;
						var index = GetPropIndex(c_propBackgroundImage);
						if (index != -1)
							dil = (DictionaryImageLink)_values.Values[index];
						else
						{
							// The new link gets this style as owner and is stored before it is
							// filled in.
							dil = new DictionaryImageLink(this);
							_values.SetPropValue(propKey, dil);
						}
						if (value is string)
							dil.ItemName = (string)value;
						else
							dil.Image = (Image)value;
						break;
					case c_propFontName:
					case c_propFontSize:
					case c_propFontBold:
					case c_propFontItalic:
					case c_propFontUnderline:
					case c_propFontStrikeout:
						_values.SetPropValue(propKey, value);
						UpdateFont(propKey, value);
						break;
					default:
						_values.SetPropValue(propKey, value);
						break;
				}
			}

			// The flags are written last and in every branch, including the null delete.
			SetPropFlags(propKey, calculated, dataDependent);
		}

		internal void SetPropValue(int propKey, object value)
		{
			SetPropValue(propKey, value, false, false);
		}

		/// <summary>
		/// The shared descriptor default, regardless of what this style stores.
		/// </summary>
		internal object GetDefaultPropValue(int propKey)
		{
			return s_PropDescs[propKey].DefaultValue;
		}

		/// <summary>
		/// Falls back to the descriptor default, so keys with a non-null default never read as
		/// null. For keys with a null default, such as Brush or the borders, the result can still
		/// be null.
		/// </summary>
		internal object GetPropValue(int propKey, IScriptContext context)
		{
			var value = GetPropValueNoDef(propKey, context);
			if (value == null)
				value = s_PropDescs[propKey].DefaultValue;
			return value;
		}

		/// <summary>
		/// Order: own value, expression and font derivation, then the owner's GetProp, then the
		/// branch chosen by the Ambient flag. The ambient branch searches AmbientParent's chain,
		/// the owner's ambient value and the owner's ambient parent style; the other branch
		/// searches Parent's chain and the owner's non-ambient value. The last step of each branch
		/// returns its result even when null. For example, TextColor is ambient, so an unset
		/// TextColor comes from AmbientParent even when Parent sets one.
		/// </summary>
		internal object GetPropValueNoDef(int propKey, IScriptContext context)
		{
			// check own props
			var value = InternalGetPropValue(propKey, context);
			if (value != null)
				return value;

			// check owner's props
			if (_owner != null)
			{
				value = _owner.GetProp(propKey, context);
				if (value != null)
					return value;
			}

			Style p;
			if (s_PropDescs[propKey].Ambient)
			{
				// check ambient parent's value
				p = AmbientParent;
				if (p != null)
				{
					value = p.GetPropValueNoDef(propKey, context);
					if (value != null)
						return value;
				}

				// check owner's ambient props
				if (_owner != null)
				{
					value = _owner.GetAmbientPropValue(propKey, context);
					if (value != null)
						return value;

					// check owners' ambient parent's props
					var owner = _owner.AmbientParent;
					if (owner != null && owner.HasStyle)
						return owner.Style.GetPropValueNoDef(propKey, context);
				}
			}
			else
			{
				// check parent's value
				p = Parent;
				if (p != null)
				{
					value = p.GetPropValueNoDef(propKey, context);
					if (value != null)
						return value;
				}

				// check owner's non-ambient props
				if (_owner != null)
				{
					return _owner.GetNonAmbientPropValue(propKey, context);
				}
			}
			return null;
		}

		/// <summary>
		/// Same search without any owner lookups: only this style and its parent chain are
		/// consulted.
		/// </summary>
		internal object GetPropValueNoDefTable(int propKey, IScriptContext context)
		{
			// check own props
			var value = InternalGetPropValue(propKey, context);
			if (value != null)
				return value;

			Style p;
			if (s_PropDescs[propKey].Ambient)
			{
				// check ambient parent's value
				p = AmbientParent;
				if (p != null)
				{
					value = p.GetPropValueNoDefTable(propKey, context);
					if (value != null)
						return value;
				}
			}
			else
			{
				// check parent's value
				p = Parent;
				if (p != null)
				{
					value = p.GetPropValueNoDefTable(propKey, context);
					if (value != null)
						return value;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes only the stored value; flags and any expression stay. With a context and a clear
		/// calculated bit, the expression then takes over on reads.
		/// </summary>
		internal void DeletePropValue(int propKey)
		{
			if (_values != null)
				_values.DeletePropValue(propKey);
		}

		/// <summary>
		/// True when the resolved fill color is not empty by Utils.IsColorEmpty, or when a fill
		/// brush resolves.
		/// </summary>
		internal bool IsHasShapeFill(IScriptContext context)
		{
			if (!Utils.IsColorEmpty(GetShapeFillColor(context)))
				return true;

			if (GetShapeFillBrush(context) != null)
				return true;

			return false;
		}

		/// <summary>
		/// Grid line defaults are all null, so only a set or inherited line makes this true.
		/// </summary>
		internal bool IsHasGridLines(IScriptContext context)
		{
			return GetPropValue(c_propGridLineLeft, context) != null ||
				GetPropValue(c_propGridLineVert, context) != null ||
				GetPropValue(c_propGridLineRight, context) != null ||
				GetPropValue(c_propGridLineTop, context) != null ||
				GetPropValue(c_propGridLineHorz, context) != null ||
				GetPropValue(c_propGridLineBottom, context) != null;
		}

		internal bool IsHasBorders(IScriptContext context)
		{
			return GetPropValue(c_propBorderLeft, context) != null ||
				GetPropValue(c_propBorderTop, context) != null ||
				GetPropValue(c_propBorderRight, context) != null ||
				GetPropValue(c_propBorderBottom, context) != null;
		}

		/// <summary>
		/// BackColor defaults to Color.Empty, so a style with nothing set counts as having a
		/// background only through a brush or an image.
		/// </summary>
		internal bool IsHasBackground(IScriptContext context)
		{
			return !Utils.IsColorEmpty((Color)GetPropValue(c_propBackColor, context)) ||
				// check brush
				GetPropValue(c_propBrush, context) != null ||
				GetPropValue(c_propBackgroundImage, context) != null;
		}

		/// <summary>
		/// The default transparency is 100, so shadows stay hidden until a lower value is set. For
		/// example, transparency 50 with size 100 is visible, while size 0 is not.
		/// </summary>
		internal bool IsShadowVisible(IScriptContext context)
		{
			// check transparency
			if ((float)GetPropValue(c_propShadowTransparency, context) >= 100F)
				return false;

			// check size
			if ((float)GetPropValue(c_propShadowSize, context) <= 0F)
				return false;

			return true;
		}

		/// <summary>
		/// Both radii must be non-empty; the getters substitute LengthAbs.Predefined.Empty for
		/// unset radii.
		/// </summary>
		internal bool IsBorderRound(IScriptContext context)
		{
			// check radiusX
			var radiusX = (LengthAbs)GetBorderRadiusX(context);
			if (radiusX.IsEmpty)
				return false;

			// check radiusY
			var radiusY = (LengthAbs)GetBorderRadiusY(context);
			if (radiusY.IsEmpty)
				return false;

			return true;
		}

		/// <summary>
		/// Ignores children and references from other styles, unlike ShouldSerialize.
		/// </summary>
		internal bool IsEmpty()
		{
			if ((_values == null || _values.IsEmpty()) &&
				(_exprs == null || _exprs.IsEmpty()) &&
				_parent == null && _ambientParent == null)
				return true;
			return false;
		}

		/// <summary>
		/// Also keeps a style that other styles reference (_childCount above zero) or that has a
		/// children collection.
		/// </summary>
		internal bool ShouldSerialize()
		{
			if ((_values == null || _values.IsEmpty()) &&
				(_exprs == null || _exprs.IsEmpty()) &&
				_parent == null && _ambientParent == null &&
				_childCount <= 0 && !HasChildren)
				return false;
			return true;
		}

		/// <summary>
		/// The same LineDef instance is stored on all four sides.
		/// </summary>
		internal void SetAllBorders(LineDef border)
		{
			SetPropValue(c_propBorderLeft, border);
			SetPropValue(c_propBorderTop, border);
			SetPropValue(c_propBorderRight, border);
			SetPropValue(c_propBorderBottom, border);
		}

		#endregion

		#region IDictionaryItemLinkOwner

		Dictionary IDictionaryItemLinkOwner.Dictionary
		{
			// Needs an owner; image links of this style resolve their dictionary through it.
			get { return _owner.Dictionary; }
		}

		#endregion

		#region IC1NativeSerializable interface

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			// The interface methods forward to the virtual NS_ methods, so derived styles can
			// extend both directions.
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		#endregion

		#region Build methods

		/// <summary>
		/// Tries the value's own converter first (ConvertTo the target), then the target type's
		/// converter (ConvertFrom the value). Any exception becomes null, which callers treat as
		/// not convertible.
		/// </summary>
		private static object ParseWithTypeConverter(IScriptContext context, object obj, Type type)
		{
			try
			{
				var conv = TypeDescriptor.GetConverter(obj);
				if (conv != null && conv.CanConvertTo(type))
					return conv.ConvertTo(obj, type);

				conv = TypeDescriptor.GetConverter(type);
				if (conv != null && conv.CanConvertFrom(obj.GetType()))
					return conv.ConvertFrom(obj);
			}
			catch
			{
				return null;
			}

			return null;
		}

		/// <summary>
		/// Numbers are cast. Strings try the current culture, then the invariant culture with
		/// NumberStyles.Any. Anything else goes to the type converters. For example, "12" gives
		/// 12f.
		/// </summary>
		private static object ParseFloat(IScriptContext context, object obj)
		{
			// numbers
			if (Utils.IsNumber(obj))
				return (float)Utils.AsNumber(obj);

			// strings
			var strObj = obj as string;
			if (strObj != null)
			{
				// current culture
				float ret;
				if (float.TryParse(strObj, out ret))
					return ret;

				// invariant culture
				if (float.TryParse(strObj, System.Globalization.NumberStyles.Any,
					System.Globalization.CultureInfo.InvariantCulture, out ret))
					return ret;
			}

			// type converter
			return ParseWithTypeConverter(context, obj, typeof(float));
		}

		/// <summary>
		/// Same order as ParseFloat, for int; a number is converted with an explicit cast.
		/// </summary>
		private static object ParseInt(IScriptContext context, object obj)
		{
			// numbers
			if (Utils.IsNumber(obj))
				return (int)Utils.AsNumber(obj);

			// strings
			var strObj = obj as string;
			if (strObj != null)
			{
				// current culture
				int ret;
				if (int.TryParse(strObj, out ret))
					return ret;

				// invariant culture
				if (int.TryParse(strObj, System.Globalization.NumberStyles.Any,
					System.Globalization.CultureInfo.InvariantCulture, out ret))
					return ret;
			}

			// type converter
			return ParseWithTypeConverter(context, obj, typeof(int));
		}

		/// <summary>
		/// Nonzero numbers give true. Strings go to BooleanConverter, so "True" or "false" parse,
		/// and other text ends as null.
		/// </summary>
		private static object ParseBool(IScriptContext context, object obj)
		{
			// numbers
			if (Utils.IsNumber(obj))
				return (int)Utils.AsNumber(obj) != 0;

			// type converter
			return ParseWithTypeConverter(context, obj, typeof(bool));
		}

		/// <summary>
		/// Plain numbers use the document's DefaultUnit; for example, 5 with millimetres as the
		/// default gives 5 mm. Strings are parsed with that unit preset as the fallback unit. The
		/// context must carry a document.
		/// </summary>
		private static object ParseLengthAbs(IScriptContext context, object obj)
		{
			// numbers
			if (Utils.IsNumber(obj))
			{
				return new LengthAbs(Utils.AsNumber(obj), context.Document.DefaultUnit);
			}

			// strings
			var strObj = obj as string;
			if (strObj != null)
			{
				double size = 0;
				var unitType = context.Document.DefaultUnit;
				if (LengthBase.ParseLengthAbs(strObj, false, ref size, ref unitType))
				{
					return new LengthAbs(size, unitType);
				}
			}

			// type converter
			return ParseWithTypeConverter(context, obj, typeof(LengthAbs));
		}

		/// <summary>
		/// Strings go through LengthBase.Parse, which can return a non-absolute length. Numbers
		/// still become absolute lengths in the default unit.
		/// </summary>
		private static object ParseLengthBase(IScriptContext context, object obj)
		{
			// numbers
			if (Utils.IsNumber(obj))
			{
				return new LengthAbs(Utils.AsNumber(obj), context.Document.DefaultUnit);
			}

			// strings
			var strObj = obj as string;
			if (strObj != null)
			{
				var length = LengthBase.Parse(strObj, false);
				if (length != null)
					return length;
			}

			// type converter
			return ParseWithTypeConverter(context, obj, typeof(LengthBase));
		}

		/// <summary>
		/// Case-insensitive name match; for example, "left" gives AlignHorzEnum.Left. A failed
		/// Enum.Parse falls back to the converters.
		/// </summary>
		private static object ParseEnum(IScriptContext context, object obj, Type type)
		{
			// strings
			var strObj = obj as string;
			if (strObj != null)
			{
				try
				{
					return Enum.Parse(type, strObj, true);
				}
				catch
				{
				}
			}

			// type converter
			return ParseWithTypeConverter(context, obj, type);
		}

		/// <summary>
		/// Order: null stays null, a value of the same or an assignable type passes through, then
		/// the type-specific parsers run, then the converters. A DictionaryImageLink target accepts
		/// only a string or an Image unchanged, which SetPropValue then stores into the link.
		/// </summary>
		private static object ParseValue(IScriptContext context, object obj, Type type)
		{
			if (obj == null)
				return null;
			var objType = obj.GetType();

			// check equality
			if (objType == type)
				return obj;

			// check adaptation
			if (type.IsAssignableFrom(objType))
				return obj;

			// parse weak-typed values
			if (type == typeof(DictionaryImageLink))
			{
				if (!(obj is string) && !(obj is Image))
					return null;
				return obj;
			}

			// numeric objects
			if (type == typeof(float))
				return ParseFloat(context, obj);
			if (type == typeof(int))
				return ParseInt(context, obj);

			// bool
			if (type == typeof(bool))
				return ParseBool(context, obj);

			// lengths
			if (type == typeof(LengthAbs))
				return ParseLengthAbs(context, obj);
			if (type == typeof(LengthBase))
				return ParseLengthBase(context, obj);

			// enumerations
			if (type.IsEnum)
				return ParseEnum(context, obj, type);

			// type converter
			return ParseWithTypeConverter(context, obj, type);
		}

		#endregion

		#region Resolving exprs

		/// <summary>
		/// Evaluates source's expressions and stores the results in dest, marked calculated, with
		/// the data-dependent bit taken from the returned dependencies. Keys already stored in dest
		/// are skipped, so repeated calls don't re-evaluate until ClearCalculatedValues removes
		/// them. A failed or null evaluation is skipped silently; a result that won't convert adds
		/// a scripting warning to the document.
		/// </summary>
		internal static void ResolveStyleProperties(IScriptContext context,
			Style source, Style dest)
		{
			if (source == null || source._exprs == null || source._exprs.IsEmpty())
				return;

			for (int i = 0; i < source._exprs.Keys.Length; i++)
				if (dest.GetPropIndex(source._exprs.Keys[i]) == -1)
				{
					string expr = source._exprs.Values[i];

					object value;
					DependenciesEnum deps;
					if (context.Document.ScriptEngine.Calculate(expr, context, out value, out deps))
					{
						if (value != null)
						{
							var origValue = value;
							value = ParseValue(context, value, s_PropDescs[source._exprs.Keys[i]].Type);
							// For example, a FontSize expression yielding 12 gives 12f through
							// ParseFloat, and SetPropValue stores it and rewrites any stored Font.
							if (value != null)
								dest.SetPropValue(source._exprs.Keys[i], value, true,
									(deps & DependenciesEnum.DependsOnData) != 0);
							else
								context.Document.AddWarning(GenerateErrorEnum.Scripting, context as IDocumentLocation,
									string.Format(Strings.Style.Errors.InvalidExprValue, origValue, origValue.GetType(),
									s_PropDescs[source._exprs.Keys[i]].Name, s_PropDescs[source._exprs.Keys[i]].Type));
						}
					}
				}

			// perform recursive style transform for child styles
			if (source.HasChildren && source == dest) // if the dest isnt the source then it was already checked before
				for (int i = 0; i < source.Children.Count; i++)
					ResolveStyleProperties(context, source.Children[(int)i], source.Children[(int)i]); // the source and the dest are the same
		}


		#endregion

		internal int ChildCount
		{
			// Number of styles that currently name this one as Parent or AmbientParent.
			get { return _childCount; }
		}

		/// <summary>
		/// Clears object.
		/// </summary>
		public void Clear()
		{
			// The fields are assigned directly, bypassing the Parent and AmbientParent setters;
			// children and owner are kept.
			_parent = null;
			_ambientParent = null;
			_calculatedValues.Clear();
			_dataDependentValues.Clear();
			_values = null;
			_exprs = null;
			_childCount = 0;
		}

		/// <summary>
		/// Properly clones the source style setting the source style as Parent and AmbientParent
		/// and resets calculated flags.
		/// </summary>
		/// <param name="source">The style to be cloned.</param>
		public void AssignNonInheritedFrom(Style source)
		{
			// parents
			Parent = source._parent;
			AmbientParent = source._ambientParent;

			// clone values
			if (source._values != null && source._values.Count > 0)
			{
				if (_values == null)
					_values = new ValuesTable();

				var keys = new System.Collections.Generic.List<int>();
				var values = new System.Collections.Generic.List<object>();
				// The table flags are copied as they are, together with the keys.
				_values.Flags = source._values.Flags;
				if (source._values.Keys != null)
					for (var i = 0; i < source._values.Keys.Length; i++)
					{
						keys.Add(source._values.Keys[i]);
						if (source._values.Keys[i] == c_propBackgroundImage)
						{
							// assign background image by value, not by reference
							var dil = new DictionaryImageLink(this);
							dil.AssignFrom((DictionaryImageLink)source._values.Values[i]);
							values.Add(dil);
						}
						else
							values.Add(source._values.Values[i]);
					}
				_values.Keys = keys.ToArray();
				_values.Values = values.ToArray();
			}
			else
				_values = null;

			// clone exprs
			if (source._exprs != null && source._exprs.Count > 0)
			{
				if (_exprs == null)
					_exprs = new ExprsTable();
				_exprs.Flags = source._exprs.Flags;
				// The expression arrays are cloned, so later edits to either style don't affect
				// the other.
				_exprs.Keys = (int[])source._exprs.Keys.Clone();
				_exprs.Values = (string[])source._exprs.Values.Clone();
			}
			else
				_exprs = null;
		}

		/// <summary>
		/// Indicates whether the style has expressions assigned to its properties.
		/// </summary>
		public bool HasExprs
		{
			get { return _exprs != null && !_exprs.IsEmpty(); }
		}

		#region Links

		/// <summary>
		/// Gets the owner of this <see cref="Style"/>.
		/// </summary>
		public IStyleOwner Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Gets or sets the parent of this style.
		/// </summary>
		public Style Parent
		{
			// The old target loses one reference and the new one gains one; assigning the same
			// style nets zero.
			get { return _parent; }
			set
			{
				if (_parent != null)
					_parent._childCount--;

				_parent = value;

				if (_parent != null)
					_parent._childCount++;
			}
		}

		/// <summary>
		/// Writeonly. Sets the <see cref="Parent"/> and <see cref="AmbientParent"/> to the same specified value.
		/// </summary>
		public Style Parents
		{
			set
			{
				// Sets both slots through their setters, so the target is counted twice.
				Parent = value;
				AmbientParent = value;
			}
		}

		/// <summary>
		/// Gets the children of this style.
		/// </summary>
		public StyleCollection Children
		{
			get
			{
				// Reading Children creates an empty collection, after which HasChildren is true
				// and ShouldSerialize keeps the style.
				if (_children == null)
					_children = new StyleCollection(this);
				return _children;
			}
		}

		/// <summary>
		/// Indicates whether the style has any children.
		/// </summary>
		public bool HasChildren
		{
			get { return _children != null; }
		}

		/// <summary>
		/// Gets or sets the ambient parent of this style.
		/// </summary>
		public Style AmbientParent
		{
			get { return _ambientParent; }
			set
			{
				if (_ambientParent != null)
					_ambientParent._childCount--;

				_ambientParent = value;

				if (_ambientParent != null)
					_ambientParent._childCount++;
			}
		}

		#endregion

		#region Style props

		/// <summary>
		/// Gets or sets the background image.
		/// </summary>
		public Image BackgroundImage
		{
			get
			{
				// Resolved without a context, so no expression is evaluated; the link returned may
				// come from a parent.
				var dil = (DictionaryImageLink)GetPropValue(c_propBackgroundImage, null);
				if (dil != null)
					return dil.Image;
				return null;
			}

			// A null value deletes the link. An Image updates or creates this style's own link.
			set { SetPropValue(c_propBackgroundImage, value); }
		}

		/// <summary>
		/// Gets or sets the name of the background image.
		/// </summary>
		public string BackgroundImageName
		{
			get
			{
				var dil = (DictionaryImageLink)GetPropValue(c_propBackgroundImage, null);
				if (dil != null)
					return dil.ItemName;
				return null;
			}
			// A name string sets the link's ItemName and leaves the link object in place.
			set { SetPropValue(c_propBackgroundImage, value); }
		}

		/// <summary>
		/// Resets the background image.
		/// </summary>
		public void ResetBackgroundImage()
		{
			DeletePropValue(c_propBackgroundImage);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasBackgroundImage
		{
			// The Has... properties check only this style's own table, not parents or expressions.
			get { return GetPropIndex(c_propBackgroundImage) >= 0; }
		}

		/// <summary>
		/// Gets or sets the value of the brush used to draw text.
		/// </summary>
		public Brush Brush
		{
			// Public getters pass a null context, so expressions are not evaluated; with a null
			// default the result can be null.
			get { return (Brush)GetPropValue(c_propBrush, null); }
			set { SetPropValue(c_propBrush, value); }
		}

		/// <summary>
		/// Resets the brush.
		/// </summary>
		public void ResetBrush()
		{
			DeletePropValue(c_propBrush);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasBrush
		{
			// True only when a brush is stored on this style itself.
			get { return GetPropIndex(c_propBrush) >= 0; }
		}

		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		public Color TextColor
		{
			// Unboxes the resolved color; the Black default means there is always a value.
			get { return (Color)GetPropValue(c_propTextColor, null); }
			set { SetPropValue(c_propTextColor, value); }
		}

		/// <summary>
		/// Resets the text color.
		/// </summary>
		public void ResetTextColor()
		{
			DeletePropValue(c_propTextColor);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasTextColor
		{
			get { return GetPropIndex(c_propTextColor) >= 0; }
		}

		/// <summary>
		/// Gets or sets the text angle.
		/// </summary>
		public float TextAngle
		{
			// Defaults to 0 and is ambient, so an unset angle comes from the ambient chain.
			get { return (float)GetPropValue(c_propTextAngle, null); }
			set { SetPropValue(c_propTextAngle, value); }
		}

		/// <summary>
		/// Resets the text angle.
		/// </summary>
		public void ResetTextAngle()
		{
			DeletePropValue(c_propTextAngle);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasTextAngle
		{
			get { return GetPropIndex(c_propTextAngle) >= 0; }
		}

		/// <summary>
		/// Gets or sets the type of horizontal text alignment.
		/// </summary>
		public AlignHorzEnum TextAlignHorz
		{
			get { return (AlignHorzEnum)GetPropValue(c_propTextAlignHorz, null); }
			set { SetPropValue(c_propTextAlignHorz, value); }
		}

		/// <summary>
		/// Resets the horizontal text alignment.
		/// </summary>
		public void ResetTextAlignHorz()
		{
			DeletePropValue(c_propTextAlignHorz);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasTextAlignHorz
		{
			get { return GetPropIndex(c_propTextAlignHorz) >= 0; }
		}

		/// <summary>
		/// Gets or sets the type of vertical text alignment.
		/// </summary>
		public AlignVertEnum TextAlignVert
		{
			get { return (AlignVertEnum)GetPropValue(c_propTextAlignVert, null); }
			set { SetPropValue(c_propTextAlignVert, value); }
		}

		/// <summary>
		/// Resets the vertical text alignment.
		/// </summary>
		public void ResetTextAlignVert()
		{
			DeletePropValue(c_propTextAlignVert);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasTextAlignVert
		{
			get { return GetPropIndex(c_propTextAlignVert) >= 0; }
		}

		/// <summary>
		/// Gets or sets the line spacing for 'normal spacing'.
		/// </summary>
		public float LineSpacing
		{
			// Defaults to 100.
			get { return (float)GetPropValue(c_propLineSpacing, null); }
			set { SetPropValue(c_propLineSpacing, value); }
		}

		/// <summary>
		/// Resets the line spacing.
		/// </summary>
		public void ResetLineSpacing()
		{
			DeletePropValue(c_propLineSpacing);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasLineSpacing
		{
			get { return GetPropIndex(c_propLineSpacing) >= 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to wrap words.
		/// </summary>
		public bool WordWrap
		{
			// Defaults to true and is ambient.
			get { return (bool)GetPropValue(c_propWordWrap, null); }
			set { SetPropValue(c_propWordWrap, value); }
		}

		/// <summary>
		/// Resets the WordWrap.
		/// </summary>
		public void ResetWordWrap()
		{
			DeletePropValue(c_propWordWrap);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasWordWrap
		{
			get { return GetPropIndex(c_propWordWrap) >= 0; }
		}

		/// <summary>
		/// Gets or sets the text position.
		/// </summary>
		public TextPositionEnum TextPosition
		{
			// TextPosition is not ambient, so it inherits through Parent and defaults to Normal.
			get { return (TextPositionEnum)GetPropValue(c_propTextPosition, null); }
			set { SetPropValue(c_propTextPosition, value); }
		}

		/// <summary>
		/// Resets the text position.
		/// </summary>
		public void ResetTextPosition()
		{
			DeletePropValue(c_propTextPosition);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasTextPosition
		{
			get { return GetPropIndex(c_propTextPosition) >= 0; }
		}

		/// <summary>
		/// Gets the attributes of a hyperlink.
		/// </summary>
		public C1HyperlinkAttrs HyperlinkAttrs
		{
			// Defaults to C1HyperlinkTextAttrs.NormalDefault and is ambient.
			get { return (C1HyperlinkAttrs)GetPropValue(c_propHyperlinkAttrs, null); }
			set { SetPropValue(c_propHyperlinkAttrs, value); }
		}

		/// <summary>
		/// Resets the HyperlinkAttrs.
		/// </summary>
		public void ResetHyperlinkAttrs()
		{
			DeletePropValue(c_propHyperlinkAttrs);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasHyperlinkAttrs
		{
			get { return GetPropIndex(c_propHyperlinkAttrs) >= 0; }
		}

		/// <summary>
		/// Gets the attributes of a visited hyperlink.
		/// </summary>
		public C1HyperlinkAttrs VisitedHyperlinkAttrs
		{
			get { return (C1HyperlinkAttrs)GetPropValue(c_propVisitedHyperlinkAttrs, null); }
			set { SetPropValue(c_propVisitedHyperlinkAttrs, value); }
		}

		/// <summary>
		/// Resets the VisitedHyperlinkAttrs.
		/// </summary>
		public void ResetVisitedHyperlinkAttrs()
		{
			DeletePropValue(c_propVisitedHyperlinkAttrs);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasVisitedHyperlinkAttrs
		{
			get { return GetPropIndex(c_propVisitedHyperlinkAttrs) >= 0; }
		}

		/// <summary>
		/// Gets the attributes of a hover hyperlink.
		/// </summary>
		public C1HyperlinkAttrs HoverHyperlinkAttrs
		{
			get { return (C1HyperlinkAttrs)GetPropValue(c_propHoverHyperlinkAttrs, null); }
			set { SetPropValue(c_propHoverHyperlinkAttrs, value); }
		}

		/// <summary>
		/// Resets the HoverHyperlinkAttrs.
		/// </summary>
		public void ResetHoverHyperlinkAttrs()
		{
			DeletePropValue(c_propHoverHyperlinkAttrs);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasHoverHyperlinkAttrs
		{
			get { return GetPropIndex(c_propHoverHyperlinkAttrs) >= 0; }
		}

		/// <summary>
		/// Gets the attributes of a active hyperlink.
		/// </summary>
		public C1HyperlinkAttrs ActiveHyperlinkAttrs
		{
			// The active attributes have a null default, so this getter can return null.
			get { return (C1HyperlinkAttrs)GetPropValue(c_propActiveHyperlinkAttrs, null); }
			set { SetPropValue(c_propActiveHyperlinkAttrs, value); }
		}

		/// <summary>
		/// Resets the ActiveHyperlinkAttrs.
		/// </summary>
		public void ResetActiveHyperlinkAttrs()
		{
			DeletePropValue(c_propActiveHyperlinkAttrs);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasActiveHyperlinkAttrs
		{
			get { return GetPropIndex(c_propActiveHyperlinkAttrs) >= 0; }
		}

		/// <summary>
		/// Gets or sets whether to treat the last line of the section as the end of the paragraph. This property is ignored unless the TextAlignHorz property is set to Justify.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use JustifyLastLine instead.")]
		public bool TreatLastLineNotEndOfParagraph
		{
			// Shares key 38 with JustifyLastLine.
			get { return (bool)GetPropValue(c_propTreatLastLineNotEndOfParagraph, null); }
			set { SetPropValue(c_propTreatLastLineNotEndOfParagraph, value); }
		}

		/// <summary>
		/// Gets or sets whether to treat each wrapped line as the end of a paragraph. This property is ignored unless the TextAlignHorz property is set to Justify.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use JustifyEndOfLines instead.")]
		public bool EolIsEndOfParagraph
		{
			// Shares key 39 with JustifyEndOfLines, which reads it inverted.
			get { return (bool)GetPropValue(c_propEolIsEndOfParagraph, null); }
			set { SetPropValue(c_propEolIsEndOfParagraph, value); }
		}

		/// <summary>
		/// Gets or sets whether to measure trailing spaces.
		/// </summary>
		public bool MeasureTrailingSpaces
		{
			// Defaults to false and is ambient.
			get { return (bool)GetPropValue(c_propMeasureTrailingSpaces, null); }
			set { SetPropValue(c_propMeasureTrailingSpaces, value); }
		}

		/// <summary>
		/// Resets the MeasureTrailingSpaces.
		/// </summary>
		public void ResetMeasureTrailingSpaces()
		{
			DeletePropValue(c_propMeasureTrailingSpaces);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasMeasureTrailingSpaces
		{
			get { return GetPropIndex(c_propMeasureTrailingSpaces) >= 0; }
		}

		#region Style prop collections

		/// <summary>
		/// Gets the padding values for all sides at once.
		/// </summary>
		public IOffsets Padding
		{
			// The getter returns a live view over four keys, not a copy. The setter copies the
			// four sides' values and expressions from another IOffsets, and null expressions
			// remove existing ones.
			get { return new OffsetsTemp(this, c_propPaddingLeft, c_propPaddingTop, c_propPaddingRight, c_propPaddingBottom); }
			set
			{
				SetPropValue(c_propPaddingLeft, value.Left.AsUnit);
				SetPropValue(c_propPaddingTop, value.Top.AsUnit);
				SetPropValue(c_propPaddingRight, value.Right.AsUnit);
				SetPropValue(c_propPaddingBottom, value.Bottom.AsUnit);

				SetPropExpr(c_propPaddingLeft, value.LeftExpr);
				SetPropExpr(c_propPaddingTop, value.TopExpr);
				SetPropExpr(c_propPaddingRight, value.RightExpr);
				SetPropExpr(c_propPaddingBottom, value.BottomExpr);
			}
		}

		/// <summary>
		/// Gets the spacing values for all sides at once.
		/// </summary>
		public IOffsets Spacing
		{
			get { return new OffsetsTemp(this, c_propSpacingLeft, c_propSpacingTop, c_propSpacingRight, c_propSpacingBottom); }
			set
			{
				SetPropValue(c_propSpacingLeft, value.Left.AsUnit);
				SetPropValue(c_propSpacingTop, value.Top.AsUnit);
				SetPropValue(c_propSpacingRight, value.Right.AsUnit);
				SetPropValue(c_propSpacingBottom, value.Bottom.AsUnit);

				SetPropExpr(c_propSpacingLeft, value.LeftExpr);
				SetPropExpr(c_propSpacingTop, value.TopExpr);
				SetPropExpr(c_propSpacingRight, value.RightExpr);
				SetPropExpr(c_propSpacingBottom, value.BottomExpr);
			}
		}

		/// <summary>
		/// Gets the border values for all sides at once.
		/// </summary>
		public IBorders Borders
		{
			// Copies sides, radii and expressions; radii are written here without the
			// absolute-unit check that BordersTemp applies.
			get { return new BordersTemp(this, c_propBorderLeft, c_propBorderTop, c_propBorderRight, c_propBorderBottom, c_propBorderRadiusX, c_propBorderRadiusY); }
			set
			{
				SetPropValue(c_propBorderLeft, value.Left);
				SetPropValue(c_propBorderTop, value.Top);
				SetPropValue(c_propBorderRight, value.Right);
				SetPropValue(c_propBorderBottom, value.Bottom);

				SetPropValue(c_propBorderRadiusX, value.RadiusX.AsUnit);
				SetPropValue(c_propBorderRadiusY, value.RadiusY.AsUnit);

				SetPropExpr(c_propBorderLeft, value.LeftExpr);
				SetPropExpr(c_propBorderTop, value.TopExpr);
				SetPropExpr(c_propBorderRight, value.RightExpr);
				SetPropExpr(c_propBorderBottom, value.BottomExpr);

				SetPropExpr(c_propBorderRadiusX, value.RadiusXExpr);
				SetPropExpr(c_propBorderRadiusY, value.RadiusYExpr);
			}
		}

		/// <summary>
		/// Gets the shadow values for all sides at once.
		/// </summary>
		public IShadow Shadow
		{
			get { return new ShadowTemp(this, c_propShadowTransparency, c_propShadowSize, c_propShadowDistance, c_propShadowAngle, c_propShadowColor); }
			set
			{
				// Written without the 0 to 100 transparency check that ShadowTemp applies.
				SetPropValue(c_propShadowTransparency, value.Transparency);
				SetPropValue(c_propShadowSize, value.Size);
				SetPropValue(c_propShadowDistance, value.Distance.AsUnit);
				SetPropValue(c_propShadowAngle, value.Angle);
				SetPropValue(c_propShadowColor, value.Color);

				SetPropExpr(c_propShadowTransparency, value.TransparencyExpr);
				SetPropExpr(c_propShadowSize, value.SizeExpr);
				SetPropExpr(c_propShadowDistance, value.DistanceExpr);
				SetPropExpr(c_propShadowAngle, value.AngleExpr);
				SetPropExpr(c_propShadowColor, value.ColorExpr);
			}
		}

		/// <summary>
		/// Gets the grid lines values for all sides at once.
		/// </summary>
		public IGridLines GridLines
		{
			get { return new GridLinesTemp(this, c_propGridLineLeft, c_propGridLineTop, c_propGridLineRight, c_propGridLineBottom, c_propGridLineVert, c_propGridLineHorz); }
			set
			{
				SetPropValue(c_propGridLineLeft, value.Left);
				SetPropValue(c_propGridLineTop, value.Top);
				SetPropValue(c_propGridLineRight, value.Right);
				SetPropValue(c_propGridLineBottom, value.Bottom);
				SetPropValue(c_propGridLineVert, value.Vert);
				SetPropValue(c_propGridLineHorz, value.Horz);

				SetPropExpr(c_propGridLineLeft, value.LeftExpr);
				SetPropExpr(c_propGridLineTop, value.TopExpr);
				SetPropExpr(c_propGridLineRight, value.RightExpr);
				SetPropExpr(c_propGridLineBottom, value.BottomExpr);
				SetPropExpr(c_propGridLineVert, value.VertExpr);
				SetPropExpr(c_propGridLineHorz, value.HorzExpr);
			}
		}

		/// <summary>
		/// Gets the image aligning for all sides at once.
		/// </summary>
		public IImageAlign ImageAlign
		{
			// The same ImageAlignTemp class serves ImageAlign and BackgroundImageAlign; only the
			// keys differ.
			get { return new ImageAlignTemp(this, c_propImageAlignAlignHorz, c_propImageAlignAlignVert, c_propImageAlignKeepAspectRatio, c_propImageAlignStretchHorz, c_propImageAlignStretchVert, c_propImageAlignTileHorz, c_propImageAlignTileVert); }
			set
			{
				SetPropValue(c_propImageAlignAlignHorz, value.AlignHorz);
				SetPropValue(c_propImageAlignAlignVert, value.AlignVert);
				SetPropValue(c_propImageAlignKeepAspectRatio, value.KeepAspectRatio);
				SetPropValue(c_propImageAlignStretchHorz, value.StretchHorz);
				SetPropValue(c_propImageAlignStretchVert, value.StretchVert);
				SetPropValue(c_propImageAlignTileHorz, value.TileHorz);
				SetPropValue(c_propImageAlignTileVert, value.TileVert);

				SetPropExpr(c_propImageAlignAlignHorz, value.AlignHorzExpr);
				SetPropExpr(c_propImageAlignAlignVert, value.AlignVertExpr);
				SetPropExpr(c_propImageAlignKeepAspectRatio, value.KeepAspectRatioExpr);
				SetPropExpr(c_propImageAlignStretchHorz, value.StretchHorzExpr);
				SetPropExpr(c_propImageAlignStretchVert, value.StretchVertExpr);
				SetPropExpr(c_propImageAlignTileHorz, value.TileHorzExpr);
				SetPropExpr(c_propImageAlignTileVert, value.TileVertExpr);
			}
		}

		/// <summary>
		/// Gets the background image alignment for all sides at once.
		/// </summary>
		public IImageAlign BackgroundImageAlign
		{
			get { return new ImageAlignTemp(this, c_propBackgroundImageAlignAlignHorz, c_propBackgroundImageAlignAlignVert, c_propBackgroundImageAlignKeepAspectRatio, c_propBackgroundImageAlignStretchHorz, c_propBackgroundImageAlignStretchVert, c_propBackgroundImageAlignTileHorz, c_propBackgroundImageAlignTileVert); }
			set
			{
				SetPropValue(c_propBackgroundImageAlignAlignHorz, value.AlignHorz);
				SetPropValue(c_propBackgroundImageAlignAlignVert, value.AlignVert);
				SetPropValue(c_propBackgroundImageAlignKeepAspectRatio, value.KeepAspectRatio);
				SetPropValue(c_propBackgroundImageAlignStretchHorz, value.StretchHorz);
				SetPropValue(c_propBackgroundImageAlignStretchVert, value.StretchVert);
				SetPropValue(c_propBackgroundImageAlignTileHorz, value.TileHorz);
				SetPropValue(c_propBackgroundImageAlignTileVert, value.TileVert);

				SetPropExpr(c_propBackgroundImageAlignAlignHorz, value.AlignHorzExpr);
				SetPropExpr(c_propBackgroundImageAlignAlignVert, value.AlignVertExpr);
				SetPropExpr(c_propBackgroundImageAlignKeepAspectRatio, value.KeepAspectRatioExpr);
				SetPropExpr(c_propBackgroundImageAlignStretchHorz, value.StretchHorzExpr);
				SetPropExpr(c_propBackgroundImageAlignStretchVert, value.StretchVertExpr);
				SetPropExpr(c_propBackgroundImageAlignTileHorz, value.TileHorzExpr);
				SetPropExpr(c_propBackgroundImageAlignTileVert, value.TileVertExpr);
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets a value indicating the background color.
		/// </summary>
		public Color BackColor
		{
			// Defaults to Color.Empty and is not ambient.
			get { return (Color)GetPropValue(c_propBackColor, null); }
			set { SetPropValue(c_propBackColor, value); }
		}

		/// <summary>
		/// Resets the background color.
		/// </summary>
		public void ResetBackColor()
		{
			DeletePropValue(c_propBackColor);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasBackColor
		{
			get { return GetPropIndex(c_propBackColor) >= 0; }
		}

		/// <summary>
		/// Gets or sets the minumum number of lines of a paragraph kept together.
		/// </summary>
		public int MinOrphanLines
		{
			// Defaults to 0 and is not ambient.
			get { return (int)GetPropValue(c_propMinOrphanLines, null); }
			set { SetPropValue(c_propMinOrphanLines, value); }
		}

		/// <summary>
		/// Resets the MinOrphanLines.
		/// </summary>
		public void ResetMinOrphanLines()
		{
			DeletePropValue(c_propMinOrphanLines);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasMinOrphanLines
		{
			get { return GetPropIndex(c_propMinOrphanLines) >= 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether objects are positioned at the initial page margin.
		/// </summary>
		public bool ClientAreaOnly
		{
			// Defaults to false and is not ambient.
			get { return (bool)GetPropValue(c_propClientAreaOnly, null); }
			set { SetPropValue(c_propClientAreaOnly, value); }
		}

		/// <summary>
		/// Resets the ClientAreaOnly.
		/// </summary>
		public void ResetClientAreaOnly()
		{
			DeletePropValue(c_propClientAreaOnly);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasClientAreaOnly
		{
			get { return GetPropIndex(c_propClientAreaOnly) >= 0; }
		}

		/// <summary>
		/// Gets or sets the brush used to draw background.
		/// </summary>
		public Brush ShapeFillBrush
		{
			// Defaults to null.
			get { return (Brush)GetPropValue(c_propShapeFillBrush, null); }
			set { SetPropValue(c_propShapeFillBrush, value); }
		}

		/// <summary>
		/// Resets the brush.
		/// </summary>
		public void ResetShapeFillBrush()
		{
			DeletePropValue(c_propShapeFillBrush);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasShapeFillBrush
		{
			get { return GetPropIndex(c_propShapeFillBrush) >= 0; }
		}

		/// <summary>
		/// Gets or sets background color.
		/// </summary>
		public Color ShapeFillColor
		{
			// Defaults to Color.Transparent.
			get { return (Color)GetPropValue(c_propShapeFillColor, null); }
			set { SetPropValue(c_propShapeFillColor, value); }
		}

		/// <summary>
		/// Resets the ShapeFillColor.
		/// </summary>
		public void ResetShapeFillColor()
		{
			DeletePropValue(c_propShapeFillColor);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasShapeFillColor
		{
			get { return GetPropIndex(c_propShapeFillColor) >= 0; }
		}

		/// <summary>
		/// Gets or sets the pen used to draw a shape.
		/// </summary>
		public LineDef ShapeLine
		{
			// Defaults to the shared LineDef.Default instance.
			get { return (LineDef)GetPropValue(c_propShapeLine, null); }
			set { SetPropValue(c_propShapeLine, value); }
		}

		/// <summary>
		/// Resets the ShapeLine.
		/// </summary>
		public void ResetShapeLine()
		{
			DeletePropValue(c_propShapeLine);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasShapeLine
		{
			get { return GetPropIndex(c_propShapeLine) >= 0; }
		}

		/// <summary>
		/// Gets or sets the alignment of an object if associated with the FlowLayoutPanel.
		/// </summary>
		public FlowAlignEnum FlowAlign
		{
			// Defaults to FlowAlignEnum.Default, while FlowAlignChildren defaults to Near.
			get { return (FlowAlignEnum)GetPropValue(c_propFlowAlign, null); }
			set { SetPropValue(c_propFlowAlign, value); }
		}

		/// <summary>
		/// Resets the FlowAlign.
		/// </summary>
		public void ResetFlowAlign()
		{
			DeletePropValue(c_propFlowAlign);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFlowAlign
		{
			get { return GetPropIndex(c_propFlowAlign) >= 0; }
		}

		/// <summary>
		/// Gets or sets the alignment of an object children if the object is associated with the FlowLayoutPanel.
		/// </summary>
		public FlowAlignEnum FlowAlignChildren
		{
			get { return (FlowAlignEnum)GetPropValue(c_propFlowAlignChildren, null); }
			set { SetPropValue(c_propFlowAlignChildren, value); }
		}

		/// <summary>
		/// Resets the FlowAlignChildren.
		/// </summary>
		public void ResetFlowAlignChildren()
		{
			DeletePropValue(c_propFlowAlignChildren);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFlowAlignChildren
		{
			get { return GetPropIndex(c_propFlowAlignChildren) >= 0; }
		}

		/// <summary>
		/// Gets or sets the indentation of the first line within a paragraph.
		/// </summary>
		public Unit TextIndent
		{
			// An unset indent is wrapped as a Unit over null.
			get { return new Unit((LengthBase)GetPropValue(c_propTextIndent, null)); }
			set { SetPropValue(c_propTextIndent, value.AsUnit); }
		}

		/// <summary>
		/// Resets the TextIndent.
		/// </summary>
		public void ResetTextIndent()
		{
			DeletePropValue(c_propTextIndent);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasTextIndent
		{
			get { return GetPropIndex(c_propTextIndent) >= 0; }
		}

		/// <summary>
		/// Gets or sets the additional character spacing.
		/// </summary>
		public Unit CharSpacing
		{
			get { return new Unit((LengthBase)GetPropValue(c_propCharSpacing, null)); }
			set
			{
				// Only absolute units are accepted; other units throw before anything is stored.
				if (!value.IsAbs)
					throw new Exception(String.Format(Strings.Style.Errors.CharSpacingNotAbs, value));
				SetPropValue(c_propCharSpacing, value.AsUnit);
			}
		}

		/// <summary>
		/// Resets the CharSpacing.
		/// </summary>
		public void ResetCharSpacing()
		{
			DeletePropValue(c_propCharSpacing);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasCharSpacing
		{
			get { return GetPropIndex(c_propCharSpacing) >= 0; }
		}

		/// <summary>
		/// Gets or sets the percent scale factor applied to the width. A value of 100 is normal size.
		/// </summary>
		public float CharWidth
		{
			// A percentage that defaults to 100.
			get { return (float)GetPropValue(c_propCharWidth, null); }
			set { SetPropValue(c_propCharWidth, value); }
		}

		/// <summary>
		/// Resets the CharWidth.
		/// </summary>
		public void ResetCharWidth()
		{
			DeletePropValue(c_propCharWidth);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasCharWidth
		{
			get { return GetPropIndex(c_propCharWidth) >= 0; }
		}

		/// <summary>
		/// Gets or sets whether to treat the last line of the section as the end of the paragraph.
		/// </summary>
		public bool JustifyLastLine
		{
			// Reads and writes key 38, the same key as TreatLastLineNotEndOfParagraph, with the
			// same meaning.
			get { return (bool)GetPropValue(c_propTreatLastLineNotEndOfParagraph, null); }
			set { SetPropValue(c_propTreatLastLineNotEndOfParagraph, value); }
		}

		/// <summary>
		/// Resets the JustifyLastLine.
		/// </summary>
		public void ResetJustifyLastLine()
		{
			DeletePropValue(c_propTreatLastLineNotEndOfParagraph);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasJustifyLastLine
		{
			get { return GetPropIndex(c_propTreatLastLineNotEndOfParagraph) >= 0; }
		}

		/// <summary>
		/// Gets or sets whether to each wrapped line as the end of a paragraph.
		/// </summary>
		public bool JustifyEndOfLines
		{
			// Stored inverted in key 39. The default EolIsEndOfParagraph of true reads as false
			// here, and setting true stores false.
			get { return !((bool)GetPropValue(c_propEolIsEndOfParagraph, null)); }
			set { SetPropValue(c_propEolIsEndOfParagraph, !value); }
		}

		/// <summary>
		/// Resets the JustifyEndOfLines.
		/// </summary>
		public void ResetJustifyEndOfLines()
		{
			DeletePropValue(c_propEolIsEndOfParagraph);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasJustifyEndOfLines
		{
			get { return GetPropIndex(c_propEolIsEndOfParagraph) >= 0; }
		}

		/// <summary>
		/// Gets or sets the text wrap mode. If this value is not Normal then the WordWrap property is ignored.
		/// </summary>
		public WordWrapMode WordWrapMode
		{
			// Defaults to WordWrapMode.Normal and is ambient.
			get { return (WordWrapMode)GetPropValue(c_propWordWrapMode, null); }
			set { SetPropValue(c_propWordWrapMode, value); }
		}

		/// <summary>
		/// Resets the WordWrapMode.
		/// </summary>
		public void ResetWordWrapMode()
		{
			DeletePropValue(c_propWordWrapMode);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasWordWrapMode
		{
			get { return GetPropIndex(c_propWordWrapMode) >= 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the object is bidirectional.
		/// </summary>
		public bool RightToLeft
		{
			// Defaults to false and is ambient.
			get { return (bool)GetPropValue(c_propRightToLeft, null); }
			set { SetPropValue(c_propRightToLeft, value); }
		}

		/// <summary>
		/// Resets the RightToLeft.
		/// </summary>
		public void ResetRightToLeft()
		{
			DeletePropValue(c_propRightToLeft);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasRightToLeft
		{
			get { return GetPropIndex(c_propRightToLeft) >= 0; }
		}

		/// <summary>
		/// Gets or sets the font. Setting this property doesn't turn off auto-update of font properties.
		/// </summary>
		public Font Font
		{
			// The created flag is discarded; a newly composed Font is handed to the caller, who
			// then owns it.
			get { bool created; return GetFont(null, out created); }
			set
			{
				// After the Font is stored, the six sub-properties are removed. GetFont then
				// returns the stored Font directly, and reads of FontName and the rest derive from
				// it.
				SetPropValue(c_propFont, value);
				DeletePropValue(c_propFontName);
				DeletePropValue(c_propFontSize);
				DeletePropValue(c_propFontBold);
				DeletePropValue(c_propFontItalic);
				DeletePropValue(c_propFontUnderline);
				DeletePropValue(c_propFontStrikeout);
			}
		}

		/// <summary>
		/// Resets the Font.
		/// </summary>
		public void ResetFont()
		{
			// Only the Font is removed; any stored sub-properties stay, and GetFont then composes
			// them over the inherited font.
			DeletePropValue(c_propFont);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFont
		{
			get { return GetPropIndex(c_propFont) >= 0; }
		}

		/// <summary>
		/// Gets or sets the font name.
		/// </summary>
		public string FontName
		{
			// Without a stored FontName, the name comes from a Font stored here, then from the
			// inheritance chain, then "Arial".
			get { return (string)GetPropValue(c_propFontName, null); }
			set { SetPropValue(c_propFontName, value); }
		}

		/// <summary>
		/// Resets the FontName.
		/// </summary>
		public void ResetFontName()
		{
			// Deleting a sub-property doesn't call UpdateFont, so a stored Font keeps its name and
			// reads derive the name from it.
			DeletePropValue(c_propFontName);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFontName
		{
			get { return GetPropIndex(c_propFontName) >= 0; }
		}

		/// <summary>
		/// Gets or sets the font size in points.
		/// </summary>
		public float FontSize
		{
			get { return (float)GetPropValue(c_propFontSize, null); }
			// Setting FontSize also rebuilds a Font stored on this style.
			set { SetPropValue(c_propFontSize, value); }
		}

		/// <summary>
		/// Resets the FontSize.
		/// </summary>
		public void ResetFontSize()
		{
			DeletePropValue(c_propFontSize);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFontSize
		{
			get { return GetPropIndex(c_propFontSize) >= 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the font is bold.
		/// </summary>
		public bool FontBold
		{
			get { return (bool)GetPropValue(c_propFontBold, null); }
			set { SetPropValue(c_propFontBold, value); }
		}

		/// <summary>
		/// Resets the FontBold.
		/// </summary>
		public void ResetFontBold()
		{
			DeletePropValue(c_propFontBold);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFontBold
		{
			get { return GetPropIndex(c_propFontBold) >= 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the font is italic.
		/// </summary>
		public bool FontItalic
		{
			get { return (bool)GetPropValue(c_propFontItalic, null); }
			set { SetPropValue(c_propFontItalic, value); }
		}

		/// <summary>
		/// Resets the FontItalic.
		/// </summary>
		public void ResetFontItalic()
		{
			DeletePropValue(c_propFontItalic);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFontItalic
		{
			get { return GetPropIndex(c_propFontItalic) >= 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the font is underlined.
		/// </summary>
		public bool FontUnderline
		{
			get { return (bool)GetPropValue(c_propFontUnderline, null); }
			set { SetPropValue(c_propFontUnderline, value); }
		}

		/// <summary>
		/// Resets the FontUnderline.
		/// </summary>
		public void ResetFontUnderline()
		{
			DeletePropValue(c_propFontUnderline);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFontUnderline
		{
			get { return GetPropIndex(c_propFontUnderline) >= 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the font is struck out.
		/// </summary>
		public bool FontStrikeout
		{
			get { return (bool)GetPropValue(c_propFontStrikeout, null); }
			set { SetPropValue(c_propFontStrikeout, value); }
		}

		/// <summary>
		/// Resets the FontStrikeout.
		/// </summary>
		public void ResetFontStrikeout()
		{
			DeletePropValue(c_propFontStrikeout);
		}

		/// <summary>
		/// Gets a value indicating whether the New property value deviates from the inherited property value.
		/// </summary>
		public bool HasFontStrikeout
		{
			get { return GetPropIndex(c_propFontStrikeout) >= 0; }
		}

		#region Exprs for props

		/// <summary>
		/// The expression for BackColor property.
		/// </summary>
		public string BackColorExpr
		{
			// Expression properties store only the text. It is evaluated on reads that pass a
			// context, or by ResolveStyleProperties.
			get { return GetPropExpr(c_propBackColor); }
			set { SetPropExpr(c_propBackColor, value); }
		}
	
		/// <summary>
		/// The expression for BackgroundImage property.
		/// </summary>
		public string BackgroundImageExpr
		{
			// The evaluated result may be a string or an Image; ParseValue passes either to
			// SetPropValue, which fills the link.
			get { return GetPropExpr(c_propBackgroundImage); }
			set { SetPropExpr(c_propBackgroundImage, value); }
		}
		
		/// <summary>
		/// The expression for Brush property.
		/// </summary>
		public string BrushExpr
		{
			get { return GetPropExpr(c_propBrush); }
			set { SetPropExpr(c_propBrush, value); }
		}
		
		/// <summary>
		/// The expression for TextColor property.
		/// </summary>
		public string TextColorExpr
		{
			get { return GetPropExpr(c_propTextColor); }
			set { SetPropExpr(c_propTextColor, value); }
		}
		
		/// <summary>
		/// The expression for TextAngle property.
		/// </summary>
		public string TextAngleExpr
		{
			get { return GetPropExpr(c_propTextAngle); }
			set { SetPropExpr(c_propTextAngle, value); }
		}
		
		/// <summary>
		/// The expression for TextAlignHorz property.
		/// </summary>
		public string TextAlignHorzExpr
		{
			get { return GetPropExpr(c_propTextAlignHorz); }
			set { SetPropExpr(c_propTextAlignHorz, value); }
		}
		
		/// <summary>
		/// The expression for TextAlignVert property.
		/// </summary>
		public string TextAlignVertExpr
		{
			get { return GetPropExpr(c_propTextAlignVert); }
			set { SetPropExpr(c_propTextAlignVert, value); }
		}
		
		/// <summary>
		/// The expression for LineSpacing property.
		/// </summary>
		public string LineSpacingExpr
		{
			get { return GetPropExpr(c_propLineSpacing); }
			set { SetPropExpr(c_propLineSpacing, value); }
		}
		
		/// <summary>
		/// The expression for WordWrap property.
		/// </summary>
		public string WordWrapExpr
		{
			get { return GetPropExpr(c_propWordWrap); }
			set { SetPropExpr(c_propWordWrap, value); }
		}
		
		/// <summary>
		/// The expression for TextPosition property.
		/// </summary>
		public string TextPositionExpr
		{
			get { return GetPropExpr(c_propTextPosition); }
			set { SetPropExpr(c_propTextPosition, value); }
		}
		
		/// <summary>
		/// The expression for HyperlinkAttrs property.
		/// </summary>
		public string HyperlinkAttrsExpr
		{
			get { return GetPropExpr(c_propHyperlinkAttrs); }
			set { SetPropExpr(c_propHyperlinkAttrs, value); }
		}
		
		/// <summary>
		/// The expression for VisitedHyperlinkAttrs property.
		/// </summary>
		public string VisitedHyperlinkAttrsExpr
		{
			get { return GetPropExpr(c_propVisitedHyperlinkAttrs); }
			set { SetPropExpr(c_propVisitedHyperlinkAttrs, value); }
		}
		
		/// <summary>
		/// The expression for HoverHyperlinkAttrs property.
		/// </summary>
		public string HoverHyperlinkAttrsExpr
		{
			get { return GetPropExpr(c_propHoverHyperlinkAttrs); }
			set { SetPropExpr(c_propHoverHyperlinkAttrs, value); }
		}
		
		/// <summary>
		/// The expression for ActiveHyperlinkAttrs property.
		/// </summary>
		public string ActiveHyperlinkAttrsExpr
		{
			get { return GetPropExpr(c_propActiveHyperlinkAttrs); }
			set { SetPropExpr(c_propActiveHyperlinkAttrs, value); }
		}

		/// <summary>
		/// The expression for MeasureTrailingSpaces property.
		/// </summary>
		public string MeasureTrailingSpacesExpr
		{
			get { return GetPropExpr(c_propMeasureTrailingSpaces); }
			set { SetPropExpr(c_propMeasureTrailingSpaces, value); }
		}
		
		/// <summary>
		/// The expression for MinOrphanLines property.
		/// </summary>
		public string MinOrphanLinesExpr
		{
			get { return GetPropExpr(c_propMinOrphanLines); }
			set { SetPropExpr(c_propMinOrphanLines, value); }
		}
		
		/// <summary>
		/// The expression for ClientAreaOnly property.
		/// </summary>
		public string ClientAreaOnlyExpr
		{
			get { return GetPropExpr(c_propClientAreaOnly); }
			set { SetPropExpr(c_propClientAreaOnly, value); }
		}
		
		/// <summary>
		/// The expression for ShapeFillBrush property.
		/// </summary>
		public string ShapeFillBrushExpr
		{
			get { return GetPropExpr(c_propShapeFillBrush); }
			set { SetPropExpr(c_propShapeFillBrush, value); }
		}
		
		/// <summary>
		/// The expression for ShapeFillColor property.
		/// </summary>
		public string ShapeFillColorExpr
		{
			get { return GetPropExpr(c_propShapeFillColor); }
			set { SetPropExpr(c_propShapeFillColor, value); }
		}
		
		/// <summary>
		/// The expression for ShapeLine property.
		/// </summary>
		public string ShapeLineExpr
		{
			get { return GetPropExpr(c_propShapeLine); }
			set { SetPropExpr(c_propShapeLine, value); }
		}

		/// <summary>
		/// The expression for FlowAlign property.
		/// </summary>
		public string FlowAlignExpr
		{
			get { return GetPropExpr(c_propFlowAlign); }
			set { SetPropExpr(c_propFlowAlign, value); }
		}
		
		/// <summary>
		/// The expression for FlowAlignChildren property.
		/// </summary>
		public string FlowAlignChildrenExpr
		{
			get { return GetPropExpr(c_propFlowAlignChildren); }
			set { SetPropExpr(c_propFlowAlignChildren, value); }
		}
		
		/// <summary>
		/// The expression for TextIndent property.
		/// </summary>
		public string TextIndentExpr
		{
			get { return GetPropExpr(c_propTextIndent); }
			set { SetPropExpr(c_propTextIndent, value); }
		}
		
		/// <summary>
		/// The expression for CharSpacing property.
		/// </summary>
		public string CharSpacingExpr
		{
			get { return GetPropExpr(c_propCharSpacing); }
			set { SetPropExpr(c_propCharSpacing, value); }
		}
		
		/// <summary>
		/// The expression for CharWidth property.
		/// </summary>
		public string CharWidthExpr
		{
			get { return GetPropExpr(c_propCharWidth); }
			set { SetPropExpr(c_propCharWidth, value); }
		}

		/// <summary>
		/// The expression for JustifyLastLine property.
		/// </summary>
		public string JustifyLastLineExpr
		{
			// Its result is stored into key 38, which JustifyLastLine reads directly.
			get { return GetPropExpr(c_propTreatLastLineNotEndOfParagraph); }
			set { SetPropExpr(c_propTreatLastLineNotEndOfParagraph, value); }
		}

		/// <summary>
		/// The expression for JustifyEndOfLines property.
		/// </summary>
		public string JustifyEndOfLinesExpr
		{
			get { return GetPropExpr(c_propEolIsEndOfParagraph); }
			set { SetPropExpr(c_propEolIsEndOfParagraph, value); }
		}
		
		/// <summary>
		/// The expression for WordWrapMode property.
		/// </summary>
		public string WordWrapModeExpr
		{
			get { return GetPropExpr(c_propWordWrapMode); }
			set { SetPropExpr(c_propWordWrapMode, value); }
		}
		
		/// <summary>
		/// The expression for FontName property.
		/// </summary>
		public string FontNameExpr
		{
			get { return GetPropExpr(c_propFontName); }
			set { SetPropExpr(c_propFontName, value); }
		}
		
		/// <summary>
		/// The expression for FontSize property.
		/// </summary>
		public string FontSizeExpr
		{
			get { return GetPropExpr(c_propFontSize); }
			set { SetPropExpr(c_propFontSize, value); }
		}
		
		/// <summary>
		/// The expression for FontBold property.
		/// </summary>
		public string FontBoldExpr
		{
			get { return GetPropExpr(c_propFontBold); }
			set { SetPropExpr(c_propFontBold, value); }
		}
		
		/// <summary>
		/// The expression for FontItalic property.
		/// </summary>
		public string FontItalicExpr
		{
			get { return GetPropExpr(c_propFontItalic); }
			set { SetPropExpr(c_propFontItalic, value); }
		}
		
		/// <summary>
		/// The expression for FontUnderline property.
		/// </summary>
		public string FontUnderlineExpr
		{
			get { return GetPropExpr(c_propFontUnderline); }
			set { SetPropExpr(c_propFontUnderline, value); }
		}

		/// <summary>
		/// The expression for FontStrikeout property.
		/// </summary>
		public string FontStrikeoutExpr
		{
			get { return GetPropExpr(c_propFontStrikeout); }
			set { SetPropExpr(c_propFontStrikeout, value); }
		}

		#endregion

		#endregion

		/// <summary>
		/// Create a "style" for text or graphics drawing.
		/// </summary>
		/// <param name="owner">An object that uses the new style.</param>
		/// <returns>A new instance of the <see cref="Style"/>.</returns>
		internal static Style CreateInlineStyle(IStyleOwner owner)
		{
			// Only the owner is set; no parents, and the owner's style is neither consulted nor
			// counted.
			return new Style
			{
				_owner = owner
			};
		}

		#region Actual props evaluation without context

		/// <summary>
		/// Helper method, gets the value of a property, searching style hierarchy.
		/// </summary>
		/// <param name="style">A source style.</param>
		/// <param name="owner">A style owner.</param>
		/// <param name="propKey">A property identifier.</param>
		/// <param name="context">A script context.</param>
		/// <returns>A value of a property.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object GetPropValue(Style style, IStyleOwner owner,
			int propKey, IScriptContext context)
		{
			// quick check: the check is the same as in the code below
			if (style != null)
				return style.GetPropValue(propKey, context);

			// quick check: if don't have owner then return default value
			if (owner == null)
				return s_PropDescs[propKey].DefaultValue;

			// check owner's props
			var value = owner.GetProp(propKey, context);
			// With no style, the owner's lookups are used in the same order as in
			// GetPropValueNoDef, ending at the default.
			if (value != null)
				return value;

			// Ambient keys search the owner's ambient value, then the style of the owner's ambient
			// parent.
			if (s_PropDescs[propKey].Ambient)
			{
				// check owner's ambient props
				value = owner.GetAmbientPropValue(propKey, context);
				if (value != null)
					return value;

				// check owners' ambient parent's props
				var owner2 = owner.AmbientParent;
				if (owner2 != null && owner2.HasStyle)
					return owner2.Style.GetPropValueNoDef(propKey, context);
			}
			else
			{
				// check owner's non-ambient props
				value = owner.GetNonAmbientPropValue(propKey, context);
				// Non-ambient keys search only the owner's non-ambient value before the default.
				if (value != null)
					return value;
			}

			// return default value
			return s_PropDescs[propKey].DefaultValue;
		}

		#endregion

		/// <summary>
		/// Temporary lightweight font structure that should be disposed after finishing work with it:
		/// contains <see cref="Font"/> which may or may not have to be disposed.
		/// </summary>
		internal struct FontRef : IDisposable
		{
			/// <summary>
			/// The flag is true only when GetFont built a new Font; Dispose then frees it and drops
			/// the reference in this copy.
			/// </summary>
			private Font _font;
			private bool _disposeFont;
			/// <summary>
			/// Creates a new FontRef structure.
			/// </summary>
			/// <param name="font">font</param>
			/// <param name="disposeFont">disposeFont</param>
			public FontRef(Font font, bool disposeFont)
			{
				_font = font;
				_disposeFont = disposeFont;
			}
			/// <summary>
			/// Implementation of interface IDisposable.
			/// </summary>
			public void Dispose()
			{
				if (_disposeFont && _font != null)
				{
					_font.Dispose();
					_font = null;
				}
			}
			/// <summary>
			/// Font.
			/// </summary>
			public Font Font
			{
				get { return _font; }
			}
			/// <summary>
			/// Operator to conversion FontRef to Font.
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			public static implicit operator Font(FontRef value)
			{
				// Hands out the Font without transferring ownership; it is no longer usable after
				// Dispose when the flag was true.
				return value._font;
			}
		}

		#region Actual props evaluation

		internal Brush GetBrush(IScriptContext context)
		{
			// Accessors from here on resolve with the given context, so expressions are evaluated,
			// unlike in the public properties.
			return (Brush)GetPropValue(c_propBrush, context);
		}

		internal Color GetTextColor(IScriptContext context)
		{
			return (Color)GetPropValue(c_propTextColor, context);
		}

		internal Color GetBackColor(IScriptContext context)
		{
			return (Color)GetPropValue(c_propBackColor, context);
		}

		internal float GetTextAngle(IScriptContext context)
		{
			return (float)GetPropValue(c_propTextAngle, context);
		}

		internal AlignHorzEnum GetTextAlignHorz(IScriptContext context)
		{
			return (AlignHorzEnum)GetPropValue(c_propTextAlignHorz, context);
		}

		internal AlignVertEnum GetTextAlignVert(IScriptContext context)
		{
			return (AlignVertEnum)GetPropValue(c_propTextAlignVert, context);
		}

		internal float GetLineSpacing(IScriptContext context)
		{
			return (float)GetPropValue(c_propLineSpacing, context);
		}

		internal bool GetWordWrap(IScriptContext context)
		{
			return (bool)GetPropValue(c_propWordWrap, context);
		}

		internal TextPositionEnum GetTextPosition(IScriptContext context)
		{
			return (TextPositionEnum)GetPropValue(c_propTextPosition, context);
		}

		internal C1HyperlinkAttrs GetHyperlinkAttrs(IScriptContext context)
		{
			return (C1HyperlinkAttrs)GetPropValue(c_propHyperlinkAttrs, context);
		}

		internal C1HyperlinkAttrs GetVisitedHyperlinkAttrs(IScriptContext context)
		{
			return (C1HyperlinkAttrs)GetPropValue(c_propVisitedHyperlinkAttrs, context);
		}

		internal C1HyperlinkAttrs GetHoverHyperlinkAttrs(IScriptContext context)
		{
			return (C1HyperlinkAttrs)GetPropValue(c_propHoverHyperlinkAttrs, context);
		}

		internal C1HyperlinkAttrs GetActiveHyperlinkAttrs(IScriptContext context)
		{
			return (C1HyperlinkAttrs)GetPropValue(c_propActiveHyperlinkAttrs, context);
		}

		internal bool GetMeasureTrailingSpaces(IScriptContext context)
		{
			return (bool)GetPropValue(c_propMeasureTrailingSpaces, null);
		}

		/// <summary>
		/// Gets the font.
		/// </summary>
		/// <param name="context">A script context.</param>
		/// <returns>A font.</returns>
		internal FontRef GetFont(IScriptContext context)
		{
			bool created;
			// Wraps the created flag so that a using block disposes only a composed font.
			return new FontRef(GetFont(context, out created), created);
		}

		/// <summary>
		/// Gets the font.
		/// </summary>
		/// <param name="context">A script context.</param>
		/// <param name="created">A value indicating whether method created a new Font instead of returning already existing
		/// one. This directs whether caller should dispose of returned font by himself.</param>
		/// <returns>A font.</returns>
		internal Font GetFont(IScriptContext context, out bool created)
		{
			// created stays false when the stored, inherited or default Font is returned.
			created = false;

			// check whether we have "Font" property that overrides all FontXXX
			if (_values != null && _values.IsPropExists(c_propFont))
				return (Font)GetPropValue(c_propFont, context);

			// get base font (which is always requried)
			var font = (Font)GetPropValue(c_propFont, context);

			// resolve font properties
			var fontName = GetPropValue(c_propFontName, context);
			// Each sub-property is resolved through the whole chain and has a non-null default. A
			// parent's stored Font yields matching sub-properties through GetFontPropValue, so
			// inheriting only a Font builds nothing new. For example, a base of Arial 10 with
			// FontBold true from a parent builds Arial 10 bold in points, with created set to
			// true.
			var fontSize = GetPropValue(c_propFontSize, context);
			var fontBold = GetPropValue(c_propFontBold, context);
			var fontItalic = GetPropValue(c_propFontItalic, context);
			var fontUnderline = GetPropValue(c_propFontUnderline, context);
			var fontStrikeout = GetPropValue(c_propFontStrikeout, context);

			// check whether some font property is explicitely specified
			if (fontName != null && (string)fontName != font.Name || fontSize != null && (float)fontSize != font.Size ||
				fontBold != null && (bool)fontBold != font.Bold || fontItalic != null && (bool)fontItalic != font.Italic ||
				fontStrikeout != null && (bool)fontStrikeout != font.Strikeout || fontUnderline != null && (bool)fontUnderline != font.Underline)
			{
				// get font style from font properties
				var fontStyle = (FontStyle)0;
				// Sub-properties that resolved to null fall back to the base font's own fields.
				var newFontName = fontName != null ? (string)fontName : font.Name;
				var newFontSize = fontSize != null ? (float)fontSize : font.Size;
				if (fontBold != null ? (bool)fontBold : font.Bold)
					fontStyle |= FontStyle.Bold;
				if (fontItalic != null ? (bool)fontItalic : font.Italic)
					fontStyle |= FontStyle.Italic;
				if (fontUnderline != null ? (bool)fontUnderline : font.Underline)
					fontStyle |= FontStyle.Underline;
				if (fontStrikeout != null ? (bool)fontStrikeout : font.Strikeout)
					fontStyle |= FontStyle.Strikeout;

				created = true;
				// Needs an owner, because the font is built through the owner's EmbeddedFonts.
				return EmbeddedFontCollection.BuildFont(_owner.EmbeddedFonts, newFontName,
					newFontSize, fontStyle, GraphicsUnit.Point);
			}

			return font;
		}

		internal bool GetFontUnderline(IScriptContext context)
		{
			return (bool)GetPropValue(c_propFontUnderline, context);
		}

		internal string GetFontName(IScriptContext context)
		{
			return (string)GetPropValue(c_propFontName, context);
		}

		internal float GetFontSize(IScriptContext context)
		{
			return (float)GetPropValue(c_propFontSize, context);
		}

		internal bool GetFontBold(IScriptContext context)
		{
			return (bool)GetPropValue(c_propFontBold, context);
		}

		internal bool GetFontItalic(IScriptContext context)
		{
			return (bool)GetPropValue(c_propFontItalic, context);
		}

		internal bool GetFontStrikeout(IScriptContext context)
		{
			return (bool)GetPropValue(c_propFontStrikeout, context);
		}

		internal LengthAbs GetPaddingLeft(IScriptContext context)
		{
			// Padding and spacing defaults are null, so these accessors return
			// LengthAbs.Predefined.Empty rather than null.
			var value = (LengthAbs)GetPropValue(c_propPaddingLeft, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetPaddingTop(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propPaddingTop, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetPaddingRight(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propPaddingRight, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetPaddingBottom(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propPaddingBottom, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetSpacingLeft(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propSpacingLeft, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetSpacingTop(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propSpacingTop, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetSpacingRight(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propSpacingRight, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetSpacingBottom(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propSpacingBottom, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LineDef GetBorderLeft(IScriptContext context)
		{
			// Border accessors can return null when no side is set anywhere in the chain.
			return (LineDef)GetPropValue(c_propBorderLeft, context);
		}

		internal LineDef GetBorderTop(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propBorderTop, context);
		}

		internal LineDef GetBorderRight(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propBorderRight, context);
		}

		internal LineDef GetBorderBottom(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propBorderBottom, context);
		}

		internal LengthAbs GetBorderRadiusX(IScriptContext context)
		{
			// Radii default to null and are reported as Empty, which IsBorderRound treats as not
			// round.
			var value = (LengthAbs)GetPropValue(c_propBorderRadiusX, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetBorderRadiusY(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propBorderRadiusY, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LineDef GetGridLineLeft(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propGridLineLeft, context);
		}

		internal LineDef GetGridLineTop(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propGridLineTop, context);
		}

		internal LineDef GetGridLineRight(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propGridLineRight, context);
		}

		internal LineDef GetGridLineBottom(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propGridLineBottom, context);
		}

		internal LineDef GetGridLineHorz(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propGridLineHorz, context);
		}

		internal LineDef GetGridLineVert(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propGridLineVert, context);
		}

		internal bool GetJustifyLastLine(IScriptContext context)
		{
			// Same key as TreatLastLineNotEndOfParagraph.
			return (bool)GetPropValue(c_propTreatLastLineNotEndOfParagraph, context);
		}

		internal bool GetJustifyEndOfLines(IScriptContext context)
		{
			// Inverted, as in the JustifyEndOfLines property.
			return !(bool)GetPropValue(c_propEolIsEndOfParagraph, context);
		}

		internal ImageAlign GetImageAlign(IScriptContext context)
		{
			// Argument order is horizontal, vertical, stretch horizontal, stretch vertical, keep
			// aspect ratio, tile horizontal, tile vertical.
			return new ImageAlign(
				(ImageAlignHorzEnum)GetPropValue(c_propImageAlignAlignHorz, context),
				(ImageAlignVertEnum)GetPropValue(c_propImageAlignAlignVert, context),
				(bool)GetPropValue(c_propImageAlignStretchHorz, context),
				(bool)GetPropValue(c_propImageAlignStretchVert, context),
				(bool)GetPropValue(c_propImageAlignKeepAspectRatio, context),
				(bool)GetPropValue(c_propImageAlignTileHorz, context),
				(bool)GetPropValue(c_propImageAlignTileVert, context)
			);
		}

		internal DictionaryImageLink.ImageInfo GetBackgroundImage(IScriptContext context)
		{
			// With no link, DictionaryImageLink.ImageInfo.Empty is returned instead of null.
			var dil = (DictionaryImageLink)GetPropValue(c_propBackgroundImage, context);
			if (dil == null)
				return DictionaryImageLink.ImageInfo.Empty;
			return dil.GetImage();
		}

		internal bool HasActualBackgroundImage(IScriptContext context)
		{
			// A link can exist while HasData is false, so its presence alone is not enough.
			var dil = (DictionaryImageLink)GetPropValue(c_propBackgroundImage, context);
			if (dil == null)
				return false;
			return dil.HasData;
		}

		internal ImageAlign GetBackgroundImageAlign(IScriptContext context)
		{
			// Same seven-key composition for the background keys. Their descriptors aren't
			// ambient, so they inherit through Parent.
			return new ImageAlign(
				(ImageAlignHorzEnum)GetPropValue(c_propBackgroundImageAlignAlignHorz, context),
				(ImageAlignVertEnum)GetPropValue(c_propBackgroundImageAlignAlignVert, context),
				(bool)GetPropValue(c_propBackgroundImageAlignStretchHorz, context),
				(bool)GetPropValue(c_propBackgroundImageAlignStretchVert, context),
				(bool)GetPropValue(c_propBackgroundImageAlignKeepAspectRatio, context),
				(bool)GetPropValue(c_propBackgroundImageAlignTileHorz, context),
				(bool)GetPropValue(c_propBackgroundImageAlignTileVert, context)
			);
		}

		internal int GetMinOrphanLines(IScriptContext context)
		{
			return (int)GetPropValue(c_propMinOrphanLines, context);
		}

		internal bool GetClientAreaOnly(IScriptContext context)
		{
			return (bool)GetPropValue(c_propClientAreaOnly, context);
		}

		internal Brush GetShapeFillBrush(IScriptContext context)
		{
			return (Brush)GetPropValue(c_propShapeFillBrush, context);
		}

		internal Color GetShapeFillColor(IScriptContext context)
		{
			return (Color)GetPropValue(c_propShapeFillColor, context);
		}

		internal LineDef GetShapeLine(IScriptContext context)
		{
			return (LineDef)GetPropValue(c_propShapeLine, context);
		}

		internal FlowAlignEnum GetFlowAlign(IScriptContext context)
		{
			return (FlowAlignEnum)GetPropValue(c_propFlowAlign, context);
		}

		internal FlowAlignEnum GetFlowAlignChildren(IScriptContext context)
		{
			return (FlowAlignEnum)GetPropValue(c_propFlowAlignChildren, context);
		}

		internal LengthBase GetTextIndent(IScriptContext context)
		{
			var value = (LengthBase)GetPropValue(c_propTextIndent, context);
			// TextIndent can be a non-absolute length.
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal LengthAbs GetCharSpacing(IScriptContext context)
		{
			var value = (LengthAbs)GetPropValue(c_propCharSpacing, context);
			return value == null ? LengthAbs.Predefined.Empty : value;
		}

		internal float GetCharWidth(IScriptContext context)
		{
			return (float)GetPropValue(c_propCharWidth, context);
		}

		internal WordWrapMode GetWordWrapMode(IScriptContext context)
		{
			return (WordWrapMode)GetPropValue(c_propWordWrapMode, context);
		}

		internal bool GetRightToLeft(IScriptContext context)
		{
			return (bool)GetPropValue(c_propRightToLeft, context);
		}

		#endregion

		#region Style temp objects

		/// <summary>
		/// Base of the temporary views. A view holds only the style and a set of keys, so every
		/// read and write goes straight to the style.
		/// </summary>
		private class StyleTempObject
		{
			protected Style m_Style;

			public StyleTempObject(Style style)
			{
				m_Style = style;
			}
		}

		#region OffsetsTemp

		/// <summary>
		/// Four-key view used by both Padding and Spacing.
		/// </summary>
		private sealed class OffsetsTemp : StyleTempObject, IOffsets
		{
			private int _left;
			private int _top;
			private int _right;
			private int _bottom;

			public OffsetsTemp(Style style, int left, int top, int right, int bottom)
				: base(style)
			{
				_left = left;
				_top = top;
				_right = right;
				_bottom = bottom;
			}

			#region Checkers

			private void CheckWidth(Unit width)
			{
				// Rejects non-absolute units before anything is written.
				if (!width.IsAbs)
					throw new System.Exception(string.Format(Strings.Style.Errors.OffsetNotAbs, width));
			}

			#endregion

			#region Getters/Setters for props

			public Unit Left
			{
				get { return new Unit((LengthBase)m_Style.GetPropValue(_left, null)); }
				set
				{
					CheckWidth(value);
					m_Style.SetPropValue(_left, value.AsUnit);
				}
			}

			public Unit Top
			{
				get { return new Unit((LengthBase)m_Style.GetPropValue(_top, null)); }
				set
				{
					CheckWidth(value);
					m_Style.SetPropValue(_top, value.AsUnit);
				}
			}

			public Unit Right
			{
				get { return new Unit((LengthBase)m_Style.GetPropValue(_right, null)); }
				set
				{
					CheckWidth(value);
					m_Style.SetPropValue(_right, value.AsUnit);
				}
			}

			public Unit Bottom
			{
				get { return new Unit((LengthBase)m_Style.GetPropValue(_bottom, null)); }
				set
				{
					CheckWidth(value);
					m_Style.SetPropValue(_bottom, value.AsUnit);
				}
			}

			/// <summary>
			/// Checks once, then writes the same value to all four keys.
			/// </summary>
			public Unit All
			{
				set
				{
					CheckWidth(value);
					m_Style.SetPropValue(_left, value.AsUnit);
					m_Style.SetPropValue(_top, value.AsUnit);
					m_Style.SetPropValue(_right, value.AsUnit);
					m_Style.SetPropValue(_bottom, value.AsUnit);
				}
			}

			public string LeftExpr
			{
				get { return m_Style.GetPropExpr(_left); }
				set { m_Style.SetPropExpr(_left, value); }
			}

			public string TopExpr
			{
				get { return m_Style.GetPropExpr(_top); }
				set { m_Style.SetPropExpr(_top, value); }
			}

			public string RightExpr
			{
				get { return m_Style.GetPropExpr(_right); }
				set { m_Style.SetPropExpr(_right, value); }
			}

			public string BottomExpr
			{
				get { return m_Style.GetPropExpr(_bottom); }
				set { m_Style.SetPropExpr(_bottom, value); }
			}

			#endregion

			#region DeletePropValue methods

			void IOffsets.ResetAll()
			{
				// Removes the four values; expressions stay.
				m_Style.DeletePropValue(_left);
				m_Style.DeletePropValue(_top);
				m_Style.DeletePropValue(_right);
				m_Style.DeletePropValue(_bottom);
			}

			void IOffsets.ResetLeft()
			{
				m_Style.DeletePropValue(_left);
			}

			bool IOffsets.HasLeft
			{
				get { return m_Style.GetPropIndex(_left) >= 0; }
			}

			void IOffsets.ResetTop()
			{
				m_Style.DeletePropValue(_top);
			}

			bool IOffsets.HasTop
			{
				get { return m_Style.GetPropIndex(_top) >= 0; }
			}

			void IOffsets.ResetRight()
			{
				m_Style.DeletePropValue(_right);
			}

			bool IOffsets.HasRight
			{
				get { return m_Style.GetPropIndex(_right) >= 0; }
			}

			void IOffsets.ResetBottom()
			{
				m_Style.DeletePropValue(_bottom);
			}

			bool IOffsets.HasBottom
			{
				get { return m_Style.GetPropIndex(_bottom) >= 0; }
			}

			#endregion
		}

		#endregion

		#region BordersTemp

		/// <summary>
		/// Six-key view: four LineDef sides plus two radii.
		/// </summary>
		private sealed class BordersTemp : StyleTempObject, IBorders
		{
			private int _left;
			private int _top;
			private int _right;
			private int _bottom;

			private int _radiusX;		// radius X to round borders
			private int _radiusY;		// radius Y to round borders

			public BordersTemp(Style style,
				int left, int top, int right, int bottom, int radiusX, int radiusY)
				: base(style)
			{
				_left = left;
				_top = top;
				_right = right;
				_bottom = bottom;

				_radiusX = radiusX;
				_radiusY = radiusY;
			}

			#region Checkers

			private void CheckWidth(Unit width)
			{
				// Applies only to the radii; the sides are LineDef values and are not checked.
				if (!width.IsAbs)
					throw new System.Exception(string.Format(Strings.Style.Errors.RadiusNotAbs, width));
			}

			#endregion

			#region Getters/Setters for props

			public LineDef Left
			{
				get { return (LineDef)m_Style.GetPropValue(_left, null); }
				set { m_Style.SetPropValue(_left, value); }
			}

			public LineDef Top
			{
				get { return (LineDef)m_Style.GetPropValue(_top, null); }
				set { m_Style.SetPropValue(_top, value); }
			}

			public LineDef Right
			{
				get { return (LineDef)m_Style.GetPropValue(_right, null); }
				set { m_Style.SetPropValue(_right, value); }
			}

			public LineDef Bottom
			{
				get { return (LineDef)m_Style.GetPropValue(_bottom, null); }
				set { m_Style.SetPropValue(_bottom, value); }
			}

			public LineDef All
			{
				set
				{
					// Sets the same LineDef on all four sides and leaves the radii untouched.
					m_Style.SetPropValue(_left, value);
					m_Style.SetPropValue(_top, value);
					m_Style.SetPropValue(_right, value);
					m_Style.SetPropValue(_bottom, value);
				}
			}

			public Unit RadiusX
			{
				get { return new Unit((LengthBase)m_Style.GetPropValue(_radiusX, null)); }
				set
				{
					CheckWidth(value);
					m_Style.SetPropValue(_radiusX, value.AsUnit);
				}
			}

			public Unit RadiusY
			{
				get { return new Unit((LengthBase)m_Style.GetPropValue(_radiusY, null)); }
				set
				{
					CheckWidth(value);
					m_Style.SetPropValue(_radiusY, value.AsUnit);
				}
			}

			public bool IsRound
			{
				get
				{
					// A radius that is unset or not a LengthAbs counts as not round.
					var borderRadiusX = m_Style.GetPropValue(_radiusX, null) as LengthAbs;
					if (borderRadiusX == null || borderRadiusX.IsEmpty)
						return false;

					var borderRadiusY = m_Style.GetPropValue(_radiusY, null) as LengthAbs;
					if (borderRadiusY == null || borderRadiusY.IsEmpty)
						return false;

					return true;
				}
			}

			public string LeftExpr
			{
				get { return m_Style.GetPropExpr(_left); }
				set { m_Style.SetPropExpr(_left, value); }
			}

			public string TopExpr
			{
				get { return m_Style.GetPropExpr(_top); }
				set { m_Style.SetPropExpr(_top, value); }
			}

			public string RightExpr
			{
				get { return m_Style.GetPropExpr(_right); }
				set { m_Style.SetPropExpr(_right, value); }
			}

			public string BottomExpr
			{
				get { return m_Style.GetPropExpr(_bottom); }
				set { m_Style.SetPropExpr(_bottom, value); }
			}

			public string RadiusXExpr
			{
				get { return m_Style.GetPropExpr(_radiusX); }
				set { m_Style.SetPropExpr(_radiusX, value); }
			}

			public string RadiusYExpr
			{
				get { return m_Style.GetPropExpr(_radiusY); }
				set { m_Style.SetPropExpr(_radiusY, value); }
			}

			#endregion

			#region DeletePropValue methods

			void IBorders.ResetAll()
			{
				// Also clears both radii.
				m_Style.DeletePropValue(_left);
				m_Style.DeletePropValue(_top);
				m_Style.DeletePropValue(_right);
				m_Style.DeletePropValue(_bottom);

				// radiuses
				m_Style.DeletePropValue(_radiusX);
				m_Style.DeletePropValue(_radiusY);
			}

			void IBorders.ResetLeft()
			{
				m_Style.DeletePropValue(_left);
			}

			bool IBorders.HasLeft
			{
				get { return m_Style.GetPropIndex(_left) >= 0; }
			}

			void IBorders.ResetTop()
			{
				m_Style.DeletePropValue(_top);
			}

			bool IBorders.HasTop
			{
				get { return m_Style.GetPropIndex(_top) >= 0; }
			}

			void IBorders.ResetRight()
			{
				m_Style.DeletePropValue(_right);
			}

			bool IBorders.HasRight
			{
				get { return m_Style.GetPropIndex(_right) >= 0; }
			}

			void IBorders.ResetBottom()
			{
				m_Style.DeletePropValue(_bottom);
			}

			bool IBorders.HasBottom
			{
				get { return m_Style.GetPropIndex(_bottom) >= 0; }
			}

			void IBorders.ResetRadiusX()
			{
				this.m_Style.DeletePropValue(_radiusX);
			}

			bool IBorders.HasRadiusX
			{
				get { return this.m_Style.GetPropIndex(_radiusX) >= 0; }
			}

			void IBorders.ResetRadiusY()
			{
				this.m_Style.DeletePropValue(_radiusY);
			}

			bool IBorders.HasRadiusY
			{
				get { return this.m_Style.GetPropIndex(_radiusY) >= 0; }
			}

			#endregion
		}

		#endregion

		#region ImageAlignTemp

		/// <summary>
		/// Seven-key view shared by ImageAlign and BackgroundImageAlign.
		/// </summary>
		private sealed class ImageAlignTemp : StyleTempObject, IImageAlign
		{
			private int _alignHorz;
			private int _alignVert;
			private int _keepAspectRatio;
			private int _stretchHorz;
			private int _stretchVert;
			private int _tileHorz;
			private int _tileVert;

			public ImageAlignTemp(
				Style style,
				int alignHorz, int alignVert,
				int keepAspectRatio,
				int stretchHorz, int stretchVert,
				int tileHorz, int tileVert)
				: base(style)
			{
				_alignHorz = alignHorz;
				_alignVert = alignVert;
				_keepAspectRatio = keepAspectRatio;
				_stretchHorz = stretchHorz;
				_stretchVert = stretchVert;
				_tileHorz = tileHorz;
				_tileVert = tileVert;
			}

			#region Getters/Setters for props

			public ImageAlignHorzEnum AlignHorz
			{
				get { return (ImageAlignHorzEnum)m_Style.GetPropValue(_alignHorz, null); }
				set { m_Style.SetPropValue(_alignHorz, value); }
			}

			public ImageAlignVertEnum AlignVert
			{
				get { return (ImageAlignVertEnum)m_Style.GetPropValue(_alignVert, null); }
				set { m_Style.SetPropValue(_alignVert, value); }
			}

			public bool KeepAspectRatio
			{
				get { return (bool)m_Style.GetPropValue(_keepAspectRatio, null); }
				set { m_Style.SetPropValue(_keepAspectRatio, value); }
			}

			public bool StretchHorz
			{
				get { return (bool)m_Style.GetPropValue(_stretchHorz, null); }
				set { m_Style.SetPropValue(_stretchHorz, value); }
			}
			
			public bool StretchVert
			{
				get { return (bool)m_Style.GetPropValue(_stretchVert, null); }
				set { m_Style.SetPropValue(_stretchVert, value); }
			}
			
			public bool TileHorz
			{
				get { return (bool)m_Style.GetPropValue(_tileHorz, null); }
				set { m_Style.SetPropValue(_tileHorz, value); }
			}
			
			public bool TileVert
			{
				get { return (bool)m_Style.GetPropValue(_tileVert, null); }
				set { m_Style.SetPropValue(_tileVert, value); }
			}

			public bool BestFit
			{
				// BestFit is true only when both stretches and KeepAspectRatio are true. Setting
				// true sets all three; setting false clears only KeepAspectRatio and leaves the
				// stretches. Setting the current value writes nothing.
				get { return (StretchHorz && StretchVert && KeepAspectRatio); }
				set
				{
					if (BestFit != value)
					{
						if (value)
						{
							this.StretchHorz = true;
							this.StretchVert = true;
							this.KeepAspectRatio = true;
						}
						else
							this.KeepAspectRatio = false;
					}
				}
			}

			public string AlignHorzExpr
			{
				get { return m_Style.GetPropExpr(_alignHorz); }
				set { m_Style.SetPropExpr(_alignHorz, value); }
			}

			public string AlignVertExpr
			{
				get { return m_Style.GetPropExpr(_alignVert); }
				set { m_Style.SetPropExpr(_alignVert, value); }
			}

			public string KeepAspectRatioExpr
			{
				get { return m_Style.GetPropExpr(_keepAspectRatio); }
				set { m_Style.SetPropExpr(_keepAspectRatio, value); }
			}

			public string StretchHorzExpr
			{
				get { return m_Style.GetPropExpr(_stretchHorz); }
				set { m_Style.SetPropExpr(_stretchHorz, value); }
			}

			public string StretchVertExpr
			{
				get { return m_Style.GetPropExpr(_stretchVert); }
				set { m_Style.SetPropExpr(_stretchVert, value); }
			}

			public string TileHorzExpr
			{
				get { return m_Style.GetPropExpr(_tileHorz); }
				set { m_Style.SetPropExpr(_tileHorz, value); }
			}

			public string TileVertExpr
			{
				get { return m_Style.GetPropExpr(_tileVert); }
				set { m_Style.SetPropExpr(_tileVert, value); }
			}

			#endregion

			#region DeletePropValue methods

			void IImageAlign.ResetAll()
			{
				// Removes all seven values; expressions stay.
				m_Style.DeletePropValue(_alignHorz);
				m_Style.DeletePropValue(_alignVert);
				m_Style.DeletePropValue(_keepAspectRatio);
				m_Style.DeletePropValue(_stretchHorz);
				m_Style.DeletePropValue(_stretchVert);
				m_Style.DeletePropValue(_tileHorz);
				m_Style.DeletePropValue(_tileVert);
			}

			void IImageAlign.ResetAlignHorz()
			{
				this.m_Style.DeletePropValue(_alignHorz);
			}

			bool IImageAlign.HasAlignHorz
			{
				get { return this.m_Style.GetPropIndex(_alignHorz) >= 0; }
			}

			void IImageAlign.ResetAlignVert()
			{
				this.m_Style.DeletePropValue(_alignVert);
			}

			bool IImageAlign.HasAlignVert
			{
				get { return this.m_Style.GetPropIndex(_alignVert) >= 0; }
			}

			void IImageAlign.ResetStretchHorz()
			{
				this.m_Style.DeletePropValue(_stretchHorz);
			}

			bool IImageAlign.HasStretchHorz
			{
				get { return this.m_Style.GetPropIndex(_stretchHorz) >= 0; }
			}

			void IImageAlign.ResetStretchVert()
			{
				this.m_Style.DeletePropValue(_stretchVert);
			}

			bool IImageAlign.HasStretchVert
			{
				get { return this.m_Style.GetPropIndex(_stretchVert) >= 0; }
			}

			void IImageAlign.ResetKeepAspectRatio()
			{
				this.m_Style.DeletePropValue(_keepAspectRatio);
			}

			bool IImageAlign.HasKeepAspectRatio
			{
				get { return this.m_Style.GetPropIndex(_keepAspectRatio) >= 0; }
			}

			void IImageAlign.ResetTileHorz()
			{
				this.m_Style.DeletePropValue(_tileHorz);
			}

			bool IImageAlign.HasTileHorz
			{
				get { return this.m_Style.GetPropIndex(_tileHorz) >= 0; }
			}

			void IImageAlign.ResetTileVert()
			{
				this.m_Style.DeletePropValue(_tileVert);
			}

			bool IImageAlign.HasTileVert
			{
				get { return this.m_Style.GetPropIndex(_tileVert) >= 0; }
			}

			#endregion
		}

		#endregion

		#region GridLinesTemp

		/// <summary>
		/// View over six LineDef keys: four outer lines plus the inner vertical and horizontal
		/// lines.
		/// </summary>
		private sealed class GridLinesTemp : StyleTempObject, IGridLines
		{
			private int _left;
			private int _top;
			private int _right;
			private int _bottom;
			private int _vert;
			private int _horz;

			public GridLinesTemp(
				Style style,
				int left, int top,
				int right, int bottom,
				int vert, int horz)
				: base(style)
			{
				_left = left;
				_top = top;
				_right = right;
				_bottom = bottom;
				_vert = vert;
				_horz = horz;
			}

			#region Getters/Setters for props

			public LineDef Left
			{
				get { return (LineDef)m_Style.GetPropValue(_left, null); }
				set { m_Style.SetPropValue(_left, value); }
			}

			public LineDef Top
			{
				get { return (LineDef)m_Style.GetPropValue(_top, null); }
				set { m_Style.SetPropValue(_top, value); }
			}

			public LineDef Right
			{
				get { return (LineDef)m_Style.GetPropValue(_right, null); }
				set { m_Style.SetPropValue(_right, value); }
			}

			public LineDef Bottom
			{
				get { return (LineDef)m_Style.GetPropValue(_bottom, null); }
				set { m_Style.SetPropValue(_bottom, value); }
			}

			public LineDef Vert
			{
				get { return (LineDef)m_Style.GetPropValue(_vert, null); }
				set { m_Style.SetPropValue(_vert, value); }
			}

			public LineDef Horz
			{
				get { return (LineDef)m_Style.GetPropValue(_horz, null); }
				set { m_Style.SetPropValue(_horz, value); }
			}

			public LineDef All
			{
				set
				{
					// Sets all six lines, including the inner vertical and horizontal lines.
					m_Style.SetPropValue(_left, value);
					m_Style.SetPropValue(_top, value);
					m_Style.SetPropValue(_right, value);
					m_Style.SetPropValue(_bottom, value);
					m_Style.SetPropValue(_vert, value);
					m_Style.SetPropValue(_horz, value);
				}
			}

			public string LeftExpr
			{
				get { return m_Style.GetPropExpr(_left); }
				set { m_Style.SetPropExpr(_left, value); }
			}

			public string TopExpr
			{
				get { return m_Style.GetPropExpr(_top); }
				set { m_Style.SetPropExpr(_top, value); }
			}

			public string RightExpr
			{
				get { return m_Style.GetPropExpr(_right); }
				set { m_Style.SetPropExpr(_right, value); }
			}

			public string BottomExpr
			{
				get { return m_Style.GetPropExpr(_bottom); }
				set { m_Style.SetPropExpr(_bottom, value); }
			}

			public string VertExpr
			{
				get { return m_Style.GetPropExpr(_vert); }
				set { m_Style.SetPropExpr(_vert, value); }
			}

			public string HorzExpr
			{
				get { return m_Style.GetPropExpr(_horz); }
				set { m_Style.SetPropExpr(_horz, value); }
			}

			#endregion

			#region DeletePropValue methods

			void IGridLines.ResetAll()
			{
				m_Style.DeletePropValue(_left);
				m_Style.DeletePropValue(_top);
				m_Style.DeletePropValue(_right);
				m_Style.DeletePropValue(_bottom);
				m_Style.DeletePropValue(_vert);
				m_Style.DeletePropValue(_horz);
			}

			void IGridLines.ResetLeft()
			{
				m_Style.DeletePropValue(_left);
			}

			bool IGridLines.HasLeft
			{
				get { return m_Style.GetPropIndex(_left) >= 0; }
			}

			void IGridLines.ResetTop()
			{
				m_Style.DeletePropValue(_top);
			}

			bool IGridLines.HasTop
			{
				get { return m_Style.GetPropIndex(_top) >= 0; }
			}

			void IGridLines.ResetRight()
			{
				m_Style.DeletePropValue(_right);
			}

			bool IGridLines.HasRight
			{
				get { return m_Style.GetPropIndex(_right) >= 0; }
			}

			void IGridLines.ResetBottom()
			{
				m_Style.DeletePropValue(_bottom);
			}

			bool IGridLines.HasBottom
			{
				get { return m_Style.GetPropIndex(_bottom) >= 0; }
			}

			void IGridLines.ResetVert()
			{
				this.m_Style.DeletePropValue(_vert);
			}

			bool IGridLines.HasVert
			{
				get { return this.m_Style.GetPropIndex(_vert) >= 0; }
			}

			void IGridLines.ResetHorz()
			{
				this.m_Style.DeletePropValue(_horz);
			}

			bool IGridLines.HasHorz
			{
				get { return this.m_Style.GetPropIndex(_horz) >= 0; }
			}

			#endregion
		}

		#endregion

		#region ShadowTemp

		/// <summary>
		/// View over the five shadow keys; only Transparency and Distance are checked on write.
		/// </summary>
		private sealed class ShadowTemp : StyleTempObject, IShadow
		{
			private int _transparency;
			private int _size;
			private int _distance;
			private int _angle;
			private int _color;

			public ShadowTemp(Style style,
				int transparency, int size, int distance, int angle, int color)
				: base(style)
			{
				_transparency = transparency;
				_size = size;
				_distance = distance;
				_angle = angle;
				_color = color;
			}

			#region Checkers

			private void CheckSize(Unit width)
			{
				// The distance must be an absolute unit.
				if (!width.IsAbs)
					throw new System.Exception(string.Format(Strings.Style.Errors.DistanceNotAbs, width));
			}

			private void CheckTransparency(float transparency)
			{
				// The accepted range is 0 through 100 inclusive. For example, 100 is accepted and
				// hides the shadow in IsShadowVisible, while 100.5 throws.
				if (transparency < 0 || transparency > 100)
					throw new System.Exception(string.Format(Strings.Style.Errors.Transparency, transparency));
			}

			#endregion

			#region Getters/Setters for props

			public float Transparency
			{
				get { return (float)m_Style.GetPropValue(_transparency, null); }
				set
				{
					CheckTransparency(value);
					m_Style.SetPropValue(_transparency, value);
				}
			}
			public float Size
			{
				get { return (float)m_Style.GetPropValue(_size, null); }
				set { m_Style.SetPropValue(_size, value); }
			}
			public Unit Distance
			{
				get { return new Unit((LengthBase)m_Style.GetPropValue(_distance, null)); }
				set
				{
					CheckSize(value);
					m_Style.SetPropValue(_distance, value.AsUnit);
				}
			}
			public float Angle
			{
				get { return (float)m_Style.GetPropValue(_angle, null); }
				set { m_Style.SetPropValue(_angle, value); }
			}
			public Color Color
			{
				get { return (Color)m_Style.GetPropValue(_color, null); }
				set { m_Style.SetPropValue(_color, value); }
			}

			public string TransparencyExpr
			{
				get { return m_Style.GetPropExpr(_transparency); }
				set { m_Style.SetPropExpr(_transparency, value); }
			}
			
			public string SizeExpr
			{
				get { return m_Style.GetPropExpr(_size); }
				set { m_Style.SetPropExpr(_size, value); }
			}
			
			public string DistanceExpr
			{
				get { return m_Style.GetPropExpr(_distance); }
				set { m_Style.SetPropExpr(_distance, value); }
			}
			
			public string AngleExpr
			{
				get { return m_Style.GetPropExpr(_angle); }
				set { m_Style.SetPropExpr(_angle, value); }
			}
			
			public string ColorExpr
			{
				get { return m_Style.GetPropExpr(_color); }
				set { m_Style.SetPropExpr(_color, value); }
			}

			#endregion

			#region DeletePropValue methods

			void IShadow.ResetAll()
			{
				// Removes the five values; expressions stay.
				m_Style.DeletePropValue(_transparency);
				m_Style.DeletePropValue(_size);
				m_Style.DeletePropValue(_distance);
				m_Style.DeletePropValue(_angle);
				m_Style.DeletePropValue(_color);
			}

			void IShadow.ResetTransparency()
			{
				m_Style.DeletePropValue(_transparency);
			}

			bool IShadow.HasTransparency
			{
				get { return m_Style.GetPropIndex(_transparency) >= 0; }
			}

			void IShadow.ResetSize()
			{
				m_Style.DeletePropValue(_size);
			}

			bool IShadow.HasSize
			{
				get { return m_Style.GetPropIndex(_size) >= 0; }
			}

			void IShadow.ResetDistance()
			{
				m_Style.DeletePropValue(_distance);
			}

			bool IShadow.HasDistance
			{
				get { return m_Style.GetPropIndex(_distance) >= 0; }
			}

			void IShadow.ResetAngle()
			{
				m_Style.DeletePropValue(_angle);
			}

			bool IShadow.HasAngle
			{
				get { return m_Style.GetPropIndex(_angle) >= 0; }
			}

			void IShadow.ResetColor()
			{
				m_Style.DeletePropValue(_color);
			}

			bool IShadow.HasColor
			{
				get { return m_Style.GetPropIndex(_color) >= 0; }
			}
			#endregion
		}

		#endregion

		#endregion
	}
	#endregion
}
