using System.IO;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Helpers.Files;
using Xunit;

namespace PELTAVEX.Tests
{
    public class FileHelperTests
    {
        [Fact]
        public void DeleteFolderContentsKeepsInstallExceptions()
        {
            using (var t = new TempFolder())
            {
                t.Write("Web.config");
                t.Write("bin/lib.dll");
                t.Write("bin/sub/more.dll");
                t.Write("page.aspx");
                t.Write("scripts/app.js");

                Assert.True(FileHelper.DeleteFolderContents(t.Path, "", BaseHelper.INSTALL_EXCEPTIONS).success);

                Assert.True(File.Exists(t.Combine("Web.config")));
                Assert.True(File.Exists(t.Combine("bin/sub/more.dll")));
                Assert.False(File.Exists(t.Combine("page.aspx")));
                Assert.False(Directory.Exists(t.Combine("scripts")));
            }
        }
    }
}
