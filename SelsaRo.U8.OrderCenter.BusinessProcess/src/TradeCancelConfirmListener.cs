namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 取消发货确认监听器
    /// </summary>
    public class TradeCancelConfirmListener : IListener
    {
        #region IListener 成员

        /// <summary>
        /// Listener whose ActionCompleted checks the event's EventSuccessd but takes no action in
        /// either case.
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
