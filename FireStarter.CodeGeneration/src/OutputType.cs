namespace FireStarter.CodeGeneration
{
    /// <summary>
    /// Determines the type of compiled code that will be created.
    /// <para>
    /// WinExe: Generates an .exe executable so that the developer
    /// can create a GUI for the application.
    /// </para>
    /// <para>
    /// Library: Generates a .dll library so that it can be added
    /// to an existing solution.
    /// </para>
    /// </summary>
    public enum OutputType
    {
        /// <summary>
        /// Compiles to an executable application.
        /// </summary>
        WinExe,
        /// <summary>
        /// Compiles to a class library for inclusion in another solution.
        /// </summary>
        Library
    }
}
