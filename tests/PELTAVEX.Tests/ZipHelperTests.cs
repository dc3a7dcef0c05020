/*
 * Checks ZipHelper on temporary folders. It covers zipping a folder with or without its name as
 * the root, leaving out the install exceptions, extracting again with an entry skipped, and
 * refusing an entry that climbs out of the target. InstallerTests also uses Entries to list a
 * zip's contents.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Helpers.Files;
using Xunit;

namespace PELTAVEX.Tests
{
    public class ZipHelperTests
    {
        /// <summary>
        /// Lists file entries only, with any leading slash trimmed and the names sorted, so
        /// comparisons do not depend on the order inside the zip.
        /// </summary>
        internal static List<string> Entries(string zip)
        {
            using (ZipFile z = ZipFile.Read(zip))
                return z.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName.TrimStart('/')).OrderBy(n => n).ToList();
        }

        [Fact]
        public void ZipsWithAndWithoutRootAndExtractsAgain()
        {
            using (var t = new TempFolder())
            {
                t.Write("site/a.txt", "alpha");
                t.Write("site/sub/b.txt", "beta");
                string site = t.Combine("site");

                string withRoot = t.Combine("root.zip");
                // By default the entries keep the folder name as root, and passing false drops it.
                // The comment given here comes back HTML-encoded from GetZipInfo.
                Assert.True(ZipHelper.GenerateZipFile(new List<string> { site }, withRoot, "<i>c</i>").success);
                Assert.Equal(new[] { "site/a.txt", "site/sub/b.txt" }, Entries(withRoot));

                string noRoot = t.Combine("noroot.zip");
                Assert.True(ZipHelper.GenerateZipFile(new List<string> { site }, noRoot, "", false).success);
                Assert.Equal(new[] { "a.txt", "sub/b.txt" }, Entries(noRoot));

                string outDir = t.Combine("out");
                Assert.True(ZipHelper.UnzipFile(noRoot, outDir, true).success);
                Assert.Equal("alpha", File.ReadAllText(Path.Combine(outDir, "a.txt")));
                Assert.Equal("beta", File.ReadAllText(Path.Combine(outDir, "sub", "b.txt")));

                Assert.Contains("sub/b.txt", ZipHelper.GetZipInfo(noRoot));
                Assert.Contains("<p>Comment: &lt;i&gt;c&lt;/i&gt;</p>", ZipHelper.GetZipInfo(withRoot));
            }
        }

        [Fact]
        public void ExceptionListLeavesOutAFileAndASubFolder()
        {
            using (var t = new TempFolder())
            {
                t.Write("site/web.config");
                t.Write("site/bin/x.dll");
                t.Write("site/BIN2/keep.txt");
                t.Write("site/page.aspx");
                string zip = t.Combine("site.zip");
                // INSTALL_EXCEPTIONS leaves out web.config and the bin folder, but BIN2, a
                // different folder name, is kept.
                Assert.True(ZipHelper.GenerateZipFile(new List<string> { t.Combine("site") }, zip, "", BaseHelper.INSTALL_EXCEPTIONS, false).success);
                Assert.Equal(new[] { "BIN2/keep.txt", "page.aspx" }, Entries(zip));

                string outDir = t.Combine("out");
                // The last argument names an entry to skip, written with a leading slash.
                Assert.True(ZipHelper.UnzipFile(zip, outDir, true, "/page.aspx").success);
                Assert.False(File.Exists(Path.Combine(outDir, "page.aspx")));
                Assert.True(File.Exists(Path.Combine(outDir, "BIN2", "keep.txt")));
            }
        }

        [Fact]
        public void EntryClimbingOutOfTheTargetIsRefused()
        {
            using (var t = new TempFolder())
            {
                string zip = t.Combine("evil.zip");
                using (ZipFile z = new ZipFile())
                {
                    // ../evil.txt would land beside out, so both UnzipFile and
                    // PackageHelper.Decompression must refuse it.
                    z.AddEntry("../evil.txt", "bad");
                    z.Save(zip);
                }
                JsonResponse r = ZipHelper.UnzipFile(zip, t.Combine("out"), true);
                Assert.False(r.success);
                Assert.False(File.Exists(t.Combine("evil.txt")));
                Assert.False(PackageHelper.Decompression(zip, t.Combine("out")).success);
            }
        }
    }
}
