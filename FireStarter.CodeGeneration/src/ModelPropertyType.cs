namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents the type of a business object property
    /// </summary>
    public class ModelPropertyType : IModelPropertyType
    {
        /// <summary>
        /// Gets the class name;
        /// </summary>
        public string TypeName { get; set; }
     
        /// <summary>
        /// The name of the assembly that the class belongs to
        /// </summary>
        public string AssemblyName { get; set; }
       
        /// <summary>
        /// Gets the value indicating whether the class is a value type or not 
        /// </summary>
        public bool IsValueType { get; set; }
     
        /// <summary>
        /// The project that this class belongs to
        /// </summary>
        public IModelElement Parent { get; set; }
    }
}
