/*
 * Exercises the installer on temporary folders. A small site is packed with an SQL script into a
 * package, and the package is unpacked so its inner web.zip can be installed over another site.
 * The result is then checked file by file and through WebConfiglHelper. Pack must run before any
 * test reads work/web.zip. The last test edits a web.config, saves it and reloads it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Helpers.Files;
using Xunit;

namespace PELTAVEX.Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// lib.dll and page.aspx hold the version text, so reading either one shows whether the new
        /// or the old copy is in place. The Web.config starts with debug on and no connection
        /// string, and the install is expected to change both.
        /// </summary>
        static string Site(TempFolder t, string dir, string version)
        {
            t.Write(dir + "/Web.config", "<configuration><connectionStrings/><system.web><compilation debug=\"true\"/></system.web></configuration>");
            t.Write(dir + "/bin/lib.dll", version);
            t.Write(dir + "/bin/sub/more.dll");
            t.Write(dir + "/page.aspx", version);
            t.Write(dir + "/pages/a.aspx");
            return t.Combine(dir);
        }

        /// <summary>
        /// Leaves work/web.zip for the install tests. Both steps are asserted so that a failure
        /// shows here rather than later as a missing file.
        /// </summary>
        static string Pack(TempFolder t, string sql)
        {
            string pkg = t.Combine("pkg.zip");
            Assert.True(PackageHelper.PackInstaller(Site(t, "site", "new"), sql, pkg, 3, true).success);
            Assert.True(PackageHelper.UnpackInstaller(pkg, t.Combine("work")).success);
            return pkg;
        }

        [Fact]
        public void PackHoldsNotesSiteZipAndScript()
        {
            using (var t = new TempFolder())
            {
                string pkg = Pack(t, t.Write("install.sql", "SELECT 1"));
                // The package holds exactly three entries. Inside web.zip the bin folder is stored
                // as bin_temp and Web.config as web.config.txt, while the source site is left
                // without those renamed copies.
                Assert.Equal(new[] { "release-note.txt", "script.sql", "web.zip" }, ZipHelperTests.Entries(pkg));
                Assert.Equal(new[] { "bin_temp/lib.dll", "bin_temp/sub/more.dll", "page.aspx", "pages/a.aspx", "web.config.txt" },
                    ZipHelperTests.Entries(t.Combine("work/web.zip")));
                Assert.False(File.Exists(t.Combine("site/web.config.txt")) || Directory.Exists(t.Combine("site/bin_temp")));

                // A zip holding only the script lacks the expected entries, so unpacking it has to
                // report failure.
                string bad = t.Combine("bad.zip");
                ZipHelper.GenerateZipFile(new List<string> { t.Combine("install.sql") }, bad, "");
                Assert.False(PackageHelper.UnpackInstaller(bad, t.Combine("bad")).success);
            }
        }

        [Fact]
        public void InstallBacksUpReplacesSiteAndRewritesWebConfig()
        {
            using (var t = new TempFolder())
            {
                Pack(t, "");
                string dest = Site(t, "dest", "old");
                // stale.aspx is not in the package, so its absence afterwards shows the old site
                // was replaced rather than overlaid.
                t.Write("dest/stale.aspx");
                JsonResponse r = InstallHelper.InstallSystemFiles(t.Combine("work/web.zip"), dest, t.Combine("backup"), "Data Source=db");
                Assert.True(r.success, r.message);

                Assert.Equal(new[] { "web.zip" }, ZipHelperTests.Entries(Directory.GetFiles(t.Combine("backup")).Single()));
                Assert.False(File.Exists(t.Combine("dest/stale.aspx")));
                Assert.Equal("new", File.ReadAllText(t.Combine("dest/page.aspx")));
                Assert.Equal("new", File.ReadAllText(t.Combine("dest/bin/lib.dll")));
                Assert.False(Directory.Exists(t.Combine("dest/bin/bin_temp")) || Directory.Exists(t.Combine("dest/bin_temp")));

                // Only one file matches web.config when case is ignored, and it is spelled in
                // lower case. So the old Web.config did not survive next to the new one on a
                // case-sensitive file system.
                Assert.Equal(new[] { "web.config" }, Directory.GetFiles(dest).Select(Path.GetFileName).Where(n => n.ToLower() == "web.config"));
                var config = new WebConfiglHelper(t.Combine("dest/web.config"));
                Assert.Equal("Data Source=db", config.GetConnectionStringNode("CMSConnectionString").Attributes["connectionString"].Value);
                Assert.Equal("On", config.CustomErrorMode);
                // The packed site had debug on. The install turns it off, sets custom errors to On
                // and writes the given connection string under CMSConnectionString.
                Assert.False(config.Debug);

                t.Write("bare/page.aspx", "bare");
                // The bare package is zipped without its root folder and has neither
                // web.config.txt nor bin_temp. Installing it, and installing a file that is not a
                // zip, must both fail.
                ZipHelper.GenerateZipFile(new List<string> { t.Combine("bare") }, t.Combine("bare.zip"), "", false);
                Assert.False(InstallHelper.InstallSystemFiles(t.Combine("bare.zip"), dest, t.Combine("backup"), "Data Source=db").success);
                Assert.False(InstallHelper.InstallSystemFiles(t.Write("broken.zip", "not a zip"), dest, t.Combine("backup"), "").success);
                // These checks pin the state the refused installs leave behind: the bare page.aspx
                // is in dest and no web.zip copy remains there.
                Assert.Equal("bare", File.ReadAllText(t.Combine("dest/page.aspx")));
                Assert.False(File.Exists(t.Combine("dest/web.zip")));
            }
        }

        [Fact]
        public void InstallFolderBacksUpTheFolderThenUnpacks()
        {
            using (var t = new TempFolder())
            {
                t.Write("skin/old.css", "old");
                t.Write("new/new.css", "new");
                string zip = t.Combine("skin.zip");
                // BackupFolder only builds the package here, a zip of the new folder's contents
                // without the folder name in its entries.
                InstallHelper.BackupFolder(t.Combine("new"), zip);
                Directory.CreateDirectory(t.Combine("backup"));
                InstallHelper.InstallFolder(zip, t.Combine("skin"), t.Combine("backup"));

                Assert.Equal("new", File.ReadAllText(t.Combine("skin/new.css")));
                string backup = Directory.GetFiles(t.Combine("backup")).Single();
                // The backup of the replaced folder is named with the folder name in brackets
                // followed by BACKUP-. It holds the old contents without the folder name.
                Assert.StartsWith("[skin]BACKUP-", Path.GetFileName(backup));
                Assert.Equal(new[] { "old.css" }, ZipHelperTests.Entries(backup));
            }
        }

        [Fact]
        public void WebConfigEditsSurviveSaveAndReload()
        {
            using (var t = new TempFolder())
            {
                string file = t.Write("web.config", "<configuration><connectionStrings><add name=\"A\" connectionString=\"a\" providerName=\"p\"/></connectionStrings>"
                    + "<appSettings><add key=\"K\" value=\"1\"/></appSettings></configuration>");
                var c = new WebConfiglHelper(file);
                c.AddConnectionString("B", "b");
                Assert.Throws<System.ArgumentException>(() => c.AddConnectionString("A", "x"));
                c.SetConnectionString("A", "A2", "a2");
                c.RemoveConnectionString("B");
                c.AddAppSetting("L", "2");
                Assert.Throws<System.ArgumentException>(() => c.AddAppSetting("K", "x"));
                c.SetAppSetting("K", "K2", "3");
                c.RemoveAppSetting("L");
                c.AddCustomError("404", "/nf.aspx");
                // A null second argument keeps the existing key and changes only the remaining
                // value. SetMembershipProvider below likewise keeps type and applicationName.
                c.SetCustomError("404", null, "/missing.aspx");
                c.AddMembershipProvider("M", "A2");
                c.AddMembershipProvider("N", "A2", "Custom.Provider", "/app");
                c.SetMembershipProvider("N", "N2", null);
                c.AutoAddNode = false;
                c.AddMembershipProvider("O", "A2");
                c.AutoAddNode = true;
                c.OffLine = true;
                c.LoginUrl = "/login.aspx";
                Assert.Throws<System.ArgumentException>(() => c.SmtpPort = 0);
                c.SmtpPort = 2525;
                c.Save(file);

                // A fresh instance over the saved file checks that the edits were written, not
                // only held in memory. OffLine shows up as httpRuntime enable="False", and
                // LoginUrl as the forms loginUrl attribute.
                c = new WebConfiglHelper(file);
                Assert.Equal(new[] { "A2" }, c.GetConnectionStrings());
                Assert.Equal("a2", c.GetConnectionStringNode("A2").Attributes["connectionString"].Value);
                Assert.Equal("p", c.GetConnectionStringNode("A2").Attributes["providerName"].Value);
                Assert.Equal(new[] { "K2" }, c.GetAppSettings());
                Assert.Equal("3", c.GetAppSettingNode("K2").Attributes["value"].Value);
                Assert.Equal("/missing.aspx", c.GetCustomErrorNode("404").Attributes["redirect"].Value);
                Assert.Equal("A2", c.GetMembershipProvider("M").Attributes["connectionStringName"].Value);
                Assert.Equal("Custom.Provider", c.GetMembershipProvider("N2").Attributes["type"].Value);
                Assert.Equal("/app", c.GetMembershipProvider("N2").Attributes["applicationName"].Value);
                Assert.Equal("A2", c.GetMembershipProvider("O").Attributes["connectionStringName"].Value);
                Assert.True(c.OffLine);
                Assert.Equal("False", c.GetHttpRuntimeNode().Attributes["enable"].Value);
                Assert.Equal("/login.aspx", c.GetAuthenticationNode().SelectSingleNode("forms/@loginUrl").Value);
                Assert.Equal(2525, c.SmtpPort);
            }
        }
    }
}
