namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Defines the type of a property's value
    /// </summary>
    internal class DefPropertyType : DefObjectType
    {
        public DefPropertyType()
        {
        }

        public DefPropertyType(System.Type propertyType) : base(propertyType)
        {
        }

        public override string Name
        {
            get { return "PropertyType"; }
        }
    }
}
