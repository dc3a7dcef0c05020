/*
 * Base page for the explorer. In Page_Init it loads a fresh config and picks the language: a
 * "lang" request value comes first and is remembered in session, then a session value, then the
 * file's value.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;


namespace PELTAVEX.Web.FileExplorer
{
    public class FileExplorerPage : Page
    {
        protected FileExplorerConfig config;
        protected LanguageDictionary lang;

        protected void Page_Init(object sender, EventArgs e)
        {
            //读取配置因为，如果当前类为page，做配置变的是page的内容

            config = new FileExplorerConfig(Server);

            //替换language
            if (Request["lang"] != null)
            {
                // This changes only the in-memory config; nothing is saved to the file here.
                config.Language = Request["lang"];
                Session["lang"] = config.Language;
            }
            else if (Session["lang"] != null)
            {
                config.Language = Session["lang"].ToString();
            }
            lang = new LanguageDictionary(config.Language, Server);
        }
    }
}
