namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a business object property
    /// </summary>
    public interface IModelProperty : IModelElement
    {
        /// <summary>
        /// Gets or sets the name of the property
        /// </summary>
        string PropertyName { get; set; }
        /// <summary>
        /// Gets or sets the type of the property
        /// </summary>
        IModelPropertyType PropertyType { get; set; }
        /// <summary>
        /// Gets the string version of the property type
        /// </summary>
        string PropertyTypeString { get; }
        /// <summary>
        /// Indicates whether there is a code setter in the business object property.
        /// </summary>
        bool HasSetter { get; }
        /// <summary>
        /// Gets or sets the default value
        /// </summary>
        string DefaultValue { get; set; }
        /// <summary>
        /// Indicates whether a value must be given to the property
        /// </summary>
        bool IsCompulsory { get; set; }
        /// <summary>
        /// Read-only and held as a string whatever PropertyType is, like Max and Min.
        /// </summary>
        string ValidValue { get; }
        /// <summary>
        /// The maxium value that the property can take
        /// </summary>
        string Max { get; set; }
        /// <summary>
        /// The minimum value that the property can take
        /// </summary>
        string Min { get; set; }
        /// <summary>
        /// None, the enum's default value, means no lookup list is set.
        /// </summary>
        ModelLookupType LookupListType { get; set; }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Held as a string; this interface enforces no set of allowed values.
        /// </summary>
        string ReadWriteRule { get; set; }
    }
}
