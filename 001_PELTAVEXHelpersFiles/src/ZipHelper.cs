/*
 * Builds and reads zip archives with the DotNetZip library and reports outcomes through
 * JsonResponse. The GenerateZipFile overloads funnel into the one that takes an exceptions string.
 * That overload adds files at the archive root and adds folders through the recursive ZipFolder,
 * filtering names with BaseHelper.IsNotInException. UnzipFile applies the same filter to entry
 * names and checks each target path with IsInsideFolder before extracting. GetZipInfo renders an
 * archive's entries as an HTML table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using PELTAVEX.Helpers.Base;

using Ionic.Zip;

namespace PELTAVEX.Helpers.Files
{
    public class ZipHelper
    {
        public static JsonResponse GenerateZipFile(string files, string saveTo, string comment, bool includeRoot=true)
        {
            // Splits on commas only, so any spaces around the names are kept.
            var filesList = files.Split(',').ToList<string>();

            return GenerateZipFile(filesList, saveTo, comment, includeRoot);
        }
        public static JsonResponse GenerateZipFile(List<string> files, string saveTo, string comment, bool includeRoot = true)
        {

            return GenerateZipFile(files, saveTo, comment, "", includeRoot);
        }
        /// <summary>
        /// A path that is neither an existing file nor a directory is skipped silently. The archive
        /// is still saved, so success can come back with fewer entries than requested.
        /// </summary>
        public static JsonResponse GenerateZipFile(List<string> files, string saveTo, string comment, string exceptions, bool includeRoot = true)
        {
            JsonResponse response = new JsonResponse();

            try
            {
                //use un-managed resources
                using (ZipFile zip = new ZipFile())
                {
                    zip.AlternateEncoding = Encoding.UTF8;//设置压缩编码格式
                    zip.AlternateEncodingUsage = ZipOption.AsNecessary;//需要的时候使用新的编码格式

                    zip.Comment = comment;//设置注释

                    foreach (string f in files)
                    {
                        if (File.Exists(f))
                        {
                            FileInfo fileInfo = new FileInfo(f);
                            // Top-level files are filtered by their bare file name and placed at
                            // the archive root.
                            if (BaseHelper.IsNotInException(fileInfo.Name, exceptions))
                                zip.AddFile(f, "");
                        }
                        else if (Directory.Exists(f))
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(f);

                            if (BaseHelper.IsNotInException(directoryInfo.Name, exceptions))
                            {
                                // With a single folder and includeRoot false, the folder's
                                // contents land at the archive root. Otherwise the folder gets its
                                // own entry and its contents go beneath it.
                                if (files.Count == 1 && !includeRoot)
                                {
                                    ZipFolder("", f, zip, exceptions, false);
                                }
                                else {
                                    zip.AddDirectoryByName(directoryInfo.Name);
                                    ZipFolder("", f, zip, exceptions);
                                }
                            }
                        }
                        else {
                            //Ignore, as file/folder not found.
                        }
                    }

                    //Save it to a file
                    zip.Save(saveTo);

                    FileInfo fiZip = new FileInfo(saveTo);
                    response.success = true;
                    response.message = string.Format("{0}压缩文件夹生成成功", fiZip.Name);
                }

                

            }
            catch (Exception ex)
            {

                response.success = false;
                response.message = string.Format("Zip生成失败：{0}", ex.Message);

            }

            return response;

        }

        /// <summary>
        /// Adds dir's files and subfolders under previousPath and recurses into each subfolder that
        /// passes the filter. Files and folders are filtered by their slash-joined archive path,
        /// such as /docs/readme.txt or /docs/img/.
        /// </summary>
        private static void ZipFolder(string previousPath, string dir, ZipFile zip,string exceptions, bool includeRoot = true)
        {

            DirectoryInfo di = new DirectoryInfo(dir);

            if (includeRoot)
            {
                // The ternary is evaluated before +=, so the folder name is appended only when
                // previousPath lacks a trailing slash. For example, '' with folder docs becomes
                // '/docs'.
                previousPath += previousPath.EndsWith("/")? "": "/" + di.Name;
            }
            foreach (FileInfo fi in di.GetFiles())
            {
                var zipFilePath = previousPath + (previousPath.EndsWith("/") ? "" : "/") + fi.Name;

                if (BaseHelper.IsNotInException(zipFilePath, exceptions))
                    zip.AddFile(fi.FullName, previousPath);
            }
            foreach (DirectoryInfo d in di.GetDirectories())
            {
                var zipDirPath = previousPath + (previousPath.EndsWith("/") ? "" : "/") + d.Name + "/";

                if (BaseHelper.IsNotInException(zipDirPath, exceptions))
                {
                    zip.AddDirectoryByName(zipDirPath);
                    // The parent path is passed rather than zipDirPath, and includeRoot true
                    // appends the folder name again. From '/docs', subfolder img recurses as
                    // '/docs/img'.
                    ZipFolder(previousPath, d.FullName, zip, exceptions, true);
                }
            }
        }
        public static JsonResponse UnzipFile(string file, string unzipTo, bool overwrite)
        {
            return UnzipFile(file, unzipTo, overwrite, "");
        }
        /// <summary>
        /// Entries are filtered by '/' plus their stored name, which matches the shape of the paths
        /// ZipFolder filters on.
        /// </summary>
        public static JsonResponse UnzipFile(string file, string unzipTo, bool overwrite, string exceptions){
            JsonResponse response = new JsonResponse();
            try
            {
                using (ZipFile zip = ZipFile.Read(file))
                {
                    foreach(ZipEntry e in zip)
                    {
                        if (BaseHelper.IsNotInException("/" + e.FileName, exceptions))
                        {
                            e.AlternateEncoding = Encoding.UTF8;//设置压缩编码格式
                            e.AlternateEncodingUsage = ZipOption.AsNecessary;//需要的时候使用新的编码格式

                            // Throwing stops the whole loop. Entries extracted before the
                            // offending one stay on disk, and the response reports failure.
                            if (!IsInsideFolder(unzipTo, e.FileName))
                                throw new IOException(string.Format("Entry path is outside the target folder: {0}", e.FileName));

                            e.Extract(unzipTo, overwrite ? ExtractExistingFileAction.OverwriteSilently : ExtractExistingFileAction.DoNotOverwrite);
                        }
                    }
                }

                response.message = "解压缩成功";
                response.success = true;
            }
            catch (Exception ex) {

                response.message = ex.Message;
                response.success = false;

            }

            return response;
        }


        /// <summary>
        /// Resolves the entry against the folder and checks that the result still starts with the
        /// folder path plus a separator, ignoring case. With '/' as separator and folder /srv/out,
        /// entry a/b.txt resolves to /srv/out/a/b.txt and passes, while ../x.txt resolves to
        /// /srv/x.txt and fails. An empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string entryName)
        {
            string sep = Path.DirectorySeparatorChar.ToString();
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps a sibling such as /srv/output from matching /srv/out.
            if (!basePath.EndsWith(sep)) basePath += sep;
            // Leading separators are trimmed so that Path.Combine treats the entry as relative and
            // not rooted.
            string relative = (entryName ?? "").Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
            string target = Path.GetFullPath(Path.Combine(basePath, relative));
            // An entry that resolves to the folder itself, without the trailing separator, also
            // counts as inside.
            if (!target.EndsWith(sep) && string.Equals(target + sep, basePath, StringComparison.OrdinalIgnoreCase))
                return true;
            return target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Has no catch, so a missing or unreadable archive throws to the caller. Archive names,
        /// entry names and the comment are HTML-encoded before they go into the markup.
        /// </summary>
        public static string GetZipInfo(string file)
        {
            string zipInfo = "";

            using (ZipFile zip = ZipFile.Read(file))
            {
                zipInfo += string.Format("<h1>Zipfile: {0}</h1>", System.Net.WebUtility.HtmlEncode(zip.Name));
                if(zip.Comment != null && zip.Comment != "") zipInfo += string.Format("<p>Comment: {0}</p>", System.Net.WebUtility.HtmlEncode(zip.Comment));
                zipInfo += string.Format("<table><thead><tr><th>{0}</th><th>{1}</th><th>{2}</th><th>{3}</th><th>{4}</th><th>{5}</th></tr></thead>", "Filename", "Modified", "Size", "Ratio", "Packed", "pw?");
                zipInfo += "<tbody>";
                foreach (ZipEntry e in zip)
                {
                    // Dates use a fixed yyyy-MM-dd HH:mm:ss format, sizes are raw byte counts, and
                    // the last column shows Y for encrypted entries.
                    zipInfo += string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>", System.Net.WebUtility.HtmlEncode(e.FileName), e.LastModified.ToString("yyyy-MM-dd HH:mm:ss"), e.UncompressedSize, e.CompressionRatio, e.CompressedSize, (e.UsesEncryption) ? "Y" : "N");
                }
                zipInfo += "</tbody>";
                zipInfo += "</table>";
            }

            return zipInfo;
        }
    }
}
