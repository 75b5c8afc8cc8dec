/*
 * Runs the approval step for the trades in an ObjParam. DoEvent first passes the parameter to
 * EBPubClass.AutoMergeBeforeBizApprove and clears IsUpdate. It then hands the parameter and
 * IsSysRequest to a new TradeBizApproveBP and stores the boolean from its Do in EventSuccessd.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 审核事件 Add 2016-7-21
    /// </summary>
    public class BizApproveEvent : IEvent
    {
        /// <summary>
        /// 构造函数 add 2016-7-21
        /// </summary>
        /// <param name="objParam"></param>
        /// <param name="isSysRequest"></param>
        public BizApproveEvent(ObjParam objParam, bool isSysRequest)
        {
            this._objParam = objParam;
            this._isSysRequest = isSysRequest;
        }

        private ObjParam _objParam;
        /// <summary>
        /// trade数据实体 Add 2016-7-21
        /// </summary>
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        private bool _isSysRequest;
        /// <summary>
        /// 是否系统调用 Add 2016-7-21
        /// </summary>
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        /// <summary>
        /// Stays false until DoEvent completes, and is left unchanged if the merge or the approval
        /// throws.
        /// </summary>
        private bool _eventSuccessd = false;
        /// <summary>
        /// 事件执行是否成功 Add 2016-7-21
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
        /// 执行方法 Add 2016-7-21
        /// </summary>
        public void DoEvent()
        {
            string infoMessage = EBPubClass.AutoMergeBeforeBizApprove(this.ObjParam);
            // Cleared after the merge and before the BP is created, so the approval always sees an
            // empty IsUpdate.
            this.ObjParam.IsUpdate = "";
            TradeBizApproveBP tradeBizApproveBP = new TradeBizApproveBP();
            tradeBizApproveBP.IsSysRequest = IsSysRequest;
            tradeBizApproveBP.ObjParam = this.ObjParam;
            // The event reports whatever Do returns; any exception from Do propagates out of
            // DoEvent.
            this.EventSuccessd = tradeBizApproveBP.Do();
        }
    }
}
