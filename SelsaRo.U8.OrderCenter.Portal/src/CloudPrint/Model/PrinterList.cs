/*
 * Holds a parsed getPrinters reply: PrinterList carries the echoed command, request id, status,
 * message and default printer, plus one PrintersItem per printer with its name, status and type.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model
{
    /// <summary>
    ///获取WMP打印机列表
    /// </summary>
    public class PrintersItem
    {
        public string name { get; set; }
        public string status { get; set; }
        public string type { get; set; }
    }

    public class PrinterList
    {
        public string cmd { get; set; }
        public string defaultPrinter { get; set; }
        public string msg { get; set; }
        public List<PrintersItem> printers { get; set; }
        public string requestID { get; set; }
        public string status { get; set; }
    }
}
