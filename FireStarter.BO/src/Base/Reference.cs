/*
 * Holds one child object of a viewable class as a named property and keeps the child's Parent link
 * in step with its owner, detaching the old child and attaching the new one around each set.
 * Initialisation, clearing of the dirty flag and the dirty check also pass through to the held
 * object.
 */
namespace FireStarter.BO.Base
{
    /// <summary>
    /// The generic implementation of <see cref="FireStarter.BO.Generic.IReference"/>. Objects that
    /// need to be referenced by this class will have to inherit from <see cref="FireStarter.BO.Generic.IViewableClass"/>. These are the classes that are defined
    /// in xml.
    /// </summary>
    internal class Reference<T> : ObjectPart<T>, Generic.IReference
        where T : class, Generic.IViewableClass
    {
        private WeakReference<Generic.IViewableClass> _parent = new WeakReference<Generic.IViewableClass>(null);

        public Reference(Generic.IViewableClass parent, string propertyName)
            : base(propertyName)
        {
            _parent.Target = parent;
        }

        protected override void BeforeSetValue()
        {
            if (_propertyValue != null)
            {
                // Detaches the object only if it still points at this owner; a link it has since
                // gained to another parent is left alone.
                if (_propertyValue.Parent == _parent.Target)
                {
                    _propertyValue.Parent = null;
                }
            }
        }

        protected override void AfterSetValue()
        {
            if (_propertyValue != null)
            {
                _propertyValue.SetAsChildOf(_parent.Target);
            }
        }

        public override void Initialise()
        {
            if (!_initialised)
            {
                // The held object is skipped here if it already reports itself initialised.
                if (Value != null && !Value.IsInitialised)
                {
                    Value.Initialise();
                }
                _initialised = true;
            }
        }

        public override void ClearDirtyFlag()
        {
            base.ClearDirtyFlag();
            if (Value != null)
            {
                Value.ClearDirtyFlag();
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// <see cref="IDirtyable.IsDirty"/>
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                bool isDirty = base.IsDirty;
                // The held object is checked only while the reference itself is clean; a null
                // value adds no dirtiness.
                if (!isDirty && Value != null)
                {
                    isDirty = Value.IsDirty;
                }
                return isDirty;
            }
        }

        Generic.IViewableClass Generic.IReference.Value
        {
            get { return Value; }
            // The cast throws InvalidCastException for an object that is not a T; null passes
            // through unchanged.
            set { Value = (T)value; }
        }
    }
}
