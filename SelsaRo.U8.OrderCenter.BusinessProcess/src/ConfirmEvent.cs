/*
 * Adapts TradeConfirmBP to IEvent. The parameters and system-request flag come from the
 * constructor or the setters. Each DoEvent call copies them onto a fresh TradeConfirmBP, runs Do,
 * and overwrites EventSuccessd with that call's result, so a repeated call reports only the latest
 * run.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 订单确认事件
    /// </summary>
    public class ConfirmEvent : IEvent
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
        private bool _eventSuccessd;

        public ConfirmEvent(ObjParam objParam, bool isSysRequest)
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

        public bool IsSysRequest {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        public bool EventSuccessd {
            get { return _eventSuccessd; }
            set { _eventSuccessd = value; }
        }

        public void DoEvent()
        {
            TradeConfirmBP bp = new TradeConfirmBP();
            bp.IsSysRequest = IsSysRequest;
            bp.ObjParam = ObjParam;
            EventSuccessd = bp.Do();
        }
        #endregion
    }
}
