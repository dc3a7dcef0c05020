/*
 * Code-behind for a user control whose load handler does no work.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.UserControls
{
    public partial class MoveFile : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
