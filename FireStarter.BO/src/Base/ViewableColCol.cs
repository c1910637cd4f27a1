using System.Collections.Generic;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// One view over the items of several collections, less the excluded items. It follows the
    /// collections' adds and removes, and owns none of the items.
    /// </summary>
    internal class ViewableColCol<T, TParent> : ViewableCol<T, TParent>
        where T : class, IViewableClass
        where TParent : class, IViewableClass
    {
        private readonly string _description;
        private readonly List<T> _excludedItems = new List<T>();
        /// <summary>
        /// Holds the collections, which hold this view only weakly.
        /// </summary>
        private readonly List<ViewableCol<T, TParent>> _collections = new List<ViewableCol<T, TParent>>();

        public ViewableColCol(string description)
        {
            _description = description;
        }

        public void AddCollection(ViewableCol<T, TParent> col)
        {
            foreach (T item in col) AddIncludedItem(item);
            _collections.Add(col);
            HookWeakly(col, this, (view, sender, e) => view.AddIncludedItem((T)e.ViewableClass),
                (view, sender, e) => view.Remove((T)e.ViewableClass), null);
        }

        public void AddExcludedItem(T item)
        {
            _excludedItems.Add(item);
            Remove(item);
        }

        private void AddIncludedItem(T item)
        {
            if (!_excludedItems.Contains(item)) Add(item);
        }

        public override string Description
        {
            get { return _description; }
        }

        public override bool IsChildCollection
        {
            get { return false; }
        }

        public override string Name
        {
            get { return "ViewableColCol"; }
        }
    }
}
