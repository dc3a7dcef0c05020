/*
 * Offers file-browser operations as static wrappers around FileHelper and ZipHelper, plus
 * directory listing and measuring. A static table maps a type name to the extensions GetFileList
 * keeps. GetFolderList turns the subdirectories of one folder into Folder entries with web paths,
 * and GetDirectorySize adds up file lengths recursively. The name checks are instance methods;
 * everything else is static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTAVEX.Helpers.Files.Resource;
using PELTAVEX.Helpers.Base;
using Ionic.Zip;

namespace PELTAVEX.Helpers.Files
{
    /// <summary>
    /// 文件辅助类
    /// 注：所有涉及Direcotry和File对象的方法，都是操作的是File System文件系统中的内容
    /// </summary>
    public class ResourceHelper
    {
        #region Fields
        private static readonly IDictionary<string, string[]> fileTypeExtension;
        #endregion

        static ResourceHelper()
        {
            // Only image, flash and compressed have entries, and GetFileList returns every file
            // for any other type name. Extensions are stored lower-case with their dot, matching
            // FileInfo.Extension after ToLower.
            Dictionary<string, string[]> extensions = new Dictionary<string, string[]>();
            extensions.Add("image", new string[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif" });
            extensions.Add("flash", new string[] { ".swf" });
            extensions.Add("compressed", new string[] { ".rar", ".zip", ".gz" });
            fileTypeExtension = extensions;
        }

        #region Methods
        /// <summary>
        /// 验证目录名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ValidateDirectoryName(string name)
        {
            // A single name: no invalid characters, no separators, not "." or "..".
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1 && name.IndexOfAny(new[] { '/', '\\' }) == -1 && name != "." && name != "..";
        }
        /// <summary>
        /// 验证文件名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ValidateFileName(string name)
        {
            // Only the platform's invalid file-name characters are rejected, so . and .. pass
            // here. On Unix that set holds just the null character and the slash, and
            // ValidateDirectoryName additionally rejects the backslash.
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }
        /// <summary>
        /// 验证目录权限
        /// </summary>
        /// <param name="path"></param>
        /// <param name="read"></param>
        /// <param name="write"></param>
        /// <param name="delete"></param>
        /// <returns></returns>
        public bool ValidateFolderPermission(string path, bool read, bool write, bool delete)
        {
            return true;
        }
        #endregion
        #region 文件夹操作
        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static JsonResponse CreateFolder(string path, string folderName)
        {
            return FileHelper.CreateFolder(path, folderName);
        }
        #endregion
        #region 文件操作
        /// <summary>
        /// 创建文本文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="fileName">文件名</param>
        /// <param name="overwrite">是否覆盖同名文件</param>
        /// <param name="preset">预置文本内容</param>
        /// <returns></returns>
        public static JsonResponse CreateTextFile(string path, string fileName, bool overwrite,string preset="")
        {
            return FileHelper.CreateTextFile(path, fileName, overwrite, preset);
        }
        #endregion
        #region ZIP操作
        /// <summary>
        /// 生成一个ZIP文件
        /// </summary>
        /// <param name="files"></param>
        /// <param name="saveTo"></param>
        /// <param name='comment'>文件备注，用来存储版本信息</param>
        public static void GenerateZipFile(List<string> files,string saveTo, string comment)
        {
            // The comment is passed as the third argument with true as the fourth, the same
            // overload PackInstaller uses for its release notes.
            ZipHelper.GenerateZipFile(files,saveTo,comment,true);
        }
        /// <summary>
        /// 解压ZIP文件
        /// </summary>
        /// <param name="file">ZIP文件路径</param>
        /// <param name="unzipTo">解压到路径</param>
        public static void UnzipFile(string file, string unzipTo, bool overwrite)
        {
            ZipHelper.UnzipFile(file, unzipTo, overwrite);
        }
        /// <summary>
        /// 获取ZIP文件信息，一般安装包中利用Comment储存了版本信息
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string GetZipInfo(string file)
        {
            return ZipHelper.GetZipInfo(file);
        }
        #endregion
        #region 目录和文件
        /// <summary>
        /// 获取Directory的总容量，如果目录不存在，返回0
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static long GetDirectorySize(string p)
        {
            try
            {
                // Subdirectories are summed by recursion before the files of this level. Any
                // exception, such as a missing folder or a refused listing, makes that level
                // return 0 and discards what it had added. A failure inside a subdirectory only
                // zeroes that subdirectory, since the recursive call catches its own exceptions.
                long Total_Size = 0;
                // The *.* pattern matches all entries, including names without an extension.
                string[] Directories = Directory.GetDirectories(p, "*.*");
                //计算文件夹容量
                foreach (string dir in Directories)
                {
                    Total_Size += GetDirectorySize(dir);
                }
                //计算文件容量
                string[] Files = Directory.GetFiles(p, "*.*");
                foreach (string file in Files)
                {
                    FileInfo f3 = new FileInfo(file);
                    Total_Size += f3.Length;
                }
                return Total_Size;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// 获取目录
        /// </summary>
        /// <param name="currentDir">当前目录</param>
        /// <param name="physicalPath">物理文件夹</param>
        /// <param name="basePath">带域名的完整基础目录，以斜杠结尾</param>
        /// <returns></returns>
        public static List<Folder> GetFolderList(DirectoryInfo currentDir,string physicalPath, string basePath)
        {
            List<Folder> folders = new List<Folder>();
            // A null directory yields an empty list. The file and folder counts cover direct
            // children only.
            if (currentDir != null)
            {
                DirectoryInfo[] infos = currentDir.GetDirectories();
                foreach (var dir in infos)
                {
                    Folder f = new Folder();
                    f.Name = dir.Name;
                    f.FileCount = dir.GetFiles().Length;//文件数量
                    f.FolderCount = dir.GetDirectories().Length; //文件夹数量
                    f.Path = basePath + dir.FullName.Replace(physicalPath, "").Replace("\\", "/");//目录,相对虚拟路径，相对根目录的路径
                    f.LastModified = dir.LastWriteTime;//目录最新修改时间
                    f.Created = dir.CreationTime;//创建时间
                    folders.Add(f);
                }
            }
            return folders;
        }
        /// <summary>
        /// 获取文件列表
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="fullPath"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<FolderFile> GetFileList(DirectoryInfo dir, string fullPath, string type)
        {
            // Entries are built from FileInfo alone. Unlike the FolderFile path constructor, this
            // leaves Exists, permissions, thumbnail and security flags unset, and Path joins
            // fullPath and the name with a slash.
            FileInfo[] files = dir.GetFiles();
            List<FolderFile> folderFiles = new List<FolderFile>();
            // The extension is lower-cased before matching the lowercase list, so ".PNG" is kept.
            if (fileTypeExtension.Keys.Contains(type))
            {
                string[] exs = fileTypeExtension[type];
                foreach (var file in files)
                {
                    FolderFile f = new FolderFile();
                    f.Name = file.Name;
                    f.Path = fullPath + "/" + file.Name;
                    f.Size = file.Length;
                    f.Extension = file.Extension;
                    f.LastModified = file.LastWriteTime;//文件最新修改时间 
                    f.Created=  file.CreationTime;//文件创建时间
                    if (exs.Contains(f.Extension.ToLower()))
                    {
                        folderFiles.Add(f);
                    }
                }
            }
            else
            {
                // With no filter, every file in the folder is listed, in the order GetFiles
                // returns them.
                foreach (var file in files)
                {
                    FolderFile f = new FolderFile();
                    f.Name = file.Name;
                    f.Path = fullPath + "/" + file.Name;
                    f.Size = file.Length;
                    f.Extension = file.Extension;
                    f.LastModified = file.LastWriteTime;//文件最新修改时间 
                    f.Created = file.CreationTime;//文件创建时间
                    //添加到列表中
                    folderFiles.Add(f);
                }
            }
            return folderFiles;
        }
        /// <summary>
        /// 移动数据，当移动文件的时候，如果在新位置已经存在此文件，则以版本号重命名附件
        /// 如果移动文件夹，当新位置已经存在文件夹，则将子文件复制到新文件夹，并删除原来文件夹
        /// </summary>
        /// <param name="fileList">原文件路径</param>
        /// <param name="toFolder">目标文件路径</param>
        /// <param name="isMove">是否是剪切，否则是复制，剪切会影响原来的文件夹</param>
        /// <returns></returns>
        public static JsonResponse Relocate(List<string> fileList, string toFolder, bool isMove)
        {
            // The fourth argument is fixed to true; isMove is passed through unchanged.
            return FileHelper.Relocate(fileList, toFolder, isMove, true);
        }
        /// <summary>
        /// 重命名，涉及如果已经存在此同名文件，则此情况下不可重命名
        /// </summary>
        /// <param name="serverPath">旧文件路径</param>
        /// <param name="name">新名称</param>
        /// <returns></returns>
        public static JsonResponse Rename(string serverPath, string name)
        {
            return FileHelper.Rename(serverPath, name);
        }
        #endregion
    }
}
