/*
 * Base for table parts that adds a ContentAlignment setting on top of RtfDiagonalObject; Reset
 * runs the base reset and then the empty Init, so Alignment is not changed by it.
 */
using System.Drawing;

namespace C1.ElbeLio.Objects
{
    internal abstract class RtfTableObject : RtfDiagonalObject
	{
		#region * fields

		private ContentAlignment _align;
		#endregion

		#region ** initialization
		internal RtfTableObject(RtfObject owner) : base(owner)
		{
			Init();
		}

		internal RtfTableObject()
		{
			Init();
		}

		private void Init()
		{
		}
		#endregion

		#region ** object models
		public ContentAlignment Alignment
		{
			get {return _align; }
			set {_align = value;}
		}
		#endregion

		#region ** IMembers
		internal override void Reset()
		{
			base.Reset();
			Init();
		}
		#endregion
	}
}
