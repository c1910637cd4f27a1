namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Where a property's lookup items come from; None means it has no lookup list.
    /// </summary>
    internal enum LookupType
    {
        None,
        Simple,
        BusinessObject,
        Database
    }
}
