/*
 * Runs TradeOpenBP on behalf of the event pipeline. The constructor stores the ObjParam and
 * system-request flag. DoEvent passes them to a fresh TradeOpenBP, calls Do and saves the returned
 * flag in EventSuccessd.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 订单审核事件
    /// </summary>
    public class OpenEvent : IEvent
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
        /// <summary>
        /// False until DoEvent has run, so reading it earlier says nothing about the outcome.
        /// </summary>
        private bool _eventSuccessd;

        public OpenEvent(ObjParam objParam, bool isSysRequest)
        {
            _objParam = objParam;
            _isSysRequest = isSysRequest;
        }

        #region IEvent 成员

        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        public bool EventSuccessd
        {
            get { return _eventSuccessd; }
            set { _eventSuccessd = value; }
        }
        public void DoEvent()
        {
            // 数据处理，检测，生产调用组件，返回
            TradeOpenBP bp = new TradeOpenBP();
            bp.IsSysRequest = IsSysRequest;
            bp.ObjParam = ObjParam;
            EventSuccessd = bp.Do();
        }
        #endregion
    }
}
