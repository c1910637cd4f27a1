using System.Collections;
using System.Collections.Generic;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Named values, such as parameters or lookup items. Built from a dictionary, each entry
    /// becomes a pair of the key's and the value's text.
    /// </summary>
    internal class DefKeyValuePairs<TParent> : DefChildren<DefKeyValuePair, TParent> where TParent : class, IViewableClass
    {
        public DefKeyValuePairs() : this(true)
        {
        }

        /// <summary>
        /// Without mustSort the pairs keep the order they are added in.
        /// </summary>
        public DefKeyValuePairs(bool mustSort) : this(null, mustSort)
        {
        }

        public DefKeyValuePairs(IDictionary dictionary) : this(dictionary, true)
        {
        }

        public DefKeyValuePairs(IDictionary dictionary, bool mustSort) : base("KeyValuePairs", ToPairs(dictionary), mustSort)
        {
        }

        private static IEnumerable ToPairs(IDictionary dictionary)
        {
            if (dictionary == null) return null;
            List<DefKeyValuePair> pairs = new List<DefKeyValuePair>();
            foreach (DictionaryEntry entry in dictionary)
            {
                pairs.Add(new DefKeyValuePair(entry.Key.ToString(), entry.Value == null ? null : entry.Value.ToString()));
            }
            return pairs;
        }

        public bool FindItem(string key, out DefKeyValuePair item)
        {
            item = ChildrenList().Find(pair => pair.Key == key);
            return item != null;
        }
    }
}
