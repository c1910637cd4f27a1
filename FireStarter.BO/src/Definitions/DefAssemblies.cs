namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// The assemblies of a project.
    /// </summary>
    internal class DefAssemblies : DefChildren<DefAssembly, DefProject>
    {
        public DefAssemblies() : base("Assemblies", null, true)
        {
        }

        /// <summary>
        /// Finds the assembly of that name, adding it when the project has none.
        /// </summary>
        public DefAssembly GetAssembly(string assemblyName)
        {
            DefAssembly assembly = ChildrenList().Find(a => a.AssemblyName == assemblyName);
            if (assembly != null) return assembly;
            assembly = new DefAssembly();
            assembly.AssemblyName = assemblyName;
            Add(assembly);
            return assembly;
        }
    }
}
