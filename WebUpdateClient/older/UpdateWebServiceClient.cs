/*
 * Wraps a web-service proxy built from a URL that CommonFunction supplies, and configures its HTTP
 * proxy before each fetch. The two fetch methods first load proxy settings from EBSpusConfig.xml
 * in the startup directory into the private fields, then apply them to the service, so SetProxy
 * must follow GetProxyInfo. The settings are reread on every call. The upload method calls the
 * service without touching the proxy.
 */
namespace WebUpdateClient
{
	using System;
	using System.Windows.Forms;
	using System.Xml;

	public class UpdateWebServiceClient
	{
        private UpdateWebServiceProxy service;
        private int _Method;
		private string _Host;
		private int _Port;
		private string _Username;
		private string _Userpwd;
		private string _RequireDomain;
		private string _Domain;
		/// <summary>
		/// Starts at -1, matching the value the constructor puts on the service; the setter keeps
		/// this field and service.Timeout in step.
		/// </summary>
		private int timeout = -1;
        public int TimeOut {
            get {
                return timeout;
            }
            set {
                timeout = value;
                service.Timeout = value;
            }
        }

		public UpdateWebServiceClient()
		{
            string url = CommonFunction.GetRequestURL();
            service = new UpdateWebServiceProxy(url);
			service.Timeout = -1;
		}

		/// <summary>
		/// Configuration errors (a missing file, element or attribute, or a non-numeric method or
		/// port) throw from GetProxyInfo. They reach the caller before any request is made.
		/// </summary>
		public object[] GetAllUpdateInfosCompressed(string type )
		{
            LogManager.WriteLogFile(" GetAllUpdateInfosCompressed "+type);
			GetProxyInfo(type);
			SetProxy();
            LogManager.WriteLogFile("SetProxy   End  ");

            LogManager.WriteLogFile("GetAllUpdateInfosCompressed   Start  ");
			return service.GetAllUpdateInfosCompressed( type );
		}

		public UpdateInfos GetFileCompressed( string targetpath, string fpath,string type )
		{
            LogManager.WriteLogFile("  GetFileCompressed(string targetpath, string fpath,string type) ");
			GetProxyInfo(type);
			SetProxy();
			return service.GetFileCompressed( targetpath, fpath, type );
		}
		public string UploadFileCompressed( string version, string fpath, byte[] content )
		{
			return service.UploadFileCompressed( version, fpath, content );
		}


		//获得代理地址和端口号
		private void GetProxyInfo(string type)
		{
            LogManager.WriteLogFile("根据请求的类型，获取代理信息 CSC 表示补丁更新客户端请求  CSS 表示补丁更新服务端请求 ");
            LogManager.WriteLogFile("默认的UpdateConfig.xml 开始时的配置是 requesttype CSC ，如果是服务器端的请求就修改 CSC为CSS ");
			// Only the exact string EBServerCSC selects the client section. Every other type,
			// including a different casing, reads the EBServerCSS section.
			if( type == "EBServerCSC" ) //客户端
			{
				XmlDocument xmldoc = new XmlDocument();
				XmlDocument doc=new XmlDocument();
				string xmlpath = System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml" ;
				doc.Load(xmlpath);
				// If the element is missing, ele is null and the next attribute read throws
				// NullReferenceException. A missing attribute fails the same way, because
				// GetNamedItem returns null.
				XmlElement ele=(XmlElement)doc.DocumentElement.SelectSingleNode( "/configuration/EBServerCSC/netsetting/internetsetting");
				//读取网络连接方式
				int method=int.Parse(ele.Attributes.GetNamedItem("method").Value.Trim());

				//获取Proxy地址
				string host=ele.Attributes.GetNamedItem("host").Value.Trim();

				//获取端口号
				string port=ele.Attributes.GetNamedItem("port").Value.Trim();
				// An empty port falls back to 80, but int.Parse still throws on a non-numeric
				// value.
				if(port.Length==0)
				{
					port="80";
				}
				int _port=int.Parse( port );

				//获取身份认证帐号
				string username=ele.Attributes.GetNamedItem("username").Value.Trim();

				//获取身份身份认证密码
				string userpwd=ele.Attributes.GetNamedItem("userpwd").Value.Trim();

				//获取是否需要域名
				string requiredomain=ele.Attributes.GetNamedItem("requiredomain").Value.Trim();

				//获取域名信息
				string domain=ele.Attributes.GetNamedItem("domain").Value.Trim();

				_Method = method;
				_Port=_port;
				_Host=host;
				_Username=username;
				_Userpwd=userpwd;
				_RequireDomain=requiredomain;
				_Domain=domain;

			}
            else //服务器端
            {


                LogManager.WriteLogFile("根据请求的类型，获取代理信息 EBServerCSC 表示补丁更新客户端请求  EBServerCSS 表示补丁更新服务端请求 ");
                LogManager.WriteLogFile("EBServerCSS  更新服务端请求");
                XmlDocument doc = new XmlDocument();
                string xmlpath = System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml";
                doc.Load(xmlpath);
                XmlElement ele = (XmlElement)doc.DocumentElement.SelectSingleNode("/configuration/EBServerCSS/netsetting/internetsetting");
                //读取网络连接方式
                int method = int.Parse(ele.Attributes.GetNamedItem("method").Value.Trim());

                //获取Proxy地址
                string host = ele.Attributes.GetNamedItem("host").Value.Trim();

                //获取端口号
                string port = ele.Attributes.GetNamedItem("port").Value.Trim();
                if (port.Length == 0)
                {
                    port = "80";
                }
                int _port = int.Parse(port);

                //获取身份认证帐号
                string username = ele.Attributes.GetNamedItem("username").Value.Trim();

                //获取身份身份认证密码
                string userpwd = ele.Attributes.GetNamedItem("userpwd").Value.Trim();

                //获取是否需要域名
                string requiredomain = ele.Attributes.GetNamedItem("requiredomain").Value.Trim();

                //获取域名信息
                string domain = ele.Attributes.GetNamedItem("domain").Value.Trim();

                _Method = method;
                _Port = _port;
                _Host = host;
                _Username = username;
                _Userpwd = userpwd;
                _RequireDomain = requiredomain;
                _Domain = domain;

            }

		}

		//设置代理
		private void SetProxy()
		{
			// Method 1 assigns an empty WebProxy, which has no address, so requests go directly.
			// Method 2 builds a proxy from the configured host, port and credentials. Method 3
			// uses the system default proxy. Any other value leaves service.Proxy as it was.
			switch(_Method)
			{
				case 1:
                    LogManager.WriteLogFile("SetProxy 不使用代理 _Method==1 ");
					service.Proxy = new System.Net.WebProxy();
					break;
				case 2:
					LogManager.WriteLogFile("SetProxy 使用用户设置的代理 _Method==2 ");
					System.Net.NetworkCredential credential_p=new System.Net.NetworkCredential(_Username,_Userpwd); 
					// The domain is attached only when requiredomain equals y after trimming and
					// lower-casing, so Y also qualifies.
					if(_RequireDomain.Trim().ToLower() == "y")	credential_p.Domain=_Domain;
					System.Net.WebProxy proxy=new System.Net.WebProxy(_Host,_Port);
					proxy.Credentials=credential_p;
					// Local addresses are sent through the proxy as well.
					proxy.BypassProxyOnLocal=false;
					service.Proxy = proxy;
					break;
				case 3:
                    LogManager.WriteLogFile("SetProxy 使用浏览器设置的代理 _Method==3 ");
					service.Proxy = System.Net.WebRequest.DefaultWebProxy;
					break;
			}
		}
	}

}
