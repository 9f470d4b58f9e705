/*
 * Keeps one icon set per visual state for a ribbon item and shows, through a single child
 * IconElement, the icon that best fits the current size and state. Setting State or calling
 * ChangeSize picks an icon with GetNextAvailableIcon, which falls back to the Normal set. Update
 * then swaps in a cached or regenerated preset bitmap via GetCachedIcon. A new child element is
 * built only when the chosen icon object changes; otherwise the existing icon's images are
 * refreshed when the size or the dark-theme flag has changed. Layout builds the element late when
 * an image exists but none was made yet, and RenderContent draws it with its children.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using C1.Framework;

namespace C1.Win.Ribbon
{
    #region IconElementWithStates

    internal class IconElementWithStates : Element
    {
        /// <summary>
        /// Stores a query of name, list of corresponding C1BitmapIcon objects
        /// </summary>
        private Dictionary<string, List<C1BitmapIcon>> _iconsCache = new Dictionary<string, List<C1BitmapIcon>>();

        /// <summary>
        /// stores a query of state, corresponding IconSet pairs
        /// </summary>
        private Dictionary<IconVisualState, IconSet> _states = new Dictionary<IconVisualState, IconSet>();
        /// <summary>
        /// the current visual state
        /// </summary>
        private IconVisualState _state = IconVisualState.Normal;
        /// <summary>
        /// the current C1Icon(BitmapIcon or CompositeIcon) stored in this instance
        /// </summary>
        private C1Icon _currentIcon;
        /// <summary>
        /// the IconElement corresponding to current C1Icon
        /// </summary>
        private IconElement _element;
        /// <summary>
        /// whether this RibbonItem has specified image  
        /// </summary>
        private bool _hasImage;

        /// <summary>
        /// Dark-theme flag as of the last Update, written in its finally block, so a later Update
        /// can spot a theme switch and reload images even when the icon object is unchanged.
        /// </summary>
        private bool _isDarkTheme;

        /// <summary>
        /// Used only to ask whether the item is shown on a dark theme.
        /// </summary>
        private readonly IRibbonItem _ribbonItem;

        /// <summary>
        /// gets or sets the present visual state
        /// </summary>
        public IconVisualState State
        {
            get
            {
                return _state;
            }
            set
            {
                // A state without a registered IconSet is ignored, so State only takes values
                // passed to AddVisualStateGroup, apart from the initial Normal.
                if (_state != value && _states.ContainsKey(value))
                {
                    _state = value;
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Applied only to bitmap icon elements, in Update and UpdateBitmapElement.
        /// </summary>
        public ShowAsMonochrome ShowAsMonochrome { get; set; }

        public bool AllowImageScaling { get; set; }

        /// <summary>
        /// Also true when a Normal set is registered but empty, since _hasImage needs at least one
        /// Normal icon.
        /// </summary>
        public bool IsDefaultImage => !_hasImage;

        public IconElementWithStates(IRibbonItem ribbonItem) 
            : base(new C1.Framework.Style())
        {
            _ribbonItem = ribbonItem;
        }

        protected override void FinalizeUI()
        {
            _hasImage = false;
            // _iconsCache, _currentIcon and _element are left as they are here; only the state
            // sets and the image flag are reset.
            _states.Clear();
            base.FinalizeUI();
        }

        /// <summary>
        /// gets the max size of the largest C1Icon in given state
        /// </summary>
        /// <param name="state">whose size will be calculated</param>
        /// <returns>max size for given state</returns>
        public Size GetMaxSize(IconVisualState state)
        {
            if (_states.ContainsKey(state) && _states[state].Count > 0)
            {
                // Ranks by height only; for icons of 16x16 and 32x32 this returns 32x32.
                var icon = _states[state].OrderByDescending(x => x.Size.Height).FirstOrDefault();
                return icon == null ? Size.Empty : icon.Size;
            }
            return Size.Empty;
        }

        /// <summary>
        /// gets the greeatest size of C1Icon(in same ratio) which is smaller than the specific size
        /// </summary>
        /// <param name="state">which Icon will be tried to get</param>
        /// <param name="actualSize">the height of this size is considered first</param>
        /// <returns>the smaller size suitable</returns>
        public Size GetSmallerSize(IconVisualState state, Size actualSize)
        {
            if (_states.ContainsKey(state) && _states[state].Count > 0)
            {
                //first condition
                C1Icon icon = _states[state].Where(x => x.Size.Height <= actualSize.Height && x.Size.Width <= actualSize.Width).OrderByDescending(x => x.Size.Height).FirstOrDefault();
                if (icon != null)
                {
                    return icon.Size;
                }

                //backup plan, will not be reached normally
                icon = _states[state].OrderBy(x => x.Size.Height).FirstOrDefault();
                if (icon != null)
                {
                    return icon.Size;
                }
            }
            return Size.Empty;
        }
        public bool HasLargeImage(IconVisualState state)
        {
            if (_states.ContainsKey(state))
            {
                // The reference is the large-image size scaled for the current DPI, so the test
                // below compares scaled heights.
                Size refSize = Util.SizeScale(RibbonConst.Ribbon_LargeImageSize);
                C1Icon icon = GetNextAvailableIcon(state, refSize);
                if (icon != null)
                {
                    var h = icon.Size.Height;
                    var c1BitmapIcon = icon as C1BitmapIcon;
                    if (c1BitmapIcon != null)
                    {
                        // Workaround for DPI, builtin large image only support size 32, but scaling icon only base on height... it will not be changed if the scaling size smaller than 32. 100%  => (32, 32)(builtin).
                        if (c1BitmapIcon.ImageList?.ToString() == "Preset_LargeImages" && refSize.Height > h && h == RibbonConst.Ribbon_LargeImageSize.Width)
                        {
                            h = refSize.Height;
                        }
                    }

                    // The item counts as having a large image only when the chosen icon is at
                    // least as tall as the scaled reference.
                    return h >= refSize.Height;
                }
            }
            return false;
        }
        public bool HasSmallImage(IconVisualState state)
        {
            if (_states.ContainsKey(state))
            {
                var refSize = Util.SizeScale(RibbonConst.Ribbon_LargeImageSize);
                // Any icon shorter than the scaled large size, or marked IsFreeScale, makes the
                // state count as having a small image.
                var ph = _states[state].FirstOrDefault(x => x.Size.Height < refSize.Height || x.IsFreeScale);
                return ph != null; 
            }
            return false;
        }

        /// <summary>
        /// add  the given C1.Framework.IconSet for the visual state
        /// </summary>
        internal void AddVisualStateGroup(IconVisualState state, IconSet iconSet)
        {
            if (_states.ContainsKey(state))
            {
                _states[state] = iconSet;
            }
            else
            {
                _states.Add(state, iconSet);
            }
            // Recomputed after every add, and based on the Normal set alone; registering only
            // other states leaves _hasImage false.
            _hasImage = _states.ContainsKey(IconVisualState.Normal) ? _states[IconVisualState.Normal].Count > 0 : false;
        }

        /// <summary>
        /// sets a new Size value for this icon, the real size will changed according to qeury
        /// </summary>
        /// <param name="newSize">new Size value</param>
        internal void ChangeSize(Size newSize)
        {
            // The size is stored first, so a later OnStateChanged sees a non-empty Size and no
            // longer skips its update.
            Size = newSize;
            if (_states.Count == 0)
            {
                // With no registered states, Update receives no icon and drops any child element.
                Update(newSize, null);
            }
            else
            {
                var icon = GetNextAvailableIcon(_state, newSize);
                Update(newSize, icon);
            }
        }

        private bool IsDarkTheme
        {
            get
            {
                var ribbonStyle = _ribbonItem.RibbonControl?.RibbonStyle;
                var owner = _ribbonItem.Owner;
                
                // An item that reports its own theme takes priority over the ribbon style; with
                // neither, the theme counts as light.
                if (_ribbonItem is IThemedIconItem themedIconItem)
                {
                    return themedIconItem.IsDarkTheme();
                }

                return ribbonStyle != null && ribbonStyle.IsDarkTheme;
            }
        }

        private C1Icon GetNextAvailableIcon(IconVisualState state, Size size)
        {
            var icon = _states[state].GetNextAvailableIcon(size);
            // When the requested set has nothing for this size and the current state isn't Normal,
            // the Normal set is tried, so the Normal set must be registered for this fallback.
            if (icon == null && _state != IconVisualState.Normal)
            {
                icon = _states[IconVisualState.Normal].GetNextAvailableIcon(size);
            }
            return icon;
        }

        private void OnStateChanged()
        {
            // ribbon control may not have been initialized...
            if (Size.IsEmpty)
            {
                // Size stays empty until ChangeSize runs, so state changes before then only record
                // _state, and Layout builds the element later.
                return;
            }
            if (_states.Count == 0)
            {
                Update(Size, null);
                return;
            }
            var icon = GetNextAvailableIcon(_state, Size);
            Update(Size, icon);
        }

        private void Update(Size newSize, C1Icon icon)
        {
            try
            {
                // The icon may be replaced by a cached or regenerated copy sized to newSize, so
                // the identity test below compares against that copy.
                GetCachedIcon(newSize, ref icon);

                // Same icon object: no new element is built. The images are reloaded only when the
                // target size or the dark-theme flag changed since the last Update.
                if (_currentIcon == icon)
                {
                    if (_element != null)
                    {
                        if (newSize != _element.Size || _isDarkTheme != IsDarkTheme)
                        {
                            var bmp = _currentIcon as C1BitmapIcon;
                            SetImageFromImageList(newSize, bmp);

                            var cmp = _currentIcon as C1CompositeIcon;
                            if (cmp != null)
                            {
                                // Composite icons reload each of their bitmap parts, since every
                                // part draws from its own preset image list.
                                foreach (var e in cmp.Icons.OfType<C1BitmapIcon>())
                                {
                                    SetImageFromImageList(newSize, e);
                                }
                            }
                            _element.Size = newSize;
                            SetDirty(true);
                        }
                    }

                    if (_element != null)
                    {
                        var bmp = _element as BitmapIconElement;
                        if (bmp != null)
                        {
                            var c1BitmapIcon = _currentIcon as C1BitmapIcon;
                            if (c1BitmapIcon != null)
                            {
                                // Monochrome is switched on in two cases. Either this element's
                                // setting is OnDarkTheme and the icon isn't set to Never, or both
                                // settings are OnMatchedControlColor, the icon has a source image
                                // and the theme is dark.
                                if ((ShowAsMonochrome == ShowAsMonochrome.OnDarkTheme && c1BitmapIcon.ShowAsMonochrome != ShowAsMonochrome.Never)
                                    || (ShowAsMonochrome == ShowAsMonochrome.OnMatchedControlColor &&
                                    c1BitmapIcon.ShowAsMonochrome == ShowAsMonochrome.OnMatchedControlColor &&
                                        c1BitmapIcon.Source != null &&
                                        IsDarkTheme))
                                {
                                    bmp.ShowAsMonochrome = true;
                                }
                                if (!AllowImageScaling)
                                {
                                    bmp.Stretch = Stretch.None;
                                }
                            }
                        }

                        // Flip permission is copied on every pass, so a change in this element's
                        // style reaches the child.
                        _element.Style.ImageAllowFlip = Style.ImageAllowFlip;
                    }
                    return;
                }
                // A different icon, or null, replaces the child element completely.
                _currentIcon = icon;
                if (_currentIcon != null)
                {
                    var element = IconElement.CreateElement(_currentIcon);

                    element.Style.HorizontalAlignment = Alignment.Center;
                    element.Style.VerticalAlignment = Alignment.Center;

                    element.Size = newSize;
                    element.Style.ImageAllowFlip = Style.ImageAllowFlip;

                    var bmp = _currentIcon as C1BitmapIcon;
                    if (bmp != null)
                    {
                        UpdateBitmapElement(newSize, element, bmp);
                    }

                    var cmp = _currentIcon as C1CompositeIcon;
                    if (cmp != null)
                    {
                        // Parts are matched to child elements by index, so the children of the
                        // created element must follow the order of cmp.Icons.
                        for (int i = 0; i < cmp.Icons.Count; i++)
                        {
                            bmp = cmp.Icons[i] as C1BitmapIcon;
                            if (bmp != null)
                            {
                                UpdateBitmapElement(newSize, (IconElement)element.Children[i], bmp);
                            }
                        }
                    }
                    _element = element;
                    // Parenting the element to this one lets it take part in layout and direction
                    // changes.
                    _element.SetParent(this);
                }
                else
                {
                    // With no icon there is no child, and RenderContent draws nothing.
                    _element = null;
                }
                
                SetDirty(true);
            }
            finally
            {
                // Recorded even after an early return or an exception, so the next comparison uses
                // the theme in force at this call.
                _isDarkTheme = IsDarkTheme;
            }
        }

        /// <summary>
        /// Replaces the icon only for bitmap icons from an image list whose size or source size
        /// differs from newSize. Other icons come back unchanged.
        /// </summary>
        private void GetCachedIcon(Size newSize, ref C1Icon icon)
        {
            var ic = icon;
            var bitmapIcon = ic as C1BitmapIcon;
            if (bitmapIcon != null)
            {
                if (newSize != icon.Size || (bitmapIcon.Source != null && newSize != bitmapIcon.Source.Size))
                {
                    if (bitmapIcon.ImageList != null)
                    {
                        // Cache keys pair the state with the theme flag. For example, Normal on a
                        // light theme gives "Normal_False", and the Normal key acts as the
                        // fallback for any state.
                        var key = $"{_state}_{IsDarkTheme}";
                        var defaultStateKey = $"{IconVisualState.Normal}_{IsDarkTheme}";

                        if (_iconsCache.ContainsKey(key) && _iconsCache[key].Any(x => x.Key == bitmapIcon.Key && x.Size == newSize))
                        {
                            icon = _iconsCache[key].First(x => x.Key == bitmapIcon.Key && x.Size == newSize);
                            return;
                        }

                        if (_iconsCache.ContainsKey(defaultStateKey) &&
                            _iconsCache[defaultStateKey].Any(x => x.Key == bitmapIcon.Key && x.Size == newSize))
                        {
                            icon = _iconsCache[defaultStateKey].First(x => x.Key == bitmapIcon.Key && x.Size == newSize);
                            return;
                        }

                        var imageListName = bitmapIcon.ImageList.ToString();
                        Image image = null;

                        // Only the three preset lists are regenerated; any other image list leaves
                        // the icon as passed in.
                        if (imageListName == "Preset_LargeImages" || imageListName == "Preset_MediumImages" || imageListName == "Preset_SmallImages")
                        {
                            // [subclasses of IRibbonElement].CreateDropDownPane (eg XRibbonGroupHost)
                            image = PresetImageManager.GetImage(newSize.Width, bitmapIcon.Key, bitmapIcon.ImageIndex, IsDarkTheme);
                        }
                        if (image != null)
                        {
                            // The copy keeps every setting of the original icon but takes the new
                            // size and the freshly loaded image.
                            var newIcon = new C1BitmapIcon
                            {
                                Color = bitmapIcon.Color,
                                Key = bitmapIcon.Key,
                                Padding = bitmapIcon.Padding,
                                Size = newSize,
                                ImageIndex = bitmapIcon.ImageIndex,
                                ImageList = bitmapIcon.ImageList,
                                ShowAsMonochrome = bitmapIcon.ShowAsMonochrome,
                                Stretch = bitmapIcon.Stretch,
                                Source = image
                            };

                            if (!_iconsCache.ContainsKey(key))
                            {
                                _iconsCache.Add(key, new List<C1BitmapIcon>());
                            }

                            // Each key keeps one icon per size: older entries of that size are
                            // disposed and removed, whatever their Key, before the new one is
                            // added.
                            foreach (var ci in _iconsCache[key].Where(x => x.Size == newSize))
                            {
                                ci.Source?.Dispose();
                            }
                            _iconsCache[key].RemoveAll(x => x.Size == newSize);
                            _iconsCache[key].Add(newIcon);

                            icon = newIcon;
                        }
                    }
                }
            }
        }

        private void UpdateBitmapElement(Size newSize, IconElement element, C1BitmapIcon bmp)
        {
            var bmpElement = element as BitmapIconElement;
            // A source is filled in only when the icon has none. The two default lists map to the
            // shared default images, presets are loaded at the full target width, and other lists
            // are left alone.
            if (bmp.Source == null && bmp.ImageList != null)
            {
                switch (bmp.ImageList.ToString())
                {
                    case "DefaultImage":
                        bmpElement.Source = ImageUtil.DefaultImage;
                        break;
                    case "DefaultLargeImage":
                        bmpElement.Source = ImageUtil.DefaultLargeImage;
                        break;

                    // [subclasses of IRibbonElement].CreateDropDownPane (eg XRibbonGroupHost)
                    case "Preset_LargeImages":
                    case "Preset_MediumImages":
                    case "Preset_SmallImages":
                        bmpElement.Source = PresetImageManager.GetImage(newSize.Width, bmp.Key, bmp.ImageIndex, IsDarkTheme);
                        break;
                }
            }

            if ((ShowAsMonochrome == ShowAsMonochrome.OnDarkTheme && bmp.ShowAsMonochrome != ShowAsMonochrome.Never)
                || (ShowAsMonochrome == ShowAsMonochrome.OnMatchedControlColor &&
                bmp.ShowAsMonochrome == ShowAsMonochrome.OnMatchedControlColor &&
                bmp.Source != null &&
                IsDarkTheme))
            {
                bmpElement.ShowAsMonochrome = true;
            }

            if (!AllowImageScaling)
            {
                bmpElement.Stretch = Stretch.None;
            }
        }

        /// <summary>
        /// Reloads a preset image in place on the icon and disposes the old source image, because
        /// the icon holds only the new one afterwards.
        /// </summary>
        private void SetImageFromImageList(Size newSize, C1BitmapIcon bmp)
            {
                if (bmp != null && bmp.ImageList != null)
                {
                    Image image = null;
                    var imageListName = bmp.ImageList.ToString();

                    if (imageListName == "Preset_LargeImages" || imageListName == "Preset_MediumImages" || imageListName == "Preset_SmallImages")
                    {
                        // Unlike UpdateBitmapElement, the width requested here is the target size
                        // after this element's style has deflated it.
                        image = PresetImageManager.GetImage(Style.Deflate(newSize).Width, bmp.Key, bmp.ImageIndex, IsDarkTheme);
                    }
                    if (image != null)
                    {
                        if (bmp.Source != null)
                        {
                            bmp.Source.Dispose();
                        }
                        bmp.Source = image;
                    }
                }
            }

        /// <summary>
        /// Renders the current icon into a new 32-bit ARGB bitmap of the icon's own size, which the
        /// caller then owns; returns null when no icon is set.
        /// </summary>
        internal Image GetActualImage()
        {
            if (_currentIcon != null)
            {
                var bmp = new Bitmap(_currentIcon.Size.Width, _currentIcon.Size.Height, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(bmp))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    RenderContent(g, new Rectangle(Point.Empty, _currentIcon.Size));
                    g.DrawImage(bmp, Point.Empty);
                    return bmp;
                }
            }
            return null;
        }

        protected override void OnRightToLeftChanged()
        {
            base.OnRightToLeftChanged();

            if (_element != null)
            {
                // The child keeps its own direction, so it is copied here after every change.
                _element.RightToLeft = RightToLeft;
            }
        }

        /// <summary>
        /// Draws the child and then its direct children into the same rectangle, so the parts of a
        /// composite icon overlay one another.
        /// </summary>
        public override void RenderContent(Graphics g, Rectangle r)
        {
            if (_element != null)
            {
                _element.RenderContent(g, r);

                if (_element.HasChildren)
                {
                    foreach (Element str in _element.Children)
                    {
                        str.RenderContent(g, r);
                    }
                }
            }
        }
        public override void Layout(Graphics g)
        {
            // If every state change came before a size was known, the element was never built; the
            // first non-empty content bounds now supply that size.
            if (_element == null && _hasImage)
            {
                // icon is not created while loading
                if (!ContentBounds.IsEmpty)
                {
                    ChangeSize(ContentBounds.Size);
                }
            }
            _element?.Layout(g);
            base.Layout(g);
        }
    }
    #endregion
}
