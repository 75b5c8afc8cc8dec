/*
 * Appends timestamped lines to two log files in the logs folder under the application's startup
 * path, one for general messages and one for errors. Both paths are resolved lazily by the first
 * call to either log method and kept in static fields that all callers share. A static write
 * counter decides when a file's size is checked again, and a file over the cap is deleted rather
 * than rotated. Every failure is caught and printed to the console, so logging never throws into
 * the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.VoucherControl
{
	public class Logger
	{
		/// <summary>
		/// An empty string means the paths are not yet resolved and triggers CheckClientLogFile;
		/// "NoLog" turns writing off.
		/// </summary>
		private static string cLogInfo = "";
		private static string cLogErr = "";
		/// <summary>
		/// Size cap in megabytes; FileCheck multiplies it out, so 2 becomes 2 × 1024 × 1024 =
		/// 2097152 bytes.
		/// </summary>
		private static int iFileSize = 2;

		/// <summary>
		/// Writes counted since start-up or since the last deletion; once it exceeds 100, every
		/// later write rechecks the file size first.
		/// </summary>
		private static int count = 0;

		/// <summary>
		///     运行过程中记录日志
		/// </summary>
		/// <param name="info">日志内容</param>
		public static void LogInfo(string info)
		{
			try
			{
				if (cLogInfo == "")
				{
					CheckClientLogFile();
				}

				// The file is opened in append mode, and StreamWriter creates it if it is missing.
				if (cLogInfo != "" && cLogInfo != "NoLog")
				{
					using (StreamWriter sw = new StreamWriter(cLogInfo, true, Encoding.Default))
					{
						if (count > 100)
							FileCheck(cLogInfo, iFileSize);

						sw.WriteLine("日志:时间：" + DateTime.Now + ":" + DateTime.Now.Millisecond.ToString("000") + ":  " +
									 info);
						sw.Close();
						count++;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		///<summary>
		///     系统异常时记录日志
		///     异常信息同时写入EBVoucherInfo.Log与EBVoucherErr.Log文件
		///     日志封顶最大值：2M
		///	</summary>
		/// <param name="err">日志内容</param>
		public static void LogErr(string err)
		{
			try
			{
				//填充到错误日志的异常信息被输出到日志文件之前，先被写入到调试信息日志文件
				LogInfo(err);

				if (cLogErr == "")
				{
					CheckClientLogFile();
				}

				if (cLogErr != "" && cLogErr != "NoLog")
				{
					using (StreamWriter sw = new StreamWriter(cLogErr, true, Encoding.Default))
					{
						if (count > 100)
							FileCheck(cLogInfo, iFileSize);

						sw.WriteLine("EB控件 :" + err + "        日志时间：" + DateTime.Now + ":" + DateTime.Now.Millisecond);
						sw.Close();
						count++;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// 检查记录日志的目录
		/// </summary>
		private static void CheckClientLogFile()
		{
			try
			{
                //初始化记录日志的目录
                String path = GetU8InstallPath() + @"\logs\EBVoucherInfo.Log";
				
			    cLogInfo = path;
				// Checking while the path is resolved removes an oversized file left by an earlier
				// run before anything is appended to it.
				FileCheck(path, iFileSize);

			    path = GetU8InstallPath() + @"\logs\EBVoucherErr.Log";

                cLogErr = path;
			    FileCheck(path, iFileSize);

			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				// Only the info path is switched off here; cLogErr keeps whatever value it had
				// before the failure.
				cLogInfo = "NoLog";
			}
		}

		/// <summary>
		/// 检查日志大小,封顶删除
		/// </summary>
		/// <param name="path">文件路径</param>
		/// <param name="size">日志大小</param>
		private static void FileCheck(String path, int size)
		{
			try
			{
				FileInfo fileinfo = new FileInfo(path);
				if (fileinfo.Exists)
				{
					if (fileinfo.Length > size*1024*1024)
					{
						fileinfo.Delete();
						fileinfo = null;
						count = 0;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		///     获取安装路径
		/// </summary>
		/// <returns></returns>
		private static string GetU8InstallPath()
		{
		    return System.Windows.Forms.Application.StartupPath;

		}
	}
}
