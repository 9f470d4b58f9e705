/*
 * Lets a tag be edited through a check box: CreateControl puts the tag's label on the box as its
 * caption, TagValueToControl sets the checked state from the tag, and ControlValueToTag stores the
 * checked state back as a bool. CheckValue accepts every state. The other methods cast their
 * control straight to CheckBox, so they expect the control that CreateControl made.
 */
#region Using

using System.Windows.Forms;
using C1.FenleVel.Localization;
using System.Xml.Serialization;

#endregion Using

namespace C1.FenleVel
{
    public class TagBoolInputParams : TagInputParams
    {
        public TagBoolInputParams() { }

        public override void AssignFrom(TagInputParams source)
        {
            base.AssignFrom(source);
        }

        /// <summary>
        /// No separate label is needed, because CreateControl already puts tag.LabelText on the
        /// check box itself.
        /// </summary>
        public override bool IsShowLabel()
        {
            return false;
        }

        public override Control CreateControl(Tag tag, int maxWidth)
        {
            CheckBox cb = new CheckBox();
            cb.Width = maxWidth;
            cb.Text = tag.LabelText;
            return cb;
        }

        public override bool CheckValue(Control control, Tag tag, ref string errorMessage)
        {
            return true;
        }

        public override void ControlValueToTag(Control control, Tag tag)
        {
            tag.Value = ((CheckBox)control).Checked;
        }

        public override void TagValueToControl(Control control, Tag tag)
        {
            // A null or non-bool value leaves the box unchecked.
            if (tag.Value is bool)
            {
                ((CheckBox)control).Checked = (bool)tag.Value;
            }
            else
            {
                ((CheckBox)control).Checked = false;
            }
        }
    }
}
