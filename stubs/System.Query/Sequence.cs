// Stand-in for the System.Query query library, which no registry serves. It holds only the members
// that System.Data.Extensions calls, and each hands on to System.Linq (System.Core), which does the work.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace System.Query
{
    public static class Sequence
    {
        public static IEnumerable<T> Cast<T>(this IEnumerable source) { return Enumerable.Cast<T>(source); }

        public static IQueryable<T> ToQueryable<T>(this IEnumerable<T> source) { return new QueryableSequence<T>(Queryable.AsQueryable(source)); }

        /// <summary>
        /// Unlike the public Sequence, whose query operators are extension methods, this Where and
        /// every operator after it lack this, so here only Cast and ToQueryable extend a sequence
        /// and the rest work only as static calls.
        /// </summary>
        public static IEnumerable<T> Where<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.Where(source, predicate); }

        public static IEnumerable<T> Where<T>(IEnumerable<T> source, Func<T, int, bool> predicate) { return Enumerable.Where(source, predicate); }

        public static IEnumerable<S> Select<T, S>(IEnumerable<T> source, Func<T, S> selector) { return Enumerable.Select(source, selector); }

        public static IEnumerable<S> Select<T, S>(IEnumerable<T> source, Func<T, int, S> selector) { return Enumerable.Select(source, selector); }

        public static IEnumerable<S> SelectMany<T, S>(IEnumerable<T> source, Func<T, IEnumerable<S>> selector) { return Enumerable.SelectMany(source, selector); }

        public static IEnumerable<S> SelectMany<T, S>(IEnumerable<T> source, Func<T, int, IEnumerable<S>> selector) { return Enumerable.SelectMany(source, selector); }

        public static IEnumerable<V> Join<T, U, K, V>(IEnumerable<T> outer, IEnumerable<U> inner, Func<T, K> outerKeySelector, Func<U, K> innerKeySelector, Func<T, U, V> resultSelector)
        {
            return Enumerable.Join(outer, inner, outerKeySelector, innerKeySelector, resultSelector);
        }

        public static IEnumerable<V> GroupJoin<T, U, K, V>(IEnumerable<T> outer, IEnumerable<U> inner, Func<T, K> outerKeySelector, Func<U, K> innerKeySelector, Func<T, IEnumerable<U>, V> resultSelector)
        {
            return Enumerable.GroupJoin(outer, inner, outerKeySelector, innerKeySelector, resultSelector);
        }

        public static IEnumerable<T> Take<T>(IEnumerable<T> source, int count) { return Enumerable.Take(source, count); }

        public static IEnumerable<T> TakeWhile<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.TakeWhile(source, predicate); }

        public static IEnumerable<T> TakeWhile<T>(IEnumerable<T> source, Func<T, int, bool> predicate) { return Enumerable.TakeWhile(source, predicate); }

        public static IEnumerable<T> Skip<T>(IEnumerable<T> source, int count) { return Enumerable.Skip(source, count); }

        public static IEnumerable<T> SkipWhile<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.SkipWhile(source, predicate); }

        public static IEnumerable<T> SkipWhile<T>(IEnumerable<T> source, Func<T, int, bool> predicate) { return Enumerable.SkipWhile(source, predicate); }

        public static OrderedSequence<T> OrderBy<T, K>(IEnumerable<T> source, Func<T, K> keySelector) { return new OrderedSequence<T>(Enumerable.OrderBy(source, keySelector)); }

        public static OrderedSequence<T> OrderBy<T, K>(IEnumerable<T> source, Func<T, K> keySelector, IComparer<K> comparer)
        {
            return new OrderedSequence<T>(Enumerable.OrderBy(source, keySelector, comparer));
        }

        public static OrderedSequence<T> OrderByDescending<T, K>(IEnumerable<T> source, Func<T, K> keySelector)
        {
            return new OrderedSequence<T>(Enumerable.OrderByDescending(source, keySelector));
        }

        public static OrderedSequence<T> OrderByDescending<T, K>(IEnumerable<T> source, Func<T, K> keySelector, IComparer<K> comparer)
        {
            return new OrderedSequence<T>(Enumerable.OrderByDescending(source, keySelector, comparer));
        }

        public static IEnumerable<IGrouping<K, T>> GroupBy<T, K>(IEnumerable<T> source, Func<T, K> keySelector)
        {
            return Enumerable.GroupBy(source, keySelector, (key, items) => (IGrouping<K, T>)new Grouping<K, T>(key, items));
        }

        public static IEnumerable<IGrouping<K, T>> GroupBy<T, K>(IEnumerable<T> source, Func<T, K> keySelector, IEqualityComparer<K> comparer)
        {
            return Enumerable.GroupBy(source, keySelector, (key, items) => (IGrouping<K, T>)new Grouping<K, T>(key, items), comparer);
        }

        public static IEnumerable<IGrouping<K, E>> GroupBy<T, K, E>(IEnumerable<T> source, Func<T, K> keySelector, Func<T, E> elementSelector)
        {
            return Enumerable.GroupBy(source, keySelector, elementSelector, (key, items) => (IGrouping<K, E>)new Grouping<K, E>(key, items));
        }

        public static IEnumerable<IGrouping<K, E>> GroupBy<T, K, E>(IEnumerable<T> source, Func<T, K> keySelector, Func<T, E> elementSelector, IEqualityComparer<K> comparer)
        {
            return Enumerable.GroupBy(source, keySelector, elementSelector, (key, items) => (IGrouping<K, E>)new Grouping<K, E>(key, items), comparer);
        }

        public static IEnumerable<T> Concat<T>(IEnumerable<T> first, IEnumerable<T> second) { return Enumerable.Concat(first, second); }

        public static IEnumerable<T> Distinct<T>(IEnumerable<T> source) { return Enumerable.Distinct(source); }

        public static IEnumerable<T> Union<T>(IEnumerable<T> first, IEnumerable<T> second) { return Enumerable.Union(first, second); }

        public static IEnumerable<T> Intersect<T>(IEnumerable<T> first, IEnumerable<T> second) { return Enumerable.Intersect(first, second); }

        public static IEnumerable<T> Except<T>(IEnumerable<T> first, IEnumerable<T> second) { return Enumerable.Except(first, second); }

        public static IEnumerable<T> Reverse<T>(IEnumerable<T> source) { return Enumerable.Reverse(source); }

        public static bool EqualAll<T>(IEnumerable<T> first, IEnumerable<T> second) { return Enumerable.SequenceEqual(first, second); }

        public static T First<T>(IEnumerable<T> source) { return Enumerable.First(source); }

        public static T First<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.First(source, predicate); }

        public static T FirstOrDefault<T>(IEnumerable<T> source) { return Enumerable.FirstOrDefault(source); }

        public static T FirstOrDefault<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.FirstOrDefault(source, predicate); }

        public static T Single<T>(IEnumerable<T> source) { return Enumerable.Single(source); }

        public static T Single<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.Single(source, predicate); }

        public static T SingleOrDefault<T>(IEnumerable<T> source) { return Enumerable.SingleOrDefault(source); }

        public static T SingleOrDefault<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.SingleOrDefault(source, predicate); }

        public static T Last<T>(IEnumerable<T> source) { return Enumerable.Last(source); }

        public static T Last<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.Last(source, predicate); }

        public static T LastOrDefault<T>(IEnumerable<T> source) { return Enumerable.LastOrDefault(source); }

        public static T LastOrDefault<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.LastOrDefault(source, predicate); }

        public static T ElementAt<T>(IEnumerable<T> source, int index) { return Enumerable.ElementAt(source, index); }

        public static IEnumerable<T> DefaultIfEmpty<T>(IEnumerable<T> source) { return Enumerable.DefaultIfEmpty(source); }

        public static IEnumerable<T> DefaultIfEmpty<T>(IEnumerable<T> source, T defaultValue) { return Enumerable.DefaultIfEmpty(source, defaultValue); }

        public static bool Any<T>(IEnumerable<T> source) { return Enumerable.Any(source); }

        public static bool Any<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.Any(source, predicate); }

        public static bool All<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.All(source, predicate); }

        public static bool Contains<T>(IEnumerable<T> source, T item) { return Enumerable.Contains(source, item); }

        public static int Count<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.Count(source, predicate); }

        public static long LongCount<T>(IEnumerable<T> source) { return Enumerable.LongCount(source); }

        public static long LongCount<T>(IEnumerable<T> source, Func<T, bool> predicate) { return Enumerable.LongCount(source, predicate); }

        public static V Min<T, V>(IEnumerable<T> source, Func<T, V> selector) { return Enumerable.Min(source, selector); }

        public static V Max<T, V>(IEnumerable<T> source, Func<T, V> selector) { return Enumerable.Max(source, selector); }

        public static int Sum<T>(IEnumerable<T> source, Func<T, int> selector) { return Enumerable.Sum(source, selector); }

        public static int? Sum<T>(IEnumerable<T> source, Func<T, int?> selector) { return Enumerable.Sum(source, selector); }

        public static long Sum<T>(IEnumerable<T> source, Func<T, long> selector) { return Enumerable.Sum(source, selector); }

        public static long? Sum<T>(IEnumerable<T> source, Func<T, long?> selector) { return Enumerable.Sum(source, selector); }

        public static double Sum<T>(IEnumerable<T> source, Func<T, double> selector) { return Enumerable.Sum(source, selector); }

        public static double? Sum<T>(IEnumerable<T> source, Func<T, double?> selector) { return Enumerable.Sum(source, selector); }

        public static decimal Sum<T>(IEnumerable<T> source, Func<T, decimal> selector) { return Enumerable.Sum(source, selector); }

        public static decimal? Sum<T>(IEnumerable<T> source, Func<T, decimal?> selector) { return Enumerable.Sum(source, selector); }

        public static double Average<T>(IEnumerable<T> source, Func<T, int> selector) { return Enumerable.Average(source, selector); }

        public static double? Average<T>(IEnumerable<T> source, Func<T, int?> selector) { return Enumerable.Average(source, selector); }

        public static double Average<T>(IEnumerable<T> source, Func<T, long> selector) { return Enumerable.Average(source, selector); }

        public static double? Average<T>(IEnumerable<T> source, Func<T, long?> selector) { return Enumerable.Average(source, selector); }

        public static double Average<T>(IEnumerable<T> source, Func<T, double> selector) { return Enumerable.Average(source, selector); }

        public static double? Average<T>(IEnumerable<T> source, Func<T, double?> selector) { return Enumerable.Average(source, selector); }

        public static decimal Average<T>(IEnumerable<T> source, Func<T, decimal> selector) { return Enumerable.Average(source, selector); }

        public static decimal? Average<T>(IEnumerable<T> source, Func<T, decimal?> selector) { return Enumerable.Average(source, selector); }

        public static U Aggregate<T, U>(IEnumerable<T> source, U seed, Func<U, T, U> func) { return Enumerable.Aggregate(source, seed, func); }

        public static T[] ToArray<T>(IEnumerable<T> source) { return Enumerable.ToArray(source); }

        public static List<T> ToList<T>(IEnumerable<T> source) { return Enumerable.ToList(source); }

        public static Dictionary<K, T> ToDictionary<T, K>(IEnumerable<T> source, Func<T, K> keySelector) { return Enumerable.ToDictionary(source, keySelector); }

        public static Dictionary<K, T> ToDictionary<T, K>(IEnumerable<T> source, Func<T, K> keySelector, IEqualityComparer<K> comparer)
        {
            return Enumerable.ToDictionary(source, keySelector, comparer);
        }

        public static Dictionary<K, E> ToDictionary<T, K, E>(IEnumerable<T> source, Func<T, K> keySelector, Func<T, E> elementSelector)
        {
            return Enumerable.ToDictionary(source, keySelector, elementSelector);
        }

        public static Dictionary<K, E> ToDictionary<T, K, E>(IEnumerable<T> source, Func<T, K> keySelector, Func<T, E> elementSelector, IEqualityComparer<K> comparer)
        {
            return Enumerable.ToDictionary(source, keySelector, elementSelector, comparer);
        }

        public static Lookup<K, T> ToLookup<T, K>(IEnumerable<T> source, Func<T, K> keySelector) { return new Lookup<K, T>(Enumerable.ToLookup(source, keySelector)); }

        public static Lookup<K, T> ToLookup<T, K>(IEnumerable<T> source, Func<T, K> keySelector, IEqualityComparer<K> comparer)
        {
            return new Lookup<K, T>(Enumerable.ToLookup(source, keySelector, comparer));
        }

        public static Lookup<K, E> ToLookup<T, K, E>(IEnumerable<T> source, Func<T, K> keySelector, Func<T, E> elementSelector)
        {
            return new Lookup<K, E>(Enumerable.ToLookup(source, keySelector, elementSelector));
        }

        public static Lookup<K, E> ToLookup<T, K, E>(IEnumerable<T> source, Func<T, K> keySelector, Func<T, E> elementSelector, IEqualityComparer<K> comparer)
        {
            return new Lookup<K, E>(Enumerable.ToLookup(source, keySelector, elementSelector, comparer));
        }

        private class Grouping<K, T> : IGrouping<K, T>
        {
            private readonly IEnumerable<T> items;

            public Grouping(K key, IEnumerable<T> items) { Key = key; this.items = items; }

            public K Key { get; private set; }

            public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        private class QueryableSequence<T> : IQueryable<T>
        {
            private readonly System.Linq.IQueryable<T> inner;

            public QueryableSequence(System.Linq.IQueryable<T> inner) { this.inner = inner; }

            public Type ElementType { get { return inner.ElementType; } }

            public Expression Expression { get { return inner.Expression; } }

            public IQueryProvider Provider { get { return inner.Provider; } }

            public IEnumerator<T> GetEnumerator() { return inner.GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }
    }

    /// <summary>A group of GroupBy's result: a key and the elements that share it.</summary>
    public interface IGrouping<K, T> : System.Linq.IGrouping<K, T>
    {
    }

    /// <summary>A sequence that System.Linq's Queryable operators query.</summary>
    public interface IQueryable<T> : System.Linq.IQueryable<T>
    {
    }

    /// <summary>The result of OrderBy and OrderByDescending, on which System.Linq's ThenBy chains.</summary>
    public class OrderedSequence<T> : IOrderedEnumerable<T>
    {
        private readonly IOrderedEnumerable<T> inner;

        internal OrderedSequence(IOrderedEnumerable<T> inner) { this.inner = inner; }

        public IOrderedEnumerable<T> CreateOrderedEnumerable<K>(Func<T, K> keySelector, IComparer<K> comparer, bool descending)
        {
            return inner.CreateOrderedEnumerable(keySelector, comparer, descending);
        }

        public IEnumerator<T> GetEnumerator() { return inner.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The result of ToLookup: the elements of a sequence grouped by key.</summary>
    public class Lookup<K, T> : ILookup<K, T>
    {
        private readonly ILookup<K, T> inner;

        internal Lookup(ILookup<K, T> inner) { this.inner = inner; }

        public int Count { get { return inner.Count; } }

        public IEnumerable<T> this[K key] { get { return inner[key]; } }

        public bool Contains(K key) { return inner.Contains(key); }

        public IEnumerator<System.Linq.IGrouping<K, T>> GetEnumerator() { return inner.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
