/*
 * Holds the six connection settings of a project's database as named text values. DatabaseConfig
 * turns them into the framework's DatabaseConfig afresh on each read. TestConnection uses that
 * object to get a connection and open it, and it reports the outcome through its out message
 * instead of throwing.
 */
using System;
using System.Data;
using FireStarter.BO.Base;
using Habanero.DB;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// The database a project's classes are generated from.
    /// </summary>
    internal class DefDatabaseConfig : ViewableClass
    {
        /// <summary>
        /// All six values are kept as text, the port included.
        /// </summary>
        private readonly Property<string> _vendor;
        private readonly Property<string> _server;
        private readonly Property<string> _port;
        private readonly Property<string> _database;
        private readonly Property<string> _username;
        private readonly Property<string> _password;

        public DefDatabaseConfig()
        {
            _vendor = AddProperty<string>("Vendor");
            _server = AddProperty<string>("Server");
            _port = AddProperty<string>("Port");
            _database = AddProperty<string>("Database");
            _username = AddProperty<string>("Username");
            _password = AddProperty<string>("Password");
        }

        /// <summary>
        /// One of MySql, PostgreSql, Firebird, SqlServer, Oracle and Access.
        /// </summary>
        public string Vendor
        {
            get { return _vendor.Value; }
            set { _vendor.Value = value; }
        }

        public string Server
        {
            get { return _server.Value; }
            set { _server.Value = value; }
        }

        /// <summary>
        /// Empty for the vendor's usual port.
        /// </summary>
        public string Port
        {
            get { return _port.Value; }
            set { _port.Value = value; }
        }

        public string Database
        {
            get { return _database.Value; }
            set { _database.Value = value; }
        }

        public string Username
        {
            get { return _username.Value; }
            set { _username.Value = value; }
        }

        public string Password
        {
            get { return _password.Value; }
            set { _password.Value = value; }
        }

        /// <summary>
        /// The framework's settings for these values.
        /// </summary>
        public DatabaseConfig DatabaseConfig
        {
            // The framework object is rebuilt on every read, so it always reflects the current
            // values. Port is passed last, after Password, to follow the order of that
            // constructor's parameters.
            get { return new DatabaseConfig(Vendor, Server, Database, Username, Password, Port); }
        }

        /// <summary>
        /// Opens and closes a connection; when that fails, the message says why.
        /// </summary>
        public bool TestConnection(out string message)
        {
            try
            {
                // The using block disposes the connection, closing it again after a successful
                // Open.
                using (IDbConnection connection = DatabaseConfig.GetConnection())
                {
                    // A null connection is taken to mean the vendor name was not recognised; for
                    // example, Vendor "Foo" gives "No database vendor named Foo.".
                    if (connection == null)
                    {
                        message = "No database vendor named " + Vendor + ".";
                        return false;
                    }
                    // Opening is the actual test; a bad server, login or database throws here and
                    // is caught below.
                    connection.Open();
                }
                // On success the message is an empty string, not null.
                message = "";
                return true;
            }
            catch (Exception ex)
            {
                // Any exception becomes the message with a false result, whether it comes from
                // GetConnection, Open or disposal.
                message = ex.Message;
                return false;
            }
        }

        public override string Name
        {
            get { return "DatabaseConfig"; }
        }

        public override string Description
        {
            // For example, "SqlServer Sales"; a null part is joined as empty text.
            get { return Vendor + " " + Database; }
        }
    }
}
