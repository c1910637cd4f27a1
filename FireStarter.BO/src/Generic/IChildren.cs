using System;
using System.Collections;

namespace FireStarter.BO.Generic
{
    /// <summary>
    /// The untyped view of a list of viewable objects.
    /// </summary>
    internal interface IChildren : IEnumerable
    {
        void Add(IViewableClass viewableClass);

        bool Remove(IViewableClass viewableClass);

        IViewableClass this[int index] { get; }

        event EventHandler<ChildrenEventArgs> Added;

        event EventHandler<ChildrenEventArgs> Updated;

        event EventHandler<ChildrenEventArgs> Removed;
    }
}
