namespace FireStarter.BO.Generic
{
    /// <summary>
    /// A property whose value picks an item from a lookup collection.
    /// </summary>
    internal interface ILookupProperty
    {
        event UpdatedDelegate CurrentClassChanged;

        object Value { get; set; }

        IViewableClass CurrentClass { get; set; }
    }
}
