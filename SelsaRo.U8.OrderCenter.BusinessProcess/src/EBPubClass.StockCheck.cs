/*
 * Decides which trade IDs pass a stock-availability check before approval, either in C# (CheckQty)
 * or by handing the IDs to a stored procedure (CheckQtyByPROC). Both return at once when the list
 * is empty or when GetAccInfo reports bPassOrderAuditCheckAvaQty as set. CheckQty loads order
 * lines, already-claimed quantities and on-hand stock in one four-result batch. It then gives
 * stock to trades in creation order, drops any trade that cannot be covered, and writes a shortage
 * note back to EB_Trade. The on-hand formula comes from getQryQohSql, which reads SA account
 * options through getSAAccInfomation and ToBool, and every ID placed into SQL text first passes
 * through JoinIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using SelsaRo.U8.EB.BusinessDB;
using System.Data;
using System.Data.SqlClient;
using SelsaRo.U8.Framework.Login.UI;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        /// <summary>
        /// 检查库存
        /// </summary>
        /// <param name="autoIDList"></param>
        /// <returns></returns>
        public static List<string> CheckQty(List<string> autoIDList)
        {
            // Null or empty input is handed back as it came, and no query runs.
            if (autoIDList == null || autoIDList.Count <= 0)
            {
                return autoIDList;
            }
            else
            {
                //获取当前账套的参数
                if (GetAccInfo("bPassOrderAuditCheckAvaQty")) { return autoIDList; }

                // qohDic holds stock per key and shrinks as trades claim it. avaDic holds quantity
                // already claimed in the two quantity views. Free stock for a key is qohDic minus
                // avaDic.
                Dictionary<string, decimal> qohDic = new Dictionary<string, decimal>();
                Dictionary<string, decimal> avaDic = new Dictionary<string, decimal>();

                //库存不满足的单据
                List<string> outPut = new List<string>();
                // Maps each trade ID to the goods or kit components that fell short. outPut holds
                // the failing trade IDs in the order they failed.
                Dictionary<string, List<string>> warndic = new Dictionary<string, List<string>>();
                //获取库存的算法
                string qrysql = getQryQohSql();
                // Four result sets come back. Table 0 holds the order lines to check, sorted by
                // trade creation so each trade's lines are adjacent; their num is the quantity
                // after refunds times the unit change rate (the fx unit when the shop platform is
                // 'udh', 1 when no rate). Tables 1 and 3 hold claimed quantities from the order
                // and sub-order views. Table 2 sums the getQryQohSql formula only for keys used by
                // those lines or their kit components. A key is inventory code + warehouse + the
                // ten free fields.
                DataSet qryDataSet = SqlDB.ExecuteDataSet(@"select o.autoID,o.parentID,o.tid,o.oid,i.cItemName,i.cItemCode,i.cInvCode+o.cWhCode+isNull(o.cFree1,N'')+isNull(o.cFree2,N'')+isNull(o.cFree3,N'')+isNull(o.cFree4,N'')+isNull(o.cFree5,N'')+isNull(o.cFree6,N'')+isNull(o.cFree7,N'')+isNull(o.cFree8,N'')+isNull(o.cFree9,N'')+isNull(o.cFree10,N'') as ckey,(o.num - isnull(o.refund_num,0)) * isnull((case lower(shop.cebplatform) when 'udh' then ufx.ichangrate else u.ichangrate end),1) as num,inv.bPTOModel from EB_Order o 
                                                            inner join EB_Trade t on t.autoID = o.ParentID and isnull(t.bprepaid,0) = 0 
                                                            inner join eb_shop shop on shop.oid = t.cshopid
                                                            inner join EB_Item i on i.OID = o.cItemID 
                                                            inner join Inventory inv on i.cInvCode = inv.cInvCode 
                                                            left join ComputationUnit u with(nolock) on  u.cComunitCode = i.cebunitid 
                                                            left join ComputationUnit ufx with(nolock) on  ufx.cComunitCode = i.cebfxunitid 
                                                            where t.autoID in (" + JoinIDs(autoIDList) + @") 
                                                            and isnull(o.cWhCode,N'') <> N'' and isnull(o.isservice,0) = 0 and o.ispostfee = 0 and o.isdiscount = 0 and isnull(o.isEBPlatDiscount,0) = 0 and isnull(o.cRefundState,0) <> 3
                                                            and t.sysStatus = 'UnApprove' order by t.created, t.autoid;
                                                            select iebnum,cInvCode+cWhCode+cFree1+cFree2+cFree3+cFree4+cFree5+cFree6+cFree7+cFree8+cFree9+cfree10 as ckey from EB_View_OrderQuantity ;
                                                            select sum(" + qrysql + @") as iQuantity,cInvCode+cWhCode+cFree1+cFree2+cFree3+cFree4+cFree5+cFree6+cFree7+cFree8+cFree9+cfree10 as ckey from currentStock with(nolock) where cInvCode+cWhCode+cFree1+cFree2+cFree3+cFree4+cFree5+cFree6+cFree7+cFree8+cFree9+cfree10 
                                                            in (select distinct i.cInvCode+o.cWhCode+isNull(o.cFree1,N'')+isNull(o.cFree2,N'')+isNull(o.cFree3,N'')+isNull(o.cFree4,N'')+isNull(o.cFree5,N'')+isNull(o.cFree6,N'')+isNull(o.cFree7,N'')+isNull(o.cFree8,N'')+isNull(o.cFree9,N'')+isNull(o.cFree10,N'') from EB_Order o 
                                                            inner join EB_Trade t on t.autoID = o.ParentID  and isnull(t.bprepaid,0) = 0 
                                                            inner join EB_Item i on i.OID = o.cItemID  
                                                            inner join Inventory inv on i.cInvCode = inv.cInvCode where t.autoID in (" + JoinIDs(autoIDList) + @") 
                                                            and isnull(o.cWhCode,N'') <> N'' and isnull(o.cRefundState,0) <> 3
                                                            and t.sysStatus = 'UnApprove' and inv.bPTOModel = 0)
                                                            or cInvCode+cWhCode+cFree1+cFree2+cFree3+cFree4+cFree5+cFree6+cFree7+cFree8+cFree9+cfree10 in 
                                                            (select distinct s.cInvCode+o.cWhCode+isNull(s.cFree1,N'')+isNull(s.cFree2,N'')+isNull(s.cFree3,N'')+isNull(s.cFree4,N'')+isNull(s.cFree5,N'')+isNull(s.cFree6,N'')+isNull(s.cFree7,N'')+isNull(s.cFree8,N'')+isNull(s.cFree9,N'')+isNull(s.cFree10,N'') from  EB_OrderSub s inner join EB_Order o on s.parentid = o.autoid 
                                                             inner join EB_Trade t on t.autoID = o.ParentID  and isnull(t.bprepaid,0) = 0 where t.autoID in (" + JoinIDs(autoIDList) + @") 
                                                                  and isnull(o.cWhCode,N'') <> N'' and isnull(o.cRefundState,0) <> 3
                                                                  and t.sysStatus = 'UnApprove') group by 
                                                                  cInvCode+cWhCode+cFree1+cFree2+cFree3+cFree4+cFree5+cFree6+cFree7+cFree8+cFree9+cfree10;
                                                            select iebnum,cInvCode+cWhCode+cFree1+cFree2+cFree3+cFree4+cFree5+cFree6+cFree7+cFree8+cFree9+cfree10 as ckey from  EB_View_OrderSubQuantity ;");

                // With no order line to check, control falls to the final return, so the list
                // comes back unchanged and no trade is flagged.
                if (qryDataSet != null && qryDataSet.Tables[0].Rows.Count > 0)
                {
                    // Keys are lower-cased everywhere so lookups ignore case. A key repeated in
                    // the order view keeps only its first value.
                    foreach (DataRow dr in qryDataSet.Tables[1].Rows)
                    {
                        if (!avaDic.ContainsKey(dr["ckey"].ToString().ToLower()))
                        {
                            avaDic.Add(dr["ckey"].ToString().ToLower(), Convert.ToDecimal(dr["iebnum"]));
                        }

                    }

                    // Sub-order view quantities are added on top, so a key found in both views
                    // carries the sum.
                    foreach (DataRow dr in qryDataSet.Tables[3].Rows)
                    {
                        if (!avaDic.ContainsKey(dr["ckey"].ToString().ToLower()))
                        {
                            avaDic.Add(dr["ckey"].ToString().ToLower(), Convert.ToDecimal(dr["iebnum"]));
                        }
                        else
                        {
                            avaDic[dr["ckey"].ToString().ToLower()] += Convert.ToDecimal(dr["iebnum"]);
                        }

                    }

                    // Stock totals arrive already grouped by key. A key with no stock row is added
                    // later with 0.
                    foreach (DataRow dr in qryDataSet.Tables[2].Rows)
                    {
                        if (!qohDic.ContainsKey(dr["ckey"].ToString().ToLower()))
                        {
                            qohDic.Add(dr["ckey"].ToString().ToLower(), Convert.ToDecimal(dr["iQuantity"]));
                        }
                    }

                    // curOrderNum records what the current trade has taken from qohDic, so it can
                    // be handed back if that trade fails. tmpparentID is the trade whose lines are
                    // being walked.
                    Dictionary<string, decimal> curOrderNum = new Dictionary<string, decimal>();
                    string tmpparentID = "";
                    DataSet itemSetDataSet = null;
                    if (qryDataSet.Tables[0].Rows.Count > 0)
                        tmpparentID = qryDataSet.Tables[0].Rows[0]["parentID"].ToString();
                    foreach (DataRow r in qryDataSet.Tables[0].Rows)
                    {
                        // A new parentID ends the previous trade, which relies on the ORDER BY
                        // keeping each trade's lines together. If that trade failed, all it
                        // deducted goes back to qohDic for later trades. E.g. a trade takes 2 of
                        // key K, then a later line of it is short: at the switch K gets its 2
                        // back.
                        if (r["parentID"].ToString() != tmpparentID)
                        {
                            if (outPut.Contains(tmpparentID))
                            {
                                foreach (var onum in curOrderNum.Keys)
                                {
                                    if (qohDic.ContainsKey(onum)) qohDic[onum] += curOrderNum[onum];
                                }
                            }
                            tmpparentID = r["parentID"].ToString();
                            curOrderNum.Clear();
                        }
                        // Keys never seen start at 0 stock and 0 claimed, so any positive demand
                        // on them fails.
                        string ckey = r["ckey"].ToString().ToLower();
                        if (!qohDic.ContainsKey(ckey))
                        {
                            qohDic.Add(ckey, 0);
                        }

                        if (!avaDic.ContainsKey(ckey)) avaDic.Add(ckey, 0);
                        // Kit lines (bPTOModel) are not checked on their own key. Their components
                        // are loaded and each one is checked instead.
                        if (Convert.ToBoolean(r["bPTOModel"]))
                        {//如果是套件
                            // This runs one query per kit line. A component's need is the line
                            // quantity after refunds, times the unit change rate, times its
                            // iusednum. E.g. 3 kits at rate 1 with iusednum 2 need 6 of that
                            // component.
                            itemSetDataSet = SqlDB.ExecuteDataSet(@"select o.autoID,o.parentID,s.itradeid,s.cInvCode,s.cInvCode+o.cWhCode+isNull(s.cFree1,N'')+isNull(s.cFree2,N'')+isNull(s.cFree3,N'')+isNull(s.cFree4,N'')+isNull(s.cFree5,N'')+isNull(s.cFree6,N'')+isNull(s.cFree7,N'')+isNull(s.cFree8,N'')+isNull(s.cFree9,N'')+isNull(s.cFree10,N'') as ckey,((o.num - isnull(o.refund_num,0)) * isnull((case lower(p.cebplatform) when 'udh' then ufx.ichangrate else u.ichangrate end),1) * s.iusednum) as num 
                                                                                                         from EB_OrderSub s 
                                                                                                         inner join EB_Order o on s.parentid = o.autoid 
                                                                                                         inner join eb_trade t on t.autoid = o.parentid
                                                                                                         inner join eb_shop p on p.oid = t.cshopid
                                                                                                         inner join eb_item i on o.citemid = i.oid
                                                                                                         left join ComputationUnit u with(nolock) on  u.cComunitCode = i.cebunitid 
                                                                                                         left join ComputationUnit ufx with(nolock) on  ufx.cComunitCode = i.cebfxunitid 
                                                                                                         where o.autoid = " + JoinIDs(new List<string> { r["autoID"].ToString() }));
                            if (itemSetDataSet != null && itemSetDataSet.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow y in itemSetDataSet.Tables[0].Rows)
                                {
                                    string ckey1 = y["ckey"].ToString().ToLower();
                                    if (!qohDic.ContainsKey(ckey1))
                                    {
                                        qohDic.Add(ckey1, 0);
                                    }

                                    if (!avaDic.ContainsKey(ckey1)) avaDic.Add(ckey1, 0);

                                    // A component passes when free stock covers its need, and then
                                    // claims that stock into curOrderNum. This happens even after
                                    // the trade has failed, and the hand-back at the trade switch
                                    // returns it.
                                    if ((qohDic[ckey1] - avaDic[ckey1]) >= Convert.ToDecimal(y["num"]))
                                    {
                                        qohDic[ckey1] -= Convert.ToDecimal(y["num"]);
                                        if (curOrderNum.ContainsKey(ckey1)) curOrderNum[ckey1] += Convert.ToDecimal(y["num"]); else curOrderNum.Add(ckey1, Convert.ToDecimal(y["num"]));
                                        continue;
                                    }
                                    else
                                    {
                                        // A short component is logged by inventory code under its
                                        // trade ID.
                                        if (warndic.ContainsKey(y["parentID"].ToString()))
                                        {
                                            warndic[y["parentID"].ToString()].Add("子件[" + y["cInvCode"].ToString() + "]");
                                        }
                                        else
                                        {
                                            List<string> message = new List<string>();
                                            message.Add("，子件[" + y["cInvCode"].ToString() + "]");
                                            warndic.Add(y["parentID"].ToString(), message);
                                        }
                                        // The trade enters outPut only once. Removing it from
                                        // autoIDList edits the caller's own list, which is also
                                        // the list returned.
                                        if (outPut.Contains(y["parentID"].ToString()))
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            //编辑不通过的信息,库存不足
                                            outPut.Add(y["parentID"].ToString());
                                            //使用removed这个方法编辑以前的状态
                                            autoIDList.Remove(y["parentID"].ToString());
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {//非套件部分
                            // Trace with stock 10 and claimed 3 on key K. Trade A wants 5 and free
                            // is 7, so A passes and qohDic[K] becomes 5. Trade B wants 4 and free
                            // is 2, so B fails. Trade C wants 2 and free is 2, so C passes and
                            // qohDic[K] becomes 3.
                            if ((qohDic[ckey] - avaDic[ckey]) >= Convert.ToDecimal(r["num"]))
                            {
                                // Stock is claimed only while the trade has not failed, so later
                                // lines of a failed trade take nothing.
                                if (!outPut.Contains(r["parentID"].ToString()))
                                {
                                    qohDic[ckey] -= Convert.ToDecimal(r["num"]);
                                    if (curOrderNum.ContainsKey(ckey)) curOrderNum[ckey] += Convert.ToDecimal(r["num"]); else curOrderNum.Add(ckey, Convert.ToDecimal(r["num"]));
                                }
                            }
                            else
                            {
                                // The shortage message names the item code and item name.
                                if (warndic.ContainsKey(r["parentID"].ToString()))
                                {
                                    warndic[r["parentID"].ToString()].Add("商品" + r["cItemCode"].ToString() + "[" + r["cItemName"].ToString() + "]");
                                }
                                else
                                {
                                    List<string> message = new List<string>();
                                    message.Add("商品" + r["cItemCode"].ToString() + "[" + r["cItemName"].ToString() + "]");
                                    warndic.Add(r["parentID"].ToString(), message);
                                }
                                if (outPut.Contains(r["parentID"].ToString()))
                                {
                                    continue;
                                }
                                else
                                {
                                    //编辑不通过的信息,库存不足
                                    outPut.Add(r["parentID"].ToString());
                                    //使用removed这个方法编辑以前的状态
                                    autoIDList.Remove(r["parentID"].ToString());
                                }
                            }
                        }
                    }
                    // Each failed trade with messages gets cApproveLog set to the joined short
                    // items and cApproveFlag set to the shortage flag, all in one batch. Single
                    // quotes in the text are doubled so item names cannot end the SQL literal
                    // early.
                    if (outPut.Count > 0)
                    {
                        StringBuilder sqlbulder = new StringBuilder();
                        foreach (string o in outPut)
                        {
                            if (!warndic.ContainsKey(o) || warndic[o].Count <= 0)
                                continue;
                            //都添加到这里
                            string messagelog = @"商品或子件[" + string.Join(",", warndic[o].ToArray()) + "]可用量不足 ";
                            sqlbulder.Append(@"Update EB_Trade Set cApproveLog  =  N'" + messagelog.Replace("'", "''") + "',cApproveFlag = N'可用量不足' where autoID = " + o + ";");

                        }
                        if (sqlbulder.Length > 0)
                            SqlDB.ExecuteNonQuery(sqlbulder.ToString());
                    }
                    // The result is the input IDs minus failed trades. IDs with no checked line
                    // stay in it, e.g. trades that are prepaid, not UnApprove, or have no
                    // warehouse on any line.
                    qryDataSet.Dispose();
                    return autoIDList;

                }
            }
            return autoIDList;
        }

        /// <summary>
        /// 检查库存(存储过程)
        /// </summary>
        /// <param name="autoIDList"></param>
        /// <param name="login"></param>
        /// <returns></returns>
        public static List<string> CheckQtyByPROC(List<string> autoIDList, LoginInfo login)
        {
            // Same early exits as CheckQty. The check itself runs in stored procedure
            // EB_PROC_QtyCheckApprove, which gets the names of three work tables rather than the
            // IDs.
            try
            {
                if (autoIDList == null || autoIDList.Count <= 0)
                {
                    return autoIDList;
                }

                if (GetAccInfo("bPassOrderAuditCheckAvaQty")) { return autoIDList; }


                // Names are built by CreateRanTableName from a prefix and the login. Only the ID
                // table is created here; the other two are passed to the procedure by name.
                string tradeTbl = EBPubClass.CreateRanTableName("EB_QtyCheckIDs", login);//ID表
                string orderTbl = EBPubClass.CreateRanTableName("EB_QtyCheckOrders", login);//不满足条

                string logTmp = EBPubClass.CreateRanTableName("EB_QtyCheckLogs", login);//存储日志

                // SELECT INTO creates the ID table and fills it with those input IDs that exist in
                // eb_trade.
                SqlDB.ExecuteNonQuery("select autoid into " + tradeTbl + " from eb_trade where autoid in (" + JoinIDs(autoIDList) + ")");

                // A separate connection opened from the login's connection string runs the
                // procedure.
                SqlConnection cnn = new SqlConnection(login.ConnectionStringForNet);
                cnn.Open();

                SqlCommand sqlCmd = new SqlCommand();
                sqlCmd.Connection = cnn;

                if (sqlCmd.Connection.State == ConnectionState.Closed) sqlCmd.Connection.Open();

                // A timeout of 0 lets the procedure run with no time limit.
                sqlCmd.CommandTimeout = 0;
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.CommandText = "EB_PROC_QtyCheckApprove";

                // The names given here (Return as output; tmpTradeTbl, tmpOrderTbl and tmpLogTmp
                // as inputs) are what the stored procedure call binds by.
                SqlParameter retValue = SqlDB.BuildOutParameter("Return", SqlDbType.NVarChar, 5);
                SqlParameter p1 = SqlDB.BuildInParameter("tmpTradeTbl", SqlDbType.NVarChar, 100, tradeTbl);
                SqlParameter p2 = SqlDB.BuildInParameter("tmpOrderTbl", SqlDbType.NVarChar, 100, orderTbl);
                SqlParameter p3 = SqlDB.BuildInParameter("tmpLogTmp", SqlDbType.NVarChar, 100, logTmp);


                sqlCmd.Parameters.Add(retValue);
                sqlCmd.Parameters.Add(p1);
                sqlCmd.Parameters.Add(p2);
                sqlCmd.Parameters.Add(p3);


                sqlCmd.ExecuteNonQuery();
                cnn.Close();

                sqlCmd = null;
                cnn = null;

                // The result is the distinct parentid values the procedure left in the order
                // table, read on the login's connection string. A missing or empty result gives a
                // new empty list. Unlike CheckQty, the caller's list is replaced rather than
                // edited.
                DataSet ds = SqlDB.ExecuteDataSet(login.ConnectionStringForNet, "select distinct parentid from " + orderTbl);

                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    autoIDList = new List<string>();
                }
                else
                {
                    autoIDList = ds.Tables[0].AsEnumerable().Select(p => p["parentid"].ToString()).ToList();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return autoIDList;
        }


        /// <summary>
        /// 获取特定系统的账套
        /// </summary>
        /// <param name="cName"></param>
        /// <returns></returns>
        public static bool getSAAccInfomation(string cName)
        {
            // Reads the cValue of the named option under system SA in AccInformation. A null name
            // becomes empty and single quotes are doubled before it goes into the literal. A
            // missing row yields null, which ToBool reads as false.
            string strSql = "select cValue from AccInformation where cSysID = N'SA' and cName = N'" + (cName ?? "").Replace("'", "''") + "'";
            object result = SqlDB.ExecuteScalar(strSql);
            return ToBool(result);
        }

        /// <summary>
        /// 获取账套信息
        /// </summary>
        /// <param name="cName">账套参数名称</param>
        /// <param name="sysID">账套主键</param>
        /// <param name="sqlconn">sqlconnection对象</param>
        /// <returns></returns>
        public static bool getAccInfomationBySysID(string cName, string sysID, SqlConnection sqlconn = null)
        {
            object result;
            // Same lookup for any system ID, with the same null and quote handling for both
            // values.
            string strSql = "select cValue from AccInformation where cSysID = N'" + (sysID ?? "").Replace("'", "''") + "' and cName = N'" + (cName ?? "").Replace("'", "''") + "'";
            // When a connection is supplied the query runs on it; otherwise the SqlDB overload
            // without a connection is used.
            if (sqlconn != null)
                result = SqlDB.ExecuteScalar(sqlconn, strSql);
            else
                result = SqlDB.ExecuteScalar(strSql);
            return ToBool(result);
        }

        private static string getQryQohSql()
        {
            // Starts from iQuantity - fStopQuantity and adds or subtracts four more columns, each
            // only when its SA option is on. E.g. with only bStockCtlboncheck and
            // bStockCtlbondispatch on it returns " iQuantity - fStopQuantity + fInQuantity -
            // fOutQuantity ", which CheckQty places inside sum(...). Each option costs one query.
            string str = " iQuantity - fStopQuantity ";
            if (getSAAccInfomation("bStockCtlboncheck")) str += "+ fInQuantity "; //入检验
            if (getSAAccInfomation("bStockCtlbontransway")) str += "+ fTransInQuantity "; //调拨在途入数量
            if (getSAAccInfomation("bStockCtlbondispatch")) str += "- fOutQuantity "; //销货在途
            if (getSAAccInfomation("bStockCtlbontransout")) str += "- fTransOutQuantity "; //移库在途
            return str;
        }

        private static bool ToBool(object obj)
        {
            // Only "1" or "true" in any letter case counts as true. Null and every other value
            // give false.
            if (obj == null) return false;
            if (obj.ToString() == "1" || obj.ToString().ToLower() == "true") return true;
            if (obj.ToString() == "0" || obj.ToString().ToLower() == "fasle") return false;
            return false;
        }

        private static string JoinIDs(List<string> ids)
        {
            // Each ID must parse as a 64-bit integer in invariant culture, with surrounding
            // whitespace and a leading sign allowed. It is written back from the parsed value, so
            // only digits and an optional minus reach the SQL. E.g. [" 12", "+7"] gives "12,7".
            // "12a" or a value beyond long's range throws ArgumentException before any query runs.
            return string.Join(",", ids.Select(id =>
            {
                long value;
                if (!long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    throw new ArgumentException("Invalid ID: " + id, "ids");
                return value.ToString(CultureInfo.InvariantCulture);
            }).ToArray());
        }
    }
}
