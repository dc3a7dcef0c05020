namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class TextEditor
    {
        protected global::System.Web.UI.WebControls.Literal litScript;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel pnlNoFile;

        protected global::System.Web.UI.WebControls.Panel pnlEditor;

        protected global::System.Web.UI.WebControls.TextBox tbEditor;
    }
}
