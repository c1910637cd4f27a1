using System;

namespace FireStarter.BO.Generic
{
    /// <summary>
    /// An object of the model that can be shown, sorted by its Description, and placed under a
    /// parent.
    /// </summary>
    internal interface IViewableClass
    {
        string Description { get; }

        event EventHandler Updated;

        event EventHandler Deleted;

        object GetPropertyValue(string propertyName);

        void SetPropertyValue(string propertyName, object value);

        IViewableClass Parent { get; set; }

        void SetAsChildOf(IViewableClass parent);

        bool IsInitialised { get; }

        void Initialise();

        bool IsDirty { get; }

        void ClearDirtyFlag();
    }
}
