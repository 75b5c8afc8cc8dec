/*
 * Weighs parcels by express number. Pressing Enter in txtSearch runs SearchbyExpressNo, which
 * loads the order rows for that number into dtCurrent and checks each one with checkDataRow. For
 * each row that passes it queues a WeightParams in weights, then merges the rows into dtTotal,
 * which backs the grid. Pressing Enter in txtWeight, or batch mode straight after a scan, runs
 * DoWight. DoWight reads the weight, speaks it if voice is on, tests it with checkWeighrWC, posts
 * the queue and refreshes the grid on a BackgroundWorker. Check boxes feed private flags through
 * handlers that InitEvent wires. The constructor builds controls and events, and loadForm must be
 * called afterwards to add the toolbar, defaults, grid columns and the weight mask.
 */
namespace SelsaRo.U8.OrderCenter.Portal.Weight
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using SelsaRo.U8.OrderCenter.CommonCls.Enum;
    using SelsaRo.U8.OrderCenter.Portal.OmsBill;
    using SelsaRo.U8.OrderCenter.VoucherControl;
    using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
    using SelsaRo.U8.OrderCenter.CommonCls;
    using System.Speech.Synthesis;
    using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;

    public partial class FrmWeight : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set to enum_weight in the constructor; its name is part of the column-layout cache key
        /// and it selects the list data queried by every search.
        /// </summary>
        private enumCardType _enumcardType;
        public enumCardType enumCardType
        {
            get
            {
                return _enumcardType;
            }
        }

        /// <summary>
        /// Only ShowWaitDialog creates this dialog and only CloseWaitDailog closes it;
        /// CloseWaitDailog resets it to null.
        /// </summary>
        FrmWaitNew mWaitDailog;//返回值,防止调用关闭进度提示窗口

        /// <summary>
        /// Each flag mirrors a check box through its CheckedChanged handler. bLookGoodRe always
        /// follows bBatchCW and turns on the same-goods comparison in checkDataRow.
        /// </summary>
        private bool bVoice, bReWeight, bLookGoodRe, bCZWC, bBatchCW;//语音提示，重复称重;
        /// <summary>
        /// Holds the name of EnumWeightWCType.bfb or weightKg as chosen in cmbCZ; checkWeighrWC
        /// picks its formula from it, and any other value lets every weight pass.
        /// </summary>
        private string weightWCType;//称重误差类型;
        /// <summary>
        /// Set by checkDataRow when a row has more than one package, and reset at each new search;
        /// while true, checkWeighrWC skips the tolerance test.
        /// </summary>
        private bool bMoreIpackagecnt;//是否一单多包裹;

        /// <summary>
        /// Up/down tolerance editors and their Kg labels are created in InitControl and are only
        /// made visible by the Kg branch of CmbCZ_SelectedIndexChanged.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControlItem itemUp = null;
        private DevExpress.XtraLayout.LayoutControlItem itemDown = null;
        private DevExpress.XtraEditors.TextEdit txteditUp = null;
        private DevExpress.XtraEditors.TextEdit txteditDown = null;
        private DevExpress.XtraEditors.LabelControl lblUp = null;
        private DevExpress.XtraEditors.LabelControl lblDown = null;
        private DevExpress.XtraLayout.LayoutControlItem itemlblUp = null;
        private DevExpress.XtraLayout.LayoutControlItem itemlblDown = null;
        /// <summary>
        /// iWeight is the net weight taken from the last row checkDataRow examined, and
        /// checkWeighrWC centres its tolerance range on it.
        /// </summary>
        private double iWeight, iWeightMZ;
        /// <summary>
        /// Rows accumulated over all scans and shown in the grid; rows with an id being rescanned
        /// are removed before each merge, and cleanData replaces it.
        /// </summary>
        private DataTable dtTotal;
        /// <summary>
        /// Result of the latest express-number query; txtWeight_KeyDown re-checks these rows before
        /// weighing.
        /// </summary>
        private DataTable dtCurrent;
        /// <summary>
        /// Copy of the previous batch's rows, filled only in batch mode, whose first express list
        /// code is compared with the next scan.
        /// </summary>
        private DataTable dtBak;

        /// <summary>
        /// Records waiting to be posted; filled per row by SearchbyExpressNo, cleared at each new
        /// search and right after DoWight posts them.
        /// </summary>
        private List<WeightParams> weights;
        
        /// <summary>
        /// Wires the row-number painter, creates empty tables and builds the runtime controls
        /// before subscribing events, so InitEvent only sees controls that already exist.
        /// </summary>
        public FrmWeight()
        {
            InitializeComponent();
            // Paints a one-based row number in the grid's indicator column.
            gridView1.CustomDrawRowIndicator += new RowIndicatorCustomDrawEventHandler(gridView1_CustomDrawRowIndicator);

            dtTotal = new DataTable();
            dtCurrent = new DataTable();
            dtBak = new DataTable();
            bMoreIpackagecnt = false;
            weights = new List<WeightParams>();

            // The Load handler is empty; setup that needs the toolbar or saved columns happens in
            // loadForm.
            this.Load += new System.EventHandler(this.FrmWeight_Load);
            _enumcardType = enumCardType.enum_weight;
            InitControl();
            InitEvent();
            lblTips.ForeColor = System.Drawing.Color.Red;
            lblTips.Text = "";
            txtSearch.Focus();

            //处理gridview跨行选择提示选择列数太多的
            gridView1.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            GridViewSelItemHelper.setCopy(gridControl1, gridView1);
        }

        /// <summary>
        /// 行计数，如果行数小于100，宽度用40，如果大于100，用50
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gridView1_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            // Width is 40 below 100 rows and 50 from 100 to 999 rows. From 1000 rows up it keeps
            // whatever width was last set, so it stays 50 once reached.
            if (gridView1.RowCount < 100)
            {
                gridView1.IndicatorWidth = 40;
            }
            else if (gridView1.RowCount < 1000)
            {
                gridView1.IndicatorWidth = 50;
            }
            // Handles of -1 or lower are not data rows, so they get no number; handle 0 shows "1".
            if (e.Info.IsRowIndicator && e.RowHandle > -1)
            {
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }
        }

        /// <summary>
        /// Adds the tolerance editors to layoutControl1 without a fixed cell;
        /// CmbCZ_SelectedIndexChanged later places them in columns 3 to 6.
        /// </summary>
        private void InitControl()
        {
            // 上浮
            this.txteditUp = new DevExpress.XtraEditors.TextEdit() { Name = "TextEdit1" };
            this.txteditUp.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // The concatenation yields {0,1}. In a DevExpress regular-expression mask, \R. is the
            // culture's decimal separator, so "0.5" or "12" is accepted and "0.55" is not.
            this.txteditUp.Properties.Mask.EditMask = @"\d+(\R.\d{0," + 1 + "})?"; ;
            this.itemUp = this.layoutControl1.AddItem("上浮：", txteditUp);
            itemUp.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            itemUp.TrimClientAreaToControl = false;

            //下浮
            this.txteditDown = new DevExpress.XtraEditors.TextEdit() { Name = "TextEdit2" };
            this.txteditDown.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // Same mask as the up editor: whole kilograms with at most one decimal place.
            this.txteditDown.Properties.Mask.EditMask = @"\d+(\R.\d{0," + 1 + "})?"; ;
            this.itemDown = this.layoutControl1.AddItem("下浮：", txteditDown);
            itemDown.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            itemDown.TrimClientAreaToControl = false;

            //上浮Kg、下浮Kg 
            this.lblUp = new DevExpress.XtraEditors.LabelControl();
            this.lblUp.Text = "Kg";
            this.itemlblUp = layoutControl1.AddItem("Kg", lblUp);
            itemlblUp.TextVisible = false;
            itemlblUp.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            itemlblUp.TrimClientAreaToControl = false;

            this.lblDown = new DevExpress.XtraEditors.LabelControl();
            this.lblDown.Text = "Kg";
            // Unlike itemlblUp, this item keeps its caption visible.
            this.itemlblDown = layoutControl1.AddItem("Kg", lblDown);
            itemlblDown.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            itemlblDown.TrimClientAreaToControl = false;

            //百分比、textedit限制输入值
            this.txtDW.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // Allows digits only, so the percentage is a whole number; an empty box is allowed
            // too.
            this.txtDW.Properties.Mask.EditMask = @"[0-9]*";

        }
        private void FrmWeight_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 加载窗体
        /// </summary>
        public void loadForm()
        {
            //1.初始化工具栏
            InitToolBar();
            //2.初始化窗体值
            InitValue();
            //3.初始化表格
            InitGridView();
            // Allows up to three decimals, for example "1.234". The mask is set here rather than
            // in InitControl, so txtWeight is unmasked until loadForm runs.
            this.txtWeight.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtWeight.Properties.Mask.EditMask = @"\d+(\R.\d{0," + 3 + "})?"; ;
        }

        /// <summary>
        /// Builds the ribbon toolbar from the form code, admin flag and auth codes, then places it
        /// in cell (0,0) of the outer table. Before that, the first row is fixed at 30 pixels so
        /// the toolbar does not stretch.
        /// </summary>
        private void InitToolBar()
        {
            RibbonToolBar ribbonToolBar = new RibbonToolBar();
            ribbonToolBar.ItemCommonClick += new DevExpress.XtraBars.ItemClickEventHandler(RibbonToolBar1_ItemCommonClick);
            ribbonToolBar.enumType = _enumcardType.ToString();
            ribbonToolBar.cFormCode = "NewEB1020";
            ribbonToolBar.cPageName = this.Name;

            ribbonToolBar.bAdmin = PubFuncYH.bAdmin;
            ribbonToolBar.authCodes = PubFuncYH.authCodeList;
            ribbonToolBar.bEnableModify = false;

            ribbonToolBar.InitMenu();
            ribbonToolBar.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            ribbonToolBar.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            ribbonToolBar.Dock = DockStyle.Fill;

            // BeginUpdate/EndUpdate batch the row change and the new item into a single layout
            // pass.
            this.layoutControlOut.BeginUpdate();
            this.layoutControlGroupOut.OptionsTableLayoutGroup.RowDefinitions[0].SizeType = System.Windows.Forms.SizeType.Absolute;
            this.layoutControlGroupOut.OptionsTableLayoutGroup.RowDefinitions[0].Height = 30;
            DevExpress.XtraLayout.LayoutControlItem xItem = this.layoutControlOut.AddItem("工具栏", ribbonToolBar);
            xItem.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            xItem.TextVisible = false;
            xItem.OptionsTableLayoutItem.RowIndex = 0;
            xItem.OptionsTableLayoutItem.ColumnIndex = 0;
            this.layoutControlOut.EndUpdate();

        }

        /// <summary>
        /// Each handler is removed before it is added, so calling InitEvent again never subscribes
        /// a handler twice.
        /// </summary>
        private void InitEvent()
        {
            this.bChkBatchCW.CheckedChanged -= new System.EventHandler(BChkBatchCW_CheckedChanged);
            this.bChkBatchCW.CheckedChanged += new System.EventHandler(BChkBatchCW_CheckedChanged);

            this.bChkCZWC.CheckedChanged -= new System.EventHandler(BChkCZWC_CheckedChanged);
            this.bChkCZWC.CheckedChanged += new System.EventHandler(BChkCZWC_CheckedChanged);

            this.bChkReWeight.CheckedChanged -= new System.EventHandler(BChkReWeight_CheckedChanged);
            this.bChkReWeight.CheckedChanged += new System.EventHandler(BChkReWeight_CheckedChanged);

            this.bChkVoice.CheckedChanged -= new System.EventHandler(BChkVoice_CheckedChanged);
            this.bChkVoice.CheckedChanged += new System.EventHandler(BChkVoice_CheckedChanged);

            this.cmbCZ.SelectedIndexChanged -= new System.EventHandler(CmbCZ_SelectedIndexChanged);
            this.cmbCZ.SelectedIndexChanged += new System.EventHandler(CmbCZ_SelectedIndexChanged);

            this.txtSearch.KeyDown -= new KeyEventHandler(TxtSearch_KeyDown);
            this.txtSearch.KeyDown += new KeyEventHandler(TxtSearch_KeyDown);
        }

        void TxtSearch_TextChanged(object sender, EventArgs e)
        {
            SearchbyExpressNo(this.txtSearch.Text);
        }
        /// <summary>
        /// The combo items are ListItem objects whose Value is an EnumWeightWCType name, set up in
        /// InitValue.
        /// </summary>
        private void CmbCZ_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ListItem item = this.cmbCZ.SelectedItem as ListItem;
            // Kg mode sets columns 3 to 6 to widths of 80/20/80/20 and puts the up editor, Kg, the
            // down editor and Kg into those cells. The percent label and txtDW, which sit in
            // columns 3 to 6, are hidden to free the cells.
            if (item.Value == EnumWeightWCType.weightKg.ToString())
            {
                weightWCType = EnumWeightWCType.weightKg.ToString();

                this.layoutControl1.BeginUpdate();
                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[3].SizeType = System.Windows.Forms.SizeType.Absolute;
                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[3].Width = 80;

                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[4].SizeType = System.Windows.Forms.SizeType.Absolute;
                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[4].Width = 20;

                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[5].SizeType = System.Windows.Forms.SizeType.Absolute;
                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[5].Width = 80;

                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[6].SizeType = System.Windows.Forms.SizeType.Absolute;
                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[6].Width = 20;
                this.layoutControl1.EndUpdate();
                //3
                this.lblCZSM.Text = "称重误差Kg=上下浮固定Kg值";
                // The percent label (column 3) and txtDW (columns 4 to 6) would overlap the
                // up/down items, so they are hidden here.
                this.ItemlblCZWC.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                this.ItemTxtDW.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

                this.itemUp.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                this.itemlblUp.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                this.itemDown.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                this.itemlblDown.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

                this.itemUp.OptionsTableLayoutItem.RowIndex = 0;
                this.itemUp.OptionsTableLayoutItem.ColumnIndex = 3;

                this.itemlblUp.OptionsTableLayoutItem.RowIndex = 0;
                this.itemlblUp.OptionsTableLayoutItem.ColumnIndex = 4;

                this.itemDown.OptionsTableLayoutItem.RowIndex = 0;
                this.itemDown.OptionsTableLayoutItem.ColumnIndex = 5;

                this.itemlblDown.OptionsTableLayoutItem.RowIndex = 0;
                this.itemlblDown.OptionsTableLayoutItem.ColumnIndex = 6;
            }
            else
            {
                // Percent mode only sets column 3 back to 85 and shows the percent controls again.
                // It hides the up/down items when they exist.
                weightWCType = EnumWeightWCType.bfb.ToString();

                this.layoutControl1.BeginUpdate();
                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[3].SizeType = System.Windows.Forms.SizeType.Absolute;
                this.layoutControl1.Root.OptionsTableLayoutGroup.ColumnDefinitions[3].Width = 85;
                this.layoutControl1.EndUpdate();
                //3，百分比
                this.lblCZSM.Text = "称重误差Kg=商品净重*称重误差%";
                this.ItemlblCZWC.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                this.ItemTxtDW.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                if (itemUp != null && itemlblUp != null)
                {
                    itemUp.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    itemlblUp.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    itemDown.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    itemlblDown.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                }
            }
        }

        private void BChkVoice_CheckedChanged(object sender, System.EventArgs e)
        {
            this.bVoice = this.bChkVoice.Checked;
        }

        private void BChkReWeight_CheckedChanged(object sender, System.EventArgs e)
        {
            this.bReWeight = this.bChkReWeight.Checked;
        }

        private void BChkCZWC_CheckedChanged(object sender, System.EventArgs e)
        {
            this.bCZWC = this.bChkCZWC.Checked;
        }

        private void BChkBatchCW_CheckedChanged(object sender, System.EventArgs e)
        {
            // Batch weighing and the same-goods comparison are switched on and off together.
            this.bBatchCW = this.bChkBatchCW.Checked;
            this.bLookGoodRe = this.bBatchCW;
        }

        /// <summary>
        /// Setting Checked fires the handlers wired by InitEvent, so bVoice becomes true and the
        /// other flags false.
        /// </summary>
        private void InitValue()
        {
            this.bChkVoice.Checked = true;
            this.bLookGoodRe = false;
            this.bChkBatchCW.Checked = false;
            this.bChkCZWC.Checked = false;
            this.bChkReWeight.Checked = false;
            
            // Index 0 is percent and index 1 is Kg; CmbCZ_SelectedIndexChanged depends on these
            // values.
            List<ListItem> list = new List<ListItem>();
            ListItem item = new ListItem("百分比%", EnumWeightWCType.bfb.ToString());
            list.Add(item);
            item = new ListItem("重量Kg", EnumWeightWCType.weightKg.ToString());
            list.Add(item);
            
            this.cmbCZ.Properties.Items.AddRange(list);
            this.cmbCZ.SelectedIndex = 0;
            // Set directly as well, so percent mode holds even if the index change does not raise
            // the event.
            weightWCType = EnumWeightWCType.bfb.ToString();
          
        }
        
        /// <summary>
        /// Reads the saved column layout from the local SelectFieldInfo XML, keyed by the
        /// set-column number plus the card-type name.
        /// </summary>
        private void InitGridView()
        {
            //显示列
            DataTable dtCols = new DataTable();

            dtCols = CardFormFunc.ReadXml(ConstClass.GetSetColBiinum(TradeEnum.订单, enumCardType) + enumCardType.ToString(), @"\SelectFieldInfo\");
            // An empty cache means the layout has not been saved yet. The layout is then fetched
            // from the service, given the same table name as the key, and written back so the next
            // load reads the file.
            if (dtCols.Rows.Count == 0)
            {
                string json = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(TradeEnum.订单, enumCardType));
                SelsaRo.U8.OrderCenter.Portal.OmsBill.OmsListCloum listColum = new SelsaRo.U8.OrderCenter.Portal.OmsBill.OmsListCloum(json);
                dtCols = listColum.GetListColums();
                dtCols.TableName = ConstClass.GetSetColBiinum(TradeEnum.订单, enumCardType) + enumCardType.ToString();
                CardFormFunc.WriteXml(ConstClass.GetSetColBiinum(TradeEnum.订单, enumCardType) + enumCardType.ToString(), @"\SelectFieldInfo\", dtCols);
            }
            Dictionary<string, string> tempAllfields = new Dictionary<string, string>();
            GridViewSelItemHelper.InitColumns(enumCardType, dtCols, gridView1, true, ref tempAllfields);
        }


        private void RibbonToolBar1_ItemCommonClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Dispatches on the lower-cased toolbar item name; unknown names do nothing.
                switch (e.Item.Name.ToLower())
                {
                    case "search":
                        this.search();
                        break;
                    case "colset":
                        this.TradeColSet();
                        break;
                    case "clean":
                        this.cleanData();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the three actions, including the one TradeColSet rethrows,
                // ends up here as an error message.
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.Error);
            }
        }

        private void cleanData()
        {
            // Only dtTotal and the grid are reset. dtCurrent, dtBak and the pending weights
            // remain, so a weight entered now can still post the last scan.
            dtTotal = new DataTable();
            this.gridControl1.DataSource = new DataTable();
            this.gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// 设置列表显示字段
        /// </summary>
        private void TradeColSet()
        {
            DataTable dt = new DataTable();
            // Loads the column configuration for the "Table_3" group and opens FrmColset on it.
            string json = PubFuncYH.OmsGetSetCol(ConstClass.GetSetColBiinum(TradeEnum.订单, enumCardType), "Table_3");//获取配置列表
            SetColData setData = new SetColData(json);
            dt = setData.GetHeadColSet();

            //注册列设置事件
            FrmColset frmcolset = new FrmColset(dt, true, TradeEnum.订单, enumCardType);
            frmcolset.groupsColSet = new List<string>() { "Table_3" };
            // The reset-to-default event reopens this method, so the dialog reopens on top of the
            // one that raised it.
            frmcolset.RefershColsetDefaultEvent += new FrmColset.RefershColsetDefault(FrmColset_RefershColsetDefaultEvent);
            // Columns are rebuilt only when the dialog returns OK; Cancel leaves the grid as it
            // is.
            if (DialogResult.OK == frmcolset.ShowDialog())
            {
                try
                {
                    //操作表列显示
                    DataTable dtCols = new DataTable();
                    dtCols = CardFormFunc.ReadXml(ConstClass.GetSetColBiinum(TradeEnum.订单, enumCardType), @"\SelectFieldInfo\");
                    Dictionary<string, string> tempAllfields = new Dictionary<string, string>();
                    GridViewSelItemHelper.InitColumns(enumCardType, dtCols, gridView1, true, ref tempAllfields);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                }
            }
        }

        void FrmColset_RefershColsetDefaultEvent()
        {
            TradeColSet();
        }

        private void search()
        {
            // Opens the weighing-history search modally; this form waits until it closes.
            FrmWeightSearch frmhistory = new FrmWeightSearch();
            frmhistory.ShowDialog();
        }

        
        /// <summary>
        /// Runs its rules in a fixed order and stops at the first failure, writing the reason to
        /// lblTips and returning false. It also has side effects: it can set bMoreIpackagecnt even
        /// for a row it later rejects, and it sets iWeight. Each column test looks at dtCurrent, so
        /// dr must come from dtCurrent.
        /// </summary>
        private bool checkDataRow(DataRow dr)
        {

            string packageCountField = "ipackagecnt";
            // A DataRow indexer returns DBNull rather than null for empty cells, so this test lets
            // DBNull through; ConvertToInt16 then decides the count.
            if (dtCurrent.Columns.Contains(packageCountField) && dr[packageCountField] != null)
            {
                if (PubFuncVoucher.ConvertToInt16(dr[packageCountField]) > 1)
                {
                    bMoreIpackagecnt = true;
                }
            }

            // Only in batch mode: the first row of this scan is compared with the first row of the
            // previous batch. On the first batch scan dtBak is empty, so the comparison is
            // skipped.
            if (bLookGoodRe)
            { 
                    
                string expressListCodeField = "cexpressListCode";
                if (dtCurrent != null && dtCurrent.Rows.Count > 0 && dtCurrent.Columns.Contains(expressListCodeField))
                {
                    if (dtBak != null && dtBak.Rows.Count > 0 && dtBak.Columns.Contains(expressListCodeField))
                    {
                        String curListCode = dtCurrent.Rows[0][expressListCodeField].ToString();
                        String bakListCode = dtBak.Rows[0][expressListCodeField].ToString();
                        string result = string.Empty;
                        // If the comparison call throws, the result becomes "false" and the row is
                        // rejected, not accepted.
                        try
                        {
                            result = PubFuncYH.PostcheckRepeatOrder(bakListCode, curListCode);
                        }
                        catch (Exception)
                        {
                            result = "false";
                        }
                        // Any result that does not convert to true, including an unrecognised
                        // string, blocks the batch.
                        if (!PubFuncVoucher.ConvertToBoolean(result))
                        {
                            lblTips.Text = "订单商品不相同，无法批量称重！";
                            return false;
                        }
                    }
                }                
            }

            string holdField = "isHold";
            if (dtCurrent.Columns.Contains(holdField) && dr[holdField] != null)
            {
                // A DBNull cell turns into an empty string here, so only a stored "1" blocks the
                // row.
                if (dr[holdField].ToString() == "1")
                {
                    lblTips.Text = "已挂起的订单,无法称重！";
                    return false;
                }
            }

            string closedField = "isClosed";
            if (dtCurrent.Columns.Contains(closedField) && dr[closedField] != null)
            {
                if (dr[closedField].ToString() == "1")
                {
                    lblTips.Text = "已关闭的订单,无法称重！";
                    return false;
                }
            }

            string shipModeField = "cShipMode";
            if (dtCurrent.Columns.Contains(shipModeField) && dr[shipModeField] != null)
            {
                // Every ship mode other than EnumShipMode.企业发货 is rejected. An empty cell is
                // rejected too, because "" differs from the enum name.
                if (dr[shipModeField].ToString() != EnumShipMode.企业发货.ToString())
                {
                    lblTips.Text = "非企业发货模式的订单,无法称重！";
                    return false;
                }
            }

            string sysStatusField = "sys_Status";
            if (dtCurrent.Columns.Contains(sysStatusField) && dr[sysStatusField] != null)
            {
                // Both 未审核 and 发布中 are rejected, with the same message.
                if (dr[sysStatusField].ToString() == EnumSysStatus.未审核.ToString() || dr[sysStatusField].ToString() == EnumSysStatus.发布中.ToString())
                {
                    lblTips.Text = "未审核的订单,无法称重！";
                    return false;
                }
            }

            // A non-empty cweighter marks an order as already weighed; re-weighing it is allowed
            // only while the re-weigh box is ticked.
            if (!bReWeight)
            {
                string weighterField = "cweighter";
                if (dtCurrent.Columns.Contains(weighterField) && dr[weighterField] != null)
                {
                    if (!string.IsNullOrEmpty(dr[weighterField].ToString()))
                    {
                        lblTips.Text = "已称重的订单，未勾选重复称重！";
                        return false;
                    }
                }
            }

            string weightField = "iweight";
            if (dtCurrent.Columns.Contains(weightField) && dr[weightField] != null)
            {
                // The net weight becomes the centre of the tolerance range; a missing column gives
                // 0.
                iWeight = PubFuncVoucher.ConvertToDouble(dr[weightField]);
            }
            else
            {
                iWeight = 0;
            }
            // With tolerance on, a net weight of zero or less would collapse the range around
            // zero, so the row is rejected before weighing.
            if (bCZWC && iWeight <= 0)
            {
                lblTips.Text = "商品净重不合法，无法称重误差校验！";
                return false;
            }
            return true;
        }


        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter starts a search; other keys just edit the text.
            if (e.KeyCode == Keys.Enter)
            {
                SearchbyExpressNo(this.txtSearch.Text);
            }


        }

        private void SearchbyExpressNo(string expressNo)
        {
            // Clears the tip, the multi-package flag and the pending queue so nothing from the
            // previous scan is posted with this one.
            lblTips.Text = string.Empty;
            bMoreIpackagecnt = false;
            weights.Clear();
            // Batch mode keeps the entered weight so the same value can be applied to each scanned
            // parcel.
            if (!bBatchCW)
            {
                this.txtWeight.Text = string.Empty;
            }
            
            List<SystemCondition> systemConditions = new List<SystemCondition>();
            List<Dictionary<string, object>> ebFilterConditions = new List<Dictionary<string, object>>();
            Dictionary<string, object> ebBatchConditions = new Dictionary<string, object>();
            Dictionary<string, object> condjsonObj = new Dictionary<string, object>();
            // The only filter is the express number. Up to 1000 rows from page 1 are loaded, since
            // one express number can cover several orders.
            ebBatchConditions.Add("cexpresscode", expressNo);
            condjsonObj.Add("systemConditions", systemConditions);
            condjsonObj.Add("ebFilterConditions", ebFilterConditions);
            condjsonObj.Add("ebBatchConditions", ebBatchConditions);
            int total = 0;
            dtCurrent = OmsBillData.GetListData(enumCardType, condjsonObj, 1000, 1, ref total, TradeEnum.订单);
            if (dtCurrent == null || dtCurrent.Rows.Count == 0)
            {
                lblTips.Text = "未查询相应的快递信息！";
                return;
            }
            else
            {
                foreach (DataRow dr in dtCurrent.Rows)
                {
                    // Returns at the first rejected row before the grid is updated. Rows queued
                    // before that row stay in weights.
                    if (!checkDataRow(dr))
                    {
                        return;
                    }

                    WeightParams weight = new WeightParams();
                    // The order id goes into parentid and the express record id into id; pubts is
                    // taken from the row along with them.
                    weight.parentid = dr["id"].ToString();
                    weight.isRepeatWeight = bReWeight;
                    weight.id = dr["expressId"].ToString();
                    weight.tid = dr["tid"].ToString();
                    weight.cexpresscode = expressNo;
                    weight.pubts = dr["pubts"].ToString();
                    // The same timestamp string ("yyyy-MM-dd HH:mm:ss") is sent to the server and
                    // written into the row so the grid shows it.
                    weight.dweighttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // A query result may not have this column, so it is added before the value is
                    // written; otherwise the assignment would fail.
                    if (!dtCurrent.Columns.Contains("dweighttime"))
                    {
                        DataColumn col = new DataColumn();
                        col.ColumnName = "dweighttime";
                        dtCurrent.Columns.Add(col);
                    }
                    dr["dweighttime"] = weight.dweighttime;

                    weights.Add(weight);

                    // Removes rows in dtTotal with the same order id, so a rescan replaces them;
                    // for example, scanning the same number twice leaves one copy of each order.
                    if (dtTotal != null && dtTotal.Rows.Count > 0)
                    {
                        DataRow[] rows = dtTotal.Select(string.Format("id='{0}'", dr["id"].ToString()));
                        if (rows != null && rows.Length > 0)
                        {
                            foreach (DataRow rs in rows)
                            {
                                dtTotal.Rows.Remove(rs);
                            }
                        }
                    }
                }

                // Batch mode weighs straight away with the weight still in txtWeight. This runs
                // before the merge, and on success DoWight clears txtSearch and starts an
                // asynchronous refresh.
                if (this.bBatchCW)
                {
                    DoWight();
                }

                dtTotal = DataTableHelper.MergeDataTable(dtTotal, dtCurrent);
                this.gridControl1.DataSource = dtTotal;
                this.gridControl1.RefreshDataSource();

                // Keeps a snapshot of this batch so checkDataRow can compare the next scan's goods
                // against it.
                if (bLookGoodRe && dtCurrent != null && dtCurrent.Rows.Count > 0)
                {
                    dtBak = dtCurrent.Copy();
                }
                //voice
                if (bBatchCW)
                {
                    this.txtSearch.Focus();
                }
                else
                {
                    this.txtWeight.Focus();
                }
                
                SoundPlay.StartSound();
            }
        }

        //判断称重重量是否在误差范围内木有考虑包裹数量多个的情况
        public bool checkWeighrWC(decimal usbWeight)
        {
            if (!bCZWC)
                return true;
            else if (bMoreIpackagecnt)
            {
                // Answering Yes unticks the box, and its handler clears bCZWC; the weight is
                // accepted either way.
                if (DevTips.Information("多包裹的订单,无法使用【称重误差】,是否取消参数勾选？", "提示",
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    bChkCZWC.Checked = false;
                }
                return true;
            }

            // Both bounds are inclusive, and they are converted to decimal so they can be compared
            // with the scale reading.
            decimal minValue, maxValue;
            if (weightWCType == EnumWeightWCType.bfb.ToString())
            {
                double percentDivisor = 100;
                // Percent mode: iWeight 2.0 with txtDW 5 gives 0.1, so the range is [1.9, 2.1];
                // 2.05 passes and 2.2 fails. An empty txtDW is converted by ConvertToDouble, so
                // that helper's result for empty text decides the range.
                double weightTest = this.iWeight * ConvertMethod.ConvertToDouble(this.txtDW.Text) / percentDivisor;
                double start = this.iWeight - weightTest;
                double end = this.iWeight + weightTest;
                minValue = PubFuncVoucher.ConvertToDecimal(start);
                maxValue = PubFuncVoucher.ConvertToDecimal(end);
                if (usbWeight >= minValue && usbWeight <= maxValue)
                    return true;
                else
                    return false;
            }
            else if (weightWCType == EnumWeightWCType.weightKg.ToString())
            {

                // Kg mode: iWeight 2.0, down 0.2 and up 0.3 give [1.8, 2.3]. The down value widens
                // the range below the net weight and the up value widens it above.
                double start = this.iWeight - ConvertMethod.ConvertToDouble(this.txteditDown.Text);
                double end = this.iWeight + ConvertMethod.ConvertToDouble(this.txteditUp.Text);
                minValue = PubFuncVoucher.ConvertToDecimal(start);
                maxValue = PubFuncVoucher.ConvertToDecimal(end);
                if (usbWeight >= minValue && usbWeight <= maxValue)
                    return true;
                else
                    return false;
            }
            else
            {
                // A weightWCType that matches neither name leaves the weight unchecked.
                return true;
            }

        }

        private void txtWeight_KeyDown(object sender, KeyEventArgs e)
        {
            // This guard runs on every key press, not just Enter, and moves focus back to the scan
            // box.
            if (string.IsNullOrEmpty(txtSearch.Text))
            {
                lblTips.Text = "请先扫描快递单号或者手工输入！";
                txtSearch.Focus();
                return;
            }
            if (e.KeyCode == Keys.Enter)
            {
                // If the last search found nothing there is nothing to post, so the user is sent
                // back to scan.
                if (dtCurrent == null || dtCurrent.Rows.Count == 0)
                {
                    lblTips.Text = "请先扫描快递单号或者手工输入按回车键！";
                    txtSearch.Focus();
                    return;
                }
                // Rules are checked again because flags such as re-weigh or tolerance may have
                // changed since the scan; this also sets iWeight and the multi-package flag again.
                foreach (DataRow dr in dtCurrent.Rows)
                {
                    if (!checkDataRow(dr))
                    {
                        return;
                    }
                }
                DoWight();
            }
        }

        /// <summary>
        /// Reads the weight, speaks it if voice is on, tests it against the tolerance, then gives
        /// every pending record that weight and posts them in one call.
        /// </summary>
        private void DoWight()
        {
            decimal wight = 0;

            //voice
            SpeechSynthesizer Spk = new SpeechSynthesizer();

            // Both branches need a non-empty weight; the batch branch only uses a longer message.
            if (bBatchCW)
            {
                if (string.IsNullOrEmpty(txtWeight.Text))
                {
                    if (string.IsNullOrEmpty(this.txtWeight.Text))
                    {
                        this.lblTips.Text = "请把包裹放到电子称或者在称重中录入重量！";
                        txtWeight.Focus();
                        return;
                    }
                }
                if (!string.IsNullOrEmpty(this.txtWeight.Text))
                {
                    wight = PubFuncVoucher.ConvertToDecimal(this.txtWeight.Text);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txtWeight.Text))
                {
                    lblTips.Text = "请把包裹放到电子称！";
                    txtWeight.Focus();
                    return;
                }
                wight = PubFuncVoucher.ConvertToDecimal(this.txtWeight.Text);
            }

            if (bVoice)
            {
                // System.Speech rates run from -10 to 10, so 2 reads a little faster than the
                // default 0. SpeakAsync returns at once, so posting is not held up by the speech.
                Spk.Rate = 2;
                Spk.SpeakAsync(wight.ToString());
            }

            // The range comes from the iWeight of the last row checked, so one centre applies to
            // every record in weights.
            if (!checkWeighrWC(wight))
            {
                lblTips.Text = "重量不在称重误差内,无法称重！";
            }
            else if (weights.Count == 0)
            {
                // An empty queue means the scan was rejected or already posted, so the user has to
                // scan again.
                lblTips.Text = "请重新扫描快递单号或者在扫描快递单号处按回车键";
            }
            else
            {
                foreach (WeightParams wp in weights)
                {
                    wp.iweight = wight.ToString();
                }
                CommonActionHttp common = new CommonActionHttp();
                common.Postordertradeweight(weights);
                weights.Clear();
                // The tip shows the server's message, whether or not the post succeeded.
                lblTips.Text = common.GetMsgPop();

                // Starts the refresh before txtSearch is cleared below, while the express number
                // is still in the box.
                RefresData(this.txtSearch.Text);

                txtSearch.Text = string.Empty;
                txtSearch.Focus();
            }
        }

        //只是更新回显数据
        private void RefresDataNew(string expresscode)
        {
            if (string.IsNullOrEmpty(expresscode))
                return;
            List<SystemCondition> systemConditions = new List<SystemCondition>();
            List<Dictionary<string, object>> ebFilterConditions = new List<Dictionary<string, object>>();
            Dictionary<string, object> ebBatchConditions = new Dictionary<string, object>();
            Dictionary<string, object> condjsonObj = new Dictionary<string, object>();
            ebBatchConditions.Add("cexpresscode", expresscode);
            condjsonObj.Add("systemConditions", systemConditions);
            condjsonObj.Add("ebFilterConditions", ebFilterConditions);
            condjsonObj.Add("ebBatchConditions", ebBatchConditions);
            int total = 0;
            dtCurrent = OmsBillData.GetListData(enumCardType, condjsonObj, 1000, 1, ref total, TradeEnum.订单);
            dtTotal = DataTableHelper.MergeDataTable(dtTotal, dtCurrent);
            this.gridControl1.DataSource = dtTotal;
            this.gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// Runs the same query on a BackgroundWorker so the UI is not blocked. An empty number
        /// starts no query.
        /// </summary>
        private void RefresData(string expresscode)
        {
            if (string.IsNullOrEmpty(expresscode))
                return;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            worker.RunWorkerAsync(expresscode);
        }

        /// <summary>
        /// This runs on the UI thread, so the grid can be updated here. A failed query or an empty
        /// result leaves the grid unchanged.
        /// </summary>
        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                return;
            DataTable dtResult = e.Result as DataTable;
            if (dtResult == null || dtResult.Rows.Count == 0)
                return;
            dtTotal = DataTableHelper.MergeDataTable(dtTotal, dtResult);
            this.gridControl1.DataSource = dtTotal;
            this.gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// Runs off the UI thread and only sets the result. Controls must not be touched here.
        /// </summary>
        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {

            // Builds the same filter as SearchbyExpressNo from the express number passed as the
            // worker argument. It does not write dtCurrent, so the rows used for the next weighing
            // stay as they are.
            List<SystemCondition> systemConditions = new List<SystemCondition>();
            List<Dictionary<string, object>> ebFilterConditions = new List<Dictionary<string, object>>();
            Dictionary<string, object> ebBatchConditions = new Dictionary<string, object>();
            Dictionary<string, object> condjsonObj = new Dictionary<string, object>();
            ebBatchConditions.Add("cexpresscode", e.Argument);
            condjsonObj.Add("systemConditions", systemConditions);
            condjsonObj.Add("ebFilterConditions", ebFilterConditions);
            condjsonObj.Add("ebBatchConditions", ebBatchConditions);
            int total = 0;
            e.Result = OmsBillData.GetListData(enumCardType, condjsonObj, 1000, 1, ref total, TradeEnum.订单);
        }

        /// <summary>
        /// 关闭进度条
        /// </summary>
        /// <param name="isDailog"></param>
        private void CloseWaitDailog(Boolean isDailog = false)
        {
            try
            {
                if (mWaitDailog != null)
                {
                    // The close is marshalled through RunMethod because a modal wait dialog blocks
                    // the thread that opened it.
                    RunMethod(() =>
                    {
                        // In dialog mode, setting DialogResult ends the ShowDialog loop before the
                        // form is disposed; otherwise Close is enough. Either way the field
                        // becomes null so ShowWaitDialog can create a new dialog.
                        if (isDailog)
                        {
                            mWaitDailog.DialogResult = System.Windows.Forms.DialogResult.OK;
                            mWaitDailog.Dispose();
                            mWaitDailog = null;
                        }
                        else
                        {
                            mWaitDailog.Close();
                            mWaitDailog = null;
                        }
                    }, this);
                }
            }
            catch (Exception)
            {
                 DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.Error);
            }
        }

        private void ShowWaitDialog(Boolean isDailog = false)
        {
            try
            {
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }
                // A new dialog is created and shown only when the field is null. With isDailog the
                // call blocks until CloseWaitDailog sets DialogResult.
                if (mWaitDailog == null)
                {
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    mWaitDailog.WindowState = System.Windows.Forms.FormWindowState.Normal;
                    mWaitDailog.SetFrmWaitValue("请稍候", "" + "正在处理 ...");
                    if (isDailog)
                    {
                        mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        mWaitDailog.TopLevel = true;
                        mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                 DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Error);
            }
        }
        /// <summary>
        /// 执行界面操作
        /// </summary>
        /// <param name="action"></param>
        /// <param name="contol"></param>
        private void RunMethod(Action action, System.Windows.Forms.Control contol)
        {
            try
            {
                // InvokeRequired is checked on this form, but the call is sent through the given
                // control. Control.Invoke throws InvalidOperationException when that control has
                // no window handle, and the catch below ignores it.
                if (this.InvokeRequired)
                {
                    contol.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (InvalidOperationException)
            { }
            
        }

        public void RenewInit()
        {
            this.gridControl1.DataSource = new DataTable();
            this.gridControl1.RefreshDataSource();

            // Setting Checked fires the handlers, so the flags return to the same defaults
            // InitValue sets.
            this.bChkVoice.Checked = true;
            this.bLookGoodRe = false;
            this.bChkBatchCW.Checked = false;
            this.bChkCZWC.Checked = false;
            this.bChkReWeight.Checked = false;

            // Index 0 selects percent mode through CmbCZ_SelectedIndexChanged, hiding the up/down
            // editors again.
            this.cmbCZ.SelectedIndex = 0;
            this.txtWeight.Text = "";
            this.txtSearch.Text = "";
            this.lblTips.Text = "";
        }

        protected override void OnShown(EventArgs e)
        {
            // Focus goes to the scan box when the form first appears, so the first scan lands
            // there without a click.
            this.txtSearch.Focus();
            base.OnShown(e);
        }

        private void FrmWeight_Activated(object sender, System.EventArgs e)
        {
            // Each time the window is activated, focus returns to the scan box.
            this.txtSearch.Focus();
        }
    }
}
