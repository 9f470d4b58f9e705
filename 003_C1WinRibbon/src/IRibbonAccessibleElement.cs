/*
 * Maps an Element onto accessibility data: its role, name, an editable value, states, children,
 * default action and focus.
 */
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.Ribbon {
    internal interface IRibbonAccessibleElement
    {
        C1.Framework.Element Element {
            get;
        }

        AccessibleObject AccessibleObject {
            get;
        }

        AccessibleRole Role {
            get;
        }

        string Name {
            get;
        }

        string Value {
            get;
            set;
        }

        AccessibleStates State {
            get;
        }

        /// <summary>
        /// Children is an untyped ArrayList, so each entry must be cast by the consumer.
        /// </summary>
        ArrayList Children {
            get;
        }

        string DefaultAction {
            get;
        }

        void DoDefaultAction();

        void Focus();
    }
}
