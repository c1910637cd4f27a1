namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A property that the class does not define, kept for a form field or grid column that
    /// names it.
    /// </summary>
    internal class DefPropertyScript : DefProperty
    {
    }
}
