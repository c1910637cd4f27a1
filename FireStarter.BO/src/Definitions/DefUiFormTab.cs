using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A tab of a form, laid out in columns.
    /// </summary>
    internal class DefUiFormTab : ViewableClass
    {
        /// <summary>
        /// Every new tab starts with one column in its column collection, so FormColumns is neither
        /// null nor empty after construction.
        /// </summary>
        private readonly Property<string> _tabName;
        private readonly ChildCollection<DefUiFormColumns> _formColumns;

        public DefUiFormTab()
        {
            _tabName = AddProperty("TabName", "");
            _formColumns = AddChildCollection<DefUiFormColumns>("FormColumns");
            _formColumns.Value = new DefUiFormColumns();
            _formColumns.Value.Add(new DefUiFormColumn());
        }

        public string TabName
        {
            get { return _tabName.Value; }
            set { _tabName.Value = value; }
        }

        public DefUiFormColumns FormColumns
        {
            get { return _formColumns.Value; }
        }

        public override string Name
        {
            get { return "FormTab"; }
        }

        public override string Description
        {
            // The description is the tab name, which is empty until set.
            get { return TabName; }
        }
    }
}
