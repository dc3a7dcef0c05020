/*
 * User control code-behind that maps the request's Path value to a physical path on load and
 * builds a FileInfo only when that file exists.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.UserControls
{
    public partial class FileInfomation : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string retPath = Server.MapPath(Request["Path"]);
            if (File.Exists(retPath))
            {
                FileInfo file = new FileInfo(retPath);
            }
        }
    }
}
