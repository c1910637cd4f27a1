namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Rewrites the assembly and type name taken from a type.
    /// </summary>
    internal delegate void ConvertTypeName(string assembly, string typeName, out string newAssembly, out string newTypeName);
}
