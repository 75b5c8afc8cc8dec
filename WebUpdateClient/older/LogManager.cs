/*
 * Appends timestamped log lines to one fixed log file in the application's startup directory. The
 * public overloads only build a level tag (|INFO| or |ERROR|), an optional bracketed program name
 * and the message or exception text. They then pass that string to the private writer, which opens
 * the file, writes one line and closes it again on every call.
 */
using System;
using System.IO;

namespace WebUpdateClient
{
    /// <summary>
    /// 日志类
    /// </summary>
    public class LogManager
    {
        public LogManager()
        {

        }
        /// <summary>
        /// 日志记录（重载）
        /// </summary>
        /// <param name="megLog"></param>
        public static void WriteLogFile(String megLog)
        {
            WriteLog("|INFO|" + megLog);
        }
        /// <summary>
        /// 日志记录（重载）
        /// </summary>
        /// <param name="megLog"></param>
        public static void WriteLogFile(String program, String megLog)
        {
            WriteLog("|INFO|[" + program + "]" + megLog);

        }
        /// <summary>
        /// 日志记录（重载）
        /// </summary>
        /// <param name="ex"></param>
        public static void WriteLogFile(Exception ex)
        {
            // Uses ex.ToString(), so the logged text carries the exception type, message, stack
            // trace and any inner exceptions.
            WriteLog("|ERROR|Exception:" + ex.ToString());

        }
        /// <summary>
        /// 日志记录（重载）
        /// </summary>
        /// <param name="ex"></param>
        public static void WriteLogFile(String program, Exception ex)
        {
            WriteLog("|ERROR|[" + program + "]Exception:" + ex.ToString());

        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="megLog">日志详细内容</param>
        private static void WriteLog(String megLog)
        {
            String filePath = System.Windows.Forms.Application.StartupPath;
            // When no startup path is available, the entry is dropped silently.
            if (filePath == "") return;
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            String fileName = "EBSpusLog.Log";
            filePath = filePath + "\\" + fileName;
            // The timestamp is followed directly by the tag with no separator, giving the pattern
            // yyyy-MM-dd HH:mm:ss|INFO|text.
            String content = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + megLog;
            if (File.Exists(filePath))
            {
                StreamWriter file = File.AppendText(filePath);
                file.WriteLine(content);
                file.Close();
            }
            else {
                StreamWriter file = File.CreateText(filePath);
                file.WriteLine(content);
                file.Close();
            }
        }
    }

}
