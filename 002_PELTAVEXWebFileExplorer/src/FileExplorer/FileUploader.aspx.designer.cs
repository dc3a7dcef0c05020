namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class FileUploader
    {
        protected global::System.Web.UI.WebControls.Literal litScript;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
