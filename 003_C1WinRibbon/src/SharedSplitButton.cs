/*
 * Keeps the settings of a split button that appears as several XRibbonSplitButton copies and
 * writes each change to all of them. Append copies the stored fields onto a new copy. The
 * pressed-icon collection is watched by a handler that calls UpdateControls. That handler is
 * attached when the first copy is appended and detached when the last copy is removed, so Append
 * and Remove must stay paired. The Get...Handler methods return the Click and PressedChanged
 * delegates.
 */
using System.Windows.Forms;
using System;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class SharedSplitButton : SharedDropDown
    {
        /// <summary>
        /// ShortcutKeys is only stored here: Append does not copy it, and its setter writes to no
        /// element.
        /// </summary>
        private Keys _shortcutKeys;

        private int _largeItemDropDownWidth;
        private int _maxDropDownItems;
        private bool _gripHandleVisible;
        private bool _toggleOnClick;
        private bool _pressed;
        private bool _showInMore = true;
        private ItemSize _preferredItemSize;

        internal SharedSplitButton(XRibbonSplitButton firstElement)
            : base(firstElement)
        {
        }

        internal override void Append(XRibbonElement newElement)
        {
            XRibbonSplitButton splitBtn = (XRibbonSplitButton)newElement;

            splitBtn.Text = _text;

            splitBtn.LargeItemDropDownWidth = _largeItemDropDownWidth;
            splitBtn.MaxDropDownItems = _maxDropDownItems;
            splitBtn.GripHandleVisible = _gripHandleVisible;
            splitBtn.PreferredItemSize = _preferredItemSize;

            // ButtonEnabled maps to the inner MainButton, and the shared Pressed state maps to the
            // element's Checked property.
            splitBtn.MainButton.Enabled = _buttonEnabled;
            splitBtn.ToggleOnClick = _toggleOnClick;
            splitBtn.Checked = _pressed;
            splitBtn.ShowInMore = _showInMore;

            base.Append(newElement);
            // The count is read after base.Append, so a count of one marks the first copy. The
            // handler is therefore attached once for the whole group rather than once per copy.
            if (this.SyncElements.Count == 1)
            {
                _pressedIconSet.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_iconSet_CollectionChanged);
            }
        }

        internal override void Remove(XRibbonElement element)
        {
            base.Remove(element);
            // After base.Remove, a count of zero means the last copy is gone, so the handler is
            // detached. A fresh delegate works for removal because delegates with the same target
            // and method compare equal.
            if (this.SyncElements.Count == 0)
            {
                _pressedIconSet.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_iconSet_CollectionChanged);
            }
        }
        internal bool ShowInMore
        {
            get { return _showInMore; }
            set
            {
                if (_showInMore != value)
                {
                    _showInMore = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ele.ShowInMore = value;
                }
            }
        }
        /// <summary>
        /// Unlike Label in the text-box classes, Text has no null check; a null is stored and
        /// pushed as given.
        /// </summary>
        private String _text = string.Empty;
        internal String Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).Text = value;
                }
            }
        }

        internal Keys ShortcutKeys
        {
            get { return _shortcutKeys; }
            set
            {
                _shortcutKeys = value;
            }
        }

        internal ItemSize PreferredItemSize
        {
            get { return _preferredItemSize; }
            set
            {
                if (_preferredItemSize != value)
                {
                    _preferredItemSize = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).PreferredItemSize = value;
                }
            }
        }

        internal int LargeItemDropDownWidth
        {
            get { return _largeItemDropDownWidth; }
            set
            {
                // Widths above 2000 are clamped before the comparison, so 2500 is stored and
                // pushed as 2000. Negative values pass unchanged.
                if (value > 2000)
                    value = 2000;

                if (_largeItemDropDownWidth != value)
                {
                    _largeItemDropDownWidth = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).LargeItemDropDownWidth = value;
                }
            }
        }

        internal int MaxDropDownItems
        {
            get { return _maxDropDownItems; }
            set
            {
                // Negative counts are floored to 0, so -1 stores 0.
                if (value < 0)
                    value = 0;
                if (_maxDropDownItems != value)
                {
                    _maxDropDownItems = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).MaxDropDownItems = value;
                }
            }
        }

        internal bool GripHandleVisible
        {
            get { return _gripHandleVisible; }
            set
            {
                if (_gripHandleVisible != value)
                {
                    _gripHandleVisible = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).GripHandleVisible = value;
                }
            }
        }

        private bool _buttonEnabled = true;
        internal bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            set
            {
                if (_buttonEnabled != value)
                {
                    _buttonEnabled = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).MainButton.Enabled = value;
                }
            }
        }

        internal bool ToggleOnClick
        {
            get { return _toggleOnClick; }
            set
            {
                if (_toggleOnClick != value)
                {
                    _toggleOnClick = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).ToggleOnClick = value;
                }
            }
        }

        internal bool Pressed
        {
            get { return _pressed; }
            set
            {
                if (_pressed != value)
                {
                    // Pressed is written to each copy's Checked property. This setter raises no
                    // PressedChanged event itself.
                    _pressed = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSplitButton)ele).Checked = value;
                }
            }
        }

        /// <summary>
        /// Created along with the shared object and exposed read-only, so callers change its
        /// contents rather than replace it. Any collection change calls UpdateControls while at
        /// least one copy is registered.
        /// </summary>
        private C1.Framework.IconSet _pressedIconSet = new C1.Framework.IconSet();
        internal C1.Framework.IconSet PressedIconSet
        {
            get { return _pressedIconSet; }
        }

        private void _iconSet_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// These methods return the current subscriber delegates, or null when there are none.
        /// </summary>
        internal EventHandler GetClickHandler()
        {
            return Click;
        }

        internal EventHandler GetPressedChangedHandler()
        {
            return PressedChanged;
        }

        internal event EventHandler Click;
        internal event EventHandler PressedChanged;
    }
}
