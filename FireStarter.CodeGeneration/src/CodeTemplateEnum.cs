namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Passed to every ProjectFileManager the test-project generator creates, to choose the C#
    /// version the output targets.
    /// </summary>
    public enum CodeTemplateEnum
    {
        /// <summary>
        /// Indicates that the generated code should target the 2.0 CLR and take advantage
        /// of C# 3.0. Specifically, extention methods will be used.
        /// </summary>
        CSharpVisualStudio2008,
        /// <summary>
        /// Indicates that the generated code should target the 2.0 CLR and only use
        /// C# 2.0. Specifically, helper methods will be used.
        /// </summary>
        CSharpVisualStudio2005
    }
}
