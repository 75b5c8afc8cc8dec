/*
 * Wraps the ship-confirm cancellation as an IEvent. The constructor captures the ObjParam and
 * IsSysRequest. DoEvent copies both onto a new TradeCancelShipConfirmBP, runs its Do and keeps the
 * boolean result in EventSuccessd.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 销售取消确认事件 Add 2016-2-1
    /// </summary>
    public class CancelConfirmEvent : IEvent
    {
        /// <summary>
        /// 构造函数 add 2016-2-1
        /// </summary>
        /// <param name="objParam"></param>
        /// <param name="isSysRequest"></param>
        public CancelConfirmEvent(ObjParam objParam, bool isSysRequest)
        {
            this._objParam = objParam;
            this._isSysRequest = isSysRequest;
        }

        private ObjParam _objParam;
        /// <summary>
        /// trade数据实体 Add 2016-2-1
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        private bool _isSysRequest;
        /// <summary>
        /// 是否系统调用 Add 2016-2-1
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// False until DoEvent assigns the BP result, and not changed if Do throws.
        /// </summary>
        private bool _eventSuccessd = false;
        /// <summary>
        /// 事件执行是否成功 Add 2016-2-1
        /// </summary>
        public bool EventSuccessd
        {
            get
            {
                return _eventSuccessd;
            }
            set
            {
                _eventSuccessd = value;
            }
        }

        public void DoEvent()
        {
            // A new BP is built on every call, so repeated DoEvent calls share only the ObjParam
            // and the flag, not BP state.
            TradeCancelShipConfirmBP cancelConfirmBP = new TradeCancelShipConfirmBP();
            cancelConfirmBP.IsSysRequest = IsSysRequest;
            cancelConfirmBP.ObjParam = this.ObjParam;
            this.EventSuccessd = cancelConfirmBP.Do();
        }
    }
}
