using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A user interface form: its title, size and tabs.
    /// </summary>
    internal class DefUiForm : ViewableClass
    {
        private readonly Property<string> _title;
        private readonly Property<int> _width;
        private readonly Property<int> _height;
        private readonly ChildCollection<DefUiFormTabs> _formTabs;

        public DefUiForm()
        {
            _title = AddProperty<string>("Title");
            // A new form defaults to 300 wide by 250 high.
            _width = AddProperty("Width", 300);
            _height = AddProperty("Height", 250);
            _formTabs = AddChildCollection<DefUiFormTabs>("FormTabs");
            _formTabs.Value = new DefUiFormTabs();
            // One tab is added up front, so a new form is never without a tab.
            _formTabs.Value.Add(new DefUiFormTab());
        }

        public string Title
        {
            get { return _title.Value; }
            set { _title.Value = value; }
        }

        public int Width
        {
            get { return _width.Value; }
            set { _width.Value = value; }
        }

        public int Height
        {
            get { return _height.Value; }
            set { _height.Value = value; }
        }

        public DefUiFormTabs FormTabs
        {
            get { return _formTabs.Value; }
        }

        public override string Name
        {
            get { return "Form"; }
        }

        public override string Description
        {
            // Title has no default, so the description stays null until a title is set.
            get { return Title; }
        }
    }
}
