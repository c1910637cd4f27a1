/*
 * Reuses the information-schema loader for MySQL. When no schema is given, it falls back to the
 * connection's current database. It also replaces the relationships query with foreign-key
 * constraint rows, ordered by schema, table, constraint and column position, so each constraint's
 * columns come in sequence.
 */
using System;
using System.Data;

namespace SchemaInfo
{
    class SchemaInfoLoaderMySql : InformationSchemaLoader2
    {
        public SchemaInfoLoaderMySql(IDbConnection connection, string catalogue, string schema)
            : base(connection, catalogue, String.IsNullOrEmpty(schema) ? connection.Database : schema, false)
        {
            string sql = BuildConstraintColumnSql();
            AddSqlWhereParameter(ref sql, "TAB_CONST.CONSTRAINT_TYPE", "FOREIGN KEY");
            sql += " ORDER BY TAB_CONST.TABLE_SCHEMA, TAB_CONST.TABLE_NAME,  TAB_CONST.CONSTRAINT_NAME, COL_USAGE.ORDINAL_POSITION ";
            _schemaQueries.Relationships.Sql = sql;
            _schemaQueries.Relationships.TableInfoSourceTable = "TAB_CONST";
        }
    }
}
