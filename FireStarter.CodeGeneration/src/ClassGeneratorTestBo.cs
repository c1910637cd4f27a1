/*
 * A test-class generator that adds nothing to ClassGenerator; Construct creates one per model
 * class.
 */
namespace FireStarter.CodeGeneration
{
    public class ClassGeneratorTestBo : ClassGenerator
    {
        public ClassGeneratorTestBo(string className, string projectName, string projectPath)
            : base(className, projectName, projectPath)
        {

        }
    }
}
