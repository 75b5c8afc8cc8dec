/*
 * Reads EB settings from AccInformation, runs pre-approval checks on e-commerce trades, and builds
 * trade, refund and item codes. ApproveCheck loads the given trade IDs into a temporary table and
 * runs seven check queries against it. Each failing trade gets an approval log and an "information
 * incomplete" flag. Any trade sharing a ship lot with a failed one is also dropped, and the rest
 * are returned. The code generators share one pattern: initialise the UF bill component for a
 * voucher type, load its format XML, fill the seed attribute of each prefix node it recognises,
 * then call GetNumber. GetItemCode instead keeps its own running number per inventory code in
 * EB_ItemCodeNum and probes EB_Item through the recursive GetNewNum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

using SelsaRo.U8.Framework.LoginContext;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        #region 账套信息

        /// <summary>
        /// Reads the cValue of the EB-system AccInformation row named accName and turns it into a
        /// bool with ToBool. The given connection is used when there is one; otherwise the
        /// parameterless ExecuteScalar overload runs.
        /// </summary>
        public static bool GetAccInfo(string accName, SqlConnection sqlconn = null)
        {
            object result;
            // A null name becomes an empty string, and single quotes are doubled so the name stays
            // inside the N'...' literal.
            string strSql = "select cValue from AccInformation where cSysID = N'EB' and cName = N'" + (accName ?? "").Replace("'", "''") + "'";
            if (sqlconn != null) result = SqlDB.ExecuteScalar(sqlconn, strSql);
            else result = SqlDB.ExecuteScalar(strSql);

            return ToBool(result);
        }

        /// <summary>
        /// Same lookup as GetAccInfo, but returns the raw text value and can run inside a caller's
        /// transaction.
        /// </summary>
        public static string GetAccInfoStr(string accName, SqlTransaction sqlTrans = null, SqlConnection sqlConn = null)
        {
            object result;
            string strSql = "select cValue from AccInformation where cSysID = N'EB' and cName = N'" + (accName ?? "").Replace("'", "''") + "'";
            // sqlConn is consulted only when a transaction is passed. With a transaction but no
            // sqlConn, the transaction's own Connection is used, so the query runs on the
            // connection that owns the transaction.
            if (sqlTrans == null) result = SqlDB.ExecuteScalar(strSql);
            else
            {
                if (sqlConn != null) result = SqlDB.ExecuteScalar(sqlTrans, sqlConn, strSql);
                else result = SqlDB.ExecuteScalar(sqlTrans, sqlTrans.Connection, strSql);
            }
            // A missing row yields an empty string, so callers cannot tell an absent setting from
            // one stored as empty text.
            if (result == null)
            {
                return "";
            }
            else
            {
                return result.ToString();
            }
        }

        #endregion

        #region 交易财务审核检查
        /// <summary>
        /// Returns the IDs from autoIDList that pass every check. As a side effect it writes
        /// cApproveLog and cApproveFlag on each trade that fails. Each check query joins on the
        /// temp table of IDs, so only the trades passed in are examined, except the ship-lot query,
        /// which reaches every trade sharing a lot. All work runs on sqlconn. objParam is not read
        /// in this method.
        /// </summary>
        public static List<string> ApproveCheck(SqlConnection sqlconn, List<string> autoIDList, ObjParam objParam)
        {
            // With a null or empty list no temp tables are created and nothing is updated.
            if (autoIDList == null || autoIDList.Count <= 0)
                return new List<string>();

            // One list per check, holding the trade IDs that check found. They are merged after
            // all seven checks have run.
            List<string> errtid = new List<string>();
            List<string> errDT2 = new List<string>();
            List<string> errFreeItem = new List<string>();
            List<string> errShapeMode = new List<string>();
            List<string> errCX = new List<string>();
            List<string> errBillType = new List<string>();
            List<string> errOrderCode = new List<string>();
            // The returned table name is spliced into every check query and joined on its autoid
            // column. It is dropped at the very end, so it must stay alive through all seven
            // checks and the ship-lot query.
            string table = CreateTempBulkTablebyIdList(autoIDList, "auditcheck_IDs", sqlconn);

            // Check 1 finds trades with any order line whose cItemID is null or 0, meaning the
            // line was never matched to an item record.
            string strSqlCheck1 = " select  distinct parentID from EB_Order inner join " + table + " tmp on tmp.autoid=eb_order.parentid" +
                                  " where isnull(cItemID,0) = 0 ; ";
            //是折扣，非折扣非应税劳务仓库数量不为空，3都是信息不完整
            string strSqlCheck2 = "select  distinct parentID from EB_Order o inner join EB_Item i on o.cItemID = i.OID" +
                                  "   inner join Inventory t on i.cInvCode = t.cInvCode  inner join eb_trade t1 on o.parentid = t1.autoid" +
                                  "  inner join eb_shop p on p.oid = t1.cshopid and p.cebplatform <> 'udh'" +
                                  " inner join " + table + " tmp on tmp.autoid=o.parentid" +
                                  "  where t.bInvType = 0 and t.bService = 0" +
                                  "  and  (isnull(o.cWhCode,'') = ''  or  o.num = 0) and isnull(o.cRefundState,0) in(0,1,2)" +    //是折扣，非折扣非应税劳务仓库数量不为空，3都是信息不完整
                                  "  and isnull(bprepaid,0) = 0 ;";

            //字段浏览格式录入不完整 检查之前先检查商品档案，生成后再检查不完整的自由项
            string strSqlCheck3 = "select  distinct parentID from EB_Order o inner join EB_Item i on o.cItemID = i.OID" +
                                  " inner join Inventory t on i.cInvCode = t.cInvCode " +
                                  " inner join " + table + " tmp on tmp.autoid=o.parentid" +
                                  " where ((t.bFree1 = 1 and ISNULL(o.cFree1,N'') = N'') or (t.bFree9 = 1 and ISNULL(o.cFree9,N'') = N'') or (t.bFree10 = 1 and ISNULL(o.cFree10,N'') = N'') or (t.bFree2 = 1 and ISNULL(o.cFree2,N'') = N'') or (t.bFree3 = 1 and ISNULL(o.cFree3,N'') = N'') or (t.bFree4 = 1 and ISNULL(o.cFree4,N'') = N'') or (t.bFree5 = 1 and ISNULL(o.cFree5,N'') = N'') or (t.bFree6 = 1 and ISNULL(o.cFree6,N'') = N'') or (t.bFree7 = 1 and ISNULL(o.cFree7,N'') = N'') or (t.bFree8 = 1 and ISNULL(o.cFree8,N'') = N''));";

            //企业配送（发货）检查
            string strSqlCheck4 = "select  distinct t.autoID from EB_Trade t inner join eb_shop p on p.oid = t.cshopid " +
                                  " where p.cebplatform <> 'udh' and t.cshipmode = N'EnterpriseDeliver' and isnull(bprepaid,0) = 0 and isnull(t.isPickSelf,0) = 0 and isnull(t.cexpresscoid,0) = 0" +
                                  " and t.autoid in (select distinct parentid from EB_Order o inner join EB_Item i on o.cItemID = i.OID inner join " + table + " tmp on tmp.autoid=o.parentid where i.bVirtual = 0 and isnull(o.cRefundState,0) in(0,1,2));";

            //缺失发货客户等不能生成专票的情况
            //这里的客户判断 只需要判断客户的代码即可
            string strSqlCheck5 = "select  distinct t.autoID " +
                                  " from EB_Trade t inner join " + table + " tmp on tmp.autoid=t.autoid  left join customer c on c.ccuscode=t.ccuscode " +
                                  " where (isnull(c.cCusCode,'') = '' or isnull(t.cDepCode,'')='' or isnull(t.cSTCode,'')=''or isnull(t.csscode,'')='');";

            //检查订单中是否有套件商品没有拆解
            string strSqlCheck6 = @" select  distinct parentID from EB_Order o 
                                     inner join EB_Item i on o.cItemID = i.OID 
                                     inner join Inventory t on i.cInvCode = t.cInvCode  and t.bPTOModel =1
                                     inner join " + table + @" tmp on tmp.autoid=o.parentid; ";

            //检查订单号是否存在
            string strSqlCheck7 = @"select  distinct t.autoid from eb_trade t inner join " + table + @" tmp on tmp.autoid=t.autoid
                                     and isnull(t.ctradecode,'')=''";

            // The DataSet created on the line above is replaced straight away. Each later check
            // reuses ds, disposing the previous result before running the next query.
            DataSet ds = new DataSet();
            ds = SqlDB.ExecuteDataSet(sqlconn, strSqlCheck1);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                // Check 1 and its sibling checks that select parentID read that column. Checks 4,
                // 5 and 7 select the trade's autoID instead, so the column name read differs by
                // check.
                errtid = AsEnumerable(ds.Tables[0]).Select(p => p["parentID"].ToString()).ToList();
                if (errtid.Count > 0)
                {
                    // The failing IDs go into their own temp table so the UPDATE can use an IN
                    // subquery, and that table is dropped right after.
                    string table1 = CreateTempBulkTablebyIdList(errtid, "auditcheck_errList1", sqlconn);
                    // cApproveLog is overwritten, not appended. A trade that fails several checks
                    // keeps only the message of the last failing check in the order 1 to 7. For
                    // example, a trade failing checks 2 and 5 ends up with check 5's
                    // customer/department message.
                    string strSqlerr1 = "update EB_Trade Set cApproveLog = N'存在未匹配到商品档案的商品明细,请自动匹配',cApproveFlag = N'信息不完整' where autoID in (select autoid from " + table1 + ")";
                    SqlDB.ExecuteNonQuery(sqlconn, strSqlerr1);
                    DropTable(table1, null, sqlconn);
                }
            }
            ds.Dispose();
            ds = SqlDB.ExecuteDataSet(sqlconn, strSqlCheck2);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                errDT2 = AsEnumerable(ds.Tables[0]).Select(p => p["parentID"].ToString()).ToList();
                if (errDT2.Count > 0)
                {
                    string table2 = CreateTempBulkTablebyIdList(errDT2, "auditcheck_errList2", sqlconn);
                    string strSqlerr2 = "update EB_Trade Set cApproveLog = N'非折扣非应税劳务的商品发货仓库不能为空且数量必须大于0,请自动匹配',cApproveFlag = N'信息不完整' where autoID in (select autoid from " + table2 + ")";
                    SqlDB.ExecuteNonQuery(sqlconn, strSqlerr2);
                    DropTable(table2, null, sqlconn);
                }
            }
            ds.Dispose();

            ds = SqlDB.ExecuteDataSet(sqlconn, strSqlCheck3);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                errFreeItem = AsEnumerable(ds.Tables[0]).Select(p => p["parentID"].ToString()).ToList();
                if (errFreeItem.Count > 0)
                {
                    string table3 = CreateTempBulkTablebyIdList(errFreeItem, "auditcheck_errList3", sqlconn);
                    string strSqlerr3 = "update EB_Trade Set cApproveLog =N'存在自由项录入不完全的商品行,请自动匹配 ',cApproveFlag = N'信息不完整' where autoID in (select autoid from " + table3 + ")";
                    SqlDB.ExecuteNonQuery(sqlconn, strSqlerr3);
                    DropTable(table3, null, sqlconn);
                }
            }
            ds.Dispose();

            // Check 4 flags non-UDH, non-prepaid trades shipped by EnterpriseDeliver that are not
            // self-pickup and have no express company. This applies only when they contain at
            // least one non-virtual line whose refund state is 0, 1 or 2.
            ds = SqlDB.ExecuteDataSet(sqlconn, strSqlCheck4);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                errShapeMode = AsEnumerable(ds.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                if (errShapeMode.Count > 0)
                {
                    string table4 = CreateTempBulkTablebyIdList(errShapeMode, "auditcheck_errList4", sqlconn);
                    string strSqlerr4 = "update EB_Trade Set cApproveLog =N'企业发货且非虚拟商品的订单快递公司不能为空,请自动匹配 ',cApproveFlag = N'信息不完整' where autoID in (select autoid from " + table4 + ")";
                    SqlDB.ExecuteNonQuery(sqlconn, strSqlerr4);
                    DropTable(table4, null, sqlconn);
                }
            }
            ds.Dispose();

            // Check 5 left-joins customer, so a trade whose cCusCode matches no customer row is
            // flagged the same way as one with an empty code. An empty department, sales type or
            // settlement code also flags the trade.
            ds = SqlDB.ExecuteDataSet(sqlconn, strSqlCheck5);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                errCX = AsEnumerable(ds.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                if (errCX.Count > 0)
                {
                    string table5 = CreateTempBulkTablebyIdList(errCX, "auditcheck_errList5", sqlconn);
                    string strSqlerr5 = "update EB_Trade Set cApproveLog =N'客户、部门、销售类型和结算方式不能为空,请自动匹配 ',cApproveFlag = N'信息不完整' where autoID in (select autoid from " + table5 + ")";
                    SqlDB.ExecuteNonQuery(sqlconn, strSqlerr5);
                    DropTable(table5, null, sqlconn);
                }
            }
            ds.Dispose();

            // Check 6 flags a trade if any line's inventory has bPTOModel = 1, regardless of that
            // line's quantity or refund state.
            ds = SqlDB.ExecuteDataSet(sqlconn, strSqlCheck6);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                errBillType = AsEnumerable(ds.Tables[0]).Select(p => p["parentID"].ToString()).ToList();
                if (errBillType.Count > 0)
                {
                    string table5 = CreateTempBulkTablebyIdList(errBillType, "auditcheck_errList6", sqlconn);
                    string strSqlerr5 = "update EB_Trade Set cApproveLog =N'订单中存在套件销售商品未拆解,请检查',cApproveFlag = N'信息不完整' where autoID in (select autoid from " + table5 + ")";
                    SqlDB.ExecuteNonQuery(sqlconn, strSqlerr5);
                    DropTable(table5, null, sqlconn);
                }
            }
            ds.Dispose();

            // Check 7 flags trades whose ctradecode is null or empty.
            ds = SqlDB.ExecuteDataSet(sqlconn, strSqlCheck7);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                errOrderCode = AsEnumerable(ds.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
                if (errOrderCode.Count > 0)
                {
                    string table6 = CreateTempBulkTablebyIdList(errOrderCode, "auditcheck_errList7", sqlconn);
                    string strSqlerr6 = "update EB_Trade Set cApproveLog =N'电商订单号不能为空,请自动匹配',cApproveFlag = N'信息不完整' where autoID in (select autoid from " + table6 + ")";
                    SqlDB.ExecuteNonQuery(sqlconn, strSqlerr6);
                    DropTable(table6, null, sqlconn);
                }
            }


            //合并所有的不符合审核的AutoID
            errtid.AddRange(errDT2);
            // The merged list can hold the same ID several times when a trade failed more than one
            // check.
            errtid.AddRange(errFreeItem);
            errtid.AddRange(errShapeMode);
            errtid.AddRange(errCX);
            errtid.AddRange(errBillType);
            errtid.AddRange(errOrderCode);

            // Except is a set difference that also removes duplicates in autoIDList. ToList runs
            // it immediately, so later changes to errtid do not affect aa.
            var rest = autoIDList.Except<string>(errtid);
            List<string> aa = rest.ToList<string>();
            // Distinct keeps each failed ID once in the table that drives the ship-lot query.
            string errTable = CreateTempBulkTablebyIdList(errtid.Distinct().ToList(), "auditcheck_errList", sqlconn);

            //发货批次号的检查
            string selStr = @" select autoid from eb_trade where cshiplot in(select cshiplot from eb_trade t 
                               inner join " + errTable + @" tmp on tmp.autoid=t.autoid and isnull(cshiplot,'')<>'')";

            ds.Dispose();
            // Selects every trade, from any batch, whose non-empty cshiplot equals the lot of a
            // failed trade. The failed trades themselves are in this result too.
            ds = SqlDB.ExecuteDataSet(sqlconn, selStr);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
            {
                List<string> errList = AsEnumerable(ds.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
                string table6 = CreateTempBulkTablebyIdList(errList, "auditcheck_errListall", sqlconn);
                // Here the message is appended with +=, so the failed trades keep their earlier
                // check message plus this suffix. Trades outside the input list that share the lot
                // are updated as well.
                string strSqlerr6 = "update EB_Trade Set cApproveLog +=N'此发货批次号对应的订单有客审不成功的' where autoID in (select autoid from " + table6 + ")";
                SqlDB.ExecuteNonQuery(sqlconn, strSqlerr6);

                DropTable(table6, null, sqlconn);
                //继续把这些AutoID返回，目的是会释放这些订单
                rest = aa.Except<string>(errList);
                aa = rest.ToList<string>();
            }
            DropTable(errTable, null, sqlconn);
            ds.Dispose();

            // The ID temp table is dropped only after the ship-lot query, because errTable was
            // built from IDs found through it.
            DropTable(table, null, sqlconn);
            ds = null;
            return aa;
        }

        #endregion
        

        #region 获取商品档案代码，并存储

        /// <summary>
        /// 根据存货编码和需要的个数
        /// 得到List String类型的商品档案代码
        /// </summary>
        /// <param name="invCode">存货编码</param>
        /// <param name="count">个数</param>
        /// <returns></returns>
        public static List<string> GetItemCode(string invCode, int count)
        {
            // Builds count codes of the form invCode plus a four-digit number, starting after the
            // running number stored for invCode in EB_ItemCodeNum. Any number already used as a
            // cItemCode in EB_Item is skipped. After the loop the last number handed out is saved
            // back.
            List<string> itemCodeList = new List<string>();
            int num = 0;
            int newNum = 0;
            // The escaped code is used only inside SQL literals. The unescaped invCode is what
            // goes into the returned codes and into GetNewNum, which escapes it itself.
            string safeInvCode = (invCode ?? "").Replace("'", "''");
            string getNumStr = "select iRunningNum from EB_ItemCodeNum where cInvCode = N'" + safeInvCode + "'";
            object numObj = SqlDB.ExecuteScalar(getNumStr);
            // No row for this inventory code means numbering starts from 0, so the first candidate
            // is 0001.
            num = numObj == null ? 0 : (int)numObj;
            //从查到的数据开始+1，得到一个新的String，判定这个String是否存在，如果存在则循环再次+1，直到不存在为止

            for (int i = 1; i <= count; i++)
            {
                // Each call returns the first free number above num, and the next iteration
                // continues from there, so the numbers only ever increase. For example, with a
                // stored value of 7 and A010008 already in EB_Item, GetNewNum(7) skips 8 and
                // returns 9.
                newNum = GetNewNum(num, invCode);
                num = newNum;
                // PadLeft pads to at least four digits. 9 becomes "0009", while 12345 stays five
                // digits long.
                itemCodeList.Add(invCode + newNum.ToString().PadLeft(4, '0'));
            }

            string saveStr = "";
            // numObj decides between insert and update, so the existing row is updated and not
            // duplicated. Either statement runs outside any transaction on the default connection.
            if (numObj == null)
                saveStr = "insert into EB_ItemCodeNum (cInvCode,iRunningNum) values (N'" + safeInvCode + "'," + newNum + ")";
            else
                saveStr = "update EB_ItemCodeNum set iRunningNum = " + newNum + " where cInvCode = N'" + safeInvCode + "'";

            SqlDB.ExecuteNonQuery(saveStr);

            return itemCodeList;
        }

        #endregion

        #region 生成单据编号

        #region 订单编号

        /// <summary>
        /// Assigns a CTradeCode to each trade from the EB01 numbering rule. The bill component and
        /// the parsed format XML are created once and reused for every trade in the list.
        /// </summary>
        public static void GenerateVoucherCode(List<Trade> trades, string ebPlatform, string userID, string connStr)
        {
            if (trades == null)
            {
                throw new ArgumentNullException("trades");
            }
            string cVouchType = "EB01";

            //初始化单据编码器
            UFBillComponent.clsBillComponent billCom = new UFBillComponent.clsBillComponentClass();
            // cVouchType is passed by ref to InitBill. Its value after this call is not read
            // again.
            billCom.InitBill(connStr, ref cVouchType);
            //得到编码器所需的单据格式
            string billFormat = billCom.GetBillFormat();
            //获取单据配置的XML文档对象
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(billFormat);
            //获取前缀的节点
            XmlNodeList preFixNodeList = doc.SelectNodes("/单据编号/前缀");

            // The same prefix nodes are rewritten for each trade. A field key not matched in the
            // switch keeps the seed from the loaded format, and matched keys are overwritten every
            // time.
            foreach (Trade trade in trades)
            {
                //修改未指定的种子节点
                foreach (XmlNode node in preFixNodeList)
                {
                    // Every prefix node must carry a 源表字段名 attribute, and matched nodes must carry
                    // 种子. Otherwise the attribute lookup returns null and this line or the
                    // assignment below throws.
                    string cFieldKey = node.Attributes.GetNamedItem("源表字段名").Value;
                    switch (cFieldKey.ToLower())
                    {
                        case "cebplatform":
                            node.Attributes["种子"].Value = ebPlatform;
                            break;
                        case "cshopid":
                            node.Attributes["种子"].Value = trade.cShopID.ToString();
                            break;
                        case "tid":
                            node.Attributes["种子"].Value = trade.Tid;
                            break;
                        case "cmaker":
                            node.Attributes["种子"].Value = userID;
                            break;
                        case "ddate":
                            // A trade with no Created date seeds DateTime.MinValue, formatted with
                            // the current culture's ToString.
                            node.Attributes["种子"].Value = trade.Created.GetValueOrDefault().ToString();
                            break;
                        case "cpersoncode":
                            node.Attributes["种子"].Value = trade.CPersonCode;
                            break;
                    }
                }

                // The number is computed from the whole modified XML, so the seeds set above for
                // this trade decide its code.
                string billCode = billCom.GetNumber(doc.OuterXml, true);
                trade.CTradeCode = billCode;
            }
            preFixNodeList = null;
            doc = null;
        }

        /// <summary>
        /// Computes one EB01 code from values already in string form. It returns an UPDATE
        /// statement for EB_Trade instead of running it, so the caller decides when and on which
        /// connection it executes.
        /// </summary>
        public static string GenerateVoucherCode(string autoid, string shopID, string tid, string personCode, string created, string ebPlatform, string userID, string connStr)
        {
            string result = "";
            string cVouchType = "EB01";

            //初始化单据编码器
            UFBillComponent.clsBillComponent billCom = new UFBillComponent.clsBillComponentClass();
            billCom.InitBill(connStr, ref cVouchType);
            //得到编码器所需的单据格式
            string billFormat = billCom.GetBillFormat();
            //获取单据配置的XML文档对象
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(billFormat);
            //获取前缀的节点
            XmlNodeList preFixNodeList = doc.SelectNodes("/单据编号/前缀");

            //修改未指定的种子节点
            foreach (XmlNode node in preFixNodeList)
            {
                string cFieldKey = node.Attributes.GetNamedItem("源表字段名").Value;
                switch (cFieldKey.ToLower())
                {
                    case "cebplatform":
                        node.Attributes["种子"].Value = ebPlatform;
                        break;
                    case "cshopid":
                        node.Attributes["种子"].Value = shopID;
                        break;
                    case "tid":
                        node.Attributes["种子"].Value = tid;
                        break;
                    case "cmaker":
                        node.Attributes["种子"].Value = userID;
                        break;
                    case "ddate":
                        node.Attributes["种子"].Value = created;
                        break;
                    case "cpersoncode":
                        node.Attributes["种子"].Value = personCode;
                        break;
                }
            }

            string billCode = billCom.GetNumber(doc.OuterXml, true);
            // The code is quote-escaped, but autoid is spliced in bare, so callers must pass a
            // plain numeric ID.
            result = " update EB_Trade set cTradeCode = N'" + (billCode ?? "").Replace("'", "''") + "' where autoid = " + autoid;
            preFixNodeList = null;
            doc = null;
            return result;
        }

        #endregion

        #region 客退编号

        /// <summary>
        /// Refund counterpart of GenerateVoucherCode, using the EB30 numbering rule. It writes
        /// refundCode on each refund and throws ArgumentNullException for a null list.
        /// </summary>
        public static void GenerateRefundCode(List<Refund> refunds, string ebPlatform, string userID, string connStr)
        {
            if (refunds == null)
            {
                throw new ArgumentNullException("refunds");
            }
            string cVouchType = "EB30";

            //初始化单据编码器
            UFBillComponent.clsBillComponent billCom = new UFBillComponent.clsBillComponentClass();
            billCom.InitBill(connStr, ref cVouchType);
            //得到编码器所需的单据格式
            string billFormat = billCom.GetBillFormat();
            //获取单据配置的XML文档对象
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(billFormat);
            //获取前缀的节点
            XmlNodeList preFixNodeList = doc.SelectNodes("/单据编号/前缀");

            // Recognised keys here are platform, shop, operator and created date. Prefix nodes
            // keyed to any other field keep their configured seed.
            foreach (Refund refund in refunds)
            {
                //修改未指定的种子节点
                foreach (XmlNode node in preFixNodeList)
                {
                    string cFieldKey = node.Attributes.GetNamedItem("源表字段名").Value;
                    switch (cFieldKey.ToLower())
                    {
                        case "cebplatform":
                            node.Attributes["种子"].Value = ebPlatform;
                            break;
                        case "cshopid":
                            node.Attributes["种子"].Value = refund.cShopID.ToString();
                            break;
                        case "operatorer":
                            node.Attributes["种子"].Value = userID;
                            break;
                        case "created":
                            node.Attributes["种子"].Value = refund.created.ToString();
                            break;
                    }
                }

                string billCode = billCom.GetNumber(doc.OuterXml, true);
                refund.refundCode = billCode;
            }
            preFixNodeList = null;
            doc = null;
        }

        /// <summary>
        /// Produces one EB30 code from string inputs and returns it. Nothing is stored.
        /// </summary>
        public static string GenerateRefundCodeNew(string created, string cShopID, string ebPlatform, string userID, string connStr)
        {
            string cVouchType = "EB30";

            //初始化单据编码器
            UFBillComponent.clsBillComponent billCom = new UFBillComponent.clsBillComponentClass();
            billCom.InitBill(connStr, ref cVouchType);
            //得到编码器所需的单据格式
            string billFormat = billCom.GetBillFormat();
            //获取单据配置的XML文档对象
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(billFormat);
            //获取前缀的节点
            XmlNodeList preFixNodeList = doc.SelectNodes("/单据编号/前缀");

            //修改未指定的种子节点
            foreach (XmlNode node in preFixNodeList)
            {
                string cFieldKey = node.Attributes.GetNamedItem("源表字段名").Value;
                switch (cFieldKey.ToLower())
                {
                    case "cebplatform":
                        node.Attributes["种子"].Value = ebPlatform;
                        break;
                    case "cshopid":
                        node.Attributes["种子"].Value = cShopID;
                        break;
                    case "operatorer":
                        node.Attributes["种子"].Value = userID;
                        break;
                    case "created":
                        node.Attributes["种子"].Value = created;
                        break;
                    // Besides the keys GenerateRefundCode handles, date is seeded with the same
                    // created value and ccreator with the same userID. This lets either field name
                    // in the numbering rule pick up these values.
                    case "date":
                        node.Attributes["种子"].Value = created;
                        break;
                    case "ccreator":
                        node.Attributes["种子"].Value = userID;
                        break;
                }
            }

            string billCode = billCom.GetNumber(doc.OuterXml, true);
            preFixNodeList = null;
            doc = null;
            return billCode;
        }

        #endregion

        #region 商品档案编码

        /// <summary>
        /// Turns each free-item combination in strKeyList, from index 1 on, into invCode followed
        /// by the free-item aliases in cFree1 to cFree10 order. Index 0 is skipped, and with fewer
        /// than two entries the result is empty. On a value that has no alias, msg is set and the
        /// codes built so far are returned.
        /// </summary>
        public static List<string> GenerateItemCode(string invCode, List<string> strKeyList, ref string msg)
        {
            List<string> returnList = new List<string>();
            string strItemCode = invCode;
            //genCountID节点是代表组合生成的数量，跳过第一个节点从1开始
            for (int k = 1; k < strKeyList.Count; k++)
            {
                // Each combination starts again from the bare inventory code, so aliases never
                // carry over between entries.
                strItemCode = invCode;
                //这一段代码主要用来取自由项的值拼装成商品档案的格式
                List<string> str = Regex.Split(strKeyList[k], "┃┃", RegexOptions.IgnoreCase).ToList();

                // Maps a field name such as cFree2 to the alias found for its value. A field named
                // twice in one entry makes Add throw.
                Dictionary<string, string> str_Dic = new Dictionary<string, string>();
                if (str.Count > 0)
                {
                    foreach (string s1 in str)
                    {
                        // A pair is "fieldName┃value". Fragments with no separator are skipped and
                        // add nothing to the code.
                        List<string> str1 = Regex.Split(s1, "┃", RegexOptions.IgnoreCase).ToList();
                        if (str1.Count <= 1) continue;
                        ///这里取值时取数据库中用户定义档案的自由项代码列
                        string strSql = "select calias from UserDefine where cvalue = N'" + str1[1].Replace("'", "''") + "' and cid in (select cid from userdef where cclass = N'存货' and citem like '自由项%' )";
                        // Looks up the alias of the value among UserDefine entries whose
                        // definitions are inventory free items. Only the first matching row is
                        // used.
                        object objTemp = SqlDB.ExecuteScalar(strSql);
                        if (objTemp != null && objTemp.ToString() != "")
                            str_Dic.Add(str1[0], objTemp.ToString());
                        else
                        {
                            // Any empty or missing alias stops the whole run, including
                            // combinations that have not been processed yet.
                            msg = "存货编码[" + invCode + "]生成商品档案失败，开启的自由项档案中没有代码，请先维护代码后才可以生成商品档案。";
                            return returnList;
                        }
                    }
                }

                // The append order is fixed, not taken from the input. For example,
                // "cFree2┃Red┃┃cFree1┃L", where Red has alias R and L has alias 03, gives invCode
                // + "03" + "R".
                if (str_Dic.ContainsKey("cFree1")) strItemCode += str_Dic["cFree1"] == null ? "" : str_Dic["cFree1"];
                if (str_Dic.ContainsKey("cFree2")) strItemCode += str_Dic["cFree2"] == null ? "" : str_Dic["cFree2"];
                if (str_Dic.ContainsKey("cFree3")) strItemCode += str_Dic["cFree3"] == null ? "" : str_Dic["cFree3"];
                if (str_Dic.ContainsKey("cFree4")) strItemCode += str_Dic["cFree4"] == null ? "" : str_Dic["cFree4"];
                if (str_Dic.ContainsKey("cFree5")) strItemCode += str_Dic["cFree5"] == null ? "" : str_Dic["cFree5"];
                if (str_Dic.ContainsKey("cFree6")) strItemCode += str_Dic["cFree6"] == null ? "" : str_Dic["cFree6"];
                if (str_Dic.ContainsKey("cFree7")) strItemCode += str_Dic["cFree7"] == null ? "" : str_Dic["cFree7"];
                if (str_Dic.ContainsKey("cFree8")) strItemCode += str_Dic["cFree8"] == null ? "" : str_Dic["cFree8"];
                if (str_Dic.ContainsKey("cFree9")) strItemCode += str_Dic["cFree9"] == null ? "" : str_Dic["cFree9"];
                if (str_Dic.ContainsKey("cFree10")) strItemCode += str_Dic["cFree10"] == null ? "" : str_Dic["cFree10"];
                returnList.Add(strItemCode);
            }
            return returnList;
        }

        /// <summary>
        /// Gets an EBItem-rule code seeded only with the inventory code, then strips the serial
        /// part so just the prefix remains.
        /// </summary>
        public static string GenerateSingleItemCode(string invCode, string connStr)
        {
            string cVouchType = "EBItem";

            //初始化单据编码器
            UFBillComponent.clsBillComponent billCom = new UFBillComponent.clsBillComponentClass();
            billCom.InitBill(connStr, ref cVouchType);
            //得到编码器所需的单据格式
            string billFormat = billCom.GetBillFormat();
            //获取单据配置的XML文档对象
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(billFormat);
            //获取流水依据长度
            int numLength = 0;
            // The 流水依据长度 attribute on the root node gives how many trailing characters to strip. A
            // missing or non-numeric value makes this line throw.
            numLength = int.Parse(doc.SelectSingleNode("//单据编号").Attributes["流水依据长度"].Value);
            //获取前缀的节点
            XmlNodeList preFixNodeList = doc.SelectNodes("/单据编号/前缀");

            //修改未指定的种子节点
            foreach (XmlNode node in preFixNodeList)
            {
                string cFieldKey = node.Attributes.GetNamedItem("源表字段名").Value;
                switch (cFieldKey.ToLower())
                {
                    // Only the inventory code is seeded. Every free-item seed is blanked, so the
                    // result does not depend on any free-item values left in the format.
                    case "cinvcode":
                        node.Attributes["种子"].Value = invCode;
                        break;
                    case "cfree1":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree2":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree3":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree4":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree5":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree6":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree7":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree8":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree9":
                        node.Attributes["种子"].Value = "";
                        break;
                    case "cfree10":
                        node.Attributes["种子"].Value = "";
                        break;
                }
            }

            //获取编码器生成商品档案代码的参数字符
            string itemCode = billCom.GetNumber(doc.OuterXml, false);

            // For example, "A010001" with numLength 4 becomes "A01". A code shorter than numLength
            // makes Substring throw.
            itemCode = itemCode.Substring(0, itemCode.Length - numLength);

            return itemCode;
        }
        #endregion

        /// <summary>
        /// 根据是否被使用过用递归找到一个商品代码
        /// </summary>
        /// <param name="num"></param>
        /// <param name="invCode"></param>
        /// <returns></returns>
        private static int GetNewNum(int num, string invCode)
        {
            // Returns the smallest number above num whose padded code is not yet a cItemCode in
            // EB_Item. Each level of recursion runs one COUNT query.
            int returnNum = 0;
            // Recursion depth equals the number of consecutive codes already taken, so a long run
            // of used numbers means one query per used number.
            if ((int)SqlDB.ExecuteScalar("select count(OID) from EB_ITem where cItemCode = N'" + (invCode ?? "").Replace("'", "''") + (num + 1).ToString().PadLeft(4, '0') + "'") > 0)
                returnNum = GetNewNum(num + 1, invCode);
            else
                returnNum = num + 1;

            return returnNum;
        }
        #endregion

    }
}
