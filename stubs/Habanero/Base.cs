// Stand-in for the outside Habanero framework (namespaces Habanero.Base and
// Habanero.Base.Exceptions): only the members that FireStarter.BO calls.
using System;

namespace Habanero.Base
{
    public enum RelationshipType
    {
        Association,
        Aggregation
    }

    public enum DeleteParentAction
    {
        Prevent,
        DoNothing
    }

    public enum PropReadWriteRule
    {
        ReadWrite,
        ReadOnly
    }

    /// <summary>
    /// A filter over business objects; the modeller only names it.
    /// </summary>
    public class Predicate
    {
    }

    /// <summary>
    /// A source of lookup items for a property.
    /// </summary>
    public interface ILookupList
    {
    }
}

namespace Habanero.Base.Exceptions
{
    public class HabaneroApplicationException : Exception
    {
        public HabaneroApplicationException(string message) : base(message)
        {
        }
    }
}
