using System;

namespace FireStarter.BO.Generic
{
    /// <summary>
    /// A collection of viewable objects, raising an event for each child added, removed or
    /// updated.
    /// </summary>
    internal interface IViewableCol
    {
        string Description { get; }

        event EventHandler<ChildrenEventArgs> ChildAdded;

        event EventHandler<ChildrenEventArgs> ChildRemoved;

        event EventHandler<ChildrenEventArgs> ChildUpdated;

        IViewableClass Parent { get; set; }

        bool IsInitialised { get; }

        void Initialise();

        bool IsDirty { get; }

        void ClearDirtyFlag();

        /// <summary>
        /// The live list of the items, not a copy.
        /// </summary>
        IChildren ChildrenList();
    }
}
