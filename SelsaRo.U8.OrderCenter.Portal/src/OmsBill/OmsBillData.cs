/*
 * Fetches one page of bill-list data from the OMS server and turns the XML reply into a DataTable.
 * GetListData maps the card type to a bill number and scheme name, packs paging, system conditions
 * and extra data into a QueryListSchame, posts it to /report/list or /bill/list, and passes the
 * reply to GetListDataXML. For refund preparation lists (MergeList while ConstClass.refEnum is
 * Refund), it adds "not closed" and "not held" filter conditions before the request. After the
 * reply, it filters rows on the client through FilterNotRefundFinish and FilterNotRefundNum, and
 * the latter checks each refused row's detail lines with FilterNotNum. The static SearchErrMsg is
 * shared state: it is set only when a reply has no rows and is not cleared here, so an earlier
 * message outlives later successful queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal.OmsBill
{

    /// <summary>
    /// All members are static, so the class holds no per-instance state; SearchErrMsg is shared by
    /// every caller.
    /// </summary>
    public class OmsBillData
    {
        //数据查询错误信息提示
        public static string SearchErrMsg { get; set; }

        //添加系统条件
        private static Dictionary<string, object> AddCondition(CommonCls.Enum.enumCardType _enumCardType, Dictionary<string, object> paramData)
        {
            //整单全部操作时加入条件
            Dictionary<string, object> dictOld = new Dictionary<string, object>();
            // paramData must not be null here, because ContainsKey on a null dictionary throws.
            // dictOld only serves to read any condition list the caller already stored.
            dictOld["ebFilterConditions"] = paramData.ContainsKey("ebFilterConditions") ? paramData["ebFilterConditions"] : null;

            Dictionary<string, object> dictNew = new Dictionary<string, object>();

            CellInfo cell = new CellInfo();
            // This condition targets the isClosed field with value1 "0" and no second value. Its
            // caption reads as "not closed".
            cell.Caption = "未关闭";
            cell.EdtName = "isClosed";
            cell.FieldName = "isClosed";
            cell.IsEnum = false;
            cell.Operator = "";
            cell.MultSelect = "0";
            cell.RangeInput = "0";
            cell.RefType = CellRefType.IntNumber;
            
            // Each filter condition is a dictionary with the keys cellInfo, value1 and value2, the
            // same shape as the entries already stored under ebFilterConditions.
            dictNew.Add("cellInfo", cell);
            dictNew.Add("value1", "0");
            dictNew.Add("value2", null);

            Dictionary<string, object> dictNewHold = new Dictionary<string, object>();

            // This condition is built like the isClosed one but targets the isHold field, also
            // with value1 "0".
            CellInfo cellHold = new CellInfo();
            cellHold.Caption = "未挂起";
            cellHold.EdtName = "isHold";
            cellHold.FieldName = "isHold";
            cellHold.IsEnum = false;
            cellHold.Operator = "";
            cellHold.MultSelect = "0";
            cellHold.RangeInput = "0";
            cellHold.RefType = CellRefType.IntNumber;

            dictNewHold.Add("cellInfo", cellHold);
            dictNewHold.Add("value1", "0");
            dictNewHold.Add("value2", null);

            List<Dictionary<string, object>> dicts = new List<Dictionary<string, object>>();

            // The cast throws InvalidCastException if the caller stored anything other than a
            // List<Dictionary<string, object>> under ebFilterConditions.
            if (dictOld["ebFilterConditions"] != null)
            {
                // The caller's list is reused rather than copied, so the caller's condition list
                // grows by two entries on every call.
                dicts = (List<Dictionary<string, object>>)dictOld["ebFilterConditions"];
            }

            dicts.Add(dictNew);
            dicts.Add(dictNewHold);
  
            // When the key already exists, dicts is the same list the caller stored, so this
            // assignment changes nothing. Otherwise the fresh two-entry list is added.
            if (paramData.ContainsKey("ebFilterConditions"))
            {
                paramData["ebFilterConditions"] = dicts;
            }
            else
            {
                paramData.Add("ebFilterConditions", dicts);
            }

            // The same dictionary object is returned, so the caller's paramData has also been
            // changed by the time this returns.
            return paramData;
        }

        private static string GetSetColBiinum(TradeEnum enValue, CommonCls.Enum.enumCardType EnumCardType)
        {
            string bilno = string.Empty;
            // Only the value shown as "订单" maps the card type to a scheme; any other TradeEnum
            // value always uses ec_tradevouchlist, and an unmapped card type yields "".
            if (enValue.ToString() == "订单")
            {
                // Several card types share a scheme. For example, Order, OrderAuditList,
                // tradeaudit and tradefin all resolve to ec_tradeorderlist_audit.
                switch (EnumCardType)
                {
                    case CommonCls.Enum.enumCardType.Order:
                    case CommonCls.Enum.enumCardType.OrderAuditList:
                    case CommonCls.Enum.enumCardType.tradeaudit:
                    case CommonCls.Enum.enumCardType.tradefin:
                        bilno = "ec_tradeorderlist_audit";
                        break;
                    case CommonCls.Enum.enumCardType.OrderShip:
                    case CommonCls.Enum.enumCardType.OrderShipList:
                    case CommonCls.Enum.enumCardType.Ship:
                    case CommonCls.Enum.enumCardType.tradeprint:
                    case CommonCls.Enum.enumCardType.tradeship:
                    case CommonCls.Enum.enumCardType.ShippedDoc:
                        // The value contains a trailing space, and it is sent as given to the
                        // server as both scheme name and bill number.
                        bilno = "ec_tradeorderlist_ship ";
                        break;
                    case CommonCls.Enum.enumCardType.SaleOrderList:
                    case CommonCls.Enum.enumCardType.tradelist:
                    case CommonCls.Enum.enumCardType.ServicecustomerSearchTrade:
                        bilno = "ec_tradeorderlist_all";
                        break;
                    case CommonCls.Enum.enumCardType.PreAuthorizationList:
                        bilno = "ec_tradecustomerlist_all";
                        break;
                    case CommonCls.Enum.enumCardType.RefundList:
                    case CommonCls.Enum.enumCardType.refundorder:
                        bilno = "ec_refundorderlist";
                        break;
                    case CommonCls.Enum.enumCardType.RefundAuditList:
                    case CommonCls.Enum.enumCardType.refundsource:
                        bilno = "ec_refundsourcelist";
                        break;
                    // MergeList resolves to the same scheme as SaleOrderList. GetListData handles
                    // MergeList before it would ever call this method.
                    case CommonCls.Enum.enumCardType.MergeList:
                        bilno = "ec_tradeorderlist_all";
                        break;
                    case CommonCls.Enum.enumCardType.RefundOrderSourceTMList:
                    case CommonCls.Enum.enumCardType.TMexchange:
                        bilno = "ec_refundsourceTMlist";
                        break;
                    case CommonCls.Enum.enumCardType.RefundOrderTMList:
                    case CommonCls.Enum.enumCardType.refundorderTMExchange:
                        bilno = "ec_tmrefundorderlist";
                        break;
                    case CommonCls.Enum.enumCardType.RefundOrderSourceJDList:
                    case CommonCls.Enum.enumCardType.refundsourceJD:
                        bilno = "ec_refundsourceJDlist";
                        break;
                    case CommonCls.Enum.enumCardType.RefundOrderJDList:
                    case CommonCls.Enum.enumCardType.refundorderJD:
                        bilno = "ec_refundorderJDlist";
                        break;
                    // Weight list card types, including CardTypeOrder, all resolve to
                    // ec_TradeWeightList.
                    case CommonCls.Enum.enumCardType.WeightList:
                    case CommonCls.Enum.enumCardType.enum_weight:
                    case CommonCls.Enum.enumCardType.CardTypeOrder:
                        bilno = "ec_TradeWeightList";
                        break;

                }
                // The result is used unchanged as both scheme name and bill number, so an empty
                // value sends both fields empty.
                return bilno;
            }
            else
                return "ec_tradevouchlist";
        }


        /// <summary>
        /// 获取单据列表数据
        /// </summary>
        /// <param name="_enumCardType">单据类型</param>
        /// <param name="paramData">接口参数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="totalcount">总数</param>
        /// <returns>返回DataTable</returns>
        public static DataTable GetListData(CommonCls.Enum.enumCardType _enumCardType, Dictionary<string, object> paramData, int pageSize, int pageIndex, ref int totalcount,TradeEnum enValue)
        {
            // totalcount starts at 0, so it stays 0 if the request or parsing throws before
            // GetListDataXML sets it.
            totalcount = 0;
            //单据号
            string schemeName = string.Empty;
            string billno = string.Empty;
            //处理ec_tradeorderlist跟ec_tradevouchlist方案公用问题
            //正向物流单据（实体类物流单据）
            if (_enumCardType == CommonCls.Enum.enumCardType.MergeList)
            {
                // For MergeList only billno is set, and schemeName stays empty in the request.
                billno = "ec_tradeorderlist_all";
                //如果是退货订单准备单场景的话，要指示查询出没有退货单引用过数量的的退货准备单
                if (ConstClass.refEnum == RefEnum.Refund)
                {
                    // This adds the isClosed and isHold conditions to paramData. AddCondition
                    // throws if paramData is null.
                    paramData = AddCondition(_enumCardType, paramData);
                }
            }
            else if (ConstClass.GetWMSCardTypeList().Contains(_enumCardType))
            {
                // Card types in the WMS list take both values from ConstClass rather than from
                // GetSetColBiinum.
                schemeName = ConstClass.GetDeliveryArrySetColBiinum(_enumCardType);
                billno = ConstClass.GetDeliveryArrySetColBiinum(_enumCardType);
            }
            else
            {
                // Both calls use the same arguments, so schemeName and billno always match on this
                // path.
                schemeName = GetSetColBiinum(enValue, _enumCardType);
                billno = GetSetColBiinum(enValue, _enumCardType);
            }
            //没有值时默认为1
            if (pageIndex == 0) pageIndex = 1;
            // A pageIndex of 0 has just been turned into 1, so pages count from 1. Negative values
            // pass through unchanged.
            Page page = new Page();
            page.pageSize = pageSize;
            page.pageIndex = pageIndex;
            // The indexer throws KeyNotFoundException when paramData is not null and lacks
            // "systemConditions", so callers must always supply that key, even with a null value.
            List<SystemCondition> systemCondition = paramData == null ? null : paramData["systemConditions"] as List<SystemCondition>;
            // The schemeName entry is always first in commonVOs. Each system condition then adds
            // one entry, with its schamename as itemName and its value1 and value2 copied.
            List<CommonVOs> commonVOss = new List<CommonVOs>();
            CommonVOs commonVOsSchame = new CommonVOs();
            commonVOsSchame.itemName = "schemeName";
            commonVOsSchame.value1 = schemeName;
            commonVOss.Add(commonVOsSchame);
            if (systemCondition != null)
            {
                foreach (var item in systemCondition)
                {
                    CommonVOs commonVOs = new CommonVOs();
                    commonVOs.itemName = item.schamename;
                    commonVOs.value1 = item.value1;
                    commonVOs.value2 = item.value2;
                    commonVOss.Add(commonVOs);
                }
            }

            Condition condition = new Condition();
            condition.commonVOs = commonVOss;
            QueryListSchame join = new QueryListSchame();
            join.billnum = billno;
            join.page = page;
            join.condition = condition;

            //额外条件
            if (paramData != null)
            {

                Dictionary<string, object> dataS = new Dictionary<string, object>();
                // The server receives the enum member's name as text, such as "MergeList".
                dataS["ebCardType"] = _enumCardType.ToString();
                // These keys are always sent and carry null when the caller did not supply them.
                dataS["ebFilterConditions"] = paramData.ContainsKey("ebFilterConditions") ? paramData["ebFilterConditions"] : null;
                dataS["ebBatchConditions"] = paramData.ContainsKey("ebBatchConditions") ? paramData["ebBatchConditions"] : null;
                dataS["searchFromIndex"] = paramData.ContainsKey("searchFromIndex") ? paramData["searchFromIndex"] : null;
                dataS["searchFromServicecustomerDoc"] = paramData.ContainsKey("searchFromServicecustomerDoc") ? paramData["searchFromServicecustomerDoc"] : null;
                // Unlike the keys above, weightFromSearch is sent only when it is present and not
                // null.
                if(paramData.ContainsKey("weightFromSearch") && paramData["weightFromSearch"] != null)
                {
                    dataS["weightFromSearch"] = paramData["weightFromSearch"];
                }

                // Failing to read the IP or MAC address is only logged; the query still goes out
                // without those fields.
                try
                {
                    dataS["IpV4Address"] = GetSystemInfo.GetClientLocalIPv4Address();
                    dataS["MacAddress"] = GetSystemInfo.GetMacAddress();
                }
                catch (Exception ex1)
                {
                    WriteLogMsg.Write("获取ip地址和mac地址异常：" + ex1.Message);
                }
                // When paramData is null, externalData is never assigned and the request carries
                // no extra data.
                join.externalData = dataS;
            }

            string result_xml = string.Empty;
            //商品以及售后报表相关接口
            if (ConstClass.GetReportList().Contains(billno))
            {
                // The endpoint depends only on whether billno is in ConstClass.GetReportList();
                // the card type itself is not checked here.
                result_xml = HttpHelper.HttpHelper.OMSPost(string.Empty, "/report/list", join);
            }
            //以前的单据列表的接口 
            else
            {
                // OMSPost gets an empty first argument and the QueryListSchame object; its reply
                // is treated as an XML string below.
                result_xml = HttpHelper.HttpHelper.OMSPost(string.Empty, "/bill/list", join);
            }

            //退款准备单做特殊处理，不符合条件的，做过滤
            if (_enumCardType == CommonCls.Enum.enumCardType.MergeList && ConstClass.refEnum == RefEnum.Refund)
            {
                // The order matters: finished refunds are dropped first, so the second filter,
                // which makes one extra server call per refused row, runs on fewer rows.
                DataTable notRefund = new DataTable();
                //先过滤“已退款完成”
                notRefund = FilterNotRefundFinish(GetListDataXML(result_xml, ref totalcount));
                //再过滤“商家拒绝退款状态下如果全部售后（包括售前）完成了可售后数量也为0的准备单”
                notRefund = FilterNotRefundNum(notRefund);
                // In this path totalcount still holds the server's recordCount, so it can be
                // larger than the number of rows left after filtering.
                return notRefund;
            }
            //退货源单下推单据不需要特殊处理
            else
                return GetListDataXML(result_xml, ref totalcount);
        }

        /// <summary>
        /// 整单操作单据处理
        /// </summary>
        /// <param name="billnum"></param>
        /// <param name="paramData"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="totalcount"></param>
        /// <returns></returns>
        public static DataTable GetListData(string billnum, Dictionary<string, object> paramData, int pageSize, int pageIndex, ref int totalcount)
        {
            // This overload sends billnum as both scheme name and bill number. It always reports
            // SaleOrderList as ebCardType and always posts to /bill/list.
            totalcount = 0;
            //单据号
            string schemeName = string.Empty;
            schemeName = billnum;
            //没有值时默认为1
            if (pageIndex == 0) pageIndex = 1;
            Page page = new Page();
            page.pageSize = pageSize;
            page.pageIndex = pageIndex;
            // This lookup throws like the other overload when the key is absent, even though the
            // result is never used here.
            List<SystemCondition> systemCondition = paramData == null ? null : paramData["systemConditions"] as List<SystemCondition>;
            // Only the schemeName entry is sent here; system conditions from paramData are not
            // added to commonVOs.
            List<CommonVOs> commonVOss = new List<CommonVOs>();
            CommonVOs commonVOsSchame = new CommonVOs();
            commonVOsSchame.itemName = "schemeName";
            commonVOsSchame.value1 = schemeName;
            commonVOss.Add(commonVOsSchame);

            Condition condition = new Condition();
            condition.commonVOs = commonVOss;
            QueryListSchame join = new QueryListSchame();
            join.billnum = billnum;
            join.page = page;
            join.condition = condition;

            //额外条件
            if (paramData != null)
            {

                Dictionary<string, object> dataS = new Dictionary<string, object>();
                // Only the card type and the filter and batch conditions are passed on. The search
                // flags, weightFromSearch and the IP and MAC fields are not sent.
                dataS["ebCardType"] = CommonCls.Enum.enumCardType.SaleOrderList.ToString();
                dataS["ebFilterConditions"] = paramData.ContainsKey("ebFilterConditions") ? paramData["ebFilterConditions"] : null;
                dataS["ebBatchConditions"] = paramData.ContainsKey("ebBatchConditions") ? paramData["ebBatchConditions"] : null;

                join.externalData = dataS;
            }


            // No refund filtering runs here, whatever the card type would have been.
            string result_xml = HttpHelper.HttpHelper.OMSPost(string.Empty, "/bill/list", join);
            return GetListDataXML(result_xml, ref totalcount);

        }
        /// <summary>
        /// 获得单据列表的数据
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="totalcount"></param>
        /// <returns></returns>
        public static DataTable GetListDataXML(string xml, ref int totalcount)
        {
            // totalcount is reset before parsing, so a reply without recordCount reports 0.
            totalcount = 0;
            DataTable dtResults = new DataTable();
            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException on an empty or malformed reply, and nothing here catches
            // it.
            doc.LoadXml(xml);
            XmlNode totalcountNode = doc.SelectSingleNode("root/data/recordCount");
            if (totalcountNode != null)
            {
                // int.Parse throws FormatException if recordCount is not a plain integer.
                totalcount = int.Parse(totalcountNode.InnerText);
            }
            StringBuilder recordListXML = new StringBuilder();
            recordListXML.Append("<root>");
            // Every recordList under root/data is copied into a new document. For example, two
            // matches give <root><recordList>…</recordList><recordList>…</recordList></root>,
            // which is then converted.
            XmlNodeList recordLists = doc.SelectNodes("root/data/recordList");
            if (recordLists.Count > 0)
            {
                foreach (XmlNode recordList in recordLists)
                {
                    recordListXML.Append("<recordList>");
                    recordListXML.Append(recordList.InnerXml);
                    recordListXML.Append("</recordList>");
                }
            }
            recordListXML.Append("</root>");
            string rebuildXmlString = recordListXML.ToString();
            // With no recordList nodes the rebuilt string is just an empty root element, and the
            // conversion result is whatever XmlToDataTable makes of it.
            dtResults = PubFuncYH.XmlToDataTable(rebuildXmlString);
            // On an empty or missing result the whole raw reply is kept in SearchErrMsg so the
            // caller can show the server's message.
            if (dtResults == null || dtResults.Rows.Count == 0)
            {
                SearchErrMsg = xml;
            }
            return dtResults;
        }

        //过滤不符合条件的退款准备单
        private static DataTable FilterNotRefundFinish(DataTable dataTable)
        {
            // A new table with no columns is returned when the input is null or empty, or when no
            // row survives the filters.
            DataTable dtNotRefund = new DataTable();
            List<DataRow> notRefund = new List<DataRow>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                //过滤“已关闭/已退款完成”
                string refundStatusString = "refundStatus";
                string iholdType = "iholdtype";
                // Without a refundStatus column no filtering is possible, so the input table is
                // returned unchanged.
                if (dataTable.Columns.Contains(refundStatusString))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        //退款状态为空的，全部单据列表查询出的作废单据，退款状态就是空的
                        if (row[refundStatusString] == null)
                            notRefund.Add(row);
                        //已退款完成的，未退款的有已拒绝退款的
                        else
                        {
                            //不符合条件：refundStatus = refundFinish/refundRefuseAndRefundFinish
                            if (row[refundStatusString].ToString() != "refundFinish" && row[refundStatusString].ToString() != "refundRefuseAndRefundFinish")
                            {
                                notRefund.Add(row);
                            }
                        }
                    }
                    //“不通过满足已挂起的”过滤掉
                    if (dataTable.Columns.Contains(iholdType))
                    {
                        // The loop runs backwards so that RemoveAt does not shift the indexes
                        // still to be checked.
                        for (int i = notRefund.Count - 1; i >= 0; i--)
                        {
                            // A row is removed only when its iholdtype text is exactly "1". Any
                            // other value keeps it.
                            if (notRefund[i][iholdType] == null)
                            {
                                //满足已挂起的隔层，无影响
                            }
                            else if (notRefund[i][iholdType].ToString() == "1")
                                notRefund.RemoveAt(i);
                        }
                    }
                }
                else
                {
                    return dataTable;
                }
            }
            if (notRefund.Count > 0)
            {
                // The kept rows are rebuilt into a new table by DataTableHelper.ToDataTable. Rows
                // are only collected above and never removed from the source table.
                dtNotRefund = DataTableHelper.ToDataTable(notRefund.ToArray());
            }
            return dtNotRefund;
        }
        /// <summary>
        /// Rows whose status contains "refundRefuse" are kept only if their body still has quantity
        /// available for after-sale; all other rows are kept.
        /// </summary>
        private static DataTable FilterNotRefundNum(DataTable dataTable)
        {
            // Unlike FilterNotRefundFinish, a null or empty input is returned as it is, so a null
            // input stays null.
            DataTable dtNotRefund = new DataTable();
            string refundStatusString = "refundStatus";
            List<DataRow> notRefund = new List<DataRow>();
            //过滤出满足退货订单条件的退款准备单
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                //判断当前退款准备单状态，是不是“商家拒绝退款状态”；
                if (dataTable.Columns.Contains(refundStatusString))
                {
                    // Each row is kept or dropped on its own status. The whole table is not
                    // rejected because of a single row.
                    foreach (DataRow row in dataTable.Rows)
                    {
                        if (row[refundStatusString] == null)
                            notRefund.Add(row);
                        //如果是，则判断该退款准备单数据的表体行——其未关闭/未取消等数量是否全部完成/退货订单
                        else if (row[refundStatusString].ToString().Contains("refundRefuse"))
                        {
                            #region test
                            string result_Data = string.Empty;
                            // This is one server round trip per refused row, so cost grows with
                            // the number of refused preparation orders.
                            result_Data = PubFuncYH.OmsGetHeadAndBodyData(row["id"].ToString(), "ec_tradeorder_ship");
                            DataSet dataSet = new DataSet();
                            dataSet = JsonHelper.GetJsonToDataSet(result_Data);
                            DataTable body = new DataTable();
                            // If the JSON has no tradeOrderDetail table, body is null and
                            // FilterNotNum returns an empty table, so the row is dropped.
                            body = dataSet.Tables["tradeOrderDetail"];
                            body = FilterNotNum(body);
                            // One detail line with quantity left is enough to keep the header row.
                            if (body != null && body.Rows.Count > 0)
                            {
                                //添加该客退单
                                notRefund.Add(row);
                            }
                            //判断其中包含一条未退货数量大于0的客退明细，则该退款准备单满足条件
                            #endregion
                        }
                        else
                        {
                            // Rows whose status does not contain "refundRefuse" are kept without
                            // any server call.
                            notRefund.Add(row);
                        }
                    }
                }
                else
                {
                    return dataTable;
                }
            }
            else
            {
                return dataTable;
            }
            // If every row is dropped, the result is a new table with no columns rather than the
            // input.
            if (notRefund.Count > 0)
            {
                dtNotRefund = DataTableHelper.ToDataTable(notRefund.ToArray());
            }
            return dtNotRefund;

        }

        /// <summary>
        /// A row is kept when num minus aftersale_num is above 0, e.g. 3 - 1 = 2 keeps it and 2 - 2
        /// = 0 drops it. A table without a num column is returned whole, so it counts as having
        /// stock left.
        /// </summary>
        private static DataTable FilterNotNum(DataTable dataTable)
        {
            // The result is a new table of the kept detail lines. It has no columns when the input
            // is null or empty or when no line has quantity left.
            DataTable dtNotRefund = new DataTable();
            List<DataRow> notRefund = new List<DataRow>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string refundNum = "num";//退货数量
                string refuseReturnNum = "aftersale_num";//已售后数量
                //需要注意客退单中的赠品行，是没有num，aftersale_num数据的，所以我们在退款准备单处理数据判断过滤数据时，要校验如果判断对象为赠品行则不计算不做判断
                if (dataTable.Columns.Contains(refundNum))
                {
                    // Both values go through PubFuncVoucher.ConvertToInt16 before they are
                    // subtracted, and the aftersale_num column is read for every row.
                    foreach (DataRow dr in from DataRow dr in dataTable.Rows
                                           where PubFuncVoucher.ConvertToInt16(dr[refundNum]) - PubFuncVoucher.ConvertToInt16(dr[refuseReturnNum]) > 0
                                           select dr)
                    {
                        notRefund.Add(dr);
                    }
                }
                else
                {
                    return dataTable;
                }
            }
            // The caller only checks the row count, so an empty table and a table with no columns
            // both count as "nothing left".
            if (notRefund.Count > 0)
            {
                dtNotRefund = DataTableHelper.ToDataTable(notRefund.ToArray());
            }
            return dtNotRefund;

        }


    }
}
