using System.Collections;
using FireStarter.BO.Base;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A collection of definitions owned by the definition that holds it, named by the
    /// collection.
    /// </summary>
    internal abstract class DefChildren<T, TParent> : ViewableCol<T, TParent>
        where T : class, IViewableClass
        where TParent : class, IViewableClass
    {
        private readonly string _name;

        protected DefChildren(string name, IEnumerable items, bool mustSort) : base(items, mustSort)
        {
            _name = name;
        }

        public override string Description
        {
            get { return _name; }
        }

        public override bool IsChildCollection
        {
            get { return true; }
        }

        public override string Name
        {
            get { return _name; }
        }
    }
}
