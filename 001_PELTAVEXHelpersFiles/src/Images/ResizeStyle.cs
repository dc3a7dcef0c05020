/*
 * Fit modes for ImageHelper.ResizeImage; AutoCrop is the single one.
 */
namespace PELTAVEX.Helpers.Images.Models
{
    public enum ResizeStyle
    {
        /// <summary>
        /// 缩放至铺满目标尺寸，居中，裁掉多出的部分
        /// </summary>
        AutoCrop
    }
}
