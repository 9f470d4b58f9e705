/*
 * Gives a code to each ribbon item kind: 37 members numbered implicitly from Abstract=0 to
 * TrackBar=36. Inserting a member anywhere but the end renumbers every member after it.
 */
namespace C1.Win.Ribbon
{
	enum RibbonItemTypeCode
	{
		/// <summary>
		/// Abstract is 0, so a code that was never assigned reads as Abstract.
		/// </summary>
		Abstract,
		AppMenu,
		BackstageViewTab,
		BackstageView,
		BottomToolBar,
		Button,
		CheckBox,
		ColorPicker,
		ColorPickerItem,
		ComboBox,
		ConfigToolBar,
		ContextualTabGroup,
		ControlHost,
		DatePicker,
		FontComboBox,
		Gallery,
		GalleryItem,
		Group,
		Label,
		ListItem,
		Menu,
		NumericBox,
		ProgressBar,
		Qat,
		QatGroupButton,
		Ribbon,
		Separator,
		SplitButton,
		StatusBar,
		Tab,
		TextBox,
		TimePicker,
		ToggleButton,
		ToggleGroup,
		ToolBar,
		TopToolBar,
		TrackBar,
	}
}
