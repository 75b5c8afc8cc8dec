// 替身(stand-in)：本机的电子面单打印组件（菜鸟打印组件 ws://127.0.0.1:13528，拼多多打印组件 ws://127.0.0.1:5000）。
// 应答 getPrinters（打印机列表）和 print（任务存成 printed\<taskID>.json，应答 success）；不真正出纸。
//   mono PrintClient.exe [打印机名 ...]      （默认一台“虚拟打印机”）
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace PrintClient
{
    public class PrintBehavior : WebSocketBehavior
    {
        protected override void OnMessage(MessageEventArgs e)
        {
            JObject cmd = JObject.Parse(e.Data);
            JObject reply = new JObject(new JProperty("cmd", cmd["cmd"]), new JProperty("requestID", cmd["requestID"]),
                new JProperty("status", "success"), new JProperty("msg", ""));
            switch ((string)cmd["cmd"])
            {
                case "getPrinters":
                    reply["defaultPrinter"] = Program.Printers[0];
                    reply["printers"] = new JArray(Program.Printers.Select(p => new JObject(new JProperty("name", p), new JProperty("status", "enable"), new JProperty("type", "local"))));
                    break;
                case "print":
                    JObject task = (JObject)cmd["task"];
                    reply["taskID"] = task["taskID"];
                    Directory.CreateDirectory(Program.Folder);
                    File.WriteAllText(Path.Combine(Program.Folder, task["taskID"] + ".json"), task.ToString());
                    Console.WriteLine("打印 {0}：{1} 份文档，打印机 {2}", task["taskID"], ((JArray)task["documents"]).Count, task["printer"]);
                    break;
                default:
                    reply["status"] = "failed";
                    reply["msg"] = "不支持的命令";
                    break;
            }
            Send(reply.ToString(Formatting.None));
        }
    }

    public static class Program
    {
        public static string[] Printers = { "虚拟打印机" };
        public static string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printed");

        public static void Main(string[] args)
        {
            if (args.Length > 0)
                Printers = args;
            foreach (int port in new[] { 13528, 5000 })
            {
                WebSocketServer server = new WebSocketServer(IPAddress.Loopback, port, false);
                server.AddWebSocketService<PrintBehavior>("/");
                server.Start();
                Console.WriteLine("打印组件 ws://127.0.0.1:" + port);
            }
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
