/*
 * Wraps TradeUnEffectiveBP as an IEvent. The constructor keeps the parameter object and the
 * system-request flag, and DoEvent forwards both and keeps the business process's result.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class UnEffectiveEvent : IEvent
    {
        #region  私有属性

        private ObjParam _objParam;

        private bool _isSysRequest;

        /// <summary>
        /// False from construction until DoEvent assigns the value returned by Do, so an earlier
        /// read reports failure.
        /// </summary>
        private bool _eventSuccessd;
        #endregion

        #region 构造函数
        public UnEffectiveEvent(ObjParam objParam, bool isSysRequest)
        {
            this._objParam = objParam;
            this._isSysRequest = isSysRequest;
        }
        #endregion

        #region IEvent 成员
        public ObjParam ObjParam
        {
            get
            {
                return this._objParam;
            }
            set
            {
                this._objParam = value;
            }
        }

        public bool IsSysRequest
        {
            get
            {
                return this._isSysRequest;
            }
            set
            {
                this._isSysRequest = value;
            }
        }

        public bool EventSuccessd
        {
            get
            {
                return this._eventSuccessd;
            }
            set
            {
                this._eventSuccessd = value;
            }
        }

        /// <summary>
        /// Each call creates its own TradeUnEffectiveBP and copies in the current ObjParam and
        /// IsSysRequest, including any values set after construction; the bool from Do is stored as
        /// EventSuccessd.
        /// </summary>
        public void DoEvent()
        {
            TradeUnEffectiveBP unEffectiveTrade = new TradeUnEffectiveBP();
            unEffectiveTrade.IsSysRequest = this.IsSysRequest;
            unEffectiveTrade.ObjParam = this.ObjParam;
            this.EventSuccessd = unEffectiveTrade.Do();
        }
        #endregion

    }
}
