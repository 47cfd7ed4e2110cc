/*
 * Tests LINQ operators over PeopleTable, a typed table whose rows are PersonRow objects, plus the
 * value-based row operators and ToSequence. People fills a table with Ids counting from 1 in the
 * order of the names given. Ids joins the Ids of a row sequence with commas, which keeps the
 * assertions compact.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

// A typed table and its row, as a typed DataSet generates them for a caller.
public class PeopleTable : TypedTableBase<PersonRow>
{
    public PeopleTable()
    {
        TableName = "People";
        Columns.Add("Id", typeof(int));
        Columns.Add("Name", typeof(string));
    }

    public PersonRow AddPersonRow(int id, string name)
    {
        // NewRow builds the row through NewRowFromBuilder, so this cast holds; the row stays
        // detached until Rows.Add.
        var row = (PersonRow)NewRow();
        row.Id = id;
        row.Name = name;
        Rows.Add(row);
        return row;
    }

    protected override Type GetRowType() { return typeof(PersonRow); }

    protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PersonRow(builder); }
}

public class PersonRow : DataRow
{
    internal PersonRow(DataRowBuilder builder) : base(builder) { }

    public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }

    public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
}

public class TypedTableTests
{
    private static PeopleTable People(params string[] names)
    {
        var table = new PeopleTable();
        for (int i = 0; i < names.Length; i++)
            table.AddPersonRow(i + 1, names[i]);
        return table;
    }

    private static string Ids(IEnumerable<PersonRow> rows)
    {
        return string.Join(",", rows.Select(row => row.Id));
    }

    [Fact]
    public void TypedTableEnumeratesItsTypedRows()
    {
        PeopleTable people = People("ann", "bob");
        // Copying the table into a List<PersonRow> relies on the table enumerating typed rows.
        var rows = new List<PersonRow>(people);
        Assert.Equal(new[] { "ann", "bob" }, rows.Select(row => row.Name).ToArray());
    }

    [Fact]
    public void FilterProjectAndPartition()
    {
        PeopleTable people = People("ann", "bob", "cy", "dee");
        Assert.Equal("2,3", Ids(people.Where(row => row.Id > 1 && row.Id < 4)));
        // Indexes 0 and 2 are ann and cy, Ids 1 and 3.
        Assert.Equal("1,3", Ids(people.Where((row, index) => index % 2 == 0)));
        Assert.Equal(new[] { "ann0", "bob1" }, people.Select((row, index) => row.Name + index).Take(2).ToArray());
        // The names flatten to a,n,n,b,o,b,c,y,d,e,e; skipping six leaves c and y first.
        Assert.Equal(new[] { 'c', 'y' }, people.SelectMany(row => row.Name).Skip(6).Take(2).ToArray());
        // Stops at cy, the first name not three letters long, so dee is dropped too.
        Assert.Equal("1,2", Ids(people.TakeWhile(row => row.Name.Length == 3)));
        Assert.Equal("3,4", Ids(people.SkipWhile((row, index) => index < 2)));
        Assert.Equal("4,3,2,1", Ids(people.Reverse()));
    }

    [Fact]
    public void JoinAndGroupJoinMatchRowsByKey()
    {
        PeopleTable people = People("ann", "bob");
        PeopleTable pets = People("rex", "tom", "kit");
        // Pets become rex 1, tom 2, kit 1, so ann owns rex and kit and bob owns tom.
        pets.Rows[2]["Id"] = 1;
        Assert.Equal(new[] { "ann:rex", "ann:kit", "bob:tom" },
                     people.Join(pets, person => person.Id, pet => pet.Id, (person, pet) => person.Name + ":" + pet.Name).ToArray());
        Assert.Equal(new[] { "ann:2", "bob:1" },
                     people.GroupJoin(pets, person => person.Id, pet => pet.Id, (person, owned) => person.Name + ":" + owned.Count()).ToArray());
        Assert.Equal(new[] { 2, 1 }, new[] { 1, 2 }.GroupJoin(pets, id => id, pet => pet.Id, (id, owned) => owned.Count()).ToArray());
    }

    [Fact]
    public void OrderGroupAndLookup()
    {
        PeopleTable people = People("bob", "ann", "bob", "cy");
        // Rows are bob 1, ann 2, bob 3, cy 4; the tie between the two bobs is broken by Id.
        Assert.Equal("2,1,3,4", Ids(people.OrderBy(row => row.Name).ThenBy(row => row.Id)));
        Assert.Equal("4,3,1,2", Ids(people.OrderByDescending(row => row.Name).ThenByDescending(row => row.Id)));
        // Groups keep the order in which each name first appears.
        Assert.Equal(new[] { "bob:1,3", "ann:2", "cy:4" }, people.GroupBy(row => row.Name).Select(group => group.Key + ":" + Ids(group)).ToArray());
        var lookup = people.ToLookup(row => row.Name, row => row.Id);
        Assert.Equal(3, lookup.Count);
        Assert.Equal(new[] { 1, 3 }, lookup["bob"].ToArray());
        Assert.False(lookup.Contains("dee"));
    }

    [Fact]
    public void PlainSetOperatorsCompareRowObjectsAndRowOperatorsCompareValues()
    {
        PeopleTable first = People("ann", "bob");
        PeopleTable second = People("ann", "cy");
        Assert.Equal("1,2,1,2", Ids(first.Concat(second)));
        // Plain operators compare row objects, and the two tables share none. So Union keeps all 4
        // and Intersect is empty, although both tables hold ann with Id 1.
        Assert.Equal(4, first.Union(second).Count());
        Assert.Empty(first.Intersect(second));
        Assert.Equal("1,2", Ids(first.Except(second)));
        Assert.False(first.EqualAll(second));
        // The same row objects in the same order do match.
        Assert.True(first.EqualAll(first.ToList()));

        // By value, ann with Id 1 is in both tables and is kept once; bob and cy differ, giving
        // 1,2,2.
        Assert.Equal("1,2,2", Ids(first.UnionRows(second)));
        Assert.Equal(new[] { "ann" }, first.IntersectRows(second).Select(row => row.Name).ToArray());
        Assert.Equal(new[] { "bob" }, first.ExceptRows(second).Select(row => row.Name).ToArray());
        // second is now ann 1, bob 2, the same values as first.
        second.Rows[1]["Name"] = "bob";
        Assert.True(first.EqualAllRows(second));
        PeopleTable twins = People("ann", "ann");
        // Both rows now hold 1 and ann: two objects, one set of values.
        twins.Rows[1]["Id"] = 1;
        Assert.Equal(2, twins.Distinct().Count());
        Assert.Equal(1, twins.DistinctRows().Count());
    }

    [Fact]
    public void ElementOperators()
    {
        PeopleTable people = People("ann", "bob", "cy");
        PeopleTable empty = People();
        Assert.Equal(1, people.First().Id);
        Assert.Equal(2, people.First(row => row.Id > 1).Id);
        Assert.Equal(3, people.Single(row => row.Id == 3).Id);
        Assert.Throws<InvalidOperationException>(() => people.Single());
        Assert.Equal(2, people.ElementAt(1).Id);
        Assert.Equal(3, ((PersonRow)people.Last()).Id);
        Assert.Equal(2, ((PersonRow)people.Last(row => row.Id < 3)).Id);
        Assert.Null(empty.FirstOrDefault());
        Assert.Null(people.SingleOrDefault(row => row.Id > 5));
        Assert.Null(empty.LastOrDefault());
        // An empty source yields a single default, here a null row.
        Assert.Equal(new PersonRow[] { null }, empty.DefaultIfEmpty().ToArray());
        Assert.Same(people.First(), empty.DefaultIfEmpty(people.First()).Single());
    }

    [Fact]
    public void AggregatesAndConversions()
    {
        PeopleTable people = People("ann", "bob", "cy");
        Assert.Equal(3, people.Count());
        Assert.Equal(2, people.Count(row => row.Name.Length == 3));
        Assert.Equal(3L, people.LongCount());
        Assert.Equal("ann", people.Min(row => row.Name));
        Assert.Equal(3, people.Max(row => row.Id));
        Assert.Equal(6, people.Sum(row => row.Id));
        Assert.Equal(2.0, people.Average(row => (double)row.Id));
        // Id 3 maps to null and is skipped, so the average is (1 + 2) / 2 = 1.5.
        Assert.Equal(1.5m, people.Average(row => row.Id < 3 ? row.Id : (decimal?)null));
        Assert.Equal("annbobcy", people.Aggregate("", (text, row) => text + row.Name));
        Assert.True(people.Any(row => row.Name == "cy"));
        Assert.False(people.All(row => row.Id < 3));
        Assert.True(people.Contains(people.ElementAt(2)));

        Assert.Equal("1,2,3", Ids(people.ToArray()));
        Assert.Equal("bob", people.ToDictionary(row => row.Id)[2].Name);
        // OrdinalIgnoreCase lets CY find the key cy, whose Id is 3.
        Assert.Equal(3, people.ToDictionary(row => row.Name, row => row.Id, StringComparer.OrdinalIgnoreCase)["CY"]);
        // ToSequence is expected to hand back the table itself rather than a copy.
        Assert.Same(people, people.ToSequence());
        Assert.Equal("1,2,3", Ids(people.Cast<PersonRow>()));
    }
}
