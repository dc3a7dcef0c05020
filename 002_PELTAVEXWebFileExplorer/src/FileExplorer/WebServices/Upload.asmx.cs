/*
 * HTTP handler for chunked uploads. It decodes the target folder from the path parameter, rewrites
 * it under config.BasePath, and writes each posted chunk to the named file: chunk 0 creates the
 * file and later chunks append to it. Every reply is a JSON-RPC style text body, and any exception
 * becomes an error object with code 102.
 */
using System;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.Caching;
using System.Web.Security;
using System.Web.Profile;
using System.Web;
using System.Web.Script.Serialization;
using System.IO;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;
using PELTAVEX.Helpers.Files;
using PELTAVEX.Web.FileExplorer.FileExplorer;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.WebServices
{
    /// <summary>
    /// Upload，用于上传文件
    /// </summary>
    public class Upload : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                FileExplorerConfig config = new FileExplorerConfig(context.Server);
                //获取上传路径
                string path = context.Request["path"] ?? "";
                // Reverses the encodeURI applied by the uploader page, before the "~/" rewrite.
                path = Microsoft.JScript.GlobalObject.decodeURI(path);
                if (string.IsNullOrEmpty(path))
                {
                    path = "~/";
                }
                path = path.Replace("~/", config.BasePath);
                
                //获取Chunk参数
                int chunk = context.Request["chunk"] != null ? int.Parse(context.Request["chunk"]) : 0;
                int chunks = context.Request["chunks"] != null ? int.Parse(context.Request["chunks"]) : 0;
                //获取文件名
                string fileName = context.Request["name"] != null ? context.Request["name"] : string.Empty;
                //获取上传文件
                HttpPostedFile chunkFile = context.Request.Files[0];
                
                //保存到磁盘
                string save_UploadPath = context.Server.MapPath(path);
                // GetFullPath resolves ".." in fileName, so the containment test below sees the
                // real target.
                string save_FilePath = Path.GetFullPath(Path.Combine(save_UploadPath, fileName));
                // The file must lie strictly inside the mapped base folder and must also pass the
                // write rule for its virtual path.
                if (!IsInsideFolder(save_FilePath, context.Server.MapPath(config.BasePath)) || !new FileService().Allowed(path + "/" + fileName, "w"))
                {
                    throw new UnauthorizedAccessException("上传路径无效");
                }
                // Chunk 0 truncates any existing file and later chunks append, so chunks must
                // arrive in order.
                using (FileStream fs = new FileStream(save_FilePath, chunk == 0 ? FileMode.Create : FileMode.Append))
                {
                    //保存文件
                    byte[] bytes = new byte[chunkFile.InputStream.Length];
                    chunkFile.InputStream.Read(bytes, 0, bytes.Length);
                    fs.Write(bytes, 0, bytes.Length);
                }
                //返回成功
                context.Response.ContentType = "text/plain";
                context.Response.Write("{\"jsonrpc\" : \"2.0\", \"result\" : \"上传成功\", \"id\" : \"id\"}");
            }
            catch (Exception ex)
            {
                context.Response.ContentType = "text/plain";
                // JavaScriptStringEncode stops quotes or backslashes in the message from breaking
                // the JSON string.
                context.Response.Write("{\"jsonrpc\" : \"2.0\", \"error\" : {\"code\": 102, \"message\": \"" + HttpUtility.JavaScriptStringEncode(ex.Message) + "\"}, \"id\" : \"id\"}");
            }
        }
        public bool IsReusable
        {
            get
            {
                // Returning false means ASP.NET does not reuse one handler instance for several
                // requests.
                return false;
            }
        }

        /// <summary>
        /// Normalizes folder and appends a separator, then requires fullPath to start with it and
        /// be longer. Example: C:\site\files becomes C:\site\files\, so C:\site\files2\x fails the
        /// prefix test and C:\site\files\ itself fails the length test.
        /// </summary>
        internal static bool IsInsideFolder(string fullPath, string folder)
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && fullPath.Length > root.Length;
        }
    }
}
