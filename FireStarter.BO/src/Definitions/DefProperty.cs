/*
 * Defines one property of a class through named values registered with the base class. A new
 * property starts with the string type from Global.PropertyTypes, read-write access, and an empty
 * rule and lookup list. DatabaseFieldName and DisplayName are derived from PropertyName until they
 * are set. DefPropRule reads PropertyTypeName to choose its parameters.
 */
using FireStarter.BO.Base;
using Habanero.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Defines a property of a class: its type, database field, default, rule and lookup list.
    /// </summary>
    internal class DefProperty : ViewableClass
    {
        private readonly Property<string> _propertyName;
        private readonly Property<DefPropertyType> _propertyType;
        private readonly Property<PropReadWriteRule> _readWriteRule;
        private readonly Property<string> _databaseFieldName;
        private readonly Property<string> _defaultValue;
        private readonly Property<bool> _compulsory;
        private readonly Property<bool> _autoIncrementing;
        private readonly Property<string> _displayName;
        private readonly Property<string> _propDescription;
        private readonly Property<bool> _keepValuePrivate;
        private readonly Reference<DefPropRule> _propRule;
        private readonly Reference<DefLookupList> _lookupListSource;

        public DefProperty()
        {
            _propertyName = AddProperty<string>("PropertyName");
            // The default type is whatever Global.PropertyTypes gives for System.String, so the
            // type is set from the start.
            _propertyType = AddProperty("PropertyType", Global.PropertyTypes.GetObjectType(typeof(string)));
            // New properties are readable and writable until another rule is chosen.
            _readWriteRule = AddProperty("ReadWriteRule", PropReadWriteRule.ReadWrite);
            _databaseFieldName = AddProperty<string>("DatabaseFieldName");
            _defaultValue = AddProperty<string>("DefaultValue");
            _compulsory = AddProperty<bool>("Compulsory");
            _autoIncrementing = AddProperty<bool>("AutoIncrementing");
            _displayName = AddProperty<string>("DisplayName");
            _propDescription = AddProperty<string>("PropDescription");
            _keepValuePrivate = AddProperty<bool>("KeepValuePrivate");
            _propRule = AddReference<DefPropRule>("PropRule");
            // The rule starts empty; its string parameters minLength and maxLength are present
            // with empty values.
            _propRule.Value = new DefPropRule();
            _lookupListSource = AddReference<DefLookupList>("LookupListSource");
            _lookupListSource.Value = new DefLookupList();
        }

        public string PropertyName
        {
            get { return _propertyName.Value; }
            set { _propertyName.Value = value; }
        }

        public DefPropertyType PropertyType
        {
            get { return _propertyType.Value; }
            set { _propertyType.Value = value; }
        }

        /// <summary>
        /// The type's name, as "String" or "Guid".
        /// </summary>
        public string PropertyTypeName
        {
            // Null-safe, because the setter accepts null; DefPropRule compares this name with
            // "String" to decide whether the string parameters apply.
            get { return PropertyType == null ? null : PropertyType.TypeName; }
        }

        public string PropertyTypeAssemblyName
        {
            // Returns null when no type is set.
            get { return PropertyType == null ? null : PropertyType.Assembly; }
        }

        public PropReadWriteRule ReadWriteRule
        {
            get { return _readWriteRule.Value; }
            set { _readWriteRule.Value = value; }
        }

        /// <summary>
        /// The property name until a field name is set.
        /// </summary>
        public string DatabaseFieldName
        {
            // An empty name counts as unset. For example, with PropertyName "Surname" and no field
            // name, this reads "Surname"; setting "" brings the fallback back.
            get { return string.IsNullOrEmpty(_databaseFieldName.Value) ? PropertyName : _databaseFieldName.Value; }
            set { _databaseFieldName.Value = value; }
        }

        public string DefaultValue
        {
            get { return _defaultValue.Value; }
            set { _defaultValue.Value = value; }
        }

        public bool Compulsory
        {
            get { return _compulsory.Value; }
            set { _compulsory.Value = value; }
        }

        public bool AutoIncrementing
        {
            get { return _autoIncrementing.Value; }
            set { _autoIncrementing.Value = value; }
        }

        /// <summary>
        /// The one made from the property name until a display name is set.
        /// </summary>
        public string DisplayName
        {
            // The derived name is computed again on each read, so it follows renames until a
            // display name is stored.
            get { return string.IsNullOrEmpty(_displayName.Value) ? GetDisplayNameFromPropertyName(PropertyName) : _displayName.Value; }
            set { _displayName.Value = value; }
        }

        public static string GetDisplayNameFromPropertyName(string propertyName)
        {
            // Static, so the same derived name can be had without a DefProperty.
            return Utilities.GetPropertyNameForDisplay(propertyName);
        }

        public string PropDescription
        {
            get { return _propDescription.Value; }
            set { _propDescription.Value = value; }
        }

        public bool KeepValuePrivate
        {
            get { return _keepValuePrivate.Value; }
            set { _keepValuePrivate.Value = value; }
        }

        public DefPropRule PropRule
        {
            get { return _propRule.Value; }
        }

        public DefLookupList LookupListSource
        {
            get { return _lookupListSource.Value; }
        }

        public override string Name
        {
            get { return "Property"; }
        }

        public override string Description
        {
            // A property is shown by its PropertyName, the same name DefKeyProperty exposes.
            get { return PropertyName; }
        }
    }
}
