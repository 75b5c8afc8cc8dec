using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 本机信息：IPv4地址、网卡MAC地址
    /// </summary>
    public static class GetSystemInfo
    {
        /// <summary>
        /// 本机第一个IPv4地址，没有时为空串
        /// </summary>
        public static string GetClientLocalIPv4Address()
        {
            foreach (IPAddress ip in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// 第一块已启用、非回环网卡的MAC地址，没有时为空串
        /// </summary>
        public static string GetMacAddress()
        {
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    return ni.GetPhysicalAddress().ToString();
                }
            }
            return "";
        }
    }
}
