#region Using Directives

using System;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;
using FireStarter.BO.Base;
using FireStarter.BO.Generic;

#endregion

namespace FireStarter.BO.Definitions
{
    ///<summary>
    /// These classes define a single relationship. Key relationships
    /// are defined by a <see cref="RelationshipDef" />. Multiple relationships
    /// are defined by a <see cref="MultipleRelationshipDef" />.
    ///</summary>
    internal class DefRelationship : ViewableClass
    {
        #region "Declarations..."

        private readonly Property<string> _relationshipName;
        /// <summary>
        /// The list of choices is loaded on demand by InitialiseRelatedClass, from the sibling
        /// classes of the owning project.
        /// </summary>
        private readonly LookupProperty<string, DefClass> _relatedClass;
        /// <summary>
        /// The choices are the relationships of the related class that point back at the owning
        /// class, with this relationship left out.
        /// </summary>
        private readonly LookupProperty<string, DefRelationship> _reverseRelationship;
        private readonly Property<bool> _keepReferenceToRelatedObject, _owningBOHasForeignKey;
        private readonly Property<Cardinality> _cardinality;
        private readonly Property<string> _orderBy;
        private readonly Property<DeleteParentAction> _deleteParentAction;
        private readonly Property<RelationshipType> _relationshipType;
        private readonly Property<long> _timeOut;
        private readonly ChildCollection<DefRelationshipKey> _defRelationshipKey;
        private readonly CustomRule<Property<DeleteParentAction>> _deleteParentActionRule;
        /// <summary>
        /// Guards against re-entry, because the delete action rule validates the reverse
        /// relationship's rule, which in turn validates this one.
        /// </summary>
        private bool _isValidatingDeleteParentActionRule = false;
        /// <summary>
        /// Makes sure the handler on RelatedClass changes is attached only once, however often the
        /// lookup is rebuilt.
        /// </summary>
        private bool _isReverseRelationshipInitialised = false;

        #endregion

        #region "Constructors..."

        ///<summary>
        /// Constructs a new relationship
        ///</summary>
        public DefRelationship()
        {
            _relationshipName = AddProperty<string>(Naming.RelationshipName);
            _keepReferenceToRelatedObject = AddProperty<bool>("KeepReferenceToRelatedObject", true);
            _owningBOHasForeignKey = AddProperty<bool>(Naming.OwningBOHasForeignKey, true);
            _cardinality = AddProperty<Cardinality>("Cardinality", Cardinality.Single);
            _orderBy = AddProperty<string>("OrderBy");
            _deleteParentAction = AddProperty<DeleteParentAction>("DeleteParentAction", DeleteParentAction.Prevent);
            _relationshipType = AddProperty<RelationshipType>("RelationshipType", RelationshipType.Association);
            _timeOut = AddProperty<long>(Naming.Timeout);

            _relatedClass = new LookupProperty<string, DefClass>("RelatedClass", "ClassName", InitialiseRelatedClass);
            AddProperty(_relatedClass);

            _reverseRelationship = new LookupProperty<string, DefRelationship>(Naming.ReverseRelationship, "RelationshipName",
                                                                               InitialiseReverseRelationship);
            // When a reverse relationship is picked, it is pointed back at this one, and the
            // delete action rule runs again.
            _reverseRelationship.CurrentClassChanged += ReverseRelationship_OnCurrentClassChanged;
            AddProperty(_reverseRelationship);

            _defRelationshipKey = AddChildCollection<DefRelationshipKey>("RelationshipProperties");

            // rules / validations
            AddRuleCompulsory(_relationshipName);
            AddRuleCompulsory(_relatedClass);
            AddRuleCustom(_defRelationshipKey, HasMoreThanOneRelatedPropertyValidator);
            AddRuleCustom(_relationshipName, HasNoSpecialCharactersValidator);
            // The result of this rule depends on cardinality, the foreign key side and the reverse
            // relationship, so it is kept and rerun when those change.
            _deleteParentActionRule = AddRuleCustom(_deleteParentAction, AtLeastOneSideOfRelationshipIsDoNothing);
            // Changing cardinality or the foreign key side can make the delete action valid or
            // invalid without the delete action itself changing.
            _cardinality.Updated += delegate { _deleteParentActionRule.Validate(); };
            _owningBOHasForeignKey.Updated += delegate { _deleteParentActionRule.Validate(); };

            // Starts with an empty key, so the rule requiring at least one related property flags
            // a new relationship until properties are added.
            _defRelationshipKey.Value = new DefRelationshipKey();
        }

        /// <summary>
        /// Constructs a relationship based on the properties of the given relationshipDef
        /// </summary>
        /// <param name="relationshipDef">The relationshipDef to base this object on</param>
        public DefRelationship(RelationshipDef relationshipDef) : this()
        {
            // A null definition leaves the defaults from the parameterless constructor in place.
            if (relationshipDef == null) return;
            this.RelationshipName = relationshipDef.RelationshipName;
            this._relatedClass.Value = relationshipDef.RelatedObjectClassName;
            this.KeepReferenceToRelatedObject = relationshipDef.KeepReferenceToRelatedObject;
            this._defRelationshipKey.Value = new DefRelationshipKey(relationshipDef.RelKeyDef);
            this.RelationshipType = relationshipDef.RelationshipType;
            this.DeleteParentAction = relationshipDef.DeleteParentAction;
            // Only the name is set here; the matching relationship object is found later, when the
            // lookup list can be built.
            this.ReverseRelationshipName = relationshipDef.ReverseRelationshipName;
            

            // Only single relationships carry OwningBOHasForeignKey, and only multiple ones carry
            // ordering and timeout.
            MultipleRelationshipDef multipleRelationshipDef = relationshipDef as MultipleRelationshipDef;
            if (multipleRelationshipDef != null)
            {
                this.Cardinality = Cardinality.Multiple;
                this.OrderBy = multipleRelationshipDef.OrderCriteria.ToString();
                this.Timeout = multipleRelationshipDef.TimeOut;
            }
            else
            {
                this.Cardinality = Cardinality.Single;
                this.OwningBOHasForeignKey = relationshipDef.OwningBOHasForeignKey;
            }
            
        }

        #endregion

        #region Validators

        private ErrorMessage HasNoSpecialCharactersValidator(FireStarter.BO.Base.Property<string> property)
        {
            string relationshipName = property.Value;
            // A name not yet set is left to the compulsory rule.
            if (relationshipName == null) return null;
            // Underscores are allowed, so they are removed before the letters-or-numbers check;
            // "Order_Lines" is checked as "OrderLines".
            relationshipName = relationshipName.Replace("_", "");
            if (!Utilities.IsOnlyLettersOrNumbers(relationshipName))
            {
                return new ErrorMessage(this, "A relationship name can only contain letters and numbers.", MessageLevel.Error);
            }
            return null;
        }

        private ErrorMessage HasMoreThanOneRelatedPropertyValidator(ChildCollection<DefRelationshipKey> property)
        {
            DefRelationshipKey defRelationshipKey = property.Value;
            // A missing key is not flagged here; only a key with zero properties is.
            if (defRelationshipKey == null) return null;
            if (defRelationshipKey.Count == 0)
            {
                return new ErrorMessage(this,
                    "A relationship must have at least one related property.",
                    MessageLevel.Error);
            }
            return null;
        }

        private ErrorMessage AtLeastOneSideOfRelationshipIsDoNothing(Property<DeleteParentAction> property)
        {
            // Returns no error on the nested call, because the outer call is already working out
            // the result for both sides.
            if (_isValidatingDeleteParentActionRule) return null;
            _isValidatingDeleteParentActionRule = true;
            try
            {
                DefRelationship reverseRel = this.ReverseRelationship;
                if (reverseRel == null) return null;

                // Refreshes the reverse side's message as well, because its result depends on this
                // side's settings too.
                reverseRel._deleteParentActionRule.Validate();

                // A multiple side never gets this error; when it is one-to-many, the check falls
                // on the single side.
                if (this.Cardinality != Cardinality.Single) return null;
                if (reverseRel.Cardinality == Cardinality.Single)
                {
                    // In a one-to-one pair, the rule is checked only from the side that holds the
                    // foreign key, so each pair is judged once.
                    if (!this.OwningBOHasForeignKey) return null;
                    if (reverseRel.OwningBOHasForeignKey)
                    {
                        return new ErrorMessage(this,
                            "A one-to-one relationship must have only one side that has 'Owning BO Has Foreign Key' set to true.",
                            MessageLevel.Error);
                    }
                    DeleteParentAction reverseDeleteParentAction = reverseRel.DeleteParentAction;
                    if (_deleteParentAction.Value == DeleteParentAction.DoNothing || reverseDeleteParentAction == DeleteParentAction.DoNothing)
                        return null; 
                    return new ErrorMessage(this,
                        "In a two-way single relationship, at least one of the relationships must have a 'Do Nothing' Delete Action",
                        MessageLevel.Error);
                }
                // Reached when this side is single and the reverse side is multiple, which makes
                // this the single side of a one-to-many.
                if (this.DeleteParentAction == DeleteParentAction.DoNothing)
                    return null; 
                return new ErrorMessage(this,
                        "The single side of a one-to-many relationship must have a 'Do Nothing' Delete Action",
                        MessageLevel.Error);
            }
            finally
            {
                // Reset even when an exception is thrown, so later validations are not skipped.
                _isValidatingDeleteParentActionRule = false;
            }
        }

        #endregion

        ///<summary>
        /// The relationship cardinality: <see cref="FireStarter.BO.Definitions.Cardinality.Multiple" /> or 
        /// <see cref="FireStarter.BO.Definitions.Cardinality.Single" />.
        ///</summary>
        public Cardinality RelationshipCardinality
        {
            get { return this.Cardinality; }
        }

        internal LookupProperty<string, DefClass> MyRelatedClass
        {
            get { return _relatedClass; }
        }

        internal LookupProperty<string, DefRelationship> MyReverseRelationship
        {
            get { return _reverseRelationship; }
        }

        private void InitialiseRelatedClass()
        {
            // Built once; later calls keep the list they already have.
            if (_relatedClass.LookupCollection == null)
            {
                // The owning class and its project can be missing while the relationship is still
                // detached, and then the lookup stays empty.
                DefClass parent = (DefClass) Parent;
                if (parent == null) return;
                DefProject defProject = (DefProject)parent.Parent;
                if (defProject == null) return;
                IViewableCol classes = defProject.Classes;

                _relatedClass.LookupCollection = classes.ChildrenList();
            }
        }

        private void InitialiseReverseRelationship()
        {
            if (!_isReverseRelationshipInitialised)
            {
                // When the related class changes, the reverse relationship choices are rebuilt so
                // they match the new class.
                _relatedClass.CurrentClassChanged += delegate(string e)
                {
                    InitialiseReverseRelationship();
                };
                _isReverseRelationshipInitialised = true;
            }


            DefClass relatedClass = RelatedClass;
            if (relatedClass != null)
            {
                ViewableColCol<DefRelationship, DefClass>
                    relationshipDefs = new ViewableColCol<DefRelationship, DefClass>("Relationships");
                relationshipDefs.AddCollection(relatedClass.Relationships);
                // A relationship from a class to itself must not be offered as its own reverse.
                relationshipDefs.AddExcludedItem(this);
                FilteredCol<DefRelationship, DefClass> col = new FilteredCol<DefRelationship, DefClass>(relationshipDefs,
                                                                                           relationship =>
                                                                                           {
                                                                                               // Parent is read when the filter runs rather than
                                                                                               // when the list is built, so the current owning
                                                                                               // class is always used.
                                                                                               DefClass parent = (DefClass)Parent;
                                                                                               if (parent == null) return false;
                                                                                               return relationship.RelatedClassName == parent.ClassName;
                                                                                           });
                _reverseRelationship.LookupCollection = col.ChildrenList();
            }
            else
            {
                // With no related class, there are no reverse relationship choices.
                _reverseRelationship.LookupCollection = null;
            }
        }

        private void ReverseRelationship_OnCurrentClassChanged(string name)
        {
            DefRelationship reverseRelationship = this.ReverseRelationship;
            if (reverseRelationship != null)
            {
                // Only links back when the chosen reverse relationship points at this
                // relationship's owning class.
                if (reverseRelationship.RelatedClass == this.Parent)
                {
                    reverseRelationship.ReverseRelationship = this;
                }
            }
            // Runs even when the reverse relationship was cleared, so a stale error is removed.
            _deleteParentActionRule.Validate();
        }

        ///<summary>
        /// Creates a reverse relationship
        ///</summary>
        ///<exception cref="Exception">Throws an exception if this relationship already has a reverse.</exception>
        public void CreateReverseRelationship(GetReverseRelationshipNameDelegate getReverseRelationshipNameDelegate)
        {
            // Throws if this relationship already has a reverse relationship, rather than
            // replacing it.
            if (ReverseRelationship != null) throw new HabaneroApplicationException("This relationship already has a reverse relationship.");
            DefClass relatedClass = this.RelatedClass;
            DefClass defClass = (DefClass)Parent;

            DefRelationship newReverseRelationship = new DefRelationship();
            // Flips the cardinality: single becomes multiple, and multiple becomes single.
            newReverseRelationship.Cardinality = (this.Cardinality == Cardinality.Multiple) ? Cardinality.Single : Cardinality.Multiple;

            // The suggested name is the owning class name, made plural for a multiple side; for
            // example, "Customer" becomes "Customers". The delegate may replace it.
            string newReverseRelationshipName = defClass.ClassName;
            if (newReverseRelationship.Cardinality == Cardinality.Multiple)
            {
                newReverseRelationshipName = StringManipulation.Pluralize(newReverseRelationshipName);
            }
            if (getReverseRelationshipNameDelegate != null)
            {
                newReverseRelationshipName = getReverseRelationshipNameDelegate(newReverseRelationshipName);
            }
            newReverseRelationship.RelationshipName = newReverseRelationshipName;
            newReverseRelationship.RelatedClass = defClass;
            foreach (DefRelationshipProp defRelationshipProp in RelationshipProperties)
            {
                DefRelationshipProp newProp = new DefRelationshipProp();
                // The key is mirrored: each owner property becomes the related property on the
                // reverse side, and the other way round.
                newProp.OwnerProperty = defRelationshipProp.RelatedProperty;
                newProp.RelatedProperty = defRelationshipProp.OwnerProperty;
                newReverseRelationship.RelationshipProperties.Add(newProp);
            }

            // Added to the related class before the link is made, so its lookup can find this
            // relationship in that class's list.
            relatedClass.Relationships.Add(newReverseRelationship);

            // Setting this triggers the reverse side's handler, which points this relationship
            // back at the new one.
            newReverseRelationship.ReverseRelationship = this;
        }

        /// <summary>
            /// Name of the relationship
            /// </summary>
        public string RelationshipName
        {
            get { return _relationshipName.Value; }
            set { _relationshipName.Value = value; }
        }

        /// <summary>
            /// Determines whether a reference to the related object is kept
            /// or whether a new object is created each time the value is accessed
            /// </summary>
        public bool KeepReferenceToRelatedObject
        {
            get { return _keepReferenceToRelatedObject.Value; }
            set { _keepReferenceToRelatedObject.Value = value; }
        }

        /// <summary>
        /// Determines whether the foreign key is stored
        /// within the owning business object (default) or the
        /// related business object.  This is used in single
        /// relationships only.
        /// </summary>
        public bool OwningBOHasForeignKey
        {
            get { return _owningBOHasForeignKey.Value; }
            set { _owningBOHasForeignKey.Value = value; }
        }

        /// <summary>
            /// Gets the cardinality of this relationship: <see cref="FireStarter.BO.Definitions.Cardinality.Multiple" /> or
        /// <see cref="FireStarter.BO.Definitions.Cardinality.Single" />.
        /// </summary>
        public Cardinality Cardinality
        {
            get { return _cardinality.Value; }
            set { _cardinality.Value = value; }
        }

        /// <summary>
        /// The criteria by which to order the results of the related object collection.
        /// </summary>
        public string OrderBy
        {
            get { return _orderBy.Value; }
            set { _orderBy.Value = value; }
        }

        ///<summary>
        /// Gets or sets the type of this relationship. Defaults to an Association
        ///</summary>
        public Habanero.Base.RelationshipType RelationshipType
        {
            get { return _relationshipType.Value; }
            set { _relationshipType.Value = value; }
        }

        ///<summary>
        /// The timeout property is used to time-out the loading 
        /// procedure that is used to get related objects for multiple 
        /// relationships.  This is necessary in applications requiring 
        /// fast response times.  Specify this priroperty in milliseconds.
        /// In the case that that loading time of the objects in this 
        /// collection exceed the timeout setting, warnings will be 
        /// displayed.  These may be captured in the DataAccessor.Loaded
        /// event and handled appropriately (refer to MultipleRelationship).
        /// In this way you will be able to determine which relationships 
        /// may need improving performance in order to avoid the timeout 
        /// exceptions.
        /// </summary>
        public long Timeout
        {
            get { return _timeOut.Value; }
            set { _timeOut.Value = value; }
        }

        ///<summary>
        /// The delete action for relationships.  Options are: custom
        /// behaviour; prevent deletion of parent if there are child 
        /// objects remaining; delete the parent and all the children
        /// from the one relationship, and delete the parent and
        /// remove referential integrity from all the children (rather
        /// than being constrained to just one).
        /// The default value for a new relationship is to prevent
        /// deletion of the parent while it still has children.
        ///</summary>
        public DeleteParentAction DeleteParentAction
        {
            get { return _deleteParentAction.Value; }
            set { _deleteParentAction.Value = value; }
        }

        /// <summary>
        /// Gets or sets the related class
        /// </summary>
        public DefClass RelatedClass
        {
            get { return _relatedClass.CurrentClass; }
            set { _relatedClass.CurrentClass = value; }
        }

        /// <summary>
        /// Returns the related class name
        /// </summary>
        public string RelatedClassName
        {
            get { return _relatedClass.Value; }
            set { _relatedClass.Value = value; }
        }

        /// <summary>
        /// Exposes a reference to the reverse relationship
        /// </summary>
        public DefRelationship ReverseRelationship
        {
            get { return _reverseRelationship.CurrentClass; }
            set { _reverseRelationship.CurrentClass = value; }
        }

        /// <summary>
        /// Exposes a the name of the reverse relationship
        /// </summary>
        public string ReverseRelationshipName
        {
            get { return _reverseRelationship.Value; }
            set { _reverseRelationship.Value = value; }
        }
    
        /// <summary>
        /// Returns a collection of every property that is used to link
        /// the two classes in the relationship
        /// </summary>
        public DefRelationshipKey RelationshipProperties
        {
            get { return _defRelationshipKey.Value; }
        }

        ///<summary>
        /// The name that describes this relationship
        ///</summary>
        public override string Name
        {
            get { return "Relationship"; }
        }

        ///<summary>
        /// The short string representation of this relationship. The relationship name.
        ///</summary>
        public override string Description
        {
            get { return RelationshipName; }
        }

        protected override void SetCustomPropertyValue(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "RelationshipProperties" :
                    _defRelationshipKey.Value =  (DefRelationshipKey) value;
                    break;
            }
        }

        protected override object GetCustomPropertyValue(string propertyName)
        {
            switch (propertyName)
            {
                case "RelatedClass" :
                    return MyRelatedClass;
                case "RelationshipProperties":
                    return _defRelationshipKey.Value;
            }
            // Unknown names give an empty string rather than null.
            return "";
        }

        #region Nested type: GetReverseRelationshipNameDelegate

        /// <summary>
        /// Gets the suggested reverse name and returns the name to use.
        /// </summary>
        public delegate string GetReverseRelationshipNameDelegate(string suggestedName);

        #endregion

        #region Nested type: Naming

        internal static class Naming
        {
            public const string RelationshipName = "RelationshipName";
            public const string ReverseRelationship = "ReverseRelationship";
            public const string OwningBOHasForeignKey = "OwningBOHasForeignKey";
            public const string RelationshipProperties = "RelationshipProperties";
            public const string Timeout = "Timeout";
        }

        #endregion
    }
}
