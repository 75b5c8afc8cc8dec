/*
 * Client for an order-management web API and for a second JSON service whose bodies are
 * AES-encrypted. Static state (URL, TOKEN, WebURL, AuthColInfo) is filled by Login and read by the
 * static request helpers. Those helpers build the address from URL, or from the passed url when
 * URL is empty, and append TOKEN as a query parameter; an unset TOKEN is appended as an empty
 * value. Many helpers wrap the reply as {"root": ...} so that Json.NET can turn it into XML for
 * XPath queries, which is how Login, getUserOrgs and ParseXml read it. Instance fields hold
 * per-login results (auth codes, admin flag, org list).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using log4net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using System.IO.Compression;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;

namespace SelsaRo.U8.OrderCenter.HttpHelper
{
    public  class HttpHelper
    {
        /// <summary>
        /// The handler and client are static, so every instance shares them, and SetHandlerProxy
        /// replaces both for all instances.
        /// </summary>
        private static HttpClientHandler handler = new HttpClientHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip
        };
        /// <summary>
        /// "1:01:01" parses to one hour, one minute and one second.
        /// </summary>
        private static HttpClient http = new HttpClient(handler) { Timeout = TimeSpan.Parse("1:01:01") };

        /// <summary>
        /// When set, post(url, method, Dictionary) adds this to the caller's parameter dictionary
        /// as "SessionKey".
        /// </summary>
        public static string SessionKey
        {
            get;
            set;
        }
        /// <summary>
        /// Login sets this. Every address-building helper appends it as the token query parameter,
        /// either after "?" or after "&amp;" depending on the helper.
        /// </summary>
        public static string TOKEN
        {
            get;
            set;
        }
        /// <summary>
        /// When non-empty this base address overrides the url arguments of the request helpers.
        /// Login and getUserOrgs overwrite it with their url.
        /// </summary>
        public static string URL
        {
            get;
            set;
        }
        /// <summary>
        /// Filled from omsWebUrl in the login reply when present. OMSGetFilter builds its address
        /// from it.
        /// </summary>
        public static string WebURL
        {
            get;
            set;
        }
        public static string username
        {
            get;
            set;
        }
        public static string logindata
        {
            get;
            set;
        }
        /// <summary>
        /// Distinct authCodes from the latest successful Login, in first-seen order. It is null
        /// until then.
        /// </summary>
        List<string> m_authCodeList;
        bool m_bAdmin;
        /// <summary>
        /// JSON array text of the user's orgs, rebuilt by Login and getUserOrgs.
        /// </summary>
        string m_userOrg;
        public string errmessage
        {
            get;
            set;
        }

        public MultiUserInfo MultiUserInfos
        {
            get;
            set;
        }
        /// <summary>
        /// Login replaces this with the sensitive-data column map and the admin flag it parsed.
        /// </summary>
        public static AuthCol AuthColInfo
        {
            get;
            set;
        }
        public static string Server
        {
            get;
            set;
        }
        public static string AccId
        {
            get;
            set;
        }

        public static string shopauth
        {
            get;
            set;
        }
        public static string warehouseauth
        {
            get;
            set;
        }
        public static string invetoryauth
        {
            get;
            set;
        }
        public static string GetAuthByType(string strAuthType)
        {


            return "";
        }

        /// <summary>
        /// 获得代理
        /// </summary>
        /// <param name="isUseProxy"></param>
        /// <returns></returns>
        public static IWebProxy GetWebProxy(string isUseProxy)
        {
            IWebProxy iWebProxy;

            // "1" uses the system proxy settings and "2" the default proxy. Any other value, null
            // included, yields a WebProxy with no address, so requests go out directly.
            if (isUseProxy == "1")
            {
                iWebProxy = WebRequest.GetSystemWebProxy();
            }
            else if (isUseProxy == "2")
            {
                iWebProxy = WebRequest.DefaultWebProxy;
            }
            else
            {
                iWebProxy = new WebProxy();
            }

            return iWebProxy;
        }

        /// <summary>
        /// 设置代理
        /// </summary>
        /// <param name="isUseProxy"></param>
        public  void SetHandlerProxy(string isUseProxy)
        {
            // A handler's settings can't be changed once its client has sent a request, so a new
            // handler and a new client are built together. Replacing the static fields affects
            // later get and post calls on every instance.
            handler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip
            };
            handler.Proxy = GetWebProxy(isUseProxy);
            http = new HttpClient(handler) { Timeout = TimeSpan.Parse("1:01:01") };
        }
        /// <summary>
        /// 获取token
        /// </summary>
        /// <returns></returns>
        public  string GetTOKEN()
        {
            return TOKEN;
        }

        public List<string> GetAuthCodes()
        {
            return m_authCodeList;
        }

        public bool bAdmin()
        {
            return m_bAdmin;
        }

        public string GetUserOrg()
        {
            return m_userOrg;
        }

        public string LoginOrgId
        {
            get;
            set;
        }


        /// <summary>
        /// Returns true only when the root/code text is exactly "200". Otherwise it copies
        /// root/message into error. A missing node throws NullReferenceException, which the catch
        /// turns into false with the exception message. Example:
        /// &lt;root&gt;&lt;code&gt;500&lt;/code&gt;&lt;message&gt;x&lt;/message&gt;&lt;/root&gt;
        /// gives false and error "x".
        /// </summary>
        public bool ParseXml(string xml, out string error)
        {
            error = string.Empty;
            try
            {
                var xmldoc = new XmlDocument();
                xmldoc.LoadXml(xml);

                XmlNode codenode = xmldoc.SelectSingleNode("root/code");
                if (codenode.InnerText == "200")
                {
                    return true;
                }
                else
                {
                    XmlNode errvormessage = xmldoc.SelectSingleNode("/root/message");
                    error = errvormessage.InnerText;
                    return false;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
        public string getUserOrgs(string url, string token)
        {

            // OMSGet builds its address from URL plus its url argument and then appends "&token=".
            // That fits this path, which already carries "?terminalType=1".
            URL = url;
            var method = "/user/getOrgsAndStores?terminalType=1";

            String orgres = OMSGet(method.ToString(), null);

            XmlDocument doc = new XmlDocument();

            // DeserializeXmlNode needs a single root property, which OMSGet's {"root": ...}
            // wrapper supplies.
            doc = JsonConvert.DeserializeXmlNode(orgres);

            string error = string.Empty;

            // A non-200 code clears m_userOrg, but the node scan below still runs and can
            // overwrite it.
            if (!ParseXml(doc.InnerXml, out error))
            {
                m_userOrg = "";
            }

            XmlNodeList userorgnodelist = doc.SelectNodes("root/data/userOrgs");
            if (userorgnodelist != null && userorgnodelist.Count > 0)
            {
                StringBuilder sbOrgs = new StringBuilder();
                sbOrgs.Append("[");
                foreach (XmlNode node in userorgnodelist)
                {
                    sbOrgs.Append("{");
                    String org = node.SelectSingleNode("org").InnerText;
                    String org_name = node.SelectSingleNode("org_name").InnerText;
                    String isdefault = node.SelectSingleNode("isdefault").InnerText;
                    String user = node.SelectSingleNode("user").InnerText;
                    // org, isdefault and user are written unquoted and org_name is quoted, e.g.
                    // {"org":12,"isdefault":true,"org_name":"A","user":5}. Each of the four child
                    // nodes must exist or the XPath result is null and this throws.
                    sbOrgs.Append("\"org\":" + org + ",");
                    sbOrgs.Append("\"isdefault\":" + isdefault + ",");
                    sbOrgs.Append("\"org_name\":\"" + org_name + "\",");
                    sbOrgs.Append("\"user\":" + user);
                    sbOrgs.Append("},");
                }
                m_userOrg = sbOrgs.ToString();
                // Drops the trailing comma of the last object before the array is closed.
                m_userOrg = m_userOrg.Substring(0, m_userOrg.Length - 1);
                m_userOrg += "]";
            }
            return m_userOrg;
        }

        #region account管理
        /// <summary>
        /// Logs in through one of two paths. Without useridNew it posts the credentials to
        /// /user/login. If that reply lists users, a single user triggers loginByUserId with that
        /// user and the temporary token, while several users return false so the caller can choose
        /// one and call again with useridNew and token. With useridNew it posts loginByUserId
        /// directly. A successful reply fills TOKEN, WebURL, AuthColInfo, the auth codes, the admin
        /// flag, LoginOrgId and the org list. Any error is logged and rethrown as a plain Exception
        /// with the same message.
        /// </summary>
        public bool Login(string url, string username, string password, string useridNew, string token)
        {
            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;

            ILog log = LogManager.GetLogger(thisType);

            var starttime = DateTime.Now;

            log.Info("请求开始时间：" + starttime.ToString());

            try
            {
                // URL is set first so that PostHttp, which is given an empty url below, uses this
                // base.
                URL = url;

                string sReturnBody = "-999";
                string APIURL = string.Empty;


                if (string.IsNullOrEmpty(useridNew))
                {

                    APIURL = url + "/user/login?terminalType=1";

                    Dictionary<string, string> input = new Dictionary<string, string>();
                    input.Add("username", username);
                    input.Add("password", password);
                    input.Add("loginTime", DateTime.Now.ToShortDateString());
                    input.Add("rememberUser", "true");
                    // PostHttp masks the body in its log only when the method is exactly
                    // "/user/login", so the password stays out of the log.
                    sReturnBody = PostHttp("", "/user/login", JsonConvert.SerializeObject(input), "application/json");
                    // These are plain text searches on the raw reply, not checks of parsed fields.
                    if (string.IsNullOrEmpty(useridNew) && sReturnBody.Contains("userList")
                && sReturnBody.Contains("tenantName") && sReturnBody.Contains("userId"))
                    {
                        this.MultiUserInfos = JsonConvert.DeserializeObject<MultiUserInfo>(sReturnBody);
                        if (MultiUserInfos.data.userList.Count == 1)
                        {
                            string APIURLLogin = url + "/user/loginByUserId?token=" + MultiUserInfos.data.token;
                            // PostHttp appends TOKEN to the address, so the temporary token has to
                            // be stored before the second post.
                            HttpHelper.TOKEN = MultiUserInfos.data.token;
                            Dictionary<string, string> userInput = new Dictionary<string, string>();
                            userInput.Add("userId", MultiUserInfos.data.userList[0].userId);
                            sReturnBody = PostHttp(url, "/user/loginByUserId", JsonConvert.SerializeObject(userInput), "application/json");
                        }

                        // With several users, MultiUserInfos stays filled for the caller to choose
                        // from, and errmessage is left unchanged.
                        if (MultiUserInfos.data.userList.Count > 1) return false;

                    }
                }
                else
                {
                    var APIURLLogin = url + "/user/loginByUserId?token=" + token;
                    Dictionary<string, string> userInput = new Dictionary<string, string>();
                    if (!string.IsNullOrEmpty(useridNew))
                    {
                        userInput.Add("userId", useridNew);
                    }
                    TOKEN = token;
                    sReturnBody = PostHttp(url, "/user/loginByUserId", JsonConvert.SerializeObject(userInput), "application/json");
                }
                // A reply lacking the text "token" counts as failure. The whole reply becomes the
                // exception message, which the catch below logs and rethrows.
                if (!sReturnBody.Contains("token"))
                {
                    throw new Exception(sReturnBody);
                }
                log.Info(" 返回报文：\r\n 【" + sReturnBody + "】");
                // The wrapper makes ParseXml's root/code path and the root/data queries below
                // match.
                sReturnBody = "{\"root\":" + sReturnBody + "}";
                XmlDocument doc = new XmlDocument();

                doc = JsonConvert.DeserializeXmlNode(sReturnBody);


                string error = string.Empty;
                if (!ParseXml(doc.InnerXml, out error))
                {
                    this.errmessage = error;
                    return false;
                }
                else
                {

                    AuthCol colDic = new AuthCol();
                    if (sReturnBody.Contains("omsWebUrl"))
                    {
                        WebURL = doc.SelectSingleNode("root/data/omsWebUrl").InnerText;
                    }

                    XmlNode colNode = doc.SelectSingleNode("root/data/sensDataAuths");
                    if (colNode != null)
                    {
                        Dictionary<string, object> d = new Dictionary<string, object>();
                        foreach (XmlNode childNode in colNode.ChildNodes)
                        {
                            // Each child of sensDataAuths becomes one entry keyed by its element
                            // name. A repeated element name makes Add throw, and the catch below
                            // then fails the login.
                            d.Add(childNode.Name, childNode.InnerText);
                        }
                        colDic.colDic = d;
                    }
                    // Overwrites the token with the one from the final reply. A missing token node
                    // throws here.
                    TOKEN = doc.SelectSingleNode("root/data/token").InnerText;
                    m_bAdmin = false;
                    // The user is admin when userType exists and its text isn't "1". For example
                    // "0" or "2" gives true, while "1" or a missing node gives false.
                    m_bAdmin = doc.SelectSingleNode("root/data/userType") != null && doc.SelectSingleNode("root/data/userType").InnerText != "1" ? true : false;
                    colDic.isAdmin = m_bAdmin;
                    HttpHelper.AuthColInfo = colDic;
                    m_authCodeList = new List<string>();
                    XmlNodeList nodelist = doc.SelectNodes("root/data/authCodes");
                    if (nodelist != null && nodelist.Count > 0)
                    {
                        foreach (XmlNode node in nodelist)
                        {
                            // Duplicate codes are skipped, so the list keeps each code once in
                            // first-seen order.
                            if (!m_authCodeList.Contains(node.InnerText))
                                m_authCodeList.Add(node.InnerText);
                        }
                    }

                    // Rebuilds the shared edit-permission object from the new codes and admin
                    // flag, replacing the one from any earlier login.
                    PubParams.authCardEdits = new AuthCardEdit(m_authCodeList, this.m_bAdmin);

                    XmlNode orgidnode = doc.SelectSingleNode("root/data/orgId");
                    if (orgidnode != null)
                    {
                        LoginOrgId = orgidnode.InnerText;
                    }
                    nodelist = doc.SelectNodes("root/data/userOrgs");
                    if (nodelist != null && nodelist.Count > 0)
                    {
                        StringBuilder sbOrgs = new StringBuilder();
                        sbOrgs.Append("[");
                        for (int i = 0; i < nodelist.Count; i++)
                        {
                            string isDefault = "false";
                            // Unlike getUserOrgs, the default flag comes from position: the first
                            // org is true and the rest are false. org is quoted here.
                            if (i == 0) isDefault = "true";
                            XmlNode node = nodelist[i];
                            sbOrgs.Append("{");
                            String org = node.SelectSingleNode("org").InnerText;
                            // Falls back to org_code when org_name is missing, and to the org
                            // value when both are missing.
                            String org_name = node.SelectSingleNode("org_name") == null ? node.SelectSingleNode("org_code") != null ? node.SelectSingleNode("org_code").InnerText : org : node.SelectSingleNode("org_name").InnerText;
                            sbOrgs.Append("\"org\":\"" + org + "\",");
                            sbOrgs.Append("\"isdefault\":" + isDefault + ",");
                            sbOrgs.Append("\"org_name\":\"" + org_name + "\"");
                            sbOrgs.Append("},");
                        }
                        m_userOrg = sbOrgs.ToString();
                        m_userOrg = m_userOrg.Substring(0, m_userOrg.Length - 1);
                        m_userOrg += "]";
                    }
                }
                var endtime = DateTime.Now;
                log.Info("请求结束时间：" + endtime.ToString());

                var total_milliseconds = endtime - starttime;

                log.Info(string.Format("请求总共花费{0}ms.\r\n ", total_milliseconds.TotalMilliseconds));
                return true;
            }
            catch (Exception ex)
            {
                log.Info(string.Format("请求异常: \r\n url=【{0}】\r\n 错误信息=【{1}】", url, ex.Message));
                // Only the message is carried on. The original exception type and stack are not.
                throw new Exception(ex.Message);

            }
        }

        #endregion

        #region 业务管理

        /// <summary>
        /// Serializes obj to JSON, posts it through PostHttp and returns the reply as XML text
        /// under root. For example {"code":"200"} becomes
        /// &lt;root&gt;&lt;code&gt;200&lt;/code&gt;&lt;/root&gt;. A reply without the text "code"
        /// is thrown as an exception.
        /// </summary>
        public static string OMSPost(string url, string method, object obj)
        {
            try
            {
                var input = JsonConvert.SerializeObject(obj);
                var res = PostHttp(url, method, input, "application/json");
                if (!res.Contains("code"))
                {
                    throw new Exception(res);
                }
                res = "{\"root\":" + res + "}";
                XmlDocument doc = new XmlDocument();
                doc = JsonConvert.DeserializeXmlNode(res);
                return doc.InnerXml;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Posts obj as JSON through PostHttp and returns the raw reply text unchanged.
        /// </summary>
        public static string OMSPostReturnJson(string url, string method, object obj)
        {
            try
            {
                var input = JsonConvert.SerializeObject(obj);
                return PostHttp(url, method, input, "application/json");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The address is the base (URL if set, else url) + method + "?token=" + TOKEN, so method
        /// must not carry its own query string. The request, reply and elapsed time are logged. Any
        /// failure, including a non-2xx status, which GetResponse throws as WebException, is logged
        /// with its stack and rethrown as a plain Exception with the same message.
        /// </summary>
        public static string PostHttp(string url, string method, string body, string contentType)
        {
            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(thisType);
            var starttime = DateTime.Now;
            log.Info("请求开始时间：" + starttime.ToString());
            try
            {
                string APIURL = "";
                if (string.IsNullOrEmpty( URL))
                {
                    APIURL = url;
                }
                else
                {
                    APIURL = URL;
                }

                APIURL = APIURL + method + "?token=" + TOKEN;

                // Both settings are process-wide. The body is sent without waiting for a
                // 100-Continue reply, and TLS 1.2 becomes the only protocol for later connections.
                ServicePointManager.Expect100Continue = false;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(APIURL);
                log.Info(string.Format("请求报文：\r\n url=【{0}】 \r\n 参数=【{1}】", APIURL, method == "/user/login" ? "******" : body));
                request.ContentType = contentType;
                request.Method = "POST";
                // 900000 ms is 15 minutes.
                request.Timeout = 900000;
                byte[] payload = System.Text.Encoding.UTF8.GetBytes(body);
                request.ContentLength = payload.Length;
                request.GetRequestStream().Write(payload, 0, payload.Length);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader responseStream = new StreamReader(response.GetResponseStream());
                string sReturnBody = responseStream.ReadToEnd();
                response.Close();
                responseStream.Close();
                request.Abort();
                response.Close();
                log.Info("返回报文：\r\n 【" + sReturnBody + "】");
                var endtime = DateTime.Now;
                log.Info("请求结束时间：" + endtime.ToString());

                var total_milliseconds = endtime - starttime;

                log.Info(string.Format("请求总共花费{0}ms.\r\n", total_milliseconds.TotalMilliseconds));
                return sReturnBody;
            }
            catch (Exception ex)
            {
                log.Info(string.Format("请求异常: \r\n url=【{0}】\r\n method=【{1}】\r\n 错误信息=【{2}】\r\n 堆栈信息=【{3}】", url, method
                 , ex.Message, ex.StackTrace));
                throw new Exception(ex.Message);

            }
        }
        public static string OMSPostReturnJsonNolog(string url, string method, object obj)
        {
            try
            {
                var input = JsonConvert.SerializeObject(obj);
                return PostHttpNolog(url, method, input, "application/json");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same request as PostHttp, but "terminalType=1" is added before the token. Only failures
        /// are logged, and the process-wide ServicePointManager settings are left untouched.
        /// </summary>
        public static string PostHttpNolog(string url, string method, string body, string contentType)
        {
            try
            {
                string APIURL = "";
                if (string.IsNullOrEmpty(URL))
                {
                    APIURL = url;
                }
                else
                {
                    APIURL =URL;
                }

                APIURL = APIURL + method + "?terminalType=1&token=" + TOKEN;


                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(APIURL);

                request.ContentType = contentType;
                request.Method = "POST";
                request.Timeout = 900000;
                byte[] payload = System.Text.Encoding.UTF8.GetBytes(body);
                request.ContentLength = payload.Length;
                request.GetRequestStream().Write(payload, 0, payload.Length);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader responseStream = new StreamReader(response.GetResponseStream());
                string sReturnBody = responseStream.ReadToEnd();
                response.Close();
                responseStream.Close();
                request.Abort();
                response.Close();
                return sReturnBody;
            }
            catch (Exception ex)
            {
                Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                ILog log = LogManager.GetLogger(thisType);
                log.Info(string.Format("请求异常: \r\n url=【{0}】\r\n method=【{1}】\r\n 错误信息=【{2}】\r\n 堆栈信息=【{3}】", url, method
                 , ex.Message, ex.StackTrace));
                throw new Exception(ex.Message);

            }
        }

        /// <summary>
        /// 返回bytes【OMSPostBytes】
        /// </summary>
        /// <param name="url"></param>
        /// <param name="method"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] OMSPostBytes(string url, string method, object obj)
        {

            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(thisType);

            try
            {
                string APIURL = "";
                if (string.IsNullOrEmpty(URL))
                {
                    APIURL = url;
                }
                else
                {
                    APIURL = URL;
                }

                // The response bytes are returned without decoding. Logging uses the Debug level
                // rather than Info.
                APIURL = APIURL + method + "?terminalType=1&token=" + TOKEN;
                string sReturnBody = "-999";

                string sSendbody = JsonConvert.SerializeObject(obj);

                log.Debug(string.Format("请求报文：\r\n url=【{0}】 \r\n 参数=【{1}】", APIURL, sSendbody));

                byte[] postData = Encoding.UTF8.GetBytes(sSendbody);
                //发生POST请求
                WebClientto wClient = new WebClientto(900000);
                wClient.Headers.Add("Content-Type", "application/json");
                // UploadData throws WebException for a non-success status, and the catch rethrows
                // it as is.
                byte[] respData = wClient.UploadData(APIURL, "POST", postData);


                return respData;
            }
            catch (Exception ex)
            {
                log.Debug(string.Format("请求异常: \r\n url=【{0}】\r\n method=【{1}】\r\n 错误信息=【{2}】\r\n 堆栈信息=【{3}】", url, method
                 , ex.Message, ex.StackTrace));
                throw ex;

            }

        }
        public static string OMSPostReturnJson(string url, string method, string terminalType, object obj)
        {

            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(thisType);

            try
            {
                string APIURL = "";
                if (string.IsNullOrEmpty(URL))
                {
                    APIURL = url;
                }
                else
                {
                    APIURL = URL;
                }

                // Unlike OMSPostBytes, this address uses "?token=" without terminalType. The reply
                // bytes are decoded as UTF-8.
                APIURL = APIURL + method + "?token=" + TOKEN;
                string sReturnBody = "-999";

                string sSendbody = JsonConvert.SerializeObject(obj);

                log.Info(string.Format("请求报文：\r\n url=【{0}】 \r\n 参数=【{1}】", APIURL, sSendbody));

                byte[] postData = Encoding.UTF8.GetBytes(sSendbody);
                //发生POST请求
                WebClientto wClient = new WebClientto(900000);
                wClient.Headers.Add("Content-Type", "application/json");
                byte[] respData = wClient.UploadData(APIURL, "POST", postData);
                sReturnBody = Encoding.UTF8.GetString(respData);

                log.Info("返回报文：\r\n 【" + sReturnBody + "】");

                return sReturnBody;
            }
            catch (Exception ex)
            {

                log.Info(string.Format("请求异常: \r\n url=【{0}】\r\n method=【{1}】\r\n 错误信息=【{2}】\r\n 堆栈信息=【{3}】", url, method
                 , ex.Message, ex.StackTrace));
                throw ex;

            }

        }

        /// <summary>
        /// obj first passes through DealWithPost. url is appended to URL rather than used as a
        /// method name, and the token is added with "&amp;", so url must already contain a query
        /// string. For example "/x?a=1" becomes URL + "/x?a=1&amp;token=...". The result is JSON
        /// wrapped as {"root": ...}, not XML.
        /// </summary>
        public static string OMSPost(string url, object obj)
        {
            obj = DealWithPost(obj);

            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(thisType);

            try
            {
                string APIURL = "";
                if (string.IsNullOrEmpty(URL))
                {
                    APIURL = url;
                }
                else
                {
                    APIURL = URL + url;
                }

                APIURL = APIURL + "&token=" + TOKEN;
                string sReturnBody = "-999";

                string sSendbody = JsonConvert.SerializeObject(obj);

                log.Info(string.Format("请求报文：\r\n url=【{0}】 \r\n 参数=【{1}】", APIURL, sSendbody));

                byte[] postData = Encoding.UTF8.GetBytes(sSendbody);
                //发生POST请求
                WebClientto wClient = new WebClientto(900000);
                wClient.Headers.Add("Content-Type", "application/json");
                byte[] respData = wClient.UploadData(APIURL, "POST", postData);
                sReturnBody = Encoding.UTF8.GetString(respData);


                log.Info(" 返回报文：\r\n 【" + sReturnBody + "】");

                sReturnBody = "{\"root\":" + sReturnBody + "}";
                return sReturnBody;
            }
            catch (Exception ex)
            {
                log.Info(string.Format("请求异常: \r\n url=【{0}】\r\n 错误信息=【{1}】\r\n 堆栈信息=【{2}】", url
                 , ex.Message, ex.StackTrace));

                throw ex;

            }

        }

        /// <summary>
        /// Only a Dictionary&lt;string, object&gt; whose refCode contains "productskuref", with
        /// PubParams.ContionRef non-empty and no existing condition key, is changed. It gains a
        /// condition filtering shopProduct.orgId equal to ContionRef. Any other object fails the
        /// cast or the key check, and the catch returns the input unchanged, null included.
        /// </summary>
        private static object DealWithPost(object post)
        {
            object newpost = post;
            try
            {

                Dictionary<String, Object> postDic = new Dictionary<string, Object>();

                postDic = (Dictionary<String, Object>)post;

                if (postDic.ContainsKey("refCode") && postDic["refCode"] != null && postDic["refCode"].ToString().Contains("productskuref"))
                {

                    if(!string.IsNullOrEmpty( PubParams.ContionRef)&&  (!postDic.ContainsKey("condition")))
                    {
                        ConditionRef conditionRef = new ConditionRef();
                        conditionRef.isExtend = true;

                        List<SimpleVORef> simpleVOs = new List<SimpleVORef>();
                        SimpleVORef search = new SimpleVORef();
                        search.field = "shopProduct.orgId";
                        search.op = "eq";
                        search.value1 = PubParams.ContionRef;
                        simpleVOs.Add(search);

                        conditionRef.simpleVOs = simpleVOs;

                        // This adds to the caller's own dictionary, so the caller sees the new
                        // condition entry after the call.
                        postDic.Add("condition", conditionRef);
                        newpost = postDic;
                    }
                    return newpost;
                }
                return post;
            }
            catch (Exception ex)
            {
                return post;
            }

        }

        /// <summary>
        /// obj is serialized only for the log line. DownloadData sends a GET without a body. The
        /// address follows the same rule as OMSPost(url, obj): url is appended to URL and the token
        /// is added with "&amp;".
        /// </summary>
        public static string OMSGet(string url, object obj)
        {
            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(thisType);
            try
            {
                string APIURL = "";
                if (string.IsNullOrEmpty(URL))
                {
                    APIURL = url;
                }
                else
                {
                    APIURL = URL + url;
                }

                APIURL = APIURL + "&token=" + TOKEN;
                string sReturnBody = "-999";

                string sSendbody = JsonConvert.SerializeObject(obj);
                log.Info(string.Format("请求报文：\r\n url=【{0}】 \r\n 参数=【{1}】", APIURL, sSendbody));

                byte[] postData = Encoding.UTF8.GetBytes(sSendbody);
                WebClientto wClient = new WebClientto(900000);
                wClient.Headers.Add("Content-Type", "application/json");
                byte[] respData = wClient.DownloadData(APIURL);
                sReturnBody = Encoding.UTF8.GetString(respData);
                log.Info(" 返回报文：\r\n 【" + sReturnBody + "】");

                sReturnBody = "{\"root\":" + sReturnBody + "}";
                return sReturnBody;
            }
            catch (Exception ex)
            {
                log.Info(string.Format("请求异常: \r\n url=【{0}】\r\n 错误信息=【{1}】\r\n 堆栈信息=【{2}】", url
                 , ex.Message, ex.StackTrace));

                throw ex;

            }
        }

        public static string OMSGetFilter(string url, string method, string filterId, string billnum)
        {
            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(thisType);

            try
            {
                string APIURL = "";
                if (string.IsNullOrEmpty(URL))
                {
                    APIURL = url;
                }
                else
                {
                    APIURL = WebURL + url;
                }

                // The final address always starts from WebURL, which Login sets, followed by
                // method, terminalType, token, filterId and billnum.
                APIURL = WebURL + method + "?terminalType=1&token=" + TOKEN + "&filterId=" + filterId + "&billnum=" + billnum;
                string sReturnBody = "-999";

                log.Info("请求报文：\r\n url=【" + APIURL + "】+\r\n");

                sReturnBody = GetHttp(APIURL);

                log.Info(" 返回报文：\r\n 【" + sReturnBody + "】");

                return sReturnBody;
            }
            catch (Exception ex)
            {
                log.Info(string.Format("请求异常: \r\n url=【{0}】\r\n 错误信息=【{1}】\r\n 堆栈信息=【{2}】", url
                 , ex.Message, ex.StackTrace));

                // Unlike the other helpers, a failure here is logged and returns null rather than
                // an exception.
                return null;

            }
        }

        /// <summary>
        /// Asks for gzip and always decompresses with GZipStream, so a reply that is not
        /// gzip-encoded fails while reading. The timeout is 20 seconds.
        /// </summary>
        public static string GetHttp(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "Get";
            request.Timeout = 20000;
            request.Headers.Add("Accept-Encoding", "gzip, deflate");
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream streamReceive = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress);//使用GZipStream解压

            StreamReader streamReader = new StreamReader(streamReceive, Encoding.UTF8);

            string sReturnBody = streamReader.ReadToEnd();
            response.Close();
            streamReader.Close();
            return sReturnBody;
        }
        #endregion

        /// <summary>
        /// Posts a doaction request for billnum ec_tradeorder with the given action and path and
        /// returns the raw JSON. The url argument is empty, so URL must already be set.
        /// </summary>
        public static string GetTradeReasonList(string action, string path)
        {
            Dictionary<string, object> pastObj = new Dictionary<string, object>();
            pastObj.Add("billnum", "ec_tradeorder");
            pastObj.Add("action", action);
            pastObj.Add("path", path);
            var method = "/billoperation/doaction";
            return OMSPostReturnJson("", method, pastObj);
        }

        /// <summary>
        /// Blocks on the shared HttpClient through .Result. Any failure, including a non-success
        /// status, returns the literal text "error" instead of throwing.
        /// </summary>
        public string get(string url)
        {
            try
            {
                HttpResponseMessage response = http.GetAsync(url).Result;
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().Result;
            }
            catch (HttpRequestException hre)
            {
                HttpResponseMessage resp = new HttpResponseMessage(HttpStatusCode.NotFound)
                {
                    Content = new StringContent(hre.ToString()),
                    ReasonPhrase = "error"
                };
                return "error";
            }
            catch (Exception e)
            {
                HttpResponseMessage resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    Content = new StringContent(e.ToString()),
                    ReasonPhrase = "error"
                };
                return "error";
            }
        }

        public static string GetHttpString(string url, string body)
        {
            try
            {
                System.Text.Encoding encoding = Encoding.UTF8;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);//url为网关的url
                request.Method = "POST";
                request.Accept = "application/json, text/javascript, */*";
                request.ContentType = "application/json; charset=utf-8";

                byte[] buffer = encoding.GetBytes(body);
                request.ContentLength = buffer.Length;
                request.GetRequestStream().Write(buffer, 0, buffer.Length);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                // Reads the server's error body and throws it as the exception message, so callers
                // see the server's text rather than the status.
                HttpWebResponse response = (HttpWebResponse)ex.Response;
                StringBuilder result = new StringBuilder();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                result.Append(sr.ReadToEnd());
                throw new Exception(result.ToString());
            }

        }

        /// <summary>
        /// Returns the Base64 AES ciphertext of the text, as produced by AESHelper.AESEncrypt.
        /// </summary>
        public static string Asc(string character)
        {
            string result = AESHelper.AESEncrypt(character);
            return result;
        }

        /// <summary>
        /// Per-instance call counter. After the first call it runs 2, 3, ... 10001 and then wraps
        /// back to 2.
        /// </summary>
        private int iPostCount = 1;
        public string post(string url, string method, Dictionary<string, string> param)
        {
            // When method is non-empty it is joined to url with "/". SessionKey, when set and not
            // already present, is added to the caller's dictionary.
            string jsonurl = string.IsNullOrEmpty(method) ? url : (url + "/" + method);
            if (SessionKey != null && !param.ContainsKey("SessionKey"))
            {
                param.Add("SessionKey", SessionKey);
            }
            var json = JsonConvert.SerializeObject(param);

            return post(jsonurl, method, json);
        }

        /// <summary>
        /// 4)调用service接口，返回调用结果
        /// </summary>
        /// <param name="jsonparam"></param>
        /// <returns></returns>
        public string post(string Url, string method, string jsonparam)
        {
            Type thisType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(thisType);
            Dictionary<string, string> d = new Dictionary<string, string>();
            // The JSON text is AES-encrypted and sent as {"body": "<Base64 ciphertext>"}.
            jsonparam = Asc(jsonparam);
            d.Add("body", jsonparam);
            if (iPostCount == 1)
            {
                iPostCount++;
            }
            else
            {
                if (iPostCount > 10000)
                {
                    iPostCount = 2;
                }
                else
                {
                    iPostCount++;
                }

            }


            try
            {
                int componentTrans = 1;
                if (Url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // For https addresses this installs a process-wide callback that accepts a
                    // server certificate only when there are no SSL policy errors.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);

                }
                StringContent cont = new StringContent(JsonConvert.SerializeObject(d), System.Text.Encoding.UTF8, "application/json");
                HttpResponseMessage response = http.PostAsync(Url, cont).Result;
                response.EnsureSuccessStatusCode();
                // The body is read as a JSON string value, and null becomes empty.
                string r = response.Content.ReadAsAsync<String>().Result ?? "";
                if (componentTrans == 1)
                {
                    // componentTrans is set to 1 just above, so the reply is always
                    // Base64-decoded. The bytes are then read with Encoding.Default, the system
                    // code page on .NET Framework.
                    byte[] bPart = System.Convert.FromBase64String(r);
                    string rPart = System.Text.Encoding.Default.GetString(bPart);
                    r = rPart;
                }

                return r;
            }
            catch (Exception e)
            {

                log.Error("请求失败,错误:" + e.Message + e.StackTrace);
                HttpResponseMessage resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    Content = new StringContent(e.ToString()),
                    ReasonPhrase = "error"
                };
                // The error is logged and then rethrown to the caller.
                throw e;
            }
        }

        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

    }
}
