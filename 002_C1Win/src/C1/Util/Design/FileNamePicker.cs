/*
 * Combo-box picker for file names that hands the standard FileNameEditor to UITypeEditorControl
 * with typing allowed, so the file dialog opens when the list opens.
 */
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SmartAssembly.Attributes;

namespace C1.Util.Design
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType()]
    internal class FileNamePicker : UITypeEditorControl
    {

        public FileNamePicker() : base(new System.Windows.Forms.Design.FileNameEditor(), true)
        {

        }
    } // end of class FileNamePicker
} // end of root namespace
