/*
 * Reads the local machine's network identity as strings: the first IPv4 address resolved for the
 * host name, and the MAC of the first interface that is up and not loopback. Both methods return
 * an empty string rather than null when nothing matches.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SelsaRo.U8.OrderCenter.Portal.Common
{
    /// <summary>
    /// 获取本机网络信息（随列表查询上送服务端）
    /// </summary>
    public static class GetSystemInfo
    {
        /// <summary>
        /// 本机第一个 IPv4 地址，没有时为空串
        /// </summary>
        public static string GetClientLocalIPv4Address()
        {
            // IPv6 entries are skipped, and "first" follows the order in which DNS resolution
            // returns the addresses.
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address == null ? "" : address.ToString();
        }

        /// <summary>
        /// 第一块已连通网卡（非回环）的 MAC 地址，没有时为空串
        /// </summary>
        public static string GetMacAddress()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            // PhysicalAddress.ToString gives hex digits without separators, for example
            // 001122AABBCC.
            return nic == null ? "" : nic.GetPhysicalAddress().ToString();
        }
    }
}
