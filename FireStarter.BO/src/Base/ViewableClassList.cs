/*
 * A List<T> of viewable items that can keep itself ordered by each item's Description and raises
 * Added, Updated and Removed for changes made through it. Every item added gets update and delete
 * handlers: an update compares the description with the one cached for that item and moves the
 * item if its neighbours no longer fit, and a delete removes it from the list. _isSorted records
 * whether the list is known to be in order, so that an add can use a binary-search insert instead
 * of a full sort; Move clears it, and SortIfNeeded restores it.
 */
namespace FireStarter.BO.Base
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using FireStarter.BO.Generic;
#pragma warning disable 1591
    internal class ViewableClassList<T> : List<T>, IChildren where T : IViewableClass
    {

#pragma warning restore 1591
        /// <summary>
        /// _mustSort is the Sorted setting; _isSorted starts false and becomes true only after
        /// SortIfNeeded runs a full sort.
        /// </summary>
        private bool _mustSort = true;
        private bool _isSorted = false;
        /// <summary>
        /// Caches the description each item had when last seen, so UpdateItemPosition can tell
        /// whether it changed; Dictionary.Add throws ArgumentException for an item that is already
        /// a key.
        /// </summary>
        private Dictionary<T, string> _objectDescriptions = new Dictionary<T, string>();
        /// <summary>
        /// The handlers the items hold. They hold this list only weakly, so a view that nothing
        /// else holds can be collected; an item then unhooks them on its next event.
        /// </summary>
        private readonly EventHandler _itemUpdated, _itemDeleted;

#pragma warning disable 1591
        public ViewableClassList() : this(null) { }

        public ViewableClassList(ConvertibleCol<T> convertibleCol) : this(convertibleCol, true){}
        public ViewableClassList(ConvertibleCol<T> convertibleCol, bool mustSort)

#pragma warning restore 1591
        {
            // The handlers reach the list only through this weak reference, so subscribing them to
            // items does not keep the list alive.
            WeakReference<ViewableClassList<T>> list = new WeakReference<ViewableClassList<T>>(this);
            // Both variables are declared before either delegate is built, so each delegate can
            // pass both handlers to UnhookItem.
            EventHandler updated = null, deleted = null;
            updated = delegate(object sender, EventArgs e)
            {
                ViewableClassList<T> target = list.Target;
                if (target != null) target.Item_Updated(sender, e);
                else UnhookItem((IViewableClass)sender, updated, deleted);
            };
            deleted = delegate(object sender, EventArgs e)
            {
                ViewableClassList<T> target = list.Target;
                if (target != null) target.Item_Deleted(sender, e);
                else UnhookItem((IViewableClass)sender, updated, deleted);
            };
            _itemUpdated = updated;
            _itemDeleted = deleted;
            _mustSort = mustSort;
            // Loading runs after _itemUpdated and _itemDeleted are assigned, because AddItemToList
            // subscribes them to every loaded item.
            loadCollection(convertibleCol);
        }
        private static void UnhookItem(IViewableClass item, EventHandler updated, EventHandler deleted)
        {
            item.Updated -= updated;
            item.Deleted -= deleted;
        }

        /// <summary>
        /// Specifies whether to order the list or not
        /// </summary>
        public bool Sorted
        {
            get { return _mustSort; }
            set { _mustSort = value; }
        }
        /// <summary>
        /// Adds an item to the list
        /// </summary>
        /// <param name="viewableClass">The item being added</param>
        public new void Add(T viewableClass) 
        {
            // When the list is already sorted, AddItemToList inserts the item in order; otherwise
            // it appends it, and SortIfNeeded then sorts everything if Sorted is true.
            T addedObject = AddItemToList(viewableClass);
            SortIfNeeded();
            FireAdded(addedObject);
        }
        /// <summary>
        /// Removes an item from the list
        /// </summary>
        /// <param name="viewableClass">The item to be removed</param>
        /// <returns></returns>
        public new bool Remove(T viewableClass)
        {
            // Handlers, the cached description and the Removed event are dealt with only when the
            // item was actually in the list.
            bool returnValue = base.Remove(viewableClass);
            if (returnValue)
            {
                _objectDescriptions.Remove(viewableClass);
                viewableClass.Updated -= _itemUpdated;
                viewableClass.Deleted -= _itemDeleted;
                FireRemoved(viewableClass);

            }
            return returnValue;
        }
        /// <summary>
        /// Moves an item to the specified index
        /// </summary>
        /// <param name="viewableClass">The item to be moved</param>
        /// <param name="toIndex">The position of the index to be placed at</param>
        public void Move(T viewableClass, int toIndex)
        {
            // The item is removed first, so toIndex counts positions in the shortened list; an
            // index outside it appends the item, e.g. with three items and toIndex 5 it goes last.
            // When Sorted is true, SortIfNeeded sorts again, so the item ends up where its
            // description places it.
            base.Remove(viewableClass);
            if (toIndex >= 0 && toIndex < Count)
            {
                base.Insert(toIndex, viewableClass);
                _isSorted = false;
            }
            else
            {
                base.Add(viewableClass);
                _isSorted = false;
            }
            SortIfNeeded();
            FireUpdated(viewableClass);
        }
        private T AddItemToList(T viewableClass)
        {
            // Binary insertion is only valid while the list is known to be in order; otherwise the
            // item is appended.
            if (_isSorted)
            {
                SearchAndInsert(viewableClass);
            }
            else
            {
                base.Add(viewableClass);
            }
            _objectDescriptions.Add(viewableClass, viewableClass.Description);
            viewableClass.Updated += _itemUpdated;
            viewableClass.Deleted += _itemDeleted;
            return viewableClass;
        }

        private void loadCollection(ConvertibleCol<T> convertibleCol)
        {
            if (convertibleCol == null) return;
            // Clearing _isSorted makes every loaded item append, and SortIfNeeded then runs one
            // full sort at the end.
            _isSorted = false;
            foreach (T viewableClassBO in convertibleCol.ConvertedCol)
            {
                AddItemToList(viewableClassBO);
            }
            SortIfNeeded();
        }
        /// <summary>
        /// Returns a new collection that is a result of performing a shallow 
        /// copy of the objects that match the specified criteria
        /// </summary>
        /// <param name="match">The criteria to use</param>
        /// <returns></returns>
        public ViewableClassList<T> ShallowCopy(Predicate<T> match)
        {
            ViewableClassList<T> returnList = new ViewableClassList<T>();
            // Sorted is copied before any Add, so the first Add sorts the copy (if set) and later
            // adds use binary insertion; the copy subscribes its own handlers to each item.
            returnList.Sorted = _mustSort;
            foreach (T viewableClass in this)
            {
                if (match.Invoke(viewableClass))
                {
                    returnList.Add(viewableClass);
                }
            }
            return returnList;
        }
        private void SortIfNeeded()
        {
            if (_mustSort && !_isSorted)
            {
                base.Sort(CompareDescriptions);
                _isSorted = true;
            }
        }
        /// <summary>
        /// A null item or null description sorts before any string, because String.CompareTo(null)
        /// returns a positive value: "b" against null gives 1, null against "b" gives -1, and two
        /// nulls give 0.
        /// </summary>
        private static int CompareDescriptions<T0>(T0 x, T0 y) where T0 : FireStarter.BO.Generic.IViewableClass
        {
            string xString = null;
            string yString = null;
            if (x != null) { xString = x.Description; }
            if (y != null) { yString = y.Description; }
            if (xString != null)
            {
                return xString.CompareTo(yString);
            }
            else if (yString != null)
            {
                return -yString.CompareTo(xString);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Wraps a Comparison delegate as a Comparer, because List.BinarySearch needs an IComparer
        /// rather than a delegate.
        /// </summary>
        private class ComparerMethod<T1> : Comparer<T1>
        {
            private Comparison<T1> _comparisonMethod;
            public ComparerMethod(Comparison<T1> comparisonMethod)
            {
                _comparisonMethod = comparisonMethod;
            }
            public override int Compare(T1 x, T1 y)
            {
                return _comparisonMethod(x, y);
            }
        }
        private class ViewableClassComparer : ComparerMethod<T>
        {
            public ViewableClassComparer() : base(CompareDescriptions) { }
        }
        private void SearchAndInsert(T viewableClass)
        {
            // BinarySearch returns the index of an equal element, or the complement of the index
            // of the next larger one. For descriptions ["a","c"], inserting "b" returns ~1, so it
            // goes at index 1; an equal description is inserted before the match it found.
            int index = base.BinarySearch(viewableClass, new ViewableClassComparer());
            if (index < 0)
            {
                base.Insert(~index, viewableClass);
            }
            else
            {
                base.Insert(index, viewableClass);
            }
        }
        /// <summary>
        /// Removes all objects from this collection
        /// </summary>
        public void RemoveAll()
        {
            // The loop iterates over a copy because each Remove changes this list while it is
            // being walked.
            T[] copy = this.ToArray();
            foreach (T viewableClassBO in copy)
            {
                this.Remove(viewableClassBO);
            }
        }
        private void Item_Updated(object sender, EventArgs e)
        {
            if (sender is T)
            {
                T viewableClass = (T)sender;
                // Updates from items not held by this list are ignored.
                if (!_objectDescriptions.ContainsKey(viewableClass)) return;
                UpdateItemPosition(viewableClass);
                FireUpdated(viewableClass);
            }

        }
        void UpdateItemPosition(T viewableClass)
        {
            // If the description is unchanged nothing moves, but Item_Updated still raises
            // Updated.
            string oldDesc = _objectDescriptions[viewableClass];
            string newDesc = viewableClass.Description;
            if (oldDesc == newDesc) return;
            _objectDescriptions[viewableClass] = newDesc;
            if (_mustSort)
            {
                if (_isSorted)
                {
                    // Only the neighbours need checking, since the rest of the list is still in
                    // order; an out-of-place item is pulled out and reinserted by binary search.
                    if (IsOutOfPosition(viewableClass))
                    {
                        base.Remove(viewableClass);
                        SearchAndInsert(viewableClass);
                    }
                }
                else
                {
                    // A list that is not yet in order gets a full sort instead.
                    SortIfNeeded();
                }
            }
        }
        private bool IsOutOfPosition(T viewableClass)
        {
            bool inPosition = true;
            // The first item has no left neighbour and the last no right one, so each is checked
            // on one side only.
            int index = base.IndexOf(viewableClass);
            if (index > 0)
            {
                if (CompareDescriptions(base[index - 1], viewableClass) > 0)
                {
                    inPosition = false;
                }
            }
            if (index < Count - 1)
            {
                if (CompareDescriptions(base[index + 1], viewableClass) < 0)
                {
                    inPosition = false;
                }
            }
            return !inPosition;
        }
        private void Item_Deleted(object sender, EventArgs e)
        {
            if (sender is T)
            {
                T viewableClass = (T)sender;
                // Going through Remove unhooks the handlers, drops the cached description and
                // raises Removed.
                this.Remove(viewableClass);
            }
        }

        #region Events

        /// <summary>
        /// Handles the event of an item being added
        /// </summary>
        public event EventHandler<ChildrenEventArgs> Added;
        /// <summary>
        /// Handles the event of an item being updated
        /// </summary>
        public event EventHandler<ChildrenEventArgs> Updated;
        /// <summary>
        /// Handles the event of an item being removed
        /// </summary>
        public event EventHandler<ChildrenEventArgs> Removed;

        private void FireAdded(T viewableClass)
        {
            // Each event is raised only when it has subscribers.
            if (Added != null)
            {
                Added(this, new ChildrenEventArgs(viewableClass));
            }
        }
        private void FireUpdated(T viewableClass)
        {
            if (Updated != null)
            {
                Updated(this, new ChildrenEventArgs(viewableClass));
            }
        }
        private void FireRemoved(T viewableClass)
        {
            if (Removed != null)
            {
                Removed(this, new ChildrenEventArgs(viewableClass));
            }
        }

        /// <summary>
        /// The interface members cast to T, so an item of another type throws InvalidCastException.
        /// </summary>
        void IChildren.Add(IViewableClass viewableClass)
        {
            this.Add((T)viewableClass);
        }

        bool IChildren.Remove(IViewableClass viewableClass)
        {
            return this.Remove((T)viewableClass);
        }

        public void Move(IViewableClass viewableClass, int toIndex)
        {
            Move((T)viewableClass, toIndex);
        }

        /// <summary>
        /// Through IChildren the indexer is read-only.
        /// </summary>
        IViewableClass IChildren.this[int index]
        {
            get
            {
                return base[index];
            }
        }

        #endregion Events

    }
#pragma warning restore 1591
}
