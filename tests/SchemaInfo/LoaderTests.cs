/*
 * Integration tests that build the same three-table schema on live MySQL, PostgreSQL and Firebird
 * servers and check what Loader.GetSchemaInfo reads back from each. Connection strings come from
 * environment variables, with local fallbacks. OpenWithSchema opens the connection, drops any old
 * tables and recreates them. AssertSchema then loads the schema and compares names in lower case,
 * since servers fold unquoted identifiers differently (PostgreSQL to lower case, Firebird to upper
 * case).
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using MySqlConnector;
using Npgsql;
using SchemaInfo;
using Xunit;

// The tests share one database on each server, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FireStarter.Tests.SchemaInfo
{
    /// <summary>
    /// Reads a small schema from each database that runs here: three tables, a one-column and a
    /// two-column foreign key, a default, a nullable and a not-null column. Connection settings
    /// come from the environment; the defaults are those tests/run.sh sets up.
    /// </summary>
    public class LoaderTests
    {
        /// <summary>
        /// The statements run in order, so customer and product exist before orderline's foreign
        /// keys refer to them. Note is nullable with no default, Status and Rating carry a text and
        /// a numeric default, and product has a two-column key.
        /// </summary>
        private static readonly string[] Schema =
        {
            "CREATE TABLE customer (CustomerID INT NOT NULL PRIMARY KEY, Name VARCHAR(50) NOT NULL, Note VARCHAR(100), Status VARCHAR(10) DEFAULT 'new', Rating INT DEFAULT 3)",
            "CREATE TABLE product (ProdCode VARCHAR(10) NOT NULL, ProdVersion INT NOT NULL, PRIMARY KEY (ProdCode, ProdVersion))",
            "CREATE TABLE orderline (OrderLineID INT NOT NULL PRIMARY KEY, CustomerID INT NOT NULL, ProdCode VARCHAR(10), ProdVersion INT, " +
            "CONSTRAINT fk_line_customer FOREIGN KEY (CustomerID) REFERENCES customer (CustomerID), " +
            "CONSTRAINT fk_line_product FOREIGN KEY (ProdCode, ProdVersion) REFERENCES product (ProdCode, ProdVersion))",
        };

        /// <summary>
        /// An unset variable falls back to the given default.
        /// </summary>
        internal static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }

        /// <summary>
        /// The same connection is handed back open so the caller can dispose it with using.
        /// </summary>
        internal static IDbConnection OpenWithSchema(IDbConnection connection)
        {
            connection.Open();
            // orderline is dropped first because it references the other two. Any exception from a
            // drop is swallowed, so a first run on an empty database still works.
            foreach (string table in new[] { "orderline", "product", "customer" })
            {
                try { Execute(connection, "DROP TABLE " + table); }
                catch (Exception) { /* not there yet */ }
            }
            // Errors while creating the tables are not caught and fail the test.
            foreach (string sql in Schema) Execute(connection, sql);
            return connection;
        }

        private static void Execute(IDbConnection connection, string sql)
        {
            // Each statement gets its own command, disposed right after it runs.
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        internal static IDbConnection MySqlConnection()
        {
            return new MySqlConnection(Setting("FS_MYSQL", "Server=localhost;Database=firestarter_test;User ID=firestarter;Password=firestarter"));
        }

        internal static IDbConnection PostgreSqlConnection()
        {
            return new NpgsqlConnection(Setting("FS_POSTGRESQL", "Host=localhost;Database=firestarter_test;Username=firestarter;Password=firestarter"));
        }

        // No pooling: the driver's pool-cleanup timer fires after the runner has unloaded the tests, and Mono hangs.
        internal static IDbConnection FirebirdConnection()
        {
            // The default string turns pooling off and takes its password from
            // FS_FIREBIRD_PASSWORD.
            return new FbConnection(Setting("FS_FIREBIRD", "DataSource=localhost;Database=/var/lib/firebird/3.0/data/firestarter_test.fdb;Pooling=false;User=SYSDBA;Password="
                + Setting("FS_FIREBIRD_PASSWORD", "")));
        }

        /// <summary>
        /// The name match ignores case. Single throws when the table is missing or appears twice,
        /// which fails the test.
        /// </summary>
        private static TableInfo Table(DatabaseInfo database, string name)
        {
            return database.Tables.Single(t => string.Equals(t.TableName, name, StringComparison.OrdinalIgnoreCase));
        }

        private static string[] Names(System.Collections.Generic.IEnumerable<ColumnInfo> columns)
        {
            return columns.Select(c => c.ColumnName.ToLower()).ToArray();
        }

        private static void AssertSchema(IDbConnection connection, bool hasDefaults)
        {
            using (OpenWithSchema(connection))
            {
                // The schema is read on the same open connection that created the tables.
                DatabaseInfo database = Loader.GetSchemaInfo(connection, null, null);

                // Sorted before comparing, so the order in which the loader returns tables does
                // not matter.
                Assert.Equal(new[] { "customer", "orderline", "product" },
                    database.Tables.Select(t => t.TableName.ToLower()).OrderBy(n => n).ToArray());
                TableInfo customer = Table(database, "customer");
                // Columns are expected in declaration order, which is why the checks below use
                // fixed indexes such as 1 for Name.
                Assert.Equal(new[] { "customerid", "name", "note", "status", "rating" }, Names(customer.Columns));
                ColumnInfo name = customer.Columns[1];
                // Only "CHAR" is checked, because servers name the VARCHAR type differently.
                Assert.Contains("CHAR", name.DataType.ToUpper());
                Assert.Equal(50, name.DataLength);
                Assert.False(name.Nullable);
                Assert.True(customer.Columns[2].Nullable);
                // Defaults come back as bare text, "new" without quotes and 3 as "3"; Firebird
                // skips this check.
                if (hasDefaults) Assert.Equal(new[] { "new", "3" }, new[] { customer.Columns[3].DefaultValue, customer.Columns[4].DefaultValue });
                Assert.Null(customer.Columns[2].DefaultValue);
                Assert.Equal(new[] { "customerid" }, Names(customer.PrimaryKey));
                // Primary key entries are the same ColumnInfo objects as in Columns, not copies.
                Assert.Same(customer.Columns[0], customer.PrimaryKey[0]);
                Assert.Equal(new[] { "prodcode", "prodversion" }, Names(Table(database, "product").PrimaryKey));

                TableInfo line = Table(database, "orderline");
                // Relationships sit on the referencing table, so customer has none and orderline
                // has one per foreign key.
                Assert.Empty(customer.Relationships);
                Assert.Equal(2, line.Relationships.Count);
                RelationshipInfo toCustomer = line.Relationships.Single(r => r.ReferencedTable == customer);
                Assert.Equal("customerid:customerid", (toCustomer.RelatedColumns.Single().Column.ColumnName + ":"
                    + toCustomer.RelatedColumns.Single().RelatedColumn).ToLower());
                RelationshipInfo toProduct = line.Relationships.Single(r => r.ReferencedTable == Table(database, "product"));
                // The two-column key's pairs are expected in their declared order.
                Assert.Equal(new[] { "prodcode:prodcode", "prodversion:prodversion" },
                    toProduct.RelatedColumns.Select(c => (c.Column.ColumnName + ":" + c.RelatedColumn).ToLower()).ToArray());
                // CustomerID, at index 1, is part of a foreign key, while the primary key column
                // OrderLineID is not.
                Assert.True(line.isForeignKeyColumn(line.Columns[1]));
                Assert.False(line.isForeignKeyColumn(line.Columns[0]));
            }
        }

        [Fact]
        public void GetSchemaInfo_MySql_ReadsTablesColumnsKeysAndForeignKeys()
        {
            AssertSchema(MySqlConnection(), true);
        }

        [Fact]
        public void GetSchemaInfo_PostgreSql_ReadsTablesColumnsKeysAndForeignKeys()
        {
            AssertSchema(PostgreSqlConnection(), true);
        }

        [Fact]
        public void GetSchemaInfo_Firebird_ReadsTrimmedTablesColumnsKeysAndForeignKeys()
        {
            // The given query reads defaults as compiled BLR, which comes back as no text.
            AssertSchema(FirebirdConnection(), false);
        }

        [Fact]
        public void GetSchemaInfo_UnknownConnection_GivesNull()
        {
            // A connection of a type the loader does not read gives null rather than a
            // DatabaseInfo, even when it is never opened.
            Assert.Null(Loader.GetSchemaInfo(new OdbcConnection(), null, null));
        }
    }
}
