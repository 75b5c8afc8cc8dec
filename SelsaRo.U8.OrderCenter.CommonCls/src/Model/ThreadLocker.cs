/*
 * A single process-wide object for lock statements guarding the filter configuration file.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 读写过滤配置文件时共用的锁
    /// </summary>
    public static class ThreadLocker
    {
        public static readonly object locker = new object();
    }
}
