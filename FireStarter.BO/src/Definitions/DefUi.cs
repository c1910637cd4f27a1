using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A named user interface of a class: a form and a grid. A new one is named "default" and its
    /// form has one tab with one column.
    /// </summary>
    internal class DefUi : ViewableClass
    {
        private readonly Property<string> _uiName;
        private readonly Reference<DefUiForm> _uiForm;
        private readonly Reference<DefUiGrid> _uiGrid;

        public DefUi()
        {
            _uiName = AddProperty("UiName", "default");
            _uiForm = AddReference<DefUiForm>("UiForm");
            _uiForm.Value = new DefUiForm();
            _uiGrid = AddReference<DefUiGrid>("UiGrid");
            _uiGrid.Value = new DefUiGrid();
        }

        public string UiName
        {
            get { return _uiName.Value; }
            set { _uiName.Value = value; }
        }

        public DefUiForm UiForm
        {
            get { return _uiForm.Value; }
        }

        public DefUiGrid UiGrid
        {
            get { return _uiGrid.Value; }
        }

        public override string Name
        {
            get { return "Ui"; }
        }

        public override string Description
        {
            get { return UiName; }
        }
    }
}
