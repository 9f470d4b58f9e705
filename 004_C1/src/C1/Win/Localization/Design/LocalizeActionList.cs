using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace C1.Win.Localization.Design
{
    /// <summary>
    /// The "Localize..." smart tag item of a component: writes the strings of the component's
    /// "Strings" class (its namespace + ".Localization.Strings"), with their current texts, to a
    /// .resx file for the current UI culture, under the keys StringsManager reads ("Class.Name").
    /// The file is meant for the <see cref="StringsManager.c_LocalizeFolderName"/> folder of the
    /// project, where the texts are translated.
    /// </summary>
    internal class LocalizeActionList : DesignerActionList
    {
        private readonly ComponentDesigner _designer;

        public LocalizeActionList(IComponent component, ComponentDesigner designer)
            : base(component)
        {
            _designer = designer;
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            if (GetStringsType() != null)
                items.Add(new DesignerActionMethodItem(this, "Localize", "Localize...", "Localization", true));
            return items;
        }

        private Type GetStringsType()
        {
            Type componentType = Component != null ? Component.GetType() : _designer.Component.GetType();
            return componentType.Assembly.GetType(componentType.Namespace + ".Localization." + StringsManager.c_StringsClassName, false);
        }

        public void Localize()
        {
            Type stringsType = GetStringsType();
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "Resources (*.resx)|*.resx";
                dlg.FileName = stringsType.FullName + "." + CultureInfo.CurrentUICulture.Name + ".resx";
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                using (ResXResourceWriter writer = new ResXResourceWriter(dlg.FileName))
                    WriteStrings(writer, stringsType, string.Empty);
            }
        }

        private static void WriteStrings(ResXResourceWriter writer, Type type, string prefix)
        {
            foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Static | BindingFlags.Public))
            {
                if (pi.PropertyType != typeof(string) || !pi.CanRead)
                    continue;
                object[] options = pi.GetCustomAttributes(typeof(EndUserLocalizeOptionsAttribute), false);
                if (options.Length > 0 && Utils.GetExclude(options[0]))
                    continue;
                writer.AddResource(prefix + pi.Name, (string)pi.GetValue(null, null));
            }
            foreach (Type nested in type.GetNestedTypes(BindingFlags.Public))
                WriteStrings(writer, nested, prefix + nested.Name + ".");
        }
    }
}
