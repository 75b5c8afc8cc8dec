/*
 * Reacts to a completed customer-audit event. When the event succeeded and still carries trade
 * ids, those ids are filtered by the finance-approval waiver check. The ones that pass go through
 * a finance-approval event, which is then handed to the finance-approval listener.
 */
using System;
using System.Collections.Generic;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 客户审核监听者
    /// </summary>
    public class TradeBizApproveListener : IListener
    {
        /// <summary>
        /// 活动完成触发后续动作
        /// </summary>
        /// <param name="e"></param>
        public void ActionCompleted(IEvent e)
        {         
                
            // Failed events, and events whose id list is empty (as the audit step leaves it after
            // a failure), trigger nothing.
            if (e.EventSuccessd)
            { 
                if (e.ObjParam.AutoIDList == null || e.ObjParam.AutoIDList.Count == 0)
                    return;

                #region 财审免审策略
                //无订单列表-直接返回
                LogHelper.Logger("**EB_Log[TradeBizApproveListener-订单客审监听]：财审免审检查开始[" + DateTime.Now.ToString() + "]，检查订单[" + e.ObjParam.AutoIDList.Count.ToString() +  "]张*****************");
           DateTime chkstart = DateTime.Now;
           List<string> fidlist = EBPubClass.CheckFinApproveStrategy(e.ObjParam.AutoIDList, e.ObjParam.ShopID, e.ObjParam.LoginInfo.ConnectionStringForNet);
            TimeSpan tschk = DateTime.Now.Subtract(chkstart);

            LogHelper.Logger("**EB_Log[TradeBizApproveListener-订单客审监听]：财审免审检查结束[" + DateTime.Now.ToString() + "]，用时[" + tschk.TotalSeconds + "]秒*****************");
            //财审免审策略检查通过单据
            if (fidlist.Count > 0)
            {
                //设置上下文对象
                e.ObjParam.AutoIDList = fidlist;
                //继续执行财审处理事件
                FinApproveEvent fev = new FinApproveEvent(e.ObjParam, true);
                //触发事务后续动作
                fev.DoEvent();
                // AutoIDList was replaced with fidlist before the event was built, so the shared
                // ObjParam now lists only those trades. The finance listener is called directly
                // after DoEvent returns.
                IListener listenFinApprove = new TradeFinApproveListener();
                //触发财审动作
                listenFinApprove.ActionCompleted(fev);    
            }

            #endregion
            }



        }
    }
}
