using System.ComponentModel;

namespace C1.BarCode
{
    /// <summary>
    /// Specifies the kind of a GS1 Composite barcode.
    /// </summary>
    public enum GS1CompositeType
    {
        /// <summary>
        /// It is not defined that this barcode be used as GS1 Composite.
        /// </summary>
        None = 0,

        /// <summary>
        /// CCA. Not realized, may be in the future.
        /// </summary>
        CCA = 1,

        /// <summary>
        /// CCB. Not realized, may be in the future.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        CCB = 2,
    }
}
