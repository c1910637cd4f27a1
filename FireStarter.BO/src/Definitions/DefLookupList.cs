/*
 * Defines one lookup list as observable properties, in one of three kinds: simple key-value pairs,
 * a business-object class, or a database query. Changing the list type rebuilds the rules so that
 * only the field this kind needs is compulsory. The lookup class choices are filled lazily from
 * the project's classes by walking up the parent chain. Each change of current class refills the
 * sort column choices from that class's properties. The second constructor copies a Habanero
 * ILookupList, choosing the kind by the source's runtime type.
 */
using System;
using System.Collections;
using FireStarter.BO.Base;
using Habanero.Base;
using Habanero.BO;
using Habanero.DB;

namespace FireStarter.BO.Definitions
{
    internal class DefLookupList : ViewableClass
    {
        private Property<LookupType> _lookupType;
        private Property<string> _sqlString;
        private Property<int> _timeOut;
        private LookupProperty<string, DefClass> _lookupClass;
        private Property<string> _criteria;
        private LookupProperty<string, DefProperty> _sortColumn;
        private Property<bool> _sortAscending;
        /// <summary>
        /// Key-value pairs used by simple lists, registered under Naming.Items and started empty in
        /// the constructor.
        /// </summary>
        private readonly ChildCollection<DefKeyValuePairs<DefLookupList>> _defKeyValuePairs;

        public DefLookupList()
        {
            _lookupType = this.AddProperty("LookupListType", LookupType.None);
            // The handler is attached after the default None is set, so a new list starts with no
            // type-specific rule; every later type change, including those made by the copying
            // constructor, reruns it.
            _lookupType.Updated += LookupType_Updated;

            _sqlString = this.AddProperty("SqlString", "");
            _timeOut = this.AddProperty("TimeOut", 10000);
            _criteria = this.AddProperty("Criteria", "");

            _lookupClass = new LookupProperty<string, DefClass>("LookupClass", "ClassName", InitialiseLookupClass);
            this.AddProperty(_lookupClass);
            _lookupClass.CurrentClassChanged += (e) => { InitialiseSortColumn(); };
            _defKeyValuePairs = this.AddChildCollection<DefKeyValuePairs<DefLookupList>>(Naming.Items);

            _sortColumn = new LookupProperty<string, DefProperty>("SortColumn", "PropertyName");
            this.AddProperty(_sortColumn);
            _sortAscending = this.AddProperty("SortAscending", true);

            _defKeyValuePairs.Value = new DefKeyValuePairs<DefLookupList>(false);
        }

        private void LookupType_Updated(string propertyName)
        {
            // Rules are cleared before the switch adds the one compulsory rule, if any, that the
            // new kind needs.
            ClearRules();
            switch (LookupListType)
            {
                // None and Simple add no rule here, so a simple list passes this check without any
                // pairs.
                case LookupType.None:
                    break;
                case LookupType.Simple:
                    break;
                case LookupType.BusinessObject:
                    this.AddRuleCompulsory(_lookupClass, "");
                    break;
                case LookupType.Database:
                    this.AddRuleCompulsory(_sqlString, "");
                    break;
                default:
                    break;
            }
        }

        public DefLookupList(ILookupList listSource)
            : this()
        {
            // A null source, or one of none of the three types, keeps every default from the
            // parameterless constructor, including type None.
            var simpleLookupList = listSource as SimpleLookupList;
            if (simpleLookupList != null)
            {
                LookupListType = LookupType.Simple;
                IDictionary list = simpleLookupList.GetLookupList();
                // Replaces the empty pairs made by the parameterless constructor with pairs built
                // from the source's dictionary.
                _defKeyValuePairs.Value = new DefKeyValuePairs<DefLookupList>(list, false);
            }
            else
            {
                var boLookupList = listSource as BusinessObjectLookupList;
                if (boLookupList != null)
                {
                    LookupListType = LookupType.BusinessObject;
                    _lookupClass.Value = boLookupList.ClassName;
                    // A source without criteria stores null rather than the empty default.
                    Criteria = boLookupList.Criteria != null ? boLookupList.Criteria.ToString() : null;
                    // Sort settings are read only when order criteria are present, so a list
                    // without them keeps the default sort.
                    if (boLookupList.OrderCriteria != null)
                    {
                        var orderCriteria = boLookupList.OrderCriteria.ToString();
                        // For "Name DESC" the split gives "Name" and "DESC". A second token
                        // starting with "des" in any case sets descending; any other token, or
                        // none, sets ascending. The first token becomes the sort column.
                        var orderCriteriaSplit = orderCriteria.Split(' ');
                        if (orderCriteriaSplit.Length > 1 && orderCriteriaSplit[1].StartsWith("des", StringComparison.OrdinalIgnoreCase))
                        {
                            _sortAscending.Value = false;
                        }
                        else { _sortAscending.Value = true; }
                        _sortColumn.Value = orderCriteriaSplit[0];
                    }
                }
                else
                {
                    var databaseLookupList = listSource as DatabaseLookupList;
                    if (databaseLookupList != null)
                    {
                        LookupListType = LookupType.Database;
                        SqlString = databaseLookupList.SqlString;
                        TimeOut = databaseLookupList.TimeOut;
                        // A database list also carries a class name, which is copied into the
                        // lookup class value.
                        _lookupClass.Value = databaseLookupList.ClassName;
                    }
                }
            }
        }

        /// <summary>
        /// Runs as the lookup property's initialiser and fills the choices only while they are
        /// null. This list must sit under a DefProperty inside a DefClass inside a DefProject; the
        /// casts assume that chain. A null parent at any level returns early, leaving the choices
        /// null so a later call can try again.
        /// </summary>
        private void InitialiseLookupClass()
        {
            if (_lookupClass.LookupCollection == null)
            {
                var defProperty = (DefProperty)Parent;
                if (defProperty == null) return;
                var defClass = (DefClass)defProperty.Parent;
                if (defClass == null) return;
                var defProject = (DefProject)defClass.Parent;
                if (defProject == null) return;
                _lookupClass.LookupCollection = defProject.Classes.ChildrenList();
            }
        }

        /// <summary>
        /// Called when the lookup class changes. With no class, the sort column lets go of the
        /// choices, which are the previous class's own property list.
        /// </summary>
        private void InitialiseSortColumn()
        {
            DefClass classDef = _lookupClass.CurrentClass;
            if (classDef != null)
            {
                _sortColumn.LookupCollection = classDef.Properties.ChildrenList();
            }
            else
            {
                _sortColumn.LookupCollection = null;
            }
        }

        public LookupType LookupListType
        {
            get { return _lookupType.Value; }
            set { _lookupType.Value = value; }
        }

        public string SqlString
        {
            get { return _sqlString.Value; }
            set { _sqlString.Value = value; }
        }

        public int TimeOut
        {
            get { return _timeOut.Value; }
            set { _timeOut.Value = value; }
        }

        public string Criteria
        {
            get { return _criteria.Value; }
            set { _criteria.Value = value; }
        }

        /// <summary>
        /// Works on the resolved class object, while LookupClassName works on the stored name
        /// value.
        /// </summary>
        public DefClass LookupClass
        {
            get { return _lookupClass.CurrentClass; }
            set { _lookupClass.CurrentClass = value; }
        }

        public string LookupClassName
        {
            get { return _lookupClass.Value; }
            set { _lookupClass.Value = value; }
        }

        public string SortColumn
        {
            get { return _sortColumn.Value; }
            set { _sortColumn.Value = value; }
        }

        public bool SortAscending
        {
            get { return _sortAscending.Value; }
            set { _sortAscending.Value = value; }
        }

        public DefKeyValuePairs<DefLookupList> DefKeyValuePairs
        {
            get { return _defKeyValuePairs.Value; }
        }

        public override string Name
        {
            get { return "LookupList"; }
        }

        public override string Description
        {
            get { return _lookupType.ToString(); }
        }

        #region Nested type: Naming

        /// <summary>
        /// Items names the key-value child collection registered in the constructor.
        /// </summary>
        internal static class Naming
        {
            #region Dependency columns names

            public const string Items = "Items";
            public const string SortColumn = "SortColumn";
            public const string SortAscending = "SortAscending";

            #endregion
        }

        #endregion
    }
}
