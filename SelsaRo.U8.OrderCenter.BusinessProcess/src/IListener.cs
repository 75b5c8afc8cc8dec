
 

/*
 * Contract for an object that is handed an IEvent once that event's operation has finished.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public interface IListener
    {
        #region 事件触发后操作
        /// <summary>
        /// 订单处理处理完后的操作
        /// </summary>
        /// <param name="e"></param>
        void ActionCompleted(IEvent e);
        #endregion
    }
}
