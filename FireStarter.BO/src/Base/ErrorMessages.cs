/*
 * Collects ErrorMessage items as a non-child collection whose name and description are both
 * "ErrorMessages"; it adds no behaviour beyond these overrides.
 */
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    internal class ErrorMessages : ViewableCol<ErrorMessage, IViewableClass>
    {
        public override string Description
        {
            get { return "ErrorMessages"; }
        }

        private static bool _isChildCollection = false;

        public override bool IsChildCollection
        {
            get { return _isChildCollection; }
        }

        public override string Name
        {
            get { return "ErrorMessages"; }
        }

        public ErrorMessages()
        {            
        }
    }
}
