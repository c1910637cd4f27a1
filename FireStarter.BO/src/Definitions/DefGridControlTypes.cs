using System.Collections;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// A collection of <see cref="DefGridControlType"/> objects
    /// </summary>
    internal class DefGridControlTypes : DefObjectTypes<DefGridControlType>
    {
        ///<summary>
        /// Initialises a new DefGridControlTypes collection
        ///</summary>
        public DefGridControlTypes() : this(null) {}

        ///<summary>
        /// Initialises a new DefGridControlTypes collection using the
        /// given enumerable collection of objects to populate the gird control types
        ///</summary>
        ///<param name="enumerable">The collection of objects to populate the
        /// gride control types</param>
        public DefGridControlTypes(IEnumerable enumerable) : base(enumerable){}
    }
}
