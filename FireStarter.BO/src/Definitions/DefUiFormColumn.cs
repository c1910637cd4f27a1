using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A column of fields on a form tab; a width of -1 leaves the width to the form.
    /// </summary>
    internal class DefUiFormColumn : ViewableClass
    {
        private readonly Property<int> _width;
        private readonly ChildCollection<DefUiFormFields> _formFields;

        public DefUiFormColumn()
        {
            _width = AddProperty("Width", -1);
            _formFields = AddChildCollection<DefUiFormFields>("FormFields");
            _formFields.Value = new DefUiFormFields();
        }

        public int Width
        {
            get { return _width.Value; }
            set { _width.Value = value; }
        }

        public DefUiFormFields FormFields
        {
            get { return _formFields.Value; }
        }

        public override string Name
        {
            get { return "FormColumn"; }
        }

        public override string Description
        {
            get { return "Column"; }
        }
    }
}
