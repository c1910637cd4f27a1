/*
 * Builds a unit-test project for a business-object project: a .csproj plus TestBase, TestUtils and
 * per-class test files. There are two separate paths. Construct then Compile builds an in-memory
 * model: five DLL references and a dictionary of ClassGenerator objects. Compile then registers
 * those references and file paths into a ProjectFileManager and runs each generator's Compile.
 * Generate instead writes files to disk through BoTestProjectTemplateLoader and
 * Utilities.CreateFile, registers each created file in a new ProjectFileManager, and saves the
 * project file. Compile depends on Construct having run first, because it uses the manager that
 * Construct creates.
 */
using System.Collections.Generic;
using System.IO;

namespace FireStarter.CodeGeneration
{
    public class BoTestProjectGenerator : IGenerator_Cynotia, IProjectGenerator
    {
        /// <summary>
        /// This one name is used as the folder name, as a generator key, and as a file-name prefix;
        /// for a class Customer it yields TestUtils\TestUtilsCustomer.cs.
        /// </summary>
        public const string TEST_UTILS_FOLDER_NAME = "TestUtils";

        private string _projectName;
        private string _boProjectFileName;
        private string _habaneroReferencePath;
        private string _projectPath;
        private IList<IModelClass> _modelClasses;
        /// <summary>
        /// Keyed by DLL file name. Dictionary.Add throws ArgumentException if the same name is
        /// added twice, so a second Construct on the same instance fails here. The 6 is only the
        /// initial capacity.
        /// </summary>
        private readonly Dictionary<string, Reference> _references = new Dictionary<string, Reference>(6);
        /// <summary>
        /// Keyed by generator name. The keys "TestBase" and "TestUtils" are added before the model
        /// classes, so a model class with either name makes Add throw in Construct.
        /// </summary>
        private readonly Dictionary<string, ClassGenerator> _generatedClasses = new Dictionary<string, ClassGenerator>(4);
        /// <summary>
        /// Null until Construct or Generate runs; Generate replaces whatever Construct stored.
        /// </summary>
        private ProjectFileManager _projectFileManager;
        /// <summary>
        /// Null until Compile fills it; nothing in this class writes it to disk.
        /// </summary>
        private string _assemblyInfoFileContents;

        /// <summary>
        /// Handed to every ProjectFileManager this class creates.
        /// </summary>
        public CodeTemplateEnum CodeTemplate { get; set; }

        /// <summary>
        /// Initialises a testbo project generator with the specified projectName, boProjectFileName,
        /// habaneroReferencePath, projectPath and modelClasses.
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="boProjectFileName"></param>
        /// <param name="habaneroReferencePath"></param>
        /// <param name="projectPath"></param>
        /// <param name="modelClasses"></param>
        /// <param name="codeTemplate"></param>
        public BoTestProjectGenerator(string projectName, string boProjectFileName, string habaneroReferencePath,
                                      string projectPath, IList<IModelClass> modelClasses, CodeTemplateEnum codeTemplate)
        {
            CodeTemplate = codeTemplate;
            // Empty strings are rejected too, still with ArgumentNullException. modelClasses may
            // be an empty list, which just yields no per-class generators or files.
            if (string.IsNullOrEmpty(projectName)) throw new System.ArgumentNullException("projectName");
            if (string.IsNullOrEmpty(boProjectFileName)) throw new System.ArgumentNullException("boProjectFileName");
            if (string.IsNullOrEmpty(habaneroReferencePath)) throw new System.ArgumentNullException("habaneroReferencePath");
            if (string.IsNullOrEmpty(projectPath)) throw new System.ArgumentNullException("projectPath");
            if (modelClasses == null) throw new System.ArgumentNullException("modelClasses");
            _projectName = projectName;
            _modelClasses = modelClasses;
            _projectPath = projectPath;
            _habaneroReferencePath = habaneroReferencePath;
            _boProjectFileName = boProjectFileName;
        }

        /// <summary>
        /// Leaves every path and name null, so they must be set through the properties before
        /// Construct or Generate, which combine them into paths.
        /// </summary>
        public BoTestProjectGenerator(CodeTemplateEnum codeTemplate)
        {
            CodeTemplate = codeTemplate;
        }

        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }

        public string BoProjectFileName
        {
            get { return _boProjectFileName; }
            set { _boProjectFileName = value; }
        }

        /// <summary>
        /// Derived on each read; for example, ProjectPath "Tests" and ProjectName "App.Test" give
        /// Tests\App.Test.csproj on Windows.
        /// </summary>
        public string ProjectFileName
        {
            get { return Path.Combine(ProjectPath, ProjectName + ".csproj"); }
        }

        public string HabaneroReferencePath
        {
            get { return _habaneroReferencePath; }
            set { _habaneroReferencePath = value; }
        }

        public string ProjectPath
        {
            get { return _projectPath; }
            set { _projectPath = value; }
        }

        public IList<IModelClass> ModelClasses
        {
            get { return _modelClasses; }
            set { _modelClasses = value; }
        }

        public Dictionary<string, Reference> References
        {
            get { return _references; }
        }

        public Dictionary<string, ClassGenerator> GeneratedClasses
        {
            get { return _generatedClasses; }
        }

        public string AssemblyInfoFileContents
        {
            get { return _assemblyInfoFileContents; }
        }

        public ProjectFileManager ProjectFileManagerBoTest
        {
            get { return _projectFileManager; }
        }

        public string ClassDefsString { get; set; }

        /// <summary>
        /// Passed into every template in Generate; it is separate from BoProjectFileName, which is
        /// a file path.
        /// </summary>
        public string BoProjectName { get; set; }

        /// <summary>
        /// Fills References and GeneratedClasses and creates the manager that Compile needs. It
        /// writes nothing to disk.
        /// </summary>
        public void Construct()
        {
            AddReference("Habanero.Base.dll");
            AddReference("Habanero.BO.dll");
            AddReference("Habanero.DB.dll");
            AddReference("Habanero.Util.dll");
            AddReference("nunit.framework.dll");

            GeneratedClasses.Add("TestBase", new ClassGeneratorTestBase("TestBase", ProjectName, ProjectPath));

            // A manager opened on the BO project file supplies the assembly name, which the
            // TestUtils generator receives as its BO project name.
            var boProjectFileManager = new ProjectFileManager(BoProjectFileName, CodeTemplate);
            var cgTestUtils = new ClassGeneratorTestUtils(TEST_UTILS_FOLDER_NAME, ProjectName, ProjectPath, boProjectFileManager.AssemblyName, _modelClasses);
            GeneratedClasses.Add(TEST_UTILS_FOLDER_NAME, cgTestUtils);
            foreach (IModelClass modelClass in _modelClasses)
            {
                // One ClassGeneratorTestBo per model class, keyed by class name. Two model classes
                // with the same name make Add throw.
                GeneratedClasses.Add(modelClass.ClassName, new ClassGeneratorTestBo(modelClass.ClassName, ProjectName, ProjectPath));
            }
            _projectFileManager = new ProjectFileManager(ProjectFileName, OutputType.Library, CodeTemplate);
        }

        private void AddReference(string referenceDllName)
        {
            // Every reference shares the one Habanero path. Its full path is formed later by
            // Reference.FullReferencePath.
            References.Add(referenceDllName, new Reference(_habaneroReferencePath, referenceDllName));
        }


        /// <summary>
        /// The order is: references, then the AssemblyInfo path, then each generator's file path,
        /// then each generator's Compile. A manager created by a later Generate call would be used
        /// instead of Construct's.
        /// </summary>
        public void Compile()
        {
            var templateLoader = new TemplateLoader();
            // Only stored in AssemblyInfoFileContents; the file itself is not created here.
            _assemblyInfoFileContents = templateLoader.GetAssemblyInfo(ProjectName);

            foreach (Reference reference in _references.Values)
            {
                _projectFileManager.AddReference(reference.FullReferencePath);
            }

            string assemblyInfoFileName = Path.Combine(ProjectPath, "Properties\\AssemblyInfo.cs");
            _projectFileManager.AddCodeFile(assemblyInfoFileName);
            foreach (ClassGenerator classGenerator in _generatedClasses.Values)
            {
                string fullFileName = Path.Combine(ProjectPath, classGenerator.FileName);
                _projectFileManager.AddCodeFile(fullFileName);
            }

            // A second loop, so that the file of every generator is registered before any
            // generator compiles.
            foreach (ClassGenerator classGenerator in _generatedClasses.Values)
            {
                classGenerator.Compile();
            }
        }

        /// <summary>
        /// Works without Construct: references are added by literal name, not from References.
        /// BoProjectName should be set first, because every template receives it.
        /// </summary>
        public void Generate()
        {
            string projectFile = Path.Combine(ProjectPath, ProjectName + ".csproj");

            // Creates any missing parent directories, and does nothing if the folder already
            // exists.
            Directory.CreateDirectory(ProjectPath);

            var bOTestProjectTemplateLoader = new BoTestProjectTemplateLoader(_modelClasses);
            // The AssemblyInfo file is written first, and its path is registered right after the
            // manager exists.
            CreateAssemblyInfoFile(bOTestProjectTemplateLoader);

            // Replaces any manager left by Construct, so only files registered from here on reach
            // the saved project.
            _projectFileManager = new ProjectFileManager(projectFile, OutputType.Library, CodeTemplate);
            _projectFileManager.AddCodeFile(Path.Combine(ProjectPath, "Properties\\AssemblyInfo.cs"));

            CreateTestBaseClass(bOTestProjectTemplateLoader);
            CreateTestUtilsClass(bOTestProjectTemplateLoader);

            // Links the tests to the business-object project by its file path.
            _projectFileManager.AddProjectReference(BoProjectFileName);

            _projectFileManager.AddFolder(TEST_UTILS_FOLDER_NAME);

            CreateBoClassFiles(bOTestProjectTemplateLoader);

            // Adds the same five DLL names that Construct uses, combined with the Habanero path.
            AddReferences();
            // Saved last so that every registration above is included.
            _projectFileManager.SaveProjectFile();
        }

        /// <summary>
        /// Typed as TemplateLoader, so the BoTestProjectTemplateLoader passed in Generate is used
        /// only for GetAssemblyInfo.
        /// </summary>
        private void CreateAssemblyInfoFile(TemplateLoader boTestProjectTemplateLoader)
        {
            string fileContent = boTestProjectTemplateLoader.GetAssemblyInfo(_projectName);
            Utilities.CreateFile(ProjectPath, @"Properties\AssemblyInfo.cs", fileContent);
        }

        private void AddReferences()
        {
            ProjectFileManagerBoTest.AddReference(Path.Combine(_habaneroReferencePath, "Habanero.Base.dll"));
            ProjectFileManagerBoTest.AddReference(Path.Combine(_habaneroReferencePath, "Habanero.BO.dll"));
            ProjectFileManagerBoTest.AddReference(Path.Combine(_habaneroReferencePath, "Habanero.DB.dll"));
            ProjectFileManagerBoTest.AddReference(Path.Combine(_habaneroReferencePath, "Habanero.Util.dll"));
            ProjectFileManagerBoTest.AddReference(Path.Combine(_habaneroReferencePath, "nunit.framework.dll"));
        }

        private void CreateTestBaseClass(BoTestProjectTemplateLoader boTestProjectTemplateLoader)
        {
            string fileContent = boTestProjectTemplateLoader.GetTestBaseClass(_projectName, BoProjectName);
            // Written at the project root; the returned path is what gets registered.
            string createdFile = Utilities.CreateFile(ProjectPath, "TestBase.cs", fileContent);
            ProjectFileManagerBoTest.AddCodeFile(createdFile);
        }

        private void CreateTestUtilsClass(BoTestProjectTemplateLoader boTestProjectTemplateLoader)
        {
            string testUtilsFolder = Path.Combine(ProjectPath, TEST_UTILS_FOLDER_NAME);
            string content = boTestProjectTemplateLoader.GetTestUtilsClass(_projectName, BoProjectName, ModelClasses);
            string createdFile = Utilities.CreateFile(testUtilsFolder, "TestUtils.cs", content, false);
            ProjectFileManagerBoTest.AddCodeFile(createdFile);
        }

        /// <summary>
        /// For a model class Customer this writes four files: TestCustomer.cs, TestCustomer.Def.cs,
        /// TestUtils\TestUtilsCustomer.cs and TestUtils\TestUtilsCustomer.Def.cs. Each .Def.cs file
        /// is registered with its main file's path as the second argument.
        /// </summary>
        private void CreateBoClassFiles(BoTestProjectTemplateLoader boTestProjectTemplateLoader)
        {
            foreach (IModelClass modelClass in _modelClasses)
            {
                string fileContent = boTestProjectTemplateLoader.GetBoTestClass_Main(_projectName, BoProjectName, modelClass);
                string createdFile = Utilities.CreateFile(ProjectPath, "Test" + modelClass.ClassName + ".cs", fileContent, false);
                ProjectFileManagerBoTest.AddCodeFile(createdFile);

                fileContent = boTestProjectTemplateLoader.GetBoTestClass_Generated(_projectName, BoProjectName, modelClass);
                string generatedCreatedFile = Utilities.CreateFile(ProjectPath, "Test" + modelClass.ClassName + ".Def.cs", fileContent, true);
                // The main file's path, as returned by CreateFile, is the second argument.
                ProjectFileManagerBoTest.AddCodeFile(generatedCreatedFile, createdFile);

                // also create the test utils classes

                string testUtilsFolder = Path.Combine(ProjectPath, TEST_UTILS_FOLDER_NAME);
                fileContent = boTestProjectTemplateLoader.GetBoTestClass_TestUtilsBO(_projectName, BoProjectName, modelClass);
                string createdTestUtilsFile = Utilities.CreateFile(testUtilsFolder, TEST_UTILS_FOLDER_NAME + modelClass.ClassName + ".cs", fileContent, false);
                ProjectFileManagerBoTest.AddCodeFile(createdTestUtilsFile);

                fileContent = boTestProjectTemplateLoader.GetBoTestClass_TestUtilsBODef(_projectName, BoProjectName, modelClass);
                string generatedCreatedTestUtilsFile = Utilities.CreateFile(testUtilsFolder, TEST_UTILS_FOLDER_NAME + modelClass.ClassName + ".Def.cs", fileContent, true);
                // Every occurrence of "TestUtils" plus the separator is removed. For example,
                // Tests\TestUtils\TestUtilsCustomer.cs becomes Tests\TestUtilsCustomer.cs. A
                // ProjectPath that itself contains that text would also be cut.
                string strippedGeneratedCreatedFile = createdTestUtilsFile.Replace(TEST_UTILS_FOLDER_NAME + Path.DirectorySeparatorChar, "");
                ProjectFileManagerBoTest.AddCodeFile(generatedCreatedTestUtilsFile, strippedGeneratedCreatedFile);
            }
        }
    }
}
