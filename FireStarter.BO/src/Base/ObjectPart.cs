/*
 * Stores one named value of an object and reports when it changes. Setting Value compares the old
 * and new values with T's default equality. Only a real change runs the BeforeSetValue and
 * AfterSetValue hooks, marks the part dirty and raises Updated with the part's name. The untyped
 * ObjectValue lets callers that work by name read and write the value without knowing T.
 */
using System.Collections.Generic;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// A named part of a viewable object holding a value of type T. Setting a different value runs
    /// BeforeSetValue and AfterSetValue around the change, marks the part dirty and raises Updated.
    /// </summary>
    internal abstract class ObjectPart<T> : IObjectPart
    {
        private readonly string _propertyName;
        protected T _propertyValue;
        protected bool _initialised;
        private bool _isDirty;

        protected ObjectPart(string propertyName)
        {
            _propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public event UpdatedDelegate Updated;

        public virtual T Value
        {
            get { return _propertyValue; }
            set
            {
                // Assigning the value already held does nothing: no hooks run, the dirty flag
                // stays as it is and no event fires, so listeners never see a change that is not
                // one.
                if (AreEqual(_propertyValue, value)) return;
                BeforeSetValue();
                _propertyValue = value;
                AfterSetValue();
                _isDirty = true;
                // Raised after the dirty flag is set, so a handler reading IsDirty already sees
                // true.
                if (Updated != null) Updated(_propertyName);
            }
        }

        object IObjectPart.ObjectValue
        {
            get { return Value; }
            // The cast throws when the object is not a T, and a null throws when T is a value
            // type.
            set { Value = (T)value; }
        }

        protected virtual void BeforeSetValue()
        {
        }

        protected virtual void AfterSetValue()
        {
        }

        public bool IsInitialised
        {
            get { return _initialised; }
        }

        public virtual void Initialise()
        {
            _initialised = true;
        }

        public virtual bool IsDirty
        {
            get { return _isDirty; }
        }

        public virtual void ClearDirtyFlag()
        {
            _isDirty = false;
        }

        public static bool AreEqual(T a, T b)
        {
            // The default comparer treats two nulls as equal and a null against a value as
            // unequal, without calling Equals on a null.
            return EqualityComparer<T>.Default.Equals(a, b);
        }
    }
}
