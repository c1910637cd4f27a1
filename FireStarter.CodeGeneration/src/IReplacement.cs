namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Gets the replacement value and the tag that the code generation will
    /// be searching for in the code template.
    /// </summary>
    public interface IReplacement
    {
        /// <summary>
        /// The string that will replace a matched tag
        /// </summary>
        string ReplacementString { get; }
        /// <summary>
        /// The tag that will need to be found in the matched tag
        /// </summary>
        string Tag { get; }
    }
}
