/*
 * Splits trades so that the chosen item lines move into new trades, and shares each original
 * trade's discount lines out by payment. All work runs in one SQL transaction on the shared SqlDB
 * connection. BatchSplitTrade first checks every ID with IsSplitListLiteral, which is what allows
 * the lists to be joined straight into IN clauses. It then finds the trades that qualify and reads
 * their lines in one batch. For each trade it clones the EB_Trade row, moves the selected lines,
 * splits the discount lines, recomputes totals for old and new trades, and writes an operation log
 * before committing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Transactions;
using System.Xml.Serialization;
using System.Data.Linq;
using SelsaRo.U8.Framework.LoginContext;
using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.EB.BusinessDB;



namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        /// <summary>
        /// 拆单
        /// </summary>
        public static List<string> BatchSplitTrade(List<string> autoIDList, List<string> itemIDList, string cnString, ref string errMsg,ObjParam param)
        {
            // The list starts empty and is returned as is on any validation or SQL failure, so
            // callers must check errMsg and not only the count.
            errMsg = "";
            List<string> newIDList = new List<string>();
            
            #region 验证
            // Each check overwrites errMsg, so when several fail only the last message is kept.
            if (cnString.Length == 0)
                errMsg = "无法连接数据库，请检查传入的连接串是否正确";
            if (autoIDList == null || autoIDList.Count == 0)
                errMsg = "订单集合为空";
            if (itemIDList == null || itemIDList.Count == 0)
                errMsg = "商品集合为空";
            // The errMsg.Length == 0 guard keeps the lambdas from running over a null list, since
            // a null list has already set a message above.
            if (errMsg.Length == 0 && (!autoIDList.All(p => IsSplitListLiteral(p)) || !itemIDList.All(p => IsSplitListLiteral(p))))
                errMsg = "订单或商品集合包含无效的编号";

            #endregion

            // Nothing has touched the database yet, so an early return here needs no cleanup.
            if (errMsg.Length > 0)
                return newIDList;

            // Because each item passed IsSplitListLiteral, the joined text is a comma list of
            // numeric or quoted literals, e.g. {"12","15"} becomes "12,15" for the IN clauses
            // below.
            string autoIDs = string.Join(",", autoIDList.ToArray());
            string itemIDs = string.Join(",",itemIDList.ToArray());
            // SqlDB holds a static connection. Every later command passes tx and SqlDB.Conn so
            // that all statements join the one transaction opened here.
            SqlDB.ConnectionString = cnString;
            SqlDB.OpenConn();
            SqlTransaction tx = SqlDB.Conn.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);

            try
            {
                // Finds trades among autoIDs that are still UnApprove and have a regular line (not
                // gift, discount or post fee) with a selected item, and that also have a regular
                // line with an item not selected. A trade whose regular lines are all selected is
                // therefore not split.
                DataSet ds = SqlDB.ExecuteDataSet(tx, SqlDB.Conn, "select distinct parentid,t.payment"+
     " from eb_order o inner join eb_trade t on t.autoid = o.parentid where parentid in (select distinct parentid from eb_order where parentid"+
     " in (" + autoIDs + ") and isgift = 0 and isdiscount = 0 and ispostfee = 0 and citemid in ("+itemIDs+") and "+
     " SysStatus = N'UnApprove') and isgift = 0 and isdiscount = 0 and ispostfee = 0 and citemid not in ("+ itemIDs +")");

                // With no qualifying trade, the message is set but execution still reaches the
                // commit with nothing written, and an empty list is returned.
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    errMsg = "根据所选商品没有需要拆分的订单";
                }
                else
                {
                    List<string> tidList = AsEnumerable(ds.Tables[0]).ToList().Select(p => p["parentid"].ToString()).Distinct().ToList();
                    // Reads three result sets before any update: the selected regular lines, the
                    // discount lines (isdiscount = 1), and each trade's regular-line payment
                    // total. Because table 2 is read first, its sums cover the whole original
                    // trade, not what is left after lines move.
                    DataSet ds2 = SqlDB.ExecuteDataSet(tx, SqlDB.Conn, "select autoid,parentid,payment from " +
                        "eb_order where parentid in (" + string.Join(",", tidList.ToArray()) + ") and isgift = 0 and isdiscount = 0 " +
                        "and ispostfee = 0 and citemid in (" + itemIDs + ");"+
                        "select autoid,parentid,payment,discount_fee,adjust_fee from eb_order where parentid in ("

                        + string.Join(",", tidList.ToArray()) + ") and isdiscount = 1 ;"+
                        "SELECT parentID, SUM(payment) AS payment "+
                        "FROM  EB_Order where parentid in (" + string.Join(",", tidList.ToArray()) + ") and isgift = 0 "+
                        "and isdiscount = 0 and ispostfee = 0 GROUP BY parentID ;");

                    if (ds2 != null && ds2.Tables[0].Rows.Count > 0)
                    {
                        Dictionary<string, List<DataRow>> dic = new Dictionary<string, List<DataRow>>();
                        // dic maps an original trade's autoid to its discount lines. Trades
                        // missing from it are later skipped for apportioning.
                        if (ds2.Tables[1].Rows.Count > 0)
                        {
                            
                            var grouper = from ord in AsEnumerable(ds2.Tables[1])
                                          group ord by ord["parentid"].ToString() into results
                                          select results;
                            foreach (var order in grouper)
                            { 
                                dic.Add(order.Key,order.ToList());
                            }
                        }
                        
                        // One group per original trade. Each group becomes exactly one new trade
                        // holding that trade's selected lines.
                        var groupers = from ord in AsEnumerable(ds2.Tables[0])
                           group ord by ord["parentid"].ToString() into results
                           select results;
                         
                        
                        foreach (var groups in groupers)
                        {
                            // Copies the original EB_Trade row with cTradeCode passed through
                            // dbo.EB_GetSplitCode and an empty cApproveLog. The trailing select
                            // @@IDENTITY returns the new trade's autoid as a string.
                            string id = SqlDB.ExecuteScalar(tx, SqlDB.Conn, "insert into EB_Trade (tid,title,num_iid,num,total_fee,discount_fee,adjust_fee,post_fee,payment,promotion,buyer_nick,"+
      " buyer_message,receiver_name,receiver_state,receiver_city,receiver_district,receiver_address,receiver_zip,receiver_mobile,receiver_phone,buyer_email,seller_memo,created,pay_time,modified," +
        "end_time,invoice_name,shipping_type,alipay_id,buyer_alipay_no,alipay_no,seller_cod_fee,buyer_cod_fee,cod_fee,express_agency_fee,has_post_fee,trade_memo,seller_flag,has_yfx,yfx_fee,yfx_id,point_fee,real_point_fee,status,"+
              " type,is_lgtype,is_brand_sale,is_force_wlb,buyer_area,buyer_obtain_point_fee,trade_from,alipay_warn_msg,cod_status,can_rate,service_orders,commission_fee,snapshot,seller_rate,buyer_rate,consign_time,available_confirm_fee,received_payment,"+

              " timeout_action_time,is_3D,cShopID,cTradeCode,sysStatus,isHold,isUpload,isCollection,isClosed,isBlend,cExpressCoID,cSOCode,cShipCode,cAPBillCode,cApproveLog,"+
              "isInvoice,cInvoiceCode,cCusCode,cDepCode,cPersonCode,cSTCode,cShipMode,cSSCode,cConfirmer,dConfirmTime,cBizAuditer,dBizAuditTime,cFinAuditer,dFinAuditTime,cCloser,"+
              "  dCloseTime,dEffectiveTime,dShipTime,"+
              "  dUploadTime,dCollectionTime,cBlender,dBlendTime,fRefundMny,cDefine1,cDefine2,cDefine3,cDefine4,cDefine5,cDefine6,cDefine7,cDefine8,cDefine9,cDefine10,cDefine11,"+
              "  cDefine12,cDefine13,cDefine14,cDefine15,cDefine16,cModifier,dModifyTime,cSOID,cShipID,cAPBillID,cBlendGUID,cShipPrintStatus,cExcoPrintStatus,bCreateMember,bUpdateMember,"+
              "  isPickSelf,cFenxiaoType,applier_nick,receiver_card_id,cTradeID,tc_order_id,buyer_payment,cbustype,cstorecode,istoretype,cPlatMemberCode,cPlatMemberID,cProvinceID,cCityID,"+
              "  cContyID,cPickupCode,bOfflinePointed,bPrePaid,"
      + "\tfStorageOffsetSum,fStorageDiscountSum ,"
      +"fStorageOffsetMoney ,fStorageDiscountMoney,is_sh_ship,  "
      +"ibiztype,btradeposted,bmainorder,cpickprintstatus,iinvoicetype,seller_memo_online,cinvoicetaxpayernum,cinvoicecompanyaddr,cinvoicecompanyphone,cinvoicecompanybank,cinvoicecompanyaccount,ipackagecnt "
+              ") select tid,title,num_iid,num,total_fee,discount_fee,adjust_fee,post_fee,payment,promotion,buyer_nick,buyer_message,receiver_name,receiver_state,receiver_city,"+
"receiver_district,receiver_address,receiver_zip,receiver_mobile,receiver_phone,buyer_email,seller_memo,created,pay_time,modified,end_time,invoice_name,shipping_type,alipay_id,"+
"buyer_alipay_no,alipay_no,seller_cod_fee,buyer_cod_fee,cod_fee,express_agency_fee,has_post_fee,trade_memo,seller_flag,has_yfx,yfx_fee,yfx_id,point_fee,real_point_fee,status,"+
"type,is_lgtype,is_brand_sale,is_force_wlb,buyer_area,buyer_obtain_point_fee,trade_from,alipay_warn_msg,cod_status,can_rate,service_orders,commission_fee,snapshot,seller_rate,"+
"buyer_rate,consign_time,available_confirm_fee,received_payment,timeout_action_time,is_3D,cShopID,dbo.EB_GetSplitCode(cTradeCode),sysStatus,isHold,isUpload,isCollection,isClosed,"+
"isBlend,cExpressCoID,cSOCode,cShipCode,cAPBillCode,N'' as cApproveLog,isInvoice,cInvoiceCode,cCusCode,cDepCode,cPersonCode,cSTCode,"+
"cShipMode,cSSCode,cConfirmer,dConfirmTime,cBizAuditer,dBizAuditTime,cFinAuditer,dFinAuditTime,cCloser,dCloseTime,"+
"dEffectiveTime,dShipTime,dUploadTime,dCollectionTime,cBlender,dBlendTime,fRefundMny,cDefine1,cDefine2,cDefine3,cDefine4,"+
"cDefine5,cDefine6,cDefine7,cDefine8,cDefine9,cDefine10,cDefine11,cDefine12,cDefine13,cDefine14,cDefine15,cDefine16,"+
"cModifier,dModifyTime,cSOID,cShipID,cAPBillID,cBlendGUID,cShipPrintStatus,cExcoPrintStatus,bCreateMember,bUpdateMember,"+
"isPickSelf,cFenxiaoType,applier_nick,receiver_card_id,cTradeID,tc_order_id,buyer_payment,cbustype,cstorecode,istoretype,"+
"cPlatMemberCode,cPlatMemberID,cProvinceID,cCityID,cContyID,cPickupCode,bOfflinePointed,bPrePaid,"
+"\tfStorageOffsetSum,fStorageDiscountSum ,"
+"fStorageOffsetMoney ,fStorageDiscountMoney,is_sh_ship,  "
+"ibiztype,btradeposted,bmainorder,cpickprintstatus,iinvoicetype,seller_memo_online,cinvoicetaxpayernum,cinvoicecompanyaddr,cinvoicecompanyphone,cinvoicecompanybank,cinvoicecompanyaccount,ipackagecnt  " 
+ " from EB_Trade where autoid = "+groups.Key+";select @@IDENTITY;").ToString(); 
                            // Adding the new id to tidList makes the totals recompute and the log
                            // below cover the new trades as well as the originals.
                            tidList.Add(id);
                            newIDList.Add(id);
                            // Collects the autoids of the selected lines in this group; these are
                            // the rows that move to the new trade.
                            List<string> updateOrderIDList = groups.ToList().AsEnumerable().ToList().Select(p => p["autoid"].ToString()).ToList();
                            
                            // Moving the lines only changes parentid. Fees on the new and old
                            // trade rows stay stale until the recompute after the loop.
                            SqlDB.ExecuteNonQuery(tx, SqlDB.Conn, "update EB_Order set parentid = " + id +
                                " where autoid in (" + string.Join(",", updateOrderIDList.ToArray()) + ")");



                            
                            // Only trades with discount lines get apportioned. Others rely on the
                            // recompute alone.
                            if (dic.ContainsKey(groups.Key))
                            {
                                decimal payment = 0;
                                decimal discount_fee = 0;
                                decimal adjust_fee = 0;
                                decimal discount_ratio = 0;
                                decimal total_payment = 0;
                                decimal total_discountFee = 0;
                                decimal total_adjustFee = 0;
                                decimal total_ratio = 0;
                                string autoid = "0";
                                //求母单所有行的价税和
                                total_ratio = (from p in AsEnumerable(ds2.Tables[2]).ToList()
                                                    where p["parentid"].ToString()==groups.Key
                                                    select Convert.ToDecimal(p["payment"])).ToList().Select(p=>p).Sum();
                                // total_ratio is the whole original trade's regular payment (from
                                // table 2) and total_payment is the sum for the moved lines. For
                                // example, 100 moved out of 300 gives ratio = 1/3.
                                total_payment = (from p in groups.ToList().AsEnumerable().ToList()
                                                 select Convert.ToDecimal(p["payment"])).ToList().Select(p => p).Sum();

                                //分摊促销单
                                decimal ratio = total_payment / total_ratio;

                                // Each discount line of the original trade is split in two: one
                                // share goes to the new trade and the remainder stays on the
                                // original row.
                                foreach (DataRow row in dic[groups.Key])
                                { 
                                    autoid = row["autoid"].ToString();
                                    // Shares are rounded to 2 places, midpoint away from zero, and
                                    // the remainders are found by subtraction, so the two parts
                                    // always add back to the stored values. With ratio 1/3 and
                                    // discount_fee 30: the share is 10.00 and the original keeps
                                    // 20.00.
                                    discount_fee = decimal.Round(Convert.ToDecimal(row["discount_fee"]) * ratio, 2,MidpointRounding.AwayFromZero);
                                    adjust_fee = decimal.Round(Convert.ToDecimal(row["adjust_fee"]) * ratio, 2, MidpointRounding.AwayFromZero);
                                    // discount_ratio is the new line's net amount (adjust share
                                    // minus discount share). Continuing the example with
                                    // adjust_fee 0: 0 − 10 = −10.
                                    discount_ratio = adjust_fee - discount_fee;
                                    total_discountFee = Convert.ToDecimal(row["discount_fee"]) - discount_fee;
                                    total_adjustFee = Convert.ToDecimal(row["adjust_fee"]) - adjust_fee;
                                    // The original discount line's payment drops by the net amount
                                    // moved. If it was −30, then −30 − (−10) = −20, and the new
                                    // line carries −10.
                                    payment = Convert.ToDecimal(row["payment"]) - discount_ratio;

                                    // Copies the discount line under the new trade, with the
                                    // computed shares and discount_ratio written into payment. The
                                    // same batch then writes the remainders back onto the original
                                    // row.
                                    SqlDB.ExecuteNonQuery(tx, SqlDB.Conn, "insert into EB_Order(parentID,oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,"
                                     + "sku_properties_name,price,num,discount_fee,adjust_fee,total_fee,payment,modified,"
                                     + "status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,seller_nick,buyer_nick,"
                                     + "refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,"
                                     + "seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee,"
                                     + "cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37,"
                                     + "cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,isGift,logistics_company,invoice_no,store_code,iGiftMatchPoint)"
                                     + " select " + id +
                                     ",oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,price,num,"
                                     + discount_fee + "," + adjust_fee + ",total_fee," + discount_ratio + ",modified,"
                                     + "status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,seller_nick,buyer_nick,"
                                     + "refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,"
                                     + "seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee,"
                                     + "cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37,"
                                     + "cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,isGift,logistics_company,invoice_no,store_code,iGiftMatchPoint"
                                     + " from EB_Order where autoid = " + autoid + ";"
                                     + "update EB_Order set payment = " + payment + ",discount_fee = " + total_discountFee + ",adjust_fee = " + total_adjustFee + "   "
                                     + "where autoid = " + autoid);
                                }
                                
                            }
                            
                        }
                       
                        //重新计算母单金额
                        SqlDB.ExecuteNonQuery(tx, SqlDB.Conn, "update EB_Trade set num = s.num,total_fee = s.total_fee,"
                                + "payment = s.payment,discount_fee = s.discount_fee,adjust_fee = s.adjust_fee,"
                                + "post_fee = s.post_fee from EB_Trade t,EB_View_OrderSumFee s where t.autoid = s.parentid " 
                                + " and t.autoid in (" + string.Join(",", tidList.ToArray()) + ")");
                        
                        // The totals update just above rebuilds num, fees and payment for every
                        // trade in tidList from EB_View_OrderSumFee. Next, the autoids of all
                        // affected trades go into a table named by CreateWellTableName, and the
                        // log procedure is given a query over that table.
                        string tableName=CreateWellTableName("logtable", param.LoginInfo);
                        string cmmdText="select autoid into  " + tableName + " from eb_trade  where autoid in (" + string.Join(",", tidList.ToArray()) + ")";
                        SqlDB.ExecuteNonQuery(tx, SqlDB.Conn,cmmdText);
                        // The user name has single quotes doubled so it stays inside its N'...'
                        // literal. The fixed text labels the entry as a manual split.
                        string cm = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + tableName + " ', '1', N'手工拆单', '" + (param.LoginInfo.UserInfo.UserName ?? "").Replace("'", "''") + "';";

                        SqlDB.ExecuteNonQuery(tx, SqlDB.Conn, cm);
                    }
                }
                // Commit is also reached on the no-qualifying-trade path, where nothing was
                // changed.
                tx.Commit();
            
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught and rolled back here. Any other exception leaves the
                // method, and the finally block still closes the connection.
                errMsg = ex.Message;
                tx.Rollback();            
            }
            finally
            {
                // Runs on every path so the static connection is not left open for the next
                // caller.
                SqlDB.CloseConn();
            }


            // Holds one new trade autoid per split trade, in group order. It stays empty on
            // validation failure, when nothing qualifies, or after a rollback.
            return newIDList;
        }

        /// <summary>
        /// 判断列表项是否为数字或带引号的字符串常量
        /// </summary>
        private static bool IsSplitListLiteral(string value)
        {
            // Null and empty strings are rejected, so an empty list item can never reach the IN
            // clause.
            if (string.IsNullOrEmpty(value))
                return false;
            string v = value.Trim();
            long n;
            // Integer style allows surrounding spaces and a leading sign, so "42" and "-7" pass.
            // Decimals such as "1.5" fall through to the quote check and fail.
            if (long.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out n))
                return true;
            // An optional N prefix (either case) is dropped so that N'abc' is checked like 'abc'.
            if (v.StartsWith("N", StringComparison.OrdinalIgnoreCase))
                v = v.Substring(1);
            // Accepts a single quoted literal whose inner quotes are only doubled pairs. For
            // example, 'a''b' passes, while 'a'b' and bare text such as abc fail.
            return v.Length >= 2 && v[0] == '\'' && v[v.Length - 1] == '\''
                && !v.Substring(1, v.Length - 2).Replace("''", "").Contains("'");
        }


    }
}
