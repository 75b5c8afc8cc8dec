/*
 * Downloads one shop's refunds as XML, keeps only those whose trade or order line is already
 * stored for the shop, and refreshes logistics fields on refunds that were saved before. It saves
 * the new refunds and runs the post-processing for the shop's platform. It then puts trades on
 * hold, records the original receiver and express codes, and generates refund codes. Do drives the
 * whole flow on one SqlConnection that is closed in its finally block, and calls GetRefund only
 * when ObjParam carries no XML. ObjParam supplies the shop, login, user and time window, and
 * receives AutoIDList and DownloadCount.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Text;
using System.Security.Cryptography;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Collections.Generic;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Stateful wrapper around a single download run; set ObjParam before calling Do, then read
    /// AutoIDList and DownloadCount back from it.
    /// </summary>
    public class RefundDownloadBP
    {
        /// <summary>
        /// Carries both the inputs (shop id, connection strings, token, time window, optional
        /// pre-fetched XML) and the outputs of Do.
        /// </summary>
        private ObjParam _objParam;

        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        //系统请求
        private bool _isSysRequest = false;

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// Returns true on every path that completes, including the ones where nothing is saved;
        /// failures are never reported as false but rethrown from the catch block as a new
        /// Exception.
        /// </summary>
        public bool Do()
        {
            string LogInfo = "**EB_Log[RefundDownloadBP-退款单下载]：退款单下载开始[" + DateTime.Now.ToString() + "]*****************";
            LogHelper.Logger(LogInfo);

            DateTime StartTime = DateTime.Now;

            // This connection is shared by the bulk copies, temp-table drops, updates, the
            // transaction and the stored procedure calls below. The finally block closes it on
            // every exit, the early returns inside try included.
            SqlConnection _connection = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            _connection.Open();
            
            try
            {
                LogInfo = "交换中心下载开始[" + DateTime.Now.ToString() + "]";
                LogHelper.Logger(LogInfo);

                DateTime tempStartTime = DateTime.Now;

                string strXml;
                // An empty XmlStr triggers a live download through the switch service; any other
                // value is taken as refund XML fetched earlier and parsed as it is.
                if (this.ObjParam.XmlStr == "")
                {
                    strXml = GetRefund();
                }
                else
                {
                    strXml = this.ObjParam.XmlStr;
                }
                List<Refund> pList = new List<Refund>();
                

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strXml);


                TimeSpan temp = DateTime.Now.Subtract(tempStartTime);
                LogInfo = "交换中心下载结束[" + DateTime.Now.ToString() + "],用时[" + temp.TotalSeconds + "秒]";
                LogHelper.Logger(LogInfo);
                LogInfo = "XML转换对象开始[" + DateTime.Now.ToString() + "]";
                LogHelper.Logger(LogInfo);

                tempStartTime = DateTime.Now;

                // Gets the root and item element names and fills pList with one Refund per item;
                // the XmlDocument is only used to check and normalise the text first.
                Parser.RefundXmlToObject<Refund>(doc.OuterXml, "refunds", "refund", pList);
                doc = null;
                // With no refunds, AutoIDList is reset to empty so callers never see ids from an
                // earlier run; DownloadCount is left as it was.
                if (pList.Count == 0)
                {
                    LogInfo = "下载退款单0条";                   
                    LogHelper.Logger(LogInfo);
                    ObjParam.AutoIDList = new List<string>();
                    return true;
                }

                temp = DateTime.Now.Subtract(tempStartTime);
                LogInfo = "XML转换对象结束[" + DateTime.Now.ToString() + "],用时[" + temp.TotalSeconds + "秒]";
                LogHelper.Logger(LogInfo);

                // Reads the shop's platform code (lower-cased) and its bfenxiao flag, with NULL
                // read as false. If the shop row is missing, the platform stays empty and the
                // order-line matching path below is taken.
                DataSet ds = SqlDB.ExecuteDataSet("select cEBPlatForm,isnull(bfenxiao,0) as bfenxiao from EB_Shop where oid = " + this.ObjParam.ShopID);

                string platForm = "";
                bool isfenxiao = false;
                if (ds.Tables[0].Rows.Count > 0)
                {
                    platForm = ds.Tables[0].Rows[0]["cEBPlatForm"].ToString().ToLower();
                    isfenxiao = Convert.ToBoolean(ds.Tables[0].Rows[0]["bfenxiao"]);
                }
                ds = null;

                // Shops with bfenxiao set match refunds by trade id (tid); others match by order
                // line id (oid). In both cases refunds whose key is not stored for this shop are
                // dropped, and if none match at all the list is emptied.
                if (isfenxiao)
                {
                    List<string> tidList = pList.Select(p => p.tid).Distinct().ToList();
                    DataTable tidtable = new DataTable();
                    tidtable.Columns.Add(new DataColumn("tid", typeof(string)));
                    foreach (string tid in tidList)
                    {
                        DataRow row = tidtable.NewRow();
                        row[0] = tid;
                        tidtable.Rows.Add(row);
                    }
                    // A tempdb table with a normal name rather than a # table, so it is visible
                    // across connections. That lets it be created through the connection string
                    // and filled through _connection. The 20 hex characters taken from a new Guid
                    // keep concurrent runs from sharing a table.
                    string temptablenametid = "tempdb..[tmpEBrefunddload_tmptids" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
                    StringBuilder strsql = new StringBuilder("create table " + temptablenametid + " (tid nvarchar(40))");
                    strsql.Append("create index inx_idnew on " + temptablenametid + "(tid);");
                    SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, strsql.ToString());
                    strsql.Remove(0, strsql.Length);
                    // Bulk-copies the distinct trade ids into the temp table so the match below is
                    // one join instead of one query per refund.
                    EBPubClass.SqlBulkCopyByDatatable(this.ObjParam.LoginInfo.ConnectionStringForNet, temptablenametid, tidtable, _connection);
                    tidtable.Dispose();

                    DataSet ds1 = SqlDB.ExecuteDataSet("select distinct et.tid from eb_trade et inner join " + temptablenametid + " tmp on tmp.tid=et.tid where et.cshopid = " + this.ObjParam.ShopID + "");
                    if (ds1.Tables[0].Rows.Count > 0)
                    {
                        tidList.Clear();
                        tidList = ds1.Tables[0].AsEnumerable().ToList().Select(p => p["tid"].ToString()).Distinct().ToList();
                        // Walks backwards so that removing an item does not shift the indexes
                        // still to be visited.
                        for (int s1 = pList.Count - 1; s1 >= 0; s1--)
                        {
                            if (!tidList.Contains(pList[s1].tid))
                            {
                                pList.Remove(pList[s1]);
                            }
                            else
                            {

                            }
                        }
                    }
                    else
                    {
                        pList.Clear();
                    }
                    // Dropped explicitly because a tempdb table with a normal name is not removed
                    // when the connection closes.
                    EBPubClass.DropTable(temptablenametid, null, _connection);

                }
                else
                {
                    List<string> oidList = pList.Select(p => p.oid).Distinct().ToList();
                    DataTable tidtable = new DataTable();
                    tidtable.Columns.Add(new DataColumn("oid", typeof(string)));
                    foreach (string oid in oidList)
                    {
                        DataRow row = tidtable.NewRow();
                        row[0] = oid;
                        tidtable.Rows.Add(row);
                    }
                    string temptablenameoid = "tempdb..[tmpEBrefunddload_tmptids" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
                    StringBuilder strsql = new StringBuilder("create table " + temptablenameoid + " (oid nvarchar(40))");
                    strsql.Append("create index inx_idnew on " + temptablenameoid + "(oid);");
                    SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, strsql.ToString());
                    strsql.Remove(0, strsql.Length);
                    EBPubClass.SqlBulkCopyByDatatable(this.ObjParam.LoginInfo.ConnectionStringForNet, temptablenameoid, tidtable, _connection);
                    tidtable.Dispose();

                    // isnull(o.oid,'') makes stored order lines with a NULL oid compare as an
                    // empty string in the join.
                    DataSet ds2 = SqlDB.ExecuteDataSet("select distinct o.oid from eb_trade t inner join eb_order o on t.autoid = o.parentid inner join " + temptablenameoid + " tmp on tmp.oid=isnull(o.oid,'') where t.cshopid = " + this.ObjParam.ShopID + "");
                    if (ds2.Tables[0].Rows.Count > 0)
                    {
                        oidList.Clear();
                        oidList = ds2.Tables[0].AsEnumerable().ToList().Select(p => p["oid"].ToString()).Distinct().ToList();
                        for (int s1 = pList.Count - 1; s1 >= 0; s1--)
                        {
                            if (!oidList.Contains(pList[s1].oid))
                            {
                                pList.Remove(pList[s1]);
                            }
                            else
                            {

                            }
                        }
                    }
                    else
                    {
                        pList.Clear();
                    }
                    EBPubClass.DropTable(temptablenameoid, null, _connection);
                }
                LogInfo = "检查并去除已存在的退款单开始[" + System.DateTime.Now.ToString() + "]";
                LogHelper.Logger(LogInfo);

                DateTime tempStartTime1 = DateTime.Now;

                //检查并去除已存在的退款单
                Refund[] oListTemp = pList.ToArray();
                // Looks up which downloaded refund ids are already in EB_RefundOrder for this
                // shop; the helper's temp table exposes the ids in a column named autoid.
                string[] oListIds = pList.Select(t => t.refund_id).ToArray();
                string idsTableName = EBPubClass.CreateTempBulkTablebyIdList(oListIds.ToList(), "refund_tmpids", _connection);
                string strSql = "select distinct refund_id from EB_RefundOrder er inner join " + idsTableName + " tmp on tmp.autoid=er.refund_id where cShopID = " + this.ObjParam.ShopID;

                // The reader is drained into oidListTemp and closed before the id table is
                // dropped.
                SqlDataReader sdrTemp = SqlDB.ExecuteReader(strSql);
                List<string> oidListTemp = new List<string>();
                while (sdrTemp.Read())
                {
                    oidListTemp.Add(sdrTemp["refund_id"].ToString());
                }
                sdrTemp.Close();
                EBPubClass.DropTable(idsTableName, null, _connection);

                //物流信息和状态回储
                string logisticsTable = EBPubClass.CreateRanTableName("EBSID", this.ObjParam.LoginInfo);
                SqlDB.ExecuteNonQuery(_connection, "select refund_id,company_name,sid,status into " + logisticsTable + " from EB_RefundOrder where 1=2");
                string logisticssql = "";

                if (oidListTemp.Count > 0)
                {
                    // Each refund that is already stored gets its current company, tracking number
                    // and status queued as an insert, and is taken out of pList so it is not saved
                    // twice. For example, with 3 downloaded and 1 already stored, one insert is
                    // queued and 2 refunds go on to saving. Values pass through SqlText before
                    // being embedded.
                    for (int i = pList.Count - 1; i >= 0; i--)
                    {
                        if (oidListTemp.Contains(pList[i].refund_id))
                        {
                            logisticssql = logisticssql + "insert into " + logisticsTable + "(refund_id,company_name,sid,status) values (N'" + SqlText(pList[i].refund_id) + "',N'" + SqlText(pList[i].company_name) + "',N'" + SqlText(pList[i].sid) + "',N'" + SqlText(pList[i].status) + "')";
                            pList.Remove(pList[i]);
                        }
                        else
                        {

                        }

                    }
                    if (logisticssql.Length > 0)
                    {
                        SqlDB.ExecuteNonQuery(_connection, logisticssql);
                    }

                }
                // These three updates run even when nothing was queued and then touch no rows.
                // They refresh the stored refund, then copy the tracking number onto return
                // dispatch lists (breturnflag = 1) and onto the rdrecord32 rows linked to those
                // lists through dlid.
                logisticssql = "update EB_RefundOrder set company_name = tmp.company_name,sid = tmp.sid,status = tmp.status from EB_RefundOrder inner join " + logisticsTable + " tmp on isnull(EB_RefundOrder.refund_id, '') = tmp.refund_id ";
                logisticssql = logisticssql + "update DispatchList set cebexpresscode = tmp.sid from EB_RefundOrder inner join " + logisticsTable + " tmp on isnull(EB_RefundOrder.refund_id, '') = tmp.refund_id inner join DispatchList d on isnull(EB_RefundOrder.cdlcode,'') = d.cdlcode and d.breturnflag = 1 ";
                logisticssql = logisticssql + "update rdrecord32 set cEBExpressCode = tmp.sid from EB_RefundOrder inner join " + logisticsTable + " tmp on isnull(EB_RefundOrder.refund_id, '') = tmp.refund_id inner join DispatchList d on isnull(EB_RefundOrder.cdlcode,'') = d.cdlcode and d.breturnflag = 1 inner join rdrecord32 rd on rd.cdlcode = d.dlid";
                SqlDB.ExecuteNonQuery(_connection, logisticssql); //处理物流单号的回填逻辑

                // Runs after the status refresh above, so it tests the new status. DocStatus '0'
                // becomes '1' only for the three listed statuses; any other DocStatus or status is
                // kept.
                SqlDB.ExecuteNonQuery("update EB_RefundOrder set    EB_RefundOrder.DocStatus =(case when EB_RefundOrder.DocStatus ='0' and ( EB_RefundOrder.status ='WAIT_SELLER_CONFIRM_GOODS' or  EB_RefundOrder.status ='WAIT_BUYER_RETURN_GOODS' or  EB_RefundOrder.status ='SUCCESS')  then  '1'  else DocStatus end    ) from EB_RefundOrder inner join " + logisticsTable + " tmp on   isnull(EB_RefundOrder.refund_id, '') = tmp.refund_id");
                EBPubClass.DropTable(logisticsTable, null, _connection);

                // Reached when every downloaded refund already existed; the logistics refresh has
                // already been applied by then.
                if (pList.Count == 0)
                {
                    LogHelper.Logger("没有需要符合下载的退款单或者本次下载的退款单均未找到订单");
                    ObjParam.AutoIDList = new List<string>();
                    return true;
                }

                TimeSpan temp1 = DateTime.Now.Subtract(tempStartTime1);
                LogInfo = "检查并去除已存在的退款单结束[" + System.DateTime.Now.ToString() + "],用时[" + temp1.TotalSeconds + "秒]";
                LogHelper.Logger(LogInfo);


                //退款单保存
                LogInfo = "退款单保存开始[" + System.DateTime.Now.ToString() + "]";
                LogHelper.Logger(LogInfo);

                if (pList.Count == 0)
                {
                    LogHelper.Logger("没有需要符合下载的退款单或者本次下载的退款单均未找到订单");
                    ObjParam.AutoIDList = new List<string>();
                    return true;
                }

                DateTime tempStartTime2 = DateTime.Now;

                List<string> tidList2 = new List<string>();
                // Saves the remaining refunds. successList holds the saved ids that are later
                // matched against EB_RefundOrder.autoid, and tidList2 receives the trade ids used
                // for the hold and the operation log.
                List<string> successList = Refund.Save(pList, this.ObjParam.LoginInfo.ConnectionStringForNet, this.ObjParam, ref tidList2);
                
                pList.Clear();
                oListTemp = null;

                TimeSpan temp2 = DateTime.Now.Subtract(tempStartTime2);
                LogInfo = "退款单保存结束[" + System.DateTime.Now.ToString() + "],用时[" + temp2.TotalSeconds + "秒]";
                LogHelper.Logger(LogInfo);
                // Nothing saved gives the same empty AutoIDList as the other early exits.
                if (successList == null || successList.Count == 0)
                {
                    ObjParam.AutoIDList = new List<string>();
                    return true;
                }
                else
                {
                    string tmpIds = EBPubClass.CreateRanTableName("idsFromTid", this.ObjParam.LoginInfo);
                    // Captures the trade autoids for the saved refunds' trade ids before any hold
                    // is set. For example, tidList2 ["A1", "B'2"] builds in ('A1','B''2'), and an
                    // empty tidList2 builds in ('').
                    SqlDB.ExecuteNonQuery(_connection, "select autoid into " + tmpIds + " from eb_trade where tid in ('" + string.Join("','", tidList2.Select(t => SqlText(t)).ToArray()) + "')");
                    // Every statement below joins on this table's autoid column to limit its work
                    // to the refunds saved in this run.
                    string temptablename = EBPubClass.CreateTempBulkTablebyIdList(successList, "refund_tmpids", _connection);

                    #region 第二步 保存成功
                    platForm = platForm.ToLower();
                    // platForm is already lower-cased when it is read, so only exact lower-case
                    // codes reach the branches below.
                    if (platForm == "top") //判断店铺类型
                    {
                        // Copies item ids and fee figures from EB_View_FeeByOID onto the refund
                        // details whose order line has isptosplit=0. Because of the left join, a
                        // detail with no view row gets NULLs in those columns.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundDetails set Num_iid = b.num_iid, Sku_id = b.sku_id,cItemOID = b.citemID,Refund_Num = b.Num,  Num = b.Num,  Total_fee = b.Total_fee,Discount_fee = b.discount_fee,Adjust_fee = b.adjust_fee, payment = b.payment from EB_RefundDetails a left join EB_View_FeeByOID b on a.oid = b.oid inner join EB_Order o on o.oid=a.oid and o.isptosplit=0 inner join " + temptablename + " tmp on tmp.autoid = a.parentid ");
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundDetails set cwhcode = o.cwhcode from EB_RefundDetails rd inner join EB_Order o on rd.oid = o.oid inner join " + temptablename + " tmp on tmp.autoid = rd.parentid ");
                        // Refunds whose reason equals the literal in this statement get a refund
                        // quantity of 0 on their details.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundDetails set Refund_Num =0 from EB_RefundDetails  b inner join EB_RefundOrder a on a.autoid = b.parentid and a.reason='退运费'  inner join " + temptablename + " tmp on tmp.autoid = b.parentid");
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundOrder set Refund_Num = b.Refund_Num from EB_RefundOrder a inner join EB_RefundDetails b on a.autoid = b.parentid inner join " + temptablename + " tmp on tmp.autoid = a.autoid ");
                        // Marks order lines as refunded, matched on both oid and item id.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_Order set cRefundState = 1 from EB_Order a inner join EB_RefundDetails b on a.OID = b.OID  and a.citemid= b.cItemOID inner join " + temptablename + " tmp on tmp.autoid=b.parentid ");
                        string tmpTable = EBPubClass.CreateRanTableName("RefundAddPost", this.ObjParam.LoginInfo);
                        // Timeout 0 means no time limit. The same command first fills tmpTable
                        // with the saved refund ids and is then switched to the stored procedure,
                        // which takes that table's name as a parameter; Parameters.Clear keeps
                        // this call from carrying any earlier parameters.
                        SqlCommand dbCmd = new SqlCommand();
                        dbCmd.Connection = _connection;
                        dbCmd.CommandTimeout = 0;
                        dbCmd.CommandType = CommandType.Text;
                        dbCmd.CommandText = "select a.autoid into " + tmpTable + " from eb_refundorder a inner join " + temptablename + " tmp on tmp.autoid = a.autoid ";
                        dbCmd.ExecuteNonQuery();

                        dbCmd.CommandType = CommandType.StoredProcedure;
                        dbCmd.CommandText = "EB_PROC_AddRefundPost";
                        SqlParameter tmpTableName = SqlDB.BuildInParameter("tmpTableName", SqlDbType.NVarChar, 100, tmpTable);
                        SqlParameter m_return = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                        dbCmd.Parameters.Clear();
                        dbCmd.Parameters.Add(m_return);
                        dbCmd.Parameters.Add(tmpTableName);

                        dbCmd.ExecuteNonQuery();
                        EBPubClass.DropTable(tmpTable, null, _connection);
                    }
                    else if (platForm == "umall") //判断店铺类型
                    {
                        // Fills a blank refund-order oid from its details before the detail
                        // updates below, which match on oid.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundOrder set oid=b.oid from EB_RefundOrder a inner join EB_RefundDetails b on a.autoid = b.parentid inner join " + temptablename + " tmp on tmp.autoid = a.autoid  where isnull(a.oid,'')=''"); ;
                        // Copies item id, warehouse and the ten free fields from the order line
                        // with the same oid and num_iid. Refund_Num takes the detail's own Num,
                        // and payment defaults to 0 when no fee row exists.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundDetails set EB_RefundDetails.cItemOID=od.cItemID ,cwhcode =od.cWhCode ,cFree1=od.cFree1 ,cFree2=od.cFree2 ,cFree3=od.cFree3 ,cFree4=od.cFree4 ,cFree5=od.cFree5 ,cFree6=od.cFree6 ,cFree7=od.cFree7 ,cFree8=od.cFree8 ,cFree9=od.cFree9 ,cFree10=od.cFree10 , Refund_Num=re.Num ,num =b.Num ,payment = isnull(b.payment,0) from EB_RefundDetails re inner join EB_Order od on re.oid =od.oid  and od.num_iid =re.Num_iid left join EB_View_FeeByOID b on re.oid = b.oid  inner join " + temptablename + " tmp on tmp.autoid = re.parentid");
                        // Only for trades with a stored-value offset above 0. The discount share
                        // is pro-rated by the refund amount, for example Refund_fee 50, offset 200
                        // and discount 20 give 50/200*20 = 5. A zero offset gives a NULL division
                        // result (through nullif), which isnull turns into 0.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundDetails set fStorageOffsetMoney = isnull(od.fStorageOffsetMoney,0),fStorageDiscountMoney = isnull(od.fStorageDiscountMoney,0) ,fStorageDiscountRefundMoney = isnull(re.Refund_fee/nullif(od.fStorageOffsetMoney,0)*od.fStorageDiscountMoney,0),fStorageRefundMoney =  isnull(re.Refund_fee,0) from EB_RefundDetails re inner join EB_Order od on re.oid =od.oid  and od.num_iid =re.Num_iid inner join EB_Trade t on t.autoID = od.parentID and isnull(t.fStorageOffsetSum,0) >0  inner join " + temptablename + " tmp on tmp.autoid = re.parentid");
                        // Reduces the refund to the part not covered by the discount; with the
                        // figures from the comment above, 50 minus 5 gives a Refund_fee of 45. It
                        // must run after the previous statement, which fills both inputs.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundDetails set Refund_fee =(isnull(re.fStorageRefundMoney ,0)- isnull(re.fStorageDiscountRefundMoney,0))  from EB_RefundDetails re inner join EB_Order od on re.oid =od.oid  and od.num_iid =re.Num_iid inner join EB_Trade t on t.autoID = od.parentID and isnull(t.fStorageOffsetSum,0) >0 inner join " + temptablename + " tmp on tmp.autoid = re.parentid");
                        // Rolls the recalculated detail figures up to the refund order, with NULL
                        // sums set to 0.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_RefundOrder set num = b.Num,Refund_Num = b.Refund_Num,Refund_fee = isnull(b.Refund_fee,0),fStorageDiscountRefundSum = isnull(b.fStorageDiscountRefundMoney,0),fStorageRefundSum= isnull(b.fStorageRefundMoney,0) from EB_RefundOrder a inner join EB_RefundDetails b on a.autoid = b.parentid inner join " + temptablename + " tmp on tmp.autoid = a.autoid");
                        // Unlike the top branch, order lines are matched by oid alone here.
                        SqlDB.ExecuteNonQuery(_connection, "update EB_Order set cRefundState = 1 from EB_Order a inner join EB_RefundDetails b on a.OID = b.OID inner join " + temptablename + " tmp on tmp.autoid = b.parentid");
                        string tmpTable = EBPubClass.CreateRanTableName("RefundAddPost", this.ObjParam.LoginInfo);
                        SqlCommand dbCmd = new SqlCommand();
                        dbCmd.Connection = _connection;
                        dbCmd.CommandTimeout = 0;
                        dbCmd.CommandType = CommandType.Text;
                        dbCmd.CommandText = "select a.autoid into " + tmpTable + " from eb_refundorder a inner join " + temptablename + " tmp on tmp.autoid = a.autoid ";
                        dbCmd.ExecuteNonQuery();

                        dbCmd.CommandType = CommandType.StoredProcedure;
                        dbCmd.CommandText = "EB_PROC_AddRefundPost4UMall";
                        SqlParameter tmpTableName = SqlDB.BuildInParameter("tmpTableName", SqlDbType.NVarChar, 100, tmpTable);
                        SqlParameter m_return = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                        dbCmd.Parameters.Clear();
                        dbCmd.Parameters.Add(m_return);
                        dbCmd.Parameters.Add(tmpTableName);

                        dbCmd.ExecuteNonQuery();
                        EBPubClass.DropTable(tmpTable, null, _connection);
                    }
                    else if (platForm == "jingdong")
                    {
                    }

                    // Runs after the platform branch, so for umall the recalculated refund_fee is
                    // what becomes the online applied amount.
                    SqlDB.ExecuteNonQuery(_connection, "update EB_RefundOrder set fapplyamountonline = refund_fee from EB_RefundOrder a inner join " + temptablename + " tmp on tmp.autoid = a.autoid ");
                    EBPubClass.MatchPtoChildItemsForRefundOrder(successList, this.ObjParam.LoginInfo, _connection);
                    // The hold and its operation-log entry are committed together, so a hold is
                    // not kept without its log entry. A trade is held only if it is in tidList2,
                    // has an order line referenced by a saved refund, is not UnConfirm or
                    // UnApprove, and is neither closed nor already held.
                    SqlTransaction _tranRelate = _connection.BeginTransaction();
                    SqlDB.ExecuteNonQuery(_tranRelate, _connection, "Update EB_Trade Set isHold = 1,iholdtype=1,cHoldReason = N'退货自动挂起' where tid in ('" + string.Join("','", tidList2.Select(t => SqlText(t)).ToArray()) + "') and autoid in (select distinct parentid from eb_order where oid in (select oid from EB_RefundDetails a inner join " + temptablename + " tmp on tmp.autoid = a.parentid)) and sysstatus not in (N'UnConfirm',N'UnApprove') and isnull(isclosed,0)=0 and isnull(ishold,0)=0");
                    // The log procedure gets a select over tmpIds as text, so it covers every
                    // trade captured earlier, including any the update above left unchanged.
                    SqlDB.ExecuteNonQuery(_tranRelate, _connection, "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from " + tmpIds + "', '1', N'退货自动挂起','" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';");
                    _tranRelate.Commit();
                    // Copies the trade's receiver details onto the refund, matched by shop and
                    // trade id.
                    SqlDB.ExecuteNonQuery(_connection, "update EB_RefundOrder set original_receiver_name = t.receiver_name, original_receiver_state = t.receiver_state, original_receiver_city = t.receiver_city, original_receiver_district = t.receiver_district, original_receiver_address = t.receiver_address, original_receiver_mobile = t.receiver_mobile, original_receiver_phone = t.receiver_phone from EB_Refundorder ro inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join " + temptablename + " tmp on tmp.autoid = ro.autoid ");
                    // distinct removes repeated refund and express-code pairs; an empty express
                    // code comes back as '' and is skipped below.
                    DataSet ds3 = SqlDB.ExecuteDataSet(_connection, "select distinct ro.AutoID,isnull(t.cExpressCode,'') as cExpressCode from EB_RefundOrder ro inner join EB_Trade t on ro.cShopID = t.cShopID and ro.tid = t.tid inner join " + temptablename + " tmp on tmp.autoid = ro.autoid ");
                    DataTable dt = ds3.Tables[0];
                    Dictionary<string, string> KeyMap = new Dictionary<string, string>();
                    StringBuilder updateSql = new StringBuilder();
                    // Joins several express codes for one refund with commas. For example, refund
                    // 15 with codes X1 and X2 gets original_sid 'X1,X2'.
                    foreach (DataRow item in dt.Rows)
                    {
                        if (!item["cExpressCode"].ToString().Equals(""))
                        {
                            if (KeyMap.ContainsKey(item["AutoID"].ToString()))
                            {
                                KeyMap[item["AutoID"].ToString()] = KeyMap[item["AutoID"].ToString()] + "," + item["cExpressCode"].ToString();
                            }
                            else
                            {
                                KeyMap.Add(item["AutoID"].ToString(), item["cExpressCode"].ToString());
                            }
                        }
                    }
                    if (KeyMap.Count > 0)
                    {
                        foreach (string key in KeyMap.Keys)
                        {
                            // All updates go to the server in one batch; the key is the numeric
                            // AutoID read from the database, and the joined codes pass through
                            // SqlText.
                            updateSql.Append("update EB_RefundOrder set original_sid = '" + SqlText(KeyMap[key]) + "' where AutoID = " + key + ";");
                        }
                        SqlDB.ExecuteNonQuery(_connection, updateSql.ToString());
                    }
                    dt.Dispose();
                    ds3.Dispose();

                    #region Linq单据生成
                    // Uses a separate connection from SqlDB.ConnectionString. AsEnumerable loads
                    // every refund row and filters by successList in memory, so the check compares
                    // AutoID text with the saved ids.
                    LinqDB db = new LinqDB(SqlDB.ConnectionString);
                    db.Connection.Open();
                    List<Refund> RefundList = db.RefundList.AsEnumerable<Refund>().Where<Refund>(T => successList.Contains(T.AutoID.ToString())).ToList<Refund>();
                    EBPubClass.GenerateRefundCode(RefundList, platForm, this.ObjParam.LoginInfo.UserInfo.UserId, this.ObjParam.LoginInfo.ConnectionStringForCom);
                    // SubmitChanges runs after the refund codes are generated, so edits made to
                    // these loaded entities are written back.
                    db.SubmitChanges();
                    db.Connection.Close();
                    db.Dispose();
                    #endregion
                    
                    #endregion

                    #region 后续处理
                    // Set only on this path; every earlier exit sets an empty list instead.
                    ObjParam.AutoIDList = successList;
                    ObjParam.DownloadCount = successList.Count;

                    EBPubClass.DropTable(tmpIds, null, _connection);
                    EBPubClass.DropTable(temptablename, null, _connection);

                    #endregion
                }
            }
            catch (Exception exp)
            {
                LogHelper.Logger("[" + System.DateTime.Now.ToString() + "]退款单下载处理错误：" + exp.Message + exp.StackTrace);

                String err = "Invalid arguments:tid(41)";
                string errMsg = exp.Message;
                String preErr = "Remote service error:";
                // Trims the remote-service prefix and what follows "(520". For "Remote service
                // error:Timeout(520)" the first piece is "Timeout", which differs from the message
                // once the prefix is added back, so "Timeout" is thrown. For "Remote service
                // error:X", the prefix plus "X" equals the message, so the full message is used.
                string[] s = errMsg.Split(new String[] { preErr, "(520" }, StringSplitOptions.RemoveEmptyEntries);
                if (s.Length > 0)
                {
                    errMsg = s[0];
                }
                // This exact message is swapped for a fixed message about the trade number.
                if (exp.Message.Equals(err))
                {
                    throw new Exception("退款单下载处理错误:交易编号不能含有字母!"); ;
                }
                else if ((preErr + errMsg) != exp.Message)
                {
                    throw new Exception("退款单下载处理错误:" + errMsg);
                }
                else
                {
                    throw new Exception("退款单下载处理错误:" + exp.Message);
                }
            }
            finally
            {
                // Also runs on the early returns inside try, so the connection is released on
                // every exit.
                _connection.Close();
                _connection.Dispose();
            }

            DateTime EndTime = System.DateTime.Now;
            TimeSpan span = EndTime.Subtract(StartTime);

            // Only reached when at least one refund was saved, because every other path returns
            // inside try.
            LogInfo = "**EB_Log[RefundDownloadBP-退款单下载]：退款单下载结束[" + DateTime.Now.ToString() + "]，用时[" + span.TotalSeconds + "]秒，下载并成功保存订单数量：[" + ObjParam.DownloadCount + "]*****************";
            LogHelper.Logger(LogInfo);
            return true;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a SQL literal, for example O'Neil
        /// becomes O''Neil. A null gives an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills a request template with the shop id, shop name, time window and buyer nick, and
        /// asks the switch service for refunds with the user's token.
        /// </summary>
        private string GetRefund()
        {
            string token = this.ObjParam.User_Token;
            XmlDocument doc = new XmlDocument();
            string tradeReqestPara = @"<trade_qry_paras>
                                      <shop_id>1</shop_id>
                                      <shop_name>淘宝小屋</shop_name>
                                      <start_modified></start_modified>
                                      <end_modified></end_modified>
                                      <buyer_nick></buyer_nick>
                                      <status></status>
                                   </trade_qry_paras>";
            String dateFormat = "yyyy-MM-dd HH:mm:ss";
            doc.LoadXml(tradeReqestPara);
            doc.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
            doc.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;
            // Both bounds use the yyyy-MM-dd HH:mm:ss format the request expects, with no time
            // zone offset.
            doc.DocumentElement.SelectSingleNode("start_modified").InnerText = this.ObjParam.StartTime.ToString(dateFormat);
            doc.DocumentElement.SelectSingleNode("end_modified").InnerText = this.ObjParam.EndTime.ToString(dateFormat);
            // A null buyer nick leaves the element empty, so the query is not limited to one
            // buyer.
            if (this.ObjParam.Buyer_nike == null)
            {
                doc.DocumentElement.SelectSingleNode("buyer_nick").InnerText = "";
            }
            else
            {
                doc.DocumentElement.SelectSingleNode("buyer_nick").InnerText = this.ObjParam.Buyer_nike.ToString();
            }
            string xml = string.Empty;
            string returnXml;
            DateTime startTime = DateTime.Now;

            ISwitchService channel = new SwitchServiceClient();

            // The service returns XML text; loading it into an XmlDocument here means a malformed
            // response throws before Do parses it again.
            returnXml = channel.GetRefunds(token, doc.InnerXml);

            XmlDocument doc1 = new XmlDocument();
            doc1.LoadXml(returnXml);
            return doc1.OuterXml;
        }



    }
}
