/*
 * Checks Field and SetField on a fresh Id/Name table from NewTable: reading by name, column and
 * ordinal, reading row versions, handling DBNull and writing null.
 */
using System;
using System.Data;
using Xunit;

public class DataRowExtensionsTests
{
    private static DataTable NewTable()
    {
        var table = new DataTable();
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("Name", typeof(string));
        return table;
    }

    [Fact]
    public void FieldReadsByNameColumnAndOrdinal()
    {
        DataTable table = NewTable();
        DataRow row = table.Rows.Add(1, "a");
        Assert.Equal(1, row.Field<int>("Id"));
        Assert.Equal("a", row.Field<string>(table.Columns["Name"]));
        Assert.Equal(1, row.Field<int?>(0));
    }

    [Fact]
    public void FieldReadsTheVersionAskedForAndThrowsForOneTheRowLacks()
    {
        DataTable table = NewTable();
        DataRow row = table.Rows.Add(1, "a");
        // An added row has no Original version until AcceptChanges, so this read throws.
        Assert.Throws<VersionNotFoundException>(() => row.Field<int>(0, DataRowVersion.Original));
        row.AcceptChanges();
        // Original keeps 1 from AcceptChanges while Current becomes 2.
        row["Id"] = 2;
        Assert.Equal(1, row.Field<int>(0, DataRowVersion.Original));
        Assert.Equal(1, row.Field<int>("Id", DataRowVersion.Original));
        Assert.Equal(2, row.Field<int>(table.Columns[0], DataRowVersion.Current));
    }

    [Fact]
    public void FieldGivesNullForDBNullOrThrowsInvalidCastForAValueType()
    {
        DataTable table = NewTable();
        DataRow row = table.Rows.Add(DBNull.Value, DBNull.Value);
        Assert.Null(row.Field<string>("Name"));
        Assert.Null(row.Field<int?>("Id"));
        // int cannot hold DBNull, so only the nullable and reference reads give null.
        Assert.Throws<InvalidCastException>(() => row.Field<int>("Id"));
    }

    [Fact]
    public void SetFieldStoresValuesAndNullAsDBNull()
    {
        DataTable table = NewTable();
        DataRow row = table.Rows.Add(1, "a");
        row.SetField(table.Columns["Id"], 5);
        Assert.Equal(5, row["Id"]);
        // Null is expected to be stored as DBNull.Value in both the int and the string column.
        row.SetField<int?>(0, null);
        row.SetField<string>("Name", null);
        Assert.Equal(DBNull.Value, row["Id"]);
        Assert.Equal(DBNull.Value, row["Name"]);
    }
}
