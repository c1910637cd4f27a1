/*
 * Turns a project's definition classes into model classes for code generation, in two passes. The
 * first pass copies each class's names, table, superclass details, properties with their type and
 * min/max rules, and its primary and alternate keys. It records each definition class against the
 * model class built for it. The second pass uses that dictionary to wire each relationship to its
 * owner and related model properties. Every lookup by property name goes through GetModelProperty,
 * which yields null when no name matches.
 */
using System;
using System.Collections.Generic;
using FireStarter.BO.Definitions;
using FireStarter.CodeGeneration;

namespace FireStarter.BO.Generation
{
    ///<summary>
    /// Custom implementation of the <see cref="IModelElement"/> interfaces for use with <see cref="DefProject"/> instances
    ///</summary>
    internal class ModelElementAdapter
    {
        ///<summary>
        /// Returns a list of <see cref="IModelClass"/> instances that relate to the provided def-project
        ///</summary>
        ///<param name="project">The def project upon which to base the return values</param>
        ///<returns>A list of <see cref="IModelClass"/> instances</returns>
        public static IList<IModelClass> GetModelClasses(DefProject project)
        {
            // Keyed by the definition object itself; Add throws if project.Classes yields the same
            // definition class twice.
            Dictionary<DefClass, ModelClass> defClassToModelClassDictionary = new Dictionary<DefClass, ModelClass>();
            List<IModelClass> modelClasses = new List<IModelClass>();
            foreach (DefClass defClass in project.Classes)
            {
                ModelClass modelClass = new ModelClass();
                modelClass.ClassName = defClass.ClassName;
                modelClass.AssemblyName = defClass.AssemblyName;
                modelClass.TableName = defClass.TableName;
                modelClass.DisplayName = defClass.DisplayName;
                DefSuperClassDesc superClassDesc = defClass.SuperClassDesc;
                // Superclass details are copied only when a description exists and it reports a
                // superclass; otherwise these model fields keep their defaults.
                if (superClassDesc != null && superClassDesc.HasSuperClass)
                {
                    DefClass superclass = superClassDesc.SuperClass;
                    modelClass.SuperClassName = superclass.ClassName;
                    modelClass.SuperClassAssemblyName = superclass.AssemblyName;
                    modelClass.InheritanceType = superClassDesc.OrMapping.ToString();
                    if (superClassDesc.InheritedIdProperty != null)
                    {
                        // The child ID name is copied only when an inherited ID property is set.
                        modelClass.SuperClassChildID = superClassDesc.InheritedIdPropertyName;
                    }
                    modelClass.SuperClassDiscriminator = superClassDesc.Discriminator;
                }
                foreach (DefProperty defProperty in defClass.Properties)
                {
                    ModelProperty modelProperty = new ModelProperty();
                    modelProperty.PropertyName = defProperty.PropertyName;
                    // The cast throws InvalidCastException if a new ModelProperty's PropertyType
                    // is not a ModelPropertyType.
                    ModelPropertyType modelPropertyType = (ModelPropertyType)modelProperty.PropertyType;
                    modelPropertyType.TypeName = defProperty.PropertyTypeName;
                    modelPropertyType.AssemblyName = defProperty.PropertyTypeAssemblyName;
                    // GetTypeObject returns null when the type name or assembly is still at its
                    // default, or when loading fails, so IsValueType then keeps its default.
                    Type propertyType = defProperty.PropertyType.GetTypeObject();
                    if (propertyType != null) modelPropertyType.IsValueType = propertyType.IsValueType;
                    // Every read-write rule other than ReadOnly gives the property a setter.
                    modelProperty.HasSetter = (defProperty.ReadWriteRule != Habanero.Base.PropReadWriteRule.ReadOnly );
                    modelProperty.Parent = modelClass;
                    modelProperty.DisplayName = defProperty.DisplayName;
                    modelProperty.ReadWriteRule = defProperty.ReadWriteRule.ToString();
                    modelProperty.IsCompulsory = defProperty.Compulsory;
                    // An empty default value becomes null, so generators see "" and null alike.
                    modelProperty.DefaultValue = (!string.IsNullOrEmpty(defProperty.DefaultValue)) ? defProperty.DefaultValue : null;
                    if (defProperty.PropRule != null)
                    {
                        DefKeyValuePairs<DefPropRule> keyValuePairs = defProperty.PropRule.CurrentParameters;
                        foreach (DefKeyValuePair pair in keyValuePairs)
                        {
                            // Keys are matched after ToLower, so "MaxLength" or "MAX" set Max and
                            // "minLength" or "Min" set Min. Pairs with empty values are skipped,
                            // and a later matching pair overwrites an earlier one: max=10 then
                            // maxlength=20 leaves Max "20".
                            string lowerCase = pair.Key.ToLower();
                            if ((lowerCase == "maxlength" || lowerCase == "max") && (!string.IsNullOrEmpty(pair.Value)))
                            {
                                modelProperty.Max = pair.Value;
                            }
                            if ((lowerCase == "minlength"  || lowerCase == "min") && (!string.IsNullOrEmpty(pair.Value)))
                            {
                                modelProperty.Min = pair.Value;
                            }
                        }
                    }
                    modelClass.Properties.Add(modelProperty);
                }
                // Primary key properties are found by name among the properties just built; a name
                // with no match adds null to the list.
                foreach (DefKeyProperty defKeyProperty in defClass.PrimaryKey.DefKeyProperties)
                {
                    IModelProperty idModelProperty = GetModelProperty(modelClass.Properties, defKeyProperty.PropertyName);
                    modelClass.PrimaryKeyProperties.Add(idModelProperty);
                }
                modelClass.PrimaryKeyIsID = defClass.PrimaryKey.IsObjectID;
                // Alternate keys are built the same way, each pointing back to its class through
                // Parent.
                foreach (DefKey defKey in defClass.Keys)
                {
                    IModelKey modelKey = new ModelKey();
                    modelKey.KeyName = defKey.KeyName;
                    modelKey.Parent = modelClass;
                    foreach (DefKeyProperty defKeyProperty in defKey.DefKeyProperties)
                    {
                        IModelProperty keyPropModelProperty = GetModelProperty(modelClass.Properties, defKeyProperty.PropertyName);
                        modelKey.KeyProperties.Add(keyPropModelProperty);
                    }
                    modelClass.AlternateKeys.Add(modelKey);
                }
                // Both the list and the dictionary hold the same object, so relationships added in
                // the second pass appear in the returned list.
                modelClasses.Add(modelClass);
                defClassToModelClassDictionary.Add(defClass, modelClass);
            }
            // Relationships are wired here, after all classes are built, so forward references
            // find their model class.
            foreach (KeyValuePair<DefClass, ModelClass> pair in defClassToModelClassDictionary)
            {
                ModelClass modelClass = pair.Value;
                DefClass defClass = pair.Key;
                // Each relationship gets its name, cardinality, parent and delete action even when
                // its related class is null; only the class and property links depend on it.
                foreach (DefRelationship defRelationship in defClass.Relationships)
                {
                    ModelRelationship modelRelationship = new ModelRelationship();
                    modelRelationship.RelationshipName = defRelationship.RelationshipName;
                    DefClass relatedDefClass = defRelationship.RelatedClass;
                    if (relatedDefClass != null)
                    {
                        modelRelationship.RelatedClass = relatedDefClass.ClassName;
                        modelRelationship.RelatedAssembly = relatedDefClass.AssemblyName;
                        // The related class's own model class, even where another class has the same
                        // name; if it is not among the project classes this throws.
                        IModelClass relatedModelClass = defClassToModelClassDictionary[relatedDefClass];
                        // Only the first owner/related property pair is used, and either side is
                        // null when its name matches no model property.
                        IModelProperty relatedModelProperty = GetModelProperty(relatedModelClass.Properties, defRelationship.RelationshipProperties[0].RelatedPropertyName);
                        IModelProperty ownerModelProperty = GetModelProperty(modelClass.Properties, defRelationship.RelationshipProperties[0].OwnerPropertyName);
                        modelRelationship.Property = ownerModelProperty;
                        modelRelationship.RelatedProperty = relatedModelProperty;
                    }
                    // IsMultiple is true only for Cardinality.Multiple.
                    modelRelationship.IsMultiple = (defRelationship.Cardinality == Cardinality.Multiple);
                    modelRelationship.Parent = modelClass;
                    modelRelationship.DeleteParentAction = defRelationship.DeleteParentAction.ToString();
                    modelClass.Relationships.Add(modelRelationship);
                }
            }
            // Classes come back in the order project.Classes yielded them.
            return modelClasses;
        }

        /// <summary>
        /// Linear search with ordinal, case-sensitive string equality. The first property whose
        /// name matches is returned, so a duplicate name never wins, and the result is null when
        /// none matches.
        /// </summary>
        private static IModelProperty GetModelProperty(IList<IModelProperty> modelProperties, string propertyName)
        {
            foreach (IModelProperty modelProperty in modelProperties)
            {
                if (modelProperty.PropertyName == propertyName) return modelProperty;
            }
            return null;
        }
    }
}
