/*
 * Reads a live database's schema and turns each table into a class definition in the project, with
 * properties, a primary key and both ends of every foreign-key relationship, then optionally fills
 * the default form and grid layouts. Generate drives it: it tests the connection, loads the
 * schema, runs GenerateClass over every table and then runs GenerateRelationships over every table
 * in a second pass. Classes, properties and relationships that already exist are matched by table
 * name, database field name or relationship name and reused, so running it again merges into an
 * existing project instead of duplicating entries. The Pascal-casing helpers shape both class
 * names and property names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using FireStarter.BO.Base;
using FireStarter.BO.Definitions;
using Habanero.DB;
using Habanero.Util;
using SchemaInfo;

namespace FireStarter.BO.Generation
{
    /// <summary>
    /// Generates class definitions based on existing database tables
    /// </summary>
    class GenerateDefFromDatabase: ViewableClass
    {
        /// <summary>
        /// The project that every step reads settings from and adds classes to; it is set once, in
        /// the constructor.
        /// </summary>
        private DefProject _project;

        public GenerateDefFromDatabase(DefProject project)
        {
            _project = project;
        }

        public DefProjectSettings ProjectSettings
        {
            get { return _project.ProjectSettings; }
        }

        public DefDatabaseConfig DatabaseConfig
        {
            get { return ProjectSettings.DatabaseConfig; }
        }

        public DefAssembly DefaultAssembly
        {
            get { return ProjectSettings.DefaultAssembly; }
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "GenerateDefFromDatabase"; }
        }

        /// <summary>
        /// Generate based on settings in the Project Settings object provided at construction time
        /// </summary>
        /// <returns></returns>
        public bool Generate()
        {
            // Returns false without touching the project when there is no database config or the
            // connection test fails; the test's message is not passed on.
            if (DatabaseConfig == null) return false;
            string message;
            if (!DatabaseConfig.TestConnection(out message)) return false;

            // generate based on the database schema
            using (IDbConnection conn = DatabaseConfig.DatabaseConfig.GetConnection())
            {
                conn.Open();
                // if an Oracle database, then need to filter by schema
                string schemaFilter = null;
                // Only the exact vendor string "Oracle" gets a schema filter, namely the login
                // username; every other vendor passes null.
                if (DatabaseConfig.Vendor == "Oracle")
                {
                    schemaFilter = DatabaseConfig.Username;
                }

                DatabaseInfo db = Loader.GetSchemaInfo(conn, null, schemaFilter);
                _project.ProjectAssemblies.GetAssembly(DefaultAssembly.AssemblyName);
                // Classes are built for every table before any relationship, because
                // GenerateRelationships looks up both the owning class and the referenced class by
                // table name and skips a relationship whose referenced class does not exist yet.
                foreach (TableInfo table in db.Tables)
                {
                    GenerateClass(table);
                }

                foreach (TableInfo table in db.Tables)
                {
                    GenerateRelationships(table);
                }
            }
            // Form and grid population run after the connection is disposed and cover every class
            // in the project, not only those generated from this database.
            if (ProjectSettings.FormFieldsPopulateAll)
            {
                PopulateFormFields();
            }
            if (ProjectSettings.GridColumnsPopulateAll)
            {
                PopulateGridColumns();
            }
            return true;
        }

        private void PopulateFormFields()
        {
            foreach (DefClass defClass in _project.Classes)
            {
                // The default UI is found by the literal name "default"; the first match wins.
                DefUi defaultUi = defClass.Uis.ChildrenList().Find(obj => obj.UiName == "default");

                bool hasSomeFields = false;
                bool hasTabs = false;
                if (defaultUi == null)
                {
                    // The code further down indexes FormTabs[0] and the last column without
                    // checks, so it relies on a new DefUi's form already holding a tab with a
                    // column.
                    defaultUi = new DefUi();
                    defClass.Uis.Add(defaultUi);
                } else
                {
                    // More than one tab counts as an existing layout, and the whole class is then
                    // skipped for form fields whatever the append setting says.
                    hasTabs = defaultUi.UiForm.FormTabs.Count > 1;
                    if (hasTabs)
                    {
                        hasSomeFields = true;
                    } else
                    {
                        foreach (DefUiFormTab defUiFormTab in defaultUi.UiForm.FormTabs)
                        {
                            // A single tab that has a name also counts as existing content.
                            if (defUiFormTab.TabName.Length > 0)
                            {
                                hasSomeFields = true;
                                break;
                            }
                            foreach (DefUiFormColumn column in defUiFormTab.FormColumns)
                            {
                                // The flag is reassigned for each column but the loop breaks on
                                // the first true, so it ends true exactly when some column has
                                // fields.
                                hasSomeFields = column.FormFields.Count > 0;
                                if (hasSomeFields)
                                {
                                    break;
                                }
                            }
                            if (hasSomeFields)
                            {
                                break;
                            }
                        }
                    }
                }
                // Examples: one unnamed tab with no fields is populated; one tab with fields and
                // append off is skipped; two tabs are always skipped.
                if (!hasTabs && (!hasSomeFields || ProjectSettings.FormFieldsAppendToExisting))
                {
                    DefUiFormTab defaultTab = defaultUi.UiForm.FormTabs[0];
                    // New fields always go to the last column of the first tab.
                    DefUiFormColumn lastTabColumn = defaultTab.FormColumns[defaultTab.FormColumns.Count - 1];
                    foreach (DefProperty property in defClass.Properties)
                    {
                        bool includeProp = true;
                        if (!ProjectSettings.FormFieldsIncludePrimaryKey)
                        {
                            includeProp = !defClass.PrimaryKey.Contains(property);
                        }
                        if (!includeProp)
                        {
                            continue;
                        }
                        // Matching is by the property object and searches only the last column, so
                        // rerunning adds no duplicates there.
                        DefUiFormField formField = lastTabColumn.FormFields.ChildrenList().Find(obj => obj.Property == property);
                        if (formField == null)
                        {
                            formField = new DefUiFormField(property);
                            lastTabColumn.FormFields.Add(formField);
                        }
                    }
                }
            }
        }

        private void PopulateGridColumns()
        {
            foreach (DefClass defClass in _project.Classes)
            {
                DefUi defaultUi = defClass.Uis.ChildrenList().Find(obj => obj.UiName == "default");

                bool hasSomeColumns = false;
                if (defaultUi == null)
                {
                    defaultUi = new DefUi();
                    defClass.Uis.Add(defaultUi);
                } else
                {
                    // A grid counts as populated only with more than one column, so a grid with
                    // exactly one column is treated as empty and filled.
                    hasSomeColumns = defaultUi.UiGrid.GridColumns.Count > 1;
                }
                if (!hasSomeColumns || ProjectSettings.GridColumnsAppendToExisting)
                {
                    DefUiGrid uiGrid = defaultUi.UiGrid;
                    foreach (DefProperty property in defClass.Properties)
                    {
                        bool includeProp = true;
                        if (!ProjectSettings.GridColumnsIncludePrimaryKey)
                        {
                            includeProp = !defClass.PrimaryKey.Contains(property);
                        }
                        if (!includeProp)
                        {
                            continue;
                        }
                        // A property that already has a grid column is matched by object and not
                        // added again.
                        DefUiGridColumn gridColumn = uiGrid.GridColumns.ChildrenList().Find(obj => obj.Property == property);
                        if (gridColumn == null)
                        {
                            gridColumn = new DefUiGridColumn(property);
                            uiGrid.GridColumns.Add(gridColumn);
                        }
                    }
                }
            }
        }

        private void GenerateClass(TableInfo table)
        {
            // Trimmed so that padded names still match; a blank name produces no class.
            string tableName = table.TableName.Trim();
            if (tableName.Length == 0) return;
            
            string className = tableName;
            // remove the prefix (if specified and it exists)
            if (className.StartsWith(ProjectSettings.TableNamePrefix, true, CultureInfo.CurrentCulture))
            {
                className = className.Substring(ProjectSettings.TableNamePrefix.Length);
            }
            // convert class name to Pascal Case (if selected)
            if (ProjectSettings.PascalCaseClassName)
            {
                // Example: prefix "tbl" and table "tbl_order_line" give "_order_line", which
                // becomes "OrderLine".
                className = PascalCaseString(className);
            }

            // create the class
            DefClass defClass = GetTableClass(_project.Classes, tableName);
            if (defClass == null)
            {
                defClass = new DefClass();
                defClass.AssemblyName = DefaultAssembly.AssemblyName;
                defClass.TableName = tableName;
                defClass.ClassName = className;
                _project.Classes.Add(defClass);
            }

            // Properties must exist before the primary key, because key columns are looked up as
            // properties by field name; FixClassName comes last because it reads the finished key.
            GenerateProperties(defClass, table);
            GeneratePrimaryKey(defClass, table.PrimaryKey);
            FixClassName(defClass);
        }

        /// <summary>
        /// Takes the casing of the class name from its single primary key property
        /// (with or without an "ID" suffix) when the names differ only in case.
        /// </summary>
        /// <param name="defClass"></param>
        private void FixClassName(DefClass defClass)
        {
            // Example: table "orderline" gives "Orderline"; a single key property "OrderLineID"
            // becomes "OrderLine" once "ID" is cut off, so the class is renamed "OrderLine". Names
            // that already contain an inner capital, or keys with zero or several properties, are
            // left alone.
            if (!_project.ProjectSettings.PascalCaseClassName) return;
            string className = defClass.ClassName;
            if (IsManyPascalWords(className)) return;
            if (defClass.PrimaryKey.DefKeyProperties.Count != 1) return;
            DefKeyProperty pkProp = defClass.PrimaryKey.DefKeyProperties[0];
            string newClassName = pkProp.PropertyName;
            newClassName = PascalCaseString(newClassName);
            string newerClassName = null;
            if (newClassName.ToLower() == className.ToLower())
            {
                newerClassName = newClassName;
            }
            else
            {
                if (newClassName.EndsWith("ID", true, CultureInfo.CurrentCulture))
                {
                    string myNewName = newClassName.Substring(0, newClassName.Length - 2);
                    if (myNewName.ToLower() == className.ToLower())
                    {
                        newerClassName = myNewName;
                    }
                }
            }

            if (newerClassName != null)
            {
                // The table name is captured and written back after the rename, so the class stays
                // tied to the same table, which GetTableClass depends on in the relationship pass.
                string tableName = defClass.TableName;
                defClass.ClassName = newerClassName;
                defClass.TableName = tableName;
            }
        }
        private static bool IsManyPascalWords(string text)
        {
            // True when any character after the first changes under ToLower: "OrderLine" gives
            // true, "Orderline" gives false, and empty or one-character text gives false.
            if (text.Length <= 1) return false;
            string subString = text.Substring(1);
            return subString != subString.ToLower();
        }

        // remove some ugly strings, underscores, spaces, etc. and make words have the first letters capitalised
        private static string PascalCaseString(string text)
        {
            // Only the first letter and the letters after delimiters are raised, and nothing is
            // lowered, so "ORDER" stays "ORDER"; empty or one-character text is simply uppercased.
            if (text.Length > 1)
            {
                text = text[0].ToString().ToUpper() + text.Substring(1);
                text = RemovePascalDelimiters(text, "_");
                text = RemovePascalDelimiters(text, " ");
                text = RemovePascalDelimiters(text, "-");
            } else
            {
                text = text.ToUpper();
            }
            return text;
        }

        private static string RemovePascalDelimiters(string text, string delimiter)
        {
            int pos = text.IndexOf(delimiter);
            // A delimiter in the last position is left in place ("name_" stays "name_"). The
            // search restarts at pos because the character moved there may itself be a delimiter:
            // "a__b" becomes "a_b" and then "aB".
            while (pos != -1 && pos < text.Length - 1)
            {
                text = text.Substring(0, pos) + text[pos + 1].ToString().ToUpper() + text.Substring(pos + 2);
                pos = text.IndexOf(delimiter, pos);
            }
            return text;
        }

        private void GenerateProperties(DefClass defClass, TableInfo table)
        {
            foreach (ColumnInfo column in table.Columns)
            {
                // Columns are matched to properties by the exact database field name, and existing
                // properties are left untouched, so edits made by hand survive a rerun.
                DefProperty defProperty = GetFieldProperty(defClass.Properties.ChildrenList(), column.ColumnName);
                if (defProperty == null)
                {
                    defProperty = new DefProperty();
                    // The property name is Pascal-cased, while DatabaseFieldName keeps the raw
                    // column name that later lookups match on.
                    defProperty.PropertyName = PascalCaseString(column.ColumnName);
                    defProperty.Compulsory = !column.Nullable;
                    defProperty.DatabaseFieldName = column.ColumnName;
                    // The type is set before the default value because the default is validated
                    // against the property type.
                    defProperty.PropertyType = DetermineColumnType(table, column);
                    SetPropertyDefaultValue(defProperty, column);
                    if (column.DataLength > 0)
                    {
                        // For string properties with a positive length, maxLength is written only
                        // if the rule already has that parameter, but the rule is switched on and
                        // named after the property either way.
                        if (defProperty.PropertyTypeName == typeof(string).Name)
                        {
                            DefKeyValuePair parameter;
                            if (defProperty.PropRule.StringParameters.FindItem("maxLength", out parameter))
                            {
                                parameter.Value = column.DataLength.ToString();
                            }
                            defProperty.PropRule.HasRule = true;
                            defProperty.PropRule.RuleName = defProperty.PropertyName;
                        }
                    }
                    defClass.Properties.Add(defProperty);
                }
            }
        }

        private static void SetPropertyDefaultValue(DefProperty property, ColumnInfo column)
        {
            string defaultValue = column.DefaultValue;
            // DefaultValue is overwritten only when a usable value is derived; otherwise the new
            // property keeps its own default.
            defaultValue = GetValidDefaultValue(property, defaultValue);
            if (defaultValue != null)
            {
                property.DefaultValue = defaultValue;
            }
        }

        private static string GetValidDefaultValue(DefProperty property, string defaultValue)
        {
            // Null and a lone NUL character both mean there is no default.
            if (defaultValue == null) return null;
            if (defaultValue == "\0")
            {
                return null;
            }
            // Text that Utilities.IsReadableString rejects gives no default at all.
            if (Utilities.IsReadableString(defaultValue))
            {
                switch (property.PropertyType.TypeName)
                {
                    case "DateTime":
                        // The all-zero date literal means there is no date; any other DateTime
                        // default falls through to the conversion below.
                        if (defaultValue == "0000-00-00 00:00:00")
                        {
                            return null;
                        }
                        break;
                    case "Boolean":
                        // Matched case-insensitively; T, TRUE, 1, Y, YES and ON give "True", and
                        // everything else, including "0" or "('1')", gives "False".
                        switch (defaultValue.ToUpper())
                        {
                            case "T":
                            case "TRUE":
                            case "1":
                            case "Y":
                            case "YES":
                            case "ON":
                                return true.ToString();
                            default:
                                return false.ToString();
                        }
                }
                
                Type propertyType = property.PropertyType.GetTypeObject();
                if (propertyType != null)
                {
                    try
                    {
                        // Convert.ChangeType round-trips the text through the real type, so "5"
                        // for Int32 gives "5", while text that fails to convert, such as "abc",
                        // gives no default.
                        object newValue = Convert.ChangeType(defaultValue, propertyType);
                        return newValue.ToString();
                    } catch
                    {
                        return null;
                    }
                }
                // When the type has no runtime Type object, the raw text is kept as it is.
                return defaultValue;
            }
            return null;
        }

        private DefPropertyType DetermineColumnType(TableInfo table, ColumnInfo column)
        {
            // The base mapping comes from the vendor, the column's data type and its length.
            DefPropertyType propType = Global.GetPropTypeFromDbType(DatabaseConfig.DatabaseConfig.Vendor, column.DataType, column.DataLength);
            DefPropertyType stringPropertyType = Global.PropertyTypes.GetObjectType(typeof(string));

            // Oracle has a distinguishing feature in that they have a native number type that maps to
            // a Clob, integer, double, and a long integer.  It is the length of the number that correctly
            // describes the type.  A length of 38 gets mapped to a Clob by converter, but most of the
            // time this is incorrect.  So we do a bit of extra work with Oracle columns to try and make
            // a more intelligent determination of the type, while keething the Propertyname as given.
            if (propType.Assembly == stringPropertyType.Assembly && propType.TypeName == stringPropertyType.TypeName)
            {
                // Only a length of exactly 38 qualifies; a string at any other length keeps the
                // string type.
                if (column.DataLength == 38)
                {
                    //If the is an ID or the column is part of the primary key
                    // or it is a foreign key column within this table then we classify the property as
                    // a guid type (.Net standard ... maybe not Oracle standard)
                    bool isGuid = column.ColumnName.EndsWith("id", true, CultureInfo.CurrentCulture);
                    isGuid |= table.PrimaryKey.Contains(column);
                    isGuid |= table.isForeignKeyColumn(column);
                    if (isGuid)
                    {
                        propType = Global.PropertyTypes.GetObjectType(typeof(Guid));
                    }
                }
            }
            return propType;
        }

        private void GeneratePrimaryKey(DefClass defClass, List<ColumnInfo> primaryKey)
        {
            // Starts true and is ANDed with each key property's type, so one non-Guid key property
            // makes it false.
            bool isObjectID = true;

            DefPrimaryKey defPrimaryKey = defClass.PrimaryKey;

            foreach (ColumnInfo column in primaryKey)
            {
                string columnName = column.ColumnName;
                // Relies on GenerateProperties having created a property for every column, key
                // columns included.
                DefProperty defProperty = GetFieldProperty(defClass.Properties.ChildrenList(), columnName);
                isObjectID &= (defProperty.PropertyTypeName == typeof(Guid).Name);
                // Key properties that are already present are kept and not added twice.
                if (defPrimaryKey.Contains(defProperty)) continue;
                DefKeyProperty defKeyProperty = new DefKeyProperty(defProperty);
                defPrimaryKey.DefKeyProperties.Add(defKeyProperty);
            }
            // Counts every key property, including ones that existed before, so the key is an
            // object ID only when it has exactly one property and that property is a Guid. An
            // empty key gives false.
            isObjectID &= (defPrimaryKey.DefKeyProperties.Count == 1);
            defPrimaryKey.IsObjectID = isObjectID;
        }

        private void GenerateRelationships(TableInfo table)
        {
            // Trimmed, as the class stores it.
            string tableName = table.TableName.Trim();

            // Tables with no class, such as blank-named ones, get no relationships.
            DefClass owningClass = GetTableClass(_project.Classes, tableName);
            if (owningClass == null) return;
            foreach (RelationshipInfo relationship in table.Relationships)
            {
                string referencedTableName = relationship.ReferencedTable.TableName.Trim();
                // May be null when the referenced table has no class; both generators then return
                // without doing anything.
                DefClass referencedClass = GetTableClass(_project.Classes, referencedTableName);

                GenerateRelationship(owningClass, referencedClass, relationship);
                GenerateCorrespondingRelationship(owningClass, referencedClass, relationship);
            }
        }

        /// <summary>
        /// Examples: "ManagerEmployeeID" against "EmployeeID" gives "ManagerEmployee";
        /// "ParentOrderID" against "OrderId" matches after both drop "ID" and gives "ParentOrder";
        /// "BillToCustID" against "CustomerID" gives "BillToCust"; "CustomerID" against
        /// "CustomerID" leaves nothing and falls back to the referenced class name.
        /// </summary>
        private string CreateSingleRelationshipName(DefClass referencedClass, RelationshipInfo relationshipInfo)
        {
            string relatedColumns = "";
            foreach (RelatedColumnInfo columnMapping in relationshipInfo.RelatedColumns)
            {
                string column = columnMapping.Column.ColumnName;
                string relatedColumn = columnMapping.RelatedColumn;
                // This Contains check is case-sensitive; an identical column name leaves an empty
                // remainder and the loop moves on without adding anything.
                if (column.Contains(relatedColumn))
                {
                    string remainder = column.Replace(relatedColumn, "");
                    if (remainder.Length > 0)
                    {
                        return remainder + referencedClass.ClassName;
                    } 
                } else if (column.EndsWith("ID", StringComparison.CurrentCultureIgnoreCase)
                    && relatedColumn.EndsWith("ID", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Both names drop their last two characters, the "ID" suffix in any case,
                    // before they are compared again.
                    column = column.Substring(0, column.Length - 2);
                    relatedColumn = relatedColumn.Substring(0, relatedColumn.Length - 2);
                    if (column.Contains(relatedColumn))
                    {
                        return column;
                    }
                    // With several column mappings, the unmatched stripped column names are joined
                    // together into the name.
                    relatedColumns += column;
                } else
                {
                    relatedColumns += column;
                }
            }
            if (relatedColumns.Length > 0)
            {
                return relatedColumns;
            } else
            {
                return referencedClass.ClassName;
            }
        }

        private void GenerateRelationship(DefClass owningClass, DefClass referencedClass, RelationshipInfo relationshipInfo)
        {
            if(referencedClass == null) return;
            if (owningClass == null) return;
            string relationshipName = CreateSingleRelationshipName(referencedClass, relationshipInfo);
            DefRelationship defRelationship = new DefRelationship();
            defRelationship.RelationshipName = relationshipName;
            defRelationship.Cardinality = Cardinality.Single;
            defRelationship.MyRelatedClass.CurrentClass = referencedClass;
            // Each mapping pairs the owner's foreign-key property with the referenced class's
            // property of the same field name.
            DefRelationshipKey relProps = defRelationship.RelationshipProperties;
            foreach (RelatedColumnInfo columnMapping in relationshipInfo.RelatedColumns)
            {
                DefProperty column = GetFieldProperty(owningClass.Properties.ChildrenList(), columnMapping.Column.ColumnName);
                DefProperty relatedColumn = GetFieldProperty(referencedClass.Properties.ChildrenList(), columnMapping.RelatedColumn);
                DefRelationshipProp defRelationshipProp = new DefRelationshipProp();
                defRelationshipProp.OwnerProperty = column;
                defRelationshipProp.RelatedProperty = relatedColumn;
                relProps.Add(defRelationshipProp);
            }
            // If an equivalent relationship already exists, nothing changes and the new one is
            // discarded.
            DefRelationship foundDefRelationship = owningClass.Relationships.FindMatchingRelationship(defRelationship);
            if (foundDefRelationship == null)
            {
                foundDefRelationship = owningClass.Relationships.ChildrenList().Find(obj => obj.RelationshipName == relationshipName);
                if (foundDefRelationship == null)
                {
                    // Only a brand-new single-column relationship also turns the foreign-key
                    // property into a business-object lookup on the referenced class.
                    if (relProps.Count == 1)
                    {
                        DefRelationshipProp relProp = relProps[0];
                        DefProperty ownerProp = relProp.OwnerProperty;
                        ownerProp.LookupListSource.LookupListType = LookupType.BusinessObject;
                        ownerProp.LookupListSource.LookupClass = referencedClass;
                    }
                    owningClass.Relationships.Add(defRelationship);
                }
                else
                {
                    // A relationship with the same name keeps its identity, but its properties are
                    // replaced by the newly built mapping; no lookup list is set on this path.
                    DefRelationshipKey foundRelationProps = foundDefRelationship.RelationshipProperties;
                    // remove all existing relation properties
                    foreach (DefRelationshipProp defRelationshipProp in
                        foundRelationProps.ChildrenList().FindAll(e => true))
                    {
                        // Every existing property is deleted first, so the relationship ends up
                        // with exactly the new mapping and not a mix of old and new.
                        defRelationshipProp.Delete();
                    }
                    // add the new relation properties (i.e. replace with new as configured)
                    foreach (DefRelationshipProp relProp in relProps)
                    {
                        // The properties built for the discarded relationship are moved into the
                        // one that was found.
                        foundRelationProps.Add(relProp);
                    }
                }
            }
        }

        private void GenerateCorrespondingRelationship(DefClass owningClass, DefClass referencedClass, RelationshipInfo relationshipInfo)
        {
            if(referencedClass == null) return;
            if (owningClass == null) return;
            // The reverse side sits on the referenced class, is named with
            // StringManipulation.Pluralize applied to the owning class name, and has Multiple
            // cardinality.
            string relationshipName = StringManipulation.Pluralize(owningClass.ClassName);
            DefRelationship reverseRelationship = new DefRelationship();
            reverseRelationship.RelationshipName = relationshipName;
            reverseRelationship.Cardinality = Cardinality.Multiple;
            // Owner and related properties are swapped relative to the single side, so the
            // referenced class's key maps to the owner's foreign key.
            reverseRelationship.MyRelatedClass.CurrentClass = owningClass;
            DefRelationshipKey relProps = reverseRelationship.RelationshipProperties;
            foreach (RelatedColumnInfo columnMapping in relationshipInfo.RelatedColumns)
            {
                DefProperty column = GetFieldProperty(owningClass.Properties.ChildrenList(), columnMapping.Column.ColumnName);
                DefProperty relatedColumn = GetFieldProperty(referencedClass.Properties.ChildrenList(), columnMapping.RelatedColumn);
                DefRelationshipProp defRelationshipProp = new DefRelationshipProp();
                defRelationshipProp.OwnerProperty = relatedColumn;
                defRelationshipProp.RelatedProperty = column;
                relProps.Add(defRelationshipProp);
            }
            // If no matching relationship is found, two foreign keys from one table to the same
            // referenced table produce the same plural name, and the second mapping replaces the
            // first one's properties in the name-match branch below.
            DefRelationship foundReverseDefRelationship = referencedClass.Relationships.FindMatchingRelationship(reverseRelationship);
            if (foundReverseDefRelationship == null)
            {
                foundReverseDefRelationship = referencedClass.Relationships.ChildrenList().Find(obj => obj.RelationshipName == relationshipName);
                if (foundReverseDefRelationship == null)
                {
                    // Unlike the single side, the reverse relationship never sets a lookup list.
                    referencedClass.Relationships.Add(reverseRelationship);
                }
                else
                {
                    DefRelationshipKey foundRelationProps = foundReverseDefRelationship.RelationshipProperties;
                    // remove all existing relation properties
                    foreach (DefRelationshipProp defRelationshipProp in
                        foundRelationProps.ChildrenList().FindAll(e => true))
                    {
                        defRelationshipProp.Delete();
                    }
                    // add the new relation properties (i.e. replace with new as configured)
                    foreach (DefRelationshipProp relProp in relProps)
                    {
                        foundRelationProps.Add(relProp);
                    }
                }
            }
        }

        private static DefClass GetTableClass(DefClasses classes, string tableName)
        {
            // Exact, case-sensitive match on the stored table name, returning the first match or
            // null; callers pass trimmed names because classes store trimmed names.
            return classes.ChildrenList().Find(obj => obj.TableName == tableName);
        }

        private static DefProperty GetFieldProperty(ViewableClassList<DefProperty> list, string fieldName)
        {
            // Exact match on the database field name, returning the first match or null when no
            // property maps to that field.
            return list.Find(obj => obj.DatabaseFieldName == fieldName);
        }
    }
}
