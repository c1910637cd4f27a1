using System.Data;

namespace SchemaInfo
{
    /// <summary>
    /// Informationloader for SQL Server databases, through the standard INFORMATION_SCHEMA views.
    /// </summary>
    internal class SchemaInfoLoaderSqlSvr : InformationSchemaLoader2
    {
        public SchemaInfoLoaderSqlSvr(IDbConnection connection, string catalogue, string schema)
            : base(connection, catalogue, schema, true)
        {
        }
    }
}
