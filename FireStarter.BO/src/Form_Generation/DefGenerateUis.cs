using FireStarter.BO.Base;
using FireStarter.BO.Definitions;

namespace FireStarter.BO.Form_Generation
{
    /// <summary>
    /// The forms to generate for a project, and the form types they choose from.
    /// </summary>
    internal class DefGenerateUis : ViewableClass
    {
        private readonly ChildCollection<DefFormTypes> _formTypes;
        private readonly ChildCollection<DefGenerateUiForms> _generateUiForms;

        public DefGenerateUis()
        {
            // Each collection is registered and then given an empty list at once, so both
            // properties return a list straight after construction.
            _formTypes = AddChildCollection<DefFormTypes>("FormTypes");
            _formTypes.Value = new DefFormTypes();
            _generateUiForms = AddChildCollection<DefGenerateUiForms>("GenerateUiForms");
            _generateUiForms.Value = new DefGenerateUiForms();
        }

        public DefFormTypes FormTypes
        {
            get { return _formTypes.Value; }
        }

        public DefGenerateUiForms GenerateUiForms
        {
            get { return _generateUiForms.Value; }
        }

        public override string Name
        {
            get { return "GenerateUis"; }
        }

        public override string Description
        {
            get { return "Generate Uis"; }
        }
    }

    /// <summary>
    /// DefGenerateUiForm's initialisers go through this parent to reach the form types and, through
    /// its own parent, the project's classes.
    /// </summary>
    internal class DefFormTypes : DefChildren<DefFormType, DefGenerateUis>
    {
        public DefFormTypes() : base("FormTypes", null, true)
        {
        }
    }

    internal class DefGenerateUiForms : DefChildren<DefGenerateUiForm, DefGenerateUis>
    {
        public DefGenerateUiForms() : base("GenerateUiForms", null, true)
        {
        }
    }
}
