/*
 * Holds one SQL text, plus a source table name that loaders can set beside it.
 */
namespace SchemaInfo
{
    class Query
    {
        private string _sql;

        public string Sql
        {
            get { return _sql; }
            set { _sql = value; }
        }

        private string _tableInfoSourceTable;

        public string TableInfoSourceTable
        {
            get { return _tableInfoSourceTable; }
            set { _tableInfoSourceTable = value; }
        }
    }
}
