/*
 * Checks that table text saved by TableIO comes back unchanged, whether reloaded from a path or
 * from the file's bytes. Also checks that the table file shipped with the game loads, holds 10
 * tables, and that its UnitResDataTable entry parses.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Phonics.Tests
{
    public class TableTests
    {
        [Fact]
        public void SavedTablesLoadBack()
        {
            var path = Path.GetTempFileName();
            var tables = new Dictionary<string, string> { ["UnitResDataTable"] = "[{\"id\":\"U01\"}]", ["MentResDataTable"] = "[]" };
            TableIO.Save(path, tables);
            // The saved file does not begin with the '[' that opens the first table's JSON, so
            // Save does not write that text as-is at the start.
            Assert.NotEqual((byte)'[', File.ReadAllBytes(path)[0]);
            Assert.Equal(tables, TableIO.Load(path));
            Assert.Equal(tables, TableIO.Load(File.ReadAllBytes(path)));
            File.Delete(path);
        }

        [Fact]
        public void ShippedTablesLoad()
        {
            var tables = TableIO.Load(Path.Combine(Game.Root, "src/StreamingAssets/Windows/tables.dat"));
            Assert.Equal(10, tables.Count);
            Assert.True(new UnitResDataTable().Load(tables["UnitResDataTable"]));
        }
    }
}
