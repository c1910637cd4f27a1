/*
 * Provides the shared machinery of the model's objects: parts registered by name, related
 * properties, validation rules and a one-time initialisation step. Each part's Updated becomes
 * this object's Updated. Rules add and remove their messages in the shared ErrorMessages as parts
 * change. Values are read and written by name, falling back to reflection over the object's own
 * public properties. Actions queued through AddWaitingForInitialised run only after Initialise has
 * finished on the target object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// Base of the model's objects. Each object is made of named parts (properties, lookups,
    /// references and child collections), related properties and rules; a change to a part raises
    /// Updated, and the broken rules' messages are kept in ErrorMessages.
    /// </summary>
    internal abstract class ViewableClass : IViewableClass
    {
        /// <summary>
        /// Keyed by part name; a later part with the same name replaces the earlier one for lookups
        /// by name.
        /// </summary>
        private readonly Dictionary<string, IObjectPart> _parts = new Dictionary<string, IObjectPart>();
        private readonly List<IInitialisable> _relatedProperties = new List<IInitialisable>();
        private readonly List<Rule> _rules = new List<Rule>();
        private readonly ErrorMessages _errorMessages = new ErrorMessages();
        /// <summary>
        /// Actions that other objects queued to run once this object is initialised.
        /// </summary>
        private readonly List<Action> _waitingForInitialised = new List<Action>();
        /// <summary>
        /// Written only through the virtual SetParent, which a subclass can override to react to a
        /// new parent.
        /// </summary>
        private IViewableClass _parent;
        private bool _isInitialised;

        public abstract string Name { get; }

        public abstract string Description { get; }

        public event EventHandler Updated;

        public event EventHandler Deleted;

        public ErrorMessages ErrorMessages
        {
            get { return _errorMessages; }
        }

        public IViewableClass Parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        protected virtual void SetParent(IViewableClass parent)
        {
            _parent = parent;
        }

        public void SetAsChildOf(IViewableClass parent)
        {
            Parent = parent;
        }

        #region Parts

        public Property<T> AddProperty<T>(string name)
        {
            return AddProperty(new Property<T>(name));
        }

        public Property<T> AddProperty<T>(string name, T defaultValue)
        {
            Property<T> property = new Property<T>(name);
            // The default is set before the part is registered and goes straight into the field,
            // so it raises no Updated and leaves the part clean.
            property.SetDefaultValue(defaultValue);
            return AddProperty(property);
        }

        public Property<T> AddProperty<T>(Property<T> property)
        {
            AddPart(property);
            return property;
        }

        public ChildCollection<T> AddChildCollection<T>(string name) where T : class, IViewableCol
        {
            ChildCollection<T> childCollection = new ChildCollection<T>(this, null, name);
            AddPart(childCollection);
            return childCollection;
        }

        /// <summary>
        /// A part holding one child object, whose parent becomes this object.
        /// </summary>
        public Reference<T> AddReference<T>(string name) where T : class, IViewableClass
        {
            Reference<T> reference = new Reference<T>(this, name);
            AddPart(reference);
            return reference;
        }

        private void AddPart(IObjectPart part)
        {
            _parts[part.PropertyName] = part;
            // The part's name is dropped here: any change to any part is reported as the whole
            // object being updated.
            part.Updated += delegate { FireUpdated(); };
        }

        public RelatedProperty<TLocal, TRelated> AddRelatedProperty<TLocal, TRelated>(ObjectPart<TLocal> localProperty,
            ObjectPart<TRelated> relatedProperty, DetermineValueDelegate<TLocal, TRelated> determineValueDelegate)
            where TLocal : IComparable
        {
            RelatedProperty<TLocal, TRelated> relatedPropertyLink =
                new RelatedProperty<TLocal, TRelated>(localProperty, relatedProperty, determineValueDelegate);
            // Related properties are only kept so that Initialise can initialise them with the
            // object.
            _relatedProperties.Add(relatedPropertyLink);
            return relatedPropertyLink;
        }

        public object GetPropertyValue(string propertyName)
        {
            IObjectPart part;
            // A part takes precedence over a public property of the same name on the object
            // itself.
            if (_parts.TryGetValue(propertyName, out part)) return part.ObjectValue;
            return GetCustomPropertyValue(propertyName);
        }

        public void SetPropertyValue(string propertyName, object value)
        {
            IObjectPart part;
            // A name with no part goes to reflection, which ignores names without a writable
            // public property.
            if (_parts.TryGetValue(propertyName, out part)) part.ObjectValue = value;
            else SetCustomPropertyValue(propertyName, value);
        }

        /// <summary>
        /// Reads a name that no part holds from the object's own public property of that name,
        /// such as Description; null when there is none.
        /// </summary>
        protected virtual object GetCustomPropertyValue(string propertyName)
        {
            PropertyInfo propertyInfo = GetType().GetProperty(propertyName);
            return propertyInfo == null ? null : propertyInfo.GetValue(this, null);
        }

        protected virtual void SetCustomPropertyValue(string propertyName, object value)
        {
            PropertyInfo propertyInfo = GetType().GetProperty(propertyName);
            if (propertyInfo != null && propertyInfo.CanWrite) propertyInfo.SetValue(this, value, null);
        }

        #endregion

        #region Rules

        public void AddRuleCompulsory(IObjectPart property)
        {
            // An empty message makes CompulsoryRule build its default text from the part's name.
            AddRuleCompulsory(property, "");
        }

        /// <summary>
        /// An empty message gives the default one.
        /// </summary>
        public void AddRuleCompulsory(IObjectPart property, string message)
        {
            AddRule(new CompulsoryRule(this, property, message));
        }

        public CustomRule<T> AddRuleCustom<T>(T property, CustomRule<T>.ValidatorDelegate validatorDelegate) where T : IObjectPart
        {
            CustomRule<T> rule = new CustomRule<T>(property, validatorDelegate);
            AddRule(rule);
            return rule;
        }

        private void AddRule(Rule rule)
        {
            // Handing the rule the messages first enables it, because Validate returns early
            // without them. The rule is not validated here, so a broken rule shows no message
            // until its part next changes or Validate is called.
            rule.ErrorMessages = _errorMessages;
            _rules.Add(rule);
        }

        /// <summary>
        /// Takes every rule off, with its message.
        /// </summary>
        public void ClearRules()
        {
            // Setting null removes each rule's current message and makes its later Validate calls
            // do nothing.
            foreach (Rule rule in _rules) rule.ErrorMessages = null;
            _rules.Clear();
        }

        #endregion

        #region Initialisation

        public bool IsInitialised
        {
            get { return _isInitialised; }
        }

        /// <summary>
        /// Initialises every part (which fills the lookups) and related property, then runs the
        /// actions that were waiting for this object.
        /// </summary>
        public void Initialise()
        {
            // Iterates over a copy, so a part whose initialisation adds parts to this object does
            // not break the loop.
            foreach (IObjectPart part in new List<IObjectPart>(_parts.Values))
            {
                if (!part.IsInitialised) part.Initialise();
            }
            foreach (IInitialisable relatedProperty in _relatedProperties)
            {
                if (!relatedProperty.IsInitialised) relatedProperty.Initialise();
            }
            // Runs once parts and related properties are initialised, but before IsInitialised
            // turns true and before the waiting actions run.
            OnInitialise();
            _isInitialised = true;
            // Copied and cleared before running, so each queued action runs once, even if
            // Initialise is called again.
            List<Action> waiting = new List<Action>(_waitingForInitialised);
            _waitingForInitialised.Clear();
            foreach (Action action in waiting) action();
        }

        protected virtual void OnInitialise()
        {
        }

        /// <summary>
        /// Runs the action on the item now if it is initialised, or else once it is.
        /// </summary>
        public void AddWaitingForInitialised<T>(T item, Action<T> action) where T : IViewableClass
        {
            ViewableClass viewableClass = item as ViewableClass;
            // An item that is not a ViewableClass has no queue, so its action runs at once even
            // when it is uninitialised. Otherwise the action waits in the item's own queue, not
            // this object's.
            if (item.IsInitialised || viewableClass == null) action(item);
            else viewableClass._waitingForInitialised.Add(delegate { action(item); });
        }

        #endregion

        public bool IsDirty
        {
            get
            {
                // Only parts count; a child collection part reports its own items' flags, and
                // rules and related properties add nothing.
                foreach (IObjectPart part in _parts.Values)
                {
                    if (part.IsDirty) return true;
                }
                return false;
            }
        }

        public void ClearDirtyFlag()
        {
            foreach (IObjectPart part in _parts.Values) part.ClearDirtyFlag();
        }

        public void Delete()
        {
            // Deleting only raises Deleted; this class removes the object from nothing itself.
            FireDeleted();
        }

        protected void FireUpdated()
        {
            if (Updated != null) Updated(this, EventArgs.Empty);
        }

        protected void FireDeleted()
        {
            if (Deleted != null) Deleted(this, EventArgs.Empty);
        }
    }
}
