/*
 * Describes one file for the resource browser. When the file exists, the path constructor reads it
 * from disk and fills the names, web paths, times, size and extension. It also fills the
 * permission table, a thumbnail name, the attribute flags and the access flags from
 * ResourceItem.LoadSecurityInfo. When the file is missing, only Exists is set, to false. The
 * parameterless constructor leaves everything to the caller, as ResourceHelper.GetFileList does,
 * and Type is computed from Extension on each read.
 */
using System;
using System.Linq;

namespace PELTAVEX.Helpers.Files.Resource
{
    /// <summary>
    /// 资源目录中的文件，既可以是图片库中的文件，也可以是更多的文件，如文档、压缩文件等
    /// </summary>
    public class FolderFile : ResourceItem
    {
        #region 构造函数
        public FolderFile(string path,string basePath)
        {
            this.Exists = System.IO.File.Exists(path);
            if (this.Exists)
            {
                System.IO.FileInfo fInfo = new System.IO.FileInfo(path);
                this.Path = path;
                // With an empty basePath, RelativePath and WebPath stay null, and an image gets
                // the image icon below instead of a thumbnail name.
                if (basePath.Length > 0)
                {
                    this.RelativePath = path.Replace(basePath, "~/").Replace("\\", "/");
                    this.WebPath = this.RelativePath.Replace("~/", "/");
                }
                this.Name = fInfo.Name;//文件名 
                this.Created = fInfo.CreationTime;//创建时间 
                this.LastModified = fInfo.LastWriteTime;//最新修改时间 
                this.LastAccessed = fInfo.LastAccessTime;//最新访问时间 
                this.Size = fInfo.Length;//文件大小 
                // Extension has to be set before the Type test below, and Path before
                // GetPermission and LoadSecurityInfo, which both read this.Path.
                this.Extension = fInfo.Extension;//扩展名 
                this.Permission = GetPermission("zh");//安全权限 

                if (this.Type == "image" && this.RelativePath != null)
                {
                    // An image thumbnail name flattens the relative path, so ~/up/a.jpg becomes
                    // up_a.jpg. Other types, and images without a RelativePath, get an icon path
                    // such as icons/pdf.png.
                    this.ThumbnailName = this.RelativePath.Replace("~/", "").Replace("/", "_").Replace("\\", "_");
                }
                else
                {
                    this.ThumbnailName = "icons/"+this.Type+".png";
                }
                this.Attributes = fInfo.Attributes.ToString();
                // Each flag tests one bit of the attribute mask, so a read-only hidden file sets
                // both IsReadOnly and IsHidden.
                this.IsReadOnly = (fInfo.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly;
                this.IsHidden = (fInfo.Attributes & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden;
                this.IsArchive = (fInfo.Attributes & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive;
                this.IsSystem = (fInfo.Attributes & System.IO.FileAttributes.System) == System.IO.FileAttributes.System;

                this.LoadSecurityInfo();
            }
        }

        public FolderFile()
        {

        }
        #endregion

        #region  属性
        /// <summary>
        /// 扩展名
        /// </summary>
        public string Extension { get; set; }
        /// <summary>
        /// 缩略图名称
        /// </summary>
        public string ThumbnailName { get; set; }
        /// <summary>
        /// 完整路径名称
        /// </summary>
        public string WebPath { get; set; }
        /// <summary>
        /// 文件类型:movie,music,compressed,pdf,excel,word,ppt,image,stylesheet,flash,php,html,zip,xml,javascript,text,exe,file
        /// </summary>
        public string Type {
            // Tests run in the order listed and the first match wins. .config counts as xml, .dll
            // as exe, and .htmlx and .aspx as html. .gz is not listed, so it is a plain file here,
            // although ResourceHelper's type table counts it as compressed.
            get {
                // A trailing comma is appended so the substring test matches a whole extension;
                // ".jp," is not found in ".jpg,". The extension is lower-cased, so ".JPG" is an
                // image; a file without extension is a plain "file".
                if (string.IsNullOrEmpty(this.Extension)) return "file";
                string e = this.Extension.ToLower() + ",";
                if (".bmp,.gif,.jpg,.jpeg,.png,".Contains(e))
                {
                    return "image";
                }
                else if (".zip,".Contains(e)){
                    return "zip";
                }
                else if (".rar,.7z,".Contains(e))
                {
                    return "compressed";
                }
                else if (".ppt,.pptx,".Contains(e))
                {
                    return "ppt";
                }
                else if (".doc,.docx,".Contains(e))
                {
                    return "word";
                }
                else if (".xls,.xlsx,".Contains(e))
                {
                    return "excel";
                }
                else if (".pdf,".Contains(e))
                {
                    return "pdf";
                }
                else if (".wmv,.rmvb,.avi,.flv,".Contains(e))
                {
                    return "movie";
                }
                else if (".js,".Contains(e))
                {
                    return "javascript";
                }
                else if (".xml,.config,".Contains(e))
                {
                    return "xml";
                }
                else if (".htm,.html,.htmlx,.asp,.aspx,".Contains(e))
                {
                    return "html";
                }
                else if (".php,".Contains(e))
                {
                    return "php";
                }
                else if (".swf,.fla,".Contains(e))
                {
                    return "flash";
                }
                else if (".txt,".Contains(e))
                {
                    return "text";
                }
                else if (".css,".Contains(e))
                {
                    return "stylesheet";
                }
                else if (".mp3,.wma,".Contains(e))
                {
                    return "music";
                }else if(".exe,.dll,".Contains(e))
                {
                    return "exe";
                }
                else return "file";
            }
        }
        #endregion
    }
}
