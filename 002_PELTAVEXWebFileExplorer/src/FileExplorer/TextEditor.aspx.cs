/*
 * Shows a text file in the editor. The Path request value becomes a virtual path, either by
 * combining it with BasePath or by replacing "~/" with the configured base path, and that path is
 * mapped to disk. Script variables give the client the syntax mode, the base URL and the file
 * path. The file text is loaded only when the file exists, lies inside the base folder and passes
 * the read check; otherwise the no-file panel replaces the editor.
 */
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
            // Without a Path value, only the no-file panel shows.
            if (path != null)
            {
                FileExplorerConfig config = new FileExplorerConfig(Server);
                if (!string.IsNullOrEmpty(basePath))
                {
                    // The request path is kept for the client before it is rewritten.
                    litScript.Text += string.Format("var ori_path = \"{0}\";", HttpUtility.JavaScriptStringEncode(path));
                    // Values starting with "http" are not combined with BasePath.
                    if (!path.StartsWith("http"))
                    {
                        path = Path.Combine(basePath, path);
                    }
                }
                else
                {
                    // Every "~/" is replaced: with base path "~/files/", "~/a/b.txt" becomes
                    // "~/files/a/b.txt".
                    path = path.Replace("~/", config.BasePath);
                }
                string realPath = Server.MapPath(path);

                litScript.Text += string.Format("var syntax = '{0}';\n", GetFileSyntax(realPath));
                litScript.Text += string.Format("var base_url = \"{0}\";", VirtualPathUtility.ToAbsolute(rootPath));
                litScript.Text += string.Format("var file_path = \"{0}\";", HttpUtility.JavaScriptStringEncode(path));

                // The full path is normalised first, so ".." segments are resolved before the
                // inside-folder test; all three conditions must hold.
                if (File.Exists(realPath) && WebServices.Upload.IsInsideFolder(Path.GetFullPath(realPath), Server.MapPath(config.BasePath)) && new WebServices.FileService().Allowed(path, "r"))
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

        /// <summary>
        /// Maps an extension to an editor mode by wrapping it in commas and searching
        /// comma-delimited lists. ".js" matches ",.js," but ".j" matches nothing. The comparison is
        /// case-sensitive, so ".JS" and files with no extension (",,") get the final fallback mode.
        /// </summary>
        private string GetFileSyntax(string path)
        {
            FileInfo info = new FileInfo(path);
            string extension = "," + info.Extension + ",";
            if (",.xml,.config,".Contains(extension))
            {
                return "xml";
            }
            else if (",.html,.htm,.htmlx,.asp,.aspx,".Contains(extension))
            {
                return "html";
            }
            else if (",.js,".Contains(extension))
            {
                return "js";
            }
            else if (",.css,".Contains(extension))
            {
                return "css";
            }
            else if (",.php,".Contains(extension))
            {
                return "php";
            }
            else if (",.vb,.cs,".Contains(extension))
            {
                return "vb";
            }
            else if (",.sql,".Contains(extension))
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
