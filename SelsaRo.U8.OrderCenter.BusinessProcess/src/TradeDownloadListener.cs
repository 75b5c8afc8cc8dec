/*
 * After a successful event, narrows the event's auto-ID list through EBPubClass and, if any IDs
 * remain, runs a confirm event on the same parameters and passes it to a trade-confirm listener.
 */
using System;
using System.Collections.Generic;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeDownloadListener : IListener
    {
        #region IListener 成员

        public void ActionCompleted(IEvent e)
        {
            if (e.EventSuccessd)
            {
                List<string> autoIDList = EBPubClass.RemoveNoPayedTrades(e.ObjParam.AutoIDList, e.ObjParam.LoginInfo.ConnectionStringForNet);
                // A null list ends processing here, and an empty list skips the confirm step too.
                if (autoIDList == null)
                {
                    return;
                }
                if (autoIDList.Count > 0)
                {
                    // The shared parameter object is overwritten before the confirm event is
                    // built, so the confirm step sees only the narrowed IDs.
                    e.ObjParam.AutoIDList = autoIDList;
                    ConfirmEvent ce = new ConfirmEvent(e.ObjParam, true);
                    ce.DoEvent();
                    // The listener is called directly once DoEvent returns.
                    IListener listener = new TradeConfirmlistener();
                    listener.ActionCompleted(ce);
                }
            }

        }
        #endregion
    }
}
