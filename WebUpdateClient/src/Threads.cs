/*
 * Runs one update pass over the file entries received from the update service, writing newer
 * copies into an installation folder read from the registry. Do first calls GetNumberToUpdate to
 * count entries that are missing locally or older than the server copy. It then repeats the same
 * path mapping and check for each entry while downloading through UpdateWebServiceClient. Both
 * passes resolve paths with GetInstallpath and skip any target that IsInsideFolder puts outside
 * the install root. Progress and status text go back through the two delegates passed to the
 * constructor, and webupdateself is stopped before downloading and started again afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using System.Xml;

namespace WebUpdateClient
{
    public class Threads
    {
        /// <summary>
        /// Each element is cast to UpdateInfos during enumeration, so any other element type throws
        /// InvalidCastException in Do or GetNumberToUpdate.
        /// </summary>
        private object[] updates = null;
        private string StartupPath = "";
        private frmUpdate.OutputDelegate outputDelegate = null;
        private frmUpdate.ProgressDelegate progressDelegate = null;

        /// <summary>
        /// Stores the references without checks; a null updates array only fails when Do or
        /// GetNumberToUpdate enumerates it.
        /// </summary>
        public Threads(object[] updates, string StartupPath, frmUpdate.OutputDelegate outputDelegate, frmUpdate.ProgressDelegate progressDelegate)
        {
            this.updates = updates;
            this.StartupPath = StartupPath;
            this.outputDelegate = outputDelegate;
            this.progressDelegate = progressDelegate;
        }

        #region Do
        ///	<summary>
        /// 执行升级
        ///	</summary>
        public void Do()
        {
            LogManager.WriteLogFile("Do()！");
            //获取需要更新文件的数目
            int totalupdatenumber = GetNumberToUpdate();

            //初始化实际升级的文件数目
            int realupdatenumber = 0;
            ArrayList run3arrList = new ArrayList();

            //当更新文件数目为0时，0%
            try
            {
                // The progress callback receives (done, total); every call is wrapped so that an
                // exception thrown by the callback cannot stop the update.
                progressDelegate(0, totalupdatenumber);
            }
            catch (Exception ex1) { Console.WriteLine(ex1.Message + "\r\n" + ex1.StackTrace); };

            // With nothing to update, the method only relaunches webupdateself with empty
            // arguments and returns. Otherwise every running process of that name is killed before
            // any file is written.
            if (totalupdatenumber > 0)
            {
                outputDelegate("升级前需要停止相关程序... \r\n");
                //------------------要关闭的进程---------------
                Process[] ebsprunprocess = Process.GetProcessesByName("webupdateself");

                if (ebsprunprocess.Length > 0)
                {
                    outputDelegate("正在退出webupdateself.exe \r\n");
                }

                foreach (Process process in ebsprunprocess)
                {
                    run3arrList.Add(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + process.ProcessName + ".exe");
                    break;
                }

                // GetProcessesByName matches the name without the .exe extension, and Kill is
                // called on every match.
                foreach (Process process in ebsprunprocess)
                {
                    process.Kill();
                }
                //-----------------------------------------------------------------------
            }
            else
            {
                outputDelegate("您的版本已经是最新版本！ \r\n");
                try
                {
                    //启动
                    string strup = Application.StartupPath + "\\" + "webupdateself.exe";
                    ProcessStartInfo startInfup = new ProcessStartInfo(strup);
                    startInfup.FileName = strup;
                    startInfup.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfup.Arguments = "";
                    startInfup.UseShellExecute = false;
                    // A missing executable or a failed start throws here, and the error is only
                    // logged.
                    Process.Start(startInfup);
                }
                catch (Exception ex)
                {
                    LogManager.WriteLogFile(" 运行 webupdateself 异常 " + ex.Message.ToString());

                };
                return;
            }

            
            int successcount = 0;
            // Each entry's local path is rebuilt with the same rules as in GetNumberToUpdate, so
            // both passes apply the same folder and timestamp tests.
            foreach (UpdateInfos u in this.updates)
            {
                successcount=successcount+1;
                LogManager.WriteLogFile(" UpdateWebServiceClient 第 "+ successcount + " 个  "+(u.filepath.ToString())+"  "+((u.targetpath.ToString()))+"  下载时间  "+u.time.ToString()); //处理下一个需要更新的文件
                UpdateWebServiceClient upd = new UpdateWebServiceClient();
                string fullpath = "";
                string IPCPath = "";
                // Both branches compute the same path and differ only in the log text. The part of
                // filepath up to and including the first backslash is dropped: for
                // EBServerCSC\bin\a.dll, IndexOf gives 11 and Substring(12, 21-11-1) gives
                // bin\a.dll, appended to the install folder. A leading backslash drops only
                // itself, and with no backslash IndexOf is -1, so the whole string is kept.
                if (u.targetpath.ToUpper() == "APPFILES")
                {
                    LogManager.WriteLogFile(" 此处获取电商的安装路径 APPFILES ");
                    IPCPath = GetInstallpath(u.filepath);
                    fullpath = IPCPath + "\\" + u.filepath.Substring((u.filepath.IndexOf("\\")) + 1, (u.filepath.Length) - (u.filepath.IndexOf("\\")) - 1);
                }
                else
                {
                    LogManager.WriteLogFile(" 此处获取电商的安装路径 ConfigFiles  ");
                    IPCPath = GetInstallpath(u.filepath);
                    fullpath = IPCPath + "\\" + u.filepath.Substring((u.filepath.IndexOf("\\")) + 1, (u.filepath.Length) - (u.filepath.IndexOf("\\")) - 1);
                }

                // An empty install path, or a segment such as ..\x that resolves outside the
                // folder, fails this test; the entry is skipped and not counted.
                if (!IsInsideFolder(IPCPath, fullpath))
                {
                    LogManager.WriteLogFile("文件路径不在安装目录内，跳过  " + u.filepath);
                    outputDelegate("文件路径不在安装目录内，跳过 '" + u.filepath + "' \r\n");
                    continue;
                }

                // A download happens when the local file is missing or its UTC write time is
                // earlier than the server's. Files with equal or newer times are left alone, and
                // sizes are never compared.
                if (!File.Exists(fullpath) || File.GetLastWriteTimeUtc(fullpath) < u.time.ToUniversalTime())
                {
                    LogManager.WriteLogFile("正在下载文件 '" + u.filepath + "'... \r\n");
                    outputDelegate("正在下载文件 '" + u.filepath + "'... \r\n");
                    //1。有新增的文件，自动新增和下载，
                    //3.如果文件比下载的文件时间旧，那么下载文件 不比较具体文件的大小
                    try
                    {
                        LogManager.WriteLogFile(" upd.GetFileCompressed ");
                        // 15 minutes is 900000 ms; this replaces the client's default of no
                        // timeout.
                        upd.TimeOut = 15 * 60 * 1000;//默认15分钟
                        string requsetcsccss = CommonFunction.GetRequesType();
                        // The server receives forward slashes, while the local path keeps
                        // backslashes.
                        UpdateInfos f = upd.GetFileCompressed(u.targetpath,u.filepath.Replace("\\", "/"), requsetcsccss);
                        // These three names are compared upper-cased with a leading backslash.
                        // They are still downloaded but never written to disk, so the updater's
                        // own executable and its two libraries stay untouched and do not add to
                        // realupdatenumber.
                        if (u.filepath.ToUpper() != "\\WEBUPDATECLIENT.EXE" && u.filepath.ToUpper() != "\\SHARPZIPLIB.DLL" && u.filepath.ToUpper() != "\\COMPRESSIONEXTENSION.DLL")
                        {
                            if (File.Exists(fullpath))//如果文件存在
                            {
                                // Clearing attributes such as read-only lets File.Create below
                                // overwrite the existing file.
                                File.SetAttributes(fullpath, FileAttributes.Normal);//将文件属性设置为普通文件
                            }
                            //防止文件路径不存在
                            string filepath = fullpath.Replace(Path.GetFileName(fullpath), "");
                            // Removing the file name from fullpath leaves its folder. Errors from
                            // creating it are swallowed here and would then surface from
                            // File.Create inside the outer try.
                            try
                            {
                                Directory.CreateDirectory(filepath);
                            }
                            catch
                            { }

                            // A null or empty payload writes nothing, yet the entry is still
                            // reported as upgraded and counted below.
                            if (f.bin != null && f.bin.Length > 0)
                            {
                                FileStream fs = File.Create(fullpath);
                                LogManager.WriteLogFile("创建文件  " + fullpath + "   并写入大小是  " + f.bin.Length + "   这个大的文件" + f.filepath.ToString());
                                fs.Write(f.bin, 0, f.bin.Length);
                                fs.Close();

                                // Stamping the server's time on the new file makes later runs see
                                // equal times and skip it.
                                File.SetLastWriteTimeUtc(fullpath, f.time.ToUniversalTime());
                            }
                            outputDelegate("文件'" + u.filepath + "' @ " + u.time.ToUniversalTime() + "升级成功!  \r\n");

                            try
                            {
                                realupdatenumber++;
                                progressDelegate(realupdatenumber, totalupdatenumber);
                            }
                            catch (Exception ex1) { LogManager.WriteLogFile(ex1.StackTrace.ToString()); Console.WriteLine(ex1.Message + "\r\n" + ex1.StackTrace); };
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed download or write is logged and reported, and the loop moves on
                        // to the next entry without counting it.
                        LogManager.WriteLogFile("\n\n升级出错 :   " + ex.StackTrace.ToString() + "\n\n");  
                        outputDelegate("升级出错 : " + ex.Message + " \r\n"); 
                    }
                }
                else
                {
                    LogManager.WriteLogFile("跳过          本地的文件  " + fullpath + "  和服务器上的文件日期一样，跳过不下载。  文件的日期是   " + u.time.ToUniversalTime().ToString());
                }
            }

            LogManager.WriteLogFile("文件下载成功   共替换 " + realupdatenumber + "  个文件");
            outputDelegate("\r\n 升级完成 !  \r\n");
            //启动 

            try
            {
               
                // After the loop, webupdateself is started with the argument menu, unlike the
                // empty argument used on the no-update path.
                string str = Application.StartupPath + "\\" + "webupdateself.exe";
                ProcessStartInfo startInf = new ProcessStartInfo(str);
                startInf.FileName = str;
                startInf.WindowStyle = ProcessWindowStyle.Hidden;
                startInf.Arguments = "menu";
                startInf.UseShellExecute = false;
                Process.Start(startInf);
            }
            catch (Exception ex) { LogManager.WriteLogFile(" webupdateself  " + ex.Message.ToString());  };

            // Forces the bar to total/total even when skipped, excluded or failed entries left
            // realupdatenumber lower.
            try
            {
                //全部升级完毕100%
                progressDelegate(totalupdatenumber, totalupdatenumber);
            }
            catch (Exception ex1) { Console.WriteLine(ex1.Message + "\r\n" + ex1.StackTrace); };
        }
        #endregion

        #region 获取升级的文件数量
        ///	<summary>
        ///	获取需要升级的文件的个数
        ///	</summary>
        ///	<returns></returns>
        public int GetNumberToUpdate()
        {
            //初始化未更新的文件数目
            int totalupdatenumber = 0;

            // Counts without downloading anything. An entry counts when it maps inside its install
            // folder and the local file is missing or older in UTC.
            LogManager.WriteLogFile("  GetNumberToUpdate ");
            //逐个检查是否需要更新
            foreach (UpdateInfos u in this.updates)
            {
                //处理下一个需要更新的文件
                UpdateWebServiceClient upd = new UpdateWebServiceClient();
                string fullpath = "";

                string IPCPath = "";
                if (u.targetpath.ToUpper() == "APPFILES")
                {
                    LogManager.WriteLogFile(" 此处获取电商的安装路径 APPFILES ");
                    IPCPath = GetInstallpath(u.filepath);
                    fullpath = IPCPath + "\\" + u.filepath.Substring((u.filepath.IndexOf("\\")) + 1, (u.filepath.Length) - (u.filepath.IndexOf("\\")) - 1);
                }
                else
                {
                    LogManager.WriteLogFile(" 此处获取电商的安装路径 ConfigFiles  ");
                    IPCPath = GetInstallpath(u.filepath);
                    fullpath = IPCPath + "\\" + u.filepath.Substring((u.filepath.IndexOf("\\")) + 1, (u.filepath.Length) - (u.filepath.IndexOf("\\")) - 1);
                }
                if (!IsInsideFolder(IPCPath, fullpath))
                {
                    // Entries outside the install folder are left out of the total, matching the
                    // skip in Do.
                    continue;
                }
                if ((!File.Exists(fullpath)) || File.GetLastWriteTimeUtc(fullpath) < u.time.ToUniversalTime())
                {
                    //发现需要更新的文件
                    totalupdatenumber = totalupdatenumber + 1;
                }
            }
            return totalupdatenumber;

        }

        /// <summary>
        /// Returns true only when fullpath, after GetFullPath resolves . and .. segments, starts
        /// with basePath plus a trailing backslash, ignoring case. The added backslash stops a
        /// sibling such as C:\App2\x from matching the root C:\App. A blank base or any path
        /// exception gives false.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string fullpath)
        {
            try
            {
                if (string.IsNullOrEmpty(basePath) || basePath.Trim().Length == 0)
                {
                    return false;
                }
                string root = Path.GetFullPath(basePath + "\\");
                string target = Path.GetFullPath(fullpath);
                return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 安装路径
        /// <summary>
        /// Chooses the registry key from the entry path: a path containing EBServerCSS\ reads one
        /// key and a path containing EBServerCSC\ reads another, ignoring case. The install folder
        /// is that key's default value, read from the Wow6432Node copy on a 64-bit system. If
        /// neither marker appears or the key is missing, the result is empty, which IsInsideFolder
        /// then rejects.
        /// </summary>
        public string GetInstallpath(string type)
        {
            string InstallLocation = "";
            RegistryKey theKey = null;

#region 请求类型 是 服务端请求的路径
            // Each architecture branch calls Detect3264 again and swallows any registry error,
            // which leaves the result empty.
            if (type.ToUpper().Contains("EBServerCSS\\".ToUpper()))
            {
                try
                {
                    if (Detect3264() == "32")
                    {
                        theKey = Registry.LocalMachine;
                        theKey = theKey.OpenSubKey(@"SOFTWARE\DSDDServer\CurrentInstPath", false);
                        if (theKey != null)
                        {
                            // GetValue("") reads the key's default value. If the key has none,
                            // ToString on null throws, and the empty catch leaves the result
                            // empty.
                            InstallLocation = theKey.GetValue("").ToString();
                            theKey.Close();
                        }
                    }
                }
                catch {
                }
                try
                {
                    if (Detect3264() == "64")
                    {
                        theKey = Registry.LocalMachine;
                        theKey = theKey.OpenSubKey(@"SOFTWARE\Wow6432Node\DSDDServer\CurrentInstPath", false);
                        if (theKey != null)
                        {
                            InstallLocation = theKey.GetValue("").ToString();
                            theKey.Close();
                        }
                    }
                }
                catch {
                }
            }
#endregion

#region 请求类型 是 客户端请求的路径
            // If a path contained both markers, this later block would overwrite the earlier
            // result whenever its key exists.
            if (type.ToUpper().Contains("EBServerCSC\\".ToUpper()))
            {
                try
                {
                    if (Detect3264() == "32")
                    {
                        theKey = Registry.LocalMachine;
                        theKey = theKey.OpenSubKey(@"SOFTWARE\DSDD\CurrentInstPath", false);
                        if (theKey != null)
                        {
                            InstallLocation = theKey.GetValue("").ToString();
                            theKey.Close();
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (Detect3264() == "64")
                    {
                        theKey = Registry.LocalMachine;
                        theKey = theKey.OpenSubKey(@"SOFTWARE\Wow6432Node\DSDD\CurrentInstPath", false);
                        if (theKey != null)
                        {
                            InstallLocation = theKey.GetValue("").ToString();
                            theKey.Close();
                        }
                    }
                }
                catch
                {
                }
            }
#endregion
            return InstallLocation;
        }
        #endregion
        /// <summary>
        /// Returns "64" when cmd.exe exists in the system folder and both cmd.exe and msiexec.exe
        /// exist in a SysWOW64 folder beside it; otherwise it returns "32". The sibling folder is
        /// built by cutting the system path after its last backslash, so C:\Windows\system32 gives
        /// C:\Windows\SysWOW64.
        /// </summary>
        public string Detect3264()
        {
            string arch = null;
            //windows操作系统文件夹  C:\WINDOWS\system32
            string sys = System.Environment.GetFolderPath(Environment.SpecialFolder.System);
            //     C:\Windows
            //  SysWOW64 文件夹. 获取  C:\WINDOWS\SysWOW64;
            string wow64 = (sys.Substring(0, sys.LastIndexOf("\\") + 1)) + "SysWOW64";
            if (System.IO.File.Exists(sys + "\\cmd.exe") && System.IO.File.Exists(wow64 + "\\cmd.exe") && System.IO.File.Exists(wow64 + "\\msiexec.exe"))
            {
                arch = "64";  //64操作系统   
            }
            else
            {
                arch = "32";  //32操作系统
            }
            return arch;
        }
        #region 关闭运行的进程
        /// <summary>
        /// Stops every running process named by a runprocess/processname/exename node in the config
        /// file in the startup folder. The EBServerCSC section is read when the request type is
        /// exactly that value, and the EBServerCSS section otherwise. Each node's inner XML goes to
        /// GetProcessesByName, so an entry matches by process name without its extension.
        /// </summary>
        public void ShutdownRunProcess()
        {
            string requsetcsccss = CommonFunction.GetRequesType();
            if (requsetcsccss == "EBServerCSC")
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With XmlResolver set to null, the loader does not fetch external DTDs or
                    // entities.
                    doc.XmlResolver = null;
                    string configfile = Application.StartupPath + "\\" + "EBSpusConfig.xml";
                    doc.Load(configfile);
                    XmlNodeList elemList = doc.DocumentElement.SelectNodes("/configuration/EBServerCSC/runprocess/processname/exename");
                    // Any exception, such as a missing config file or a process that cannot be
                    // killed, silently ends the whole loop, so later names are not processed.
                    foreach (XmlNode xn in elemList)
                    {
                        string fullpath = xn.InnerXml.ToString();
                        outputDelegate("开始删除需要关闭的进程" + fullpath + " \r\n");
                        Process[] ebsprunprocess = Process.GetProcessesByName(fullpath);

                        if (ebsprunprocess.Length > 0)
                        {
                            outputDelegate("正在退出" + fullpath + " \r\n");
                        }

                        foreach (Process process in ebsprunprocess)
                        {
                            outputDelegate("正在关闭进程" + fullpath + " \r\n");
                            process.Kill();
                        }
                    }
                }
                catch (Exception) {

                }
            }
            else
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    string configfile = Application.StartupPath + "\\" + "EBSpusConfig.xml";
                    doc.Load(configfile);
                    XmlNodeList elemList = doc.DocumentElement.SelectNodes("/configuration/EBServerCSS/runprocess/processname/exename");
                    foreach (XmlNode xn in elemList)
                    {
                        string fullpath = xn.InnerXml.ToString();
                        outputDelegate("开始删除需要关闭的进程" + fullpath + " \r\n");
                        Process[] ebsprunprocess = Process.GetProcessesByName(fullpath);

                        if (ebsprunprocess.Length > 0)
                        {
                            outputDelegate("正在退出" + fullpath + " \r\n");
                        }

                        foreach (Process process in ebsprunprocess)
                        {
                            outputDelegate("正在关闭进程" + fullpath + " \r\n");
                            process.Kill();
                        }
                    }
                }
                catch (Exception) {

                }
            }
        }
        #endregion
    }
}
