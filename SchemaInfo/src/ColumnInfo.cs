namespace SchemaInfo
{
    /// <summary>
    /// One column of a table. DataLength is -1 where the database gives no length.
    /// </summary>
    public class ColumnInfo
    {
        public ColumnInfo(string columnName, string name, string dataType, long dataLength, string defaultValue, bool isNullable)
        {
            ColumnName = columnName;
            Name = name;
            DataType = dataType;
            DataLength = dataLength;
            DefaultValue = defaultValue;
            Nullable = isNullable;
        }

        public string ColumnName { get; private set; }

        public string Name { get; private set; }

        public string DataType { get; private set; }

        public long DataLength { get; private set; }

        public string DefaultValue { get; private set; }

        public bool Nullable { get; private set; }
    }
}
