/*
 * Builds and runs the drop-down month calendar of a ribbon date picker as a 9-by-7 grid. The grid
 * holds a header with year and month arrows around a caption, a row of day names, six week rows of
 * day cells, and a "today" strip. The calendar keeps its own displayed month, separate from the
 * picker's editable value. Arrows and the mouse wheel move only the displayed month. Keys and day
 * clicks change the picker's value, and a day click also commits it. UpdateCalendar fills the
 * cells with dates, and ApplyStyleSet then styles each cell from those dates, so it must run after
 * the dates are set. Nested element classes supply the buttons and day cells, and each exposes
 * itself for accessibility.
 */
#region Using Directives

using C1.Framework;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Grid element that lays out and drives the calendar popup; the owning date picker supplies
    /// the value, the date format, the options and the commit/cancel actions.
    /// </summary>
    internal class XRibbonCalendar : GridPanel, 
        IRibbonAccessibleElement
    {
        /// <summary>
        /// Owning picker; every read or write of the selected date goes through its EditableValue.
        /// </summary>
        private XRibbonDatePicker _datePicker;
        
        // Calendar Elements:
        private DockPanel _headerPanel;
        private MonthCaptionElement _monthCaptionElement;
        private ChangeMonthButton _prevMonthButton;
        private ChangeMonthButton _nextMonthButton;
        private ChangeYearButton _prevYearButton;
        private ChangeYearButton _nextYearButton;
        /// <summary>
        /// Full-width bottom row holding the today button; ApplyStyleSet hides it when the picker's
        /// ShowToday is off.
        /// </summary>
        private RowPanel _bottomCell;
        private TodayDemoButton _todayDemoButton;

        /// <summary>
        /// Month currently displayed, which may differ from the selected value after scrolling;
        /// only its year and month decide the grid, and its day part is ignored when cells are
        /// filled.
        /// </summary>
        private DateTime _currentMonth;

        // Accessibility
        private ElementAccessibleObject _accObject;
      
        #region ** ctor

        /// <summary>
        /// Base grid is 9 rows by 7 columns: header, day names, six weeks and the bottom strip; all
        /// structure is created once here and only its content changes later.
        /// </summary>
        internal XRibbonCalendar(XRibbonDatePicker datePicker): base(9, 7)
        {
            _datePicker = datePicker;

            this.UniformColumnWidths = true;
            this.ShowFocusRectangle = false;
            this.HitTestable = true;
            this.Focusable = true;

            // Each arrow button gets the calendar as owner and a signed step, -1 or +1, which
            // decides both its glyph and the scroll direction.
            _headerPanel = new DockPanel();              
            _prevMonthButton = new ChangeMonthButton(this, -1);
            _nextMonthButton = new ChangeMonthButton(this, 1);
            _prevYearButton = new ChangeYearButton(this, -1);
            _nextYearButton = new ChangeYearButton(this, 1);
            _monthCaptionElement = new MonthCaptionElement(this);
            _bottomCell = new RowPanel();
            _todayDemoButton = new TodayDemoButton(this);

            _headerPanel.AddChild(_prevYearButton, DockStyle.Left);
            _headerPanel.AddChild(_nextYearButton, DockStyle.Right);
            _headerPanel.AddChild(_prevMonthButton, DockStyle.Left);
            _headerPanel.AddChild(_nextMonthButton, DockStyle.Right);
            // The caption is docked with Fill after the four arrows, so it takes whatever width
            // they leave.
            _headerPanel.AddChild(_monthCaptionElement, DockStyle.Fill);

            _bottomCell.Children.Add(_todayDemoButton);

            _prevMonthButton.ToolTipText = Localization.Strings.Calendar.PreviousMonth;
            _nextMonthButton.ToolTipText = Localization.Strings.Calendar.NextMonth;
            _prevYearButton.ToolTipText = Localization.Strings.Calendar.PreviousYear;
            _nextYearButton.ToolTipText = Localization.Strings.Calendar.NextYear;

            // Rows 0 and 8 span all 7 columns, so their single elements stretch across the
            // calendar's width.
            this[0, 0].Element = _headerPanel;
            this[0, 0].ColSpan = 7;
            for (int column = 0; column < 7; column++)
            {
                this[1, column].Element = new TextElement();
            }
            // Each DayElement sits inside its own RowPanel so the cell background (DayCell styles)
            // and the day text (Day styles) can be styled separately.
            for (int row = 2; row < 8; row++)
            {
                for (int column = 0; column < 7; column++)
                {
                    RowPanel panel = new RowPanel();
                    panel.Children.Add(new DayElement(this));
                    this[row, column].Element = panel;
                }
            }
            this[8, 0].Element = _bottomCell;
            this[8, 0].ColSpan = 7;
        }

        #endregion

        #region ** internals

        /// <summary>
        /// Handles the today button; when the picker is null or holds another date it only sets the
        /// value to today and returns without touching the grid here; when today is already
        /// selected it scrolls the grid back to today's month.
        /// </summary>
        internal void SetToday()
        {
            DateTime now = DateTime.Now.Date;
            if (_datePicker.ValueIsNull || _datePicker.EditableValue != now)
            {
                _datePicker.EditableValue = now;
                return;
            }
            // move to today month
            UpdateCalendar(true);
            // Re-applies the popup theme after the dates change, so styles can be recomputed for
            // the new days.
            _datePicker.PopupForm.ApplyTheme();
        }

        /// <summary>
        /// Fills every day name and day cell from the displayed month; pass true to first reload
        /// that month from the picker's value, or false to keep a month set by scrolling.
        /// </summary>
        internal void UpdateCalendar(bool updateCurrentMonth)
        {
            if (updateCurrentMonth)
            {
                _currentMonth = _datePicker.EditableValue;
                // The grid can reach up to 6 days before the month and more than a month after it,
                // so years 1 and 9999 fall back to today to keep AddDays inside the DateTime
                // range.
                if (_currentMonth.Year < 2 || _currentMonth.Year > 9998)
                {
                    _currentMonth = DateTime.Now.Date;
                }
            }
            _monthCaptionElement.UpdateCaption();

            DateTime date = _currentMonth;
            var dateFormat = _datePicker.DateFormat;
            // Starts at the 1st and steps back to the culture's first day of week; for example, a
            // month starting on Wednesday with Sunday first moves back 3 days, so row 2 opens with
            // the previous month's last Sunday.
            date = new DateTime(date.Year, date.Month, 1);
            DayOfWeek first = dateFormat.FirstDayOfWeek;
            while (date.DayOfWeek != first)
            {
                date = date.AddDays(-1);
            }
            // set first day of calendar date
            DateTime cur = date;

            // update day names
            for (int column = 0; column < 7; column++)
            {
                ((TextElement)this[1, column].Element).Text
                    = dateFormat.GetShortestDayName(cur.DayOfWeek);
                cur = cur.AddDays(1);
            }

            // update calendar cells
            cur = date;
            // Six rows of seven always give 42 consecutive dates, enough for any month plus
            // leading and trailing days from its neighbours.
            for (int row = 2; row < 8; row++)
            {
                for (int column = 0; column < 7; column++)
                {
                    DayElement dayElement = (DayElement)
                        ((RowPanel)this[row, column].Element).Children[0];
                    dayElement.Day = cur;
                    cur = cur.AddDays(1);
                }
            }
        }
        /// <summary>
        /// Dynamic style callback keyed by style name; it sets colours, borders and brushes from
        /// the active ribbon style, returns true for the names it handles and false to leave the
        /// others alone.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            var rs = ((XStyleSet)ds.Owner).RibbonStyle;
            var cs = rs.ColorSet;
            switch (ds.Name)
            {
                case "Day":
                    ds.ForeColor = cs[StyleColor.CalendarText];
                    return true;
                // Today gets a one-pixel scaled border and then jumps to the "Day" case for the
                // normal text colour.
                case "DayToday":
                    ds.Border = Util.ThickScale(1);
                    ds.BorderBrush = cs.GetBrush(StyleColor.DayTodayBorder);
                    goto case "Day";
                case "DayTrail":
                    ds.ForeColor = cs[StyleColor.CalendarTextInactive];
                    return true;
                // te is the cell panel, and its first child is the DayElement, so a pressed day
                // takes priority over a hovered cell; a cell that is neither keeps the style's
                // default background.
                case "DayCell":
                    if(te.Children[0].IsPressed)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CalendarPressedDay);
                    }
                    else if(te.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CalendarHotDay);
                    }
                    return true;
                // Cell holding the selected date: pressed wins, hover adds a border over the hot
                // brush, and otherwise it shows the toggled brush.
                case "DayCellFocused":
                    if(te.Children[0].IsPressed)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CalendarPressedDay);
                    }
                    else if(te.IsHot)
                    {
                        ds.Border = Util.ThickScale(1);
                        ds.BorderBrush = cs.GetBrush( StyleColor.CalendarHotToggledBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CalendarHotDay);
                    }
                    else
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CalendarToggledDay);
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Assigns styles to every part of the calendar; each day is classified from the dates
        /// UpdateCalendar left in the cells, so call it after UpdateCalendar.
        /// </summary>
        internal void ApplyStyleSet(XStyleSet xss)
        {
            this.Style = xss[XCalendarStyles.PaneGrid];
            _headerPanel.Style = xss[XCalendarStyles.Header];
            _monthCaptionElement.Style = xss[XCalendarStyles.HeaderText];
            _prevMonthButton.ApplyStyleSet(xss);
            _nextMonthButton.ApplyStyleSet(xss);
            _prevYearButton.ApplyStyleSet(xss);
            _nextYearButton.ApplyStyleSet(xss);

            // Set when any style change alters font or padding, meaning column widths must be
            // measured again.
            bool updateElements = false;
            for (int column = 0; column < 7; column++)
            {
                if (SetStyle(this[1, column].Element, xss[XCalendarStyles.DayHeader]))
                {
                    updateElements = true;
                }
            }

            // Read once so every cell is compared against the same selected date and the same
            // "today".
            var newDay = _datePicker.EditableValue;
            var today = DateTime.Now.Date;
            for (int row = 2; row < 8; row++)
            {
                for (int column = 0; column < 7; column++)
                {
                    RowPanel panel = (RowPanel)this[row, column].Element;
                    DayElement dayElement = (DayElement)panel.Children[0];
                    
                    DateTime cur = dayElement.Day;
                    // A day whose month number differs from the displayed month counts as a
                    // trailing day; otherwise it is today (only when ShowToday is on) or an
                    // ordinary day.
                    if (cur.Month != _currentMonth.Month)//dayTrail
                    {
                        if(SetStyle(dayElement, xss[XCalendarStyles.DayTrail]))
                        {
                            updateElements = true;
                        }
                    }
                    else if (cur == today && _datePicker.ShowToday)//dayToday
                    {
                        if (SetStyle(dayElement, xss[XCalendarStyles.DayToday]))
                        {
                            updateElements = true;
                        }
                    }
                    else if (SetStyle(dayElement, xss[XCalendarStyles.Day]))//day
                    {
                        updateElements = true;
                    }
                    // Independently of the text style, the cell panel of the selected date gets
                    // the focused cell style, and every other panel gets the plain one.
                    if(cur == newDay)
                    {
                        if (SetStyle(panel, xss[XCalendarStyles.DayCellFocused]))
                        {
                            updateElements = true;
                        }
                    }
                    else if (SetStyle(panel, xss[XCalendarStyles.DayCell]))
                    {
                        updateElements = true;
                    }
                }
            }

            // The today strip is styled only when shown; while hidden it keeps whatever style it
            // had.
            if (_datePicker.ShowToday)
            {
                _bottomCell.Visible = true;
                _bottomCell.Style = xss[XCalendarStyles.BottomCell];
                _todayDemoButton.ApplyStyleSet(xss);
            }
            else
            {
                _bottomCell.Visible = false;
            }

            // Turning AutoWidth on for each column and the grid makes them measure their content
            // again after a font or padding change.
            if(updateElements)
            {
                foreach(Element to in this.Columns)
                    to.AutoWidth = true;
                this.AutoWidth = true;
            }
        }

        #region Events override
        /// <summary>
        /// Keyboard navigation works on the picker's value, not the displayed month; KeyData
        /// includes modifiers, so Ctrl+PageUp/PageDown change the year while plain PageUp/PageDown
        /// change the month.
        /// </summary>
        public override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.PageUp:
                    IncMonth(-1);
                    break;
                case Keys.PageDown:
                    IncMonth(1);
                    break;
                case Keys.Control | Keys.PageUp:
                    IncYear(-1);
                    break;
                case Keys.Control | Keys.PageDown:
                    IncYear(1);
                    break;
                // In right-to-left layout the visual direction is reversed, so Left moves forward
                // one day and Right moves back.
                case Keys.Left:
                    IncDay(_datePicker.Rtl ? 1 : -1);
                    break;
                case Keys.Right:
                    IncDay(_datePicker.Rtl ? -1 : 1);
                    break;
                // Up and Down move one row of the grid, which is 7 days.
                case Keys.Up:
                    IncDay(-7);
                    break;
                case Keys.Down:
                    IncDay(7);
                    break;
                case Keys.Enter:
                    _datePicker.CalendarCommitChanges();
                    break;
                case Keys.Escape:
                    _datePicker.CalendarCancelChanges();
                    break;
                case Keys.Home:
                    SetFirstDay();
                    break;
                case Keys.End:
                    SetLastDay();
                    break;
                // Unlisted keys return before Handled is set, so the event stays unhandled for
                // other handlers.
                default:
                    return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Scrolls only the displayed month: wheel down (negative Delta) goes forward, wheel up
        /// goes back, and holding Ctrl steps a year instead of a month.
        /// </summary>
        public override bool OnMouseWheel(MouseEventArgs e)
        {
            Keys modifierKeys = Control.ModifierKeys;
            if (modifierKeys == Keys.None)
            {
                ScrollCalendar(e.Delta < 0 ? 1 : -1, false);
            }
            else if (modifierKeys == Keys.Control)
            {
                ScrollCalendar(e.Delta < 0 ? 1 : -1, true);
            }
            // The wheel event is reported as consumed even when another modifier blocked the
            // scroll.
            return true;
        }
        #endregion    
        
        /// <summary>
        /// Applies the style and reports whether the element's size may change: true when a first
        /// non-null style arrives or when font or padding differs from the previous style;
        /// colour-only changes return false.
        /// </summary>
        private bool SetStyle(Element element, Style style)
        {
            Style s1 = element.Style;
            element.Style = style;
            if(s1 == null)
            {
                return style != null;
            }
            return !object.Equals(s1.Font, style.Font) || !object.Equals(s1.Padding, style.Padding);
        }

        #endregion
        
        #region ** private helpers

        /// <summary>
        /// Lets the nested caption element read the displayed month.
        /// </summary>
        private DateTime CurrentMonth
        {
            get { return _currentMonth; }
            set { _currentMonth = value; }
        }

        /// <summary>
        /// Moves the displayed month by delta months, or delta years, without changing the selected
        /// value, then rebuilds the cells from the kept month and re-applies the theme.
        /// </summary>
        private void ScrollCalendar(int delta, bool scrollYear)
        {
            // The year guard runs before AddMonths or AddYears, so scrolling stops at years 2 and
            // 9998 instead of leaving the range UpdateCalendar can fill.
            if (!CanChange(_currentMonth, delta))
            {
                return;
            }
            // update current month
            _currentMonth = scrollYear 
                ? _currentMonth.AddYears(delta) 
                : _currentMonth.AddMonths(delta);
            UpdateCalendar(false);
            _datePicker.PopupForm.ApplyTheme();
        }

        /// <summary>
        /// Moves the value to the last day of its month using the format's calendar; for example,
        /// day 10 of a 30-day month is moved forward 20 days to day 30; nothing happens when the
        /// format or its calendar is null.
        /// </summary>
        void SetLastDay()
        {
            DateTime d = _datePicker.EditableValue;
            if (_datePicker.DateFormat != null
                && _datePicker.DateFormat.Calendar != null)
            {
                int days = _datePicker.DateFormat.Calendar.GetDaysInMonth(d.Year, d.Month);
                _datePicker.EditableValue = d.AddDays(days - d.Day);
            }
        }

        /// <summary>
        /// Moves the value back to day 1 of its month; for example, day 10 steps back 9 days.
        /// </summary>
        void SetFirstDay()
        {
            DateTime d = _datePicker.EditableValue;
            _datePicker.EditableValue = d.AddDays(1 - d.Day);
        }

        /// <summary>
        /// Ctrl+PageUp/PageDown step; AddYears moves Feb 29 to Feb 28 in a non-leap year.
        /// </summary>
        private void IncYear(int delta)
        {
            DateTime d = _datePicker.EditableValue;
            if (!CanChange(d, delta))
            {
                return;
            }
            _datePicker.EditableValue = d.AddYears(delta);
        }

        /// <summary>
        /// AddMonths clamps to the target month's length, so day 31 plus one month in a 30-day
        /// month becomes day 30.
        /// </summary>
        private void IncMonth(int delta)
        {
            DateTime d = _datePicker.EditableValue;
            if (!CanChange(d, delta))
            {
                return;
            }
            _datePicker.EditableValue = d.AddMonths(delta);
        }

        /// <summary>
        /// Handles day and week steps from the arrow keys, guarded by the same year range as the
        /// other steps.
        /// </summary>
        private void IncDay(int delta)
        {
            DateTime d = _datePicker.EditableValue;
            if (!CanChange(d, delta))
            {
                return;
            }
            _datePicker.EditableValue = d.AddDays(delta);
        }

        /// <summary>
        /// Allows a backward step only while the year is above 2 and a forward step only while it
        /// is below 9998; a zero increment always passes; for example, year 9998 with +1 is
        /// refused.
        /// </summary>
        private static bool CanChange(DateTime date, int increment)
        {
            int year = date.Year;
            bool ok = true;
            if (increment < 0)
            {
                ok = year > 2;
            }
            else if (increment > 0)
            {
                ok = year < 9998;
            }
            return ok;
        }

        #endregion

        #region ** properties

        /// <summary>
        /// Lets nested classes reach the picker and its format.
        /// </summary>
        private XRibbonDatePicker DatePicker
        {
            get { return _datePicker; }
        }
        #endregion 
        
        #region IRibbonAccessibleElement members
        Element IRibbonAccessibleElement.Element
        {
            get { return this; }
        }

        /// <summary>
        /// Created on first request and then cached, so every caller gets the same accessible
        /// object.
        /// </summary>
        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            get
            {
                if (_accObject == null)
                    _accObject = new ElementAccessibleObject(this);
                return _accObject;
            }
        }

        AccessibleRole IRibbonAccessibleElement.Role
        {
            get
            {
                return AccessibleRole.Pane;
            }
        }

        /// <summary>
        /// Fixed, non-localized name; Value is empty and its setter ignores input.
        /// </summary>
        string IRibbonAccessibleElement.Name
        {
            get { return "Calendar"; }
        }

        string IRibbonAccessibleElement.Value
        {
            get { return string.Empty; }
            set { }
        }

        AccessibleStates IRibbonAccessibleElement.State
        {
            get
            {
                return AccessibleStates.None;
            }
        }

        /// <summary>
        /// Builds a new list on every call by walking the element tree below the calendar.
        /// </summary>
        ArrayList IRibbonAccessibleElement.Children
        {
            get
            {
                ArrayList list = new ArrayList();
                EnumAccItems(list, this.Children);
                return list;
            }
        }

        /// <summary>
        /// Adds each element that is itself accessible without looking inside it, and descends only
        /// into panels that are not, which reaches the arrows and day elements through the grid's
        /// panels.
        /// </summary>
        void EnumAccItems(ArrayList list, ElementList elementList)
        {
            if (elementList == null)
            { return; }
            foreach (Element element in elementList)
            {
                if (element is IRibbonAccessibleElement)
                {
                    list.Add(element);
                }
                else if (element is BasePanel)
                {
                    EnumAccItems(list, element.Children);
                }
            }
        }

        string IRibbonAccessibleElement.DefaultAction
        {
            get { return string.Empty; }
        }

        void IRibbonAccessibleElement.DoDefaultAction()
        {
        }

        void IRibbonAccessibleElement.Focus()
        {
            Focus();
        }
        
        #endregion
        
        #region Child Classes

        #region --ChangeMonthButton
        /// <summary>
        /// Repeating arrow that moves the displayed month by its step, shown as a coloured glyph
        /// drawn by an inner element.
        /// </summary>
        private class ChangeMonthButton : RepeatButtonElement, 
            IRibbonAccessibleElement
        {
            private XRibbonCalendar _owner;
            private Element _innerElement;

            /// <summary>
            /// Signed step, -1 or +1; negative selects the previous-month glyph, style and
            /// accessible name.
            /// </summary>
            private int _increment;

            // Accessibility
            private ElementAccessibleObject _accObject;

            internal ChangeMonthButton(XRibbonCalendar owner, int increment)
            {
                _owner = owner;
                _increment = increment;
                _innerElement = new Element();
                Children.Add(_innerElement);
            }

            /// <summary>
            /// Colours the arrow glyph for pressed, hot or normal state and passes RightToLeft so
            /// the glyph can follow layout direction.
            /// </summary>
            protected override bool UpdateStyle(DynamicStyle ds, Element te)
            {
                var rs = ((XStyleSet)ds.Owner).RibbonStyle;
                if (ds.Name == "PrevNextArrow")
                {
                    StyleColor sc;
                    if (this.IsPressed)
                        sc = StyleColor.CalendarArrowGlyphPressed;
                    else if (this.IsHot)
                        sc = StyleColor.CalendarArrowGlyphHot;
                    else
                        sc = StyleColor.CalendarArrowGlyph;
                    int gl = _increment < 0 ? (int)StyleGlyph.PrevMonthArrow : (int)StyleGlyph.NextMonthArrow;
                    ds.BackImage = rs.GlyphSet.GetColored((StyleGlyph)gl, rs.ColorSet[sc], ds.RightToLeft);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Sizes the button as its style inflated around the glyph size, and gives the inner
            /// element exactly the glyph size.
            /// </summary>
            internal void ApplyStyleSet(XStyleSet xss)
            {
                RibbonStyle rs = xss.RibbonStyle;
                Size sz;
                if(_increment < 0)
                {
                    this.Style = xss[XCalendarStyles.PrevButton];
                    sz = rs.GlyphSet.GetSize(StyleGlyph.PrevMonthArrow);
                }
                else
                {
                    this.Style = xss[XCalendarStyles.NextButton];
                    sz = rs.GlyphSet.GetSize(StyleGlyph.NextMonthArrow);
                }
                this.Size = this.Style.Inflate(sz);
                _innerElement.Style = xss[XCalendarStyles.PrevNextArrow];
                _innerElement.Size = sz;
            }

            /// <summary>
            /// Only the displayed month changes; the picker's value stays as it is.
            /// </summary>
            protected override void OnClick()
            {
                _owner.ScrollCalendar(_increment, false);
            }
            /// <summary>
            /// The XOR is true only when the Hot flag actually flipped, and then copies the new hot
            /// state to the inner glyph element.
            /// </summary>
            protected override void OnStateChanged(Element.ElementFlags oldFlags)
            {
                if ((this.IsHot ^ ((oldFlags & Element.ElementFlags.Hot)
                    == Element.ElementFlags.Hot)))
                {
                    _innerElement.IsHot = this.IsHot;
                }
            }

            #region IRibbonAccessibleElement
            Element IRibbonAccessibleElement.Element
            {
                get { return this; }
            }

            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    if (_accObject == null)
                        _accObject = new ElementAccessibleObject(this);
                    return _accObject;
                }
            }

            AccessibleRole IRibbonAccessibleElement.Role
            {
                get
                {
                    return AccessibleRole.PushButton;
                }
            }

            string IRibbonAccessibleElement.Name
            {
                get
                {
                    if (_increment > 0)
                    {
                        return "NextMontArrow";
                    }
                    return "PrevMontArrow";
                }
            }

            string IRibbonAccessibleElement.Value
            {
                get { return string.Empty; }
                set { }
            }
            
            /// <summary>
            /// Reports hot tracking from the inner element, which OnStateChanged keeps in step with
            /// the button.
            /// </summary>
            AccessibleStates IRibbonAccessibleElement.State
            {
                get
                {
                    AccessibleStates ret = AccessibleStates.None;
                    if (_innerElement.IsHot)
                    {
                        ret |= AccessibleStates.HotTracked;
                    }
                    return ret;
                }
            }
            ArrayList IRibbonAccessibleElement.Children
            {
                get { return null; }
            }

            string IRibbonAccessibleElement.DefaultAction
            {
                get { return "Press"; }
            }

            void IRibbonAccessibleElement.DoDefaultAction()
            {
                OnClick();
            }

            void IRibbonAccessibleElement.Focus()
            {
                Focus();
            }
            #endregion
        }
        #endregion
        
        #region --ChangeYearButton
        /// <summary>
        /// Same design as ChangeMonthButton, but it uses the year glyphs and scrolls the displayed
        /// month by whole years.
        /// </summary>
        private class ChangeYearButton : RepeatButtonElement, 
            IRibbonAccessibleElement
        {
            private XRibbonCalendar _owner;
            private Element _innerElement;

            private int _increment;

            // Accessibility
            private ElementAccessibleObject _accObject;

            internal ChangeYearButton(XRibbonCalendar owner, int increment)
            {
                _owner = owner;
                _increment = increment;
                _innerElement = new Element();
                Children.Add(_innerElement);
            }

            protected override bool UpdateStyle(DynamicStyle ds, Element te)
            {
                var rs = ((XStyleSet)ds.Owner).RibbonStyle;
                if (ds.Name == "PrevNextArrow")
                {
                    StyleColor sc;
                    if (this.IsPressed)
                        sc = StyleColor.CalendarArrowGlyphPressed;
                    else if (this.IsHot)
                        sc = StyleColor.CalendarArrowGlyphHot;
                    else
                        sc = StyleColor.CalendarArrowGlyph;
                    int gl = _increment < 0 ? (int)StyleGlyph.PrevYearArrow : (int)StyleGlyph.NextYearArrow;
                    ds.BackImage = rs.GlyphSet.GetColored((StyleGlyph)gl, rs.ColorSet[sc], ds.RightToLeft);
                    return true;
                }
                return false;
            }

            internal void ApplyStyleSet(XStyleSet xss)
            {
                RibbonStyle rs = xss.RibbonStyle;
                Size sz;
                if(_increment < 0)
                {
                    this.Style = xss[XCalendarStyles.PrevButton];
                    sz = rs.GlyphSet.GetSize(StyleGlyph.PrevYearArrow);
                }
                else
                {
                    this.Style = xss[XCalendarStyles.NextButton];
                    sz = rs.GlyphSet.GetSize(StyleGlyph.NextYearArrow);
                }
                this.Size = this.Style.Inflate(sz);
                _innerElement.Style = xss[XCalendarStyles.PrevNextArrow];
                _innerElement.Size = sz;
            }

            /// <summary>
            /// Passing true makes ScrollCalendar use AddYears, under the same year guard.
            /// </summary>
            protected override void OnClick()
            {
                _owner.ScrollCalendar(_increment, true);
            }
            protected override void OnStateChanged(Element.ElementFlags oldFlags)
            {
                if ((this.IsHot ^ ((oldFlags & Element.ElementFlags.Hot)
                    == Element.ElementFlags.Hot)))
                {
                    _innerElement.IsHot = this.IsHot;
                }
            }
            #region IRibbonAccessibleElement
            Element IRibbonAccessibleElement.Element
            {
                get { return this; }
            }

            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    if (_accObject == null)
                        _accObject = new ElementAccessibleObject(this);
                    return _accObject;
                }
            }

            AccessibleRole IRibbonAccessibleElement.Role
            {
                get
                {
                    return AccessibleRole.PushButton;
                }
            }

            string IRibbonAccessibleElement.Name
            {
                get
                {
                    if (_increment > 0)
                    {
                        return "NextYearArrow";
                    }
                    return "PrevYearArrow";
                }
            }

            string IRibbonAccessibleElement.Value
            {
                get { return string.Empty; }
                set { }
            }
            
            AccessibleStates IRibbonAccessibleElement.State
            {
                get
                {
                    AccessibleStates ret = AccessibleStates.None;
                    if (_innerElement.IsHot)
                    {
                        ret |= AccessibleStates.HotTracked;
                    }
                    return ret;
                }
            }
            ArrayList IRibbonAccessibleElement.Children
            {
                get { return null; }
            }

            string IRibbonAccessibleElement.DefaultAction
            {
                get { return "Press"; }
            }

            void IRibbonAccessibleElement.DoDefaultAction()
            {
                OnClick();
            }

            void IRibbonAccessibleElement.Focus()
            {
                Focus();
            }
            #endregion
        }
        #endregion
        
        #region --MonthCaptionElement

        /// <summary>
        /// Header caption that shows the displayed month as text.
        /// </summary>
        private class MonthCaptionElement : TextElement
        {

            private XRibbonCalendar _owner;

            internal MonthCaptionElement(XRibbonCalendar owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// The standard "Y" format gives the year-month pattern of the picker's date format, so
            /// the caption follows its culture.
            /// </summary>
            internal void UpdateCaption()
            {
                this.Text = _owner.CurrentMonth.ToString("Y", 
                    _owner.DatePicker.DateFormat);
            }
        }
        #endregion
        
        #region --DayElement
        /// <summary>
        /// One day cell: shows the day-of-month number and selects and commits its date when
        /// clicked.
        /// </summary>
        internal class DayElement : ValueElement, 
            IRibbonAccessibleElement
        {
            private XRibbonCalendar _calendar;
            private DateTime _date;

            // Accessibility
            private ElementAccessibleObject _accObject;

            public DayElement(XRibbonCalendar calendar)
            {
                _calendar = calendar;
                this.HitTestable = true;
                this.Focusable = false;
            }

            /// <summary>
            /// Setting a date stores the full date and puts only its day number into Value; for
            /// example, the 5th of any month shows 5.
            /// </summary>
            public DateTime Day
            {
                get
                {
                    return _date;
                }
                set
                {
                    this.Value = value.Day;
                    _date = value;
                }
            }

            /// <summary>
            /// Only the left button selects, and it acts on release, not on press.
            /// </summary>
            public override void OnMouseUp(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    Press();
                }
            }

            /// <summary>
            /// Clears the pressed state first, then, only if the date passes the year or month
            /// check, writes the date to the picker and commits the change.
            /// </summary>
            private void Press()
            {
                this.IsPressed = false;
                DateTime d = this.Day;
                // ignore days that belongs to another valid month
                if ((d.Year > 2 && d.Year < 9998)
                    || d.Month == _calendar._currentMonth.Month)
                {
                    // The value is set before CalendarCommitChanges so that the commit sees the
                    // clicked date.
                    XRibbonDatePicker dtp = _calendar.DatePicker;
                    dtp.EditableValue = d;
                    dtp.CalendarCommitChanges();
                }
            }

            #region IRibbonAccessibleElement
            Element IRibbonAccessibleElement.Element
            {
                get { return this; }
            }

            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    if (_accObject == null)
                        _accObject = new ElementAccessibleObject(this);
                    return _accObject;
                }
            }

            AccessibleRole IRibbonAccessibleElement.Role
            {
                get { return AccessibleRole.PushButton; }
            }

            string IRibbonAccessibleElement.Name
            {
                get { return Day.ToString(); }
            }

            string IRibbonAccessibleElement.Value
            {
                get { return Day.ToString(); }
                set { }
            }

            /// <summary>
            /// Every day is reported as selectable; pressed marks it selected and hover marks it
            /// hot-tracked.
            /// </summary>
            AccessibleStates IRibbonAccessibleElement.State
            {
                get
                {
                    AccessibleStates ret = AccessibleStates.Selectable;
                    if (this.IsPressed)
                    {
                        ret |= AccessibleStates.Selected;
                    }
                    if (this.IsHot)
                    {
                        ret |= AccessibleStates.HotTracked;
                    }
                    return ret;
                }
            }
            ArrayList IRibbonAccessibleElement.Children
            {
                get { return null; }
            }
            string IRibbonAccessibleElement.DefaultAction
            {
                get { return "Press"; }
            }
            void IRibbonAccessibleElement.DoDefaultAction()
            {
                Press();
            }

            void IRibbonAccessibleElement.Focus()
            {
                Focus();
            }
            #endregion
        }
        #endregion
        
        #region --TodayDemoButton
        /// <summary>
        /// Bottom-row button made of a sample box styled like today's cell and a text line with
        /// today's date; clicking it runs SetToday.
        /// </summary>
        private class TodayDemoButton : ButtonElement, 
            IRibbonAccessibleElement
        {
            private XRibbonCalendar _owner;
            private RowPanel _innerDemo;
            private TextElement _innerText;

            // Accessibility
            private ElementAccessibleObject _accObject;

            internal TodayDemoButton(XRibbonCalendar owner)
            {
                _owner = owner;
                _innerDemo = new RowPanel();
                _innerText = new TextElement();
                this.Children.Add(_innerDemo);
                this.Children.Add(_innerText);
            }

            /// <summary>
            /// Gives the sample box the same one-pixel scaled today border that the calendar draws
            /// around today's cell.
            /// </summary>
            protected override bool UpdateStyle(DynamicStyle ds, Element te)
            {
                StyleColorSet cs = ((XStyleSet)ds.Owner).RibbonStyle.ColorSet;
                if (ds.Name == "DayToday")
                {
                    ds.Border = Util.ThickScale(1);
                    ds.BorderBrush = cs.GetBrush(StyleColor.DayTodayBorder);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Recomputes the text on each styling pass, so the date shown follows the current day
            /// and the picker's Format.
            /// </summary>
            internal void ApplyStyleSet(XStyleSet xss)
            {
                var rs = xss.RibbonStyle;
                this.Style = xss[XCalendarStyles.TodayDemo];
                _innerDemo.Style = xss[XCalendarStyles.DayToday];
                // The sample box has a fixed size and is not measured from its style.
                _innerDemo.Size = new Size(24, 15);
                _innerText.Style = xss[XCalendarStyles.TodayDemoText];
                string format = _owner.DatePicker.Format;
                DateTime now = DateTime.Now.Date;
                // An empty Format falls back to the culture's short date; otherwise the picker's
                // custom format is used, and the result fills the localized template.
                format = format.Length == 0 
                    ? now.ToShortDateString() 
                    : now.ToString(format);
                _innerText.Text = string.Format(
                    Localization.Strings.Calendar.Today, format);
            }

            /// <summary>
            /// Shares the calendar's SetToday path, which selects today or, if already selected,
            /// scrolls back to today's month.
            /// </summary>
            protected override void OnClick()
            {
                _owner.SetToday();
            }

            #region IRibbonAccessibleElement
            Element IRibbonAccessibleElement.Element
            {
                get { return this; }
            }

            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    if (_accObject == null)
                        _accObject = new ElementAccessibleObject(this);
                    return _accObject;
                }
            }

            AccessibleRole IRibbonAccessibleElement.Role
            {
                get { return AccessibleRole.StaticText; }
            }

            string IRibbonAccessibleElement.Name
            {
                get { return "Today"; }
            }

            string IRibbonAccessibleElement.Value
            {
                get { return _innerText.Text; }
                set { }
            }
            AccessibleStates IRibbonAccessibleElement.State
            {
                get { return AccessibleStates.None; }
            }

            ArrayList IRibbonAccessibleElement.Children
            {
                get { return null; }
            }

            string IRibbonAccessibleElement.DefaultAction
            {
                get { return "Click"; }
            }

            void IRibbonAccessibleElement.DoDefaultAction()
            {
                OnClick();
            }

            void IRibbonAccessibleElement.Focus()
            {
                Focus();
            }
            #endregion
        }
        #endregion
        
        #endregion
    }
}
