using System;
using FireStarter.BO.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;


namespace FireStarter.BO.Definitions
{
	/// <summary>
	/// Defines a user interface grid
	/// </summary>
	internal class DefUiGrid : ViewableClass
	{
        private readonly ChildCollection<DefUiGridColumns> _defUiGridColumns;
        private readonly LookupProperty<string, DefUiGridColumn> _sortColumn;
        private readonly Property<bool> _sortAscending;

        internal static class Naming
        {
            public const string GridColumns = "GridColumns";
            public const string SortColumn = "SortColumn";
            public const string SortAscending = "SortAscending";
        }

        /// <summary>
        /// Constructor to initialise a new defUiGrid
        /// </summary>
        public DefUiGrid()
        {
            _defUiGridColumns = AddChildCollection<DefUiGridColumns>("GridColumns");
            _defUiGridColumns.Value = new DefUiGridColumns();
            // The lookup list is built lazily from the current columns, so it reflects columns
            // added after construction.
            _sortColumn = new LookupProperty<string, DefUiGridColumn>("SortColumn", "PropertyName", InitialiseSortColumnList);
            AddProperty(_sortColumn);
            _sortAscending = AddProperty<bool>("SortAscending", true);
        }

        private void InitialiseSortColumnList()
        {
            // Reads the columns at call time, so columns replaced in the UIGrid constructor are
            // the ones used.
            _sortColumn.LookupCollection = _defUiGridColumns.Value.ChildrenList();
        }

        /// <summary>
        /// Constructor to initialise a new grid with a ui grid
        /// </summary>
        /// <param name="uiGridDef">The ui grid</param>
        public DefUiGrid(UIGrid uiGridDef) : this()
        {
            if (uiGridDef != null)
            {
                // Replaces the empty column collection made by the parameterless constructor.
                _defUiGridColumns.Value = new DefUiGridColumns(uiGridDef);
                if (!string.IsNullOrEmpty(uiGridDef.SortColumn))
                {
                    string sortColumnContent = uiGridDef.SortColumn;
                    // The sort text is "Column [direction]"; for example "Name desc" gives column
                    // "Name" and descending, while "Name" alone stays ascending.
                    string[] sortColumnInfo = sortColumnContent.Split(new char[] { ' ' });
                    // A second word starting with "des" in any case means descending; any other
                    // word is ascending.
                    if (sortColumnInfo.Length > 1 && sortColumnInfo[1].StartsWith("des", StringComparison.OrdinalIgnoreCase))
                    {
                        _sortAscending.Value = false;
                    }else
                    {
                        _sortAscending.Value = true;
                    }
                    _sortColumn.Value = sortColumnInfo[0];
                }
            }
        }

        /// <summary>
        /// Gets and sets the sort column of the grid
        /// </summary>
        public string SortColumn
        {
            get { return _sortColumn.Value; }
            set { _sortColumn.Value = value; }
        }

        /// <summary>
        /// Gets and sets a boolean value indicating whether to sort in ascending or
        /// descending order
        /// </summary>
        public bool SortAscending
        {
            get { return _sortAscending.Value; }
            set { _sortAscending.Value = value; }
        }

        /// <summary>
        /// Returns the grid's defined columns
        /// </summary>
        public DefUiGridColumns GridColumns
        {
            get { return _defUiGridColumns.Value; }
        }

        /// <summary>
        /// Returns the name of the grid, by default "Grid"
        /// </summary>
        public override string Name
        {
            get { return "Grid"; }
        }

        /// <summary>
        /// Returns a description of the grid, by default as an empty string
        /// </summary>
        public override string Description
        {
            get { return ""; }
        }
    }
}
