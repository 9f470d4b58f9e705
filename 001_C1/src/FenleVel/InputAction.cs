namespace C1.FenleVel
{
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Xml.Serialization;
    using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;

	/// <summary>
    /// Represents a logical link between a user action and a corresponding handler in an output document fragment.
	/// </summary>
    [C1ClassSerialization(true)]
	public class InputAction : IC1NativeSerializable
	{

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;

        /// <summary>Property ID of the <see cref="UserAction"/> property.</summary>
		private const int c_pidUserAction = 1;
        /// <summary>Property ID of the <see cref="ActionHandler"/> property.</summary>
		private const int c_pidActionHandler = 2;

        /// <summary>Backing field for the <see cref="UserAction"/> property.</summary>
        [XmlAttribute("UserAction")]
        [DefaultValue(UserActionEnum.Click)]
		private UserActionEnum _userAction;
        /// <summary>Backing field for the <see cref="ActionHandler"/> property.</summary>
        [XmlElement("ActionHandler")]
        private ActionHandlerBase _actionHandler;

		/// <summary>
        /// Initializes a new instance of the <see cref="InputAction"/> class.
		/// </summary>
		public InputAction()
        {
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="InputAction"/> class.
		/// </summary>
		/// <param name="userAction">The user action type.</param>
		/// <param name="actionHandler">The action handler.</param>
		public InputAction(UserActionEnum userAction, ActionHandlerBase actionHandler)
		{
			_userAction = userAction;
			_actionHandler = actionHandler;
		}

		#region NativeSerializabe

        #region Internal

        /// <summary>
        /// Click is the default and is not written, and a null handler is omitted, so a missing
        /// property means Click or null on read.
        /// </summary>
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteEnumProp(c_pidUserAction, (long)_userAction, (long)UserActionEnum.Click);
            writer.WriteObjectPropIfNotNull(c_pidActionHandler, _actionHandler);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            for (; reader.ReadProp(); )
                NS_DeserializeProp(reader);
        }

        /// <summary>
        /// This class has no base chain, so unknown ids are dropped here without any fallback.
        /// </summary>
        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidUserAction:
                    _userAction = (UserActionEnum)reader.ReadEnum();
                    break;

                case c_pidActionHandler:
                    // Passes the existing handler so the reader can reuse that instance.
                    _actionHandler = (ActionHandlerBase)reader.ReadObject(_actionHandler);
                    break;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Copies the specified input action.
        /// </summary>
        /// <param name="source">The source.</param>
		public virtual void AssignFrom(InputAction source)
		{
			// Shallow copy: both actions end up sharing the same handler instance, so a change to
			// it shows in both.
			_userAction = source._userAction;

			_actionHandler = source._actionHandler;
		}

		/// <summary>
        /// Gets or sets the user action type.
		/// </summary>
		public UserActionEnum UserAction
		{
			get { return _userAction; }
			set { _userAction = value; }
		}

		/// <summary>
        /// Gets or sets the action handler.
		/// </summary>
		public ActionHandlerBase ActionHandler
		{
			get { return _actionHandler; }
			set { _actionHandler = value; }
		}

		#region IC1NativeSerializabe members

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		#endregion

	}
}
