/*
 * Holds viewable objects wrapped in WeakReferenceItem entries. Add wraps each object in a new
 * item. Remove and Contains scan the items one by one for the entry whose ReferencedClass is that
 * same instance.
 */
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    internal class WeakReferenceCol<T> : ViewableColCol<WeakReferenceItem, IViewableClass> where T : IViewableClass
    {
        private string _description;
        private readonly bool _isChildCollection = false;

        public WeakReferenceCol(string description) : base(description)
        {
            _description = description;
        }

        /// <summary>
        /// Adding one object twice makes two items, and Remove then drops only the first match.
        /// </summary>
        public void Add(T viewableClass)
        {
            WeakReferenceItem item = new WeakReferenceItem(viewableClass);
            base.Add(item);
        }

        public void Remove(T viewableClass)
        {
            WeakReferenceItem itemToRemove = GetContainedItem(viewableClass);
            if (itemToRemove != null)
            {
                base.Remove(itemToRemove);
            }
        }

        public bool Contains(T viewableClass)
        {
            return GetContainedItem(viewableClass) != null;
        }

        private WeakReferenceItem GetContainedItem(T viewableClass)
        {
            foreach (WeakReferenceItem refItem in this)
            {
                // Casting both sides to object forces reference identity, so an equal but distinct
                // instance is not found.
                if ((object)refItem.ReferencedClass == (object)viewableClass)
                {
                    return refItem;
                }
            }
            return null;
        }

        public override bool IsChildCollection
        {
            get { return _isChildCollection; }
        }

        public override string Description
        {
            get { return _description; }
        }
    }
}
