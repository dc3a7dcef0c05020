namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class AboutUs
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
