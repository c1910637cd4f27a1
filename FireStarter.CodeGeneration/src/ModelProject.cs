using System.Collections.Generic;

namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a business object project. A BO project contains a number of related business objects,
    /// and the boDefs.xml file pointing to their definitions.
    /// </summary>
    public class ModelProject : IModelProject
    {
        /// <summary>
        /// The parent of this project. In the case of a <see cref="ModelProject"/>, the parent will always be null.
        /// </summary>
        public IModelElement Parent { get; set; }

        /// <summary>
        /// The business objects that belong to the project
        /// </summary>
        public IList<IModelClass> ModelClasses { get; set; }
        
        /// <summary>
        /// Kept apart from ProjectName; nothing here derives one from the other.
        /// </summary>
        public string BOProjectName { get; set; }
        
        public string ProjectName { get; set; }

        public ModelProject()
        {
            // Starts empty, so ModelClasses is null only if a caller sets it to null.
            ModelClasses = new List<IModelClass>();
        }
    }
}
