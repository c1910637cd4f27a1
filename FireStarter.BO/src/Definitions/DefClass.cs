/*
 * Describes one business object class for the designer. The constructor registers each value with
 * the base class under a fixed name and gives every collection and reference an empty object, so
 * the getters start non-null. Some values are worked out when read rather than stored. TableName
 * falls back to ClassName, and Assembly is looked up through the parent project.
 * FullPropertiesList walks up the chain of super classes. CustomProperties holds the script
 * properties that forms and grids name but the class lacks.
 */
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Defines a business object class: its table, properties, keys, relationships and user
    /// interfaces.
    /// </summary>
    internal class DefClass : ViewableClass
    {
        /// <summary>
        /// Each field is registered in the constructor under the name it is given there, and the
        /// public members read and write its Value.
        /// </summary>
        private readonly Property<string> _className;
        private readonly Property<string> _assemblyName;
        private readonly Property<string> _tableName;
        private readonly Property<string> _displayName;
        private readonly ChildCollection<DefProperties> _properties;
        private readonly ChildCollection<DefProperties> _customProperties;
        private readonly ChildCollection<DefRelationships> _relationships;
        private readonly ChildCollection<DefUis> _uis;
        private readonly ChildCollection<DefKeys> _keys;
        private readonly Reference<DefPrimaryKey> _primaryKey;
        private readonly Reference<DefSuperClassDesc> _superClassDesc;

        public DefClass()
        {
            _className = AddProperty<string>("ClassName");
            _assemblyName = AddProperty<string>("AssemblyName");
            _tableName = AddProperty<string>("TableName");
            _displayName = AddProperty<string>("DisplayName");
            _properties = AddChildCollection<DefProperties>("Properties");
            // The collection gets its empty instance straight after it is registered, so
            // Properties is an empty collection rather than null on a new class; the same holds
            // for each collection and reference below.
            _properties.Value = new DefProperties();
            // Script properties added for names that a form field or grid column keeps but the
            // class does not define.
            _customProperties = AddChildCollection<DefProperties>("CustomProperties");
            _customProperties.Value = new DefProperties();
            _relationships = AddChildCollection<DefRelationships>("Relationships");
            _relationships.Value = new DefRelationships();
            _uis = AddChildCollection<DefUis>("Uis");
            _uis.Value = new DefUis();
            _keys = AddChildCollection<DefKeys>("Keys");
            _keys.Value = new DefKeys();
            _primaryKey = AddReference<DefPrimaryKey>("PrimaryKey");
            _primaryKey.Value = new DefPrimaryKey();
            _superClassDesc = AddReference<DefSuperClassDesc>("SuperClassDesc");
            // A fresh DefSuperClassDesc has no SuperClass, so HasSuperClass is false and
            // FullPropertiesList stops at this class.
            _superClassDesc.Value = new DefSuperClassDesc();
        }

        public string ClassName
        {
            get { return _className.Value; }
            set { _className.Value = value; }
        }

        public string AssemblyName
        {
            get { return _assemblyName.Value; }
            set { _assemblyName.Value = value; }
        }

        /// <summary>
        /// The project's assembly named by AssemblyName; null while the class is in no project.
        /// </summary>
        public DefAssembly Assembly
        {
            get
            {
                DefProject project = Parent as DefProject;
                // The lookup only works when this class's own Parent is the DefProject.
                // GetAssembly decides what a null or unknown AssemblyName gives.
                return project == null ? null : project.ProjectAssemblies.GetAssembly(AssemblyName);
            }
        }

        /// <summary>
        /// The class name until a table name is set.
        /// </summary>
        public string TableName
        {
            // An empty table name counts as unset, just as null does. For example, with ClassName
            // "Customer" and no table name set, TableName reads "Customer"; setting "tbl_customer"
            // makes it read "tbl_customer".
            get { return string.IsNullOrEmpty(_tableName.Value) ? ClassName : _tableName.Value; }
            set { _tableName.Value = value; }
        }

        public string DisplayName
        {
            get { return _displayName.Value; }
            set { _displayName.Value = value; }
        }

        /// <summary>
        /// Says which class, if any, this class inherits from.
        /// </summary>
        public DefSuperClassDesc SuperClassDesc
        {
            get { return _superClassDesc.Value; }
        }

        public DefProperties Properties
        {
            get { return _properties.Value; }
        }

        public DefProperties CustomProperties
        {
            get { return _customProperties.Value; }
        }

        /// <summary>
        /// The class's own properties and those it inherits.
        /// </summary>
        public ViewableColCol<DefProperty, DefClass> FullPropertiesList
        {
            get
            {
                // A new list is built on every read. That is why FullPropertiesListWithCustom can
                // add to it without the addition showing in later reads of this property.
                ViewableColCol<DefProperty, DefClass> properties = new ViewableColCol<DefProperty, DefClass>("Properties");
                properties.AddCollection(Properties);
                if (SuperClassDesc.HasSuperClass)
                {
                    // This is recursive. For C inheriting B inheriting A, the list holds C's
                    // properties, then B's, then A's.
                    properties.AddCollection(SuperClassDesc.SuperClass.FullPropertiesList);
                }
                return properties;
            }
        }

        public ViewableColCol<DefProperty, DefClass> FullPropertiesListWithCustom
        {
            get
            {
                ViewableColCol<DefProperty, DefClass> properties = FullPropertiesList;
                // Custom properties go after the own and inherited ones, and only into this fresh
                // copy.
                properties.AddCollection(CustomProperties);
                return properties;
            }
        }

        public DefRelationships Relationships
        {
            get { return _relationships.Value; }
        }

        public DefUis Uis
        {
            get { return _uis.Value; }
        }

        public DefKeys Keys
        {
            get { return _keys.Value; }
        }

        public DefPrimaryKey PrimaryKey
        {
            get { return _primaryKey.Value; }
        }

        public override string Name
        {
            // Name is the fixed kind of the object, while Description gives this class's own name.
            get { return "Class"; }
        }

        public override string Description
        {
            get { return ClassName; }
        }
    }
}
