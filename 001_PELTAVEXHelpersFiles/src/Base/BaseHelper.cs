/*
 * Holds the install exception list and the test for whether a site path falls under it. With
 * "/web.config,/bin/", both "/WEB.CONFIG" and "/bin/x.dll" are excluded, but "/bin" is not,
 * because only items ending in "/" match by prefix.
 */
using System;

namespace PELTAVEX.Helpers.Base
{
    public class BaseHelper
    {
        /// <summary>
        /// 安装时既不打包也不删除的路径：运行中的web.config和被锁定的bin目录
        /// </summary>
        public const string INSTALL_EXCEPTIONS = "/web.config,/bin/";

        /// <summary>
        /// 路径不等于逗号分隔列表中的任何一项，也不在以“/”结尾的文件夹项之下时返回true（不区分大小写）
        /// </summary>
        public static bool IsNotInException(string path, string exceptions)
        {
            if (string.IsNullOrEmpty(exceptions)) return true;

            foreach (string exception in exceptions.Split(','))
            {
                string e = exception.Trim();
                if (e.Length == 0) continue;
                if (string.Equals(path, e, StringComparison.OrdinalIgnoreCase)) return false;
                if (e.EndsWith("/") && path.StartsWith(e, StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }
    }
}
