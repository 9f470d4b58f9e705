/*
 * Holds the cell groups of one RenderTable and keeps them in step with it. The insert, replace and
 * remove hooks set or clear each group's link back to this collection. Insert and Delete shift,
 * widen or trim group ranges when table columns and rows are added or removed. Style lookup for a
 * cell walks the groups in list order and returns the first non-null value, and the groups' Style
 * and CellStyle are searched by separate methods. Rectangle X and Width stand for columns, Y and
 * Height for rows.
 */
#region Using directives

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;

using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;

#endregion

namespace C1.FenleVel
{
    /// <summary>
    /// Represents the collection of <see cref="UserCellGroup"/> objects.
    /// </summary>
    [C1ClassSerialization(true)]
    public class UserCellGroupCollection : CollectionBase
    {
        /// <summary>
        /// Set only by the constructor that takes an owner; after the parameterless constructor it
        /// stays null, so Owner returns null.
        /// </summary>
        private RenderTable _owner;

        internal UserCellGroupCollection()
        {
        }

        internal UserCellGroupCollection(
            RenderTable owner)
        {
            _owner = owner;
        }

        #region ** overrides

        /// <summary>
        /// Clears the removed group's link back to this collection.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnRemoveComplete(
            int index, object value)
        {
            ((UserCellGroup)value).OwnerInt = null;
            base.OnRemoveComplete(index, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnSetComplete(
            int index, object oldValue, object newValue)
        {
            // The replaced group is detached and the new one is linked to this collection.
            base.OnSetComplete(index, oldValue, newValue);
            ((UserCellGroup)oldValue).OwnerInt = null;
            ((UserCellGroup)newValue).OwnerInt = this;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnInsertComplete(
            int index, object value)
        {
            ((UserCellGroup)value).OwnerInt = this;
            base.OnInsert(index, value);
        }
        #endregion ** overrides

        //----------------------------------------------------------
        #region ** internal methods

        internal void Delete(int col, int colCount, int row, int rowCount)
        {
            // Exclusive end column and end row of the deleted block, for example col 2 and
            // colCount 3 give right 5.
            int right = col + colCount;
            int bottom = row + rowCount;
            // iterate in groups
            for ( int i = 0; i < Count; )
            {
                UserCellGroup group = this[i];
                // count new groups which will be formed (1 group may turn into maximum 4)
                int count = 0;
                for ( int j = 0; j < group.Ranges.Length; j++ )
                {
                    // A range counts as surviving only if it reaches outside the deleted column
                    // span and also outside the deleted row span.
                    if (group.Ranges[j].Left < col || group.Ranges[j].Right > right)
                        if (group.Ranges[j].Top < row || group.Ranges[j].Bottom > bottom)
                            count++;
                }
                // delete if no new groups
                if ( count == 0 )
                {
                    // InnerList.RemoveAt bypasses CollectionBase's remove hooks. The index i is
                    // not advanced, because the next group moves into slot i.
                    InnerList.RemoveAt(i);
                    continue;
                }
                Rectangle[] ranges = new Rectangle[count];
                // Utils.CutPartOfRect trims each copied range in place. i2 moves on only when it
                // returns true, so a rejected range is overwritten by the next one, and copying
                // stops once the array sized by count is full.
                for ( int j = 0, i2 = 0; j < group.Ranges.Length && i2 < ranges.Length; j++ )
                {
                    ranges[i2] = group.Ranges[j];
                    if (Utils.CutPartOfRect(ref ranges[i2], col, colCount, row, rowCount))
                        i2++;
                }
                group.RangesInt = ranges;
                i++;
            }
        }

        internal void Insert(int col, int colCount, int row, int rowCount)
        {
            // Ranges returns the group's own array, and array elements are variables, so the
            // updates below change the stored rectangles in place.
            foreach ( UserCellGroup group in InnerList )
            {
                for ( int i = 0; i < group.Ranges.Length; i++ )
                {
                    // Ranges wholly left of col are untouched, a range straddling col grows, and a
                    // range starting at or after col moves. For example, with col 3 and colCount
                    // 2, X=1,W=4 becomes W=6 and X=3 becomes X=5.
                    if ( group.Ranges[i].Right > col )
                        if ( group.Ranges[i].Left < col )
                            group.Ranges[i].Width += colCount;
                        else
                            group.Ranges[i].X += colCount;

                    if ( group.Ranges[i].Bottom > row )
                        if ( group.Ranges[i].Top < row )
                            group.Ranges[i].Height += rowCount;
                        else
                            group.Ranges[i].Y += rowCount;
                }
            }
        }
        #endregion ** internal methods

        //----------------------------------------------------------
        #region ** public methods

        internal object GetPropValueNoDefTable(int row, int col, int propKey, IScriptContext context)
        {
            // Only groups whose Style already exists are consulted, because HasStyle does not
            // create one the way the Style getter does. Earlier groups win over later ones.
            foreach ( UserCellGroup group in InnerList )
            {
                if ( group.HasStyle && group.ContainsCell(row, col) )
                {
                    object value = group.Style.GetPropValueNoDefTable(propKey, context);
                    if (value != null )
                        return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match scan as above, but against each group's CellStyle.
        /// </summary>
        internal object GetPropValueNoDefTableFromCellStyle(int row, int col, int propKey, IScriptContext context)
        {
            foreach (UserCellGroup group in InnerList)
            {
                if (group.HasCellStyle && group.ContainsCell(row, col))
                {
                    object value = group.CellStyle.GetPropValueNoDefTable(propKey, context);
                    if (value != null)
                        return value;
                }
            }
            return null;
        }

        //---------------------------------------------------------
        public void AssignFrom(UserCellGroupCollection source)
        {
            Clear();
            foreach (UserCellGroup g in source)
            {
                // The Rectangle[] constructor clones the array, so the copy does not share ranges
                // with the source group.
                UserCellGroup g2 = new UserCellGroup(g.Ranges);
                g2.AssignFrom(g);
                Add(g2);
            }
        }

        /// <summary>
        /// Adds a <see cref="UserCellGroup"/> to the end of collection.
        /// </summary>
        /// <param name="cellGroup"><see cref="UserCellGroup"/> to be added.</param>
        /// <returns>Index where the user cell group has been added.</returns>
        public int Add(UserCellGroup cellGroup)
        {
            int index = Count;
            // Runs the CollectionBase hooks by hand around the raw InnerList add, so the new group
            // gets its owner set.
            OnInsert(index, cellGroup);
            InnerList.Add(cellGroup);
            OnInsertComplete(index, cellGroup);
            return index;
        }

        /// <summary>
        /// Finds groups which are located in the given cell.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="col">Column index.</param>
        /// <returns>Array list of <see cref="UserCellGroup"/> objects.</returns>
        public ArrayList FindGroupsAtPos(int row, int col)
        {
            // Returns null both for an empty collection and when no group contains the cell, never
            // an empty list.
            if (InnerList.Count == 0)
                return null;
            ArrayList list = new ArrayList();
            foreach (UserCellGroup g in InnerList)
            {
                if (g.ContainsCell(row, col))
                    list.Add(g);
            }
            if ( list.Count > 0 )
                return list;
            return null;
        }

        public Size GetRightBottomBounds()
        {
            // Width is the largest range Right (X+Width), which is a column count, and Height is
            // the largest Bottom. For example, X=2,W=3 gives 5. The result stays (0,0) when there
            // are no ranges.
            Size size = new Size(0,0);
            foreach (UserCellGroup g in InnerList)
            {
                for ( int i = 0; i < g.Ranges.Length; i++ )
                {
                    size.Width = Math.Max(size.Width, g.Ranges[i].Right);
                    size.Height = Math.Max(size.Height, g.Ranges[i].Bottom);
                }
            }
            return size;
        }
        #endregion ** public methods

        //---------------------------------------------------------
        #region ** public properties

        /// <summary>
        /// Gets the owner <see cref="RenderTable"/> .
        /// </summary>
        public RenderTable Owner
        {
            get {return _owner;}
        }

		/// <summary>
		/// Gets the <see cref="UserCellGroup"/> at the specified index
		/// in the UserCellGroupCollection.
		/// </summary>
		public UserCellGroup this[int index]
		{
			get {return (UserCellGroup)InnerList[index];}
		}

        #endregion ** public properties
    }
}
