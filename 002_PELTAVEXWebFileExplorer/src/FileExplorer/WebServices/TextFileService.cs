/*
 * Script-callable web service that reads and saves text files for the editor. Each method maps the
 * virtual path to disk and requires it to lie inside the configured base folder. The path must
 * also pass FileService's permission check with "r" or "w", and the file I/O is then handed to
 * FileHelper.
 */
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
            // Only this read method redirects "~/"-rooted paths under the base path. A refused
            // read reaches the client as an exception, not as a JSON failure.
            path = path.Replace("~/", config.BasePath);
            string realPath = Server.MapPath(path);
            if (!Upload.IsInsideFolder(System.IO.Path.GetFullPath(realPath), Server.MapPath(config.BasePath)) || !new FileService().Allowed(path, "r"))
            {
                throw new UnauthorizedAccessException("文件被保护，您无法读取此文件");
            }
            string content = FileHelper.ReadTextFile(realPath);
            return content;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public JsonResponse SaveFile(string path, string content)
        {
            // Content arrives escaped and is unescaped with the JScript unescape before saving.
            // The path is not rewritten here, so it must already be the full virtual path, and a
            // refused save returns success false instead of throwing.
            string contentUnescape = GlobalObject.unescape(content);
            if (!Upload.IsInsideFolder(System.IO.Path.GetFullPath(Server.MapPath(path)), Server.MapPath(config.BasePath)) || !new FileService().Allowed(path, "w"))
            {
                return new JsonResponse { success = false, message = "文件被保护，您无法修改此文件" };
            }
            path = Server.MapPath(path);
            return FileHelper.SaveTextFile(path, contentUnescape);
        }
    }
}
