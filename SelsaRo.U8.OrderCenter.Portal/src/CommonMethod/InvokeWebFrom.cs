/*
 * Opens a front-end web page inside a FrmWeb window. The address is built from the shared
 * HttpHelper.WebURL and TOKEN, a URL part and optional query parameters. Constructors that take a
 * FrmMain or FormPortal set pop mode, which shows the page as a tab of the portal; the others show
 * it as a modal dialog. The URL is built on each ShowWebFrom call, so the current address and
 * token are used.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CommonMethod
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using SelsaRo.U8.OrderCenter.HttpHelper;
    using SelsaRo.U8.OrderCenter.Portal;
    using SelsaRo.U8.OrderCenter.WS;

    public class InvokeWebFrom
    {
        private string _urlPart;
        private string _httpUrl;
        private string _frmName;
        private int _width;
        private int _height;
        private Dictionary<string, object> _paramDic;
        private FormPortal frmP;
        /// <summary>
        /// When true the page goes into a portal tab through frmP; otherwise it opens as a modal
        /// dialog.
        /// </summary>
        private bool _isPop;
        public InvokeWebFrom(string frmName, string urlPart)
        {
            _urlPart = urlPart;
            _frmName = frmName;
            _width = 1600;
            _height = 1200;
        }

        public InvokeWebFrom(string frmName,string urlPart, int width, int height)
        {
            _urlPart = urlPart;
            _frmName = frmName;
            _width = width;
            _height = height;
        }

        public InvokeWebFrom(FrmMain frmMain, string frmName, string urlPart)
        {
            _urlPart = urlPart;
            _frmName = frmName;
            _width = 1600;
            _height = 1200;
            // The portal is taken from the main form's parent, so this constructor relies on
            // FrmMain being hosted inside a FormPortal.
            frmP = frmMain.ParentForm as FormPortal;
            _isPop = true;
        }

        public InvokeWebFrom(string frmName, string urlPart, Dictionary<string, object> paramDic)
        {
            _urlPart = urlPart;
            _frmName = frmName;
            _paramDic = paramDic;
            _width = 1600;
            _height = 1200;
        } 
        public InvokeWebFrom(string frmName, string urlPart,int width,int height, Dictionary<string, object> paramDic)
        {
            _urlPart = urlPart;
            _frmName = frmName;
            _width = width;
            _height = height;
            _paramDic = paramDic;
        }
        
        public InvokeWebFrom(FrmMain frmMain,string frmName, string urlPart, Dictionary<string, object> paramDic)
        {
            _urlPart = urlPart;
            _frmName = frmName;
            frmP = frmMain.ParentForm as FormPortal;
            _paramDic = paramDic;
            _isPop = true;
        }
        public InvokeWebFrom(FormPortal frmMain, string frmName, string urlPart, Dictionary<string, object> paramDic)
        {
            _urlPart = urlPart;
            _frmName = frmName;
            frmP = frmMain;
            _paramDic = paramDic;
            _isPop = true;
        }

        public void ShowWebFrom()
        {
            // The URL is built first, so a missing address or token throws before any window is
            // created.
            GetHttpUrl();
            if (_isPop)
            {
                FrmWeb frmWeb = new FrmWeb(_frmName, _httpUrl, _width, _height);
                // Any tab with the same name is closed before the new page is shown.
                frmP.OuterTabControlClosePage(_frmName);
                frmP.ShowFormInTabPage(frmWeb, "webfrom", _frmName);
            }
            else
            {
                FrmWeb frmWeb = new FrmWeb(_frmName, _httpUrl, _width, _height);
                frmWeb.ShowDialog();
            }
        }

        private void GetHttpUrl()
        {
            if (string.IsNullOrEmpty(HttpHelper.WebURL))
            {
                throw new Exception("未能取到对应的前端地址，请检查返回登陆信息");
            }
            else
            {
                if (string.IsNullOrEmpty(HttpHelper.TOKEN))
                {
                    throw new Exception("未能取到令牌，请检查返回登陆信息");
                }

                string _paramStr = string.Empty;
                if (_paramDic != null && _paramDic.Keys.Count > 0)
                {
                    foreach (string key in _paramDic.Keys)
                    {
                        // Each parameter is appended as &key=value using its ToString form, so the
                        // list can follow the token directly.
                        _paramStr = _paramStr + "&" + key + "=" + _paramDic[key];
                    }
                }
                // Example: with address W, part P, token T and parameters a=1 and b=2 the URL is
                // WP?token=T&a=1&b=2&yht_access_token=T; with no parameters the middle part is
                // left out. The token is sent under both names.
                if (string.IsNullOrEmpty(_paramStr))
                {
                    _httpUrl = HttpHelper.WebURL + _urlPart + "?token=" + HttpHelper.TOKEN + "&yht_access_token=" + HttpHelper.TOKEN ;
                }
                else
                {
                    _httpUrl = HttpHelper.WebURL + _urlPart + "?token=" + HttpHelper.TOKEN + _paramStr + "&yht_access_token=" + HttpHelper.TOKEN;
                 }
                // The log line holds only the base address and URL part, not the token or
                // parameters.
                WriteLogMsg.Write("InvokeWebFrom请求发货:" + HttpHelper.WebURL + _urlPart);
            }
        }
    }
}
