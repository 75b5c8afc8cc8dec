/*
 * Refuses refund orders one id at a time, each in its own transaction on a shared connection. The
 * first update marks an unaudited refund as SELLER_REFUSE_BUYER. If it changes no row (the refund
 * is audited, already refused, or the id is missing), the transaction rolls back and the id is
 * skipped. Otherwise a second batch clears cRefundState on the trade's order lines that no other
 * pending refund still covers. It then releases the trade's hold of type 1 once none of its lines
 * remains in refund state.
 */
using System.Data.SqlClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 退单拒绝BP：未审核的退货单标为卖家拒绝退款(SELLER_REFUSE_BUYER)，
    /// 其订单行不再有其他待处理退货单时清除退款中状态，并解除退货自动挂起
    /// </summary>
    public class RefundRefuseBP
    {
        private ObjParam _objParam;
        private bool _isSysRequest;

        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        public bool Do()
        {
            if (ObjParam.AutoIDList == null || ObjParam.AutoIDList.Count == 0)
                return false;

            int count = 0;
            using (SqlConnection sqlConn = new SqlConnection(ObjParam.LoginInfo.ConnectionStringForNet))
            {
                sqlConn.Open();
                foreach (string id in ObjParam.AutoIDList)
                {
                    SqlTransaction tran = sqlConn.BeginTransaction();
                    SqlCommand cmd = new SqlCommand("update EB_RefundOrder set status = N'SELLER_REFUSE_BUYER' where AutoID = @id and isnull(cAuditer,N'') = N'' and isnull(status,N'') <> N'SELLER_REFUSE_BUYER'", sqlConn, tran);
                    // A non-numeric id throws here and ends the loop, while the ids already
                    // committed stay committed.
                    cmd.Parameters.AddWithValue("@id", long.Parse(id));
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        tran.Rollback();
                        continue;
                    }
                    // Another refund counts as pending when it is unaudited and its status is
                    // neither SELLER_REFUSE_BUYER nor CLOSED. For example, a line covered by
                    // refunds A and B keeps cRefundState = 1 when A is refused while B is still
                    // open.
                    cmd.CommandText = "update o set cRefundState = null from EB_Order o inner join EB_Trade t on t.autoID = o.parentID inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid"
                        + " inner join EB_RefundDetails rd on ro.AutoID = rd.ParentID and rd.cItemOID = o.cItemID where ro.AutoID = @id and o.cRefundState = 1"
                        + " and not exists(select 1 from EB_RefundOrder ro2 inner join EB_RefundDetails rd2 on ro2.AutoID = rd2.ParentID where ro2.cShopID = t.cShopID and ro2.tid = t.tid and rd2.cItemOID = o.cItemID"
                        + " and ro2.AutoID <> @id and isnull(ro2.cAuditer,N'') = N'' and isnull(ro2.status,N'') not in (N'SELLER_REFUSE_BUYER',N'CLOSED'));"
                        + "update t set isHold = 0,iholdtype = null,cHoldReason = N'' from EB_Trade t inner join EB_RefundOrder ro on ro.cShopID = t.cShopID and ro.tid = t.tid where ro.AutoID = @id and t.iholdtype = 1"
                        + " and not exists(select 1 from EB_Order o where o.parentID = t.autoID and o.cRefundState = 1)";
                    cmd.ExecuteNonQuery();
                    tran.Commit();
                    count++;
                }
            }
            // True when at least one id was refused. Ids skipped by the first update's guard don't
            // count.
            return count > 0;
        }
    }
}
