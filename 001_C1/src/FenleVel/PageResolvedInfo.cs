namespace C1.FenleVel
{
	using System.Xml.Serialization;

	#region class PageResolvedInfo.

	/// <summary>
	/// Represents a C1Page with all units resolved relative to a reference routine.
	/// </summary>
	public class PageResolvedInfo
	{
		#region ** fields

		private ResolvedPage _resolvedPage;
		#endregion

		#region ** constructor
		/// <summary>
		/// Wraps the resolved page without copying; every property reads the live resolved data.
		/// </summary>
		internal PageResolvedInfo(ResolvedPage resolvedPage)
		{
			_resolvedPage = resolvedPage;
		}
		#endregion

		#region ** object model

		/// <summary>
		/// Gets the actual page content.
		/// </summary>
		public C1Page Page
		{
			get
			{
				return _resolvedPage.Page;
			}
		}
		/// <summary>
		/// Gets the size that should be used to draw the page as resolved, includes margins.
		/// </summary>
		public SizeD PageSize
		{
			get
			{
				return new SizeD(_resolvedPage.FullWidth, _resolvedPage.FullHeight);
			}
		}
		/// <summary>
		/// Gets the page bounds without margins.
		/// </summary>
		public RectangleD PageBounds
		{
			get
			{
				return _resolvedPage.Bounds;
			}
		}
		/// <summary>
		/// Gets the page margins as: left, right, top, bottom as they are resolved to the reference routine.
		/// </summary>
		public OffsetsD PageMargins
		{
			// Bounds are the area inside the margins. For example, a width of 800 with bounds from
			// 50 to 750 gives margins of 50 on the left and 50 on the right.
			get
			{
				return new OffsetsD()
				{
					Left = _resolvedPage.Bounds.Left,
					Top = _resolvedPage.Bounds.Top,
					Right = _resolvedPage.FullWidth - _resolvedPage.Bounds.Right,
					Bottom = _resolvedPage.FullHeight - _resolvedPage.Bounds.Bottom
				};
			}
		}
		/// <summary>
		/// Gets the page column count.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return _resolvedPage.Body.ColumnCount;
			}
		}
		/// <summary>
		/// Gets the column bounds in page coordinates.
		/// </summary>
		public RectangleD[] ColumnBounds
		{
			// A new array is built on every call, with one entry per body column in column order.
			get
			{
				RectangleD[] res = new RectangleD[_resolvedPage.Body.ColumnCount];
				for (int i = 0; i < res.Length; i++ )
				{
					res[i] = _resolvedPage.Body[i].Bounds;
				}
				return res;
			}
		}
		/// <summary>
		/// Gets the page header bounds in page coordinates.
		/// </summary>
		public RectangleD PageHeaderBounds
		{
			get
			{
				return _resolvedPage.Header.Bounds;
			}
		}
		/// <summary>
		/// Gets the page footer bounds in page coordinates.
		/// </summary>
		public RectangleD PageFooterBounds
		{
			get
			{
				return _resolvedPage.Footer.Bounds;
			}
		}
		#endregion
	}
	#endregion
}
