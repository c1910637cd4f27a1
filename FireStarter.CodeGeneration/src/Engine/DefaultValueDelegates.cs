using System;
using System.Collections.Generic;
using System.Linq;
using FireStarter.Base;
using Habanero.Templates;
using Habanero.Templates.Generator;
using Habanero.Templates.ModelAccessors;

namespace FireStarter.CodeGeneration.Engine
{
    /// <summary>
    /// Shows how to add value delegates to a ValueDelegatesDictionary
    /// </summary>
    public static class DefaultValueDelegates
    {
        /// <summary>
        /// Adds extra value delegates that are specific to the FireStarter model
        /// </summary>
        /// <param name="valueDelegatesDictionary">The value delegates dictionary</param>
        public static void AddToValueDelegatesDictionary(ValueDelegatesDictionary valueDelegatesDictionary)
        {
            // Each delegate is wrapped so that an exception thrown inside it, such as a wrong
            // context type, reaches the template as an unsuccessful result instead of stopping
            // generation.
            valueDelegatesDictionary.Add("Class_HasCompulsoryProperties", HandleErrorAsFailure(ClassHasCompulsoryPropertiesDelegate));
            valueDelegatesDictionary.Add("Property_HasDefaultValue", HandleErrorAsFailure(PropertyHasDefaultValueDelegate));
            valueDelegatesDictionary.Add("Property_IsClassID", HandleErrorAsFailure(PropertyIsClassIDDelegate));
            valueDelegatesDictionary.Add("Property_IsNonIDPrimaryKey", HandleErrorAsFailure(PropertyIsNonIDPrimaryKeyDelegate));
            valueDelegatesDictionary.Add("Property_IsInKey", HandleErrorAsFailure(PropertyIsInKeyDelegate));
            valueDelegatesDictionary.Add("ValidValue", HandleErrorAsFailure(ValidValueDelegate));
            valueDelegatesDictionary.Add("ModelClasses_OrderedForDeletion", HandleErrorAsFailure(OrderModelClassesForDeletionDelegate));
        }
        
        //Error handling - this is to wrap the value delegate so that errors do not occur when the value delegate is invoked
        //  this effectively denies any knowledge of core templating that the value delegate even exists...
        //  the template then just thinks it's failed
        private static ValueDelegate HandleErrorAsFailure(ValueDelegate valueDelegate)
        {
            // The wrapper keeps the signature of the wrapped delegate, so templates call it
            // exactly as they would call the original.
            return (modelElement) =>
                       {
                           try
                           {
                               return valueDelegate(modelElement);
                           }
                           catch (Exception ex)
                           {
                               // Only the exception message is kept; the stack trace and the
                               // exception type are lost.
                               return GetValueResult.WithoutSuccess(ex.Message);
                           }
                       };
        }

        /// <summary>
        /// Checks that a delegate has been given a context of a particular type
        /// </summary>
        /// <param name="delegateName">The name of the delegate</param>
        /// <param name="modelElement">The model element used as the context for the delegate</param>
        /// <param name="typeRequired">The type of context that is required</param>
        /// <exception cref="GenerationException">Thrown if the model element is of the wrong type</exception>
        public static void CheckDelegateContext(string delegateName, object modelElement, Type typeRequired)
        {
            // IsInstanceOfType is also false for a null model element, so a null context fails
            // here as well.
            if (!typeRequired.IsInstanceOfType(modelElement))
            {
                throw new GenerationException("You cannot call '" + delegateName + "' when the context is not a type of " + typeRequired.Name);
            }
        }


        /// <summary>
        /// Checks that a property has a valid context, since the property will have a class parent
        /// </summary>
        /// <param name="modelProperty">The property</param>
        /// <exception cref="GenerationException">Thrown if the context is not valid</exception>
        public static void CheckPropertyHasParent(IModelProperty modelProperty)
        {
            // The primary key checks cast the parent to IModelClass, so a property that has no
            // class as its parent must be rejected before that cast.
            if (modelProperty.Parent == null || !(modelProperty.Parent is IModelClass))
            {
                throw new GenerationException("A model property called '" + modelProperty.PropertyName + "' does not have a parent, or the parent is not a class");
            }
        }

        #region Delegates

        #region Misc

        private static GetValueResult<bool> ClassHasCompulsoryPropertiesDelegate(object modelElement)
        {
            CheckDelegateContext("ClassHasCompulsoryProperties", modelElement, typeof(IModelClass));
            IModelClass modelClass = (IModelClass)modelElement;
            return GetValueResult.WithSuccess(modelClass.Properties.Any(modelProperty => modelProperty.IsCompulsory));
        }

        #endregion

        #region Properties
        private static GetValueResult<bool> PropertyHasDefaultValueDelegate(object modelElement)
        {
            CheckDelegateContext("Property_HasDefaultValue", modelElement, typeof(IModelProperty));
            IModelProperty modelProperty = (IModelProperty)modelElement;
            // With no default value, an object-ID primary key property still counts as having a
            // default, presumably because its value is generated.
            if (modelProperty.DefaultValue == null) return PropertyIsClassIDDelegate(modelProperty);
            return GetValueResult.WithSuccess<bool>(true);
        }

        private static GetValueResult<bool> PropertyIsClassIDDelegate(object modelElement)
        {
            return GetValueResult.WithSuccess(CheckPropertyInPrimaryKey("Property_IsClassID", modelElement, true));
        }

        private static GetValueResult<bool> PropertyIsNonIDPrimaryKeyDelegate(object modelElement)
        {
            return GetValueResult.WithSuccess(CheckPropertyInPrimaryKey("Property_IsNonIDPrimaryKey", modelElement, false));
        }

        /// <summary>
        /// When mustBeObjectID is true, only keys marked as ID are searched; when false, only keys
        /// that are not IDs are searched.
        /// </summary>
        private static bool CheckPropertyInPrimaryKey(string delegateName, object modelElement, bool mustBeObjectID)
        {
            CheckDelegateContext(delegateName, modelElement, typeof(IModelProperty));
            IModelProperty modelProperty = (IModelProperty)modelElement;
            CheckPropertyHasParent(modelProperty);
            IModelClass dmClass = (IModelClass)modelProperty.Parent;
            return CheckPropertyInPrimaryKey(dmClass, modelProperty, mustBeObjectID);
        }

        private static bool CheckPropertyInPrimaryKey(IModelClass dmClass, IModelProperty modelProperty, bool mustBeObjectID)
        {
            if (!dmClass.HasPrimaryKeyWithProps) return false;
            // A class whose key kind differs from the one asked for is not matched itself, but its
            // superclasses are still searched.
            if (mustBeObjectID == dmClass.PrimaryKeyIsID)
            {
                // Properties are matched by name rather than by reference, so a property inherited
                // from a superclass key can still match.
                if (dmClass.PrimaryKeyProperties.Any(primaryKeyProperty => primaryKeyProperty.PropertyName == modelProperty.PropertyName)) return true;
            }
            // The search walks up the superclass chain until a match is found or a class has no
            // superclass.
            if (dmClass.HasSuperClass)
            {
                IModelClass superDMClass = dmClass.SuperClass;
                return CheckPropertyInPrimaryKey(superDMClass, modelProperty, mustBeObjectID);
            }
            return false;
        }

        private static GetValueResult<bool> PropertyIsInKeyDelegate(object modelElement)
        {
            // Both key kinds are checked here, and each call also validates the context and the
            // parent, so the casts below cannot fail.
            bool isInPrimaryKey = CheckPropertyInPrimaryKey("Property_IsInKey", modelElement, true);
            bool isObjectPrimaryKey = CheckPropertyInPrimaryKey("Property_IsInKey", modelElement, false);
            if (isInPrimaryKey || isObjectPrimaryKey) return GetValueResult.WithSuccess(true);
            IModelProperty modelProperty = (IModelProperty)modelElement;
            IModelClass dmClass = (IModelClass)modelProperty.Parent;
            // Alternate keys are matched by reference and only on the property's own class, unlike
            // the name-based primary key search that also climbs the superclass chain.
            bool isInKey = dmClass.AlternateKeys.Any(modelKey => modelKey.KeyProperties.Any(keyProperty => keyProperty == modelProperty));
            return GetValueResult.WithSuccess(isInKey);
        }

        private static GetValueResult<string> ValidValueDelegate(object modelElement)
        {
            CheckDelegateContext("ValidValue", modelElement, typeof(IModelProperty));
            IModelProperty modelProperty = (IModelProperty)modelElement;
            return GetValueResult.WithSuccess(ValidValueGenerator.GetValidValue(modelProperty));
        }
        #endregion

        #region ModelSolution

        private static GetValueResult<IList<IModelElement>> OrderModelClassesForDeletionDelegate(object modelElement)
        {
            CheckDelegateContext("ModelClasses_OrderedForDeletion", modelElement, typeof(IModelSolution));
            IModelSolution solution = (IModelSolution)modelElement;
            // The deletion order is supplied by Utilities.OrderModelClassesForDeletion over all
            // model classes in the solution.
            return GetValueResult.WithSuccess(Utilities.OrderModelClassesForDeletion(solution.ModelClasses));
        }
        #endregion
        #endregion
    }
}
