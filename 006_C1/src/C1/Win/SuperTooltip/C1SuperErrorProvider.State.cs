/*
 * Holds the provider's shared state and the internal machinery behind its public members: the
 * per-control items, the image choice, the blink timer and the binding to a data source's error
 * information. Items live in an ArrayList kept sorted by control hash code, where a binary search
 * finds and places them and also handles different controls that share a hash. Binding goes
 * through Set_ErrorManager, which waits while the component is initializing and otherwise takes a
 * BindingManagerBase from the container's BindingContext and subscribes to it. The timer is
 * created on first need and its ticks reach every item through Update.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Win.SuperTooltip.Localization;

namespace C1.Win.SuperTooltip
{
    partial class C1SuperErrorProvider
    {
        #region Constants

        private const int DefaultBlinkCount = 5;
        /// <summary>
        /// Milliseconds between timer ticks; each tick is one show or hide step.
        /// </summary>
        private const int DefaultBlinkRate = 250;

        #endregion

        #region Fields

        private object _dataSource;
        private string _dataMember = String.Empty;
        private BindingManagerBase _errorManager;
        private Timer _timer;
        private int _blinkCount;
        private int _blinkRate;
        private ErrorBlinkStyle _blinkStyle;
        private Icon _icon;
        private Image _iconImage;
        private Image _image;
        private Image _hotImage;
        private bool _antiphased = true;
        private object _userData;
        private bool _setErrorManagerOnEndInit;
        private bool _inSetErrorManager;
        private bool _initializing;
        private C1SuperTooltip _tooltip;
        /// <summary>
        /// Flipped on every timer tick; under AlwaysBlink it decides which windows are shown.
        /// </summary>
        private bool _showIcon;
        private ContainerControl _parentControl;
        /// <summary>
        /// Toggled by each GetPhase call to hand out alternating phases.
        /// </summary>
        private bool _phase;
        /// <summary>
        /// ControlItem entries in ascending HashCode order; SearchItem depends on this order.
        /// </summary>
        private ArrayList _items;
        #endregion

        #region Private methods

        internal bool ShowIcon
        {
            get { return _showIcon; }
            set { _showIcon = value; }
        }

        /// <summary>
        /// Tries the hot image only when hovered, then Image, then the bitmap made from Icon.
        /// </summary>
        internal Image GetInnerImage(bool hovered)
        {
            Image inner = null;

            if (hovered)
                inner = _hotImage;

            if (inner == null)
                inner = _image;

            if (inner == null)
                inner = _iconImage;

            return inner;
        }

        internal bool GetPhase()
        {
            // Assigns and returns the toggled value, so successive calls return true, false, true
            // and so on.
            return _phase = !_phase;
        }

        private ControlItem GetControlItem(Control control)
        {
            if (control != null)
            {
                int code = control.GetHashCode();
                int index = 0;
                return this.SearchItem(control, code, out index);
            }
            else
            {
                return null;
            }
        }

        private ControlItem EnsureControlItem(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            int code = control.GetHashCode();
            int index;

            // On a miss, index is the position that keeps the list sorted, so inserting there
            // preserves the binary search.
            ControlItem item = this.SearchItem(control, code, out index);
            if (item == null)
            {
                item = new ControlItem(this, control, code);
                _items.Insert(index, item);
            }

            return item;
        }

        internal void RemoveControlItem(ControlItem item)
        {
            int index;
            // Looks the item up again by its stored hash and control, since its position may have
            // shifted.
            if (this.SearchItem(
                item.Control,
                item.HashCode,
                out index) != null)
            {
                _items.RemoveAt(index);
            }
        }

        /// <summary>
        /// Binary search on hash code, followed by a scan of the neighbouring entries with an equal
        /// hash to match the exact control. On a miss, index is the insertion point. For hashes [3,
        /// 9] and code 5 the search ends with lo = 1; for [3, 7, 7, 9] and an unlisted control with
        /// code 7, the scan ends past the run and index is 3.
        /// </summary>
        private ControlItem SearchItem(Control control, int code, out int index)
        {
            ArrayList items = _items;
            int count = items.Count;

            ControlItem item = null;
            int lo = 0;
            int hi = count - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1;
                item = (ControlItem)items[mid];

                if (code > item.HashCode)
                {
                    lo = mid + 1;
                }
                else if (code < item.HashCode)
                {
                    hi = mid - 1;
                }
                else
                {
                    // A hash hit does not yet mean the control matches; lo marks where the scan of
                    // equal hashes begins.
                    lo = mid;
                    break;
                }
            }

            if (lo <= hi)
            {
                // The backward scan starts at the hit and the forward scan starts just after it,
                // so each entry with an equal hash is checked once.
                hi = lo + 1;
                do
                {
                    if (item.Control == control)
                    {
                        index = lo;
                        return item;
                    }
                    lo--;
                    if (lo < 0)
                        break;
                    item = (ControlItem)items[lo];
                }
                while (item.HashCode == code);

                for (; hi < count; hi++)
                {
                    item = (ControlItem)items[hi];
                    if (item.HashCode != code)
                        break;

                    if (item.Control == control)
                    {
                        index = hi;
                        return item;
                    }
                }

                // No equal-hash entry holds this control, so the insertion point falls just after
                // that run.
                lo = hi;
            }

            index = lo;
            return null;
        }

        private void EndInitCore()
        {
            _initializing = false;
            // A binding requested during initialization is applied now, with force set so it runs
            // even though the stored source and member already equal the passed values.
            if (_setErrorManagerOnEndInit)
            {
                _setErrorManagerOnEndInit = false;

                this.Set_ErrorManager(
                    this.DataSource,
                    this.DataMember,
                    true);
            }
        }

        private void Set_ErrorManager(object newDataSource, string newDataMember, bool force)
        {
            if (!_inSetErrorManager)
            {
                // Calls made while one is in progress are ignored, and the finally block clears
                // the flag even if binding throws.
                _inSetErrorManager = true;

                try
                {
                    if ((_dataSource != newDataSource || _dataMember != newDataMember) || force)
                    {
                        _dataSource = newDataSource;
                        _dataMember = newDataMember;

                        if (_initializing)
                        {
                            // While initializing, only the values are stored, and EndInitCore
                            // performs the binding later.
                            _setErrorManagerOnEndInit = true;
                        }
                        else
                        {
                            // The old manager is unsubscribed before it is replaced, so its events
                            // stop reaching this provider.
                            UnwireEvents(_errorManager);

                            if (_parentControl != null && _dataSource != null && _parentControl.BindingContext != null)
                            {
                                _errorManager = _parentControl.BindingContext[_dataSource, _dataMember];
                            }
                            else
                            {
                                _errorManager = null;
                            }

                            WireEvents(_errorManager);
                        }
                    }
                }
                finally
                {
                    _inSetErrorManager = false;
                }
            }
        }

        private void WireEvents(BindingManagerBase listManager)
        {
            if (listManager != null)
            {
                listManager.CurrentChanged += new EventHandler(ErrorManager_CurrentChanged);
                listManager.BindingComplete += new BindingCompleteEventHandler(ErrorManager_BindingComplete);
                CurrencyManager cm = listManager as CurrencyManager;
                if (cm != null)
                {
                    cm.ItemChanged += new ItemChangedEventHandler(ErrorManager_ItemChanged);
                    cm.Bindings.CollectionChanged += new CollectionChangeEventHandler(ErrorManager_BindingsChanged);
                }

                // Pushes the current record's errors to the controls at once rather than waiting
                // for the next change.
                ErrorManager_CurrentChanged(_errorManager, EventArgs.Empty);
            }
        }

        private void UnwireEvents(BindingManagerBase listManager)
        {
            if (listManager != null)
            {
                listManager.CurrentChanged -= new EventHandler(ErrorManager_CurrentChanged);
                listManager.BindingComplete -= new BindingCompleteEventHandler(ErrorManager_BindingComplete);

                CurrencyManager cm = listManager as CurrencyManager;
                if (cm != null)
                {
                    cm.ItemChanged -= new ItemChangedEventHandler(ErrorManager_ItemChanged);
                    cm.Bindings.CollectionChanged -= new CollectionChangeEventHandler(ErrorManager_BindingsChanged);
                }
            }
        }

        internal void StartBlinking()
        {
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Tick += new EventHandler(Timer_Tick);
            }

            if (!_timer.Enabled)
            {
                // The interval is read only when the timer starts; the BlinkRate setter updates a
                // running timer itself.
                _timer.Interval = _blinkRate;
                _timer.Enabled = true;
            }
        }

        internal void StopBlinking()
        {
            if (_timer != null && _timer.Enabled)
            {
                _timer.Enabled = false;
                // Redraws every window once through a non-timer update, which uses up no blink
                // counters.
                this.Update(false);
            }
        }

        internal void Update(bool timerCaused)
        {
            foreach (ControlItem item in _items)
                item.UpdateWindow(timerCaused);
        }
        #endregion         
    }
}
