/*
 * Appends timestamped lines to a text log whose folder comes from the HKLM install path read once
 * when the type is initialized, and creates that log with an extra ACL grant run through cmd.exe.
 * Logger writes only if isLogger is true, the registry lookup returned a path, and EBRefLog.txt
 * already exists in its EB subfolder, so something such as CreateLogFile has to create the file
 * first. When the file reaches 2 MiB it is renamed with a timestamp, and an empty file takes its
 * place.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace SelsaRo.U8.OrderCenter.RefCtrl{
	public static class LoggerUtils{
        #region
        // 是否记日志
        public static bool isLogger = true;
        //读取注册表信息
        private static string getValueRegEdit(string path, string name)
        {
            string value;
            try
            {
                // A missing key or value throws inside this block and lands in the catch, so the
                // caller gets an empty string; Logger treats that empty path as logging switched
                // off.
                RegistryKey hkml = Registry.LocalMachine;
                RegistryKey software = hkml.OpenSubKey(path);

                value = software.GetValue(name).ToString();
            }
            catch (Exception)
            {
                return "";
            }
            return value;
        }
        //注册表路径
        private static string loggerFilePth = getValueRegEdit("SOFTWARE\\SELSARO\\WF\\V8.700\\Install\\CurrentInstPath", ""); 

        //命令执行授权
        public static string RunCmd(string Command)
        {
            try
            {
                // Output and error are both redirected, so error lines are drained asynchronously
                // and output is read to its end; the method returns once output closes, without
                // checking the exit code.
                Process p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                // "/c" is joined to Command with no space, so Command must bring its own leading
                // space, as filegrant's text does.
                p.StartInfo.Arguments = "/c" + Command;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.BeginErrorReadLine();
                p.StandardOutput.ReadToEnd();
                return "执行成功！";
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception whose message is the original
                // exception's full text.
                throw new Exception(ex.ToString());
            }
        }
        //文件授权：追加授权，users为C，其余为F
        private static void filegrant(string filename)
        {
            // /E edits the existing ACL instead of replacing it: users get change access,
            // administrator and system full control; echo Y answers cacls's confirmation prompt.
            String stext = " echo Y|cacls " + filename + " /E /G users:C administrator:F system:F";
            RunCmd(stext);
        }
        //创建日志文件
        public static void CreateLogFile(string path, string FullFile)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // Any quotes in path are removed and the path is wrapped in one pair, so a folder name
            // with spaces reaches cacls as one argument.
            filegrant("\"" + path.Replace("\"", "") + "\"");
            // File.Create truncates an existing log to zero length; the handle is closed at once
            // so Logger can open the file later.
            FileStream fs = File.Create(FullFile);
            fs.Close();
        }
        /// <summary>记录日志</summary>
        /// <param name="message">要记录的信息</param>
        public static void Logger(string message)
        {
            if (!isLogger)
            {
                return;
            }
            if (loggerFilePth.Length == 0)
            {
                return;
            }
            //开始写入
            string pth = loggerFilePth + "\\EB";
            string Filename = pth + "\\EBRefLog.txt";
            // 文件不存在，则结束
            if (!File.Exists(Filename))
            {
                return;
            }
            // 文件超过2M 转移文件
            FileInfo fi = new FileInfo(Filename);
            // Threshold is 2 × 1024 × 1024 = 2,097,152 bytes.
            if (fi.Length >= (1024 * 1024 * 2))
            {
                fi.MoveTo(pth + "\\EBLog_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt");
                // Recreates an empty file under the original name, so the append below still finds
                // a file to write to.
                File.WriteAllText(Filename, "");
            }
            //记录日志
            using (StreamWriter sw = new StreamWriter(Filename, true))
            {
                // Each entry is one line: timestamp with milliseconds, the 【】 separator, then the
                // message.
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "【】" + message + "\\r");
            }
        }
        #endregion
    }
}
