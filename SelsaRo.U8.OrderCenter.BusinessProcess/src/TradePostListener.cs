namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 订单过账监听器
    /// </summary>
    public class TradePostListener : IListener
    {
        #region IListener 成员

        /// <summary>
        /// ActionCompleted checks EventSuccessd on the event, and both outcomes leave everything
        /// unchanged.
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
