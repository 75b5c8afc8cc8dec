namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain
    {
        public void RenewInit()
        {
            try
            {
                this.isRenewInit = true;
                this.ebFilterCtrl1.ClearCondition();
                System.Collections.Generic.Dictionary<string, string> infodic = new System.Collections.Generic.Dictionary<string, string>();
                infodic.Add("created", "WeekBefore");
                if (this.enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.OrderCenter_PddOrder)
                {
                    infodic.Add("downloadByTid", "1");
                }
                if (this.enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.OrderCenter_JdOrder)
                {
                    infodic.Add("sys_Status_Print24", "finapprove");
                }
                this.ebFilterCtrl1.RenewInit(infodic);
                this.iSelectedRowCount = 0;
                toolStripSelectCount.Text = string.Format("已选择{0}条记录", this.iSelectedRowCount);
                this.pageSize = 1000;
                int totalrows = 0;
                this.pageCount = totalrows / this.pageSize;
                if (totalrows % this.pageSize > 0)
                    pageCount++;
                tslblTotalRows.Text = string.Format("共{0}条记录", totalrows);
                tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), this.pageCount);
                tsTxtPageRows.Text = this.pageSize.ToString();
                tsTxtCurrentPage.Text = "";
                this.gridControl1.DataSource = new System.Data.DataTable();
                this.gridControl1.RefreshDataSource();
                _uOrderBase.ClearBindData(this._enValue);
                this.isRenewInit = false;
            }
            catch (System.Exception ex)
            {
                OrderCenter.Portal.CommonMethod.WriteLogMsg.Write("重置界面至初始化" + ex.Message + ex.StackTrace);
                this.isRenewInit = false;
            }
        }

        private void GridVch_list_CustomDrawFooter(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
            paintSunkenBackground(e.Graphics, e.Bounds);
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            format.LineAlignment = System.Drawing.StringAlignment.Center;
            format.Alignment = System.Drawing.StringAlignment.Near;
            format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            System.Drawing.Font font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            e.Cache.DrawString("小计:", font, new System.Drawing.SolidBrush(System.Drawing.Color.Navy), e.Bounds, format);
            e.Handled = true;
        }

        private void paintSunkenBackground(System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
        {
            bounds.Height = 26;
            System.Drawing.Drawing2D.LinearGradientBrush b = new System.Drawing.Drawing2D.LinearGradientBrush(
                bounds, System.Drawing.Color.Cornsilk, System.Drawing.Color.Cornsilk, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
            g.FillRectangle(b, bounds);
            System.Windows.Forms.ControlPaint.DrawBorder3D(g, bounds, System.Windows.Forms.Border3DStyle.Raised, System.Windows.Forms.Border3DSide.Top);
            System.Windows.Forms.ControlPaint.DrawBorder3D(g, bounds, System.Windows.Forms.Border3DStyle.Sunken, System.Windows.Forms.Border3DSide.Bottom);
        }

        private void gridView1_CustomDrawFooterCell(object sender, DevExpress.XtraGrid.Views.Grid.FooterCellCustomDrawEventArgs e)
        {
            System.Drawing.Rectangle r = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 5);
            System.Drawing.Drawing2D.LinearGradientBrush b = new System.Drawing.Drawing2D.LinearGradientBrush(r, System.Drawing.Color.OldLace, System.Drawing.Color.OldLace, 
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
            DevExpress.Utils.Drawing.BorderPainter bp = DevExpress.Utils.Drawing.BorderHelper.GetPainter(DevExpress.XtraEditors.Controls.BorderStyles.Default);
            DevExpress.Utils.AppearanceObject ao = new DevExpress.Utils.AppearanceObject(e.Appearance);
            ao.BorderColor = System.Drawing.Color.DarkGray;
            bp.DrawObject(new DevExpress.Utils.Drawing.BorderObjectInfoArgs(e.Cache, ao, r));
            r.Inflate(-1, -1);
            e.Cache.FillRectangle(b, r);
            e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            e.Appearance.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            if (gridVch_list.RowCount > 0 && string.IsNullOrEmpty(e.Info.DisplayText))
            {
                e.Appearance.DrawString(e.Cache, "0", r);
            }
            else
            {
                e.Appearance.DrawString(e.Cache, e.Info.DisplayText, r);
            }
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
