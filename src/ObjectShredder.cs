using System;
using System.Collections.Generic;
using System.Reflection;

namespace System.Data
{
    /// <summary>
    /// Copies a sequence of objects into a DataTable: DataRows by their values, primitive values
    /// into a single "Value" column, and any other type by its public properties and fields.
    /// </summary>
    /// <typeparam name="T">The type of the elements of the sequence.</typeparam>
    internal class ObjectShredder<T>
    {
        /// <summary>
        /// Loads each element of the source as one row of the table.
        /// </summary>
        /// <param name="source">The sequence to copy.</param>
        /// <param name="table">The table to fill; when null, a new table is made.</param>
        /// <param name="options">
        /// How each row is loaded, as in DataTable.LoadDataRow; when null, the rows come in Unchanged.
        /// </param>
        /// <returns>The filled table.</returns>
        public DataTable Shred(IEnumerable<T> source, DataTable table, LoadOption? options)
        {
            if (table == null)
                table = new DataTable();

            // A DataRow brings its values in the order of its own schema, which the table holds.
            bool isRow = typeof(DataRow).IsAssignableFrom(typeof(T));
            var columns = new List<KeyValuePair<DataColumn, Func<object, object>>>();
            if (!isRow)
                MapColumns(table, columns);

            foreach (T item in source)
            {
                object[] values;
                if (isRow)
                {
                    values = ((DataRow)(object)item).ItemArray;
                }
                else
                {
                    // Columns the element does not fill stay null, so they get their defaults.
                    values = new object[table.Columns.Count];
                    foreach (var column in columns)
                        values[column.Key.Ordinal] = column.Value(item) ?? DBNull.Value;
                }

                if (options.HasValue)
                    table.LoadDataRow(values, options.Value);
                else
                    table.LoadDataRow(values, true);
            }
            return table;
        }

        /// <summary>
        /// Finds or adds the column of each member that T gives, with the function that reads it.
        /// </summary>
        private static void MapColumns(DataTable table, List<KeyValuePair<DataColumn, Func<object, object>>> columns)
        {
            Type type = typeof(T);
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            {
                MapColumn(table, columns, "Value", type, item => item);
                return;
            }

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers and properties without a public getter give no column.
                if (property.GetGetMethod() != null && property.GetIndexParameters().Length == 0)
                    MapColumn(table, columns, property.Name, property.PropertyType, property.GetValue);
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                MapColumn(table, columns, field.Name, field.FieldType, field.GetValue);
        }

        private static void MapColumn(DataTable table, List<KeyValuePair<DataColumn, Func<object, object>>> columns,
                                      string name, Type type, Func<object, object> getter)
        {
            // A DataColumn cannot hold Nullable<X>, so such a member gives a column of X.
            DataColumn column = table.Columns[name] ?? table.Columns.Add(name, Nullable.GetUnderlyingType(type) ?? type);
            columns.Add(new KeyValuePair<DataColumn, Func<object, object>>(column, getter));
        }
    }
}
