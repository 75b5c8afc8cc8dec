/*
 * Stores the system access parameters and a portal-call flag for this partial class, each behind a
 * property that reads and writes its backing field directly.
 */
using System.Data.Linq;
using System.Data.SqlClient;



namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public partial class RefundConfirmBP
    {
		private ObjParam _objParam;

		/// <summary>
		/// 门户调用标识，客户端不能传true进来
		/// </summary>
		private bool _isSysRequest;

    
        /// <summary>
        /// 系统访问参数
        /// </summary>
        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
            }
        }
        
        /// <summary>
        /// 门户使用标识
        /// </summary>
        public bool IsSysRequest
        {
            get
            {
                return _isSysRequest;
            }
            set
            {
                // Stores whatever value it is given without checking it, so keeping client
                // requests from setting true depends on the callers.
                _isSysRequest = value;
            }
        }
    }
}
