/*
 * Exposes statement download and import to COM callers by copying its settings into a process
 * object and returning that object's result, and runs three workflows that join SQL Server work
 * tables with calls to ISwitchService. Two of these workflows take the trades named by
 * ObjParam.TempTableName and hand them to a stored procedure that fills a new work table. When the
 * procedure answers "true", they ask the service for waybill codes for that table, then write
 * error logs, waybill reference rows, eb_trade codes and EB_Expresslist rows. The third copies
 * print marks for dispatch ids into eb_trade. Results come back through ObjParam's UploadCount,
 * UploadFCount and TempTableName, and each Do method returns an empty string on success or the
 * exception message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using MSXML2;
using System.Runtime.InteropServices;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Web;
using System.Web.Security;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 对账单商业逻辑层
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("SelsaRo_U8_OrderCenter_BusinessProcess.StatementOperatorBP")]
    [Guid("78340AF4-BD36-4E64-A5B8-BAF5F95A5118")]
    [ComVisible(true)]
    public class StatementOperatorBP
    {
        private bool _isSysRequest = false;
        private ObjParam _objParam;
        private string _colGetString;
        private string _filePath;

        /// <summary>
        /// Passed through unchanged to the download and import process objects; nothing in this
        /// class reads it.
        /// </summary>
        public string ColGetString
        {
            get
            {
                return _colGetString;
            }
            set
            {
                _colGetString = value;
            }
        }

        /// <summary>
        /// Only the two import methods forward this path; Download ignores it.
        /// </summary>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        /// <summary>
        /// The forwarding methods set the child object's flag to false rather than copying this
        /// value.
        /// </summary>
        public bool IsSysRequest
        {
            get
            {
                return _isSysRequest;
            }
            set
            {
                _isSysRequest = value;
            }
        }

        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
                // Assigning also changes the static SqlDB.ConnectionString, so later SqlDB calls
                // elsewhere see this login's database. An empty or missing connection string
                // leaves the previous setting in place. A null value throws here because LoginInfo
                // is read before any check.
                if (value.LoginInfo != null && value.LoginInfo.ConnectionStringForNet != "")
                    SqlDB.ConnectionString = value.LoginInfo.ConnectionStringForNet;
            }
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <returns></returns>
        public bool Download()
        {
            // Result is whatever StatementDownloadBP.Do returns; this method adds no logic of its
            // own.
            bool ret;
            try
            {
                StatementDownloadBP objSDBP = new StatementDownloadBP();
                objSDBP.IsSysRequest = false;
                objSDBP.ObjParam = this.ObjParam;
                objSDBP.ColGetString = ColGetString;
                ret = objSDBP.Do();
            }
            catch (Exception ex)
            {
                // Only the message is kept: callers get a plain Exception without the inner type
                // or stack trace.
                throw new Exception(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <returns></returns>
        public DOMDocument Import()
        {
            // The empty document created here is replaced by the import result. On failure the
            // catch rethrows, so it is never returned.
            DOMDocument ret = new DOMDocumentClass();

            try
            {
                StatementImportBP objSIBP = new StatementImportBP();
                objSIBP.IsSysRequest = false;
                objSIBP.ObjParam = this.ObjParam;
                objSIBP.FilePath = FilePath;
                objSIBP.ColGetString = ColGetString;
                ret = objSIBP.Do();
            }
            catch (Exception ex)
            {
                // As in Download, only the message is kept when the exception is rethrown.
                throw new Exception(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Same forwarding as Import, but it goes through ExpressStatementImportBP with the same
        /// path, column string and parameters.
        /// </summary>
        public DOMDocument ImportExpressStatement()
        {
            DOMDocument ret = new DOMDocumentClass();

            try
            {
                ExpressStatementImportBP expressImport = new ExpressStatementImportBP();
                expressImport.IsSysRequest = false;
                expressImport.ObjParam = this.ObjParam;
                expressImport.FilePath = FilePath;
                expressImport.ColGetString = ColGetString;
                ret = expressImport.Do();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ret;
        }
    }

    /// <summary>
    /// Fetches waybill codes through the switch service for the trades in ObjParam.TempTableName
    /// and stores them in EB_TradeWaybillFromCO, eb_trade and EB_Expresslist.
    /// </summary>
    public class TradeGetWaybillByCOBP
    {
        //在订单表取单配客户码
        //得到物流信息中的客户码用于填充电子面单
        private ObjParam _objParam;
        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
            }
        }
        /// <summary>
        /// Requires ObjParam, its LoginInfo and TempTableName to be set. An empty table name
        /// returns "" at once and leaves the counts untouched.
        /// </summary>
        public string Do()
        {
            if (_objParam.TempTableName.Length == 0) return "";
            string tradeWlb = "";
            // The method owns this connection. The success path closes and disposes it, and the
            // catch disposes it.
            SqlConnection objConn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            objConn.Open();
            try
            {
                // count is the number of input rows. countS is the number of rows the procedure
                // left out of the work table. countF is the number of work rows still holding a
                // code after the service call.
                int count = 0, countF = 0;
                _objParam.UploadCount = 0;
                _objParam.UploadFCount = 0;
                object objCount = SqlDB.ExecuteScalar(objConn, "select count(*) as count from " + _objParam.TempTableName);
                if (objCount != null || objCount.ToString() != "")
                {
                    count = int.Parse(objCount.ToString());
                }
                // Until the procedure runs, every input row is counted as failed.
                _objParam.UploadFCount = count;

                // Once this name is set, the catch block drops the table if anything later throws.
                tradeWlb = EBPubClass.CreateRanTableName("waybill", _objParam.LoginInfo);

                SqlCommand objCommand = new SqlCommand();
                objCommand.Connection = objConn;
                if (objCommand.Connection.State == ConnectionState.Closed)
                    objCommand.Connection.Open();
                // A timeout of 0 makes ADO.NET wait without limit for the procedure and the later
                // batches.
                objCommand.CommandTimeout = 0;
                objCommand.CommandType = CommandType.StoredProcedure;
                // The procedure gets the input table name, the name for the new work table and the
                // batch-print flag. It reports through the 5-character "Return" output, and only
                // the exact text "true" leads on to the service call.
                objCommand.CommandText = "EB_PROC_GetWaybillCode4New";
                SqlParameter inParameter = SqlDB.BuildInParameter("tradeTemp", SqlDbType.NVarChar, 100, _objParam.TempTableName);
                SqlParameter inParameter1 = SqlDB.BuildInParameter("tradeWlb", SqlDbType.NVarChar, 100, tradeWlb);
                SqlParameter inParameter2 = SqlDB.BuildInParameter("bOnlyBatchPrint", SqlDbType.NVarChar, 100, _objParam.bOnlyBatchPrint);
                SqlParameter outParameter = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                objCommand.Parameters.Add(outParameter);
                objCommand.Parameters.Add(inParameter);
                objCommand.Parameters.Add(inParameter1);
                objCommand.Parameters.Add(inParameter2);

                objCommand.ExecuteNonQuery();

                int countS = 0;
                object objCountTmp = SqlDB.ExecuteScalar(objConn, "select count(*) as count from " + tradeWlb);
                if (objCountTmp != null || objCountTmp.ToString() != "")
                {
                    countS = count - int.Parse(objCountTmp.ToString());
                }
                _objParam.UploadCount = countS;
                _objParam.UploadFCount = count - countS;

                if (outParameter.Value != null && outParameter.Value.ToString() == "true")
                {
                    // CO接口
                    ISwitchService co = new SwitchServiceClient();
                    // The service receives the user token and the work table name. A non-empty
                    // reply is treated as one error for the whole batch.
                    string retMsg = co.GetWaybillCodeByCO(_objParam.User_Token, tradeWlb);

                    // The same command and connection are reused for the plain SQL batches that
                    // follow.
                    objCommand.CommandType = CommandType.Text;
                    if (retMsg.Length > 0)
                    {
                        // Writes the service message into EB_ErrLog for the work rows that join
                        // eb_trade on cshiplot. Single quotes are doubled so the text stays inside
                        // its N'...' literal.
                        objCommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'"
                            + retMsg.Replace("'", "''")
                            + "',N'取电子面单号',getdate() from "
                            + tradeWlb
                            + " a inner join eb_trade b on a.cshiplot = b.cshiplot ";
                        objCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        //授权—>取单成功后-->提交eb_trade表
                        objCommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,a.errmsg,N'取电子面单号',getdate() from "
                            + tradeWlb
                            + " a inner join eb_trade b on a.cshiplot = b.cshiplot  where isnull(a.errmsg,'') <> ''";
                        objCommand.ExecuteNonQuery();
                        //取不到单号要删除最默认一条的记录
                        objCommand.CommandText = "delete  from " + tradeWlb + " where isnull(cexpresscode,'')=''  ;";
                        // Removes existing EB_TradeWaybillFromCO rows with the same shiplot and
                        // code before re-inserting them, so a repeated run does not duplicate main
                        // waybill rows.
                        objCommand.CommandText += "delete  EB_TradeWaybillFromCO  from EB_TradeWaybillFromCO a "
                            + " inner join " + tradeWlb + " w  "
                            + " on a.cshiplot = w.cshiplot and w.cexpresscode = a.cexpresscode "
                            + " and w.bmain =1 ;";

                        // Only main rows (bmain = 1) are recorded, marked used, and linked to the
                        // trade's autoid, code and tid.
                        objCommand.CommandText += " insert into EB_TradeWaybillFromCO"
                            + "(itradeid,cshiplot,ctradecode,cexpresscoid,sforderid,cexpresscode,bused,tid"
                            + ",ddate,isn,origincode,destcode,dcodpayment) "
                            + "select t.autoid,w.cshiplot,t.ctradecode,w.cexpresscoid,w.sforderid,w.cexpresscode,1 as bused,t.tid"
                            + ",w.ddate,w.isn,w.origincode,w.destcode,w.dcodpayment from "
                            + tradeWlb
                            + " w inner join eb_trade t on t.cshiplot = w.cshiplot  "
                            + " and w.bmain =1 ";

                        objCommand.ExecuteNonQuery();

                        // countF is taken after codeless rows were deleted but before the next
                        // batch removes rows that are already listed, so it counts every row that
                        // got a code.
                        object objCountTmp1 = SqlDB.ExecuteScalar(objConn, "select count(*) as count from " + tradeWlb);
                        if (objCountTmp1 != null || objCountTmp1.ToString() != "")
                        {
                            countF = int.Parse(objCountTmp1.ToString());
                        }


                        // Order matters in this batch. It first sets eb_trade.cexpresscode and the
                        // trade's existing main EB_Expresslist entry, then deletes that trade's
                        // non-main entries. It then removes from the work table any main row whose
                        // code now matches an existing main entry, so the final insert adds only
                        // the other rows. Without that delete, the main code would be listed
                        // twice.
                        objCommand.CommandText = "update eb_trade set cexpresscode = w.cexpresscode"
                            + "   from eb_trade t inner join " + tradeWlb + " w on t.cshiplot = w.cshiplot and w.bmain =1; "
                        + "update EB_Expresslist set cexpresscode = tmpt.cexpresscode"
                            + "   from EB_Expresslist t inner join (select trade.autoid,tw.cexpresscode,tw.bmain from "
                            + tradeWlb
                            + " tw inner join eb_trade trade on trade.cshiplot = tw.cshiplot ) tmpt on t.parentid = tmpt.autoID and tmpt.bmain = t.ismain where  tmpt.bmain =1  ;"
                            + "delete EB_Expresslist where parentid in ( select t.autoid"
                            + " from  eb_trade t inner join " + tradeWlb + " w on t.cshiplot = w.cshiplot) and ismain<>1 ; "
                            + "delete " + tradeWlb + " from " + tradeWlb + " w inner join (select count(*) as count,parentid,cexpresscode from  eb_expresslist "
                            + " where ismain =1   group by parentid,cexpresscode) as a  on isnull(a.parentid,'') = w.autoid  and w.cexpresscode = a.cexpresscode "
                            + " and w.bmain =1 and a.count>0 ; "
                            + "insert into EB_Expresslist(parentid,cexpresscode,tid,ismain) select t.autoid,w.cexpresscode,t.tid,w.bmain "
                            + " from eb_trade t inner join " + tradeWlb + " w on t.cshiplot = w.cshiplot ";

                        objCommand.ExecuteNonQuery();
                    }
                }
                // Both branches report the same counts and point TempTableName at the work table.
                // Only this branch drops the table; the batch-print branch leaves it for the
                // caller. Example: count 10, countS 3 and countF 5 give UploadCount 8 and
                // UploadFCount 2. A sum above count is clamped to 0 failures.
                if (_objParam.bOnlyBatchPrint == false)
                {
                    _objParam.UploadCount = countF + countS;
                    _objParam.UploadFCount = count - (countF + countS) < 0 ? 0 : count - (countF + countS);
                    _objParam.TempTableName = tradeWlb;
                    EBPubClass.DropTable(tradeWlb, null, objConn);
                }
                else
                {
                    _objParam.UploadCount = countF + countS;
                    _objParam.UploadFCount = count - (countF + countS) < 0 ? 0 : count - (countF + countS);
                    _objParam.TempTableName = tradeWlb;
                }
            }
            catch (Exception ex)
            {
                // Errors are returned rather than thrown. The work table is dropped only if its
                // name was already obtained.
                if (tradeWlb.Length > 0)
                    EBPubClass.DropTable(tradeWlb, null, objConn);
                objConn.Dispose();
                return ex.Message;
            }
            objConn.Close();
            objConn.Dispose();
            return "";
        }
    }

    /// <summary>
    /// 取菜鸟运单详情地址businessprocess
    /// </summary>
    public class TradeGetWayBillMarkBP
    {
        private ObjParam _objParam;
        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
            }
        }
        /// <summary>
        /// An empty AutoIDList returns "" without opening a connection. Any exception is returned
        /// as its message.
        /// </summary>
        public string Do()
        {
            if (_objParam.AutoIDList.Count == 0) return "";
            string tradeWlb = "";
            SqlConnection objConn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            objConn.Open();
            try
            {
                tradeWlb = EBPubClass.CreateRanTableName("mark", _objParam.LoginInfo);
                // SELECT INTO creates the table with one row per matching dispatchlist dlid and
                // null mark and errmsg columns. Ids with no dispatchlist row simply do not appear.
                SqlDB.ExecuteNonQuery(objConn, "select dlid,cast(null as nvarchar(30)) as mark,cast(null as nvarchar(1000)) as errmsg into " + tradeWlb 
                    + " from dispatchlist with(nolock) where dlid in ("+ BuildIdList(_objParam.AutoIDList) + ")");

                ISwitchService switchService = new SwitchServiceClient();
                // The service gets the token and the table name; an empty reply is taken as
                // success.
                string retMsg = switchService.GetWayBillMark(_objParam.User_Token, tradeWlb);
                
                if (retMsg.Length == 0)
                {
                    // Only non-blank marks are copied. They are matched on eb_trade.cshipid, with
                    // a null cshipid compared as 0.
                    SqlDB.ExecuteNonQuery(objConn, "update eb_trade set cPrintMark = tmp.mark from eb_trade t inner join " + tradeWlb + " tmp on tmp.dlid = isnull(t.cshipid,0) and isnull(tmp.mark,'') <> ''");
                }
                // The table is dropped whether or not the update ran. A non-empty service reply
                // skips the update, yet the method still returns "".
                EBPubClass.DropTable(tradeWlb, null, objConn);
            }
            catch (Exception ex)
            {
                if (tradeWlb.Length > 0)
                    EBPubClass.DropTable(tradeWlb, null, objConn);
                objConn.Dispose();
                return ex.Message;
            }
            objConn.Close();
            objConn.Dispose();
            return "";
        }

        /// <summary>
        /// Converts each id to Int64 with the invariant culture and joins the results with commas;
        /// for example, 12 and "34" give "12,34". An id that cannot be converted throws, and Do
        /// returns that message.
        /// </summary>
        private static string BuildIdList(System.Collections.IEnumerable ids)
        {
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
            foreach (object id in ids)
                values.Add(Convert.ToInt64(id, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
            return string.Join(",", values.ToArray());
        }
    }

    /// <summary>
    /// 打印菜鸟电子运单根据 网络订单信息 取菜鸟面单号 businessprocess
    /// 按已打印的菜鸟面单号进行批打处理 
    /// </summary>
    public class TradeGetWlbWaybillCodeBP
    {
        private ObjParam _objParam;
        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
            }
        }
        /// <summary>
        /// Same flow and count reporting as TradeGetWaybillByCOBP. It also requires an authorised
        /// waybill shop and a standard carrier code, and it stores results in EB_TradeWaybillRef
        /// together with the address and branch columns.
        /// </summary>
        public string Do()
        {
            if (_objParam.TempTableName.Length == 0) return "";
            string tradeWlb = "";
            SqlConnection objConn = new SqlConnection(this.ObjParam.LoginInfo.ConnectionStringForNet);
            objConn.Open();
            try
            {
                int count = 0, countF = 0;
                _objParam.UploadCount = 0;
                _objParam.UploadFCount = 0;
                object objCount = SqlDB.ExecuteScalar(objConn, "select count(*) as count from " + _objParam.TempTableName);
                if (objCount != null || objCount.ToString() != "")
                {
                    count = int.Parse(objCount.ToString());
                }
                _objParam.UploadFCount = count;

                string ecCode = "";
                // Takes the oid of one shop flagged bwlbshop whose switch setting has iauthstatus
                // = 1. With several such shops, the query has no ORDER BY, so it does not fix
                // which one is used.
                object objEcCodeCount = SqlDB.ExecuteScalar(objConn, "select top 1 s.oid from eb_shop s inner join eb_switch_shopsetting p on s.oid = p.ishopid and p.iauthstatus = 1 where s.bwlbshop = 1");
                if (objEcCodeCount == null || objEcCodeCount.ToString() == "")
                {
                    objConn.Dispose();
                    // This return comes before the work table exists, so there is nothing to drop.
                    // The counts stay at 0 uploaded and count failed.
                    return "系统未设置开通云栈电子面单的店铺，或开通云栈电子面单的店铺未授权";
                }
                ecCode = objEcCodeCount.ToString();

                tradeWlb = EBPubClass.CreateRanTableName("wlb", _objParam.LoginInfo);

                SqlCommand objCommand = new SqlCommand();
                objCommand.Connection = objConn;
                if (objCommand.Connection.State == ConnectionState.Closed)
                    objCommand.Connection.Open();
                objCommand.CommandTimeout = 0;
                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.CommandText = "EB_PROC_GetWlbTable4New";
                SqlParameter inParameter = SqlDB.BuildInParameter("tradeTemp", SqlDbType.NVarChar, 100, _objParam.TempTableName);
                SqlParameter inParameter1 = SqlDB.BuildInParameter("tradeWlb", SqlDbType.NVarChar, 100, tradeWlb);
                SqlParameter inParameter2 = SqlDB.BuildInParameter("bOnlyBatchPrint", SqlDbType.NVarChar, 100, _objParam.bOnlyBatchPrint);
                SqlParameter outParameter = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                objCommand.Parameters.Add(outParameter);
                objCommand.Parameters.Add(inParameter);
                objCommand.Parameters.Add(inParameter1);
                objCommand.Parameters.Add(inParameter2);

                objCommand.ExecuteNonQuery();

                int countS = 0;
                object objCountTmp = SqlDB.ExecuteScalar(objConn, "select count(*) as count from " + tradeWlb);
                if (objCountTmp != null || objCountTmp.ToString() != "")
                {
                    countS = count - int.Parse(objCountTmp.ToString());
                }
                _objParam.UploadCount = countS;
                _objParam.UploadFCount = count - countS;

                if (outParameter.Value != null && outParameter.Value.ToString() == "true")
                {
                    objCommand.CommandType = CommandType.Text;

                    // 查询物流公司对应标准官方物流公司代码
                    objCommand.CommandText = "select top 1 c.cCompany_Code from "
                            + tradeWlb + " a "
                            + "inner join EB_ExpressCo b on a.cexpresscoid = b.oid "
                            + "inner join EB_WlbSPCode c on b.cCompanyCode = c.cCompanyCode";
                    object objectCompanyCode = objCommand.ExecuteScalar();
                    // With no code found, the error is logged only for trades in shipped or
                    // shipconfirm status. The work table is dropped and "" is returned, while the
                    // counts keep their provisional values and TempTableName is unchanged.
                    if (objectCompanyCode == null)
                    {
                        objCommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,"
                                + "N'所选物流公司对应标准物流公司代码不存在，请核对！"
                                + "',N'取电子面单号',getdate() from "
                                + tradeWlb
                                + " a inner join eb_trade b on a.cshiplot = b.cshiplot and b.sysstatus in (N'shipped',N'shipconfirm')";
                        objCommand.ExecuteNonQuery();
                        EBPubClass.DropTable(tradeWlb, null, objConn);
                        objConn.Dispose();
                        return "";
                    }
                    string companyCode = objectCompanyCode.ToString();


                    #region CO体系改造菜鸟取单
                    // CO接口
                    ISwitchService co = new SwitchServiceClient();
                    // The service receives the token, the shop oid, the carrier code and the work
                    // table name. As before, a non-empty reply counts as a batch-wide error.
                    string retMsg = co.GetCaiNiaoWlbWaybillCode(_objParam.User_Token, ecCode, companyCode, tradeWlb);
                    #endregion

                    if (retMsg.Length > 0)
                    {
                        objCommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,N'"
                             + retMsg.Replace("'", "''")
                            + "',N'取电子面单号',getdate() from "
                            + tradeWlb
                            + " a inner join eb_trade b on a.cshiplot = b.cshiplot ";
                        objCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        //授权—>取订单成功后-->提交eb_trade表
                        objCommand.CommandText = "insert into EB_ErrLog (tid, cErrLog, cAction, time) select b.tid,a.errmsg,N'取电子面单号',getdate() from "
                             + tradeWlb
                            + " a inner join eb_trade b on a.cshiplot = b.cshiplot  where isnull(a.errmsg,'') <> ''";
                        objCommand.ExecuteNonQuery();
                        //取不到单号要删除最默认一条的记录
                        objCommand.CommandText = "delete  from " + tradeWlb + " where isnull(cexpresscode,'')=''  ;";
                        // Clears existing EB_TradeWaybillRef main rows with the same shiplot and
                        // code, so the insert below does not duplicate them.
                        objCommand.CommandText += "delete  EB_TradeWaybillRef  from EB_TradeWaybillRef a "
                            + " inner join " + tradeWlb + " w  "
                            + " on a.cshiplot = w.cshiplot and  w.cexpresscode = a.cexpresscode "
                            + " and w.bmain =1 ;";

                        // Besides the code, it stores the short address and the package centre and
                        // branch fields the work table carries.
                        objCommand.CommandText += "insert into EB_TradeWaybillRef"
                            + "(itradeid,cshiplot,ctradecode,cexpresscoid,tidforwlb,cexpresscode,bused,tid"
                            + ",short_address,package_center_code,package_center_name,shipping_branch_code,shipping_branch_name"
                            + ",consignee_branch_code,consignee_branch_name) "
                            + "select t.autoid,w.cshiplot,t.ctradecode,w.cexpresscoid,w.tidforwlb,w.cexpresscode,1 as bused,t.tid"
                            + ",w.short_address,w.package_center_code,w.package_center_name,w.shipping_branch_code,w.shipping_branch_name"
                            + ",w.consignee_branch_code,w.consignee_branch_name from "
                            + tradeWlb
                            + " w inner join eb_trade t on t.cshiplot = w.cshiplot  "
                            + " and w.bmain =1";

                        objCommand.ExecuteNonQuery();

                        object objCountTmp1 = SqlDB.ExecuteScalar(objConn, "select count(*) as count from " + tradeWlb);
                        if (objCountTmp1 != null || objCountTmp1.ToString() != "")
                        {
                            countF = int.Parse(objCountTmp1.ToString());
                        }

                        // Same ordered batch as in TradeGetWaybillByCOBP. It updates the trade and
                        // its main list entry, drops non-main entries, removes already-listed main
                        // rows from the work table, and then inserts the rest.
                        objCommand.CommandText = "update eb_trade set cexpresscode = w.cexpresscode"
                            + " from eb_trade t inner join " + tradeWlb + " w"
                            + " on t.cshiplot = w.cshiplot  and w.bmain =1 ; "
                            + " update EB_Expresslist set cexpresscode = tmpt.cexpresscode"
                            + " from EB_Expresslist t inner join (select trade.autoid,tw.cexpresscode,tw.bmain from "
                            + tradeWlb
                            + " tw inner join eb_trade trade on trade.cshiplot = tw.cshiplot "
                            + ") tmpt on t.parentid = tmpt.autoID and tmpt.bmain = t.ismain where  tmpt.bmain =1  ;"
                            + "delete EB_Expresslist where parentid in ( select t.autoid"
                            + " from  eb_trade t inner join " + tradeWlb + " w on t.cshiplot = w.cshiplot "
                            + ") and ismain<>1  ; "
                            + "delete " + tradeWlb + " from " + tradeWlb + " w inner join (select count(*) as count,parentid,cexpresscode from  eb_expresslist "
                            + " where ismain =1   group by parentid,cexpresscode) as  a  on isnull(a.parentid,'') = w.autoid"
                            + " and w.cexpresscode = a.cexpresscode "
                            + " and  w.bmain =1 and a.count>0 ;"
                            + "insert into EB_Expresslist(parentid,cexpresscode,tid,ismain) select t.autoid,w.cexpresscode,t.tid,w.bmain "
                            + " from eb_trade t inner join " + tradeWlb + " w "
                            + " on t.cshiplot = w.cshiplot  ";

                        objCommand.ExecuteNonQuery();
                    }
                }
                // As before, only the non-batch-print path drops the work table. In both paths
                // TempTableName is set to the work table name.
                if (_objParam.bOnlyBatchPrint == false)
                {
                    _objParam.UploadCount = countF + countS;
                    _objParam.UploadFCount = count - (countF + countS) < 0 ? 0 : count - (countF + countS);
                    _objParam.TempTableName = tradeWlb;
                    EBPubClass.DropTable(tradeWlb, null, objConn);
                }
                else
                {
                    _objParam.UploadCount = countF + countS;
                    _objParam.UploadFCount = count - (countF + countS) < 0 ? 0 : count - (countF + countS);
                    _objParam.TempTableName = tradeWlb;
                }
            }
            catch (Exception ex)
            {
                // Drops the work table only if its name was obtained, disposes the connection and
                // returns the message in place of throwing.
                if (tradeWlb.Length > 0)
                    EBPubClass.DropTable(tradeWlb, null, objConn);
                objConn.Dispose();
                return ex.Message;
            }
            objConn.Close();
            objConn.Dispose();
            return "";
        }
    }

    
}
