namespace C1.Win.Ribbon
{
    /// <summary>
    /// リボン上のイベントを表します。
    /// </summary>
    public enum RibbonEventType
    {
        /// <summary>
        /// <see cref="RibbonCheckBox.CheckedChanged"/>イベント
        /// </summary>
        CheckedChanged,
        /// <summary>
        /// Clickイベント
        /// </summary>
        Click,
        /// <summary>
        /// DoubleClickイベント
        /// </summary>
        DoubleClick,
        /// <summary>
        /// ダイアログ起動ボタンのClickイベント
        /// </summary>
        DialogLauncherClick,
        /// <summary>
        /// <see cref="RibbonButton.DropDownOpened"/>イベント
        /// </summary>
        DropDown,
        /// <summary>
        /// <see cref="RibbonButton.DropDownClosed"/>イベント
        /// </summary>
        DropDownClosed,
        /// <summary>
        /// アイテムがフォーカスを受け取った時のイベント
        /// </summary>
        GotFocus,
        /// <summary>
        /// <see cref="C1.Framework.Element.LostFocus"/>イベント
        /// </summary>
        LostFocus,
        /// <summary>
        /// <see cref="C1.Framework.Element.MouseEnter"/>イベント
        /// </summary>
        MouseEnter,
        /// <summary>
        /// <see cref="C1.Framework.Element.MouseLeave"/>イベント
        /// </summary>
        MouseLeave,
        /// <summary>
        /// <see cref="RibbonToggleButton.PressedChanged"/>イベント
        /// </summary>
        PressedChanged,
        /// <summary>
        /// <see cref="RibbonSplitButton.PressedButtonChanged"/>イベント
        /// </summary>
        PressedButtonChanged,
        /// <summary>
        /// <see cref="RibbonQat.QatItemsChanged"/>イベント
        /// </summary>
        QatItemsChanged,
        /// <summary>
        /// <see cref="C1.Win.Ribbon.RibbonQat.PositionChanged"/>イベント
        /// </summary>
        QatPositionChanged,
        /// <summary>
        /// <see cref="RibbonComboBox.SelectedIndexChanged"/>イベント
        /// </summary>
        SelectedIndexChanged,
        /// <summary>
        /// The color-changed event of the color pickers.
        /// </summary>
        SelectedColorChanged,
        /// <summary>
        /// <see cref="RibbonGallery.HighlightedIndexChanged"/>イベント
        /// </summary>
        HighlightedIndexChanged,
        /// <summary>
        /// <see cref="RibbonQat.TabSelected"/>イベント
        /// </summary>
        SelectTab,
        /// <summary>
        /// <see cref="RibbonQat.TabDeselected"/>イベント
        /// </summary>
        DeselectTab,
        /// <summary>
        /// <see cref="RibbonQat.BackstageViewTabSelected"/>イベント
        /// </summary>
        SelectBackstageViewTab,
        /// <summary>
        /// <see cref="RibbonQat.BackstageViewTabDeselected"/>イベント
        /// </summary>
        DeselectBackstageViewTab,
        /// <summary>
        /// <see cref="RibbonTextBox.TextChanged"/>イベント
        /// </summary>
        TextChanged,
        /// <summary>
        /// <see cref="RibbonTextBox.ChangeCommitted"/>イベント
        /// </summary>
        ChangeCommitted,
        /// <summary>
        /// <see cref="RibbonTextBox.ChangeCanceled"/>イベント
        /// </summary>
        ChangeCanceled,
        /// <summary>
        /// ValueChangedイベント
        /// </summary>
        ValueChanged,
    }
}
