namespace FireStarter.BO.Base
{
    /// <summary>
    /// A part holding a plain value, with a default that the value takes until it is set.
    /// </summary>
    internal class Property<T> : ObjectPart<T>
    {
        protected T _defaultValue;

        public Property(string propertyName) : base(propertyName)
        {
        }

        /// <summary>
        /// A value still at the old default moves to the new one.
        /// </summary>
        public void SetDefaultValue(T value)
        {
            if (IsDefault) _propertyValue = value;
            _defaultValue = value;
        }

        public bool IsDefault
        {
            get { return AreEqual(_propertyValue, _defaultValue); }
        }
    }
}
