/*
 * Generates the generated half of a business object's partial class with CodeDOM. It starts from
 * the stub's compile unit, headed with a do-not-edit note. It then adds one public property per
 * defined property and one per relationship, wrapping each group in a region. Property accessors
 * call the base GetPropertyValue and SetPropertyValue by name. Relationship accessors call
 * GetRelatedObject, GetRelatedCollection or SetRelatedObject on Relationships. The namespace is
 * passed into each member builder so it can add imports for the types it refers to.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using FireStarter.BO.Definitions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Microsoft.CSharp;

namespace FireStarter.BO.Generation
{
	/// <summary>
	/// Automatically Generates all the necessary C# code for defining and running the "BusinessObject" described in the Business Object Designer 
	/// </summary>
    internal class CodeDomBoClass : CodeDomBoClassStub
	{
        public CodeDomBoClass(CodeDomProvider codeDomProvider, DefClass defClass) : base(codeDomProvider, defClass)
        {
        }

        /// <summary>
        /// Supplies the compile unit this generator emits.
        /// </summary>
        protected override CodeCompileUnit GetCodeCompileUnit()
        {
            return GetClassDefPartialCompileUnit();
        }

        private CodeCompileUnit GetClassDefPartialCompileUnit()
        {
            CodeNamespace classNamespace;
            CodeTypeDeclaration newBusinessObject;
            // The loops below fill the namespace and class declaration returned through the out
            // parameters.
            CodeCompileUnit newPartialCompileUnit = GetClassStubPartialCompileUnit(" NB Custom code should be placed in the provided stub class." + Environment.NewLine + " Please do not modify this class directly!", true, out classNamespace, out newBusinessObject);

            #region Add Properties

            // The first and last generated members bound the region; both stay null when the class
            // has no properties.
            CodeTypeMember firstProperty = null;
            CodeTypeMember lastProperty = null;

            foreach (DefProperty property in _defClass.Properties)
            {
                lastProperty = GetPropertyDefMemberProperty(classNamespace, property);
                if (firstProperty == null)
                    firstProperty = lastProperty;
                newBusinessObject.Members.Add(lastProperty);
            }


            CreateRegion(firstProperty, lastProperty, "Properties");

            #endregion

            #region Add Relationships

            // Reset so that the relationship region does not start at a property.
            firstProperty = null;
            lastProperty = null;

            foreach (DefRelationship relationship in _defClass.Relationships)
            {
                lastProperty = GetRelationshipDefMemberProperty(classNamespace, relationship);
                if (firstProperty == null)
                    firstProperty = lastProperty;
                newBusinessObject.Members.Add(lastProperty);
            }


            CreateRegion(firstProperty, lastProperty, "Relationships");

            #endregion

            return newPartialCompileUnit;
        }

        /// <summary>
        /// Converts a property in the "Define BusinessObject Properties" Grid into a 
        /// CodeMemberProperty in the Class Constructor
        /// </summary>
        /// <param name="classNamespace">The namespace that receives any needed imports</param>
        /// <param name="property">The property in the "Define BusinessObject Properties" Grid</param>
        /// <returns>The CodeMemberProperty</returns>
        private CodeMemberProperty GetPropertyDefMemberProperty(CodeNamespace classNamespace, DefProperty property)
        {
            CodeMemberProperty codeProperty = new CodeMemberProperty();
            
            codeProperty.Name = property.PropertyName;

            //Set the property type:
            DefPropertyType propertyDefPropertyType = property.PropertyType;
            string propertyTypeName;
            string propertyTypeAssemblyName;
            CodeTypeReference propertyType;
            if (propertyDefPropertyType != null)
            {
                propertyTypeName = propertyDefPropertyType.TypeName;
                propertyTypeAssemblyName = propertyDefPropertyType.Assembly ?? "";
                
                EnsureAssemblyImported(classNamespace, propertyTypeAssemblyName);
                
                propertyType = new CodeTypeReference(propertyTypeName);
                // Every type from the System assembly except string is made nullable, so an unset
                // value can be null. E.g. "DateTime" gives "DateTime?" under the C# provider and
                // Nullable<DateTime> as a generic reference under any other provider.
                if (propertyTypeAssemblyName == "System" && !propertyTypeName.Equals("string", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (_codeDomProvider is CSharpCodeProvider)
                    {
                        propertyType = new CodeTypeReference(propertyTypeName + "?");
                    }
                    else
                        propertyType = new CodeTypeReference("Nullable", new CodeTypeReference(propertyTypeName));
                }
            }
            else 
                propertyType = new CodeTypeReference(typeof(object));

            codeProperty.Type = propertyType;
            codeProperty.HasGet = true;
            codeProperty.Attributes = MemberAttributes.Public;

            #region GET
            // The getter casts base.GetPropertyValue("Name") to the property type, roughly return
            // (int?)base.GetPropertyValue("Age");.
            codeProperty.GetStatements.Add(new CodeMethodReturnStatement(new CodeCastExpression(propertyType,
                new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), "GetPropertyValue",new CodePrimitiveExpression(property.PropertyName)))));

            #endregion

            // Only the ReadOnly rule drops the setter; every other rule gets a setter that passes
            // value to SetPropertyValue.
            if (property.ReadWriteRule != Habanero.Base.PropReadWriteRule.ReadOnly)
            {
                #region SET
                codeProperty.HasSet = true;
                codeProperty.SetStatements.Add(new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), "SetPropertyValue",
                      new CodePrimitiveExpression(property.PropertyName), new CodePropertySetValueReferenceExpression()));

                #endregion
            }
            else
                codeProperty.HasSet = false;

            return codeProperty;
        }

        private static CodeMemberProperty GetRelationshipDefMemberProperty(CodeNamespace classNamespace, DefRelationship relationship)
        {
            CodeMemberProperty codeProperty = new CodeMemberProperty();

            codeProperty.Name = relationship.RelationshipName;

            DefClass relatedClass = relationship.MyRelatedClass.CurrentClass;
            string relatedClassName;
            if (relatedClass != null)
            {
                relatedClassName = relatedClass.ClassName;
                // The assembly name is turned into a namespace name before it is imported.
                var assemblyName = GetNamespaceName(relatedClass.Assembly.AssemblyName);
                // Imports the related class's namespace so its short class name compiles.
                EnsureAssemblyImported(classNamespace, assemblyName);
            }
            else
            {
                // Without a resolved related class, the property uses the BusinessObject type
                // name.
                if (relationship.Cardinality == Cardinality.Single)
                {
                    relatedClassName = typeof (BusinessObject).Name;
                }
                else
                {
                    relatedClassName = typeof(BusinessObject).Name;
                }
            }

            CodeTypeReference relatedClassType = new CodeTypeReference(relatedClassName);

            // Single relationships return the related type and others return
            // BusinessObjectCollection of it, e.g. a multiple relationship to Order is typed
            // BusinessObjectCollection<Order>.
            codeProperty.Type = relationship.Cardinality == Cardinality.Single ? relatedClassType : new CodeTypeReference("BusinessObjectCollection", relatedClassType);

            codeProperty.HasGet = true;
            codeProperty.Attributes = MemberAttributes.Public;

            if (relationship.Cardinality == Cardinality.Single)
            {
                // Emits roughly return Relationships.GetRelatedObject<T>("Name"); with T as the
                // related class.
                codeProperty.GetStatements.Add(new CodeMethodReturnStatement(new CodeMethodInvokeExpression(
                    new CodeMethodReferenceExpression(new CodeVariableReferenceExpression("Relationships"), "GetRelatedObject",
                        relatedClassType), new CodePrimitiveExpression(relationship.RelationshipName))));
            }
            else
            {
                codeProperty.GetStatements.Add(new CodeMethodReturnStatement(new CodeMethodInvokeExpression(
                    new CodeMethodReferenceExpression(new CodeVariableReferenceExpression("Relationships"), "GetRelatedCollection",
                        relatedClassType), new CodePrimitiveExpression(relationship.RelationshipName))));
            }

            // Only single relationships get a setter, so collection relationships are read-only
            // properties.
            if (relationship.Cardinality == Cardinality.Single)
            {
                codeProperty.HasSet = true;
                CodeExpression invokeSetRelatedObject = new CodeMethodInvokeExpression(
                    new CodeMethodReferenceExpression(new CodeVariableReferenceExpression("Relationships"), "SetRelatedObject"),
                    new CodePrimitiveExpression(relationship.RelationshipName),
                    new CodePropertySetValueReferenceExpression());
                codeProperty.SetStatements.Add(invokeSetRelatedObject);
            }
            else
            {
                codeProperty.HasSet = false;
            }

            return codeProperty;
        }
    }
}
