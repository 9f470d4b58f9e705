/*
 * Represents a preview page by an index into a shared list and looks the image up on each GetImage
 * call, so changing Index or the list changes the page. An out-of-range index or a non-Image entry
 * yields null.
 */
using System;
using System.Drawing;
using System.Collections;

namespace C1.Win.FenleVel
{
	public class PreviewPageExternal : C1.Win.FenleVel.PreviewPageBase
	{
		private IList _list;
		private int _idx = -1;

		//--------------------------------------------------------------------------------
		#region construction cycle

		public PreviewPageExternal(IList list, int idx)
		{
			this._list = list;
			this._idx = idx;
		}

		~PreviewPageExternal()
		{
		}
		#endregion construction cycle

		#region IPreviewPage Members
		override public Image GetImage(bool renderInputControls)
		{
			if (_list == null || _idx < 0 || _idx >= _list.Count)
				return null;
			return _list[_idx] as Image;
		}
		#endregion IPreviewPage Members

		public int Index 
		{
			get
			{
				return this._idx;
			}
			set
			{
				this._idx = value;
			}
		}
	}
}
