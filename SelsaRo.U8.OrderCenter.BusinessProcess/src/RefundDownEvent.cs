/*
 * Wraps the refund download as an IEvent. The stored ObjParam and IsSysRequest are copied onto a
 * new RefundDownloadBP. Its Do result then becomes EventSuccessd.
 */
using SelsaRo.U8.OrderCenter.BusinessProcess;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 售退下载
    /// </summary>
    public class RefundDownEvent : IEvent
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="objParam"></param>
        /// <param name="isSysRequest"></param>
        public RefundDownEvent(ObjParam objParam, bool isSysRequest)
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
        /// Holds false until DoEvent assigns the download result; an exception leaves it false.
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

        public void DoEvent()
        {
            // Each DoEvent call builds its own BP; the ObjParam is shared with the caller rather
            // than rebuilt.
            RefundDownloadBP refundDownBP = new RefundDownloadBP();
            refundDownBP.IsSysRequest = IsSysRequest;
            refundDownBP.ObjParam = this.ObjParam;
            this.EventSuccessd = refundDownBP.Do();
        }
    }
}
