/*
 * Refreshes thumbnails for one folder's images: FileHelper.GetFileList supplies the files, and
 * each gets a 64x64 auto-cropped thumbnail under thumbPath, named by its ThumbnailName. The
 * thumbnail name's extension picks JPEG or PNG output.
 */
using PELTAVEX.Helpers.Files.Images;
using PELTAVEX.Helpers.Files.Resource;
using PELTAVEX.Helpers.Images.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace PELTAVEX.Helpers.Files
{
    public class ThumbnailHelper
    {
        /// <summary>
        /// Shared by every call; quality, compression level and colour depth pass unchanged to the
        /// ImageHelper save methods.
        /// </summary>
        static int ThumbWidth = 64;
        static int ThumbHeight = 64;
        static int ThumbQuality = 60;
        static int ThumbCompressionLevel = 60;
        static int ThumbColorDepth = 256;


        public static void GenerateThumbnailsInFolder(string path, string basePath, string thumbPath)
        {
            List<FolderFile> files = FileHelper.GetFileList(path, basePath, "image");
            foreach(FolderFile file in files)
            {
                // A failure on one image is swallowed, so the loop moves on to the next file.
                try
                {
                    string thumbFile = Path.Combine(thumbPath, file.ThumbnailName);
                    FileInfo thumbFileInfo = new FileInfo(thumbFile);

                    // Regenerates only when the thumbnail is missing or last written over an hour
                    // ago: at 14:00, one written at 13:30 is kept.
                    if (!thumbFileInfo.Exists || thumbFileInfo.LastWriteTime<DateTime.Now.AddHours(-1))
                    {
                        // The format follows the thumbnail's extension, not the source's; an
                        // extension matching neither branch gets no thumbnail.
                        string extension = thumbFileInfo.Extension.ToLower();
                        if (".jpg,.jpeg,.bmp,.gif".Contains(extension))
                        {
                            // The JPEG branch pads with white, the PNG branch with transparency.
                            using (Image source = Image.FromFile(file.Path))
                            using (Image thumb = ImageHelper.ResizeImage(source, ThumbWidth, ThumbHeight, Color.White, ResizeStyle.AutoCrop, true))
                            {
                                ImageHelper.SaveJpeg(thumbFile, thumb, ThumbQuality);
                            }
                        }
                        else if (".png".Contains(extension))
                        {
                            // Disposing the source releases the file that Image.FromFile keeps
                            // open.
                            using (Image source = Image.FromFile(file.Path))
                            using (Image thumb = ImageHelper.ResizeImage(source, ThumbWidth, ThumbHeight, Color.Transparent, ResizeStyle.AutoCrop, true))
                            {
                                ImageHelper.SavePng(thumbFile, thumb, ThumbCompressionLevel, ThumbColorDepth);
                            }
                        }
                    }
                }catch(Exception){}
            }
        }
    }
}
