namespace FireStarter.CodeGeneration
{
    public enum ModelLookupType
    {
        /// <summary>
        /// Indicates that the LookupListType property is not set
        /// </summary>
        None,
        /// <summary>
        /// The remaining members name the lookup source; None, value zero, is what an unset field
        /// holds.
        /// </summary>
        Simple,
        BusinessObject,
        Database
    }
}
