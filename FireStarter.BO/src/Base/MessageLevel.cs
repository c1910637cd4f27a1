namespace FireStarter.Base
{
    /// <summary>
    /// How serious an error message is.
    /// </summary>
    internal enum MessageLevel
    {
        Error
    }
}
