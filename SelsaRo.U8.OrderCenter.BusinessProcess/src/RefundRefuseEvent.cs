/*
 * Event for refusing refunds. DoEvent hands the stored ObjParam and IsSysRequest to RefundRefuseBP
 * and saves its boolean result in EventSuccessd, which listeners then read through IEvent.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 退单拒绝事件
    /// </summary>
    public class RefundRefuseEvent : IEvent
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
        private bool _eventSuccessd;

        public RefundRefuseEvent(ObjParam objParam, bool isSysRequest)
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
            RefundRefuseBP bp = new RefundRefuseBP();
            bp.IsSysRequest = IsSysRequest;
            bp.ObjParam = ObjParam;
            // EventSuccessd is false until DoEvent runs. The BP returns false for an empty id list
            // or when no refund could be refused.
            EventSuccessd = bp.Do();
        }
        #endregion
    }
}
