/*
 * Event for un-approving refunds. DoEvent runs RefundUnApproveBP with this event's parameters and
 * records the result in EventSuccessd, for listeners to check after the call.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 退单弃审事件
    /// </summary>
    public class RefundUnApproveEvent : IEvent
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
        private bool _eventSuccessd;

        public RefundUnApproveEvent(ObjParam objParam, bool isSysRequest)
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
            RefundUnApproveBP bp = new RefundUnApproveBP();
            bp.IsSysRequest = IsSysRequest;
            bp.ObjParam = ObjParam;
            // The properties are read when DoEvent runs, so a change to ObjParam or IsSysRequest
            // after construction reaches the BP. EventSuccessd is false until this runs.
            EventSuccessd = bp.Do();
        }
        #endregion
    }
}
