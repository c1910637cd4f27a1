/*
 * Models one column of a grid UI definition as a viewable object whose values live in registered
 * properties, so each public accessor reads or writes its backing property. The parameterless
 * constructor registers every property, default and rule; the other two constructors chain to it
 * and then fill values from a Habanero UIGridColumn or from a DefProperty. The lookup lists for
 * the bound property and the control type are filled lazily by walking up the parent chain: grid,
 * UI, class, project. The heading is registered as related to the bound property, with
 * GetFormattedHeading deriving its text from the property name.
 */
using System.Windows.Forms;
using FireStarter.BO.Base;
using FireStarter.BO.Generic;
using Habanero.BO.ClassDefinition;
using UIGridColumn = Habanero.BO.ClassDefinition.UIGridColumn;

namespace FireStarter.BO.Definitions
{
    internal class DefUiGridColumn : ViewableClass
    {
        /// <summary>
        /// These readonly fields are assigned only in the parameterless constructor, which every
        /// other constructor chains to, so they are set before any accessor runs.
        /// </summary>
        private readonly Property<UIGridColumn.PropAlignment> _alignment = null;
        private readonly Property<bool> _editable = null;
        private readonly LookupProperty<string, DefGridControlType> _gridControlType = null;
        private readonly Property<string> _heading = null;
        private readonly ChildCollection<DefKeyValuePairs<DefUiGridColumn>> _parameters = null;
        private readonly LookupProperty<string, DefProperty> _property = null;
        private readonly Property<int> _width = null;

        public DefUiGridColumn()
        {
            _heading = this.AddProperty<string>("Heading");
            // Unless later overwritten, a new column is 100 wide, editable and left aligned.
            _width = this.AddProperty<int>("Width", 100);
            _editable = this.AddProperty<bool>("Editable", true);
            _alignment = this.AddProperty<UIGridColumn.PropAlignment>("Alignment", UIGridColumn.PropAlignment.left);
            // A lookup of DefProperty items with InitialiseProperty as its initialiser; the
            // property name is stored as text and resolved to an object through CurrentClass.
            _property = new LookupProperty<string, DefProperty>("Property", "PropertyName", InitialiseProperty);
            AddProperty(_property);
            // The default comes from the global list because a new column has no parent yet, so
            // project settings cannot be reached.
            DefGridControlType defaultGridControlType
                = Global.GridControlTypes.GetObjectType(typeof(DataGridViewTextBoxColumn));
            _gridControlType = new LookupProperty<string, DefGridControlType>("GridControlType", "Description"
                , InitialiseGridControlTypes, defaultGridControlType.Description);
            AddProperty(_gridControlType);
            _parameters = AddChildCollection<DefKeyValuePairs<DefUiGridColumn>>("Parameters");
            _parameters.Value = new DefKeyValuePairs<DefUiGridColumn>();
            // GetFormattedHeading is passed as the function linking the heading to the bound
            // property's name.
            AddRelatedProperty(_heading, _property, GetFormattedHeading);
            // A column must name a property; the message argument is empty.
            AddRuleCompulsory(_property, "");
            // The description default passed above sets only the text, so the matching object is
            // also set here.
            GridControlType = defaultGridControlType;
        }

        /// <summary>
        /// Builds the heading from the current PropertyName, ignoring any Heading that was stored
        /// or edited.
        /// </summary>
        internal string ConstructedHeading
        {
            get { return GetFormattedHeading(PropertyName); }
        }

        private void InitialiseGridControlTypes()
        {
            // Loads only once; if no project can be reached the collection stays null and a later
            // call tries again.
            if (_gridControlType.LookupCollection == null)
            {
                DefProjectSettings projectSettings = GetDefProjectSettings();
                if (projectSettings == null) return;
                _gridControlType.LookupCollection = projectSettings.AllGridControlTypes.ChildrenList();
            }
        }

        private DefProjectSettings GetDefProjectSettings()
        {
            // Each cast throws if a parent has an unexpected type, while a missing parent at any
            // level gives null, so a detached column has no settings.
            var uiGrid = (DefUiGrid) Parent;
            if (uiGrid == null) return null;
            var defUi = (DefUi) uiGrid.Parent;
            if (defUi == null) return null;
            var defClass = (DefClass) defUi.Parent;
            if (defClass == null) return null;
            var defProject = (DefProject) defClass.Parent;
            if (defProject == null) return null;
            return defProject.ProjectSettings;
        }

        private string GetFormattedHeading(string propertyName)
        {
            return GetFormattedHeading(propertyName, Property);
        }

        /// <summary>
        /// Example: "CustomerID" bound to a property with a lookup list becomes "Customer" before
        /// display formatting; the match ignores case. With no lookup or a null property, the
        /// suffix stays.
        /// </summary>
        private string GetFormattedHeading(string propertyName, DefProperty defProperty)
        {
            if (defProperty != null)
            {
                if (propertyName.EndsWith("ID", System.StringComparison.CurrentCultureIgnoreCase)
                    && defProperty.LookupListSource.LookupListType != LookupType.None)
                {
                    propertyName = propertyName.Substring(0, propertyName.Length - 2);
                }
            }
            return Utilities.GetPropertyNameForDisplay(propertyName);
        }

        private void InitialiseProperty()
        {
            // Same lazy pattern as the control types, but the load waits until the owning class
            // reports it is initialised.
            if (_property.LookupCollection == null)
            {
                var defUiGrid = (DefUiGrid) Parent;
                if (defUiGrid == null) return;
                var defUi = (DefUi) defUiGrid.Parent;
                if (defUi == null) return;
                var defClass = (DefClass) defUi.Parent;
                if (defClass == null) return;
                AddWaitingForInitialised<DefClass>(defClass, delegate(DefClass newDefClass)
                                         {
                                             IViewableCol properties = newDefClass.FullPropertiesListWithCustom;
                                             // The stored name is read before the collection is
                                             // replaced so it can be checked against the new list.
                                             string propertyName = _property.Value;
                                             _property.LookupCollection = properties.ChildrenList();
                                             // If a stored name matches nothing in the class's
                                             // full list, a custom property script of that name is
                                             // added to the class, and the value is assigned again
                                             // afterwards.
                                             if (!string.IsNullOrEmpty(propertyName) && _property.CurrentClass == null)
                                             {
                                                 DefPropertyScript customProperty = new DefPropertyScript();
                                                 customProperty.PropertyName = propertyName;
                                                 newDefClass.CustomProperties.Add(customProperty);
                                                 _property.Value = propertyName;
                                             }
                                         });
            }
        }

        public string Heading
        {
            get { return _heading.Value; }
            set { _heading.Value = value; }
        }

        public int Width
        {
            get { return _width.Value; }
            set { _width.Value = value; }
        }

        public bool Editable
        {
            get { return _editable.Value; }
            set { _editable.Value = value; }
        }

        public UIGridColumn.PropAlignment Alignment
        {
            get { return _alignment.Value; }
            set { _alignment.Value = value; }
        }

        /// <summary>
        /// Property and PropertyName are two views of the same lookup: the resolved object and its
        /// text.
        /// </summary>
        public DefProperty Property
        {
            get { return _property.CurrentClass; }
            set { _property.CurrentClass = value; }
        }

        public string PropertyName
        {
            get { return _property.Value; }
            set { _property.Value = value; }
        }

        public DefGridControlType GridControlType
        {
            get { return _gridControlType.CurrentClass; }
            set { _gridControlType.CurrentClass = value; }
        }

        public string GridControlTypeName
        {
            get { return _gridControlType.Value; }
            set { _gridControlType.Value = value; }
        }

        public DefKeyValuePairs<DefUiGridColumn> Parameters
        {
            get { return _parameters.Value; }
        }

        /// <summary>
        /// Matches the name that the Parameters child collection is registered under.
        /// </summary>
        internal static class Naming
        {
            public const string Parameters = "Parameters";
        }

        #region Overrides of ViewableClass

        public override string Name
        {
            get { return "GridColumn"; }
        }

        /// <summary>
        /// Lists and trees show the column by its bound property name.
        /// </summary>
        public override string Description
        {
            get { return PropertyName; }
        }

        /// <summary>
        /// Returns the value to use when the given property is being
        /// used in the construction of a filename for this class.
        /// </summary>
        /// <param name="propertyName">The name of the property to use.</param>
        /// <returns>Returns the value of the given property.</returns>
        protected override object GetCustomPropertyValue(string propertyName)
        {
            // Only PropertyName is handled; any other name yields an empty string.
            switch (propertyName)
            {
                case "PropertyName":
                    return PropertyName;
            }
            return "";
        }

        #endregion

        #region Initialisation

        public DefUiGridColumn(UIGridColumn uiGridColumn) : this()
        {
            // A null source leaves every default from the chained constructor in place.
            if (uiGridColumn == null) return;
            PropertyName = uiGridColumn.PropertyName;
            Heading = uiGridColumn.GetHeading();
            Width = uiGridColumn.Width;
            Editable = uiGridColumn.Editable;
            Alignment = uiGridColumn.Alignment;
            // Resolving the control type waits until this column is initialised, so that the
            // parent chain may reach project settings by then.
            AddWaitingForInitialised<DefUiGridColumn>(this, delegate(DefUiGridColumn thisGridColumn)
                                   {
                                       // A column in no project takes its type from the global list.
                                       DefProjectSettings projectSettings = GetDefProjectSettings();
                                       IDefObjectTypes<DefGridControlType> gridControlTypes
                                           = projectSettings != null ? projectSettings.AllGridControlTypes : Global.GridControlTypes;
                                       // An actual Type takes precedence and is looked up by its
                                       // assembly's manifest module name; otherwise the assembly
                                       // and type names are used. If both are null, the text box
                                       // default stays.
                                       if (uiGridColumn.GridControlType != null)
                                       {
                                           thisGridColumn.GridControlType
                                               = gridControlTypes.GetObjectType(
                                                   uiGridColumn.GridControlType.Assembly.ManifestModule.Name,
                                                   uiGridColumn.GridControlType.Name);
                                       }
                                       else if (uiGridColumn.GridControlTypeName != null)
                                       {
                                           thisGridColumn.GridControlType = gridControlTypes.GetObjectType(
                                               uiGridColumn.GridControlAssemblyName,
                                               uiGridColumn.GridControlTypeName);
                                       }
                                   });

            // Replaces the empty parameter set from the chained constructor with one built from
            // the source's parameters.
            _parameters.Value = new DefKeyValuePairs<DefUiGridColumn>(uiGridColumn.Parameters);
        }

        public DefUiGridColumn(DefProperty property) : this()
        {
            if (property != null)
            {
                _property.Value = property.PropertyName;
                // The given property is passed directly because the lookup only holds the name at
                // this point.
                _heading.Value = GetFormattedHeading(property.PropertyName, property);
                // Example: String gives a text box, Boolean a check box, and a Guid with a lookup
                // list a combo box; a Guid without a lookup, or any other type, keeps the text box
                // default.
                switch (property.PropertyTypeName)
                {
                    case "String":
                        _gridControlType.CurrentClass
                            = Global.GridControlTypes.GetObjectType(typeof(DataGridViewTextBoxColumn));
                        break;
                    case "Guid":
                        if (property.LookupListSource.LookupListType != LookupType.None)
                        {
                            _gridControlType.CurrentClass
                                = Global.GridControlTypes.GetObjectType(typeof(DataGridViewComboBoxColumn));
                        }
                        break;
                    case "Boolean":
                        _gridControlType.CurrentClass
                            = Global.GridControlTypes.GetObjectType(typeof(DataGridViewCheckBoxColumn));
                        break;
                }
            }
        }

        #endregion
    }
}
