using System.ComponentModel;

using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Util;

namespace C1.FenleVel
{
	/// <summary>
	/// The class TextResolvedInfo.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TextResolvedInfo : FragmentResolvedInfo, ITextResolvedInfo
	{
		#region Consts
		/// <summary>
		/// These bits sit above the 32-bit range, so they need the long flag set of
		/// FragmentResolvedInfo.
		/// </summary>
		internal const long c_flgIsTabPositionsResolved = 0x0000000040000000;
		internal const long c_flgIsTextIndentResolved = 0x0000000080000000;
		/// <summary>
		/// This bit records whether the lines direction is resolved for vertical text.
		/// </summary>
		internal const long c_flgIsLinesDirectionResolved = 0x0000000100000000; //vertical text
		#endregion

		#region Ctor
		///<summary>
		/// Initializes a new instance of the <see cref="TextResolvedInfo" /> class.
		///</summary>
		///<param name="owner">The class implements <see cref="IResolvedInfoOwner" /> interface.</param>
		public TextResolvedInfo(IResolvedInfoOwner owner) : base(owner) { }
		#endregion

		#region ITextResolvedInfo

		///<summary>
		/// Gets or sets a value indicating whether the text has tabulations position resolved.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsTabPositionsResolved
		{
			get { return this.GetFlag(c_flgIsTabPositionsResolved); }
			set { this.SetFlag(c_flgIsTabPositionsResolved, value); }
		}

		///<summary>
		/// Gets or sets a value indicating whether the text has indent resolved.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsTextIndentResolved
		{
			get { return this.GetFlag(c_flgIsTextIndentResolved); }
			set { this.SetFlag(c_flgIsTextIndentResolved, value); }
		}
		#endregion
		
		#region Vertical Text

		///<summary>Vertical text's direction. Used for BoxResolvedInfo's, which implements a ITextResolvedInfo interface. </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsLinesDirectionResolved
		{
			get { return this.GetFlag(c_flgIsLinesDirectionResolved); }
			set { this.SetFlag(c_flgIsLinesDirectionResolved, value); }
		}
		#endregion
	}
}
