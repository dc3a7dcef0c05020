/*
 * Landing page that, on every load, redirects the browser to the URL stored under the
 * FileExplorerPath app setting.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;

namespace PELTAVEX.Web.FileExplorer
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            this.Response.Redirect(ConfigurationManager.AppSettings.Get("FileExplorerPath"));
        }
    }
}
