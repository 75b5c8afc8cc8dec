/*
 * Runs the download-and-replace pass for a list of update entries on a worker thread. Do counts
 * the entries whose local file is missing or older than the server time, reports through the
 * form's two delegates, and kills processes with a fixed name. For each such entry it then maps
 * the relative path onto an install directory read from the registry, downloads the file and
 * writes it with the server's timestamp. Counting and downloading share the same path mapping and
 * date test.
 */
namespace WebUpdateClient
{
    using System;
    using System.IO;
    using System.Web.Services;
    using System.Collections;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Reflection;
    using Microsoft.Win32;

    public class Threads
    {
        /// <summary>
        /// Must be non-null and hold only UpdateInfos objects, because both Do and
        /// GetNumberToUpdate cast and iterate it without checks.
        /// </summary>
        private object[] updates = null;
        private string StartupPath = "";
        /// <summary>
        /// Both delegates are the form's callbacks, which marshal themselves to the UI thread.
        /// Progress calls are wrapped in try/catch so that a failure there does not stop the loop.
        /// </summary>
        private frmUpdate.OutputDelegate outputDelegate = null;
        private frmUpdate.ProgressDelegate progressDelegate = null;
        public Threads(object[] updates, string StartupPath, frmUpdate.OutputDelegate outputDelegate, frmUpdate.ProgressDelegate progressDelegate)
        {
            this.updates = updates;
            this.StartupPath = StartupPath;
            this.outputDelegate = outputDelegate;
            this.progressDelegate = progressDelegate;
        }


        public void Do()
        {
            LogManager.WriteLogFile("Do()！");
            // Counting first gives the progress bar its maximum. A count of zero ends Do with the
            // latest-version message before any process is touched.
            int updateCount = GetNumberToUpdate();
            int uploadedCount = 0;
            ArrayList duplicates = new ArrayList();
            try
            {
                progressDelegate(0, updateCount);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            }


            if (updateCount > 0)
            {
                outputDelegate("升级前需要停止相关程序... \r\n");
                Process[] processes = Process.GetProcessesByName("WebUpdateClient");
                if (processes.Length > 0)
                {
                    outputDelegate("正在退出WebUpdateClient.exe \r\n");
                }

                foreach (Process t in processes)
                {
                    duplicates.Add(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + t.ProcessName + ".exe");
                        t.Kill();
                }
            }
            else
            {
                outputDelegate("您的版本已经是最新版本！ \r\n");
                return;
            }
        int n = 0;
            foreach(Object obj in updates)
            {
             n = n + 1;
            UpdateInfos updinfo = (UpdateInfos)(obj);
              LogManager.WriteLogFile(" UpdateWebServiceClient 第 " + n + " 个  "+updinfo.filepath.ToString()+"  "+updinfo.targetpath.ToString()+"  下载时间  "+updinfo.time.ToString());
            UpdateWebServiceClient upd = new UpdateWebServiceClient();
            string filepath;
            //如果是维护工具的工具软件需要修改路径问题 
            if( updinfo.targetpath.ToUpper() == "APPFILES" )
            {

                LogManager.WriteLogFile(" 此处获取电商的安装路径 APPFILES ");
                // GetInstallpath picks a registry key by looking for EBServerCSS\ or EBServerCSC\
                // in the entry's path. Any other path yields an empty string.
                string installpath=GetInstallpath(updinfo.filepath);
                // Both branches build the same path and differ only in their log text: the part
                // before the first backslash is dropped and the rest is appended to the install
                // directory. Example: EBServerCSC\bin\a.dll has IndexOf 11, Substring(12) gives
                // bin\a.dll, and the target becomes install\bin\a.dll. With no backslash, IndexOf
                // is -1 and the whole string is kept.
                filepath = installpath+"\\"+updinfo.filepath.Substring( updinfo.filepath.IndexOf("\\")+1, updinfo.filepath.Length-updinfo.filepath.IndexOf("\\")-1);
            }
            else
            {
                LogManager.WriteLogFile(" 此处获取电商的安装路径 ConfigFiles  ");
                string installpath = GetInstallpath(updinfo.filepath);
                filepath = installpath + "\\" + updinfo.filepath.Substring(updinfo.filepath.IndexOf("\\") + 1, updinfo.filepath.Length - updinfo.filepath.IndexOf("\\") - 1);
            }
            // After a successful write, the file's time is set to the server value, so an
            // unchanged entry fails this test and is skipped on the next run.
            if( !File.Exists( filepath ) || File.GetLastWriteTimeUtc( filepath ) < updinfo.time.ToUniversalTime()) //only for update file
            {
                LogManager.WriteLogFile("正在下载文件 '" + updinfo.filepath + "'... \r\n");
                outputDelegate( "正在下载文件 '" + updinfo.filepath + "'... \r\n");
                try
                {
                    // Rejects targets that resolve outside the install directory, including the
                    // case of an empty install path. The IOException is handled by the catch
                    // below, which reports it and moves on to the next entry.
                    if (!IsUnderFolder(GetInstallpath(updinfo.filepath), filepath))
                    {
                        throw new IOException("文件路径超出安装目录: " + updinfo.filepath);
                    }
                    LogManager.WriteLogFile(" upd.GetFileCompressed ");
					upd.TimeOut=900000; //15 minutes
                    string requestType = CommonFunction.GetRequesType();
                    // Backslashes in the relative path become forward slashes for this call only;
                    // the local target path keeps its backslashes.
                    UpdateInfos updBin = upd.GetFileCompressed(updinfo.targetpath,updinfo.filepath.Replace("\\","/"),requestType );
                    // These three entries are downloaded but not written, and uploadedCount is not
                    // advanced for them. The test matches only the bare name with a leading
                    // backslash, compared case-insensitively via ToUpper.
                    if (updinfo.filepath.ToUpper() != "\\WEBUPDATESELF.EXE" &&
                        updinfo.filepath.ToUpper() != "\\SHARPZIPLIB.DLL" &&
                        updinfo.filepath.ToUpper() != "\\COMPRESSIONEXTENSION.DLL")
                    {//强制更新服务器端的客户端软件以免卡死。
                        if (File.Exists(filepath))
                        {
                            File.SetAttributes(filepath, FileAttributes.Normal);
                        }
                        // Strips the file name to leave the directory, e.g. C:\App\bin\a.dll gives
                        // C:\App\bin\. Creation errors are ignored here, so a real problem
                        // surfaces at File.Create.
                        string tempDir = filepath.Replace(Path.GetFileName(filepath), "");
                        try
                        {
                            Directory.CreateDirectory(tempDir);
                        }
                        catch
                        {
                        }

                        // A null or empty payload writes nothing, yet the success message and
                        // progress step below still run.
                        if (updBin.bin != null && updBin.bin.Length > 0)
                        {
                            FileStream file = File.Create(filepath);
                           LogManager.WriteLogFile("创建文件  " +filepath + "   并写入大小是  " +updBin.bin.Length+  "   这个大的文件"+updBin.filepath.ToString());
                            file.Write(updBin.bin, 0, updBin.bin.Length);
                            file.Close();
                            File.SetLastWriteTimeUtc(filepath, updBin.time.ToUniversalTime());
                        }
                        outputDelegate( "文件'" + updinfo.filepath + "' @ " + updinfo.time.ToUniversalTime() + "升级成功!  \r\n");
                        try
                        {
                            uploadedCount++;
                            (progressDelegate)(uploadedCount, updateCount);
                        }
                        catch (Exception ex)
                        {
                            LogManager.WriteLogFile(ex.StackTrace.ToString());

                            System.Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one entry is logged with its stack trace and shown to the user,
                    // then the loop continues with the next entry.
                    LogManager.WriteLogFile("\n\n升级出错 :   " + ex.StackTrace.ToString()+"\n\n" );

                    outputDelegate("升级出错 : " + ex.Message + " \r\n");
                }
            }
            else
            {
               LogManager.WriteLogFile("跳过          本地的文件  "+filepath+"  和服务器上的文件日期一样，跳过不下载。  文件的日期是   "+updinfo.time.ToUniversalTime().ToString());

            }
           
            } //foreach

            LogManager.WriteLogFile("文件下载成功   共替换 "+ uploadedCount+"  个文件");
            outputDelegate("\r\n 升级完成 !  \r\n");
            try
            {
                (progressDelegate)(updateCount, updateCount);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            }


        }
        /// <summary>
        /// Uses the same path mapping and date test as Do, so while local files stay unchanged its
        /// result equals the number of entries Do will try to download.
        /// </summary>
        public int GetNumberToUpdate()
        {
            int Count = 0;

            LogManager.WriteLogFile("  GetNumberToUpdate ");
            foreach (Object obj in updates)
            {

                UpdateInfos updinfo = (UpdateInfos)(obj);
             
                UpdateWebServiceClient upd = new UpdateWebServiceClient();
                string filepath;
                //如果是维护工具的工具软件需要修改路径问题 
                if( updinfo.targetpath.ToUpper() == "APPFILES" )
                {

                    LogManager.WriteLogFile(" 此处获取电商的安装路径 APPFILES ");
                    string installpath=GetInstallpath(updinfo.filepath);
                    filepath = installpath+"\\"+updinfo.filepath.Substring( updinfo.filepath.IndexOf("\\")+1, updinfo.filepath.Length-updinfo.filepath.IndexOf("\\")-1);
                }
                else
                {
                    LogManager.WriteLogFile(" 此处获取电商的安装路径 ConfigFiles  ");
                    string installpath = GetInstallpath(updinfo.filepath);
                    filepath = installpath + "\\" + updinfo.filepath.Substring(updinfo.filepath.IndexOf("\\") + 1, updinfo.filepath.Length - updinfo.filepath.IndexOf("\\") - 1);
                }
                if (!File.Exists(filepath) || File.GetLastWriteTimeUtc(filepath) < updinfo.time.ToUniversalTime()) //only for update file
                {
                    Count++;
                }
            }
            return Count;
        }
        /// <summary>
        /// Each marker is checked case-insensitively; if a path contains both, the EBServerCSC
        /// branch runs last and its value wins. Within a branch only one block runs, since
        /// Detect3264 returns either 32 or 64. On 64-bit, the Wow6432Node view of SOFTWARE is read.
        /// </summary>
        public string GetInstallpath(string type)
        {
            string s = "";
            RegistryKey RK = null;
            if (type.ToUpper().Contains("EBServerCSS\\".ToUpper()))
            {
                //32位
                try
                {
                    if (Detect3264() == "32")
                    {
                        RK = Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\DSDDServer\CurrentInstPath", false);
                        if (RK != null)
                        {
                            // Reads the key's default (unnamed) value. If that value is absent,
                            // GetValue returns null and ToString throws, which the empty catch
                            // turns into an empty result.
                            s = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }

                //64位
                try
                {
                    if (Detect3264() == "64")
                    {
                        RK = Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\Wow6432Node\DSDDServer\CurrentInstPath", false);
                        if (RK != null)
                        {
                            s = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }
            }

            if (type.ToUpper().Contains("EBServerCSC\\".ToUpper()))
            {
                //32位
                try
                {
                    if (Detect3264() == "32")
                    {
                        RK = Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\DSDD\CurrentInstPath", false);
                        if (RK != null)
                        {
                            s = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }

                //64位
                try
                {
                    if (Detect3264() == "64")
                    {
                        RK = Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\Wow6432Node\DSDD\CurrentInstPath", false);
                        if (RK != null)
                        {
                            s = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }
            }
            return s;
        }
        /// <summary>
        /// Reports 64 when cmd.exe exists in the system folder and both cmd.exe and msiexec.exe
        /// exist in a SysWOW64 folder beside it; otherwise it reports 32. Example:
        /// C:\Windows\System32 is cut at its last backslash to C:\Windows, which then becomes
        /// C:\Windows\SysWOW64.
        /// </summary>
        public string Detect3264()
        {
            string arch = null;
            string sys = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            string temp = sys.Substring(0, sys.LastIndexOf(@"\")) + @"\SysWOW64";

            if (File.Exists(sys + @"\cmd.exe") && File.Exists(temp + @"\cmd.exe") && File.Exists(temp + @"\msiexec.exe"))
            {
                arch = "64";
            }
            else
            {
                arch = "32";
            }
            return arch;
        }

        /// <summary>
        /// The root always ends in a backslash, so C:\AppX\f does not count as inside C:\App.
        /// GetFullPath resolves .. segments before the prefix test, and that test ignores case.
        /// </summary>
        private static bool IsUnderFolder(string folder, string path)
        {
            if (string.IsNullOrEmpty(folder) || folder.Trim().Length == 0)
            {
                return false;
            }
            string root = Path.GetFullPath(folder + "\\");
            if (!root.EndsWith("\\"))
            {
                root += "\\";
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }

}
