/*
 * Talks over WebSocket to a print component at the IP stored in PrintIP.txt beside the executable.
 * It uses port 5000 for one print type and 13528 for the others. PrinterInit opens the shared
 * connection, and the GetPrint methods build print-command JSON. ExcutePrinterCmd reconnects when
 * needed, then sends a command and waits for a reply. One static connection and one reply slot are
 * shared, so commands go one at a time.
 */
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using WebSocketSharp;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 电子面单打印组件（菜鸟打印组件ws端口13528，拼多多打印组件ws端口5000）的连接与打印命令。
    /// 打印组件所在电脑的IP由FrmSetPrintIP设置，默认本机
    /// </summary>
    public static class PrintController
    {
        /// <summary>
        /// The single shared connection; PrinterInit replaces it and colseConnect clears it.
        /// </summary>
        private static WebSocket ws;
        private static EnumExpressPrint curPrintType;
        /// <summary>
        /// Written by the socket's message handler and polled by Send.
        /// </summary>
        private static string lastReply;

        private static string PrintIPFile
        {
            get { return Path.Combine(System.Windows.Forms.Application.StartupPath, "PrintIP.txt"); }
        }

        /// <summary>
        /// 打印组件所在电脑的IP
        /// </summary>
        public static string PrintIP
        {
            get { return File.Exists(PrintIPFile) ? File.ReadAllText(PrintIPFile).Trim() : "127.0.0.1"; }
            set { File.WriteAllText(PrintIPFile, value); }
        }

        private static string GetUrl(EnumExpressPrint printType)
        {
            return "ws://" + PrintIP + (printType == EnumExpressPrint.PinDuoDuo ? ":5000" : ":13528");
        }

        /// <summary>
        /// 打印组件是否已安装并在运行
        /// </summary>
        public static bool CheckCainiao(EnumExpressPrint printType)
        {
            // Uses a throwaway connection, disposed right after the check, and leaves the shared
            // one untouched.
            using (WebSocket test = new WebSocket(GetUrl(printType)))
            {
                test.Connect();
                return test.ReadyState == WebSocketState.Open;
            }
        }

        /// <summary>
        /// 连接打印组件
        /// </summary>
        public static void PrinterInit(EnumExpressPrint printType)
        {
            // Drops any previous connection first so only one socket stays open.
            colseConnect();
            curPrintType = printType;
            ws = new WebSocket(GetUrl(printType));
            ws.OnMessage += (sender, e) => { lastReply = e.Data; };
            ws.Connect();
            // On failure ws stays assigned but not open, so the next ExcutePrinterCmd tries to
            // connect again.
            if (ws.ReadyState != WebSocketState.Open)
            {
                throw new Exception("无法连接打印组件：" + GetUrl(printType));
            }
        }

        /// <summary>
        /// 取打印机列表（打印组件返回的json）
        /// </summary>
        public static string GetPrinterList()
        {
            // Needs an open connection from PrinterInit or ExcutePrinterCmd first.
            return Send("{\"cmd\":\"getPrinters\",\"requestID\":\"" + Guid.NewGuid().ToString("N") + "\",\"version\":\"1.0\"}");
        }

        /// <summary>
        /// 生成打印命令：documents为待打印的文档数组json
        /// </summary>
        public static string GetPrintDataTemplate(string printer, string documents, bool preview)
        {
            return GetPrintCmd(Guid.NewGuid().ToString("N"), printer, documents, preview);
        }

        /// <summary>
        /// 生成拼多多打印组件的打印命令
        /// </summary>
        public static string GetPddPrintData(int requestId, string printer, string documents, bool preview)
        {
            return GetPrintCmd(requestId.ToString(), printer, documents, preview);
        }

        /// <summary>
        /// requestId goes on the outer command and a fresh GUID becomes the task ID. documents must
        /// be JSON array text, or JArray.Parse throws.
        /// </summary>
        private static string GetPrintCmd(string requestId, string printer, string documents, bool preview)
        {
            JObject task = new JObject();
            task["taskID"] = Guid.NewGuid().ToString("N");
            task["preview"] = preview;
            task["printer"] = printer;
            task["documents"] = JArray.Parse(documents);
            JObject cmd = new JObject();
            cmd["cmd"] = "print";
            cmd["requestID"] = requestId;
            cmd["version"] = "1.0";
            cmd["task"] = task;
            // Serialized on one line without indentation.
            return cmd.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 向打印组件发送命令，返回组件的应答（成功时含success）；未连接或换了组件时先连接
        /// </summary>
        public static string ExcutePrinterCmd(string cmd, EnumExpressPrint printType, string printKind)
        {
            // Reconnects when there is no socket, the socket is not open, or the print type
            // differs from the connected one.
            if (ws == null || ws.ReadyState != WebSocketState.Open || curPrintType != printType)
            {
                PrinterInit(printType);
            }
            return Send(cmd);
        }

        /// <summary>
        /// 断开打印组件
        /// </summary>
        public static void colseConnect()
        {
            if (ws != null)
            {
                ((IDisposable)ws).Dispose();
                ws = null;
            }
        }

        /// <summary>
        /// 发送并等待应答，最多30秒；无应答返回空串
        /// </summary>
        private static string Send(string cmd)
        {
            // Cleared before sending so an earlier reply is not returned; whichever message
            // arrives next is taken as the reply.
            lastReply = null;
            ws.Send(cmd);
            DateTime start = DateTime.Now;
            // Polls every 50 ms and gives up after 30 seconds without a message.
            while (lastReply == null && DateTime.Now.Subtract(start).TotalSeconds < 30)
            {
                Thread.Sleep(50);
            }
            // An empty string signals a timeout.
            return lastReply ?? "";
        }
    }
}
