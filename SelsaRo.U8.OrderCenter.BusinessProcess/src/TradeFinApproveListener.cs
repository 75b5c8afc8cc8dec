
/*
 * Listener whose ActionCompleted checks EventSuccessd and then takes no action in either case, so
 * completed events have no effect.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeFinApproveListener : IListener
    {
        #region Implement IListener interface
        /// <summary>
        /// Event action.
        /// </summary>
        /// <param name="e">The Event.</param>
        public void ActionCompleted(IEvent e)
        {
            if (e.EventSuccessd)
            {
            }
        }
        #endregion
    }
}
