namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a business object property
    /// </summary>
    public class ModelProperty : IModelProperty
    {
        public ModelProperty()
        {
            // Each property holds its own type, which callers fill in place.
            PropertyType = new ModelPropertyType();
        }

        public IModelElement Parent { get; set; }

        public string PropertyName { get; set; }

        public IModelPropertyType PropertyType { get; set; }

        public string PropertyTypeString
        {
            get { return PropertyType.TypeName; }
        }

        public bool HasSetter { get; set; }

        public string DefaultValue { get; set; }

        public bool IsCompulsory { get; set; }

        public string ValidValue { get; set; }

        public string Max { get; set; }

        public string Min { get; set; }

        public ModelLookupType LookupListType { get; set; }

        public string DisplayName { get; set; }

        public string ReadWriteRule { get; set; }
    }
}
