/*
 * Represents a set of pages to output and walks those pages forwards or backwards. The set is
 * either every page up to a limit or an explicit list in which single numbers and ranges follow
 * one another. An explicit list is held as an int array in which the Dash marker (-1) between two
 * numbers means every page between them, a leading Dash means from page 1 and a trailing Dash
 * means up to MaxPageNumber. The constructors fill that array directly, from two bounds, or by
 * parsing text such as "1-3,7", and then drop any Dash whose ends are adjacent. A walk starts with
 * GetFirstPage and then passes each page back into GetNextPage with a cookie index, so each lookup
 * resumes where the last one matched; the nested Enumerator does exactly that and stops when
 * NoPageCode (0) comes back.
 */
namespace C1.FenleVel
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Text;
    using C1.FenleVel.Localization;

    /// <summary>
    /// Describes a range of pages to output.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OutputRange : IEnumerable, ICloneable
    {
        #region internal types

        /// <summary>
        /// Let ParseString take a different digit test and number conversion; the one-argument
        /// overload passes IsNumeric and StringToNumber.
        /// </summary>
        internal delegate bool IsNumericDelegate(char c);
        internal delegate int StringToNumberDelegate(string s);

        #endregion

        #region constants

        /// <summary>
        /// Stored in the page array between two numbers to mean every page from one to the other;
        /// Contains rejects it as a page.
        /// </summary>
        public const int Dash = -1;
        /// <summary>
        /// Same value that NoPageCode returns in this class; the lookups and the enumerator return
        /// NoPageCode, not this constant, to mean no page.
        /// </summary>
        public const int NoPage = 0;

        #endregion

        #region static

        static OutputRange()
        {
            // One instance is shared by every caller of the All property, and Inverted and
            // MaxPageNumber stay settable on it, so a change made through All is seen by all of
            // those callers.
            s_All = new OutputRange();
        }

        /// <summary>
        /// Predefined all pages range
        /// </summary>
        private static readonly OutputRange s_All;

        #endregion

        #region ctor

        public OutputRange()
        {
            // _pageNumbers stays null for All, and _maxPageNumber keeps its int.MaxValue default,
            // so the walk has no practical end until a limit is set.
            _type = OutputRangeTypeEnum.All;
        }

        public OutputRange(int maxPageNumber)
        {
            _type = OutputRangeTypeEnum.All;
            _maxPageNumber = maxPageNumber;
        }

        public OutputRange(int fromPage, int toPage)
        {
            // Equal bounds become a one-entry PageList, so FromPage and ToPage throw for it;
            // otherwise (3, 7) stores [3, Dash, 7], and (7, 3) is kept in that order and walked
            // downwards.
            if (fromPage == toPage)
            {
                _type = OutputRangeTypeEnum.PageList;
                _pageNumbers = new int[] { fromPage };
            }
            else
            {
                _type = OutputRangeTypeEnum.PageRange;
                _pageNumbers = new int[] { fromPage, Dash, toPage };
                // Adjacent bounds lose the Dash: (3, 4) becomes [3, 4] but stays typed PageRange,
                // which is why ToPage checks whether index 1 holds a Dash.
                _normalizePageNumbers();
            }
        }

        public OutputRange(int[] pageNumbers)
        {
            if (pageNumbers == null)
            {
                throw new ArgumentNullException();
            }
            _type = OutputRangeTypeEnum.PageList;
            // The caller's array is kept without copying, and _normalizePageNumbers may write into
            // it before replacing it with a shorter one.
            _pageNumbers = pageNumbers;
            _normalizePageNumbers();
        }

        public OutputRange(string pages)
        {
            _type = OutputRangeTypeEnum.PageList;
            // ParseString returns null for empty or malformed text, and that null is turned into
            // an exception whose message includes the text.
            _pageNumbers = ParseString(pages);
            if (_pageNumbers == null)
            {
                throw new Exception(string.Format(Strings.InvalidString, pages, typeof(OutputRange).Name));
            }
            _normalizePageNumbers();
        }

        #endregion

        #region public

        public OutputRange Clone()
        {
            // The new instance starts as All, but AssignFrom overwrites every field, the type
            // included, so nothing of that default survives.
            OutputRange result = new OutputRange();
            result.AssignFrom(this);
            return result;
        }

        public void AssignFrom(OutputRange source)
        {
            _type = source._type;
            if (source._pageNumbers == null)
            {
                _pageNumbers = null;
            }
            else
            {
                // The copy keeps later changes to the clone's array, through normalization or
                // PageNumbersInt, from reaching the source.
                _pageNumbers = (int[])source._pageNumbers.Clone();
            }
            _maxPageNumber = source._maxPageNumber;
            _inverted = source._inverted;
        }

        public override string ToString()
        {
            switch (_type)
            {
                case OutputRangeTypeEnum.All:
                    return Strings.OutputRange.AllPages;
                case OutputRangeTypeEnum.PageList:
                case OutputRangeTypeEnum.PageRange:
                    if (_pageNumbers == null || _pageNumbers.Length == 0)
                    {
                        return Strings.OutputRange.NoPages;
                    }
                    // Numbers are joined with commas, but a Dash prints as '-' and the number
                    // after it follows with no comma: [1, Dash, 5, 7] gives "1-5,7", and a leading
                    // Dash gives "-5", which ParseString reads back as 1 to 5.
                    var strBuilder = new StringBuilder();
                    for (var i = 0; i < _pageNumbers.Length; i++)
                    {
                        if (_pageNumbers[i] == Dash)  // it is a range
                        {
                            strBuilder.Append('-');
                            // A trailing Dash means the range has no upper bound, so it prints as
                            // "5-", which parses back to the same range.
                            if (++i == _pageNumbers.Length)// next to dash is the MaxPageNumber
                            {
                                break;
                            }
                        }
                        else if (i > 0)
                        {
                            strBuilder.Append(',');
                        }
                        strBuilder.Append(NumberToString(_pageNumbers[i]));
                    }
                    return strBuilder.ToString();
            }
            return "Unknown";
        }

        public int GetFirstPage()
        {
            switch (_type)
            {
                case OutputRangeTypeEnum.All:
                    // For All the walk runs from 1 up to MaxPageNumber, or from MaxPageNumber down
                    // when inverted; a limit of 0 makes the first page NoPageCode, so an
                    // enumeration yields nothing.
                    if (_inverted)
                    {
                        return _maxPageNumber;
                    }

                    return _maxPageNumber > 0 ? 1 : 0;
                case OutputRangeTypeEnum.PageList:
                case OutputRangeTypeEnum.PageRange:

                    // Inverted lists start from the last entry, where a trailing Dash stands for
                    // MaxPageNumber; otherwise a leading Dash stands for page 1.
                    if (_inverted)
                    {
                        return _findLastPage();
                    }

                    return _findFirstPage();

            }

            return NoPageCode;
        }

        public int GetNextPage(int pageNumber)
        {
            // A fresh cookie makes the lookup scan the list from index 0 on every call; the
            // overload taking a ref cookie lets a loop resume from the previous match.
            int cookie = 0;
            return GetNextPage(pageNumber, ref cookie);
        }

        public int GetNextPage(int pageNumber, ref int cookie)
        {
            switch (_type)
            {
                case OutputRangeTypeEnum.All:
                    {
                        if (!_inverted)
                        {
                            // Stepping past MaxPageNumber, or below 1 when inverted, ends the walk
                            // with NoPageCode.
                            pageNumber++;

                            return pageNumber <= _maxPageNumber ? pageNumber : NoPageCode;
                        }
                        // inverted
                        pageNumber--;

                        return pageNumber >= 1 ? pageNumber : NoPageCode;
                    }
                case OutputRangeTypeEnum.PageList:
                case OutputRangeTypeEnum.PageRange:
                    {
                        int prev, next;

                        // Both neighbours are found in one pass and the direction picks which one
                        // is returned; a page that is not in the list ends the walk.
                        if (_findSequentialPages(pageNumber, ref cookie, out prev, out next))
                        {
                            return _inverted ? prev : next;
                        }

                        return NoPageCode;
                    }
            }

            return NoPageCode;
        }

        public bool Contains(int pageNumber)
        {
            // 0 and -1 are markers rather than pages, so they are rejected before any lookup.
            if (pageNumber == NoPageCode || pageNumber == Dash)
            {
                return false;
            }

            switch (_type)
            {
                case OutputRangeTypeEnum.All:
                    {
                        // For All only the upper limit is tested.
                        return pageNumber <= _maxPageNumber;
                    }
                case OutputRangeTypeEnum.PageList:
                case OutputRangeTypeEnum.PageRange:
                    {
                        if (_pageNumbers.Length == 0)
                        {
                            return false;
                        }
                        for (var i = 0; i < _pageNumbers.Length; i++)
                        {
                            // An exact entry matches even above MaxPageNumber; only pages found
                            // inside a Dash range are limited by it.
                            if (_pageNumbers[i] == pageNumber)
                            {
                                return true;
                            }
                            if (_pageNumbers[i] == Dash)
                            {
                                // A leading Dash starts at 1 and a trailing Dash ends at
                                // MaxPageNumber; Min and Max let a descending range such as [9,
                                // Dash, 3] still contain 5.
                                var from = i > 0 ? _pageNumbers[i - 1] : 1;
                                var to = i + 1 < _pageNumbers.Length ? _pageNumbers[i + 1] : _maxPageNumber;
                                if (pageNumber >= Math.Min(from, to) && pageNumber <= Math.Max(from, to))
                                {
                                    return pageNumber <= _maxPageNumber;
                                }

                                // Skips the range's upper bound, which the inclusive test above
                                // has already covered. Example: for [2, Dash, 6] with
                                // MaxPageNumber 4, Contains(5) falls in 2..6 but returns false,
                                // while Contains(2) matches at index 0.
                                i++;
                            }
                        }
                        break;
                    }
            }

            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion

        #region public properties

        public bool Inverted
        {
            get { return _inverted; }
            set { _inverted = value; }
        }

        public int MaxPageNumber
        {
            get { return _maxPageNumber; }
            set { _maxPageNumber = value; }
        }

        public OutputRangeTypeEnum Type
        {
            get { return _type; }
        }

        public int[] PageNumbers
        {
            get { return (int[])_pageNumbers.Clone(); }
        }

        public int PageCount
        {
            get
            {
                // With an unbounded range (All, or a list with an open end), counting would take
                // int.MaxValue steps, so the limit itself is reported as the count.
                if (MaxPageNumber == int.MaxValue && Contains(int.MaxValue))
                {
                    return MaxPageNumber;
                }

                var count = 0;
                // Otherwise the count comes from walking the pages with the enumerator, so it
                // costs one step per page.
                foreach (int pageNumber in this)
                {
                    count++;
                }

                return count;
            }
        }

        public int FromPage
        {
            get
            {
                // Only the two-bound constructor with different ends gives this type; lists and
                // All throw here.
                if (_type != OutputRangeTypeEnum.PageRange)
                    throw new ArgumentException();

                return _pageNumbers[0];
            }
        }

        public int ToPage
        {
            get
            {
                if (_type != OutputRangeTypeEnum.PageRange)
                    throw new ArgumentException();

                // Index 1 holds a number instead of a Dash when normalization removed the Dash
                // between adjacent bounds.
                if (_pageNumbers[1] != Dash)
                    return _pageNumbers[1];

                return _pageNumbers[2];
            }
        }

        #endregion

        #region public static

        /// <summary>
        /// Predefined all pages output range
        /// </summary>
        public static OutputRange All
        {
            get { return s_All; }
        }

        #endregion

        #region private

        /// <summary>
        /// Page range shouldn't contain consecutive page numbers
        /// </summary>
        /// <example>
        /// pageNumbers = [1, -, 4, 1, 2, 3, 4, -, 9], normalized to => [1, -, 9]
        /// because 1,..,9 are consecutive and 4 is repeated we eliminate it. Normalized range is more readable
        /// </example>
		private void _normalizePageNumbers()
        {
            // Only a Dash with a number on both sides is examined, so the loop skips the first and
            // last index, and a leading or trailing Dash is never removed.
            int eliminate = 0;
            for (int i = 1; i < _pageNumbers.Length - 1; i++)
            {
                if (_pageNumbers[i] == Dash)
                {
                    // A Dash between numbers one apart, in either direction, adds no pages: [5,
                    // Dash, 6, 8] becomes [5, 6, 8] and [6, Dash, 5] becomes [6, 5].
                    if (_pageNumbers[i - 1] + 1 == _pageNumbers[i + 1] || _pageNumbers[i - 1] - 1 == _pageNumbers[i + 1])
                    {
                        _pageNumbers[i] = NoPageCode;
                        eliminate++;
                    }
                }
            }
            if (eliminate > 0)
            {
                // Each marked Dash was overwritten with NoPageCode, and the copy into the shorter
                // array keeps every entry other than NoPageCode.
                int[] normalized = new int[_pageNumbers.Length - eliminate];
                int ii = 0;
                foreach (int n in _pageNumbers)
                {
                    if (n != NoPageCode)
                    {
                        normalized[ii++] = n;
                    }
                }

                _pageNumbers = normalized;
            }
        }

        /// <summary>
        /// Resolves current, previous and next available pages for printing. A "cookie" is set to the index after the one where
        /// the last matching page number was found in the list. If the cookie equals the length of the page number list, we know that
        /// there are no more pages to enumerate
        /// </summary>
        /// <param name="pageNo">Current page number to lookup</param>
        /// <param name="cookie">Number to start looking from in the page list (should be set to 0 on the first call to this function)</param>
        /// <param name="prev">Available (previous) page number to print</param>
        /// <param name="next">Available (next) page number to print</param>
        /// <returns>True if the specified page number could be found in the page list/range, otherwise false</returns>
        private bool _findSequentialPages(int pageNo, ref int cookie, out int prev, out int next)
        {
            // Both results start as NoPageCode and keep that value where no neighbour exists, as
            // for prev at the first entry.
            prev = next = NoPageCode;
            for (var i = cookie; i < _pageNumbers.Length; i++)
            {
                if (_pageNumbers[i] == pageNo)
                {
                    // For prev, the entry before is used when it is a number. After a leading Dash
                    // it is one page lower, and after an inner Dash the number before that Dash
                    // tells whether the range ascends (pageNo - 1) or descends (pageNo + 1).
                    if (i == 0)
                    {
                        prev = NoPageCode;
                    }
                    else if (_pageNumbers[i - 1] != Dash)
                    {
                        prev = _pageNumbers[i - 1];
                    }
                    else if (i == 1)
                    {
                        prev = pageNo > 1 ? pageNo - 1 : NoPageCode;
                    }
                    else if (_pageNumbers[i - 2] < pageNo)
                    {
                        prev = pageNo - 1;
                    }
                    else if (_pageNumbers[i - 2] > pageNo)
                    {
                        prev = pageNo + 1;
                    }

                    // next mirrors prev: it is the following number, or one page higher up to
                    // MaxPageNumber after a trailing Dash, or one step towards the number after an
                    // inner Dash.
                    if (i == _pageNumbers.Length - 1)
                    {
                        next = NoPageCode;
                    }
                    else if (_pageNumbers[i + 1] != Dash)
                    {
                        next = _pageNumbers[i + 1];
                    }
                    else if (i == _pageNumbers.Length - 2)
                    {
                        next = pageNo < _maxPageNumber ? pageNo + 1 : NoPageCode;
                    }
                    else if (_pageNumbers[i + 2] > pageNo)
                    {
                        next = pageNo + 1;
                    }
                    else if (_pageNumbers[i + 2] < pageNo)
                    {
                        next = pageNo - 1;
                    }

                    // The cookie moves to the neighbouring index in the walk's direction, so the
                    // next call starts at or next to the page it will be asked about.
                    cookie = i + (_inverted ? -1 : 1);
                    return true;
                }
                // Inside a range the endpoints are excluded because they are matched as exact
                // entries; a leading Dash starts at 1 and a trailing one ends at MaxPageNumber.
                if (_pageNumbers[i] == Dash)
                {
                    var from = i == 0 ? 1 : _pageNumbers[i - 1];
                    var to = i == _pageNumbers.Length - 1 ? _maxPageNumber : _pageNumbers[i + 1];
                    if (pageNo > Math.Min(from, to) && pageNo < Math.Max(from, to))
                    {
                        if (from < pageNo)
                        {
                            prev = pageNo - 1;
                        }
                        else if (from > pageNo)
                        {
                            prev = pageNo + 1;
                        }
                        if (to > pageNo)
                        {
                            next = pageNo + 1;
                        }
                        else if (to < pageNo)
                        {
                            next = pageNo - 1;
                        }

                        cookie = i; // current page found in range
                        if (!_inverted && next == to) // we need to move next more on forward
                        {
                            // Setting the cookie to the index of 'to' lets the next call match it
                            // as an exact entry. Trace for [2, Dash, 5, 8]: 2 gives 3 with cookie
                            // 1, 3 gives 4, 4 gives 5 with cookie 2, 5 gives 8, and 8, the last
                            // entry, ends the walk. After a trailing Dash the cookie becomes the
                            // array length, so the walk ends once MaxPageNumber has been returned.
                            cookie++;
                        }
                        if (_inverted && prev == from) // we need to move previous more on backward
                        {
                            cookie--;
                        }

                        return true;
                    }
                }
            }
            // A cookie equal to the array length makes any later call that uses it return false at
            // once.
            cookie = _pageNumbers.Length;
            return false;
        }

        private int _findFirstPage()
        {
            // A leading Dash means the list starts at page 1.
            return _pageNumbers[0] == Dash ? 1 : _pageNumbers[0];
        }

        private int _findLastPage()
        {
            // A trailing Dash means the list ends at MaxPageNumber, which is int.MaxValue unless
            // it has been set.
            return _pageNumbers[_pageNumbers.Length - 1] == Dash ? _maxPageNumber : _pageNumbers[_pageNumbers.Length - 1];
        }

        #endregion

        #region strings

        private static bool IsNumeric(char c)
        {
            // Only ASCII digits count, so a letter or any symbol other than '-', ',' or a space
            // makes ParseString return null.
            return c >= '0' && c <= '9';
        }

        private static int StringToNumber(string s)
        {
            // Called only on runs of digits, so int.Parse can fail only by overflow, as on
            // "99999999999", which throws OverflowException instead of returning null.
            return int.Parse(s);
        }

        /// <summary>
        /// Virtual, like NoPageCode, so a derived class can change how numbers print in ToString
        /// and which value means no page.
        /// </summary>
        internal virtual string NumberToString(int n)
        {
            return n.ToString();
        }

        #endregion

        #region internal properties

        internal virtual int NoPageCode
        {
            get { return 0; }
        }

        internal int[] PageNumbersInt
        {
            // Returns and replaces the stored array itself, without the copy that PageNumbers
            // makes and without normalization.
            get
            {
                return _pageNumbers;
            }
            set
            {
                _pageNumbers = value;
            }
        }

        #endregion

        #region internal fields

        private OutputRangeTypeEnum _type;
        private int[] _pageNumbers;
        private int _maxPageNumber = int.MaxValue;
        /// <summary>
        /// Reverses only the walk direction; the stored array keeps its order.
        /// </summary>
        private bool _inverted;

        #endregion

        #region internal static

        internal static int[] ParseString(string s)
        {
            return ParseString(s, IsNumeric, StringToNumber);
        }

        internal static int[] ParseString(string s, IsNumericDelegate isNumeric, StringToNumberDelegate stringToNumber)
        {
            // Empty or whitespace-only text returns null, the same as any malformed input.
            s = s.Trim();
            if (s.Length == 0)
            {
                return null;
            }

            var list = new ArrayList();
            int nStart, nStop;
            // nStop holds the last number read and nStart the start of a pending range; Dash in
            // either means none.
            nStart = nStop = Dash;// there is no number for the moment
            for (var pos = 0; pos < s.Length; )
            {
                if (s[pos] == '-')
                {
                    // A second '-' before a comma, as in "1-2-3", is rejected.
                    if (nStart != Dash)
                    {
                        return null;
                    }

                    nStart = nStop == Dash ? 1 : nStop;// a-b (1-b) OR a(a)-b 
                    nStop = Dash;
                    pos++;
                }
                else if (s[pos] == ',')
                {
                    // A comma closes the current item. A pending range with different ends adds
                    // start, Dash, end; "3-3" adds just 3; a comma with nothing before it, as in
                    // ",5" or "1,,2", is rejected.
                    if (nStart != Dash && nStart != nStop)
                    {
                        list.Add(nStart);
                        list.Add(Dash);
                        // A dash with no upper number before a comma, as in "3-,5", stores
                        // int.MaxValue as the open end, as a Dash with a number after it is a range.
                        list.Add(nStop == Dash ? int.MaxValue : nStop);
                    }
                    else if (nStop != Dash)
                    {
                        list.Add(nStop);
                    }
                    else
                    {
                        return null;
                    }

                    nStart = nStop = Dash;
                    pos++;
                }
                else if (isNumeric(s[pos]))
                {
                    // The whole run of digits is read as one number. Trace for "1-3, 7": 1 is
                    // read, '-' makes nStart 1, 3 ends the range, the comma adds [1, Dash, 3], the
                    // space is skipped and 7 is added at the end, giving [1, Dash, 3, 7].
                    var start = pos;

                    // scan through the whole number
                    while (pos < s.Length && isNumeric(s[pos]))
                    {
                        pos++;
                    }

                    nStop = stringToNumber(s.Substring(start, pos - start));
                }
                else if (s[pos] == ' ')
                {
                    // Spaces are skipped anywhere between tokens.
                    pos++;
                }
                else
                {
                    return null;
                }
            }

            // deal with the last element to be added
            if (nStart != Dash && nStart != nStop)
            {
                list.Add(nStart);
                list.Add(Dash);
                // A dash with no upper number at the end, as in "3-", stays a trailing Dash, the
                // open end that runs to MaxPageNumber.
                if (nStop != Dash)
                    list.Add(nStop);
            }
            else if (nStop != Dash)
            {
                list.Add(nStop);
            }
            else
            {
                // Reached when the text ends right after a comma, as in "1,", which is rejected.
                return null;
            }

            // The ArrayList holds boxed ints; ToArray with typeof(int) turns them into an int[].
            return (int[])list.ToArray(typeof(int));
        }

        internal static int[] PackNumbers(int[] numbers)
        {
            // Collapses each run of numbers that rise by exactly one into start, Dash, end: [1, 2,
            // 3, 5, 7, 8] gives [1, Dash, 3, 5, 7, Dash, 8]. A lone number stays as it is, numbers
            // out of order or repeated are not merged, and an empty input gives an empty array.
            var list = new System.Collections.Generic.List<int>();
            for (int i = 0; i < numbers.Length; )
            {
                list.Add(numbers[i]);
                var num = numbers[i];
                var start = num;
                do
                {
                    i++;
                    num++;
                } while (i < numbers.Length && numbers[i] == num);
                // A run of two, such as 7, 8, still becomes a Dash range, because start < num - 1
                // holds for any run longer than one.
                if (start < num - 1)
                {
                    list.Add(Dash);
                    list.Add(num - 1);
                }
            }

            return list.ToArray();
        }

        #endregion

        #region explicit interface implementations

        object ICloneable.Clone()
        {
            // Returns the typed Clone, so both clone paths copy the array.
            return this.Clone();
        }

        #endregion

        #region Enumerator

        /// <summary>
        /// Helper class to allow us to enumerater over pages to print
        /// </summary>
        public class Enumerator : IEnumerator
        {
            /// <summary>
            /// _current equal to NoPageCode marks the state before the first MoveNext and the state
            /// after the last page.
            /// </summary>
            private OutputRange _range;
            private int _current;
            /// <summary>
            /// The cookie that GetNextPage advances between calls.
            /// </summary>
            private int _interval;

            /// <summary>
            /// Constructs a page enumerator for enumerating over pages to print for a given print ticket/page range
            /// </summary>
            /// <param name="range">Print ticket settings for enumerating</param>
            public Enumerator(OutputRange range)
            {
                _range = range;
                _current = _range.NoPageCode; //start of the enumeration.
                _interval = 0;
            }

            /// <summary>
            /// Current page in array to print
            /// </summary>
            /// <returns>current page to print</returns>
            public object Current
            {
                get
                {
                    // Throws before the first MoveNext and once the walk has returned NoPageCode.
                    if (_range == null || _current == _range.NoPageCode)
                    {
                        throw new InvalidOperationException();
                    }

                    return _current;
                }
            }

            /// <summary>
            /// Resets the enumeration to the start
            /// </summary>
            public void Reset()
            {
                _current = _range.NoPageCode; //start of the enumeration.
                // The cookie is cleared too, because a leftover one would start the lookup past
                // the first pages.
                _interval = 0;
            }

            /// <summary>
            /// Move to the next page to print
            /// </summary>
            /// <returns>true if we have more to print, false otherwise</returns>
            public bool MoveNext()
            {
                if (_current == _range.NoPageCode)
                {
                    // start of the Enumeration and then we need to find the first page.
                    _current = _range.GetFirstPage();
                }
                else
                {
                    // Passing _interval by reference lets each lookup resume at the index where
                    // the previous one stopped, instead of rescanning from the start.
                    _current = _range.GetNextPage(_current, ref _interval);
                }
                return (_current != _range.NoPageCode);

            }
        }

        #endregion
    }
}
