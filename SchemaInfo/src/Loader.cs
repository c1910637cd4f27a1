/*
 * Builds and fills a DatabaseInfo for one catalogue and schema. It picks a provider-specific
 * loader from the connection's runtime type, runs its LoadDatabase, and returns that loader's
 * DatabaseInfo. The type name is matched by case-insensitive substring, or by a direct type check,
 * and the first test that matches wins. For example, any type whose full name contains "MySql"
 * takes the MySQL loader before the later tests are reached. A connection that matches none of the
 * tests gets null instead of an empty DatabaseInfo.
 */
using System;
using System.Data;

namespace SchemaInfo
{
    public static class Loader
    {
        public static DatabaseInfo GetSchemaInfo(IDbConnection connection, string catalogue, string schema)
        {
            SchemaInfoLoader schemaInfoLoader = null;
            var typeName = connection.GetType().FullName;

            if (typeName.IndexOf("MySql", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                schemaInfoLoader = new SchemaInfoLoaderMySql(connection, catalogue, schema);
            }
            else if (connection is System.Data.SqlClient.SqlConnection)
            {
                schemaInfoLoader = new SchemaInfoLoaderSqlSvr(connection, catalogue, schema);
            }
            else if (typeName.IndexOf("Oracle", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                schemaInfoLoader = new SchemaInfoLoaderOracle(connection, catalogue, schema);
            }
            else if (typeName.IndexOf("Npgsql.NpgsqlConnection", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                schemaInfoLoader = new SchemaInfoLoaderPostgreSql(connection, catalogue, schema);
            }
            else if (typeName.IndexOf("Firebird", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                schemaInfoLoader = new SchemaInfoLoaderFirebird(connection, catalogue, schema);
            }
            else if (connection is System.Data.OleDb.OleDbConnection)
            {
                schemaInfoLoader = new SchemaInfoLoaderOleDb(connection, catalogue, schema);
            }
            
            // Loading happens only here, after construction, so each loader's constructor just
            // prepares its queries and the catalogue/schema target.
            if (schemaInfoLoader != null)
            {
                schemaInfoLoader.LoadDatabase();
                return schemaInfoLoader.DatabaseInfo;
            }
            else
                return null;
        }
    }
}
