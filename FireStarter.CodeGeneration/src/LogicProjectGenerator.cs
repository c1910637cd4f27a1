/*
 * Builds the Logic project on disk. It creates the project folder and writes
 * Properties\AssemblyInfo.cs from the template loader. It then creates a library .csproj
 * referencing the business-object project and the Habanero.Base and Habanero.BO assemblies, and
 * saves it.
 */
using System.IO;
using Habanero.Base;


namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Generates the Logic project
    /// </summary>
    public class LogicProjectGenerator : ProjectGenerator
    {

        /// <summary>
        /// <see cref="ProjectGenerator.Generate"/>
        /// </summary>
        public override Result Generate()
        {
            CheckRequiredPropertiesSet();
            // The business-object project name is needed for the project reference added below, so
            // a null name stops generation before anything is written.
            if (this.ModelSolution.BOProjectName == null) throw new ReferenceMissingException("BOProjectName");

            // The folder must exist before AssemblyInfo and the project file are written into it.
            Directory.CreateDirectory(ProjectPath);
            LogicProjectTemplateLoader slTemplateLoader = new LogicProjectTemplateLoader();
            string assemblyInfoContents = slTemplateLoader.GetAssemblyInfo(this.ProjectName);
            Utilities.CreateFile(this.ProjectPath, "Properties\\AssemblyInfo.cs", assemblyInfoContents);
            // For example, ProjectName "Shop.Logic" gives ProjectPath\Shop.Logic.csproj.
            string slProjectFilePath = Path.Combine(this.ProjectPath, this.ProjectName + ".csproj");
            ProjectFileManager slProjFileManager = new ProjectFileManager(slProjectFilePath, OutputType.Library,
                                                                          this.SolutionGenerator.CodeTemplate);

            slProjFileManager.AddProjectReference(this.ModelSolution.BOProjectName, this.SolutionGenerator.SolutionDirectory);
            slProjFileManager.AddReference(Path.Combine(this.SolutionGenerator.HabaneroReferencePath, "Habanero.Base.dll"));
            slProjFileManager.AddReference(Path.Combine(this.SolutionGenerator.HabaneroReferencePath, "Habanero.BO.dll"));
            // Called after all three references are added.
            slProjFileManager.SaveProjectFile();
            return new Result(true);
        }
    }
}
