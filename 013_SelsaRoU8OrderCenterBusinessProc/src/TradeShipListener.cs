using SelsaRo.U8.EB.CommonSDK;
using System.Data.SqlClient;
using SelsaRo.U8.EB.Common;
using System.Data.OleDb;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Listener for the trade ship event; it does nothing yet, even when the event succeeds.
    /// </summary>
    public class TradeShipListener : SelsaRo.U8.EB.Common.Event.IListener
    {
        #region IListener 成员

        public void ActionCompleted(SelsaRo.U8.EB.Common.Event.IEvent e)
        {
            if (e.EventSuccessd)
            {
            }
        }

    }
    #endregion
}
