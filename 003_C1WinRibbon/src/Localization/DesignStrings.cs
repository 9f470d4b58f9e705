/*
 * Supplies the English text used by the ribbon and status bar design-time tooling. Each string is
 * read through a static property that asks StringsManager for a localized version and passes along
 * the literal as a fallback. MiscStrings gives StringsManager the running getter's own MethodBase
 * together with its default. ColorPickerStrings keeps its defaults in a table filled once by its
 * static constructor, then looks them up under a prefixed key using the shared UICulture.
 * UICulture is captured on first read and reused afterward, and no property stores its result, so
 * each read calls StringsManager again.
 */
#region Using directive
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

using C1.Win.Localization;

#endregion

namespace C1.Win.Ribbon.Localization
{
	/// <summary>
	/// This class getting localized string for design time elements.
	/// Don't use this class for runtime.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DesignStrings
	{
		#region Localized strings
		
		#region Properties
		/// <summary>
		/// Starts as null and changes only through the ResourceManager setter; being static, one
		/// value is shared by every user of the class in the application domain.
		/// </summary>
		static private ResourceManager _rm;
		/// <summary>
		/// Gets or sets <b>ResourceManager</b> for the current class.
		/// </summary>
		static public ResourceManager ResourceManager
		{
			get
			{
				return _rm;
			}
			// The setter stores whatever it is given, null included, with no check, and replaces
			// the manager for all callers at once.
			set
			{
				_rm = value;
			}
		}

		/// <summary>
		/// Cache for UICulture; null until that property is first read, and nothing else in the
		/// class assigns it.
		/// </summary>
		static CultureInfo _ci;
		/// <summary>
		/// Gets <b>CultureInfo</b> for resource try to get.
		/// </summary>
		static public CultureInfo UICulture
		{
			// The first read copies the calling thread's CurrentUICulture into the cache, and
			// every later read returns that same object. If a thread first reads this under de-DE
			// and later switches its UI culture to fr-FR, ColorPickerStrings still looks strings
			// up with de-DE. There is no setter, so the captured culture cannot be replaced from
			// outside.
			get
			{
				if (null == _ci)
				{
					_ci = CultureInfo.CurrentUICulture;
				}
				return _ci;
			}
		}
		#endregion

		#region Miscellaneous Strings
		/// <summary>
		/// Every getter here follows one pattern: it calls StringsManager.GetString with the
		/// MethodBase of the accessor now running, plus the English text to use as the default.
		/// Adding a string means copying that pattern into a new property with its own fallback
		/// literal.
		/// </summary>
		static public class MiscStrings
		{
			static public string AddButton
			{
				get
				{
					// Inside a property getter, GetCurrentMethod returns the accessor method, here
					// get_AddButton, not the property itself. Moving this call into a shared
					// helper would make it return the helper's method instead, so each getter has
					// to make the call directly. The reflection call also runs on every read.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Button");
				}
			}
			static public string AddCheckBox
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add CheckBox");
				}
			}
			static public string AddColorPicker
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ColorPicker");
				}
			}
			static public string AddComboBox
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ComboBox");
				}
			}
			static public string AddContextualTabGroup
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Contextual Tab Group");
				}
			}
			static public string AddControlHost
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ControlHost");
				}
			}
			static public string AddDatePicker
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add DatePicker");
				}
			}
			static public string AddFontComboBox
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Font ComboBox");
				}
			}
			static public string AddGallery
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Gallery");
				}
			}
			static public string AddGroup
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Group");
				}
			}
			static public string AddLabel
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Label");
				}
			}
			static public string AddLauncherButton
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Launcher Button");
				}
			}
			static public string AddMenu
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Menu");
				}
			}
			static public string AddNumericBox
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add NumericBox");
				}
			}
			static public string AddProgressBar
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ProgressBar");
				}
			}
			static public string AddSeparator
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Separator");
				}
			}
			static public string AddSplitButton
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add SplitButton");
				}
			}
			static public string AddTab
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add Tab");
				}
			}
			static public string AddTextBox
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add TextBox");
				}
			}
			static public string AddTimePicker
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add TimePicker");
				}
			}
			/// <summary>
			/// The Add/Remove pairs for the hot item list and Quick Access Toolbar are separate
			/// properties; renaming one changes only its own accessor's MethodBase.
			/// </summary>
			static public string AddToHotItemList
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add to Hot Item List");
				}
			}
			static public string AddToQuickAccessToolbar
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add to Quick Access Toolbar");
				}
			}
			static public string AddToggleButton
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ToggleButton");
				}
			}
			static public string AddToolBar
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add ToolBar");
				}
			}
			static public string AddTrackBar
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add TrackBar");
				}
			}
			/// <summary>
			/// The Amp prefix matches defaults that start with an ampersand. In Windows Forms text,
			/// an ampersand marks the next letter as the access key and is not drawn, so a
			/// translation needs its own ampersand placed before a suitable letter.
			/// </summary>
			static public string AmpAlphabetic
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Alphabetic");
				}
			}
			static public string AmpBodyText
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Body Text");
				}
			}
			static public string AmpCategorized
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Categorized");
				}
			}
			static public string AmpDescription
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Description");
				}
			}
			static public string AmpReset
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Reset");
				}
			}
			static public string AboutC1Ribbon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About C1Ribbon");
				}
			}
			static public string AboutC1StatusBar
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About C1StatusBar");
				}
			}
            static public string About
            {
                get
                {
                    // The {0} is a composite-format placeholder that the caller fills, so a
                    // translated value must keep it. Formatting this default with the value Foo
                    // gives About Foo.
                    return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About {0}");
                }
            }
            static public string Actions
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Actions");
				}
			}
			static public string AddingControlHost
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Adding RibbonControlHost");
				}
			}
			/// <summary>
			/// The Bad...Xml messages end with a period and have no placeholder, so they are shown
			/// as complete sentences.
			/// </summary>
			static public string BadRibbonXml
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Bad Ribbon XML.");
				}
			}
			static public string BadSbXml
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Bad StatusBar XML.");
				}
			}
			static public string C1RibbonDesigner
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1Ribbon Designer");
				}
			}
			static public string C1StatusBarDesigner
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1StatusBar Designer");
				}
			}
			static public string SbLeftPaneItems
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1StatusBar LeftPaneItems");
				}
			}
			static public string SbRightPaneItems
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "C1StatusBar RightPaneItems");
				}
			}
			static public string Cancel
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cancel");
				}
			}
			static public string ChangeImage
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Change Image");
				}
			}
			/// <summary>
			/// Texts ending in a colon, such as this one, sit beside an input or value, and the
			/// colon belongs to the string, so a translation supplies its own.
			/// </summary>
			static public string CueBannerColon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cue:");
				}
			}
			static public string EditGroupCaption
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit group caption");
				}
			}
			static public string EditItemLabel
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit item label");
				}
			}
			static public string EditItemText
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit item text");
				}
			}
			static public string EditTabCaption
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit tab caption");
				}
			}
			static public string EditContextTabCaption
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to edit the caption of contextual tab group");
				}
			}
			static public string ModifyStateOfCheckBox
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to modify state of the check box");
				}
			}
			static public string SwitchTabPage
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Click to switch tab page");
				}
			}
			static public string CloseMainMenu
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Close the main menu");
				}
			}
			static public string ColorScheme
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Color Scheme:");
				}
			}
			static public string ContextualColor
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Contextual Color");
				}
			}
			static public string Copy
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Copy");
				}
			}
			static public string CopyFailed
			{
				get
				{
					// The trailing newline is part of the default, so anything appended directly
					// after it begins on a new line. The other ...Failed strings and
					// UnableToChange share this form.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Copy failed:\n");
				}
			}
			static public string UnableToChange
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Could not change property value:\n");
				}
			}
			static public string Cut
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cut");
				}
			}
			static public string CutFailed
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cut failed:\n");
				}
			}
			static public string Delete
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Delete");
				}
			}
			static public string DeleteFailed
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Delete failed:\n");
				}
			}
			static public string DescriptionColon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Description:");
				}
			}
			static public string EditImageCollection
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Image Collection");
				}
			}
			static public string Editable
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Editable");
				}
			}
			static public string EnableSmartDesigner
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Enable Smart Designer");
				}
			}
			static public string ExistingItems
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Existing Items");
				}
			}
			static public string HideShowItems
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Hide/Show Ribbon Items");
				}
			}
			static public string HideTabHeaderRow
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Hide Tab Header Row");
				}
			}
			static public string HorizontalAlignment
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Horizontal Alignment");
				}
			}
			static public string ImageFileMask
			{
				get
				{
					// The default alternates label and pattern segments separated by vertical
					// bars, giving two pairs: image files with six semicolon-separated patterns,
					// then all files. Only the label segments are prose, and a translation must
					// keep the same number of bars in the same places.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Image Files(*.gif, *.jpg, *.jpeg, *.bmp, *.wmf, *.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.wmf;*.png|All Files(*.*)|*.*");
				}
			}
			static public string Import
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Import...");
				}
			}
			static public string InvalidImageFile
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Invalid image file.");
				}
			}
			static public string LabelColon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Label:");
				}
			}
			static public string LoadRibbonTemplate
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load Ribbon Template");
				}
			}
			static public string LoadSbTemplate
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load StatusBar Template");
				}
			}
			static public string MaxTextLength
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Max Text Length");
				}
			}
			static public string Miscellaneous
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Miscellaneous");
				}
			}
			static public string MiscSettings
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Miscellaneous Settings");
				}
			}
			static public string ModifyToolTip
			{
				get
				{
					// {0} comes before the literal .ToolTip, so formatting with a value named
					// button1 gives Modify button1.ToolTip. A translation has to keep both the
					// placeholder and the property name.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Modify {0}.ToolTip");
				}
			}
			static public string MoveDown
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Move Down");
				}
			}
			static public string MoveUp
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Move Up");
				}
			}
			static public string None
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "None");
				}
			}
			static public string Ok
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "OK");
				}
			}
			static public string Paste
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Paste");
				}
			}
			static public string PasteFailed
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Paste failed:\n");
				}
			}
			static public string Properties
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Properties");
				}
			}
			static public string QatItems
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT Items");
				}
			}
			static public string QatItemsCE
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT Items Collection Editor");
				}
			}
			static public string QatLocation
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT Location:");
				}
			}
			static public string QatMenuItems
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT MenuItems");
				}
			}
			static public string QatMenuCE
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "QAT MenuItems Collection Editor");
				}
			}
            /// <summary>
            /// These three Backstage strings have no Backstage in their default text; the prefix is
            /// only in the property names.
            /// </summary>
            static public string BackstageViewEditLeftPaneItems
            {
                get
                {
                    return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit LeftPaneItems");
                }
            }
			static public string BackstageViewAttached
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Attached to");
				}
			}
			static public string BackstageViewEditLeftBottomPaneItems
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit LeftBottomPaneItems");
				}
			}
			static public string RemoveFromHot
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Remove from Hot Item List");
				}
			}
			static public string RemoveFromQat
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Remove from Quick Access Toolbar");
				}
			}
			static public string RemoveLauncherButton
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Remove Launcher Button");
				}
			}
			static public string ResetProperties
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Reset properties to default");
				}
			}
			static public string SaveRibbonTemplate
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save Ribbon Template");
				}
			}
			static public string SaveSbTemplate
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save StatusBar Template");
				}
			}
			static public string SelectImage
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Select Image:");
				}
			}
			static public string ShowBelowRibbon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Show Below The Ribbon");
				}
			}
			static public string TextAreaWidth
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text Area Width");
				}
			}
			static public string TextSettings
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text Settings");
				}
			}
			static public string TextColon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Text:");
				}
			}
			static public string ClassNameCantBeEmpty
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The class name can't be empty.");
				}
			}
			static public string ClassNameMustIncludeNamespace
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The class name must include the namespace.");
				}
			}
			static public string ClassNameOfControlHost
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The class name of a RibbonControlHost to be added:");
				}
			}
			static public string TypeResolutionNotAvailable
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The ITypeResolutionService is not available.");
				}
			}
			static public string TypeDoesntDeriveFromControlHost
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The specified type does not derive from RibbonControlHost.");
				}
			}
			static public string NoCtorWithoutParameters
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The specified type hasn't got a public constructor without parameters.");
				}
			}
			static public string TypeNotFound
			{
				get
				{
					// The newline separates the fixed message from the {0} value, so formatting
					// with a type name puts that name on its own line under the sentence.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The specified type not found:\n{0}");
				}
			}
			static public string IconSetContainsThisSize
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "An icon of this size already exists in the collection.");
				}
			}
			static public string ToolTipEditor
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ToolTip Editor");
				}
			}
			static public string ToolTipColon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ToolTip:");
				}
			}
			static public string UnableToModifyToolTip
			{
				get
				{
					// The default is a full sentence and has no placeholder.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Unable to modify the ToolTip property while the debugger is running.");
				}
			}
			static public string CurrentIcon
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Current Icon");
				}
			}
			static public string Recommended
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Recommended");
				}
			}
			static public string Custom
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Custom");
				}
			}
			static public string Optional
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Optional");
				}
			}
			static public string IconsPreset
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Icons preset");
				}
			}
			static public string PresetSize
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Preset size:");
				}
			}
			static public string Bitmap
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Bitmap");
				}
			}
			static public string Font
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Font");
				}
			}
			static public string Path
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Path");
				}
			}
			static public string Size16
			{
				get
				{
					// The sizes appear only as text here; changing the numbers in a translation
					// changes only what is displayed, not any size the code uses.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "16x16 px");
				}
			}
			static public string Size20
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "20x20 px");
				}
			}
			static public string Size32
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "32x32 px");
				}
			}
			static public string XmlFileMask
			{
				get
				{
					// The default holds two label and pattern pairs separated by vertical bars,
					// the same layout as ImageFileMask: XML files limited to the .xml extension,
					// then every file.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "XML files|*.xml|All files|*.*");
				}
			}
		}
		#endregion

		#region ColorPickerStrings
		/// <summary>
		/// Localized string for C1 class <see cref="C1.Win.Ribbon.ColorPickerStrings"/>.
		/// </summary>
		public static class ColorPickerStrings
		{
			/// <summary>
			/// Maps each short key, such as DarkerColor, to its English default; Item reads it for
			/// the fallback text. It is filled only in the static constructor and never changed
			/// after that.
			/// </summary>
			private static readonly System.Collections.Hashtable _strings;
			/// <summary>
			/// The runtime runs this constructor before the first access to any member of
			/// ColorPickerStrings, so Item always sees the complete table. Hashtable.Add throws
			/// ArgumentException on a key it already holds, so each key may appear only once here.
			/// </summary>
			static ColorPickerStrings()
			{
				_strings = new System.Collections.Hashtable();
				_strings.Add("Automatic", "Automatic");
				_strings.Add("AutomaticWithHotkey", "&Automatic");
				// The numbered braces are composite-format placeholders filled later by the
				// caller, and a translation must keep every index it uses.
				_strings.Add("ColorWithDescription", "{0}, {1}");
				// Formatting this default with Green and 25 gives Green, Darker 25%, the example
				// named on the DarkerColor property's attribute.
				_strings.Add("DarkerColor", "{0}, Darker {1}%");
				// With three arguments, Teal, Background 2 and 50, this gives Teal, Background 2,
				// Darker 50%.
				_strings.Add("DarkerColorWithDescription", "{0}, {1}, Darker {2}%");
				_strings.Add("LighterColor", "{0}, Lighter {1}%");
				_strings.Add("LighterColorWithDescription", "{0}, {1}, Lighter {2}%");
				_strings.Add("MoreColors", "More Colors");
				_strings.Add("MoreColorsWithHotkey", "&More Colors...");
				_strings.Add("StandardColors", "Standard Colors");
				_strings.Add("ThemeColors", "Theme Colors");
			}
			/// <summary>
			/// The lookup key is the short key with ColorPickerStrings. in front, so DarkerColor
			/// becomes ColorPickerStrings.DarkerColor. It is resolved against typeof(Strings)
			/// rather than DesignStrings, and the culture comes from UICulture. A key not in
			/// _strings makes the Hashtable indexer return null, so null is passed as the default.
			/// </summary>
			static private string Item(string key)
			{
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "ColorPickerStrings." + key, (string)_strings[key], UICulture);
			}
			#region String Properties

			/// <summary>
			/// Properties with a bare attribute rely on its default settings, while the formatted
			/// templates below set StringsType, Key and a Description giving an example phrase.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Automatic
			{
				// Each getter passes its key as a literal that must match a key added in the
				// static constructor exactly, including case.
				get
				{
					return Item("Automatic");
				}
			}

			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string AutomaticWithHotkey
			{
				get
				{
					return Item("AutomaticWithHotkey");
				}
			}

			/// <summary>
			/// Formatting this template with Olive Green and Accent 3 gives Olive Green, Accent 3,
			/// matching the phrase in the Description.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType=typeof(Strings), Key="ColorWithDescription", Description="template for phrases such as \"Olive Green, Accent 3\"")]
			public static string ColorWithDescription
			{
				get
				{
					return Item("ColorWithDescription");
				}
			}

			[C1.Win.Localization.EndUserLocalizeOptions(StringsType=typeof(Strings), Key="DarkerColor", Description="template for phrases such as \"Green, Darker 25%\"")]
			public static string DarkerColor
			{
				get
				{
					return Item("DarkerColor");
				}
			}

			[C1.Win.Localization.EndUserLocalizeOptions(StringsType=typeof(Strings), Key="DarkerColorWithDescription", Description="template for phrases such as \"Teal, Background 2, Darker 50%\"")]
			public static string DarkerColorWithDescription
			{
				get
				{
					return Item("DarkerColorWithDescription");
				}
			}

			/// <summary>
			/// Formatting with Blue-Gray and 80 gives Blue-Gray, Lighter 80%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType=typeof(Strings), Key="LighterColor", Description="template for phrases such as \"Blue-Gray, Lighter 80%\"")]
			public static string LighterColor
			{
				get
				{
					return Item("LighterColor");
				}
			}

			/// <summary>
			/// Three arguments, Periwinkle, Accent 5 and 60, fill the three placeholders in order:
			/// Periwinkle, Accent 5, Lighter 60%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType=typeof(Strings), Key="LighterColorWithDescription", Description="template for phrases such as \"Periwinkle, Accent 5, Lighter 60%\"")]
			public static string LighterColorWithDescription
			{
				get
				{
					return Item("LighterColorWithDescription");
				}
			}

			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string MoreColors
			{
				get
				{
					return Item("MoreColors");
				}
			}

			/// <summary>
			/// The WithHotkey variants differ from their plain forms only by the leading ampersand,
			/// plus an ellipsis in this one's default, so the plain and hotkey forms can be
			/// translated separately.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string MoreColorsWithHotkey
			{
				get
				{
					return Item("MoreColorsWithHotkey");
				}
			}

			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string StandardColors
			{
				get
				{
					return Item("StandardColors");
				}
			}

			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string ThemeColors
			{
				get
				{
					// Like the others, this reads through Item, so its result follows the
					// UICulture captured on the first read.
					return Item("ThemeColors");
				}
			}

			#endregion
		}
		#endregion
		#endregion
	}
}
