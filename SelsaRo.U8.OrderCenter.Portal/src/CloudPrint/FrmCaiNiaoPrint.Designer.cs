namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint
{
    partial class FrmCaiNiaoPrint
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.chkPrintShip = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrintEx = new DevExpress.XtraEditors.CheckEdit();
            this.chkPrintSaleOut = new DevExpress.XtraEditors.CheckEdit();
            this.chkPostFee = new DevExpress.XtraEditors.CheckEdit();
            this.cmbPrintShip = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbTplShip = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cmbPrintExp = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbTplExp = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.chkMegerNo = new DevExpress.XtraEditors.CheckEdit();
            this.cmbPrintSaleOut = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbTplSaleOut = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.btnPrint = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.grpShip = new System.Windows.Forms.GroupBox();
            this.btnFHD = new DevExpress.XtraEditors.SimpleButton();
            this.grpPrint = new System.Windows.Forms.GroupBox();
            this.btnKDD = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.txtPaperNo = new DevExpress.XtraEditors.TextEdit();
            this.grpSaleOut = new System.Windows.Forms.GroupBox();
            this.btnJHD = new DevExpress.XtraEditors.SimpleButton();
            this.lblShopName = new DevExpress.XtraEditors.LabelControl();
            this.chkCrossCompany = new DevExpress.XtraEditors.CheckEdit();
            this.chkSortByItem = new DevExpress.XtraEditors.CheckEdit();
            this.btnPrintIP = new DevExpress.XtraEditors.SimpleButton();
            this.comboBoxEditBJ = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEditFKFS = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEditYWLX = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintShip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintEx.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintSaleOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPostFee.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPrintShip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTplShip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPrintExp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTplExp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMegerNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPrintSaleOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTplSaleOut.Properties)).BeginInit();
            this.grpShip.SuspendLayout();
            this.grpPrint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPaperNo.Properties)).BeginInit();
            this.grpSaleOut.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkCrossCompany.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSortByItem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditBJ.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditFKFS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditYWLX.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // chkPrintShip
            // 
            this.chkPrintShip.Location = new System.Drawing.Point(43, 57);
            this.chkPrintShip.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkPrintShip.Name = "chkPrintShip";
            this.chkPrintShip.Properties.Caption = "打印发货单";
            this.chkPrintShip.Size = new System.Drawing.Size(124, 26);
            this.chkPrintShip.TabIndex = 1;
            // 
            // chkPrintEx
            // 
            this.chkPrintEx.Location = new System.Drawing.Point(213, 57);
            this.chkPrintEx.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkPrintEx.Name = "chkPrintEx";
            this.chkPrintEx.Properties.Caption = "打印快递单";
            this.chkPrintEx.Size = new System.Drawing.Size(119, 26);
            this.chkPrintEx.TabIndex = 2;
            // 
            // chkPrintSaleOut
            // 
            this.chkPrintSaleOut.Location = new System.Drawing.Point(383, 57);
            this.chkPrintSaleOut.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkPrintSaleOut.Name = "chkPrintSaleOut";
            this.chkPrintSaleOut.Properties.Caption = "打印拣货单";
            this.chkPrintSaleOut.Size = new System.Drawing.Size(121, 26);
            this.chkPrintSaleOut.TabIndex = 3;
            // 
            // chkPostFee
            // 
            this.chkPostFee.Location = new System.Drawing.Point(13, 130);
            this.chkPostFee.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkPostFee.Name = "chkPostFee";
            this.chkPostFee.Properties.Caption = "打印运费和服务费";
            this.chkPostFee.Size = new System.Drawing.Size(200, 26);
            this.chkPostFee.TabIndex = 4;
            // 
            // cmbPrintShip
            // 
            this.cmbPrintShip.Location = new System.Drawing.Point(160, 86);
            this.cmbPrintShip.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbPrintShip.Name = "cmbPrintShip";
            this.cmbPrintShip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbPrintShip.Size = new System.Drawing.Size(444, 28);
            this.cmbPrintShip.TabIndex = 3;
            // 
            // cmbTplShip
            // 
            this.cmbTplShip.Location = new System.Drawing.Point(160, 39);
            this.cmbTplShip.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbTplShip.Name = "cmbTplShip";
            this.cmbTplShip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbTplShip.Size = new System.Drawing.Size(444, 28);
            this.cmbTplShip.TabIndex = 2;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(13, 91);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(126, 22);
            this.labelControl2.TabIndex = 1;
            this.labelControl2.Text = "发货单打印机：";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(13, 44);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(144, 22);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "发货单打印模板：";
            // 
            // cmbPrintExp
            // 
            this.cmbPrintExp.Location = new System.Drawing.Point(157, 86);
            this.cmbPrintExp.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbPrintExp.Name = "cmbPrintExp";
            this.cmbPrintExp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbPrintExp.Size = new System.Drawing.Size(444, 28);
            this.cmbPrintExp.TabIndex = 3;
            // 
            // cmbTplExp
            // 
            this.cmbTplExp.Location = new System.Drawing.Point(157, 41);
            this.cmbTplExp.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbTplExp.Name = "cmbTplExp";
            this.cmbTplExp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbTplExp.Size = new System.Drawing.Size(444, 28);
            this.cmbTplExp.TabIndex = 2;
            this.cmbTplExp.SelectedIndexChanged += new System.EventHandler(this.cmbTplExp_SelectedIndexChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(19, 90);
            this.labelControl4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(126, 22);
            this.labelControl4.TabIndex = 1;
            this.labelControl4.Text = "快递单打印机：";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(19, 46);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(144, 22);
            this.labelControl3.TabIndex = 0;
            this.labelControl3.Text = "快递单打印模板：";
            this.labelControl3.Click += new System.EventHandler(this.labelControl3_Click);
            // 
            // chkMegerNo
            // 
            this.chkMegerNo.Location = new System.Drawing.Point(9, 132);
            this.chkMegerNo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkMegerNo.Name = "chkMegerNo";
            this.chkMegerNo.Properties.Caption = "按商品SKU合并拣货";
            this.chkMegerNo.Size = new System.Drawing.Size(204, 26);
            this.chkMegerNo.TabIndex = 4;
            // 
            // cmbPrintSaleOut
            // 
            this.cmbPrintSaleOut.Location = new System.Drawing.Point(160, 93);
            this.cmbPrintSaleOut.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbPrintSaleOut.Name = "cmbPrintSaleOut";
            this.cmbPrintSaleOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbPrintSaleOut.Size = new System.Drawing.Size(444, 28);
            this.cmbPrintSaleOut.TabIndex = 3;
            // 
            // cmbTplSaleOut
            // 
            this.cmbTplSaleOut.Location = new System.Drawing.Point(160, 39);
            this.cmbTplSaleOut.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbTplSaleOut.Name = "cmbTplSaleOut";
            this.cmbTplSaleOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbTplSaleOut.Size = new System.Drawing.Size(444, 28);
            this.cmbTplSaleOut.TabIndex = 2;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(9, 94);
            this.labelControl6.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(126, 22);
            this.labelControl6.TabIndex = 1;
            this.labelControl6.Text = "拣货单打印机：";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(9, 46);
            this.labelControl5.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(144, 22);
            this.labelControl5.TabIndex = 0;
            this.labelControl5.Text = "拣货单打印模板：";
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(421, 802);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(94, 36);
            this.btnPrint.TabIndex = 9;
            this.btnPrint.Text = "打印";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(569, 802);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(94, 36);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpShip
            // 
            this.grpShip.Controls.Add(this.btnFHD);
            this.grpShip.Controls.Add(this.chkPostFee);
            this.grpShip.Controls.Add(this.labelControl1);
            this.grpShip.Controls.Add(this.cmbPrintShip);
            this.grpShip.Controls.Add(this.cmbTplShip);
            this.grpShip.Controls.Add(this.labelControl2);
            this.grpShip.Location = new System.Drawing.Point(37, 137);
            this.grpShip.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpShip.Name = "grpShip";
            this.grpShip.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpShip.Size = new System.Drawing.Size(626, 172);
            this.grpShip.TabIndex = 11;
            this.grpShip.TabStop = false;
            this.grpShip.Text = "发货单打印";
            // 
            // btnFHD
            // 
            this.btnFHD.Location = new System.Drawing.Point(494, 129);
            this.btnFHD.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnFHD.Name = "btnFHD";
            this.btnFHD.Size = new System.Drawing.Size(107, 31);
            this.btnFHD.TabIndex = 5;
            this.btnFHD.Text = "发货单预览";
            this.btnFHD.Click += new System.EventHandler(this.btnFHD_Click);
            // 
            // grpPrint
            // 
            this.grpPrint.Controls.Add(this.btnKDD);
            this.grpPrint.Controls.Add(this.labelControl7);
            this.grpPrint.Controls.Add(this.txtPaperNo);
            this.grpPrint.Controls.Add(this.cmbPrintExp);
            this.grpPrint.Controls.Add(this.labelControl3);
            this.grpPrint.Controls.Add(this.cmbTplExp);
            this.grpPrint.Controls.Add(this.labelControl4);
            this.grpPrint.Location = new System.Drawing.Point(37, 357);
            this.grpPrint.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpPrint.Name = "grpPrint";
            this.grpPrint.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpPrint.Size = new System.Drawing.Size(626, 227);
            this.grpPrint.TabIndex = 12;
            this.grpPrint.TabStop = false;
            this.grpPrint.Text = "快递单打印";
            // 
            // btnKDD
            // 
            this.btnKDD.Location = new System.Drawing.Point(494, 181);
            this.btnKDD.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnKDD.Name = "btnKDD";
            this.btnKDD.Size = new System.Drawing.Size(107, 36);
            this.btnKDD.TabIndex = 6;
            this.btnKDD.Text = "快递单预览";
            this.btnKDD.Click += new System.EventHandler(this.btnKDD_Click);
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(23, 138);
            this.labelControl7.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(90, 22);
            this.labelControl7.TabIndex = 5;
            this.labelControl7.Text = "纸质单号：";
            // 
            // txtPaperNo
            // 
            this.txtPaperNo.Location = new System.Drawing.Point(157, 137);
            this.txtPaperNo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtPaperNo.Name = "txtPaperNo";
            this.txtPaperNo.Size = new System.Drawing.Size(444, 28);
            this.txtPaperNo.TabIndex = 4;
            // 
            // grpSaleOut
            // 
            this.grpSaleOut.Controls.Add(this.btnJHD);
            this.grpSaleOut.Controls.Add(this.chkMegerNo);
            this.grpSaleOut.Controls.Add(this.labelControl5);
            this.grpSaleOut.Controls.Add(this.cmbPrintSaleOut);
            this.grpSaleOut.Controls.Add(this.cmbTplSaleOut);
            this.grpSaleOut.Controls.Add(this.labelControl6);
            this.grpSaleOut.Location = new System.Drawing.Point(37, 594);
            this.grpSaleOut.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpSaleOut.Name = "grpSaleOut";
            this.grpSaleOut.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpSaleOut.Size = new System.Drawing.Size(626, 198);
            this.grpSaleOut.TabIndex = 13;
            this.grpSaleOut.TabStop = false;
            this.grpSaleOut.Text = "拣货单打印";
            // 
            // btnJHD
            // 
            this.btnJHD.Location = new System.Drawing.Point(494, 141);
            this.btnJHD.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnJHD.Name = "btnJHD";
            this.btnJHD.Size = new System.Drawing.Size(107, 36);
            this.btnJHD.TabIndex = 5;
            this.btnJHD.Text = "拣货单预览";
            this.btnJHD.Click += new System.EventHandler(this.btnJHD_Click);
            // 
            // lblShopName
            // 
            this.lblShopName.Location = new System.Drawing.Point(24, 9);
            this.lblShopName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.lblShopName.Name = "lblShopName";
            this.lblShopName.Size = new System.Drawing.Size(18, 22);
            this.lblShopName.TabIndex = 14;
            this.lblShopName.Text = "无";
            // 
            // chkCrossCompany
            // 
            this.chkCrossCompany.Location = new System.Drawing.Point(87, 101);
            this.chkCrossCompany.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkCrossCompany.Name = "chkCrossCompany";
            this.chkCrossCompany.Properties.Caption = "跨店铺及物流公司合并拣货";
            this.chkCrossCompany.Size = new System.Drawing.Size(271, 26);
            this.chkCrossCompany.TabIndex = 15;
            // 
            // chkSortByItem
            // 
            this.chkSortByItem.Location = new System.Drawing.Point(404, 101);
            this.chkSortByItem.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkSortByItem.Name = "chkSortByItem";
            this.chkSortByItem.Properties.Caption = "按照发货商品组合排序";
            this.chkSortByItem.Size = new System.Drawing.Size(220, 26);
            this.chkSortByItem.TabIndex = 16;
            // 
            // btnPrintIP
            // 
            this.btnPrintIP.Location = new System.Drawing.Point(37, 802);
            this.btnPrintIP.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnPrintIP.Name = "btnPrintIP";
            this.btnPrintIP.Size = new System.Drawing.Size(144, 36);
            this.btnPrintIP.TabIndex = 17;
            this.btnPrintIP.Text = "配置远程打印";
            this.btnPrintIP.Click += new System.EventHandler(this.btnPrintIP_Click);
            // 
            // comboBoxEditBJ
            // 
            this.comboBoxEditBJ.Location = new System.Drawing.Point(559, 319);
            this.comboBoxEditBJ.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboBoxEditBJ.Name = "comboBoxEditBJ";
            this.comboBoxEditBJ.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditBJ.Size = new System.Drawing.Size(58, 28);
            this.comboBoxEditBJ.TabIndex = 11;
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(497, 322);
            this.labelControl10.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(54, 22);
            this.labelControl10.TabIndex = 10;
            this.labelControl10.Text = "保价：";
            // 
            // comboBoxEditFKFS
            // 
            this.comboBoxEditFKFS.Location = new System.Drawing.Point(371, 316);
            this.comboBoxEditFKFS.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboBoxEditFKFS.Name = "comboBoxEditFKFS";
            this.comboBoxEditFKFS.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditFKFS.Size = new System.Drawing.Size(106, 28);
            this.comboBoxEditFKFS.TabIndex = 9;
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(268, 322);
            this.labelControl9.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(90, 22);
            this.labelControl9.TabIndex = 8;
            this.labelControl9.Text = "付款方式：";
            // 
            // comboBoxEditYWLX
            // 
            this.comboBoxEditYWLX.Location = new System.Drawing.Point(144, 319);
            this.comboBoxEditYWLX.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboBoxEditYWLX.Name = "comboBoxEditYWLX";
            this.comboBoxEditYWLX.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditYWLX.Size = new System.Drawing.Size(106, 28);
            this.comboBoxEditYWLX.TabIndex = 7;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(37, 319);
            this.labelControl8.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(90, 22);
            this.labelControl8.TabIndex = 7;
            this.labelControl8.Text = "业务类型：";
            // 
            // FrmCaiNiaoPrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(699, 846);
            this.Controls.Add(this.comboBoxEditBJ);
            this.Controls.Add(this.labelControl10);
            this.Controls.Add(this.btnPrintIP);
            this.Controls.Add(this.comboBoxEditFKFS);
            this.Controls.Add(this.chkSortByItem);
            this.Controls.Add(this.labelControl9);
            this.Controls.Add(this.chkCrossCompany);
            this.Controls.Add(this.comboBoxEditYWLX);
            this.Controls.Add(this.lblShopName);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.grpSaleOut);
            this.Controls.Add(this.grpPrint);
            this.Controls.Add(this.grpShip);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.chkPrintSaleOut);
            this.Controls.Add(this.chkPrintEx);
            this.Controls.Add(this.chkPrintShip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCaiNiaoPrint";
            this.Text = "菜鸟云打印";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCaiNiaoPrint_FormClosed);
            this.Load += new System.EventHandler(this.FrmCaiNiaoPrint_Load);
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintShip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintEx.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPrintSaleOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPostFee.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPrintShip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTplShip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPrintExp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTplExp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMegerNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbPrintSaleOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbTplSaleOut.Properties)).EndInit();
            this.grpShip.ResumeLayout(false);
            this.grpShip.PerformLayout();
            this.grpPrint.ResumeLayout(false);
            this.grpPrint.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPaperNo.Properties)).EndInit();
            this.grpSaleOut.ResumeLayout(false);
            this.grpSaleOut.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkCrossCompany.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSortByItem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditBJ.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditFKFS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditYWLX.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit chkPrintShip;
        private DevExpress.XtraEditors.CheckEdit chkPrintEx;
        private DevExpress.XtraEditors.CheckEdit chkPrintSaleOut;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.SimpleButton btnPrint;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.ComboBoxEdit cmbPrintShip;
        private DevExpress.XtraEditors.ComboBoxEdit cmbTplShip;
        private DevExpress.XtraEditors.ComboBoxEdit cmbPrintExp;
        private DevExpress.XtraEditors.ComboBoxEdit cmbTplExp;
        private DevExpress.XtraEditors.ComboBoxEdit cmbPrintSaleOut;
        private DevExpress.XtraEditors.ComboBoxEdit cmbTplSaleOut;
        private DevExpress.XtraEditors.CheckEdit chkPostFee;
        private DevExpress.XtraEditors.CheckEdit chkMegerNo;
        private System.Windows.Forms.GroupBox grpShip;
        private System.Windows.Forms.GroupBox grpPrint;
        private System.Windows.Forms.GroupBox grpSaleOut;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.TextEdit txtPaperNo;
        private DevExpress.XtraEditors.LabelControl lblShopName;
        private DevExpress.XtraEditors.SimpleButton btnFHD;
        private DevExpress.XtraEditors.SimpleButton btnKDD;
        private DevExpress.XtraEditors.SimpleButton btnJHD;
        private DevExpress.XtraEditors.CheckEdit chkCrossCompany;
        private DevExpress.XtraEditors.CheckEdit chkSortByItem;
        private DevExpress.XtraEditors.SimpleButton btnPrintIP;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditBJ;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditFKFS;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditYWLX;
        private DevExpress.XtraEditors.LabelControl labelControl8;
    }
}
