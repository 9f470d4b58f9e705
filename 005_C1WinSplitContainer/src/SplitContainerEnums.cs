using System;

namespace C1.Win.SplitContainer
{
	/// <summary>
	/// Specifies the visual style of a <see cref="C1SplitContainer"/>. Every value but Custom has a
	/// colour preset (ScPreset); Custom means the colours were set one by one.
	/// </summary>
	public enum VisualStyle
	{
		/// <summary>The colours set on the control are used as they are.</summary>
		Custom,
		/// <summary>The system colours.</summary>
		System,
		/// <summary>Office 2007 blue.</summary>
		Office2007Blue,
		/// <summary>Office 2007 black.</summary>
		Office2007Black,
		/// <summary>Office 2007 silver.</summary>
		Office2007Silver,
		/// <summary>Office 2010 blue.</summary>
		Office2010Blue,
		/// <summary>Office 2010 black.</summary>
		Office2010Black,
		/// <summary>Office 2010 silver.</summary>
		Office2010Silver,
		/// <summary>Windows 7.</summary>
		Windows7,
	}

	/// <summary>
	/// Specifies the border of the <see cref="C1SplitContainer"/> that a
	/// <see cref="C1SplitterPanel"/> is docked to. Top is the default.
	/// </summary>
	public enum PanelDockStyle
	{
		/// <summary>The panel is docked to the top.</summary>
		Top,
		/// <summary>The panel is docked to the bottom.</summary>
		Bottom,
		/// <summary>The panel is docked to the left.</summary>
		Left,
		/// <summary>The panel is docked to the right.</summary>
		Right,
	}

	/// <summary>
	/// Specifies the alignment of the text in a panel header. Left is the default.
	/// </summary>
	public enum PanelTextAlign
	{
		/// <summary>The text is aligned to the left.</summary>
		Left,
		/// <summary>The text is centered.</summary>
		Center,
		/// <summary>The text is aligned to the right.</summary>
		Right,
	}

	/// <summary>
	/// Represents the method that handles the <see cref="C1SplitterPanel.DrawHeader"/> event.
	/// </summary>
	public delegate void DrawHeaderEventHandler(object sender, DrawHeaderEventArgs e);

	/// <summary>
	/// Represents the method that handles the <see cref="C1SplitterPanel.DrawSplitter"/> event.
	/// </summary>
	public delegate void DrawSplitterEventHandler(object sender, DrawSplitterEventArgs e);

	/// <summary>
	/// The style properties that a panel hands on to the containers nested in it (docked Fill).
	/// </summary>
	internal enum NestedStyleProperty
	{
		InnerVisualStyle,
		BackColor,
		ForeColor,
		Font,
		BorderColor,
		BoldHeaderFont,
		HeaderBackColor,
		HeaderForeColor,
		HeaderHeight,
		HeaderLineWidth,
		HeaderTextOffset,
		LineBelowHeader,
		CloseButtonToolTip,
		CollapsedToolTip,
		CollapsingToolTip,
		CollapsingAreaColor,
		CollapsingCueColor,
		EnlargeCollapsingHandle,
		FixedLineColor,
		FixedLineWidth,
		SplitterColor,
		SplitterMovingColor,
		SplitterMovingOpacity,
		SplitterWidth,
		UseSizingCursor,
		ToolTipGradient,
		ToolTipBackColor,
		ToolTipForeColor,
		ToolTipFont,
		ToolTipBorder,
		ToolTipBorderColor,
		ToolTipShadow,
		ToolTipRoundedCorners,
		ToolTipUseFading,
	}

	/// <summary>
	/// The elements styled by <see cref="ScTheme"/>; the values index its style array, from 0
	/// without gaps.
	/// </summary>
	internal enum ScStyles
	{
		Splitter,
		FixedLine,
		CollapsingArea,
		CollapsingHandle,
		OuterPanel,
		PanelHeader,
		PanelHeaderText,
		PanelHost,
		PanelTextCell,
		CloseButtonCell,
		CloseButton,
		ViewPanel,
	}

	/// <summary>
	/// The band of the display DPI; its name is the suffix of the per-DPI button images.
	/// </summary>
	internal enum DpiMode
	{
		Default,
		Dpi120,
		Dpi144,
		Dpi192,
		Dpi240,
		HighDpi,
	}
}
