namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Every model element reaches its container through Parent; a project's Parent is null.
    /// </summary>
    public interface IModelElement
    {
        /// <summary>
        /// Gets or sets the parent of this project. In the case of a <see cref="IModelProject"/>, the parent will always be null.
        /// </summary>
        IModelElement Parent { get; set; }
    }
}
