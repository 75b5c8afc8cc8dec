/*
 * Client-side SOAP binding for the update web service, built on SoapHttpClientProtocol. Each
 * synchronous method sends the named operation with its arguments in order and casts the first
 * element of the reply to its return type. Each Begin/End pair does the same asynchronously.
 * UpdateInfos is the XML-serialized record used by the listing and download calls, and it carries
 * file content as base64.
 */
namespace WebUpdateClient
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UpdateSoap", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
    public class UpdateWebServiceProxy : System.Web.Services.Protocols.SoapHttpClientProtocol
    {       
        public UpdateWebServiceProxy(string url)
        {
            LogManager.WriteLogFile(" UpdateWebServiceProxy " +url);
            this.Url = url;
            // Two minutes, which UpdateWebServiceClient overrides straight after construction.
            this.Timeout = 120000;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetAllUpdateInfosCompressed", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public object[] GetAllUpdateInfosCompressed(string type)
        {
            LogManager.WriteLogFile("GetAllUpdateInfosCompressed！");
            object[] results = this.Invoke("GetAllUpdateInfosCompressed", new object[] {
                        type});
            // ToString on the array logs only its type name, not the entries.
            LogManager.WriteLogFile(results.ToString());
            return ((object[])(results[0]));
        }

        public System.IAsyncResult BeginGetAllUpdateInfosCompressed(string type, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetAllUpdateInfosCompressed", new object[] {
                        type}, callback, asyncState);
        }

        /// <summary>
        /// EndInvoke rethrows any SOAP or transport error raised by the asynchronous call.
        /// </summary>
        public object[] EndGetAllUpdateInfosCompressed(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((object[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetFileCompressed", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UpdateInfos GetFileCompressed(string targetpath,string fpath, string type)
        {
            LogManager.WriteLogFile("  UpdateInfos GetFileCompressed(string targetpath, string fpath, string type) ");
            LogManager.WriteLogFile(" GetFileCompressed 传入的参数是targetpath== " + targetpath + "  fpath==" + fpath + " type==" + type);
            object[] results = this.Invoke("GetFileCompressed", new object[] {
                        targetpath,
                fpath,
                type});
            LogManager.WriteLogFile("GetFileCompressed  Success ！");

            // The cast throws InvalidCastException if the reply holds another type; a null reply
            // comes back as null.
            return ((UpdateInfos)(results[0]));
        }

        public System.IAsyncResult BeginGetFileCompressed(string targetpath,string fpath, string type, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetFileCompressed", new object[] {
                        targetpath,
                fpath,
                type}, callback, asyncState);
        }

        public UpdateInfos EndGetFileCompressed(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((UpdateInfos)(results[0]));
        }

        /// <summary>
        /// The content bytes travel as base64 text inside the SOAP body.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UploadFileCompressed", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UploadFileCompressed(string version, string fpath, [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")] byte[] content)
        {
            object[] results = this.Invoke("UploadFileCompressed", new object[] {
                        version,
                        fpath,
                        content});
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginUploadFileCompressed(string version, string fpath, byte[] content, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("UploadFileCompressed", new object[] {
                        version,
                        fpath,
                        content}, callback, asyncState);
        }

        public string EndUploadFileCompressed(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUpdateVersion", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetUpdateVersion(string requestcsccss)
        {
            object[] results = this.Invoke("GetUpdateVersion", new object[] {
                        requestcsccss});
            return ((string)(results[0]));
        }

        public System.IAsyncResult BeginGetUpdateVersion(string requestcsccss, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetUpdateVersion", new object[] {
                        requestcsccss}, callback, asyncState);
        }

        public string EndGetUpdateVersion(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UpdateInfos
    {
        
        public string softname;
        
        /// <summary>
        /// Compared upper-cased with APPFILES in Threads and sent back as the first
        /// GetFileCompressed argument.
        /// </summary>
        public string targetpath;

        /// <summary>
        /// Relative path whose first segment, up to the first backslash, selects the install
        /// location and is dropped when the local path is built.
        /// </summary>
        public string filepath;
        
        /// <summary>
        /// Threads.Do does not write a null or empty payload to disk.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] bin;
        
        /// <summary>
        /// Server modification time, compared in UTC with the local file's write time and stamped
        /// onto each downloaded file.
        /// </summary>
        public System.DateTime time;
    }
}
