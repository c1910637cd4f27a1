/*
 * Sits at the root of a definition tree and holds the classes, the assemblies and the project
 * settings. Each of these starts as an empty object in the constructor. A DefClass whose Parent is
 * this project looks up its assembly through ProjectAssemblies.
 */
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A project: its classes, its assemblies and its settings.
    /// </summary>
    internal class DefProject : ViewableClass
    {
        private readonly ChildCollection<DefClasses> _classes;
        private readonly ChildCollection<DefAssemblies> _projectAssemblies;
        private readonly Reference<DefProjectSettings> _projectSettings;

        public DefProject()
        {
            _classes = AddChildCollection<DefClasses>("Classes");
            _classes.Value = new DefClasses();
            _projectAssemblies = AddChildCollection<DefAssemblies>("ProjectAssemblies");
            _projectAssemblies.Value = new DefAssemblies();
            _projectSettings = AddReference<DefProjectSettings>("ProjectSettings");
            // The settings leave DatabaseConfig null, so a new project has no database until one
            // is set.
            _projectSettings.Value = new DefProjectSettings();
        }

        public DefClasses Classes
        {
            get { return _classes.Value; }
        }

        public DefAssemblies ProjectAssemblies
        {
            get { return _projectAssemblies.Value; }
        }

        public DefProjectSettings ProjectSettings
        {
            get { return _projectSettings.Value; }
        }

        public override string Name
        {
            get { return "Project"; }
        }

        public override string Description
        {
            get { return "Project"; }
        }
    }
}
