/*
 * Reads schema metadata through OleDbConnection.GetOleDbSchemaTable instead of SQL text.
 * LoadDatabase first adds every table, each with its columns and primary key, and only then loads
 * relationships in a second pass. That order lets foreign keys resolve to tables that are already
 * loaded. Empty string restrictions are turned into null, so an empty catalog or schema means no
 * filter.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace SchemaInfo
{
    /// <summary>
    ///  Loads schema information from an old old OleDb instance
    /// </summary>
    internal class SchemaInfoLoaderOleDb : SchemaInfoLoader
    {

        #region Constructors

        public SchemaInfoLoaderOleDb(IDbConnection connection, string catalogue, string schema)
            : base(connection, catalogue, schema)
        { }

        #endregion

        #region Public Methods

        public override void LoadDatabase()
        {
            LoadTables();
        }

        #endregion

        #region Schema Loading Methods

        /// <summary>
        ///  Loads a database schema's table information
        /// </summary>
        private void LoadTables()
        {
            // The OLE DB Tables restrictions are catalog, schema, table name and table type. A
            // null name returns every table, and "TABLE" leaves out views and system tables.
            DataTable schemaTable = GetSchemaTable(OleDbSchemaGuid.Tables, new object[] { _databaseInfo.Catalog, _databaseInfo.Schema, null, "TABLE" });

            // Add each table
            foreach (DataRow row in schemaTable.Rows)
            {
                string tableName = GetObjectValue<string>(row["TABLE_NAME"]);
                string catalog = GetObjectValue<string>(row["TABLE_CATALOG"]);
                string schema = GetObjectValue<string>(row["TABLE_SCHEMA"]);

                TableInfo tableInfo = new TableInfo(tableName, tableName, catalog, schema);
                // Columns must be loaded before the primary key, because AddColumnToPrimaryKey
                // only adds names it can find in tableInfo.Columns.
                LoadColumns(tableInfo);
                LoadPrimaryKey(tableInfo);

                _databaseInfo.Tables.Add(tableInfo);
            }

            // Load relationships for each table
            foreach (TableInfo tableInfo in _databaseInfo.Tables)
            {
                // This runs only after every table is in Tables. Run earlier, a foreign key to a
                // table not yet loaded would get a detached TableInfo from AddRelationshipToTable.
                LoadRelationships(tableInfo);
            }
        }

        /// <summary>
        ///  Loads a database columns information
        /// </summary>
        /// <param name="tableInfo">The table to load</param>
        public override void LoadColumns(TableInfo tableInfo)
        {
            DataTable schemaTable = GetSchemaTable(OleDbSchemaGuid.Columns,
                new object[] { tableInfo.Catalog, tableInfo.Schema, tableInfo.TableName });

            foreach (DataRow row in schemaTable.Rows)
            {
                string columnName = GetObjectValue<string>(row["COLUMN_NAME"]);
                int type = GetObjectValue<int>(row["DATA_TYPE"]);
                // DATA_TYPE is an OLE DB type code, and the OleDbType member name becomes the type
                // text. A code with no matching member comes out as its number in text.
                string dataType = Enum.ToObject(typeof(OleDbType), type).ToString();
                // Non-character columns give DBNull here, so they get -1 as their length.
                long dataLength = GetObjectValue<long>(row["CHARACTER_MAXIMUM_LENGTH"], -1);
                string defaultValue = GetObjectValue<string>(row["COLUMN_DEFAULT"]);
                // A missing IS_NULLABLE value counts as nullable.
                bool isNullable = GetObjectValue<bool>(row["IS_NULLABLE"], true);

                ColumnInfo columnInfo = new ColumnInfo(columnName, columnName, dataType, dataLength, defaultValue, isNullable);

                // Now add it
                tableInfo.Columns.Add(columnInfo);
            }
        }

        /// <summary>
        ///  Load's the primary keys for a table
        /// </summary>
        /// <param name="tableInfo">The table to load the primary key columns for</param>
        public override void LoadPrimaryKey(TableInfo tableInfo)
        {
            DataTable schemaTable = GetSchemaTable(OleDbSchemaGuid.Primary_Keys,
                new object[] { tableInfo.Catalog, tableInfo.Schema, tableInfo.TableName });

            foreach (DataRow row in schemaTable.Rows)
            {
                // Add the primary key columns to the table
                string columnName = GetObjectValue<string>(row["COLUMN_NAME"]);

                // A name missing from the loaded columns, or already in the key, is skipped.
                AddColumnToPrimaryKey(tableInfo, columnName);
            }
        }

        private OleDbConnection MyConnection
        {
            // Loader only builds this class for an OleDbConnection, so the cast holds for
            // connections it passes in.
            get { return (OleDbConnection)_connection; }
        }

        /// <summary>
        ///  Loads foreign key information for a specific table
        /// </summary>
        /// <param name="tableInfo">The table to load the foreign key information for</param>
        public override void LoadRelationships(TableInfo tableInfo)
        {
            // The first three Foreign_Keys restrictions filter the referenced (PK) side and the
            // last three the referencing (FK) side. Only keys declared on this table are returned.
            DataTable schemaTable = GetSchemaTable(OleDbSchemaGuid.Foreign_Keys,
                new object[] { null, null, null, tableInfo.Catalog, tableInfo.Schema, tableInfo.TableName });


            foreach (DataRow row in schemaTable.Rows)
            {
                string columnName = GetObjectValue<string>(row["FK_COLUMN_NAME"]);
                string refSchema = GetObjectValue<string>(row["PK_TABLE_SCHEMA"]);
                string refTable = GetObjectValue<string>(row["PK_TABLE_NAME"]);
                string refColumn = GetObjectValue<string>(row["PK_COLUMN_NAME"]);
                string constraintName = GetObjectValue<string>(row["FK_NAME"]);

                // Rows that share one FK_NAME are merged into one relationship, in the order the
                // provider returns them.
                AddRelationshipToTable(tableInfo, columnName, refSchema, refTable, refColumn, constraintName);
            }
        }

        private DataTable GetSchemaTable(Guid schema, object[] restrictions)
        {
            // The restrictions are copied, so the caller's array is not changed.
            object[] newRestrictions = new object[restrictions.Length];
            for (int i = 0; i < restrictions.Length; i++)
            {
                object obj = restrictions[i];
                // An empty string would restrict to an empty name, while null means no
                // restriction. For example, a schema of "" becomes null and all schemas are
                // returned.
                if (obj is string && string.IsNullOrEmpty(obj.ToString()))
                {
                    obj = null;
                }
                newRestrictions[i] = obj;
            }
            return MyConnection.GetOleDbSchemaTable(schema, newRestrictions);
        }
        #endregion
    }
}
