/*
 * Helpers for a plain-text log file plus small process and registry utilities. CreateLogFile
 * creates a given directory and file and widens the directory's permissions through cacls. Logger
 * writes only to EB\EBLog.txt under the application base directory, and only when that file
 * already exists. It appends timestamped lines and rotates the file once it reaches 2 MiB. RunCmd
 * runs a command through cmd.exe, and getValueRegEdit reads a value under HKEY_LOCAL_MACHINE.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public static class LoggerUtils
    {
        /// <summary>
        /// A missing key or value makes OpenSubKey or GetValue return null, so the next call throws
        /// and the method returns an empty string.
        /// </summary>
        private static string getValueRegEdit(string path, string name)
        {
            string rt;
            try
            {
                var rgstkey = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey Rkey = rgstkey.OpenSubKey(path);
                rt = Rkey.GetValue(name).ToString();
            }
            catch (Exception)
            {
                return "";
            }
           
            return rt;
        }
        /// <summary>
        /// Runs the command through cmd and waits by reading standard output to its end. That
        /// output is discarded and a fixed success text is returned. Any exception is rethrown as a
        /// new Exception whose message is the full original text.
        /// </summary>
        public static string RunCmd(string Command)
        {
            string result = "";
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.Arguments = "/c" + Command;
                process.StartInfo.UseShellExecute = false;    // 是否使用操作系统shell启动
                process.StartInfo.RedirectStandardInput = true;  // 接受来自调用程序的输入信息
                process.StartInfo.RedirectStandardOutput = true; // 由调用程序获取输出信息
                process.StartInfo.RedirectStandardError = true;  // 重定向标准错误输出
                process.StartInfo.CreateNoWindow = true;     // 不显示程序窗口
                process.Start();
                process.BeginErrorReadLine();

                string output = process.StandardOutput.ReadToEnd();

                result = "执行成功！";

            }
            catch (Exception e)
            {
                result = e.ToString();
                throw new Exception(result);
            }
            return result;
        }

        /// <summary>
        /// Adds to the given path's permissions change rights for users and full control for
        /// administrator and system; "Y" is written to standard input to answer the confirmation prompt.
        /// </summary>
        private static void filegrant(String filename)
        {
            //给filename 追加授权：users 为修改，administrator 与 system 为完全控制，直接调用 cacls，不经过 cmd 解析路径
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = "cacls.exe";
                // Any quoting is left to the caller; CreateLogFile wraps the path in double quotes
                // so a path with spaces stays one argument.
                process.StartInfo.Arguments = filename + " /E /G users:C administrator:F system:F";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                process.StandardInput.WriteLine("Y");
                process.StandardInput.Close();
                process.StandardOutput.ReadToEnd();
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Creates the directory if needed, applies the permissions to the directory, then creates
        /// FullFile. File.Create truncates an existing file to empty.
        /// </summary>
        public static void CreateLogFile(string path, string FullFile)
        {
            //判断日志目录是否存在，不存在则创建目录 
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            filegrant("\"" + path + "\"");
            System.IO.FileStream fs = System.IO.File.Create(FullFile);
            fs.Close();
        }

     

        /// <summary>
        /// Setting this to false turns every Logger call into a no-op.
        /// </summary>
        public static bool isLogger = true;

        private static string loggerFilePth = AppDomain.CurrentDomain.BaseDirectory;
        public static void Logger(string message)
        {
            if (!isLogger)
                return;
            if (loggerFilePth.Length == 0)
                return;
            string loggerPath = loggerFilePth + "\\EB";
            string fullFile = loggerPath + "\\EBLog.txt";
            // Logging never creates the file; until CreateLogFile or something else has created
            // it, messages are dropped.
            if (!System.IO.File.Exists(fullFile)) return;
            System.IO.FileInfo f = new System.IO.FileInfo(fullFile);
            // 2097152 bytes is 2 MiB. At or above that size the file is renamed with a timestamp,
            // and a new empty file takes its name before this message is appended.
            if (f.Length >= 2097152)
            {
                f.MoveTo(loggerPath + "\\EBLog_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt");
                System.IO.File.WriteAllText(fullFile, "");
            }

            //写文件
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fullFile, true))
            {
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "【】" + message + "\\r");
            }
        }
    }
}
