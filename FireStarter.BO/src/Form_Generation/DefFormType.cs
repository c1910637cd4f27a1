using FireStarter.BO.Base;

namespace FireStarter.BO.Form_Generation
{
    /// <summary>
    /// A kind of form that can be generated.
    /// </summary>
    internal class DefFormType : ViewableClass
    {
        private readonly Property<string> _formTypeName;

        public DefFormType()
        {
            // DefGenerateUiForm's form type lookup matches its stored value against this property.
            _formTypeName = AddProperty<string>("FormTypeName");
        }

        public string FormTypeName
        {
            get { return _formTypeName.Value; }
            set { _formTypeName.Value = value; }
        }

        public override string Name
        {
            // This is a fixed label for the kind of item; the individual form type is shown
            // through Description.
            get { return "FormType"; }
        }

        public override string Description
        {
            get { return FormTypeName; }
        }
    }
}
