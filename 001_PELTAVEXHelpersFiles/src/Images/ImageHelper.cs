/*
 * Image utilities built on System.Drawing. ResizeImage draws a source image onto a new 32-bit ARGB
 * bitmap of the requested size, scaled to cover it and centred, so the excess falls outside the
 * canvas. The two save methods pass encoder parameters to the JPEG or PNG encoder that GetEncoder
 * finds. The returned bitmap is new and is the caller's to dispose.
 */
using PELTAVEX.Helpers.Images.Models;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace PELTAVEX.Helpers.Files.Images
{
    public class ImageHelper
    {
        /// <summary>
        /// 生成width×height的新图片：背景色打底，原图按比例缩放铺满并居中，多出部分裁掉（AutoCrop）
        /// </summary>
        /// <param name="highQuality">true时使用高质量插值和平滑</param>
        public static Image ResizeImage(Image image, int width, int height, Color background, ResizeStyle style, bool highQuality)
        {
            Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            // The larger ratio makes the image cover both sides. For example, 120×40 into 64×64
            // gives scale max(0.533, 1.6) = 1.6, so it is drawn 192×64 at x = -64 and 64 px are
            // cut off each side.
            float scale = System.Math.Max((float)width / image.Width, (float)height / image.Height);
            float w = image.Width * scale, h = image.Height * scale;

            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(background);
                g.InterpolationMode = highQuality ? InterpolationMode.HighQualityBicubic : InterpolationMode.NearestNeighbor;
                g.SmoothingMode = highQuality ? SmoothingMode.HighQuality : SmoothingMode.None;
                g.PixelOffsetMode = highQuality ? PixelOffsetMode.HighQuality : PixelOffsetMode.None;
                g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
            }
            return result;
        }

        public static void SaveJpeg(string path, Image image, int quality)
        {
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
            image.Save(path, GetEncoder(ImageFormat.Jpeg), parameters);
        }

        /// <summary>
        /// 保存PNG；压缩级别和色深交给编码器，编码器不认的参数被忽略
        /// </summary>
        public static void SavePng(string path, Image image, int compressionLevel, int colorDepth)
        {
            EncoderParameters parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(Encoder.Compression, (long)compressionLevel);
            parameters.Param[1] = new EncoderParameter(Encoder.ColorDepth, (long)colorDepth);
            image.Save(path, GetEncoder(ImageFormat.Png), parameters);
        }

        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // First throws InvalidOperationException when the platform has no encoder for the
            // format.
            return ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == format.Guid);
        }
    }
}
