/*
 * Renders a fixed-label HTML list of process and machine facts for a diagnostic page: domain,
 * user, system folder, OS, the 64-bit flags and the working directory. The labels are hard-coded
 * Chinese text rather than taken from the language files, unlike the similar method in the config
 * class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;


namespace PELTAVEX.Web.FileExplorer.FileExplorer.SystemEnvironment
{
    public partial class Diagnosis : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public string GetSystemVariables()
        {
            string html = "<ul>";
            html += string.Format("<li><label>用户域名：</label>{0}</li>", Environment.UserDomainName);
            html += string.Format("<li><label>用户名：</label>{0}</li>", Environment.UserName);
            html += string.Format("<li><label>系统文件夹：</label>{0}</li>", Environment.SystemDirectory);
            html += string.Format("<li><label>操作系统：</label>{0}</li>", Environment.OSVersion);
            // Booleans are shown as yes/no words in the label language, not as True/False.
            html += string.Format("<li><label>64位线程：</label>{0}</li>", Environment.Is64BitProcess ? "是" : "否");
            html += string.Format("<li><label>64位操作系统：</label>{0}</li>", Environment.Is64BitOperatingSystem ? "是" : "否");
            html += string.Format("<li><label>所在路径：</label>{0}</li>", Environment.CurrentDirectory);
            html += "</ul>";
            return html;
        }
    }
}
