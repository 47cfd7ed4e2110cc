/*
 * Tests the DataTable and row-sequence helpers: ToQueryable, the value-based set operators and
 * their schema checks, ToDataTable and LoadSequence. NewTable builds an Id/Name table from object
 * arrays, and RowsOf exposes its rows as DataRows. Names reduces rows to sorted Id-plus-Name
 * strings, so assertions do not depend on row order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;

public class DataTableExtensionsTests
{
    private static DataTable NewTable(params object[][] rows)
    {
        var table = new DataTable();
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("Name", typeof(string));
        foreach (object[] row in rows)
            table.Rows.Add(row);
        return table;
    }

    private static IEnumerable<DataRow> RowsOf(DataTable table)
    {
        return table.Rows.Cast<DataRow>();
    }

    private static string[] Names(IEnumerable<DataRow> rows)
    {
        // Rows (2,b) and (1,a) give 2b and 1a, sorted to 1a, 2b.
        return rows.Select(row => row.Field<int>("Id") + row.Field<string>("Name")).OrderBy(name => name).ToArray();
    }

    [Fact]
    public void ToQueryableQueriesTheLiveRowsThroughQueryable()
    {
        DataTable table = NewTable(new object[] { 1, "a" }, new object[] { 2, "b" });
        IQueryable<int> ids = table.ToQueryable().Where(row => row.Field<int>("Id") > 1).Select(row => row.Field<int>("Id"));
        // Added after the query is built but before ToArray, so the expected 2, 3 shows the query
        // reads the table when enumerated.
        table.Rows.Add(3, "c");
        Assert.Equal(new[] { 2, 3 }, ids.ToArray());
    }

    [Fact]
    public void SetOperationsCompareRowsByValueAcrossTables()
    {
        DataTable first = NewTable(new object[] { 1, "a" }, new object[] { 1, "a" }, new object[] { 2, "b" });
        DataTable second = NewTable(new object[] { 2, "b" }, new object[] { 3, "c" });
        Assert.Equal(new[] { "1a", "2b" }, Names(RowsOf(first).DistinctRows()));
        Assert.Equal(new[] { "1a", "2b", "3c" }, Names(RowsOf(first).UnionRows(RowsOf(second))));
        Assert.Equal(new[] { "2b" }, Names(RowsOf(first).IntersectRows(RowsOf(second))));
        Assert.Equal(new[] { "1a" }, Names(RowsOf(first).ExceptRows(RowsOf(second))));
        // first.Skip(2) is only (2,b), the same values as second.Take(1); against all of second
        // the lengths differ, so both orders give false.
        Assert.True(RowsOf(first).Skip(2).EqualAllRows(RowsOf(second).Take(1)));
        Assert.False(RowsOf(first).Skip(2).EqualAllRows(RowsOf(second)));
        Assert.False(RowsOf(second).EqualAllRows(RowsOf(first).Skip(2)));
    }

    [Fact]
    public void SetOperationsCompareStringsUnderTheLocaleAndDBNull()
    {
        // The first two rows spell Å precomposed and as A plus a combining ring. The expected
        // result keeps only the first of them, merges the two DBNulls and keeps a and A apart.
        DataTable table = NewTable(new object[] { 1, "\u00C5" }, new object[] { 1, "A\u030A" }, new object[] { 1, "a" },
                                   new object[] { 1, DBNull.Value }, new object[] { 1, DBNull.Value }, new object[] { 1, "A" });
        DataRow[] distinct = RowsOf(table).DistinctRows().ToArray();
        Assert.Equal(new object[] { "\u00C5", "a", DBNull.Value, "A" }, distinct.Select(row => row["Name"]).ToArray());
    }

    [Fact]
    public void SetOperationsRefuseIncompatibleSchemas()
    {
        DataTable table = NewTable(new object[] { 1, "a" });
        var reordered = new DataTable();
        reordered.Columns.Add("Name", typeof(string));
        reordered.Columns.Add("Id", typeof(int));
        reordered.Rows.Add("a", 1);
        DataTable otherLocale = NewTable(new object[] { 1, "a" });
        // Same columns and values, differing only in locale.
        otherLocale.Locale = new CultureInfo("tr-TR");
        DataTable wider = NewTable(new object[] { 1, "a" });
        wider.Columns.Add("Extra", typeof(int));

        // ToArray enumerates the result, so checks made while rows are read still run inside
        // Assert.Throws.
        Assert.Throws<ArgumentException>(() => RowsOf(table).UnionRows(RowsOf(reordered)).ToArray());
        Assert.Throws<ArgumentException>(() => RowsOf(table).IntersectRows(RowsOf(otherLocale)).ToArray());
        // Concat puts rows of two schemas in one sequence, which DistinctRows is expected to
        // refuse.
        Assert.Throws<ArgumentException>(() => RowsOf(table).Concat(RowsOf(wider)).DistinctRows().ToArray());
        Assert.Throws<ArgumentException>(() => RowsOf(table).EqualAllRows(RowsOf(wider)));
    }

    private class Item
    {
        public int Id { get; set; }
        public int? Score { get; set; }
        public string Name;
        /// <summary>
        /// An indexer, which MapColumns skips; Name is a field, so it still gets a column.
        /// </summary>
        public string this[int index] { get { return Name; } }
    }

    [Fact]
    public void ToDataTableMakesAColumnForEachPublicPropertyAndField()
    {
        DataTable table = new List<Item> { new Item { Id = 1, Score = 7, Name = "a" }, new Item { Id = 2, Name = "b" } }.ToDataTable();
        // Score is int? but its column is Int32, since MapColumn unwraps Nullable. Properties are
        // expected before fields, so Name comes last.
        Assert.Equal(new[] { "Id:Int32", "Score:Int32", "Name:String" },
                     table.Columns.Cast<DataColumn>().Select(column => column.ColumnName + ":" + column.DataType.Name).ToArray());
        Assert.Equal(new object[] { 1, 7, "a" }, table.Rows[0].ItemArray);
        // Score was never set, so it is null and stored as DBNull.
        Assert.Equal(new object[] { 2, DBNull.Value, "b" }, table.Rows[1].ItemArray);
        Assert.Equal(DataRowState.Unchanged, table.Rows[1].RowState);
    }

    [Fact]
    public void ToDataTableOfPrimitivesFillsAValueColumn()
    {
        DataTable table = new[] { 4, 5 }.ToDataTable();
        Assert.Equal("Value", table.Columns.Cast<DataColumn>().Single().ColumnName);
        Assert.Equal(typeof(int), table.Columns[0].DataType);
        Assert.Equal(new[] { 4, 5 }, table.Rows.Cast<DataRow>().Select(row => row.Field<int>("Value")).ToArray());
    }

    private static IEnumerable<DataRow> Unread()
    {
        throw new InvalidOperationException("The source was read.");
#pragma warning disable CS0162
        // The unreachable yield break makes this an iterator, so the throw waits for the first
        // MoveNext. Reading the source would then fail with InvalidOperationException instead of
        // the expected NotSupportedException.
        yield break;
#pragma warning restore CS0162
    }

    [Fact]
    public void ToDataTableRefusesDataRowsBeforeReadingThem()
    {
        Assert.Throws<NotSupportedException>(() => Unread().ToDataTable());
    }

    [Fact]
    public void LoadSequenceWithAnOptionUpdatesRowsByPrimaryKey()
    {
        DataTable table = NewTable(new object[] { 1, "a" });
        table.PrimaryKey = new[] { table.Columns["Id"] };
        table.AcceptChanges();
        // With Id as primary key, Upsert is expected to update row 1 to z as Modified and add row
        // 2 as Added.
        table.LoadSequence(new[] { new { Id = 1, Name = "z" }, new { Id = 2, Name = "b" } }, LoadOption.Upsert);
        Assert.Equal(2, table.Rows.Count);
        Assert.Equal("z", table.Rows.Find(1)["Name"]);
        Assert.Equal(DataRowState.Modified, table.Rows.Find(1).RowState);
        Assert.Equal(DataRowState.Added, table.Rows.Find(2).RowState);
    }

    [Fact]
    public void LoadSequenceWithoutAnOptionAddsUnchangedRowsAndMissingColumns()
    {
        DataTable table = NewTable();
        table.Columns["Name"].DefaultValue = "nameless";
        table.Columns.Add("Kind", typeof(string)).DefaultValue = "plain";
        // Score is new, so its column is added at ordinal 3. Id is not mapped and has no default,
        // giving DBNull. Name is mapped but null, so it gets DBNull rather than its nameless
        // default. Kind is unmapped and takes plain.
        table.LoadSequence(new[] { new { Name = (string)null, Score = 3 } });
        DataRow row = table.Rows.Cast<DataRow>().Single();
        Assert.Equal(new object[] { DBNull.Value, DBNull.Value, "plain", 3 }, row.ItemArray);
        Assert.Equal(DataRowState.Unchanged, row.RowState);
    }

    [Fact]
    public void LoadSequenceCopiesDataRowsOfAnotherTable()
    {
        DataTable source = NewTable(new object[] { 1, "a" }, new object[] { 2, "b" });
        DataTable target = NewTable();
        // DataRows are loaded by their ItemArray, whose order matches the target's Id/Name
        // columns.
        target.LoadSequence(RowsOf(source));
        Assert.Equal(new[] { "1a", "2b" }, Names(RowsOf(target)));
    }
}
