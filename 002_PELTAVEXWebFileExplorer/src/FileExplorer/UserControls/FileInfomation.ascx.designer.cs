namespace PELTAVEX.Web.FileExplorer.FileExplorer.UserControls
{
    public partial class FileInfomation
    {
        protected global::System.Web.UI.WebControls.TextBox tbName;
    }
}
