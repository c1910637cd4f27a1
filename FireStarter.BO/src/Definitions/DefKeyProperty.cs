/*
 * Points a key at an existing DefProperty instead of copying its values, so PropertyName follows
 * later renames. DefPrimaryKey.Contains compares these references.
 */
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A property of a key.
    /// </summary>
    internal class DefKeyProperty : ViewableClass
    {
        private readonly DefProperty _property;

        public DefKeyProperty(DefProperty property)
        {
            _property = property;
        }

        public DefProperty Property
        {
            get { return _property; }
        }

        public string PropertyName
        {
            // Needs the property passed to the constructor to be non-null.
            get { return _property.PropertyName; }
        }

        public override string Name
        {
            get { return "KeyProperty"; }
        }

        public override string Description
        {
            get { return PropertyName; }
        }
    }
}
