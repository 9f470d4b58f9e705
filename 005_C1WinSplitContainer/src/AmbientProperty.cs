using System;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Win.SplitContainer
{

    /// <summary>
    /// Provides a general mechanism for implementing ambient properties.
    /// </summary>
    /// <typeparam name="T">Type of the ambient property.</typeparam>
    internal class AmbientProperty<T>
    {
        /// <summary>
        /// Name of the ambient property to communicate with parent container
        /// to get the value for the undefined ambient property.
        /// </summary>
        private string _propertyName;

        /// <summary>
        /// Value of the ambient property.
        /// </summary>
        private T _value;

        /// <summary>
        /// Default value to return if nobody around defines its own value.
        /// </summary>
        private T _defaultValue;

        /// <summary>
        /// Ambient property owner.
        /// </summary>
        private Control _owner;

        /// <summary>
        /// Flag indicating whether the value was set by user.
        /// </summary>
        private bool _setByUser;

        /// <summary>
        /// Binding flags to get the value over reflection.
        /// </summary>
        private const BindingFlags _bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;


        /// <summary>
        /// Initializes a new instance of the <see cref="AmbientProperty{T}" /> class.
        /// </summary>
        /// <param name="owner">Ambient property owner.</param>
        /// <param name="propertyName">Name of the ambient property.</param>
        /// <param name="defaultValue">Value to return if no one defines its own.</param>
        public AmbientProperty(Control owner, string propertyName, T defaultValue)
        {
            _propertyName = propertyName;
            _defaultValue = _value = defaultValue;
            _owner = owner;
            // The subscription stays in place for the owner's lifetime, and moving the owner to a
            // new parent can change the inherited value.
            _owner.ParentChanged += owner_ParentChanged;
        }

        /// <summary>
        /// Set the ambient property value.
        /// </summary>
        /// <param name="value">New value to set.</param>
        public void SetValue(T value)
        {
            _setByUser = true;
            _value = value;
            // Children that inherit this property are told when it is set explicitly.
            NotifyChildrenOfAmbientChange(_owner, _propertyName);
        }

        /// <summary>
        /// Get the ambient property value.
        /// </summary>
        /// <returns>Value of the ambient property.</returns>
        public T GetValue()
        {
            if (!_setByUser)
            {
                return GetAmbientValue(_owner, _propertyName, _defaultValue);
            }
            else
            {
                return _value;
            }
        }

        /// <summary>
        /// Indicates whether the ambient property should be serialized.
        /// </summary>
        /// <returns>
        /// Returns <c>true</c> if the value of the ambient property is set by user and therefore should be serialized.
        /// </returns>
        public bool ShouldSerializeValue()
        {
            return _setByUser;
        }

        /// <summary>
        /// Reset the value of the ambient property.
        /// </summary>
        public void ResetValue()
        {
            _setByUser = false;
            // Resetting takes the inherited value again. GetValue still looks it up fresh, because
            // _setByUser is now false.
            _value = GetAmbientValue(_owner, _propertyName, _defaultValue);
        }

        /// <summary>
        /// Handles the owner's ParentChanged event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void owner_ParentChanged(object sender, EventArgs e)
        {
            NotifyControlOfAmbientChange(_owner, _propertyName);
        }

        /// <summary>
        /// Notify recursively all controls in the tree about the ambient property change.
        /// </summary>
        /// <param name="ctl">Owner of the ambient property.</param>
        /// <param name="propertyName">Name of the ambient property.</param>
        internal static void NotifyChildrenOfAmbientChange(Control ctl, string propertyName)
        {
            foreach (Control child in ctl.Controls)
            {
                NotifyControlOfAmbientChange(child, propertyName);
            }
        }

        /// <summary>
        /// Notify control about the ambient property change.
        /// </summary>
        /// <param name="ctl">Owner of the ambient property.</param>
        /// <param name="propertyName">Name of the ambient property.</param>
        private static void NotifyControlOfAmbientChange(Control ctl, string propertyName)
        {
            // Check if control has the ambient property defined:
            Type type = ctl.GetType();
            // Controls without the property pass the notification on to their children, so
            // descendants further down still get it.
            if (type.GetProperty(propertyName) == null)
            {
                NotifyChildrenOfAmbientChange(ctl, propertyName);
                return;
            }

            // Call ShouldSerialize<name> to check if value is not specified explicitly:
            MethodInfo method = type.GetMethod("ShouldSerialize" + propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The "ShouldSerialize" method can be public or private:
            if (method != null && method.ReturnType == typeof(bool) && !(bool)method.Invoke(ctl, null))
            {
                // Call OnAmbientChanged<name> to notify that the ambient property was changed:
                method = type.GetMethod("OnAmbientChanged" + propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// The "OnAmbientChanged" method can be public or private:
				if (method != null)
				{
					method.Invoke(ctl, null);
				}
            }

            // Notify children controls about the ambient property change:
            NotifyChildrenOfAmbientChange(ctl, propertyName);
        }

        /// <summary>
        /// Get value of the ambient property for control.
        /// </summary>
        /// <param name="ctl">Control "standing" on the ambient property.</param>
        /// <param name="propertyName">Name of the ambient property.</param>
        /// <param name="defaultValue">Default value to return if nobody around the tree has defined its own value.</param>
        /// <returns>Value of the ambient property.</returns>
        internal static T GetAmbientValue(Control ctl, string propertyName, T defaultValue)
        {
            // The search starts at the parent, so the owner's own value is never returned.
            ctl = ctl.Parent;

            while (ctl != null)
            {
                PropertyInfo pi = ctl.GetType().GetProperty(propertyName);
                T value;

                // A parent whose property type does not convert is skipped, and the search goes on
                // to its own parent.
                if (pi != null && TryCastFrom(pi.GetValue(ctl, null), defaultValue, out value))
                {
                    return value;
                }

                ctl = ctl.Parent;
            }

            return defaultValue;
        }

        private static bool TryCastFrom(object value, T defaultValue, out T tValue)
        {
            tValue = defaultValue;

            // Enums of different types are matched by member name. For example, a parent enum
            // value named Left maps to T.Left. With no matching name, this level fails.
            if (value != null && value.GetType().IsEnum && typeof(T).IsEnum)
            {
                string name = value.ToString();
                foreach (string s in Enum.GetNames(typeof(T)))
                {
                    if (name == s) 
                    {
                        tValue = (T)Enum.Parse(typeof(T), name);
                        return true;
                    }
                }
                return false;
            }

            try
            {
                tValue = (T)value;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
