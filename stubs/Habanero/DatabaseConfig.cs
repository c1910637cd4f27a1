// Stand-in for the outside Habanero framework (namespace Habanero.DB): the database settings that
// FireStarter.BO reads, handing the connection on to the driver served for each vendor.
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using FirebirdSql.Data.FirebirdClient;
using MySqlConnector;
using Npgsql;

namespace Habanero.DB
{
    public class DatabaseConfig
    {
        private readonly string _server;
        private readonly string _port;
        private readonly string _database;
        private readonly string _userName;
        private readonly string _password;

        /// <summary>
        /// The vendor is one of MySql, PostgreSql, Firebird, SqlServer, Oracle and Access. An empty
        /// port leaves the driver's own.
        /// </summary>
        public DatabaseConfig(string vendor, string server, string database, string userName, string password, string port)
        {
            Vendor = vendor;
            _server = server;
            _database = database;
            _userName = userName;
            _password = password;
            _port = port;
        }

        public string Vendor { get; private set; }

        /// <summary>
        /// A new, unopened connection to the database; null for a vendor it does not know.
        /// </summary>
        public IDbConnection GetConnection()
        {
            bool hasPort = !string.IsNullOrEmpty(_port);
            switch (Vendor)
            {
                case "MySql":
                    MySqlConnectionStringBuilder mySql = new MySqlConnectionStringBuilder { Server = _server, Database = _database, UserID = _userName, Password = _password };
                    if (hasPort) mySql.Port = uint.Parse(_port);
                    return new MySqlConnection(mySql.ConnectionString);
                case "PostgreSql":
                    NpgsqlConnectionStringBuilder postgreSql = new NpgsqlConnectionStringBuilder { Host = _server, Database = _database, Username = _userName, Password = _password };
                    if (hasPort) postgreSql.Port = int.Parse(_port);
                    return new NpgsqlConnection(postgreSql.ConnectionString);
                case "Firebird":
                    FbConnectionStringBuilder firebird = new FbConnectionStringBuilder { DataSource = _server, Database = _database, UserID = _userName, Password = _password };
                    if (hasPort) firebird.Port = int.Parse(_port);
                    return new FbConnection(firebird.ConnectionString);
                case "SqlServer":
                    SqlConnectionStringBuilder sqlServer = new SqlConnectionStringBuilder { DataSource = hasPort ? _server + "," + _port : _server, InitialCatalog = _database, UserID = _userName, Password = _password };
                    return new SqlConnection(sqlServer.ConnectionString);
                case "Oracle":
                    OracleConnectionStringBuilder oracle = new OracleConnectionStringBuilder { DataSource = _server + (hasPort ? ":" + _port : "") + "/" + _database, UserID = _userName, Password = _password };
                    return new OracleConnection(oracle.ConnectionString);
                case "Access":
                    OleDbConnectionStringBuilder access = new OleDbConnectionStringBuilder { Provider = "Microsoft.Jet.OLEDB.4.0", DataSource = _database };
                    if (!string.IsNullOrEmpty(_password)) access["Jet OLEDB:Database Password"] = _password;
                    return new OleDbConnection(access.ConnectionString);
            }
            return null;
        }
    }
}
