/*
 * Holds the same ObjParam and IsSysRequest settings as the close process, but Do reads neither and
 * always returns true, so completing a trade changes nothing.
 */
using System.Dynamic;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    //完成
    public class TradeCompleteBP
    {
        private ObjParam _objParam;
        private bool _isSysRequest;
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
        public bool Do()
        {
            return true;
        }
    }
}
