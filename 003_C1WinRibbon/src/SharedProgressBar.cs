/*
 * Keeps the range, position and bar size shared by several XRibbonProgressBar copies and writes
 * each change to all of them. Append seeds a new copy from the stored fields, converting the
 * unscaled height and width through Util.Scale. The getter method exposes the ValueChanged
 * subscribers.
 */
using System;
using System.Linq;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class SharedProgressBar : SharedItem
    {
        internal SharedProgressBar(XRibbonProgressBar firstElement)
            : base(firstElement)
        {
        }

        private int _minimum;
        private int _maximum = 100;
        private int _value;
        /// <summary>
        /// Step is only stored: neither its setter nor Append passes it to the elements.
        /// </summary>
        private int _step = 10;
        /// <summary>
        /// Height and width are kept unscaled. Only the copies receive Util.Scale of them, so the
        /// getters return the numbers as set.
        /// </summary>
        private int _height = 14;
        private int _width = 100;

        internal override void Append(XRibbonElement newElement)
        {
            XRibbonProgressBar progressBar = (XRibbonProgressBar)newElement;
            progressBar.Minimum = _minimum;
            progressBar.Maximum = _maximum;
            progressBar.Value = _value;
            progressBar.BarHeight = Util.Scale(_height);
            progressBar.BarWidth = Util.Scale(_width);
            base.Append(newElement);
        }
        internal int Minimum
        {
            get { return _minimum; }
            set
            {
                // Minimum, Maximum and Value are written on every call, without comparing to the
                // stored value.
                _minimum = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonProgressBar)ele).Minimum = value;
            }
        }

        internal int Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonProgressBar)ele).Maximum = value;
            }
        }

        internal int Value
        {
            get { return _value; }
            set
            {
                _value = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonProgressBar)ele).Value = value;
            }
        }

        internal int Step
        {
            get { return _step; }
            set
            {
                _step = value;
            }
        }
        internal int Height
        {
            get { return _height; }
            set
            {
                // Only Height and Width skip unchanged values. A new height of 20 reaches each
                // element as Util.Scale(20).
                if (_height != value)
                {
                    _height = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonProgressBar)ele).BarHeight = Util.Scale(value);
                }
            }
        }

        internal int Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonProgressBar)ele).BarWidth = Util.Scale(value);
                }
            }
        }
        /// <summary>
        /// Returns the event's delegate, or null when nothing is subscribed.
        /// </summary>
        internal EventHandler GetValueChangedHandler()
        {
            return ValueChanged;
        }
        internal event EventHandler ValueChanged;
    }
}
