using System;
using System.Collections.Generic;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    ///<summary>
    /// Class that links a local object property with a property
    /// of another object. When the related object property changes, 
    /// so does the local property (and vice versa).
    ///</summary>
    ///<typeparam name="TLocalType">The local object property
    /// type (and the resulting property type).</typeparam>
    ///<typeparam name="TRelatedType">The related object property 
    /// type (and the property type that is converted).</typeparam>
    internal class RelatedProperty<TLocalType, TRelatedType> : IRelatedProperty, IInitialisable where TLocalType : IComparable
    {
        private ObjectPart<TLocalType> _localProperty;
        private ObjectPart<TRelatedType> _relatedToProperty;
        private DetermineValueDelegate<TLocalType, TRelatedType> _determineValueDelegate;
        /// <summary>
        /// True while the local value equals the value derived from the related property. Only then
        /// do related changes flow into the local value.
        /// </summary>
        private bool _isLinkedValue;
        private bool _isInitialised;


        ///<summary>
        /// Creates a link between a local object property and a related object 
        /// property with the specified code to perform the conversion (i.e. determine
        /// the local property value when the related property value changes).
        ///</summary>
        /// <param name="localProperty">The local object part</param>
        /// <typeparam name="TLocalType">The local object part type</typeparam>
        /// <param name="relatedToProperty">The related object part</param>
        /// <typeparam name="TRelatedType">The related object part type</typeparam>
        /// <param name="determineValueDelegate">The delegate to perform the conversion (i.e.
        /// to determine the local property value when the related property value changes.</param>
        public RelatedProperty(ObjectPart<TLocalType> localProperty, ObjectPart<TRelatedType> 
            relatedToProperty, DetermineValueDelegate<TLocalType, TRelatedType> determineValueDelegate)
        {
            // The delegate is set first, because the starting link state is worked out with it.
            _determineValueDelegate = determineValueDelegate;
            SetupLocalProperty(localProperty);
            SetupRelatedToProperty(relatedToProperty);

            // Works out the starting link state, so a local value that already differs is not
            // overwritten.
            UpdateLinkStatus();
        }

        ///<summary>
        /// Creates a link between a local object property and a related object 
        /// property. This will implicitly cast between the two to set the values
        /// of the properties.
        ///</summary>
        /// <param name="localProperty">The local object part</param>
        /// <typeparam name="TLocalType">The local object part type</typeparam>
        /// <param name="relatedToProperty">The related object part</param>
        /// <typeparam name="TRelatedType">The related object part type</typeparam>
        public RelatedProperty(ObjectPart<TLocalType> localProperty, ObjectPart<TRelatedType> relatedToProperty)
            : this(localProperty, relatedToProperty, null)
        {
        }

        /// <summary>
        /// Unhooks both Updated handlers when this object is finalised.
        /// </summary>
        ~RelatedProperty()
        {
            this.SetupLocalProperty(null);
            this.SetupRelatedToProperty(null);
        }

        #region IInitialisable implementation

        ///<summary>
        /// Initialises this object
        ///</summary>
        public void Initialise()
        {
            UpdateLinkStatus();
            _isInitialised = true;
        }

        ///<summary>
        /// Returns whether the object has been initialised
        ///</summary>
        public bool IsInitialised
        {
            get { return _isInitialised; }
        }

        #endregion

        private void SetupRelatedToProperty(ObjectPart<TRelatedType> relatedProperty)
        {
            if (_relatedToProperty != null)
            {
                _relatedToProperty.Updated -= RelatedProperty_Updated;
            }
            _relatedToProperty = relatedProperty;
            if (_relatedToProperty != null)
            {
                _relatedToProperty.Updated += RelatedProperty_Updated;
            }
        }

        private void SetupLocalProperty(ObjectPart<TLocalType> localProperty)
        {
            if (_localProperty != null)
            {
                _localProperty.Updated -= LocalProperty_Updated;
            }
            _localProperty = localProperty;
            if (_localProperty != null)
            {
                _localProperty.Updated += LocalProperty_Updated;
            }
        }

        private void LocalProperty_Updated(string propertyName)
        {
            // A local edit can break the link (a value the user set) or restore it (a value
            // matching the derived one again).
            UpdateLinkStatus();
        }


        private void RelatedProperty_Updated(string propertyName)
        {
            // A linked value follows the related property. An unlinked one is left as it is, but
            // it may become linked if the two values now match.
            if (_isLinkedValue)
            {
                UpdateLocalValue();
            }
            else
            {
                UpdateLinkStatus();
            }
        }

        /// <summary>
        /// Both _localProperty and _relatedToProperty must be set; a null one throws here.
        /// </summary>
        private void UpdateLinkStatus()
        {
            TLocalType localPropertyValue = _localProperty.Value;
            TLocalType relatedPropertyToValue = DetermineRelatedPropertyValue();
            _isLinkedValue = Compare(localPropertyValue, relatedPropertyToValue);
        }

        private void UpdateLocalValue()
        {
            _localProperty.Value = DetermineRelatedPropertyValue();
        }

        private TLocalType DetermineRelatedPropertyValue()
        {
            TRelatedType relatedPropertyValue = _relatedToProperty.Value;
            if (_determineValueDelegate != null)
            {
                return _determineValueDelegate(relatedPropertyValue);
            }
            // With no delegate, the related value is converted by Convert.ChangeType. This throws
            // if the type cannot be converted, and also for a null value when TLocalType is a
            // value type.
            return (TLocalType) Convert.ChangeType(relatedPropertyValue, typeof (TLocalType));
        }

        private static bool Compare(TLocalType localPropertyValue, TLocalType relatedPropertyToValue)
        {
            // Values count as equal only when the default comparer returns 0.
            return Comparer<TLocalType>.Default.Compare(localPropertyValue, relatedPropertyToValue) == 0;
        }
    }
}
