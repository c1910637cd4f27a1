namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Each list looks up a type by its assembly together with its type name, not by the name
    /// alone.
    /// </summary>
    internal interface IDefObjectTypes<T> where T : DefObjectType
    {
        T GetObjectType(string assembly, string typeName);
    }
}
