namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 手工发货监听器
    /// </summary>
    public class TradeHandShipListener : IListener
    {
        #region IListener 成员

        /// <summary>
        /// ActionCompleted reads the event's EventSuccessd flag, and nothing happens whether it is
        /// true or false.
        /// </summary>
        public void ActionCompleted(IEvent e)
        {
            if (e.EventSuccessd)
            {
            }
        }
        #endregion
    }
}
