/*
 * Loads images and a cursor from this assembly's embedded resources and hands out cached slices of
 * one shared strip of small images. Resource names are resolved through GetStream, which finds the
 * namespace prefix on the first successful lookup and prepends it afterwards. Each named Image
 * property maps to a MiscImageItem member. GetMiscImage loads the strip once and caches every
 * slice it cuts in _imageDictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace C1.Win.Ribbon
{
    internal static class ImageUtil
    {
        /// <summary>
        /// These fields are initialized in declaration order when the type first initializes. The
        /// first one triggers the prefix search in GetStreamFirstTime, because _resourcePrefix has
        /// no initializer and is still null.
        /// </summary>
        internal static readonly Cursor DragMoveCursor = ReadCursorFromResource("DragMove.cur");
        internal static readonly Image GroupGlyph = ReadImageFromResource("GroupGlyph.png");
        internal static readonly Image DefaultLargeImage = ReadImageFromResource("OtherOptions.png");
        internal static readonly Image AppMenuArrow = ReadImageFromResource("AppMenuArrow.png");
        internal static readonly Image AppMenuBackArrow = ReadImageFromResource("AppMenuBackArrow.png");

        /// <summary>
        /// Each member's numeric value is its slice index in MiscImages.png, and the member count
        /// is the slice count. The order here must therefore match the strip, and adding a member
        /// changes how the whole strip is divided.
        /// </summary>
        private enum MiscImageItem
        {
            AddLauncher,
            AddToHotItems,
            AddToQat,
            AutomaticColor,
            CopyAction,
            CutAction,
            DefaultImage,
            DeleteAction,
            FloatieActions,
            FloatieColor,
            FloatieImage,
            FloatieLocalize,
            FloatieMisc,
            FloatieText,
            ItemVisibility,
            LoadTemplate,
            MoreColors,
            PasteAction,
            RemoveFromHotItems,
            RemoveFromQat,
            RemoveLauncher,
            RibbonButton,
            RibbonCheckBox,
            RibbonColorPicker,
            RibbonComboBox,
            RibbonContextualTabGroup,
            RibbonControlHost,
            RibbonDatePicker,
            RibbonGallery,
            RibbonGroup,
            RibbonLabel,
            RibbonMenu,
            RibbonNumericBox,
            RibbonProgressBar,
            RibbonSeparator,
            RibbonSplitButton,
            RibbonTab,
            RibbonTextBox,
            RibbonTimePicker,
            RibbonToggleButton,
            RibbonToggleGroup,
            RibbonToolBar,
            RibbonTrackBar,
            SaveTemplate
        }

        /// <summary>
        /// Caches one extracted Image per item, so each property returns the same instance on every
        /// read. Callers share that instance and should not dispose it.
        /// </summary>
        private static Dictionary<ImageUtil.MiscImageItem, Image> _imageDictionary = new Dictionary<ImageUtil.MiscImageItem, Image>();




        /// <summary>
        /// This property and each one below return GetMiscImage for the enum member of the same
        /// name.
        /// </summary>
        internal static Image AddLauncher
        {
            get
            {
                return GetMiscImage(MiscImageItem.AddLauncher);
            }
        }

        internal static Image AddToHotItems
        {
            get
            {
                return GetMiscImage(MiscImageItem.AddToHotItems);
            }
        }

        internal static Image AddToQat
        {
            get
            {
                return GetMiscImage(MiscImageItem.AddToQat);
            }
        }

        internal static Image AutomaticColor
        {
            get
            {
                return GetMiscImage(MiscImageItem.AutomaticColor);
            }
        }

        internal static Image CopyAction
        {
            get
            {
                return GetMiscImage(MiscImageItem.CopyAction);
            }
        }

        internal static Image CutAction
        {
            get
            {
                return GetMiscImage(MiscImageItem.CutAction);
            }
        }

        internal static Image DefaultImage
        {
            get
            {
                return GetMiscImage(MiscImageItem.DefaultImage);
            }
        }

        internal static Image DeleteAction
        {
            get
            {
                return GetMiscImage(MiscImageItem.DeleteAction);
            }
        }

        internal static Image FloatieActions
        {
            get
            {
                return GetMiscImage(MiscImageItem.FloatieActions);
            }
        }

        internal static Image FloatieColor
        {
            get
            {
                return GetMiscImage(MiscImageItem.FloatieColor);
            }
        }

        internal static Image FloatieImage
        {
            get
            {
                return GetMiscImage(MiscImageItem.FloatieImage);
            }
        }

        internal static Image FloatieLocalize
        {
            get
            {
                return GetMiscImage(MiscImageItem.FloatieLocalize);
            }
        }

        internal static Image FloatieMisc
        {
            get
            {
                return GetMiscImage(MiscImageItem.FloatieMisc);
            }
        }

        internal static Image FloatieText
        {
            get
            {
                return GetMiscImage(MiscImageItem.FloatieText);
            }
        }

        internal static Image ItemVisibility
        {
            get
            {
                return GetMiscImage(MiscImageItem.ItemVisibility);
            }
        }

        internal static Image LoadTemplate
        {
            get
            {
                return GetMiscImage(MiscImageItem.LoadTemplate);
            }
        }

        internal static Image MoreColors
        {
            get
            {
                return GetMiscImage(MiscImageItem.MoreColors);
            }
        }

        internal static Image PasteAction
        {
            get
            {
                return GetMiscImage(MiscImageItem.PasteAction);
            }
        }

        internal static Image RemoveFromHotItems
        {
            get
            {
                return GetMiscImage(MiscImageItem.RemoveFromHotItems);
            }
        }

        internal static Image RemoveFromQat
        {
            get
            {
                return GetMiscImage(MiscImageItem.RemoveFromQat);
            }
        }

        internal static Image RemoveLauncher
        {
            get
            {
                return GetMiscImage(MiscImageItem.RemoveLauncher);
            }
        }

        internal static Image RibbonButton
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonButton);
            }
        }

        internal static Image RibbonCheckBox
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonCheckBox);
            }
        }

        internal static Image RibbonColorPicker
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonColorPicker);
            }
        }

        internal static Image RibbonComboBox
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonComboBox);
            }
        }

        internal static Image RibbonContextualTabGroup
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonContextualTabGroup);
            }
        }

        internal static Image RibbonControlHost
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonControlHost);
            }
        }

        internal static Image RibbonDatePicker
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonDatePicker);
            }
        }

        internal static Image RibbonGallery
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonGallery);
            }
        }

        internal static Image RibbonGroup
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonGroup);
            }
        }

        internal static Image RibbonLabel
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonLabel);
            }
        }

        internal static Image RibbonMenu
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonMenu);
            }
        }

        internal static Image RibbonNumericBox
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonNumericBox);
            }
        }

        internal static Image RibbonProgressBar
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonProgressBar);
            }
        }

        internal static Image RibbonSeparator
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonSeparator);
            }
        }

        internal static Image RibbonSplitButton
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonSplitButton);
            }
        }

        internal static Image RibbonTab
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonTab);
            }
        }

        internal static Image RibbonTextBox
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonTextBox);
            }
        }

        internal static Image RibbonTimePicker
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonTimePicker);
            }
        }

        internal static Image RibbonToggleButton
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonToggleButton);
            }
        }

        internal static Image RibbonToggleGroup
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonToggleGroup);
            }
        }

        internal static Image RibbonToolBar
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonToolBar);
            }
        }

        internal static Image RibbonTrackBar
        {
            get
            {
                return GetMiscImage(MiscImageItem.RibbonTrackBar);
            }
        }

        internal static Image SaveTemplate
        {
            get
            {
                return GetMiscImage(MiscImageItem.SaveTemplate);
            }
        }

        /// <summary>
        /// The stream from GetStream is handed straight to the Cursor and is not disposed here.
        /// </summary>
        internal static Cursor ReadCursorFromResource(string resourceName)
        {
            return new Cursor(GetStream(resourceName));
        }

        /// <summary>
        /// The resource stream is not disposed here, because an Image built by Image.FromStream
        /// needs its stream for the Image's lifetime.
        /// </summary>
        internal static Image ReadImageFromResource(string resourceName)
        {
            return Image.FromStream(GetStream(resourceName));
        }

        /// <summary>
        /// Finds the first manifest resource whose name ends with a dot plus resourceName, ignoring
        /// case, and records everything before that name as _resourcePrefix. For a resource
        /// A.B.GroupGlyph.png and the name GroupGlyph.png, the search string .GroupGlyph.png has 15
        /// characters, and the prefix becomes A.B. with its trailing dot. Returns null when nothing
        /// matches, leaving the prefix unset so the next lookup scans again.
        /// </summary>
        private static Stream GetStreamFirstTime(Assembly asm, string resourceName)
        {
            // The leading dot stops a name such as Glyph.png from matching the tail of
            // GroupGlyph.png.
            resourceName = "." + resourceName;
            string[] s = asm.GetManifestResourceNames();
            Stream manifestStream = null;
            for (int i = 0; i < s.Length; i++)
            {
                String resource = s[i];
                if (resource.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase))
                {
                    _resourcePrefix = resource.Substring(0, resource.Length - resourceName.Length + 1);
                    manifestStream = asm.GetManifestResourceStream(resource);
                    break;
                }
            }
            return manifestStream;
        }

        /// <summary>
        /// After the first successful lookup, every name is joined to the cached prefix and opened
        /// by exact name, so all resources must share that one prefix. This lookup does not repeat
        /// the case-insensitive scan.
        /// </summary>
        private static Stream GetStream(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            if (_resourcePrefix == null)
            {
                return GetStreamFirstTime(asm, resourceName);
            }
            return asm.GetManifestResourceStream(_resourcePrefix + resourceName);
        }

        /// <summary>
        /// Returns the cached slice for item. The strip is loaded and the enum members counted only
        /// on the first miss; later misses just cut a new slice from the loaded strip. With 44
        /// members, RibbonButton (value 21) is slice 21 of 44.
        /// </summary>
        private static Image GetMiscImage(ImageUtil.MiscImageItem item)
        {
            Image image;
            if (!_imageDictionary.TryGetValue(item, out image))
            {
                if (_miscImages == null)
                {
                    _miscImages = ImageUtil.ReadImageFromResource("MiscImages.png");
                    // Enum.GetNames counts every member, 44 here, and that count is passed as the
                    // number of slices in the strip.
                    _miscImageCount = Enum.GetNames(typeof(ImageUtil.MiscImageItem)).Length;
                }
                image = _miscImages.ExtractImageH((int)item, _miscImageCount);
                _imageDictionary.Add(item, image);
            }
            return image;
        }


        /// <summary>
        /// Namespace prefix of the embedded resources, including its trailing dot, set by the first
        /// successful lookup and null until then.
        /// </summary>
        static string _resourcePrefix;

        /// <summary>
        /// The full strip stays loaded after the first miss so later slices are cut from it without
        /// rereading the resource.
        /// </summary>
        static Image _miscImages;
        static int _miscImageCount;
    }
}
