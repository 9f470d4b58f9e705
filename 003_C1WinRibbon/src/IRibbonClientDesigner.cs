/*
 * Declares the design-time support that ribbon parts use: the change, designer-host and selection
 * services, Changing and Changed notices for a component property, initialization and undo flags,
 * and registration of Floatie owners for each kind of ribbon part, with calls to clear or remove
 * them.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
namespace C1.Win.Ribbon {
    internal interface IRibbonClientDesigner {

        bool Initialized {
            get;
        }

        bool UndoInProgress {
            get;
        }

        IComponentChangeService ChangeService {
            get;
        }

        IDesignerHost DesignerHost {
            get;
        }

        ISelectionService SelectionService {
            get;
        }

        /// <summary>
        /// Changing returns a bool, while Changed returns nothing; both take the component and the
        /// property descriptor being edited.
        /// </summary>
        bool Changing(Component component, PropertyDescriptor pd);

        void Changed(Component component, PropertyDescriptor pd);

        void ResetGlyphsIfNotHovered();

        /// <summary>
        /// クイックアクセスツールバー上のアイテムの選択を解除する
        /// </summary>
        void DeselectQatItem(object item);

        /// <summary>
        /// 任意の引数要素のFloatieが表示中である場合、
        ///非表示にする
        /// </summary>
        void SmartClear(RibbonGroup group);
        /// <summary>
        /// Overloads of SmartClear cover groups, tabs and contextual tab groups separately.
        /// </summary>
        void SmartClear(RibbonTab tab);
        void SmartClear(RibbonContextualTabGroup tabGroup);

        /// <summary>
        /// Hot状態のFloatieを消したい時に呼ぶ
        /// </summary>
        void ClearFloatieOwners();

        /// <summary>
        /// There is one Add method for each kind of ribbon part, and each takes that part as its
        /// argument.
        /// </summary>
        void AddQatFloatieOwner(RibbonQat qat);
        void AddTopToolBarFloatieOwner(RibbonTopToolBar topToolBar);
        void AddBottomToolBarFloatieOwner(RibbonBottomToolBar bottomToolBar);
        void AddConfigToolBarFloatieOwner(RibbonConfigToolBar configToolBar);
        void AddAppMenuFloatieOwner(RibbonApplicationMenu appMenu);
        /// <summary>
        /// The status bar pane variant takes only a flag for the right pane instead of an object.
        /// </summary>
        void AddStatusBarPaneFloatieOwner(bool isRightPane);
        void AddTabGroupFloatieOwner(RibbonContextualTabGroup tabGroup);
        void AddTabFloatieOwner(RibbonTab tab);
        void AddGroupFloatieOwner(RibbonGroup group);
        void AddItemFloatieOwner(RibbonItem item);
        /// <summary>
        /// Floatieのオーナーを削除する
        /// </summary>
        void RemoveFloatieOwner(object element);
    }
}
