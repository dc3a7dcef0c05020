namespace PELTAVEX.Web.FileExplorer.FileExplorer.UserControls
{
    public partial class DirectoryInformation
    {
        protected global::System.Web.UI.WebControls.TextBox tbName;

        protected global::System.Web.UI.WebControls.Label lbType;

        protected global::System.Web.UI.WebControls.Label lbLocation;

        protected global::System.Web.UI.WebControls.Label lbSize;

        protected global::System.Web.UI.WebControls.Label lbSpace;

        protected global::System.Web.UI.WebControls.Label lbIncluded;

        protected global::System.Web.UI.WebControls.Label lbCreated;

        protected global::System.Web.UI.WebControls.Label lbProperty;
    }
}
