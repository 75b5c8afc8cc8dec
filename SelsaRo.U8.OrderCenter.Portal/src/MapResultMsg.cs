/*
 * Response shapes with a code and message: ResultMsg carries its data as plain text, while
 * ResultMsgPrint carries a DataPrint holding flags, an id string and a name-to-object dictionary.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class ResultMsg
    {
        public string code { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }

    public class ResultMsgPrint
    {
        public string code { get; set; }
        public string message { get; set; }
        public DataPrint data { get; set; }
    }



    public class DataPrint
    {
        public string Result { get; set; }
        public string isCancel { get; set; }
        //打印的ordervoId
        public string data { get; set; }
        //回传参数
        public Dictionary<string, object> outParams { get; set; }
    }
}
