namespace FireStarter.BO.Generic
{
    /// <summary>
    /// A named part of a viewable object: a property, a reference or a child collection.
    /// </summary>
    internal interface IObjectPart
    {
        string PropertyName { get; }

        /// <summary>
        /// The part's value, untyped, for reads and writes by property name.
        /// </summary>
        object ObjectValue { get; set; }

        event UpdatedDelegate Updated;

        bool IsInitialised { get; }

        void Initialise();

        bool IsDirty { get; }

        void ClearDirtyFlag();
    }
}
