/*
 * Shared enumerations for theme settings of the themed controls, many named with a prefix such as
 * Chart_ or Flex_, plus the IC1ThemeControl callback interface. Most number their members
 * implicitly from 0, so member order is the stored value. Several are byte-backed, and a few set
 * explicit or negative values. Enums with like-sounding members can be cast into one another only
 * where their numbering also lines up, which the notes below trace.
 */
using System.Reflection;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// General is 0, so it is the value of an unset field.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum AlignHorzEnum
	{
		General,
		Near,
		Center,
		Far,
		Justify,
	}

	/// <summary>
	/// Center is 1 here but 2 in AlignHorzEnum, so these two must not be cast into each other.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum AlignVertEnum
	{
		Top,
		Center,
		Bottom,
	}

	/// <summary>
	/// Byte-backed, with NotSet as 0; Center is 3 here, placed after Far, unlike AlignHorzEnum
	/// where Center is 2.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Alignment : byte
	{
		NotSet,
		Near,
		Far,
		Center,
		Spread,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum BackgroundGradient
	{
		None,
		Automatic,
		Silver,
		Blue,
		Gold,
		Olive,
		Vista,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum BackgroundPictureDrawModeEnum
	{
		Center,
		Stretch,
		Tile,
		Fill,
	}

	/// <summary>
	/// Raised is 2 here but 3 in Flex_BorderStyleEnum, which inserts Double, so convert between
	/// them by name, not by value.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum BorderType
	{
		None,
		Flat,
		Raised,
		Inset,
		Groove,
		Fillet,
		RaisedBevel,
		InsetBevel,
	}

	/// <summary>
	/// None at 0 shifts the dash styles by one against C1MapDashStyle: Solid is 1 here and 0 there.
	/// Gantt_ProgressLineStyle has this same list and numbering.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum C1GaugeBorderStyle
	{
		None,
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum C1MapDashStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
	}

	/// <summary>
	/// Same eleven members in the same order as Chart_GradientStyleEnum, so equal names share equal
	/// values, with Radial at 9 in both.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum C1MapGradientStyle
	{
		None,
		Horizontal,
		HorizontalCenter,
		Vertical,
		VerticalCenter,
		Diagonal,
		DiagonalCenter,
		DiagonalBack,
		DiagonalBackCenter,
		Radial,
		FromCenter,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Chart_AlignImageEnum
	{
		Hide,
		Left,
		Right,
		Top,
		Bottom,
		Center,
		Scale,
		Stretch,
		Tile,
	}

	/// <summary>
	/// NotSet is 0 and None is 1, so an unset field reads as NotSet rather than None.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Chart_BorderStyleEnum
	{
		NotSet,
		None,
		Empty,
		Solid,
		Raised,
		Inset,
		RaisedBevel,
		InsetBevel,
		Groove,
		Fillet,
		Double,
		Dashed,
		Opaque,
	}

	/// <summary>
	/// The two negative values sit before Standard at 0, and the named palettes count up from
	/// Office at 1 to Verve at 21.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Chart_ColorGeneration
	{
		CopyCurrentToCustom = -2,
		Custom = -1,
		Standard = 0,
		Office,
		GrayScale,
		Apex,
		Aspect,
		Civic,
		Concourse,
		Equity,
		Flow,
		Foundry,
		Median,
		Metro,
		Module,
		Opulent,
		Oriel,
		Origin,
		Paper,
		Solstice,
		Technic,
		Trek,
		Urban,
		Verve,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Chart_GradientStyleEnum
	{
		None,
		Horizontal,
		HorizontalCenter,
		Vertical,
		VerticalCenter,
		Diagonal,
		DiagonalCenter,
		DiagonalBack,
		DiagonalBackCenter,
		Radial,
		FromCenter,
	}

	/// <summary>
	/// Each member's value times 90 equals the number in its name: Rotate180 is 2.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Chart_RotationEnum
	{
		Rotate0,
		Rotate90,
		Rotate180,
		Rotate270,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum CheckBoxStyleEnum
	{
		System,
		Office2007Black,
		Office2007Blue,
		Office2007Silver,
		Office2010Black,
		Office2010Blue,
		Office2010Silver,
		Office2013,
		Windows10,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Dock_SizeMode
	{
		Normal,
		Fit,
		FillToEnd,
	}

	/// <summary>
	/// This and the other Flex_ enums below are byte-backed, so their values must stay within 0 to
	/// 255.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Flex_BorderDirEnum : byte
	{
		Both,
		Horizontal,
		Vertical,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Flex_BorderStyleEnum : byte
	{
		None,
		Flat,
		Double,
		Raised,
		Inset,
		Groove,
		Fillet,
		Dotted,
	}

	/// <summary>
	/// None is last, at 4, not 0, so an unset field reads as TextOnly.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Flex_DisplayEnum : byte
	{
		TextOnly,
		ImageOnly,
		Overlay,
		Stack,
		None,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Flex_FocusRectEnum : byte
	{
		None,
		Light,
		Heavy,
		Solid,
		Raised,
		Inset,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Flex_TextDirectionEnum : byte
	{
		Normal,
		Up,
		Down,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Flex_TextEffectEnum : byte
	{
		Flat,
		Raised,
		Inset,
	}

	/// <summary>
	/// Values are sequential rather than powers of two, and the type has no Flags attribute, so
	/// each member is a single choice: Lines | Symbols gives 3, which is ButtonBar.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Flex_TreeStyleFlags : byte
	{
		None,
		Lines,
		Symbols,
		ButtonBar,
		Leaf,
		Complete,
		Simple,
		CompleteLeaf,
		SimpleLeaf,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum ForegroundPicturePosition
	{
		Near,
		Far,
		LeftOfText,
		RightOfText,
		TopOfText,
		BottomOfText,
		PictureOnly,
		TextOnly,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Gantt_BarShape
	{
		None,
		ThickBar,
		TopBar,
		MiddleBar,
		BottomBar,
		TopLine,
		MiddleLine,
		BottomLine,
		Frame,
		HalfFrame,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Gantt_HatchPattern
	{
		Empty,
		SolidBrush,
		Gradient,
		Percent25,
		Percent50,
		Percent70,
		ForwardDiagonal,
		BackwardDiagonal,
		DiagonalCross,
		Vertical,
		Horizontal,
		NarrowVertical,
		NarrowHorizontal,
		Confetti,
		ZigZag,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Gantt_ProgressLineStyle
	{
		None,
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Gantt_TaskProperty
	{
		None,
		Name,
		Mode,
		Calendar,
		Duration,
		DurationUnits,
		Start,
		Finish,
		PercentComplete,
		Deadline,
		ConstraintType,
		ConstraintDate,
		Predecessors,
		ResourceNames,
		Notes,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum GradientMode
	{
		None,
		Horizontal,
		Vertical,
		DiagonalDown,
		DiagonalUp,
		Radial,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum GroupTabStyle
	{
		FullWidth,
		Office2007,
		Office2016,
	}

	/// <summary>
	/// Implementers receive the theme as a plain object and must cast it themselves.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal interface IC1ThemeControl
	{
		void ThemeChanged(object theme);
	}

	/// <summary>
	/// Default is last, at 8, so it is not the zero value; an unset field reads as Clip.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum ImageScaling
	{
		Clip,
		Stretch,
		Scale,
		Tile,
		TileStretch,
		TileStretchHorizontal,
		TileStretchVertical,
		Hide,
		Default,
	}

	/// <summary>
	/// Where a theme image is placed inside its rectangle (used by DrawHelper).
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum ImageAlignment
	{
		/// <summary>
		/// Members are laid out row by row, so a value equals row times 3 plus column: RightCenter
		/// is 1 * 3 + 2 = 5.
		/// </summary>
		LeftTop,
		CenterTop,
		RightTop,
		LeftCenter,
		CenterCenter,
		RightCenter,
		LeftBottom,
		CenterBottom,
		RightBottom,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum ImageSetEnum
	{
		Classic,
		Flat,
		XP,
		XP2,
		XP3,
		Adobe,
		OsX,
		Original,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum LineStyle
	{
		None,
		Single,
		Double,
		Raised,
		Inset,
	}

	/// <summary>
	/// Explicit values with gaps and no member for 0, 1 or 4; an unset field holds 0, which matches
	/// no member.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum PaletteType
	{
		Office2007 = 2,
		Office2010 = 3,
		Office2016 = 5,
		Office2016Dark = 6,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum RadialMenuTooltipPosition : byte
	{
		None,
		Left,
		Top,
		Right,
		Bottom,
	}

	/// <summary>
	/// DarkGray is 2 and White is 3 here, against 0 and 2 in Ribbon_ThemeLightness, so the two are
	/// not interchangeable by value.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Ribbon365_ThemeLightness
	{
		Colorful,
		Black,
		DarkGray,
		White,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Ribbon_ThemeColor
	{
		Azure,
		Blue,
		Green,
		Orange,
		Orchid,
		Red,
		Teal,
		Violet,
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum Ribbon_ThemeLightness
	{
		DarkGray,
		LightGray,
		White,
	}

	/// <summary>
	/// Same byte type and numbering as Flex_TextDirectionEnum, so a cast between them keeps the
	/// meaning: Up is 1 in both.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal enum TextDirection : byte
	{
		Normal,
		Up,
		Down,
	}
}
