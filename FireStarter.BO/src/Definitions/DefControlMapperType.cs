namespace FireStarter.BO.Definitions
{
    ///<summary>
    /// Encodes information about a control mapper in terms of its type 
    ///</summary>
    internal class DefControlMapperType : DefObjectType
    {
        ///<summary>
        /// Initialises a new <see cref="DefControlMapperType"/>
        ///</summary>
        public DefControlMapperType()
        {
        }

        ///<summary>
        /// Initialises a new <see cref="DefControlMapperType"/>
        ///</summary>
        ///<param name="propertyType">The type of the property to use to get and set the type name and assembly in this case</param>
        public DefControlMapperType(System.Type propertyType) : base(propertyType)
        {
        }

        ///<summary>
        /// Indicates the name of the property to map to, in this case "ControlMapperType"
        ///</summary>
        public override string Name
        {
            // Fixed name, so every instance maps to the same property name.
            get { return "ControlMapperType"; }
        }
    }
}
