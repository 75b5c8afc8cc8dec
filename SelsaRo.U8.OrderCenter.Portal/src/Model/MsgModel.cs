/*
 * Wraps a list of per-action results, each with a code, success and fail counts held as strings,
 * and flags for showing a message or running the action.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model {
    public class MsgModel {
        public List<MsgModelList> msgmodels { get; set; }
    }

    public class MsgModelList {
        public string code { get; set; }

        public string actionName { get; set; }

        public bool isShowMsg { get; set; }

        public bool isExcuteAction { get; set; }

        public string failCount { get; set; }

        public string successCount { get; set; }

        /// <summary>
        /// Values are typed object, so callers must cast each entry.
        /// </summary>
        public Dictionary<string, object> sucIdAndPubts { get; set; }

        public Dictionary<string, object> externalMap { get; set; }

        public string exceptionMsg { get; set; }
    }
}
