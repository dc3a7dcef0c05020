namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class ConfigSystem
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal litSystemVariables;

        protected global::System.Web.UI.WebControls.Literal litEditablePathTest;

        protected global::System.Web.UI.WebControls.Literal litProtectedPaths;
    }
}
