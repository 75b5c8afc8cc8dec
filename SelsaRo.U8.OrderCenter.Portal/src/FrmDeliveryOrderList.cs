/*
 * Shows logistics documents of one card type in a paged grid. The first page request builds the
 * grid columns from the server's view definition. Every page change then asks OmsBillData for the
 * current page, binds it to the grid and passes the total count back to the pager. Errors are
 * logged and shown instead of being thrown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.Portal.PageUc;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 物流对接单据列表：奇门、渠道云、顺丰的发货单和退货单，分页浏览
    /// </summary>
    public partial class FrmDeliveryOrderList : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        private enumCardType m_enumCardType;

        public FrmDeliveryOrderList(enumCardType cardType)
        {
            InitializeComponent();
            m_enumCardType = cardType;
        }

        /// <summary>
        /// 按列表视图（/bill/getview）设置网格列
        /// </summary>
        private void SetColumns()
        {
            string json = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetDeliveryArrySetColBiinum(m_enumCardType));
            DataTable dtCols = new OmsListCloum(json).GetListColums();
            // Each row of the column table gives a field name, a caption and a visibility flag,
            // and every column is made read-only.
            foreach (DataRow dr in dtCols.Rows)
            {
                GridColumn col = gridView1.Columns.Add();
                col.FieldName = dr["cName"].ToString();
                col.Caption = dr["cShowCaption"].ToString();
                col.Visible = PubFuncVoucher.ConvertToBoolean(dr["bShowIt"]);
                col.OptionsColumn.AllowEdit = false;
            }
        }

        /// <summary>
        /// 翻页：取当前页的单据
        /// </summary>
        private void pageControl1_BindSource(object sender, EventArgs e)
        {
            try
            {
                // Columns are added only while the grid has none, so the view definition is
                // fetched once per form and not on later pages.
                if (gridView1.Columns.Count == 0)
                {
                    SetColumns();
                }
                int totalcount = 0;
                gridControl1.DataSource = OmsBillData.GetListData(m_enumCardType, null, pageControl1.PageSize, pageControl1.CurrentPage, ref totalcount, TradeEnum.订单);
                // The total filled in through the ref argument becomes the pager's record count.
                pageControl1.Record = totalcount;
            }
            catch (Exception ex)
            {
                Logger.LogErr("ERR: e.Message = " + ex.Message + " e.StackTrace = " + ex.StackTrace);
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.Error);
            }
        }

        #region 窗体设计
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private PageControl pageControl1;

        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.pageControl1 = new PageControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = DockStyle.Fill;
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // pageControl1
            // 
            this.pageControl1.Dock = DockStyle.Bottom;
            this.pageControl1.Height = 36;
            this.pageControl1.Name = "pageControl1";
            this.pageControl1.BindSource += new PageControl.BindHandle(this.pageControl1_BindSource);
            // 
            // FrmDeliveryOrderList
            // 
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.pageControl1);
            this.Name = "FrmDeliveryOrderList";
            this.Text = "物流对接单据";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
