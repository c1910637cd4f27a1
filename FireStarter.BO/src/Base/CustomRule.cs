/*
 * Wraps a caller-supplied delegate as a validation rule on one object part. When the part is a
 * child collection or a lookup property, the constructor hooks its children-updated or
 * current-class-changed event to the inherited Property_Updated handler, so edits there can
 * trigger the rule again. DoValidation casts the part back to T and runs the delegate.
 */
using FireStarter.BO.Generic;

namespace FireStarter.BO.Base
{
    internal class CustomRule<T> : Rule where T : IObjectPart
    {
        private ValidatorDelegate _validatorDelegate;

        public CustomRule(T property, ValidatorDelegate validatorDelegate)
            : base(property)
        {
            _validatorDelegate = validatorDelegate;
            if (_property is IChildCollection)
            {
                ((IChildCollection)_property).ChildrenUpdated += Property_Updated;
            }
            if (_property is ILookupProperty)
            {
                ((ILookupProperty)_property).CurrentClassChanged += Property_Updated;
            }
        }

        /// <summary>
        /// The finalizer unhooks the same events, but only once the rule is collected.
        /// </summary>
        ~CustomRule()
        {
            if (_property is IChildCollection)
            {
                ((IChildCollection)_property).ChildrenUpdated -= Property_Updated;
            }
            if (_property is ILookupProperty)
            {
                ((ILookupProperty)_property).CurrentClassChanged -= Property_Updated;
            }
        }

        protected override bool DoValidation(out ErrorMessage errorMessage)
        {
            errorMessage = _validatorDelegate((T)_property);
            // A null message means valid; any non-null message fails the rule.
            return errorMessage == null;
        }

        public delegate ErrorMessage ValidatorDelegate(T property);
    }
}
