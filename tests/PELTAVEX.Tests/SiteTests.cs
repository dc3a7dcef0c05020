/*
 * Drives the running site through its web services and pages. It checks that ordinary file
 * operations work while Web.config, the bin folder and paths outside the site root stay out of
 * reach. All tests share one site copy, so each works under its own names such as ops, up and
 * note.txt. Service calls go through Files or Call, which assert a 200 answer. Raw Send is used
 * where an error status is itself the expected result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using Xunit;

namespace PELTAVEX.Tests
{
    [Collection("site")]
    public class SiteTests
    {
        readonly SiteFixture site;
        public SiteTests(SiteFixture site) { this.site = site; }


        [Fact]
        public void RootRedirectsToTheExplorer()
        {
            var r = site.Get("/");
            Assert.Equal(302, r.Status);
            Assert.Equal("/FileExplorer", r.Location);
        }

        [Fact]
        public void InformationPagesAnswer()
        {
            string config = site.Get("/FileExplorer/ConfigSystem.aspx").Body;
            // The configuration page shows ~/bin without rights and the site root as writable. The
            // diagnosis check expects the 64-bit system text, so it depends on the host.
            Assert.Contains("\"~/bin\"</span> [---]", config);
            Assert.Contains("\"~/\" 可写", config);
            Assert.Contains("64位操作系统", site.Get("/FileExplorer/SystemEnvironment/Diagnosis.aspx").Body);
            var about = site.Get("/FileExplorer/AboutUs.aspx");
            Assert.Equal(200, about.Status);
            Assert.Contains("PELTAVEX File Explorer", about.Body);
        }

        [Fact]
        public void FileOperationsThroughTheService()
        {
            Assert.True(site.Files("NewFolder", new { path = "~/", name = "ops" })["success"]);
            Assert.True(Directory.Exists(site.PathOf("ops")));
            Assert.True(site.Files("NewFile", new { path = "~/ops/", name = "a.txt" })["success"]);
            // A .bin name is refused and nothing is created, while .txt is accepted.
            Assert.False(site.Files("NewFile", new { path = "~/ops/", name = "a.bin" })["success"]);
            Assert.False(File.Exists(site.PathOf("ops/a.bin")));

            Assert.True(site.Files("Rename", new { path = "~/ops/a.txt", newName = "b.txt" })["success"]);
            Assert.True(File.Exists(site.PathOf("ops/b.txt")));
            // Renaming, copying or moving Web.config, or moving a file into bin, fails and leaves
            // the files where they were.
            Assert.False(site.Files("Rename", new { path = "~/Web.config", newName = "x.config" })["success"]);
            Assert.True(site.Files("NewFolder", new { path = "~/ops/", name = "to" })["success"]);
            Assert.True(site.Files("Copy", new { paths = "~/ops/b.txt", newPath = "~/ops/to" })["success"]);
            Assert.True(File.Exists(site.PathOf("ops/b.txt")) && File.Exists(site.PathOf("ops/to/b.txt")));
            Assert.True(site.Files("NewFile", new { path = "~/ops/", name = "c.txt" })["success"]);
            Assert.True(site.Files("Cut", new { paths = "~/ops/c.txt", newPath = "~/ops/to" })["success"]);
            Assert.True(!File.Exists(site.PathOf("ops/c.txt")) && File.Exists(site.PathOf("ops/to/c.txt")));
            Assert.False(site.Files("Copy", new { paths = "~/Web.config", newPath = "~/ops/to" })["success"]);
            Assert.False(File.Exists(site.PathOf("ops/to/Web.config")));
            Assert.False(site.Files("Cut", new { paths = "~/ops/to/c.txt", newPath = "~/bin/" })["success"]);
            Assert.True(File.Exists(site.PathOf("ops/to/c.txt")));

            // Compressing the folder keeps it as the zip's root, so extracting into x gives
            // x/to/c.txt.
            Assert.True(site.Files("Compress", new { paths = "~/ops/to", dest = "~/ops/", zipName = "to.zip" })["success"]);
            Assert.True(site.Files("NewFolder", new { path = "~/ops/", name = "x" })["success"]);
            Assert.True(site.Files("Extract", new { path = "~/ops/to.zip", dest = "~/ops/x/" })["success"]);
            Assert.True(File.Exists(site.PathOf("ops/x/to/c.txt")));
            Assert.False(site.Files("Extract", new { path = "~/ops/to.zip", dest = "~/bin/" })["success"]);
            Assert.False(Directory.Exists(site.PathOf("bin/to")));
            using (ZipFile z = new ZipFile())
            {
                z.AddEntry("Default.aspx", "bad");
                z.AddEntry("bin/bad.dll", "bad");
                z.AddEntry("ops/from-zip.txt", "ok");
                z.Save(site.PathOf("ops/site.zip"));
            }
            // The extract as a whole succeeds, yet only the entry outside protected places lands:
            // Default.aspx keeps its content and bin/bad.dll is not written.
            Assert.True(site.Files("Extract", new { path = "~/ops/site.zip", dest = "~/", overwrite = true })["success"]);
            Assert.True(File.Exists(site.PathOf("ops/from-zip.txt")));
            Assert.NotEqual("bad", File.ReadAllText(site.PathOf("Default.aspx")));
            Assert.False(File.Exists(site.PathOf("bin/bad.dll")));

            // One file is answered with its own URL path. Several paths are answered with the URL
            // of a zip built from them, which the site then serves.
            Assert.Equal("/ops/b.txt", site.Files("DownloadFiles", new { paths = "~/ops/b.txt" })["message"]);
            dynamic download = site.Files("DownloadFiles", new { paths = "~/ops/b.txt,~/ops/to" });
            Assert.True(download["success"]);
            string zip = site.PathOf(((string)download["message"]).TrimStart('/'));
            using (ZipFile z = ZipFile.Read(zip))
                Assert.Equal(new[] { "b.txt", "to/b.txt", "to/c.txt" }, z.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n));
            Assert.Equal(200, site.Get((string)download["message"]).Status);
            // One protected path in the list makes the whole download fail.
            Assert.False(site.Files("DownloadFiles", new { paths = "~/ops/b.txt,~/Web.config" })["success"]);

            // Paths are passed as one comma-separated string.
            Assert.True(site.Files("Delete", new { paths = "~/ops/x,~/ops/b.txt", recursive = true })["success"]);
            Assert.False(Directory.Exists(site.PathOf("ops/x")) || File.Exists(site.PathOf("ops/b.txt")));
            Assert.False(site.Files("Delete", new { paths = "~/Web.config", recursive = false })["success"]);
            Assert.True(File.Exists(site.PathOf("Web.config")));
        }

        [Fact]
        public void TextIsSavedAsTheEditorEscapesItAndReadBack()
        {
            Assert.True(site.Files("NewFile", new { path = "~/", name = "note.txt" })["success"]);
            // JavaScript's escape("中文 a+b=1%") 
            string escaped = "%u4E2D%u6587%20a+b%3D1%25";
            Assert.True(site.Call("TextFileService.asmx", "SaveFile", new { path = "~/note.txt", content = escaped })["success"]);
            // GetFileContent's d is the text itself, decoded from the escaped form it was saved
            // in.
            Assert.Equal("中文 a+b=1%", site.Call("TextFileService.asmx", "GetFileContent", new { path = "~/note.txt" }));

            Assert.False(site.Call("TextFileService.asmx", "SaveFile", new { path = "~/Web.config", content = "x" })["success"]);
            Assert.Contains("<configuration>", File.ReadAllText(site.PathOf("Web.config")));
            // Send is used directly because Call would assert a 200. Reading Web.config answers
            // 500 with none of its content.
            var read = site.Send("/FileExplorer/WebServices/TextFileService.asmx/GetFileContent", Encoding.UTF8.GetBytes("{\"path\":\"~/Web.config\"}"), "application/json; charset=utf-8");
            Assert.Equal(500, read.Status);
            Assert.DoesNotContain("<configuration>", read.Body);
        }

        [Fact]
        public void UploadArrivesInChunksAndStaysInsideTheBase()
        {
            Assert.True(site.Files("NewFolder", new { path = "~/", name = "up" })["success"]);
            // Two chunks of the same name are appended in order. Each answer carries result on
            // success and error on refusal.
            Assert.Contains("\"result\"", Upload("~/up/", "big.txt", 0, 2, "hello "));
            Assert.Contains("\"result\"", Upload("~/up/", "big.txt", 1, 2, "world"));
            Assert.Equal("hello world", File.ReadAllText(site.PathOf("up/big.txt")));

            // A name climbing out of the target folder is refused, and no file appears beside the
            // site copy.
            string refused = Upload("~/up/", "../../evil.txt", 0, 1, "bad");
            Assert.Contains("\"error\"", refused);
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(site.Root), "evil.txt")));
            Assert.Contains("\"error\"", Upload("~/", "Web.config", 0, 1, "bad"));
            Assert.Contains("<configuration>", File.ReadAllText(site.PathOf("Web.config")));
        }

        /// <summary>
        /// Builds a multipart form by hand, with name, chunk and chunks fields followed by a file
        /// part, and returns the raw answer body. The path goes in the query string, data-escaped.
        /// </summary>
        string Upload(string path, string name, int chunk, int chunks, string content)
        {
            string boundary = "----peltavex";
            var body = new StringBuilder();
            foreach (var field in new Dictionary<string, string> { { "name", name }, { "chunk", chunk.ToString() }, { "chunks", chunks.ToString() } })
                body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
            body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"blob\"\r\nContent-Type: application/octet-stream\r\n\r\n" + content + "\r\n--" + boundary + "--\r\n");
            return site.Send("/FileExplorer/WebServices/Upload.ashx?path=" + System.Uri.EscapeDataString(path), Encoding.UTF8.GetBytes(body.ToString()), "multipart/form-data; boundary=" + boundary).Body;
        }
    }
}
