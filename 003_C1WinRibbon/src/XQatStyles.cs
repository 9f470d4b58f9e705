/*
 * Names the quick access toolbar style parts: thirty members numbered implicitly from TopQatArea=0
 * to RightImageStyle=29.
 */
namespace C1.Win.Ribbon
{
    internal enum XQatStyles
    {
        TopQatArea,
        QatRowPanel,
        QatDropDownRowPanel,
		QatDropDownOuter,
		QatDropDown,
		QatShevron,
		QatDropDownArrow,
        BottomQat,
        QatOuter,
        QatLeftRightCell,
        ShevronPane,
        ShevronScrollableStack,
        Separator, 
        QatText,
		QatButtonImage,
		/// <summary>
		/// Several parts have a Flip twin placed right after them, for example QatButtonImage=14
		/// and QatButtonImageFlip=15. QatImageFlip=27 instead follows QatImage16Flip=26, so it is
		/// not next to QatImage=24.
		/// </summary>
		QatButtonImageFlip,
        ConfigButton,
        ConfigButtonFlip,
        IconContentCell,
        IconContentCellFlip,
        LeftImage,
        LeftImageStyle,
        QatButton,
        QatButtonFlip,
        QatImage,
        QatImage16,
        QatImage16Flip,
        QatImageFlip,
        RightImage,
        RightImageStyle,
       }
}
