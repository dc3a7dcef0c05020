/*
 * Provides file-system operations for a file-manager style backend: sizing, creating, renaming,
 * deleting, copying, moving and permission-setting of files and folders. Most public operations
 * return a JsonResponse whose success flag and Chinese message carry the outcome instead of
 * throwing, and batch operations keep going after a failure, appending one message per item.
 * Create and rename steps check candidate paths with IsWithinFolder so names like "..\x" cannot
 * leave the target folder. Copy and move go through Relocate, which hands each entry to CopyFile,
 * MoveFile, CopyDirectory or MoveDirectory. Attribute changes run SetAttribute before
 * SetPermission, which on Unix reads the ReadOnly attribute just set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Ionic.Zip;
using PELTAVEX.Helpers.Base;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace PELTAVEX.Helpers.Files
{
    public class FileHelper
    {
        /// <summary>
        /// Whitelist used by CreateTextFile; the match is exact and case-sensitive, so ".TXT" or a
        /// name with no extension is refused.
        /// </summary>
        public static string[] TextExts = { ".txt", ".html", ".htm", ".htmlx", ".xml", ".php", ".js", ".asp", ".aspx", ".css", ".sql",".config",".sitemap" };

        /// <summary>
        /// Maps the type argument of GetFileList to the extensions it keeps; entries are lower case
        /// because GetFileList lowers each file's extension before comparing.
        /// </summary>
        public static readonly IDictionary<string, string[]> fileTypeExtension = new Dictionary<string, string[]>
		{
			{ "image", new[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".svg" } },
			{ "flash", new[] { ".swf" } },
			{ "compressed", new[] { ".rar", ".zip", ".gz" } },
		};

        public static string DateFormat = "dd-MM-yyy";

        /// <summary>
        /// 文件夹大小
        /// </summary>
        public static long GetDirectorySize(String p)
        {
            // Any exception at this level (missing path, denied access) makes this call return 0;
            // because each subfolder is a separate recursive call, an unreadable subfolder adds 0
            // while its readable siblings are still counted.
            try
            {
                long size = 0;
                String[] dirs = Directory.GetDirectories(p, "*.*");
                foreach (string dir in dirs)
                {
                    size += GetDirectorySize(dir);
                }
                String[] files = Directory.GetFiles(p, "*.*");
                foreach (String file in files)
                {
                    FileInfo f = new FileInfo(file);
                    size += f.Length;
                }
                return size;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 格式化显示文件大小
        /// </summary>
        /// <param name="size">字节数</param>
        /// <returns>字符串</returns>
        public static string SizeToString(long size)
        {

            // The sign is kept apart so the unit choice works on the magnitude; Math.Abs throws
            // OverflowException for long.MinValue, which this method does not catch.
            bool sign = (size < 0);
            size = Math.Abs(size);


            String sizeS = size + " bytes";
            long kSize = 1024;
            long mSize = kSize * 1024;
            long gSize = mSize * 1024;

            // Integer division truncates, so the result is a whole number: 1536 gives "1 KB",
            // 1048575 gives "1023 KB", 3221225472 gives "3 GB"; values under 1024 stay in bytes.
            if (size >= kSize && size < mSize)
            {
                sizeS = (size / kSize) + " KB";
            }
            else if (size >= mSize && size < gSize)
            {
                sizeS = (size / mSize) + " MB";
            }
            else if (size >= gSize)
            {
                sizeS = (size / gSize) + " GB";
            }

            if (sign)
            {
                // Example: -2048 becomes "2 KB" above and then "-2 KB" here.
                sizeS = "-" + sizeS;
            }
            return sizeS;
        }


        public static bool CheckSystemPath(string folderPath)
        {
            try
            {
                // Writability probe: creates a file named a.txt in the folder and removes it
                // again; a file of that name already there is truncated and then deleted.
                using (FileStream fs = new FileStream(folderPath + "\\a.txt", FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    fs.Close();
                }
                if (File.Exists(folderPath + "\\a.txt"))
                {
                    File.Delete(folderPath + "\\a.txt");
                    return true;
                }
                // Reached only if the create succeeded yet the file is not found afterwards.
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckSystemFile(string filePath)
        {
            try
            {
                // For a path without "systemfile.aspx", a missing file gives false before any I/O.
                if (filePath.IndexOf("systemfile.aspx") == -1 && !File.Exists(filePath))
                    return false;
                // A path containing "systemfile.aspx" is deleted rather than probed and reports
                // true.
                if (filePath.IndexOf("systemfile.aspx") != -1)
                {
                    File.Delete(filePath);
                    return true;
                }

                // Reads the whole file and writes it back with one space appended, so true means
                // the file could be both read and rewritten; the file grows by one character on
                // each successful call.
                StreamReader sr = new StreamReader(filePath);
                string content = sr.ReadToEnd();
                sr.Close();

                content += " ";

                StreamWriter sw = new StreamWriter(filePath, false);
                sw.Write(content);
                sw.Close();
                return true;
            }
            catch {
                return false;
            }
        }


        public static JsonResponse CreateTextFile(string path, string fileName, bool overwrite,string preset="")
        {
            JsonResponse json = new JsonResponse();
            string ext = Path.GetExtension(fileName);

            // Extension test runs first so only whitelisted text types can be created at all.
            if (TextExts.Contains(ext))
            {
                try
                {
                    string myFilePath = Path.Combine(path, fileName);
                    // Path.Combine lets a rooted or "..\"-style fileName escape path; this check
                    // rejects any result outside path, e.g. "..\x.txt".
                    if (!IsWithinFolder(path, myFilePath))
                    {
                        json.success = false;
                        json.message = "文件创建失败：文件名无效";
                    }
                    else if (!File.Exists(myFilePath) || overwrite)
                    {
                        // WriteLine adds a line terminator after preset, so even an empty preset
                        // yields a file containing a newline.
                        StreamWriter sw = File.CreateText(myFilePath);
                        sw.WriteLine(preset);
                        sw.Close();
                        json.success = true;
                        json.message = string.Format("文件[{0}]创建成功", fileName);
                    }
                    else
                    {
                        json.success = false;
                        json.message = string.Format("文件创建失败：文件已经存在");
                    }
                }
                catch (Exception ex) { json.success = false; json.message = string.Format("文件创建失败：{0}", ex.Message); }

            }
            else
            {
                json.success = false;
                json.message = "无法创建非文本文件";
            }

            return json;
        }

        public static JsonResponse CreateFolder(string path, string folderName)
        {
            JsonResponse json = new JsonResponse();


            // Same containment rule as CreateTextFile: a folderName like "..\other" is refused
            // before Directory.Exists is consulted.
            string newFolderPath = Path.Combine(path, folderName);

            if (!IsWithinFolder(path, newFolderPath))
            {
                json.success = false;
                json.message = "添加文件夹失败：文件夹名无效";
            }
            else if (!Directory.Exists(newFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(newFolderPath);
                    json.success = true;
                    json.message = string.Format("文件夹[{0}]创建成功", folderName);
                }
                catch (Exception ex)
                {
                    json.success = false;
                    json.message = string.Format("添加文件夹失败：{0}", ex.Message);
                }
            }
            else
            {
                json.success = false;
                json.message = string.Format("添加文件夹失败：文件夹已经存在");
            }
            return json;
        }



        public static string ReadTextFile(string filePath)
        {
            StringBuilder content = new StringBuilder();
            // Always decodes as UTF-8; SaveTextFile's StreamWriter(path) writes UTF-8 too, so a
            // read-edit-save round trip keeps the encoding for UTF-8 files.
            using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
            {
                content.Append(sr.ReadToEnd());
                sr.Close();
            }
            
            return content.ToString();
        }

        public static JsonResponse SaveTextFile(string filePath,string content)
        {
            JsonResponse json = new JsonResponse();
            try
            {
                // Overwrites the whole file; the file is created if missing, while a missing
                // parent directory lands in the catch below.
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    sw.Write(content);
                    sw.Flush();
                }
                json.success = true;
                json.message = "文件保存成功";
            }
            catch (Exception ex)
            {
                json.success = false;
                json.message = string.Format("文件保存失败：{0}", ex.Message);
            }
            return json;
        }

        public static JsonResponse Rename(string filePath, string newName)
        {
            JsonResponse json = new JsonResponse();
            // With a null or empty argument the response is returned as constructed, with no
            // message set.
            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(newName))
            {
                if (File.Exists(filePath))//这是文件则移动文件,相当于重命名
                {
                    FileInfo dirInfo = new FileInfo(filePath);
                    string filePath2 = Path.Combine(dirInfo.DirectoryName, newName);
                    // A newName with no dot keeps the old extension: renaming "a.docx" to "report"
                    // gives "report.docx", while "report.pdf" is used as typed.
                    if (!newName.Contains("."))
                    {
                        filePath2 += dirInfo.Extension;
                    }
                    // Checked against the file's own directory so a newName such as "..\b.txt"
                    // cannot move the file elsewhere.
                    if (!IsWithinFolder(dirInfo.DirectoryName, filePath2))
                    {
                        json.success = false;
                        json.message = newName + "文件名无效，请输入另一个文件名";
                    }
                    else if (File.Exists(filePath2))//如果要重命名的文件现存在,则报错
                    {
                        json.success = false;
                        json.message = newName + "文件已经存在，请输入另一个文件名";
                    }
                    else
                    {
                        dirInfo.MoveTo(filePath2);//移动文件完成操作
                        json.success = true;
                        json.message = newName + "文件重命名成功";
                    }
                }
                else if (Directory.Exists(filePath))//如果是目录,则移动目录,相当于重命名
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(filePath);
                    // The new name is placed beside the original under the same parent, so this is
                    // a rename and not a move.
                    string filePath2 = Path.Combine(dirInfo.Parent.FullName, newName);

                    if (!IsWithinFolder(Path.GetDirectoryName(dirInfo.FullName), filePath2))
                    {
                        json.success = false;
                        json.message = newName + "文件夹名无效，请输入另一个文件夹名";
                    }
                    else if (Directory.Exists(filePath2))//如果要重命名的目录已经存在,则报错
                    {
                        json.success = false;
                        json.message = newName + "文件夹已经存在，请输入另一个文件夹名";
                    }
                    else
                    {
                        dirInfo.MoveTo(filePath2);//移动文件夹完成操作
                        json.success = true;
                        json.message = newName + "文件夹重命名成功";
                    }
                }
                else
                {
                    json.success = false;
                    json.message = "文件不存在";
                }
            }
            return json;
        }


        public static void SetReadOnly(string filename)
        {
            // Despite the name, this only clears the read-only flag of an existing file; a missing
            // file is ignored.
            FileInfo file = new FileInfo(filename);
            if (file.Exists)
            {
                if (file.IsReadOnly)
                    file.IsReadOnly = false;
            }
        }

        public static void DeleteFile(string filename)
        {
            FileInfo file = new FileInfo(filename);
            if (file.Exists)
            {
                // File.Delete on a read-only file fails on Windows, so the flag is cleared first.
                if (file.IsReadOnly)
                    file.IsReadOnly = false;

                file.Delete();
            }
        }

        public static void DeleteDirectory(string path, bool recursive=true)
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            if (directory.Exists)
            {
                // Clears read-only on every file in the whole tree before any deletion is tried.
                foreach (var file in directory.GetFiles("*", System.IO.SearchOption.AllDirectories).Where(d=>d.IsReadOnly==true))
                {
                    file.IsReadOnly = false;
                }
                // Descending full-name order puts deeper paths first ("a\b\c" sorts before "a\b"),
                // so children are deleted before their parents.
                foreach (var fileSytemInfo in directory.GetDirectories("*", System.IO.SearchOption.AllDirectories).OrderByDescending(d => d.FullName)) 
                {
                    fileSytemInfo.Delete(recursive); 
                } 
                directory.Delete(recursive);
            }
        }

        /// <summary>
        /// 删除文件夹或文件
        /// </summary>
        public static JsonResponse DeleteFiles(string paths,bool recursive)
        {
            JsonResponse json = new JsonResponse();
            json.success = true;
            // Paths arrive comma-separated; empty pieces are dropped, so "x,,y" yields two entries
            // and "" or "," yields none and reaches the "nothing selected" branch.
            string[] folders = paths.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (folders.Count() > 0)
            {
                // Each entry is handled independently; one failure sets success to false but the
                // loop continues and messages accumulate with <br/> separators.
                foreach (string curFolder in folders)
                {
                   
                    if (Directory.Exists(curFolder))//这是文件夹
                    {
                        try
                        {
                            // With recursive false a non-empty folder throws here and is reported
                            // as a failed deletion.
                            Directory.Delete(curFolder,recursive);
                            if (recursive)
                            {
                                json.message += string.Format("文件夹 {0} 以及其内容已经被删除<br/>", curFolder);
                            }
                            else {
                                json.message += string.Format("文件夹 {0} 已经被删除<br/>", curFolder);
                            }
                        }
                        catch (Exception ex)
                        {
                            json.message += string.Format("文件夹 {0} 删除失败，{1}<br/>", curFolder, ex.Message);
                            json.success = false;
                        }
                    }
                    else if (System.IO.File.Exists(curFolder))//这是文件
                    {
                        try
                        {
                            System.IO.File.Delete(curFolder);
                            
                            json.message += string.Format("{0} 已经被删除<br/>", curFolder);
                        }
                        catch (Exception ex2)
                        {
                            json.message += string.Format("文件 {0} 删除失败，{1}<br/>", curFolder, ex2.Message);
                            json.success = false;
                        }
                    }
                    else
                    {
                        json.message += string.Format("{0} 不存在<br/>", curFolder);
                        json.success = false;
                      
                    }

                }
            }
            else {
                json.message = "没有选中的文件<br/>";
                json.success = false;
            }
            return json;
        }

        public static string CleanFileName(string fileName)
        {
            return "" ;
        }

        /// <summary>
        /// Lists only the direct subfolders of path; a missing path gives an empty list. Each entry
        /// is built with basePath and the fixed culture "zh".
        /// </summary>
        public static List<Resource.Folder> GetFolderList(string path,string basePath)
        {
            List<Resource.Folder> list = new List<Resource.Folder>();
            if (Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                DirectoryInfo[] subDirs = dir.GetDirectories();
                foreach (DirectoryInfo subDir in subDirs)
                {
                    Resource.Folder folder = new Resource.Folder(subDir.FullName, basePath, "zh");
                    list.Add(folder);
                }
            }
            return list;
        }

        public static List<Resource.FolderFile> GetFileList(string path, string basePath,string type="")
        {
            List<Resource.FolderFile> list = new List<Resource.FolderFile>();
            if (Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] files = dir.GetFiles();

                // A type that is not a key of fileTypeExtension, including the default "", keeps
                // every file; a known key keeps only files whose lower-cased extension is listed,
                // e.g. "image" keeps "Photo.JPG".
                if (fileTypeExtension.Keys.Contains(type))
                {
                    string[] exts = fileTypeExtension[type];
                    foreach (FileInfo curfile in files)
                    {
                        Resource.FolderFile file = new Resource.FolderFile(curfile.FullName, basePath);
                        if (exts.Contains(file.Extension.ToLower()))
                        {
                            list.Add(file);
                        }
                    }
                }
                else { 
                    foreach (FileInfo curfile in files)
                    {
                        Resource.FolderFile file = new Resource.FolderFile(curfile.FullName, basePath);
                        list.Add(file);
                    }
                }
            }
            // Newest first by the Created value of each entry; this runs for the empty list too.
            list = list.OrderByDescending(f => f.Created).ToList();
            return list;
        }


        /// <summary>
        /// 删除文件夹中的内容，例外列表中的文件和文件夹会被保留
        /// </summary>
        public static JsonResponse DeleteFolderContents(string folderPath, string previousPath, string exceptions)
        {
            JsonResponse json = new JsonResponse();

            json.success = true;
            List<string> deletedFiles = new List<string>();
            List<string> deletedDirectories=new List<string>();

            // Two phases: the overload below only collects paths, then files are deleted, then
            // directories. Directories are collected children-first, so non-recursive
            // Directory.Delete finds each one already emptied; the top folder itself is never
            // deleted.
            FileHelper.DeleteFolderContents(folderPath,  previousPath,  exceptions, deletedFiles, deletedDirectories);

            foreach (string deletedFile in deletedFiles)
            {
                try
                {
                    System.IO.File.Delete(deletedFile);
                }
                catch (Exception ex)
                {
                    json.message += ex.Message + "<br/>";
                    json.success = false;
                }
            }
            
            foreach (string deletedDirectory in  deletedDirectories)
            {
                try
                {
                    // Non-recursive delete: a directory still holding anything throws and its
                    // message is appended, and the remaining directories are still tried.
                    System.IO.Directory.Delete(deletedDirectory);
                }
                catch (Exception ex)
                {
                    json.message += ex.Message + "<br/>";
                    json.success = false;
                }
            }
            return json;
        }

        /// <summary>
        /// 递归收集可以删除的文件和文件夹，返回该文件夹是否可以整体删除
        /// </summary>
        public static bool DeleteFolderContents(string folderPath, string previousPath, string exceptions,List<string> deletedFiles,List<string> deletedDirectories)
        {
            // Becomes false as soon as anything in this folder, directly or deeper, is kept, which
            // stops the caller from listing this folder for removal.
            bool deletable = true;

            DirectoryInfo dirInfo = new DirectoryInfo(folderPath);

            //检查文件
            foreach (FileInfo file in dirInfo.GetFiles())
            {
                // Builds the relative path matched against exceptions, joining with exactly one
                // slash: previousPath "/a" or "/a/" with file "x.txt" gives "/a/x.txt".
                string currentPath = previousPath +(previousPath.EndsWith("/")?"":"/") + file.Name ;

                if (BaseHelper.IsNotInException(currentPath, exceptions))
                {
                    deletedFiles.Add(file.FullName);
                }
                else {
                     
                    deletable = false;
                }
            }

            //检查文件夹
            foreach (DirectoryInfo di in dirInfo.GetDirectories())
            {
                 
                // Folders get a trailing slash ("/a/sub/") so exception entries can target folders
                // apart from files of the same name.
                string currentPath = previousPath + (previousPath.EndsWith("/") ? "" : "/") + di.Name + "/";
                
                if (BaseHelper.IsNotInException(currentPath, exceptions))
                {
                    // The subfolder is recorded only after its recursive call returns true, so its
                    // contents are always added to the lists before the folder itself.
                    if (DeleteFolderContents(di.FullName,  currentPath,  exceptions,  deletedFiles, deletedDirectories ))
                    {
                        deletedDirectories.Add(di.FullName);
                    }
                    else
                    {
                        deletable = false;
                    }
                }
                else {
                    deletable = false;
                }
            }
            return deletable;
        }

        public static JsonResponse CopyContents(string folder, string toFolder)
        {
            return RelocateContents(folder, toFolder, false);
        }
        public static JsonResponse CutContents(string folder, string toFolder)
        {
            return RelocateContents(folder, toFolder, true);
        }

        /// <summary>
        /// For a folder, its top-level files and subfolders are relocated as separate entries, so
        /// the folder itself stays in place; a file path is relocated alone.
        /// </summary>
        public static JsonResponse RelocateContents(string folder, string toFolder,bool isMove)
        {
            if (Directory.Exists(folder))
            {
                 DirectoryInfo currentFolder = new DirectoryInfo(folder); 
                 List<string> files = new List<string>();
                 foreach (FileInfo file in currentFolder.GetFiles())
                 { 
                    files.Add(file.FullName);
                 }
                 foreach (DirectoryInfo file in currentFolder.GetDirectories()) 
                 { 
                     files.Add(file.FullName);
                 }
                return Relocate(files, toFolder, isMove);
            }
            else if(File.Exists(folder))
            {
                return Relocate(new List<string>() { folder }, toFolder, isMove);
            }
            else return new JsonResponse() { success = false, message = string.Format("文件或文件夹{0}不存在", folder) };
        }

        public static JsonResponse Copy(List<string> fileList,string toFolder)
        {
            return Relocate(fileList, toFolder, false);
        }

        public static JsonResponse Copy(string files, string toFolder)
        {
            // Split here keeps empty pieces, so a trailing comma adds "" to the list, which
            // Relocate reports as not existing.
            List<string> fileList = files.Split(new char[]{','}).ToList();
            return Copy(fileList, toFolder);
        }



        public static JsonResponse Cut(string files, string toFolder)
        {
            List<string> fileList = files.Split(new char[] { ',' }).ToList();
            return Cut(fileList, toFolder);
        }

        public static JsonResponse Cut(List<string> fileList,string toFolder)
        {  
            return Relocate(fileList,  toFolder, true);
        }

        /// <summary>
        /// 移动或复制文件
        /// </summary>
        public static JsonResponse Relocate(List<string> fileList, string dest, bool isMove, bool overwrite = true)
        {
            // Normalises dest to end with a separator before any per-entry work.
            if (!dest.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dest = dest + Path.DirectorySeparatorChar;
            }

            JsonResponse json = new JsonResponse();
            json.success = true;

            // Entries are processed in order and independently; a failure is recorded and the loop
            // moves on, so earlier entries stay copied or moved.
            foreach (string curFile in fileList)//循环移动选择的文件到目的路径
            {
                if (File.Exists(curFile))
                {
                    try
                    {
                        if (isMove)
                        {
                            MoveFile(curFile, dest, overwrite);
                        }
                        else {
                            CopyFile(curFile, dest, overwrite);
                        }
                    }
                    catch (Exception ex)
                    {
                        json.success = false;
                        json.message += string.Format("文件[{0}]{2}失败：{1}<br/>", curFile, ex.Message,isMove?"移动":"拷贝");
                    }
                }
                else if (Directory.Exists(curFile))
                {
                    try
                    {
                        if (isMove)
                        {
                            MoveDirectory(curFile, dest, overwrite);
                        }
                        else {
                            // The copy goes into a new folder of the same name under dest, e.g.
                            // copying "C:\a\img" to "C:\b\" creates "C:\b\img\".
                            CopyDirectory(curFile, Path.Combine(dest, new DirectoryInfo(curFile).Name), overwrite);
                        }
                    }
                    catch (Exception ex)
                    {
                        json.success = false;
                        json.message += string.Format("文件夹[{0}]{2}失败：{1}<br/>", curFile, ex.Message,isMove?"移动":"拷贝");
                    }
                }
                else
                {
                    json.success = false;
                    json.message += "文件/文件夹[" + curFile + "]不存在<br/>";
                }
            }

            // On full success the accumulated text is replaced by one summary; on any failure only
            // the per-entry errors are returned.
            if (json.success)
            {
                json.message = string.Format("文件/文件夹{0}成功",isMove?"移动":"复制");
            }
            return json;
        }

        public static void CopyDirectory(string source, string dest,bool overwrite=true)
        {
            if (!dest.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dest = dest + Path.DirectorySeparatorChar;
            }

            // Refuses a destination inside source, which would otherwise recurse into its own
            // copy: source "C:\a" gives root "C:\a\", so dest "C:\a\b\" is refused and so is dest
            // "C:\a\" itself.
            if (IsWithinFolder(source, dest)) throw new IOException(string.Format("不能把文件夹{0}拷贝到它自己里面", source));
            if (!Directory.Exists(dest)) Directory.CreateDirectory(dest);

            
            // Returns files and subfolders together; subfolders are copied by recursion and files
            // by File.Copy with overwrite.
            string[] files=Directory.GetFileSystemEntries(source);

            foreach(string curFile in files)
            {
                if(Directory.Exists(curFile))
                {
                    CopyDirectory(curFile, dest + Path.GetFileName(curFile),true);
                }
                else System.IO.File.Copy(curFile, dest + Path.GetFileName(curFile), true);
            }
        }

        public static void MoveDirectory(string source, string dest,bool overwrite)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(source);
            // Places the folder under dest with its own name; Directory.Move throws IOException if
            // that target already exists.
            Directory.Move(dirInfo.FullName, Path.Combine(dest, dirInfo.Name));
        }

        public static void MoveFile(string source, string dest, bool overwrite=true)
        {
            FileInfo fileInfo = new FileInfo(source);
            // File.Move throws if a file with the same name already exists in dest.
            System.IO.File.Move(fileInfo.FullName, Path.Combine(dest, fileInfo.Name));
        }
        public static void CopyFile(string source, string dest, bool overwrite = true)
        {
            FileInfo fileInfo = new FileInfo(source);
            // Compares full paths case-insensitively so copying a file into its own folder is
            // refused instead of being passed to File.Copy with the same source and target.
            if (string.Equals(fileInfo.FullName, Path.GetFullPath(Path.Combine(dest, fileInfo.Name)), StringComparison.OrdinalIgnoreCase)) throw new IOException(string.Format("不能把文件{0}拷贝到它自己", source));
            System.IO.File.Copy(fileInfo.FullName, Path.Combine(dest, fileInfo.Name),overwrite);
        }

        public static JsonResponse SetFileAttributes(string path,bool isReadOnly,bool isHidden,bool isSystem,bool isAchive,bool isWritable,bool isBrowsable)
        {
            JsonResponse json = new JsonResponse();
            try
            {
                // Attributes are set before SetPermission because on Unix SetUnixOwnerBits reads
                // the ReadOnly attribute set here to decide whether to grant write.
                SetAttribute(path, FileAttributes.ReadOnly, isReadOnly);
                SetAttribute(path, FileAttributes.Hidden, isHidden);
                SetAttribute(path, FileAttributes.System, isSystem);
                SetAttribute(path, FileAttributes.Archive, isAchive);
                SetPermission(path, isWritable, isBrowsable);

                json.success = true;
                json.message = string.Format("文件[{0}]属性设置成功", path);
            }
            catch (Exception ex)
            {
                json.success = false;
                json.message = string.Format("文件[{0}]属性设置失败：{1}", path, ex.Message);
            }
            return json;
        }



        public static JsonResponse SetFolderAttributes(string path, bool isReadOnly, bool isHidden, bool isSystem, bool isAchive, bool isWritable, bool isBrowsable,bool recursive)
        {
            JsonResponse json = new JsonResponse();
            try
            {
                SetAttribute(path, FileAttributes.ReadOnly, isReadOnly);
                SetAttribute(path, FileAttributes.Hidden, isHidden);
                SetAttribute(path, FileAttributes.System, isSystem);
                SetAttribute(path, FileAttributes.Archive, isAchive);
                SetPermission(path, isWritable, isBrowsable);

                // Recurses into subfolders first and then files; the responses of these nested
                // calls are not inspected, so the returned result describes this folder's own
                // settings.
                if (recursive)
                {
                    DirectoryInfo currentFolder = new DirectoryInfo(path);
                    foreach (DirectoryInfo folder in currentFolder.GetDirectories())
                    {
                        SetFolderAttributes(folder.FullName, isReadOnly, isHidden, isSystem, isAchive, isWritable, isBrowsable, recursive);
                    }

                    foreach (FileInfo file in currentFolder.GetFiles())
                    {
                        SetFileAttributes(file.FullName, isReadOnly, isHidden, isSystem, isAchive, isWritable, isBrowsable);
                    }
                }
                json.success = true;
                json.message = string.Format("文件夹[{0}]属性设置成功", path);
            }
            catch (Exception ex)
            {
                json.success = false;
                json.message = string.Format("文件夹[{0}]属性设置失败：{1}", path, ex.Message);
            }
            return json;
        }


        public  static void SetPermission(string path, bool isWritable,bool isReadable)
        {
            string user = (string.IsNullOrEmpty(System.Environment.UserDomainName) ? "" : System.Environment.UserDomainName + "\\") + System.Environment.UserName; 

            // Three cases: writable gives read, write, append, delete and related rights;
            // readable-only gives the read-side subset; neither leaves FileSystemRights.Read,
            // which still includes ReadData.
            FileSystemRights rights = FileSystemRights.Read;
            if (isWritable) {
                rights = FileSystemRights.ReadData | FileSystemRights.WriteData  | FileSystemRights.AppendData
                | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes
                | FileSystemRights.ExecuteFile
                | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes
                | FileSystemRights.Delete
                | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize;
            }
            else {
                if (isReadable) {
                    rights = FileSystemRights.ReadData
                    | FileSystemRights.ReadExtendedAttributes
                    | FileSystemRights.ExecuteFile
                    | FileSystemRights.ReadAttributes
                    | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize;
                }
            }

            // Uses SetSecurityRule, so the account's existing rules on the path are replaced
            // rather than added to.
            SetSecurityRule(path, user , rights , AccessControlType.Allow );
        }

        public static void AddSecurityRule(string filePath, string account, FileSystemRights rights, AccessControlType controlType)
        {
            // On Unix no ACL is edited; only the owner's read and write bits are changed.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                SetUnixOwnerBits(filePath, rights);
                return;
            }
            FileSystemSecurity fileSecurity;
            // Chooses file or directory security by whether a file exists at the path; any other
            // path is treated as a directory.
            if (File.Exists(filePath))
            {
                fileSecurity = File.GetAccessControl(filePath);
            }
            else
            {
                fileSecurity = Directory.GetAccessControl(filePath);
            }
            // AddAccessRule merges this rule with the account's existing ones of the same type, so
            // earlier grants remain.
            fileSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            if (File.Exists(filePath))
            {
                File.SetAccessControl(filePath, (FileSecurity)fileSecurity);
            }
            else {
                Directory.SetAccessControl(filePath, (DirectorySecurity)fileSecurity);
            }
        }

        public static void SetSecurityRule(string filePath, string account, FileSystemRights rights, AccessControlType controlType)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                SetUnixOwnerBits(filePath, rights);
                return;
            }
            FileSystemSecurity fileSecurity;
            if (File.Exists(filePath))
            {
                fileSecurity = File.GetAccessControl(filePath);
            }
            else
            {
                fileSecurity = Directory.GetAccessControl(filePath);
            }
            // ResetAccessRule removes this account's existing access rules before adding the new
            // one, so the listed rights become the account's only ones on the path.
            fileSecurity.ResetAccessRule(new FileSystemAccessRule(account, rights, controlType));

            if (File.Exists(filePath))
            {
                File.SetAccessControl(filePath, (FileSecurity)fileSecurity);
            }
            else
            {
                Directory.SetAccessControl(filePath, (DirectorySecurity)fileSecurity);
            }
        }

        /// <summary>
        /// 没有ACL的平台：按给定权限设置文件所有者的Unix读、写位
        /// </summary>
        private static void SetUnixOwnerBits(string filePath, FileSystemRights rights)
        {
            // Backslashes are turned into slashes so Windows-style paths resolve on Unix.
            Mono.Unix.UnixFileSystemInfo entry = Mono.Unix.UnixFileSystemInfo.GetFileSystemEntry(filePath.Replace('\\', '/'));
            // Clears only the owner read and write bits; group, other and execute bits keep their
            // values.
            Mono.Unix.FileAccessPermissions bits = entry.FileAccessPermissions & ~(Mono.Unix.FileAccessPermissions.UserRead | Mono.Unix.FileAccessPermissions.UserWrite);
            // ReadData is part of FileSystemRights.Read, so every branch of SetPermission ends up
            // setting UserRead.
            if ((rights & FileSystemRights.ReadData) != 0) bits |= Mono.Unix.FileAccessPermissions.UserRead;
            // Write is granted only when asked for and the ReadOnly attribute is not set, so
            // marking a file read-only and writable at once leaves it without owner write.
            if ((rights & FileSystemRights.WriteData) != 0 && (File.GetAttributes(filePath) & FileAttributes.ReadOnly) == 0) bits |= Mono.Unix.FileAccessPermissions.UserWrite;
            entry.FileAccessPermissions = bits;
        }

        private static void SetAttribute(string path, FileAttributes attr, bool isTrue)
        {
            //获取当前文件属性

            var fileAttributes = File.GetAttributes(path);
            // Three cases: set and not wanted removes the flag; wanted adds it, re-reading the
            // attributes first; not set and not wanted changes nothing.
            if ((fileAttributes & attr) == attr && !isTrue)
            {
                fileAttributes=RemoveAttribute(fileAttributes, attr);;
                File.SetAttributes(path, fileAttributes);
            }
            else if (isTrue)
            {
                File.SetAttributes(path, File.GetAttributes(path) | attr);
            }
        }

        private static FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            // Masks out the given bits, e.g. ReadOnly|Hidden minus ReadOnly leaves Hidden.
            return attributes & ~attributesToRemove;
        }

        private static bool IsWithinFolder(string folder, string path)
        {
            try
            {
                // Both paths are made absolute before comparing; an empty folder means the current
                // directory.
                string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                // The trailing separator stops a sibling with a shared prefix from passing: root
                // "C:\data\" rejects "C:\data2\x" though "C:\data" is its prefix.
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                // Case-insensitive prefix test; any exception from GetFullPath, e.g. illegal
                // characters, counts as not within.
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 确保文件名不与已有文件重复，重复的则添加序列
        /// </summary>
        public static string FixFileName(string path,string fileName)
        {

            // Strips slashes, backslashes, tildes and percent signs so the name stays a single
            // segment inside path.
            fileName = new System.Text.RegularExpressions.Regex(@"[/\\~%]+").Replace(fileName, string.Empty);
         
            string myFilePath=System.IO.Path.Combine(path, fileName);
            
            string ext = System.IO.Path.GetExtension(fileName);
            string fileNameWithoutExt=System.IO.Path.GetFileNameWithoutExtension(fileName);
            // Numbers are appended to the original base name, not to the previous try: with
            // "a.txt" and "a-1.txt" present, the result is "a-2.txt".
            int i = 1;
            //检查文件是否存在，重复的文件添加-序列
            while (File.Exists(Path.Combine(path,fileName)))
            {
                fileName = fileNameWithoutExt + "-" + i + ext;
                i++;
            }
            return fileName;

        }
    }
}
