/*
 * Adds to a simple field a way to find the nearest enclosing RtfSdtContent by walking up the chain
 * of Owner references.
 */
using System.Drawing.Imaging;


namespace C1.ElbeLio.Objects
{
    internal abstract class RtfComplexField : RtfSimpleField
    {
        internal RtfComplexField()
        {
            Init();
        }

        internal RtfComplexField(RtfObject owner)
            : base(owner)
        {
            Init();
        }

        private void Init()
        {
        }

        public RtfSdtContent SdtContent
        {
            get
            {
                // The walk starts at the direct owner, not at this field, and stops at the first
                // RtfSdtContent it meets; it returns null when no ancestor is one.
                for (RtfObject iter = this.Owner; iter != null; iter = iter.Owner)
                {
                    if (iter is RtfSdtContent)
                        return iter as RtfSdtContent;
                }
                return null;
            }
        }
    }
}
