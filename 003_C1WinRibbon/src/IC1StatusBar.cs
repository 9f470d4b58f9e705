/*
 * Declares how a status bar links to a ribbon form: its visibility, the sizing grip bounds, attach
 * and detach calls, and notice of a ribbon style change.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal interface IC1StatusBar {

        /// <summary>
        /// ステータスバーが表示されているかどうかを取得します。
        /// </summary>
        bool Visible {
            get;
        }

        /// <summary>
        /// フォームのサイズ変更グリップの領域を取得します。
        /// </summary>
        Rectangle SizingGripBounds {
            get;
        }

        /// <summary>
        /// Takes only the form, unlike the ribbon's attach, which also passes caption and button
        /// state.
        /// </summary>
        void AttachToRibbonForm(IC1RibbonForm form);

        /// <summary>
        /// フォームから切り離す場合に呼ばれるメソッド
        /// </summary>
        void DetachFromRibbonForm();

        /// <summary>
        /// リボンスタイルの変更時に呼ばれるメソッド
        /// </summary>
        void SetRibbonStyle(RibbonStyle rs);
    }
}
