/*
 * Wraps a typed property so that reads and writes can pass through optional delegates. When a
 * getter delegate is given, it replaces the stored value on every read. When a setter delegate is
 * given, it transforms each incoming value before the base property stores it. Either delegate may
 * be null, and that direction then falls back to the base Value.
 */
namespace FireStarter.BO.Base
{
    internal class CustomProperty<T> : Property<T>
     {
         /// <summary>
         /// Receives the value being assigned and returns the value actually stored, so it can
         /// normalise or replace what the caller passed.
         /// </summary>
         internal delegate T SetValueDelegate(T value);
         private SetValueDelegate _setValueDelegate;
         /// <summary>
         /// Supplies the value on read; when present, reads ignore whatever the base property
         /// holds.
         /// </summary>
         internal delegate T GetValueDelegate();
         private GetValueDelegate _getValueDelegate;

         public CustomProperty(string propertyName)
             : this(propertyName, null, null)
         {
         }
         public CustomProperty(string propertyName, GetValueDelegate  getValueDelegate)
             : this(propertyName, getValueDelegate, null)
         {
         }
         public CustomProperty(string propertyName, SetValueDelegate setValueDelegate)
             : this(propertyName, null, setValueDelegate)
         {
         }
        /// <summary>
        /// The three shorter constructors chain here, passing null for whichever delegate they
        /// omit.
        /// </summary>
        public CustomProperty(string propertyName, GetValueDelegate getValueDelegate, SetValueDelegate setValueDelegate)
            : base(propertyName)
        {
            _getValueDelegate = getValueDelegate;
            _setValueDelegate = setValueDelegate;
        }


        /// <summary>
        /// Both accessors are overridden, so the delegates apply to every caller that goes through
        /// Value, including callers typed as the base class.
        /// </summary>
        public override T Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        private T GetValue()
        {
            if (_getValueDelegate != null)
            {
                return _getValueDelegate();
            }

            // With no getter delegate, the stored value is returned unchanged.
            return base.Value;
        }

        /// <summary>
        /// Sets the value of this property to the given value
        /// </summary>
        /// <param name="value">The new value</param>
        private void SetValue(T value)
        {
            T valueToAssign = value;
            if (_setValueDelegate != null)
            { 
                // The delegate's return value replaces the incoming one; e.g. a delegate that
                // trims strings turns "  a " into "a" before storage.
                valueToAssign = _setValueDelegate(valueToAssign);
            }
            base.Value = valueToAssign;
        }
    }
}
