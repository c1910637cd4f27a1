/*
 * Keeps a typed value in step with an item chosen from a lookup collection, where the value is
 * that item's property named by the lookup property name. Setting Value searches the collection
 * for an item whose lookup property equals it and falls back to a build delegate; setting
 * CurrentClass copies the value out of the item. The property subscribes to the collection's
 * Added, Updated and Removed events and to the current item's Updated and Deleted events. Later
 * changes in either re-sync the value and raise CurrentClassChanged or RaiseCollectionUpdated with
 * the property name.
 */
using System;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// TViewableClass is constrained to a reference type, so items are compared by reference below
    /// and null means no item is selected.
    /// </summary>
    internal class LookupProperty<T, TViewableClass> : Property<T>, ILookupProperty
        where T : IComparable 
        where TViewableClass : class, IViewableClass
    {
        /// <summary>
        /// Makes an item for a value that no collection item matches; it is only asked when that
        /// value differs from the default value.
        /// </summary>
        public delegate TViewableClass BuildItemFromValueDelegate(T value);

        /// <summary>
        /// True while the stored value is the default rather than one set through Value; it starts
        /// true, is cleared by SetCurrentClassByValue and is set again whenever no item ends up
        /// selected.
        /// </summary>
        private bool _isDefault;
        private readonly string _lookupPropertyName;
        /// <summary>
        /// The items a value is matched against; its events are hooked only while it is the current
        /// collection.
        /// </summary>
        private IChildren _lookupCollection;
        private TViewableClass _currentClass;
        private InitialisationDelegate _initialisationDelegate;
        private BuildItemFromValueDelegate _buildItemFromValueDelegate;
        public event UpdatedDelegate CurrentClassChanged;
        public event UpdatedDelegate RaiseCollectionUpdated;

        /// <summary>
        /// Each constructor taking emptyValue chains to the matching shorter one, then records
        /// emptyValue as the default that the value falls back to when no item is selected.
        /// </summary>
        public LookupProperty(string propertyName, string lookupPropertyName, BuildItemFromValueDelegate buildItemFromValueDelegate, T emptyValue) : this(propertyName, lookupPropertyName, buildItemFromValueDelegate)
        {
            SetDefaultValue(emptyValue);
        }

        public LookupProperty(string propertyName, string lookupPropertyName, BuildItemFromValueDelegate buildItemFromValueDelegate) : this(propertyName, lookupPropertyName, null, buildItemFromValueDelegate)
        {
        }

        public LookupProperty(string propertyName, string lookupPropertyName, InitialisationDelegate initialisationDelegate, T emptyValue) : this(propertyName, lookupPropertyName, initialisationDelegate)
        {
            SetDefaultValue(emptyValue);
        }

        public LookupProperty(string propertyName, string lookupPropertyName, InitialisationDelegate initialisationDelegate) : this(propertyName, lookupPropertyName, initialisationDelegate, null)
        {
        }

        public LookupProperty(string propertyName, string lookupPropertyName, InitialisationDelegate initialisationDelegate, BuildItemFromValueDelegate buildItemFromValueDelegate, T emptyValue) : this(propertyName, lookupPropertyName, initialisationDelegate, buildItemFromValueDelegate)
        {
            SetDefaultValue(emptyValue);
        }

        public LookupProperty(string propertyName, string lookupPropertyName, InitialisationDelegate initialisationDelegate, BuildItemFromValueDelegate buildItemFromValueDelegate) : this(propertyName, lookupPropertyName)
        {
            _initialisationDelegate = initialisationDelegate;
            _buildItemFromValueDelegate = buildItemFromValueDelegate;
        }

        public LookupProperty(string propertyName, string lookupPropertyName, T emptyValue) : this(propertyName, lookupPropertyName)
        {
            SetDefaultValue(emptyValue);
        }

        /// <summary>
        /// Never given a target and never read.
        /// </summary>
        WeakReference _parent = new WeakReference(null);

        /// <summary>
        /// Every constructor chain ends here, with the value marked as default and no collection or
        /// item set.
        /// </summary>
        public LookupProperty(string propertyName, string lookupPropertyName) : base(propertyName)
        {
            _lookupPropertyName = lookupPropertyName;
            _isDefault = true;
        }

        public IChildren LookupCollection
        {
            set
            {
                // After the collection is swapped, the stored value is matched again against the
                // new items, so the selection moves to an equal item there or is cleared;
                // listeners are then told the collection changed. Setting null clears the item but
                // keeps the stored value.
                if (_lookupCollection == value) return;
                SetupLookupCollection(value);
                SetupCurrentClassFromValue(_propertyValue);
                FireLookupCollectionUpdated();
            }
            get { return _lookupCollection; }
        }

        public string LookupPropertyName
        {
            get { return _lookupPropertyName; }
        }

        public TViewableClass CurrentClass
        {
            set { SetupCurrentClass(value); }
            get { return _currentClass; }
        }

        public T CurrentObjectValue
        {
            get
            {
                // Returns the stored value only while an item is selected and the default
                // otherwise, so a value with no matching item reads as empty here but not through
                // Value.
                if (CurrentClass != null)
                {
                    return _propertyValue;
                }
                return _defaultValue;
            }
        }

        public override T Value
        {
            // Assigning Value goes through the lookup, so the current item follows it.
            set { SetCurrentClassByValue(value); }
            get { return _propertyValue; }
        }

        public override void Initialise()
        {
            // The initialisation delegate, which can fill LookupCollection, runs before the base
            // initialisation and only while _initialised is false.
            if (!_initialised)
            {
                if (_initialisationDelegate != null)
                {
                    _initialisationDelegate();
                }
                base.Initialise();
            }
        }

        object ILookupProperty.Value
        {
            // The untyped view casts, so a value of the wrong type throws InvalidCastException.
            set { Value = (T) value; }
            get { return Value; }
        }

        IViewableClass ILookupProperty.CurrentClass
        {
            set { CurrentClass = (TViewableClass) value; }
            get { return CurrentClass; }
        }

        private void SetupLookupCollection(IChildren children)
        {
            if (_lookupCollection == children) return;

            // Handlers are removed from the old collection before the new one is hooked, so events
            // from a dropped collection no longer reach this property.
            if (_lookupCollection != null)
            {
                _lookupCollection.Added -= lookupCollection_ChildAdded;
                _lookupCollection.Updated -= LookupCollectionChanged;
                _lookupCollection.Removed -= LookupCollectionChanged;
            }
            _lookupCollection = children;
            if (_lookupCollection != null)
            {
                _lookupCollection.Added += lookupCollection_ChildAdded;
                _lookupCollection.Updated += LookupCollectionChanged;
                _lookupCollection.Removed += LookupCollectionChanged;
            }
        }

        private void SetCurrentClassByValue(T value)
        {
            // The equality short-cut applies only once a value has been set; while the value is
            // still the default, even an equal value is processed, so a first assignment of the
            // empty value can still select an item whose lookup value equals it.
            if (!_isDefault && ObjectPart<T>.AreEqual(value, _propertyValue)) return;
            _isDefault = false;
            SetupCurrentClassFromValue(value);
        }

        private void SetupCurrentClassFromValue(T value)
        {
            if (_lookupCollection != null)
            {
                // Worked case: with items named "A" and "B" and a null default, setting "B"
                // selects the second item; setting "C" finds no match, so the build delegate is
                // asked, and with no delegate the item is null.
                TViewableClass newCurrentClass = LoadCurrentClass(value);
                if (newCurrentClass == null && (!ObjectPart<T>.AreEqual(value, _defaultValue)))
                {
                    newCurrentClass = BuildItemFromValue(value);
                }
                SetupCurrentClass(newCurrentClass);
            }
            else
            {
                SetCurrentClassValue(default(TViewableClass));
                base.Value = value;
            }
        }

        private TViewableClass BuildItemFromValue(T value)
        {
            if (_buildItemFromValueDelegate != null)
            {
                return _buildItemFromValueDelegate(value);
            }
            return default(TViewableClass);
        }

        private void SetCurrentClassValue(TViewableClass viewableClass)
        {
            if (_currentClass == viewableClass) return;
            // The item let go of is unhooked on every path, so it no longer changes this property.
            if (_currentClass != null)
            {
                _currentClass.Updated -= CurrentClassUpdated;
                _currentClass.Deleted -= CurrentClassDeleted;
            }
            _currentClass = viewableClass;
            FireCurrentClassChanged();
        }

        private TViewableClass LoadCurrentClass(T value)
        {
            // Returns the first item in collection order whose lookup value Equals the requested
            // value; an item whose lookup value is null matches only a null request, and later
            // duplicates are never chosen.
            foreach (TViewableClass viewableClass in _lookupCollection)
            {
                bool isMatch = false;
                T nextValue = GetPropertyValueFromClass(viewableClass);
                if (nextValue != null)
                {
                    if (nextValue.Equals(value))
                    {
                        isMatch = true;
                    }
                }
                else if (value == null)
                {
                    isMatch = true;
                }

                if (isMatch)
                {
                    return viewableClass;
                }
            }
            return null;
        }

        private void SetupCurrentClass(TViewableClass newCurrentClass)
        {
            if (_currentClass == newCurrentClass) return;

            // Events move from the old item (in SetCurrentClassValue) to the new one so only the
            // current item can change this property.
            // The item is assigned before the value is taken from it, so CurrentClassChanged
            // listeners run while the stored value is still the old one.
            SetCurrentClassValue(newCurrentClass);
            if (_currentClass != null)
            {
                base.Value = GetPropertyValueFromClass(_currentClass);
                _currentClass.Updated += CurrentClassUpdated;
                _currentClass.Deleted += CurrentClassDeleted;
            }
            else
            {
                // No item means the value falls back to the default and is marked as default
                // again.
                SetValueToDefault();
            }
        }

        private void SetValueToDefault()
        {
            base.Value = _defaultValue;
            _isDefault = true;
        }

        private void CurrentClassUpdated(object sender, EventArgs e)
        {
            // Only the item's lookup property is read again, so changing that property on the
            // selected item changes this value without changing the selection.
            IViewableClass viewableClass = sender as IViewableClass;
            if (viewableClass == null) return;
            T newValue = GetPropertyValueFromClass(viewableClass);
            base.Value = newValue;
        }

        private T GetPropertyValueFromClass(IViewableClass viewableClass)
        {
            return (T) viewableClass.GetPropertyValue(_lookupPropertyName);
        }

        private void CurrentClassDeleted(object sender, EventArgs e)
        {
            // A deleted item is released and its events unhooked before the value returns to the
            // default.
            SetCurrentClassValue(default(TViewableClass));
            SetValueToDefault();
        }

        private void lookupCollection_ChildAdded(object sender, ChildrenEventArgs e)
        {
            // A value set before its item existed binds when a matching item is added, but only if
            // nothing is selected and the value is not the default; the collection-updated event
            // fires either way.
            if (_currentClass == null)
            {
                TViewableClass viewableClass = (TViewableClass) e.ViewableClass;
                T propertyValue = GetPropertyValueFromClass(viewableClass);
                if (_isDefault == false && propertyValue != null && propertyValue.Equals(_propertyValue))
                {
                    SetupCurrentClass(viewableClass);
                }
            }
            LookupCollectionChanged(sender, e);
        }

        private void LookupCollectionChanged(object sender, ChildrenEventArgs e)
        {
            FireLookupCollectionUpdated();
        }

        private void FireCurrentClassChanged()
        {
            // Listeners receive the property name, not the item.
            if (CurrentClassChanged != null)
            {
                CurrentClassChanged(this.PropertyName);
            }
        }

        private void FireLookupCollectionUpdated()
        {
            if (RaiseCollectionUpdated != null)
            {
                RaiseCollectionUpdated(this.PropertyName);
            }
        }
    }
}
