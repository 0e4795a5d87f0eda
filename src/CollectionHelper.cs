/*
 * Converts between typed objects and ADO.NET DataTables by matching property names to column
 * names. Object lists become tables through CreateTable, which derives one column per property;
 * tables and row lists become objects through CreateItem, which creates one T per row and copies
 * each non-null column into the same-named property via TypeHelper.ChangeType. T needs a public
 * parameterless constructor for the row-to-object direction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace FenteLio
{
    public class CollectionHelper
    {
        /// <summary>
        /// Convert list to datatable
        /// </summary>
        public DataTable ConvertTo<T>(List<T> list)
        {
            // The columns and the per-row values come from the same TypeDescriptor property list,
            // so every prop.Name below has a matching column.
            DataTable table = CreateTable<T>();
            Type entityType = typeof(T);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(entityType);

            foreach (T item in list)
            {
                DataRow row = table.NewRow();

                foreach (PropertyDescriptor prop in properties)
                {
                    // A null property value is stored as DBNull.
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                }

                table.Rows.Add(row);
            }

            return table;
        }


        /// <summary>
        /// A null rows list gives null, while an empty one gives an empty list.
        /// </summary>
        public List<T> ConvertTo<T>(List<DataRow> rows)
        {
            List<T> list = null;

            if (rows != null)
            {
                list = new List<T>();

                T obj;
                foreach (DataRow row in rows)
                {
                    obj = CreateItem<T>(row);
                    list.Add(obj);
                }
            }
            return list;
        }

        /// <summary>
        /// Conversion Datatable en type Entité
        /// </summary>
        public T ConvertDataTableToEntity<T>(DataTable table)
        {
            // A null or empty table gives a new default-constructed T rather than null.
            if (table == null || table.Rows.Count == 0)
                return (T)Activator.CreateInstance(typeof(T));

            List<DataRow> rows = new List<DataRow>();

            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }

            // Every row is converted, then only the first object is returned; a three-row table
            // yields the entity built from row 0.
            return this.ConvertTo<T>(rows).FirstOrDefault();
        }

        public List<T> ConvertDataTableToEntityList<T>(DataTable table)
        {
            // Unlike ConvertTo(DataTable), a null table here gives an empty list instead of null.
            if (table == null || table.Rows.Count == 0)
                return new List<T>();

            List<DataRow> rows = new List<DataRow>();

            foreach (DataRow row in table.Rows)
                rows.Add(row);

            return this.ConvertTo<T>(rows);
        }

        /// <summary>
        /// Return a list of object from T, filled with all from datatable
        /// </summary>
        public List<T> ConvertTo<T>(DataTable table)
        {
            // A null table gives null, while a table with no rows gives an empty list.
            if (table == null) return null;

            List<DataRow> rows = new List<DataRow>();

            foreach (DataRow row in table.Rows)
            {
                rows.Add(row);
            }

            return this.ConvertTo<T>(rows);
        }

        public T CreateItem<T>(DataRow row)
        {
            // A null row yields default(T), which is null for reference types.
            T obj = default(T);
            if (row != null)
            {
                obj = Activator.CreateInstance<T>();

                foreach (DataColumn column in row.Table.Columns)
                {
                    // A column maps to the public property of the same name (case-sensitive); a
                    // column without one is skipped.
                    PropertyInfo prop = obj.GetType().GetProperty(column.ColumnName);
                    try
                    {
                        object value = row[column.ColumnName];
                        // DBNull is skipped rather than converted, so a null column leaves the
                        // property at the value its constructor gave it.
                        if (prop != null && value != System.DBNull.Value)
                        {
                            TypeHelper typeHelper = new TypeHelper();
                            object returnValue = typeHelper.ChangeType(value, prop.PropertyType);
                            prop.SetValue(obj, returnValue, null);
                        }
                    }
                    catch { throw; }
                }
            }
            return obj;
        }


        /// <summary>
        /// Création d'une table en fonction de l'objet passé
        /// </summary>
        public DataTable CreateTable<T>()
        {
            // The table is named after the type; a Customer class gives a table named Customer.
            Type entityType = typeof(T);
            DataTable table = new DataTable(entityType.Name);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(entityType);

            foreach (PropertyDescriptor prop in properties)
            {
                // DataTable does not accept Nullable<T> as a column type, so such a property gets a
                // column of T.
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }

            return table;
        }

    }
}
