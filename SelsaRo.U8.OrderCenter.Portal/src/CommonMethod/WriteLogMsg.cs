/*
 * Writes a message at Info level through the log4net logger named after WriteLogMsg itself, so
 * every entry appears under that one logger whatever the caller.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CommonMethod
{
    using log4net;
    using System;
    using System.Reflection;

    /// <summary>
    /// 写日志
    /// </summary>
    public class WriteLogMsg
    {
        public static void Write(string msg)
        {
            Type t = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(t);
            log.Info(msg);
        }
    }
}
