/*
 * Wraps another viewable object behind a weak reference and relays that object's Updated and
 * Deleted events as this item's own. Reading the description and reading or writing custom
 * property values go to the target only while it is alive. Once it has been collected, reads
 * return empty strings and writes are dropped. Assigning a new target detaches the handlers from
 * the old target before attaching them to the new one.
 */
using System;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    internal class WeakReferenceItem : ViewableClass
    {
        /// <summary>
        /// Starts with a null target, so IsAlive is false until the constructor assigns one.
        /// </summary>
        private WeakReference _weakReference = new WeakReference(null);

        public WeakReferenceItem(IViewableClass viewableClass)
        {
            ReferencedClass = viewableClass;
        }

        #region Properties

        public IViewableClass ReferencedClass
        {
            // Returns null once the target has been garbage collected or none was set.
            get { return (IViewableClass)_weakReference.Target; }
            set { SetupReferencedClass(value); }
        }

        /// <summary>
        /// Unsubscribing before storing the new target stops a reassigned item from relaying the
        /// old object's events; assigning null only detaches.
        /// </summary>
        private void SetupReferencedClass(IViewableClass value)
        {
            if (_weakReference.IsAlive)
            {
                IViewableClass viewableClass = (IViewableClass)_weakReference.Target;
                viewableClass.Updated -= FireMyUpdated;
                viewableClass.Deleted -= FireMyDeleted;
            }
            _weakReference.Target = value;
            if (value != null)
            {
                // Subscribing makes the target hold delegates to this item, so the target keeps
                // this wrapper reachable, not the other way round.
                value.Updated += FireMyUpdated;
                value.Deleted += FireMyDeleted;
            }
        }

        private void FireMyUpdated(object sender, EventArgs e)
        {
            FireUpdated();
        }

        private void FireMyDeleted(object sender, EventArgs e)
        {
            FireDeleted();
        }

        #endregion

        #region Overrides
        
        public override string Description
        {
            get
            {
                // Once the target has been collected, the description is an empty string.
                if (_weakReference.IsAlive)
                    return ReferencedClass.Description;
                return "";
            }
        }

        public override string Name
        {
            // The name is fixed and does not depend on the target.
            get { return "WeakReferenceItem"; }
        }

        /// <summary>
        /// Writes go to the target's own SetPropertyValue; with no live target the value is
        /// discarded.
        /// </summary>
        protected override void SetCustomPropertyValue(string propertyName, object value)
        {
            if (_weakReference.IsAlive)
                ReferencedClass.SetPropertyValue(propertyName, value);
        }

        /// <summary>
        /// Reads come from the target's GetPropertyValue; with no live target an empty string is
        /// returned.
        /// </summary>
        protected override object GetCustomPropertyValue(string propertyName)
        {
            if (_weakReference.IsAlive)
                return ReferencedClass.GetPropertyValue(propertyName);
            return "";
        }

        #endregion

    }
}
