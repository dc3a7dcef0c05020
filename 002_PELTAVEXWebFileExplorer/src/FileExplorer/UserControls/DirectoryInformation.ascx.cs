/*
 * User control code-behind that, on load, maps the request's Path value to a physical folder and
 * wraps it in a DirectoryInfo.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.UserControls
{
    public partial class DirectoryInformation : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string uri = Request["Path"];
            string retPath = Server.MapPath(uri);
            DirectoryInfo directory = new DirectoryInfo(retPath);
        }
    }
}
