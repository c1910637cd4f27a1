using System.Collections.Generic;

namespace SchemaInfo
{
    /// <summary>
    /// The tables of one catalogue and schema, as a loader found them.
    /// </summary>
    public class DatabaseInfo
    {
        private readonly List<TableInfo> _tables = new List<TableInfo>();

        public DatabaseInfo(string catalog, string schema)
        {
            Catalog = catalog;
            Schema = schema;
        }

        public string Catalog { get; private set; }

        public string Schema { get; private set; }

        public List<TableInfo> Tables
        {
            get { return _tables; }
        }
    }
}
