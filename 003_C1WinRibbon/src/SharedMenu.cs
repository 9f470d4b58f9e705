/*
 * Keeps one set of menu settings shared by several XRibbonMenu copies of the same element and
 * mirrors each change onto all of them. Each setter compares the new value with the stored one,
 * stores it, then writes it to every element in SyncElements, so an unchanged value causes no
 * writes. Append seeds a newly registered copy from the stored fields before handing it to the
 * base class.
 */
using C1.Framework;
using System;
using System.Linq;

namespace C1.Win.Ribbon
{
    internal class SharedMenu : SharedDropDown
    {
        internal SharedMenu(XRibbonMenu firstElement)
            : base(firstElement)
        {
        }

        /// <summary>
        /// These fields are held here rather than read from any element, so a copy appended later
        /// receives the same values as the copies already registered.
        /// </summary>
        private int _largeItemDropDownWidth;
        private int _maxDropDownItems;
        private bool _gripHandleVisible;
        /// <summary>
        /// Starts true, so copies appended before any change are given ShowInMore = true.
        /// </summary>
        private bool _showInMore = true;

        private string _text = string.Empty;
        private ItemSize _preferredItemSize;
        private bool _arrowVisible = true;

        /// <summary>
        /// Copies every stored setting onto the new copy before registering it with the base, so it
        /// never shows defaults next to its siblings.
        /// </summary>
        internal override void Append(XRibbonElement newElement)
        {
            // The cast accepts only XRibbonMenu instances; any other element type throws
            // InvalidCastException here before anything is copied.
            XRibbonMenu menu = (XRibbonMenu)newElement;
            menu.Text = _text;

            menu.LargeItemDropDownWidth = _largeItemDropDownWidth;
            menu.MaxDropDownItems = _maxDropDownItems;
            menu.GripHandleVisible = _gripHandleVisible;
            menu.PreferredItemSize = _preferredItemSize;

            menu.ArrowVisible = _arrowVisible;

            menu.ShowInMore = _showInMore;

            base.Append(newElement);
        }

        internal bool ShowInMore
        {
            get { return _showInMore; }
            set
            {
                if (_showInMore != value)
                {
                    _showInMore = value;
                    // ShowInMore is set through the XRibbonElement base type, so no cast is needed
                    // here, unlike the other setters.
                    foreach (XRibbonElement ele in this.SyncElements)
                        ele.ShowInMore = value;
                }
            }
        }

        internal String Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonMenu)ele).Text = value;
                }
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
                        ((XRibbonMenu)ele).PreferredItemSize = value;
                }
            }
        }

        internal int LargeItemDropDownWidth
        {
            get { return _largeItemDropDownWidth; }
            set
            {
                // Widths above 2000 are clamped before the comparison. Setting 5000 stores and
                // pushes 2000, and a later 3000 then counts as no change. Values below zero are
                // not clamped.
                if (value > 2000)
                    value = 2000;

                if (_largeItemDropDownWidth != value)
                {
                    _largeItemDropDownWidth = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonMenu)ele).LargeItemDropDownWidth = value;
                }
            }
        }

        internal int MaxDropDownItems
        {
            get { return _maxDropDownItems; }
            set
            {
                // Negative counts are floored to 0 before the comparison: setting -3 stores 0, and
                // if the stored count was already 0, nothing is pushed to the elements.
                if (value < 0)
                    value = 0;
                if (_maxDropDownItems != value)
                {
                    _maxDropDownItems = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonMenu)ele).MaxDropDownItems = value;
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
                        ((XRibbonMenu)ele).GripHandleVisible = value;
                }
            }
        }

        internal bool ArrowVisible
        {
            get { return _arrowVisible; }
            set
            {
                if (_arrowVisible != value)
                {
                    _arrowVisible = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonMenu)ele).ArrowVisible = value;
                }
            }
        }
    }
}
