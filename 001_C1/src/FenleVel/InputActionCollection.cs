namespace C1.FenleVel
{
    using System;
    using System.Collections;
    using System.Xml.Serialization;
    using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;

    /// <summary>
    /// Represents a collection of <see cref="InputAction"/> objects.
    /// </summary>
    /// <seealso cref="InputAction"/>
    public class InputActionCollection : CollectionBase
	{ 
        /// <summary>
        /// Adds an action to the collection.
        /// </summary>
        /// <param name="inputAction">A <see cref="InputAction"/> to be added to the collection.</param>
        public int Add(InputAction inputAction)
		{
			// Returns the index of the new item. Null and duplicates are accepted, since InnerList
			// does no checks.
			return InnerList.Add(inputAction);
		}

        /// <summary>
        /// Adds an action to the collection.
        /// </summary>
        /// <param name="userAction">A <see cref="UserActionEnum"/> objects.</param>
        /// <param name="actionHandler">A <see cref="ActionHandlerBase"/> objects.</param>
        public int Add(UserActionEnum userAction, ActionHandlerBase actionHandler)
		{
			return Add(new InputAction(userAction, actionHandler));
		}

		/// <summary>
		/// Inserts an action into the <see cref="InputActionCollection"/> at the specified index.
		/// </summary>
        /// <param name="index">The index.</param>
        /// <param name="inputAction">The <see cref="InputAction"/> object to insert.</param>
		public void Insert(int index, InputAction inputAction)
		{
			InnerList.Insert(index, inputAction);
		}
 
		/// <summary>
		/// Removes an action from the <see cref="InputActionCollection"/>.
		/// </summary>
		/// <param name="inputAction">The <see cref="InputAction"/> object to remove.</param>
        /// <exception cref="ArgumentException"> The <see cref="InputAction"/> specified in the value parameter is not a member of the System.Collections.CollectionBase instance.</exception>
        public void Remove(InputAction inputAction)
		{
			// Goes through InnerList, so CollectionBase's OnRemove hooks are bypassed.
			InnerList.Remove(inputAction);
		}

		/// <summary>
		/// Determines the index of a specific item in the <see cref="InputActionCollection"/>.
		/// </summary>
		/// <param name="inputAction">A <see cref="InputAction"/> to be found in the collection.</param>
        /// <returns>The index of the inputAction if found in the collection, otherwise -1.</returns>
		public int IndexOf(InputAction inputAction)
		{
			return InnerList.IndexOf(inputAction);
        }

        /// <summary>
        /// Gets or sets the input action at the specified index.
        /// </summary>
        public InputAction this[int index]
        {
            get { return (InputAction)InnerList[index]; }
            // Setting by index replaces the item in place without type or null checks.
            set { InnerList[index] = value; }
        }

        #region Internal

        internal string EncodeToString()
        {
            return TelviLor.CreateSerializerStatic(C1DocumentFormatEnum.C1d).SerializeToString(this, C1DocumentFormatEnum.C1d);
        }

        /// <summary>
        /// The target type is passed explicitly, unlike ActionHandlerBase.DecodeFromString; the
        /// result is null if the decoded object is not a collection.
        /// </summary>
        internal static InputActionCollection DecodeFromString(string s)
        {
            return TelviLor.CreateSerializerStatic(C1DocumentFormatEnum.C1d).DeserializeFromString(s, typeof(InputActionCollection)) as InputActionCollection;
        }

        #endregion
	}
}
