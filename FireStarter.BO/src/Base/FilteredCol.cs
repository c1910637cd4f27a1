using System;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// Live view of a source collection holding only the items that pass the predicate. It tracks
    /// additions, removals and updates through the source's events.
    /// </summary>
    internal class FilteredCol<T, ParentType> : ViewableCol<T, ParentType> 
        where T : class, IViewableClass 
        where ParentType : class, IViewableClass
    {
        private string _description;
        private ViewableCol<T, ParentType> _collection;
        public Predicate<T> FilterPredicate { get; private set; }
        private readonly bool _isChildCollection = false;

        /// <summary>
        /// Constructor to initialise a new filtered collection where only the
        /// items in the supplied viewableCol that match the supplied filterPredicate
        /// </summary>
        public FilteredCol(ViewableCol<T, ParentType> viewableCol, Predicate<T> filterPredicate)
        {
            // The predicate is required here, so the null check in MatchesFilter can only matter
            // if FilterPredicate is changed after construction.
            if (filterPredicate == null) throw new ArgumentNullException("filterPredicate");
            _collection = viewableCol;
            _description = viewableCol.Description;
            FilterPredicate = filterPredicate;
            foreach (T viewableClass in _collection)
            {
                AddMonitoredItem(viewableClass);
            }
            // The handlers are attached after the initial scan, so no item is processed twice
            // during construction. The source holds them only weakly, so views made again and again
            // over a long-lived source do not stay alive on it.
            HookWeakly(_collection, this, (view, sender, e) => view.Collection_OnChildAdded(sender, e),
                (view, sender, e) => view.Collection_OnChildRemoved(sender, e),
                (view, sender, e) => view.Collection_OnChildUpdated(sender, e));
        }

        private void Collection_OnChildAdded(object sender, ChildrenEventArgs e)
        {
            T viewableClass = (T)e.ViewableClass;
            AddMonitoredItem(viewableClass);
        }

        /// <summary>
        /// An updated item is re-tested: it is added if it now matches and removed if it does not.
        /// Whether Add skips an item already present depends on ViewableCol.
        /// </summary>
        private void Collection_OnChildUpdated(object sender, ChildrenEventArgs e)
        {
            T viewableClass = (T)e.ViewableClass;
            bool matchingCriteria = MatchesFilter(viewableClass);
            if (matchingCriteria)
            {
                Add(viewableClass);
            }
            else
            {
                Remove(viewableClass);
            }
        }

        private void Collection_OnChildRemoved(object sender, ChildrenEventArgs e)
        {
            RemoveMonitoredItem((T)e.ViewableClass);
        }

        private void AddMonitoredItem(T viewableClass)
        {
            if (MatchesFilter(viewableClass))
            {
                Add(viewableClass);
            }
        }

        private void RemoveMonitoredItem(T viewableClass)
        {
            Remove(viewableClass);
        }

        private bool MatchesFilter(T viewableClass)
        {
            if (FilterPredicate == null) return true;
            return FilterPredicate(viewableClass);
        }

        public override bool IsChildCollection
        {
            get { return _isChildCollection; }
        }

        public override string Description
        {
            get { return _description; }
        }

        public override string Name
        {
            get { return "ViewableColCol"; }
        }
    }
}
