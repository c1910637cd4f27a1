using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// The settings of a project: the control types its forms and grids choose from, its default
    /// assembly, and how classes, form fields and grid columns are generated from a database.
    /// </summary>
    internal class DefProjectSettings : ViewableClass
    {
        private readonly DefObjectTypes<DefControlMapperType> _allControlMapperTypes = new DefObjectTypes<DefControlMapperType>(null);
        private readonly Reference<DefAssembly> _defaultAssembly;
        private readonly Reference<DefDatabaseConfig> _databaseConfig;

        public DefProjectSettings()
        {
            _defaultAssembly = AddReference<DefAssembly>("DefaultAssembly");
            _defaultAssembly.Value = new DefAssembly();
            _databaseConfig = AddReference<DefDatabaseConfig>("DatabaseConfig");
            TableNamePrefix = "";
        }

        /// <summary>
        /// The control types known to every project.
        /// </summary>
        public DefObjectTypes<DefControlType> AllControlTypes
        {
            get { return Global.ControlTypes; }
        }

        public DefObjectTypes<DefControlMapperType> AllControlMapperTypes
        {
            get { return _allControlMapperTypes; }
        }

        public DefGridControlTypes AllGridControlTypes
        {
            get { return Global.GridControlTypes; }
        }

        public DefAssembly DefaultAssembly
        {
            get { return _defaultAssembly.Value; }
        }

        /// <summary>
        /// Null until a database is set.
        /// </summary>
        public DefDatabaseConfig DatabaseConfig
        {
            get { return _databaseConfig.Value; }
            set { _databaseConfig.Value = value; }
        }

        public bool FormFieldsPopulateAll { get; set; }

        public bool FormFieldsAppendToExisting { get; set; }

        public bool FormFieldsIncludePrimaryKey { get; set; }

        public bool GridColumnsPopulateAll { get; set; }

        public bool GridColumnsAppendToExisting { get; set; }

        public bool GridColumnsIncludePrimaryKey { get; set; }

        /// <summary>
        /// Taken off a table name to make its class name; empty for none.
        /// </summary>
        public string TableNamePrefix { get; set; }

        public bool PascalCaseClassName { get; set; }

        public override string Name
        {
            get { return "ProjectSettings"; }
        }

        public override string Description
        {
            get { return "Project Settings"; }
        }
    }
}
