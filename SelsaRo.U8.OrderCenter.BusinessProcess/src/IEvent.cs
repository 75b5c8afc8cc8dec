

/*
 * Contract for one order operation: set ObjParam and IsSysRequest, call DoEvent, then read
 * EventSuccessd for its outcome.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public interface IEvent
    {
        #region 属性
        ObjParam ObjParam
        {
            get;
            set;
        }

        bool IsSysRequest
        {
            get;
            set;
        }

        bool EventSuccessd
        {
            get;
            set;
        }
        #endregion

        void DoEvent();
    }
}
