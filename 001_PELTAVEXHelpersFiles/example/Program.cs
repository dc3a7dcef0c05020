/*
 * Command-line driver for the helper library with two commands, picked by the first argument and
 * the argument count. pack passes a site folder, SQL script, package path and integer version to
 * PackageHelper.PackInstaller. install unpacks a package into a fresh temporary folder, builds a
 * SQL Server connection string, hands that folder's web.zip and script.sql to InstallHelper, then
 * lists the connection strings found in the site's web.config. Every helper result goes through
 * Print, and its success becomes exit code 0 or 1; any other arguments print usage and give 2.
 */
using System;
using System.IO;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Helpers.Files;

namespace PELTAVEX.Example
{
    /// <summary>
    /// 助手库示例：把站点打成安装包，再把安装包装到站点文件夹和SQL Server数据库
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 5 && args[0] == "pack")
            {
                return Print(PackageHelper.PackInstaller(args[1], args[2], args[3], int.Parse(args[4]), true)) ? 0 : 1;
            }
            if (args.Length == 8 && args[0] == "install")
            {
                return Install(args[1], args[2], args[3], args[4], args[5], args[6], args[7]) ? 0 : 1;
            }
            Console.WriteLine("usage: pack <siteFolder> <script.sql> <package.zip> <version>");
            Console.WriteLine("       install <package.zip> <siteFolder> <backupFolder> <server> <database> <user> <password>");
            return 2;
        }

        static bool Install(string package, string site, string backup, string server, string database, string user, string password)
        {
            //安装包先解压到临时工作目录
            string work = Path.Combine(Path.GetTempPath(), "peltavex-install-" + Guid.NewGuid().ToString("N"));
            try
            {
                if (!Print(PackageHelper.UnpackInstaller(package, work))) return false;
                string connectionString = DatabaseHelper.BuildConnectionString(server, database, user, password);
                if (!Print(InstallHelper.InstallSystemFiles(Path.Combine(work, "web.zip"), site, backup, connectionString))) return false;
                // A failed database step does not stop the run: web.config is still read and
                // printed, and ok is returned at the end. A missing web.config gives false either
                // way.
                bool ok = Print(InstallHelper.InstallDatabase(server, database, user, password, Path.Combine(work, "script.sql")));
                string webConfig = Path.Combine(site, "web.config");
                if (!File.Exists(webConfig)) return false;
                WebConfiglHelper config = new WebConfiglHelper(webConfig);
                Console.WriteLine("web.config connection strings: " + string.Join(", ", config.GetConnectionStrings()));
                return ok;
            }
            finally
            {
                if (Directory.Exists(work)) Directory.Delete(work, true);
            }
        }

        static bool Print(JsonResponse r)
        {
            Console.WriteLine("{0}: {1}", r.success ? "OK" : "FAILED", r.message);
            return r.success;
        }
    }
}
