/*
 * Maps a control type to the names of the properties that should be localized, using a fixed table
 * of rules and optional per-control options. Each rule names its target either by Type, matched
 * with IsAssignableFrom, or by full type name, matched against the control's chain of base types.
 * A rule that lists no properties marks matching types as excluded. GetLocalizedProperties scans
 * all Type rules first, then all name rules, and merges the properties of every matching rule into
 * one list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Win.Localization.Design
{
    internal static class ControlLocalizeRules
    {
        /// <summary>
        /// Any matching rule with no properties excludes the type wherever it sits in this array.
        /// List order therefore only affects the order of the merged property names, not whether a
        /// type is excluded.
        /// </summary>
        private static ControlLocalizeRule[] s_Rules = new ControlLocalizeRule[] {
            new ControlLocalizeRule(typeof(ToolStripControlHost)), // Editorial decision
            new ControlLocalizeRule(typeof(ToolStripSeparator)), // Editorial decision

            new ControlLocalizeRule(typeof(ToolStripItem), "Text", "ToolTipText"),
            new ControlLocalizeRule(typeof(ColumnHeader), "Text"),
            new ControlLocalizeRule(typeof(NumericUpDown)),
            new ControlLocalizeRule(typeof(TextBox)),
            new ControlLocalizeRule(typeof(MaskedTextBox)),
            new ControlLocalizeRule(typeof(ComboBox)),
            new ControlLocalizeRule(typeof(DateTimePicker)),            
            new ControlLocalizeRule(typeof(UserControl)),
            new ControlLocalizeRule(typeof(PropertyGrid)),

            new ControlLocalizeRule("C1.Win.Command.C1DockingTab"),

            // Simple fallback rule that has minimum priority
            new ControlLocalizeRule(typeof(Control), "Text"),

            new ControlLocalizeRule("C1.Win.FenleVel.C1PrintPreviewControl"),
            new ControlLocalizeRule("C1.Win.RibbonPreview.C1PrintPreviewControl"),
            new ControlLocalizeRule("C1.Win.C1ReportDesigner.C1ReportDesigner"),
            new ControlLocalizeRule("C1.Win.C1TrueDBGrid.C1TrueDBGrid"),
            new ControlLocalizeRule("C1.Win.Command.C1Command", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.Command.C1CommandMenu", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1Ribbon.RibbonItem", "Text", "ToolTip"),
            new ControlLocalizeRule("C1.Win.C1Ribbon.RibbonTab", "Text"),
            new ControlLocalizeRule("C1.Win.C1Ribbon.RibbonGroup", "Text"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputGroupHeader", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputDataNavigator",
                "AddNewToolTip", "ApplyToolTip", "CancelToolTip", "DeleteToolTip", "EditToolTip",
                "MoveFirstToolTip", "MoveLastToolTip", "MoveNextToolTip", "MovePreviousToolTip",
                "ReloadToolTip", "SaveToolTip"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputCheckBox", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputRadioButton", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputMenu", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputSplitButton", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputTextBox", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputProgressBar", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputDatePicker", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputComboBox", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputImage", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputTrackBar", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputLabel", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputButton", "Text", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputNumericBox", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputTimePicker", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputSeparator", "ToolTipText"),
            new ControlLocalizeRule("C1.Win.C1InputPanel.InputHtmlLabel", "Text", "ToolTipText")
        };
        /// <summary>
        /// Walks from controlType up through its base types, stopping before object, and compares
        /// each FullName with typeName. For example, a class derived from
        /// C1.Win.C1Ribbon.RibbonItem matches that rule too. Returns false for a null type or when
        /// no ancestor matches.
        /// </summary>
        static bool CheckControlType(Type controlType, string typeName)
        {
            while (controlType != null && controlType != typeof(object))
            {
                if (controlType.FullName == typeName)
                    return true;
                controlType = controlType.BaseType;
            }
            return false;
        }
        /// <summary>
        /// Options, when given, take precedence: an exclude flag yields null, and a non-null
        /// property list is returned unchanged without looking at the rules. Otherwise a Button
        /// matches only the Control rule and gets {"Text"}, and a ToolStripButton matches
        /// ToolStripItem and gets {"Text", "ToolTipText"}. A TextBox matches both the TextBox and
        /// Control rules and gets null.
        /// </summary>
        public static string[] GetLocalizedProperties(Type controlType, object endUserLocalizeOptions)
        {
            if (endUserLocalizeOptions != null)
            {
                if (Utils.GetExclude(endUserLocalizeOptions))
                    return null;
                string[] properties = Utils.GetProperties(endUserLocalizeOptions);
                if (properties != null)
                    return properties;
            }
            // This list is shared by both passes, so properties from Type rules and name rules
            // merge. The Contains check keeps each name only once.
            List<string> properties2 = new List<string>();
            foreach (ControlLocalizeRule rule in s_Rules)
            {
                // Name-only rules have a null Type and are skipped in this pass.
                if (rule.Type != null && rule.Type.IsAssignableFrom(controlType))
                {
                    // A matching empty rule ends the search at once, discarding anything already
                    // collected.
                    if (rule.Properties == null || rule.Properties.Length == 0)
                        return null;
                    foreach (string property in rule.Properties)
                    {
                        if (!properties2.Contains(property))
                            properties2.Add(property);
                    }
                }
            }
            foreach (ControlLocalizeRule rule in s_Rules)
            {
                // Type rules have a null TypeName and are skipped here. Matching by string lets a
                // rule name a type for which no Type object is referenced.
                if (!string.IsNullOrEmpty(rule.TypeName) && CheckControlType(controlType, rule.TypeName))
                {
                    // An empty name rule excludes the type even if the Type pass has already added
                    // properties such as "Text".
                    if (rule.Properties == null || rule.Properties.Length == 0)
                        return null;
                    foreach (string property in rule.Properties)
                    {
                        if (!properties2.Contains(property))
                            properties2.Add(property);
                    }
                }
            }
            // An empty merged list is reported as null rather than as an empty array.
            return properties2.Count != 0 ? properties2.ToArray() : null;
        }
    }
    /// <summary>
    /// Each rule holds either Type or TypeName, depending on which constructor built it, with the
    /// other left null. Because of params, a rule can list no properties and gets an empty array,
    /// which marks an exclusion.
    /// </summary>
    internal class ControlLocalizeRule
    {
        public Type Type;
        public string TypeName;
        public string[] Properties;
        public ControlLocalizeRule(Type type, params string[] properties)
        {
            Type = type;
            Properties = properties;
        }
        public ControlLocalizeRule(string typeName, params string[] properties)
        {
            TypeName = typeName;
            Properties = properties;
        }
    }
}
