/*
 * Declares four key-tip contracts. The control generates tips, holds the Alt and F10 settings and
 * reaches a key-tip service. A generator lists tip owners and closes its popup. An owner gives its
 * tip text and placement, and its action returns the next generator. The service is disposable and
 * handles Alt, F10, mnemonic and tip-character input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal interface IKeyTipControl : IKeyTipGenerator
    {
        int AltKeyPressDelay { get; set; }
        bool CaptureF10Key { get; set; }
        bool CaptureAltKeyInTerminalSession { get; set; }
        bool SupportsKeyTips { get; }

        bool NoSysKeyUp { get; set; }
        IKeyTipService KeyTipService { get; }

        IC1RibbonForm RibbonForm { get; }

        RibbonStyle RibbonStyle { get; }

        void CloseAllPopups();

        Form FindForm();
    }

    internal interface IKeyTipGenerator
    {
        /// <summary>
        /// Fills a list supplied by the caller instead of returning one, so owners from several
        /// generators can collect in a single list.
        /// </summary>
        void EnumerateElements(List<IKeyTipOwner> list);
        void ClosePopup();
    }

    internal interface IKeyTipOwner
    {
        string GetKeyTip();
        /// <summary>
        /// Receives a size and a rectangle and returns the tip's location.
        /// </summary>
        Point GetLocation(Size size, Rectangle rc);
        /// <summary>
        /// Returns a generator, whose EnumerateElements can then list the owners for the next
        /// level.
        /// </summary>
        IKeyTipGenerator PerformAction();
    }

    internal interface IKeyTipService : IDisposable
    {
        bool KeyTipsVisible { get; }

        /// <summary>
        /// キーチップを表示したコントロールを区別する為に使われるプロパティ
        /// </summary>
        TipSourceKey TipSourceKey { get; set; }

        /// <summary>
        /// 処理中である場合true
        /// </summary>
        bool HidingKeyTip { get; }

        ///<summary>
        ///Altキー押下の遅延時間を設定します。
        /// </summary>
        void SetAltKeyPressDelay(int delay);

        void HideKeyTips();

        void NoTipsOnAltUp();

        void HandleAltKeyUp();

        /// <summary>
        /// The Alt key-down handler returns a bool; the key-up and F10 handlers return nothing.
        /// </summary>
        bool HandleAltKeyDown();

        void ResetAltKeyDown();

        void HandleF10KeyUp();

        void HandleF10KeyDown();

        void StopKeyTipMode();

        void StopKeyTipTimer();

        void DispatchHideKeyTips(bool moveFocus, bool activateMain);

        void DispatchFromKeyTip(char keyChar);

        void DetachKte();

        /// <summary>
        /// Returns a bool for the given character.
        /// </summary>
        bool ProcessMnemonic(char charCode);
    }
}
