/*
 * Script-callable web service behind the explorer's browsing and file operations. The constructor
 * loads the config and language dictionary that every method uses. A typical call rewrites a
 * client path beginning with "~" onto config.BasePath, asks Allowed about the operation ("r" read,
 * "w" write, any other value delete), then maps the path to disk and hands the work to FileHelper,
 * ZipHelper or ThumbnailHelper. The Get methods throw UnauthorizedAccessException when refused.
 * Methods returning JsonResponse report a refusal with success false instead. Listings are
 * filtered item by item through the same Allowed check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;
using System.IO;
using System.Web.UI;
using PELTAVEX.Web.FileExplorer.FileExplorer.Config;
using PELTAVEX.Helpers.Files;
using PELTAVEX.Helpers.Files.Resource;
using PELTAVEX.Helpers.Base;
using System.Web.UI.WebControls;

namespace PELTAVEX.Web.FileExplorer.FileExplorer.WebServices
{
    /// <summary>
    /// FileService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class FileService : System.Web.Services.WebService
    {
        /// <summary>
        /// Shared refusal text, thrown by the read methods and returned by Cut, Copy, Compress,
        /// Extract and DownloadFiles.
        /// </summary>
        private const string ProtectedMessage = "所选的文件和文件夹被保护，您无法访问这些文件或文件夹";
        private FileExplorerConfig config;
        private LanguageDictionary dictionary;

        /// <summary>
        /// The dictionary depends on config.Language, so config must be built first.
        /// </summary>
        public FileService()
        {
            config = new FileExplorerConfig(this.Server);
            dictionary = new LanguageDictionary(config.Language, Server);
        }

        /// <summary>
        /// Physical path of config.BasePath. It is passed to FileHelper and to the Folder and
        /// FolderFile constructors as the base, and it is prefixed onto "~/" lists in the batch
        /// operations.
        /// </summary>
        public string GetBasePath()
        {
            return Server.MapPath(config.BasePath);
        }

        /// <summary>
        /// Returns the virtual temp path, creating its physical folder first so that DownloadFiles
        /// can write its zip there.
        /// </summary>
        public string GetTempPath()
        {
            string tempPath = config.TempPath;
            string mapPath = Server.MapPath(tempPath);
            if (!Directory.Exists(mapPath))
            {
                Directory.CreateDirectory(mapPath);
            }

            return tempPath;
        }

        /// <summary>
        /// Returns the virtual thumbnail path after making sure its folder exists on disk;
        /// GetFolder writes thumbnails into it.
        /// </summary>
        public string GetThumbPath()
        {
            string thumbPath = config.ThumbConfig.ThumbPath;
            string mapPath = Server.MapPath(thumbPath);
            if (!Directory.Exists(mapPath))
            {
                Directory.CreateDirectory(mapPath);
            }

            return thumbPath;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public FolderFile GetFileInfo(string path)
        {
            // Client paths are rooted at "~"; replacing it with config.BasePath points them into
            // the explorer's base folder before the read check.
            path = path.Replace("~", config.BasePath);
            if (!this.Allowed(path, "r")) throw new UnauthorizedAccessException(ProtectedMessage);
            string mapPath = Server.MapPath(path);
            FolderFile fileInfo = new FolderFile(mapPath, GetBasePath());
            return fileInfo;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public Folder GetFolderInfo(string path)
        {
            path = path.Replace("~", config.BasePath);
            if (!this.Allowed(path, "r")) throw new UnauthorizedAccessException(ProtectedMessage);
            string mapPath = Server.MapPath(path);
            Folder folderInfo = new Folder(mapPath, GetBasePath(), config.Language);
            // Only this method fills Size, through FileHelper.GetDirectorySize; GetFolder does not
            // set it here.
            folderInfo.Size = FileHelper.GetDirectorySize(mapPath);
            return folderInfo;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public Folder GetFolder(string path)
        {
            // Only the "~/" form is rewritten here, whereas GetFolderInfo rewrites every "~".
            path = path.Replace("~/", config.BasePath);
            if (!this.Allowed(path, "r")) throw new UnauthorizedAccessException(ProtectedMessage);
            string mapPath = Server.MapPath(path);
            Folder folderInfo = new Folder(mapPath, GetBasePath(), config.Language);

            // Listing failures do not throw. The exception text is appended to Error and
            // ErrorOccured is set, so the client still receives the folder itself.
            try
            {
                //添加folders
                List<Folder> folders = FileHelper.GetFolderList(mapPath, GetBasePath());
                folderInfo.Folders = new List<Folder>();
                foreach (Folder f in folders)
                {
                    // Each child is checked on its own, so a protected subfolder is hidden even
                    // when its parent is readable.
                    if (this.Allowed(f.RelativePath, "r"))
                    {
                        folderInfo.Folders.Add(f);
                    }
                }
                //添加files
                List<FolderFile> files = FileHelper.GetFileList(mapPath, GetBasePath(), "");
                folderInfo.Files = new List<FolderFile>();
                foreach (FolderFile f in files)
                {
                    if (this.Allowed(f.RelativePath, "r"))
                    {
                        folderInfo.Files.Add(f);
                    }
                }
            }
            catch (Exception ex)
            {
                // 如果有网络文件系统的权限问题，将导致异常
                folderInfo.ErrorOccured = true;
                folderInfo.Error += ex.Message;
            }


            //生成Thumbnail
            try
            {
                // Thumbnails are generated after the listing. A failure here only appends to Error
                // and leaves ErrorOccured unchanged.
                ThumbnailHelper.GenerateThumbnailsInFolder(mapPath, GetBasePath(), Server.MapPath(GetThumbPath()));
            }
            catch (Exception ex)
            {
                // 如果有网络文件系统的权限问题，将导致异常
                folderInfo.Error += ex.Message;
            }

            return folderInfo;
        }

        /// <summary>
        /// Decides whether the current user may perform the operation on a path. It gathers rules
        /// whose RelativePath equals the normalized path or is an ancestor of it, and whose flag
        /// for this type is false; if there are none, the answer is true. Otherwise, any role from
        /// any matching rule that the user holds grants access. Example: a rule "~/Data" with
        /// AllowWrite false refuses "w" on "~/Data/a.txt" unless the user is in one of its roles,
        /// while "~/Database" is not covered. The Upload handler calls this through a new
        /// FileService instance.
        /// </summary>
        public bool Allowed(string relativePath, string type)
        {
            // 被保护路径之下的路径同样被保护
            relativePath = AppRelative(relativePath);

            IEnumerable<ProtectedPath> protectPaths;
            if (type == "r")
            {
                protectPaths = config.ProtectedPaths.Where(p => (Covers(p.RelativePath, relativePath) && p.AllowRead == false));
            }
            else if (type == "w")
            {
                protectPaths = config.ProtectedPaths.Where(p => (Covers(p.RelativePath, relativePath) && p.AllowWrite == false));
            }
            else
            {
                protectPaths = config.ProtectedPaths.Where(p => (Covers(p.RelativePath, relativePath) && p.AllowDelete == false));
            }
            if (protectPaths.Count() > 0)
            {
                foreach(ProtectedPath p in protectPaths)
                {
                    foreach(string role in p.OverrideRoles)
                    {
                        // "Everyone" matches without consulting the user's roles.
                        if(this.User.IsInRole(role) || role == "Everyone")
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 规范化为应用内的虚拟路径，不带结尾的“/”（“..”越过根目录时抛出异常）
        /// </summary>
        private static string AppRelative(string path)
        {
            // Example: " ~\Docs\a\ " is trimmed, gets forward slashes and loses its trailing
            // slash, giving "~/Docs/a".
            return VirtualPathUtility.ToAppRelative(path.Trim().Replace('\\', '/')).TrimEnd('/');
        }

        private static bool Covers(string protectedPath, string relativePath)
        {
            // True when relativePath is the protected path itself or lies beneath it. Adding "/"
            // before the prefix test keeps "~/Data" from covering "~/Database". Case is ignored.
            return relativePath.Equals(protectedPath, StringComparison.OrdinalIgnoreCase) || relativePath.StartsWith(protectedPath + "/", StringComparison.OrdinalIgnoreCase);
        }

        private bool AllAllowed(string paths, string type)
        {
            // Every entry of the comma-separated list must pass. An empty list yields true,
            // because All over no items is true.
            return paths.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).All(p => this.Allowed(p, type));
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public List<Folder> GetFolders(string path)
        {
            path = path.Replace("~", config.BasePath);
            if (!this.Allowed(path, "r")) throw new UnauthorizedAccessException(ProtectedMessage);
            string mapPath = Server.MapPath(path);
            // Children are filtered by their own RelativePath, as in GetFolder.
            return FileHelper.GetFolderList(mapPath, GetBasePath()).Where(f => this.Allowed(f.RelativePath, "r")).ToList();
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public List<FolderFile> GetFiles(string path)
        {
            path = path.Replace("~", config.BasePath);
            if (!this.Allowed(path, "r")) throw new UnauthorizedAccessException(ProtectedMessage);
            string mapPath = Server.MapPath(path);
            return FileHelper.GetFileList(mapPath, GetBasePath(), "").Where(f => this.Allowed(f.RelativePath, "r")).ToList();
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse Delete(string paths, bool recursive = false)
        {
            string newPaths = "";
            string[] pathArray = paths.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < pathArray.Length; i++)
            {
                string path = pathArray[i];
                // Paths the user may not delete are dropped without an error, and the rest are
                // rejoined with trailing commas, e.g. "~/a.txt,~/b.txt,".
                if (this.Allowed(path, "x"))
                {
                    newPaths += path + ",";
                }
            }
            
            // The call fails as a whole only when every path is refused.
            if (string.IsNullOrEmpty(newPaths))
            {
                return new JsonResponse {
                    success = false,
                    message = "所选的文件和文件夹被保护，您无法删除这些文件或文件夹"
                };
            }
            else
            {
                // Each "~/" becomes the physical base path, so FileHelper.DeleteFiles receives a
                // comma-separated list of disk paths.
                newPaths = newPaths.Replace("~/", GetBasePath());
                JsonResponse response = FileHelper.DeleteFiles(newPaths, recursive);
                return response;
            }

        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse Rename(string path, string newName)
        {
            path = path.Replace("~/", config.BasePath);
            if (this.Allowed(path, "w"))
            {
                path = Server.MapPath(path);
                JsonResponse response = FileHelper.Rename(path, newName);
                return response;
            }
            else
            {
                return new JsonResponse
                {
                    success = false,
                    message = "所选的文件和文件夹被保护，您无法修改这些文件或文件夹" 
                };
            }
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse Cut(string paths, string newPath)
        {
            // A move needs delete rights ("x") on every source and write rights on the
            // destination; one refused source fails the whole move.
            if (!AllAllowed(paths, "x") || !this.Allowed(newPath, "w"))
            {
                return new JsonResponse { success = false, message = ProtectedMessage };
            }
            // Sources become disk paths by prefixing the mapped base path, while the destination
            // is rewritten to a virtual path and then mapped.
            paths = paths.Replace("~/", GetBasePath());
            newPath = newPath.Replace("~", config.BasePath);
            newPath = Server.MapPath(newPath);
            JsonResponse response = FileHelper.Cut(paths, newPath);
            return response;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse Copy(string paths, string newPath)
        {
            // Unlike Cut, copying needs only read rights on the sources.
            if (!AllAllowed(paths, "r") || !this.Allowed(newPath, "w"))
            {
                return new JsonResponse { success = false, message = ProtectedMessage };
            }
            paths = paths.Replace("~/", GetBasePath());
            newPath = newPath.Replace("~", config.BasePath);
            newPath = Server.MapPath(newPath);
            JsonResponse response = FileHelper.Copy(paths, newPath);
            return response;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse Compress(string paths, string dest, string zipName)
        {
            // The write check applies to the archive's own path, dest combined with zipName,
            // rather than to dest alone.
            if (!AllAllowed(paths, "r") || !this.Allowed(System.IO.Path.Combine(dest, zipName), "w"))
            {
                return new JsonResponse { success = false, message = ProtectedMessage };
            }
            paths = paths.Replace("~/", GetBasePath());
            dest = dest.Replace("~/", config.BasePath);
            string archiveName = Server.MapPath(System.IO.Path.Combine(dest, zipName));

            JsonResponse response = ZipHelper.GenerateZipFile(paths, archiveName, "", true);
            return response;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse Extract(string path, string dest, bool overwrite = true)
        {
            // The archive needs read rights and the target folder needs write rights.
            if (!this.Allowed(path, "r") || !this.Allowed(dest, "w"))
            {
                return new JsonResponse { success = false, message = ProtectedMessage };
            }
            path = path.Replace("~/", config.BasePath);
            dest = dest.Replace("~/", config.BasePath);
            //解压缩至dest
            string path_map = Server.MapPath(path);
            string dest_map = Server.MapPath(dest);
            //dest之下被保护的路径不解压
            string destPath = AppRelative(dest);
            // Protected rules at or under dest that the user cannot write become dest-relative
            // entries, each listed with and without a trailing "/", for UnzipFile to skip.
            // Example: dest normalized to "~/Files/Site" and a rule "~/Files/Site/conf" give
            // "/conf,/conf/".
            string exceptions = string.Join(",", config.ProtectedPaths.Where(p => Covers(destPath, p.RelativePath) && !this.Allowed(p.RelativePath, "w"))
                .Select(p => p.RelativePath.Substring(destPath.Length) + "," + p.RelativePath.Substring(destPath.Length) + "/"));
            JsonResponse response = ZipHelper.UnzipFile(path_map, dest_map, overwrite, exceptions);
            return response;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse DownloadFiles(string paths)
        {
            if (!AllAllowed(paths, "r"))
            {
                return new JsonResponse { success = false, message = ProtectedMessage };
            }
            // A single path containing a dot is treated as one file and returned directly instead
            // of being zipped. "~/" becomes BasePath and any other "~" is removed.
            if (!paths.Contains(",") && paths.Contains("."))
            {
                JsonResponse response = new JsonResponse();
                response.message = paths.Replace("~/", config.BasePath).Replace("~", "");
                response.success = true;
                return response;
            }
            paths = paths.Replace("~/", GetBasePath());
            // The zip name is stamped with local time to the second, in the format
            // yyyyMMdd_HHmmss.
            string zipName = string.Format("Download_{0}.zip", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            // GetTempPath creates the temp folder. The same virtual path is made absolute for the
            // client URL and mapped for writing.
            string fileUrl = System.IO.Path.Combine(GetTempPath(), zipName);
            string fileAbsPath = VirtualPathUtility.ToAbsolute(fileUrl);
            string mapPath = Server.MapPath(fileUrl);

            var result = ZipHelper.GenerateZipFile(paths, mapPath, "", true);
            if (result.success)
            {
                JsonResponse response = new JsonResponse();
                response.success = true;
                response.message = fileAbsPath;
                return response;
            }
            else
            {
                // On failure, the zip helper's own response is passed through unchanged.
                return result;
            }
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse SetFileAttributes(string path, bool isReadOnly, bool isHidden, bool isSystem, bool isArchive, bool isWritable, bool isBrowsable)
        {
            path = path.Replace("~/", config.BasePath);
            // A refusal message shows the path after the "~/" rewrite, not the mapped disk path.
            if (this.Allowed(path, "w"))
            {
                path = Server.MapPath(path);
                JsonResponse response = FileHelper.SetFileAttributes(path, isReadOnly, isHidden, isSystem, isArchive, isWritable, isBrowsable);
                return response;
            }
            else
            {
                return new JsonResponse
                {
                    success = false,
                    message = string.Format("文件\"{0}\"被保护，您不能对\"{0}\"进行编辑", path)
                };
            }
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse SetFolderAttributes(string path, bool isReadOnly, bool isHidden, bool isSystem, bool isArchive, bool isWritable, bool isBrowsable, bool recursive)
        {
            path = path.Replace("~/", config.BasePath);
            if (this.Allowed(path, "w"))
            {
                path = Server.MapPath(path);
                JsonResponse response = FileHelper.SetFolderAttributes(path, isReadOnly, isHidden, isSystem, isArchive, isWritable, isBrowsable, recursive);
                return response;
            }
            else
            {
                return new JsonResponse
                {
                    success = false,
                    message = string.Format("文件夹\"{0}\"被保护，您不能对\"{0}\"进行编辑", path)
                };
            }
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse NewFile(string path, string name)
        {
            path = path.Replace("~/", config.BasePath);
            // Write permission is checked on the parent folder, not on the new file's name.
            if (this.Allowed(path, "w"))
            {
                string mapPath = Server.MapPath(path);
                JsonResponse response = FileHelper.CreateTextFile(mapPath, name, false, "");
                return response;
            }
            else
            {
                return new JsonResponse
                {
                    success = false,
                    message = string.Format("文件夹\"{0}\"被保护，您不能在\"{0}\"添加文件", path)
                };
            }
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public JsonResponse NewFolder(string path, string name)
        {
            path = path.Replace("~/", config.BasePath);
            // As in NewFile, the check applies to the parent folder that receives the new folder.
            if (this.Allowed(path, "w"))
            {
                string mapPath = Server.MapPath(path);
                JsonResponse response = FileHelper.CreateFolder(mapPath, name);
                return response;
            }
            else
            {
                return new JsonResponse
                {
                    success = false,
                    message = string.Format("文件夹\"{0}\"被保护，您不能在\"{0}\"添加文件夹", path)
                };
            }
        }
    }
}
