/*
 * Defines one owner-to-related property pairing in a relationship key, with both sides held as
 * compulsory lookup properties. The owner choices come lazily from the full property list of the
 * class that owns the parent relationship. For the related side, setting the parent subscribes to
 * that relationship's related-class lookup, and each class change reloads the related choices. The
 * name properties read empty until a property object is resolved.
 */
using FireStarter.BO.Base;
using FireStarter.BO.Generic;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarter.BO.Definitions
{
    internal class DefRelationshipProp : ViewableClass
    {
        private LookupProperty<string, DefProperty> _ownerProperty;
        private LookupProperty<string, DefProperty> _relatedProperty;
        /// <summary>
        /// Not created here: it points at the parent relationship's own lookup and is set in
        /// SetupRelationship.
        /// </summary>
        private LookupProperty<string, DefClass> _relatedClass;

        public DefRelationshipProp()
        {
            _ownerProperty = new LookupProperty<string, DefProperty>("OwnerProperty", "PropertyName", InitialiseOwnerProperty);
            this.AddProperty(_ownerProperty);
            _relatedProperty = new LookupProperty<string, DefProperty>("RelatedProperty", "PropertyName", InitialiseRelatedProperty);
            this.AddProperty(_relatedProperty);

            this.AddRuleCompulsory(_ownerProperty, "");
            this.AddRuleCompulsory(_relatedProperty, "");

        }

        public DefRelationshipProp(RelPropDef relPropDef) : this()
        {
            if (relPropDef != null)
            {
                // Only the names are copied from the source definition; a null source leaves both
                // sides unset.
                _ownerProperty.Value = relPropDef.OwnerPropertyName;
                _relatedProperty.Value = relPropDef.RelatedClassPropName;
            }
        }

        protected override void OnInitialise()
        {
        }

        /// <summary>
        /// Fills the owner choices once, walking up through the DefRelationship to its DefClass; a
        /// null parent leaves them null for a later retry.
        /// </summary>
        private void InitialiseOwnerProperty()
        {
            if (_ownerProperty.LookupCollection == null)
            {
                var defRel = (DefRelationship)Parent;
                if (defRel == null) return;
                var defClass = (DefClass)defRel.Parent;
                if (defClass == null) return;
                IViewableCol properties = defClass.FullPropertiesList;
                _ownerProperty.LookupCollection = properties.ChildrenList();
            }
        }

        private void InitialiseRelatedProperty()
        {
            if (_relatedProperty.LookupCollection == null)
            {
                LoadRelatedPropList();
            }
        }

        private void LoadRelatedPropList()
        {
            // Before a parent relationship is set there is no related class to read, so the
            // choices stay as they are. A related lookup without a current class clears them, so
            // no properties from an earlier class are offered.
            if(_relatedClass == null) return;
            var defClass = _relatedClass.CurrentClass;
            if (defClass != null)
            {
                IViewableCol properties = defClass.FullPropertiesList;
                _relatedProperty.LookupCollection = properties.ChildrenList();
            }
            else { _relatedProperty.LookupCollection = null;}
        }

        protected override void SetParent(IViewableClass parent)
        {
            // The base runs first so that Parent is up to date before the related class is wired.
            base.SetParent(parent);
            SetupRelationship((DefRelationship)parent);
        }

        private void SetupRelationship(DefRelationship relationship)
        {
            if (relationship != null)
            {
                // The handler leaves the previous relationship's lookup before joining the new
                // one, so a re-parented pair reacts only to its current relationship.
                if (_relatedClass != null)
                {
                    _relatedClass.CurrentClassChanged -= RelatedClass_Updated;
                }
                _relatedClass = relationship.MyRelatedClass;
                if (_relatedClass != null)
                {
                    _relatedClass.CurrentClassChanged += RelatedClass_Updated;
                }
                LoadRelatedPropList();
            }
            else
            {
                // A null parent unhooks the handler and forgets the related class, but keeps the
                // related choices already loaded.
                if (_relatedClass != null)
                {
                    _relatedClass.CurrentClassChanged -= RelatedClass_Updated;
                }
                _relatedClass = null;
            }
        }

        private void RelatedClass_Updated(string propertyName)
        {
            LoadRelatedPropList();
        }

        public DefProperty OwnerProperty
        {
            get { return _ownerProperty.CurrentClass; }
            set { _ownerProperty.CurrentClass = value; }
        }

        public string OwnerPropertyName
        {
            get
            {
                // Empty unless the lookup has resolved a current property, even when a name value
                // is stored.
                return _ownerProperty.CurrentClass != null ? _ownerProperty.Value : "";
            }
        }

        public DefProperty RelatedProperty
        {
            get { return _relatedProperty.CurrentClass; }
            set { _relatedProperty.CurrentClass = value; }
        }

        public string RelatedPropertyName
        {
            get
            {
                return _relatedProperty.CurrentClass != null ? _relatedProperty.Value : "";
            }
        }

        public override string Name
        {
            get { return "RelationshipProperty"; }
        }

        public override string Description
        {
            // An unresolved side shows as empty, so a pair with neither side resolved reads " ->
            // ".
            get { return OwnerPropertyName + " -> " + RelatedPropertyName; }
        }
    }
}
