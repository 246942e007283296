using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Utils.Search;
using Xunit;

namespace ElvoTor.Tests
{
    public class ViewModelTests
    {
        private static ObservableCollection<Person> Persons()
        {
            return new ObservableCollection<Person>
            {
                new Person { ID = 1, FirstName = "Anna", LastName = "Smith", Number = "E1" },
                new Person { ID = 2, FirstName = "Bob", LastName = "Jones", Number = "E2" },
                new Person { ID = 3, FirstName = "Carla", LastName = "Blacksmith", Number = "V7" }
            };
        }

        [Fact]
        public void SearchListsTheRowsHoldingTheTextWhateverItsCase()
        {
            var events = new List<string>();
            ObservableCollection<Person> found = null;
            var search = new SearchContext<Person>(e => events.Add("before"), e => found = e.FilteredData, e => events.Add("reset"));
            search.SetSourceData(Persons());

            search.Search("SMITH");

            Assert.Equal(new[] { "Smith", "Blacksmith" }, found.Select(p => p.LastName));
            Assert.Equal(new[] { "before" }, events);

            search.Search("v7");
            Assert.Equal(3, found.Single().ID);
        }

        [Fact]
        public void SearchRunsOnTheRowsTheViewModelHandsInAndAnEmptyTextResetsFirst()
        {
            var events = new List<string>();
            ObservableCollection<Person> found = null;
            var replacement = new ObservableCollection<Person> { new Person { ID = 9, LastName = "Smithers" } };
            var search = new SearchContext<Person>(
                e => { events.Add("before:" + e.IsEmpty); e.SourceData = e.IsEmpty ? null : replacement; },
                e => found = e.FilteredData,
                e => events.Add("reset"));
            search.SetSourceData(Persons());

            search.Search("smith");
            Assert.Equal(9, found.Single().ID);

            search.Search("");
            Assert.Empty(found);
            Assert.Equal(new[] { "before:False", "reset", "before:True" }, events);
        }

        [Fact]
        public void ReportTableColumnsAreThePlainValuesOfTheRows()
        {
            var person = new Person { ID = 4, FirstName = "Dora", LastName = "Lane", CreationDateTime = DateTime.MinValue };

            var table = new ReportTable("Persons", null, new[] { person });

            Assert.Equal("", table.Subtitle);
            Assert.Contains("LastName", table.Headers);
            Assert.Contains("CreationDateTime", table.Headers);
            Assert.DoesNotContain(table.Headers, h => h == "Photo" || h == "Keys");
            List<string> row = table.Rows.Single();
            Assert.Equal("Lane", row[table.Headers.IndexOf("LastName")]);
            Assert.Equal("", row[table.Headers.IndexOf("CreationDateTime")]);
            Assert.Empty(new ReportTable("Persons", "", new Person[0]).Headers);

            var named = new ReportTable("Persons", "", new[] { person }, "LastName", "Missing", "ID");
            Assert.Equal(new[] { "LastName", "ID" }, named.Headers);
            Assert.Equal(new[] { "Lane", "4" }, named.Rows.Single());
        }
    }
}
