using FireStarter.BO.Base;
using Habanero.Util;

namespace FireStarter.BO.Definitions
{
	/// <summary>
	/// Defines the type of an object, defining both the class name and the
    /// assembly in which it can be found
	/// </summary>
    internal abstract class DefObjectType : ViewableClass 
	{

        #region fields
        protected Property<string> _typeName;
        protected Property<string> _assembly;

        /// <summary>
        /// When false, Description drops the assembly suffix.
        /// </summary>
        internal bool _editable;

        #endregion

		#region Constructors

        public DefObjectType()
        {
            _typeName = AddProperty<string>("TypeName", "");
            _assembly = AddProperty<string>("Assembly", "");
            _editable = true;
        }

        /// <summary>
        /// Initialises a new <see cref="DefObjectType"/>
        /// </summary>
        /// <param name="propertyType">The given type</param>
        public DefObjectType(System.Type propertyType)
            : this(null, propertyType)
        {
            
        }

        /// <summary>
        /// Initialises a new <see cref="DefObjectType"/> with a given assembly
        /// naming convention to convert from
        /// </summary>
        /// <param name="typeNameConverter">The type name converter to use when
        /// trying to extract the type name and assembly from a given
        /// <see cref="System.Type"/></param>
        /// <param name="propertyType">The given type</param>
        public DefObjectType(ConvertTypeName typeNameConverter, System.Type propertyType) : this()
        {
            if (propertyType != null)
            {
                string typeName = propertyType.Name;
                string assembly =
                    propertyType.Assembly.ManifestModule.ScopeName;
                // The module scope name is normalised first, so the converter receives the
                // converted assembly name.
                assembly = DefAssembly.ConvertAssemblyName(assembly);
                if (typeNameConverter != null)
                {
                    // The converter may rewrite both names; its outputs overwrite the locals
                    // before they are stored.
                    typeNameConverter(assembly, typeName, out assembly, out typeName);
                }
                TypeName = typeName;
                Assembly = assembly;
            }
        }
        #endregion //Constructors


		/// <summary>
		/// The name of the type (class)
		/// </summary>
		public string TypeName
		{
            get { return _typeName.Value; }
			set { _typeName.Value = value;}
		}

		/// <summary>
		/// The full name of the assembly, including the assembly extension, if relevant
		/// </summary>
		public string Assembly
		{
            get { return _assembly.Value; }
            set { _assembly.Value = value; }
		}

        /// <summary>
        /// The displayed type name, installs naming conventions for display purposes
        /// </summary>
        public virtual string DescriptiveTypeName
        {
            get { return TypeName; }
            set { TypeName = value; }
        }

        /// <summary>
        /// Returns the specified type
        /// </summary>
        /// <returns>Returns the type</returns>
        public System.Type GetTypeObject()
        {
            // An untouched name or assembly yields null rather than an attempt to load an empty
            // type.
            if (_assembly.IsDefault || _typeName.IsDefault) return null;
            try
            {
                return TypeLoader.LoadType(_assembly.Value, _typeName.Value);
            } catch
            {
                return null;
            }
        }

	    /// <summary>
	    /// Returns a description of the type
	    /// </summary>
	    public override string Description
	    {
	        get
	        {
                if (_editable)
                {
                    // For example TypeName "String" with assembly "System" gives "String
                    // (System)".
                    return DescriptiveTypeName + " (" + _assembly.Value + ")";
                } else
                {
                    return DescriptiveTypeName;
                }
	        }
	    }

    }
}
