using System;
using System.Data;

namespace SchemaInfo
{
    /// <summary>
    /// Informationloader for PostgreSQL databases, through the standard INFORMATION_SCHEMA views.
    /// </summary>
    internal class SchemaInfoLoaderPostgreSql : InformationSchemaLoader2
    {
        /// <summary>
        /// When no schema is given, the default schema "public" is used, which leaves out the
        /// system schemas.
        /// </summary>
        public SchemaInfoLoaderPostgreSql(IDbConnection connection, string catalogue, string schema)
            : base(connection, catalogue, String.IsNullOrEmpty(schema) ? "public" : schema, true)
        {
        }
    }
}
