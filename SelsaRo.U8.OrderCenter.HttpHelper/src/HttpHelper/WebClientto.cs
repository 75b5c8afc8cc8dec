/*
 * A WebClient whose requests use one timeout in milliseconds for both the response and stream
 * reads, 600000 ms unless a value is given, and send the running process's default credentials.
 */
using System;
using System.Net;

namespace SelsaRo.U8.OrderCenter.HttpHelper
{
    /// <summary>
    /// 定制WebClient中的webRequest
    /// </summary>
    public class WebClientto : WebClient
    {
        public int Timeout { get; set; }

        public WebClientto(int timeout)
        {
            this.Timeout = timeout;
        }


        public WebClientto()
        {
            this.Timeout = 600000;

        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // The cast assumes an http or https address. Other schemes give a different request
            // type and throw InvalidCastException.
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
            request.Timeout = Timeout;//从前台在附上时间
            // ReadWriteTimeout also covers reading and writing the body streams, which Timeout
            // alone does not.
            request.ReadWriteTimeout = Timeout;

            request.UseDefaultCredentials = true;
            return request;
        }
    }

}
