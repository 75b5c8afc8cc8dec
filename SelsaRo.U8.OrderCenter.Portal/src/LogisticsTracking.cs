/*
 * Shows a parcel's tracking records in a details ListView that fills the control, one row per
 * trace with its accept time and accept station, in the order the result lists them.
 */
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 物流轨迹：按时间列出快递的每一条跟踪记录
    /// </summary>
    public class LogisticsTracking : UserControl
    {
        public LogisticsTracking(TrackResult trackResult)
        {
            ListView lvTrace = new ListView();
            lvTrace.View = View.Details;
            lvTrace.FullRowSelect = true;
            lvTrace.Dock = DockStyle.Fill;
            lvTrace.Columns.Add("时间", 180);
            lvTrace.Columns.Add("跟踪进度", 860);
            // trackResult.data.trackdata and its Traces must be non-null; an empty Traces list
            // gives an empty grid with only headers.
            foreach (TrackResult.TraceItem trace in trackResult.data.trackdata.Traces)
            {
                lvTrace.Items.Add(new ListViewItem(new string[] { trace.AcceptTime, trace.AcceptStation }));
            }
            this.Controls.Add(lvTrace);
        }
    }
}
