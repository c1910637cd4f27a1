/*
 * Supplies Firebird system-table SQL and the per-row readers that the base class
 * SchemaInfoLoaderBySql calls to load tables, columns, primary keys and foreign keys. Firebird has
 * no catalogs or schemas, so every table gets a null catalog and an empty schema. Relationship
 * rows report the same empty schema, so they resolve against loaded tables. Names read from the
 * RDB$ system tables are trimmed before use.
 */
using System;
using System.Data;

namespace SchemaInfo
{
    /// <summary>
    /// Informationloader for Firebird databases.
    /// </summary>
    class SchemaInfoLoaderFirebird : SchemaInfoLoaderBySql
    {
        internal SchemaInfoLoaderFirebird(IDbConnection connection, string catalogue, string schema)
            : base(connection, catalogue, schema)
        {
            // Only user tables are listed: RDB$SYSTEM_FLAG=0 drops system relations, and a null
            // RDB$VIEW_BLR drops views.
            _schemaQueries.Tables.Sql =
                "SELECT RDB$RELATION_NAME AS TABLE_NAME " +
                "FROM RDB$RELATIONS WHERE RDB$SYSTEM_FLAG=0 AND RDB$VIEW_BLR IS NULL; ";

            // The SQL has no WHERE clause of its own, because AddWhereForTableName adds the
            // per-table filter on the alias r. The CASE turns the numeric field type into a name,
            // and any code it does not list comes out as 'UNKNOWN'. The LEFT JOINs keep columns
            // that have no collation or character set row.
            _schemaQueries.Columns.Sql =
                "SELECT r.RDB$FIELD_NAME AS COLUMN_NAME, " +
                " r.RDB$RELATION_NAME As TABLE_NAME, " +
                " r.RDB$DESCRIPTION AS field_description," +
                " r.RDB$DEFAULT_VALUE AS DATA_DEFAULT," +
                " r.RDB$NULL_FLAG AS NULLABLE," +
                " f.RDB$FIELD_LENGTH AS DATA_LENGTH," +
                " f.RDB$FIELD_PRECISION AS field_precision," +
                " f.RDB$FIELD_SCALE AS field_scale," +
                " CASE f.RDB$FIELD_TYPE" +
                " WHEN 261 THEN 'BLOB'" +
                " WHEN 14 THEN 'CHAR'" +
                " WHEN 40 THEN 'CSTRING'" +
                " WHEN 11 THEN 'D_FLOAT'" +
                " WHEN 27 THEN 'DOUBLE'" +
                " WHEN 10 THEN 'FLOAT'" +
                " WHEN 16 THEN 'INT64'" +
                " WHEN 8 THEN 'INTEGER'" +
                " WHEN 9 THEN 'QUAD'" +
                " WHEN 7 THEN 'SMALLINT'" +
                " WHEN 12 THEN 'DATE'" +
                " WHEN 13 THEN 'TIME'" +
                " WHEN 35 THEN 'TIMESTAMP'" +
                " WHEN 37 THEN 'VARCHAR'" +
                " ELSE 'UNKNOWN' END AS DATA_TYPE," +
                " f.RDB$FIELD_SUB_TYPE AS field_subtype," +
                " coll.RDB$COLLATION_NAME AS field_collation," +
                " cset.RDB$CHARACTER_SET_NAME AS field_charset" +
                " FROM RDB$RELATION_FIELDS r" +
                " LEFT JOIN RDB$FIELDS f ON r.RDB$FIELD_SOURCE = f.RDB$FIELD_NAME" +
                " LEFT JOIN RDB$COLLATIONS coll ON f.RDB$COLLATION_ID = coll.RDB$COLLATION_ID AND f.RDB$CHARACTER_SET_ID = coll.RDB$CHARACTER_SET_ID" +
                " LEFT JOIN RDB$CHARACTER_SETS cset ON f.RDB$CHARACTER_SET_ID = cset.RDB$CHARACTER_SET_ID ";

            // Each primary key column gives one row, linked from the constraint to its index
            // segments. A key of two columns therefore yields two rows with the same
            // CONSTRAINT_NAME.
            _schemaQueries.PrimaryKeys.Sql =
                "select r.rdb$constraint_name AS CONSTRAINT_NAME,\r\n" +
                "                r.rdb$relation_name AS TABLE_NAME,\r\n" +
                "                i.rdb$field_name AS COLUMN_NAME,\r\n" +
                "                i.rdb$field_position AS COLUMN_POSITION,\r\n" +
                "                r.rdb$index_name AS INDEX_NAME,\r\n" +
                "                idx.rdb$index_type AS CONSTRAINT_TYPE\r\n" +
                "                from rdb$relation_constraints r, rdb$index_segments i, rdb$indices idx\r\n" +
                "                where (i.rdb$index_name = r.rdb$index_name) and\r\n" +
                "                (idx.rdb$index_name = r.rdb$index_name) and\r\n" +
                "                (r.rdb$constraint_type = 'PRIMARY KEY')";

            // A foreign key index names the index it references in RDB$FOREIGN_KEY. Joining both
            // indices to their segments, position by position, pairs source columns with referenced
            // columns.
            _schemaQueries.Relationships.Sql =
                "SELECT source_index.RDB$RELATION_NAME AS TABLE_NAME,\r\n" +
                "                     source_index.RDB$INDEX_NAME AS CONSTRAINT_NAME,\r\n" +
                "                     source_segments.RDB$FIELD_NAME AS COLUMN_NAME,\r\n" +
                "                     target_index.RDB$RELATION_NAME AS REFERENCED_TABLE_NAME,\r\n" +
                "                     target_segments.RDB$FIELD_NAME AS REFERENCED_COLUMN_NAME\r\n" +
                "                    FROM RDB$INDICES source_index JOIN RDB$INDICES target_index ON source_index.RDB$FOREIGN_KEY=target_index.RDB$INDEX_NAME\r\n" +
                "                    JOIN RDB$INDEX_SEGMENTS source_segments ON source_index.RDB$INDEX_NAME=source_segments.RDB$iNDEX_NAME\r\n" +
                "                    JOIN RDB$INDEX_SEGMENTS target_segments ON target_index.RDB$INDEX_NAME=target_segments.RDB$iNDEX_NAME" +
                " AND source_segments.RDB$FIELD_POSITION=target_segments.RDB$FIELD_POSITION";
        }

        /// <summary>
        /// An empty schema, not null, is set here. FindTable treats null and empty as equal, so
        /// either would match, but the relationship reader uses the same empty value.
        /// </summary>
        protected override void GetTableDetails(IDataReader reader, out string catalog, out string schema, out string tableName)
        {
            catalog = null;
            schema = "";
            tableName = reader["TABLE_NAME"] as string;
            TrimString(ref tableName);
        }

        protected override void GetColumnDetails(IDataReader reader, out string columnName, out string dataType, out long dataLength, out string defaultValue, out bool isNullable)
        {
            columnName = reader["COLUMN_NAME"] as string;
            // RDB$NULL_FLAG is 1 for a NOT NULL column and null otherwise.
            isNullable = (Convert.ToString(reader["NULLABLE"]).Trim() != "1");
            dataType = reader["DATA_TYPE"] as string;
            // A missing field length yields -1, the default passed here.
            dataLength = GetReaderValue<long>(reader, "DATA_LENGTH", -1);
            // The default value is taken as the reader returns it and is not trimmed, unlike the
            // names.
            defaultValue = reader["DATA_DEFAULT"] as string;

            // Trim any spaces off the strings
            TrimString(ref columnName);
            TrimString(ref dataType);
        }

        protected override string GetPrimaryKeyColumnName(IDataReader reader)
        {
            return reader["COLUMN_NAME"] as string;
        }

        /// <summary>
        /// CONSTRAINT_NAME here is the source index name from the relationships query.
        /// AddRelationshipToTable groups rows by it, so the columns of one composite foreign key
        /// land in one relationship.
        /// </summary>
        protected override void GetRelationshipDetails(IDataReader reader, out string columnName, out string referencedSchema, out string referencedTable, out string referencedColumn, out string constraintName)
        {
            columnName = reader["COLUMN_NAME"] as string;
            constraintName = reader["CONSTRAINT_NAME"] as string;

            // Set to empty so that FindTable can match a referenced table already loaded with an
            // empty schema.
            referencedSchema = "";
            referencedTable = reader["REFERENCED_TABLE_NAME"] as string;
            referencedColumn = reader["REFERENCED_COLUMN_NAME"] as string;

            // Trim any spaces off the strings
            TrimString(ref columnName);
            TrimString(ref constraintName);
            TrimString(ref referencedSchema);
            TrimString(ref referencedTable);
            TrimString(ref referencedColumn);
        }

        /// <summary>
        /// Left empty on purpose: there is no catalog or schema to filter on in Firebird, so no
        /// condition is added.
        /// </summary>
        protected override void AddWhereForSchemaOrCatalog(ref string sql, string catalog, string schema, string sqlSchemaTableName)
        {
        }

        /// <summary>
        /// The columns and primary-key queries both alias their source table as r with a
        /// RDB$RELATION_NAME column, so this condition fits either one. The sqlSchemaTableName
        /// argument is not used.
        /// </summary>
        protected override void AddWhereForTableName(TableInfo tableInfo, ref string sql, string sqlSchemaTableName)
        {
            AddSqlWhereParameter(ref sql, "r.RDB$RELATION_NAME", tableInfo.TableName);
        }
    }
}
