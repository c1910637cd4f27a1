using System;

namespace FireStarter.BO.Generic
{
    /// <summary>
    /// Names the child that was added, removed or updated.
    /// </summary>
    internal class ChildrenEventArgs : EventArgs
    {
        private readonly IViewableClass _viewableClass;

        public ChildrenEventArgs(IViewableClass viewableClass)
        {
            _viewableClass = viewableClass;
        }

        public IViewableClass ViewableClass
        {
            get { return _viewableClass; }
        }
    }
}
