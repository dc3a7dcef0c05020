/*
 * Page code-behind that inherits the shared config and language setup and adds no logic of its
 * own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class AboutUs : FileExplorerPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
