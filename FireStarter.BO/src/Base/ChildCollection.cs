using System;
using System.Runtime.CompilerServices;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
	/// <summary>
	/// Class for relating a collection of child objects to the business object
	/// </summary>
	/// <typeparam name="T">The child type to relate, which must extend
    /// the generic <see cref="IViewableCol"/> interface </typeparam>
	internal class ChildCollection<T>: ObjectPart<T>, IChildCollection
		where T : class, IViewableCol
	{
	    private readonly bool _mustBeVisible;
        /// <summary>
        /// Held weakly so the child collection does not keep its parent object alive.
        /// </summary>
        private readonly WeakReference _parent = new WeakReference(null);

        /// <summary>
        /// Constructor to initialise the collection relationship with a type,
        /// determining the required visibility and its name equal
        /// to the name of the relationship
		/// </summary>
		/// <param name="parent">The parent to use</param>
		/// <param name="childrenCol">The relationship type to relate</param>
		public ChildCollection(IViewableClass parent, T childrenCol) : this(parent, childrenCol, childrenCol.Description)
		{
		}

        /// <summary>
        /// Named by the collection's description, like the two-argument constructor, but with
        /// caller-chosen visibility.
        /// </summary>
        public ChildCollection(IViewableClass parent, T childrenCol, bool visiblity) : this(parent, childrenCol, childrenCol.Description, visiblity)
        {
        }

        /// <summary>
        /// Constructor to initialise the collection relationship with a name,
        /// determining the required visibility as public
		/// </summary>
		/// <param name="parent">The parent to use</param>
		/// <param name="childrenCol">The relationship type to relate</param>
        /// <param name="childName">The name to give to the relationship</param>
		public ChildCollection(IViewableClass parent, T childrenCol, string childName): this(parent, childrenCol, childName, true)
		{
		}

        /// <summary>
        /// Constructor to initialise the collection
		/// </summary>
		/// <param name="parent">The parent to use</param>
		/// <param name="childrenCol">The relationship type to relate</param>
        /// <param name="childName">The name to give to the relationship</param>
		/// <param name="mustBeVisible">Whether the relationship must
        /// be enabled for persistence</param>
		public ChildCollection(IViewableClass parent, T childrenCol, string childName, bool mustBeVisible) : base(childName)
		{
		    // The parent must be stored before Value is assigned, because AfterSetValue reads it
		    // to set the collection's parent.
		    _parent.Target = parent;
			_mustBeVisible = mustBeVisible;
            Value = childrenCol;
		}

        /// <summary>
        /// Indicates whether the relationship must be visible, or be
        /// saved whenever the parent is.  
        /// </summary>
        public bool MustBeVisible
        {
            get { return _mustBeVisible; }
        }

        /// <summary>
        /// Ensures that the parent is cleared and the box is removed from 
        /// events before the value is set
        /// </summary>
        protected override void BeforeSetValue()
        {
            if (_propertyValue != null)
            {
                _propertyValue.ChildAdded -= ChildCollection_Updated;
                _propertyValue.ChildRemoved -= ChildCollection_Updated;
                _propertyValue.ChildUpdated -= ChildCollection_Updated;

                // The parent is cleared only if it still points at this owner, so a collection
                // already moved to another parent is left alone.
                if (_propertyValue.Parent == _parent.Target)
                {
                    _propertyValue.Parent = null;
                }
            }

        }

        /// <summary>
        /// Added, removed and updated children all collapse into one ChildrenUpdated notification
        /// carrying this part's name.
        /// </summary>
        void ChildCollection_Updated(object sender, ChildrenEventArgs e)
        {
            FireChildrenUpdated();
        }

        /// <summary>
        /// Fires a <see cref="ChildrenUpdated"/> event
        /// </summary>
        private void FireChildrenUpdated()
        {
            if (ChildrenUpdated != null)
            {
                ChildrenUpdated(PropertyName);
            }
        }

        /// <summary>
        /// Ensures that the parent of the new box value is correctly set 
        /// and the box is added to event handling
        /// </summary>
        protected override void AfterSetValue()
        {
            if (_propertyValue != null)
            {
                _propertyValue.ChildAdded += ChildCollection_Updated;
                _propertyValue.ChildRemoved += ChildCollection_Updated;
                _propertyValue.ChildUpdated += ChildCollection_Updated;

                // Handlers are attached before the parent is set; BeforeSetValue detaches them, so
                // each value is subscribed at most once while it is held.
                _propertyValue.Parent = (IViewableClass) _parent.Target;
            }
        }


        ///<summary>
        /// A delegate used in the event that a child in the collection
        /// has been changed; a child has been deleted or added
        ///</summary>
        public event UpdatedDelegate ChildrenUpdated;

		/// <summary>
		/// Initialises the collection
		/// </summary>
		public override void Initialise()
		{
			if (!_initialised)
			{
				// The flag is set even when Value is null, so a value assigned later is not
				// initialised by this method.
				if (Value != null && !Value.IsInitialised) Value.Initialise();
				_initialised = true;
			}
		}

        /// <summary>
        /// Clears the dirty flag from the current part and
        /// the contained value, if the value is initialised
        /// </summary>
        public override void ClearDirtyFlag()
        {
            base.ClearDirtyFlag();
            if (Value != null) Value.ClearDirtyFlag();
        }

        ///<summary>
        /// Indicates that the <see cref="ChildCollection{T}"/> object or its
        /// contained value is dirty and needs saving.
        ///</summary>
        public override bool IsDirty
        {
            get
            {
                bool isDirty = base.IsDirty;
                // Dirty if either this part or the contained collection is dirty; the collection
                // is checked only when this part is clean.
                if (!isDirty && Value != null) isDirty = Value.IsDirty;
                return isDirty;
            }
        }

        IViewableCol IChildCollection.Value
        {
            get { return Value; }
            // Throws InvalidCastException when the assigned collection is not a T.
            set { Value = (T)value; }
        }
    }
}
