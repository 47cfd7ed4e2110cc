using System;
using System.Query;

namespace System.Data
{
    /// <summary>
    /// Provides extension methods that simplify working with DataRow objects.
    /// </summary>
    public static class DataRowExtensions
    {
        /// <summary>
        /// Returns the value of the DataRow object as a specific type.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="columnName">
        /// The name of the DataColumn.
        /// </param>
        /// <returns>
        /// The value of the DataRow object cast to the specified type; or default (T,
        /// Nothing in Visual Basic) if the value of the column is Null.
        /// </returns>
        /// <exception cref="InvalidCastException">
        /// The value of the DataRow cannot be cast to the specified type.
        /// </exception>
        public static T Field<T>(this DataRow row, string columnName)
        {
            // The indexer throws for a column name the table does not have. A DBNull value becomes
            // default(T) or an exception, as decided in InternalField.
            return InternalField<T>(row[columnName]);
        }

        /// <summary>
        /// Returns the value of the DataRow object as a specific type.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="column">
        /// The DataColumn.
        /// </param>
        /// <returns>
        /// The value of the DataRow object cast to the specified type; or default (T,
        /// Nothing in Visual Basic) if the value of the column is Null.
        /// </returns>
        /// <exception cref="InvalidCastException">
        /// The value of the DataRow cannot be cast to the specified type.
        /// </exception>
        public static T Field<T>(this DataRow row, DataColumn column)
        {
            // The column must belong to this row's table, or the indexer rejects it before any
            // cast happens.
            return InternalField<T>(row[column]);
        }

        /// <summary>
        /// Returns the value of the DataRow object as a specific type.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="ordinal">
        /// The zero-based ordinal number of the DataColumn.
        /// </param>
        /// <returns>
        /// The value of the DataRow object cast to the specified type; or default (T,
        /// Nothing in Visual Basic) if the value of the column is Null.
        /// </returns>
        /// <exception cref="InvalidCastException">
        /// The value of the DataRow cannot be cast to the specified type.
        /// </exception>
        public static T Field<T>(this DataRow row, int ordinal)
        {
            // The ordinal is zero-based. An ordinal outside the column range makes the indexer
            // throw, not return null.
            return InternalField<T>(row[ordinal]);
        }

        /// <summary>
        /// Returns the value, of a specific data type, of the DataRow object using the specified
        /// DataRowVersion.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="ordinal">
        /// The zero-based ordinal number of the DataColumn.
        /// </param>
        /// <param name="version">
        /// The DataRowVersion.
        /// </param>
        /// <returns>
        /// The value of the DataRow using the specified DataRowVersion, cast to the specified
        /// type; or default (T, Nothing in Visual Basic) if the value of the column is Null.
        /// </returns>
        /// <exception cref="InvalidCastException">
        /// The value of the DataRow cannot be cast to the specified type.
        /// </exception>
        public static T Field<T>(this DataRow row, int ordinal, DataRowVersion version)
        {
            // Asking for a version the row does not hold, such as Original on a newly added row,
            // makes the indexer throw before the cast.
            return InternalField<T>(row[ordinal, version]);
        }

        /// <summary>
        /// Returns the value, of a specific data type, of the DataRow object using the specified
        /// DataRowVersion.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="columnName">
        /// The name of the DataColumn.
        /// </param>
        /// <param name="version">
        /// The DataRowVersion.
        /// </param>
        /// <returns>
        /// The value of the DataRow using the specified DataRowVersion, cast to the specified
        /// type; or default (T, Nothing in Visual Basic) if the value of the column is Null.
        /// </returns>
        /// <exception cref="InvalidCastException">
        /// The value of the DataRow cannot be cast to the specified type.
        /// </exception>
        public static T Field<T>(this DataRow row, string columnName, DataRowVersion version)
        {
            // The version rules are the same as in the ordinal overload: a version the row lacks
            // throws from the indexer.
            return InternalField<T>(row[columnName, version]);
        }

        /// <summary>
        /// Returns the value, of a specific data type, of the DataRow object using the specified
        /// DataRowVersion.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="column">
        /// The DataColumn.
        /// </param>
        /// <param name="version">
        /// The DataRowVersion.
        /// </param>
        /// <returns>
        /// The value of the DataRow using the specified DataRowVersion, cast to the specified
        /// type; or default (T, Nothing in Visual Basic) if the value of the column is Null.
        /// </returns>
        /// <exception cref="InvalidCastException">
        /// The value of the DataRow cannot be cast to the specified type.
        /// </exception>
        public static T Field<T>(this DataRow row, DataColumn column, DataRowVersion version)
        {
            // The column must belong to this row's table, and the requested version must exist on
            // the row.
            return InternalField<T>(row[column, version]);
        }
        /// <summary>
        /// Sets a new value for a DataRow object.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="ordinal">
        /// The zero-based ordinal number of the DataColumn.
        /// </param>
        /// <param name="value">
        /// The new value, of a specific type.
        /// </param>
        public static void SetField<T>(this DataRow row, int ordinal, T value)
        {
            // The value is boxed before the null test so that the test compiles for any T. A
            // Nullable<T> with no value boxes to null, so it is stored as DBNull.Value, which is
            // how a DataRow marks a missing value.
            row[ordinal] = ((object)value) == null ? DBNull.Value : (object)value;
        }

        /// <summary>
        /// Sets a new value for a DataRow object.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="columnName">
        /// The name of the DataColumn.
        /// </param>
        /// <param name="value">
        /// The new value, of a specific type.
        /// </param>
        public static void SetField<T>(this DataRow row, string columnName, T value)
        {
            // The null mapping is the same as in the ordinal overload: null, or an empty
            // Nullable<T>, is stored as DBNull.Value.
            row[columnName] = ((object)value) == null ? DBNull.Value : (object)value;
        }

        /// <summary>
        /// Sets a new value for a DataRow object.
        /// </summary>
        /// <typeparam name="T">
        /// The type to which to cast the value.
        /// </typeparam>
        /// <param name="row">
        /// The DataRow to extend.
        /// </param>
        /// <param name="column">
        /// The DataColumn.
        /// </param>
        /// <param name="value">
        /// The new value, of a specific type.
        /// </param>
        public static void SetField<T>(this DataRow row, DataColumn column, T value)
        {
            // The null mapping is the same as in the ordinal overload: null, or an empty
            // Nullable<T>, is stored as DBNull.Value.
            row[column] = ((object)value) == null ? DBNull.Value : (object)value;
        }

        /// <summary>
        /// All Field overloads funnel through here, so DBNull handling and cast rules live in one
        /// place.
        /// </summary>
        private static T InternalField<T>(object value)        // helper function
        {
            // A null field arrives as DBNull.Value, never as a C# null, so it must be recognised
            // before the cast.
            if (Convert.IsDBNull(value))
            {
                // Set value to 'null' so that the default value for the specified type will be
                // returned.
                value = null;
                // If T is non-nullable type and 'null' is assigned to it, a 'NullReferenceException'
                // will be thrown by CLR.
                try
                {
                    // For reference types and Nullable<T> this yields null. Unboxing null to a
                    // non-nullable value type such as int throws NullReferenceException instead.
                    return (T)value;
                }
                catch (NullReferenceException)
                {
                    // This is reached only for non-nullable value types. DBNull cannot be cast to
                    // such a T, so the caller gets InvalidCastException, the exception the public
                    // methods document.
                    return (T)(object)DBNull.Value;
                }
            }
            else
            {
                // Result is not incontrovertibly a T at compile time, so a cast is required.
                return (T)value;
            }
        }
    }
}
