/*
 * Describes a user interface control type as a specialisation of the object-type definition. It
 * passes any given System.Type to its base and reports the fixed name "ControlType".
 */
using FireStarter.BO.Base;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// Defines a type of user interface control
    /// </summary>
    internal class DefControlType : DefObjectType
    {
        public DefControlType()
        {
        }

        public DefControlType(System.Type propertyType) : base(propertyType)
        {
        }


        #region Properties

        public override string Name
        {
            get { return "ControlType"; }
        }

        #endregion
    }
}
