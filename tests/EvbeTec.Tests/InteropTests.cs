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

        [Fact]
        public unsafe void CopyStringToBuffer_EndsTheTextOverALongerOne() {
            // The icon location of a command button file goes to the shell through this copy.
            char* buffer = stackalloc char[8];
            PritaNix.Interop.UnsafeMethods.CopyStringToBuffer(buffer, 8, "C:\\long.ico");
            PritaNix.Interop.UnsafeMethods.CopyStringToBuffer(buffer, 8, "a.ico");
            Assert.Equal("a.ico", new string(buffer));
        }
    }
}
