namespace SchemaInfo
{
    /// <summary>
    /// A column of the owning table and the name of the column it references.
    /// </summary>
    public class RelatedColumnInfo
    {
        public RelatedColumnInfo(ColumnInfo column, string relatedColumn)
        {
            Column = column;
            RelatedColumn = relatedColumn;
        }

        public ColumnInfo Column { get; private set; }

        public string RelatedColumn { get; private set; }
    }
}
