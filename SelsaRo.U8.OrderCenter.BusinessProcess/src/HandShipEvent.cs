/*
 * Defines two IEvent wrappers with the same shape, one for offline shipping and one for merged
 * shipping. Each stores the ObjParam and IsSysRequest given to its constructor. DoEvent builds the
 * matching BP (TradeHandShipBP or TradeMergeShipBP), copies both values onto it and calls Do. The
 * boolean that Do returns becomes EventSuccessd, so callers must run DoEvent before reading that
 * flag.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 线下发货事件
    /// </summary>
    public class HandShipEvent : IEvent
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="objParam"></param>
        /// <param name="isSysRequest"></param>
        public HandShipEvent(ObjParam objParam, bool isSysRequest)
        {
            this._objParam = objParam;
            this._isSysRequest = isSysRequest;
        }

        private ObjParam _objParam;
        /// <summary>
        /// trade数据实体
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        private bool _isSysRequest;
        /// <summary>
        /// 是否系统调用
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// Initialised to false, so it reads false before DoEvent runs and also when Do throws.
        /// </summary>
        private bool _eventSuccessd = false;
        /// <summary>
        /// 事件执行是否成功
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

        /// <summary>
        /// 执行方法
        /// </summary>
        public void DoEvent()
        {
            // The BP is created fresh on each call; only IsSysRequest and ObjParam are carried
            // over, and they must be set before Do.
            TradeHandShipBP handShipBP = new TradeHandShipBP();
            handShipBP.IsSysRequest = IsSysRequest;
            handShipBP.ObjParam = this.ObjParam;
            this.EventSuccessd =handShipBP.Do();
        }
    }
    /// <summary>
    /// 发货合单事件
    /// </summary>
    public class MergeShipEvent : IEvent
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="objParam"></param>
        /// <param name="isSysRequest"></param>
        public MergeShipEvent(ObjParam objParam, bool isSysRequest)
        {
            this._objParam = objParam;
            this._isSysRequest = isSysRequest;
        }

        private ObjParam _objParam;
        /// <summary>
        /// trade数据实体
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        private bool _isSysRequest;
        /// <summary>
        /// 是否系统调用
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// Same rule as the offline event: false until DoEvent stores the merge BP result.
        /// </summary>
        private bool _eventSuccessd = false;
        /// <summary>
        /// 事件执行是否成功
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

        /// <summary>
        /// 执行方法
        /// </summary>
        public void DoEvent()
        {
            // Unlike the approval event, no pre-merge step runs here; the parameter goes to
            // TradeMergeShipBP as it stands.
            TradeMergeShipBP mergeShipBP = new TradeMergeShipBP();
            mergeShipBP.IsSysRequest = IsSysRequest;
            mergeShipBP.ObjParam = this.ObjParam;
            this.EventSuccessd = mergeShipBP.Do();
        }
    }
}
