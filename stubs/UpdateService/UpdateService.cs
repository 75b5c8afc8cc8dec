// Stand-in for the update web service (SOAP 1.1 ASMX, namespace http://tempuri.org/) that WebUpdateClient
// calls, and for the GET GetSeverVersion the portal uses to decide whether to start the updater.
// It serves the files of one folder of this machine: every answer is computed from that folder.
//   mono UpdateService.exe <folder> [port]      (listens on http://127.0.0.1:<port>/Update.asmx, default 8091)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace UpdateService
{
    public class Program
    {
        const string Ns = "http://tempuri.org/";
        readonly string folder;

        public Program(string folder) { this.folder = Path.GetFullPath(folder); }

        public static void Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: UpdateService.exe <folder> [port]");
                Environment.Exit(2);
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8091;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("update service on http://127.0.0.1:" + port + "/Update.asmx serving " + Path.GetFullPath(args[0]));
            new Program(args[0]).Serve(listener);
        }

        public void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                try { Handle(ctx); }
                catch (Exception ex) { Reply(ctx, 500, "text/xml; charset=utf-8", Fault(ex.Message)); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (ctx.Request.HttpMethod == "GET" && path.EndsWith("/GetSeverVersion", StringComparison.OrdinalIgnoreCase))
            {
                string version = ServedVersion();
                Reply(ctx, 200, "application/json; charset=utf-8", version == null
                    ? "{\"code\":-1,\"msg\":\"no version in the served folder\",\"data\":\"\"}"
                    : "{\"code\":0,\"msg\":\"\",\"data\":\"" + version + "\"}");
                return;
            }
            var doc = new XmlDocument();
            doc.Load(ctx.Request.InputStream);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("t", Ns);
            XmlNode call = doc.SelectSingleNode("//t:GetAllUpdateInfosCompressed|//t:GetFileCompressed", ns);
            if (call == null)
                throw new InvalidOperationException("unknown operation");
            string type = call.SelectSingleNode("t:type", ns)?.InnerText ?? "EBServerCSC";
            string body = call.LocalName == "GetAllUpdateInfosCompressed"
                ? ListFiles(type)
                : GetFile(call.SelectSingleNode("t:targetpath", ns)?.InnerText, call.SelectSingleNode("t:fpath", ns).InnerText);
            Reply(ctx, 200, "text/xml; charset=utf-8", Envelope(call.LocalName + "Response", call.LocalName + "Result", body));
        }

        /// <summary>The version of the client release in the folder: its EBSpusConfig.xml's version.</summary>
        string ServedVersion()
        {
            string cfg = Directory.GetFiles(folder, "EBSpusConfig.xml", SearchOption.AllDirectories).FirstOrDefault();
            if (cfg == null) return null;
            var doc = new XmlDocument();
            doc.Load(cfg);
            return doc.SelectSingleNode("//version")?.InnerText.Trim();
        }

        string ListFiles(string type)
        {
            var sb = new StringBuilder();
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = file.Substring(folder.Length).TrimStart('/', '\\').Replace('/', '\\');
                sb.Append("<anyType xsi:type=\"UpdateInfos\"><softname>").Append(Esc(Path.GetFileName(file)))
                  .Append("</softname><targetpath>APPFILES</targetpath><filepath>").Append(Esc(type + "\\" + rel))
                  .Append("</filepath><time>").Append(Time(file)).Append("</time></anyType>");
            }
            return sb.ToString();
        }

        string GetFile(string targetpath, string fpath)
        {
            // fpath is the listed filepath with '/' for '\': "EBServerCSC/sub/file"
            string rel = fpath.Replace('\\', '/');
            rel = rel.Substring(rel.IndexOf('/') + 1);
            string file = Path.GetFullPath(Path.Combine(folder, rel));
            if (!file.StartsWith(folder + Path.DirectorySeparatorChar) || !File.Exists(file))
                throw new FileNotFoundException("no such file: " + fpath);
            return "<softname>" + Esc(Path.GetFileName(file)) + "</softname><targetpath>" + Esc(targetpath ?? "") +
                   "</targetpath><filepath>" + Esc(fpath) + "</filepath><bin>" + Convert.ToBase64String(File.ReadAllBytes(file)) +
                   "</bin><time>" + Time(file) + "</time>";
        }

        /// <summary>The file's time to the second, which every file system can store back.</summary>
        static string Time(string file)
        {
            DateTime t = File.GetLastWriteTimeUtc(file);
            return XmlConvert.ToString(t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond)), XmlDateTimeSerializationMode.Utc);
        }

        static string Esc(string s) { return SecurityElement.Escape(s); }

        static string Envelope(string response, string result, string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                   "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" +
                   "<" + response + " xmlns=\"" + Ns + "\"><" + result + ">" + body + "</" + result + "></" + response + "></soap:Body></soap:Envelope>";
        }

        static string Fault(string message)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                   "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + Esc(message) + "</faultstring></soap:Fault></soap:Body></soap:Envelope>";
        }

        static void Reply(HttpListenerContext ctx, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }
    }
}
