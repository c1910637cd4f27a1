/*
 * Holds database connection settings as six independently settable strings with no validation.
 * Every value starts as null. Port is kept as text, so nothing here checks that it is numeric.
 */
namespace FireStarter.CodeGeneration
{
    public class DatabaseSettings
    {
        private string _vendor;
        private string _server;
        private string _port;
        private string _database;
        private string _username;
        /// <summary>
        /// The password is held as plain text and returned unchanged by its getter.
        /// </summary>
        private string _password;

        public string Vendor
        {
            get { return _vendor; }
            set { _vendor = value; }
        }

        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }

        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string Database
        {
            get { return _database; }
            set { _database = value; }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
