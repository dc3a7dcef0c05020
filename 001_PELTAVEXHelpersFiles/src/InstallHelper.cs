/*
 * Installs and backs up a site on disk and its SQL Server database, and reports each step as HTML
 * fragments in a JsonResponse. InstallDatabase uses DatabaseHelper to test the server, create the
 * database and run a script file. InstallSystemFiles first calls UninstallSystemFiles, which has
 * BackupSystemFiles write a nested full-site zip and then clears the target. It then unpacks the
 * new files, rewrites web.config through UpdateWebConfig and moves bin_temp back into bin; if the
 * unpack fails, it extracts the backup again. InstallFolder is a lighter path that zips the target
 * folder and then unzips a package over it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTAVEX.Helpers.Base;

namespace PELTAVEX.Helpers.Files
{
    /// <summary>
    /// 系统安装部署辅助操作类
    /// </summary>
    public class InstallHelper
    {
        /// <summary>
        /// 安装数据库，包括数据库结构和初始数据
        /// </summary>
        /// <param name="server">服务器</param>
        /// <param name="database">数据库名</param>
        /// <param name="userName">登录用户名</param>
        /// <param name="password">登录密码</param>
        /// <param name="installSqlPath">sql脚本文件</param>
        /// <returns>操作信息</returns>
        public static JsonResponse InstallDatabase(string server, string database, string userName, string password,string installSqlPath)
        {
            JsonResponse result = new JsonResponse();
            // The first connection string has an empty database name, so the connection test, the
            // version query and the database creation all run against the server itself, before
            // the named database is needed.
            string connectionString = DatabaseHelper.BuildConnectionString(server, "", userName, password);

            JsonResponse r = DatabaseHelper.TestDBConnection(connectionString);
            result.message = string.Format("<h2>数据库链接测试</h2><p>{0}</p>", r.message);
            // Messages are appended in order. A failed connection leaves only the test heading and
            // its message, with success copied from the test result. The empty-name check runs
            // only after the server has answered.
            if (r.success)
            {
                result.message += string.Format("<p>SQL数据库版本：{0}</p>", DatabaseHelper.GetSqlVersion(connectionString));
                if (string.IsNullOrEmpty(database))
                {
                    result.message += "<p>数据库名称不能为空</p>";
                    result.success = false;
                    return result;
                }
                JsonResponse rr = DatabaseHelper.CreateDatabase(database, connectionString);
                result.message += string.Format("<p>{0}</p>",rr.message);
                if (rr.success)
                {
                    result.message += string.Format("<h2>安装数据库结构，以及数据</h2>");
                    // Only after creation does a second connection string name the new database,
                    // so the script runs inside it.
                    var newCs = DatabaseHelper.BuildConnectionString(server, database, userName, password);
                    JsonResponse rrr = DatabaseHelper.RunScriptFile(newCs, installSqlPath);
                    // The script output is wrapped in a textarea, and the overall success is
                    // whatever RunScriptFile reported.
                    result.message += string.Format("<textarea rows='10' cols='50'>{0}</textarea>", rrr.message);
                    result.success = rrr.success;
                }
                else
                {
                    result.success = false;
                    result.message += "<p>错误：无法创建SQL Server数据库["+database+"]</p>";
                }
            }
            else
            {
                result.success = r.success;
            }
            return result;
        }
        public static string BackupDatabase()
        {
            return "";
        }
        public static string RestoreDatabase()
        {
            return null;
        }
        /// <summary>
        /// 备份某个文件夹为zip文件
        /// </summary>
        /// <param name="folder">被备份的文件夹</param>
        /// <param name="dest">要生成的zip文件名称</param>
        public static void BackupFolder(string folder, string dest)
        {
            ZipHelper.GenerateZipFile(new List<string> { folder }, dest,"","",false);
        }
        /// <summary>
        /// 安装网站
        /// </summary>
        /// <param name="zipFile">zip文件路径</param>
        /// <param name="destFolder">安装文件夹</param>
        /// <param name="backupFolder">备份文件夹</param>
        public static void InstallFolder(string zipFile, string destFolder, string backupFolder)
        {
            // The folder is created first so that DirectoryInfo can give its name and the backup
            // has a folder to zip even on a first install.
            if(!System.IO.Directory.Exists(destFolder)){
                System.IO.Directory.CreateDirectory(destFolder);
            }
            System.IO.DirectoryInfo f = new System.IO.DirectoryInfo(destFolder);
            // The backup is placed in backupFolder and named from the target folder's name in
            // brackets, then BACKUP- and a 14-digit yyyyMMddHHmmss stamp. The parameter is reused
            // to hold that full file path.
            backupFolder = System.IO.Path.Combine(backupFolder, string.Format("[{0}]BACKUP-{1}.zip",f.Name, System.DateTime.Now.ToString("yyyyMMddHHmmss")));
            BackupFolder(destFolder, backupFolder);
            // Unzipping comes after the backup and runs with overwrite on, so existing files are
            // replaced but are still held in the zip written just before.
            ZipHelper.UnzipFile(zipFile, destFolder, true);
        }
        /// <summary>
        /// 安装系统中的文件
        /// </summary>
        /// <param name="zipFile">安装文件包，也就是zip文件</param>
        /// <param name="dest">目标文件夹</param>
        /// <param name="backupPath">备份文件夹</param>
        /// <param name="connectionString">数据库链接字符串</param>
        public static JsonResponse InstallSystemFiles(string zipFile, string dest, string backupPath, string connectionString)
        {
            // Backing up and clearing the target come first. The returned backup path is what the
            // failure branch restores from.
            string backupName = UninstallSystemFiles(dest, backupPath);
            JsonResponse rlt = ZipHelper.UnzipFile(zipFile, dest, true);
            if (rlt.success)
            {
                //创建必须的文件夹
                FileHelper.CreateFolder(dest, "Content/site");
                FileHelper.CreateFolder(dest, "Templates");
                FileHelper.CreateFolder(dest, "Templates/template");
                // The web.config step is skipped when no connection string is given. When it runs,
                // its success replaces the unzip result, so a failed config update makes the whole
                // call report failure.
                if (!string.IsNullOrEmpty(connectionString))
                {
                    // Any existing web.config, matched by name regardless of case, is removed so
                    // that the edited web.config.txt can be renamed to that name.
                    foreach (string oldConfig in System.IO.Directory.GetFiles(dest).Where(f => string.Equals(System.IO.Path.GetFileName(f), "web.config", StringComparison.OrdinalIgnoreCase)))
                    {
                        System.IO.File.Delete(oldConfig);
                    }
                    string configFile = System.IO.Path.Combine(dest, "web.config.txt");
                    JsonResponse configResult = UpdateWebConfig(configFile, connectionString);
                    rlt.message += configResult.message;
                    rlt.success = configResult.success;
                }
                //还原BIN目录（新安装的文件夹还没有bin）
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dest, "bin"));
                FileHelper.CopyContents(System.IO.Path.Combine(dest, "bin_temp"), System.IO.Path.Combine(dest, "bin"));
                // The delete is guarded because Directory.Delete throws on a folder that does not
                // exist.
                if (System.IO.Directory.Exists(System.IO.Path.Combine(dest, "bin_temp")))
                {
                    System.IO.Directory.Delete(System.IO.Path.Combine(dest, "bin_temp"), true);
                }
                if (System.IO.File.Exists(System.IO.Path.Combine(dest, "Default.aspx")))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(dest, "Default.aspx"));//删除默认文件
                }
            }
            else
            {
                FileHelper.DeleteFolderContents(dest, "", BaseHelper.INSTALL_EXCEPTIONS);
                // On a failed unpack the folder is cleared again and the backup zip is extracted;
                // it holds web.zip, which holds the site files.
                ZipHelper.UnzipFile(backupName, dest, true);
                ZipHelper.UnzipFile(System.IO.Path.Combine(dest, "web.zip"), dest, true);
                System.IO.File.Delete(System.IO.Path.Combine(dest, "web.zip"));
            }
            return rlt;
        }
        /// <summary>
        /// 更新Web.config配置文件
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static JsonResponse UpdateWebConfig(string configFile, string connectionString)
        {
            // r is only filled at the end of the try block. Any exception, including the
            // FileNotFoundException thrown for a missing file, therefore yields success false with
            // the exception text in the message.
            JsonResponse r = new JsonResponse();
            try
            {
                if (System.IO.File.Exists(configFile))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, Load does not fetch external resources such as a DTD the
                    // file refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(configFile);
                    //Connection strings
                    XmlNode xmlconnectionStrings = xmlDoc.SelectSingleNode("/configuration/connectionStrings");
                    XmlNode xmlCmsconnectionString = xmlconnectionStrings.SelectSingleNode("add[@name='CMSConnectionString']");

                    if (xmlCmsconnectionString == null)
                    {
                        // A missing CMSConnectionString entry is built with a name, providerName
                        // System.Data.SqlClient and an empty connectionString attribute, so the
                        // assignment below works for both new and existing entries.
                        xmlCmsconnectionString = xmlDoc.CreateElement("add");

                        XmlAttribute name = xmlDoc.CreateAttribute("name");
                        name.Value = "CMSConnectionString";
                        xmlCmsconnectionString.Attributes.Append(name);


                        XmlAttribute providerName = xmlDoc.CreateAttribute("providerName");
                        providerName.Value = "System.Data.SqlClient";
                        xmlCmsconnectionString.Attributes.Append(providerName);

                        xmlCmsconnectionString.Attributes.Append(xmlDoc.CreateAttribute("connectionString"));
                        xmlconnectionStrings.AppendChild(xmlCmsconnectionString);
                    }
                    xmlCmsconnectionString.Attributes["connectionString"].Value = connectionString;
                    XmlNode xmlWeb = xmlDoc.SelectSingleNode("/configuration/system.web");

                    XmlNode xmlCustomErrors = xmlWeb.SelectSingleNode("customErrors");

                    if (xmlCustomErrors == null)
                    {
                        xmlCustomErrors = xmlDoc.CreateElement("customErrors");
                        xmlCustomErrors.Attributes.Append(xmlDoc.CreateAttribute("mode"));
                        xmlWeb.AppendChild(xmlCustomErrors);
                    }
                    // customErrors mode and, below, compilation debug are set to fixed values (On
                    // and false) whatever the packaged file held. An absent attribute is created
                    // first.
                    xmlCustomErrors.Attributes["mode"].Value = "On";

                    //< compilation>
                    XmlNode xmlCompilation = xmlWeb.SelectSingleNode("compilation");

                    if (xmlCompilation.Attributes["debug"] == null) xmlCompilation.Attributes.Append(xmlDoc.CreateAttribute("debug"));
                    xmlCompilation.Attributes["debug"].Value = "false";

                    //Save the document
                    xmlDoc.Save(configFile);
                    // The edited file is saved under its own name and then passed to
                    // FileHelper.Rename with web.config as the new name.
                    FileHelper.Rename(configFile, "web.config");
                }
                else
                {
                    throw new System.IO.FileNotFoundException(string.Format("{0}不存在", configFile));
                }
                r.success = true;
                r.message = "<p>web.config文件更新成功</p>";
            }
            catch (Exception ex)
            {
                r.message = "<p class='error'>Web.config文件更新失败：" + ex.Message + "</p>";
                r.success = false;
            }
            return r;
        }
        /// <summary>
        /// 备份当前系统中的Templates,WWWRoot,Content文件夹中的内容，然后删除此三个文件夹
        /// 注：重安装过程中，必须删除bin文件夹中的内容，防止文件锁定的问题，因为bin中的dll有可能在使用中
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="backupPath"></param>
        public static string UninstallSystemFiles(string dest, string backupPath)
        {
            // The backup is taken before anything is deleted. DeleteFolderContents gets the same
            // INSTALL_EXCEPTIONS list that BackupSystemFiles passes to the zipper.
            string newBackupFile = BackupSystemFiles(dest, backupPath);
            FileHelper.DeleteFolderContents(dest, "",BaseHelper.INSTALL_EXCEPTIONS);
            return newBackupFile;
        }
        /// <summary>
        /// 备份所有
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="backupPath"></param>
        public static string BackupSystemFiles(string dest, string backupPath)
        {
            // Path.Combine with a single element just returns it, so this is a relative name: Temp
            // followed by a GUID. It is created under backupPath and then turned into a full path.
            string tempSiteFolder = System.IO.Path.Combine(new string[] {  "Temp" + Guid.NewGuid().ToString() });
            FileHelper.CreateFolder(backupPath, tempSiteFolder);
            tempSiteFolder = System.IO.Path.Combine(backupPath, tempSiteFolder);
            string backpName = System.IO.Path.Combine(tempSiteFolder, "web.zip");
            // Two zips are nested. The site goes into web.zip in the temporary folder, and that
            // single file is zipped again into Fullsite-Backup- plus a yyyy-MM-dd-HH-mm-ss stamp
            // in backupPath. The failure branch of InstallSystemFiles relies on this layout when
            // it extracts the backup and then web.zip.
            ZipHelper.GenerateZipFile(new List<string> { dest }, backpName, "", BaseHelper.INSTALL_EXCEPTIONS, false);
            string newBackpName = System.IO.Path.Combine(backupPath, string.Format("Fullsite-Backup-{0}.zip", DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss")));

            ZipHelper.GenerateZipFile(new List<string> { backpName }, newBackpName, "", BaseHelper.INSTALL_EXCEPTIONS, false);
            // The temporary folder and the inner web.zip are removed recursively. Only the outer
            // zip remains, and its path is returned.
            System.IO.Directory.Delete(tempSiteFolder, true);

            return newBackpName;
        }
        public static string RestoreSystemFiles()
        {
            return "";
        }
        public static string InstallTemplates()
        {
            return "";
        }
        public static void RestoreTemplates()
        {

        }
        public static string InitDirectories()
        {
            return "";
        }

    }
}
