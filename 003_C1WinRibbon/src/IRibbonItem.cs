/*
 * Declares the tree contract for ribbon items: name, owner, owning control, type code, element and
 * label, plus child access for each list. ItemListType picks the main, right-pane or extra list.
 */
using System.ComponentModel;
using System.Collections;
using C1.Framework;
using System;

namespace C1.Win.Ribbon {
    internal interface IRibbonItem {

        // guards from initializing control
        bool Initializing {
            get;
        }

        string Name {
            get;
        }

        IRibbonControl RibbonControl {
            get;
            set;
        }

        bool ParentVisible {
            get;
        }

        /// <summary>
        /// 親の表示状態が更新された時に呼ばれるメソッド
        /// </summary>
        void OnParentVisibleUpdated();

        IRibbonItem Owner {
            get;
        }

        RibbonItemTypeCode TypeCode {
            get;
        }

        Element ThisElement {
            get;
        }

        string TextLabel {
            get;
        }

        /// <summary>
        /// Receives both the owner and the collection that holds the item.
        /// </summary>
        void SetOwner(IRibbonItem owner, CollectionBase ownerCollection);

        RibbonItemCollectionBase GetItems(ItemListType listType);

        ElementList GetElements(ItemListType listType);

        IContainer Container {
            get;
        }

        /// <summary>
        /// The editor members take the same ItemListType, so each list can supply its own new-item
        /// types, validation and caption.
        /// </summary>
        Type[] GetEditorNewItemTypes(ItemListType listType);

        bool IsValidItem(IRibbonItem item, ItemListType listType);

        string GetEditorCaption(ItemListType listType);

        bool Visible {
            get;
        }
    }

    /// <summary>
    /// Values run from 0, with Items as the default.
    /// </summary>
    internal enum ItemListType {
        Items,
        RightPaneItems,
        ExtraItems
    }
}
