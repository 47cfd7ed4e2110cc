/*
 * Main fills an untyped table holding a DBNull age and a duplicate row, reads and rewrites a field
 * with Field and SetField, and prints the names DistinctRows keeps. It then copies anonymous
 * objects into a table with ToDataTable. Last, it queries a typed CityTable through CityRow
 * properties, which works because CityTable's two overrides make each of its rows a CityRow.
 */
using System;
using System.Data;
using System.Linq;

// A typed table and its row, as a typed DataSet would generate them.
public class CityTable : TypedTableBase<CityRow>
{
    public CityTable()
    {
        Columns.Add("Name", typeof(string));
        Columns.Add("Population", typeof(int));
    }

    protected override Type GetRowType() { return typeof(CityRow); }

    protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CityRow(builder); }
}

public class CityRow : DataRow
{
    internal CityRow(DataRowBuilder builder) : base(builder) { }

    /// <summary>
    /// A DBNull name would throw InvalidCastException on this cast.
    /// </summary>
    public string Name { get { return (string)this["Name"]; } }

    public int Population { get { return (int)this["Population"]; } }
}

public static class Program
{
    public static void Main()
    {
        var table = new DataTable();
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Age", typeof(int));
        table.Rows.Add("ann", 31);
        table.Rows.Add("bob", DBNull.Value);
        // Same values as the first row, so once bob's age is 40, DistinctRows prints ann, bob.
        table.Rows.Add("ann", 31);

        DataRow bob = table.Rows[1];
        Console.WriteLine("Field<int?>(\"Age\") of bob: " + (bob.Field<int?>("Age")?.ToString() ?? "null"));
        bob.SetField("Age", 40);
        Console.WriteLine("after SetField(\"Age\", 40): " + bob.Field<int>("Age"));

        var distinct = table.Rows.Cast<DataRow>().DistinctRows();
        Console.WriteLine("DistinctRows: " + string.Join(", ", distinct.Select(row => row.Field<string>("Name"))));

        DataTable people = new[] { new { Name = "cy", Age = 25 }, new { Name = "dee", Age = 52 } }.ToDataTable();
        Console.WriteLine("ToDataTable: " + string.Join(", ", people.Rows.Cast<DataRow>().Select(row => string.Join("/", row.ItemArray))));

        var cities = new CityTable();
        cities.Rows.Add("Oslo", 700000);
        cities.Rows.Add("Bergen", 290000);
        cities.Rows.Add("Lima", 10000000);
        // Oslo and Lima pass the filter; ordered by name this prints Lima, Oslo.
        var large = cities.Where(city => city.Population > 500000).OrderBy(city => city.Name).Select(city => city.Name);
        Console.WriteLine("typed query, large cities by name: " + string.Join(", ", large));
    }
}
