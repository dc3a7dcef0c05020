using System.Text.RegularExpressions;
using Xunit;

namespace PELTAVEX.Tests
{
    [Collection("site")]
    public class ExplorerPageTests
    {
        readonly SiteFixture site;
        public ExplorerPageTests(SiteFixture site) { this.site = site; }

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
            Assert.Equal("File Explorer 1.0", Title(""));
            Assert.Equal("文件管理器 1.0", Title("?lang=zh"));
        }
    }
}
