/*
 * Checks that a required part holds a value. When the part is null or an empty string, the Rule
 * base files an error against the owning object.
 */
using FireStarter.Base;
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// Broken while the part holds no value or an empty string.
    /// </summary>
    internal class CompulsoryRule : Rule
    {
        private readonly IViewableClass _owner;
        private readonly string _message;

        public CompulsoryRule(IViewableClass owner, IObjectPart property, string message)
            : base(property)
        {
            _owner = owner;
            // A null or empty message falls back to the part's name, so a part named "Code" gives
            // "Code is compulsory."
            _message = string.IsNullOrEmpty(message) ? property.PropertyName + " is compulsory." : message;
        }

        protected override bool DoValidation(out ErrorMessage errorMessage)
        {
            object value = _property.ObjectValue;
            errorMessage = (value == null || value as string == "") ? new ErrorMessage(_owner, _message, MessageLevel.Error) : null;
            return errorMessage == null;
        }
    }
}
