using SelsaRo.U8.EB.Common.Event;
using System.Data.SqlClient;
using SelsaRo.U8.EB.Common;
using SelsaRo.U8.EB.CommonSDK;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Listener for the trade unapprove event; it does nothing yet, even when the event succeeds.
    /// </summary>
    public class TradeUnApproveListener : IListener
    {
        #region IListener 成员

        public void ActionCompleted(SelsaRo.U8.EB.Common.Event.IEvent e)
        {
            if (e.EventSuccessd)
            {

            }
        }

        #endregion
    }
}
