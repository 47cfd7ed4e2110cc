using System;
using System.Collections.Generic;
using System.Query;

namespace System.Data
{
    /// <summary>
    /// Provides extension methods that simplify working with DataTable objects.
    /// </summary>
    public static class DataTableExtensions
    {
        /// <summary>
        /// Returns an <see cref="System.Query.IQueryable&lt;DataRow&gt;">IQueryable&lt;DataRow&gt;</see>
        /// object that adapts DataRowCollection to the
        /// <see cref="System.Query.IQueryable&lt;T&gt;">IQueryable&lt;T&gt;</see> interface, enabling the DataRowCollection
        /// object to be queried.
        /// </summary>
        /// <param name="table">
        /// The DataTable to extend.
        /// </param>
        /// <returns>An <see cref="System.Query.IQueryable&lt;DataRow&gt;">IQueryable&lt;DataRow&gt;</see> object that adapts the
        /// DataRowCollection object to the
        /// <see cref="System.Query.IQueryable&lt;T&gt;">IQueryable&lt;T&gt;</see> interface.
        /// </returns>
        public static IQueryable<DataRow> ToQueryable(this DataTable table)
        {
            // Rows is the non-generic DataRowCollection, so Cast<DataRow> is needed to get a typed
            // sequence before it can be adapted. The query reads the live collection when it is
            // enumerated.
            return table.Rows.Cast<DataRow>().ToQueryable();
        }

        /// <summary>
        /// Performs a set operation that excludes duplicate DataRow objects. This method returns the set of
        /// unique DataRow objects from a sequence of System.Data.DataRow objects.
        /// </summary>
        /// <param name="source">
        /// The sequence of DataRow objects for which to return the set of unique DataRow objects.
        /// </param>
        /// <returns>A sequence of DataRow objects that contains the set of unique DataRow objects in the source sequence.</returns>
        public static IEnumerable<DataRow> DistinctRows(this IEnumerable<DataRow> source)
        {
            // The query is deferred, and rows are matched by column values rather than by
            // reference. An incompatible schema throws ArgumentException during enumeration, after
            // earlier rows may already have been yielded.
            return SetOperators.DistinctRows(source);
        }

        /// <summary>
        /// Performs a set operation that returns the set of unique DataRow objects that are in either of two
        /// sequences.
        /// </summary>
        /// <param name="first">
        /// <see cref="System.Collections.Generic.IEnumerable&lt;DataRow&gt;" />
        /// </param>
        /// <param name="second">
        /// <see cref="System.Collections.Generic.IEnumerable&lt;DataRow&gt;" />
        /// </param>
        /// <returns>A sequence of DataRow objects that contains the set of unique DataRow objects that are contained in either of
        /// the System.Data.DataRow sequences.</returns>
        public static IEnumerable<DataRow> UnionRows(this IEnumerable<DataRow> first, IEnumerable<DataRow> second)
        {
            // The result holds the first sequence's unique rows in order, then the rows of the
            // second whose values have not been seen. Both inputs must share a compatible schema.
            return SetOperators.UnionRows(first, second);
        }
        /// <summary>
        /// Performs a set operation that returns the set of unique DataRow objects that are in both of two
        /// sequences.
        /// </summary>
        /// <param name="first">
        /// <see cref="System.Collections.Generic.IEnumerable&lt;DataRow&gt;" />
        /// </param>
        /// <param name="second">
        /// <see cref="System.Collections.Generic.IEnumerable&lt;DataRow&gt;" />
        /// </param>
        /// <returns>A sequence of DataRow objects that contains the set of unique DataRow objects that are contained in both of
        /// the System.Data.DataRow sequences.</returns>
        public static IEnumerable<DataRow> IntersectRows(this IEnumerable<DataRow> first, IEnumerable<DataRow> second)
        {
            // Both sequences are read fully before the first result appears. Result order follows
            // the internal hash table, not the order of the inputs.
            return SetOperators.IntersectRows<DataRow>(first, second);
        }
        /// <summary>
        /// Performs a set operation that returns the set of unique DataRow objects that are in one sequence but not
        /// in a second sequence.
        /// </summary>
        /// <param name="first">
        /// <see cref="System.Collections.Generic.IEnumerable&lt;TSource&gt;" />
        /// </param>
        /// <param name="second">
        /// <see cref="System.Collections.Generic.IEnumerable&lt;TSource&gt;" />
        /// </param>
        /// <returns>A sequence of DataRow objects that contains the set of unique DataRow objects that are contained in one
        /// System.Data.DataRow sequences but not a second sequence.</returns>
        public static IEnumerable<DataRow> ExceptRows(this IEnumerable<DataRow> first, IEnumerable<DataRow> second)
        {
            // Both sequences are read fully before any result appears. Duplicates inside the first
            // sequence collapse to their first occurrence.
            return SetOperators.ExceptRows<DataRow>(first, second);
        }

        /// <summary>
        /// Determines whether two sequences of DataRow objects are equal by comparing the elements pairwise
        /// according to the default equality comparer for their type.
        /// </summary>
        /// <param name="first"><see cref="System.Collections.Generic.IEnumerable&lt;TSource&gt;" /> that contains DataRow objects.</param>
        /// <param name="second"><see cref="System.Collections.Generic.IEnumerable&lt;TSource&gt;" /> that contains DataRow objects.</param>
        /// <returns><c>true</c> if two source sequences are of equal length and their corresponding elements are equal according
        /// to the default equality comparer for their type; otherwise, <c>false</c>.</returns>
        public static bool EqualAllRows(this IEnumerable<DataRow> first, IEnumerable<DataRow> second)
        {
            // The comparison is pairwise and in order, and it stops at the first mismatch or
            // length difference. Two empty sequences compare equal.
            return SetOperators.EqualAllRows(first, second);
        }

        /// <summary>
        /// Copies System.Collections.Generic.IEnumerable&lt;T&gt; to a new System.Data.DataTable
        /// instance.
        /// </summary>
        /// <typeparam name="T">The type of the elements of source.</typeparam>
        /// <param name="source">The object to copy to a System.Data.DataTable object.</param>
        /// <returns>A System.Data.DataTable created from the input System.Collections.Generic.IEnumerable&lt;T&gt;.</returns>
        /// <exception cref="NotSupportedException">This is thrown if the type, T, is DataRow or a subclass of DataRow.</exception>
        public static DataTable ToDataTable<T>(this IEnumerable<T> source)
        {
            // The check uses IsSubclassOf, so strongly typed row classes are refused as well as
            // DataRow itself.
            if (typeof(T) == typeof(DataRow) || typeof(T).IsSubclassOf(typeof(DataRow)))    // DataRows can only be loaded into an existing DataTable
            {
                // This throws before the source is touched, so a deferred source is never
                // enumerated.
                throw new NotSupportedException("Must load DataRows into an existing DataTable.");
            }

            // No target table and no load option are passed here. The returned table is the whole
            // result.
            return new ObjectShredder<T>().Shred(source, null, null);
        }

        /// <summary>
        /// Copies System.Collections.Generic.IEnumerable&lt;T&gt; to a System.Data.DataTable instance, using the
        /// specified System.Data.LoadOption for setting DataRowState. This method can be used for DataTable
        /// construction based on any input System.Collections.Generic.IEnumerable&lt;T&gt;.
        /// </summary>
        /// <typeparam name="T">The type of the elements of source.</typeparam>
        /// <param name="table">
        /// The System.Data.DataTable to which to copy the input System.Collections.Generic.IEnumerable&lt;T&gt;.
        /// </param>
        /// <param name="source">The object to copy to a System.Data.DataTable instance.</param>
        /// <param name="option">
        /// A System.Data.LoadOption value, for setting System.Data.DataRowState
        /// on System.Data.DataRow objects.
        /// </param>
        public static void LoadSequence<T>(this DataTable table, IEnumerable<T> source, LoadOption option)
        {
            // T is not checked here, so this is the path for DataRow sequences that ToDataTable
            // refuses.
            new ObjectShredder<T>().Shred(source, table, option);
        }
        /// <summary>
        /// Copies System.Collections.Generic.IEnumerable&lt;T&gt; to a System.Data.DataTable instance, using the
        /// specified System.Data.LoadOption for setting DataRowState. This method can be used for DataTable
        /// construction based on any input System.Collections.Generic.IEnumerable&lt;T&gt;.
        /// </summary>
        /// <typeparam name="T">The type of the elements of source.</typeparam>
        /// <param name="table">The System.Data.DataTable to which to copy the input System.Collections.Generic.IEnumerable&lt;T&gt;.</param>
        /// <param name="source">The object to copy to a System.Data.DataTable instance.</param>
        public static void LoadSequence<T>(this DataTable table, IEnumerable<T> source)
        {
            // This behaves like the overload above, with null passed in place of a load option.
            new ObjectShredder<T>().Shred(source, table, null);
        }
    }
}
