/*
 * Appends timestamped log lines to one file in the application's startup folder. The four public
 * overloads only build the message: an INFO or ERROR tag, an optional bracketed program name, and
 * either the text or the exception's full ToString. Each passes it to WriteLog, which opens,
 * writes one line and closes the file on every call.
 */
using System;
using System.Windows.Forms;
using System.IO;
namespace WebUpdateClient
{
    public class LogManager
    {
        public LogManager()
        {
        }
        /// <summary>
        /// 日志到文件
        /// </summary>
        /// <param name="megLog"></param>
        public static void WriteLogFile(string megLog)
        {
            WriteLog("|INFO|" + megLog);
        }
        public static void WriteLogFile(string program, string megLog)
        {
            WriteLog("|INFO|[" + program + "]" + megLog);
        }
        public static void WriteLogFile(Exception ex)
        {
            WriteLog("|ERROR|Exception:" + ex.ToString());
        }
        public static void WriteLogFile(string program, Exception ex)
        {
            WriteLog("|ERROR|[" + program + "]Exception:" + ex.ToString());
        }
        private static void WriteLog(string megLog)
        {
            string path = Application.StartupPath;
            // An empty startup path leaves nowhere to write, so the message is dropped without any
            // error.
            if (path == "")
                return;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            String fileName = "EBSpusLog.Log";
            path = path + @"\" + fileName;

            // The timestamp is followed directly by the tag with no separator, so a line reads as
            // the time followed by |INFO|[program]message.
            string values = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + megLog;

            if (File.Exists(path))
            {
                StreamWriter sw = File.AppendText(path);
                sw.WriteLine(values);
                sw.Close();
            }
            else
            {
                StreamWriter sw = File.CreateText(path);
                sw.WriteLine(values);
                sw.Close();
            }
        }
    }
}
