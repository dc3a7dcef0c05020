/*
 * Builds the rows of a folder listing as raw HTML. Each subfolder, then each file, becomes a table
 * row with a checkbox and a link that both carry the virtual path, plus a readable size, the last
 * write time, the extension and the ToString of its access-control object. The joined rows are
 * placed in a literal.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using PELTAVEX.Helpers.Files;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.UserControls
{
    public partial class ContentList : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// relativePath is prefixed directly to each name, so it must end with "/": "~/docs/" plus
        /// "a.txt" gives "~/docs/a.txt".
        /// </summary>
        public void LoadContentList(string relativePath, string physicalPath)
        {
            string html = "";
            string absolutePath = VirtualPathUtility.ToAbsolute(relativePath);

            DirectoryInfo dir = new DirectoryInfo(physicalPath);
            //文件夹
            DirectoryInfo[] dirInfos = dir.GetDirectories();
            foreach (DirectoryInfo tdir in dirInfos)
            {
                string fsize = FileHelper.SizeToString(FileHelper.GetDirectorySize(tdir.FullName));

                html += string.Format("<tr><td><input class='fe-select-path' type='checkbox' value='{0}'/></td><td><a href='javascript:void(0)' class='dir cmd-loadinfo' rel='{0}'>{1}</a></td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>",
                    relativePath + tdir.Name, tdir.Name, fsize, tdir.LastWriteTime, tdir.Extension, tdir.GetAccessControl().ToString());
            }
            //文件
            FileInfo[] fileInfos = dir.GetFiles();
            foreach (FileInfo tfile in fileInfos)
            {
                string extension = "";
                // A file with no extension has an empty Extension, so Substring(1) throws and the
                // empty default is kept. For "a.txt" this gives "txt", which also becomes a CSS
                // class on the link.
                try
                {
                    extension = tfile.Extension.Substring(1);
                }
                catch (Exception) { }

                string fsize = FileHelper.SizeToString(tfile.Length);

                html += string.Format("<tr><td><input class='fe-select-path' type='checkbox' value='{0}'/></td><td><a href='javascript:void(0)' class='file {4} cmd-loadinfo' rel='{0}'>{1}</a></td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>",
                    relativePath + tfile.Name, tfile.Name, fsize, tfile.LastWriteTime, extension, tfile.GetAccessControl().ToString());
            }

            ltrListItem.Text = html;
        }
    }
}
