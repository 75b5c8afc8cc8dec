/*
 * Wraps the order-service endpoints for locking and unlocking orders, sending each request through
 * HttpHelper.OMSPostReturnJson with the ids as one comma-separated string and the caller's
 * externalData under "partParam". Three static settings are shared by every caller: orgId scopes
 * the unlock-all request, and isLockFun and isMQAudit let UnLockOrdeAll and unLockOrdeAll return
 * without calling the service when both are false. The string-based lock and unlock methods throw
 * when any order lands in failSet, while the List-based ones return the parsed TradeLocReturnInfo
 * for the caller to inspect. UserInfo saves and loads its four values through RegistryHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 订单锁定解锁
    /// </summary>
    public class TradeLockAndUnLock
    {
        /// <summary>
        /// Read only by unLockOrdeAll, which sends it only when non-empty.
        /// </summary>
        public static string orgId { get; set; }
        //是否启用订单锁定功能
        public static bool isLockFun { get; set; }
        //是否启用订单修订功能
        public static bool isMQAudit { get; set; }
        /// <summary>
        /// 订单锁定
        /// </summary>
        public static string lockOrder(string ids, Dictionary<string, object> externalData)
        {
            

            string msg = string.Empty;

            try
            {
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                dicPara.Add("ids", ids);
                dicPara.Add("partParam", externalData);
                string url = "/billoperation/lockOrder";
                msg = HttpHelper.HttpHelper.OMSPostReturnJson("", url, dicPara);

                // A reply without "successSet" is treated as error text: it is shown through
                // DevTips and then thrown as the exception message.
                if (msg.Contains("successSet"))
                {
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<TradeLocReturnInfo>(msg);
                    // Any id in failSet fails the whole call, even if others were locked; on
                    // success the raw JSON reply text is returned.
                    if (result.failSet.Count > 0)
                    {
                        throw new Exception("锁定失败");
                    }
                }
                else
                {
                    DevTips.ShowMsg(msg, DevTips.MsgType.Error);
                    throw new Exception(msg);
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message, so callers get no
                // original type or inner exception, including for the failSet check above.
                throw new Exception(ex.Message);
            }
            return msg;
        }

        /// <summary>
        /// 订单锁定
        /// </summary>
        public static TradeLocReturnInfo LockOrderAll(List<string> ids, Dictionary<string, object> externalData)
        {
            TradeLocReturnInfo result = new TradeLocReturnInfo();


            try
            {
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                // ids are joined with commas, e.g. ["A1","B2"] becomes "A1,B2"; an empty list
                // sends an empty string.
                dicPara.Add("ids", string.Join(",", ids.ToArray()));
                dicPara.Add("partParam", externalData);
                string url = "/billoperation/lockOrder";
                string msg = HttpHelper.HttpHelper.OMSPostReturnJson("", url, dicPara);

                if (msg.Contains("successSet"))
                {
                    // Unlike lockOrder, partial failures are not thrown here; the caller must
                    // check failSet itself.
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<TradeLocReturnInfo>(msg);
                }
                else
                {
                    DevTips.ShowMsg(msg, DevTips.MsgType.Error);
                    throw new Exception(msg);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 订单解锁
        /// </summary>
        public static string unLockOrde(string ids, Dictionary<string, object> externalData)
        {
           

            // Mirrors lockOrder against the unLockOrder endpoint, throwing "解锁失败" when failSet is
            // non-empty, and is not gated by isLockFun or isMQAudit.
            string msg = string.Empty;

            try
            {
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                dicPara.Add("ids", ids);
                dicPara.Add("partParam", externalData);
                string url = "/billoperation/unLockOrder";
                msg = HttpHelper.HttpHelper.OMSPostReturnJson("", url, dicPara);

                if (msg.Contains("successSet"))
                {
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<TradeLocReturnInfo>(msg);
                    if (result.failSet.Count > 0)
                    {
                        throw new Exception("解锁失败");
                    }
                }
                else
                {
                    DevTips.ShowMsg(msg, DevTips.MsgType.Error);
                    throw new Exception(msg);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return msg;
        }

        /// <summary>
        /// 订单解锁
        /// </summary>
        public static TradeLocReturnInfo UnLockOrdeAll(List<string> ids, Dictionary<string, object> externalData)
        {
            TradeLocReturnInfo result = new TradeLocReturnInfo();
            try
            {
                // When neither locking nor revision is enabled, the empty TradeLocReturnInfo is
                // returned without contacting the service.
                if (!isLockFun && !isMQAudit)
                    return result;
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                dicPara.Add("ids", string.Join(",", ids.ToArray()));
                dicPara.Add("partParam", externalData);
                string url = "/billoperation/unLockOrder";
                string msg = HttpHelper.HttpHelper.OMSPostReturnJson("", url, dicPara);

                if (msg.Contains("successSet"))
                {
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<TradeLocReturnInfo>(msg);
                }
                else
                {
                    DevTips.ShowMsg(msg, DevTips.MsgType.Error);
                    throw new Exception(msg);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// 根据主机构对应该机构下所有订单解锁
        /// </summary>
        public static string unLockOrdeAll()
        {
            string msg = string.Empty;

            try
            {
                // Same gate as UnLockOrdeAll; an empty string is returned when both settings are
                // off.
                if (!isLockFun && !isMQAudit)
                    return msg;
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                // Without an orgId the request body is an empty dictionary.
                if (!string.IsNullOrEmpty(orgId))
                {
                    dicPara.Add("orgId", orgId);
                }
                string url = "/billoperation/unLockAllOrder";
                // The reply is returned unchecked; no successSet test is applied here.
                msg = HttpHelper.HttpHelper.OMSPostReturnJson("", url, dicPara);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return msg;
        }

        /// <summary>
        /// 订单锁定解锁
        /// </summary>
        public static bool checkLockStauts(string ids, Dictionary<string, object> externalData)
        {
           
            bool result = false;

            try
            {
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                dicPara.Add("ids", ids);
                dicPara.Add("partParam", externalData);
                string url = "/billoperation//checkLockStauts";
                string msg = HttpHelper.HttpHelper.OMSPostReturnJson("", url, dicPara);
                // The bool comes from the raw reply text via PubFuncVoucher.ConvertToBoolean; no
                // JSON parsing is done here.
                result = PubFuncVoucher.ConvertToBoolean(msg);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return result;
        }
        
    }

    /// <summary>
    /// Holds a user id, server and account values and persists them through RegistryHelper; each
    /// Save/Get method creates a new RegistryHelper, passes this instance, and turns any exception
    /// into a false return instead of throwing.
    /// </summary>
    class UserInfo
    {
        public string UserId { get; set; }
        public string Server { get; set; }
        public string AccId { get; set; }
        public string AccStr { get; set; }
        public bool SaveToFile() {
            try {
                RegistryHelper reg = new RegistryHelper();
                reg.SetUserInfoToFile(this);
                return true;
            }
            catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// True only means RegistryHelper returned without throwing; the bool says nothing about
        /// which properties were filled.
        /// </summary>
        public bool GetFromFile() {
            try {
                RegistryHelper reg = new RegistryHelper();
                reg.GetUserInfoFromFile(this);
                return true;
            }
            catch (Exception) {
                return false;
            }
        }
        public bool SaveToReg() {
            try {
                RegistryHelper reg = new RegistryHelper();
                reg.SetUserInfoToReg(this);
                return true;
            }
            catch (Exception) {
                return false;
            }
        }
        public bool GetFromReg() {
            try {
                RegistryHelper reg = new RegistryHelper();
                reg.GetUserInfoFromReg(this);
                return true;
            }
            catch (Exception) {
                return false;
            }
        }
    }
}
