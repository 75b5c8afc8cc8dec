/*
 * Runs trade shipping as an IEvent: the constructor stores the parameters, and DoEvent hands them
 * to a new TradeShipBP and records whether its Do call succeeded.
 */
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using ADODB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class ShipEvent : IEvent
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
        /// <summary>
        /// False until DoEvent runs, then holds the result of the latest Do call.
        /// </summary>
        private bool _eventSuccessd;

        public ShipEvent(ObjParam objParam, bool isSysRequest)
        {
            _objParam = objParam;
            _isSysRequest = isSysRequest;
        }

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

        #region IEvent Members

        /// <summary>
        /// Properties are read at call time, so values changed after construction are the ones
        /// passed on.
        /// </summary>
        public void DoEvent()
        {
            TradeShipBP event1 = new TradeShipBP();
            event1.IsSysRequest = this.IsSysRequest;
            event1.ObjParam = this.ObjParam;
            this.EventSuccessd = event1.Do();
        }

        #endregion
    }
}
