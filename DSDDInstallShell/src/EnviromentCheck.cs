/*
 * Inspects and cleans the machine through the registry, the file system, processes and hidden
 * command-line tools. Registry paths for uninstall entries and the product keys start from
 * SoftwareKey, which adds Wow6432Node when Detect3264 returns "64". ISDSDDRetainGUID finds a
 * leftover install by its DisplayName under the uninstall key, and DeleteMsiInformationALL removes
 * that entry. The lookup methods swallow exceptions and answer false or an empty string. The
 * Delete methods let registry and file errors propagate, except where the work runs through
 * RunHidden.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace DSDDInstallShell
{
    /// <summary>
    /// 安装环境检测：.NET、旧版电商订单中心、U8，以及旧版的卸载清理
    /// </summary>
    public class EnviromentCheck
    {
        private const string DSDDName = "电商订单中心";

        /// <summary>
        /// 按进程名结束正在运行的进程，isOnlyCheck为true时只检查不结束
        /// </summary>
        public void CheckProcessRunning(string processName, bool isOnlyCheck)
        {
            // The name is matched without the .exe extension. A failed Kill, for example on a
            // process that has already exited, is ignored and the loop moves on.
            foreach (Process p in Process.GetProcessesByName(processName))
            {
                try
                {
                    if (!isOnlyCheck) p.Kill();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 检查 .NET Framework 4.5.2（Release 不小于 379893）
        /// </summary>
        public bool CheckNetFramework35()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full");
                if (rk != null)
                {
                    object release = rk.GetValue("Release");
                    rk.Close();
                    // A missing Release value and a missing v4\Full key both end as false, as does
                    // any registry or conversion error.
                    return release != null && Convert.ToInt32(release) >= 379893;
                }
            }
            catch
            {
            }
            return false;
        }

        //卸载信息所在的注册表项，64位系统下32位安装包写在Wow6432Node下
        private string UninstallKey()
        {
            return SoftwareKey() + @"Microsoft\Windows\CurrentVersion\Uninstall";
        }

        private string SoftwareKey()
        {
            if (this.Detect3264() == "64")
                return @"SOFTWARE\Wow6432Node\";
            return @"SOFTWARE\";
        }

        /// <summary>
        /// 查找残留的旧版电商订单中心，返回其产品代码，没有则返回空
        /// </summary>
        public string ISDSDDRetainGUID()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(UninstallKey());
                if (rk != null)
                {
                    foreach (string code in rk.GetSubKeyNames())
                    {
                        RegistryKey product = rk.OpenSubKey(code);
                        // Calling Equals on the constant means a null DisplayName simply does not
                        // match. The first matching subkey name is returned as the product code.
                        if (product != null && DSDDName.Equals(product.GetValue("DisplayName")))
                            return code;
                    }
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// 产品代码对应的安装包是否已安装
        /// </summary>
        public bool CheckInstallDSDD(string productCode)
        {
            try
            {
                // Only the key's existence is tested; none of its values are read.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(UninstallKey() + "\\" + productCode);
                if (rk != null)
                {
                    rk.Close();
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 删除旧版电商订单中心的安装信息
        /// </summary>
        public void DeleteMsiInformationALL()
        {
            string code = ISDSDDRetainGUID();
            // Passing false makes DeleteSubKeyTree skip a key that is already gone instead of
            // throwing.
            if (code != "")
                Registry.LocalMachine.DeleteSubKeyTree(UninstallKey() + "\\" + code, false);
        }

        /// <summary>
        /// 删除IIS中电商订单中心服务端的站点
        /// </summary>
        public void DeleteVirtualDSDDServer()
        {
            // Any failure of appcmd, including not finding it, is swallowed by RunHidden.
            RunHidden("appcmd", "delete site \"DSDDServer\"");
        }

        /// <summary>
        /// 删除在U8注册表中的电商订单中心
        /// </summary>
        public void DeleteDSDDu8Register()
        {
            Registry.LocalMachine.DeleteSubKeyTree(SoftwareKey() + @"Selsaro\WF\V8.700\Install\Installed\DSDD", false);
        }

        /// <summary>
        /// 删除电商订单中心自己的注册表项
        /// </summary>
        public void DeleteRegisterDSDD()
        {
            Registry.LocalMachine.DeleteSubKeyTree(SoftwareKey() + "DSDD", false);
            Registry.LocalMachine.DeleteSubKeyTree(SoftwareKey() + "DSDDServer", false);
        }

        /// <summary>
        /// 删除桌面和开始菜单的快捷方式
        /// </summary>
        public void DeleteShortCutDSDD()
        {
            string desktop = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), DSDDName + ".lnk");
            string programs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), DSDDName);
            // The Start menu folder is deleted recursively with everything in it; missing items
            // are simply skipped.
            if (File.Exists(desktop)) File.Delete(desktop);
            if (Directory.Exists(programs)) Directory.Delete(programs, true);
        }

        /// <summary>
        /// 重启计算机
        /// </summary>
        public void ShutdownMachine()
        {
            // The arguments -r -t 0 ask for an immediate restart. RunHidden waits only for
            // shutdown.exe to return.
            RunHidden("shutdown", "-r -t 0");
        }

        /// <summary>
        /// 启动IIS
        /// </summary>
        public void StartIIS()
        {
            RunHidden("iisreset", "/start");
        }

        private void RunHidden(string fileName, string arguments)
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName, arguments);
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processStartInfo.UseShellExecute = false;
                // WaitForExit blocks the calling thread until the command ends, so each caller
                // runs its commands one at a time.
                Process.Start(processStartInfo).WaitForExit();
            }
            catch
            {
            }
        }

        public string Detect3264()
        {
            return EnviromentForm.Detect3264();
        }

        /// <summary>
        /// 是否安装了U8
        /// </summary>
        public bool CheckInstallU8()
        {
            return GetU8InstallPath() != "";
        }

        public string GetU8InstallPath()
        {
            return EnviromentForm.GetU8softpath();
        }
    }
}
