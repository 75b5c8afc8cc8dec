/*
 * Splits one trade, an EB_Trade row with its EB_Order lines, into several new trades inside a
 * single SQL transaction. Each SplitObj group becomes one new EB_Trade copied from the original,
 * taken in ascending key order. Its lines are either moved whole or divided by quantity, with
 * money and storage amounts shared by ratio. Discount and platform-discount lines are then
 * apportioned to each new trade by the goods payment it received. Finally the header totals of
 * every involved trade are rebuilt from a summary view, zero platform-discount lines are removed
 * and an operation log is written before the commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.Framework.Login.BO;
using SelsaRo.U8.Framework.LoginContext;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        #region 淘宝拆单
        /// <summary>
        /// 拆单
        /// </summary>
        public static List<string> SplitTrade(long autoid, string ufts, Dictionary<int, List<SplitObj>> dicSplit, string cnString, ref string errMsg, ref string newCode, ObjParam _objParam)
        {
            // Collects the EB_Trade autoids of the new trades as strings, in creation order. It is
            // also the return value, so after a rollback it can still hold ids added before the
            // error; errMsg, not the list, tells success.
            List<string> result = new List<string>();
            // Filled only after every group is processed: the original autoid followed by every
            // new id. It serves as the IN list for the total rebuild, the cleanup and the log.
            List<string> listAutoID = new List<string>();
            errMsg = "";
            newCode = "";
            // Both checks run, so when both fail the second message overwrites the first. Any
            // message returns an empty list before a connection is opened.
            if (!(autoid > 0)) errMsg = "订单ID传入错误";
            if (dicSplit == null || dicSplit.Count == 0) errMsg = "拆单条件传入错误";
            if (errMsg.Length > 0) return result;
            // Sorting fixes which group gets which split number: the smallest key is processed
            // first and gets splitindex 0, the next gets 1, and so on.
            var dicSps = (from p in dicSplit orderby p.Key select p).ToDictionary(pair => pair.Key, pair => pair.Value);//字典经过这步就是有序列表了
            // Read before the connection opens. Only the value "order" matters, at the end of the
            // method, where it picks summed weight instead of maximum weight.
            string cExpressWeightBy = GetAccInfoStr("cExpressWeightBy", null, null);//按订单按商品
            SqlDB.ConnectionString = cnString;
            SqlDB.OpenConn();
            // Every statement below runs on SqlDB.Conn inside this one transaction. The commit at
            // the end publishes the whole split and its log together, and a SqlException rolls all
            // of it back.
            SqlTransaction tran = SqlDB.Conn.BeginTransaction();
            try
            {
                // This no-op update acts as an optimistic concurrency check. It matches only while
                // the trade still has this autoid and its utfs, converted to money and formatted
                // as text, equals the ufts the caller read. As an update it also holds the row
                // lock for the rest of the transaction.
                string updSql = "update EB_Trade set trade_memo = trade_memo where autoid = " + autoid + " and  ltrim(rtrim(CONVERT(CHAR, CONVERT(MONEY, utfs),2))) = N'" + ufts.Trim().Replace("'", "''") + "';select @@rowCount;";

                object objStatus = SqlDB.ExecuteScalar(tran, SqlDB.Conn, updSql);
                // The transaction is rolled back and the method returns without a commit.
                if (objStatus == null || (int)objStatus == 0) { errMsg = "订单已被修改或删除,无法进行拆单!"; tran.Rollback(); return result; };
                // Four result sets come back in one round trip. Table 0 is the header: code
                // through EB_GetSplitCode, freight and platform discount. Table 1 holds the
                // discount lines. Table 2 is the payment sum of plain goods lines that are not
                // discount, freight, service or platform-discount lines. Table 3 holds the
                // platform-discount lines.
                string sql = "select dbo.EB_GetSplitCode(cTradeCode) as cTradeCode,isnull(post_fee,0) as post_fee,isnull(iebplatdiscount,0) as iebplatdiscount from EB_Trade where autoid = " + autoid + ";";
                sql += "select autoid,parentid,isnull(payment,0) as payment,isnull(discount_fee,0) as discount_fee,isnull(adjust_fee,0) as adjust_fee  from eb_order where parentid = " + autoid + " and isdiscount = 1 ;";
                sql += "SELECT SUM(isnull(payment,0)) AS payment FROM  EB_Order where parentid = " + autoid + " and isnull(isdiscount,0) = 0 and isnull(ispostfee,0) = 0 and isnull(isservice,0) = 0 and isnull(isebplatdiscount,0) = 0;";
                sql += "select autoid,parentid,isnull(payment,0) as payment,isnull(discount_fee,0) as discount_fee ,isnull(adjust_fee,0) as adjust_fee from eb_order where parentid = " + autoid + " and isnull(isebplatdiscount,0) = 1 ;";
                DataSet ds = SqlDB.ExecuteDataSet(tran, SqlDB.Conn, sql);
                // Base code passed to GetSplitNo for every group. Rows[0] exists because the
                // concurrency update above matched this autoid.
                string cTradeCode = ds.Tables[0].Rows[0]["cTradeCode"].ToString();//原cCode
                // The discount rows are a snapshot taken before any split, so their amounts stay
                // the original totals for the whole loop.
                List<DataRow> DrDis = new List<DataRow>();
                if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                {
                    DrDis = AsEnumerable(ds.Tables[1]).ToList();
                }
                List<DataRow> DrDisA = new List<DataRow>();
                if (ds.Tables[3] != null && ds.Tables[3].Rows.Count > 0)
                {
                    DrDisA = AsEnumerable(ds.Tables[3]).ToList();
                }

                // All three are keyed by the autoid of a discount or platform-discount line and
                // hold running totals across every group. Each original line is therefore set to
                // its snapshot value minus everything moved so far, not just minus this group's
                // share.
                Dictionary<string, decimal> dicDis = new Dictionary<string, decimal>();//调整商品调整金额字典，调整金额可以变成负数
                Dictionary<string, decimal> dicDisA = new Dictionary<string, decimal>();//调整优惠金额字典,优惠金额可以变成负数
                Dictionary<string, decimal> dicPayA = new Dictionary<string, decimal>();//调整商品实付金额字典
                DataRow drEBSum = ds.Tables[2].Rows[0];
                // Denominator for both apportionments below. It counts only plain goods lines, so
                // with 200.00 of goods and a new trade taking 50.00 the share is 0.25.
                decimal ebsum = Convert.ToDecimal(drEBSum["payment"]);
                decimal ebrdiscount = Convert.ToDecimal(ds.Tables[0].Rows[0]["iebplatdiscount"]);//平台优惠
                int splitindex = 0;//记录拆单的次数
                foreach (int itemp in dicSps.Keys)
                {//遍历字典的每个组合拆分出一个新单来
                    // GetSplitNo builds the new trade code from the base code and the running
                    // index. newCode gathers every one as " [code] " for the caller.
                    string splitNo = GetSplitNo(cTradeCode, splitindex);//指定的拆分号
                    newCode = newCode + " [" + splitNo + "] ";
                    // Copies the original header into a new EB_Trade with the split code as
                    // cTradeCode, an empty cApproveLog, the four jd_coupon columns 0 and
                    // ipackagecnt 1. The copied amount columns are overwritten by the rebuild at
                    // the end. @@IDENTITY yields the new autoid that parents the lines below.
                    string cSplitID = SqlDB.ExecuteScalar(tran, SqlDB.Conn, "" +
                         "insert into EB_Trade (tid,title,num_iid,num,total_fee,discount_fee,adjust_fee,"
                        + "	post_fee,payment,promotion,buyer_nick,buyer_message,receiver_name,receiver_state,"
                        + "	receiver_city,receiver_district,receiver_address,receiver_zip,receiver_mobile,"
                        + "	receiver_phone,buyer_email,seller_memo,created,pay_time,modified,end_time,"
                        + "	invoice_name,shipping_type,alipay_id,buyer_alipay_no,alipay_no,seller_cod_fee,"
                        + "	buyer_cod_fee,cod_fee,express_agency_fee,has_post_fee,trade_memo,"
                        + "	seller_flag,has_yfx,yfx_fee,yfx_id,point_fee,real_point_fee,status,type,is_lgtype,"
                        + "	is_brand_sale,is_force_wlb,buyer_area,buyer_obtain_point_fee,"
                        + "	trade_from,alipay_warn_msg,cod_status,can_rate,service_orders,"
                        + "	commission_fee,snapshot,seller_rate,buyer_rate,consign_time,available_confirm_fee,"
                        + "	received_payment,timeout_action_time,is_3D,cShopID,cTradeCode,sysStatus,isHold,"
                        + "	isUpload,isCollection,isClosed,isBlend,cExpressCoID,cSOCode,cShipCode,"
                        + "	cAPBillCode,cApproveLog,isInvoice,cInvoiceCode,cCusCode,cDepCode,cPersonCode,"
                        + "	cSTCode,cShipMode,cSSCode,cConfirmer,dConfirmTime,cBizAuditer,dBizAuditTime,"
                        + "	cFinAuditer,dFinAuditTime,cCloser,dCloseTime,dEffectiveTime,dShipTime,dUploadTime,"
                        + "	dCollectionTime,cBlender,dBlendTime,fRefundMny,cDefine1,cDefine2,cDefine3,cDefine4,"
                        + "	cDefine5,cDefine6,cDefine7,cDefine8,cDefine9,cDefine10,cDefine11,cDefine12,cDefine13,"
                        + "	cDefine14,cDefine15,cDefine16,cModifier,dModifyTime,cSOID,cShipID,"
                        + "	cAPBillID,cBlendGUID,cShipPrintStatus,cExcoPrintStatus,bCreateMember,"
                        + "	bUpdateMember,isPickSelf,cFenxiaoType,applier_nick,receiver_card_id,cTradeID,"
                        + "	tc_order_id,buyer_payment,cbustype,cstorecode,istoretype,cPlatMemberCode,"
                        + "	cPlatMemberID,cProvinceID,cCityID,cContyID,cPickupCode,bOfflinePointed,bPrePaid,"
                        + "	fStorageOffsetSum,fStorageDiscountSum,jd_coupon_card,jd_coupon_jingdou,jd_coupon_mobile,"
                        + "	jd_coupon_ticket,is_sh_ship,dsenddate,dappointdate,cappointtime,ibiztype,btradeposted,"
                        + "	bmainorder,cpickprintstatus,iinvoicetype,seller_memo_online,cinvoicetaxpayernum,"
                        + "	cinvoicecompanyaddr,cinvoicecompanyphone,cinvoicecompanybank,cinvoicecompanyaccount,ipackagecnt) "
                        + "	select tid,title,num_iid,num,total_fee,discount_fee,adjust_fee,"
                        + "	post_fee,payment,promotion,buyer_nick,buyer_message,receiver_name,receiver_state,"
                        + "	receiver_city,receiver_district,receiver_address,receiver_zip,receiver_mobile,"
                        + "	receiver_phone,buyer_email,seller_memo,created,pay_time,modified,end_time,"
                        + "	invoice_name,shipping_type,alipay_id,buyer_alipay_no,alipay_no,seller_cod_fee,"
                        + "	buyer_cod_fee,cod_fee,express_agency_fee,has_post_fee,trade_memo,"
                        + "	seller_flag,has_yfx,yfx_fee,yfx_id,point_fee,real_point_fee,status,type,is_lgtype,"
                        + "	is_brand_sale,is_force_wlb,buyer_area,buyer_obtain_point_fee,"
                        + "	trade_from,alipay_warn_msg,cod_status,can_rate,service_orders,"
                        + "	commission_fee,snapshot,seller_rate,buyer_rate,consign_time,available_confirm_fee,"
                        + "	received_payment,timeout_action_time,is_3D,cShopID,N'" + splitNo + "',sysStatus,isHold,"
                        + "	isUpload,isCollection,isClosed,isBlend,cExpressCoID,cSOCode,cShipCode,"
                        + "	cAPBillCode,N'' as cApproveLog,isInvoice,cInvoiceCode,cCusCode,cDepCode,cPersonCode,"
                        + "	cSTCode,cShipMode,cSSCode,cConfirmer,dConfirmTime,cBizAuditer,dBizAuditTime,"
                        + "	cFinAuditer,dFinAuditTime,cCloser,dCloseTime,dEffectiveTime,dShipTime,dUploadTime,"
                        + "	dCollectionTime,cBlender,dBlendTime,fRefundMny,cDefine1,cDefine2,cDefine3,cDefine4,"
                        + "	cDefine5,cDefine6,cDefine7,cDefine8,cDefine9,cDefine10,cDefine11,cDefine12,cDefine13,"
                        + "	cDefine14,cDefine15,cDefine16,cModifier,dModifyTime,cSOID,cShipID,"
                        + "	cAPBillID,cBlendGUID,cShipPrintStatus,cExcoPrintStatus,bCreateMember,"
                        + "	bUpdateMember,isPickSelf,cFenxiaoType,applier_nick,receiver_card_id,cTradeID,"
                        + "	tc_order_id,buyer_payment,cbustype,cstorecode,istoretype,cPlatMemberCode,"
                        + "	cPlatMemberID,cProvinceID,cCityID,cContyID,cPickupCode,bOfflinePointed,bPrePaid,"
                        + "	fStorageOffsetSum,fStorageDiscountSum,0,0,0,"
                        + "	0,is_sh_ship,dsenddate,dappointdate,cappointtime,ibiztype,btradeposted,"
                        + "	bmainorder,cpickprintstatus,iinvoicetype,seller_memo_online,cinvoicetaxpayernum,"
                        + "	cinvoicecompanyaddr,cinvoicecompanyphone,cinvoicecompanybank,cinvoicecompanyaccount,1 "
                        + "   from EB_Trade where autoid = " + autoid + ";select @@IDENTITY;").ToString();
                    result.Add(cSplitID);
                    // Totals the goods payment this group moves into the new trade, from whole
                    // moved lines and from split shares. It drives both discount apportionments
                    // after the line loop.
                    decimal splitSum = 0;
                    decimal oriPrice = 0;//每个订单的单价
                    decimal oriPayment = 0;//每个订单的总实付
                    decimal oriDiscount = 0;//每个订单的总优惠
                    decimal oriAdjust = 0;//每个订单的总调整金额
                    decimal oriTotal = 0;//每个订单的总商品金额
                    decimal splitpayment = 0;//每个订单的拆分总实付
                    decimal splitdiscount = 0;//每个订单的拆分总优惠
                    decimal splitadjust = 0;//每个订单的拆分总调整金额
                    decimal splittotal = 0;//每个订单的拆分商品金额
                    decimal baseTrans = 0;//分摊比例
                    decimal _fStorageOffsetMoney = 0;
                    decimal _fStorageDiscountMoney = 0;
                    decimal _fStorageOffset = 0;
                    decimal _fStorageDiscount = 0;
                    string updOriSql = "";
                    string addSpliSql = "";
                    string orderItemSql = "";
                    string orderGuid = "";
                    foreach (SplitObj so in dicSps[itemp])
                    {//遍历每一个订单
                        // Amounts are read inside the transaction, so they reflect what earlier
                        // groups already executed. This group's own changes are only queued in
                        // updOriSql and are not yet visible here.
                        DataSet oridt = SqlDB.ExecuteDataSet(tran, SqlDB.Conn, "select isnull(payment,0) as payment,isnull(discount_fee,0) as discount_fee,isnull(adjust_fee,0) as adjust_fee,isnull(total_fee,0) as total_fee,price,isnull(fStorageOffsetMoney,0) as fStorageOffsetMoney ,isnull(fStorageDiscountMoney,0) as fStorageDiscountMoney  from eb_order where autoid = " + so.ID);
                        DataRow oriRow = oridt.Tables[0].Rows[0];
                        oriPrice = Convert.ToDecimal(oriRow["price"]);
                        oriPayment = Convert.ToDecimal(oriRow["payment"]);
                        oriDiscount = Convert.ToDecimal(oriRow["discount_fee"]);
                        oriAdjust = Convert.ToDecimal(oriRow["adjust_fee"]);
                        oriTotal = Convert.ToDecimal(oriRow["total_fee"]);
                        _fStorageDiscountMoney = Convert.ToDecimal(oriRow["fStorageDiscountMoney"]);
                        _fStorageOffsetMoney = Convert.ToDecimal(oriRow["fStorageOffsetMoney"]);
                        // OriNum 0 means no quantity stays behind. The line and its EB_OrderSub
                        // rows are re-parented to the new trade unchanged, and its whole payment
                        // counts toward splitSum.
                        if (so.OriNum == 0)
                        {//新的订单行直接调换所属父单对象即可
                            updOriSql += "update EB_Order set ParentID = " + cSplitID + " where AutoID = " + so.ID + ";"
                                      +  "update EB_OrderSub set iTradeID = " + cSplitID + " where parentID = " + so.ID + ";";
                            splitSum = splitSum + oriPayment;
                            continue;
                        }
                        //算出本次拆分数量占总数量的百分比
                        baseTrans = so.SplitNum / (so.SplitNum + so.OriNum);
                        // The goods amount is price times moved quantity, not a ratio share. Price
                        // 12.50 and SplitNum 2 give 25.00, and the original line keeps the rest of
                        // its total.
                        splittotal = decimal.Round(oriPrice * so.SplitNum, 2, MidpointRounding.AwayFromZero);//拆分商品金额=单价*数量
                        oriTotal = oriTotal - splittotal;//新的原单商品金额=原商品金额-拆分商品金额
                        // Each share is rounded to two places away from zero and the original
                        // keeps the exact remainder, so both lines add back to the value read
                        // above. From 100.00, a share of 33.335 becomes 33.34 and the original
                        // keeps 66.66.
                        splitpayment = decimal.Round(oriPayment * baseTrans, 2, MidpointRounding.AwayFromZero);//计算新单的实付
                        oriPayment = oriPayment - splitpayment;//计算原单据的实付
                        splitdiscount = decimal.Round(oriDiscount * baseTrans, 2, MidpointRounding.AwayFromZero);//计算新单的优惠
                        oriDiscount = oriDiscount - splitdiscount; //计算原单据的优惠
                        splitadjust = decimal.Round(oriAdjust * baseTrans, 2, MidpointRounding.AwayFromZero);//计算新单的调整金额
                        oriAdjust = oriAdjust - splitadjust;//计算原单据的调整金额
                        // Storage offset and storage discount money use the same ratio, rounding
                        // and remainder rule as the amounts above.
                        _fStorageDiscount = decimal.Round(_fStorageDiscountMoney * baseTrans, 2, MidpointRounding.AwayFromZero);
                        _fStorageOffset = decimal.Round(_fStorageOffsetMoney * baseTrans, 2, MidpointRounding.AwayFromZero);
                        _fStorageDiscountMoney = _fStorageDiscountMoney - _fStorageDiscount;
                        _fStorageOffsetMoney = _fStorageOffsetMoney - _fStorageOffset;
                        // The new EB_Order autoid is never read back. This fresh guid goes into
                        // the copied line and is later the only way to find it when its sub rows
                        // are copied.
                        orderGuid = Guid.NewGuid().ToString();
                        // Queues two statements. The first inserts a copy of the line under the
                        // new trade with the moved quantity and split shares, and with
                        // cRefundState, refund_num, refund_fee and isservice zeroed. The second
                        // sets the original line to the remaining quantity and amounts.
                        updOriSql += "insert into EB_Order(parentID,oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,price,num,discount_fee,adjust_fee,total_fee,payment,modified,status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee"
                                    + ",cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37"
                                    + ",cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,isGift,bInPromotion,cRefundState,refund_num,refund_fee,guid,dPreMoDate,fStorageOffsetMoney ,fStorageDiscountMoney"
                                    + ",isservice,logistics_company,invoice_no,store_code,oriItemCode,oriItemName  "
                                    + " ) select "
                                    + cSplitID + ","
                                    + "oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,"
                                    + "price," + so.SplitNum + "," + splitdiscount + "," + splitadjust + "," + splittotal + "," + splitpayment + ",modified,status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,"
                                    + "seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee"
                                    + ",cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37"
                                    + ",cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,"
                                    + "isGift,"
                                    + "bInPromotion,0,0,"
                                    + "0.00,N'" + orderGuid + "',dPreMoDate," + _fStorageOffset + "," + _fStorageDiscount
                                    + ",0,logistics_company,invoice_no,store_code,oriItemCode,oriItemName"
                                    + "  from EB_Order where autoid = " + so.ID + ";update EB_Order set "
                                    + "payment = " + oriPayment + ",discount_fee = " + oriDiscount + ","
                                    + "adjust_fee = " + oriAdjust + ",num = " + so.OriNum + ",total_fee = " + oriTotal
                                    + ", fStorageOffsetMoney = " + _fStorageOffsetMoney + ",fStorageDiscountMoney= " + _fStorageDiscountMoney + "  "
                                    + " where autoid = " + so.ID + " ;";

                        // Only the moved share counts here; the part left on the original line
                        // stays out of the discount base.
                        splitSum += splitpayment;//新的订单的金额统计，之后需要用这个金额来分摊折扣
                        int count = 0;
                        // Sub rows are handled only when the original line has any; count(1)
                        // returns an int, matching the cast.
                        count = (int)SqlDB.ExecuteScalar(tran, SqlDB.Conn, "select count(1) from EB_OrderSub where parentid = " + so.ID);//订单子件表有数据则更新，没数据则不更新
                        if (count > 0)
                        {
                            // Copies each sub row of the original line to the new line matched by
                            // guid, with iTradeID set to the new trade. iItemNum becomes iUsedNum
                            // times the moved quantity, rounded, so iUsedNum 3 and SplitNum 2 give
                            // 6.
                            addSpliSql += "insert into EB_OrderSub (iTradeID,parentID,cItemID,cInvCode,iUsedNum,iItemNum,"
                                        + "cfree1,cfree2,cfree3,cfree4,cfree5,cfree6,cfree7,cfree8,cfree9,cfree10,ilineno,iRate,guid,dPreMoDate) "
                                        + " select b.parentID,b.autoID,a.cItemID,a.cInvCode,a.iUsedNum,round(a.iUsedNum * b.num, 0),"
                                        + "a.cfree1,a.cfree2,a.cfree3,a.cfree4,a.cfree5,a.cfree6,a.cfree7,a.cfree8,a.cfree9,a.cfree10,a.ilineno,a.iRate,b.guid,a.dPreMoDate "
                                        + "from EB_OrderSub a inner join EB_order b on "
                                        + "a.parentid = " + so.ID + " and b.guid = '" + orderGuid + "';";
                            // Rescales the original sub rows to the quantity left, so iUsedNum 3
                            // with OriNum 1 gives 3.
                            orderItemSql += "update EB_OrderSub set iItemNum = round(iUsedNum * " + so.OriNum + ", 0) "
                                          + "where parentID = " + so.ID + ";";
                        }
                    }
                    // Order matters. The line inserts must run before addSpliSql, whose join needs
                    // the new line's guid to exist. orderItemSql then touches only rows still
                    // parented to the original line.
                    SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, updOriSql);

                    if (addSpliSql.Length > 0)
                    {
                        SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, addSpliSql);
                    }

                    if (orderItemSql.Length > 0)
                    {
                        SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, orderItemSql);
                    }
                    if (DrDis.Count > 0)
                    {//一笔订单如果有多个调整项目可用，应该按照这个比例进行拆解
                        decimal discount = 0;//原调整行剩余的优惠
                        decimal discountsub = 0;//订单应该拆解出来的优惠
                        decimal payment = 0;//原调整行剩余的实付
                        decimal adjsut = 0;
                        decimal adjustRemain = 0;
                        decimal totalfee = 0;
                        string tempautoid = "0";
                        // Share of the plain goods payment that moved: splitSum 50.00 of ebsum
                        // 200.00 gives 0.25. When nothing moved the share is 0 and no discount
                        // line is touched.
                        decimal tempBase = splitSum / ebsum;//分摊比例
                        if (tempBase > 0)
                        {
                            foreach (DataRow dr in DrDis)
                            {
                                tempautoid = dr["autoid"].ToString();
                                // Discount and adjustment are scaled by the share and rounded, and
                                // the new payment is adjustment minus discount. A line with
                                // discount_fee 10.00 and adjust_fee 0 at 0.25 gives discount 2.50
                                // and payment -2.50.
                                discountsub = decimal.Round(Convert.ToDecimal(dr["discount_fee"]) * tempBase, 2, MidpointRounding.AwayFromZero);
                                adjsut = decimal.Round(Convert.ToDecimal(dr["adjust_fee"]) * tempBase, 2, MidpointRounding.AwayFromZero);
                                totalfee = adjsut - discountsub;
                                // Cumulative: if an earlier group took 2.50 from this line and
                                // this group takes 1.50, the running discount becomes 4.00.
                                if (dicDis.ContainsKey(tempautoid))
                                {//代表一个订单同时被拆解到不同的订单里
                                    dicDis[tempautoid] += adjsut;
                                    dicDisA[tempautoid] += discountsub;
                                    dicPayA[tempautoid] += totalfee;
                                }
                                else
                                {
                                    dicDis.Add(tempautoid, adjsut);
                                    dicDisA.Add(tempautoid, discountsub);
                                    dicPayA.Add(tempautoid, totalfee);
                                }
                                // Remainders are the snapshot values minus the running totals.
                                // After the two groups above, a 10.00 discount line is left with
                                // 6.00.
                                discount = Convert.ToDecimal(dr["discount_fee"]) - dicDisA[tempautoid];//计算此行优惠须分摊的差额
                                adjustRemain = Convert.ToDecimal(dr["adjust_fee"]) - dicDis[tempautoid];
                                payment = Convert.ToDecimal(dr["payment"]) - dicPayA[tempautoid];

                                // Inserts the apportioned discount line under the new trade,
                                // copying num and total_fee and setting isservice 0, then writes
                                // the remainders to the original line. These run at once, unlike
                                // the queued line statements.
                                SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, string.Concat("insert into EB_Order(parentID,oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,price,num,discount_fee,adjust_fee,total_fee,payment,modified,status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee"
                                    , ",cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37"
                                    , ",cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,isGift,isservice,logistics_company,invoice_no,store_code ) select "
                                    + cSplitID + ","
                                    + "oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,"
                                    + "price,num," + discountsub + "," + adjsut + ",total_fee,"
                                    + totalfee + ",modified,status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,"
                                    + "seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee"
                                    + ",cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37"
                                    + ",cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,"
                                    + "isGift," + "0," + "logistics_company,invoice_no,store_code "
                                    + " from EB_Order where autoid = " + tempautoid + ";update EB_Order set "
                                    + "payment = " + payment + ",discount_fee = " + discount + ","
                                    + "adjust_fee = " + adjustRemain + "   where autoid = " + tempautoid));
                            }
                        }
                    }

                    // Platform-discount lines are apportioned only when this group moved some
                    // goods payment.
                    if (DrDisA.Count > 0 && splitSum > 0)
                    {
                        decimal payment = 0;
                        decimal adjust = 0;
                        decimal discount = 0;
                        decimal total = 0;
                        decimal adjustRemain = 0;
                        decimal totalfee = 0;
                        string tempautoid = "0";
                        bool isneg = false;
                        // The share is the platform discount over the plain goods sum: 20.00 over
                        // 200.00 gives 0.1, so with splitSum 50.00 the new amount is 5.00.
                        decimal tempBase = ebrdiscount / ebsum;//分摊优惠比例
                        if (tempBase > 0)
                        {
                            foreach (DataRow dr in DrDisA)
                            {
                                tempautoid = dr["autoid"].ToString();
                                // A negative adjust_fee on the line flips the sign of the amount
                                // given to the new trade.
                                if (Convert.ToDecimal(dr["adjust_fee"]) < 0)//调整金额为负，实际优惠为负，
                                {
                                    isneg = true;
                                }
                                totalfee = decimal.Round(splitSum * tempBase, 2, MidpointRounding.AwayFromZero);
                                if (isneg) totalfee = -totalfee;
                                // For these lines the new amount goes into adjust_fee and payment
                                // while discount_fee stays 0. The running totals accumulate the
                                // same way as for the discount lines.
                                total = totalfee;
                                adjust = 0;
                                if (dicDis.ContainsKey(tempautoid))//代表一个订单同时被拆解到不同的订单里
                                {
                                    dicDis[tempautoid] += total;
                                    dicDisA[tempautoid] += adjust;
                                    dicPayA[tempautoid] += totalfee;
                                }
                                else
                                {
                                    dicDis.Add(tempautoid, total);
                                    dicDisA.Add(tempautoid, adjust);
                                    dicPayA.Add(tempautoid, totalfee);
                                }
                                discount = Convert.ToDecimal(dr["discount_fee"]) - dicDisA[tempautoid];//计算此行优惠须分摊的差额
                                adjustRemain = Convert.ToDecimal(dr["adjust_fee"]) - dicDis[tempautoid];
                                payment = Convert.ToDecimal(dr["payment"]) - dicPayA[tempautoid];
                                // Inserts the new platform-discount line with isEBPlatDiscount 1
                                // and isservice 0. It then lowers the original line's adjust_fee
                                // and payment by the running totals; its discount_fee is rewritten
                                // from the snapshot minus the zero running discount.
                                SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, string.Concat("insert into EB_Order(parentID,oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,price,num,discount_fee,adjust_fee,total_fee,payment,modified,status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee"
                                    , ",cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37"
                                    , ",cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,isGift,isservice,isEBPlatDiscount,logistics_company,invoice_no,store_code ) select "
                                    + cSplitID + ","
                                    + "oid,tid,title,num_iid,outer_iid,sku_id,outer_sku_id,sku_properties_name,"
                                    + "price,num," + adjust + "," + total + ",total_fee,"
                                    + totalfee + ",modified,status,item_meal_id,refund_id,is_oversold,is_service_order,item_meal_name,"
                                    + "seller_nick,buyer_nick,refund_status,snapshot,timeout_action_time,buyer_rate,seller_rate,seller_type,cid,cItemID,post_fee,cWhCode,isDiscount,isPostFee"
                                    + ",cDefine22,cDefine23,cDefine24,cDefine25,cDefine26,cDefine27,cDefine28,cDefine29,cDefine30,cDefine31,cDefine32,cDefine33,cDefine34,cDefine35,cDefine36,cDefine37"
                                    + ",cFree1,cFree2,cFree3,cFree4,cFree5,cFree6,cFree7,cFree8,cFree9,cFree10,"
                                    + "isGift," + "0,1," + "logistics_company,invoice_no,store_code "
                                    + " from EB_Order where autoid = " + tempautoid + ";update EB_Order set "
                                    + "payment = " + payment + ",discount_fee = " + discount + ","
                                    + "adjust_fee = " + adjustRemain + "   where autoid = " + tempautoid + ";"));
                            }
                        }
                    }
                    // Advances the split number used by the next group.
                    splitindex++;
                }
                // The original trade comes first, then every new trade, so the rebuild, cleanup
                // and log below cover both sides of the split.
                listAutoID.Add(autoid.ToString());
                listAutoID.AddRange(result);
                // Header amounts of all listed trades are recomputed from EB_View_OrderSumFee. The
                // branches differ only in the weight column: summed weight for "order", maximum
                // weight otherwise.
                if (cExpressWeightBy == "order")
                {
                    SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, "update EB_Trade set num = s.num,total_fee = s.total_fee,payment = s.payment,discount_fee = s.discount_fee"
                           + ",adjust_fee = s.adjust_fee,post_fee = s.post_fee,fStorageOffsetSum = s.fStorageOffsetMoney"
                           + ",fStorageDiscountSum=s.fStorageDiscountMoney,iEBPlatDiscount=s.iEBPlatDiscount,iweight=s.isumweight  "
                           + " from EB_Trade t inner join EB_View_OrderSumFee s on "
                           + " t.autoid = s.parentid  where  t.autoid in (" + string.Join(",", listAutoID.ToArray()) + ")");
                }
                else
                {
                    SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, "update EB_Trade set num = s.num,total_fee = s.total_fee,payment = s.payment,discount_fee = s.discount_fee"
                            + ",adjust_fee = s.adjust_fee,post_fee = s.post_fee,fStorageOffsetSum = s.fStorageOffsetMoney"
                            + ",fStorageDiscountSum=s.fStorageDiscountMoney,iEBPlatDiscount=s.iEBPlatDiscount,iweight=s.imaxweight  "    
                            + " from EB_Trade t inner join EB_View_OrderSumFee s on "
                            + " t.autoid = s.parentid  where t.autoid in (" + string.Join(",", listAutoID.ToArray()) + ")");
                }

                //清理自动创建的 平台折扣金额=0 的子单                            
                SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, "delete eb_order "
                           + " where isnull(payment,0)=0 and isebplatdiscount=1 and parentID in (" + string.Join(",", listAutoID.ToArray()) + ")");

                // The involved ids are written with select into a new table named by
                // CreateWellTableName. EB_PROC_Operationlog then receives a query over that table
                // as text.
                string logTable = CreateWellTableName("logtable", _objParam.LoginInfo);
                string rdSql = "select autoid into  " + logTable + " from eb_trade  where autoid in (" + string.Join(",", listAutoID.ToArray()) + ")";
                SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, rdSql);
                string userName = _objParam.LoginInfo.UserInfo.UserName;
                // The user name has its single quotes doubled because it is embedded in a SQL
                // literal.
                rdSql = "exec EB_PROC_Operationlog  'null', 'null', N' select autoid  from  " + logTable + " ', '1', N'手工拆单', '" + (userName == null ? null : userName.Replace("'", "''")) + "';";
                SqlDB.ExecuteNonQuery(tran, SqlDB.Conn, rdSql);
                // The commit comes after logging, so the log entries and the split become visible
                // together.
                tran.Commit();
            }
            catch (SqlException e)
            {
                // Only SqlException is caught: its message goes to errMsg and the transaction is
                // rolled back. Other exceptions propagate after the finally block closes the
                // connection.
                errMsg = e.Message;
                tran.Rollback();
            }
            finally
            {
                // Runs on every path, including the early return after the concurrency check.
                SqlDB.CloseConn();
            }
            return result;

        }
        #endregion
    }
}
