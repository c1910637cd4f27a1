/*
 * Reads Oracle table, column, primary-key and foreign-key metadata from the ALL_ dictionary views
 * by replacing the SQL in the inherited _schemaQueries after the base constructor has run. The
 * primary-key and relationship queries come from one shared constraint-column SELECT, each
 * narrowed by its own constraint type. Bind parameters use the ":" prefix, and a table or
 * constraint is filtered by its OWNER column only when a schema is given.
 */
using System.Data;

namespace SchemaInfo
{
    /// <summary>
    /// Informationloader for Oracle databases, through the ALL_ dictionary views. The columns are
    /// named as in INFORMATION_SCHEMA, so the rows are read as there; the schema is the owner.
    /// </summary>
    internal class SchemaInfoLoaderOracle : InformationSchemaLoader2
    {
        public SchemaInfoLoaderOracle(IDbConnection connection, string catalogue, string schema)
            : base(connection, catalogue, schema, true)
        {
            // ALL_TABLES has no catalog column, so NULL is selected under the TABLE_CATALOG alias,
            // and OWNER stands in as the schema.
            _schemaQueries.Tables.Sql =
                "SELECT NULL AS TABLE_CATALOG, OWNER AS TABLE_SCHEMA, TABLE_NAME FROM ALL_TABLES ORDER BY OWNER, TABLE_NAME";
            _schemaQueries.Tables.TableInfoSourceTable = null;

            // COLUMN_ID is the column's position in its table, so the columns come back in their
            // defined order.
            _schemaQueries.Columns.Sql =
                "SELECT COLUMN_NAME, DATA_TYPE, DATA_LENGTH AS CHARACTER_MAXIMUM_LENGTH, DATA_DEFAULT AS COLUMN_DEFAULT, " +
                "NULLABLE AS IS_NULLABLE FROM ALL_TAB_COLUMNS ORDER BY COLUMN_ID";

            // The LEFT JOIN pairs the columns of a foreign key with the columns of the key it
            // references by POSITION. For a key (A, B) that references (X, Y), A is paired with X
            // and B with Y. A primary key has no R_OWNER or R_CONSTRAINT_NAME, so its REFERENCED_
            // columns come out null.
            string constraintColumnSql =
                "SELECT CONS.OWNER AS TABLE_SCHEMA, CONS.TABLE_NAME, CONS.CONSTRAINT_NAME, COLS.COLUMN_NAME, " +
                "REF_COLS.OWNER AS REFERENCED_TABLE_SCHEMA, REF_COLS.TABLE_NAME AS REFERENCED_TABLE_NAME, " +
                "REF_COLS.COLUMN_NAME AS REFERENCED_COLUMN_NAME " +
                "FROM ALL_CONSTRAINTS CONS " +
                "JOIN ALL_CONS_COLUMNS COLS ON COLS.OWNER = CONS.OWNER AND COLS.CONSTRAINT_NAME = CONS.CONSTRAINT_NAME " +
                "LEFT JOIN ALL_CONS_COLUMNS REF_COLS ON REF_COLS.OWNER = CONS.R_OWNER " +
                "AND REF_COLS.CONSTRAINT_NAME = CONS.R_CONSTRAINT_NAME AND REF_COLS.POSITION = COLS.POSITION";
            // AddSqlWhereParameter rewrites its ref argument, so it works on a copy, and
            // constraintColumnSql stays unfiltered for the relationship query below.
            string sql = constraintColumnSql;
            AddSqlWhereParameter(ref sql, "CONS.CONSTRAINT_TYPE", "P");
            // ORDER BY is appended after the WHERE clause has been added, because it must follow
            // it.
            _schemaQueries.PrimaryKeys.Sql = sql + " ORDER BY COLS.POSITION";
            // CONS is the alias of ALL_CONSTRAINTS, whose OWNER column the schema filter below
            // qualifies with this name.
            _schemaQueries.PrimaryKeys.TableInfoSourceTable = "CONS";

            sql = constraintColumnSql;
            // Constraint type R selects referential constraints, which are foreign keys.
            AddSqlWhereParameter(ref sql, "CONS.CONSTRAINT_TYPE", "R");
            // Sorting by owner, table and constraint keeps the rows of each multi-column foreign
            // key together and in key order.
            _schemaQueries.Relationships.Sql = sql + " ORDER BY CONS.OWNER, CONS.TABLE_NAME, CONS.CONSTRAINT_NAME, COLS.POSITION";
            _schemaQueries.Relationships.TableInfoSourceTable = "CONS";
        }

        protected override string ParameterPrefix
        {
            // Oracle bind variables are written as :name.
            get { return ":"; }
        }

        protected override void GetTableDetails(IDataReader reader, out string catalog, out string schema, out string tableName)
        {
            catalog = null;
            // "as string" turns a DBNull or non-string value into null instead of throwing.
            schema = reader["TABLE_SCHEMA"] as string;
            tableName = reader["TABLE_NAME"] as string;
        }

        /// <summary>
        /// Oracle has no catalog; the schema is the owner.
        /// </summary>
        protected override void AddWhereForSchemaOrCatalog(ref string sql, string catalog, string schema, string sqlSchemaTableName)
        {
            // With a null or empty schema no OWNER filter is added, so the query reads every owner
            // the ALL_ views show.
            if (!string.IsNullOrEmpty(schema)) AddSqlWhereParameter(ref sql, Qualify(sqlSchemaTableName, "OWNER"), schema);
        }
    }
}
