using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// Gives the items of any collection as T: an item that is not a T already is passed to T's
    /// constructor that takes it, such as a definition object built from its loaded definition.
    /// </summary>
    internal class ConvertibleCol<T> where T : IViewableClass
    {
        private readonly IEnumerable _items;

        public ConvertibleCol(IEnumerable items)
        {
            _items = items;
        }

        public IEnumerable<T> ConvertedCol
        {
            get
            {
                if (_items == null) yield break;
                foreach (object item in _items)
                {
                    if (item is T) yield return (T)item;
                    else yield return (T)Activator.CreateInstance(typeof(T),
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { item }, null);
                }
            }
        }
    }
}
