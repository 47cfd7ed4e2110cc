/*
 * Lets LINQ-style operator calls and query expressions run directly on a strongly typed DataTable
 * whose rows are of type T, by giving each standard operator an extension overload on
 * TypedTableBase<T>. Nearly every method casts the table to IEnumerable<T> and forwards to the
 * static method of the same name on Sequence, so the rows come from the table's own enumeration
 * and all evaluation behaviour is Sequence's. The operators whose names end in Rows forward to
 * SetOperators instead and pass the table without a cast. Each two-input operator has three
 * overloads: table with table, table with a sequence, and sequence with a table. That way, mixing
 * typed tables with other sequences still binds here. A few methods skip Sequence: Count without a
 * predicate reads Rows.Count, and ToSequence and OfType return the table itself. The class keeps
 * no state, and no call depends on another.
 */
using System.Collections.Generic;
using System.Query;

namespace System.Data
{
    /* These extensions are all generic, so there code really doesn't *NEED* to be part of the System.Data.Extensions
     * assembly. However, when the extensions are all in this subnamespace, intellisense can show them more efficiently,
     * since we don't have to group by all of the concrete typed row primitives with the same declared type.
     */
    public static class TypedTableBaseExtensions
    {
        #region Query Operators
        /// <summary>
        /// Filters rows by a predicate. The cast to IEnumerable&lt;T&gt; makes the call bind to the
        /// sequence overload of Sequence.Where, with the table's enumerator supplying the rows.
        /// </summary>
        public static IEnumerable<T> Where<T>
            (this TypedTableBase<T> table, Func<T, bool> pred) where T : DataRow {
            return Sequence.Where((IEnumerable<T>)table, pred);
        }

        /// <summary>
        /// Index-aware filter: the int passed to the predicate is the row's position as Sequence
        /// counts it while enumerating the table, so ordering follows the table's enumeration
        /// order.
        /// </summary>
        public static IEnumerable<T> Where<T>
            (this TypedTableBase<T> table, Func<T, int, bool> pred) where T : DataRow {
            return Sequence.Where((IEnumerable<T>)table, pred);
        }

        /// <summary>
        /// Projects each row to a value of type S. S is free, so the result is a plain sequence and
        /// later operators bind to Sequence rather than to this class.
        /// </summary>
        public static IEnumerable<S> Select<T, S>
            (this TypedTableBase<T> table, Func<T, S> selector) where T : DataRow
        {
            return Sequence.Select((IEnumerable<T>)table, selector);
        }

        /// <summary>
        /// Index-aware projection; the int argument is the row's position in the table's
        /// enumeration order.
        /// </summary>
        public static IEnumerable<S> Select<T, S>
            (this TypedTableBase<T> table, Func<T, int, S> selector) where T : DataRow {
            return Sequence.Select((IEnumerable<T>)table, selector);
        }

        /// <summary>
        /// Flattens the sequence returned for each row into one result sequence. The selector
        /// decides how many output elements each row contributes, including none.
        /// </summary>
        public static IEnumerable<S> SelectMany<T, S>
            (this TypedTableBase<T> table, Func<T, IEnumerable<S>> selector) where T : DataRow {
            return Sequence.SelectMany((IEnumerable<T>)table, selector);
        }

        /// <summary>
        /// Same flattening as the overload above, but the selector also receives the row's
        /// position.
        /// </summary>
        public static IEnumerable<S> SelectMany<T, S>
            (this TypedTableBase<T> table, Func<T, int, IEnumerable<S>> selector) where T : DataRow {
            return Sequence.SelectMany((IEnumerable<T>)table, selector);
        }

        /// <summary>
        /// Inner join of two typed tables on keys of type K. Both tables are cast, so the whole
        /// join is carried out by Sequence.Join with its default key equality for K.
        /// </summary>
        public static IEnumerable<V> Join<T, U, K, V>
            (this TypedTableBase<T> outer, TypedTableBase<U> inner,
             Func<T, K> outerKeySelector, Func<U, K> innerKeySelector,
             Func<T, U, V> resultSelector)
            where T : DataRow where U : DataRow {
            return Sequence.Join((IEnumerable<T>)outer, (IEnumerable<U>)inner, outerKeySelector,
                        innerKeySelector, resultSelector);
        }

        /// <summary>
        /// Join whose inner side is any sequence. Only the outer type carries the DataRow
        /// constraint, because only the outer argument is a typed table.
        /// </summary>
        public static IEnumerable<V> Join<T, U, K, V>
            (this TypedTableBase<T> outer, IEnumerable<U> inner,
             Func<T, K> outerKeySelector, Func<U, K> innerKeySelector,
             Func<T, U, V> resultSelector)
            where T : DataRow {
            return Sequence.Join((IEnumerable<T>)outer, inner, outerKeySelector,
                        innerKeySelector, resultSelector);
        }

        /// <summary>
        /// Join whose outer side is any sequence and whose inner side is a typed table. It is an
        /// extension on IEnumerable&lt;T&gt;, so it is offered for every sequence. The constraint
        /// applies to U only, so T can be any type.
        /// </summary>
        public static IEnumerable<V> Join<T, U, K, V>
            (this IEnumerable<T> outer, TypedTableBase<U> inner,
             Func<T, K> outerKeySelector, Func<U, K> innerKeySelector,
             Func<T, U, V> resultSelector)
            where U : DataRow {
            return Sequence.Join(outer, (IEnumerable<U>)inner, outerKeySelector,
                        innerKeySelector, resultSelector);
        }

        /// <summary>
        /// Group join of two typed tables. The result selector receives each outer row together
        /// with the inner rows whose key matches it, and Sequence.GroupJoin does the matching.
        /// </summary>
        public static IEnumerable<V> GroupJoin<T, U, K, V>
            (this TypedTableBase<T> outer, TypedTableBase<U> inner,
             Func<T, K> outerKeySelector, Func<U, K> innerKeySelector,
             Func<T, IEnumerable<U>, V> resultSelector)
            where T : DataRow where U : DataRow {
            return Sequence.GroupJoin((IEnumerable<T>)outer, (IEnumerable<U>)inner, outerKeySelector,
                             innerKeySelector, resultSelector);
        }

        /// <summary>
        /// Group join with a typed outer table and an inner side that is any sequence.
        /// </summary>
        public static IEnumerable<V> GroupJoin<T, U, K, V>
            (this TypedTableBase<T> outer, IEnumerable<U> inner,
             Func<T, K> outerKeySelector, Func<U, K> innerKeySelector,
             Func<T, IEnumerable<U>, V> resultSelector)
            where T : DataRow {
            return Sequence.GroupJoin((IEnumerable<T>)outer, inner, outerKeySelector,
                             innerKeySelector, resultSelector);
        }

        /// <summary>
        /// Group join with any outer sequence and a typed inner table. Like the matching Join
        /// overload, it extends IEnumerable&lt;T&gt; and constrains only U.
        /// </summary>
        public static IEnumerable<V> GroupJoin<T, U, K, V>
            (this IEnumerable<T> outer, TypedTableBase<U> inner,
             Func<T, K> outerKeySelector, Func<U, K> innerKeySelector,
             Func<T, IEnumerable<U>, V> resultSelector)
            where U : DataRow {
            return Sequence.GroupJoin(outer, (IEnumerable<U>)inner, outerKeySelector,
                             innerKeySelector, resultSelector);
        }

        /// <summary>
        /// Yields at most count rows from the start of the table's enumeration. Sequence decides
        /// how a zero or negative count is handled.
        /// </summary>
        public static IEnumerable<T> Take<T>
            (this TypedTableBase<T> table, int count) where T : DataRow {
            return Sequence.Take((IEnumerable<T>)table, count);
        }

        /// <summary>
        /// Yields rows from the start for as long as the predicate holds, and stops at the first
        /// row for which it fails.
        /// </summary>
        public static IEnumerable<T> TakeWhile<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.TakeWhile((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Index-aware form of TakeWhile; the predicate receives each row's position as well as the
        /// row.
        /// </summary>
        public static IEnumerable<T> TakeWhile<T>
            (this TypedTableBase<T> table, Func<T, int, bool> predicate) where T : DataRow {
            return Sequence.TakeWhile((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Skips the first count rows of the table's enumeration and yields the rest.
        /// </summary>
        public static IEnumerable<T> Skip<T>
            (this TypedTableBase<T> table, int count) where T : DataRow {
            return Sequence.Skip((IEnumerable<T>)table, count);
        }

        /// <summary>
        /// Skips rows while the predicate holds, then yields every remaining row, including later
        /// ones that would match the predicate again.
        /// </summary>
        public static IEnumerable<T> SkipWhile<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.SkipWhile((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Index-aware form of SkipWhile.
        /// </summary>
        public static IEnumerable<T> SkipWhile<T>
            (this TypedTableBase<T> table, Func<T, int, bool> predicate) where T : DataRow {
            return Sequence.SkipWhile((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Sorts rows by a key using the default comparison for K. Returning
        /// OrderedSequence&lt;T&gt; lets Sequence's secondary-ordering operators be chained onto
        /// the result.
        /// </summary>
        public static OrderedSequence<T> OrderBy<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector) where T : DataRow {
            return Sequence.OrderBy((IEnumerable<T>)table, keySelector);
        }

        /// <summary>
        /// Sorts by key with the given comparer in place of the default comparison for K.
        /// </summary>
        public static OrderedSequence<T> OrderBy<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector, IComparer<K> comparer) where T : DataRow {
            return Sequence.OrderBy((IEnumerable<T>)table, keySelector, comparer);
        }

        /// <summary>
        /// Descending sort by key, using the default comparison for K.
        /// </summary>
        public static OrderedSequence<T> OrderByDescending<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector) where T : DataRow {
            return Sequence.OrderByDescending((IEnumerable<T>)table, keySelector);
        }

        /// <summary>
        /// Descending sort by key with the given comparer.
        /// </summary>
        public static OrderedSequence<T> OrderByDescending<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector, IComparer<K> comparer) where T : DataRow {
            return Sequence.OrderByDescending((IEnumerable<T>)table, keySelector, comparer);
        }

        /// <summary>
        /// Groups whole rows by key, using the default equality for K; each group holds rows of
        /// type T.
        /// </summary>
        public static IEnumerable<IGrouping<K, T>> GroupBy<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector) where T : DataRow {
            return Sequence.GroupBy((IEnumerable<T>)table, keySelector);
        }

        /// <summary>
        /// Groups rows by key, using the given equality comparer to decide which keys count as the
        /// same group.
        /// </summary>
        public static IEnumerable<IGrouping<K, T>> GroupBy<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector, IEqualityComparer<K> comparer) where T : DataRow {
            return Sequence.GroupBy((IEnumerable<T>)table, keySelector, comparer);
        }

        /// <summary>
        /// Groups by key and stores the projected value E in each group instead of the row itself.
        /// </summary>
        public static IEnumerable<IGrouping<K, E>> GroupBy<T, K, E>
            (this TypedTableBase<T> table,
             Func<T, K> keySelector, Func<T, E> elementSelector) where T : DataRow {
            return Sequence.GroupBy((IEnumerable<T>)table, keySelector, elementSelector);
        }

        /// <summary>
        /// Groups projected values by key under the given key comparer.
        /// </summary>
        public static IEnumerable<IGrouping<K, E>> GroupBy<T, K, E>
            (this TypedTableBase<T> table,
             Func<T, K> keySelector, Func<T, E> elementSelector,
             IEqualityComparer<K> comparer) where T : DataRow {
            return Sequence.GroupBy((IEnumerable<T>)table, keySelector, elementSelector, comparer);
        }

        /// <summary>
        /// Appends a sequence after the table's rows, keeping the order of both inputs.
        /// </summary>
        public static IEnumerable<T> Concat<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return Sequence.Concat((IEnumerable<T>)first, second);
        }

        /// <summary>
        /// Table-with-table Concat. It casts only the first argument and calls the unqualified
        /// Concat, which therefore binds to the IEnumerable&lt;T&gt;-with-table overload just
        /// below, not to this one.
        /// </summary>
        public static IEnumerable<T> Concat<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            // For example, Concat(tableA, tableB) arrives here and calls Concat(IEnumerable<T>,
            // TypedTableBase<T>). That overload casts tableB and calls Sequence.Concat. If the
            // cast on first were removed, this call would pick this same overload again and
            // recurse without end.
            return Concat((IEnumerable<T>)first, second);
        }

        /// <summary>
        /// Sequence-with-table Concat; this is also the target of the table-with-table overload
        /// above.
        /// </summary>
        public static IEnumerable<T> Concat<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.Concat(first, (IEnumerable<T>)second);
        }

        /// <summary>
        /// Removes duplicates using Sequence.Distinct, which compares elements with the default
        /// equality of T.
        /// </summary>
        public static IEnumerable<T> Distinct<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.Distinct((IEnumerable<T>)table);
        }

        /// <summary>
        /// Row-level distinct; it hands the table uncast to SetOperators.DistinctRows instead of
        /// going through Sequence.Distinct.
        /// </summary>
        public static IEnumerable<T> DistinctRows<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return SetOperators.DistinctRows(table);
        }
            
        /// <summary>
        /// Set union through Sequence.Union, using the default equality of T to recognise rows
        /// found in both inputs.
        /// </summary>
        public static IEnumerable<T> Union<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return Sequence.Union((IEnumerable<T>)first, second);
        }

        public static IEnumerable<T> Union<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.Union((IEnumerable<T>)first, (IEnumerable<T>)second);
        }

        public static IEnumerable<T> Union<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.Union(first, (IEnumerable<T>)second);
        }

        /// <summary>
        /// Row-level union through SetOperators.UnionRows. All three UnionRows overloads pass their
        /// arguments uncast, so SetOperators must accept either a typed table or a sequence on each
        /// side.
        /// </summary>
        public static IEnumerable<T> UnionRows<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return SetOperators.UnionRows(first, second);
        }

        public static IEnumerable<T> UnionRows<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.UnionRows(first, second);
        }

        public static IEnumerable<T> UnionRows<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.UnionRows(first, second);
        }

        /// <summary>
        /// Set intersection through Sequence.Intersect, using the default equality of T.
        /// </summary>
        public static IEnumerable<T> Intersect<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return Sequence.Intersect((IEnumerable<T>)first, second);
        }

        public static IEnumerable<T> Intersect<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.Intersect((IEnumerable<T>)first, (IEnumerable<T>)second);
        }

        public static IEnumerable<T> Intersect<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.Intersect(first, (IEnumerable<T>)second);
        }

        /// <summary>
        /// Row-level intersection through SetOperators.IntersectRows. The arguments are passed
        /// uncast, as in the other Rows operators.
        /// </summary>
        public static IEnumerable<T> IntersectRows<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return SetOperators.IntersectRows(first, second);
        }

        public static IEnumerable<T> IntersectRows<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.IntersectRows(first, second);
        }

        public static IEnumerable<T> IntersectRows<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.IntersectRows(first, second);
        }

        /// <summary>
        /// Set difference through Sequence.Except: rows of the first input that do not appear in
        /// the second, by the default equality of T.
        /// </summary>
        public static IEnumerable<T> Except<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return Sequence.Except((IEnumerable<T>)first, second);
        }

        public static IEnumerable<T> Except<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.Except((IEnumerable<T>)first, (IEnumerable<T>)second);
        }

        public static IEnumerable<T> Except<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.Except(first, (IEnumerable<T>)second);
        }

        /// <summary>
        /// Row-level difference through SetOperators.ExceptRows, with the arguments uncast.
        /// </summary>
        public static IEnumerable<T> ExceptRows<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return SetOperators.ExceptRows(first, second);
        }

        public static IEnumerable<T> ExceptRows<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.ExceptRows(first, second);
        }

        public static IEnumerable<T> ExceptRows<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.ExceptRows(first, second);
        }

        /// <summary>
        /// Yields the table's rows in reverse enumeration order.
        /// </summary>
        public static IEnumerable<T> Reverse<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.Reverse((IEnumerable<T>)table);
        }

        /// <summary>
        /// Compares two inputs element by element in order through Sequence.EqualAll, using the
        /// default equality of T.
        /// </summary>
        public static bool EqualAll<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return Sequence.EqualAll((IEnumerable<T>)first, second);
        }

        public static bool EqualAll<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.EqualAll((IEnumerable<T>)first, (IEnumerable<T>)second);
        }

        public static bool EqualAll<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return Sequence.EqualAll(first, (IEnumerable<T>)second);
        }

        /// <summary>
        /// Row-level equality test through SetOperators.EqualAllRows instead of Sequence.EqualAll.
        /// </summary>
        public static bool EqualAllRows<T>
            (this TypedTableBase<T> first, IEnumerable<T> second) where T : DataRow {
            return SetOperators.EqualAllRows(first, second);
        }

        public static bool EqualAllRows<T>
            (this TypedTableBase<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.EqualAllRows(first, second);
        }

        public static bool EqualAllRows<T>
            (this IEnumerable<T> first, TypedTableBase<T> second) where T : DataRow {
            return SetOperators.EqualAllRows(first, second);
        }

        /// <summary>
        /// Returns the first row in the table's enumeration order. Sequence decides the behaviour
        /// when the table has no rows.
        /// </summary>
        public static T First<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.First((IEnumerable<T>)table);
        }

        public static T First<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.First((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Returns the only row; Sequence decides what happens when there are no rows or more than
        /// one.
        /// </summary>
        public static T Single<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.Single((IEnumerable<T>)table);
        }

        public static T Single<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.Single((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Returns the row at a position in enumeration order; Sequence handles an out-of-range
        /// index.
        /// </summary>
        public static T ElementAt<T>
            (this TypedTableBase<T> table, int index) where T : DataRow {
            return Sequence.ElementAt((IEnumerable<T>)table, index);
        }

        /// <summary>
        /// Reports whether the table yields at least one row.
        /// </summary>
        public static bool Any<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.Any((IEnumerable<T>)table);
        }

        public static bool Any<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.Any((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Reports whether every row satisfies the predicate, evaluated by Sequence.All.
        /// </summary>
        public static bool All<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.All((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Count without a predicate does not enumerate. It reads the size of the row collection,
        /// so it takes constant time however many rows there are.
        /// </summary>
        public static int Count<T>
            (this TypedTableBase<T> table) where T : DataRow {
            // This uses Rows.Count, while LongCount and the predicate form of Count go through
            // Sequence and enumerate the table.
            return table.Rows.Count;
        }

        /// <summary>
        /// Counts the rows for which the predicate returns true; every row is visited.
        /// </summary>
        public static int Count<T>
            (this TypedTableBase<T> table, Func<T, bool> expr) where T : DataRow {
            return Sequence.Count((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// Count with a long result, obtained through Sequence.LongCount by enumerating the table.
        /// </summary>
        public static long LongCount<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.LongCount((IEnumerable<T>)table);
        }

        public static long LongCount<T>
            (this TypedTableBase<T> table, Func<T, bool> expr) where T : DataRow {
            return Sequence.LongCount((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// Smallest value of the projected expression, using Sequence's comparison for V.
        /// </summary>
        public static V Min<T, V>
            (this TypedTableBase<T> table, Func<T, V> expr) where T : DataRow {
            return Sequence.Min((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// Largest value of the projected expression, using Sequence's comparison for V.
        /// </summary>
        public static V Max<T, V>
            (this TypedTableBase<T> table, Func<T, V> expr) where T : DataRow {
            return Sequence.Max((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// Sums an int projection of each row. One overload exists for each numeric type and its
        /// nullable form, so the C# compiler picks by the selector's return type.
        /// </summary>
        public static int Sum<T>
            (this TypedTableBase<T> table, Func<T, int> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// Nullable sum. Null handling for the projected values belongs to Sequence.Sum.
        /// </summary>
        public static int? Sum<T>
            (this TypedTableBase<T> table, Func<T, int?> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        public static long Sum<T>
            (this TypedTableBase<T> table, Func<T, long> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        public static long? Sum<T>
            (this TypedTableBase<T> table, Func<T, long?> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        public static double Sum<T>
            (this TypedTableBase<T> table, Func<T, double> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        public static double? Sum<T>
            (this TypedTableBase<T> table, Func<T, double?> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        public static decimal Sum<T>
            (this TypedTableBase<T> table, Func<T, decimal> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        public static decimal? Sum<T>
            (this TypedTableBase<T> table, Func<T, decimal?> expr) where T : DataRow {
            return Sequence.Sum((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// Mean of an int projection, returned as double. Each numeric overload passes through
        /// unchanged, and Sequence decides the result for an empty table.
        /// </summary>
        public static double Average<T>
            (this TypedTableBase<T> table, Func<T, int> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        public static double? Average<T>
            (this TypedTableBase<T> table, Func<T, int?> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        public static double Average<T>
            (this TypedTableBase<T> table, Func<T, long> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        public static double? Average<T>
            (this TypedTableBase<T> table, Func<T, long?> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        public static double Average<T>
            (this TypedTableBase<T> table, Func<T, double> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        public static double? Average<T>
            (this TypedTableBase<T> table, Func<T, double?> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// The decimal average keeps a decimal result instead of widening to double.
        /// </summary>
        public static decimal Average<T>
            (this TypedTableBase<T> table, Func<T, decimal> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        public static decimal? Average<T>
            (this TypedTableBase<T> table, Func<T, decimal?> expr) where T : DataRow {
            return Sequence.Average((IEnumerable<T>)table, expr);
        }

        /// <summary>
        /// Folds the rows into one value: it starts from seed and applies func to the running value
        /// and each row in enumeration order.
        /// </summary>
        public static U Aggregate<T, U>
            (this TypedTableBase<T> table, U seed, Func<U, T, U> func) where T : DataRow {
            return Sequence.Aggregate((IEnumerable<T>)table, seed, func);
        }

        /// <summary>
        /// Returns the table with static type IEnumerable&lt;T&gt;. Operators chained after it then
        /// bind to Sequence instead of to the overloads in this class.
        /// </summary>
        public static IEnumerable<T> ToSequence<T>
            (this TypedTableBase<T> table) where T : DataRow {
            // This is an implicit conversion; the caller gets the table object itself, not a new
            // collection.
            return table;
        }
        
        /// <summary>
        /// Materialises the rows into a new array in enumeration order.
        /// </summary>
        public static T[] ToArray<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.ToArray((IEnumerable<T>)table);
        }

        /// <summary>
        /// Materialises the rows into a new List&lt;T&gt; in enumeration order.
        /// </summary>
        public static List<T> ToList<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.ToList((IEnumerable<T>)table);
        }

        /// <summary>
        /// Builds a dictionary keyed by the selector, with the rows as values.
        /// Sequence.ToDictionary determines what happens when two rows produce the same key.
        /// </summary>
        public static Dictionary<K, T> ToDictionary<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector) where T : DataRow {
            return Sequence.ToDictionary((IEnumerable<T>)table, keySelector);
        }

        /// <summary>
        /// Builds a dictionary whose values are projections of the rows rather than the rows
        /// themselves.
        /// </summary>
        public static Dictionary<K, E> ToDictionary<T, K, E>
            (this TypedTableBase<T> table, Func<T, K> keySelector, Func<T, E> elementSelector) where T : DataRow {
            return Sequence.ToDictionary((IEnumerable<T>)table, keySelector, elementSelector);
        }

        /// <summary>
        /// Builds a row dictionary using the given comparer for key equality.
        /// </summary>
        public static Dictionary<K, T> ToDictionary<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector, IEqualityComparer<K> comparer) where T : DataRow {
            return Sequence.ToDictionary((IEnumerable<T>)table, keySelector, comparer);
        }

        public static Dictionary<K, E> ToDictionary<T, K, E>
            (this TypedTableBase<T> table, Func<T, K> keySelector, Func<T, E> elementSelector, IEqualityComparer<K> comparer) where T : DataRow {
			return Sequence.ToDictionary((IEnumerable<T>)table, keySelector, elementSelector, comparer);
		}

        /// <summary>
        /// Builds a lookup that maps each key to all rows sharing it, so several rows per key are
        /// allowed.
        /// </summary>
        public static Lookup<K, T> ToLookup<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector) where T : DataRow {
            return Sequence.ToLookup((IEnumerable<T>)table, keySelector);
        }

        public static Lookup<K, T> ToLookup<T, K>
            (this TypedTableBase<T> table, Func<T, K> keySelector, IEqualityComparer<K> comparer) where T : DataRow {
            return Sequence.ToLookup((IEnumerable<T>)table, keySelector, comparer);
        }

        /// <summary>
        /// Lookup whose entries are projected values instead of rows.
        /// </summary>
        public static Lookup<K, E> ToLookup<T, K, E>
            (this TypedTableBase<T> table, Func<T, K> keySelector, Func<T, E> elementSelector) where T : DataRow {
            return Sequence.ToLookup((IEnumerable<T>)table, keySelector, elementSelector);
        }

        public static Lookup<K, E> ToLookup<T, K, E>
            (this TypedTableBase<T> table, Func<T, K> keySelector, Func<T, E> elementSelector, IEqualityComparer<K> comparer) where T : DataRow {
            return Sequence.ToLookup((IEnumerable<T>)table, keySelector, elementSelector, comparer);
        }

        /// <summary>
        /// Every element of a TypedTableBase&lt;T&gt; is already a T, so OfType&lt;T&gt; has
        /// nothing to filter and returns the table as a sequence.
        /// </summary>
        public static IEnumerable<T> OfType<T>
            (this TypedTableBase<T> table) where T : DataRow {
            // Same implicit conversion as ToSequence: no Sequence call and no type test on each
            // row.
            return table;
        }

        /// <summary>
        /// Membership test through Sequence.Contains, which compares item with each row using the
        /// default equality of T.
        /// </summary>
        public static bool Contains<T>
            (this TypedTableBase<T> table, T item) where T : DataRow {
            return Sequence.Contains((IEnumerable<T>)table, item);
        }

        /// <summary>
        /// Yields the table's rows, or a single defaultValue if the table yields none.
        /// </summary>
        public static IEnumerable<T> DefaultIfEmpty<T>
            (this TypedTableBase<T> table, T defaultValue) where T : DataRow {
            return Sequence.DefaultIfEmpty((IEnumerable<T>)table, defaultValue);
        }

        /// <summary>
        /// With no value given, the single fallback element is default(T), which is null for a
        /// DataRow type.
        /// </summary>
        public static IEnumerable<T> DefaultIfEmpty<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.DefaultIfEmpty((IEnumerable<T>)table);
        }

        /// <summary>
        /// First row, or default(T) (null) when there is none.
        /// </summary>
        public static T FirstOrDefault<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.FirstOrDefault((IEnumerable<T>)table);
        }

        public static T FirstOrDefault<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.FirstOrDefault((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// The only row, or default(T) when the table is empty; Sequence decides the outcome when
        /// there are several rows.
        /// </summary>
        public static T SingleOrDefault<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.SingleOrDefault((IEnumerable<T>)table);
        }

        public static T SingleOrDefault<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.SingleOrDefault((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Casts to the non-generic IEnumerable so the call binds to Sequence.Cast, which converts
        /// each element to T one at a time.
        /// </summary>
        public static IEnumerable<T> Cast<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.Cast<T>((System.Collections.IEnumerable)table);
        }

        /// <summary>
        /// Last row in enumeration order. The return type is DataRow, so callers that need the
        /// typed row cast the result back to T.
        /// </summary>
        public static DataRow Last<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.Last((IEnumerable<T>)table);
        }

        /// <summary>
        /// Last row that matches the predicate, also returned as DataRow.
        /// </summary>
        public static DataRow Last<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.Last((IEnumerable<T>)table, predicate);
        }

        /// <summary>
        /// Last row, or null when the table is empty, returned with static type DataRow.
        /// </summary>
        public static DataRow LastOrDefault<T>
            (this TypedTableBase<T> table) where T : DataRow {
            return Sequence.LastOrDefault((IEnumerable<T>)table);
        }

        /// <summary>
        /// Last matching row, or null when none matches, returned as DataRow.
        /// </summary>
        public static DataRow LastOrDefault<T>
            (this TypedTableBase<T> table, Func<T, bool> predicate) where T : DataRow {
            return Sequence.LastOrDefault((IEnumerable<T>)table, predicate);
        }

        #endregion

    }
}
