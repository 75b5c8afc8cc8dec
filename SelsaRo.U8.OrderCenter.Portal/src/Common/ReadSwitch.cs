/*
 * Fills a SysyemSwitch object by reflection. Each dictionary key names one of its properties, and
 * the key's value is the parameter group sent to the server along with the key. Keys with no
 * matching property are skipped without any request.
 */
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal.Common
{
    /// <summary>
    /// 读取系统开关量
    /// </summary>
    public static class ReadSwitch
    {
        /// <summary>
        /// switchDic：开关属性名 -> 参数分组编码；每个开关向服务端取一次，取不到的为 false
        /// </summary>
        public static SysyemSwitch GetSysSwitches(Dictionary<string, string> switchDic)
        {
            SysyemSwitch sysyemSwitch = new SysyemSwitch();
            foreach (string onekey in switchDic.Keys)
            {
                PropertyInfo pro = typeof(SysyemSwitch).GetProperty(onekey);
                if (pro == null)
                {
                    continue;
                }
                string retval = PubFuncYH.GetSysSwitch(switchDic[onekey], onekey);
                bool value = false;
                // Any response text containing "200" counts as success, and the data field is then
                // converted to a boolean; otherwise the switch stays false.
                if (retval.Contains("200"))
                {
                    ResultMsg resmsg = JsonConvert.DeserializeObject<ResultMsg>(retval);
                    value = PubFuncVoucher.ConvertToBoolean(resmsg.data);
                }
                pro.SetValue(sysyemSwitch, value);
            }
            return sysyemSwitch;
        }
    }
}
