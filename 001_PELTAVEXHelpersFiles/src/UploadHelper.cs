namespace PELTAVEX.Helpers.Files
{
    /// <summary>
    /// 上传辅助类
    /// </summary>
    public class UploadHelper
    {
    }
}
