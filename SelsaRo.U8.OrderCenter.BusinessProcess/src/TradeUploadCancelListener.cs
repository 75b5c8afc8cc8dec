namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 取消上传监听器
    /// </summary>
    public class TradeUploadCancelListener : IListener
    {
        #region IListener 成员

        /// <summary>
        /// Listener that inspects EventSuccessd when an action completes and does nothing with the
        /// outcome.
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
