/*
 * Listener whose ActionCompleted checks whether the event succeeded but takes no action in either
 * case.
 */
using System.Data.SqlClient;
using System.Data.OleDb;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeShipListener : IListener
    {
        #region IListener 成员

        public void ActionCompleted(IEvent e)
        {
            if (e.EventSuccessd)
            {
            }
        }

    }
    #endregion
}
