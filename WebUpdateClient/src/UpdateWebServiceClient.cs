/*
 * Wraps the SOAP proxy for the update service and applies proxy settings from the config file
 * before the two download calls. The constructor points the proxy at the URL from CommonFunction
 * and disables its timeout. GetAllUpdateInfosCompressed and GetFileCompressed each reread the
 * config section for the request type into the private fields and then set service.Proxy from
 * them. UploadFileCompressed and GetUpdateVersion call the service with whatever proxy is already
 * set.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Xml;

namespace WebUpdateClient
{
    public class UpdateWebServiceClient
    {
        private UpdateWebServiceProxy service;

        /// <summary>
        /// Returns the last value set; the setter also pushes it into the proxy, where -1 means no
        /// timeout.
        /// </summary>
        public int TimeOut
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
                service.Timeout = value;
            }
        }
        private int timeout = -1;

        public UpdateWebServiceClient()
        {
            string strURL = CommonFunction.GetRequestURL();
            service = new UpdateWebServiceProxy(strURL);
            // Replaces the proxy's own 120000 ms default, so requests never time out until TimeOut
            // is set.
            service.Timeout = -1;
        }

        public object[] GetAllUpdateInfosCompressed(string type)
        {
            LogManager.WriteLogFile(" GetAllUpdateInfosCompressed "+type);
            // The config file is read again on every call, so changes to it take effect on the
            // next request.
            GetProxyInfo(type);
            SetProxy();
            LogManager.WriteLogFile("SetProxy   End  ");
            LogManager.WriteLogFile("GetAllUpdateInfosCompressed   Start  ");

            return service.GetAllUpdateInfosCompressed(type);
        }


        public UpdateInfos GetFileCompressed(string targetpath, string fpath,string type)
        {
            LogManager.WriteLogFile("  GetFileCompressed(string targetpath, string fpath,string type) ");
            GetProxyInfo(type);
            SetProxy();
            return service.GetFileCompressed(targetpath, fpath, type);
        }

        public string UploadFileCompressed(string version, string fpath, byte[] content)
        {
           return service.UploadFileCompressed(version, fpath, content);
        }

        public string GetUpdateVersion(string requestcsccss)
        {          
            return service.GetUpdateVersion(requestcsccss);
        }
        #region 接口代理设置

        /// <summary>
        /// 补丁下载代理服务器地址
        /// </summary>
        private string _Host;

        /// <summary>
        /// 补丁下载代理端口
        /// </summary>
        private int _Port;

        /// <summary>
        /// 补丁下载代理认证用户名
        /// </summary>
        private string _Username;

        /// <summary>
        /// 补丁下载代理认证密码
        /// </summary>
        private string _Userpwd;

        /// <summary>
        /// 补丁下载代理登录是否需要域
        /// </summary>
        private string _RequireDomain;

        /// <summary>
        /// 补丁下载代理登录域
        /// </summary>
        private string _Domain;

        /// <summary>
        /// 补丁下载代理方式  1-不使用代理   2-使用用户设置的代理     3-使用浏览器设置的代理
        /// </summary>
        private int _Method;

        /// <summary>
        /// 补丁下载代理设置    根据请求代理的类型更改代理信息
        /// </summary>
        /// <param name="type"></param>
        private void GetProxyInfo(string type)
        {
            LogManager.WriteLogFile("根据请求的类型，获取代理信息 CSC 表示补丁更新客户端请求  CSS 表示补丁更新服务端请求 ");
            LogManager.WriteLogFile("默认的UpdateConfig.xml 开始时的配置是 requesttype CSC ，如果是服务器端的请求就修改 CSC为CSS ");
            // Only the exact string EBServerCSC selects the client section. Any other value,
            // including null or different casing, reads the EBServerCSS section.
            if (type =="EBServerCSC")//客户端的请求
            {
                XmlDocument objCfg = new XmlDocument();
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                string configfile = Application.StartupPath + "\\" + "EBSpusConfig.xml";
                doc.Load(configfile);
                // A missing element or attribute causes a NullReferenceException, and a
                // non-numeric method or port causes a FormatException. Nothing is caught here, so
                // the error reaches the caller before any request is sent.
                XmlElement el = (XmlElement)doc.DocumentElement.SelectSingleNode("/configuration/EBServerCSC/netsetting/internetsetting");

                int method = int.Parse(el.Attributes.GetNamedItem("method").Value.Trim());
                string host = el.Attributes.GetNamedItem("host").Value.Trim();
                string strPort = el.Attributes.GetNamedItem("port").Value.Trim();
                // A blank port falls back to 80.
                if (strPort.Length == 0)
                {
                    strPort = "80";
                }
                int port = int.Parse(strPort);
                string username = el.Attributes.GetNamedItem("username").Value.Trim();
                string userpwd = el.Attributes.GetNamedItem("userpwd").Value.Trim();
                string requiredomain = el.Attributes.GetNamedItem("requiredomain").Value.Trim();
                string domain = el.Attributes.GetNamedItem("domain").Value.Trim();

                // The fields are assigned only after every attribute has been read, so a failure
                // leaves the previous settings in place.
                _Method = method;
                _Port = port;
                _Host = host;
                _Username = username;
                _Userpwd = userpwd;
                _RequireDomain = requiredomain;
                _Domain = domain;
            }
            else//服务端的请求
            {
                LogManager.WriteLogFile("根据请求的类型，获取代理信息 EBServerCSC 表示补丁更新客户端请求  EBServerCSS 表示补丁更新服务端请求 ");
                LogManager.WriteLogFile("EBServerCSS  更新服务端请求");
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                string configfile = Application.StartupPath + "\\" + "EBSpusConfig.xml";
                doc.Load(configfile);
                XmlElement el = (XmlElement)doc.DocumentElement.SelectSingleNode("/configuration/EBServerCSS/netsetting/internetsetting");

                int method = int.Parse(el.Attributes.GetNamedItem("method").Value.Trim());
                string host = el.Attributes.GetNamedItem("host").Value.Trim();
                string strPort = el.Attributes.GetNamedItem("port").Value.Trim();
                if (strPort.Length == 0)
                {
                    strPort = "80";
                }
                int port = int.Parse(strPort);
                string username = el.Attributes.GetNamedItem("username").Value.Trim();
                string userpwd = el.Attributes.GetNamedItem("userpwd").Value.Trim();
                string requiredomain = el.Attributes.GetNamedItem("requiredomain").Value.Trim();
                string domain = el.Attributes.GetNamedItem("domain").Value.Trim();

                _Method = method;
                _Port = port;
                _Host = host;
                _Username = username;
                _Userpwd = userpwd;
                _RequireDomain = requiredomain; 
                _Domain = domain;

            }
        }

        /// <summary>
        /// 补丁下载代理设置
        /// </summary>
        private void SetProxy()
        {
            // Method 1 sets an empty WebProxy, so requests go direct. Method 2 builds a proxy from
            // host and port with the stored credentials, and method 3 uses the system default
            // proxy. Any other value leaves service.Proxy unchanged.
            switch (_Method)
            {
                case 1:
                    LogManager.WriteLogFile("SetProxy 不使用代理 _Method==1 ");
                    service.Proxy = new WebProxy();
                    break;
                case 2:
                    LogManager.WriteLogFile("SetProxy 使用用户设置的代理 _Method==2 ");
                    NetworkCredential credential = new NetworkCredential(_Username, _Userpwd);
                    // The domain is added only when requiredomain equals y, ignoring case and
                    // surrounding spaces.
                    if (_RequireDomain.Trim().ToLower() == "y") credential.Domain = _Domain;
                    WebProxy proxy = new WebProxy(_Host, _Port);
                    proxy.Credentials = credential;
                    // Requests to local addresses also go through this proxy.
                    proxy.BypassProxyOnLocal = false;
                    service.Proxy = proxy;
                    break;
                case 3:
                    LogManager.WriteLogFile("SetProxy 使用浏览器设置的代理 _Method==3 ");
                    service.Proxy = System.Net.WebRequest.DefaultWebProxy;
                    break;
            }
        }
      
        #endregion
    }
}
