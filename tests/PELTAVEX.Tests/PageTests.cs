/*
 * Checks pages of the running site through the shared SiteFixture. It covers the explorer's start
 * page and its language choice, the uploader script settings built from the query string and
 * configuration, and the text editor's output for present, missing, oddly named and protected
 * files.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace PELTAVEX.Tests
{
    [Collection("site")]
    public class PageTests
    {
        readonly SiteFixture site;
        public PageTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Returns the page title with the surrounding whitespace trimmed. Singleline lets the
        /// match span line breaks.
        /// </summary>
        string Title(string query)
        {
            string page = site.Get("/FileExplorer/Default.aspx" + query).Body;
            return Regex.Match(page, @"<title>\s*(.*?)\s*</title>", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public void PageCarriesPathAndLanguagesAndKeepsTheChosenOne()
        {
            string page = site.Get("/FileExplorer/Default.aspx").Body;
            Assert.Contains("name=\"hfCurrentPath\" value=\"~/\"", page);
            Assert.Contains("<option value='zh'", page);
            Assert.Contains("<option value='en'", page);
            Assert.Equal("File Explorer 1.0", Title("?lang=en"));
            // This request carries no lang and follows the English one on the same cookie
            // container.
            Assert.Equal("File Explorer 1.0", Title(""));
            Assert.Equal("文件管理器 1.0", Title("?lang=zh"));
        }

        [Fact]
        public void UploaderIsSetUpFromTheRequestAndTheConfiguredLimit()
        {
            string page = site.Get("/FileExplorer/FileUploader.aspx?path=~/up%20x/&filters=image").Body;
            Assert.Contains("var url = \"WebServices/Upload.ashx?path=~/up%20x/\";", page);
            Assert.Contains("extensions: \"jpg,gif,png,bmp,svg\"", page);
            Assert.Contains("var max_file_size = \"100 MB\";", page);
            Assert.Contains("node_modules/plupload/js/plupload.full.min.js", page);
        }

        [Fact]
        public void EditorShowsTheFileOrSaysItIsMissing()
        {
            // A fresh name per run keeps this file apart from the others in the shared site root.
            string name = "note-" + Guid.NewGuid().ToString("N") + ".txt";
            File.WriteAllText(site.PathOf(name), "中文 <b>&");
            string page = site.Get("/FileExplorer/TextEditor.aspx?Path=~/" + name).Body;
            Assert.Contains("中文 &lt;b&gt;&amp;</textarea>", page);
            Assert.Contains("var file_path = \"~/" + name + "\";", page);

            string missing = site.Get("/FileExplorer/TextEditor.aspx?Path=~/missing-" + name).Body;
            Assert.Contains("id=\"pnlNoFile\"", missing);
            Assert.DoesNotContain("<textarea", missing);

            // The encoded path holds a double quote and semicolons. In the script the quotes must
            // come back backslash-escaped so the string literal stays whole.
            string quoted = site.Get("/FileExplorer/TextEditor.aspx?Path=~/a%22%3Balert(1)%3B%22.txt").Body;
            Assert.Contains("var file_path = \"~/a\\\";alert(1);\\\".txt\";", quoted);
            // Web.config is shown as no file, and its content does not appear.
            string config = site.Get("/FileExplorer/TextEditor.aspx?Path=Web.config&BasePath=~/").Body;
            Assert.Contains("id=\"pnlNoFile\"", config);
            Assert.DoesNotContain("<configuration>", config);
        }
    }
}
