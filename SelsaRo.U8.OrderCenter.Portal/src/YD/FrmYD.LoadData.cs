/*
 * Loads the order list screen and keeps its grid selection in step. On load it builds the detail
 * card control from cached XML field layouts, or from a server view model when nothing is cached.
 * It then sets up the list columns, the filter control and the toolbar. LoadData sends the filter
 * conditions for one page to the server and binds the rows to gridVch_list. Ticks live in a string
 * "selcol" column plus the shared counter iSelectedRowCount, which Ctrl-click, Shift-click and
 * checkbox edits all change. An InitForm overload must run before the form loads, since it
 * attaches the Load handler and fills the fields that loadFrm and LoadData read.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using WaitForm_SetDescription;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using System.Linq;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using System.Data.SqlClient;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraGrid.Views.Layout;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal.Common;

namespace SelsaRo.U8.OrderCenter.Portal.YD
{
    public partial class FrmYD : DevExpress.XtraEditors.XtraForm
    {
        #region 获取系统开关
        /// <summary>
        /// Builds a switch object by asking the server for each key that ConstClass lists, then
        /// setting the bool property whose name equals that key. A key with no matching property is
        /// still fetched, but its result is dropped.
        /// </summary>
        private SysyemSwitch GetSysSwitches()
        {
            SysyemSwitch sysyemSwitch = new SysyemSwitch();
            Dictionary<string, string> dicSysSwitch = new Dictionary<string, string>();
            dicSysSwitch = ConstClass.GetSysSwitchDic();
            foreach (string key in dicSysSwitch.Keys)
            {
                string resultObject = PubFuncYH.GetSysSwitch(dicSysSwitch[key], key);
                Type t = sysyemSwitch.GetType();
                System.Reflection.PropertyInfo[] pInfo = t.GetProperties();
                foreach (System.Reflection.PropertyInfo p in pInfo)
                {
                    string name = p.Name;
                    // The match is an exact, case-sensitive comparison of the property name with
                    // the switch key.
                    if (name == key)
                    {
                        // Any response text that contains "200" anywhere is treated as success and
                        // parsed. Any other response leaves the switch false, so a failed call
                        // reads as "off".
                        if (resultObject.Contains("200"))
                        {
                            ResultMsg result = JsonConvert.DeserializeObject<ResultMsg>(resultObject);
                            p.SetValue(sysyemSwitch, result.data.ConvertToBoolean());
                        }
                        else
                        {
                            p.SetValue(sysyemSwitch, false);
                        }
                    }
                }
            }
            return sysyemSwitch;
        }
        #endregion

        /// <summary>
        /// Builds the body tables of the card control and swaps it into panelControl2. Only cached
        /// layouts that have rows are used. The server is asked only when no body table is cached
        /// at all, so if even one table is cached, the uncached ones are simply absent.
        /// </summary>
        private void InitTableBody()
        {
            DataSet dataset = new DataSet();
            List<string> list = new List<string>();
            list = ConstClass.GetBodyList(enValue);
            DataTable table = new DataTable();
            foreach (string tableName in list)
            {
                table = CardFormFunc.ReadXml(tableName, "\\SelectFieldInfo\\");
                table.TableName = tableName;
                if (table.Rows.Count != 0)
                {
                    // A copy is added so that the dataset owns its own table, apart from the one
                    // that ReadXml returned.
                    dataset.Tables.Add(table.Copy());
                }
            }
            if (dataset.Tables.Count == 0)
            {
                // The server model is turned into one column set per body table, and each one is
                // written back to the XML cache so later loads skip this call.
                string strModel = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetBillNum(enValue));
                SetColData setColData = new SetColData(strModel);
                dataset = setColData.GetBodyCloSet(list);
                foreach (string tableName in list)
                {
                    CardFormFunc.WriteXml(tableName, "\\SelectFieldInfo\\", dataset.Tables[tableName]);
                }
            }
            // Each call makes a new card control and clears the panel first, so only one instance
            // is ever shown.
            uOrderBase = new XtraOrderBase(dataset, enValue, list,enumCardType);
            uOrderBase.tab_click_event += Tab_Click;
            uOrderBase.tab_SelectedPageChanged_event += Tab_SelectedPageChanged;
            uOrderBase.Dock = DockStyle.Fill;
            uOrderBase.Visible = true;
            this.panelControl2.Controls.Clear();
            this.panelControl2.Controls.Add(uOrderBase);
        }
        /// <summary>
        /// Tab page 5 works as a command, not a page: selecting it jumps back to the last page
        /// (tabIndex) and opens column settings. Page 1 refreshes base info. For example, if
        /// tabIndex is 1 and the user picks page 5, the index is set back to 1 and OrderColSet
        /// runs. Then the page-1 check passes, so RefreshBaseInfo runs too, and tabIndex stays 1.
        /// </summary>
        private void Tab_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 5)
            {
                ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex = tabIndex;
                this.OrderColSet();
            }
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 1)
            {
                this.RefreshBaseInfo();
            }
            // The page is recorded after the checks, so the page-5 jump back always goes to the
            // page that was shown before.
            tabIndex = ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex;
        }
        /// <summary>
        /// Same handling as the page-change handler, except that tabIndex is left as it is.
        /// </summary>
        private void Tab_Click(object sender, EventArgs e)
        {
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 5)
            {
                ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex = tabIndex;
                this.OrderColSet();
            }
            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 1)
            {
                this.RefreshBaseInfo();
            }
        }

        private void GridVch_list_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Row-focus loading is switched off while falg is false.
            if (!falg) return;
            int rowhandle = e.FocusedRowHandle;
            string ccode = string.Empty;
            // With no data row focused, "0" is sent as the id.
            string id = this.gridVch_list.GetFocusedDataRow() == null? "0" : this.gridVch_list.GetFocusedDataRow()["id"].ConvertToString();
            // The head and body HTTP fetch runs on its own thread so the UI stays responsive.
            // RefreshBaseInfo below runs at once, without waiting for that fetch.
            Thread t = new Thread(()=> { 
                bindctr(id);
            });
            t.Start();
            this.RefreshBaseInfo();
        }


        /// <summary>
        /// Runs on the worker thread. It fetches the head and body JSON for the id, then binds it
        /// on the UI thread through Invoke. If the card control was disposed in the meantime, a
        /// retry message is shown. If its handle isn't created yet, the data is dropped without
        /// notice.
        /// </summary>
        private void bindctr(string id)
        {
             
            string jsonStr = PubFuncYH.OmsGetHeadAndBodyData(id, ConstClass.GetBillNum(enValue));
            if (uOrderBase.IsDisposed)
            {
                DevTips.ShowMsg("请重试加载！", DevTips.MsgType.Info);
            }
            else if (uOrderBase.IsHandleCreated)
            {
                uOrderBase.Invoke(new MethodInvoker(() => {
                    uOrderBase.BindData(jsonStr, enValue);
                }));
            }
        }

        private void GridVch_list_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key clears both flags, whichever key was let go.
            isShiftKeyDown = false;
            isCtrlKeyDown = false;
        }

        private void GridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            // Shift is checked first, so with Shift and Ctrl both held only isShiftKeyDown is set.
            if (e.Shift)
            {
                isShiftKeyDown = true;
            }
            else if(e.Control)
            {
                isCtrlKeyDown = true;
            }
        }

        private void GridVch_list_MouseUp(object sender, MouseEventArgs e)
        {
            // Resets the Shift-range state so that the next Shift-click starts a new range.
            StartRowHandle = -1;
            CurrentRowHandle = -1;
            isMouseDown = false;
            isSetStartRow = false;
        }

        private void GridVch_list_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = true;
                Debug.Print(ModifierKeys.ToString());
                // Exact comparison: Ctrl+Shift matches neither this branch nor the Shift one, so
                // that click changes no ticks.
                if (ModifierKeys == Keys.Control)
                {
                    Debug.Print("aaa" + gridVch_list.SelectedRowsCount);
                    GridHitInfo hi = this.gridVch_list.CalcHitInfo(e.X, e.Y);

                    if (hi.InRow)
                    {
                        // selcol is stored as a string, so the tick is compared as text. "true"
                        // and "1" (a tick kept by a refresh) count as ticked.
                        object o = gridVch_list.GetRowCellValue(hi.RowHandle, "selcol");
                        if (o.ToString().ToLower() == "true" || o.ToString() == "1")
                        {
                            gridVch_list.SetRowCellValue(hi.RowHandle, "selcol", false);
                            // The counter tracks each toggle one step at a time, so it relies on
                            // every other tick change adjusting it too.
                            iSelectedRowCount--;
                        }
                        else
                        {
                            gridVch_list.SetRowCellValue(hi.RowHandle, "selcol", true);
                            iSelectedRowCount++;
                        }

                    }
                }
                if (ModifierKeys == Keys.Shift)
                {
                    // The range runs from the row that was focused before this click to the row
                    // under the pointer.
                    StartRowHandle = gridVch_list.FocusedRowHandle;
                    GridHitInfo hi = this.gridVch_list.CalcHitInfo(e.X, e.Y);
                    if (hi.InRow)
                    {
                        int EndRowHandle = hi.RowHandle;
                        // Redoing the same range is skipped. MouseUp resets CurrentRowHandle to
                        // -1, so every new click recalculates.
                        if (CurrentRowHandle != EndRowHandle)
                        {
                            CurrentRowHandle = hi.RowHandle;
                            SelectRows(StartRowHandle, CurrentRowHandle);
                        }
                    }
                }
                // A negative counter is shown as 0.
                toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount < 0 ? 0 : iSelectedRowCount);
            }
        }
        /// <summary>
        /// Replaces both the grid selection and every selcol tick with the inclusive range between
        /// the two handles, and sets the counter to the size of the range. For example, start 7 and
        /// end 3 tick rows 3 to 7, giving a count of 5. A negative handle such as the -1 reset
        /// value does nothing.
        /// </summary>
        private void SelectRows(int startRow, int endRow)
        {
            if (startRow > -1 && endRow > -1)
            {
                //必须的代码，否则会引起计数错误
                this.gridVch_list.BeginSelection();
                //必须的代码，否则会引起计数错误,先清空所有选择记录
                this.gridVch_list.ClearSelection();
                //用gridview的方法选择范围数据
                this.gridVch_list.SelectRange(startRow, endRow);
                // Earlier ticks, including Ctrl-click ticks, are cleared so that only the range
                // stays ticked.
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    gridVch_list.SetRowCellValue(i, "selcol", false);
                }
                iSelectedRowCount = 0;
                if (startRow > endRow)
                {
                    for (int i = endRow; i <= startRow; i++)
                    {
                        gridVch_list.SetRowCellValue(i, "selcol", true);
                        iSelectedRowCount++;
                    }

                }
                else
                {
                    for (int i = startRow; i <= endRow; i++)
                    {
                        gridVch_list.SetRowCellValue(i, "selcol", true);
                        iSelectedRowCount++;
                    }

                }
                //必须的代码，否则会引起计数错误
                this.gridVch_list.EndSelection();
            }
        }
        

        public SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper
        {
            get { return _helper; }
            set { _helper = value; }
        }
        public EnumListType enumListType
        {
            get { return _enumListType; }
            set { _enumListType = value; }

        }
        /// <summary>
        /// Read-only here; it is set only by the InitForm overloads.
        /// </summary>
        public SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType enumCardType
        {
            get { return _enumcardType; }
        }
        public string postUrl
        {
            get { return _postUrl; }
            set { _postUrl = value; }
        }
        public string fieldFilter
        {
            get { return _fieldFilter; }
            set { _fieldFilter = value; }
        }

        /// <summary>
        /// Set by InitForm and passed to the filter control as its DataUrl.
        /// </summary>
        public string oriUrl { get { return _oriUrl; } }
        public string cKey
        {
            get
            {
                return _cKey;
            }
            set
            {
                _cKey = value;
            }
        }

        public string localeId { get { return _localeId; } set { _localeId = value; } }

        public string CardNumber
        {
            get { return _cardNumber; }
            set { _cardNumber = value; }
        }
        public string listviewName
        {
            get { return _listviewName; }
            set { _listviewName = value; }
        }
        public string headviewName
        {
            get { return _headviewName; }
            set { _headviewName = value; }
        }
        public string bodyviewName
        {
            get { return _bodyviewName; }
            set { _bodyviewName = value; }
        }
        /// <summary>
        /// Load handler attached by the overloads that take a solution name or a target card name.
        /// It does the full setup in loadFrm.
        /// </summary>
        private void FrmDemo_Load11(object sender, EventArgs e)
        {
            loadFrm();

        }


        /// <summary>
        /// Setup order matters: the card control, then the list columns (which fills
        /// _selectDt_list), then the column editors, then the filter, then the toolbar. A jump-mode
        /// load ends with an immediate data refresh.
        /// </summary>
        public void loadFrm()
        {
            InitTableBody();
            InitColumnFields(false, _enumcardType);
            SetListColumnEdit();
            // Filter setup runs under the shared ThreadLocker.locker, so it never overlaps other
            // code that holds that lock.
            lock (ThreadLocker.locker)
            {
                // The same id names both the filter definition and the list grid.
                string eBillListId = "SourceTrade";
                ebFilterCtrl1.FilterId = eBillListId;
                gridVch_list.Name = eBillListId;
                ebFilterCtrl1.DataUrl = oriUrl;
                ebFilterCtrl1.CellCaptionWidth = 60;
                ebFilterCtrl1.CellEditorWidth = 148;
                ebFilterCtrl1.CellMarginWidth = 5;
                ebFilterCtrl1.m_Helper = PubFuncYH.helper;
                ebFilterCtrl1.Init();

                // A solution name comes only from the second InitForm overload. The filter then
                // loads that saved solution and searches at once, with the configured "waitDoTime"
                // value.
                if (!string.IsNullOrEmpty(_solutionName))
                {
                    string st = ReadConfig.GetConfig("waitDoTime");
                    ebFilterCtrl1.GetSolutionAndSearch(_solutionName, st);
                }
                // Solution clicks are wired only when the filter reports, after Init, that it
                // shows solutions.
                if (ebFilterCtrl1.IsShowSolution)
                {
                    ebFilterCtrl1.SolutionClick += EbFilterCtrl1_SolutionClick;
                }
                ebFilterCtrl1.BatchSearchClick += EbFilterCtrl1_BatchSearchClick;
                ebFilterCtrl1.Resize += EbFilterCtrl1_Resize;
            }

            string busyClsName = "";
            RibbonToolBar newBar = new RibbonToolBar();
            newBar.ItemCommonClick += ribbonControl1_ItemCommonClick;
            newBar.helper = _helper;
            newBar.enumType = SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.订单.ToString();
            newBar.cFormCode = "NewEB1020";
            newBar.cPageName = this.Name;
            newBar.bAdmin = PubFuncYH.bAdmin;
            newBar.authCodes = PubFuncYH.authCodeList;
            newBar.Dock = DockStyle.Fill;
            newBar.InitMenu();
            // The toolbar takes a fixed 30-pixel row 0. Row 1 follows the filter's height, and the
            // Resize handler keeps it in step.
            tableLayoutPanel1.Controls.Add(newBar,0,0);
            tableLayoutPanel1.RowStyles[0].Height = 30;
            tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;

            tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;

            // Jump mode shows the passed orders at once, without waiting for a search click.
            if (CardName == ConstClass.INDEXTOCARDFlAG)
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Attached by the first InitForm overload. It does nothing, so a form set up that way
        /// builds no grid, filter or toolbar on load.
        /// </summary>
        private void FrmDemo_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds the same toolbar as loadFrm, for a background worker's completion.
        /// </summary>
        private void BarControl_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            RibbonToolBar newBar = new RibbonToolBar();
            newBar.ItemCommonClick += ribbonControl1_ItemCommonClick;
            newBar.helper = _helper;
            newBar.enumType = SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.订单.ToString();
            newBar.cFormCode = "NewEB1020";
            newBar.cPageName = this.Name;
            newBar.bAdmin = PubFuncYH.bAdmin;
            newBar.authCodes = PubFuncYH.authCodeList;
            newBar.Dock = DockStyle.Fill;
            newBar.InitMenu();
            tableLayoutPanel1.Controls.Add(newBar, 0, 0);
            tableLayoutPanel1.RowStyles[0].Height = 30;
            tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
        }

        /// <summary>
        /// Same filter setup as in loadFrm, but without taking ThreadLocker.locker.
        /// </summary>
        private void FilterControl_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string eBillListId = "SourceTrade";
            ebFilterCtrl1.FilterId = eBillListId;
            gridVch_list.Name = eBillListId;
            ebFilterCtrl1.DataUrl = oriUrl;
            ebFilterCtrl1.CellCaptionWidth = 60;
            ebFilterCtrl1.CellEditorWidth = 148;
            ebFilterCtrl1.CellMarginWidth = 5;
            ebFilterCtrl1.m_Helper = PubFuncYH.helper;
            ebFilterCtrl1.Init();

            if (!string.IsNullOrEmpty(_solutionName))
            {
                string st = ReadConfig.GetConfig("waitDoTime");
                ebFilterCtrl1.GetSolutionAndSearch(_solutionName, st);
            }
            if (ebFilterCtrl1.IsShowSolution)
            {
                ebFilterCtrl1.SolutionClick += EbFilterCtrl1_SolutionClick;
            }
            ebFilterCtrl1.BatchSearchClick += EbFilterCtrl1_BatchSearchClick;
            ebFilterCtrl1.Resize += EbFilterCtrl1_Resize;

            tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;
        }

        /// <summary>
        /// Rebuilds the grid columns from _selectDt_list, which must already be filled by
        /// InitColumnFields, and keeps the existing columns. It ends with a refresh when in jump
        /// mode.
        /// </summary>
        private void GridviewControl_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DataTable orderTable = new DataTable();
            orderTable = e.Result as DataTable;
            enumKV = new Dictionary<string, string>();

            GridViewSelItemHelper.InitColumns(enumCardType, _selectDt_list, this.gridVch_list as ColumnView,
               false, ref enumKV);
            setGridCheckBox();
            SetListColumnEdit();
            if (CardName == ConstClass.INDEXTOCARDFlAG)
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Keeps layout row 1 exactly as tall as the filter control when the filter grows or
        /// shrinks.
        /// </summary>
        private void EbFilterCtrl1_Resize(object sender, EventArgs e)
        {
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;
        }

        private void EbFilterCtrl1_BatchSearchClick(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void EbFilterCtrl1_SolutionClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Jump mode holds while CardName equals the shared ConstClass.INDEXTOCARDFlAG. LoadData's
        /// finally block changes that flag to "no" + CardName, so the match lasts for one load
        /// only. For example, with CardName "X" and the flag "X", the first load searches by id.
        /// The flag then becomes "noX", and later refreshes use the user's filters.
        /// </summary>
        public string CardName { get; set; }
        /// <summary>
        /// These order ids become the only search condition, under the "id" key, while in jump
        /// mode.
        /// </summary>
        public List<string> CardIds { get; set; }
        #region 初始化界面,
        public void InitForm(SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType enumcardType, string cardNumber, string listKey,string listviewName, string headviewName, string bodyviewName, string localeId,string oriUrl, string speVoucher = "")
        {
            // This overload attaches the empty Load handler, so it only stores settings.
            this.Load += FrmDemo_Load;
            this.specVoucher = speVoucher;
            _helper = helper;
            _cardNumber = cardNumber;
            _cKey = listKey;
            _listviewName = listviewName;
            _headviewName = headviewName;
            _bodyviewName = bodyviewName;
            _localeId = localeId;
            _oriUrl = oriUrl;
            _enumcardType = enumcardType;
        }


        public void InitForm(string soluntionName, SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType enumcardType, string cardNumber, string listKey, string listviewName, string headviewName, string bodyviewName, string localeId, string oriUrl, string speVoucher = "")
        {
            // Also keeps a saved filter solution name. loadFrm then loads it and searches.
            this.Load += FrmDemo_Load11;
            this.specVoucher = speVoucher;
            _helper = helper;
            _cardNumber = cardNumber;
            _cKey = listKey;
            _listviewName = listviewName;
            _headviewName = headviewName;
            _bodyviewName = bodyviewName;
            _localeId = localeId;
            _oriUrl = oriUrl;
            _enumcardType = enumcardType;
            _solutionName = soluntionName;
        }

        /// <summary>
        /// 订单跳单子
        /// </summary>
        /// <param name="enumcardType"></param>
        /// <param name="cardNumber"></param>
        /// <param name="listKey"></param>
        /// <param name="listviewName"></param>
        /// <param name="headviewName"></param>
        /// <param name="bodyviewName"></param>
        /// <param name="localeId"></param>
        /// <param name="oriUrl"></param>
        /// <param name="speVoucher"></param>
        public void InitForm(string toCardName, List<string> orderIds, SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType enumcardType, string cardNumber, string listKey, string listviewName, string headviewName, string bodyviewName, string localeId, string oriUrl, string speVoucher = "")
        {
            // Also sets the shared ConstClass.EnumCardType and the jump-mode fields CardName and
            // CardIds. Whether jump mode applies is decided at load time, when CardName is
            // compared with ConstClass.INDEXTOCARDFlAG.
            this.Load += FrmDemo_Load11;
            this.specVoucher = speVoucher;
            _helper = helper;
            _cardNumber = cardNumber;
            _cKey = listKey;
            _listviewName = listviewName;
            _headviewName = headviewName;
            _bodyviewName = bodyviewName;
            _localeId = localeId;
            _oriUrl = oriUrl;
            _enumcardType = enumcardType;
            ConstClass.EnumCardType = enumcardType;
            CardName = toCardName;
            CardIds = orderIds;
        }


        #endregion

        
        /// <summary>
        /// Keeps the counter in step when a row checkbox is toggled. A negative count is raised to
        /// 0 before the change.
        /// </summary>
        private void RiCheckEdit_CheckStateChanged(object sender, EventArgs e)
        {
            CheckEdit checkEdit = new CheckEdit();
            TextEdit textEdit = new TextEdit();
            checkEdit = sender as CheckEdit;
            if (iSelectedRowCount < 0)
                iSelectedRowCount = 0;
            if (checkEdit.Checked)
            {
                iSelectedRowCount++;
            }
            else
            {
                iSelectedRowCount--;
            }
            toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount);
        }

        /// <summary>
        /// Turns the string held in selcol into a check state. Null counts as "False", and any
        /// unknown value shows as checked; for example, "abc" appears ticked. Setting Handled stops
        /// the editor's own mapping from running.
        /// </summary>
        private void riCheckEdit_QueryCheckStateByValue(object sender, QueryCheckStateByValueEventArgs e)
        {
            string strValue = "";
            if (e.Value != null)
            {
                strValue = e.Value.ToString();
            }
            else
            {
                strValue = "False";
            }
            switch (strValue.ToLower())
            {
                case "true":
                case "yes":
                case "1":
                    e.CheckState = System.Windows.Forms.CheckState.Checked;
                    break;
                case "false":
                case "no":
                case "0":
                    e.CheckState = System.Windows.Forms.CheckState.Unchecked;
                    break;
                default:
                    e.CheckState = System.Windows.Forms.CheckState.Checked;
                    break;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Loads the list column layout from the XML cache, or from the server when the cache is
        /// empty, and then builds the grid columns.
        /// </summary>
        private void InitColumnFields(bool reCreateColumns, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType _enumCardType)
        {
            enumKV = new Dictionary<string, string>();
            DataTable dtGroupCol = CardFormFunc.ReadXml(ConstClass.GetSetColGroup(enValue), "\\SelectFieldInfo\\");
            if (dtGroupCol.Rows.Count == 0)
            {
                string strModel = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(enValue, enumCardType));
                OmsListCloum omsListCloum = new OmsListCloum(strModel);
                dtGroupCol = omsListCloum.GetListColums();
                dtGroupCol.TableName = ConstClass.GetSetColGroup(enValue);
                // The layout is cached before the selection column is added, so the file never
                // stores selcol.
                CardFormFunc.WriteXml(ConstClass.GetSetColGroup(enValue), "\\SelectFieldInfo\\", dtGroupCol);
            }

            // A synthetic checkbox column, "selcol", is appended on every call: caption "选择",
            // order 1, width 33. LoadData adds a matching data column for it.
            DataRow dr = dtGroupCol.NewRow();
            dr["cSubId"] = "EC";
            dr["cName"] = "selcol";
            dr["cShowCaption"] = "选择";
            dr["cCaption"] = "选择";
            dr["iOrder"] = "1";
            dr["iColWidth"] = "33";
            dr["bShowIt"] = true;

            dtGroupCol.Rows.Add(dr);
            _selectDt_list = dtGroupCol;
            GridViewSelItemHelper.InitColumns(enumCardType, _selectDt_list, this.gridVch_list as ColumnView,
                reCreateColumns, ref enumKV);
            setGridCheckBox();
            LoggerUtils.Logger("******************初始化栏目结束**********************");
        }
        /// <summary>
        /// Fetches one page of list rows for the current filters and binds it to gridVch_list.
        /// Ticks from the previous list are carried over by id. In jump mode it searches only
        /// CardIds and then ends jump mode.
        /// </summary>
        private void LoadData(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType _enumCardType, int pageSize, int current,
            bool reCreateColumns, bool needRefresh = false)
        {

            // Nothing is loaded before the form has a window handle, because the later Invoke
            // calls need one.
            if (base.IsHandleCreated == false)
            {
                return;
            }
            // System switches are fetched again from the server on every load.
            _sysyemSwitches = this.GetSysSwitches();
            int totalCount = 0;
            List<SystemCondition> systemConditions = new List<SystemCondition>();
            List<Dictionary<string, object>> ebFilterConditions = ebFilterCtrl1.GetConditions();
            Dictionary<string, object> ebBatchConditions = ebFilterCtrl1.GetBatchConditions();
            Dictionary<string, object> filterDic = new Dictionary<string, object>();
            // In jump mode the search is only the passed order ids: the user's filters are
            // replaced by empty lists before they go into filterDic.
            if (CardName == ConstClass.INDEXTOCARDFlAG)
            {
                systemConditions = new List<SystemCondition>();
                ebFilterConditions = new List<Dictionary<string, object>>();
                ebBatchConditions = new Dictionary<string, object>();
                ebBatchConditions.Add("id", CardIds);
            }
            
            filterDic.Add("systemConditions", systemConditions);
            filterDic.Add("ebFilterConditions", ebFilterConditions);
            filterDic.Add("ebBatchConditions", ebBatchConditions);
            iSelectedRowCount = 0;
            // This is a static setting, so it turns off the cross-thread check for every control
            // in the process.
            Control.CheckForIllegalCrossThreadCalls = false;
            // The label update goes through Invoke, onto the thread that owns bdnInfo.
            bdnInfo.Invoke(new MethodInvoker(() => toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount)));
            try
            {
                try
                {
                    LoggerUtils.Logger("******************加载列表数据开始[" + DateTime.Now + "]");
                    ds = new DataSet();

                    // totalCount comes back by ref and sets the pager through ResetPageInfo.
                    DataTable totalList = OmsBillData.GetListData(_enumCardType, filterDic, pageSize, current,
                                ref totalCount, enValue);
                    try
                    {
                        if (totalList == null)
                        {
                            // A null result becomes an empty table. In jump mode the method stops
                            // here, and the finally block still clears the flag and the dialog.
                            totalList = new DataTable();
                            if (ConstClass.INDEXTOCARDFlAG == CardName)
                            {
                                CloseWaitDailog(true);
                                return;
                            }
                        }
                        // The tick column is a string defaulting to "0". It is the value the
                        // checkbox and Ctrl-click logic read.
                        DataColumn selcol = new DataColumn("selcol", typeof(string));
                        selcol.DefaultValue = "0";
                        totalList.Columns.Add(selcol);
                        ResetPageInfo(totalCount);
                        checkIds.Clear();
                        // The ids ticked in the previous list are saved before listTable is
                        // replaced.
                        if (listTable != null && listTable.Rows.Count > 0)
                        {
                            List<DataRow> selectedRowH = listTable.Select("selcol ='true' or selcol = '1' or selcol = 'True'").ToList();
                            foreach (DataRow item in selectedRowH)
                            {
                                if (item["id"] != null)
                                {
                                    checkIds.Add(item["id"].ToString());
                                }
                            }
                        }

                        // ToTable copies the rows in the view's current order and filter.
                        totalTable = totalList.DefaultView.ToTable();
                        if (null == totalTable) return;
                        totalTable.TableName = "total";
                        // The list keeps only the columns named in the comma-separated
                        // _selectField_list.
                        listTable = findSpecifiedColumnsTable(totalTable, "list", _selectField_list.Split(','));
                        // Ticks are restored only when this isn't a manual search. For example, if
                        // ids "5" and "9" were ticked and the new page holds only "9", that row
                        // gets "1" and the counter becomes 1.
                        if (checkIds.Count > 0 && isHandSearch == false)
                        {
                            int checkedCount = 0;
                            foreach (DataRow row in listTable.AsEnumerable())
                            {
                                if (checkIds.Contains(row.Field<string>("id")))
                                {
                                    row.SetField<string>("selcol", "1");
                                    checkedCount++;
                                }
                            }
                            iSelectedRowCount = checkedCount;
                            bdnInfo.Invoke(new MethodInvoker(() => toolStripSelectCount.Text = string.Format("已选择{0}条记录", checkIds.Count < 0 ? 0 : checkedCount)));
                        }
                        
                        AddTableToDs(listTable, "list", "");
                        if (listTable == null)
                            listTable = new DataTable();
                        else
                        {
                            // Any columns in the layout template that the server data lacks are
                            // added to listTable.
                            DataTableHelper.AddColumnFromTemplate(_selectDt_list, listTable);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and shown, but binding below still runs with
                        // whatever ds holds.
                        CommonMethod.WriteLogMsg.Write(ex.StackTrace);
                        CloseWaitDailog(true);
                        DevTips.ShowMsg("查询数据出现错误！", DevTips.MsgType.Error);
                    }
                    try
                    {
                        // This is null when the first block failed before adding "list". Rows are
                        // sorted newest first when a "created" column exists.
                        var dtList = ds.Tables["list"];
                        if (dtList != null&& dtList.Columns.Contains("created"))
                        {
                            dtList.DefaultView.Sort = "created desc";
                        }
                       
                        
                        // All grid changes are made on the grid's own thread.
                        this.gridControl1.Invoke(new MethodInvoker(() => {
                            gridControl1.DataSource = dtList;
                            gridControl1.RefreshDataSource();
                            RepositoryItemImageComboBox statusEditor = new RepositoryItemImageComboBox();
                            // Each seller_flag value from "1" to "5" shows the imageList1 image at
                            // one index lower. For example, "3" shows image 2.
                            statusEditor.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[]
                                {
                                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("红旗", "1", 0),
                                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("黄旗", "2", 1),
                                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("绿旗", "3", 2),
                                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("蓝旗", "4", 3),
                                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("紫旗", "5", 4)
                                });
                            statusEditor.Name = "repositoryItemImageComboBoxStatus";
                            statusEditor.SmallImages = imageList1;
                            statusEditor.LargeImages = imageList1;
                            if (this.gridVch_list.Columns["seller_flag"] != null)
                            {
                                this.gridVch_list.Columns["seller_flag"].ColumnEdit = statusEditor;
                            }
                            // A filter string shared through PubFuncYH is applied to each freshly
                            // bound list.
                            this.gridVch_list.ActiveFilterString = PubFuncYH.SortFilterString;
                            this.gridVch_list.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                            this.gridVch_list.OptionsLayout.StoreDataSettings = true;
                            this.gridVch_list.RefreshData();
                        }));
                        
                    }
                    catch (Exception ex)
                    {
                        CommonMethod.WriteLogMsg.Write(ex.StackTrace);
                        DevTips.ShowMsg("加载数据出现错误！", DevTips.MsgType.Error);
                    }
                }
                catch (Exception ex)
                {
                    // Errors not caught inside close the wait dialog and go back to the caller,
                    // after the finally block runs.
                    CloseWaitDailog(true);
                    System.Console.WriteLine(ex.Message);
                    throw ex;
                }
            }
            finally
            {
                // Runs after every path, early returns included. It ends jump mode so the next
                // load uses the filters, and it always closes the wait dialog.
                ConstClass.INDEXTOCARDFlAG = "no" + CardName;
                CloseWaitDailog(true);
            }
        }
    }
}
