/*
 * Wraps the order-center HTTP calls made from the portal and collects their outcomes on one
 * instance, so a caller can show a single summary afterwards. Most public methods forward their
 * arguments to a PubFuncYH or HttpHelper call and pass the reply text to ResovleReturnMsg. That
 * method turns the reply into MsgModel entries, error strings and returned insert ids kept in the
 * shared lists, and any exception from a call is added to exceptionmsgList instead of propagating.
 * The refund download path instead adds insert and update counts into numDic. GetMsgPop or
 * GetMsgPopForRefund then builds the message text from that state, so the same instance must serve
 * both the calls and the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;
using Newtonsoft.Json;
using log4net;
using SelsaRo.U8.OrderCenter.Portal.Weight;
using System.Data;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter.Portal.CommonMethod
{
    /// <summary>
    /// Nothing is reset between calls: every list and counter only grows, so a fresh instance is
    /// needed for each batch whose summary should stand on its own.
    /// </summary>
    public class CommonActionHttp
    {

        /// <summary>
        /// Running insert/update totals from refund downloads. It stays empty until the first
        /// ResovleReturnMsgForRefund call seeds both keys with 0, and GetMsgPopForRefund reads it.
        /// </summary>
        private Dictionary<string, int> numDic = new Dictionary<string, int>();


        /// <summary>
        /// 服务后台返回的复核信息
        /// </summary>
        public List<MsgModel> msgmodels { get; set; }


        /// <summary>
        /// 全局的返回结果
        /// </summary>
        public List<String> exceptionmsgList { get; set; }

        /// <summary>
        /// 是否显示了maskform
        /// </summary>
        public bool isActionExcute { get; set; }


        /// <summary>
        /// Not assigned by the constructor, so it is null until a caller sets it.
        /// </summary>
        public Dictionary<string, object> sucParamPubtsDic { get; set; }


        /// <summary>
        /// 拆单掉接口返回的数据存储
        /// </summary>
        public List<string> insertIds { get; set; }


        /// <summary>
        /// Creates the three accumulating lists so the catch blocks and ResovleReturnMsg can append
        /// without null checks; numDic comes from its field initializer instead.
        /// </summary>
        public CommonActionHttp()
        {
            msgmodels = new List<MsgModel>();
            exceptionmsgList = new List<string>();
            insertIds = new List<string>();
        }


        /// <summary>
        /// 通用http请求对象方法
        /// </summary>
        public void RequestHttpActionMethod(String action, List<String> ids, Dictionary<string, string> partParam, Dictionary<string, object> reserveDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // ids ["1","2"] join to "1,2"; an empty list gives an empty string, and a null
                // list throws, which the catch below records.
                String id = string.Join(",", ids.ToArray());
                // The action picks both the PubFuncYH call and the expected type of
                // reserveDic["data"]: unapprove needs a Dictionary<string, object> and tradehold a
                // Dictionary<string, string>. A missing key or the other type throws, and the
                // throw is caught into exceptionmsgList.
                if (action == "unapprove")
                {
                    Dictionary<string, object> external = new Dictionary<string, object>();
                    external = (Dictionary<string, object>)reserveDic["data"];
                    returnResult = PubFuncYH.PostTradeUnApprove(id, action, partParam, external);

                }
                else if (action == "tradehold")
                {
                    Dictionary<string, string> external = new Dictionary<string, string>();
                    external = (Dictionary<string, string>)reserveDic["data"];
                    returnResult = PubFuncYH.PostTradeHold(id, action, partParam, external);

                }
                else
                {
                    // Any other action value is sent as tradematch.
                    returnResult = PubFuncYH.PostTradeMatch(id, "tradematch", partParam);
                }

                // Parsing runs inside the try, so a malformed reply that makes deserialization
                // throw is also recorded as an error message rather than escaping.
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                // Only the message text is kept; the caller learns of the failure only through
                // GetMsgPop.
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// Refund download: the reply goes to ResovleReturnMsgForRefund, so results land in numDic
        /// and are summarized by GetMsgPopForRefund, not GetMsgPop.
        /// </summary>
        public void RequestHttpActionMethodForRefund(Dictionary<string, object> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.OmsDownLoadRefund(partParam);
                ResovleReturnMsgForRefund(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }


        public void RequestHttpServiceIdMethod(ServiceIdEnum serviceId, List<String> ids, Dictionary<string, string> partParam, Dictionary<string, object> reserveDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                String id = string.Join(",", ids.ToArray());
                // reserveDic is passed to OmsHttpRequest whole, unlike the action-based overload,
                // which unpacks its data entry.
                returnResult = PubFuncYH.OmsHttpRequest(serviceId, id, partParam,reserveDic);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public void RequestHttpActionMethod(String action, String id, Dictionary<string, object> partParam, Dictionary<string, object> externalData, Dictionary<string, object> reserveDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostTradeUpDateMemo(action, id, partParam, externalData);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }
        /// <summary>
        /// 退单要去的处理方法---成功暂时用不到
        /// </summary>
        public void RequestHttpActionMethod(String action, String ids, Dictionary<string, object> reserveDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // ids arrive already joined here, unlike the list-taking overload.
                returnResult = PubFuncYH.PostRefundOrderBatchRef(action, ids, reserveDic);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void Postordertradeweight(List<WeightParams> weights)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // The weights list is handed over as is; the reply is parsed like every action
                // reply, so it shows up in GetMsgPop.
                returnResult = PubFuncYH.Postordertradeweight(weights);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void RequestHttpTradeModify(string id, string action, string json, Dictionary<string, string> partParam, Dictionary<string, object> resverseDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // The JSON text is forwarded unchanged alongside id and action; nothing here
                // checks that it is valid.
                returnResult = PubFuncYH.PostTradesinglemodify(id, action, json, partParam);

                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void RequestHttpTradeAdd(string action, string json, Dictionary<string, object> reserveDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostTradesingleadd("tradeaddone", json);

                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }


        public void PostTradeBatchModify(String ids, string action, String postString, Dictionary<string, string> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostTradeBatchModify(ids, "tradebatchmodify", postString, partParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }
        public void PostTradeBatchUploadFlag(String ids, string action, Dictionary<string, string> partParam, Dictionary<string, object> externalParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // externalParam is forwarded as an object dictionary while partParam stays
                // string-valued.
                returnResult = PubFuncYH.PostTradeBatchUploadFlag(ids, action, partParam, externalParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void PostTradeRemark(String ids, string action, Dictionary<string, string> partParam, Dictionary<string, string> externalData)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostTradeRemark(ids, "traderemark", partParam, externalData);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        //顺丰发货文件下载内联使用
        public void SfReturnInfo(Dictionary<string, object> idandshipcode, Dictionary<string, object> partParam, Dictionary<string, object> externalData)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据

            string returnResult = string.Empty;
            try
            {
                Dictionary<string, object> externalData2 = new Dictionary<string, object>();
                // The dictionary given to OMSPostReturnJson holds the two inputs as nested values
                // under idAndShipcode and idAndPubts, not as merged keys.
                externalData2.Add("idAndShipcode", idandshipcode);
                externalData2.Add("idAndPubts", partParam);

                string serviceName = "/sfColdApi/manualShip";

                returnResult = HttpHelper.HttpHelper.OMSPostReturnJson("", serviceName, externalData2);
                // The reply text is shown to the user as an information message and is not parsed.
                // msgmodels, insertIds and GetMsgPop's counts are therefore not updated by this
                // call; only a thrown exception reaches exceptionmsgList.
                DevTips.ShowMsg(returnResult, DevTips.MsgType.Information);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// through id to get sf batch number and courier waybill number
        /// </summary>
        /// <param name="ids">order id</param>
        public void SfExpressReturnInfo(string ids, Dictionary<string, object> partParam, Dictionary<string, object> externalData)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据

            string returnResult = string.Empty;
            try
            {
                Dictionary<string, object> externalData2 = new Dictionary<string, object>();
                // Same wrapper shape as lockOrder and unLockOrde: ids and partParam under fixed
                // keys, sent to a different service path.
                externalData2.Add("ids", ids);
                externalData2.Add("partParam", partParam);

                string serviceName = "/sfColdApi/getSfExpressCode";

                returnResult = HttpHelper.HttpHelper.OMSPostReturnJson("", serviceName, externalData2);
                // As in SfReturnInfo, the reply is displayed rather than collected.
                DevTips.ShowMsg(returnResult, DevTips.MsgType.Information);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void lockOrder(string ids, Dictionary<string, object> partParam, Dictionary<string, object> externalData)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据

            string returnResult = string.Empty;
            try
            {
                Dictionary<string, object> externalData2 = new Dictionary<string, object>();
                // The same ids/partParam wrapper as the unlock call below; only the service path
                // differs.
                externalData2.Add("ids", ids);
                externalData2.Add("partParam", partParam);

                string serviceName = "/billoperation/lockOrder";

                returnResult = HttpHelper.HttpHelper.OMSPostReturnJson("", serviceName, externalData2);
                // The outcome is shown immediately, so a batch summary from GetMsgPop does not
                // include lock results.
                DevTips.ShowMsg(returnResult, DevTips.MsgType.Information);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void unLockOrde(string ids, Dictionary<string, object> partParam, Dictionary<string, object> externalData)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据

            string returnResult = string.Empty;
            try
            {
                Dictionary<string, object> externalData2 = new Dictionary<string, object>();
                externalData2.Add("ids", ids);
                externalData2.Add("partParam", partParam);

                string serviceName = "/billoperation/unLockOrder";

                returnResult = HttpHelper.HttpHelper.OMSPostReturnJson("", serviceName, externalData2);
                DevTips.ShowMsg(returnResult, DevTips.MsgType.Information);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the SF and lock helpers, the reply goes back to the caller instead of being
        /// shown.
        /// </summary>
        public string TmInvoice(string ids,Dictionary<string, object> partParam,Dictionary<string, object> externalData)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据

            string returnResult = string.Empty;
            try
            {
                Dictionary<string, object> externalData2 = new Dictionary<string, object>();
                externalData2.Add("ids", ids);
                externalData2.Add("partParam", partParam);

                string serviceName = "/switch/updateTopInvoiceInfo";

                returnResult = HttpHelper.HttpHelper.OMSPostReturnJson("", serviceName, externalData2);

                return returnResult;
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }

            // Reached only through the catch; returnResult is still empty there because the
            // request threw before assigning it.
            return returnResult;
        }

        /// <summary>
        /// 退单要去的处理方法---成功暂时用不到
        /// </summary>
        public void PostRefundJDHandle(string ids, string action, Dictionary<string, string> pubts, Dictionary<string, object> resverseDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // Same pattern as PostRefundTMHandle and PostRefundHandle, differing only in the
                // PubFuncYH entry point.
                returnResult = PubFuncYH.PostRefundJDHandle(ids, action, pubts);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }


        /// <summary>
        /// 退单要去的处理方法---成功暂时用不到
        /// </summary>
        public void PostRefundTMHandle(string ids, string action, Dictionary<string, string> pubts, Dictionary<string, object> resverseDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostRefundTMHandle(ids, action, pubts);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 退单要去的处理方法---成功暂时用不到
        /// </summary>
        public void PostRefundHandle(string ids, string action, Dictionary<string, string> pubts, Dictionary<string, object> resverseDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostRefundHandle(ids, action, pubts);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 退单匹配保存处理方法---成功暂时用不到
        /// </summary>
        public void PostRefundMatchSaveHandle(string action, Dictionary<string, string> pubts, string jsonStr, Dictionary<string, object> reserveDic)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // This overload forwards the caller's action and reserveDic.
                returnResult = PubFuncYH.PostRefundMatchSaveHandle(action, pubts, jsonStr, reserveDic);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 退单拆单保存处理方法---成功暂时用不到
        /// </summary>
        public void PostRefundSplitSaveHandle(string action, Dictionary<string, string> pubts, string jsonStr,string bCancel)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostRefundSplitSaveHandle("refundSplitLineSave", pubts, jsonStr, bCancel);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 编辑保存处理方法---成功暂时用不到
        /// </summary>
        public void PostRefundMatchSaveHandle(string action, Dictionary<string, string> pubts, string jsonStr)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // The three-argument overload sends refundModifySave with a null reserve
                // dictionary.
                returnResult = PubFuncYH.PostRefundMatchSaveHandle("refundModifySave", pubts, jsonStr, null);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 获取进度比方法
        /// </summary>
        public void PostProcessRateHandle(string firstkey, string secondkey, string reservDic)
        {
            string returnResult = string.Empty;
            try
            {
                // firstKey and secondKey are wrapped one level deeper, so the dictionary handed
                // over has the shape externalData → {firstKey, secondKey}.
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("firstKey", firstkey);
                data.Add("secondKey", secondkey);

                Dictionary<string, object> externaldata = new Dictionary<string, object>();
                externaldata.Add("externalData", data);

                string serviceName = "/billoperation/queryRateOfProgress";

                returnResult = HttpHelper.HttpHelper.OMSPostReturnJsonNolog("", serviceName, externaldata);//不需要日志
                // The progress reply goes through the same parser as the action calls. Each poll
                // that carries an actionName list appends another MsgModel, so repeated polling on
                // one instance keeps adding to msgmodels and exceptionmsgList.
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 拆单--按订单明细拆分，且拆分时按照套件拆分
        /// </summary>
        public void PostSplitByGoodsLineCombineSuit(string ids, string action, string data, Dictionary<string, string> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostSplitByGoodsLineCombineSuit(ids, action, data, partParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 拆单--按订单明细拆分
        /// </summary>
        public void PostSplitByGoodsLine(string ids, string action,string data, Dictionary<string, string> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostSplitByGoodsLine(ids, action,data, partParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 拆单--按发货/退货拆分
        /// </summary>
        public void PostSplitByStockOut(string ids, string action, string data, Dictionary<string, string> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostSplitByStockOut(ids, action, data, partParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 拆单--按计划拆分
        /// </summary>
        public void PostSplitByPlan(string ids, Dictionary<String, object> data, Dictionary<string, string> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // The plan dictionary is serialized to JSON text here, because PostSplitByPlan
                // takes the body as a string, like the other split calls that receive data already
                // as text.
                string postString = JsonConvert.SerializeObject(data);
                returnResult = PubFuncYH.PostSplitByPlan(ids, postString, partParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void PostChaiDanData(string ids, string data, Dictionary<string, string> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                // Replies from this call can carry insertIds; they are appended to the shared
                // insertIds list by ResovleReturnMsg.
                returnResult = PubFuncYH.PostChaiDanData(ids, data, partParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        public void PostTradeMatchSkuInfo(string ids, string action, string postString, Dictionary<string, string> partParam)
        {
            MsgModel msgmodel = new MsgModel();//返回的数据
            string returnResult = string.Empty;
            try
            {
                returnResult = PubFuncYH.PostTradeMatchSkuInfo(ids, action, postString, partParam);
                ResovleReturnMsg(returnResult);
            }
            catch (Exception ex)
            {
                exceptionmsgList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 解析返回的数据
        /// </summary>
        /// <param name="httpReturnStr"></param>
        // 各组的请求在线程池的多个线程上返回，逐个解析，免得并发写集合时丢结果
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void ResovleReturnMsg(String httpReturnStr)
        {
            // The logger is fetched on each call and is used only for failures while reading
            // insertIds.
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = log4net.LogManager.GetLogger(mt);
            MsgModel msgmodel = new MsgModel();
            // Any reply whose text contains 200 anywhere is parsed as a ResultMsg; any other text
            // is kept verbatim as an error line.
            if (httpReturnStr.Contains("200"))
            {
                ResultMsg head = JsonConvert.DeserializeObject<ResultMsg>(httpReturnStr);
                // A message containing actionName is taken to be a JSON array of per-action
                // results; any other message, even a success text, becomes an error line.
                if (head.message.Contains("actionName"))
                {
                    msgmodel = GetMsgModel(head.message);

                    // An empty or null list still leaves msgmodel to be added below, so msgmodels
                    // can hold entries with nothing to count; GetMsgPop skips those whose list is
                    // null.
                    if (msgmodel != null && msgmodel.msgmodels != null && msgmodel.msgmodels.Count > 0)
                    {
                        foreach (MsgModelList mml in msgmodel.msgmodels)
                        {
                            // exceptionMsg is surfaced only for entries flagged isShowMsg, and
                            // empty or null text is skipped.
                            if (mml.isShowMsg)
                            {
                                if (!string.IsNullOrEmpty(mml.exceptionMsg))
                                {
                                    exceptionmsgList.Add(mml.exceptionMsg);
                                }

                            }
                            // insertIds are read whatever isShowMsg is. The map value is turned to
                            // text and parsed as a JSON string array; if that fails the error is
                            // only logged, so one bad entry loses its ids while the loop goes on
                            // to the next.
                            try
                            {
                                //获取拆单补单时的返回插入id集合
                                if (mml.externalMap != null && mml.externalMap.Keys.Contains("insertIds"))
                                {
                                    List<string> inserIdList = JsonConvert.DeserializeObject<List<string>>(mml.externalMap["insertIds"].ToString());
                                    insertIds.AddRange(inserIdList);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Info("inserids转化异常：" + ex.Message);
                            }
                        }
                    }

                    // Added after the loop whether or not any entry was shown, so GetMsgPop sees
                    // every parsed reply.
                    msgmodels.Add(msgmodel);
                }
                else
                {
                    exceptionmsgList.Add(head.message);
                }
            }
            else
            {
                exceptionmsgList.Add(httpReturnStr);
            }
        }

        /// <summary>
        /// 解析退货单从OMS下载过来的结果
        /// </summary>
        /// <param name="httpReturnStr"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void ResovleReturnMsgForRefund(String httpReturnStr)
        {
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = log4net.LogManager.GetLogger(mt);
            MsgModel msgmodel = new MsgModel();
            // Seeds both counters on the first call, before the reply is checked; later calls find
            // Count non-zero and keep the running totals.
            if (numDic.Count == 0 || numDic == null)
            {
                numDic.Add("insert", 0);
                numDic.Add("update", 0);
            }
            if (httpReturnStr.Contains("200"))
            {
                ResultMsg head = JsonConvert.DeserializeObject<ResultMsg>(httpReturnStr);
                // Success is recognized only by the message containing 操作成功; other messages become
                // error lines and leave the counts unchanged.
                if (head.message.Contains("操作成功"))
                {
                    var str = head.data;
                    // data is split on hyphens and fields 1 and 4 are added: for data "x-3-y-z-5",
                    // insert grows by 3 and update by 5. Fewer than five fields or a non-numeric
                    // field throws into RequestHttpActionMethodForRefund's catch, after any insert
                    // increment already applied.
                    numDic["insert"] += Convert.ToInt32(str.Split('-').ToList()[1]);
                    numDic["update"] += Convert.ToInt32(str.Split('-').ToList()[4]);

                }
                else
                {
                    exceptionmsgList.Add(head.message);
                }
            }
            else
            {
                exceptionmsgList.Add(httpReturnStr);
            }
        }

        /// <summary>
        /// Wraps the array text as {"msgmodels": ...} so it deserializes into one MsgModel; without
        /// actionName an empty MsgModel is returned, not null.
        /// </summary>
        private MsgModel GetMsgModel(String reslut)
        {
            MsgModel msgModel = new MsgModel();
            string json = string.Empty;
            if (reslut.Contains("actionName"))
            {
                reslut = "{\"msgmodels\":" + reslut + "}";
                msgModel = JsonConvert.DeserializeObject<MsgModel>(reslut);
            }
            return msgModel;
        }

        /// <summary>
        /// 返回弹出信息
        /// </summary>
        public String GetMsgPop()
        {
            // Builds one line per action group from every parsed reply, then appends the distinct
            // error messages; the result is empty if nothing was recorded.
            String strTitle = string.Empty;

            // This local list shadows the msgmodels property. It flattens every reply's entries,
            // so entries of the same action from different calls are summed together.
            List<MsgModelList> msgmodels = new List<MsgModelList>();
            foreach (MsgModel mm in this.msgmodels)
            {
                if (mm.msgmodels == null)
                {
                    continue;
                }

                msgmodels.AddRange(mm.msgmodels);
            }
            if (msgmodels.Count > 0)
            {
                DataTable dtMsg = ListMapTable.ListToTable(msgmodels);
                string[] strArr = { "actionName" };
                //根据相应的列来分表
                List<DataTable> listColums = DataTableHelper.GetTables(dtMsg, strArr);
                foreach (DataTable tbl in listColums)
                {
                    List<MsgModelList> listModel = new List<MsgModelList>();
                    listModel = ListMapTable.TableToList<MsgModelList>(tbl, true);
                    string strActionName = string.Empty;
                    int iSumSuCount = 0, iSumFailCount = 0;
                    bool isShowMsg = true;
                    // Counts are summed across the group, while isShowMsg and actionName keep the
                    // last row's value. Example: rows with successCount 3 and 2 and failCount 0
                    // and 1 give the action name followed by 5张成功,1张失败.
                    foreach (MsgModelList _modellist in listModel)
                    {
                        isShowMsg = _modellist.isShowMsg;
                        strActionName = _modellist.actionName;
                        iSumSuCount += _modellist.successCount.ConvertToInt16();
                        iSumFailCount += _modellist.failCount.ConvertToInt16();
                    }
                    if (isShowMsg)
                    {
                        // The split-add action is reported as the number of new orders split out,
                        // with no failure count.
                        if (strActionName == "拆单新增")
                        {
                            strTitle += "拆出新订单" + iSumSuCount + "张" + "\r\n";
                        }
                        else
                        {
                            // With no failures, the failure part is left off the line.
                            if (!(iSumFailCount > 0))
                            {
                                strTitle += strActionName + iSumSuCount + "张成功" + "\r\n";
                            }
                            else
                            {
                                strTitle += strActionName + iSumSuCount + "张成功," + iSumFailCount + "张失败" + "\r\n";
                            }
                        }
                    }
                }
            }

            //添加异常信息
            if (this.exceptionmsgList != null && this.exceptionmsgList.Count > 0)
            {
                String msg = String.Empty;
                // The HashSet drops repeated messages, so the same error returned by several
                // batched calls appears once.
                HashSet<String> list = new HashSet<string>(this.exceptionmsgList);
                list.ToList().ForEach(item =>
                {
                    msg = msg + item + "\r\n";
                });

                strTitle += msg;
            }

            return strTitle;
        }

        /// <summary>
        /// 返回弹出信息
        /// </summary>
        public String GetMsgPopForRefund()
        {
            String strTitle = string.Empty;

            // numDic is empty only when no refund reply has been handled. Once seeded, the text is
            // produced even when both totals are 0 or every reply failed.
            if (numDic.Count != 0)
            {
                strTitle = "插入-" + numDic["insert"].ToString() + "-条-更新-" + numDic["update"].ToString() + "-条";
            }

            return strTitle;
        }
    }
}
