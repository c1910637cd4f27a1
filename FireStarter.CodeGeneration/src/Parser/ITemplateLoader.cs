namespace FireStarter.CodeGeneration.Parser
{
    /// <summary>
    /// Supplies template text by name to the template parser.
    /// </summary>
    public interface ITemplateLoader
    {
        /// <summary>
        /// Gets the text of a template with the given name
        /// </summary>
        /// <param name="templateName">The name of the template to retreive</param>
        /// <returns>The template text or an empty string if not found</returns>
        string GetTemplateText(string templateName);
    }
}
