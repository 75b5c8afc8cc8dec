namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 合并发货监听器
    /// </summary>
    public class TradeMergeShipListener : IListener
    {
        #region IListener 成员

        /// <summary>
        /// Listener that tests EventSuccessd on the completed event and then does nothing in either
        /// branch.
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
