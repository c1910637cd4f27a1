using System;
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// An assembly of the project, by name.
    /// </summary>
    internal class DefAssembly : ViewableClass
    {
        private readonly Property<string> _assemblyName;

        public DefAssembly()
        {
            _assemblyName = AddProperty<string>("AssemblyName");
        }

        public string AssemblyName
        {
            get { return _assemblyName.Value; }
            set { _assemblyName.Value = value; }
        }

        /// <summary>
        /// Turns a module name into its assembly name: the ".dll" or ".exe" goes, and the core
        /// library (whose module is "CommonLanguageRuntimeLibrary" on Windows and "mscorlib.dll"
        /// under Mono) is "System", the namespace its types are named by.
        /// </summary>
        public static string ConvertAssemblyName(string assemblyName)
        {
            if (assemblyName == null) return null;
            if (assemblyName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || assemblyName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                assemblyName = assemblyName.Substring(0, assemblyName.Length - 4);
            }
            if (assemblyName == "CommonLanguageRuntimeLibrary" || assemblyName == "mscorlib") return "System";
            return assemblyName;
        }

        public override string Name
        {
            get { return "Assembly"; }
        }

        public override string Description
        {
            get { return AssemblyName; }
        }
    }
}
