namespace FireStarter.BO.Generic
{
    /// <summary>
    /// Raised with the name of the part that changed.
    /// </summary>
    internal delegate void UpdatedDelegate(string propertyName);

    /// <summary>
    /// Fills a part lazily, when its owner is initialised.
    /// </summary>
    internal delegate void InitialisationDelegate();

    /// <summary>
    /// Works out a local value from a related part's value.
    /// </summary>
    internal delegate TLocal DetermineValueDelegate<TLocal, TRelated>(TRelated relatedValue);
}
