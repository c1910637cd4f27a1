namespace FireStarter.BO.Generic
{
    /// <summary>
    /// A part holding a collection of child objects.
    /// </summary>
    internal interface IChildCollection : IObjectPart
    {
        event UpdatedDelegate ChildrenUpdated;

        IViewableCol Value { get; set; }
    }
}
