
/*
 * Listener whose ActionCompleted tests the event's EventSuccessd flag but does nothing on either
 * outcome, so every completed event is ignored.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class TradeEffectiveListener : IListener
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
