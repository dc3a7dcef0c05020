namespace PELTAVEX.Web.FileExplorer.FileExplorer.UserControls
{
    public partial class ContentList
    {
        protected global::System.Web.UI.WebControls.Literal ltrListItem;
    }
}
