/*
 * Holds track-bar settings for every XRibbonTrackBar in SyncElements, using two kinds of
 * propagation. Button timing, width and ShowInMore are sent as values to each element. Minimum,
 * Maximum, Value and TickFrequency are stored only here, and elements receive just a SetDirty
 * call. StepFrequency is stored with no notification. No code here keeps Value between Minimum and
 * Maximum.
 */
namespace C1.Win.Ribbon
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    internal class SharedTrackBar : SharedItem
    {
        private int _minimum;
        private int _maximum = 100;
        private int _value;
        private int _stepFrequency = 5;
        private int _tickFrequency = 25;
        private int _buttonPressDelay = 500;
        private int _buttonPressInterval = 150;
        /// <summary>
        /// The width is stored unscaled. Each element receives Util.Scale of it, for example
        /// Util.Scale(120) by default.
        /// </summary>
        private int _width = 120;
        private bool _showInMore = true;

        internal SharedTrackBar(XRibbonTrackBar firstElement)
            : base(firstElement)
        {
        }

        /// <summary>
        /// Only button timing, width and ShowInMore are copied into a new track bar. Range, value
        /// and tick frequency are not given to the element here.
        /// </summary>
        internal override void Append(XRibbonElement newElement)
        {
            XRibbonTrackBar trackBar = (XRibbonTrackBar)newElement;
            trackBar.ButtonPressDelay = _buttonPressDelay;
            trackBar.ButtonPressInterval = _buttonPressInterval;
            trackBar.BarWidth = Util.Scale(_width);
            trackBar.ShowInMore = _showInMore;

            base.Append(newElement);
        }

        internal bool ShowInMore
        {
            get
            {
                return _showInMore;
            }
            set
            {
                if (_showInMore != value)
                {
                    _showInMore = value;
                    foreach (XRibbonTrackBar item in this.SyncElements)
                    {
                        item.ShowInMore = value;
                    }
                }
            }
        }

        internal int Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                // There is no change check and no clamping, so SetDirty runs on every assignment,
                // and Value is not adjusted if the new minimum passes it.
                _minimum = value;
                foreach (XRibbonTrackBar item in this.SyncElements)
                {
                    item.SetDirty();
                }
            }
        }

        internal int Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                // The same applies here: Value is not adjusted if it now lies above the new
                // maximum.
                _maximum = value;
                foreach (XRibbonTrackBar item in this.SyncElements)
                {
                    item.SetDirty();
                }
            }
        }

        internal int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The value is stored as given, even outside Minimum and Maximum, and each element
                // is only marked dirty.
                _value = value;
                foreach (XRibbonTrackBar item in this.SyncElements)
                {
                    item.SetDirty();
                }
            }
        }

        internal int StepFrequency
        {
            get
            {
                return _stepFrequency;
            }
            set
            {
                // Elements are not notified when StepFrequency changes.
                _stepFrequency = value;
            }
        }

        internal int TickFrequency
        {
            get
            {
                return _tickFrequency;
            }
            set
            {
                _tickFrequency = value;
                foreach (XRibbonTrackBar item in this.SyncElements)
                {
                    item.SetDirty();
                }
            }
        }

        internal int ButtonPressDelay
        {
            get
            {
                return _buttonPressDelay;
            }
            set
            {
                if (_buttonPressDelay != value)
                {
                    _buttonPressDelay = value;
                    foreach (XRibbonTrackBar item in this.SyncElements)
                    {
                        item.ButtonPressDelay = value;
                    }
                }
            }
        }

        internal int ButtonPressInterval
        {
            get
            {
                return _buttonPressInterval;
            }
            set
            {
                if (_buttonPressInterval != value)
                {
                    _buttonPressInterval = value;
                    foreach (XRibbonTrackBar item in this.SyncElements)
                    {
                        item.ButtonPressInterval = value;
                    }
                }
            }
        }

        internal int Width
        {
            get
            {
                return _width;
            }
            set
            {
                // The comparison uses the unscaled width, and each element gets a freshly scaled
                // copy.
                if (_width != value)
                {
                    _width = value;
                    foreach (XRibbonTrackBar item in this.SyncElements)
                    {
                        item.BarWidth = Util.Scale(value);
                    }
                }
            }
        }


        internal event CancelEventHandler MinusClick;

        internal event CancelEventHandler PlusClick;

        internal event MouseEventHandler MouseUp;

        internal event EventHandler ValueChanged;

        internal event EventHandler Scroll;

        /// <summary>
        /// These methods return null when no handler is attached, as with the other Get...Handler
        /// methods.
        /// </summary>
        internal CancelEventHandler GetMinusClickHandler()
        {
            return this.MinusClick;
        }

        internal CancelEventHandler GetPlusClickHandler()
        {
            return this.PlusClick;
        }

        internal MouseEventHandler GetMouseUpHandler()
        {
            return this.MouseUp;
        }

        internal EventHandler GetValueChangedHandler()
        {
            return this.ValueChanged;
        }

        internal EventHandler GetScrollHandler()
        {
            return this.Scroll;
        }

    }
}
