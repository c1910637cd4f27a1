using System.Collections.Generic;

namespace SchemaInfo
{
    /// <summary>
    /// A table with its columns, its primary key columns (the same ColumnInfo objects as in
    /// Columns) and the foreign keys it owns.
    /// </summary>
    public class TableInfo
    {
        private readonly List<ColumnInfo> _columns = new List<ColumnInfo>();
        private readonly List<ColumnInfo> _primaryKey = new List<ColumnInfo>();
        private readonly List<RelationshipInfo> _relationships = new List<RelationshipInfo>();

        public TableInfo(string tableName, string name, string catalog, string schema)
        {
            TableName = tableName;
            Name = name;
            Catalog = catalog;
            Schema = schema;
        }

        public string TableName { get; private set; }

        public string Name { get; private set; }

        public string Catalog { get; private set; }

        public string Schema { get; private set; }

        public List<ColumnInfo> Columns
        {
            get { return _columns; }
        }

        public List<ColumnInfo> PrimaryKey
        {
            get { return _primaryKey; }
        }

        public List<RelationshipInfo> Relationships
        {
            get { return _relationships; }
        }

        /// <summary>
        /// True when the column is part of one of this table's foreign keys.
        /// </summary>
        public bool isForeignKeyColumn(ColumnInfo column)
        {
            foreach (RelationshipInfo relationship in _relationships)
            {
                if (relationship.RelatedColumns.Exists(related => related.Column == column)) return true;
            }
            return false;
        }
    }
}
