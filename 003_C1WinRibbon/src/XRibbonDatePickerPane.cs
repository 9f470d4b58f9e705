/*
 * Drop-down pane of a date picker whose only content is a calendar bound to the owning picker;
 * styling is delegated to the calendar, which is also the sole accessible child.
 */
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonDatePickerPane : XRibbonDropDownPane
	{
		private XRibbonCalendar _calendar;

		internal XRibbonDatePickerPane(XRibbonDatePicker ownerDatePicker)
			: base(ownerDatePicker)
		{
			_calendar = new XRibbonCalendar(ownerDatePicker);

			this.Children.Add(_calendar);
		}

		internal XRibbonCalendar Calendar
		{
			get { return _calendar; }
		}

		/// <summary>
		/// Items returns RibbonUtil's empty list rather than null, so item enumeration finds
		/// nothing; any other list type returns null.
		/// </summary>
		internal override ElementList GetElements(ItemListType listType)
		{
			if (listType == ItemListType.Items)
				return RibbonUtil.EmptyElementList;
			return null;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			_calendar.ApplyStyleSet(xss);
		}

		internal override System.Collections.ArrayList GetAccChildren()
		{
			return (new System.Collections.ArrayList() {
				((XRibbonDatePickerPane)this.OwnerDropDown.DropDownPane).Calendar});
		}
	}
}
