using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// The primary key of a class; an object ID key is a single Guid property.
    /// </summary>
    internal class DefPrimaryKey : DefKey
    {
        private readonly Property<bool> _isObjectID;

        public DefPrimaryKey()
        {
            _isObjectID = AddProperty<bool>("IsObjectID", true);
        }

        public bool IsObjectID
        {
            get { return _isObjectID.Value; }
            set { _isObjectID.Value = value; }
        }

        public bool Contains(DefProperty property)
        {
            return DefKeyProperties.ChildrenList().Exists(keyProperty => keyProperty.Property == property);
        }

        public override string Name
        {
            get { return "PrimaryKey"; }
        }
    }
}
