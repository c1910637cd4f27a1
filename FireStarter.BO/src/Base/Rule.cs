using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    /// <summary>
    /// A validation rule on one part of an object. It validates again whenever the part changes,
    /// and keeps its current message, if any, in the owner's ErrorMessages.
    /// </summary>
    internal abstract class Rule
    {
        protected IObjectPart _property;
        private ErrorMessages _errorMessages;
        private ErrorMessage _errorMessage;

        protected Rule(IObjectPart property)
        {
            _property = property;
            _property.Updated += Property_Updated;
        }

        /// <summary>
        /// The owner's messages; null once the rule is taken off its owner.
        /// </summary>
        internal ErrorMessages ErrorMessages
        {
            set
            {
                if (_errorMessage != null && _errorMessages != null) _errorMessages.Remove(_errorMessage);
                _errorMessage = null;
                _errorMessages = value;
            }
        }

        protected void Property_Updated(string propertyName)
        {
            Validate();
        }

        protected abstract bool DoValidation(out ErrorMessage errorMessage);

        public void Validate()
        {
            if (_errorMessages == null) return;
            ErrorMessage errorMessage;
            DoValidation(out errorMessage);
            if (_errorMessage != null) _errorMessages.Remove(_errorMessage);
            _errorMessage = errorMessage;
            if (_errorMessage != null) _errorMessages.Add(_errorMessage);
        }
    }
}
