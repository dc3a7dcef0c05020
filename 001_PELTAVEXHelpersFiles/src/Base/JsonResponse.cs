namespace PELTAVEX.Helpers.Base
{
    /// <summary>
    /// 操作结果，web服务以 {"success":…,"message":…} 返回
    /// </summary>
    public class JsonResponse
    {
        public bool success;
        public string message;
    }
}
