/*
 * Holds the common data of a file or folder in the resource browser: existence, names, paths,
 * attributes, size and times, with string forms of size and times built through FileHelper on each
 * read. LoadSecurityInfo sets IsWritable and IsBrowsable, and GetPermission renders the access
 * entries as an HTML table. Both read Path, so it must be set first. On Unix both use the owner's
 * permission bits through Mono.Unix; on other platforms they use the access control list of the
 * file or directory.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security;
using Mono.Unix;

namespace PELTAVEX.Helpers.Files.Resource
{
    /// <summary>
    /// 资源
    /// </summary>
    public class ResourceItem
    {
        #region 属性
        /// <summary>
        /// 是否存在
        /// </summary>
        public bool Exists { get; set; }
        /// <summary>
        /// 文件或目录名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        ///相对路径，相对于说明URL的根
        /// </summary>
        public string RelativePath { get; set; }
        /// <summary>
        /// 完整路径，物理服务器路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public string Attributes { get; set; }
        /// <summary>
        /// 尺寸
        /// </summary>
        public Int64 Size { get; set; }
        /// <summary>
        /// 字符串类型的文件尺寸
        /// </summary>
        public string SizeString
        {
            get
            {
                // Built on each read from Size, so it follows later changes to Size; the date
                // strings below likewise use FileHelper.DateFormat on each read.
                return FileHelper.SizeToString(Size);
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Created { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreatedString
        {
            get
            {
                return Created.ToString(FileHelper.DateFormat);
            }
        }
        /// <summary>
        /// 最新修改时间
        /// </summary>
        public DateTime LastModified { get; set; }
        /// <summary>
        /// 最新修改时间
        /// </summary>
        public string LastModifiedString
        {
            get
            {
                return LastModified.ToString(FileHelper.DateFormat);
            }
        }
        /// <summary>
        /// 最新访问时间
        /// </summary>
        public DateTime LastAccessed { get; set; }
        /// <summary>
        /// 最新访问时间
        /// </summary>
        public string LastAccessedString
        {
            get
            {
                return LastAccessed.ToString(FileHelper.DateFormat);
            }
        }
        /// <summary>
        /// 访问权限
        /// </summary>
        public string Permission { get; set; }
        /// <summary>
        /// 只读
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// 隐藏
        /// </summary>
        public bool IsHidden { get; set; }
        /// <summary>
        /// Set by FolderFile from the Archive and System attribute bits; nothing in this class
        /// reads them.
        /// </summary>
        public bool IsArchive { get; set; }
        public bool IsSystem { get; set; }
        /// <summary>
        /// 是否具有可写权限
        /// </summary>
        public bool IsWritable { get; set; }
        /// <summary>
        /// 是否具有可读权限
        /// </summary>
        public bool IsBrowsable { get; set; }
        #endregion
        #region 方法
        /// <summary>
        /// 加载安全信息
        /// </summary>
        public void LoadSecurityInfo()
        {
            // On Unix both flags come from UnixOwnerRights. The owner's read bit gives
            // IsBrowsable, and IsWritable needs both the owner's write bit and a clear read-only
            // attribute.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // 没有ACL的平台：文件所有者的Unix权限位代替当前用户的规则
                FileSystemRights rights = UnixOwnerRights(UnixEntry());
                this.IsBrowsable = rights.HasFlag(FileSystemRights.Read);
                this.IsWritable = !new System.IO.FileInfo(this.Path).IsReadOnly && rights.HasFlag(FileSystemRights.Write);
                return;
            }
            FileSystemSecurity FileSecurity;
            if (System.IO.File.Exists(this.Path))
            {
                // A path that is not an existing file is treated as a directory.
                FileSecurity = System.IO.File.GetAccessControl(this.Path);
            }
            else
            {
                FileSecurity = (FileSystemSecurity)System.IO.Directory.GetAccessControl(this.Path);
            }
            System.IO.FileInfo f = new System.IO.FileInfo(this.Path);

            // IsWritable starts from the read-only attribute, but an Allow-Write rule below can
            // still set it to true. IsBrowsable is never reset here, so it keeps its earlier value
            // unless a rule sets it.
            this.IsWritable = !f.IsReadOnly;
            foreach (FileSystemAccessRule rule in FileSecurity.GetAccessRules(true, true, typeof(NTAccount)))
            {
                //匹配当前登录用户
                string userName = (string.IsNullOrEmpty(Environment.UserDomainName) ? "" : Environment.UserDomainName + "\\") + Environment.UserName;
                if (rule.IdentityReference.Value == userName || rule.IdentityReference.Value == "Everyone")
                {
                    //允许
                    if (rule.AccessControlType == AccessControlType.Allow && rule.FileSystemRights.HasFlag(FileSystemRights.Write))
                    {
                        this.IsWritable = true;
                    }
                    if (rule.AccessControlType == AccessControlType.Allow && rule.FileSystemRights.HasFlag(FileSystemRights.Read))
                    {
                        this.IsBrowsable = true;
                    }
                }
            }
            // Deny rules are applied in a second pass over the same rules, so a matching Deny
            // overrides an Allow whatever the order of the rules.
            foreach (FileSystemAccessRule rule in FileSecurity.GetAccessRules(true, true, typeof(NTAccount)))
            {
                //匹配当前登录用户
                string userName = (string.IsNullOrEmpty(Environment.UserDomainName) ? "" : Environment.UserDomainName + "\\") + Environment.UserName;
                if (rule.IdentityReference.Value == userName || rule.IdentityReference.Value == "Everyone")
                {
                    //不允许
                    if (rule.AccessControlType == AccessControlType.Deny && rule.FileSystemRights.HasFlag(FileSystemRights.Write))
                    {
                        this.IsWritable = false;
                    }
                    if (rule.AccessControlType == AccessControlType.Deny && rule.FileSystemRights.HasFlag(FileSystemRights.Read))
                    {
                        this.IsBrowsable = false;
                    }
                }
            }
        }
        /// <summary>
        /// 获取权限字符串
        /// </summary>
        /// <returns></returns>
        public string GetPermission(string lang = "zh")
        {
            // FileSecurity stays null on Unix, which selects the single owner row below.
            FileSystemSecurity FileSecurity = null;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // 没有ACL的平台：只有文件所有者一行，其权限来自所有者的Unix权限位
            }
            else if (System.IO.File.Exists(this.Path))
            {
                FileSecurity = System.IO.File.GetAccessControl(this.Path);
            }
            else
            {
                FileSecurity = (FileSystemSecurity)System.IO.Directory.GetAccessControl(this.Path);
            }

            string content = "";
            content += "<table class='fe-permissions'>";
            // Only zh gives Chinese headings; any other value, not just en, falls to the English
            // default.
            switch (lang)
            {
                case "zh":
                    content += "<thead><tr><th>用户</th><th>是否允许</th><th>权限</th></tr></thead>";
                    break;
                default:
                case "en":
                    content += "<thead><tr><th>User</th><th>Allow/Disallow</th><th>Permissions</th></tr></thead>";
                    break;
            }
            content += "<tbody>";
            if (FileSecurity == null)
            {
                UnixFileSystemInfo entry = UnixEntry();
                content += "<tr><td>" + entry.OwnerUser.UserName + "</td><td>" + AccessControlType.Allow.ToString() + "</td><td>" + UnixOwnerRights(entry).ToString() + "</td></tr>";
            }
            else
            foreach (FileSystemAccessRule rule in FileSecurity.GetAccessRules(true, true, typeof(NTAccount)))
            {
                // One row per rule, covering both explicit and inherited rules, with identities
                // shown as account names.
                content += "<tr><td>" + rule.IdentityReference.Value + "</td><td>" + rule.AccessControlType.ToString() + "</td><td>" + rule.FileSystemRights.ToString() + "</td></tr>";
            }
            content += "</tbody>";
            content += "</table>";
            return content;
        }

        private UnixFileSystemInfo UnixEntry()
        {
            // Backslashes are turned into slashes so that a Windows-style Path still resolves on
            // Unix.
            return UnixFileSystemInfo.GetFileSystemEntry(this.Path.Replace('\\', '/'));
        }

        /// <summary>
        /// 所有者的Unix读、写、执行位所授予的权限
        /// </summary>
        private static FileSystemRights UnixOwnerRights(UnixFileSystemInfo entry)
        {
            // Only the owner bits are read; group and other bits are ignored. Mode 0640 maps to
            // Read | Write, and 0750 to Read | Write | ExecuteFile.
            FileAccessPermissions bits = entry.FileAccessPermissions;
            FileSystemRights rights = 0;
            if ((bits & FileAccessPermissions.UserRead) != 0) rights |= FileSystemRights.Read;
            if ((bits & FileAccessPermissions.UserWrite) != 0) rights |= FileSystemRights.Write;
            if ((bits & FileAccessPermissions.UserExecute) != 0) rights |= FileSystemRights.ExecuteFile;
            return rights;
        }
        #endregion
    }
}
