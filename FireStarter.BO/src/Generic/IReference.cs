namespace FireStarter.BO.Generic
{
    /// <summary>
    /// A part holding one viewable object as a child of its owner.
    /// </summary>
    internal interface IReference
    {
        IViewableClass Value { get; set; }
    }
}
