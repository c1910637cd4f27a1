using System.Collections.Generic;

namespace SchemaInfo
{
    /// <summary>
    /// One foreign key: the table it references and its column pairs in key order.
    /// </summary>
    public class RelationshipInfo
    {
        private readonly List<RelatedColumnInfo> _relatedColumns = new List<RelatedColumnInfo>();

        public RelationshipInfo(string relationshipName, TableInfo referencedTable)
        {
            RelationshipName = relationshipName;
            ReferencedTable = referencedTable;
        }

        /// <summary>
        /// The constraint name.
        /// </summary>
        public string RelationshipName { get; private set; }

        public TableInfo ReferencedTable { get; private set; }

        public List<RelatedColumnInfo> RelatedColumns
        {
            get { return _relatedColumns; }
        }
    }
}
