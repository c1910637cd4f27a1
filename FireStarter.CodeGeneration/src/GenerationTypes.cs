 
namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Stores names of the project and solution types that can be generated
    /// </summary>
    public class GenerationTypes
    {
        /// <summary>
        /// The windows solution type
        /// </summary>
        public const string SOLUTION_TYPE_WIN = "Windows (Win Forms)";
        /// <summary>
        /// The web solution type
        /// </summary>
        public const string SOLUTION_TYPE_VWG = "Web (Visual WebGui)";
        /// <summary>
        /// The dual web and windows solution type
        /// </summary>
        public const string SOLUTION_TYPE_DUALWINVWG = "Dual Windows/Web (Win Forms/Visual WebGui)";

        /// <summary>
        /// The windows main project type
        /// </summary>
        public const string PROJECT_TYPE_MAIN_WIN = "Main.Win";
        /// <summary>
        /// The web main project type
        /// </summary>
        public const string PROJECT_TYPE_MAIN_VWG = "Main.VWG";
        /// <summary>
        /// The BO project type
        /// </summary>
        public const string PROJECT_TYPE_BO = "BO";
        /// <summary>
        /// The Logic project type
        /// </summary>
        public const string PROJECT_TYPE_LOGIC = "Logic";
        /// <summary>
        /// The UI base project type
        /// </summary>
        public const string PROJECT_TYPE_UI_BASE = "UI.Base";
        /// <summary>
        /// The windows UI project type
        /// </summary>
        public const string PROJECT_TYPE_UI_WIN = "UI.Win";
        /// <summary>
        /// The VWG UI project type
        /// </summary>
        public const string PROJECT_TYPE_UI_VWG = "UI.VWG";
        /// <summary>
        /// The test base project type
        /// </summary>
        public const string PROJECT_TYPE_TEST_BASE = "Test.Base";
        /// <summary>
        /// The test BO project type
        /// </summary>
        public const string PROJECT_TYPE_TEST_BO = "Test.BO";
        /// <summary>
        /// The test logic project type
        /// </summary>
        public const string PROJECT_TYPE_TEST_LOGIC = "Test.Logic";
        /// <summary>
        /// The test UI project type
        /// </summary>
        public const string PROJECT_TYPE_TEST_UI = "Test.UI";
    }
}
