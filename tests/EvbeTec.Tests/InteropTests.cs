using System.Collections.Generic;
using PritaNix;
using Xunit;

namespace PritaNix.Tests {
    /// <summary>
    /// 002's Windows declarations, through the code that calls them.
    /// </summary>
    public class InteropTests {
        [Fact]
        public void ShellFileNameComparer_SortsLikeExplorer() {
            // StrCmpLogicalW: case is ignored and digit runs compare by value; empty text first.
            var names = new List<object> { "file10", "", "File2", "file1" };
            names.Sort(new ShellFileNameComparer());
            Assert.Equal(new object[] { "", "file1", "File2", "file10" }, names);
        }
    }
}
