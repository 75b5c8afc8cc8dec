/*
 * Reads appSettings values from the portal executable's config file in the startup folder,
 * reopening the file on every call.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.Portal.Common
{
    /// <summary>
    /// 读取门户程序配置文件（SelsaRo.U8.OrderCenter.Portal.exe.config）appSettings 的值
    /// </summary>
    public static class ReadConfig
    {
        /// <summary>
        /// 没有该键时抛出异常，由调用方处理
        /// </summary>
        public static string GetConfig(string key)
        {
            // OpenExeConfiguration takes the exe path and reads the matching .config file beside
            // it.
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(Application.StartupPath + "\\SelsaRo.U8.OrderCenter.Portal.exe");
            return configuration.AppSettings.Settings[key].Value;
        }

        /// <summary>
        /// Throws FormatException when the stored value is not an integer.
        /// </summary>
        public static int GetConfigInt(string key)
        {
            return Convert.ToInt32(GetConfig(key));
        }
    }
}
