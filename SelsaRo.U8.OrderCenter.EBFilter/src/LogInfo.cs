/*
 * Appends timestamped lines to a log file whose path is built on first use from an install path in
 * the registry. If that path cannot be resolved, clilog becomes "NoLog" and logging stays off for
 * the process. Each write opens and closes the file in append mode. After more than 1000 writes,
 * each write first checks the file size and deletes the file once it exceeds iFileSize MB. All
 * exceptions are printed to the console and swallowed.
 */
using System;
using System.Text;
using System.IO;
using Microsoft.Win32;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    public class LogInfo
    {
        //记录client日志路径
        public static string clilog = "";
        //文件大小,单位M
        private static int iFileSize = 20;
        /// <summary>
        /// Writes since start-up or since the last deletion. It only gates the size check.
        /// </summary>
        private static int count = 0;

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="info"></param>
        public static void Log(string info)
        {
            try
            {

                if (clilog == "")
                {
                    CheckClientLogFile();
                }
                if (clilog != "" && clilog != "NoLog")
                {
                    using (StreamWriter sr = new StreamWriter(clilog, true, Encoding.Default))
                    {
                        // With iFileSize 20, the limit is 20 × 1024 × 1024 = 20,971,520 bytes.
                        // While the file stays under the limit, count keeps climbing, so the check
                        // then runs on every write.
                        if (count > 1000) FileCheck(clilog,iFileSize);
                        sr.WriteLine("EB控件 :" + info + "        日志时间：" + DateTime.Now + ":" +
                                DateTime.Now.Millisecond);
                        sr.Close();
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        //得到logtxt的文件
        private static void CheckClientLogFile()
        {
            try
            {
                //取文件地址
                String txt = "";
                txt = GetU8InstallPath() + @"\logs\EBVoucher.Log";
                // Set before FileCheck, whose own exceptions are swallowed inside it. So "NoLog"
                // results only from failures in building the path.
                clilog = txt;
                FileCheck(txt,iFileSize);

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                clilog = "NoLog";
            }
        }
        //日志文件检查
        private static void FileCheck(string path, int size)
        {
            try
            {
                //取文件地址
                FileInfo fi = new FileInfo(path);
                //检查
                if (fi.Exists)
                {
                    if (fi.Length > size * 1024 * 1024) //文件大于指定大小
                    {
                        fi.Delete();
                        fi = null;
                        count = 0;
                    }


                }
            }
            catch (Exception e)
            {

                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reads the default value of a fixed HKLM key. A missing key or value throws, and
        /// CheckClientLogFile turns that into "NoLog".
        /// </summary>
        private static string GetU8InstallPath()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Selsaro\WF\V8.700\Install\CurrentInstPath");
            return key.GetValue("").ToString();
        }




    }
}
