/*
 * Holds per-table layout state and split helpers. TableResolvedInfo extends the fragment's
 * resolved dimensions with table-only status bits in the same flag word, per-row and per-column
 * gridline exceptions, header/footer title info and stretched row/column sizes. TableSplitParams
 * records where a split falls inside a table. VectorSplitBehaviorObject names one row or column by
 * ordinal and finds its rectangle within a rendered table fragment.
 */
using System;
using System.Collections;
using System.ComponentModel;
using C1.FenleVel.Localization;
using System.Collections.Generic;

namespace C1.FenleVel
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TitleResolvedInfo
	{
		public TableVectorGroup Group;
		public ArrayList Objects;
		public int[] Ordinals;
		public double[] Sizes;
		public bool IsAtEdge;
		public double Size;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TableResolvedInfo : FragmentResolvedInfo
	{
		/// <summary>
		/// These bits start at 30, above the bits the base class uses (0 through 29). They use long
		/// literals so that bits 32 to 35 fit in the 64-bit flag word read by GetFlag and SetFlag.
		/// </summary>
		internal const long c_flgVertHeadersResolved = 1L << 30;
		internal const long c_flgHorzHeadersResolved = 1L << 31;
		internal const long c_flgGridLinesResolved = 1L << 32;
		internal const long c_flgVectorsResolving = 1L << 33;
		internal const long c_flgColsResolved = 1L << 34;
		internal const long c_flgRowsResolved = 1L << 35;

		public List<int> RepeatGridLinesCols;
		public List<int> RepeatGridLinesRows;

		public TitleResolvedInfo VertPageHeader;
		public TitleResolvedInfo VertPageFooter;
		public TitleResolvedInfo HorzPageHeader;
		public TitleResolvedInfo HorzPageFooter;
		public TitleResolvedInfo HorzColumnHeader;
		public TitleResolvedInfo HorzColumnFooter;
		public StretchedVectorCollection StretchedCols;
		public StretchedVectorCollection StretchedRows;

		public TableResolvedInfo(IResolvedInfoOwner owner) : base(owner)
		{
		}

		/// <summary>
		/// The list holds the rows that differ from the table-wide setting. If the table setting is
		/// true and row 3 is in the list, the method gives true == false, which is false. If the
		/// list is null or lacks the row, the table setting is returned unchanged.
		/// </summary>
		public bool RowContainsCellsWithRepeatedGridLines(bool tableRepeatGridLinesHorz, int row)
		{
			return tableRepeatGridLinesHorz == (RepeatGridLinesRows == null || !RepeatGridLinesRows.Contains(row));
		}

		public bool ColContainsCellsWithRepeatedGridLines(bool tableRepeatGridLinesVert, int col)
		{
			return tableRepeatGridLinesVert == (RepeatGridLinesCols == null || !RepeatGridLinesCols.Contains(col));
		}

		public bool VertHeadersResolved
		{
			get { return GetFlag(c_flgVertHeadersResolved); }
			set { SetFlag(c_flgVertHeadersResolved, value); }
		}

		public bool HorzHeadersResolved
		{
			get { return GetFlag(c_flgHorzHeadersResolved); }
			set { SetFlag(c_flgHorzHeadersResolved, value); }
		}

		public bool ColsResolved
		{
			get { return GetFlag(c_flgColsResolved); }
			set { SetFlag(c_flgColsResolved, value); }
		}

		public bool RowsResolved
		{
			get { return GetFlag(c_flgRowsResolved); }
			set { SetFlag(c_flgRowsResolved, value); }
		}

		public bool GridLinesResolved
		{
			get { return GetFlag(c_flgGridLinesResolved); }
			set { SetFlag(c_flgGridLinesResolved, value); }
		}

		public bool VectorsResolving
		{
			get { return GetFlag(c_flgVectorsResolving); }
			set { SetFlag(c_flgVectorsResolving, value); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class StretchedVector
		{
			public int Ordinal;
			public double NormalSize;
			public double StretchedSize;
			public bool Resizable;

			public StretchedVector(int number, double normalSize, bool resizable)
			{
				Ordinal = number;
				NormalSize = normalSize;
				// The stretched size starts equal to the normal size, so a vector that is never
				// stretched reports its normal size.
				StretchedSize = normalSize;
				Resizable = resizable;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class StretchedVectorCollection : List<StretchedVector>
		{
			/// <summary>
			/// This is a linear scan that returns the first entry with a matching ordinal, or null
			/// when none matches.
			/// </summary>
			public StretchedVector Find(int colNumber)
			{
				foreach (StretchedVector sc in this)
					if (sc.Ordinal == colNumber)
						return sc;
				return null;
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TableSplitParams : SplitParams
	{
		public enum SplitPosAreaEnum
		{
			BeforeHeader,
			BetweenHeaderFooter,
			AfterFooter,
		}

		public bool ColHasRepeatedGridLines;
		public bool RowHasRepeatedGridLines;

		public int SplitVectorIndex;
		public double SplitPosWithinVector;
		public TitleResolvedInfo Header;
		public TitleResolvedInfo Footer;
		public SplitPosAreaEnum SplitPosArea;

		public override void AssignFrom(SplitParams source)
		{
			base.AssignFrom(source);
			var tableSource = source as TableSplitParams;
			// When the source is a plain SplitParams, only the base fields are copied, and the
			// table fields keep their current values. Header and Footer are copied as references,
			// so both objects then share the same TitleResolvedInfo.
			if (tableSource != null)
			{
				SplitVectorIndex = tableSource.SplitVectorIndex;
				SplitPosWithinVector = tableSource.SplitPosWithinVector;
				Header = tableSource.Header;
				Footer = tableSource.Footer;
				ColHasRepeatedGridLines = tableSource.ColHasRepeatedGridLines;
				RowHasRepeatedGridLines = tableSource.RowHasRepeatedGridLines;
				SplitPosArea = tableSource.SplitPosArea;
			}
		}

		public double HeaderSize
		{
			get
			{
				// A missing header counts as zero size, so callers can add HeaderSize without a
				// null check.
				return Header != null ? Header.Size : 0;
			}
		}

		public double FooterSize
		{
			get
			{
				return Footer != null ? Footer.Size : 0;
			}
		}
	}

	internal class VectorSplitBehaviorObject : ISplitBehaviorObject
	{
		int _ordinal;
		TableVectorCollection _vectors;

		public VectorSplitBehaviorObject(int ordinal, TableVectorCollection vectors)
		{
			_ordinal = ordinal;
			_vectors = vectors;
		}

		#region Equals/GetHashCode

		/// <summary>
		/// Two objects are equal when they refer to the same collection instance and the same
		/// ordinal. GetHashCode combines the same two values, so it stays consistent with this.
		/// </summary>
		public override bool Equals(Object obj)
		{
			VectorSplitBehaviorObject other = obj as VectorSplitBehaviorObject;
			if (other == null)
				return base.Equals(obj);

			return
				_vectors == other._vectors &&
				_ordinal == other._ordinal;
		}

		public override int GetHashCode()
		{
			return _vectors.GetHashCode() ^ _ordinal;
		}

		#endregion

		#region ISplitBehaviorObject Members

		RenderObject ISplitBehaviorObject.RenderObject
		{
			get { return _vectors.Owner; }
		}

		RectangleD ISplitBehaviorObject.GetPageBounds(RenderFragment rf)
		{
			RenderTableFragment renfFragment = rf as RenderTableFragment;
			RectangleD result = rf.BoundsOnPage;
			// The collection reference decides the direction: a match with the fragment's Rows
			// measures along Y; anything else is measured as columns along X.
			if (_vectors == renfFragment.Rows)
			{
				result.Height = 0;
				int i = 0;
				// The loop adds the sizes of the rows placed before the target. With sizes 10, 20,
				// 30 for ordinals 4, 5, 6 and target 6, Y moves down by 30 and Height becomes 30.
				for (; i < renfFragment.RowsSizes.Length && renfFragment.RowsOrdinals[i] != _ordinal; ++i)
					result.Y += renfFragment.RowsSizes[i];
				// If the ordinal is not in this fragment, Height stays 0, but Y has already moved
				// down by the sum of all the row sizes.
				if (i < renfFragment.RowsSizes.Length)
					result.Height = renfFragment.RowsSizes[i];
			}
			else
			{
				result.Width = 0;
				int i = 0;
				for (; i < renfFragment.ColsSizes.Length && renfFragment.ColsOrdinals[i] != _ordinal; ++i)
					result.X += renfFragment.ColsSizes[i];
				if (i < renfFragment.ColsSizes.Length)
					result.Width = renfFragment.ColsSizes[i];
			}
			return result;
		}

		#endregion
	}
}
