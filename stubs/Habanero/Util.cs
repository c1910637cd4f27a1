// Stand-in for the outside Habanero framework (namespace Habanero.Util): only the members that
// FireStarter.BO calls.
using System;
using System.Reflection;

namespace Habanero.Util
{
    public static class TypeLoader
    {
        /// <summary>
        /// Loads a type from its assembly name and its name, which may be given without its
        /// namespace when the namespace is the assembly name (as "System", "String"). Throws when
        /// the type cannot be found.
        /// </summary>
        public static Type LoadType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(assemblyName + "." + typeName) ?? Type.GetType(typeName);
            if (type != null) return type;
            Assembly assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == assemblyName)
                ?? Assembly.Load(assemblyName);
            type = assembly.GetType(assemblyName + "." + typeName) ?? assembly.GetType(typeName);
            if (type == null) throw new TypeLoadException("Type " + typeName + " was not found in " + assemblyName + ".");
            return type;
        }
    }
}
