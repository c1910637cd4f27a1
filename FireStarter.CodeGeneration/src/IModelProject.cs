using System.Collections.Generic;

namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Represents a business object project. A BO project contains a number of related business objects,
    /// and the boDefs.xml file pointing to their definitions.
    /// </summary>
    public interface IModelProject : IModelElement
    {
        /// <summary>
        /// Gets or sets the business objects that belong to the project
        /// </summary>
        IList<IModelClass> ModelClasses { get; set; }
    }
}
