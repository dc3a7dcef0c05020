namespace PELTAVEX.Web.FileExplorer.FileExplorer.SystemEnvironment
{
    public partial class Diagnosis
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
