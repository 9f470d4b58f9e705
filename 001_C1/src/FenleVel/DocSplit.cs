/*
 * Records the points where render fragments may be split, and finds those points by position. Each
 * Split stores an offset inside its owner fragment, the same offset in the coordinates of the
 * topmost ancestor, and the PageActions to run there. SplitCollection fills in the ancestor value
 * for vertical or horizontal splits and binary-searches on it. The list must therefore be sorted
 * ascending by PositionInTopParent before FindSplitByPositionInTopParent is called.
 */
using System;
using System.Collections.Generic;

namespace C1.FenleVel
{
    #region internal class Split

    internal class Split
    {
        #region Fields

        private RenderFragment _owner;
        private double _position;
        private double _positionInTopParent;
        private PageActions _pageActions;

        #endregion

        #region Construction
        /// <summary>
        /// Leaves every field unset, including PageActions. Only Clone uses it, and fills the
        /// fields at once through AssignFrom.
        /// </summary>
        private Split()
        {
        }

        public Split(RenderFragment owner, double position, double positionInTopParent)
            : this()
        {
            _owner = owner;
            _position = position;
            _positionInTopParent = positionInTopParent;
            _pageActions = new PageActions();
        }

        public Split Clone()
        {
            Split res = new Split();
            res.AssignFrom(this);
            return res;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies the fields one by one. PageActions is a list object, so the copy and the source
        /// share the same list, and an action added through either shows up in both.
        /// </summary>
        public void AssignFrom(Split source)
        {
            _owner = source._owner;
            _position = source._position;
            _positionInTopParent = source._positionInTopParent;

            _pageActions = source._pageActions;
        }

        #endregion

        #region Public Properties
        public RenderFragment Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public double Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public double PositionInTopParent
        {
            get { return _positionInTopParent; }
            set { _positionInTopParent = value; }
        }

        public PageActions PageActions
        {
            get { return _pageActions; }
            set { _pageActions = value; }
        }
        #endregion
    }

    #endregion

    #region internal class SplitCollection

    internal class SplitCollection : List<Split>
    {
        #region Public Methods

        /// <summary>
        /// Starts from Position plus the owner's InnerTop; each step up adds the current fragment's
        /// Bounds.Top and then the parent's InnerTop. Example: Position 10, owner InnerTop 2 and
        /// Bounds.Top 30, parent InnerTop 5 with no grandparent gives 47. The top ancestor's own
        /// Bounds.Top is never added.
        /// </summary>
        public void UpdatePositionInTopParentVert()
        {
            foreach (Split split in this)
            {

                RenderFragment owner = split.Owner;
                split.PositionInTopParent = split.Position + owner.InnerTop;
                while (owner.Parent != null)
                {
                    split.PositionInTopParent += owner.Bounds.Top;
                    owner = owner.Parent;
                    split.PositionInTopParent += owner.InnerTop;
                }
            }
        }

        /// <summary>
        /// Same walk as the vertical version, using InnerLeft and Bounds.Left.
        /// </summary>
        public void UpdatePositionInTopParentHorz()
        {
            foreach (Split split in this)
            {
                RenderFragment owner = split.Owner;
                split.PositionInTopParent = split.Position + owner.InnerLeft;
                while (owner.Parent != null)
                {
                    split.PositionInTopParent += owner.Bounds.Left;
                    owner = owner.Parent;
                    split.PositionInTopParent += owner.InnerLeft;
                }
            }
        }

        /// <summary>
        /// Binary search using FC's tolerant equality; on a miss, index is the insertion point that
        /// keeps the order. For positions 10, 20, 30 and a query of 25, the probes hit 20 and then
        /// 30, ending with index 2 and false. An empty list gives index 0 and false.
        /// </summary>
        public bool FindSplitByPositionInTopParent(Utils.FC FC, double positionInTopParent, out int index)
        {
            if (Count == 0)
            {
                index = 0;
                return false;
            }

            int first = 0;
            int last = Count - 1;

            do
            {
                index = (last - first) / 2 + first;
                if (FC.EQ(this[index].PositionInTopParent, positionInTopParent))
                {
                    return true;
                }

                if (Math.Sign(this[index].PositionInTopParent - positionInTopParent) < 0)
                {
                    first = index + 1;
                }
                else
                {
                    last = index - 1;
                }
            } while (first <= last);

            index = first;
            return false;
        }

        /// <summary>
        /// Each split is cloned, but as in AssignFrom, the PageActions lists stay shared with the
        /// originals.
        /// </summary>
        public SplitCollection Clone()
        {
            SplitCollection res = new SplitCollection();

            foreach (Split split in this)
            {
                res.Add(split.Clone());
            }

            return res;
        }
        #endregion
    }

    #endregion
}
