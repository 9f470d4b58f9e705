/*
 * Keeps objects in ascending IComparable order inside a private List<object> and locates them by
 * binary search in FindObjectIndex. Add inserts at the searched position and rejects an equal
 * item, while Remove and IndexOf reuse the same search. AddWhenDeserialize appends with no check,
 * for callers whose items are already sorted. Through IList, positional Insert and the indexer
 * setter only raise an assertion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Util
{
    /// <summary>
    /// A list kept in ascending order; items are located by binary search.
    /// </summary>
    public class FastList : System.Collections.IList
    {
        private List<object> _list = new List<object>();
        #region Methods

        #region Utilities

        /// <summary>
        /// 二分查找数据元素，在没找到的情况下返回应插入位置的索引
        /// </summary>
        /// <param name="obj">数据元素</param>
        /// <param name="index">若已找到，返回索引；否则返回应插入位置的索引</param>
        /// <returns>已找到指定元素则返回 True，否则返回 False</returns>
        protected bool FindObjectIndex(object obj, out int index)
        {
            if (_list.Count == 0)
            {
                index = 0;
                return false;
            }

            int iLow = 0;
            int iHigh = _list.Count - 1;
            do
            {
                // Example: for the list [10,20,30] and obj 25, index 1 holds 20 < 25, so iLow
                // becomes 2; index 2 holds 30 > 25, so iHigh becomes 1; the loop ends and index =
                // iLow = 2, the slot just before 30.
                index = ((iHigh - iLow) / 2) + iLow;
                // Every stored item must implement IComparable, and the list must already be
                // sorted for the search to be valid.
                int cmp = ((IComparable)_list[index]).CompareTo(obj);
                if (cmp == 0)
                    return true;
                else if (cmp < 0) //list[index] < obj -->
                    iLow = index + 1;
                else
                    iHigh = index - 1;
            }
            while (iLow <= iHigh);
            index = iLow;
            return false;
        }
        #endregion


        protected int Add(IComparable obj)
        {
            int index;
            if (FindObjectIndex(obj, out index))
                throw new Exception("Same object already exists.");
            this.Insert(index, obj);
            return index;
        }

        /// <summary>
        /// 从列表中搜索特定数据元素并从列表中移除第一个匹配项
        /// </summary>
        /// <param name="obj">要移除的数据</param>
        protected void Remove(object obj)
        {
            int index;
            // Does nothing when no item compares equal.
            if (FindObjectIndex(obj, out index))
                this.RemoveAt(index);
        }

        /// <summary>
        /// Virtual so that subclasses see every insertion; Add goes through this method rather than
        /// through _list directly.
        /// </summary>
        protected virtual void Insert(int index, object obj)
        {
            _list.Insert(index, obj);
        }

        /// <summary>
        /// 移除列表指定索引位置的子项
        /// </summary>
        /// <param name="index">要移除的子项的索引</param>
        protected virtual void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }
        #endregion

        #region Properties
        protected List<object> InnerList
        {
            get { return _list; }
        }

        /// <summary>
        /// A optimized method for page objects deserializing, add fragment to page
        /// Just add, don't check nor sort since it's already sorted
        /// 为反序列化页中对象进行优化的方法，主要用于将已反序列化并正确排序的Fragment加入到页中去; 这里不需要进行排序
        /// </summary>
        /// <param name="item"></param>
        internal void AddWhenDeserialize(object item)
        {
            // No sort or duplicate check is done here, so items appended out of order leave the
            // list unsuitable for FindObjectIndex's binary search.
            InnerList.Add(item);
        }

        public virtual void Clear()
        {
            _list.Clear();
        }
        /// <summary>
        /// 返回列表中的数据所在的索引
        /// </summary>
        /// <param name="obj">数据元素</param>
        /// <returns>数据元素的索引，如果未找到，则为 -1</returns>
        public int IndexOf(object obj)
        {
            int index;
            if (FindObjectIndex(obj, out index))
                return index;
            return -1;
        }
        #endregion
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // The target must be an object[] array; the cast throws for any other array type.
            _list.CopyTo((object[])array, index);
        }
        int System.Collections.ICollection.Count { get { return _list.Count; } }
        bool System.Collections.ICollection.IsSynchronized { get { return ((System.Collections.ICollection)_list).IsSynchronized; } }
        object System.Collections.ICollection.SyncRoot { get { return ((System.Collections.ICollection)_list).SyncRoot; } }

        int System.Collections.IList.Add(object value)
        {
            // Non-IComparable values fail at this cast; the return value is the sorted position,
            // not the end of the list.
            return this.Add((System.IComparable)value);
        }

        void System.Collections.IList.Clear()
        {
            this.Clear();
        }

        bool System.Collections.IList.Contains(object value)
        {
            // This uses List's linear Equals search rather than the binary search, so it can
            // disagree with IndexOf when Equals and CompareTo disagree.
            return _list.Contains(value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return this.IndexOf(value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            // Positional insertion would break the sort order, so this only asserts and inserts
            // nothing.
            Misc.Assert(false, Strings.Assert_FastList_Insert);//this means user(inside) uses wrong method, so we add visible flag in program for developers
        }

        bool System.Collections.IList.IsFixedSize { get { return false; } }
        bool System.Collections.IList.IsReadOnly { get { return false; } }

        void System.Collections.IList.Remove(object value)
        {
            this.Remove(value);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        object System.Collections.IList.this[int index]
        {
            get { return _list[index]; }
            set 
            {
                Misc.Assert(false, Strings.Assert_FastList_Set);
            }
        }
    }
}
