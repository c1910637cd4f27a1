// Stand-in for the outside Habanero framework (namespace Habanero.DB): only the members that
// FireStarter.BO calls.
using Habanero.Base;

namespace Habanero.DB
{
    /// <summary>
    /// Lookup items loaded by an SQL query.
    /// </summary>
    public class DatabaseLookupList : ILookupList
    {
        public DatabaseLookupList(string sqlString, int timeOut, string className)
        {
            SqlString = sqlString;
            TimeOut = timeOut;
            ClassName = className;
        }

        public string SqlString { get; private set; }

        public int TimeOut { get; private set; }

        public string ClassName { get; private set; }
    }
}
