/*
 * Holds the four queries a loader runs, for tables, columns, primary keys and relationships. Each
 * Query is created once per instance and has no setter, so loaders change its Sql and
 * TableInfoSourceTable in place.
 */
namespace SchemaInfo
{
    /// <summary>
    /// Container for query strings used to load schema info.
    /// </summary>
    class SchemaQueries
    {
        private Query _tables = new Query();

        public Query Tables
        {
            get { return _tables; }
        }

        private Query _columns = new Query();

        public Query Columns
        {
            get { return _columns; }
        }

        private Query _primaryKeys = new Query();

        public Query PrimaryKeys
        {
            get { return _primaryKeys; }
        }

        private Query _relationships = new Query();

        public Query Relationships
        {
            get { return _relationships; }
        }
    }
}
