/*
 * Models one field on a generated form: the business object property it edits, plus its label,
 * tooltip, editability, control type, mapper type and key-value parameters. Property, control type
 * and mapper type are lookups whose candidate lists are filled lazily by initialisers. These
 * initialisers climb the parent chain column, tab, form, UI definition, class and project, and
 * leave the list unset when any link is missing. A related-property link derives the label from
 * the chosen property. A field can be built empty, from a loaded Habanero UIFormField, or from a
 * DefProperty, whose type name picks the control.
 */
using System;
using System.Windows.Forms;
using FireStarter.BO.Base;
using FireStarter.BO.Generic;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Predicate=Habanero.Base.Predicate;

namespace FireStarter.BO.Definitions
{
    internal class DefUiFormField : ViewableClass
    {
        private Property<string> _label;
        private Property<string> _toolTipText;
        private Property<bool> _editable;
        /// <summary>
        /// Keyed by the property name string; its candidates come from the owning class once
        /// InitialiseProperty runs.
        /// </summary>
        private LookupProperty<string, DefProperty> _property;
        private LookupProperty<string, DefControlType> _controlType;
        private LookupProperty<string, DefControlMapperType> _controlMapperType;
        /// <summary>
        /// Links the label to the selected property, with GetFormattedLabel producing the label
        /// text.
        /// </summary>
        private RelatedProperty<string, string> _labelRelator;
        private ChildCollection<DefKeyValuePairs<DefUiFormField>> _parameters;

        public DefUiFormField()
        {
            _label = AddProperty<string>("Label");
            _editable = AddProperty<bool>("Editable", true);
            _toolTipText = AddProperty<string>("ToolTipText");
            // InitialiseProperty is passed as the callback that fills this lookup's candidate
            // list.
            _property = new LookupProperty<string, DefProperty>("Property", "PropertyName", InitialiseProperty);
            AddProperty(_property);
            _controlType = new LookupProperty<string, DefControlType>("ControlType", "Description", InitialiseControlTypes, "TextBox");
            AddProperty(_controlType);
            _controlMapperType = new LookupProperty<string, DefControlMapperType>("MapperType", "Description", InitialiseControlMapperTypes, "(auto-select)");
            AddProperty(_controlMapperType);
            _parameters = AddChildCollection<DefKeyValuePairs<DefUiFormField>>(Naming.Parameters);
            // Starts with an empty parameter set, so Parameters returns an object even when
            // nothing has been loaded.
            _parameters.Value = new DefKeyValuePairs<DefUiFormField>();
            _labelRelator = AddRelatedProperty(_label, _property, GetFormattedLabel);
            // Registers the rule that a property must be chosen, reported with this message.
            AddRuleCompulsory(_property, "Please select a Property.");

            // Every new field starts on TextBox from the global control types; the other
            // constructors may replace it.
            _controlType.CurrentClass = Global.ControlTypes.GetObjectType("System.Windows.Forms", "TextBox");
        }

        /// <summary>
        /// Does work only while no list is set; if any ancestor is missing or of another type, it
        /// returns and a later call tries again.
        /// </summary>
        private void InitialiseControlTypes()
        {
            if (_controlType.LookupCollection == null)
            {
                DefUiFormColumn myFormColumn = Parent as DefUiFormColumn;
                if (myFormColumn == null) return;

                DefUiFormTab myDefUiFormTab = myFormColumn.Parent as DefUiFormTab;
                if (myDefUiFormTab == null) return;

                DefUiForm myDefUiForm = myDefUiFormTab.Parent as DefUiForm;
                if (myDefUiForm == null) return;

                DefUi myDefUi = myDefUiForm.Parent as DefUi;
                if (myDefUi == null) return;

                DefClass myDefClass = myDefUi.Parent as DefClass;
                if (myDefClass == null) return;

                DefProject myDefProject = myDefClass.Parent as DefProject;
                if (myDefProject == null) return;

                DefProjectSettings myDefProjectSettings = myDefProject.ProjectSettings;
                // The candidates come from the project settings, not from the global list used for
                // the default.
                _controlType.LookupCollection = myDefProjectSettings.AllControlTypes.ChildrenList();
            }
        }

        private void InitialiseControlMapperTypes()
        {
            if (_controlMapperType.LookupCollection == null)
            {
                DefProjectSettings myDefProjectSettings = GetDefProjectSettings();
                if (myDefProjectSettings == null) return;

                _controlMapperType.LookupCollection = myDefProjectSettings.AllControlMapperTypes.ChildrenList();
            }
        }

        /// <summary>
        /// Walks the same parent chain as the initialisers and returns null at the first missing or
        /// mismatched link, e.g. for a field not yet placed in a column.
        /// </summary>
        private DefProjectSettings GetDefProjectSettings()
        {
            DefUiFormColumn myFormColumn = Parent as DefUiFormColumn;
            if (myFormColumn == null) return null;

            DefUiFormTab myDefUiFormTab = myFormColumn.Parent as DefUiFormTab;
            if (myDefUiFormTab == null) return null;

            DefUiForm myDefUiForm = myDefUiFormTab.Parent as DefUiForm;
            if (myDefUiForm == null) return null;

            DefUi myDefUi = myDefUiForm.Parent as DefUi;
            if (myDefUi == null) return null;

            DefClass myDefClass = myDefUi.Parent as DefClass;
            if (myDefClass == null) return null;

            DefProject myDefProject = myDefClass.Parent as DefProject;
            if (myDefProject == null) return null;

            return myDefProject.ProjectSettings;
        }

        /// <summary>
        /// Copies a loaded Habanero field definition. Control and mapper types are deferred through
        /// AddWaitingForInitialised, and those callbacks look up project settings through the
        /// parent chain.
        /// </summary>
        public DefUiFormField(UIFormField uiFormField)
            : this()
        {
            if (uiFormField != null)
            {
                _property.Value = uiFormField.PropertyName;
                string labelValue = uiFormField.Label;
                // With no explicit label, the generated one is used with any trailing " *" markers
                // removed; e.g. "Surname * *" loses one marker per pass and becomes "Surname".
                if (string.IsNullOrEmpty(labelValue))
                {
                    labelValue = uiFormField.GetLabel();
                    while (labelValue.EndsWith(" *"))
                    {
                        labelValue = labelValue.Substring(0, labelValue.Length - " *".Length);
                    }
                }
                Label = labelValue;
                Editable = uiFormField.Editable;
                ToolTipText = uiFormField.ToolTipText;
                this.AddWaitingForInitialised(this, delegate(DefUiFormField thisFormField)
                    {
                        DefProjectSettings myDefProjectSettings = GetDefProjectSettings();
                        // A field in no project takes its control type from the global list.
                        thisFormField.ControlType = (myDefProjectSettings != null ? myDefProjectSettings.AllControlTypes : Global.ControlTypes)
                            .GetObjectType(uiFormField.ControlAssemblyName, uiFormField.ControlTypeName);
                    });

                // A mapper is looked up only when one is named and it is not the Habanero.UI.Base
                // mapper matching the control. A mapper matches when its name contains the control
                // name plus "Mapper"; e.g. control TextBox with TextBoxMapper from
                // Habanero.UI.Base takes the else branch and stays "(auto-select)".
                if (uiFormField.MapperTypeName != null && !(uiFormField.ControlTypeName != null && uiFormField.MapperAssembly == "Habanero.UI.Base" && uiFormField.MapperTypeName.Contains(uiFormField.ControlTypeName + "Mapper")))
                {
                    this.AddWaitingForInitialised(this, delegate(DefUiFormField thisFormField)
                        {
                            DefProjectSettings myDefProjectSettings = GetDefProjectSettings();
                            // The mapper types are the project's own, so a field in no project keeps none.
                            if (myDefProjectSettings == null) return;
                            thisFormField.ControlMapperType = myDefProjectSettings.AllControlMapperTypes.GetObjectType(uiFormField.MapperAssembly, uiFormField.MapperTypeName);    
                        });
                }
                else
                    _controlMapperType.Value = "(auto-select)";
                
                // Replaces the empty parameter set from the parameterless constructor with the
                // loaded parameters.
                _parameters.Value = new DefKeyValuePairs<DefUiFormField>(uiFormField.Parameters);
            }
        }

        /// <summary>
        /// Builds a field for a designer property, labelling it from that property and picking a
        /// control by its type name; unlisted types keep the TextBox set by the parameterless
        /// constructor.
        /// </summary>
        public DefUiFormField(DefProperty property) : this()
        {
            if (property != null)
            {
                _property.Value = property.PropertyName;
                _label.Value = GetFormattedLabel(property.PropertyName, property);

                string propertyTypeName = property.PropertyTypeName;
                switch (propertyTypeName)
                {
                    case "String":
                        _controlType.CurrentClass = Global.ControlTypes.GetObjectType(typeof (TextBox));
                        break;
                    case "DateTime":
                        _controlType.CurrentClass = Global.ControlTypes.GetObjectType(typeof(DateTimePicker));
                        break;
                    case "Boolean":
                        _controlType.CurrentClass = Global.ControlTypes.GetObjectType(typeof(CheckBox));
                        break;
                    // A Guid gets a ComboBox only when it has a lookup list; otherwise it keeps
                    // TextBox.
                    case "Guid":
                        if (property.LookupListSource.LookupListType != LookupType.None)
                        {
                            _controlType.CurrentClass = Global.ControlTypes.GetObjectType(typeof (ComboBox));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        internal string ConstructedLabel
        {
            get { return GetFormattedLabel(PropertyName); }
        }

        private string GetFormattedLabel(string propertyName)
        {
            return GetFormattedLabel(propertyName, Property);
        }

        /// <summary>
        /// Builds the label text: a trailing "ID" is dropped for lookup properties, and Booleans
        /// end with "?" instead of ":". E.g. "CustomerID" with a lookup becomes the display form of
        /// "Customer" plus ":". An empty name gives an empty label.
        /// </summary>
        private string GetFormattedLabel(string propertyName, DefProperty defProperty)
        {
            string appendChar = ":";
            if (defProperty != null)
            {
                // The comparison ignores case, so a name ending in "Id" is trimmed too.
                if (propertyName.EndsWith("ID", StringComparison.CurrentCultureIgnoreCase) && defProperty.LookupListSource.LookupListType != LookupType.None)
                    propertyName = propertyName.Substring(0, propertyName.Length - 2);
                if (defProperty.PropertyTypeName == "Boolean")
                    appendChar = "?";
            }
            if (string.IsNullOrEmpty(propertyName))
                return "";
            return Utilities.GetPropertyNameForDisplay(propertyName) + appendChar;
        }

        /// <summary>
        /// Unlike the control type initialisers, this one assigns the list inside a callback
        /// registered against the owning class, so it uses the class's property list as it stands
        /// when that callback runs.
        /// </summary>
        private void InitialiseProperty()
        {
            if (_property.LookupCollection == null)
            {
                DefUiFormColumn myFormColumn = Parent as DefUiFormColumn;
                if (myFormColumn == null) return;

                DefUiFormTab myDefUiFormTab = myFormColumn.Parent as DefUiFormTab;
                if (myDefUiFormTab == null) return;

                DefUiForm myDefUiForm = myDefUiFormTab.Parent as DefUiForm;
                if (myDefUiForm == null) return;

                DefUi myDefUi = myDefUiForm.Parent as DefUi;
                if (myDefUi == null) return;

                DefClass myDefClass = myDefUi.Parent as DefClass;
                if (myDefClass == null) return;

                this.AddWaitingForInitialised(
                    myDefClass,
                    delegate(DefClass newDefClass)
                        {
                            IViewableCol propertiesListWithoutAppendedRelProps = newDefClass.FullPropertiesListWithCustom;
                            // Captured before the candidate list is replaced so the name can be
                            // reapplied afterwards.
                            string previousPropertyValue = _property.Value;
                            _property.LookupCollection = propertiesListWithoutAppendedRelProps.ChildrenList();

                            // If the stored name matches no candidate, a script property with that
                            // name is added to the class's custom properties, and the name is then
                            // assigned again.
                            if (!string.IsNullOrEmpty(previousPropertyValue) && _property.CurrentClass == null)
                            {
                                DefPropertyScript newProperty = new DefPropertyScript();
                                newProperty.PropertyName = previousPropertyValue;
                                newDefClass.CustomProperties.Add(newProperty);
                                
                                _property.Value = previousPropertyValue;

                            }
                        });
            }
        }

        #region Properties

        public string Label
        {
            get { return _label.Value; }
            set { _label.Value = value; }
        }

        public string ToolTipText
        {
            get { return _toolTipText.Value; }
            set { _toolTipText.Value = value; }
        }

        public bool Editable
        {
            get { return _editable.Value; }
            set { _editable.Value = value; }
        }

        /// <summary>
        /// Property is the resolved DefProperty object, while PropertyName is the raw string key;
        /// setting either one updates the same lookup.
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

        public DefControlType ControlType
        {
            get { return _controlType.CurrentClass; }
            set { _controlType.CurrentClass = value; }
        }

        /// <summary>
        /// ControlTypeName is the lookup's string value, and ControlType is the resolved definition
        /// behind it.
        /// </summary>
        public string ControlTypeName
        {
            get { return _controlType.Value; }
            set { _controlType.Value = value; }
        }

        public DefControlMapperType ControlMapperType
        {
            get { return _controlMapperType.CurrentClass; }
            set { _controlMapperType.CurrentClass = value; }
        }

        public string ControlMapperTypeName
        {
            get { return _controlMapperType.Value; }
            set { _controlMapperType.Value = value; }
        }

        public DefKeyValuePairs<DefUiFormField> Parameters 
        { 
            get { return _parameters.Value; }
        }

        #endregion

        #region Overrides

        public override string Name
        {
            get { return "FormField"; }
        }

        /// <summary>
        /// The description is the selected property's name.
        /// </summary>
        public override string Description
        {
            get { return PropertyName; }
        }

        /// <summary>
        /// Only PropertyName is exposed by name; any other name yields an empty string.
        /// </summary>
        protected override object GetCustomPropertyValue(string propertyName)
        {
            switch (propertyName)
            {
                case "PropertyName":
                    return PropertyName;
                default:
                    return "";
            }
        }

        #endregion

        /// <summary>
        /// Holds the child collection's registration key so that it is spelled in one place.
        /// </summary>
        internal static class Naming
        {
            public const string Parameters = "Parameters";
        }
    }
}
