using System.ComponentModel;

namespace C1.BarCode
{
    /// <summary>
    /// Defines a method that is called when a specified property is changed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface INotify
    {
        /// <summary>
        /// Notifies a specified property was changed.
        /// </summary>
        /// <param name="sender">A BarCode object that notifies the change of the property value.</param>
        void ChangeValue(object sender);
    }
}
