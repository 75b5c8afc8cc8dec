/*
 * A COM-visible facade that runs trade-order, after-sales and waybill operations against one
 * shared parameter object and reports results as strings. Assigning ObjParam also copies the
 * login's .NET connection string into the static SqlDB.ConnectionString, so it has to be set
 * before any operation that reaches the database. Most operations build an event from ObjParam and
 * IsSysRequest, run DoEvent, then pass the finished event to a matching listener's
 * ActionCompleted. The others delegate to a dedicated BP object or an EBPubClass helper. Several
 * methods rewrite fields of ObjParam, such as AutoIDList, ShopID and TempTableName, before handing
 * it on, and AutoShip relies on this by reusing the same object for every shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SelsaRo.U8.EB.BusinessDB;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using SelsaRo.U8.Framework.Login.UI;
using System.Diagnostics;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// COM clients reach this class by its ProgId, and the AutoDual interface exposes the public
    /// members directly; every public method returns a string to such callers.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B9BB421A-815C-4326-B0EF-ED73A1018479")]
    [ProgId("SelsaRo_U8_OrderCenter_BusinessProcess.TradeOperatorBP")]
    public class TradeOperatorBP
    {
        #region 属性
        /// <summary>
        /// Passed into every event constructor and into some BP objects; Download overwrites it
        /// with false, and that value stays for later calls on the same instance.
        /// </summary>
        private bool _isSysRequest;
        /// <summary>
        /// One instance is shared by every operation in this class; MergeShip, AutoShip and
        /// VirtrulUnShip change its contents in place, so callers see those changes after the call
        /// returns.
        /// </summary>
        private ObjParam _objParam;
        private string _returnMsg;

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        public ObjParam ObjParam
        {
            get { return _objParam; }
            // The field is assigned first, so it keeps the new value even when reading LoginInfo
            // throws; for a null value the NullReferenceException is logged and swallowed, and
            // SqlDB keeps its old connection string.
            set
            {
                _objParam = value;
                try
                {
                    // The SqlDB connection string is only replaced when LoginInfo exists and its
                    // .NET connection string is not empty; otherwise the previous global value
                    // stays in use for every later query.
                    if (value.LoginInfo != null && value.LoginInfo.ConnectionStringForNet != "")
                        SqlDB.ConnectionString = value.LoginInfo.ConnectionStringForNet;
                }
                catch (System.Exception ex)
                {
                    LogHelper.Logger(ex.Message + ex.StackTrace);
                }
            }
        }
        public string ReturnMsg
        {
            get { return _returnMsg; }
            set { _returnMsg = value; }
        }
        #endregion

        #region 订单业务操作

        /// <summary>
        /// 订单下载
        /// </summary>
        /// <returns></returns>
        public string Download()
        {
            try
            {
                // Forces a non-system request for the download, and the change persists on this
                // instance for the operations that follow.
                IsSysRequest = false;
                IEvent _event = new DownloadEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeDownloadListener();
                // DoEvent runs before the listener so ActionCompleted sees the finished event; if
                // DoEvent throws, the listener is skipped and the exception message becomes the
                // return value, while an empty string means success.
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //正式单 确认
        public string Confirm()
        {
            try
            {
                // Same event-then-listener sequence as Download, but IsSysRequest is used as
                // currently set rather than reset.
                IEvent _event = new ConfirmEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeConfirmlistener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //正式单 业务审核
        public string BizApprove()
        {
            try
            {
                IEvent _event = new BizApproveEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeBizApproveListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        //正式单 财务审核
        public string FinApprove()
        {
            try
            {
                IEvent _event = new FinApproveEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeFinApproveListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        //正式单 过账        
        public string Effective()
        {
            string strReturn = "";
            try
            {
                IEvent _event = new EffectiveEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeEffectiveListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return strReturn;
        }
        //正式单 发货
        public string Ship()
        {
            try
            {
                IEvent _event = new ShipEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeShipListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //正式单 合并发货
        public string MergeShip()
        {
            try
            {
                // Narrowing runs only when an IDs table name is set, at least one order is
                // selected, and the account option read by GetAccInfo is on; otherwise the
                // selected AutoIDList goes to the merge event unchanged.
                if (this.ObjParam.IDsTable.Length > 0 && this.ObjParam.AutoIDList.Count > 0 && EBPubClass.GetAccInfo("bMergeContainNoSel", null))
                {
                    string strsql = EBPubClass.GetMergeGroupSql();
                    // Prefixes the grouping expression's columns with the t. and tt. aliases by
                    // inserting them after each opening parenthesis, so for example
                    // "isnull(colA,'')" becomes "isnull(t.colA,'')"; columns not right after a
                    // parenthesis would stay unqualified.
                    string m1 = strsql.Replace("(", "(t.");
                    string m2 = strsql.Replace("(", "(tt.");
                    // When this setting is empty, the query below takes every row of the IDs table
                    // for this shop that shares the grouping key and express company with one of
                    // the selected orders. When it is set, candidates whose seller memo contains
                    // the text are left out unless they are themselves selected; single quotes are
                    // doubled to keep the LIKE literal intact.
                    string m3 = EBPubClass.GetAccInfoStr("NoMergeChr", null, null);
                    string sNoMergeOrd = "";

                    string autoids = string.Join(",", this.ObjParam.AutoIDList.ToArray());
                    if (m3.Length == 0)
                        sNoMergeOrd = "select t.autoid from eb_trade t inner join " + this.ObjParam.IDsTable + " tmp on t.autoid = tmp.autoid and t.cshopid = " + this.ObjParam.ShopID.ToString() +
                            " inner join eb_trade tt on " + m1 + " = " + m2 + " and isnull(t.cexpresscoid,0)= isnull(tt.cexpresscoid,0) where tt.autoid in (" + autoids + ")";
                    else
                        sNoMergeOrd = "select t.autoid from eb_trade t inner join " + this.ObjParam.IDsTable + " tmp on t.autoid = tmp.autoid and t.cshopid = " + this.ObjParam.ShopID.ToString() +
                            " and (isnull(t.seller_memo,'') not like '%" + m3.Replace("'", "''") + "%' or t.autoid in (" + autoids + ")) inner join eb_trade tt on " + m1 + " = " + m2 + " and isnull(t.cexpresscoid,0)= isnull(tt.cexpresscoid,0)" +
                            " and tt.autoid in (" + autoids + ")";

                    DataSet ds = SqlDB.ExecuteDataSet(sNoMergeOrd);
                    // AutoIDList is replaced by the distinct autoids found, so the merge event
                    // then covers the selected orders plus their mergeable peers; if the query
                    // returns no rows, the list becomes empty.
                    List<string> _NoEntAutoId = EBPubClass.AsEnumerable(ds.Tables[0]).ToList().Select(p => p["autoid"].ToString()).Distinct().ToList();
                    this.ObjParam.AutoIDList = _NoEntAutoId;
                }
                IEvent _event = new MergeShipEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeMergeShipListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //手工发货
        public string HandShip()
        {
            try
            {
                IEvent _event = new HandShipEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeHandShipListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //自动发货
        public string AutoShip()
        {
            string eMsg = "";
            List<string> shopids = new List<string>();
            string sql = "";
            DataSet ds = null;
            // Read once before the loop, so every shop in this run uses the same choice between
            // MergeShip and Ship.
            bool mergeShip = EBPubClass.GetAccInfo("MergeShip", null);

            // Lists shops that have orders in Effective status that are neither closed nor held,
            // skipping shops whose platform is 'udh'.
            sql = "select distinct t.cshopid from eb_trade t inner join eb_shop s on t.cshopid = s.oid and s.cebplatform <> 'udh' where sysstatus = N'Effective' and isclosed <> 1 and ishold <> 1";
            ds = SqlDB.ExecuteDataSet(sql);
            // The short-circuit keeps Tables[0] from being read when the query returned no
            // DataSet; in either empty case nothing is shipped and only the message is returned.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                eMsg = "目前没有需要发货的订单";
            }
            else
            {
                shopids = EBPubClass.AsEnumerable(ds.Tables[0]).ToList().Select(p => p["cshopid"].ToString()).Distinct().ToList();
                // A single table name is reused for every shop; the finally block drops the table
                // after each shop so the SELECT INTO in the next iteration can create it again.
                string autoShipTableName = EBPubClass.CreateRanTableName("autoShip", this.ObjParam.LoginInfo);
                int iCnt = 0;
                foreach (string shopid in shopids)
                {
                    //找出需要发货的单内容
                    sql = "select autoid,  CONVERT(nchar, CONVERT(money, utfs), 2) AS utfs into " + autoShipTableName + " from eb_trade where cshopid = " + shopid +
                        " and sysstatus = N'Effective' and isclosed <> 1 and ishold <> 1 and autoid not in (select distinct parentid from EB_View_OrderList_neweb where dsenddate >  Convert(varchar(10),getdate(),121))";
                    // Snapshots each eligible order of this shop with its utfs rendered as money
                    // text in style 2 (four decimals, e.g. 12.5 becomes "12.5000"), skipping
                    // orders that appear as parentid in the view with a dsenddate after today's
                    // yyyy-mm-dd string.
                    SqlDB.ExecuteNonQuery(sql);
                    //检查是否刚才查出来的单里是否有任何异动 如果有异动不发货
                    sql = "select a.autoid from eb_trade a inner join " + autoShipTableName + " b on a.autoid = b.autoid and CONVERT(nchar, CONVERT(money, a.utfs), 2) = b.utfs";
                    // Rejoins the live rows to the snapshot on autoid and the same formatted utfs,
                    // so any order whose utfs changed after the snapshot drops out and is not
                    // shipped in this run.
                    ds = SqlDB.ExecuteDataSet(sql);
                    this.ObjParam.AutoIDList = EBPubClass.AsEnumerable(ds.Tables[0]).ToList().Select(p => p["autoid"].ToString()).Distinct().ToList();
                    // MergeShip and Ship take their input from ObjParam, so this shop's ids, temp
                    // table name and shop id have to be in place before the call.
                    this.ObjParam.TempTableName = autoShipTableName;
                    this.ObjParam.ShopID = long.Parse(shopid);
                    try
                    {
                        // Both callees catch their own exceptions and return message text, which
                        // is appended here; an empty string from every shop means no errors.
                        if (mergeShip)
                            eMsg += MergeShip();
                        else
                            eMsg += Ship();
                        // Adds whatever SingleShipCount holds after each call; for example, values
                        // of 3 after the first shop and 2 after the second give a total of 5.
                        iCnt += this.ObjParam.SingleShipCount;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        EBPubClass.DropTable(autoShipTableName);
                    }
                }

                // The count message is only produced when no shop returned any text; otherwise the
                // caller receives the concatenated messages and no count.
                if (eMsg.Length == 0)
                    eMsg = "成功发货" + iCnt.ToString() + "张电商订单";
            }
            return eMsg;
        }

        //订单通绿色供应链发货
        public string O2OShip()
        {
            try
            {
                // Hands this instance's ObjParam to the BP with IsSysRequest forced to false and
                // returns the BP's Do result as-is; ImportStatment and O2Orefund follow the same
                // pattern.
                TradeO2OShipBP _BP = new TradeO2OShipBP();
                _BP.IsSysRequest = false;
                _BP.ObjParam = this.ObjParam;
                return _BP.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        //订单通 导入对账
        public string ImportStatment()
        {
            try
            {
                StatementEaiBP _BP = new StatementEaiBP();
                _BP.IsSysRequest = false;
                _BP.ObjParam = this.ObjParam;
                return _BP.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        //订单通O2Orefund接口 
        public string O2Orefund()
        {
            try
            {
                TradeO2OUnShipBP _BP = new TradeO2OUnShipBP();
                _BP.IsSysRequest = false;
                _BP.ObjParam = this.ObjParam;
                return _BP.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
        //取消发货
        public string UnShip()
        {
            try
            {
                IEvent _event = new UnShipEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeUnShipListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //取消虚拟发货
        public string VirtrulUnShip()
        {
            List<string> noEntDeneryOrderCodes = new List<string>();
            List<string> newTrade = new List<string>();
            int unShipFCount = 0;
            string returnMsg = "";
            try
            {
                // An empty selection returns an empty string at once, without checking or raising
                // any event.
                if (this.ObjParam.AutoIDList.Count == 0)
                    return returnMsg;
                //新单同步至发货平台上的非虚拟发货生产单的订单不允许取消发货
                newTrade = EBPubClass.RemoveEntDeliverOrder(this.ObjParam.AutoIDList, ref unShipFCount, ref noEntDeneryOrderCodes);
                // When every order is refused, no event runs; UnShipCount is set to 0, the refused
                // count is added to UnShipFCount, and the refused codes are returned as the
                // message.
                if (newTrade.Count == 0)
                {
                    this.ObjParam.UnShipCount = 0;
                    this.ObjParam.UnShipFCount += unShipFCount;
                    return "存在非电商发货非虚拟发货的订单已上传不允许取消发货：\r\n" + string.Join(",", noEntDeneryOrderCodes.ToArray());
                }
                // AutoIDList is only replaced when something was refused, so a fully allowed
                // selection is passed to the event unchanged.
                if (unShipFCount > 0)
                {
                    this.ObjParam.AutoIDList = newTrade;
                    this.ObjParam.UnShipFCount += unShipFCount;
                }
                IEvent _event = new UnShipEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeUnShipListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                // The refused-order list is appended to the exception text too, so the caller
                // learns about both problems at once.
                returnMsg = ex.Message;
                if (unShipFCount > 0)
                {
                    returnMsg += "\r\n 存在非电商发货非虚拟发货的订单已上传不允许取消发货：\r\n" + string.Join(",", noEntDeneryOrderCodes.ToArray());
                }
                return returnMsg;
            }
            // On success with refusals the result starts with a line break followed by the refused
            // codes; with no refusals it is an empty string.
            if (unShipFCount > 0)
            {
                returnMsg += "\r\n 存在非电商发货非虚拟发货的订单已上传不允许取消发货：\r\n" + string.Join(",", noEntDeneryOrderCodes.ToArray());
            }
            return returnMsg;
        }
        //正式单 取消过账
        public string UnEffective()
        {
            try
            {
                IEvent _event = new UnEffectiveEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeUnEffectiveListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //正式单 取消业务审核
        public string UnApprove()
        {

            try
            {
                IEvent _event = new UnApproveEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeUnApproveListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        //正式单 关闭
        public string Close()
        {
            try
            {
                IEvent _event = new CloseEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeCloseListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //正式单 打开
        public string Open()
        {
            try
            {
                IEvent _event = new OpenEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeOpenListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //正式单 上传
        public string Upload()
        {
            try
            {
                IEvent _event = new UploadEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeUploadListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //自动发货确认
        public string ShipConfirm()
        {
            try
            {
                IEvent _event = new ShipConfirmEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeShipConfirmListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //发货失败
        public string CancelShipConfirm()
        {
            try
            {
                IEvent _event = new CancelConfirmEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeCancelConfirmListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //批量自动拆单
        public string BatchSplitOrder(string[] autoIDArray, string[] itemIDArray)
        {
            string strReturn = "";
            // Null entries are dropped from both arrays; a null array itself throws
            // ArgumentNullException from Where, which is not caught here.
            List<string> autoIDList = autoIDArray.Where(p => p != null).AsEnumerable().ToList();
            List<string> idList = itemIDArray.Where(p => p != null).AsEnumerable().ToList();


            // The helper reports its outcome through the ref strReturn, which is returned
            // unchanged.
            EBPubClass.BatchSplitTrade(autoIDList, idList, this.ObjParam.LoginInfo.ConnectionStringForNet, ref strReturn, this.ObjParam);

            return strReturn;
        }
        //手工拆单
        public string HandSplitOrder(long autoID, string ufts, string[] splitObjStr, ref string newCode)
        {
            string strReturn = "";
            newCode = "";
            //key为父单的itemid，value为相应拆单数据
            if (splitObjStr.Length == 0)
            {
                strReturn = "拆分规则不能为空";
                return strReturn;
            }

            Dictionary<int, List<SplitObj>> dataDic = new Dictionary<int, List<SplitObj>>();
            try
            {
                for (int i = 0; i < splitObjStr.Length; i++)
                {
                    if (splitObjStr[i] == null || splitObjStr[i] == "")
                        continue;

                    // Each rule string holds four fields separated by "##": parent item id, child
                    // ID, split quantity and original quantity. For example "12##A7##2##5" gives
                    // pId 12, ID "A7", SplitNum 2 and OriNum 5; strings with any other field count
                    // are skipped silently.
                    List<string> rule = Regex.Split(splitObjStr[i], "##", RegexOptions.IgnoreCase).ToList<string>();

                    if (rule.Count != 4)
                        continue;
                    // A non-numeric parent id or quantity throws a FormatException, which the
                    // catch below turns into the returned message, so no split happens.
                    int pId = int.Parse(rule[0]);
                    SplitObj sObj = new SplitObj();
                    sObj.ID = rule[1];
                    sObj.SplitNum = decimal.Parse(rule[2]);
                    sObj.OriNum = decimal.Parse(rule[3]);
                    // Several rules with the same parent id are collected into one list under that
                    // key.
                    if (dataDic.ContainsKey(pId))
                    {
                        dataDic[pId].Add(sObj);
                    }
                    else
                    {
                        List<SplitObj> tempList = new List<SplitObj>();
                        tempList.Add(sObj);
                        dataDic.Add(pId, tempList);
                    }
                }

                // Splitting only runs when at least one rule parsed; strReturn and newCode are
                // filled through ref parameters by SplitTrade.
                if (dataDic.Count > 0)
                {
                    EBPubClass.SplitTrade(autoID, ufts, dataDic, this.ObjParam.LoginInfo.ConnectionStringForNet, ref strReturn, ref newCode, this.ObjParam);
                }
                else
                {
                    strReturn = "根据传入的拆分规则数据无法解析出拆分规则";
                }

                return strReturn;
            }
            catch (Exception ex)
            {
                strReturn = ex.Message;
                return strReturn;
            }
        }
        //自动编制货位和批次信息
        public string AutoMakePositionAndBatch()
        {
            // With no selected orders nothing is called and an empty string is returned;
            // UpdateShipdetail4Inspect and ExecChangeItems use the same guard.
            if (this.ObjParam.AutoIDList.Count > 0)
            {
                return EBPubClass.AutoMakePositionAndBatch(this.ObjParam);
            }
            return "";
        }
        //更新字段ninspecttype在单据发货时作为判断外销或服务栏位使用
        public string UpdateShipdetail4Inspect()
        {
            if (this.ObjParam.AutoIDList.Count > 0)
            {
                return EBPubClass.UpdateShipdetail4Inspect(this.ObjParam);
            }
            return "";
        }

        /// <summary>
        /// 换货创单
        /// </summary>
        /// <returns>返回创单信息</returns>
        public string ExecChangeItems()
        {
            List<string> msgs = new List<string>();
            string ids = string.Join(",", this.ObjParam.AutoIDList.ToArray());
            if (this.ObjParam.AutoIDList.Count > 0)
            {
                // Each message from the exchange-order creation becomes one comma-separated item
                // of the returned string.
                msgs = EBPubClass.CreateExchangeTradeForRefundOrder(this.ObjParam);
            }

            if (msgs.Count > 0)
                return string.Join(",", msgs.ToArray());
            return "";
        }

        //手工拆解套件
        public string HandSplitPtoItems()
        {
            string sRet = "";
            bool isTran = true;
            List<string> fAutoId = new List<string>();
            List<string> noEntAutoId = new List<string>();
            // Joining yields an empty string when the list is empty or holds only one empty id,
            // and that case is rejected before the try block.
            string autoids = string.Join(",", this.ObjParam.AutoIDList.ToArray());
            if (autoids == "")
            {
                sRet = "单行id传入错误！";
                return sRet;
            }
            try
            {
                fAutoId = this.ObjParam.AutoIDList;
                if (fAutoId.Count > 0)
                {
                    // Runs the split in hand mode with no outside connection passed in; a
                    // non-empty returned list means some items failed, and only a generic message
                    // pointing to the error log is returned.
                    noEntAutoId = EBPubClass.SplitPtoItems(fAutoId, _objParam.User_Token, sqlconn: null, ishand: isTran);
                    if (noEntAutoId != null && noEntAutoId.Count > 0)
                    {
                        sRet = "套件拆解出错，详情请查看错误日志";
                    }
                }
                else
                {
                    sRet = "根据传入的拆分规则数据无法解析出拆分规则";
                }
                return sRet;
            }
            catch (Exception e)
            {
                sRet = e.Message;
                return sRet;
            }
        }
        #endregion

        #region 售后业务操作

        //退单下载
        public string RefundDownload()
        {
            try
            {
                // After-sales events such as this one run DoEvent only; no listener is notified
                // afterwards.
                IEvent _event = new RefundDownEvent(this.ObjParam, IsSysRequest);
                _event.DoEvent();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        
        //退单审核
        public string RefundAudit()
        {
            try
            {
                // Unlike the O2O operations, the refund BP inherits this instance's IsSysRequest
                // instead of having it forced to false.
                RefundConfirmBP _BP = new RefundConfirmBP();
                _BP.IsSysRequest = this.IsSysRequest;
                _BP.ObjParam = this.ObjParam;
                _BP.Audit();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        public string ConfirmReceive()
        {
            try
            {
                // Uses the same BP type as RefundAudit but calls its ConfirmReceive step.
                RefundConfirmBP _BP = new RefundConfirmBP();
                _BP.IsSysRequest = this.IsSysRequest;
                _BP.ObjParam = this.ObjParam;
                _BP.ConfirmReceive();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        //退单确认收货
        public string RefundConfirm()
        {
            try
            {
                IEvent _event = new RefundConfirmEvent(this.ObjParam, IsSysRequest);
                _event.DoEvent();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        public string CommodityUpload()
        {
            string returnStr = "";
            try
            {

                // The BP's Do result is returned as the message; IsSysRequest is not passed to
                // this BP.
                CommodityUploadBP _bp = new CommodityUploadBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }

        public string RefundRefuse()
        {
            try
            {
                IEvent _event = new RefundRefuseEvent(this.ObjParam, IsSysRequest);
                _event.DoEvent();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        public string RefundMergeConfirm()
        {
            try
            {
                IEvent _event = new RefundMergeConfirmEvent(this.ObjParam, IsSysRequest);
                _event.DoEvent();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

       

        public string RefundUnApprove()
        {
            try
            {
                IEvent _event = new RefundUnApproveEvent(this.ObjParam, IsSysRequest);
                _event.DoEvent();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }


        public string GetTraceInfo()
        {
            string returnStr = "";
            try
            {

                // This BP does receive IsSysRequest, unlike the upload BPs around it.
                GetTraceInfoBP _bp = new GetTraceInfoBP();
                _bp.IsSysRequest = IsSysRequest;
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }


        #endregion

        #region 菜鸟

        public string GetWlbWaybillCode()
        {
            string returnStr = "";
            try
            {

                // Each waybill operation in this region returns its BP's Do result, or the
                // exception message if it throws.
                TradeGetWlbWaybillCodeBP _bp = new TradeGetWlbWaybillCodeBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }

        public string GetWaybillByCO()
        {
            string returnStr = "";
            try
            {

                TradeGetWaybillByCOBP _bp = new TradeGetWaybillByCOBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }

        public string GetWayBillMark()
        {
            string returnStr = "";
            try
            {

                TradeGetWayBillMarkBP _bp = new TradeGetWayBillMarkBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }

        #endregion

        #region 订单业务操作

        //发货取消
        public string UploadCancel()
        {
            try
            {
                // Runs the upload-cancel event and its listener in the same order as the other
                // order operations.
                IEvent _event = new UploadCancelEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeUploadCancelListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        public string UploadCusCredit()
        {
            string returnStr = "";
            try
            {

                // Returns the BP's Do result as the message; UploadQoWh and RefundFinConfirm below
                // work the same way with their own BP types.
                UploadCusCreditBP _bp = new UploadCusCreditBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }

        public string UploadQoWh()
        {
            string returnStr = "";
            try
            {

                UpdateUDHQoWhBP _bp = new UpdateUDHQoWhBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }

        public string RefundFinConfirm()
        {
            string returnStr = "";
            try
            {
                RefundFinancialConirmBP _bp = new RefundFinancialConirmBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }
        #endregion

        public string CallCommonAPI()
        {
            string returnStr = "";
            try
            {

                CallCommonAPIBP _bp = new CallCommonAPIBP();
                _bp.ObjParam = this.ObjParam;
                returnStr = _bp.Do();
            }
            catch (Exception ex)
            {
                // Failures are wrapped in a commonapi_response with code 998 and the raw exception
                // message inside msg, so callers always get the same response shape.
                returnStr = "<commonapi_response>\r\n                                      <code>998</code> \r\n                                      <msg>";
                returnStr += ex.Message;
                returnStr += "</msg></commonapi_response>";
            }
            return returnStr;
        }

        public string DistributePickLot()
        {
            string returnStr = "";
            // Any result of the helper is ignored and an empty string is always returned; with no
            // try block, exceptions propagate to the caller.
            EBPubClass.DistributePickLot(this.ObjParam);
            return returnStr;
        }

        //订单合并
        public string TradeMerge()
        {
            string returnStr = "";
            // Passes null for both extra arguments and returns the helper's message directly;
            // exceptions are not caught here.
            returnStr = EBPubClass.Merge(this.ObjParam, null, null);
            return returnStr;
        }

        //订单取消过账
        public string TradeUnPost()
        {
            try
            {
                // Same event-then-listener sequence as the other order operations, applied to
                // undoing a trade post.
                IEvent _event = new TradeUnPostEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradeUnPostListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
        //删除发货单
        public string DeleteFHD()
        {
            string returnStr = "";
            try
            {
                TradeUploadBP _bp = new TradeUploadBP();
                _bp.ObjParam = this.ObjParam;
                // Delegates to TradeUploadBP.DeleteFHD and returns its message, or the exception
                // message if it throws.
                returnStr = _bp.DeleteFHD();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return returnStr;
        }

        //订单过账
        public string TradePost()
        {
            try
            {
                IEvent _event = new TradePostEvent(this.ObjParam, IsSysRequest);
                IListener _listener = new TradePostListener();
                _event.DoEvent();
                _listener.ActionCompleted(_event);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        //解密
        public string Decrypt(string plainText)
        {
            // The input goes first through DESUECryptoServiceHelper.Decrypt and its output then
            // through AESHelper.AESDecrypt, so the text passed in is the ciphertext despite the
            // parameter name.
            return AESHelper.AESDecrypt(DESUECryptoServiceHelper.Decrypt(plainText));
        }

        //删除订单
        public string TradeDelete()
        {
            string returnStr = "";
            // Returns the helper's message directly; exceptions are not caught here.
            returnStr = EBPubClass.TradeDelete(this.ObjParam);
            return returnStr;
        }

        //快速创建退货单
        public string GenerateRefundCodeNew(string created, string cShopID, string ebPlatform, string userID, string connStr)
        {
            // Pure pass-through that uses the caller's connection string rather than the one
            // ObjParam sets on SqlDB.
            return EBPubClass.GenerateRefundCodeNew(created, cShopID, ebPlatform, userID, connStr);
        }
    }
}
