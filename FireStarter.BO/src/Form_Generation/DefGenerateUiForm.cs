/*
 * Describes one form to generate: a Generate flag plus five names, each tied through a lookup
 * property to an item in a list that the property's initialisation delegate fills lazily. The
 * class list comes from the project two parents up, and the form type list from the direct parent.
 * CurrentClassChanged handlers make the UI and child relationship lists follow the selected class,
 * and the child UI list follow the selected relationship's related class. When a UI list is set
 * and nothing in it is selected, a UI named "default" is picked if the list has one.
 */
using FireStarter.BO.Definitions;
using FireStarter.BO.Base;

namespace FireStarter.BO.Form_Generation
{
    internal class DefGenerateUiForm: ViewableClass
    {
        /// <summary>
        /// The constructor passes a Naming constant only for ChildUiDef; the other properties are
        /// created with string literals of the same text.
        /// </summary>
        internal static class Naming
        {
            public const string Generate = "Generate";
            public const string ClassForGeneration = "ClassForGeneration";
            public const string UiDef = "UiDef";
            public const string ChildRelationship = "ChildRelationship";
            public const string FormType="FormType";
            public const string ChildUiDef="ChildUiDef";
        }

        private Property<bool> _generate;
        private LookupProperty<string, DefClass> _classForGeneration;
        private LookupProperty<string,DefFormType> _formType;
        private LookupProperty<string, DefUi> _uiDef;
        private LookupProperty<string, DefRelationship> _childRelationship;
        private LookupProperty<string, DefUi> _childUiDef;

        public DefGenerateUiForm()
        {
            // Generate starts as true.
            _generate = AddProperty("Generate",true);
            // Each lookup matches on the named property of its items; ClassForGeneration, for
            // example, stores a class's ClassName.
            _classForGeneration = new LookupProperty<string, DefClass>("ClassForGeneration", "ClassName", InitialiseClassForGeneration);
            AddProperty(_classForGeneration);
            _formType = new LookupProperty<string, DefFormType>("FormType", "FormTypeName", InitialiseFormType);
            AddProperty(_formType);
            _uiDef = new LookupProperty<string, DefUi>("UiDef", "UiName", InitialiseUiDef);
            AddProperty(_uiDef);
            _childRelationship = new LookupProperty<string, DefRelationship>("ChildRelationship", "RelationshipName", InitialiseChildRelationship);
            AddProperty(_childRelationship);
            _childUiDef = new LookupProperty<string, DefUi>(Naming.ChildUiDef, "UiName", InitialiseChildUiDef);
            AddProperty(_childUiDef);

            // ClassForGeneration is the only property given the compulsory rule.
            AddRuleCompulsory(_classForGeneration, "");
        }

        internal LookupProperty<string, DefClass> MyClassForGeneration
        {
            get
            {
                return _classForGeneration;
            }
        }

        private void InitialiseClassForGeneration()
        {
            // The list is filled only while it is null; if the form is not under a DefGenerateUis
            // inside a DefProject, the method returns and the list stays null. The casts throw if
            // a parent is of another type.
            if (_classForGeneration.LookupCollection == null)
            {
                DefGenerateUis defGenerateUis = (DefGenerateUis)this.Parent;
                if (defGenerateUis == null) return;
                DefProject defProject = (DefProject)defGenerateUis.Parent;
                if (defProject == null) return;
                _classForGeneration.LookupCollection = defProject.Classes.ChildrenList();
            }
        }

        internal LookupProperty<string,DefFormType> MyFormType
        {
            get
            {
                return _formType;
            }
        }

        private void InitialiseFormType()
        {
            if (_formType.LookupCollection == null)
            {
                // Form types come from the direct parent; with no parent the list stays null.
                DefGenerateUis defGenerateUis = (DefGenerateUis)this.Parent;
                if (defGenerateUis == null) return;
                _formType.LookupCollection = defGenerateUis.FormTypes.ChildrenList();
            }

        }

        internal LookupProperty<string, DefUi> MyUiDef
        {
            get
            {
                return _uiDef;
            }
        }

        private void InitialiseUiDef()
        {
            if (_uiDef.LookupCollection == null)
            {
                // Hooks the class lookup so that each change of selected class rebuilds the UI
                // list, then builds the list once for the current class.
                MyClassForGeneration.CurrentClassChanged += (propertyName) => UpdateUiDefLookupCollection();
                UpdateUiDefLookupCollection();
            }
        }

        private void UpdateUiDefLookupCollection()
        {
            DefClass defClass = MyClassForGeneration.CurrentClass;
            if (defClass != null)
            {
                DefUis defUis = defClass.Uis;
                // Assigning the new list matches the stored UI name again against this class's
                // UIs, so a name that also exists in the new class stays selected.
                _uiDef.LookupCollection = defUis.ChildrenList();
                DefUi defDefaultUi;
                // The default UI is chosen only when that match found nothing, so an existing
                // selection is kept.
                if (_uiDef.CurrentClass == null && defUis.FindUi("default", out defDefaultUi))
                {
                    _uiDef.CurrentClass = defDefaultUi;
                }
            }
            else
            {
                // With no class the list is cleared, which clears the selected UI but keeps its
                // name.
                _uiDef.LookupCollection = null;
            }
        }

        internal LookupProperty<string,DefRelationship> MyChildRelationship
        {
            get
            {
                return _childRelationship;
            }
        }

        private void InitialiseChildRelationship()
        {
            if (_childRelationship.LookupCollection == null)
            {
                MyClassForGeneration.CurrentClassChanged += (propertyName) => UpdateChildRelationshipLookupCollection();
                UpdateChildRelationshipLookupCollection();
            }
        }

        private void UpdateChildRelationshipLookupCollection()
        {
            DefClass defClass = MyClassForGeneration.CurrentClass;
            if (defClass != null)
            {
                // Changing the list can change the selected relationship, which raises its
                // CurrentClassChanged and so rebuilds the child UI list in turn.
                _childRelationship.LookupCollection = defClass.Relationships.ChildrenList();
            }
            else
            {
                _childRelationship.LookupCollection = null;
            }
        }

        internal LookupProperty<string, DefUi> MyChildUiDef
        {
            get { return _childUiDef; }
        }

        private void InitialiseChildUiDef()
        {
            if (_childUiDef.LookupCollection == null)
            {
                // Chains on the relationship lookup, so a class change flows from class to
                // relationship to the child UI list.
                MyChildRelationship.CurrentClassChanged += (propertyName) => UpdateChildUiDefLookupCollection();
                UpdateChildUiDefLookupCollection();
            }
        }

        private void UpdateChildUiDefLookupCollection()
        {
            DefRelationship defRelationship = MyChildRelationship.CurrentClass;
            if (defRelationship != null)
            {
                // A relationship with no related class leaves no UI to choose, the same as having
                // no relationship.
                DefClass defClass = defRelationship.RelatedClass;
                if (defClass != null)
                {
                    DefUis defUis = defClass.Uis;
                    _childUiDef.LookupCollection = defUis.ChildrenList();
                    DefUi defDefaultUi;
                    if (_childUiDef.CurrentClass == null && defUis.FindUi("default", out defDefaultUi))
                    {
                        _childUiDef.CurrentClass = defDefaultUi;
                    }

                }
                else
                {
                    _childUiDef.LookupCollection = null;
                }
            }
            else
            {
                _childUiDef.LookupCollection = null;
            }
        }


        public bool Generate
        {
            set { _generate.Value = value; }
            get { return _generate.Value; }
        }

        public DefClass ClassForGeneration
        {
            // The object setters select an item and copy its lookup value; the Name setters search
            // the list for a matching item instead.
            set { _classForGeneration.CurrentClass = value; }
            get { return _classForGeneration.CurrentClass; }
        }

        public string ClassForGenerationName
        {
            set { _classForGeneration.Value = value; }
            get { return _classForGeneration.Value; }
        }

        public DefFormType FormType
        {
            set { _formType.CurrentClass = value; }
            get { return _formType.CurrentClass; }
        }

        public string FormTypeName
        {
            get { return _formType.Value; }
            set { _formType.Value = value; }
        }

        public DefUi UiDef
        {
            get { return _uiDef.CurrentClass; }
            set { _uiDef.CurrentClass = value; }
        }

        public string UiDefName
        {
            get { return _uiDef.Value; }
            set { _uiDef.Value = value; }
        }

        public DefUi ChildUiDef
        {
            get { return _childUiDef.CurrentClass; }
            set { _childUiDef.CurrentClass = value; }
        }

        public string ChildUiDefName
        {
            get { return _childUiDef.Value; }
            set { _childUiDef.Value = value; }
        }

        public DefRelationship ChildRelationship
        {
            set { _childRelationship.CurrentClass = value; }
            get { return _childRelationship.CurrentClass; }
        }

        public string ChildRelationshipName
        {
            get { return _childRelationship.Value; }
            set { _childRelationship.Value = value; }
        }


        public override string Name
        {
            get { return "Generate Ui Form"; }
        }

        public override string Description
        {
            get
            {
                // For example, class name Customer and UI name default give "Customer - default";
                // a null name concatenates as empty.
                return ClassForGenerationName + " - " + UiDefName;
            }
        }

        /// <summary>
        /// The base's custom property hook is overridden with an empty body, so this class ignores
        /// any value passed to it.
        /// </summary>
        protected override void SetCustomPropertyValue(string propertyName, object value)
        {
            //Do nothing
        }
    }
}
