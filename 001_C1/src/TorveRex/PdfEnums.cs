using System;

namespace C1.TorveRex
{
	/// <summary>
	/// How TrueType fonts are written: referenced by name, or embedded into the file.
	/// </summary>
	internal enum FontTypeEnum
	{
		TrueType,
		Embedded,
	}

	/// <summary>
	/// Compression of content streams and images; the values are the zlib levels.
	/// </summary>
	internal enum CompressionEnum
	{
		Default = -1,
		None = 0,
	}

	/// <summary>
	/// Image quality: JPEG quality and the pixel budget of rasterized images.
	/// </summary>
	internal enum ImageQualityEnum
	{
		Low,
		Medium,
		Default,
		High,
	}

	/// <summary>
	/// PDF blend modes written in a graphics state (/BM).
	/// </summary>
	internal enum BlendMode
	{
		Normal,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		HardLight,
		SoftLight,
		Difference,
		Exclusion,
	}

	/// <summary>
	/// Page layout in the viewer; the first five have the order of C1.FenleVel.Export.PageLayoutEnum.
	/// </summary>
	internal enum PageLayoutEnum
	{
		ViewerDefault,
		SinglePage,
		OneColumn,
		TwoColumnLeft,
		TwoColumnRight,
		TwoPageLeft,
		TwoPageRight,
	}

	/// <summary>
	/// Page mode in the viewer; the first five have the order of C1.FenleVel.Export.PageModeEnum.
	/// </summary>
	internal enum PageModeEnum
	{
		Automatic,
		UseNone,
		UseOutlines,
		UseThumbs,
		FullScreen,
		UseOC,
		UseAttachments,
	}

	/// <summary>
	/// PDF/A conformance of the written file.
	/// </summary>
	internal enum PdfConformanceLevel
	{
		None,
		PdfA2B,
	}

	/// <summary>
	/// Standard security handler: RC4 40 bit (R2), RC4 128 bit (R3), AES 128 bit (R4).
	/// </summary>
	internal enum PdfEncryptionType
	{
		Standard40,
		Standard128,
		Aes128,
	}

	/// <summary>
	/// Field types; the numbers are those of TorveRexAcrofieldType that the form field records
	/// of a page metafile carry.
	/// </summary>
	internal enum PdfFieldType
	{
		PushButton = 1,
		CheckBox = 2,
		Combo = 3,
		RadioButton = 4,
		Text = 5,
		List = 6,
	}

	/// <summary>
	/// Field flags (/Ff); the values are the bits of the PDF field flags.
	/// </summary>
	[Flags]
	internal enum PdfAcrofieldFlags
	{
		ReadOnly = 1 << 0,
		Required = 1 << 1,
		Multiline = 1 << 12,
		Password = 1 << 13,
		PushButton = 1 << 16,
		Combo = 1 << 17,
		Edit = 1 << 18,
		Sort = 1 << 19,
		FileSelect = 1 << 20,
		Multiselect = 1 << 21,
		DoNotSpellCheck = 1 << 22,
		DoNotScroll = 1 << 23,
	}

	internal enum CheckmarkType
	{
		Default,
		Check,
		Circle,
	}

	internal enum CommentState
	{
		None,
	}

	internal enum FieldBorderStyle
	{
		Solid,
	}

	/// <summary>
	/// Border width of a field in points.
	/// </summary>
	internal enum FieldBorderWidth
	{
		None = 0,
		Thin = 1,
		Thick = 3,
	}

	internal enum FieldVisibility
	{
		Visible,
		Hidden,
	}

	internal enum ButtonLayout
	{
		TextOnly,
	}

	internal enum ButtonAction
	{
		CallMenu,
		OpenUrl,
		OpenFile,
		GotoPage,
		ShowField,
		HideField,
		ClearFields,
	}

	/// <summary>
	/// Button events; the enumerator of PdfPushButton.ActionCollection walks them in this order.
	/// </summary>
	internal enum ButtonStateChange
	{
		Released,
		Pressed,
		GotFocus,
		LostFocus,
		MouseEnter,
		MouseLeave,
	}

	/// <summary>
	/// State of the path under construction (BeginPath ... EndPath) of a TorveRexDocument.
	/// </summary>
	internal enum PdfDocumentPathState
	{
		None,
		Construct,
		Ended,
	}

	/// <summary>
	/// Field type of an input render object, written into the form field record of a page.
	/// </summary>
	internal enum TorveRexAcrofieldType
	{
		None,
		Push,
		Button,
		ComboBox,
		RadioButton,
		TextBox,
	}

	/// <summary>
	/// Field flags of an input render object, written into the form field record of a page.
	/// </summary>
	[Flags]
	internal enum TorveRexAcrofieldFlags
	{
		None = 0,
		ReadOnly = 1,
		Password = 2,
	}
}
