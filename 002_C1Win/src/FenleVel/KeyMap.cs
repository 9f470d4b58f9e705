using System.Collections;
using System.Windows.Forms;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Maps a Keys value, modifiers included, to a handler that returns whether the key was
	/// consumed.
	/// </summary>
	public class KeyMap : Hashtable
	{
		public delegate bool DoAction();
                
        //--------------------------------------------------------------------------------
		#region Store handlers

		public void AddHandler(Keys keyData, DoAction handler)
		{
			// Throws if the key already has a handler; SetHandler replaces it instead.
			this.Add(keyData, handler);
		}

		public void SetHandler(Keys keyData, DoAction handler)
		{
			this[keyData] = handler;
		}

		public void ClearHandler(Keys keyData)
		{
			if (this.ContainsKey(keyData))
				this.Remove(keyData);
		}

		#endregion Store handlers

        //--------------------------------------------------------------------------------
		#region Handle Key

		/// <summary>
		/// Returns true if this KeyMap handles the specified key.
		/// </summary>
		public bool CanHandle(Keys keyData)
		{
            return this.ContainsKey(keyData);
		}

		/// <summary>
		/// Handles the key.
		/// </summary>
		public bool HandleKey(Keys keyData)
		{
			// Unmapped keys, or a handler returning false, count as not handled.
			DoAction handler = this[keyData] as DoAction;
            return handler != null && handler();
		}
        #endregion Handle Key

        //--------------------------------------------------------------------------------
        #region Tag
        private object _tag;
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
        #endregion Tag
	}

	/// <summary>
	/// Union of multiple KeyMap's. Allows to quickly pop/push KeyMaps.
	/// Polymorphic interface for KeyMap.
	/// </summary>
	public class KeyMapStack : System.Collections.Generic.List<KeyMap>
	{
		/// <summary>
		/// Pushes map of key handlers on top of the stack.
		/// </summary>
		public void Push(KeyMap keyMap)
		{
            this.Add(keyMap);
		}

		/// <summary>
		/// Pops corresponding map of key handlers from stack.
		/// </summary>
		public void Pop()
		{
            // Throws when the stack is empty.
            this.RemoveAt(this.Count - 1);
		}

		/// <summary>
		/// Accesses top KeyMap on the stack.
		/// </summary>
		public KeyMap Top()
		{
            return this.Count > 0 ? this[this.Count - 1] : null;
		}

		public bool IsEmpty
		{
			get
			{
                return this.Count == 0;
			}
		}

		/// <summary>
		/// Returns true if this KeyMapStack is able to handle the specified key.
		/// </summary>
		public bool CanHandle(Keys keyData)
		{
		    KeyMap keyMap;
            return this.CanHandle(keyData, out keyMap);
		}

        /// <summary>
        /// Returns true if this KeyMapStack is able to handle the specified key.
        /// </summary>
        public bool CanHandle(Keys keyData, out KeyMap keyMap)
        {
            // Searched from top to bottom, so maps pushed later override earlier ones for the same
            // key.
            for (int km = this.Count - 1; km >= 0; km--)
                if (this[km].CanHandle(keyData))
                {
                    keyMap = this[km];
                    return true;
                }
            keyMap = null;
            return false;
        }

		/// <summary>
		/// Handles key using mapping registered in stack.
		/// </summary>
		public bool HandleKey(Keys keyData)
		{
			// Falls through to lower maps when a higher handler declines, so a key can be handled
			// below the map that CanHandle reports.
			for (int km = this.Count - 1; km >= 0; km--)
				if (this[km].HandleKey(keyData))
					return true;
			return false;
		}

        public KeyMap FindByTag(object tag)
        {
            for (int km = this.Count - 1; km >= 0; km--)
                if (this[km].Tag == tag)
                    return this[km];
			return null;
        }
	}
}
