/*
 * Emits the client-side settings that the upload widget reads: a max_file_size string, a filters
 * array and the upload handler URL carrying the target folder. The three JavaScript statements are
 * joined into litScript in that order.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using PELTAVEX.Helpers.Files;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;

namespace PELTAVEX.Web.FileExplorer.FileExplorer
{
    public partial class FileUploader : FileExplorerPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string curPath = Request["path"];
            string filter = Request["filters"];
            if (string.IsNullOrEmpty(curPath))
            {
                // A missing path means the application root.
                curPath = "~/";
            }

            //获取max_file_size
            var section = (System.Web.Configuration.HttpRuntimeSection)ConfigurationManager.GetSection("system.web/httpRuntime");
            string max_file_size = "10mb";
            // MaxRequestLength is in kilobytes, so it is multiplied by 1024 to get bytes; 4096
            // becomes 4194304. The L suffix keeps the product a long. Without the httpRuntime
            // section, the literal "10mb" stays.
            if (section != null) { max_file_size = FileHelper.SizeToString(section.MaxRequestLength * 1024L); }

            //js字符串
            string javascriptMaxSize = string.Format("var max_file_size = \"{0}\";\n", max_file_size);
            string javascriptFilter = "var filters = [ { title: \"文件\", extensions: \"*\" } ];\n";
            if (!string.IsNullOrEmpty(filter))
            {
                // Only "image" and "zip" change the filter; any other value keeps the all-files
                // default.
                switch (filter)
                {
                    case "image":
                        javascriptFilter = "var filters = [ { title: \"图片\", extensions: \"jpg,gif,png,bmp,svg\" } ];\n";
                        break;
                    case "zip":
                        javascriptFilter = "var filters = [ { title: \"Zip 压缩包\", extensions: \"zip\" } ];\n";
                        break;
                }
            }
            // The path is URI-encoded here, and the Upload handler decodes it again before using
            // it.
            string javascriptUrl = string.Format("var url = \"WebServices/Upload.ashx?path={0}\";\n", Microsoft.JScript.GlobalObject.encodeURI(curPath));
            
            //输出js字符串
            litScript.Text = javascriptMaxSize + javascriptFilter + javascriptUrl;
        }
    }
}
