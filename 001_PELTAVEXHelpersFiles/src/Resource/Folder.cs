/*
 * Builds a snapshot of one directory: the constructor reads its name, full path, a "~/"-rooted
 * relative path, child counts, timestamps and attribute flags, then calls GetPermission and
 * LoadSecurityInfo. For a missing directory no metadata is read; ErrorOccured is raised and a
 * message chosen by lang is stored instead. Folders and Files stay null until a caller assigns
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELTAVEX.Helpers.Files.Resource
{
    public class Folder : ResourceItem
    {
        public Folder(string path, string basePath, string lang="zh")
        {
            this.Exists = Directory.Exists(path);
            if (this.Exists)
            {
                DirectoryInfo dir = new DirectoryInfo(path);

                this.Name = dir.Name;
                this.Path = dir.FullName;

                if (basePath.Length > 0)
                {
                    // Every occurrence of basePath becomes "~/", then backslashes become slashes:
                    // path C:\site\img\a with basePath C:\site\ gives ~/img/a. With an empty
                    // basePath, RelativePath is left unassigned.
                    this.RelativePath = path.Replace(basePath, "~/").Replace("\\", "/");

                }
                // Counts cover direct children only; if a listing throws, the exception is dropped
                // and any count not yet set stays 0.
                try
                {
                    this.FileCount = dir.GetFiles().Count();
                    this.FolderCount = dir.GetDirectories().Count();
                }
                catch (Exception) { }

                this.Created = dir.CreationTime;
                this.LastModified = dir.LastWriteTime;
                this.LastAccessed = dir.LastAccessTime;

                this.Permission = GetPermission(lang);

                this.Attributes = dir.Attributes.ToString();
                // Each flag tests one bit of the mask, while Attributes keeps the whole set as
                // text, such as "ReadOnly, Directory".
                this.IsReadOnly = (dir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                this.IsHidden = (dir.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
                this.IsArchive = (dir.Attributes & FileAttributes.Archive) == FileAttributes.Archive;
                this.IsSystem = (dir.Attributes & FileAttributes.System) == FileAttributes.System;


                this.LoadSecurityInfo();
            }
            else
            {

                this.ErrorOccured = true;
                // Only a lang of exactly "zh" gets the Chinese message; any other value, null
                // included, falls to English.
                switch (lang)
                {
                    case "zh":
                        this.Error = "请求的文件夹不存在";
                        break;
                    default:
                        this.Error = "The directory you tried to access does not exist.";
                        break;

                }
            }
        }

        /// <summary>
        /// Leaves every property at its default: counts 0, lists null, ErrorOccured false.
        /// </summary>
        public Folder()
        {
        }

        private int _filecount;
        public int FileCount
        {
            get { return _filecount; }
            set { _filecount = value; }
        }
        private int _foldercount;
        public int FolderCount
        {
            get { return _foldercount; }
            set { _foldercount = value; }
        }

        private List<Folder> _folders;
        public List<Folder> Folders
        {
            get { return _folders; }
            set { _folders = value; }
        }

        private List<FolderFile> _files;
        public List<FolderFile> Files
        {
            get { return _files; }
            set { _files = value; }
        }

        private bool _ErrorOccured = false;
        public bool ErrorOccured
        {
            get { return _ErrorOccured; }
            set { _ErrorOccured = value; }
        }

        private string _Error;
        public string Error
        {
            get { return _Error; }
            set { _Error = value; }
        }
    }
}
