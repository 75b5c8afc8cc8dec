/*
 * Nested classes that mirror the reply shape data.trackdata, which holds Success, Reason and a
 * list of traces. Each trace holds an accept time and an accept station as strings.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 物流轨迹查询返回：data.trackdata为轨迹，Success为"false"时Reason为失败原因
    /// </summary>
    public class TrackResult
    {
        public TrackData data { get; set; }

        public class TrackData
        {
            public Track trackdata { get; set; }
        }

        public class Track
        {
            public string Success { get; set; }
            public string Reason { get; set; }
            public List<TraceItem> Traces { get; set; }
        }

        public class TraceItem
        {
            public string AcceptTime { get; set; }
            public string AcceptStation { get; set; }
        }
    }
}
