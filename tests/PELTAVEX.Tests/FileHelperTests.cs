/*
 * Tests FileHelper and ResourceHelper against a scratch folder from TempFolder. Its Write creates
 * a file, with content "x" unless given, and returns the full path; Combine maps a relative path
 * into the folder. The tests pin down which paths an install cleanup keeps, how clashing or
 * climbing names are handled, copying versus moving, typing by extension, and size formatting and
 * existence checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Helpers.Files;
using PELTAVEX.Helpers.Files.Resource;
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

                // With the install exceptions, Web.config stays because the match ignores case,
                // and everything under bin/, nested folders included, stays; other files and whole
                // folders go.
                Assert.True(FileHelper.DeleteFolderContents(t.Path, "", BaseHelper.INSTALL_EXCEPTIONS).success);

                Assert.True(File.Exists(t.Combine("Web.config")));
                Assert.True(File.Exists(t.Combine("bin/sub/more.dll")));
                Assert.False(File.Exists(t.Combine("page.aspx")));
                Assert.False(Directory.Exists(t.Combine("scripts")));

                t.Write("data/deep/keep.txt");
                t.Write("data/deep/drop.txt");
                // An exception naming one deep file keeps that file and so its parent folders,
                // while its sibling is deleted.
                Assert.True(FileHelper.DeleteFolderContents(t.Path, "", "/data/deep/keep.txt").success);
                Assert.True(File.Exists(t.Combine("data/deep/keep.txt")));
                Assert.False(File.Exists(t.Combine("data/deep/drop.txt")));
            }
        }

        [Fact]
        public void ClashingNamesAreNumberedAndNamesClimbingOutRefused()
        {
            using (var t = new TempFolder())
            {
                t.Write("a.txt");
                t.Write("a-1.txt");
                // a.txt and a-1.txt are both taken, so the next free number, 2, is used.
                Assert.Equal("a-2.txt", FileHelper.FixFileName(t.Path, "a.txt"));
                // Names that climb out with ../ are refused by file creation, folder creation and
                // name validation alike.
                Assert.False(ResourceHelper.CreateTextFile(t.Path, "../out.txt", true).success);
                Assert.False(ResourceHelper.CreateFolder(t.Path, "../out").success);
                Assert.False(new ResourceHelper().ValidateDirectoryName("../out"));
                Assert.True(new ResourceHelper().ValidateDirectoryName("out"));
                Assert.True(ResourceHelper.CreateTextFile(t.Path, "c.txt", false, "hi").success);
                Assert.False(ResourceHelper.Rename(t.Combine("c.txt"), "a.txt").success);
                // Renaming to a bare name keeps the old extension, so c.txt becomes d.txt;
                // renaming onto the existing a.txt fails just above.
                Assert.True(ResourceHelper.Rename(t.Combine("c.txt"), "d").success);
                Assert.Equal("hi", File.ReadAllText(t.Combine("d.txt")).Trim());
                t.Write("ab/b/x.txt");
                // Only the last segment is renamed: ab/b becomes ab/c, even though the parent's
                // name also contains b.
                Assert.True(ResourceHelper.Rename(t.Combine("ab/b"), "c").success);
                Assert.True(File.Exists(t.Combine("ab/c/x.txt")));
            }
        }

        [Fact]
        public void RelocateCopiesAndMovesFilesAndFolders()
        {
            using (var t = new TempFolder())
            {
                var items = new List<string> { t.Write("f.txt"), Path.GetDirectoryName(t.Write("d/sub/g.txt")) };
                Directory.CreateDirectory(t.Combine("copy"));
                Directory.CreateDirectory(t.Combine("moved"));
                // Relocating items into the folder that already holds them fails and leaves both
                // the file and the folder's contents unchanged.
                Assert.False(ResourceHelper.Relocate(new List<string> { items[0], t.Combine("d") }, t.Path, false).success);
                Assert.Equal("x", File.ReadAllText(items[0]));
                Assert.Equal("x", File.ReadAllText(t.Combine("d/sub/g.txt")));
                // items[1] is the folder d/sub, so it arrives as copy/sub. Copying keeps the
                // source, and moving then removes it.
                Assert.True(ResourceHelper.Relocate(items, t.Combine("copy"), false).success);
                Assert.True(File.Exists(t.Combine("copy/f.txt")) && File.Exists(t.Combine("copy/sub/g.txt")) && File.Exists(items[0]));
                Assert.True(ResourceHelper.Relocate(items, t.Combine("moved"), true).success);
                Assert.True(File.Exists(t.Combine("moved/f.txt")) && File.Exists(t.Combine("moved/sub/g.txt")));
                Assert.False(File.Exists(items[0]) || Directory.Exists(items[1]));
            }
        }

        [Fact]
        public void FilesAreTypedByTheirExtension()
        {
            using (var t = new TempFolder())
            {
                t.Write("A.PNG");
                t.Write("b.png");
                t.Write("README");
                // The image filter matches the extension in any case and skips the extensionless
                // README.
                Assert.Equal(new[] { "A.PNG", "b.png" }, ResourceHelper.GetFileList(new DirectoryInfo(t.Path), "/files", "image").Select(f => f.Name).OrderBy(n => n));
                Assert.Equal("file", new FolderFile(t.Combine("README"), t.Path).Type);
                Assert.Equal("image", new FolderFile(t.Combine("A.PNG"), t.Path).Type);
                Assert.Equal("icons/image.png", new FolderFile(t.Combine("b.png"), "").ThumbnailName);
            }
        }

        [Fact]
        public void SizesAndWritableChecks()
        {
            using (var t = new TempFolder())
            {
                t.Write("x.txt", "12345");
                t.Write("s/y.txt", "678");
                // Folder size sums file bytes in subfolders too: 5 + 3 = 8, and a missing folder
                // gives 0.
                Assert.Equal(8, FileHelper.GetDirectorySize(t.Path));
                Assert.Equal(8, ResourceHelper.GetDirectorySize(t.Path));
                Assert.Equal(0, FileHelper.GetDirectorySize(t.Combine("none")));
                // Sizes use 1024-based units, e.g. 2048 gives "2 KB" and 3 × 2^20 gives "3 MB"; a
                // negative size keeps its sign.
                Assert.Equal("500 bytes", FileHelper.SizeToString(500));
                Assert.Equal("2 KB", FileHelper.SizeToString(2048));
                Assert.Equal("3 MB", FileHelper.SizeToString(3L << 20));
                Assert.Equal("-5 GB", FileHelper.SizeToString(-(5L << 30)));
                Assert.True(FileHelper.CheckSystemPath(t.Path));
                Assert.False(FileHelper.CheckSystemPath(t.Combine("none")));
                Assert.True(FileHelper.CheckSystemFile(t.Combine("x.txt")));
                Assert.False(FileHelper.CheckSystemFile(t.Combine("none.txt")));
                // The existence and writability checks leave no extra file behind in the folder.
                Assert.Equal(new[] { t.Combine("x.txt") }, Directory.GetFiles(t.Path));
            }
        }
    }
}
