using System;
using System.Data;

namespace SchemaInfo
{
    /// <summary>
    /// Base of the loaders: holds the connection and fills one DatabaseInfo for the catalogue and
    /// schema given.
    /// </summary>
    internal abstract class SchemaInfoLoader
    {
        protected IDbConnection _connection;
        protected DatabaseInfo _databaseInfo;

        protected SchemaInfoLoader(IDbConnection connection, string catalogue, string schema)
        {
            _connection = connection;
            _databaseInfo = new DatabaseInfo(catalogue, schema);
        }

        public DatabaseInfo DatabaseInfo
        {
            get { return _databaseInfo; }
        }

        public abstract void LoadDatabase();

        public abstract void LoadColumns(TableInfo tableInfo);

        public abstract void LoadPrimaryKey(TableInfo tableInfo);

        public abstract void LoadRelationships(TableInfo tableInfo);

        protected static T GetObjectValue<T>(object value)
        {
            return GetObjectValue(value, default(T));
        }

        /// <summary>
        /// Null and DBNull give the default. Other values are converted rather than cast, as
        /// providers report numbers in several widths and signs.
        /// </summary>
        protected static T GetObjectValue<T>(object value, T defaultValue)
        {
            if (value == null || value is DBNull) return defaultValue;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// The loaded table of that schema and name; a null schema and an empty one are the same.
        /// </summary>
        protected TableInfo FindTable(string schema, string tableName)
        {
            return _databaseInfo.Tables.Find(t => t.TableName == tableName && (t.Schema ?? "") == (schema ?? ""));
        }

        protected void AddColumnToPrimaryKey(TableInfo table, string columnName)
        {
            ColumnInfo column = table.Columns.Find(c => c.ColumnName == columnName);
            if (column != null && !table.PrimaryKey.Contains(column)) table.PrimaryKey.Add(column);
        }

        /// <summary>
        /// Rows of one constraint are grouped into one RelationshipInfo, in the order they come.
        /// A referenced table that was not loaded gets a TableInfo of its own.
        /// </summary>
        protected void AddRelationshipToTable(TableInfo table, string columnName, string referencedSchema, string referencedTable, string referencedColumn, string constraintName)
        {
            RelationshipInfo relationship = table.Relationships.Find(r => r.RelationshipName == constraintName);
            if (relationship == null)
            {
                TableInfo related = FindTable(referencedSchema, referencedTable)
                    ?? new TableInfo(referencedTable, referencedTable, null, referencedSchema);
                relationship = new RelationshipInfo(constraintName, related);
                table.Relationships.Add(relationship);
            }
            ColumnInfo column = table.Columns.Find(c => c.ColumnName == columnName);
            relationship.RelatedColumns.Add(new RelatedColumnInfo(column, referencedColumn));
        }
    }
}
