using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace SchemaInfo
{
    /// <summary>
    /// Loads schema information by running the four queries of _schemaQueries. Subclasses give the
    /// SQL, read the rows and add the filters.
    /// </summary>
    internal abstract class SchemaInfoLoaderBySql : SchemaInfoLoader
    {
        protected SchemaQueries _schemaQueries = new SchemaQueries();

        /// <summary>
        /// The values of the filters added so far, by parameter name; a query binds those it names.
        /// </summary>
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        protected SchemaInfoLoaderBySql(IDbConnection connection, string catalogue, string schema)
            : base(connection, catalogue, schema)
        {
        }

        /// <summary>
        /// The mark before a parameter name in the SQL text.
        /// </summary>
        protected virtual string ParameterPrefix
        {
            get { return "@"; }
        }

        protected abstract void GetTableDetails(IDataReader reader, out string catalog, out string schema, out string tableName);

        protected abstract void GetColumnDetails(IDataReader reader, out string columnName, out string dataType, out long dataLength, out string defaultValue, out bool isNullable);

        protected abstract string GetPrimaryKeyColumnName(IDataReader reader);

        protected abstract void GetRelationshipDetails(IDataReader reader, out string columnName, out string referencedSchema, out string referencedTable, out string referencedColumn, out string constraintName);

        protected abstract void AddWhereForSchemaOrCatalog(ref string sql, string catalog, string schema, string sqlSchemaTableName);

        protected abstract void AddWhereForTableName(TableInfo tableInfo, ref string sql, string sqlSchemaTableName);

        public override void LoadDatabase()
        {
            string sql = _schemaQueries.Tables.Sql;
            AddWhereForSchemaOrCatalog(ref sql, _databaseInfo.Catalog, _databaseInfo.Schema, _schemaQueries.Tables.TableInfoSourceTable);
            ReadRows(sql, reader =>
            {
                string catalog, schema, tableName;
                GetTableDetails(reader, out catalog, out schema, out tableName);
                _databaseInfo.Tables.Add(new TableInfo(tableName, tableName, catalog, schema));
            });
            foreach (TableInfo tableInfo in _databaseInfo.Tables)
            {
                LoadColumns(tableInfo);
                LoadPrimaryKey(tableInfo);
            }
            // Every table exists by now, so each foreign key finds the table it references.
            LoadRelationships(null);
        }

        public override void LoadColumns(TableInfo tableInfo)
        {
            string sql = _schemaQueries.Columns.Sql;
            AddWhereForTableName(tableInfo, ref sql, _schemaQueries.Columns.TableInfoSourceTable);
            ReadRows(sql, reader =>
            {
                string columnName, dataType, defaultValue;
                long dataLength;
                bool isNullable;
                GetColumnDetails(reader, out columnName, out dataType, out dataLength, out defaultValue, out isNullable);
                tableInfo.Columns.Add(new ColumnInfo(columnName, columnName, dataType, dataLength, defaultValue, isNullable));
            });
        }

        public override void LoadPrimaryKey(TableInfo tableInfo)
        {
            string sql = _schemaQueries.PrimaryKeys.Sql;
            AddWhereForTableName(tableInfo, ref sql, _schemaQueries.PrimaryKeys.TableInfoSourceTable);
            ReadRows(sql, reader =>
            {
                string columnName = GetPrimaryKeyColumnName(reader);
                TrimString(ref columnName);
                AddColumnToPrimaryKey(tableInfo, columnName);
            });
        }

        /// <summary>
        /// One query reads the foreign keys of the whole schema, and each row goes to the table
        /// that owns it; a null tableInfo keeps the rows of every table.
        /// </summary>
        public override void LoadRelationships(TableInfo tableInfo)
        {
            string sql = _schemaQueries.Relationships.Sql;
            AddWhereForSchemaOrCatalog(ref sql, _databaseInfo.Catalog, _databaseInfo.Schema, _schemaQueries.Relationships.TableInfoSourceTable);
            ReadRows(sql, reader =>
            {
                string catalog, schema, tableName;
                GetTableDetails(reader, out catalog, out schema, out tableName);
                TableInfo owner = FindTable(schema, tableName);
                if (owner == null || (tableInfo != null && owner != tableInfo)) return;
                string columnName, referencedSchema, referencedTable, referencedColumn, constraintName;
                GetRelationshipDetails(reader, out columnName, out referencedSchema, out referencedTable, out referencedColumn, out constraintName);
                AddRelationshipToTable(owner, columnName, referencedSchema, referencedTable, referencedColumn, constraintName);
            });
        }

        private void ReadRows(string sql, Action<IDataReader> readRow)
        {
            using (IDbCommand command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (KeyValuePair<string, string> parameter in _parameters)
                {
                    if (!Regex.IsMatch(sql, Regex.Escape(ParameterPrefix + parameter.Key) + @"\b")) continue;
                    IDbDataParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = ParameterPrefix + parameter.Key;
                    dbParameter.Value = parameter.Value;
                    command.Parameters.Add(dbParameter);
                }
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) readRow(reader);
                }
            }
        }

        protected static void TrimString(ref string value)
        {
            if (value != null) value = value.Trim();
        }

        /// <summary>
        /// A column that the reader lacks, or a DBNull, gives the default.
        /// </summary>
        protected static T GetReaderValue<T>(IDataReader reader, string column, T defaultValue)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                {
                    return GetObjectValue(reader.GetValue(i), defaultValue);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Adds "column = parameter" to the SQL's WHERE clause, or starts one, ahead of a trailing
        /// ORDER BY. The value is bound when the query runs.
        /// </summary>
        protected void AddSqlWhereParameter(ref string sql, string column, string value)
        {
            string name = "p" + _parameters.Count;
            _parameters.Add(name, value);
            string orderBy = "";
            Match match = Regex.Match(sql, @"\bORDER\s+BY\b", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
            if (match.Success)
            {
                orderBy = " " + sql.Substring(match.Index);
                sql = sql.Substring(0, match.Index);
            }
            string join = Regex.IsMatch(sql, @"\bWHERE\b", RegexOptions.IgnoreCase) ? " AND " : " WHERE ";
            sql = sql.TrimEnd() + join + column + " = " + ParameterPrefix + name + orderBy;
        }
    }
}
