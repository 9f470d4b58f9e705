/*
 * Extends the shared button state with a pressed flag and a separate icon set for the pressed
 * look, keeping every XRibbonToggleButton in SyncElements in the same pressed state. Append copies
 * the pressed flag before the base class takes the element. Changes to the PressedIconSet
 * collection call UpdateControls through a handler that is attached in Append and detached in
 * Remove. ToggleGroupName and CanDepress are only stored here, and no element is updated when they
 * change.
 */
namespace C1.Win.Ribbon
{
    using System;
    using System.Collections.Specialized;

    using C1.Framework;

    internal class SharedToggleButton : SharedButton
    {
        private bool _pressed;
        private string _toggleGroupName = string.Empty;
        private bool _canDepress = true;
        /// <summary>
        /// Exposed through a getter only, so callers edit its contents rather than replacing it.
        /// </summary>
        private IconSet _pressedIconSet = new IconSet();

        internal SharedToggleButton(XRibbonToggleButton firstElement)
            : base(firstElement)
        {
        }

        internal override void Append(XRibbonElement newElement)
        {
            ((XRibbonToggleButton)newElement).Pressed = _pressed;

            base.Append(newElement);

            // The count is read after base.Append, so the handler is attached when exactly one
            // element is present at that point.
            if (SyncElements.Count == 1)
            {
                _pressedIconSet.CollectionChanged += new NotifyCollectionChangedEventHandler(_iconSet_CollectionChanged);
            }
        }

        internal override void Remove(XRibbonElement element)
        {
            base.Remove(element);

            if (SyncElements.Count == 0)
            {
                // A new delegate instance still unsubscribes the earlier one, because delegate
                // equality compares the target and the method.
                _pressedIconSet.CollectionChanged -= new NotifyCollectionChangedEventHandler(_iconSet_CollectionChanged);
            }
        }

        internal bool Pressed
        {
            get
            {
                return _pressed;
            }
            set
            {
                if (_pressed != value)
                {
                    _pressed = value;
                    foreach (XRibbonToggleButton item in this.SyncElements)
                    {
                        item.Pressed = value;
                    }
                }
            }
        }

        internal string ToggleGroupName
        {
            get
            {
                return _toggleGroupName;
            }
            set
            {
                // Null is stored as an empty string.
                _toggleGroupName = value != null ? value : string.Empty;
            }
        }

        internal bool CanDepress
        {
            get
            {
                return _canDepress;
            }
            set
            {
                _canDepress = value;
            }
        }

        internal IconSet PressedIconSet
        {
            get
            {
                return this._pressedIconSet;
            }
        }

        private void _iconSet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateControls();
        }


        internal event EventHandler PressedChanged;

        internal event EventHandler PressedButtonChanged;

        internal EventHandler GetPressedChangedHandler()
        {
            return this.PressedChanged;
        }

        internal EventHandler GetPressedButtonChangedHandler()
        {
            return this.PressedButtonChanged;
        }

    }
}
