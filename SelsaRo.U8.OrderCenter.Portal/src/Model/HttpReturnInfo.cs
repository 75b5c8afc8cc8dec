/*
 * Nests a result three levels deep: HttpReturnInfo holds a code and message, Data0 adds Result and
 * a cancel flag, and Data1 carries counts plus message and info lists.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model {
    public class Data0 {
        public int Result { get; set; }
        public bool isCancel { get; set; }
        public string message { get; set; }
        public Data1 data { get; set; }
    }

    public class Data1 {
        /// <summary>
        /// count is not derived from sucessCount and failCount, and all three are set
        /// independently.
        /// </summary>
        public int count { get; set; }
        public int sucessCount { get; set; }
        public int failCount { get; set; }
        public List<string> messages { get; set; }
        public List<string> infos { get; set; }
    }

    public class HttpReturnInfo {
        public int code { get; set; }
        public string message { get; set; }
        public Data0 data { get; set; }
    }
}
