/*
 * Drives a scan-based order inspection screen. A code scanned into textBox1 goes through
 * BindAndCkeckData, which loads the head and detail rows of every matching order and checks their
 * status, then HandleData, which totals the amount due and the amount already inspected, then
 * HandleBatch. SKU, barcode or mnemonic scans in textBox2 each add one unit to the first matching
 * unfinished line. When the inspected total reaches the amount due, InspectionTrue posts the
 * orders to the server. The handlers share dtHeadData, usedBodyData, the yiYanNum/yingFaNum
 * counters, orderID, doingBodyId and partPubtsDic. Lines whose batch is "true" also show and
 * reload the embedded FrmTwoLists panel, which reports saves and refreshes back through callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using SelsaRo.U8.OrderCenter.Portal.OmsVoucher;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.Portal.Inspection;
using System.Speech.Synthesis;

namespace SelsaRo.U8.OrderCenter.Portal.Inspection
{
    public partial class FrmInspection : Form
    {
        /// <summary>
        /// Backing field for enumCardType. It is set to 订单验货 in the constructor and again at the
        /// start of every toolbar click.
        /// </summary>
        private SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType _enumcardType;
        public SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType enumCardType
        {
            get { return _enumcardType; }
        }
        internal EnumListType m_enumListType = EnumListType.订单验货;
        internal string StrListFilter = "1=1";


        /// <summary>
        /// Head rows of all orders matched by the last scan. BindAndCkeckData rebuilds it and adds
        /// a "result" column, which InspectionTrue fills with per-order server messages.
        /// </summary>
        DataTable dtHeadData = new DataTable();
        /// <summary>
        /// Detail lines of every matched order, merged into one table. Refunded lines and lines
        /// with nothing left to send are already dropped, and the inspectionNum and
        /// inspectionStatus columns are added.
        /// </summary>
        DataTable dtBodyData = new DataTable();
        /// <summary>
        /// Column templates filled by GetTemplateData. They are read only when ShowVoucher builds
        /// the two grids' columns.
        /// </summary>
        DataTable dtHeadTemplate = new DataTable();
        DataTable dtBodyTemplate = new DataTable();


        /// <summary>
        /// Per-order detail tables kept when the operator chooses to save unfinished progress
        /// before scanning another code. BindAndCkeckData consumes an entry once, on the next scan
        /// of that order, then removes it. Dictionary.Add throws on a key already present, and the
        /// scan handler's outer catch then logs it.
        /// </summary>
        private Dictionary<string, DataTable> cacheDic = new Dictionary<string, DataTable>();

        private TradeEnum _enValue;

        /// <summary>
        /// Passed by ref to GridViewSelItemHelper.InitColumns for both grids, so the same
        /// dictionary is shared between the head and body column setup.
        /// </summary>
        Dictionary<string, string> enumKV;
        private string _billnum;

        /// <summary>
        /// Maps an order head id to its detail table. After a SKU scan, the entry for the scanned
        /// order holds the whole merged table, so readers match lines by id rather than by
        /// position.
        /// </summary>
        Dictionary<string, DataTable> allBodyData = new Dictionary<string, DataTable>();

        /// <summary>
        /// After a scan these point to the same objects as dtHeadData and dtBodyData, so writes
        /// through either name change the bound grid data.
        /// </summary>
        DataTable usedHeadData = new DataTable();
        DataTable usedBodyData = new DataTable();

        //  整单的应发数量
        int yingFaNum = 0;
        //  整单的已验数量
        int yiYanNum = 0;
        /// <summary>
        /// The last code scanned into textBox1. Scanning the same code again is refused until
        /// InspectionTrue or a scan error clears it.
        /// </summary>
        private string currentID;

        /// <summary>
        /// Head id that detail actions apply to. It is updated by head focus, body focus and each
        /// accepted SKU scan.
        /// </summary>
        private string orderID; //订单表头的行id
        /// <summary>
        /// Kind of failure from the last scan. The scan handler clears both grids only for
        /// NotExistsOrder and FliterError.
        /// </summary>
        private ExpectionEnum expectionEnum;

        /// <summary>
        /// Id of the detail line currently shown in the embedded list. It is also passed to the
        /// save call in Frmtwo_eventSaveItem.
        /// </summary>
        private string doingHeadId = null;	//发货单表头id
        private string doingBodyId = null;	//发货单表体id
        private DataTable doingBobyRowDt = null;    //发货单表体当前行

        /// <summary>
        /// Maps orderID to that head row's pubts and is sent with each detail save. It is rebuilt
        /// from dtHeadData whenever the focused line or order changes.
        /// </summary>
        private Dictionary<string, string> partPubtsDic = new Dictionary<string, string>();

        /// <summary>
        /// Set by the save callback when the reply contains "修改完成". Frmtwo_reFreshBody does nothing
        /// unless this is true.
        /// </summary>
        private bool isUpdata;//发货单点确认，通过监听刷新订单
        /// <summary>
        /// Set by the checkBatch callback. While false, lines whose batch is "true" do not accept
        /// scanned units.
        /// </summary>
        private bool batchUpdataInspecNum = true;//是否更新数量


        /// <summary>
        /// Created in FrmInspection_Load. The SKU handler and InspectionTrue speak through it
        /// asynchronously.
        /// </summary>
        SpeechSynthesizer speak = null;//语音播报 


        #region 控件方法
        ///<summary>
        /// 上半部区域
        ///</summary>
        public FrmInspection()
        {
            // InitializeComponent must run first, because every following line uses the grids and
            // the panel it creates.
            InitializeComponent();
            gridView1.OptionsView.ColumnAutoWidth = false;
            _enValue = TradeEnum.订单;
            _billnum = "ec_tradeorder_inspection";
            _enumcardType = SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.订单验货;
            enumKV = new Dictionary<string, string>();

            gridView1.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            gridView2.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            // Gives both grids the shared copy behaviour from GridViewSelItemHelper before their
            // columns are built.
            GridViewSelItemHelper.setCopy(gridControl1, gridView1);
            GridViewSelItemHelper.setCopy(gridControl2, gridView2);
            // Loads the server template and creates the grid columns before any data is bound. A
            // failure is shown in a message box and the form still opens.
            ShowVoucher();
            // frmtwo is a static field, so each new FrmInspection replaces the instance shared by
            // all forms. TopLevel must be false before a Form can be added to
            // panelControl1.Controls.
            frmtwo = new FrmTwoLists("inspection");
            frmtwo.TopLevel = false;
            frmtwo.Dock = DockStyle.Fill;
            frmtwo.InitInspectionFrm();
            // The three callbacks connect the embedded form back to this one: refresh after a
            // save, the save request itself, and the batch-number check.
            frmtwo.reFreshBody += new FrmTwoLists.ReFreshBody(Frmtwo_reFreshBody);//回更发货明细界面数据
            frmtwo.eventSaveItem += Frmtwo_eventSaveItem;//保存通知
            frmtwo.checkBatch += Frmtwo_checkBatch;
            this.panelControl1.Controls.Add(frmtwo);
            frmtwo.Show();
        }

        //批号校验回调，批号为空时不更新验货数量
        private void Frmtwo_checkBatch(bool b)
        {
            // A false result, meaning the batch number is empty, blocks counting on batch lines
            // and shows a tip. Any true result lifts the block again.
            if (!b)
            {
                batchUpdataInspecNum = false;
                DevTips.Show(" 批次产品，批号不能为空，请修改！");
            }
            else
            {
                batchUpdataInspecNum = true;
            }
        }
        private void Frmtwo_eventSaveItem(string saveJson, Dictionary<string, string> partParam)
        {
            // An empty payload is rejected before any request is sent. Otherwise the detail line
            // doingBodyId is posted along with the pubts map of its order.
            if (string.IsNullOrEmpty(saveJson))
            {
                DevTips.ShowMsg("传入数据不合法!", DevTips.MsgType.Warning);
                return;
            }
            string returnJson = PubFuncYH.PostTradeSaveshipdetail(doingBodyId, "saveshipdetail", saveJson, partPubtsDic);
            // A reply containing "200" is treated as JSON and its message shown. Anything else is
            // shown raw as a warning.
            if (returnJson.Contains("200"))
            {
                ResultMsg rt = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMsg>(returnJson);
                DevTips.ShowMsg(rt.message, DevTips.MsgType.Default);
            }
            else DevTips.ShowMsg(returnJson, DevTips.MsgType.Warning);

            // Only a reply containing "修改完成" allows the following refresh callback to update
            // quantities.
            if (returnJson.Contains("修改完成"))
                this.isUpdata = true;
            else isUpdata = false;
        }
        /// <summary>
        /// SN界面回调后刷新发货表体数据
        /// </summary>
        private void Frmtwo_reFreshBody(string id)
        {
            // Marks the saved line as fully inspected and recounts the whole order, unless the
            // save failed or the line's order is already inspected.
            try
            {
                //触发订单刷新条件
                if (!isUpdata)
                    return;
                string parentId = string.Empty;

                // The loop keeps the parentid of the last row whose id matches. If no row matches,
                // parentId stays empty and the head check below compares against an empty id.
                for (int j = 0; j < usedBodyData.Rows.Count; j++)
                {
                    if (usedBodyData.Rows[j]["id"].ToString() == id)
                    {
                        parentId = usedBodyData.Rows[j]["parentid"].ToString();
                    }
                }
                for (int j = 0; j < dtHeadData.Rows.Count; j++)
                {
                    // A head already marked dinspectstatus 1 is left alone, so the counters are
                    // not recalculated for a finished order.
                    if (parentId == dtHeadData.Rows[j]["id"].ToString() && dtHeadData.Rows[j]["dinspectstatus"].ToString() == "1")
                    {
                        return;
                    }
                }

                //  刷新状态
                int num = 0;
                // flag stays true only if every line's inspectionNum equals num minus onsale_num.
                // For example, lines with num 5, onsale 1, inspected 4 and num 3, onsale empty,
                // inspected 3 give flag true and num 7.
                bool flag = true;
                for (int j = 0; j < usedBodyData.Rows.Count; j++)
                {
                    if (usedBodyData.Rows[j]["id"].ToString() == id)
                    {
                        // After a successful batch save in the dialog, the whole line is taken as
                        // inspected, with inspectionNum set to num minus onsale_num, the amount
                        // due used by the other paths.
                        usedBodyData.Rows[j]["inspectionNum"] = int.Parse(usedBodyData.Rows[j]["num"].ToString()) - int.Parse(usedBodyData.Rows[j]["onsale_num"].ToString() == "" ? "0" : usedBodyData.Rows[j]["onsale_num"].ToString());
                        usedBodyData.Rows[j]["inspectionStatus"] = "2";
                    }
                    num += usedBodyData.Rows[j]["inspectionNum"].ToString() == "" ? 0 : int.Parse(usedBodyData.Rows[j]["inspectionNum"].ToString());
                    int r = int.Parse(usedBodyData.Rows[j]["num"].ToString());
                    int l = int.Parse(usedBodyData.Rows[j]["onsale_num"].ToString() == "" ? "0" : usedBodyData.Rows[j]["onsale_num"].ToString());
                    int m = int.Parse(usedBodyData.Rows[j]["inspectionNum"].ToString() == "" ? "0" : usedBodyData.Rows[j]["inspectionNum"].ToString());
                    if (m != r - l)
                    {
                        flag = false;
                    }
                }
                // The recount replaces yiYanNum outright rather than adding to it, so it also
                // corrects any earlier drift.
                yiYanNum = num;
                gridControl2.DataSource = usedBodyData;
                textBox2.Focus();
                labelControl6.Text = num.ToString();
                // Both checks compare each line's count against num minus onsale_num. Posting
                // happens only when the order is complete.
                if (flag && IsInspectionComplete())
                {
                    InspectionTrue();
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, because this runs inside a callback from the embedded
                // form.
                WriteLogMsg.Write("发货明细界面回更异常：" + e.Message);
            }
        }

        //  获取模板
        private void GetTemplateData()
        {
            // A reply containing ":200" is parsed into templates. Any other reply is read as a
            // ResultMsg and its message thrown, which ShowVoucher then displays.
            string returnJson = PubFuncYH.OmsGetViewRetrunJson(_billnum);
            VoucherMapData mapData;
            if (returnJson.Contains(":200"))
            {
                mapData = new VoucherMapData(returnJson);
            }
            else
            {
                ResultMsg msg = JsonConvert.DeserializeObject<ResultMsg>(returnJson);
                throw new Exception(msg.message);
            }
            dtHeadTemplate = mapData.GetVoucherEntityForFrmInspectionHead();
            // Table names include _billnum, so head and body templates for different bill types
            // stay distinct.
            dtHeadTemplate.TableName = "voucherHeadTemplate_" + _billnum;
            dtBodyTemplate = mapData.GetVoucherBodyForFrmInspectionBody();
            dtBodyTemplate.TableName = "voucherBodyTemplate_" + _billnum;
        }

        ///<summary>
        /// 指标页面卡片、列表展示
        ///</summary>
        private void ShowVoucher()
        {
            try
            {
                GetTemplateData();
                // Head columns go on gridView1 and body columns on gridView2. Both calls share
                // enumKV.
                GridViewSelItemHelper.InitColumns(enumCardType, dtHeadTemplate, gridView1, false, ref enumKV);
                GridViewSelItemHelper.InitColumns(enumCardType, dtBodyTemplate, gridView2, false, ref enumKV);

            }
            catch (Exception ex)
            {
                PubFuncVoucher.MsgBox(ex.Message);
            }
        }

        private void labelControl1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 语音播报初始化 
        /// </summary>
        private void FrmInspection_Load(object sender, EventArgs e)
        {
            // The synthesizer is created on Load, not in the constructor. SKU scans and
            // InspectionTrue depend on it existing.
            speak = new SpeechSynthesizer();
            speak.Volume = 100;//指定发音的音量  
            speak.Rate = 3;//指定发音的速度  

        }

        /// <summary>
        /// Builds the ribbon toolbar with the current user's admin flag and auth codes. It puts the
        /// toolbar in table row 0 across all 10 columns and fixes that row at 30 pixels instead of
        /// the designer's 25.
        /// </summary>
        private void InitToolBar()
        {
            RibbonToolBar ribbonToolBar = new RibbonToolBar();
            ribbonToolBar.ItemCommonClick += new ItemClickEventHandler(this.RibbonToolBar1_ItemCommonClick);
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
            // BeginUpdate and EndUpdate group the row resize and item insertion into one layout
            // pass.
            dataLayoutControl1.BeginUpdate();
            S.OptionsTableLayoutGroup.RowDefinitions[0].SizeType = SizeType.Absolute;
            S.OptionsTableLayoutGroup.RowDefinitions[0].Height = 30;
            LayoutControlItem li = dataLayoutControl1.AddItem("工具栏", ribbonToolBar);
            li.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            li.TextVisible = false;
            li.OptionsTableLayoutItem.RowIndex = 0;
            li.OptionsTableLayoutItem.ColumnIndex = 0;
            li.OptionsTableLayoutItem.ColumnSpan = 10;
            dataLayoutControl1.EndUpdate();
        }

        /// <summary>
        /// Dispatches on the lowercased item name. Only colset1 and colset2 do anything, by calling
        /// TradeColSet, and any exception is shown as a warning tip.
        /// </summary>
        private void RibbonToolBar1_ItemCommonClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                _enumcardType = SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.订单验货;
                switch (e.Item.Name.ToLower())
                {
                    case "search":
                        break;
                    case "colset1":
                        TradeColSet(1);
                        break;
                    case "colset2":
                        TradeColSet(2);
                        break;
                    case "clean":
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.Warning);
            }
        }


        private void TradeColSet(int i)
        {
        }

        private void FrmOnEventSaveRefreshCol()
        {
        }

        ///<summary>
        /// 检验字查询1
        ///</summary>
        private void setGridCheckBox()
        {
            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit gridCheckChoose = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            gridCheckChoose.ValueChecked = true;
            gridCheckChoose.ValueUnchecked = false;
            gridCheckChoose.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Inactive;
        }


        /// <summary>
        /// Char 13 is Enter, which a scanner sends after the code. Other keys pass through
        /// untouched.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == 13)
                {
                    #region 扫描订单之后
                    // 处理已扫描订单的数据
                    try
                    {
                        // Each scan starts by resetting the error kind and re-enabling the SKU box
                        // and redo button. HandleData may disable them again for an order that is
                        // already inspected.
                        expectionEnum = ExpectionEnum.No;
                        textBox2.Text = "";
                        textBox2.Enabled = true;
                        simpleButton2.Enabled = true;
                        if (textBox1.Text.ToString() == "")
                            return;
                        // Rescanning the current code is refused so its progress is not reloaded
                        // and lost.
                        if (currentID == textBox1.Text.ToString())
                        {
                            labelControl1.Text = "当前订单未完成验货！";
                            return;
                        }
                        //如果切换的单子小于应验数，弹出是否弹出是否保存提示
                        if (yiYanNum != 0 && yiYanNum < yingFaNum)
                        {
                            if (currentID != textBox1.Text.ToString() && currentID != null)
                            {
                                DialogResult result = MessageBox.Show("是否保存当前订单验货商品记录", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (result == DialogResult.Yes)
                                {
                                    foreach (KeyValuePair<string, DataTable> kvp in allBodyData)
                                    {
                                        cacheDic.Add(kvp.Key, kvp.Value);
                                    }
                                }
                            }
                        }
                        currentID = textBox1.Text.ToString();
                        //停止自动触发事件更改数量
                        gridView1.OptionsBehavior.Editable = false;
                        labelControl6.Text = "0";
                        labelControl1.Text = "";
                        // Reset here because HandleData adds the inspected amounts to yiYanNum
                        // rather than assigning them.
                        yiYanNum = 0;
                        string taxCode = textBox1.Text.ToString() == null ? "" : textBox1.Text.ToString();
                        // The order matters. The tables must be loaded and bound before HandleData
                        // totals them, and HandleBatch reads the focused row of the freshly bound
                        // gridView2.
                        BindAndCkeckData(taxCode);
                        HandleData();
                        HandleBatch();
                        //将焦点定位在商品SKU文本框
                        textBox2.Focus();
                    }
                    catch (Exception ex)
                    {
                        // The error text goes on the red status label. It is then rethrown to the
                        // outer catch, which logs it with its stack.
                        labelControl1.Text = ex.Message.ToString();
                        if (expectionEnum == ExpectionEnum.NotExistsOrder || expectionEnum == ExpectionEnum.FliterError)
                        {
                            currentID = string.Empty;
                            gridControl1.DataSource = null;
                            gridControl2.DataSource = null;
                            labelControl6.Text = "0";
                            labelControl7.Text = "0";
                        }
                        // A 500 Hz beep for 800 ms signals a scan error to an operator who is not
                        // watching the screen.
                        if (ex.Message.ToString().Contains("扫描异常"))
                        { Beep(500, 800); }

                        throw ex;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write(ex.Message + "\r\n堆栈信息：" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 处理批次
        /// </summary>
        private void HandleBatch()
        {
            // Uses the focused detail line's id but row 0's batch flag. With an empty detail grid,
            // these ToString calls throw into the scan handler's catch.
            doingBodyId = gridView2.GetFocusedRowCellValue("id").ToString();
            partPubtsDic = new Dictionary<string, string>();
            for (int i = 0; i < dtHeadData.Rows.Count; i++)
            {
                // Only the head matching orderID is added, so the map holds at most one entry.
                if (orderID == dtHeadData.Rows[i]["id"].ToString()) partPubtsDic.Add(orderID, dtHeadData.Rows[i]["pubts"].ToString());
            }
            string batch = gridView2.GetDataRow(0)["batch"].ToString();//获取批次字段值
            // Reloads the embedded list for the focused line, then shows or hides its panel
            // according to the batch flag.
            HandleDoingBodyRowDt(batch);
            Hidden(batch);
        }

        ///<summary>
        /// 绑定表头和表体数据
        ///</summary>
        private void BindAndCkeckData(string code)
        {
            try
            {
                // All three tables are replaced up front, so a failed scan leaves only the new,
                // partly filled data.
                List<string> listOrderId = new List<string>();
                dtHeadData = new DataTable();
                dtBodyData = new DataTable();
                allBodyData = new Dictionary<string, DataTable>();
                // The reply is a JSON list of order head ids. Null means no match, and ":999"
                // means a scan error. The error case clears currentID so the same code can be
                // tried again.
                string listOrderJson = PubFuncYH.GetOrderIdByScan(code, "inspection");  //订单表头id主键list
                if (listOrderJson == null)
                {
                    expectionEnum = ExpectionEnum.NotExistsOrder;
                    throw new Exception("未找到匹配的订单，请核对！");
                }
                else if (listOrderJson.Contains(":999"))
                {
                    currentID = "";
                    expectionEnum = ExpectionEnum.ScanError;
                    throw new Exception("扫描异常！");
                }
                listOrderId = JsonConvert.DeserializeObject<List<string>>(listOrderJson);
                // An empty list zeroes both counters and the labels before failing, so no old
                // totals remain on screen.
                if (listOrderId.Count == 0)
                {
                    yiYanNum = 0;
                    yingFaNum = 0;
                    labelControl6.Text = yiYanNum.ToString();
                    labelControl7.Text = yingFaNum.ToString();
                    currentID = null;
                    expectionEnum = ExpectionEnum.FliterError;
                    throw new Exception("未找到匹配的订单，请核对！");
                }

                for (int i = 0; i < listOrderId.Count; i++)
                {
                    // Each order is fetched on its own. A ":999" reply aborts the whole scan, with
                    // expectionEnum still No.
                    string HeadAndBodyData = PubFuncYH.OmsGetHeadAndBodyData(listOrderId[i].ToString(), _billnum);
                    if (HeadAndBodyData.Contains(":999"))
                        throw new Exception("扫描异常！");
                    DataSet ds = JsonHelper.GetJsonToDataSet(HeadAndBodyData);
                    DataTable dt = new DataTable();
                    if (ds.Tables["data"] != null)
                    {
                        // The head table is copied so root_id can be dropped and constraints
                        // cleared. The "result" column is then added before merging.
                        dt = ds.Tables["data"].Copy();
                        dt.Columns.Remove("root_id");
                        dt.Constraints.Clear();
                        dt.Columns.Add("result", typeof(string));
                        dtHeadData.Merge(dt, true, MissingSchemaAction.AddWithKey);//表头数据在所有订单里是唯一的
                    }
                    if (ds.Tables["tradeorderDetail"] != null)
                    {
                        DataTable childdt = ds.Tables["tradeorderDetail"];
                        // DefaultValue is set after the column is added, so rows already in the
                        // table hold DBNull. Later code reads the resulting empty string as 0.
                        childdt.Columns.Add("inspectionNum", typeof(Int32));
                        childdt.Columns["inspectionNum"].DefaultValue = 0;//增加验货数量列defaultvalue = 0
                        // Status values used: 0 or empty for not started, 1 for in progress, 2 for
                        // done.
                        childdt.Columns.Add("inspectionStatus", typeof(Int32));//增加inspectionStatus-验货状态列 1-正在验货 2-验货完成
                        // barCode, mnemonicCode, cRefundState, onsale_num and batch are added when
                        // the server omits them, so later lookups by name do not throw.
                        if (!childdt.Columns.Contains("barCode"))
                        {
                            childdt.Columns.Add("barCode", typeof(string));
                        }
                        if (!childdt.Columns.Contains("mnemonicCode"))
                        {
                            childdt.Columns.Add("mnemonicCode", typeof(string));
                        }
                        if (!childdt.Columns.Contains("cRefundState"))
                        {
                            childdt.Columns.Add("cRefundState", typeof(string));
                        }
                        if (!childdt.Columns.Contains("onsale_num"))
                        {
                            childdt.Columns.Add("onsale_num", typeof(string));
                        }
                        if (!childdt.Columns.Contains("batch"))
                        {
                            childdt.Columns.Add("batch", typeof(string));
                        }
                        // The loop walks backwards so RemoveAt does not shift rows that are still
                        // unvisited. For example, num 3 with onsale_num 3 leaves 0 and is dropped,
                        // and cRefundState "1" is dropped whatever the quantity.
                        for (int j = childdt.Rows.Count - 1; j >= 0; j--)
                        {
                            //表体过滤退货，已下发数量 = 0 的行
                            string refund = childdt.Rows[j]["cRefundState"].ToString() == "" ? "" : childdt.Rows[j]["cRefundState"].ToString();
                            int num = childdt.Rows[j]["num"].ToString() == "" ? 0 : int.Parse(childdt.Rows[j]["num"].ToString());
                            int onsale_num = childdt.Rows[j]["onsale_num"].ToString() == "" ? 0 : int.Parse(childdt.Rows[j]["onsale_num"].ToString());
                            if (refund == "1" || num - onsale_num <= 0)
                            {
                                // Rows are removed outright while walking backwards, so later
                                // loops and merged copies never see them.
                                childdt.Rows.RemoveAt(j);
                            }
                        }
                        // Keyed by the head row id from the same reply, which requires a "data"
                        // table with at least one row. A repeated head id makes Add throw.
                        allBodyData.Add(dt.Rows[0]["id"].ToString(), childdt);//同一订单下的表体数据allBodyData
                        dtBodyData.Merge(childdt, true, MissingSchemaAction.AddWithKey);//表体数据dtBodyData
                    }
                }
                //加载已扫描的订单
                for (int i = 0; i < dtHeadData.Rows.Count; i++)
                {
                    string key = dtHeadData.Rows[i]["id"].ToString();
                    DataTable childTable = null;
                    if (cacheDic.ContainsKey(key) && cacheDic[key] != null)
                    {
                        childTable = cacheDic[key];
                        allBodyData[key] = childTable;
                        //已使用的缓存移除
                        cacheDic.Remove(key);
                    }
                }
                // 更新详细信息数量
                foreach (KeyValuePair<string, DataTable> kvp in allBodyData)
                {
                    for (int i = 0; i < kvp.Value.Rows.Count; i++)
                    {
                        for (int j = 0; j < dtBodyData.Rows.Count; j++)
                        {
                            if (kvp.Value.Rows[i]["id"].ToString() == dtBodyData.Rows[j]["id"].ToString())
                            {
                                dtBodyData.Rows[j]["inspectionNum"] = kvp.Value.Rows[i]["inspectionNum"];
                                dtBodyData.Rows[j]["inspectionStatus"] = kvp.Value.Rows[i]["inspectionStatus"];
                            }
                        }
                    }
                }
                // Every head must use 企业发货 shipping and must not be 待审核, 已客审, 已发货, held or closed.
                // The first head that fails throws FliterError, which clears the grids.
                for (int j = 0; j < dtHeadData.Rows.Count; j++)
                {
                    if (dtHeadData.Rows[j]["cShipMode"].ToString() != EnumShipMode.企业发货.ToString())
                    {
                        expectionEnum = ExpectionEnum.FliterError;
                        throw new Exception("非企业发货模式的订单，无法验货！");
                    }
                    if (dtHeadData.Rows[j]["sys_Status"].ToString() == EnumSysStatus.待审核.ToString())
                    {
                        expectionEnum = ExpectionEnum.FliterError;
                        throw new Exception("待审核的订单，无法验货！");
                    }
                    if (dtHeadData.Rows[j]["sys_Status"].ToString() == EnumSysStatus.已客审.ToString())
                    {
                        expectionEnum = ExpectionEnum.FliterError;
                        throw new Exception("已客审的订单，无法验货！");
                    }
                    if (dtHeadData.Rows[j]["sys_Status"].ToString() == EnumSysStatus.已发货.ToString())
                    {
                        expectionEnum = ExpectionEnum.FliterError;
                        throw new Exception("已发货的订单，无法验货！");
                    }
                    if (dtHeadData.Rows[j]["isHold"].ToString() == "1")
                    {
                        expectionEnum = ExpectionEnum.FliterError;
                        throw new Exception("已挂起订单，无法验货！");
                    }
                    if (dtHeadData.Rows[j]["isClosed"].ToString() == "1")
                    {
                        expectionEnum = ExpectionEnum.FliterError;
                        throw new Exception("已关闭订单，无法验货！");
                    }
                }
                // Both aliases share the same tables, and the first head becomes the working
                // order.
                usedHeadData = dtHeadData;
                orderID = dtHeadData.Rows[0]["id"].ToString();
                usedBodyData = dtBodyData;
                gridControl1.DataSource = dtHeadData;
                gridControl2.DataSource = usedBodyData;
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write(ex.Message + ex.StackTrace);
                // Logged here and rethrown, so the scan handler can still show the message and
                // clear the grids.
                throw ex;
            }
        }

        public void SetListColumnEdit()
        {
            for (int i = 0; i < gridView2.Columns.Count; i++)
            {
                // inspectionNum is the only editable column in gridView2, compared
                // case-insensitively. Edits to it reach gridView2_CellValueChanged.
                gridView2.Columns[i].OptionsColumn.ReadOnly = gridView2.Columns[i].FieldName.ToLower() == "inspectionnum" ? false : true;
                gridView2.Columns[i].OptionsColumn.AllowEdit = gridView2.Columns[i].FieldName.ToLower() == "inspectionnum" ? true : false;
            }
        }

        ///<summary>
        /// 处理数据 -> 绑定真正需要的列同时对计算应发数量
        ///</summary>
        private void HandleData()
        {
            try
            {
                SetListColumnEdit();

                // If the first head is already inspected, the redo button and the SKU box are
                // disabled.
                if (dtHeadData.Rows[0]["dinspectstatus"].ToString() == "1")
                {
                    //拒绝验货
                    simpleButton2.Enabled = false;
                    textBox2.Enabled = false;
                }
                //整数显示
                for (int i = 0; i < dtHeadData.Rows.Count; i++)
                {
                    // For each head already marked inspected, every line of that order is filled
                    // to its due amount with status 2. This is applied both in its allBodyData
                    // table and in dtBodyData.
                    if (dtHeadData.Rows[i]["dinspectstatus"].ToString() == "1")
                    {
                        foreach (KeyValuePair<string, DataTable> kvp in allBodyData)
                        {
                            //更新详细信息数量
                            if (kvp.Key == dtHeadData.Rows[i]["id"].ToString())
                            {
                                for (int j = 0; j < kvp.Value.Rows.Count; j++)
                                {
                                    int num = kvp.Value.Rows[j]["num"] == null ? 0 : int.Parse(kvp.Value.Rows[j]["num"].ToString());
                                    int onsalenum = kvp.Value.Rows[j]["onsale_num"].ToString() == "" ? 0 : int.Parse(kvp.Value.Rows[j]["onsale_num"].ToString());
                                    kvp.Value.Rows[j]["inspectionNum"] = num -
                                        onsalenum;
                                    kvp.Value.Rows[j]["inspectionStatus"] = "2";
                                }
                            }
                        }
                        for (int j = 0; j < dtBodyData.Rows.Count; j++)
                        {
                            if (dtBodyData.Rows[j]["parentid"].ToString() == dtHeadData.Rows[i]["id"].ToString())
                            {
                                int num = dtBodyData.Rows[j]["num"] == null ? 0 : int.Parse(dtBodyData.Rows[j]["num"].ToString());
                                int onsalenum = dtBodyData.Rows[j]["onsale_num"].ToString() == "" ? 0 : int.Parse(dtBodyData.Rows[j]["onsale_num"].ToString());
                                dtBodyData.Rows[j]["inspectionNum"] = num -
                                    onsalenum;
                                dtBodyData.Rows[j]["inspectionStatus"] = "2";
                            }
                        }
                    }
                }
                // The working order follows the row focused in gridView1 after binding.
                orderID = gridView1.GetFocusedRowCellValue("id").ToString();
                usedBodyData = dtBodyData;

                gridControl2.DataSource = usedBodyData;
                //计算应验总数
                int YingFaNum = 0;

                // Totals the amount due as num minus onsale_num, and adds each line's existing
                // inspectionNum to yiYanNum. For example, num 5, onsale 1, empty count adds 4 due
                // and 0 inspected.
                for (int i = 0; i < usedBodyData.Rows.Count; i++)
                {
                    int num = usedBodyData.Rows[i]["num"] == null ? 0 : int.Parse(usedBodyData.Rows[i]["num"].ToString());
                    int onsale_num = usedBodyData.Rows[i]["onsale_num"].ToString() == "" ? 0 : int.Parse(usedBodyData.Rows[i]["onsale_num"].ToString());
                    // Empty statuses become 0 so later string comparisons with "2" behave
                    // consistently.
                    usedBodyData.Rows[i]["inspectionStatus"] = int.Parse(usedBodyData.Rows[i]["inspectionStatus"].ToString() == "" ? "0" : usedBodyData.Rows[i]["inspectionStatus"].ToString());
                    YingFaNum += num - onsale_num;
                    yiYanNum += usedBodyData.Rows[i]["inspectionNum"].ToString() == "" ? 0 : int.Parse(usedBodyData.Rows[i]["inspectionNum"].ToString());
                    // Lines with realProductAttribute 2 or num 0 are counted as fully inspected at
                    // once, so yiYanNum is raised by the rest of their due amount beyond the
                    // inspectionNum added on the line above.
                    if (usedBodyData.Rows[i]["realProductAttribute"].ToString() == "2" || int.Parse(usedBodyData.Rows[i]["num"].ToString()) == 0)
                    {
                        yiYanNum += num - onsale_num - (usedBodyData.Rows[i]["inspectionNum"].ToString() == "" ? 0 : int.Parse(usedBodyData.Rows[i]["inspectionNum"].ToString()));
                        usedBodyData.Rows[i]["inspectionNum"] = num - onsale_num;
                        usedBodyData.Rows[i]["inspectionStatus"] = "2";
                    }
                }
                // yingFaNum is the target that ReflashBodyData compares against after each
                // accepted unit.
                yingFaNum = YingFaNum;
                labelControl7.Text = yingFaNum.ToString();
                labelControl6.Text = yiYanNum.ToString();
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write(ex.Message + ex.StackTrace);
                throw ex;
            }

        }

        ///<summary>
        /// 条码框SKU输入完成后触发
        ///</summary>
        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter ends a SKU scan. SelectAll lets the next scan overwrite the previous code.
            if (e.KeyChar == 13)
            {
                //表体检验
                textBox2.SelectAll();
                string code = textBox2.Text.ToString() == null ? "" : textBox2.Text.ToString();
                int sameSku = 0;
                // Stays "false" when no line matches, so Hidden then hides the embedded panel.
                string sbatch = "false";


                // Runs before counting, because HandleInspectionNum reads batchUpdataInspecNum,
                // which is set through the checkBatch callback.
                frmtwo.CheckRowBatch();



                HandleInspectionNum(usedBodyData, code, ref sameSku, ref sbatch);

                Hidden(sbatch);


                // sameSku counts only unfinished lines, so a code whose lines are all complete
                // also produces the spoken error.
                if (sameSku == 0)
                {
                    speak.SpeakAsync("SKU编码或条形码或助记码错误，请更换商品!");
                    labelControl1.Text = "SKU编码/条形码/助记码不正确!";
                }
                //  更新表头状态
                partPubtsDic = new Dictionary<string, string>();
                // orderID may have changed to the scanned line's order, so the pubts map is
                // rebuilt for it.
                for (int i = 0; i < dtHeadData.Rows.Count; i++)
                {
                    if (orderID == dtHeadData.Rows[i]["id"].ToString()) partPubtsDic.Add(orderID, dtHeadData.Rows[i]["pubts"].ToString());
                }
                // Only batch lines reload the embedded list here. Other lines were already handled
                // by Hidden above.
                if(sbatch=="true")
                HandleDoingBodyRowDt(sbatch);
            }
        }

        private void HandleDoingBodyRowDt(string batch)
        {
            try
            {
                // Copy keeps the schema and Clear drops the rows. This leaves a table with the
                // single line doingBodyId, or none if that id is absent. Errors are logged and
                // swallowed.
                doingBobyRowDt = new DataTable();
                doingBobyRowDt = usedBodyData.Copy();
                doingBobyRowDt.Rows.Clear();
                for (int i = 0; i < usedBodyData.Rows.Count; i++)
                {
                    if (doingBodyId == usedBodyData.Rows[i]["id"].ToString())
                    {
                        doingBobyRowDt.ImportRow(usedBodyData.Rows[i]);
                    }
                }
                DoBatch(batch, doingBodyId, doingBobyRowDt);
            }
            catch (Exception e)
            {
                WriteLogMsg.Write(e.Message);
            }
        }

        private void DoBatch(string batch, string id, DataTable dt)
        {
            // A batch line loads its rows into the embedded form from the first header row. Any
            // other value loads it with id "-1" and hides panelControl1.
            if (batch.Equals("true"))
            {
                if (frmtwo != null)
                {
                    frmtwo.HeaderCurRow = 0;
                    frmtwo.reFreshShipByInspec(id, dt);
                }
            }
            else
            {
                frmtwo.reFreshShipByInspec("-1", dt);
                panelControl1.Visible = false;
                panelControl1.UseDisabledStatePainter = false;
            }
        }

        /// <summary>
        /// Finds the first matching line that can still take a unit and adds one. Lines that match
        /// but are full, or are batch lines while batch counting is blocked, are skipped, though
        /// each still raises sameSku.
        /// </summary>
        private void HandleInspectionNum(DataTable dt, string skuCode, ref int sameSku, ref string batch)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if ((dt.Rows[i]["product_skucode"].ToString() == skuCode ||
                        dt.Rows[i]["barCode"].ToString() == skuCode ||
                        dt.Rows[i]["mnemonicCode"].ToString() == skuCode)
                        && dt.Rows[i]["inspectionStatus"].ToString() != "2" && skuCode != "")
                {
                    doingBodyId = dt.Rows[i]["id"].ToString();
                    batch = dt.Rows[i]["batch"].ToString();
                    orderID = dt.Rows[i]["parentid"].ToString();
                    // Changing FocusedRowHandle raises gridView2_FocusedRowChanged when the handle
                    // differs. That reloads the embedded list and the pubts map for this line.
                    gridView2.FocusedRowHandle = i;
                    sameSku += 1;
                    int inspectionNum = int.Parse(dt.Rows[i]["inspectionNum"].ToString() == "" ? "0" : dt.Rows[i]["inspectionNum"].ToString());//验货数量字段
                    int finsihNum = int.Parse(dt.Rows[i]["num"].ToString() == "" ? "0" : dt.Rows[i]["num"].ToString());
                    int onsale_num = dt.Rows[i]["onsale_num"].ToString() == "" ? 0 : int.Parse(dt.Rows[i]["onsale_num"].ToString());
                    // For example, num 4 and onsale 1 give a due amount of 3. An inspectionNum of
                    // 2 becomes 3, which equals the due amount, so status is 2. From 1 it would
                    // become 2 with status 1.
                    if ((batch != "true" || batchUpdataInspecNum) && inspectionNum < finsihNum - onsale_num)
                    {
                        int ii = inspectionNum + 1;
                        dt.Rows[i]["inspectionNum"] = ii;
                        if (ii == (finsihNum - onsale_num)) dt.Rows[i]["inspectionStatus"] = 2;
                        else dt.Rows[i]["inspectionStatus"] = 1;
                        // Stores the whole table under this order and stops at the first accepted
                        // line, so one scan adds exactly one unit.
                        allBodyData[orderID] = dt;
                        ReflashBodyData();
                        return;
                    }
                }
            }
        }

        ///<summary>
        /// 刷新右侧列表
        ///</summary>
        private void ReflashBodyData()
        {
            #region 刷新已验数量
            // One unit was accepted, so the total rises by one. For example, with yingFaNum 6 the
            // sixth accepted scan triggers InspectionTrue.
            yiYanNum += 1;//右侧表格总已验数量
            labelControl6.Text = yiYanNum.ToString();
            gridControl2.DataSource = usedBodyData;
            labelControl1.Text = "";
            //验货数量完成时,改变订单状态
            if (yiYanNum == yingFaNum)
            {
                InspectionTrue();
            }
            #endregion
        }

        private bool IsInspectionComplete()
        {
            // Every line must have inspectionNum equal to num minus onsale_num, with empty values
            // read as 0. An empty table returns true.
            bool flag = true;
            for (int j = 0; j < usedBodyData.Rows.Count; j++)
            {
                //  检验应验，是否匹配
                int iNum = int.Parse(usedBodyData.Rows[j]["inspectionNum"].ToString() == "" ? "0" : usedBodyData.Rows[j]["inspectionNum"].ToString());//验货数量
                int num = int.Parse(usedBodyData.Rows[j]["num"].ToString() == "" ? "0" : usedBodyData.Rows[j]["num"].ToString());//应发数量
                int onsale_num = int.Parse(usedBodyData.Rows[j]["onsale_num"].ToString() == "" ? "0" : usedBodyData.Rows[j]["onsale_num"].ToString());
                if (iNum != num - onsale_num)
                    flag = false;
            }
            return flag;
        }

        private void InspectionTrue()
        {
            // Sends id and pubts for every loaded head, so all orders from one scan are posted
            // together. The "ID" lookup works because DataTable column names are matched
            // case-insensitively.
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            for (int i = 0; i < dtHeadData.Rows.Count; i++)
            {
                Dictionary<string, string> kv = new Dictionary<string, string>();
                kv.Add("id", dtHeadData.Rows[i]["ID"].ToString());
                kv.Add("pubts", dtHeadData.Rows[i]["pubts"].ToString());
                list.Add(kv);
            }

            string strReturn = PubFuncYH.PostInspection(list);
            // Success is recognised only by the exact text "\"code\":200," in the reply.
            if (strReturn.Contains("\"code\":200,"))//表头状态修改成功
            {
                labelControl1.Text = "验货成功!";
                speak.SpeakAsync("验货成功");
                // Clearing currentID allows the same code to be scanned again. Each head is then
                // marked inspected locally and the redo button is disabled.
                currentID = string.Empty;
                labelControl1.Text = "验货成功！";
                textBox1.Focus();
                textBox1.Text = "";
                textBox2.Text = "";
                for (int i = 0; i < dtHeadData.Rows.Count; i++)
                {
                    simpleButton2.Enabled = false;
                    dtHeadData.Rows[i]["dinspectstatus"] = 1;
                }
            }
            else
            {
                // On failure the message field is itself a JSON list. Each entry with code "999"
                // writes its text to the matching head's result column and to the status label, so
                // the last one shown wins.
                ResultMsg resultMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMsg>(strReturn);
                List<InspectionMsg> msgs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InspectionMsg>>(resultMsg.message);
                for (int j = 0; j < msgs.Count; j++)
                {
                    for (int i = 0; i < dtHeadData.Rows.Count; i++)
                    {
                        if (msgs[j].code == "999" && msgs[j].externalMap.id == dtHeadData.Rows[i]["id"].ToString())
                        {
                            dtHeadData.Rows[i]["result"] = msgs[j].externalMap.msg;
                            labelControl1.Text = msgs[j].externalMap.msg;
                        }
                    }
                }
            }
        }
        private void gridView2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Handles manual edits to inspectionNum. Each line's status is set to 2 when the count
            // equals num and to 1 otherwise, and yiYanNum is replaced by the new sum.
            if (e.Column.FieldName == "inspectionNum")
            {
                try
                {
                    //列值发生改变事件更新验货状态
                    int num = 0;
                    for (int j = 0; j < usedBodyData.Rows.Count; j++)
                    {
                        int iNum = int.Parse(usedBodyData.Rows[j]["inspectionNum"].ToString() == "" ? "0" : usedBodyData.Rows[j]["inspectionNum"].ToString());//验货数量
                        int j1 = int.Parse(usedBodyData.Rows[j]["num"].ToString() == "" ? "0" : usedBodyData.Rows[j]["num"].ToString());//应发数量

                        if (j1 == iNum)
                            usedBodyData.Rows[j]["inspectionStatus"] = "2";
                        else
                            usedBodyData.Rows[j]["inspectionStatus"] = "1";
                        num += iNum;
                    }
                    labelControl6.Text = num.ToString();
                    yiYanNum = num;
                    // The completion check uses num minus onsale_num, so the order is posted only
                    // when every line matches its due amount.
                    if (IsInspectionComplete())
                    {
                        InspectionTrue();
                    }
                }
                catch (Exception)
                {

                    throw;
                }
            }
        }

        private void gridView2_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                // The row is null for rows that have no data row, such as the new-item row. Parse
                // errors are swallowed so drawing goes on.
                if (gridView2.GetDataRow(e.RowHandle) == null)
                    return;
                int j1 = int.Parse(gridView2.GetDataRow(e.RowHandle)["num"].ToString());
                int onsale_num = int.Parse(gridView2.GetDataRow(e.RowHandle)["onsale_num"].ToString() == "" ? "0" : gridView2.GetDataRow(e.RowHandle)["onsale_num"].ToString());
                int iNum = int.Parse(gridView2.GetDataRow(e.RowHandle)["inspectionNum"].ToString() == "" ? "0" : gridView2.GetDataRow(e.RowHandle)["inspectionNum"].ToString());//验货数量
                // Green when the count equals the due amount. For example, num 5, onsale 1, count
                // 4 turns green. The later pink check overrides green when the count exceeds num.
                if (j1 - onsale_num == iNum)
                    e.Appearance.BackColor = Color.LightGreen;
                if (j1 < iNum)
                {
                    e.Appearance.BackColor = Color.Pink;
                    labelControl1.Text = "验货数量不正确！";
                }

            }
            catch (Exception)
            {
            }
        }

        private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Rebinds the body grid for the newly focused head and keeps orderID on it.
            orderID = gridView1.GetFocusedRowCellValue("id").ToString();
            gridControl2.DataSource = usedBodyData;
            bool allInspected = true;
            // Compares num and inspectionNum as text. If every line matches, or there are no
            // lines, the redo button is disabled.
            for (int i = 0; i < usedBodyData.Rows.Count; i++)
            {
                if (usedBodyData.Rows[i]["num"].ToString() != usedBodyData.Rows[i]["inspectionNum"].ToString())
                    allInspected = false;
            }
            if (allInspected)
                simpleButton2.Enabled = false;
        }

        private void gridView2_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Every focus change reloads the embedded list for the line, toggles its panel, and
            // rebuilds the pubts map for the line's parent order.
            string batch = gridView2.GetFocusedRowCellValue("batch").ToString();//获取批次字段值
            string id = gridView2.GetFocusedRowCellValue("id").ToString();
            doingBodyId = gridView2.GetFocusedRowCellValue("id").ToString();
            HandleDoingBodyRowDt(batch);
            Hidden(batch);
            // 更新表头状态
            orderID = gridView2.GetFocusedRowCellValue("parentid").ToString();
            partPubtsDic = new Dictionary<string, string>();
            for (int i = 0; i < dtHeadData.Rows.Count; i++)
            {
                if (orderID == dtHeadData.Rows[i]["id"].ToString()) partPubtsDic.Add(orderID, dtHeadData.Rows[i]["pubts"].ToString());
            }

        }

        private void Hidden(string batch)
        {
            // Only the exact string "true" shows the panel. The grid then takes 6 of the 10
            // columns and the panel the other 4 in row 5. Any other value hides the panel and
            // widens the grid to all 10 columns.
            if (batch == "true")
            {
                Itemgrid2.OptionsTableLayoutItem.ColumnSpan = 6;
                this.itempancel.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                this.itempancel.OptionsTableLayoutItem.ColumnIndex = 6;
                this.itempancel.OptionsTableLayoutItem.ColumnSpan = 4;
                this.itempancel.OptionsTableLayoutItem.RowIndex = 5;
                this.itempancel.OptionsTableLayoutItem.RowSpan = 1;
            }
            else
            {
                this.itempancel.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                Itemgrid2.OptionsTableLayoutItem.ColumnSpan = 10;
            }
        }

        #endregion

        /// <summary>
        /// After confirmation, resets every line's count and status to 0, the inspected total to 0,
        /// and each head's dinspectstatus to 0. Only local data is changed here. After a scan the
        /// loop bound and the written table are the same object, so the counts line up.
        /// </summary>
        private void simpleButton2_Click(object sender, EventArgs e)
        {
            if (allBodyData == null)
                return;
            DialogResult result = MessageBox.Show("确定重置该订单验货数量？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                for (int i = 0; i < dtBodyData.Rows.Count; i++)
                {
                    usedBodyData.Rows[i]["inspectionNum"] = "0";
                    usedBodyData.Rows[i]["inspectionStatus"] = "0";
                }
                yiYanNum = 0;
                labelControl6.Text = yiYanNum.ToString();
                for (int i = 0; i < dtHeadData.Rows.Count; i++)
                {
                    dtHeadData.Rows[i]["dinspectstatus"] = 0;
                }
            }
        }
    }
}
