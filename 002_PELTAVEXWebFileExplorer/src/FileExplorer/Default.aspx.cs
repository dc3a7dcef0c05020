/*
 * Builds the main explorer page. It sets the title and language selector from config, settles the
 * starting path from the request, and writes three absolute base URLs into an inline script for
 * the client code. rootPath is set to "~/" in Page_Load, and GetRelativePath and GetPath compare
 * against it, so they rely on Page_Load having run first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;

namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class Default : FileExplorerPage
    {
        private string rootPath;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.Title = string.Format("{0} {1}", lang.Get("APP_TITLE"), config.Version);
            ltrLanguage.Text = config.LanguageSelectBox();
            lbVersion.Text = config.Version;

            lbAboutTitle.Text = lang.Get("APP_TITLE");
            //拿到目录的绝对路径
            rootPath = "~/";

            hfCurrentPath.Value = GetRelativePath();

            litScript.Text = string.Format("var base_url = \"{0}\";", VirtualPathUtility.ToAbsolute(rootPath));
            litScript.Text += string.Format("var file_base_url = \"{0}\";", VirtualPathUtility.ToAbsolute(config.BasePath));
            litScript.Text += string.Format("var fe_url = \"{0}\";", VirtualPathUtility.ToAbsolute(config.FileExplorerPath));
        }

        public string GetRelativePath()
        {
            string path = Request["Path"];
            // A request path that is empty or does not start with "~/", such as "/x", falls back
            // to the root "~/".
            if (string.IsNullOrEmpty(path) || !path.StartsWith(rootPath))
            {
                path = rootPath;
            }
            return path;
        }

        /// <summary>
        /// 取得根目录的真实路径
        /// </summary>
        /// <returns></returns>
        public string GetPath()
        {
            string path = GetRelativePath();
            string realPath = Server.MapPath(path);
            // If the mapped folder does not exist, the physical root folder is returned instead.
            if (!System.IO.Directory.Exists(realPath))
            {
                realPath = Server.MapPath(rootPath);
            }

            return realPath;
        }
    }
}
