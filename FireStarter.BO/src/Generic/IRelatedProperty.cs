namespace FireStarter.BO.Generic
{
    /// <summary>
    /// Links a local part's value to another part's value.
    /// </summary>
    internal interface IRelatedProperty : IInitialisable
    {
    }
}
