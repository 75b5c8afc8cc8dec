using System.Data;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmRefundVoucher : FrmVoucherBase
    {
        public delegate void RefTradeDataHandle(DataTable dtHead, DataTable dtBody);
        public delegate void SaveColRefresfVoucher(string id, string billnum);
        /// <summary>
        /// Same signature as SaveColRefresfVoucherNotPopAdd, but they are separate delegate types,
        /// so an instance of one cannot be assigned to the other without wrapping.
        /// </summary>
        public delegate void SaveColRefresfVoucherNotPop(string id, bool isAuditing, string billnum);
        public delegate void SaveColRefresfVoucherNotPopAdd(string id, bool isAuditing, string billnum);
        /// <summary>
        /// Matches RefTradeDataHandle's signature, yet remains a distinct, non-interchangeable
        /// type.
        /// </summary>
        public delegate void SaveColRefresfVoucherNotPopRef(DataTable dtHead, DataTable dtBody);
        //匹配淘宝售后工单信息
        public delegate void MatchRefundOrderHandle(string jsonStr);

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRefundVoucher));
            this.EB_RibbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btnSave = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Previous = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Next = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Last = new DevExpress.XtraBars.BarButtonItem();
            this.btnAddLine = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelLine = new DevExpress.XtraBars.BarButtonItem();
            this.btnColSet = new DevExpress.XtraBars.BarButtonItem();
            this.btnApprove = new DevExpress.XtraBars.BarButtonItem();
            this.btnUnApprove = new DevExpress.XtraBars.BarButtonItem();
            this.btnExecChange = new DevExpress.XtraBars.BarButtonItem();
            this.btnInbound = new DevExpress.XtraBars.BarButtonItem();
            this.btnAgreeBackMoney = new DevExpress.XtraBars.BarButtonItem();
            this.btnUpdateToken = new DevExpress.XtraBars.BarButtonItem();
            this.btnUnInbound = new DevExpress.XtraBars.BarButtonItem();
            this.btnGiftHandle = new DevExpress.XtraBars.BarButtonItem();
            this.btnExchangeExcute = new DevExpress.XtraBars.BarButtonItem();
            this.btnSplitLine = new DevExpress.XtraBars.BarButtonItem();
            this.btnCancelSplit = new DevExpress.XtraBars.BarButtonItem();
            this.btnExchangeToReturn = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.EB_RibbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // Voucher
            // 
            this.Voucher.Size = new System.Drawing.Size(1136, 668);
            // 
            // layoutControl1
            // 
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(293, 161, 450, 400);
            this.layoutControl1.OptionsView.UseDefaultDragAndDropRendering = false;
            this.layoutControl1.Size = new System.Drawing.Size(1140, 695);
            // 
            // EB_RibbonControl
            // 
            this.EB_RibbonControl.BackColor = System.Drawing.Color.White;
            this.EB_RibbonControl.DrawGroupsBorderMode = DevExpress.Utils.DefaultBoolean.False;
            // 
            // 
            // 
            this.EB_RibbonControl.ExpandCollapseItem.Id = 0;
            this.EB_RibbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.EB_RibbonControl.ExpandCollapseItem,
            this.btnSave,
            this.btn_Previous,
            this.btn_Next,
            this.btn_Last,
            this.btnAddLine,
            this.btnDelLine,
            this.btnColSet,
            this.btnApprove,
            this.btnUnApprove,
            this.btnExecChange,
            this.btnInbound,
            this.btnAgreeBackMoney,
            this.btnUpdateToken,
            this.btnUnInbound,
            this.btnGiftHandle,
            this.btnExchangeExcute,
            this.btnSplitLine,
            this.btnCancelSplit,
            this.btnExchangeToReturn});
            this.EB_RibbonControl.Location = new System.Drawing.Point(0, 0);
            this.EB_RibbonControl.MaxItemId = 63;
            this.EB_RibbonControl.Name = "EB_RibbonControl";
            this.EB_RibbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.EB_RibbonControl.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2013;
            this.EB_RibbonControl.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowCategoryInCaption = false;
            this.EB_RibbonControl.ShowDisplayOptionsMenuButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
            this.EB_RibbonControl.ShowToolbarCustomizeItem = false;
            this.EB_RibbonControl.Size = new System.Drawing.Size(1140, 29);
            this.EB_RibbonControl.Toolbar.ShowCustomizeItem = false;
            this.EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // btnSave
            // 
            this.btnSave.Caption = "保存";
            this.btnSave.Id = 5;
            this.btnSave.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.ImageOptions.Image")));
            this.btnSave.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnSave.ImageOptions.LargeImage")));
            this.btnSave.Name = "btnSave";
            this.btnSave.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // btn_Previous
            // 
            this.btn_Previous.Caption = "上一页";
            this.btn_Previous.Id = 10;
            this.btn_Previous.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_Previous.ImageOptions.LargeImage")));
            this.btn_Previous.Name = "btn_Previous";
            this.btn_Previous.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            // 
            // btn_Next
            // 
            this.btn_Next.Caption = "下一页";
            this.btn_Next.Id = 11;
            this.btn_Next.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_Next.ImageOptions.LargeImage")));
            this.btn_Next.Name = "btn_Next";
            this.btn_Next.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // btn_Last
            // 
            this.btn_Last.Caption = "末页";
            this.btn_Last.Id = 12;
            this.btn_Last.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_Last.ImageOptions.LargeImage")));
            this.btn_Last.Name = "btn_Last";
            this.btn_Last.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            // 
            // btnAddLine
            // 
            this.btnAddLine.Caption = "增行";
            this.btnAddLine.Id = 13;
            this.btnAddLine.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnAddLine.ImageOptions.Image")));
            this.btnAddLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnAddLine.ImageOptions.LargeImage")));
            this.btnAddLine.Name = "btnAddLine";
            this.btnAddLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btnAddLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnDelLine
            // 
            this.btnDelLine.Caption = "删行";
            this.btnDelLine.Id = 14;
            this.btnDelLine.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDelLine.ImageOptions.Image")));
            this.btnDelLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnDelLine.ImageOptions.LargeImage")));
            this.btnDelLine.Name = "btnDelLine";
            this.btnDelLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // btnColSet
            // 
            this.btnColSet.Caption = "栏目设置";
            this.btnColSet.Id = 17;
            this.btnColSet.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnColSet.ImageOptions.Image")));
            this.btnColSet.Name = "btnColSet";
            this.btnColSet.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // btnApprove
            // 
            this.btnApprove.Caption = "审核";
            this.btnApprove.Id = 25;
            this.btnApprove.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnApprove.ImageOptions.Image")));
            this.btnApprove.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnApprove.ImageOptions.LargeImage")));
            this.btnApprove.Name = "btnApprove";
            this.btnApprove.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // btnUnApprove
            // 
            this.btnUnApprove.Caption = "弃审";
            this.btnUnApprove.Id = 26;
            this.btnUnApprove.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnUnApprove.ImageOptions.Image")));
            this.btnUnApprove.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnUnApprove.ImageOptions.LargeImage")));
            this.btnUnApprove.Name = "btnUnApprove";
            this.btnUnApprove.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // btnExecChange
            // 
            this.btnExecChange.Caption = "换货";
            this.btnExecChange.Id = 27;
            this.btnExecChange.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnExecChange.ImageOptions.Image")));
            this.btnExecChange.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnExecChange.ImageOptions.LargeImage")));
            this.btnExecChange.Name = "btnExecChange";
            this.btnExecChange.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // btnInbound
            // 
            this.btnInbound.Caption = "入库";
            this.btnInbound.Id = 48;
            this.btnInbound.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnInbound.ImageOptions.Image")));
            this.btnInbound.Name = "btnInbound";
            // 
            // btnAgreeBackMoney
            // 
            this.btnAgreeBackMoney.Caption = "退款";
            this.btnAgreeBackMoney.Id = 49;
            this.btnAgreeBackMoney.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnAgreeBackMoney.ImageOptions.Image")));
            this.btnAgreeBackMoney.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnAgreeBackMoney.ImageOptions.LargeImage")));
            this.btnAgreeBackMoney.Name = "btnAgreeBackMoney";
            // 
            // btnUpdateToken
            // 
            this.btnUpdateToken.Caption = "淘宝子账号授权";
            this.btnUpdateToken.Id = 50;
            this.btnUpdateToken.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdateToken.ImageOptions.Image")));
            this.btnUpdateToken.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnUpdateToken.ImageOptions.LargeImage")));
            this.btnUpdateToken.Name = "btnUpdateToken";
            // 
            // btnUnInbound
            // 
            this.btnUnInbound.Caption = "取消入库";
            this.btnUnInbound.Id = 51;
            this.btnUnInbound.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnUnInbound.ImageOptions.Image")));
            this.btnUnInbound.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnUnInbound.ImageOptions.LargeImage")));
            this.btnUnInbound.Name = "btnUnInbound";
            // 
            // btnGiftHandle
            // 
            this.btnGiftHandle.Caption = "赠品";
            this.btnGiftHandle.Id = 52;
            this.btnGiftHandle.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnGiftHandle.ImageOptions.Image")));
            this.btnGiftHandle.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnGiftHandle.ImageOptions.LargeImage")));
            this.btnGiftHandle.Name = "btnGiftHandle";
            // 
            // btnExchangeExcute
            // 
            this.btnExchangeExcute.Caption = "换货执行";
            this.btnExchangeExcute.Id = 53;
            this.btnExchangeExcute.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnExchangeExcute.ImageOptions.Image")));
            this.btnExchangeExcute.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnExchangeExcute.ImageOptions.LargeImage")));
            this.btnExchangeExcute.Name = "btnExchangeExcute";
            // 
            // btnSplitLine
            // 
            this.btnSplitLine.Caption = "行拆分";
            this.btnSplitLine.Id = 57;
            this.btnSplitLine.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSplitLine.ImageOptions.Image")));
            this.btnSplitLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnSplitLine.ImageOptions.LargeImage")));
            this.btnSplitLine.Name = "btnSplitLine";
            // 
            // btnCancelSplit
            // 
            this.btnCancelSplit.Caption = "取消行拆分";
            this.btnCancelSplit.Id = 59;
            this.btnCancelSplit.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelSplit.ImageOptions.Image")));
            this.btnCancelSplit.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnCancelSplit.ImageOptions.LargeImage")));
            this.btnCancelSplit.Name = "btnCancelSplit";
            this.btnCancelSplit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnCancelSplit_ItemClick);
            // 
            // btnExchangeToReturn
            // 
            this.btnExchangeToReturn.Caption = "换转退";
            this.btnExchangeToReturn.Id = 62;
            this.btnExchangeToReturn.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnExchangeToReturn.ImageOptions.Image")));
            this.btnExchangeToReturn.Name = "btnExchangeToReturn";
            this.btnExchangeToReturn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnExchangeToReturn_ItemClick);
            // 
            // ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup2,
            this.EB_RibbonPageGroup1,
            this.ribbonPageGroup1});
            this.ribbonPage1.Name = "ribbonPage1";
            this.ribbonPage1.Text = "常用功能";
            // 
            // ribbonPageGroup2
            // 
            this.ribbonPageGroup2.ItemLinks.Add(this.btnAddLine);
            this.ribbonPageGroup2.ItemLinks.Add(this.btnDelLine);
            this.ribbonPageGroup2.Name = "ribbonPageGroup2";
            this.ribbonPageGroup2.Text = "行操作";
            // 
            // EB_RibbonPageGroup1
            // 
            this.EB_RibbonPageGroup1.ImageOptions.ImageIndex = 1;
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnSave);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnApprove);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnUnApprove);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnExecChange);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnExchangeExcute);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnExchangeToReturn);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnSplitLine);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnCancelSplit);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnInbound);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnUnInbound);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnAgreeBackMoney);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnUpdateToken);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btnGiftHandle);
            this.EB_RibbonPageGroup1.Name = "EB_RibbonPageGroup1";
            this.EB_RibbonPageGroup1.Text = "单据操作";
            // 
            // ribbonPageGroup1
            // 
            this.ribbonPageGroup1.ItemLinks.Add(this.btnColSet);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.Text = "设置";
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(974, 25);
            this.layoutControlItem1.Text = "按钮";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(994, 23);
            this.layoutControlItem2.Text = "按钮";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "add.png");
            this.imageCollection1.Images.SetKeyName(1, "colset.png");
            this.imageCollection1.Images.SetKeyName(2, "delete.png");
            this.imageCollection1.Images.SetKeyName(3, "exchange.png");
            this.imageCollection1.Images.SetKeyName(4, "gift.png");
            this.imageCollection1.Images.SetKeyName(5, "save.png");
            // 
            // FrmRefundVoucher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1140, 695);
            this.Controls.Add(this.EB_RibbonControl);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "FrmRefundVoucher";
            this.Text = "FrmRefundVoucher";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmRefundVoucher_FormClosed);
            this.Controls.SetChildIndex(this.layoutControl1, 0);
            this.Controls.SetChildIndex(this.EB_RibbonControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
