namespace C1.Win.Ribbon
{
    /// <summary>
    /// QATに対する処理結果を表します。
    /// </summary>
    public enum QatItemAction
    {
        /// <summary>
        /// アイテムが追加されました。
        /// </summary>
        ItemAdded,
        /// <summary>
        /// アイテムが削除されました。
        /// </summary>
        ItemRemoved,
        /// <summary>
        /// QATがリセットされました。
        /// </summary>
        Reset
    }
}
