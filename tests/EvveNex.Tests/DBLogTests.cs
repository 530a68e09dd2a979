/*
 * Checks that DBLog.GetBOPropertiesValue writes an object's properties as Name=value text and also
 * walks into list, set and dictionary members. It dumps one Bill holding one of each kind and then
 * searches the text for the expected fragments.
 */
using System.Collections.Generic;
using EvveNex.ASRS.Repository;
using Xunit;

namespace EvveNex.Tests
{
    /// <summary>The business library's log dump of an object (DBLog).</summary>
    public class DBLogTests
    {
        /// <summary>
        /// Bill has one scalar property and one member of each collection kind, so a single dump
        /// reaches every branch the asserts look for.
        /// </summary>
        private class Bill
        {
            public string No { get; set; }
            public List<string> Lines { get; set; }
            public HashSet<string> Tags { get; set; }
            public Dictionary<string, string> Notes { get; set; }
        }

        [Fact]
        public void PropertyDumpWalksListsSetsAndDictionaries()
        {
            string dump = DBLog.GetBOPropertiesValue(new Bill
            {
                No = "B1",
                Lines = new List<string> { "abc" },
                Tags = new HashSet<string> { "x" },
                Notes = new Dictionary<string, string> { { "k", "v" } }
            });
            Assert.Contains("No=B1,", dump);
            // Collection elements are strings, and the dump shows each one by its type name and
            // Length: "abc" gives Length=3 here and "x" gives Length=1 on the next line.
            Assert.Contains("Name=String,Length=3,", dump);
            Assert.Contains("Name=String,Length=1,", dump);
            Assert.Contains("Key=k,Value=v,", dump);
        }
    }
}
