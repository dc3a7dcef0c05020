using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using PELTAVEX.Helpers.Files;

namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class TextEditor : FileExplorerPage
    {
        private string rootPath = "~/";

        protected void Page_Load(object sender, EventArgs e)
        {
            string path = Request["Path"];
            string basePath = Request["BasePath"];
            if (path != null)
            {
                FileExplorerConfig config = new FileExplorerConfig(Server);
                if (!string.IsNullOrEmpty(basePath))
                {
                    litScript.Text += string.Format("var ori_path = \"{0}\";", path);
                    if (!path.StartsWith("http"))
                    {
                        path = Path.Combine(basePath, path);
                    }
                }
                else
                {
                    path = path.Replace("~/", config.BasePath);
                }
                string realPath = Server.MapPath(path);

                litScript.Text += string.Format("var syntax = '{0}';\n", GetFileSyntax(realPath));
                litScript.Text += string.Format("var base_url = \"{0}\";", VirtualPathUtility.ToAbsolute(rootPath));
                litScript.Text += string.Format("var file_path = \"{0}\";", path);

                if (File.Exists(realPath))
                {
                    tbEditor.Text = FileHelper.ReadTextFile(realPath);
                }
                else
                {
                    pnlNoFile.Visible = true;
                    pnlEditor.Visible = false;
                }
            }
            else
            {
                pnlNoFile.Visible = true;
                pnlEditor.Visible = false;
            }
        }

        private string GetFileSyntax(string path)
        {
            FileInfo info = new FileInfo(path);
            if (".xml,.config".Contains(info.Extension))
            {
                return "xml";
            }
            else if (".html,.htm,.htmlx,.asp,.aspx".Contains(info.Extension))
            {
                return "html";
            }
            else if (".js".Contains(info.Extension))
            {
                return "js";
            }
            else if (".css".Contains(info.Extension))
            {
                return "css";
            }
            else if (".php".Contains(info.Extension))
            {
                return "php";
            }
            else if (".vb,.cs".Contains(info.Extension))
            {
                return "vb";
            }
            else if (".sql".Contains(info.Extension))
            {
                return "sql";
            }
            else
            {
                return "brainfuck";
            }
        }
    }
}
