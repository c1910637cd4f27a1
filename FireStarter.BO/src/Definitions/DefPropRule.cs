using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// The validation rule of a property: a named rule, or a custom rule class, with the
    /// parameters for the property's type.
    /// </summary>
    internal class DefPropRule : ViewableClass
    {
        private readonly Property<bool> _hasRule;
        private readonly Property<string> _ruleName;
        private readonly Property<string> _className;
        private readonly Property<string> _assemblyName;
        private readonly Property<string> _message;
        private readonly ChildCollection<DefKeyValuePairs<DefPropRule>> _stringParameters;

        public DefPropRule()
        {
            _hasRule = AddProperty<bool>("HasRule");
            _ruleName = AddProperty<string>("RuleName");
            _className = AddProperty<string>("ClassName");
            _assemblyName = AddProperty<string>("AssemblyName");
            _message = AddProperty<string>("Message");
            _stringParameters = AddChildCollection<DefKeyValuePairs<DefPropRule>>("StringParameters");
            _stringParameters.Value = new DefKeyValuePairs<DefPropRule>(false);
            _stringParameters.Value.Add(new DefKeyValuePair("minLength", ""));
            _stringParameters.Value.Add(new DefKeyValuePair("maxLength", ""));
        }

        public bool HasRule
        {
            get { return _hasRule.Value; }
            set { _hasRule.Value = value; }
        }

        public string RuleName
        {
            get { return _ruleName.Value; }
            set { _ruleName.Value = value; }
        }

        /// <summary>
        /// A rule with a class of its own is a custom rule.
        /// </summary>
        public bool IsCustomRule
        {
            get { return !string.IsNullOrEmpty(ClassName); }
        }

        public string ClassName
        {
            get { return _className.Value; }
            set { _className.Value = value; }
        }

        public string AssemblyName
        {
            get { return _assemblyName.Value; }
            set { _assemblyName.Value = value; }
        }

        public string Message
        {
            get { return _message.Value; }
            set { _message.Value = value; }
        }

        /// <summary>
        /// The parameters of a rule on a string: minLength and maxLength.
        /// </summary>
        public DefKeyValuePairs<DefPropRule> StringParameters
        {
            get { return _stringParameters.Value; }
        }

        /// <summary>
        /// The parameters for the type of the property the rule belongs to; none for a type that
        /// takes none.
        /// </summary>
        public DefKeyValuePairs<DefPropRule> CurrentParameters
        {
            get
            {
                DefProperty property = Parent as DefProperty;
                if (property != null && property.PropertyTypeName == "String") return StringParameters;
                return new DefKeyValuePairs<DefPropRule>();
            }
        }

        public override string Name
        {
            get { return "PropRule"; }
        }

        public override string Description
        {
            get { return RuleName; }
        }
    }
}
