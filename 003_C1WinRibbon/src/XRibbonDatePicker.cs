/*
 * Shows a date in a ribbon text box as a row of field objects parsed from a date format pattern,
 * and lets the user edit one field at a time with digits, month-name letters, arrow keys and
 * backspace. A shared DateInfo holds the working date as calendar year, month and day plus culture
 * formatting; the field editors write those parts directly, and each Update checks them against
 * the calendar. The item keeps the committed value (_value, _valueIsEmpty) apart from that working
 * copy. Enter, focus loss or a calendar commit copies the working date into the committed value
 * and notifies the RibbonDatePicker; Escape or cancel reloads the working copy from it.
 * UpdateFormat builds the field list, so until it runs a non-empty date renders as empty text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Implementation of <see cref="XRibbonDropDownMedium"/> mapped to a <see cref="RibbonDatePicker"/>.
	/// </summary>
	internal class XRibbonDatePicker : XRibbonDropDownMedium, ITextBoxHolder
	{
		/// <summary>
		/// Working date shared by every field of one picker. Field editors change Year, Month and
		/// Day directly, and DateField.Update then rebuilds Date from them. The class also carries
		/// the culture's text and date format data and the layout flags set by UpdateFormat.
		/// </summary>
		private class DateInfo
		{
			private TextInfo _textInfo;
			private DateTimeFormatInfo _dtFormat;

			/// <summary>
			/// Date is the last date that passed the calendar's checks; Year, Month and Day can
			/// briefly hold an edit that has not been checked yet.
			/// </summary>
			internal DateTime Date;
			internal int Year;
			internal int Month;
			internal int Day;
			internal DayOfWeek DayOfWeek;
			/// <summary>
			/// Set by UpdateFormat when a day or year field comes before the month field in the
			/// pattern; the day and month editors use them to decide whether a typed day may move
			/// the month or the year.
			/// </summary>
			internal bool DayBeforeMonth;
			internal bool YearAtFirst;
			/// <summary>
			/// IsEmpty means no date is shown; Changed marks edits not yet committed or canceled.
			/// </summary>
			internal bool IsEmpty;
			internal bool Changed;

			internal DateInfo()
			{
				// Starts with the current culture and an empty state that holds Util.GetMinDate,
				// so GetDate has a defined result before any value is set.
				UpdateCulture(CultureInfo.CurrentCulture);
				SetData(Util.GetMinDate(), true);
			}

			internal TextInfo TextInfo
			{
				get { return _textInfo; }
			}

			internal DateTimeFormatInfo DTFormat
			{
				get { return _dtFormat; }
			}

			internal Calendar Calendar
			{
				get { return _dtFormat.Calendar; }
			}

			internal void UpdateCulture(CultureInfo culture)
			{
				_textInfo = culture.TextInfo;
				// Clone yields a writable copy separate from the culture's own instance; this copy
				// is what DateFormat exposes.
				_dtFormat = (DateTimeFormatInfo)culture.DateTimeFormat.Clone();
			}

			/// <summary>
			/// Loads a date and its empty flag and clears Changed; used whenever the working copy
			/// is reset from the committed value or from parsed text.
			/// </summary>
			internal void SetData(DateTime value, bool isEmpty)
			{
				SetDate(value);
				IsEmpty = isEmpty;
				Changed = false;
			}

			/// <summary>
			/// Splits the date through the culture's calendar, so Year, Month and Day are that
			/// calendar's numbers, not necessarily date.Year and so on.
			/// </summary>
			internal void SetDate(DateTime date)
			{
				Date = date;
				Calendar calendar = Calendar;
				Year = calendar.GetYear(date);
				Month = calendar.GetMonth(date);
				Day = calendar.GetDayOfMonth(date);
				DayOfWeek = calendar.GetDayOfWeek(date);
			}

			/// <summary>
			/// Rebuilds the date from the calendar parts; an impossible combination such as day 31
			/// of month 4 makes Calendar.ToDateTime throw ArgumentOutOfRangeException, which
			/// DateField.Update catches. When empty, the minimum date is returned instead.
			/// </summary>
			internal DateTime GetDate()
			{
				if (!IsEmpty)
					return Calendar.ToDateTime(Year, Month, Day, 0, 0, 0, 0, 0);
				return Util.GetMinDate();
			}

			internal bool CharsEqual(char c1, char c2)
			{
				// Case-insensitive match using the culture's upper-case rules; used when a typed
				// character is checked against the next field's text.
				return c1 == c2 || _textInfo.ToUpper(c1) == _textInfo.ToUpper(c2);
			}
		}

		/// <summary>
		/// One segment of the displayed text. GetText appends the segment and records Start and
		/// Length, which UpdateText uses to select the current field and AdjustSelection uses to
		/// map a caret position to a field. While Selected and in EditMode, a field shows its own
		/// pending value instead of DateInfo's. ZeroMode records that a lone leading 0 was typed
		/// and the next digit completes the field.
		/// </summary>
		private abstract class DateField
		{
			internal DateInfo DateInfo;
			internal int Start;
			internal int Length;

			internal abstract void GetText(System.Text.StringBuilder sb);

			internal bool IsSelectable { get; set; } = false;
			internal bool Selected { get; set; } = false;
			internal bool EditMode { get; set; } = false;
			internal bool ZeroMode { get; set; } = false;
			internal bool Abbreviated { get; set; } = false;
			internal bool LeadingZero { get; set; } = false;
			internal bool Numeric { get; set; } = false;
			internal bool TextMode { get; set; } = false;
			internal bool FourDigits { get; set; } = false;

			internal virtual void Enter()
			{
				Selected = true;
				EditMode = false;
				ZeroMode = false;
			}

			/// <summary>
			/// With commitChanges the pending value is written into DateInfo through Update(true);
			/// without it the pending value is dropped and the field shows DateInfo again on the
			/// next render.
			/// </summary>
			internal virtual void Leave(bool commitChanges)
			{
				if (commitChanges)
					Update(true);
				Selected = false;
				EditMode = false;
				ZeroMode = false;
			}

			internal void Cancel()
			{
				Selected = false;
				EditMode = false;
				ZeroMode = false;
			}

			/// <summary>
			/// Checks the parts against the calendar. If GetDate throws, the parts are rolled back
			/// to the last good Date. Example: Year 2023, Month 2, Day 30 throws, so Date keeps its
			/// old value and SetDate reloads all three parts from it.
			/// </summary>
			internal virtual void Update(bool stopEditMode)
			{
				if (stopEditMode)
					EditMode = false;
				DateTime d;
				try
				{
					d = DateInfo.GetDate();
				}
				catch (ArgumentOutOfRangeException)
				{ 
					d = DateInfo.Date;
				}
				// SetDate also refreshes DayOfWeek, which the day-name field reads.
				DateInfo.SetDate(d);
				ZeroMode = false;
			}

			/// <summary>
			/// Base Inc and Dec do nothing, so arrow keys have no effect on a non-selectable field.
			/// </summary>
			internal virtual void Inc()
			{
			}

			internal virtual void Dec()
			{
			}

			/// <summary>
			/// Handled means the key was used, NextField means the field is complete and focus
			/// should advance, and Unhandled lets TextBox_KeyPress check whether the key starts the
			/// next field.
			/// </summary>
			internal virtual DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				return DateTimeKeyPressResult.Unhandled;
			}

			/// <summary>
			/// Lets typing a separator character jump past it to the next field; the base matches
			/// nothing.
			/// </summary>
			internal virtual bool StartsWith(char c)
			{
				return false;
			}
		}

		/// <summary>
		/// Literal text taken from the format pattern; it is not selectable.
		/// </summary>
		private class ConstantField : DateField
		{
			private string _fieldText;

			internal ConstantField(string text) : base()
			{
				_fieldText = text;
			}

			internal override void GetText(System.Text.StringBuilder sb)
			{
				Start = sb.Length;
				sb.Append(_fieldText);
				Length = sb.Length - Start;
			}

			/// <summary>
			/// Matches the first character, or, when the text starts with whitespace, the first
			/// non-whitespace one. Example: for " - ", typing '-' returns true.
			/// </summary>
			internal override bool StartsWith(char c)
			{
				if (string.IsNullOrEmpty(_fieldText))
					return false;
				if (DateInfo.CharsEqual(c, _fieldText[0]))
					return true;
				if (char.IsWhiteSpace(_fieldText, 0))
				{
					int i = 1;
					int n = _fieldText.Length;
					while (i < n && char.IsWhiteSpace(_fieldText, i))
						++i;
					if (i < n && DateInfo.CharsEqual(c, _fieldText[i]))
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Stands for the '/' placeholder of the pattern and renders the culture's DateSeparator,
		/// which may be longer or other than a slash.
		/// </summary>
		private class DateSeparatorField : DateField
		{
			internal override void GetText(System.Text.StringBuilder sb)
			{
				Start = sb.Length;
				sb.Append(DateInfo.DTFormat.DateSeparator);
				Length = sb.Length - Start;
			}

			internal override bool StartsWith(char c)
			{
				string separator = DateInfo.DTFormat.DateSeparator;
				return !string.IsNullOrEmpty(separator) && DateInfo.CharsEqual(c, separator[0]);
			}
		}

		/// <summary>
		/// Day name derived from the date; IsSelectable stays false, so it is never edited and only
		/// changes when the date does.
		/// </summary>
		private class DayOfWeekField : DateField
		{
			internal DayOfWeekField(bool abbreviated) : base()
			{
				Abbreviated = abbreviated;
			}

			internal override void GetText(System.Text.StringBuilder sb)
			{
				Start = sb.Length;
				sb.Append(GetDayName());
				Length = sb.Length - Start;
			}

			internal override bool StartsWith(char c)
			{
				string dayName = GetDayName();
				return !string.IsNullOrEmpty(dayName) && DateInfo.CharsEqual(c, dayName[0]);
			}

			private string GetDayName()
			{
				if (!Abbreviated)
					return DateInfo.DTFormat.GetDayName(DateInfo.DayOfWeek);
				return DateInfo.DTFormat.GetAbbreviatedDayName(DateInfo.DayOfWeek);
			}
		}

		/// <summary>
		/// Day number field. _day is the pending value while selected; _maxDay, computed on Enter,
		/// is the largest day count the field could still accept and decides when a typed digit
		/// completes the field.
		/// </summary>
		private class DayOfMonthField : DateField
		{
			private int _day;
			private int _maxDay;

			internal DayOfMonthField(bool leadingZero) : base()
			{
				LeadingZero = leadingZero;
				IsSelectable = true;
			}

			internal override void GetText(System.Text.StringBuilder sb)
			{
				Start = sb.Length;
				if (!Selected)
					_day = DateInfo.Day;
				// The leading zero is dropped in edit mode, so the digits the user has typed show
				// as typed, e.g. "3" rather than "03".
				if (!EditMode && LeadingZero && _day < 10)
					sb.Append('0');
				sb.Append(_day);
				Length = sb.Length - Start;
			}

			/// <summary>
			/// Sets _maxDay to the longest month the day could land in: the current month across
			/// this year and the next three years or, when the day comes before the month, every
			/// month of those years. With YearAtFirst only the current year counts. Example:
			/// February 2023 with the month first gives 29 because 2024 is a leap year; with the
			/// day first it gives 31.
			/// </summary>
			internal override void Enter()
			{
				base.Enter();
				_day = DateInfo.Day;
				Calendar calendar = DateInfo.Calendar;
				_maxDay = 1;
				for (int year = DateInfo.Year; year - DateInfo.Year < 4; year++)
				{
					int daysInMonth;
					if (!DateInfo.DayBeforeMonth)
					{
						daysInMonth = calendar.GetDaysInMonth(year, DateInfo.Month);
						if (_maxDay < daysInMonth)
							_maxDay = daysInMonth;
					}
					else
					{
						int monthsInYear = calendar.GetMonthsInYear(year);
						for (int month = 1; month <= monthsInYear; month++)
						{
							daysInMonth = calendar.GetDaysInMonth(year, month);
							if (_maxDay < daysInMonth)
								_maxDay = daysInMonth;
						}
					}
					if (DateInfo.YearAtFirst)
						break;
				}
			}

			/// <summary>
			/// Writes back only when the user edited the field; base.Update may roll the date back,
			/// so _day is reloaded afterwards.
			/// </summary>
			internal override void Update(bool stopEditMode)
			{
				if (EditMode)
				{
					DateInfo.Day = _day;
					base.Update(stopEditMode);
					_day = DateInfo.Day;
				}
			}

			/// <summary>
			/// Wraps past the month's last day to 1, e.g. 31 January goes to 1 January, and commits
			/// at once through Update(true).
			/// </summary>
			internal override void Inc()
			{
				_day++;
				if (_day > DateInfo.Calendar.GetDaysInMonth(DateInfo.Year, DateInfo.Month))
					_day = 1;
				EditMode = true;
				DateInfo.Changed = true;
				Update(true);
			}

			/// <summary>
			/// Wraps 1 down to the month's last day; the extra check also pulls a value above that
			/// limit back to it.
			/// </summary>
			internal override void Dec()
			{
				_day--;
				int daysInMonth = DateInfo.Calendar.GetDaysInMonth(DateInfo.Year, DateInfo.Month);
				if (_day == 0 || _day > daysInMonth)
					_day = daysInMonth;
				EditMode = true;
				DateInfo.Changed = true;
				Update(true);
			}

			/// <summary>
			/// Typed digits are appended in decimal: _day * 10 + digit. If the result fits the
			/// current month it is taken. Otherwise, when the day comes before the month, the first
			/// month of this year long enough is chosen, and unless the year comes first, up to
			/// three later years are tried. Example: February 2023, month first, _day 2, typing 9
			/// gives 29, which February 2023 lacks, so Year becomes 2024.
			/// </summary>
			internal override DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				if (e.KeyChar >= '0' && e.KeyChar <= '9')
				{
					int digit = e.KeyChar - '0';
					int day = _day * 10 + digit;
					Calendar calendar = DateInfo.Calendar;
					int daysInCurrentMonth = calendar.GetDaysInMonth(DateInfo.Year, DateInfo.Month);
					bool adjustDate = false;
					if (EditMode)
					{
						if (day <= daysInCurrentMonth)
						{
							_day = day;
							adjustDate = true;
						}
						else
						{
							int year = DateInfo.Year;
							int months;
							if (DateInfo.DayBeforeMonth)
							{
								months = calendar.GetMonthsInYear(year);
								for (int month = 1; month <= months; month++)
								{
									if (day <= calendar.GetDaysInMonth(year, month))
									{
										DateInfo.Month = month;
										_day = day;
										adjustDate = true;
										break;
									}
								}
							}
							if (!DateInfo.YearAtFirst)
								while (!adjustDate && year - DateInfo.Year < 3)
								{
									year++;
									if (!DateInfo.DayBeforeMonth)
									{
										if (day <= calendar.GetDaysInMonth(year, DateInfo.Month))
										{
											DateInfo.Year = year;
											_day = day;
											adjustDate = true;
										}
									}
									else
									{
										months = calendar.GetMonthsInYear(year);
										for (int month = 1; month <= months; month++)
										{
											if (day <= calendar.GetDaysInMonth(year, month))
											{
												DateInfo.Month = month;
												DateInfo.Year = year;
												_day = day;
												adjustDate = true;
												break;
											}
										}
									}
								}
						}
					}
					// A digit that could not extend the value starts a new one; a lone 0 is held
					// in ZeroMode and waits for the next digit.
					if (!adjustDate)
					{
						if (digit > 0 && digit <= daysInCurrentMonth)
						{
							_day = digit;
						}
						else
						{
							if (digit == 0)
							{
								ZeroMode = true;
								return DateTimeKeyPressResult.Handled;
							}
							return DateTimeKeyPressResult.Unhandled;
						}
					}
					EditMode = true;
					// The field is complete after a digit that followed a leading 0, or when no
					// further digit could fit: with _maxDay 31, typing 4 gives 40 > 31 and
					// advances, while typing 2 gives 20 and waits.
					if (ZeroMode || (_day * 10) > _maxDay)
					{
						ZeroMode = false;
						return DateTimeKeyPressResult.NextField;
					}
				}
				else if (e.KeyChar == (char)8 && EditMode)
				{
					if (ZeroMode)
					{
						ZeroMode = false;
						EditMode = false;
						return DateTimeKeyPressResult.Handled;
					}
					if (_day > 10)
					{
						_day /= 10;
					}
					else
					{
						_day = DateInfo.Day;
						EditMode = false;
					}
				}
				else
				{
					return DateTimeKeyPressResult.Unhandled;
				}
				return DateTimeKeyPressResult.Handled;
			}
		}

		/// <summary>
		/// Month field shown as a number or as a name. _monthNames holds upper-cased names for
		/// matching typed letters. _dayOnEnter and _yearOnEnter are the day and year seen when the
		/// field was entered, restored where possible after month changes clamp or shift them.
		/// </summary>
		private class MonthField : DateField
		{
			private string _monthStr;
			private string[] _monthNames;
			private int _month;
			private int _dayOnEnter;
			private int _yearOnEnter;

			internal MonthField(bool numeric, bool leadingZero, bool abbreviated) : base()
			{
				Numeric = numeric;
				LeadingZero = leadingZero;
				Abbreviated = abbreviated;
				IsSelectable = true;
			}

			internal override void GetText(System.Text.StringBuilder sb)
			{
				Start = sb.Length;
				if (!Selected)
					_month = DateInfo.Month;
				if (!EditMode && Numeric && LeadingZero && _month < 10)
					sb.Append('0');
				if (Numeric)
				{
					sb.Append(_month);
				}
				else
				{
					// GetAbbreviatedMonthName and GetMonthName take a 1-based month number.
					sb.Append(Abbreviated ? DateInfo.DTFormat.GetAbbreviatedMonthName(_month) : DateInfo.DTFormat.GetMonthName(_month));
				}
				Length = sb.Length - Start;
			}

			/// <summary>
			/// Captures the date on entry and prepares upper-cased names with the culture's
			/// TextInfo, so they compare with the upper-cased letters collected in _monthStr.
			/// </summary>
			internal override void Enter()
			{
				base.Enter();
				_month = DateInfo.Month;
				_dayOnEnter = DateInfo.Day;
				_yearOnEnter = DateInfo.Year;
				TextMode = false;
				if (!Numeric)
				{
					_monthNames = Abbreviated ? DateInfo.DTFormat.AbbreviatedMonthNames : DateInfo.DTFormat.MonthNames;
					TextInfo tInfo = DateInfo.TextInfo;
					for (int i = 0; i < _monthNames.Length; i++)
						_monthNames[i] = tInfo.ToUpper(_monthNames[i]);
				}
			}

			/// <summary>
			/// Writes the pending month and restores the year from entry. If the day no longer
			/// fits, later years where the month has enough days are tried when the day comes first
			/// and the year does not; failing that, the day is clamped. Otherwise the day from
			/// entry is restored. Example: entered on 31 January, Inc to February clamps to 28, a
			/// second Inc to March restores 31.
			/// </summary>
			internal override void Update(bool stopEditMode)
			{
				if (EditMode)
				{
					DateInfo.Month = _month;
					DateInfo.Year = _yearOnEnter;
					int daysInMonth = DateInfo.Calendar.GetDaysInMonth(DateInfo.Year, _month);
					if (DateInfo.Day > daysInMonth)
					{
						bool okccured = false;
						if (DateInfo.DayBeforeMonth && !DateInfo.YearAtFirst)
							for (int year = DateInfo.Year + 1; year - DateInfo.Year < 4; year++)
							{
								daysInMonth = DateInfo.Calendar.GetDaysInMonth(year, _month);
								if (DateInfo.Day <= daysInMonth)
								{
									DateInfo.Year = year;
									okccured = true;
								}
							}
						if (!okccured)
							DateInfo.Day = daysInMonth;
					}
					else if (_dayOnEnter <= daysInMonth)
					{
						DateInfo.Day = _dayOnEnter;
					}
					base.Update(stopEditMode);
					_month = DateInfo.Month;
					TextMode = false;
				}
			}

			/// <summary>
			/// Wraps past the calendar's month count to 1; uses GetMonthsInYear so calendars with
			/// 13 months wrap correctly.
			/// </summary>
			internal override void Inc()
			{
				_month++;
				if (_month > DateInfo.Calendar.GetMonthsInYear(DateInfo.Year))
					_month = 1;
				EditMode = true;
				DateInfo.Changed = true;
				Update(true);
			}

			internal override void Dec()
			{
				_month--;
				if (_month == 0)
					_month = DateInfo.Calendar.GetMonthsInYear(DateInfo.Year);
				EditMode = true;
				DateInfo.Changed = true;
				Update(true);
			}

			/// <summary>
			/// Digits follow the day field's scheme with the year's month count as the limit. With
			/// 12 months, typing 1 waits because 10 ≤ 12; typing 2 advances because 20 &gt; 12; 1
			/// then 2 gives 12 and advances.
			/// </summary>
			internal override DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				if (e.KeyChar >= '0' && e.KeyChar <= '9')
				{
					TextMode = false;
					int digit = e.KeyChar - '0';
					int month = _month * 10 + digit;
					int monthsCount = DateInfo.Calendar.GetMonthsInYear(DateInfo.Year);
					if (EditMode && month <= monthsCount)
					{
						_month = month;
					}
					else if (digit >= 1 && digit <= monthsCount)
					{
						_month = digit;
					}
					else
					{
						if (digit == 0)
						{
							ZeroMode = true;
							return DateTimeKeyPressResult.Handled;
						}
						return DateTimeKeyPressResult.Unhandled;
					}
					EditMode = true;
					if (ZeroMode || (_month * 10) > monthsCount)
					{
						ZeroMode = false;
						return DateTimeKeyPressResult.NextField;
					}
				}
				else if (!Numeric && char.IsLetter(e.KeyChar))
				{
					if (!TextMode)
					{
						TextMode = true;
						_monthStr = "";
					}
					_monthStr += DateInfo.TextInfo.ToUpper(e.KeyChar);
					int monthsCount = DateInfo.Calendar.GetMonthsInYear(DateInfo.Year);
					int monthFound = 0;
					for (int i = 0; i < monthsCount; i++)
					{
						if (_monthNames[i].StartsWith(_monthStr))
						{
							if (monthFound == 0)
							{
								monthFound = i + 1;
							}
							else
							{
								monthFound = -1;
								break;
							}
						}
					}
					if (monthFound > 0)
					{
						_month = monthFound;
						TextMode = false;
						EditMode = true;
						return DateTimeKeyPressResult.NextField;
					}
					else if (monthFound == 0)
					{
						TextMode = false;
					}
					return DateTimeKeyPressResult.Handled;
				}
				else if (e.KeyChar == (char)8)
				{
					if (TextMode)
					{
						TextMode = false;
					}
					else if (EditMode)
					{
						if (ZeroMode)
						{
							ZeroMode = false;
							EditMode = false;
							return DateTimeKeyPressResult.Handled;
						}
						if (_month > 10)
						{
							_month /= 10;
						}
						else
						{
							_month = DateInfo.Month;
							EditMode = false;
						}
					}
					else
					{
						return DateTimeKeyPressResult.Unhandled;
					}
				}
				else
				{
					return DateTimeKeyPressResult.Unhandled;
				}
				return DateTimeKeyPressResult.Handled;
			}
		}

		/// <summary>
		/// Year field edited as text in _yearStr: digits are appended until two or four characters,
		/// depending on FourDigits.
		/// </summary>
		private class YearField : DateField
		{
			private int _dayOnEnter;
			private int _monthOnEnter;
			private string _yearStr;

			internal YearField(bool fourDigits, bool leadingZero) : base()
			{
				FourDigits = fourDigits;
				LeadingZero = leadingZero;
				IsSelectable = true;
			}

			/// <summary>
			/// Renders the display string: four digits padded with d4, or the last two digits with
			/// or without padding. Example: 2005 shows as "2005", "05" or "5".
			/// </summary>
			private void UpdateString()
			{
				if (FourDigits)
				{
					_yearStr = DateInfo.Year.ToString("d4", System.Globalization.CultureInfo.InvariantCulture);
				}
				else if (LeadingZero)
				{
					_yearStr = (DateInfo.Year % 100).ToString("d2", System.Globalization.CultureInfo.InvariantCulture);
				}
				else
				{
					_yearStr = (DateInfo.Year % 100).ToString(System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			/// <summary>
			/// Turns the typed text into a year. Entries shorter than four characters go through
			/// Calendar.ToFourDigitYear, which uses the calendar's two-digit year range, so "24"
			/// becomes a four-digit year within that range. A value above 99 typed with fewer than
			/// four characters is ignored, and if the conversion throws the year becomes 2000. Year
			/// 0 is never stored.
			/// </summary>
			private void UpdateYear()
			{
				if (EditMode)
				{
					int year = int.Parse(_yearStr, System.Globalization.CultureInfo.InvariantCulture);
					int length = _yearStr.Length;
					if (!FourDigits || year < 300)
					{
						if (year < 0 || (year > 99 && length < 4))
							return;
						if (length < 4)
						{
							try
							{
								year = DateInfo.Calendar.ToFourDigitYear(year);
							}
							catch 
							{
								year = 2000; 
							}
						}
					}
					if (year > 0)
						DateInfo.Year = year;
				}
			}

			/// <summary>
			/// After a year change, clamps the month to the new year's month count or restores the
			/// month from entry, then does the same for the day. Example: 29 February 2024, Inc
			/// gives 28 February 2025, and stepping on to 2028 restores 29. Calendar argument
			/// errors are swallowed and left for base.Update to roll back.
			/// </summary>
			private void AdjustMonthDay()
			{
				try
				{
					int monthsCount = DateInfo.Calendar.GetMonthsInYear(DateInfo.Year);
					if (DateInfo.Month > monthsCount)
					{
						DateInfo.Month = monthsCount;
					}
					else if (_monthOnEnter <= monthsCount)
					{
						DateInfo.Month = _monthOnEnter;
					}
					int daysInMonth = DateInfo.Calendar.GetDaysInMonth(DateInfo.Year, DateInfo.Month);
					if (DateInfo.Day > daysInMonth)
					{
						DateInfo.Day = daysInMonth;
					}
					else if (_dayOnEnter <= daysInMonth)
					{
						DateInfo.Day = _dayOnEnter;
					}
				}
				catch (System.ArgumentException)
				{
				}
			}

			/// <summary>
			/// When not selected the string is rebuilt from DateInfo; while selected the typed text
			/// is shown as it is.
			/// </summary>
			internal override void GetText(System.Text.StringBuilder sb)
			{
				Start = sb.Length;
				if (!Selected)
					UpdateString();
				sb.Append(_yearStr);
				Length = sb.Length - Start;
			}

			internal override void Enter()
			{
				base.Enter();
				_dayOnEnter = DateInfo.Day;
				_monthOnEnter = DateInfo.Month;
				UpdateString();
			}

			/// <summary>
			/// Rebuilds the display string only when leaving edit mode, so partly typed text stays
			/// visible during intermediate updates.
			/// </summary>
			internal override void Update(bool stopEditMode)
			{
				if (EditMode)
				{
					UpdateYear();
					AdjustMonthDay();
					base.Update(stopEditMode);
					if (stopEditMode)
						UpdateString();
				}
			}

			/// <summary>
			/// Applies any typed text first, then steps; the bounds keep arrow stepping between 2
			/// and 9998. Inc and Dec call base.Update directly, so they work without EditMode being
			/// set.
			/// </summary>
			internal override void Inc()
			{
				UpdateYear();
				if (DateInfo.Year < 9998)
				{
					DateInfo.Year++;
					DateInfo.Changed = true;
				}
				AdjustMonthDay();
				base.Update(true);
				UpdateString();
			}

			internal override void Dec()
			{
				UpdateYear();
				if (DateInfo.Year > 2)
				{
					DateInfo.Year--;
					DateInfo.Changed = true;
				}
				AdjustMonthDay();
				base.Update(true);
				UpdateString();
			}

			/// <summary>
			/// A digit extends the typed text while editing and below the target length; otherwise
			/// it starts a new entry. Reaching two or four digits completes the field. Backspace
			/// removes the last digit and, at one digit, ends editing and shows the stored year
			/// again.
			/// </summary>
			internal override DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				if (e.KeyChar >= '0' && e.KeyChar <= '9')
				{
					if (EditMode && ((FourDigits && _yearStr.Length < 4) || (!FourDigits && _yearStr.Length < 2)))
						_yearStr += e.KeyChar;
					else
						_yearStr = e.KeyChar.ToString(System.Globalization.CultureInfo.InvariantCulture);
					EditMode = true;
					if ((FourDigits && _yearStr.Length == 4) || (!FourDigits && _yearStr.Length == 2))
						return DateTimeKeyPressResult.NextField;
				}
				else if (e.KeyChar == (char)8 && EditMode)
				{
					if (_yearStr.Length > 1)
					{
						_yearStr = _yearStr.Substring(0, _yearStr.Length - 1);
					}
					else
					{
						EditMode = false;
						UpdateString();
					}
				}
				else
				{
					return DateTimeKeyPressResult.Unhandled;
				}
				return DateTimeKeyPressResult.Handled;
			}
		}

		/// <summary>
		/// Format pattern as set by the owner; empty or a one-letter standard name is expanded in
		/// UpdateFormat.
		/// </summary>
		private string _format = string.Empty;
		private HitTestableOuterPanel _comboOuterPanel;
		private HitTestableTextPanel _comboTextPanel;
		private RibbonTextElement _labelElement;
		private SizableTextBoxElement _textBoxElement;
		private Element _arrowElement;
		/// <summary>
		/// View whose tooltip currently has the text box registered, so the registration can be
		/// removed when the host changes.
		/// </summary>
		private XView _toolTipHolder = null;
		private HorizontalAlignment _textAlign;
		private int _gapBeforeTextArea;
		/// <summary>
		/// Committed value and empty flag; the working copy in _dateInfo differs from them only
		/// while Changed is set.
		/// </summary>
		private DateTime _value;
		private bool _valueIsEmpty;
		private DateInfo _dateInfo;
		/// <summary>
		/// Fields in display order; _field is the selected one and _fieldIndex its index, or -1
		/// with _field null when none is selected.
		/// </summary>
		private List<DateField> _fields = new List<DateField>();
		private DateField _field;
		private int _fieldIndex = -1;
		/// <summary>
		/// Carry state from MouseDown to MouseUp for the left button.
		/// </summary>
		private bool _mouseDownOccured;
		private bool _doubleClicked;

		internal bool ShowToday { get; set; } = true;

		internal XRibbonDatePicker(RibbonDatePicker ribbonDatePicker) : base(ribbonDatePicker)
		{
			// Starts as an empty-looking minimum date; _valueIsEmpty defaults to false until a
			// value or null flag is set.
			_value = Util.GetMinDate();
			_dateInfo = new DateInfo();
		}

		/// <summary>
		/// Initializes the object.
		/// </summary>
		protected override void Initialize()
		{
			// Builds the element tree: icon, label, and an outer panel holding the text panel with
			// the text box and the drop-down button with its arrow. The label stays hidden until a
			// non-empty Label is set.
			base.Initialize();
			_labelElement = new RibbonTextElement(null);
			_textBoxElement = new SizableTextBoxElement(this);
			_arrowElement = new Element();
			_comboOuterPanel = new HitTestableOuterPanel(this);
			_comboTextPanel = new HitTestableTextPanel(this);
			Children.Add(IconElement);
			Children.Add(_labelElement);
			Children.Add(_comboOuterPanel);
			_comboOuterPanel.Children.Add(_comboTextPanel);
			_comboOuterPanel.Children.Add(DropDownButton);
			_comboTextPanel.Children.Add(_textBoxElement);
			DropDownButton.Children.Add(_arrowElement);
			_textBoxElement.TextAreaWidth = Util.Scale(80);
			_labelElement.Visible = false;

			Control textBox = _textBoxElement.TextBox;
			textBox.KeyDown += new KeyEventHandler(this.TextBox_KeyDown);
			textBox.KeyPress += new KeyPressEventHandler(this.TextBox_KeyPress);
			textBox.KeyUp += new KeyEventHandler(this.TextBox_KeyUp);
			textBox.GotFocus += new EventHandler(this.TextBox_GotFocus);
			textBox.LostFocus += new EventHandler(this.TextBox_LostFocus);
            // Leave is routed to the same handler as LostFocus. After a first run commits, a
            // second one finds no current field, Changed cleared and HasFocus false, so it adds
            // nothing.
            textBox.Leave += new EventHandler(this.TextBox_LostFocus); 
			textBox.TextChanged += new EventHandler(this.TextBox_TextChanged);
			textBox.MouseDown += new MouseEventHandler(this.TextBox_MouseDown);
			textBox.MouseUp += new MouseEventHandler(this.TextBox_MouseUp);
			textBox.ParentChanged += new EventHandler(this.TextBox_ParentChanged);
		}

		internal override bool CanBeAddedToQat
		{
			get { return true; }
		}

		#region Acc

		/// <summary>
		/// Reported to accessibility clients as a combo box whose value is the picker's text.
		/// </summary>
		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.ComboBox; }
		}

		protected override string AccName
		{
			get
			{
				if (Label.Length > 0)
					return Util.RemoveHotKeyPrefix(Label);
				return base.AccName;
			}
		}

		protected override string AccValue
		{
			get { return RibbonDatePicker.Text; }
			set
			{
				// An accessibility client can set the text only while the item is enabled and
				// shown or auto-hidden.
				if (IsEnabled && (IsVisible || AutoHidden))
					RibbonDatePicker.Text = value;
			}
		}

		protected override AccessibleStates AccState
		{
			// HasPopup is removed from the inherited state.
			get { return base.AccState & ~AccessibleStates.HasPopup; }
		}

		protected override ArrayList AccChildren
		{
			get
			{
				// Accessibility children are the text box and the drop-down button.
				ArrayList result = new ArrayList();
				result.Add(_textBoxElement);
				result.Add(DropDownButton);
				return result;
			}
		}

		protected override string AccDefaultAction
		{
			get { return string.Empty; }
		}

		protected override void DoAccDefaultAction()
		{
		}

		#endregion

		#region ITextBoxHolder implementation

		bool ITextBoxHolder.Focused
		{
			get { return Focused; }
		}

		RibbonItem ITextBoxHolder.RibbonItem
		{
			get { return (RibbonItem)RibbonItem; }
		}

		#endregion

		internal TextBox TextBox
		{
			get
			{
				return _textBoxElement.TextBox;
			}
		}

		internal bool ReadOnly
		{
			get
			{
				return _textBoxElement.ReadOnly;
			}
			set
			{
				_textBoxElement.ReadOnly = value;
			}
		}

		internal string Text
		{
			get { return _textBoxElement.TextBox.Text; }
		}

		internal override string ToolTip
		{
			get
			{
				return base.ToolTip;
			}
			// The tooltip is attached to the inner text box through the hosting XView. If the host
			// has changed, it is first removed from the old view. _toolTipHolder is kept only
			// while a non-empty tooltip is registered.
			set
			{
				if (base.ToolTip != value)
				{
					base.ToolTip = value;

					XView view = HostControl as XView;
					if (view != _toolTipHolder && _toolTipHolder != null)
					{
						if (_toolTipHolder.ShowToolTips)
							_toolTipHolder.EffectiveTooltip.SetToolTipInt(TextBox, null);
						_toolTipHolder = null;
					}

					if (view != null && view.ShowToolTips)
					{
						view.EffectiveTooltip.SetToolTipInt(TextBox, value);
						if (!string.IsNullOrEmpty(value))
							_toolTipHolder = view;
						else
							_toolTipHolder = null;
					}
				}
			}
		}

		internal string Label
		{
			get
			{
				return _labelElement.Text;
			}
			set
			{
				// Visibility follows whether the label has text; ReapplyTheme recomputes layout
				// and styles with or without it.
				if (_labelElement.Text != value)
				{
					_labelElement.Text = value;
					_labelElement.Visible = value.Length > 0;
					ReapplyTheme();
				}
			}
		}

		internal int LabelWidth
		{
			get
			{
				// -1 means the label sizes itself to its text.
				if (!_labelElement.AutoWidth)
					return _labelElement.Width;
				return -1;
			}
			set
			{
				if (LabelWidth != value)
				{
					_labelElement.Width = value;
					UpdateControlLayout();
				}
			}
		}

		internal int GapBeforeTextArea
		{
			get { return _gapBeforeTextArea; }
			set
			{
				if (_gapBeforeTextArea != value)
				{
					_gapBeforeTextArea = value;
					UpdateControlLayout();
				}
			}
		}

		internal HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					ReapplyTheme();
				}
			}
		}

		internal int TextAreaWidth
		{
			get
			{
				return _textBoxElement.TextAreaWidth;
			}
			set
			{
				if (_textBoxElement.TextAreaWidth != value)
				{
					_textBoxElement.TextAreaWidth = value;
					UpdateControlLayout();
				}
			}
		}
		internal string CueBanner
		{
			get { return _textBoxElement.CueBanner; }
			set { _textBoxElement.CueBanner = value; }
		}

		/// <summary>
		/// Setting Value drops any field edit, keeps only the date part and reloads the working
		/// copy, so uncommitted typing is lost.
		/// </summary>
		internal DateTime Value
		{
			get { return _value; }
			set
			{
				LeaveField(false);
				_valueIsEmpty = false;
				_value = value.Date;
				UpdateDateInfo();
			}
		}

		/// <summary>
		/// The getter commits the current field into the working copy, not into Value, and returns
		/// today when the copy is empty. The setter does nothing when read-only and marks the copy
		/// Changed so it is committed later.
		/// </summary>
		internal DateTime EditableValue
		{
			get
			{
				LeaveField(true);
				if (!_dateInfo.IsEmpty)
					return _dateInfo.GetDate();
				return DateTime.Now.Date;
			}
			set
			{
				if (!ReadOnly)
				{
					if (_dateInfo.IsEmpty || value != _dateInfo.GetDate())
					{
						_dateInfo.SetDate(value);
						_dateInfo.IsEmpty = false;
						_dateInfo.Changed = true;
						UpdateText();
					}
				}
			}
		}

		/// <summary>
		/// While unfocused and closed this reports the committed flag; during editing it reports
		/// the working copy's flag.
		/// </summary>
		internal bool ValueIsNull
		{
			get
			{
				if (!HasFocus && !IsDroppedDown)
					return _valueIsEmpty;
				return _dateInfo.IsEmpty;
			}
			set
			{
				LeaveField(false);
				_valueIsEmpty = value;
				UpdateDateInfo();
			}
		}

		/// <summary>
		/// Updates the date component value.
		/// </summary>
		/// <param name="value">Value to update.</param>
		/// <param name="isEmpty">An additional flag indicating that the input value is empty.</param>
		internal void UpdateValue(DateTime value, bool isEmpty)
		{
			LeaveField(false);
			_valueIsEmpty = isEmpty;
			_value = value;
			UpdateDateInfo();
		}

		internal string Format
		{
			get { return _format; }
			set
			{
				_format = value;
				// While the item is initializing the fields are not rebuilt.
				if (!RibbonItem.Initializing)
					UpdateFormat();
			}
		}

		internal DateTimeFormatInfo DateFormat
		{
			get { return _dateInfo.DTFormat; }
		}

		internal override string GetItemKeyLabel()
		{
			return Label;
		}

		internal override Element ContentElement
		{
			get { return _comboOuterPanel; }
		}

		internal override bool DropDownIsEmpty
		{
			get { return false; }
		}

		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			return new XRibbonDatePickerPane(this);
		}

		internal override BasePopupForm CreatePopupForm()
		{
			return new DatePickerPopupForm(this);
		}

		internal override void UpdateBackground(bool invalidate)
		{
			if (_textBoxElement != null)
			{
				if (invalidate)
					Invalidate();
			}
		}

		internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
		{
			// The label is hidden only for a SmallToCG sizing when the item supports any sizing.
			// When hidden, its text moves into the tooltip and LabelInToolTip marks that tooltip
			// as generated, so it is cleared once the label shows again; a tooltip the owner set
			// is left alone.
			bool showLabel = ((sizing & GroupSizing.SmallToCG) == 0 || SupportedGroupSizing != SupportedGroupSizing.Any);
			_labelElement.Visible = showLabel && Label.Length > 0;
			if (showLabel)
			{
				if (LabelInToolTip)
				{
					ToolTip = string.Empty;
					LabelInToolTip = false;
				}
			}
			else if (LabelInToolTip || ToolTip.Length == 0)
			{
				ToolTip = Util.RemoveHotKeyPrefix(Label);
				LabelInToolTip = true;
			}

			Style comboOuterPanelStyle = _comboOuterPanel.Style;
			// The gap before the text area applies only when the label is visible.
			Thickness margins = showLabel ? new Thickness(Util.Scale(_gapBeforeTextArea), 0, 0, 0) : Thickness.Empty;
			if (comboOuterPanelStyle != null)
			{
				if (comboOuterPanelStyle.Margins.Left != margins.Left)
				{
					comboOuterPanelStyle.Margins = margins;
					_comboOuterPanel.SetDirty();
				}
			}
			return true;
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			// Foreground colors for text styles pass through RaiseUpdatingItemStyle, and the event
			// args are read back afterwards, so a handler's color replaces the theme color.
			// Unknown style names return false.
			UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem);
			e.IsEnabled = IsEnabled;
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet c = rs.ColorSet;
			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = c[StyleColor.Text];
					return true;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsHostedInTopBar)
						ds.ForeColor = c[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = c[IsHostedInShevron ? StyleColor.FormItemDisabledText : StyleColor.FormItemText];
					return true;

				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = c[StyleColor.StatusBarText];
					return true;

				case "OuterText":
				case "OuterTextWithHotKey":
					if (!IsEnabled)
						e.ForeColor = c[StyleColor.StatusBarDisabledText];
					else
						e.ForeColor = c[StyleColor.StatusBarText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "NormalText":
					if (!IsEnabled)
						e.ForeColor = c[StyleColor.DisabledText];
					else
						e.ForeColor = c[StyleColor.Text];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "ConfigText":
					if (!IsEnabled)
						e.ForeColor = c[StyleColor.ToolBarDisabledText];
					else
						e.ForeColor = c[StyleColor.ToolBarText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "QatText":
					if (IsHostedInTopBar)
						e.ForeColor = c[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormActiveTitleDisabledText];
					else if (!IsEnabled)
						e.ForeColor = c[StyleColor.FormItemDisabledText];
					else
						e.ForeColor = c[StyleColor.FormItemText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "ComboPanel":
					ds.Border = Util.ThickScale(1);
					if (!IsEnabled)
					{
						ds.BorderBrush = c.GetBrush(StyleColor.BoxDisabledBorder);
						ds.BackBrushProvider = c.GetBrushProvider(StyleColor.BoxDisabledBackground);
					}
					else if (_comboOuterPanel.IsHot || IsDroppedDown || (HasFocus && (!IsMenuItem || IsHot)))
					{
						ds.BorderBrush = c.GetBrush(StyleColor.BoxHotBorder);
						ds.BackBrushProvider = c.GetBrushProvider(StyleColor.BoxBackground);
					}
					else
					{
						ds.BorderBrush = c.GetBrush(StyleColor.BoxBorder);
						ds.BackBrushProvider = c.GetBrushProvider(StyleColor.BoxBackground);
					}
					return true;

				case "BoxText":
					if (!IsEnabled)
					{
						e.ForeColorEditor = c[StyleColor.BoxDisabledText];
						ds.BackBrushProvider = c.GetBrushProvider(StyleColor.BoxDisabledBackground);
					}
					else
					{
						e.ForeColorEditor = c[StyleColor.BoxText];
						ds.BackBrushProvider = c.GetBrushProvider(StyleColor.BoxBackground);
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColorEditor;
					return true;

				case "CalendarDropDown":
					// When disabled or idle, the calendar button style is left unchanged.
					if (IsEnabled)
					{
						if (IsDroppedDown)
						{
							ds.Border = Util.ThickScale(1, 0, 0, 0);
							ds.BorderBrush = c.GetBrush(StyleColor.BoxHotBorder);
							ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						}
						else if (DropDownButton.IsHot)
						{
							ds.Border = Util.ThickScale(1, 0, 0, 0);
							ds.BorderBrush = c.GetBrush(StyleColor.BoxHotBorder);
							ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
						}
					}
					return true;

				case "DropDownArrow":
					// Arrow color priority: dropped down, then disabled, then hot, then normal.
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CalendarDropDown,
						c[IsDroppedDown ? StyleColor.BoxHot : !IsEnabled ? StyleColor.BoxDisabledText :
							DropDownButton.IsHot ? StyleColor.BoxArrowHot : StyleColor.BoxArrow]);
					return true;
			}
			return false;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			Style textBoxStyle = xss[XComboEditStyles.BoxText];
			// The shared text style is cloned before its alignment changes, so other items using
			// the style set keep theirs.
			if (_textAlign == HorizontalAlignment.Center)
			{
				textBoxStyle = textBoxStyle.Clone();
				textBoxStyle.HorizontalAlignment = Alignment.Center;
			}
			else if (_textAlign == HorizontalAlignment.Right)
			{
				textBoxStyle = textBoxStyle.Clone();
				textBoxStyle.HorizontalAlignment = Alignment.Far;
			}
			_textBoxElement.Style = textBoxStyle;

			_arrowElement.Style = xss[XCommonStyles.DropDownArrow];
			_arrowElement.Size = _arrowElement.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.CalendarDropDown));
			_comboTextPanel.Style = xss[XComboEditStyles.ComboTextPanel];
			DropDownButton.Width = -1;
			DropDownButton.Style = xss[XComboEditStyles.CalendarDropDown];

			// Host checks run in this order and the first match wins. Inside the simplified "more"
			// panel the item switches to a menu-item layout with an image cell; every other host
			// restores the default layout if needed.
			if (IsHostedInMoreSimplifiedPanel)
			{
				if (!IsMenuItem)
					SetupMenuItemMode();
				UpdateImages(rs, StyleImagePalette.RibbonItem);
				int imageSize = Util.Scale(16);
				Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_labelElement.Style = xss[XCommonStyles.NormalText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				Style = xss[XComboEditStyles.MorePaneComboBox];
				Height += Style.Padding.Height + Style.Margins.Height;
				ImageCell.Visible = true;
				ImageCell.Style = xss[XMenuStyles.MenuImageCell];
				ImageCell.Size = ImageCell.Style.Inflate(imageSize, imageSize);
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.IconContentCellFlip : XCommonStyles.IconContentCell];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel].Clone();
				UpdateGroupSizing(GroupSizing, xss);
				SwitchToSmallImage();
			}
			else if (IsHostedInGroup && IsHostedInSimplifiedView)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(rs, StyleImagePalette.RibbonItem);
				int imageSize = Util.Scale(20);
				Height = xss.SimplifiedInnerContentAreaHeight;
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.MediumItemHeight];
				// The inner condition always holds inside this branch, so the edit padding is
				// always taken off here.
				if (IsHostedInSimplifiedView)
					_comboOuterPanel.Height -= 2 * rs.ConstSet[StyleConst.SimplifiedEditPadding];
				_labelElement.Style = xss[XCommonStyles.NormalText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				Style = xss[XComboEditStyles.ComboEdit];
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.IconContentCellFlip : XCommonStyles.IconContentCell];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel].Clone();
				UpdateGroupSizing(GroupSizing, xss);
				SwitchToMediumImage();
			}
			else if (IsHostedInGroup)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(rs, StyleImagePalette.RibbonItem);
				int imageSize = Util.Scale(16);
				Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_labelElement.Style = xss[XCommonStyles.NormalText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				Style = xss[XComboEditStyles.ComboEdit];
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.IconContentCellFlip : XCommonStyles.IconContentCell];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel].Clone();
				UpdateGroupSizing(GroupSizing, xss);
				SwitchToSmallImage();
			}
			else if (IsHostedInTopBottomBar)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(rs, StyleImagePalette.FormItem);
				Height = rs.ConstSet[StyleConst.QatItemHeight];
				_labelElement.Style = xss[XQatStyles.QatText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				Style = xss[XComboEditStyles.ComboEdit];
				IconElement.Style = xss[FlipImageRtl ? XQatStyles.IconContentCellFlip : XQatStyles.IconContentCell];
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.QatItemHeight];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel];
				SwitchToSmallImage();
			}
			else if (IsHostedInToolConfigBar)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				int height = rs.ConstSet[StyleConst.SmallItemHeight];
				int imageSize = Util.Scale(16);
				if (IsHostedInConfigBar)
				{
					UpdateImages(rs, StyleImagePalette.FormItem);
					_labelElement.Style = xss[XCommonStyles.ConfigText];
				}
				else
				{
					UpdateImages(rs, StyleImagePalette.RibbonItem);
					_labelElement.Style = xss[XCommonStyles.NormalText];
					if (IsHostedInSimplifiedView)
					{
						imageSize = Util.Scale(20);
						height = rs.ConstSet[StyleConst.MediumItemHeight] - 2 * rs.ConstSet[StyleConst.SimplifiedEditPadding];
					}
				}
				Height = height;
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				Style = xss[XComboEditStyles.ComboEdit];
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.IconContentCellFlip : XCommonStyles.IconContentCell];
				_comboOuterPanel.Height = height;
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel];
				SwitchToSmallImage();
			}
			else if (IsHostedInStatusBar)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(rs, StyleImagePalette.StatusBar);
				Height = rs.ConstSet[StyleConst.StatusBarHeight];
				C1StatusBar statusBar = RibbonItem.RibbonControl as C1StatusBar;
				if (statusBar != null && statusBar.AltMode)
				{
					_labelElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
				}
				else
				{
					_labelElement.Style = xss[XCommonStyles.OuterText];
				}
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				Style = xss[XComboEditStyles.ComboEdit];
				IconElement.Style = xss[FlipImageRtl ? XQatStyles.IconContentCellFlip : XQatStyles.IconContentCell];
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.StatusBarHeight];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel];
				SwitchToSmallImage();
			}
			else if (IsHostedInQAT)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(rs, StyleImagePalette.FormItem);
				Height = rs.ConstSet[StyleConst.QatItemHeight];
				Style = xss[XComboEditStyles.ComboEdit];
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.QatItemHeight];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel];
				IconElement.Visible = false;
				_labelElement.Visible = false;
				if (LabelInToolTip || ToolTip.Length == 0)
				{
					ToolTip = Util.RemoveHotKeyPrefix(Label);
					LabelInToolTip = true;
				}
			}
		}

		internal override Rectangle GetLabelRect(XView xView)
		{
			if (!_labelElement.Visible)
				return Rectangle.Empty;
			return xView.GetBounds(_labelElement);
		}

		internal override Rectangle GetTextRect(XView xView)
		{
			return xView.GetBounds(_textBoxElement);
		}

		internal override Element GetDropDownSpot()
		{
			return _arrowElement;
		}

		private RowPanel ImageCell { get; set; }

		/// <summary>
		/// Replaces the children so the icon sits inside a RowPanel cell ahead of the label and the
		/// box.
		/// </summary>
		private void SetupMenuItemMode()
		{
			ImageCell = new RowPanel();
			Children.Clear();
			Children.Add(ImageCell);
			Children.Add(_labelElement);
			Children.Add(_comboOuterPanel);
			ImageCell.Children.Add(IconElement);
			IsMenuItem = true;
		}

		private void SetupDefaultMode()
		{
			// Empties the old cell so the icon can be a direct child again.
			ImageCell?.Children.Clear();
			ImageCell = null;
			Children.Clear();
			Children.Add(IconElement);
			Children.Add(_labelElement);
			Children.Add(_comboOuterPanel);
			IsMenuItem = false;
		}

		internal override void HandleMouseDown()
		{
			if (IsEnabled)
			{
				// A mouse press gives the text box focus and selects all text; JustFocused is
				// cleared so the text box mouse handlers do not repeat the select-all.
				if (!TextBox.Focused)
					TextBox.Focus();
				JustFocused = false;
				TextBox.SelectAll();
			}
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			// Calls OnHotChanged only when the Hot flag actually changed.
			if (IsHot != ((oldFlags & ElementFlags.Hot) != 0))
				OnHotChanged();
		}

		private XRibbonDatePickerPane DatePickerPane
		{
			get { return (XRibbonDatePickerPane)DropDownPane; }
		}
		private DatePickerPopupForm DatePickerPopupForm
		{
			get { return (DatePickerPopupForm)PopupForm; }
		}

		private RibbonDatePicker RibbonDatePicker
		{
			get { return (RibbonDatePicker)RibbonItem; }
		}

		public override bool IsInputKey(Keys keyData)
		{
			if (!ReadOnly)
			{
				// When editable, arrow and edit keys go to this control rather than being used for
				// navigation. Enter and Escape are claimed only while focused with pending
				// changes; otherwise the base decides.
				switch (keyData)
				{
					case Keys.Up:
					case Keys.Down:
					case Keys.Left:
					case Keys.Right:
					case Keys.Delete:
					case Keys.Home:
					case Keys.End:
						return true;
				}
			}
			if (HasFocus && _dateInfo.Changed)
			{
				if (keyData == Keys.Enter || keyData == Keys.Escape)
					return true;
			}
			return base.IsInputKey(keyData);
		}

		internal override void OnDroppingDown()
		{
			// Commits the selected field so the calendar opens on the date the user typed.
			LeaveField(true);
			DatePickerPane.Calendar.UpdateCalendar(true);
			base.OnDroppingDown();
		}

		internal override void OnDroppedDown()
		{
			base.OnDroppedDown();
			DatePickerPane.Calendar.Focus();
			UpdateBackground(true);
		}

		internal override void OnCloseUp()
		{
			base.OnCloseUp();
			// Focus and a full selection return to the text box when the calendar closes.
			_textBoxElement.FocusAndSelectAll();
			UpdateBackground(true);
		}

		internal override void UpdateCultureInfo()
		{
			// TextUpdating is raised during the rebuild so UpdateText does not push the new text
			// to RibbonDatePicker, and the previous flag is restored so an outer update keeps its
			// own setting.
			bool updating = TextUpdating;
			TextUpdating = true;
			UpdateFormat();
			TextUpdating = updating;
		}

		/// <summary>
		/// Commits the working date when the calendar accepts. Cancel below reloads the committed
		/// value and raises ChangeCanceled; both only act when Changed is set.
		/// </summary>
		internal void CalendarCommitChanges()
		{
			IsDroppedDown = false;
			LeaveField(true);
			ClickElement();
			if (_dateInfo.Changed)
				CommitChanges();
			Deselect(TextBox);
		}

		internal void CalendarCancelChanges()
		{
			IsDroppedDown = false;
			LeaveField(false);
			if (_dateInfo.Changed)
				CancelChanges();
			Deselect(TextBox);
			ClickElement();
		}

		/// <summary>
		/// Returns true when pending changes were discarded by reloading the committed value.
		/// </summary>
		internal bool ResetValue()
		{
			bool reset = false;
			LeaveField(true);
			if (_dateInfo.Changed)
			{
				UpdateDateInfo();
				reset = true;
			}
			return reset;
		}

		#region Auxiliary

		/// <summary>
		/// Seeds an empty, editable picker with the current date and returns true, so IncField and
		/// DecField skip stepping on that key. Example: Up in an empty box shows today, not
		/// tomorrow.
		/// </summary>
		private bool InitializeDateInfo()
		{
			bool result = false;
			if (_dateInfo.IsEmpty && !ReadOnly)
			{
				_dateInfo.SetDate(DateTime.Now);
				_dateInfo.IsEmpty = false;
				_dateInfo.Changed = true;
				result = true;
			}
			return result;
		}

		private void UpdateDateInfo()
		{
			_dateInfo.SetData(_value, _valueIsEmpty);
			UpdateText();
		}

		/// <summary>
		/// Empty dates render as blank text and drop the selected field. Otherwise every field
		/// appends its text in order. InternalTextChange stops TextBox_TextChanged from parsing
		/// this assignment. Outside TextUpdating the new text is pushed to RibbonDatePicker and any
		/// open calendar is refreshed. The selection then covers the current field, or collapses to
		/// the start when none is selected.
		/// </summary>
		private void UpdateText()
		{
			string text;
			if (_dateInfo.IsEmpty)
			{
				LeaveField(false);
				text = string.Empty;
			}
			else
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < _fields.Count; i++)
					_fields[i].GetText(sb);
				text = sb.ToString();
			}
			if (Text != text)
			{
				bool changing = InternalTextChange;
				InternalTextChange = true;
				TextBox.Text = text;
				InternalTextChange = changing;
				if (!TextUpdating)
				{
					RibbonDatePicker.SetTextInner(this);
					UpdateDropDown();
				}
			}
			if (_field != null)
				TextBox.Select(_field.Start, _field.Length);
			else
				TextBox.Select(0, 0);
		}

		/// <summary>
		/// With no selected field, arrows act on the first selectable one; returns whether a field
		/// was stepped.
		/// </summary>
		private bool IncField()
		{
			bool changed = false;

			if (!ReadOnly)
			{
				bool justInitialized = InitializeDateInfo();
				if (_field == null)
					GoToFirstField();
				if (!justInitialized && _field != null)
				{
					_field.Inc();
					changed = true;
				}
				UpdateText();
			}
			return changed;
		}

		private bool DecField()
		{
			bool changed = false;

			if (!ReadOnly)
			{
				bool justInitialized = InitializeDateInfo();
				if (_field == null)
					GoToFirstField();
				if (!justInitialized && _field != null)
				{
					_field.Dec();
					changed = true;
				}
				UpdateText();
			}
			return changed;
		}

		/// <summary>
		/// Clearing _field matters: the next render selects nothing, and the next key press starts
		/// again at the first field.
		/// </summary>
		private void LeaveField(bool commitChanges)
		{
			if (_field != null)
			{
				_field.Leave(commitChanges);
				_field = null;
			}
		}

		/// <summary>
		/// Enters the first selectable field. It does not leave the previous field, so callers call
		/// LeaveField first; with no selectable field both _field and _fieldIndex are reset.
		/// </summary>
		private void GoToFirstField()
		{
			for (int i = 0; i < _fields.Count; i++)
			{
				_field = _fields[i];
				if (_field.IsSelectable)
				{
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}
			_fieldIndex = -1;
			_field = null;
		}

		private void GoToLastField()
		{
			for (int i = _fields.Count - 1; i >= 0; i--)
			{
				_field = _fields[i];
				if (_field.IsSelectable)
				{
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}
			_fieldIndex = -1;
			_field = null;
		}

		/// <summary>
		/// Commits the current field and enters the next selectable one. Past the last field,
		/// rounding wraps to the first; without rounding the last is entered again. Arrow keys
		/// wrap, while automatic advance after typing stays on the final field.
		/// </summary>
		private void GoToNextField(bool rounding)
		{
			if (_field == null)
			{
				GoToFirstField();
				return;
			}
			for (int i = _fieldIndex + 1; i < _fields.Count; i++)
			{
				if (_fields[i].IsSelectable)
				{
					LeaveField(true);
					_field = _fields[i];
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}
			LeaveField(true);
			if (rounding)
				GoToFirstField();
			else
				GoToLastField();
		}

		private void GoToPrevField(bool rounding)
		{
			if (_field == null)
			{
				GoToLastField();
				return;
			}
			for (int i = _fieldIndex - 1; i >= 0; i--)
			{
				if (_fields[i].IsSelectable)
				{
					LeaveField(true);
					_field = _fields[i];
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}
			LeaveField(true);
			if (rounding)
				GoToLastField();
			else
				GoToFirstField();
		}

		/// <summary>
		/// Walks cumulative end positions and picks the first selectable field ending at or after
		/// the caret. Example: "12/05/2024" with the caret at 3: the day ends at 2, the separator
		/// at 3 but is not selectable, so the month (ending at 5) is chosen. A caret right after a
		/// field's last character picks that field.
		/// </summary>
		private void AdjustSelection(int selStart)
		{
			int pos = 0;
			for (int i = 0; i < _fields.Count; i++)
			{
				DateField field = _fields[i];
				pos += field.Length;
				if (selStart <= pos && field.IsSelectable)
				{
					if (field == _field)
						break;

					LeaveField(true);
					_field = field;
					_fieldIndex = i;
					_field.Enter();
					break;
				}
			}
			UpdateText();
		}

		private void UpdateDropDown()
		{
			if (IsDroppedDown)
			{
				DatePickerPane.Calendar.UpdateCalendar(true);
				PopupForm.ApplyTheme();
			}
		}

		private void CommitChanges()
		{
			bool emptyValue = _dateInfo.IsEmpty;
			DateTime newValue = _dateInfo.GetDate();
			bool changed = false;
			// Compares with the committed state; only a real difference updates _value and
			// notifies the picker. Changed is cleared either way, and the text is re-rendered from
			// the committed date.
			if (_valueIsEmpty != emptyValue || (!emptyValue && _value != newValue))
			{
				_valueIsEmpty = emptyValue;
				_value = newValue;
				changed = true;
			}
			_dateInfo.Changed = false;
			UpdateText();
			if (changed)
			{
				RibbonDatePicker.SetValueInner(_valueIsEmpty, _value);
				RibbonDatePicker.RaiseChangeCommitted();
			}
		}

		private void CancelChanges()
		{
			UpdateDateInfo();
			RibbonDatePicker.RaiseChangeCanceled();
		}

		#endregion

		#region Format processing

		private void UpdateFormat()
		{
			// Culture data is copied before PrepareDateFormat is raised, so handlers see the copy
			// that DateFormat returns.
			_dateInfo.UpdateCulture(CultureInfo.CurrentCulture);
			RibbonDatePicker.RaisePrepareDateFormat();

			string format = _format;
			_dateInfo.DayBeforeMonth = false;
			_dateInfo.YearAtFirst = false;
			// Empty, "d", "D", "m"/"M" and "y"/"Y" are expanded to the culture's short, long,
			// month-day and year-month patterns; any other string is parsed as a custom pattern.
			if (format.Length == 0 || format == "d")
			{
				format = _dateInfo.DTFormat.ShortDatePattern;
			}
			else if (format == "D")
			{
				format = _dateInfo.DTFormat.LongDatePattern;
			}
			else if (format == "m" || format == "M")
			{
				format = _dateInfo.DTFormat.MonthDayPattern;
			}
			else if (format == "y" || format == "Y")
			{
				format = _dateInfo.DTFormat.YearMonthPattern;
			}

			System.Text.StringBuilder pattern = new System.Text.StringBuilder(format);
			System.Text.StringBuilder text = new System.Text.StringBuilder(30);
			_fields.Clear();

			int n = pattern.Length;
			// Consumes the pattern from the front: each pass creates one field and removes the i
			// characters it used.
			while (n > 0)
			{
				// A '%' before a single date letter is dropped, so "%d" is read as the specifier
				// d.
				if (pattern[0] == '%' && n > 1)
				{
					if (pattern[1] == 'd' || pattern[1] == 'D' || pattern[1] == 'm' || pattern[1] == 'M' ||
						pattern[1] == 'y' || pattern[1] == 'Y')
					{
						pattern.Remove(0, 1);
						--n;
					}
				}

				DateField field;
				int i = 1;
				switch (pattern[0])
				{
					// One or two d's give a day number (two with a leading zero); three give an
					// abbreviated day name, four or more the full name.
					case 'd':
						while (i < n && pattern[i] == 'd')
							++i;
						if (i < 3)
						{
							field = new DayOfMonthField(i == 2);
						}
						else
						{
							field = new DayOfWeekField(i == 3);
						}
						break;

					// Up to four M's are counted: M and MM numeric (MM zero-padded), MMM
					// abbreviated name, MMMM full name. Fields already added decide whether the
					// day or year precedes the month.
					case 'M':
						while (i < n && i < 4 && pattern[i] == 'M')
							++i;
						if (i < 3)
						{
							field = new MonthField(true, i > 1, false);
						}
						else
						{
							field = new MonthField(false, false, i == 3);
						}
						for (int k = 0; k < _fields.Count; k++)
						{
							if (_fields[k] is DayOfMonthField)
								_dateInfo.DayBeforeMonth = true;
							if (_fields[k] is YearField)
								_dateInfo.YearAtFirst = true;
						}
						break;

					// One y gives an unpadded two-digit year, two give a padded two-digit year,
					// and four give a four-digit year.
					case 'y':
						while (i < n && i < 4 && pattern[i] == 'y')
							++i;
						if (i == 3)
							i = 2;
						if (i < 4)
						{
							field = new YearField(false, i > 1);
						}
						else
						{
							field = new YearField(true, false);
						}
						break;

					case '/':
						field = new DateSeparatorField();
						break;

					// Gathers literal text until the next specifier character. A backslash escapes
					// the next character, and quoted sections are copied without their quotes,
					// even if they contain specifier letters. Example: in "d 'de' MMMM" the
					// literal becomes " de ".
					default:
						text.Length = 0;
						i = 0;
						while (i < n)
						{
							char c = pattern[i];
							if (i > 0 && (c == 'd' || c == 'M' || c == 'y' || c == '/' || c == '%'))
								break;
							++i;
							if (c == '\\' && i < n)
							{
								text.Append(pattern[i]);
								++i;
							}
							else if (c == '"')
							{
								while (i < n && pattern[i] != '"')
									text.Append(pattern[i++]);
								if (i < n)
									++i;
							}
							else if (c == '\'')
							{
								while (i < n && pattern[i] != '\'')
									text.Append(pattern[i++]);
								if (i < n)
									++i;
							}
							else
							{
								text.Append(c);
							}
						}
						field = new ConstantField(text.ToString());
						break;
				}
				// Every field shares the same DateInfo, so one field's edit is seen by all the
				// others.
				field.DateInfo = _dateInfo;
				_fields.Add(field);
				pattern.Remove(0, i);
				n -= i;
			}

			// No field is selected after a rebuild.
			_fieldIndex = -1;
			_field = null;
			UpdateText();
		}

		#endregion

		#region Text box event handlers

		void TextBox_TextChanged(object sender, EventArgs e)
		{
			// Handles only text the user or outside code put into the box; renders made by
			// UpdateText are skipped.
			if (InternalTextChange)
				return;

			string edit = TextBox.Text;
			if (edit.Length == 0)
			{
				// Unfocused, an empty text sets the picker's value to null directly; while focused
				// it only empties the working copy and marks it Changed.
				if(!HasFocus)
					RibbonDatePicker.ValueIsNull = true;
				else
				{
					LeaveField(false);
					_dateInfo.IsEmpty = true;
					_dateInfo.Changed = true;
					if (!TextUpdating)
					{
						RibbonDatePicker.SetTextInner(this);
						UpdateDropDown();
					}
				}
			}
			else 
			{
				DateTime date;
				// Parsed with this picker's DateFormat and NoCurrentDateDefault. Unfocused, the
				// result becomes the picker's Value; focused, it replaces the working copy and the
				// whole text is selected.
				if (DateTime.TryParse(edit, DateFormat, DateTimeStyles.NoCurrentDateDefault, out date))
				{
					if(!HasFocus)
						RibbonDatePicker.Value = date;
					else
					{
						LeaveField(false);
						_dateInfo.SetData(date, false);
						_dateInfo.Changed = true;
						if (!TextUpdating)
						{
							RibbonDatePicker.SetTextInner(this);
							UpdateDropDown();
						}
						TextBox.SelectAll();
					}
				}
				else
				{
					// Text that does not parse is replaced by the rendered working date.
					UpdateText();
				}
			}
		}

		void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Owner handlers run first and can stop the default handling by setting Handled.
			RibbonDatePicker.RaiseKeyDown(e);
			if (!e.Handled)
			{
				switch (e.KeyData)
				{
					case Keys.Enter:
						// Enter commits the field and any pending change; Escape discards the
						// field edit and reloads the committed value if anything changed.
						LeaveField(true);
						ClickElement();
						if (_dateInfo.Changed)
							CommitChanges();
						Deselect(TextBox);
						e.Handled = true;
						break;

					case Keys.Escape:
						LeaveField(false);
						if (_dateInfo.Changed)
							CancelChanges();
						Deselect(TextBox);
						ClickElement();
						e.Handled = true;
						break;

					case Keys.Up:
						IncField();
						e.Handled = true;
						break;

					case Keys.Down:
						DecField();
						e.Handled = true;
						break;

					case Keys.Left:
						if (!ReadOnly)
						{
							GoToPrevField(true);
							UpdateText();
							e.Handled = true;
						}
						break;

					case Keys.Right:
						if (!ReadOnly)
						{
							GoToNextField(true);
							UpdateText();
							e.Handled = true;
						}
						break;

					case Keys.Home:
						if (!ReadOnly)
						{
							LeaveField(true);
							InitializeDateInfo();
							GoToFirstField();
							UpdateText();
							e.Handled = true;
						}
						break;

					case Keys.End:
						if (!ReadOnly)
						{
							LeaveField(true);
							InitializeDateInfo();
							GoToLastField();
							UpdateText();
							e.Handled = true;
						}
						break;

					case Keys.Delete:
						// Delete clears the date only when the whole text is selected from the
						// start; the key is handled in every case, so the text box never deletes
						// characters on its own.
						if (!ReadOnly && TextBox.SelectionStart == 0)
						{
							int textLength = TextBox.Text.Length;
							if (textLength > 0 && TextBox.SelectionLength == textLength)
							{
								LeaveField(false);
								_dateInfo.IsEmpty = true;
								_dateInfo.Changed = true;
								UpdateText();
							}
						}
						e.Handled = true;
						break;

					// Ctrl+A commits the field edit before selecting all.
					case Keys.Control | Keys.A:
						LeaveField(true);
						TextBox.SelectAll();
						e.Handled = true;
						break;

					case Keys.F4:
					case Keys.Alt | Keys.Down:
						DropDownButton.PerformClick();
						e.Handled = true;
						break;
				}
			}
		}

		void TextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			RibbonDatePicker.RaiseKeyPress(e);
			if (!e.Handled)
			{
				int keyCode = e.KeyChar;
				// Character 1 (Ctrl+A), Enter and Escape are swallowed because KeyDown already
				// acted on them.
				if (keyCode == 1 || keyCode == (int)Keys.Enter || keyCode == (int)Keys.Escape)
				{
					e.Handled = true;
					return;
				}
				// Character 3 (Ctrl+C) is skipped so the text box can copy; control characters do
				// nothing while the date is empty.
				if (keyCode != 3 && !ReadOnly)
				{
					if (!_dateInfo.IsEmpty || !char.IsControl(e.KeyChar))
					{
						InitializeDateInfo();
						if (_field == null)
							GoToFirstField();
						if (_field != null)
						{
							DateTimeKeyPressResult fr = _field.OnKeyPress(e);
							if (fr == DateTimeKeyPressResult.Handled)
							{
								_dateInfo.Changed = true;
								e.Handled = true;
							}
							else if (fr == DateTimeKeyPressResult.NextField)
							{
								_dateInfo.Changed = true;
								GoToNextField(false);
								e.Handled = true;
							}
							else
							{
								// Unhandled control characters return; backspace is still
								// swallowed so the text box does not edit the rendered text.
								if (char.IsControl(e.KeyChar))
								{
									if (keyCode == 8)
										e.Handled = true;
									return;
								}
								// A printable character that starts the next field, such as a
								// typed separator, jumps to that field. Otherwise the key stays
								// unhandled and reaches the text box, whose change
								// TextBox_TextChanged then processes.
								if (_fieldIndex + 1 < _fields.Count && _fields[_fieldIndex + 1].StartsWith(e.KeyChar))
								{
									GoToNextField(false);
									e.Handled = true;
								}
							}
						}
						UpdateText();
					}
				}
			}
		}

		void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			RibbonDatePicker.RaiseKeyUp(e);
		}

		void TextBox_GotFocus(object sender, EventArgs e)
		{
			// Ignores re-entrant calls, focus moves during close-up and focus shuffles inside the
			// popup.
			if (InGotFocus || ClosingUp || TextBox.Parent == null)
				return;

			if (PopupForm != null && PopupForm.InternalFocusMovement)
				return;

			InGotFocus = true;
			HasFocus = true;
			UpdateBackground(true);
			RibbonDatePicker.RaiseGotFocus();
			// JustFocused tells the mouse handlers that this click gave focus, so MouseUp selects
			// all text instead of a single field.
			if (InFocusIfAvailable || IsDroppedDown)
				JustFocused = false;
			else if (!Util.IsMouseDownInControl(TextBox))
				TextBox.SelectAll();
			else
				JustFocused = true;
			InGotFocus = false;
		}

		void TextBox_LostFocus(object sender, EventArgs e)
		{
			if (InGotFocus)
				return;

			// While the popup is closing or moving focus internally, only the focus state is
			// updated; nothing is committed, so editing continues in the calendar.
			if (ClosingUp || (PopupForm != null && PopupForm.InternalFocusMovement))
			{
				if (HasFocus)
				{
					HasFocus = false;
					UpdateBackground(false);
					RibbonDatePicker.RaiseLostFocus();
				}
				return;
			}

			LeaveField(true);
			if (_dateInfo.Changed)
				CommitChanges();
			TextBox.Select(0, 0);
			if (HasFocus)
			{
				HasFocus = false;
				UpdateBackground(true);
				RibbonDatePicker.RaiseLostFocus();
			}
		}

		void TextBox_MouseDown(object sender, MouseEventArgs e)
		{
			_doubleClicked = false;
			// A left double click selects all text, seeding today's date if empty; a single click
			// selects the field at the caret.
			if (e.Button == MouseButtons.Left)
			{
				_mouseDownOccured = true;
				if (!JustFocused)
				{
					if (e.Clicks > 1)
					{
						LeaveField(true);
						if (InitializeDateInfo())
							UpdateText();
						TextBox.SelectAll();
						_doubleClicked = true;
					}
					else if (!_dateInfo.IsEmpty)
						AdjustSelection(TextBox.SelectionStart);
				}
			}
		}

		void TextBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (_mouseDownOccured && e.Button == MouseButtons.Left)
			{
				_mouseDownOccured = false;
				// After a focusing click or a double click the whole text is selected again;
				// otherwise the render restores the current field's selection.
				if (JustFocused || _doubleClicked)
				{
					TextBox.SelectAll();
					_doubleClicked = false;
				}
				else if (!_dateInfo.IsEmpty)
					UpdateText();
			}
			JustFocused = false;
		}

		void TextBox_ParentChanged(object sender, EventArgs e)
		{
			// Reparenting can change the hosting view, so the tooltip is moved from the old view
			// to the new one.
			if (ToolTip.Length > 0)
			{
				if (_toolTipHolder != null)
				{
					if (_toolTipHolder.ShowToolTips)
						_toolTipHolder.EffectiveTooltip.SetToolTipInt(TextBox, null);
					_toolTipHolder = null;
				}

				XView view = HostControl as XView;
				if (view != null && view.ShowToolTips)
				{
					view.EffectiveTooltip.SetToolTipInt(TextBox, ToolTip);
					_toolTipHolder = view;
				}
			}
		}

		#endregion
	}
}
