namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents the type of a business object property
    /// </summary>
    public interface IModelPropertyType : IModelElement
    {
        /// <summary>
        /// Gets the class name;
        /// </summary>
        string TypeName { get; set; }
        
        /// <summary>
        /// The name of the assembly that the class belongs to
        /// </summary>
        string AssemblyName { get; set; }
        /// <summary>
        /// Gets the value indicating whether the class is a value type or not 
        /// </summary>
        bool IsValueType { get; }
    }
}
