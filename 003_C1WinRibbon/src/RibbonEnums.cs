namespace C1.Win.Ribbon {
    /// <summary>
    /// アプリケーションメニューの外観を表します。
    /// </summary>
    public enum AppMenuAppearance {
        /// <summary>
        /// Officeの標準外観を適用する
        /// </summary>
        Default,
        /// <summary>
        /// 簡略表示を適用する
        /// </summary>
        Compact
    }

    /// <summary>
    /// 背景画像の表示方法を表します。
    /// </summary>
    public enum BackgroundImageLayout {
        /// <summary>
        /// 背景画像を表示しません。
        /// </summary>
        None,
        /// <summary>
        /// 背景画像を描画対象領域で並べて表示します。
        /// </summary>
        Tile,
        /// <summary>
        /// 背景画像を描画対象領域の中央に表示します。
        /// </summary>
        Center,
        /// <summary>
        /// 背景画像を描画対象領域のサイズになるよう拡大・縮小します。
        /// </summary>
        Stretch,
        /// <summary>
        /// 背景画像をアスペクト比を保って描画対象領域のサイズになるまで拡大・縮小します。
        /// </summary>
        Zoom,
        /// <summary>
        /// 背景画像を描画対象領域の幅に合わせて拡大・縮小し並べて表示します。
        /// </summary>
        TileStretch,
    }

    /// <summary>
    /// 入力候補モードを表します。
    /// </summary>
    public enum ComboBoxAutoCompleteMode {
        /// <summary>
        /// 入力候補を表示しません。
        /// </summary>
        None,
        /// <summary>
        /// 入力候補を表示します。
        /// </summary>
        Suggest,
        /// <summary>
        /// 入力候補を表示し、候補に一致する場合は自動補完を行います。
        /// </summary>
        Append,
    }

    /// <summary>
    /// コンテキストタブの外観のタイプを表します。
    /// </summary>
    public enum ContextualTabColor {
        /// <summary>
        /// 青色の配色を適用する
        /// </summary>
        Blue,
        /// <summary>
        /// シアン色の配色を適用する
        /// </summary>
        Cyan,
        /// <summary>
        /// 緑色の配色を適用する
        /// </summary>
        Green,
        /// <summary>
        /// オレンジ色の配色を適用する
        /// </summary>
        Orange,
        /// <summary>
        /// 赤色の配色を適用する
        /// </summary>
        Red,
        /// <summary>
        /// バイオレット色の配色を適用する
        /// </summary>
        Violet,
        /// <summary>
        /// 黄色の配色を適用する
        /// </summary>
        Yellow,
    }

    /// <summary>
    /// 日付と時刻の各フィールドの入力結果を表します。
    /// </summary>
    internal enum DateTimeKeyPressResult {

        /// <summary>
        /// 何も行っていません。
        /// </summary>
        Unhandled,
        /// <summary>
        /// フィールドの値を更新しました。
        /// </summary>
        Handled,
        /// <summary>
        /// フィールドの値を更新しフォーカスを次のフィールドに移動しました。
        /// </summary>
        NextField,
    }

    /// <summary>
    /// DPIの拡大縮小値を表します。
    /// </summary>
    internal enum DpiMode {
        /// <summary>
        /// 既定値を表します。(96 DPIのこと)
        /// </summary>
        Default,
        /// <summary>120 DPIを表します。</summary>
        Dpi120,
        /// <summary>144 DPIを表します。</summary>
        Dpi144,
        /// <summary>168 DPIを表します。</summary>
        Dpi168,
        /// <summary>192 DPIを表します。</summary>
        Dpi192,
        /// <summary>240 DPIを表します。</summary>
        Dpi240,
        /// <summary>
        /// 高DPIのディスプレイで表示できるように調整します。
        /// </summary>
        HighDpi
    }

    /// <summary>
    /// ドロップダウンメニューの表示位置を表します。
    /// </summary>
    public enum DropDownAlignment {
        /// <summary>
        /// プロパティの既定値を適用します。
        /// </summary>
        Default,
        /// <summary>
        /// ドロップダウンメニューの左端をコントロールの左端に合わせます。
        /// </summary>
        Left,
        /// <summary>
        /// ドロップダウンメニューの中央をコントロールの中央に合わせます。
        /// </summary>
        Center,
        /// <summary>
        /// ドロップダウンメニューの右端をコントロールの右端に合わせます。
        /// </summary>
        Right,
    }

    /// <summary>
    /// The visual state used to draw a caption button.
    /// </summary>
    internal enum FormButtonState {
        Active,
        Hot,
        Inactive,
        Pressed,
    }

    /// <summary>
    /// None means no button. The Child values are the buttons drawn for a maximized MDI child.
    /// </summary>
    internal enum FormButtonStyle {
        None,
        Minimize,
        Maximize,
        Close,
        Help,
        MinimizeChild,
        RestoreChild,
        CloseChild,
    }

    /// <summary>
    /// ギャラリーアイテムのイメージとテキストの配置を表します。
    /// </summary>
    public enum GalleryItemTextImageRelation {
        /// <summary>
        /// ギャラリーアイテムのテキストの上に、イメージを配置します。
        /// </summary>
        ImageAboveText,
        /// <summary>
        /// ギャラリーアイテムのテキストの左に、イメージを配置します。
        /// </summary>
        ImageBeforeText,
        /// <summary>
        /// ギャラリーアイテムのテキストの右に、イメージを配置します。
        /// </summary>
        ImageAfterText,
    }

    /// <summary>
    /// 折り畳み可能なユーザインターフェイス要素のグループの折り畳みの状態を表します。
    /// </summary>
    internal enum GroupSizing {
        /// <summary>折り畳まれていません。</summary>
        Full = 0,
        /// <summary>ラベルを省略しています。</summary>
        TrimGroupCaption = 1,
        /// <summary>ギャラリーを中サイズで表示しています。</summary>
        Medium = 2,
        /// <summary>ギャラリーを小サイズで表示しています。</summary>
        Small = 4,
        /// <summary>ギャラリーを折り畳んでいます。</summary>
        CollapsedGalleries = 8,
        /// <summary>すべてのギャラリーを折り畳んでいます。</summary>
        Collapsed = 16,
        /// <summary>
        /// Values below Collapsed are powers of two, so they can be combined like flags. MediumToCG
        /// is Medium plus Small plus CollapsedGalleries (2+4+8=14), and SmallToCG is Small plus
        /// CollapsedGalleries (4+8=12).
        /// </summary>
        MediumToCG = 14,
        SmallToCG = 12,
    }
}
