namespace C1.Win.Ribbon {
    /// <summary>
    /// リボンコントロールを保持する親コントロールが実装するインターフェイスです。
    /// </summary>
    public interface IC1RibbonHolder {
        /// <summary>
        /// リボンコントロールを取得します。
        /// </summary>
        /// <returns>
        /// リボンコントロールを返します。
        /// </returns>
        C1Ribbon GetRibbonControl();
    }
}
