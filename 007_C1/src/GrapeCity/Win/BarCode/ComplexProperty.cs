using System.ComponentModel;
using System.Runtime.CompilerServices;

#if GRAPECITY
namespace GrapeCity.Win.BarCode
#else
namespace C1.BarCode
#endif
{
    /// <summary>
    /// Handles INotifyPropertyChanged interface implementation.
    /// </summary>
    public class ComplexProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when property is changed.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sets property field, raises property notification event and evaluates INotifyPropertyChanged requirements.
        /// </summary>
        /// <param name="field">Property backing field passed by ref.</param>
        /// <param name="value">Property value to set.</param>
        /// <param name="propertyName">Property name.</param>
        /// <returns>True if property is actually changed.</returns>
        protected bool SetField<T>(ref T field, T value, string propertyName)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);

            return true;
        }
    }
}
