/*
 * Handles a successful trade-confirm event that carries trade IDs. When the account does not post
 * shipped trades to sales orders, trades whose status is in a fixed list are marked uploaded and
 * dropped from the list. The remaining trades may be split by a stored procedure, then checked
 * against the approval strategy, with the time taken logged. Those that pass go into a
 * business-approval event that is run and handed straight to TradeBizApproveListener. Each stage
 * overwrites the event's AutoIDList, so later steps see only what earlier ones kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeConfirmlistener : IListener
    {
        #region IListener 成员

        public void ActionCompleted(IEvent e)
        {
            if (e.EventSuccessd)
            {
                if (e.ObjParam.AutoIDList == null || e.ObjParam.AutoIDList.Count == 0) return;

                //京东交易不走发货单的，上传状态走这个
                if (EBPubClass.GetAccInfo("bShippedTradeToSO") == false)
                {
                    // Each ID becomes an N'' literal with single quotes doubled, e.g. a'b gives
                    // N'a''b'; a null ID gives N''.
                    string idList = string.Join(",", e.ObjParam.AutoIDList.Select(id => "N'" + (id ?? "").Replace("'", "''") + "'").ToArray());
                    string sql = "update EB_Trade set isupload = 1, dUploadTime = getdate(),sysStatus = 'ShipConfirm',bTradePosted=null where autoID in (" +
                        idList + ") and status in (N'WAIT_BUYER_CONFIRM_GOODS',N'TRADE_FINISHED',N'WAIT_GOODS_RECEIVE_CONFIRM',N'FINISHED_L',N'DS_WAIT_BUYER_RECEIVE',N'DS_DEAL_END_NORMAL',N'300',N'1000');";
                    SqlDB.ExecuteNonQuery(e.ObjParam.LoginInfo.ConnectionStringForNet, sql);
                    // Same ID list and status filter as the update, so the IDs read back are the
                    // trades just marked as uploaded.
                    sql = "select autoid from EB_Trade where autoID in (" + idList
                        + ") and status in (N'WAIT_BUYER_CONFIRM_GOODS',N'TRADE_FINISHED',N'WAIT_GOODS_RECEIVE_CONFIRM',N'FINISHED_L',N'DS_WAIT_BUYER_RECEIVE',N'DS_DEAL_END_NORMAL',N'300',N'1000');";
                    DataSet ds = new DataSet();
                    ds = SqlDB.ExecuteDataSet(e.ObjParam.LoginInfo.ConnectionStringForNet, sql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        List<string> tidlist = (from p in EBPubClass.AsEnumerable(ds.Tables[0]) select p["autoID"].ToString()).Distinct().ToList();
                        // Except is a distinct set difference: IDs [1,2,2,3] with [2] matched
                        // leave [1,3].
                        IEnumerable<string> surp = e.ObjParam.AutoIDList.Except(tidlist);//需要确认的订单
                        e.ObjParam.AutoIDList = surp.ToList();//用户确认的订单
                    }
                }
                // Needed because filtering may have removed every ID after the first empty check.
                if (e.ObjParam.AutoIDList.Count == 0) return;


                #region 拆单
                if (EBPubClass.GetAccInfo("bPresellAutoSplit"))
                {
                    e.ObjParam.AutoIDList = EBPubClass.BatchSplitByProc(e.ObjParam.AutoIDList, e.ObjParam);
                }
                #endregion
                string s = "**EB_Log[TradeConfirmlistener-订单确认监听]：客审免审检查开始[" + DateTime.Now.ToString() + "]，检查订单[" + e.ObjParam.AutoIDList.Count + "]张*****************";
                LogHelper.Logger(s);
                DateTime dtbegin = DateTime.Now;

                List<string> ret = EBPubClass.CheckBizApproveStrategy(e.ObjParam.AutoIDList, e.ObjParam.ShopID, e.ObjParam.LoginInfo.ConnectionStringForNet);

                TimeSpan ts = DateTime.Now.Subtract(dtbegin);
                s = "**EB_Log[TradeConfirmlistener-订单确认监听]：客审免审检查结束[" + DateTime.Now.ToString() + "]，用时[" + ts.TotalSeconds + "]秒*****************";
                LogHelper.Logger(s);

                // Only IDs returned by the strategy check reach approval; with none, nothing more
                // happens.
                if (ret.Count > 0)
                {
                    e.ObjParam.AutoIDList = ret;
                    BizApproveEvent biz = new BizApproveEvent(e.ObjParam, true);
                    biz.DoEvent();
                    IListener cc = new TradeBizApproveListener();
                    cc.ActionCompleted(biz);
                }
            }
        }

        #endregion
    }
}
