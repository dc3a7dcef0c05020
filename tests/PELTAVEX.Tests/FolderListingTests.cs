/*
 * Exercises the site's file-explorer service through the shared SiteFixture of the "site"
 * collection. PathOf gives a file's place on disk, and Files calls a service method by name with
 * an anonymous argument object, its result read as a dynamic dictionary. Because the site is
 * shared, each test writes under its own folder. The tests cover listings and what they hide,
 * image thumbnails, and reading and setting file and folder attributes.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace PELTAVEX.Tests
{
    [Collection("site")]
    public class FolderListingTests
    {
        readonly SiteFixture site;
        public FolderListingTests(SiteFixture site) { this.site = site; }


        /// <summary>
        /// Writes a 120×40 solid red image in the given format, so the square 64×64 thumbnails
        /// checked below differ in shape from their source.
        /// </summary>
        static void Image(string path, ImageFormat format)
        {
            using (var bitmap = new Bitmap(120, 40))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.Red);
                bitmap.Save(path, format);
            }
        }

        [Fact]
        public void GetFolderListsItemsHidesProtectedPathsAndMakesThumbnails()
        {
            Directory.CreateDirectory(site.PathOf("list/sub"));
            File.WriteAllText(site.PathOf("list/a.txt"), "a");
            Image(site.PathOf("list/p.png"), ImageFormat.Png);
            Image(site.PathOf("list/j.jpg"), ImageFormat.Jpeg);

            dynamic folder = site.Files("GetFolder", new { path = "~/list/" });
            Assert.Equal(new[] { "~/list/sub" }, ((IEnumerable)folder["Folders"]).Cast<dynamic>().Select(f => (string)f["RelativePath"]));
            Assert.Equal(new[] { "~/list/a.txt", "~/list/j.jpg", "~/list/p.png" }, ((IEnumerable)folder["Files"]).Cast<dynamic>().Select(f => (string)f["RelativePath"]).OrderBy(n => n));
            // Each image gets a 64×64 thumbnail under FileExplorer/Thumbs, named from its site
            // path with the folder and file joined by '_'.
            foreach (string thumb in new[] { "list_p.png", "list_j.jpg" })
                using (var image = new Bitmap(site.PathOf("FileExplorer/Thumbs/" + thumb)))
                    Assert.Equal(new Size(64, 64), image.Size);

            // The root listing hides the bin and FileExplorer folders, and the separate folder and
            // file listings hide bin and Web.config.
            var root = ((IEnumerable)site.Files("GetFolder", new { path = "~/" })["Folders"]).Cast<dynamic>().Select(f => (string)f["RelativePath"]).ToList();
            Assert.Contains("~/list", root);
            Assert.DoesNotContain("~/bin", root);
            Assert.DoesNotContain("~/FileExplorer", root);
            Assert.DoesNotContain("~/bin", ((IEnumerable)site.Files("GetFolders", new { path = "~/" })).Cast<dynamic>().Select(f => (string)f["RelativePath"]));
            Assert.DoesNotContain("~/Web.config", ((IEnumerable)site.Files("GetFiles", new { path = "~/" })).Cast<dynamic>().Select(f => (string)f["RelativePath"]));
        }

        [Fact]
        public void InfoAndAttributesOfFilesAndFolders()
        {
            Directory.CreateDirectory(site.PathOf("attr/inner"));
            File.WriteAllText(site.PathOf("attr/f.txt"), "f");
            File.WriteAllText(site.PathOf("attr/inner/g.txt"), "g");

            dynamic info = site.Files("GetFileInfo", new { path = "~/attr/f.txt" });
            Assert.True(info["IsBrowsable"]);
            Assert.True(info["IsWritable"]);
            Assert.Contains("<td>Allow</td>", (string)info["Permission"]);
            dynamic folder = site.Files("GetFolderInfo", new { path = "~/attr" });
            Assert.True(folder["IsBrowsable"]);
            // Folder size counts files in subfolders: one byte each in f.txt and inner/g.txt.
            Assert.Equal(2, folder["Size"]);

            Assert.True(site.Files("SetFileAttributes", new { path = "~/attr/f.txt", isReadOnly = true, isHidden = false, isSystem = false, isArchive = false, isWritable = true, isBrowsable = true })["success"]);
            info = site.Files("GetFileInfo", new { path = "~/attr/f.txt" });
            // Read-only wins over the isWritable = true passed in, so IsWritable reads false until
            // read-only is cleared.
            Assert.True(info["IsReadOnly"]);
            Assert.False(info["IsWritable"]);
            site.Files("SetFileAttributes", new { path = "~/attr/f.txt", isReadOnly = false, isHidden = false, isSystem = false, isArchive = false, isWritable = true, isBrowsable = true });
            info = site.Files("GetFileInfo", new { path = "~/attr/f.txt" });
            Assert.False(info["IsReadOnly"]);
            Assert.True(info["IsWritable"]);

            Assert.True(site.Files("SetFolderAttributes", new { path = "~/attr/inner", isReadOnly = false, isHidden = false, isSystem = false, isArchive = false, isWritable = false, isBrowsable = true, recursive = true })["success"]);
            // With recursive = true, isWritable = false set on the folder reaches the file inside
            // it.
            Assert.False(site.Files("GetFileInfo", new { path = "~/attr/inner/g.txt" })["IsWritable"]);
        }
    }
}
