namespace FireStarter.CodeGeneration.Parser
{
    /// <summary>
    /// Parses an action marked up in a template and
    /// returns content to display
    /// </summary>
    public interface IActionParser : IParser
    {
        /// <summary>
        /// Indicates if the action is a match for the text action passed in
        /// </summary>
        /// <param name="text">text to evaluate</param>
        bool IsExpressionMatch(string text);
    }
}
