/*
 * Listener for the unapprove action; ActionCompleted checks EventSuccessd but does nothing in
 * either case.
 */
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeUnApproveListener : IListener
    {
        #region IListener 成员

        public void ActionCompleted(IEvent e)
        {
            if (e.EventSuccessd)
            {

            }
        }

        #endregion
    }
}
