/*
 * Opens a URL in a browser. On Unix it starts xdg-open with the URL wrapped in quotes so that
 * spaces don't split it into several arguments. On other platforms it passes the URL straight to
 * Process.Start. The FrmWeb fallback gets the URL cut at the first '?' as well as the full URL.
 */
using System;
using System.Diagnostics;
using SelsaRo.U8.OrderCenter.WS;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 用系统默认浏览器打开网页
    /// </summary>
    public static class BrowserHelper
    {
        public static void OpenBrowserUrl(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                try
                {
                    Process.Start("xdg-open", "\"" + url + "\"");
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // 本机没有 xdg-open（没有桌面浏览器）：在网页窗口中打开
                    new FrmWeb(url.Split(new[] { '?' })[0], url, 0, 0).Show();
                }
            }
            else
            {
                Process.Start(url);
            }
        }
    }
}
