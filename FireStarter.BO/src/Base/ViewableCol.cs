using System;
using System.Collections;
using System.Collections.Generic;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// A collection of viewable objects kept in Description order. A child collection makes its
    /// owner (its own Parent) the parent of each item; any other collection is only a view.
    /// </summary>
    internal abstract class ViewableCol<T, TParent> : IViewableCol, IEnumerable<T>
        where T : class, IViewableClass
        where TParent : class, IViewableClass
    {
        private readonly ViewableClassList<T> _list;
        private IViewableClass _parent;
        private bool _initialised;
        private bool _isDirty;

        protected ViewableCol() : this(null)
        {
        }

        /// <summary>
        /// Starts with the given items, each converted to a T where it is not one.
        /// </summary>
        protected ViewableCol(IEnumerable items) : this(items, true)
        {
        }

        protected ViewableCol(IEnumerable items, bool mustSort)
        {
            _list = new ViewableClassList<T>(new ConvertibleCol<T>(items), mustSort);
            _list.Added += delegate(object sender, ChildrenEventArgs e) { _isDirty = true; Fire(ChildAdded, e); };
            _list.Removed += delegate(object sender, ChildrenEventArgs e) { _isDirty = true; Fire(ChildRemoved, e); };
            _list.Updated += delegate(object sender, ChildrenEventArgs e) { Fire(ChildUpdated, e); };
        }

        public abstract string Description { get; }

        public abstract bool IsChildCollection { get; }

        public abstract string Name { get; }

        public event EventHandler<ChildrenEventArgs> ChildAdded;

        public event EventHandler<ChildrenEventArgs> ChildRemoved;

        public event EventHandler<ChildrenEventArgs> ChildUpdated;

        private void Fire(EventHandler<ChildrenEventArgs> handler, ChildrenEventArgs e)
        {
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Hooks a view to a source's events through a weak reference, so the source does not keep
        /// alive a view that nothing else holds; once the view is collected, the source's next event
        /// unhooks them. An event with a null handler is not hooked.
        /// </summary>
        protected static void HookWeakly<TView>(ViewableCol<T, TParent> source, TView view,
            Action<TView, object, ChildrenEventArgs> childAdded, Action<TView, object, ChildrenEventArgs> childRemoved,
            Action<TView, object, ChildrenEventArgs> childUpdated) where TView : class
        {
            WeakReference<TView> weakView = new WeakReference<TView>(view);
            EventHandler<ChildrenEventArgs> added = null, removed = null, updated = null;
            Action<Action<TView, object, ChildrenEventArgs>, object, ChildrenEventArgs> relay = delegate(
                Action<TView, object, ChildrenEventArgs> handler, object sender, ChildrenEventArgs e)
            {
                TView target = weakView.Target;
                if (target == null)
                {
                    source.ChildAdded -= added;
                    source.ChildRemoved -= removed;
                    source.ChildUpdated -= updated;
                }
                else handler(target, sender, e);
            };
            added = delegate(object sender, ChildrenEventArgs e) { relay(childAdded, sender, e); };
            removed = delegate(object sender, ChildrenEventArgs e) { relay(childRemoved, sender, e); };
            updated = delegate(object sender, ChildrenEventArgs e) { relay(childUpdated, sender, e); };
            if (childAdded != null) source.ChildAdded += added;
            if (childRemoved != null) source.ChildRemoved += removed;
            if (childUpdated != null) source.ChildUpdated += updated;
        }

        public IViewableClass Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                if (!IsChildCollection) return;
                foreach (T item in _list.ToArray()) item.Parent = value;
            }
        }

        /// <summary>
        /// An item already held is not added again.
        /// </summary>
        public void Add(T item)
        {
            if (_list.Contains(item)) return;
            if (IsChildCollection && _parent != null) item.Parent = _parent;
            if (_initialised && !item.IsInitialised) item.Initialise();
            _list.Add(item);
        }

        public bool Remove(T item)
        {
            return _list.Remove(item);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public T this[int index]
        {
            get { return _list[index]; }
        }

        public ViewableClassList<T> ChildrenList()
        {
            return _list;
        }

        IChildren IViewableCol.ChildrenList()
        {
            return _list;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool IsInitialised
        {
            get { return _initialised; }
        }

        public void Initialise()
        {
            _initialised = true;
            foreach (T item in _list.ToArray())
            {
                if (!item.IsInitialised) item.Initialise();
            }
        }

        public bool IsDirty
        {
            get { return _isDirty || _list.Exists(item => item.IsDirty); }
        }

        public void ClearDirtyFlag()
        {
            _isDirty = false;
            foreach (T item in _list) item.ClearDirtyFlag();
        }
    }
}
