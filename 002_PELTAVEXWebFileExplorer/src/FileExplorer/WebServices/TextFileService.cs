using System;
using System.ComponentModel;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using Microsoft.JScript;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Helpers.Files;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.WebServices
{
    /// <summary>
    /// Summary description for WebService
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class TextFileService : System.Web.Services.WebService
    {
        private FileExplorerConfig config;
        public TextFileService()
        {
            config = new FileExplorerConfig(Server);
            
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public string GetFileContent(string path)
        {
            path = path.Replace("~/", config.BasePath);
            string realPath = Server.MapPath(path);
            string content = FileHelper.ReadTextFile(realPath);
            return content;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public JsonResponse SaveFile(string path, string content)
        {
            string contentUnescape = GlobalObject.unescape(content);
            path = Server.MapPath(path);
            return FileHelper.SaveTextFile(path, contentUnescape);
        }
    }
}
