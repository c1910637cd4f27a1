namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// The user interfaces of a class.
    /// </summary>
    internal class DefUis : DefChildren<DefUi, DefClass>
    {
        public DefUis() : base("Uis", null, true)
        {
        }

        public bool FindUi(string uiName, out DefUi ui)
        {
            ui = ChildrenList().Find(item => item.UiName == uiName);
            return ui != null;
        }
    }
}
