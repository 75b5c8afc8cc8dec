/*
 * Deletes every file in a directory tree except the files listed to keep. Directories, including
 * empty ones, are left in place.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileUtilHelper
    {
        /// <summary>
        /// 清空目录（含子目录）下的文件，keepFiles中的文件保留
        /// </summary>
        public static void ClearDirectory(string dirPath, List<string> keepFiles)
        {
            if (!Directory.Exists(dirPath))
            {
                return;
            }
            // Both sides use forward slashes and a case-insensitive comparison. A keep entry
            // matches only when it has the same form as the paths GetFiles returns: "c:/a/x.txt"
            // keeps "C:\a\x.txt" when dirPath is "C:\a".
            List<string> keeps = keepFiles.ConvertAll(f => f.Replace('\\', '/'));
            foreach (string file in Directory.GetFiles(dirPath, "*", SearchOption.AllDirectories))
            {
                if (!keeps.Exists(k => string.Equals(k, file.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase)))
                {
                    File.Delete(file);
                }
            }
        }
    }
}
