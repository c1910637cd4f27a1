// Stand-in for the outside Habanero framework (namespace Habanero.BO): only the members that
// FireStarter.BO calls.
using System.Collections;
using Habanero.Base;

namespace Habanero.BO
{
    /// <summary>
    /// The base class of generated business objects.
    /// </summary>
    public class BusinessObject
    {
    }

    /// <summary>
    /// Lookup items given as display text and value.
    /// </summary>
    public class SimpleLookupList : ILookupList
    {
        private readonly IDictionary _lookupList;

        public SimpleLookupList(IDictionary lookupList)
        {
            _lookupList = lookupList;
        }

        public IDictionary GetLookupList()
        {
            return _lookupList;
        }
    }

    /// <summary>
    /// Lookup items loaded from the objects of a class, filtered and ordered by criteria.
    /// </summary>
    public class BusinessObjectLookupList : ILookupList
    {
        public BusinessObjectLookupList(string className, object criteria, object orderCriteria)
        {
            ClassName = className;
            Criteria = criteria;
            OrderCriteria = orderCriteria;
        }

        public string ClassName { get; private set; }

        public object Criteria { get; private set; }

        public object OrderCriteria { get; private set; }
    }
}
