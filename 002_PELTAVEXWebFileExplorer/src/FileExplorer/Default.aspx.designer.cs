namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.Literal litScript;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal ltrLanguage;

        protected global::System.Web.UI.WebControls.TextBox tbSearchKeyword;

        protected global::System.Web.UI.WebControls.Label lbAboutTitle;

        protected global::System.Web.UI.WebControls.Label lbVersion;

        protected global::System.Web.UI.WebControls.TextBox tbCurrentPath;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrentPath;
    }
}
