/*
 * Declares what ribbon items need from their owning control. That covers guard flags for
 * initialization and suppressed updates, design mode, right-to-left, font, style, the three image
 * lists, tooltip settings and the effective tooltip, and the client designer. It also covers
 * shortcut registration for shared items, update requests, and the raising of ribbon, link-click,
 * deserialization and item-style events.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
namespace C1.Win.Ribbon {
    internal interface IRibbonControl {

        // guards from initializing control
        bool Initializing {
            get;
        }

        // guards from updating control
        bool UpdatingSuppressed {
            get;
        }

        bool DesignMode {
            get;
        }

        bool Rtl {
            get;
        }

        bool Selectable {
            get;
        }

        Font Font {
            get;
        }

        RibbonStyle RibbonStyle {
            get;
        }

        /// <summary>
        /// UIスタイルを取得します。
        /// </summary>
        XStyleSet XStyleSet {
            get;
        }

        ImageList SmallImageList {
            get;
        }

        ImageList MediumImageList {
            get;
        }

        ImageList LargeImageList {
            get;
        }

        IRibbonClientDesigner ClientDesigner {
            get;
        }

        bool IsExternalTooltip {
            get;
        }

        C1.Win.SuperTooltip.C1SuperTooltipBase EffectiveTooltip {
            get;
        }

        ToolTipSettings ToolTipSettings {
            get;
        }

        bool PermanentIDs {
            get;
        }

        /// <summary>
        /// PreviousFocus is the only member here with a setter.
        /// </summary>
        Control PreviousFocus {
            get;
            set;
        }

        void AddShortcut(SharedItem item, Keys key);

        void RemoveShortcut(SharedItem item);

        /// <summary>
        /// There are two Update overloads: one takes a single flag that forces the theme to be
        /// reapplied, the other takes separate flags for appearance and layout.
        /// </summary>
        void Update(bool forceReapplyTheme);

        void Update(bool updateAppearance, bool updateLayout);

        void UpdateState();

        /// <summary>
        /// Raises an event identified by the item and a RibbonEventType value.
        /// </summary>
        void RaiseRibbonEvent(IRibbonItem item, RibbonEventType eventType);

        void RaiseLinkClickedEvent(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e);

        /// <summary>
        /// Each deserialization event takes its own event-args type, one for each of the host
        /// control, item, group, tab and tab group.
        /// </summary>
        void RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e);
        void RaiseItemDeserialized(ItemDeserializedEventArgs e);
        void RaiseGroupDeserialized(GroupDeserializedEventArgs e);
        void RaiseTabDeserialized(TabDeserializedEventArgs e);
        void RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e);
        /// <summary>
        /// EnsureMouseEntered and EnsureMouseLeaved form a pair.
        /// </summary>
        void EnsureMouseEntered();
        void EnsureMouseLeaved();
        void RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e);
    }
}
