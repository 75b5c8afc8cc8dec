/*
 * Builds a home page of clickable counts in two groups, to-do items and exception alerts, each
 * driven by a fixed table. On load, and whenever a refresh method is called, index data is fetched
 * from the server. Each row's count is read from the parsed model by property name and shown as an
 * underlined label. Clicking a label raises WaitDoToCardHandleEvent with that row's solution name
 * and an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.Portal.Model;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 首页：待办事项与异常提醒的单据数（getIndexData），点击打开对应的列表
    /// </summary>
    public class FrmIndexNew : XtraForm
    {
        public delegate void RefreshCardHandle(List<string> ids, string cardName);
        /// <summary>
        /// 按单据ID打开列表
        /// </summary>
        public event RefreshCardHandle RefreshCardEvent;
        public delegate void WaitDoToCardHandle(string solutionName, Dictionary<string, object> reserveDic);
        /// <summary>
        /// 按方案打开列表
        /// </summary>
        public event WaitDoToCardHandle WaitDoToCardHandleEvent;

        // IndexDataModel 字段, 显示名, 方案名
        private static readonly string[,] waitDoItems = {
            { "unPaymentCount", "原单未付款", "unpayment" },
            { "unAuditCount", "订单待客审", "unapprove" },
            { "UnfinanceApprove", "订单待财审", "UnFinancialExamination" },
            { "unShipCount", "订单待发货", "finapprvoe" },
            { "shipCount", "已发货未上传", "shipConfirm" },
            { "refundMoneyCount", "仅退款", "refundmoney" },
            { "refundGoodCount", "退货退款", "refundgood" },
            { "refundAudit", "退换货未审核", "refundunAudit" },
            { "refundUninound", "退换货未入库", "refunduninbound" },
            { "refundExchange", "换货", "exchange" },
            { "refundSourceJDUnapprove", "京东售后未审核", "refundjdauditi" },
            { "refundSourceJDUninbound", "京东售后未入库", "refundjduninbound" },
            { "refundOrderListJD", "京东换货", "refundjdexchange" },
            { "WmsUntransform", "WMS待传输", "wmsWaitIn" },
            { "WmsUnsendgoods", "WMS待发货确认", "wmsWaitConfirm" },
            { "WmsUninbound", "WMS待入库", "wmsWaitHouseIn" } };
        /// <summary>
        /// Same three-column layout as the to-do table. Each first column must name a property of
        /// IndexDataModel, because BindItems looks it up by reflection. A name with no matching
        /// property makes the lookup return null and throws once data has arrived.
        /// </summary>
        private static readonly string[,] exceptionItems = {
            { "holdCount", "挂起订单", "hold" },
            { "deliveryWarning", "发货预警", "deliveryWarning" },
            { "WmsInterceptFailOrder", "WMS拦截失败", "wmsCutOrderFalse" } };

        private FlowLayoutPanel flowWaitDo;
        private FlowLayoutPanel flowException;

        public FrmIndexNew()
        {
            InitializeComponent();
            // Each group loads through its own server request when the form loads.
            Load += (sender, e) => { RereshWaitDo(); RereshBindException(); };
        }

        /// <summary>
        /// 刷新待办事项
        /// </summary>
        public void RereshWaitDo()
        {
            BindItems(flowWaitDo, waitDoItems);
        }

        /// <summary>
        /// 刷新异常提醒
        /// </summary>
        public void RereshBindException()
        {
            BindItems(flowException, exceptionItems);
        }

        /// <summary>
        /// 服务端取不到数据时各项数量显示为空
        /// </summary>
        private void BindItems(FlowLayoutPanel flow, string[,] items)
        {
            IndexDataModel model = null;
            // Each call fetches the full index data stamped with the current time, so refreshing
            // both groups makes two requests.
            string ret = PubFuncYH.GetIndexData(ConstClass.ActionGetIndexData, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // Success means the response text contains ":200". The model is then parsed from the
            // result's data field, which is itself a JSON string.
            if (ret.Contains(":200"))
            {
                model = JsonConvert.DeserializeObject<IndexDataModel>(JsonConvert.DeserializeObject<ResultMsg>(ret).data);
            }
            // Old labels are cleared first, so repeated refreshes do not pile up.
            flow.Controls.Clear();
            for (int i = 0; i < items.GetLength(0); i++)
            {
                // Copied to a local so each click handler captures its own row's solution name
                // rather than the shared loop index.
                string solutionName = items[i, 2];
                string num = model == null ? "" : Convert.ToString(typeof(IndexDataModel).GetProperty(items[i, 0]).GetValue(model));
                LabelControl lbl = new LabelControl();
                // For example, "挂起订单（3）", or "挂起订单（）" when no data came back.
                lbl.Text = items[i, 1] + "（" + num + "）";
                lbl.Font = new Font(lbl.Font.FontFamily, 11F, FontStyle.Underline);
                lbl.ForeColor = Color.FromArgb(0, 102, 204);
                lbl.Cursor = Cursors.Hand;
                lbl.Margin = new Padding(20, 10, 20, 10);
                lbl.Click += (sender, e) => WaitDoToCardHandleEvent?.Invoke(solutionName, new Dictionary<string, object>());
                flow.Controls.Add(lbl);
            }
        }

        private void InitializeComponent()
        {
            GroupControl groupException = new GroupControl();
            GroupControl groupWaitDo = new GroupControl();
            flowWaitDo = new FlowLayoutPanel();
            flowException = new FlowLayoutPanel();
            flowWaitDo.Dock = DockStyle.Fill;
            flowException.Dock = DockStyle.Fill;
            groupWaitDo.Text = "待办事项";
            groupWaitDo.Dock = DockStyle.Top;
            groupWaitDo.Height = 220;
            groupWaitDo.Controls.Add(flowWaitDo);
            groupException.Text = "异常提醒";
            groupException.Dock = DockStyle.Top;
            groupException.Height = 120;
            groupException.Controls.Add(flowException);
            BackColor = Color.White;
            Controls.Add(groupException);
            Controls.Add(groupWaitDo);
            Name = "FrmIndexNew";
            Text = "首页";
        }
    }
}
