/*
 * Checks a request's shop id and XML payload, then sends the XML with the caller's token to the
 * switch service's common API and returns its reply as is. Bad input returns a 998 XML error
 * without calling the service; the request and the reply are logged with timestamps.
 */
using System;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class CallCommonAPIBP
    {
        private ObjParam _objParam;
        /// <summary>
        /// 系统请求参数
        /// </summary>
         public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        private bool _isSysRequest;
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }        

        #region 执行规则
        /// <summary>
        /// ObjParam must be set before calling this.
        /// </summary>
        public string Do()
        {
            string _token =this.ObjParam.User_Token;
            string _tokenMsg = "";
            string _msg = "";

            // Only the first failing check is reported: a zero shop id hides an empty XmlStr.
            if (this.ObjParam.ShopID == 0) _tokenMsg = "传入参数 ObjParam.ShopID 值错误";
            else if (this.ObjParam.XmlStr == "") _tokenMsg = "传入参数 ObjParam.XmlStr 值错误";

            if (_tokenMsg.Length > 0)
            {
                // The verbatim string keeps its line breaks and indentation inside the returned
                // XML.
                _msg = @"<commonapi_response>
                                      <code>998</code> 
                                      <msg>";
                _msg += _tokenMsg;
                _msg += "</msg></commonapi_response>";
                return _msg;
            }

            string _url = string.Empty;

            // A new client is created on each call.
            ISwitchService s = new SwitchServiceClient();
            LogHelper.Logger("【" + DateTime.Now.ToString() + "】CallCommonAPIBP:传入参数：" + this.ObjParam.XmlStr + " \r\n");
            string pResult = s.CallCommonAPI(_token, this.ObjParam.XmlStr);
            LogHelper.Logger("【" + DateTime.Now.ToString() + "】CallCommonAPIBP:返回信息：" + pResult + "\r\n");

            return pResult;
        }
        #endregion
    }
}
