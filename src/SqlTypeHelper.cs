/*
 * Converts between the forms data takes in different stores: a list of objects into a DataTable,
 * and SQL Server column type names into SQLite column declarations or .NET type names. The three
 * methods share no state. The two switch maps are keyed by the same lower-case SQL Server names,
 * and any other name falls back to text or System.String.
 */
#region using

using System.Collections.Generic;
using System.Data;
using System.Reflection;

#endregion

namespace FenteLio
{
    public class SqlTypeHelper
    {
        /// <summary>
        /// One column per public instance property of T, not of the runtime type, in GetProperties
        /// order, with each row's values in that same order. An empty list gives columns but no
        /// rows. DataColumn rejects Nullable&lt;T&gt; types, so such a property gets a column of T.
        /// </summary>
        public DataTable IEnumerableToDataTable<T>(List<T> items)
        {
            var dataTable = new DataTable(typeof(T).Name);

            //Get all the properties
            var props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in props)
            {
                dataTable.Columns.Add(prop.Name, System.Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            foreach (var item in items)
            {
                var values = new object[props.Length];
                for (var i = 0; i < props.Length; i++)
                {
                    values[i] = props[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so NVARCHAR or nvarchar(50) falls to the default
        /// text. SQLite takes a column's affinity from the type name and does not limit stored
        /// values by the numbers in parentheses.
        /// </summary>
        public string TransformSqlServerTypeToSqliteType(string sqlServerType)
        {
            switch (sqlServerType)
            {
                case "uniqueidentifier":
                    return "text";
                case "nvarchar":
                    return "text";
                case "bit":
                    return "integer (1, 0)";
                case "tinyint":
                    return "integer (6, 0)";
                case "int":
                    return "integer (11, 0)";
                case "bigint":
                    return "integer(20, 0)";
                case "decimal":
                    return "numeric (18, 4)";
                case "binary":
                    return "binary";
                case "varbinary":
                    return "varbinary";
                default:
                    return "text";
            }
        }

        /// <summary>
        /// Uses the same keys as the method above, so a type added to one belongs in both. The
        /// results are type names that TypeHelper.ConvertType passes to Type.GetType, and
        /// System.Guid is the one it handles separately.
        /// </summary>
        public string TransformSqlServerTypeToDotnetType(string sqlServerType)
        {
            switch (sqlServerType)
            {
                case "uniqueidentifier":
                    return "System.Guid";
                case "nvarchar":
                    return "System.String";
                case "bit":
                    return "System.Boolean";
                // tinyint maps to Int16 here, matching SQLServerQueryHelper, where Int16 maps to
                // TinyInt.
                case "tinyint":
                    return "System.Int16";
                case "int":
                    return "System.Int32";
                case "bigint":
                    return "System.Int64";
                case "decimal":
                    return "System.Decimal";
                case "binary":
                    return "System.Byte[]";
                case "varbinary":
                    return "System.Byte[]";
                default:
                    return "System.String";
            }
        }
    }
}
