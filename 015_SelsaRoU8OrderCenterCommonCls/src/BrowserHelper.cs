using System;
using System.Diagnostics;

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
                Process.Start("xdg-open", "\"" + url + "\"");
            }
            else
            {
                Process.Start(url);
            }
        }
    }
}
