/*
 * Collects scanned orders for sorting inspection and then clears their pick data. Each Enter in
 * the scan box turns the scanned number into order ids, fetches each order's head rows and merges
 * them into dtHeadData, which the grid shows. The clear button then sends every id in that table
 * to the server. It writes each returned message into the result column of the rows whose
 * cshipcode matches. dtHeadData is the state shared by both handlers, and it keeps growing across
 * scans until the form closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace SelsaRo.U8.OrderCenter.Portal.Inspection
{
    /// <summary>
    /// 分拣验货：扫描单号列出分拣的订单，复核后清除其拣货数据
    /// </summary>
    public class FrmInspectionSorting : Form
    {
        private DataTable dtHeadData = new DataTable();

        public FrmInspectionSorting()
        {
            InitializeComponent();
        }

        //扫描单号，加入订单表头
        private void txtScan_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter (char 13) with a non-empty box starts a lookup; every other key passes
            // through to the TextBox.
            if (e.KeyChar != 13 || txtScan.Text == "")
                return;
            try
            {
                lblTips.Text = "";
                string listOrderJson = PubFuncYH.GetOrderIdByScan(txtScan.Text, null);
                // A null reply, or one containing ":999", counts as a scan failure; the catch
                // shows its message in lblTips.
                if (listOrderJson == null || listOrderJson.Contains(":999"))
                    throw new Exception("扫描异常！");
                List<string> listOrderId = JsonConvert.DeserializeObject<List<string>>(listOrderJson);
                if (listOrderId.Count == 0)
                    throw new Exception("未找到匹配的订单，请核对！");
                foreach (string id in listOrderId)
                {
                    DataSet ds = JsonHelper.GetJsonToDataSet(PubFuncYH.OmsGetHeadAndBodyData(id, ConstClass.OrderSortingInspection));
                    // Orders whose reply has no "data" table are skipped without a message.
                    if (ds.Tables["data"] == null)
                        continue;
                    DataTable dt = ds.Tables["data"].Copy();
                    // root_id is dropped, constraints are cleared and a result column is added
                    // before merging, so btnClear_Click has a column to write each order's outcome
                    // into.
                    dt.Columns.Remove("root_id");
                    dt.Constraints.Clear();
                    dt.Columns.Add("result", typeof(string));
                    dtHeadData.Merge(dt, true, MissingSchemaAction.AddWithKey);
                }
                gridControl1.DataSource = dtHeadData;
                gridControl1.RefreshDataSource();
            }
            catch (Exception ex)
            {
                lblTips.Text = ex.Message;
            }
            // Cleared after every Enter, whether the lookup succeeded or failed, ready for the
            // next scan.
            txtScan.Text = "";
        }

        //清除拣货数据，每单的结果按发货单号写入result列
        private void btnClear_Click(object sender, EventArgs e)
        {
            List<string> idList = new List<string>();
            foreach (DataRow dr in dtHeadData.Rows)
                idList.Add(dr["id"].ToString());
            // Nothing is sent when no orders have been scanned.
            if (idList.Count == 0)
                return;
            SortingInspectionMsg msg = JsonConvert.DeserializeObject<SortingInspectionMsg>(PubFuncYH.SortingInspectionCleacPickMsg(idList));
            lblTips.Text = msg.message;
            // Without data, only the overall message is shown and no rows are marked.
            if (msg.data == null)
                return;
            List<ExternalMap> maps = new List<ExternalMap>();
            maps.AddRange(msg.data.successList ?? new List<ExternalMap>());
            maps.AddRange(msg.data.errorList ?? new List<ExternalMap>());
            foreach (ExternalMap map in maps)
            {
                // Success and error entries are written the same way; the filter matches map.id
                // against cshipcode, not against the id column that was sent.
                foreach (DataRow dr in dtHeadData.Select(string.Format("cshipcode='{0}'", map.id)))
                    dr["result"] = map.msg;
            }
            gridControl1.RefreshDataSource();
        }

        #region 窗体控件

        private TextBox txtScan;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.LabelControl lblTips;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;

        private void InitializeComponent()
        {
            this.txtScan = new TextBox();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.lblTips = new DevExpress.XtraEditors.LabelControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 34;
            this.txtScan.Location = new System.Drawing.Point(8, 6);
            this.txtScan.Width = 260;
            this.txtScan.KeyPress += new KeyPressEventHandler(this.txtScan_KeyPress);
            this.btnClear.Location = new System.Drawing.Point(280, 5);
            this.btnClear.Width = 110;
            this.btnClear.Text = "清除拣货数据";
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            this.lblTips.Location = new System.Drawing.Point(400, 9);
            this.lblTips.ForeColor = System.Drawing.Color.Red;
            top.Controls.Add(this.txtScan);
            top.Controls.Add(this.btnClear);
            top.Controls.Add(this.lblTips);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Dock = DockStyle.Fill;
            this.gridView1.GridControl = this.gridControl1;
            string[,] cols = { { "tid", "平台单号" }, { "cshipcode", "发货单号" }, { "cexpresscode", "快递单号" }, { "cShopName", "店铺" }, { "receiver_name", "收货人" }, { "result", "结果" } };
            for (int i = 0; i < cols.GetLength(0); i++)
            {
                DevExpress.XtraGrid.Columns.GridColumn col = this.gridView1.Columns.AddField(cols[i, 0]);
                col.Caption = cols[i, 1];
                col.Width = i == 5 ? 300 : 150;
                col.Visible = true;
                col.VisibleIndex = i;
            }
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(top);
            this.Text = "分拣验货";
        }

        #endregion
    }
}
