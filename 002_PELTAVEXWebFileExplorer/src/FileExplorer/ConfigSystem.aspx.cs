/*
 * Diagnostics page that builds a FileExplorerConfig from the server. It writes the config's system
 * variables, its editable-path test and its protected path list into three literals, as the text
 * those calls return.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PELTAVEX.Helpers.Files;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;

namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class ConfigSystem : FileExplorerPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            FileExplorerConfig config = new FileExplorerConfig(this.Server);
            this.litSystemVariables.Text = config.GetSystemVariables();
            this.litEditablePathTest.Text = config.TestEditablePaths();
            this.litProtectedPaths.Text = config.GetProtectedPaths();
        }
    }
}
