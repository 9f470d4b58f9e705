namespace C1.Win.Ribbon {

    /// <summary>
    /// 日付と時刻の入力コントロールの表示・入力形式を表します。
    /// </summary>
    public enum RibbonDateFormat {
        /// <summary>
        /// 年月日の形式を表します。
        /// </summary>
        ShortDate,
        /// <summary>
        /// 曜日、年月日の形式。
        /// </summary>
        LongDate,
        /// <summary>
        /// 月日の形式。
        /// </summary>
        MonthDay,
        /// <summary>
        /// 年月の形式。
        /// </summary>
        YearMonth,
        /// <summary>
        /// 独自の形式。
        /// <see cref="RibbonDateTimePicker.CustomFormat"/>プロパティに表示形式を指定します。
        /// </summary>
        Custom
    }
}
