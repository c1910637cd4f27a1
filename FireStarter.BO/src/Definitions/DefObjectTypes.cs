using System;
using System.Collections;
using FireStarter.BO.Base;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A list of types in which asking for a type finds it or adds it, so the answer is never
    /// null. The list only refers to its types; it owns none of them.
    /// </summary>
    internal class DefObjectTypes<T> : ViewableCol<T, IViewableClass>, IDefObjectTypes<T> where T : DefObjectType, new()
    {
        public DefObjectTypes(IEnumerable enumerable) : base(enumerable)
        {
        }

        public T GetObjectType(Type type)
        {
            return GetObjectType(type.Assembly.ManifestModule.ScopeName, type.Name);
        }

        /// <summary>
        /// The assembly may be given as a module name ("System.Windows.Forms.dll").
        /// </summary>
        public T GetObjectType(string assembly, string typeName)
        {
            assembly = DefAssembly.ConvertAssemblyName(assembly);
            foreach (T objectType in this)
            {
                if (objectType.Assembly == assembly && objectType.TypeName == typeName) return objectType;
            }
            T newObjectType = new T();
            newObjectType.Assembly = assembly;
            newObjectType.TypeName = typeName;
            Add(newObjectType);
            return newObjectType;
        }

        public override string Description
        {
            get { return "Types"; }
        }

        public override bool IsChildCollection
        {
            get { return false; }
        }

        public override string Name
        {
            get { return "ObjectTypes"; }
        }
    }
}
