/*
 * Declares a read/write preferred item size and a drop-down width in pixels for large drop-down
 * items.
 */
namespace C1.Win.Ribbon {
    internal interface ILargeDropDownItems {
        ItemSize PreferredItemSize {
            get;
            set;
        }

        int LargeItemDropDownWidth {
            get;
            set;
        }
    }
}
