/*
 * Listener that receives a finished IEvent and checks whether it reported success through
 * EventSuccessd.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 触发订单上传接口监听器
    /// </summary>
    public class TradeUploadListener : IListener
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
