namespace FireStarter.BO.Generic
{
    /// <summary>
    /// Declares the same Initialise and IsInitialised pair that IObjectPart, IViewableClass and
    /// IViewableCol declare.
    /// </summary>
    internal interface IInitialisable
    {
        void Initialise();

        bool IsInitialised { get; }
    }
}
