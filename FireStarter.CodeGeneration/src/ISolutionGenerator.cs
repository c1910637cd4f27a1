using System.Collections.Generic;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.Base;

namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Builds a Visual Studio solution from the model, delegating each project to its project
    /// generators.
    /// </summary>
    public interface ISolutionGenerator
    {
        /// <summary>
        /// Generates code and writes to a file
        /// </summary>
        /// <param name="codeTemplate">The code template that will be used to
        /// determine the type of project that will be created</param>
        Result Generate(VisualStudioVersion codeTemplate);
        string SolutionName { get; set; }
        string SolutionDirectory { get; set; }
        /// <summary>
        /// Read-only list; add or remove project generators on the returned list itself.
        /// </summary>
        List<IProjectGenerator> ProjectGenerators { get; }
        string HabaneroReferencePath { get; set; }
        IModelSolution ModelSolution { get; set; }
        string SolutionTypeName { get; set; }
        IList<IModelClass> ModelClasses { get; set; }
        string ClassDefsString { get; set; }
        VisualStudioVersion CodeTemplate { get; set; }
        /// <summary>
        /// Read-only; the solution file name is produced by the generator rather than set directly.
        /// </summary>
        string SolutionFileName { get; }
    }
}
