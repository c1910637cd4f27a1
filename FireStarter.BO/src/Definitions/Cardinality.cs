namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Whether a relationship leads to one related object or to a collection of them.
    /// </summary>
    internal enum Cardinality
    {
        Single,
        Multiple
    }
}
