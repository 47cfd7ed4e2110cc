using System;
using System.Collections.Generic;
using System.Query;

namespace System.Data
{
    /// <summary>
    /// Contains generic methods that implement set operations where DataRow objects
    /// are involved.
    /// </summary>
    internal static class SetOperators
    {
        /// <summary>
        /// A generic set operations class where generic class T is of type DataRow or a subclass of DataRow.
        /// All generic methods in this class make similar schema compatibility checks before proceeding with
        /// set operations. Schema check verifies that the schemas of input sequences are compatible --
        /// by default, the sequences are compatible if they are all typed based on the same schema.
        /// </summary>
        /// <typeparam name="T">System.Data.DataRow or a subclass of System.Data.DataRow.</typeparam>
        /// <param name="source">A sequence of generic objects to remove duplicate elements from.</param>
        /// <returns>A sequence of generic objects that are the set of unique elements of the source sequence.</returns>
        internal static IEnumerable<T> DistinctRows<T>(IEnumerable<T> source)
              where T : DataRow         // T is of type System.Data.DataRow or a subclass of System.Data.DataRow
        {
            // A new checker is created on each call, so schema compatibility is enforced only
            // within one call.
            var schemaChecker = new SchemaCompatibilityChecker();           // object that helps determine whether the DataRows are from compatible schemas
            // Keys are compared by column values. The dictionary values are unused and stay null.
            var rows = new Dictionary<DataRow, object>(_comparer);               // use a dictionary as a hash table
            // Enumerating 'source' will immediately return the first DataRow; thus, the first DataRow serves as schema anchor while the rest of the DataRows
            // and other rows are checked against the schema
            foreach (T row in source)
            {
                // The check runs before the duplicate test, so every row is validated, including
                // duplicates that are then dropped.
                schemaChecker.VerifySchemasCompatibility(row.Table);
                // Equal rows keep their first occurrence, and output order follows the input.
                if (rows.ContainsKey(row))
                    continue;
                rows.Add(row, null);
                yield return row;
            }
        }

        /// <summary>
        /// The comparer holds no state, so one instance serves every call.
        /// </summary>
        private static IEqualityComparer<DataRow> _comparer = new DataRowComparer();
        /// <summary>
        /// A set operation that performs a union between two sequences. Union operation returns the unique
        /// elements of the first sequence followed by the elements of the second sequence that have not
        /// been returned yet. This Union implementation is based on a dictionary used as a hash table.
        /// </summary>
        /// <typeparam name="T">System.Data.DataRow or a subclass of DataRow.</typeparam>
        /// <param name="first">A sequence of generic objects.</param>
        /// <param name="second">A sequence of generic objects.</param>
        /// <returns>A sequence of generic objects.</returns>
        public static IEnumerable<T> UnionRows<T>(IEnumerable<T> first, IEnumerable<T> second)
            where T : DataRow         // T is of type System.Data.DataRow or a subclass of System.Data.DataRow
        {
            Dictionary<DataRow, Object> rows = new Dictionary<DataRow, Object>(_comparer);  // use a dictionary as a hash table
            // One checker spans both sequences, so rows of the second must match the schema
            // anchored by the first row seen.
            SchemaCompatibilityChecker schemaChecker = new SchemaCompatibilityChecker();    // checker not specific to type -- object that helps determine whether the DataRows are from compatible schemas
            foreach (T row in first)
            {
                schemaChecker.VerifySchemasCompatibility(row.Table);    // check whether the DataRows are from the same schema
                if (rows.ContainsKey(row))
                    continue;
                rows.Add(row, null);
                yield return row;
            }
            // Rows already yielded from the first sequence are skipped here, because the
            // dictionary carries over.
            foreach (T row in second)
            {
                schemaChecker.VerifySchemasCompatibility(row.Table);
                if (rows.ContainsKey(row))
                    continue;
                rows.Add(row, null);
                yield return row;
            }
        }
        
        /// <summary>
        /// A set operation that performs an intersection between two sequences. Intersection operation returns
        /// the set of unique elements that are both in first and second sequences. This Intersect
        /// implementation is based on a dictionary used as a hash table.
        /// </summary>
        /// <typeparam name="T">System.Data.DataRow or a subclass of DataRow.</typeparam>
        /// <param name="first">A sequence of generic objects.</param>
        /// <param name="second">A sequence of generic objects.</param>
        /// <returns>A sequence of generic objects.</returns>
        public static IEnumerable<T> IntersectRows<T>(this IEnumerable<T> first, IEnumerable<T> second)
            where T : DataRow         // T is of type System.Data.DataRow or a subclass of System.Data.DataRow
        {
            Dictionary<DataRow, Object> rows = new Dictionary<DataRow, Object>(_comparer);  // use a dictionary as a hash table
            SchemaCompatibilityChecker schemaChecker = new SchemaCompatibilityChecker();    // checker not specific to type -- object that helps determine whether the DataRows are from compatible schemas
            foreach (T row in first)
            {
                schemaChecker.VerifySchemasCompatibility(row.Table);
                // The indexer is used rather than Add, because Add would throw on a row equal to
                // one already stored. The key keeps its first instance.
                rows[row] = null;           // marks each element
            }
            foreach (T row in second)
            {
                schemaChecker.VerifySchemasCompatibility(row.Table);
                // The dictionary itself marks a match. No caller can pass it in, so it cannot be
                // confused with the null set in the first loop. Rows found only in the second
                // sequence are never added.
                if (rows.ContainsKey(row)) rows[row] = rows;       // if the DataRow object also exists in the first set, then we store the set that contains
                                                                    // the current match
            }
            // Nothing is yielded until both inputs are fully read.
            foreach (var pair in rows)
            {
                // Identity must be compared here; value equality would not tell the marker apart
                // from null.
                if (Object.ReferenceEquals(pair.Value, rows))   // pair.Value indicates whether there is an intersection;
                {                                               // Object.ReferenceEquals is used to indicate identity (i.e. that the object is the same)
                    yield return (T)pair.Key;
                }
            }
        }

        /// <summary>
        /// A set operation that performs a set difference between two sequences. This operation returns
        /// the set of unique elements that are in the first sequence but not the second sequence.
        /// </summary>
        /// <typeparam name="T">System.Data.DataRow or a subclass of DataRow.</typeparam>
        /// <param name="first">A sequence of generic objects.</param>
        /// <param name="second">A sequence of generic objects.</param>
        /// <returns>A sequence of generic objects.</returns>
        public static IEnumerable<T> ExceptRows<T>(this IEnumerable<T> first, IEnumerable<T> second) 
            where T : DataRow         // T is of type System.Data.DataRow or a subclass of System.Data.DataRow
        {
            Dictionary<DataRow, Object> rows = new Dictionary<DataRow, Object>(_comparer);  // use a dictionary as a hash table
            SchemaCompatibilityChecker schemaChecker = new SchemaCompatibilityChecker();    // checker not specific to type -- object that helps determine whether the DataRows are from compatible schemas
            // Since this computes a set difference, we add the elements in the first sequence; this adds unique elements to our set
            // Then, we remove any element in the second sequence that has a match
            foreach (T row in first)
            {
                schemaChecker.VerifySchemasCompatibility(row.Table);
                // The indexer collapses rows equal to one already stored, keeping the first
                // instance as the key.
                rows[row] = null;
            }
            foreach (T row in second)
            {
                schemaChecker.VerifySchemasCompatibility(row.Table);
                // Remove returns false for a row that is not present; it does not throw.
                rows.Remove(row);           // remove any matches
            }
            // Order is the dictionary's enumeration order, not necessarily the input order.
            foreach (DataRow row in rows.Keys)
            {
                yield return (T)row;
            }
        }
        /// <summary>
        /// Compares elements of two sequences of type, T, to determine equivalence.
        /// </summary>
        /// <typeparam name="T">Type of sequence, note that (T: DataRow) requires type constraint that T is of type System.Data.DataRow or a subclass of System.Data.DataRow.</typeparam>
        /// <param name="first">IEnumerable sequence to check equality.</param>
        /// <param name="second">IEnumerable sequence to check equality.</param>
        /// <returns>True if two source sequences are of equal length and their corresponding elements are equal
        /// according to the default equality comparer for their type; otherwise, false.</returns>
        public static Boolean EqualAllRows<T>(this IEnumerable<T> first, IEnumerable<T> second) 
            where T : DataRow         // T is of type System.Data.DataRow or a subclass of System.Data.DataRow
        {
            // Schemas are checked only for pairs actually reached. Rows after the first mismatch
            // are never validated.
            SchemaCompatibilityChecker schemaChecker = new SchemaCompatibilityChecker();           // object that helps determine whether the DataRows are from compatible schemas
            using (IEnumerator<T> e1 = first.GetEnumerator())
            using (IEnumerator<T> e2 = second.GetEnumerator())
            {
                while (e1.MoveNext())
                {
                    if (!(e2.MoveNext())) return false;  // second sequence was shorter than the first
                    // Both rows of each pair are checked against the same anchor, which comes from
                    // the first row of the first sequence.
                    schemaChecker.VerifySchemasCompatibility(e1.Current.Table);
                    schemaChecker.VerifySchemasCompatibility(e2.Current.Table);
                    if (!(_comparer.Equals(e1.Current, e2.Current))) return false;       // DataRows not equal
                }
                // Both lengths must match, so a leftover row in the second sequence makes the
                // result false.
                if (e2.MoveNext())        // second sequence was longer than the first
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks whether the DataRows are from compatible schemas; used in set operations and
        /// error checking methods. Two schemas are compatible if they are both typed based on the
        /// same 'DataTable'. Alternatively, two schemas are compatible if they have the same number
        /// of columns, the column types in corresponding order are of the same type, and the
        /// 'Locale' members are the same.
        /// </summary>
        private class SchemaCompatibilityChecker
        {
            /// <summary>
            /// This is the table of the first row seen. Every later table is measured against it.
            /// </summary>
            private DataTable primarySchema;
            /// <summary>
            /// Tables already found compatible are cached here, so the column-by-column comparison
            /// runs once per table.
            /// </summary>
            private Dictionary<DataTable, object> compatibleSchemas = new Dictionary<DataTable, object>();  // use a dictionary as a hash table

            internal void VerifySchemasCompatibility(DataTable schema)
            {
                if (primarySchema == null)     // the first DataRow is seen
                {
                    primarySchema = schema;  // set anchor against which subsequent DataRows are compared for schema compatibility
                    compatibleSchemas.Add(schema, null);       // add as valid schema that all subsequent rows must be compatible with
                    return;
                }

                // This compares DataTable instances by identity. Another table with the same
                // layout still goes through the structural check below once.
                if (primarySchema == schema || compatibleSchemas.ContainsKey(schema))  // If the DataRow is from the same schema, then the schema is implicitly compatible;
                    return;                                                            // otherwise we must look further for a schema match among other rows we have seen

                
                //  else we make a more thorough schema comparison
                if (primarySchema.Columns.Count == schema.Columns.Count && primarySchema.Locale == schema.Locale)
                {
                    // we cannot treat schemas as equal with schemas that that have columns with variously different DataType members
                    Boolean dataTypeEquals = true;
                    // Column types are compared by position only; column names are not compared.
                    // For example, (int, string) matches (int, string) but not (string, int).
                    for (int i = 0; i < primarySchema.Columns.Count; i++)
                    {
                        if (primarySchema.Columns[i].DataType != schema.Columns[i].DataType)
                        {
                            dataTypeEquals = false;
                            break;
                        }
                    }

                    if (dataTypeEquals)
                    {
                        compatibleSchemas.Add(schema, null);
                        return;
                    }
                }
                
                // This is raised from inside the enumeration, so callers may already have consumed
                // part of the result.
                throw new ArgumentException("The schemas are incompatible for the source data");
            }
        }

        // helper class for comparing DataRows in set operation methods
        private class DataRowComparer : IEqualityComparer<DataRow>
        {
            /// <summary>
            /// The loop uses the first row's column count. The schema check guarantees the second
            /// row has as many columns, of the same types.
            /// </summary>
            public bool Equals(DataRow firstRow, DataRow secondRow)
            {
                for (int i = 0; i < firstRow.Table.Columns.Count; i++)
                {
                    object firstCol = firstRow[i];
                    object secondCol = secondRow[i];

                    // This catches a DBNull on the second side while the first is not DBNull.
                    // Without it, the string cast below would throw for that value.
                    if (Convert.IsDBNull(secondCol) && !Convert.IsDBNull(firstCol))
                        return false;                       // only one value is null

                    string first = firstCol as string;     // strings are compared using the table's locale
                    if (first != null)
                    {
                        // Strings are compared case-sensitively under the table's locale. Because
                        // the schemas match, the second value is also a string or DBNull.
                        if (String.Compare(first, (string)secondCol, false, firstRow.Table.Locale) != 0)
                            return false;                       // not equal
                        else
                            continue;
                    }

                    // other comparable values are compared with CompareTo
                    IComparable value = firstCol as IComparable;
                    if (value != null)
                    {
                        // This covers numbers, dates and other comparable values; for example, the
                        // int 5 against 5 returns 0.
                        if (value.CompareTo(secondCol) != 0)        // not equal
                            return false;
                        else
                            continue;
                    }

                    // For types without IComparable this falls back to Equals. For arrays such as
                    // byte[], that is reference equality.
                    if (!(firstCol.Equals(secondCol)))
                        return false;       // not equal
                }

                return true;                   // rows are equal
            }

            /// <summary>
            /// Only the first column feeds the hash. Rows that share it land in one bucket and are
            /// told apart by Equals.
            /// </summary>
            public int GetHashCode(DataRow row)
            {
                int hashCode = 0;
                if (row.Table.Columns.Count > 0)
                {
                    object value = row[0];
                    ValueType v = value as ValueType;
                    if (v != null)
                    {
                        hashCode = v.GetHashCode();
                    }
                    else
                    {
                        // A null field holds DBNull.Value, which is an object, so this call always
                        // has a target.
                        hashCode = value.GetHashCode();
                    }
                }
                else
                {
                    // A table without columns falls back to the row's own hash.
                    hashCode = row.GetHashCode();
                }
                return hashCode;
            }

        }
    }
}
