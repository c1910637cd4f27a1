/*
 * Serializes a project's class definitions into a single XML string rooted at a classes element.
 * CreateClassDefXml is the only public entry point. It walks each class and calls private builders
 * that append child elements in a fixed order: superclass, properties with their rules and lookup
 * lists, keys, primary key, relationships and UIs. Every builder takes its parent XmlElement and
 * adds to it through XmlUtilities helpers, so all nodes belong to the one document created at the
 * start. The UI form builders return whether any field was written, and createUiFormXml uses that
 * result to drop a form element that would otherwise be empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using FireStarter.BO.Definitions;
using Habanero.Base;
using Habanero.BO;
using ClassDefinition = Habanero.BO.ClassDefinition;

namespace FireStarter.BO.Xml
{
    internal static class XmlWriterClassDefs
    {
        /// <summary>
        /// A new XmlDocument is created on every call, so separate calls share no state. Classes
        /// are written in the order ChildrenList returns them, and a project with no classes yields
        /// a bare classes element with no children.
        /// </summary>
        public static string CreateClassDefXml(DefProject defProject)
        {
            XmlDocument doc = new XmlDocument();
            // The root is parsed from a literal with no XML declaration, so OuterXml returns only
            // the element markup.
            doc.LoadXml("<classes />");

            XmlElement docElement = doc.DocumentElement;

            DefClasses defClasses = defProject.Classes;
            IList<DefClass> classList = defClasses.ChildrenList();
            foreach (DefClass defClass in classList)
            {
                createClassDefXml(defClass, docElement);
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Child elements are appended in a fixed sequence: superClass, each property, keys,
        /// primaryKey, relationships and then UIs. Moving a call here changes the order of elements
        /// in the output.
        /// </summary>
        private static void createClassDefXml(DefClass defClass, XmlElement parentElement)
        {
            XmlElement classDefElement = XmlUtilities.createXmlElement(parentElement, "class");
            XmlUtilities.setXmlAttribute(classDefElement, "name", defClass.ClassName);
            XmlUtilities.setXmlAttribute(classDefElement, "assembly", defClass.AssemblyName);
            // The class name is passed as the default value for the table attribute, in the same
            // way other attributes below pass their own defaults.
            XmlUtilities.setXmlAttribute(classDefElement, "table", defClass.TableName, defClass.ClassName);  
            XmlUtilities.setXmlAttribute(classDefElement, "displayName", defClass.DisplayName);

            createSuperClassDefXml(classDefElement, defClass);

            DefProperties defProperties = defClass.Properties;
            foreach (DefProperty defProperty in defProperties)
            {
            	createPropertyDefXml(classDefElement, defProperty);
            }

            createKeyDefXml(classDefElement, defClass);
            createPrimaryKeyXml(classDefElement, defClass);

            DefRelationships defRelationships = defClass.Relationships;
            IList<DefRelationship> relationshipList = defRelationships.ChildrenList();
            foreach (DefRelationship defRelationship in relationshipList)
            {
                createRelationshipXml(classDefElement, defRelationship);
            }

            DefUis defUis = defClass.Uis;
            foreach (DefUi defUi in defUis)
            {
                createUiXml(classDefElement, defUi);
            }
        }

        /// <summary>
        /// No superClass element is written when there is no descriptor, when HasSuperClass is
        /// false, or when the superclass reference did not resolve to a class.
        /// </summary>
        private static void createSuperClassDefXml(XmlElement classDefElement, DefClass defClass)
        {
            DefSuperClassDesc superClassDesc = defClass.SuperClassDesc;
            if (superClassDesc == null) return;
            if (!superClassDesc.HasSuperClass) return;
            DefClass superClass = superClassDesc.SuperClass;
            if (superClass == null) return;

            XmlElement superClassElement = XmlUtilities.createXmlElement(classDefElement, "superClass");
            XmlUtilities.setXmlAttribute(superClassElement, "class", superClass.ClassName);
            XmlUtilities.setXmlAttribute(superClassElement, "assembly", superClass.AssemblyName);
            // ClassTable is supplied as the default mapping. The switch below then adds the one
            // extra attribute that each mapping type needs.
            XmlUtilities.setXmlAttribute(superClassElement, "orMapping", superClassDesc.OrMapping, ClassDefinition.ORMapping.ClassTable);
            switch (superClassDesc.OrMapping)
            {
                case ClassDefinition.ORMapping.SingleTable:
                    XmlUtilities.setXmlAttribute(superClassElement, "discriminator", superClassDesc.Discriminator, "");
                    break;
                case ClassDefinition.ORMapping.ClassTable:
                    XmlUtilities.setXmlAttribute(superClassElement, "id", superClassDesc.InheritedIdPropertyName, "");
                    break;
                case ClassDefinition.ORMapping.ConcreteTable:
                    break;
                default:
                    // Any other mapping value throws, but only after the superClass element and
                    // its class, assembly and orMapping attributes have already been appended.
                    throw new ArgumentOutOfRangeException();

            }
        }

        /// <summary>
        /// Several defaults are derived here rather than fixed. The database field defaults to the
        /// property name, and the display name defaults to the value GetDisplayNameFromPropertyName
        /// computes from the property name.
        /// </summary>
        private static void createPropertyDefXml(XmlElement classDefElement, DefProperty defProperty)
        {
            XmlElement propertyDefElement = XmlUtilities.createXmlElement(classDefElement, "property");
            XmlUtilities.setXmlAttribute(propertyDefElement, "name", defProperty.PropertyName);
            XmlUtilities.setXmlAttribute(propertyDefElement, "type", defProperty.PropertyTypeName, "String");
            XmlUtilities.setXmlAttribute(propertyDefElement, "assembly", defProperty.PropertyTypeAssemblyName, "System");
            XmlUtilities.setXmlAttribute(propertyDefElement, "readWriteRule", defProperty.ReadWriteRule, PropReadWriteRule.ReadWrite);
            XmlUtilities.setXmlAttribute(propertyDefElement, "databaseField", defProperty.DatabaseFieldName, defProperty.PropertyName);
            XmlUtilities.setXmlAttribute(propertyDefElement, "default", defProperty.DefaultValue);
            XmlUtilities.setXmlAttribute(propertyDefElement, "compulsory", defProperty.Compulsory, false);
            XmlUtilities.setXmlAttribute(propertyDefElement, "autoIncrementing", defProperty.AutoIncrementing, false);
            XmlUtilities.setXmlAttribute(propertyDefElement, "displayName", defProperty.DisplayName, DefProperty.GetDisplayNameFromPropertyName(defProperty.PropertyName));
            XmlUtilities.setXmlAttribute(propertyDefElement, "description", defProperty.PropDescription);
            XmlUtilities.setXmlAttribute(propertyDefElement, "keepValuePrivate", defProperty.KeepValuePrivate, false);
            // The rule and lookup list are nested inside the property element, so they must be
            // built after that element exists.
            createPropRuleXml(propertyDefElement, defProperty);
            createLookupListXml(propertyDefElement, defProperty);
        }

        /// <summary>
        /// A rule element is written only when HasRule is true. The class and assembly attributes
        /// appear only for custom rules, and parameters become add children through addKeyValuePair
        /// with a null default.
        /// </summary>
        private static void createPropRuleXml(XmlElement propDefElement, DefProperty defProperty)
        {
            DefPropRule propRule = defProperty.PropRule;
            if (propRule == null) return;
            if (!propRule.HasRule) return;

            XmlElement ruleElement = XmlUtilities.createXmlElement(propDefElement, "rule");
            XmlUtilities.setXmlAttribute(ruleElement, "name", propRule.RuleName);
            if (propRule.IsCustomRule)
            {
                XmlUtilities.setXmlAttribute(ruleElement, "class", propRule.ClassName);
                XmlUtilities.setXmlAttribute(ruleElement, "assembly", propRule.AssemblyName);
            }
            XmlUtilities.setXmlAttribute(ruleElement, "message", propRule.Message);
            foreach (DefKeyValuePair keyValuePair in propRule.CurrentParameters)
            {
                addKeyValuePair(ruleElement, keyValuePair.Key, keyValuePair.Value, null);
            }
        }

        /// <summary>
        /// An add element is written only when the element exists, the key is non-empty, and the
        /// value's string form is neither empty nor equal to the default's string form. For
        /// example, key "max" with value 10 and default null writes add key="max" value="10". Value
        /// "" is skipped whatever the default is.
        /// </summary>
        private static void addKeyValuePair(XmlElement ruleElement, string key, object attributeValue, object attributeDefault)
        {
            string objectValueToString = XmlUtilities.ObjectValueToString(attributeValue);
            string objectDefaultToString = XmlUtilities.ObjectValueToString(attributeDefault);
            bool defaultValue = objectValueToString == objectDefaultToString;
            // An empty or null string value counts as default, so a parameter can never be written
            // with an empty value.
            defaultValue |= objectValueToString == null || objectValueToString.Length == 0;
            if (ruleElement != null && key != null && key.Length > 0 && !defaultValue)
            {
                XmlElement keyValuePairElement = XmlUtilities.createXmlElement(ruleElement, "add");
                XmlUtilities.setXmlAttribute(keyValuePairElement, "key", key);
                XmlUtilities.setXmlAttribute(keyValuePairElement, "value", objectValueToString);
            }
        }

        /// <summary>
        /// The lookup class is read once before the switch because both the Database and
        /// BusinessObject branches use it. None, and any value not listed in the switch, write
        /// nothing because there is no default branch.
        /// </summary>
        private static void createLookupListXml(XmlElement propDefElement, DefProperty defProperty)
        {
            DefLookupList defLookupList = defProperty.LookupListSource;
            if (defLookupList == null) return;
            DefClass lookupClass = defLookupList.LookupClass;

            switch (defLookupList.LookupListType)
            {
                case LookupType.None: 
                    break;
                case LookupType.Simple:
                    // The simpleLookupList element is written even when there are no pairs. Each
                    // pair's Key becomes the item's display and its Value becomes the item's
                    // value.
                    XmlElement simpleLookupListDefElement = XmlUtilities.createXmlElement(propDefElement, "simpleLookupList");
                    foreach (DefKeyValuePair keyValuePair in defLookupList.DefKeyValuePairs)
                    {
                        XmlElement lookupListItemElement = XmlUtilities.createXmlElement(simpleLookupListDefElement, "item");
                        XmlUtilities.setXmlAttribute(lookupListItemElement, "display", keyValuePair.Key);
                        XmlUtilities.setXmlAttribute(lookupListItemElement, "value", keyValuePair.Value);
                    }
                    break;
                case LookupType.Database:
                    XmlElement databaseLookupListDefElement = XmlUtilities.createXmlElement(propDefElement, "databaseLookupList");
                    XmlUtilities.setXmlAttribute(databaseLookupListDefElement, "sql", defLookupList.SqlString);
                    // 10000 is supplied as the default timeout.
                    XmlUtilities.setXmlAttribute(databaseLookupListDefElement, "timeout", defLookupList.TimeOut, 10000);
                    // The database lookup is still written without a lookup class; only the class
                    // and assembly attributes are left out.
                    if (lookupClass != null)
                    {
                        XmlUtilities.setXmlAttribute(databaseLookupListDefElement, "class", lookupClass.ClassName);
                        XmlUtilities.setXmlAttribute(databaseLookupListDefElement, "assembly", lookupClass.AssemblyName);
                    }
                    break;
                case LookupType.BusinessObject:
                    // Unlike the database case, a business-object lookup with no resolved lookup
                    // class produces no element at all.
                    if (lookupClass != null)
                    {
                        XmlElement businessObjectLookupListDefElement = XmlUtilities.createXmlElement(propDefElement, "businessObjectLookupList");
                        XmlUtilities.setXmlAttribute(businessObjectLookupListDefElement, "class", lookupClass.ClassName);
                        XmlUtilities.setXmlAttribute(businessObjectLookupListDefElement, "assembly", lookupClass.AssemblyName);
                        XmlUtilities.setXmlAttribute(businessObjectLookupListDefElement, "criteria", defLookupList.Criteria);
                        // Descending order is encoded as a suffix on the column name. For example,
                        // SortColumn "Name" with SortAscending false gives sort="Name desc", while
                        // ascending gives just "Name".
                        string sort = defLookupList.SortColumn;
                        if (!defLookupList.SortAscending)
                        {
                            sort += " desc";
                        }
                        XmlUtilities.setXmlAttribute(businessObjectLookupListDefElement, "sort", sort);
                    }
                    break;
            }
        }

        /// <summary>
        /// Each key becomes a key element with a prop child per key property. The name attribute is
        /// set first and may be removed later, once the property names have been checked against
        /// it.
        /// </summary>
        private static void createKeyDefXml(XmlElement classDefElement, DefClass defClass)
        {
            DefKeys defKeys = defClass.Keys;
            foreach (DefKey defKey in defKeys)
            {
                XmlElement keyDefElement = XmlUtilities.createXmlElement(classDefElement, "key");
                string keyName = defKey.KeyName;
                XmlUtilities.setXmlAttribute(keyDefElement, "name", keyName);
                XmlUtilities.setXmlAttribute(keyDefElement, "message", defKey.Message);
                XmlUtilities.setXmlAttribute(keyDefElement, "ignoreIfNull", defKey.IgnoreIfNull, false);

                foreach (DefKeyProperty defKeyProperty in defKey.DefKeyProperties)
                {
                    XmlElement keyPropertyDefElement = XmlUtilities.createXmlElement(keyDefElement, "prop");
                    string propertyName = defKeyProperty.PropertyName;
                    // Every occurrence of each property name is cut out of the key name, wherever
                    // it appears. For example, "Surname_FirstName" with props Surname and
                    // FirstName becomes "_", while "UniqueName" with prop Name leaves "Unique".
                    keyName = keyName.Replace(propertyName, "");
                    XmlUtilities.setXmlAttribute(keyPropertyDefElement, "name", propertyName);
                }

                //If the only things left in keyName are underscores then the name attribute is not needed
                keyName = keyName.Replace("_", "");
                // Continuing the example, "_" becomes "" and the attribute is dropped, but
                // "Unique" keeps the name. RemoveAttribute does nothing if the attribute is
                // absent.
                if (keyName.Length == 0) keyDefElement.RemoveAttribute("name");
            }
        }

        /// <summary>
        /// The primary key element is written only when the key has at least one property.
        /// isObjectID is compared against a default of true.
        /// </summary>
        private static void createPrimaryKeyXml(XmlElement classDefElement, DefClass defClass)
        {
            DefPrimaryKey defPrimaryKey = defClass.PrimaryKey;
            if (defPrimaryKey.DefKeyProperties.Count == 0) return;

            XmlElement primaryKeyElement = XmlUtilities.createXmlElement(classDefElement, "primaryKey");
            XmlUtilities.setXmlAttribute(primaryKeyElement, "isObjectID", defPrimaryKey.IsObjectID, true);
            foreach (DefKeyProperty defKeyProperty in defPrimaryKey.DefKeyProperties)
            {
                XmlElement primaryKeyPropElement = XmlUtilities.createXmlElement(primaryKeyElement, "prop");
                XmlUtilities.setXmlAttribute(primaryKeyPropElement, "name", defKeyProperty.PropertyName);
            }
        }

        /// <summary>
        /// A relationship whose related class is unresolved is skipped entirely, with no element
        /// and no error.
        /// </summary>
        private static void createRelationshipXml(XmlElement classDefElement, DefRelationship defRelationship)
        {
            DefClass relatedClass = defRelationship.RelatedClass;
            if (relatedClass == null) return;

            XmlElement relationshipDefElement = XmlUtilities.createXmlElement(classDefElement, "relationship");
			XmlUtilities.setXmlAttribute(relationshipDefElement, "name", defRelationship.RelationshipName);
            bool isMultiple = false;
            // Single writes type="single" and Multiple writes type="multiple". Any other
            // cardinality gets no type attribute, and later branches treat it as not multiple.
            if (defRelationship.RelationshipCardinality == Cardinality.Single) XmlUtilities.setXmlAttribute(relationshipDefElement, "type", "single");
            else if (defRelationship.RelationshipCardinality == Cardinality.Multiple)
            {
                XmlUtilities.setXmlAttribute(relationshipDefElement, "type", "multiple");
                isMultiple = true;
            }
            if (isMultiple)
            {
                // The timeout is written only for multiple relationships, with 0 as its default.
                XmlUtilities.setXmlAttribute(relationshipDefElement, "timeout", defRelationship.Timeout, 0);
            }
            XmlUtilities.setXmlAttribute(relationshipDefElement, "relatedClass", relatedClass.ClassName);
            XmlUtilities.setXmlAttribute(relationshipDefElement, "reverseRelationship", defRelationship.ReverseRelationshipName);
            XmlUtilities.setXmlAttribute(relationshipDefElement, "relatedAssembly", relatedClass.AssemblyName);
            XmlUtilities.setXmlAttribute(relationshipDefElement, "keepReference", defRelationship.KeepReferenceToRelatedObject, true);
            XmlUtilities.setXmlAttribute(relationshipDefElement, "deleteAction", defRelationship.DeleteParentAction, DeleteParentAction.Prevent);
            XmlUtilities.setXmlAttribute(relationshipDefElement, "relationshipType", defRelationship.RelationshipType, RelationshipType.Aggregation);
            // Multiple relationships get orderBy. Every other relationship gets
            // owningBOHasForeignKey instead, with true as its default.
            if (isMultiple)
            {
                XmlUtilities.setXmlAttribute(relationshipDefElement, "orderBy", defRelationship.OrderBy);
            }
            else
            {
                XmlUtilities.setXmlAttribute(relationshipDefElement, "owningBOHasForeignKey", defRelationship.OwningBOHasForeignKey, true);
            }

            DefRelationshipKey defRelationshipKeys = defRelationship.RelationshipProperties;
            // A relatedProperty pair is written only when both the owner and related properties
            // resolved; half-resolved pairs are dropped.
            foreach (DefRelationshipProp defRelationshipProp in defRelationshipKeys.ChildrenList())
            {
                DefProperty ownerProperty = defRelationshipProp.OwnerProperty;
                DefProperty relatedProperty = defRelationshipProp.RelatedProperty;
                if (ownerProperty != null && relatedProperty != null)
                {
                    XmlElement relatedPropertyDefElement = XmlUtilities.createXmlElement(relationshipDefElement, "relatedProperty");
                    XmlUtilities.setXmlAttribute(relatedPropertyDefElement, "property", ownerProperty.PropertyName);
                    XmlUtilities.setXmlAttribute(relatedPropertyDefElement, "relatedProperty", relatedProperty.PropertyName);
                }
            }
            

            classDefElement.AppendChild(relationshipDefElement);
        }

        /// <summary>
        /// Each UI is named with "default" as the default name. Its grid is built before its form,
        /// and either one may be left out when it is empty.
        /// </summary>
        private static void createUiXml(XmlElement classDefElement, DefUi defUi)
        {
            XmlElement uiDefElement = XmlUtilities.createXmlElement(classDefElement, "ui");
            XmlUtilities.setXmlAttribute(uiDefElement, "name", defUi.UiName, "default");

            createUiGridXml(uiDefElement, defUi.UiGrid);
            createUiFormXml(uiDefElement, defUi.UiForm);
        }

        private static void createUiGridXml(XmlElement uiDefElement, DefUiGrid defUiGrid)
        {
            // No grid element is written when there are no columns, so the sort column is also
            // lost in that case.
            if (defUiGrid.GridColumns.Count == 0) return;

            XmlElement uiGridDefElement = XmlUtilities.createXmlElement(uiDefElement, "grid");
            string sortColumn = defUiGrid.SortColumn;
            // This uses the same " desc" suffix rule as the business-object lookup sort.
            if (!defUiGrid.SortAscending)
            {
                sortColumn += " desc";
            }
            XmlUtilities.setXmlAttribute(uiGridDefElement, "sortColumn", sortColumn);
            foreach (DefUiGridColumn defUiGridColumn in defUiGrid.GridColumns)
            {
                createUiGridColumnXml(uiGridDefElement, defUiGridColumn);
            }
        }

        /// <summary>
        /// Every column gets an element and a heading, even without a resolved property. The
        /// property, type and assembly attributes depend on which references are set.
        /// </summary>
        private static void createUiGridColumnXml(XmlElement uiGridDefElement, DefUiGridColumn defUiGridColumn)
        {
            DefProperty property = defUiGridColumn.Property;
            XmlElement uiGridPropertyDefElement = XmlUtilities.createXmlElement(uiGridDefElement, "column");
            XmlUtilities.setXmlAttribute(uiGridPropertyDefElement, "heading", defUiGridColumn.Heading);
            if (property != null)
            {
                XmlUtilities.setXmlAttribute(uiGridPropertyDefElement, "property", property.PropertyName);
            }

            DefGridControlType defGridControlType = defUiGridColumn.GridControlType;
            if (defGridControlType != null)
            {
                XmlUtilities.setXmlAttribute(uiGridPropertyDefElement, "type", defGridControlType.TypeName, "DataGridViewTextBoxColumn");
                // Two default values are passed for the assembly, unlike the single-default calls
                // elsewhere.
                XmlUtilities.setXmlAttribute(uiGridPropertyDefElement, "assembly", defGridControlType.Assembly, "System.Windows.Forms", "Habanero.UI");
            }
            XmlUtilities.setXmlAttribute(uiGridPropertyDefElement, "editable", defUiGridColumn.Editable, true);
            // The defaults supplied for the remaining column attributes are width 100, editable
            // true and left alignment.
            XmlUtilities.setXmlAttribute(uiGridPropertyDefElement, "width", defUiGridColumn.Width, 100);
            XmlUtilities.setXmlAttribute(uiGridPropertyDefElement, "alignment", defUiGridColumn.Alignment, ClassDefinition.UIGridColumn.PropAlignment.left);
            
            foreach (DefKeyValuePair defKeyValuePair in defUiGridColumn.Parameters)
            {
                createUiGridColumnParameterXml(uiGridPropertyDefElement, defKeyValuePair);
            }
        }

        /// <summary>
        /// Parameters with an empty key are skipped, so each parameter element always carries a
        /// name.
        /// </summary>
        private static void createUiGridColumnParameterXml(XmlElement uiGridPropertyDefElement, DefKeyValuePair defKeyValuePair)
        {
            if (defKeyValuePair.Key.Length == 0) return;
            XmlElement uiGridPropertyParameterDefElement = XmlUtilities.createXmlElement(uiGridPropertyDefElement, "parameter");
            XmlUtilities.setXmlAttribute(uiGridPropertyParameterDefElement, "name", defKeyValuePair.Key);
            XmlUtilities.setXmlAttribute(uiGridPropertyParameterDefElement, "value", defKeyValuePair.Value);
        }

        /// <summary>
        /// The form element is appended first so the tab and column builders have a parent, and it
        /// is removed afterwards if no field was written anywhere beneath it.
        /// </summary>
        private static void createUiFormXml(XmlElement uiDefElement, DefUiForm defUiForm)
        {
            XmlElement uiFormDefElement = XmlUtilities.createXmlElement(uiDefElement, "form");
            XmlUtilities.setXmlAttribute(uiFormDefElement, "title", defUiForm.Title);
            // Width and height each pass two values, 300 or 250 alongside -1, as defaults.
            XmlUtilities.setXmlAttribute(uiFormDefElement, "width", defUiForm.Width, 300, -1);
            XmlUtilities.setXmlAttribute(uiFormDefElement, "height", defUiForm.Height, 250, -1);

            // The result is true only when at least one field element was produced somewhere among
            // the tabs.
            bool isUiFormTabsXmlPopulated = createUiFormTabsXml(uiFormDefElement, defUiForm.FormTabs);
            if (!isUiFormTabsXmlPopulated)
            {
                // Removing the form also removes any empty tab or columnLayout elements already
                // created under it.
                uiDefElement.RemoveChild(uiFormDefElement);
            }
        }

        /// <summary>
        /// Returns false when there are no tabs. With two or more tabs, each one gets a named tab
        /// element. A single tab writes its columns straight under the form with no tab wrapper, so
        /// its name is not written.
        /// </summary>
        private static bool createUiFormTabsXml(XmlElement uiFormDefElement, DefUiFormTabs defUiFormTabs)
        {
            bool defUiFormTabsXmlPopulated = false;
            if (defUiFormTabs.Count == 0) return false;

            if (defUiFormTabs.Count > 1)
            {
                foreach (DefUiFormTab defUiFormTab in defUiFormTabs)
                {
                    XmlElement tabElement = XmlUtilities.createXmlElement(uiFormDefElement, "tab");
                    XmlUtilities.setXmlAttribute(tabElement, "name", defUiFormTab.TabName);
                    // The results are OR-ed, so one populated tab is enough to keep the form.
                    // Empty tab elements stay in place beside it.
                    defUiFormTabsXmlPopulated |= createUiFormColumnsXml(tabElement, defUiFormTab.FormColumns);
                }
            }else
            {
                //We just have one tab
                DefUiFormTab defUiFormTab = defUiFormTabs[0];
                defUiFormTabsXmlPopulated |= createUiFormColumnsXml(uiFormDefElement, defUiFormTab.FormColumns);
            }

            return defUiFormTabsXmlPopulated;
        }

        /// <summary>
        /// With two or more columns, each becomes a columnLayout element. A single column is
        /// wrapped only when its width is positive; otherwise its fields go directly under the
        /// parent. For example, one column with width 0 writes bare fields, while width 200 writes
        /// columnLayout width="200".
        /// </summary>
        private static bool createUiFormColumnsXml(XmlElement parentElement, DefUiFormColumns defUiFormColumns)
        {
            bool defUiFormColumnsPopulated = false;
            if (defUiFormColumns.Count == 0) return false;
            if (defUiFormColumns.Count > 1)
            {
                foreach (DefUiFormColumn defUiFormColumn in defUiFormColumns)
                {
                    defUiFormColumnsPopulated |= createUiFormColumnXml(parentElement, defUiFormColumn);
                }
            }
            else
            {
                //We just have one column
                DefUiFormColumn defUiFormColumn = defUiFormColumns[0];
                if (defUiFormColumn.Width > 0)
                {
                    defUiFormColumnsPopulated |= createUiFormColumnXml(parentElement, defUiFormColumn);
                }
                else
                {
                    defUiFormColumnsPopulated |= createUiFormFieldsXml(parentElement, defUiFormColumn.FormFields);
                }
            }
            return defUiFormColumnsPopulated;
        }

        /// <summary>
        /// The columnLayout element is appended even when it turns out to have no fields. The
        /// boolean from the field builder is passed through unchanged.
        /// </summary>
        private static bool createUiFormColumnXml(XmlElement parentElement, DefUiFormColumn defUiFormColumn)
        {
            XmlElement columnDefElement = XmlUtilities.createXmlElement(parentElement, "columnLayout");
            // -1 is supplied as the default width here, unlike the form's 300.
            XmlUtilities.setXmlAttribute(columnDefElement, "width", defUiFormColumn.Width, -1);
            return createUiFormFieldsXml(columnDefElement, defUiFormColumn.FormFields);
        }

        /// <summary>
        /// Returns true as soon as one field is written, because the flag is set on every
        /// iteration. A field element is written even when its property did not resolve; only the
        /// property attribute is left out.
        /// </summary>
        private static bool createUiFormFieldsXml(XmlElement parentElement, DefUiFormFields defUiFormFields)
        {
            bool defUiFormFieldsPopulated = false;
            if (defUiFormFields.Count == 0) return false;

            foreach (DefUiFormField defUiFormField in defUiFormFields)
            {
                DefProperty defProperty = defUiFormField.Property;

                XmlElement uiFormFieldDefElement = XmlUtilities.createXmlElement(parentElement, "field");
                XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "label", defUiFormField.Label);

                if (defProperty != null)
                {
                    XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "property", defProperty.PropertyName);
                }

                DefControlType defControlType = defUiFormField.ControlType;
                if (defControlType != null)
                {
                    XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "type", defControlType.TypeName, "TextBox");
                    XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "assembly", defControlType.Assembly, "System.Windows.Forms");
                }

                DefControlMapperType defControlMapperType = defUiFormField.ControlMapperType;
                if (defControlMapperType != null)
                {
                    // "(auto-select)" is supplied as the default mapper type, and the mapper
                    // assembly passes two defaults, like the grid column's assembly.
                    XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "mapperType", defControlMapperType.TypeName, "(auto-select)");
                    XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "mapperAssembly", defControlMapperType.Assembly, "Habanero.UI", "Habanero.UI.Forms");
                }

                // The default tooltip is the property's description, or empty when there is no
                // property. A field tooltip is compared against that description rather than
                // against a fixed value.
                string toolTipText = "";
                if (defProperty != null)
                {
                    toolTipText = defProperty.PropDescription;
                }

                XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "editable", defUiFormField.Editable, true);
                XmlUtilities.setXmlAttribute(uiFormFieldDefElement, "toolTipText", defUiFormField.ToolTipText, toolTipText);
                            
                foreach (DefKeyValuePair defKeyValuePair in defUiFormField.Parameters)
                {
                    createUiFormFieldParameterXml(uiFormFieldDefElement, defKeyValuePair);
                }
                defUiFormFieldsPopulated = true;
            }
            return defUiFormFieldsPopulated;
        }

        /// <summary>
        /// This is the same rule as grid column parameters: an empty key skips the parameter, and
        /// otherwise the key and value become name and value.
        /// </summary>
        private static void createUiFormFieldParameterXml(XmlElement uiFormFieldDefElement, DefKeyValuePair defKeyValuePair)
        {
            if (defKeyValuePair.Key.Length == 0) return;
            XmlElement uiFormFieldParameterDefElement = XmlUtilities.createXmlElement(uiFormFieldDefElement, "parameter");
            XmlUtilities.setXmlAttribute(uiFormFieldParameterDefElement, "name", defKeyValuePair.Key);
            XmlUtilities.setXmlAttribute(uiFormFieldParameterDefElement, "value", defKeyValuePair.Value);
        }
    }
}
