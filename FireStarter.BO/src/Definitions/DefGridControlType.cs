namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Defines a type of grid column control
    /// </summary>
    internal class DefGridControlType : DefObjectType
    {
        public DefGridControlType()
        {
        }

        public DefGridControlType(System.Type propertyType) : base(propertyType)
        {
        }

        public override string Name
        {
            get { return "GridControlType"; }
        }
    }
}
