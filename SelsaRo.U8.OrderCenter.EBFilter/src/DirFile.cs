/*
 * Thin static wrappers over System.IO for the query-scheme folder: an existence check, a file
 * listing, a name without extension, and a delete.
 */
using System.Collections.Generic;
using System.IO;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    /// <summary>
    /// 查询方案文件、目录操作
    /// </summary>
    public static class DirFile
    {
        public static bool IsExistDirectory(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        /// <summary>
        /// 获取目录下的文件（不含子目录）
        /// </summary>
        public static List<string> GetFileList(string directoryPath)
        {
            // Directory.GetFiles returns full paths and throws when the folder is missing, so
            // check IsExistDirectory first.
            return new List<string>(Directory.GetFiles(directoryPath));
        }

        public static string GetFileNameNoExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        /// <summary>
        /// 删除文件，文件不存在时不处理
        /// </summary>
        public static void DeleteFile(string filePath)
        {
            // Checking for the file first turns deleting a missing file into a no-op.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
