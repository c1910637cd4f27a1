/*
 * Builds the UI test project on disk. It creates the project folder, writes AssemblyInfo from a
 * template, and builds a library project file. That file references the BO and UI projects, the
 * logic and BO test projects when their names are set, the Habanero assemblies and NUnit. Nothing
 * is written before CheckRequiredPropertiesSet runs, and the project file is saved once after
 * every reference is added.
 */
using Habanero.Base;
using System.IO;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Generates the UITestProject
    /// </summary>
    public class UITestProjectGenerator : ProjectGenerator
    {
        /// <summary>
        /// Generates the UITestProject
        /// </summary>
        public override Result Generate()
        {
            CheckRequiredPropertiesSet();
            //Create the directories that we will need
            Directory.CreateDirectory(ProjectPath);
            //Create the assemblyInfo
            TemplateLoader templateLoader = new TemplateLoader();
            string assemblyInfoString = templateLoader.GetAssemblyInfo(ProjectName);
            Utilities.CreateFile(ProjectPath, @"Properties\AssemblyInfo.cs", assemblyInfoString);
            //Add the project
            string projectFilePath = Path.Combine(ProjectPath, ProjectName + ".csproj");
            ProjectFileManager fileManager = new ProjectFileManager(projectFilePath, OutputType.Library, SolutionGenerator.CodeTemplate);
            fileManager.AddProjectReference(ModelSolution.BOProjectName, SolutionGenerator.SolutionDirectory);            
            fileManager.AddProjectReference(ModelSolution.UIProjectName, SolutionGenerator.SolutionDirectory);
            // A null LogicProjectName or BOTestProjectName skips that reference, while the BO and
            // UI references above are added unconditionally.
            if (ModelSolution.LogicProjectName != null)
            {
                fileManager.AddProjectReference(ModelSolution.LogicProjectName, SolutionGenerator.SolutionDirectory);
            }
            if (ModelSolution.BOTestProjectName != null)
            {
                fileManager.AddProjectReference(ModelSolution.BOTestProjectName, SolutionGenerator.SolutionDirectory);
            }
            fileManager.AddReference(Path.Combine(SolutionGenerator.HabaneroReferencePath, "Habanero.Base.dll"));
            fileManager.AddReference(Path.Combine(SolutionGenerator.HabaneroReferencePath, "Habanero.BO.dll"));
            fileManager.AddReference(Path.Combine(SolutionGenerator.HabaneroReferencePath, "Habanero.DB.dll"));
            // NUnit is taken from the Habanero reference path and is only added when the project
            // file does not already reference nunit.framework.dll.
            if (!fileManager.HasReference("nunit.framework.dll"))
            {
                fileManager.AddReference(Path.Combine(SolutionGenerator.HabaneroReferencePath, "nunit.framework.dll"));
            }
            fileManager.SaveProjectFile();
            return new Result(true);
        }
    }
}
