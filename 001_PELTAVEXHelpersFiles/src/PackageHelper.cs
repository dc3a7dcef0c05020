/*
 * Builds and unpacks installer zips. PackInstaller works in a GUID-named folder under the user's
 * Personal folder and writes release-note.txt there. It places web.config.txt and a bin_temp copy
 * of bin in the source folder, zips the source into web.zip and removes those two copies again. It
 * optionally adds the SQL script as script.sql, then zips everything into dest with the release
 * notes as the comment. UnpackInstaller extracts only a package that has a top-level web.zip
 * entry, while Decompression extracts any zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTAVEX.Helpers.Base;
using Ionic.Zip;

namespace PELTAVEX.Helpers.Files
{
    /// <summary>
    /// 打包辅助类
    /// </summary>
    public class PackageHelper
    {
        /// <summary>
        /// 打包系统安装包
        /// </summary>
        /// <param name="filePath">需要打包的文件夹</param>
        /// <param name="sqlPath">脚本文件路径</param>
        /// <param name="dest">目标文件要存储的路径，文件名必须指定，不能是文件夹</param>
        /// <param name="version">生成的Release跟新的版本号</param>
        /// <param name="isMajor">是否是主要版本</param>
        /// <param name="notes">更新日志</param>
        public static JsonResponse PackInstaller(string filePath, string sqlPath, string dest, int version, bool isMajor, string notes = "")
        {
            //建立安装临时目录
            string packPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Guid.NewGuid().ToString());
            JsonResponse rlt = new JsonResponse();

            Directory.CreateDirectory(packPath);
            try
            {
                //生成Release说明文件
                string releaseNotes = string.Format("{0}\r\n{1}\r\n{2}", version, isMajor ? "稳定版" : "Beta版本", notes);
                FileHelper.CreateTextFile(packPath, "release-note.txt", true, releaseNotes);
                string releaseNoteFile = Path.Combine(packPath, "release-note.txt");
                string webZipFile = Path.Combine(packPath, "web.zip");
                //生成web.config配置文件
                string configContents = FileHelper.ReadTextFile(Path.Combine(filePath, "web.config"));
                // web.config is copied to web.config.txt and bin to bin_temp inside the source
                // folder, so the zip of that folder can carry them under those names.
                // InstallHelper.InstallSystemFiles turns them back into web.config and bin.
                FileHelper.CreateTextFile(filePath, "web.config.txt", true, configContents);
                //如果备份文件夹存在，则先删除
                if (Directory.Exists(Path.Combine(filePath, "bin_temp")))
                {
                    Directory.Delete(Path.Combine(filePath, "bin_temp"), true);
                }
                FileHelper.CreateFolder(filePath, "bin_temp");
                //备份bin文件夹中的内容到备份文件夹
                FileHelper.CopyContents(Path.Combine(filePath, "bin"), Path.Combine(filePath, "bin_temp"));

                //生成Zip压缩包
                ZipHelper.GenerateZipFile(new List<string> { filePath }, Path.Combine(packPath, "web.zip"), "", BaseHelper.INSTALL_EXCEPTIONS, false);
                File.Delete(Path.Combine(filePath, "web.config.txt"));

                //删除备份的bin文件夹
                System.IO.Directory.Delete(Path.Combine(filePath, "bin_temp"), true);

                //准备要压缩的文件
                List<string> fileList = new List<string> { releaseNoteFile, webZipFile };
                //如果有sql文件，则添加到列表中
                if (!string.IsNullOrEmpty(sqlPath))
                {
                    // The script is copied (isMove false) into packPath and renamed there, so the
                    // package always holds it as script.sql whatever its source name.
                    FileHelper.Relocate(new List<string> { sqlPath }, packPath, false, true);
                    System.IO.FileInfo fle = new FileInfo(sqlPath);
                    sqlPath = Path.Combine(packPath, fle.Name);
                    FileHelper.Rename(sqlPath, "script.sql");
                    sqlPath = Path.Combine(packPath, "script.sql");
                    fileList.Add(sqlPath);
                }
                //生成下载包
                ZipHelper.GenerateZipFile(fileList, dest, releaseNotes, true);
                rlt.success = true;
                rlt.message = "HU8建站安装包已经成功生成到：" + dest;
            }
            catch (Exception ex)
            {
                rlt.success = false;
                rlt.message = ex.Message;
            }
            // The temporary folder is deleted both after success and after a caught exception;
            // only dest keeps the result.
            System.IO.Directory.Delete(packPath, true);
            return rlt;
        }
        /// <summary>
        /// 解压安装包
        /// </summary>
        /// <param name="file">ZIP文件路径</param>
        /// <param name="dest">目标解压路径</param>
        public static JsonResponse UnpackInstaller(string file, string dest)
        {
            JsonResponse rlt = new JsonResponse();
            using (ZipFile zipFile = new ZipFile(file))
            {
                if (!Directory.Exists(dest))
                {
                    Directory.CreateDirectory(dest);
                }

                bool hasWebpack = false;
                foreach (var item in zipFile.Entries)
                {
                    // Only an entry named exactly web.zip counts; one inside a subfolder carries a
                    // path prefix and does not match. dest has already been created even when this
                    // check fails.
                    if (item.FileName == "web.zip")
                    {
                        hasWebpack = true;
                    }
                }
                if (hasWebpack)
                {
                    rlt = ZipHelper.UnzipFile(file, dest, true);
                }
                else
                {
                    rlt.message = "安装包结构不正确，解压失败";
                    rlt.success = false;
                }
            }
            return rlt;
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        public static JsonResponse Decompression(string file,string dest)
        {
            JsonResponse rlt = new JsonResponse();
            using (ZipFile zipFile = new ZipFile(file))
            {
                if (!Directory.Exists(dest))
                {
                    Directory.CreateDirectory(dest);
                }
                rlt = ZipHelper.UnzipFile(file, dest, true);
            }
            return rlt;
        }
    }
}
