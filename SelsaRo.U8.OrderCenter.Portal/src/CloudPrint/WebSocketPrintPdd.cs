/*
 * Talks to a local print component over a WebSocket. ExcutePrinterCmd opens a connection, sends
 * one command, waits up to fifty seconds for the first non-empty reply and stores it in the shared
 * static resultMsg. GetPrinterLsit builds a getPrinters command with a fresh request id, clears
 * resultMsg, runs the command, then trims and deserializes the reply into a PrinterList.
 */
using Newtonsoft.Json;
using System;
using System.Threading;
using SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using WebSocketSharp;

namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint
{
    /// <summary>
    /// 拼多多打印机远程访问,使用WebSocket连接
    /// </summary>
    public class WebSocketPrintPdd
    {
        /// <summary>
        /// Shared by all calls; it holds the last reply received and ExcutePrinterCmd never resets
        /// it.
        /// </summary>
        public static string resultMsg { get; set; }

        /// <summary>
        /// 执行打印命令
        /// </summary>
        /// <param name="strCmd"></param>
        /// <returns></returns>
        public static void ExcutePrinterCmd(string strCmd)
        {
            try
            {
                var ws_url = "ws://127.0.0.1:5000";
                using (var ws = new WebSocket(ws_url))
                {
                    var strMsg = "";
                    ws.Connect();
                    ws.OnMessage += (sender, e) =>
                    {
                        strMsg = e.Data;
                    };
                    ws.Send(strCmd);

                    var ticDateTime = DateTime.Now;
                    double millionSeconds = 0;
                    while (true)
                    {
                        millionSeconds = DateTime.Now.Subtract(ticDateTime).TotalMilliseconds;
                        // Gives up after 50000 ms, leaving resultMsg as it was.
                        if (millionSeconds >= 50000)
                            break;
                        // Until the handler sets strMsg, the loop re-checks without pausing.
                        if (strMsg.Length <= 0)
                            continue;
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(strMsg))
                                resultMsg = strMsg;
                            Thread.Sleep(100);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are printed and swallowed, so a caller sees failure only as an unchanged
                // resultMsg.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 获取WMP应用打印机默认设置
        /// </summary>
        /// <returns></returns>
        public static PrinterList GetPrinterLsit()
        {
            string requestID = Guid.NewGuid().ToString("N");
            string cmd = "{\"cmd\":\"getPrinters\",\"requestID\":\"" + requestID + "\",\"version\":\"1.0\"}";
            // Cleared first so a reply from an earlier call cannot pass for this one.
            resultMsg = null;
            ExcutePrinterCmd(cmd);

            PrinterList model = new PrinterList();
            // An empty result means no component answered.
            if (string.IsNullOrEmpty(resultMsg))
            {
                throw new Exception("没有检查到打印机，若已安装拼多多组件，请先运行拼多多组件并重启OMS系统！");
            }

            try
            {
                // Drops anything after the last closing brace; with no brace, LastIndexOf returns
                // -1, so the string becomes empty.
                resultMsg = resultMsg.Substring(0, resultMsg.LastIndexOf("}", StringComparison.Ordinal) + 1);
                //序列化
                model = JsonConvert.DeserializeObject<PrinterList>(resultMsg);

                return model;
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write(ex.Message);
                throw new Exception("请检查拼多多组件是否运行,若已运行拼多多组件，请先运行拼多多组件并重启OMS系统！！");
            }
        }
    }
}
