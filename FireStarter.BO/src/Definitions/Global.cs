using System;

namespace FireStarter.BO.Definitions
{
    /// <summary>
    /// The type lists shared by every project.
    /// </summary>
    internal static class Global
    {
        /// <summary>
        /// These lists are built once, when the class is first used, and are then shared for the
        /// rest of the process.
        /// </summary>
        private static readonly DefObjectTypes<DefControlType> _controlTypes = new DefObjectTypes<DefControlType>(null);
        private static readonly DefGridControlTypes _gridControlTypes = new DefGridControlTypes();
        private static readonly DefObjectTypes<DefPropertyType> _propertyTypes = new DefObjectTypes<DefPropertyType>(null);

        public static DefObjectTypes<DefControlType> ControlTypes
        {
            get { return _controlTypes; }
        }

        public static DefGridControlTypes GridControlTypes
        {
            get { return _gridControlTypes; }
        }

        public static DefObjectTypes<DefPropertyType> PropertyTypes
        {
            get { return _propertyTypes; }
        }

        /// <summary>
        /// The property type for a column's database type name, as the schema reader gives it for
        /// any vendor; a name it does not know, like any character type, gives String.
        /// </summary>
        public static DefPropertyType GetPropTypeFromDbType(string vendor, string dbType, long dataLength)
        {
            // Lower-casing makes the match case-insensitive, so "DateTime2" maps like "datetime2";
            // a null name becomes empty and so gives String.
            return PropertyTypes.GetObjectType(GetTypeFromDbType((dbType ?? "").ToLower()));
        }

        private static Type GetTypeFromDbType(string dbType)
        {
            // Every case label is lower case because the caller lower-cases the name before this
            // switch.
            switch (dbType)
            {
                case "uniqueidentifier":
                case "uuid":
                    return typeof(Guid);
                case "bit":
                case "bool":
                case "boolean":
                    return typeof(bool);
                case "tinyint":
                case "smallint":
                case "mediumint":
                case "int":
                case "integer":
                    return typeof(int);
                case "bigint":
                case "int64":
                    return typeof(long);
                case "decimal":
                case "numeric":
                case "number":
                case "money":
                case "smallmoney":
                    return typeof(decimal);
                case "float":
                case "double":
                case "double precision":
                case "real":
                case "d_float":
                    return typeof(double);
                case "date":
                case "time":
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                    return typeof(DateTime);
                case "binary":
                case "varbinary":
                case "image":
                case "bytea":
                case "blob":
                case "longblob":
                    return typeof(byte[]);
            }
            // Prefix checks catch longer names the switch cannot list, such as "timestamp with
            // time zone" or "time without time zone". The space after "time" means a name like
            // "timetz" still gives String.
            if (dbType.StartsWith("timestamp") || dbType.StartsWith("time ")) return typeof(DateTime);
            return typeof(string);
        }
    }
}
