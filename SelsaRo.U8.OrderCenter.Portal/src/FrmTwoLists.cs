/*
 * Shows two linked grids of detail rows. The upper EBControl (EBCtrlHead) lists parent lines
 * loaded with strList1Filter, and the lower one (EBCtrl) lists the sub-lines of the focused
 * parent, loaded with strList2Filter; both are fetched through
 * ListFormServices.SetTemplateAndData. On load the form fetches templates and data, binds them in
 * ShowVoucher, wires grid events in SetCtrlEvent, and enables ribbon buttons from bAdmin,
 * authCodes, enumcardType and per-order status dictionaries supplied by the host. Moving focus in
 * the upper grid first saves pending lower-grid edits through SaveItem, which validates quantities
 * and hands the save JSON to the eventSaveItem subscriber, and then reloads the lower grid for the
 * new row. A second constructor hides the upper grid for an inspection layout, where parent values
 * come from dtHeadData set by reFreshShipByInspec.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.Portal.Refund;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using System.Xml.Serialization;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 两张子表列表
    /// </summary>
    public partial class FrmTwoLists : XtraForm
    {
        /// <summary>
        /// Template and data tables for list 1 (upper grid) and list 2 (lower grid).
        /// SetTemplateAndData fills them by ref, and ShowVoucher binds them to EBCtrlHead and
        /// EBCtrl. dtList2Data is replaced on every reload of the lower grid.
        /// </summary>
        System.Data.DataTable dtList1Data, dtList1Template, dtList2Data, dtList2Template;
        #region 外部数据

        /// <summary>
        /// 授权码列表
        /// </summary>
        public List<string> authCodes;
        /// <summary>
        /// 是否为超级管理员标志
        /// </summary>
        public bool bAdmin;
        /// <summary>
        /// 日结标志
        /// </summary>
        public Dictionary<string, string> dicbDailyRpt;
        /// <summary>
        /// 订单标识和系统状态字典
        /// </summary>
        public Dictionary<string, string> dicIdAndSysStatus { get; set; } 
        /// <summary>
        /// 检验界面数据
        /// </summary>
        public DataTable inspecDT;
        /// <summary>
        /// 检验界面标志
        /// </summary>
        public string inspecFlag { get; set; }
        /// <summary>
        /// 卡片类型
        /// </summary>
        public string enumcardType = "";
        public string bHistory = "";
        #endregion        

        /// <summary>
        /// Decides which field names, reference filters, return-field maps, save checks and button
        /// rules apply. Both constructors use its name as the window title, and InitListPara
        /// replaces it before load.
        /// </summary>
        internal EnumListType enumListType = EnumListType.发货明细;
        /// <summary>
        /// 列表1过滤条件
        /// </summary>
        internal string strList1Filter = "(144,300,255)";
        /// <summary>
        /// 列表2过滤条件
        /// </summary>
        internal string strList2Filter = "(-1)";

        /// <summary>
        /// 虚拟父表数据
        /// </summary>
        private DataTable dtTemplateSummary;

        /// <summary>
        /// 列表1数据
        /// </summary>
        private DataTable dtHeadData;
        /// <summary>
        /// 列表1模板
        /// </summary>
        private DataTable dtHeadTemplate;

        /// <summary>
        /// State pushed to both grids by SetVoucherState during the non-inspection load. Both
        /// constructors set it to List, and SetInitVoucherState can change it, but only before Load
        /// runs.
        /// </summary>
        private EBVoucherState enumInitState = EBVoucherState.Init; 

        /// <summary>
        /// Index of the upper-list row whose sub-lines the lower grid shows; -1 means none. Load
        /// sets it to 0 when list 1 has rows, and reloadBody sets it after each reload. Add-line,
        /// save checks and reference conditions all read parent values from this row, so it must
        /// point at the parent of the rows being edited.
        /// </summary>
        internal int HeaderCurRow = -1; 

        /// <summary>
        /// Shared message buffer passed by ref to SetBodyValue_NoTrigger. ProcessBeforeSave and
        /// EBCtrl_eventReferDataSelected reset it to empty. The latter shows it to the user when it
        /// is non-empty after filling.
        /// </summary>
        private string errInfo = "";
        /// <summary>
        /// When isBatchNo is true, savecheckRefund validates the sBatchNo of lower-grid row
        /// rowBatchNo against the batches shipped for the focused return line.
        /// </summary>
        private bool isBatchNo = false;
        private int rowBatchNo;

        /// <summary>
        /// 默认构造,不发单据查询
        /// </summary>
        public FrmTwoLists()
        {
            // Designer setup must run first, because every later line touches controls it creates.
            InitializeComponent();
            // The title shows the enum name of the current list type, so it reads as the default
            // type until InitListPara runs.
            this.Text = this.enumListType.ToString();
            // List becomes the initial grid state unless SetInitVoucherState replaces it before
            // the form loads.
            enumInitState = EBVoucherState.List;

            this.StartPosition = FormStartPosition.CenterScreen;
        }
        /// <summary>
        /// 构造,存货档案可以用过滤查询
        /// </summary>
        public FrmTwoLists(string inspection)
        {
            // Embedded inspection layout: the designer setup runs first, and the layout is then
            // rearranged so only the lower grid is visible.
            InitializeComponent();
            // The stored flag is compared with the literal "inspection" in Load, ShowVoucher,
            // reloadBody, the add-line handler and savecheck to switch each of them to
            // dtHeadData-based behavior.
            inspecFlag = inspection;
            // Hiding the control alone would leave its 60% table row empty, so the next lines also
            // hide its layout item.
            EBCtrlHead.Visible = false;
            this.Text = this.enumListType.ToString();
            this.FormBorderStyle = FormBorderStyle.None;
            // The lower grid's layout item moves to table row 0 and spans both rows (60% + 40%),
            // so it fills the whole layout area.
            this.layoutControlItem1.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 0;
            this.layoutControlItem2.OptionsTableLayoutItem.RowSpan = 2;
            // A borderless form docked to fill only has a visible effect when a host places it
            // inside a container.
            this.Dock = DockStyle.Fill;
       
            enumInitState = EBVoucherState.List;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
        /// <summary>
        /// 设置检验界面按钮
        /// </summary>
        public void InitInspectionFrm()
        {
            // Compact ribbon for the inspection layout: fixed 100-pixel height, standard style,
            // group items on one row and small buttons with text.
            this.EB_RibbonControl.Height = 100;
            EB_RibbonControl.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Standard;
            ribbonPageGroup2.ItemsLayout = DevExpress.XtraBars.Ribbon.RibbonPageGroupItemsLayout.OneRow;
            btn_DelLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            btn_AddLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            btn_Save.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // Only records the state. The grids receive it when Load calls SetVoucherState, which
            // happens on the non-inspection path.
            SetInitVoucherState(EBVoucherState.List);
        }

        /// <summary>
        /// 设置初始单据状态
        /// </summary>
        /// <param name="state"></param>
        public void SetInitVoucherState(EBVoucherState state)
        {
            // Takes effect only if called before the form loads, because Load is the only place
            // the value reaches the grids.
            enumInitState = state;
        }
        /// <summary>
        /// 初始化列表参数
        /// </summary>
        /// <param name="listType"></param>
        /// <param name="filterString"></param>
        public void InitListPara(EnumListType listType, string filterString)
        {
            // Replaces the list type and the list-1 filter. The list-2 filter is not taken from
            // here; Load derives it from the first list-1 row.
            enumListType = listType;
            // The title is refreshed because the constructors set it from the previous type.
            this.Text = this.enumListType.ToString();
            strList1Filter = filterString;
        }

        /// <summary>
        /// 设置单据状态
        /// </summary>
        private void SetVoucherState()
        {
            // Both grids get the same state. This runs after ShowVoucher has bound them and before
            // SetCtrlEvent attaches handlers.
            EBCtrl.SetVoucherState(enumInitState);
            EBCtrlHead.SetVoucherState(enumInitState);
        }

        /// <summary>
        /// form加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmTwoLists_Load(object sender, EventArgs e)
        {
            // Any exception during loading is logged with its stack trace and shown in a message
            // box. The form stays open in that case.
            try
            {

                // Inspection path: loads both lists with their stored filters and uses only the
                // lower grid. No permission rules or per-order status checks run here.
                if (inspecFlag == "inspection")
                {
                    // Edit buttons are enabled outright and the lower grid is put in List state,
                    // independent of enumInitState.
                    EBCtrl.Dock = DockStyle.Fill;
                    btn_AddLine.Enabled = true;
                    btn_Save.Enabled = true;
                    btn_DelLine.Enabled = true;

                    EBCtrl.SetVoucherState(EBVoucherState.List);
                    EBCtrl.IsAutoColumn = false;

                    // Empty summary and head templates are passed because both grids use the
                    // NoHeaderOnlyList layout, so only the list templates carry columns.
                    dtTemplateSummary = new DataTable();
                    dtHeadTemplate = new DataTable();

                    // The list number argument (1 or 2) selects which of the two lists of the same
                    // list type is loaded with the given filter.
                    ListFormServices.SetTemplateAndData(enumListType, strList1Filter, ref dtList1Template, ref dtList1Data, false, 1, "");
                    ListFormServices.SetTemplateAndData(enumListType, strList2Filter, ref dtList2Template, ref dtList2Data, false, 2, "");

                    ShowVoucher();
                    SetCtrlEvent();

                    this.EBCtrlHead.Visible = false;
                    EBCtrl.setEbGridPro(false, false);

                }
                else
                {
                    // List 1 is loaded first, because the filter for list 2 is taken from its
                    // first row.
                    ListFormServices.SetTemplateAndData(enumListType, strList1Filter, ref dtList1Template, ref dtList1Data, false, 1, "");
                    // Refund details key list 2 by the first list-1 row's id. If list 1 is empty,
                    // or list 2 comes back null or empty, the form closes at once.
                    if (enumListType == EnumListType.退货明细)
                    {
                        if (dtList1Data.Rows.Count > 0)
                        {
                            HeaderCurRow = 0;
                            strList2Filter = dtList1Data.Rows[HeaderCurRow]["id"].ToString();
                        }
                        else
                        {
                            this.Close();
                            return;
                        }
                        ListFormServices.SetTemplateAndData(enumListType, strList2Filter, ref dtList2Template, ref dtList2Data, false, 2, "");
                        if (dtList2Data == null || dtList2Data.Rows.Count == 0)
                        {
                            this.Close();
                            return;
                        }
                    }
                    else
                    {
                        // Other types key list 2 by the first row's autoid. When list 1 is empty,
                        // HeaderCurRow stays -1 and list 2 is loaded with the default filter
                        // "(-1)".
                        if (dtList1Data.Rows.Count > 0)
                        {
                            HeaderCurRow = 0;
                            
                            strList2Filter = dtList1Data.Rows[HeaderCurRow]["autoid"].ToString();
                        }
                        ListFormServices.SetTemplateAndData(enumListType, strList2Filter, ref dtList2Template, ref dtList2Data, false, 2, "");
                    }

                    // Empty summary and head templates, as on the inspection path, because both
                    // grids show lists only.
                    dtTemplateSummary = new DataTable();
                    dtHeadTemplate = new DataTable();

                    EBCtrlHead.SelectOneRow = true;
                    // Permission-based enabling runs before binding. The refund and shipped-detail
                    // blocks below can then override it for the first parent row.
                    SetButtonEnable();

                    ShowVoucher();
                    SetVoucherState();
                    SetCtrlEvent();
                    // Sized to 80% of the primary screen's working area, rounded by
                    // Convert.ToInt32. For example, a 1040 by 1920 area gives an 832 by 1536 form.
                    this.Height = Convert.ToInt32(Screen.PrimaryScreen.WorkingArea.Height * 0.8);
                    this.Width = Convert.ToInt32(Screen.PrimaryScreen.WorkingArea.Width * 0.8);

                    // Refund details: the parent order's daily-report flag (an id missing from the
                    // dictionary counts as "0") sets the buttons. Then the row's inbound flag sets
                    // them again. setInbound assigns every button, so its result is what remains.
                    if (enumListType == EnumListType.退货明细)
                    {
                        string id = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "parentid");
                        string s_bDailyRpt = !dicbDailyRpt.ContainsKey(id) ? "0" : dicbDailyRpt[id];
                        setBtnEnableByStatus(s_bDailyRpt);
                        string s_bInbound = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "isInbound");
                        setInbound(s_bInbound);
                    }
                    // Shipped details: an order whose status in dicIdAndSysStatus is "finapprove"
                    // gets the edit buttons enabled regardless of permissions, and its position
                    // button disabled.
                    if (enumListType == EnumListType.发货明细)
                    {
                        // The early return when no parent row exists also skips the
                        // CanModifyBodyField call after this block.
                        if (HeaderCurRow == -1)
                            return;
                        string id = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "parentid");
                        string approve = string.Empty;
                        if (dicIdAndSysStatus.ContainsKey(id))
                        {
                            approve = dicIdAndSysStatus[id];
                        }
                        if (approve == "finapprove")
                        {
                            setFinapprove();
                        }

                    }
                }
                // Runs on both paths after binding. It locks batch and serial cells on rows whose
                // item is not batch- or serial-managed.
                CanModifyBodyField();
            }
            catch (Exception ex)
            {
                LogErr("ERR: e2.Message = " + ex.Message + " e2.StackTrace = " + ex.StackTrace);
                PubFuncVoucher.MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// 根据批号是否是批次管理设置批号是否可编辑
        /// </summary>
        private void CanModifyBodyField()
        {
            // For each lower-grid row, it reads the two management flags. Any value other than
            // "1", including an empty one, locks the matching cell. The batch column is sBatchNo
            // for refund details and cbatch for shipped details, and both types use sn for
            // serials. Other list types lock nothing. This also reruns on every focused-cell
            // change and after each reload.
            for (int i = 0; i < EBCtrl.BodyData.Rows.Count; i++)
            {
                string isBatchManage = EBCtrl.GetBodyDataTableValue(i, "isBatchManage");
                string isSerialNoManage = EBCtrl.GetBodyDataTableValue(i, "isSerialNoManage");
                if (isBatchManage != "1")
                {
                    if (enumListType == EnumListType.退货明细)
                    {
                        EBCtrl.SetBodyFieldCanModify(i, "sBatchNo", false);
                    }
                    else if (enumListType == EnumListType.发货明细)
                    {
                        EBCtrl.SetBodyFieldCanModify(i, "cbatch", false);
                    }
                }
                if (isSerialNoManage != "1")
                {
                    if (enumListType == EnumListType.退货明细)
                    {
                        EBCtrl.SetBodyFieldCanModify(i, "sn", false);
                    }
                    else if (enumListType == EnumListType.发货明细)
                    {
                        EBCtrl.SetBodyFieldCanModify(i, "sn", false);
                    }
                }
            }
        }

        /// <summary>
        /// 几次中刷新子表
        /// </summary>
        /// <param name="id"></param>
        /// <param name="bodyData"></param>
        public void reFreshShipByInspec(string id, DataTable bodyData)
        {
            // Called by the inspection host. id becomes the list-2 filter exactly as passed, and
            // bodyData becomes dtHeadData. The add-line handler, savecheck and reloadBody index
            // bodyData with HeaderCurRow, which is left unchanged here.
            strList2Filter = id;//子表id
            dtHeadData = bodyData;//车动父表数据
            // Only list 2 is reloaded. List 1 keeps what Load fetched and stays hidden.
            ListFormServices.SetTemplateAndData(enumListType, strList2Filter, ref dtList2Template, ref dtList2Data, false, 2, "");
            ShowVoucher();
            // SetCtrlEvent detaches before attaching, so repeated refreshes do not stack the
            // focus, reference and value-changed handlers.
            SetCtrlEvent();
            this.EBCtrlHead.Visible = false;
            EBCtrl.setEbGridPro(false, false);
        }
        
        /// <summary>
        /// Raised by reloadBody on the inspection path with the parent id, before list 2 is
        /// reloaded, so the host can react to the parent switch.
        /// </summary>
        public delegate void ReFreshBody(string id);
        public event ReFreshBody reFreshBody;

        /// <summary>
        /// Raised by CheckRowBatch with true only when every lower-grid row has a non-blank cbatch.
        /// </summary>
        public delegate void CheckBatch(bool b);
        public event CheckBatch checkBatch;

        /// <summary>
        /// 是检批次
        /// </summary>
        public void CheckRowBatch()
        {
            // Scans every row instead of stopping at the first blank one, but the outcome is the
            // same. For example, batches "A", " " and "B" give false, because values are trimmed
            // before comparison.
            bool b = true;

            for (int i = 0; i < EBCtrl.dtBodyData.Rows.Count; i++)
            {
                if (EBCtrl.dtBodyData.Rows[i]["cbatch"].ToString().Trim() == "")
                {
                    b = false;
                }
            }
            checkBatch.Invoke(b);
        }

        /// <summary>
        /// 已审核时必须打指定批号和货位
        /// </summary>
        void setFinapprove()
        {
            // Approved shipped orders stay editable: save, add and delete are on, the position
            // button is off, and the lower grid is put in List state.
            btn_Save.Enabled = true;
            btn_AddLine.Enabled = true;
            btn_DelLine.Enabled = true;
            btn_SpecifyPosition.Enabled = false;
            EBCtrl.SetVoucherState(EBVoucherState.List);
        }

        /// <summary>
        /// 设置控件事件
        /// </summary>
        private void SetCtrlEvent()
        {
            // Each handler is detached before it is attached, so calls from both Load and
            // reFreshShipByInspec leave one subscription of the focus, fill, reference and
            // value-changed handlers.
            EBCtrlHead.eventFocusedRowChanged -= EBCtrlHead_eventFocusedRowChanged;
            EBCtrlHead.eventFocusedRowChanged += EBCtrlHead_eventFocusedRowChanged;

            EBCtrl.eventFillEBRefCtrl -= EBCtrl_eventFillEBRefCtrl;
            EBCtrl.eventReferClicked -= EBCtrl_eventReferClicked;
            EBCtrl.eventReferDataSelected -= EBCtrl_eventReferDataSelected;
            EBCtrl.eventBodyValueChanged -= EBCtrl_eventBodyValueChanged;



            EBCtrl.eventFillEBRefCtrl += EBCtrl_eventFillEBRefCtrl;
            EBCtrl.eventReferClicked += EBCtrl_eventReferClicked;
            EBCtrl.eventReferDataSelected += EBCtrl_eventReferDataSelected;
            EBCtrl.eventBodyValueChanged += EBCtrl_eventBodyValueChanged;
            EBCtrl.eventFocusedCellChanged += EBCtrl_eventFocusedCellChanged;
        }
        /// <summary>
        /// 焦点
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        private void EBCtrl_eventFocusedCellChanged(int row, string fieldname)
        {
            // Reapplies batch and serial locks whenever the focused cell moves, which also covers
            // rows added since the last pass.
            CanModifyBodyField();
        }

        /// <summary>
        /// 表头改变事件
        /// </summary>
        /// <param name="curRow"></param>
        private void EBCtrlHead_eventFocusedRowChanged(int preRow, int curRow)
        {
            #region MyRegion

            // Outside the AddFrm and List states, the new row's sub-lines load directly without
            // saving. In AddFrm or List, pending lower-grid edits are saved first, and the reload
            // happens only if the save succeeded. If it fails, HeaderCurRow keeps the previous
            // row, so the shown sub-lines and later checks still belong to it.
            if (curRow >= 0 && EBCtrl.CurState != EBVoucherState.AddFrm && EBCtrl.CurState != EBVoucherState.List)
            {
                reloadBody(curRow);
            }
            else
            {
				bool bAfterSave = false;
                if (preRow >= 0)
                {
					// SaveItem returns true at once when the lower grid has no added, deleted or
					// modified rows, so plain navigation always reloads.
					bAfterSave = SaveItem();
				}
				if (curRow >= 0 & bAfterSave)
				{
					reloadBody(curRow);
				}
				// When the host supplied daily-report flags, the buttons are re-evaluated for the
				// order of the newly focused row. An id missing from the dictionary counts as "0".
				if (dicbDailyRpt != null)
                {
                    string id = EBCtrlHead.GetBodyDataTableValue(curRow, "parentid");
                    string s_bDailyRpt = !dicbDailyRpt.ContainsKey(id) ? "0" : dicbDailyRpt[id];
                    setBtnEnableByStatus(s_bDailyRpt);
                }
            }
            #endregion
        }

        /// <summary>
        /// 按状态设置按钮
        /// </summary>
        void setBtnEnableByStatus(string bDailyRpt)
        {
            // A flag of "1" disables all four buttons, even for admins. Otherwise admins get all
            // four, and other users need a non-empty authCodes list containing the refund handling
            // code. For example, bAdmin false with authCodes holding only an unrelated code
            // disables everything.
            if (bDailyRpt == "1")
            {
                btn_Save.Enabled = false;
                btn_AddLine.Enabled = false;
                btn_DelLine.Enabled = false;
                btn_SpecifyPosition.Enabled = false;
            }
            else
            {
                if (bAdmin)
                {
                    btn_Save.Enabled = true;
                    btn_AddLine.Enabled = true;
                    btn_DelLine.Enabled = true;
                    btn_SpecifyPosition.Enabled = true;
                }
                else
                {
                    if (authCodes == null || authCodes.Count <= 0)
                    {
                        btn_Save.Enabled = false;
                        btn_AddLine.Enabled = false;
                        btn_DelLine.Enabled = false;
                        btn_SpecifyPosition.Enabled = false;
                    }
                    else if (!authCodes.Contains("ECRefundDeal0220"))
                    {
                        btn_Save.Enabled = false;
                        btn_AddLine.Enabled = false;
                        btn_DelLine.Enabled = false;
                        btn_SpecifyPosition.Enabled = false;
                    }
                    else
                    {
                        btn_Save.Enabled = true;
                        btn_AddLine.Enabled = true;
                        btn_DelLine.Enabled = true;
                        btn_SpecifyPosition.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 按状态设置按钮及VoucherState
        /// </summary>
        void setInbound(string bInboud)
        {
            // An inbound value of "1" makes the row read-only: all buttons are off and the lower
            // grid is Disabled. Any other value enables save, add and delete without a permission
            // check, keeps the position button off and returns the grid to List state.
            if (bInboud == "1")
            {
                btn_Save.Enabled = false;
                btn_AddLine.Enabled = false;
                btn_DelLine.Enabled = false;
                btn_SpecifyPosition.Enabled = false;
                EBCtrl.SetVoucherState(EBVoucherState.Disabled);
            }
            else
            {
                btn_Save.Enabled = true;
                btn_AddLine.Enabled = true;
                btn_DelLine.Enabled = true;
                btn_SpecifyPosition.Enabled = false;
                EBCtrl.SetVoucherState(EBVoucherState.List);
            }
        }

        /// <summary>
        /// 重载Body
        /// </summary>
        /// <param name="curRow"></param>
        private void reloadBody(int curRow)
        {
			// Reloads list 2 for upper row curRow, rebinds EBCtrl, reapplies cell locks, and only
			// then stores curRow in HeaderCurRow. The key differs by path. Refund details pass the
			// row's id as is. The inspection path reads id from dtHeadData at the previous
			// HeaderCurRow. Other types wrap the row's autoid in parentheses, so autoid 57 becomes
			// "(57)".
			string s_bInbound=string.Empty;
            if (enumListType == EnumListType.退货明细)
            {
                string parentId = EBCtrlHead.GetBodyDataTableValue(curRow, "id");
                s_bInbound = EBCtrlHead.GetBodyDataTableValue(curRow, "isInbound");

                // For refunds, the new row's inbound flag then sets buttons and grid state,
                // replacing whatever permission-based enabling was in place.
                ListFormServices.SetTemplateAndData(enumListType, parentId,
                    ref dtList2Template, ref dtList2Data, true, 2, "");
                //设置入库标志
                setInbound(s_bInbound);

            }
            else
            {
                if (inspecFlag == "inspection")
                {
                    // dtHeadData 车动父表数据                    
                    string parentId = dtHeadData.Rows[HeaderCurRow]["id"].ToString();
                    // The host is notified before list 2 is reloaded. The filter is stored in
                    // parentheses so later reloads reuse it.
                    reFreshBody.Invoke(parentId);
                    strList2Filter = "(" + parentId + ")";

                    ListFormServices.SetTemplateAndData(enumListType, strList2Filter,
                        ref dtList2Template, ref dtList2Data, true, 2, "");
                }
                else
                {
                    string parentId = EBCtrlHead.GetBodyDataTableValue(curRow, "autoid");
                    strList2Filter = "(" + parentId + ")";

                    ListFormServices.SetTemplateAndData(enumListType, strList2Filter,
                       ref dtList2Template, ref dtList2Data, true, 2, "");
                }
            }
            // Only the data is rebound. The list-2 template set in ShowVoucher stays in place.
            EBCtrl.SetVoucherDataInfo(dtHeadData, dtList2Data, null, null);
            EBCtrl.ShowVoucher();
            CanModifyBodyField();
            // HeaderCurRow is updated last, so any earlier failure leaves it on the previous
            // parent.
            HeaderCurRow = curRow;
        }

        /// <summary>
        /// 刷新某行
        /// </summary>
        /// <param name="curRow"></param>
        void EBCtrlHead_RefreshRow(int curRow)
        {
            // Same reload as the plain path of reloadBody, keyed by autoid in parentheses. It
            // leaves HeaderCurRow and the cell locks unchanged.
            string parentId = EBCtrlHead.GetBodyDataTableValue(curRow, "autoid");
            strList2Filter = "(" + parentId + ")";

            ListFormServices.SetTemplateAndData(enumListType, strList2Filter,
                ref dtList2Template, ref dtList2Data, true, 2, "");
            EBCtrl.SetVoucherDataInfo(dtHeadData, dtList2Data, null, null);
            EBCtrl.ShowVoucher();
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        private void ShowVoucher()
        {
            // Both grids use the list-only layout. Each gets its template first, then its data,
            // and only then is drawn. The upper grid binds list 1 and the lower grid list 2, and
            // both share the empty summary and head templates and dtHeadData. Errors are shown,
            // then rethrown to the caller.
            try
            {
                if (inspecFlag == "inspection")
                {
                    // The inspection template is adjusted before binding so the hidden and resized
                    // columns take effect when the grid is drawn.
                    HandleList2Template(dtList2Template);//处理控件模板
                }
                EBCtrlHead.LayOutType = EBVoucherLayOutType.NoHeaderOnlyList;
                EBCtrlHead.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtList1Template, null, null);
                EBCtrlHead.SetVoucherDataInfo(dtHeadData, dtList1Data, null, null);

                EBCtrl.LayOutType = EBVoucherLayOutType.NoHeaderOnlyList;
                EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtList2Template, null, null);
                EBCtrl.SetVoucherDataInfo(dtHeadData, dtList2Data, null, null);
                this.EBCtrlHead.ShowVoucher();
                EBCtrl.ShowVoucher();


            }
            catch (Exception ex)
            {
                PubFuncVoucher.MsgBox(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Edits template rows in place by exact, case-sensitive fieldname. The warehouse and
        /// item-name columns get showit "False", iquantity gets width 100, and the batch and two
        /// date columns get width 236. All other rows are left unchanged.
        /// </summary>
        private void HandleList2Template(DataTable dtList2Template)
        {
            for (int i = 0; i < dtList2Template.Rows.Count; i++)
            {
                if (dtList2Template.Rows[i]["fieldname"].ToString() == "wareHouse" ||
                    dtList2Template.Rows[i]["fieldname"].ToString() == "cwhname" ||
                    dtList2Template.Rows[i]["fieldname"].ToString() == "citemname")
                {
                    dtList2Template.Rows[i]["showit"] = "False";
                }
                if (dtList2Template.Rows[i]["fieldname"].ToString() == "iquantity")
                {
                    dtList2Template.Rows[i]["width"] = 100;
                }
                if (dtList2Template.Rows[i]["fieldname"].ToString() == "cbatch" ||
                    dtList2Template.Rows[i]["fieldname"].ToString() == "dmdate" ||
                    dtList2Template.Rows[i]["fieldname"].ToString() == "dvdate")
                {
                    dtList2Template.Rows[i]["width"] = 236;
                }
            }
        }
        /// <summary>
        /// 退货明细增行
        /// </summary>
        private void RefundAddLine()
        {
            // Refund add-line needs a focused parent. The new lower row copies parentid, the
            // parent line's id as bodyid, the warehouse id, code and name, the product name, and
            // the item id into both citemid and itemid.
            if (HeaderCurRow < 0)
            {
                SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg("请在上面的列表选择行。", CommonCls.DevTips.MsgType.Info);
                return;
            }
            int newrow = EBCtrl.AddLine();
            string parentid = EBCtrlHead.GetBodyValue(HeaderCurRow, "parentid");
            string bodyid = EBCtrlHead.GetBodyValue(HeaderCurRow, "id");

            EBCtrl.SetBodyValue_NoTrigger(newrow, "parentid", parentid, ref errInfo);
            // bodyid links the new line to its parent. Both save checks count only rows with a
            // bodyid, and GetSnInfoRefund requires it to equal the focused parent's id.
            EBCtrl.SetBodyValue_NoTrigger(newrow, "bodyid", bodyid, ref errInfo);

            string iWarehouseId = EBCtrlHead.GetBodyValue(HeaderCurRow, "iWarehouseId");
            string Warehouse_code = EBCtrlHead.GetBodyValue(HeaderCurRow, "Warehouse_code");
            string Warehouse_name = EBCtrlHead.GetBodyValue(HeaderCurRow, "Warehouse_name");

            EBCtrl.SetBodyValue_NoTrigger(newrow, "iWarehouseId", iWarehouseId, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(newrow, "Warehouse_code", Warehouse_code, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(newrow, "Warehouse_name", Warehouse_name, ref errInfo);

            string product_name = EBCtrlHead.GetBodyValue(HeaderCurRow, "product_name");

            EBCtrl.SetBodyValue_NoTrigger(newrow, "product_name", product_name, ref errInfo);

            //SKUid 自定义参照新加字段2018-2-28
            string citemID = EBCtrlHead.GetBodyValue(HeaderCurRow, "citemID");

            // itemid is the value GetBatchNoStrRefund sends as the product SKU, so a new line can
            // use batch lookups right away.
            EBCtrl.SetBodyValue_NoTrigger(newrow, "citemid", citemID, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(newrow, "itemid", citemID, ref errInfo);
        }



        /// <summary>
        /// 增行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_AddLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Refund details have their own copy routine and skip the shared logic below.
            if (enumListType == EnumListType.退货明细)
            {
                RefundAddLine();
                return;
            }
            // HeaderCurRow is -1 when list 1 was empty, so the user is asked to pick a parent row
            // first.
            if (HeaderCurRow < 0)
            {
                PubFuncVoucher.MsgBox("请在上面的列表选择行。");
                return;
            }
            // AddLine returns the new row's index, and every following write targets it.
            int newrow = EBCtrl.AddLine();

            // Inspection copies from dtHeadData at HeaderCurRow, mapping its warehouse, SKU-name,
            // item and batch columns to the body's names and clearing bwhpos. Otherwise values
            // come from the focused upper row, mostly under the same column names.
            if (inspecFlag == "inspection")
            {
                string parentid = dtHeadData.Rows[HeaderCurRow]["parentid"].ToString();
                string bodyid = dtHeadData.Rows[HeaderCurRow]["id"].ToString();
                EBCtrl.SetBodyValue_NoTrigger(newrow, "parentid", parentid, ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "bodyid", bodyid, ref errInfo);


                EBCtrl.SetBodyValue_NoTrigger(newrow, "cwhcode", dtHeadData.Rows[HeaderCurRow]["cWhcode"].ToString(), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cwhname", dtHeadData.Rows[HeaderCurRow]["Whouse_Name"].ToString(), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "wareHouse", dtHeadData.Rows[HeaderCurRow]["Whouse_Code"].ToString(), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "citemname", dtHeadData.Rows[HeaderCurRow]["product_skuname"].ToString(), ref errInfo);

                //SKUid 自定义参照新加字段2018-2-28
                EBCtrl.SetBodyValue_NoTrigger(newrow, "citemid", dtHeadData.Rows[HeaderCurRow]["citemID"].ToString(), ref errInfo);

                // The body's binvbatch takes the parent's batch column, and the position flag is
                // left empty on this path.
                EBCtrl.SetBodyValue_NoTrigger(newrow, "binvbatch", dtHeadData.Rows[HeaderCurRow]["batch"].ToString(), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "bwhpos", "", ref errInfo);
            }
            else
            {
                // On this path bodyid is the upper row's autoid, the same key that loads list 2
                // for that row.
                string parentid = EBCtrlHead.GetBodyValue(HeaderCurRow, "parentid");
                string bodyid = EBCtrlHead.GetBodyValue(HeaderCurRow, "autoid");

                EBCtrl.SetBodyValue_NoTrigger(newrow, "parentid", parentid, ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "bodyid", bodyid, ref errInfo);


                EBCtrl.SetBodyValue_NoTrigger(newrow, "cinvcode", EBCtrlHead.GetBodyValue(HeaderCurRow, "cinvcode"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cinvname", EBCtrlHead.GetBodyValue(HeaderCurRow, "cinvname"), ref errInfo);

                EBCtrl.SetBodyValue_NoTrigger(newrow, "cwhcode", EBCtrlHead.GetBodyValue(HeaderCurRow, "cwhcode"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cwhname", EBCtrlHead.GetBodyValue(HeaderCurRow, "cwhname"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "wareHouse", EBCtrlHead.GetBodyValue(HeaderCurRow, "wareHouse"), ref errInfo);

                EBCtrl.SetBodyValue_NoTrigger(newrow, "cinvstd", EBCtrlHead.GetBodyValue(HeaderCurRow, "cinvstd"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cinvname", EBCtrlHead.GetBodyValue(HeaderCurRow, "cinvname"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "citemname", EBCtrlHead.GetBodyValue(HeaderCurRow, "productName"), ref errInfo);
                // citemid takes the upper row's citemcode, and GetBatchNoStr sends citemid as the
                // product SKU id when looking up batches.
                EBCtrl.SetBodyValue_NoTrigger(newrow, "citemid", EBCtrlHead.GetBodyValue(HeaderCurRow, "citemcode"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cebunitid", EBCtrlHead.GetBodyValue(HeaderCurRow, "cebunitid"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cebunitname", EBCtrlHead.GetBodyValue(HeaderCurRow, "cebunitname"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "iebchangerate", EBCtrlHead.GetBodyValue(HeaderCurRow, "iebchangerate"), ref errInfo);

                // The ten free attribute columns are copied one by one. Batch and position
                // reference filters in EBCtrl_eventFillEBRefCtrl also read them from the upper
                // row.
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree1", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree1"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree2", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree2"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree3", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree3"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree4", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree4"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree5", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree5"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree6", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree6"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree7", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree7"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree8", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree8"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree9", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree9"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "cfree10", EBCtrlHead.GetBodyValue(HeaderCurRow, "cfree10"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "binvbatch", EBCtrlHead.GetBodyValue(HeaderCurRow, "binvbatch"), ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(newrow, "bwhpos", EBCtrlHead.GetBodyValue(HeaderCurRow, "bwhpos"), ref errInfo);
            }


        }

        /// <summary>
        /// 删行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_DelLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // ProcessBeforeDelLine can veto the delete. It currently returns true, and
            // ProcessAfterDelLine has no body, so the delete goes straight to EBCtrl.DelLine.
            if (!ProcessBeforeDelLine()) return;

            EBCtrl.DelLine();

            ProcessAfterDelLine();
        }
        /// <summary>
        /// 按列表类型设置按钮
        /// </summary>
        void SetButtonEnable()
        {
            // Shipped details: AllDoc and ShippedDoc cards are read-only for everyone. On other
            // cards admins get every button. Other users are blocked when they have no auth codes,
            // when a FinDoc card lacks the finance code, or when an UnShipDoc card lacks the
            // unshipped code. Any other card type with a non-empty code list is enabled.
            if (enumListType == EnumListType.发货明细)
            {
                if (enumcardType == "AllDoc" || enumcardType == "ShippedDoc")
                {
                    btn_Save.Enabled = false;
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                    btn_SpecifyPosition.Enabled = false;
                }
                else
                {
                    if (bAdmin)
                    {
                        btn_Save.Enabled = true;
                        btn_AddLine.Enabled = true;
                        btn_DelLine.Enabled = true;
                        btn_SpecifyPosition.Enabled = true;
                    }
                    else
                    {
                        // For example, enumcardType "FinDoc" with authCodes holding only the
                        // unshipped-card code disables all four buttons, while the same list with
                        // "UnShipDoc" enables them.
                        if ((authCodes == null || authCodes.Count <= 0)
                            || (enumcardType == "FinDoc" && !authCodes.Contains("ECORDER0230"))
                            || (enumcardType == "UnShipDoc" && !authCodes.Contains("ECORDER0720")))
                        {
                            btn_Save.Enabled = false;
                            btn_AddLine.Enabled = false;
                            btn_DelLine.Enabled = false;
                            btn_SpecifyPosition.Enabled = false;
                        }
                        else
                        {
                            btn_Save.Enabled = true;
                            btn_AddLine.Enabled = true;
                            btn_DelLine.Enabled = true;
                            btn_SpecifyPosition.Enabled = true;
                        }
                    }
                }
            }
            else if (enumListType == EnumListType.退货明细)
            {
                // Refund details follow the same admin and auth-code rule as setBtnEnableByStatus.
                // Other list types keep the designer's enabled defaults.
                if (bAdmin)
                {
                    btn_Save.Enabled = true;
                    btn_AddLine.Enabled = true;
                    btn_DelLine.Enabled = true;
                    btn_SpecifyPosition.Enabled = true;
                }
                else
                {
                    if (authCodes == null || authCodes.Count <= 0)
                    {
                        btn_Save.Enabled = false;
                        btn_AddLine.Enabled = false;
                        btn_DelLine.Enabled = false;
                        btn_SpecifyPosition.Enabled = false;
                    }
                    else if (!authCodes.Contains("ECRefundDeal0220"))
                    {
                        btn_Save.Enabled = false;
                        btn_AddLine.Enabled = false;
                        btn_DelLine.Enabled = false;
                        btn_SpecifyPosition.Enabled = false;
                    }
                    else
                    {
                        btn_Save.Enabled = true;
                        btn_AddLine.Enabled = true;
                        btn_DelLine.Enabled = true;
                        btn_SpecifyPosition.Enabled = true;
                    }
                }
            }
        }

        private void LogInfo(string str)
        {
            Logger.LogInfo(str);
        }

        private void LogErr(string str)
        {
            Logger.LogErr(str);
        }

        /// <summary>
        /// 清除相应参照表体字段
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private bool SetRefNullValue(int row, string fieldName)
        {
            // Called when a cell is cleared. Warehouse and position code and name are cleared as
            // pairs, while batch, serial, refund batch and the free fields are cleared alone.
            // Returning true tells the value-changed handler the field was handled, and false
            // leaves everything unchanged.
            if (fieldName == "cwhcode" || fieldName == "cwhname")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, "cwhcode", "", ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(row, "cwhname", "", ref errInfo);
                return true;
            }
            else if (fieldName == "cposcode" || fieldName == "cposname")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, "cposcode", "", ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(row, "cposname", "", ref errInfo);
                return true;
            }
            else if (fieldName == "cbatch" || fieldName == "cinvsn")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, fieldName, "", ref errInfo);
                return true;
            }
            else if (fieldName == "sBatchNo")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, fieldName, "", ref errInfo);
                return true;
            }
            else if (fieldName == "cfree1" || fieldName == "cfree2" ||
                fieldName == "cfree3" || fieldName == "cfree4" ||
                fieldName == "cfree5" || fieldName == "cfree6" ||
                fieldName == "cfree7" || fieldName == "cfree8" ||
                fieldName == "cfree9" || fieldName == "cfree10")
            {
                EBCtrl.SetBodyValue_NoTrigger(row, fieldName, "", ref errInfo);
                return true;
            }
            return false;
        }

        private ShipDetailRoot GetShipDetailRoot()
        {
            // Posts the focused upper row's id to the refund service action that returns shipped
            // detail by line, then deserializes the data into ShipDetailRoot.
            ShipDetailRoot shipDetailRoot = new ShipDetailRoot();
            var d = new Dictionary<string, string>();
            string id = EBCtrlHead.GetBodyValue(HeaderCurRow, "id");
            var shipDetailJson = PubFuncYH.PostRefundHandle(id, "refundQueryShipDeatilByBoydId", d);//根据行id查发货明细数据
            ResultMsg resultMsg = new ResultMsg();

            // A reply counts as successful when its text contains "200" anywhere. If the data is
            // empty, the service message is shown and an empty root is returned.
            if (shipDetailJson.Contains("200"))
            {
                resultMsg = JsonConvert.DeserializeObject<ResultMsg>(shipDetailJson);
                if (string.IsNullOrEmpty(resultMsg.data))
                {
                    DevTips.ShowMsg(resultMsg.message, DevTips.MsgType.Warning);
                    return shipDetailRoot;
                }
            }

            // The data array is wrapped in an object so it lands in the shipDetailRoot property.
            // For example, data [{...}] becomes {"shipDetailRoot":[{...}]}.
            shipDetailJson = "{\"shipDetailRoot\":" + resultMsg.data + "}";

            shipDetailRoot = JsonConvert.DeserializeObject<ShipDetailRoot>(shipDetailJson);

            return shipDetailRoot;
        }

        private void ClearRefFields(int row)
        {
            // Clears the lower-grid cells that a batch lookup fills: cbatch, dmdate and dvdate for
            // shipped details, and sBatchNo, dProduceDate and dInvalidDate for refunds. Other list
            // types clear nothing.
            Dictionary<string, string> dicRefFields = new Dictionary<string, string>();
            if (enumListType == EnumListType.发货明细)
            {
                dicRefFields = GetRefBatchReturnFields();
            }
            else if (enumListType == EnumListType.退货明细)
            {
                dicRefFields = GetRefBatchReturnFieldsRefund();
            }
            foreach (string sKey in dicRefFields.Keys)
            {
                EBCtrl.SetBodyValue_NoTrigger(row, sKey, "", ref errInfo);
            }
        }

        void EBCtrl_eventBodyValueChanged(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret)
        {
            // Every edit of any lower-grid cell first blanks the row's num column.
            EBCtrl.SetBodyValue_NoTrigger(row, "num", "", ref errInfo);

            // A typed batch value is verified with the batch-by-SKU service. A blank value clears
            // all batch-derived fields instead.
            if (fieldName == "cbatch" || fieldName == "sBatchNo")
            {
                if (string.IsNullOrEmpty(fieldValue))
                {
                    //清除批号参照相应字段
                    ClearRefFields(row);
                    return;
                }

                //子表批号编辑事件
                //不指定就弹框指定
                BatchNo batchNo = null;
                if (enumListType == EnumListType.发货明细)
                {
                    // A non-empty value means a single batch is checked rather than listing all
                    // batches in stock.
                    batchNo = GetBatchNoStr(row, fieldValue);

                }
                else if (enumListType == EnumListType.退货明细)
                {
                    batchNo = GetBatchNoStrRefund(row, fieldValue);
                }

                // The lookup helpers already showed a warning before returning null. Setting ret
                // to 0 reports the failure back to the grid through the ref parameter.
                if (batchNo == null)
                {
                    ret = 0;
                    return;
                }

                if (batchNo != null && batchNo.data != null && batchNo.data.Count > 0)
                {
                    DataTable dt = new DataTable();
                    // ListToTable turns the returned records into a table. The fill helpers read
                    // only row 0, so with several matches the first one wins.
                    dt = ListMapTable.ListToTable(batchNo.data);
                    if (enumListType == EnumListType.发货明细)
                    {
                        Frmref_eventReturnRefData(row, dt);
                    }
                    else if (enumListType == EnumListType.退货明细)
                    {
                        Frmref_eventReturnRefDataRefund(row, dt);
                    }
                }
            }
            // Other cleared cells go to SetRefNullValue so paired code and name cells are cleared
            // together.
            if (fieldValue == "")
            {
                if (SetRefNullValue(row, fieldName))
                    return;
            }
        }

        // 单据处理参照事件
		void EBCtrl_eventReferClicked(string refid, bool bHeader, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess)
		{
			// Routes by reference id first, then by field. The serial-number reference opens
			// FrmPopDevRef. Batch fields open frmBatchNoRef with batches in current stock
			// (shipped) or batches shipped for the return line (refund). sn opens a serial picker
			// for refunds only. Any other reference needing outside handling shows a message and
			// sets bCtrlInnerProcess to false.
			LogInfo("单据处理参照  fieldName = " + fieldname + " fieldValue = " + fieldvalue);

            //序号参照过滤逻辑 针对发货明细2018-0301
            if ("ustock.sn_snref"==refid)
            {
                
                // RefData is a static, shared holder for the row's warehouse, item and batch.
                // Frm_eventFrmReferOKClicked resets its three values once a selection has been
                // applied.
                RefData.warehouse= EBCtrl.GetBodyDataTableValue(row, "cwhcode");
                RefData.citemId = EBCtrl.GetBodyDataTableValue(row, "citemid");
                RefData.sBachNo = EBCtrl.GetBodyDataTableValue(row, "cbatch");

                FrmPopDevRef frm = new FrmPopDevRef();
                frm.InitPara(refid, bHeader, row, fieldname, fieldvalue, "", PubFuncYH.SessionId, null, "");
                frm.eventFrmReferOKClicked += Frm_eventFrmReferOKClicked;
                // Opened modally with this form as owner. The chosen record reaches
                // Frm_eventFrmReferOKClicked.
                frm.ShowDialog(this);
            }
            else if (fieldname == "cbatch" || fieldname == "sBatchNo")
            {
                if (enumListType == EnumListType.发货明细)
                {
                    //cbatch批号参照没有输入内容
                    BatchNo batchNo = GetBatchNoStr(row, null);
                    if (batchNo == null)
                    {
                        return;
                    }
                    if (batchNo != null && batchNo.data != null && batchNo.data.Count > 0)
                    {
                        frmBatchNoRef batchRef = new frmBatchNoRef();
                        // The picker returns the chosen record through the same fill routine used
                        // after a typed batch is verified.
                        batchRef.eventReturnRefData += Frmref_eventReturnRefData;
                        batchRef.batchNoData = batchNo.data;
                        batchRef.row = row;
                        batchRef.ShowDialog();
                    }
                }
                else if (enumListType == EnumListType.退货明细)
                {
                    //cbatch批号参照没有输入内容
                    BatchNo batchNo = GetBatchNoStrRefund(row, null);
                    if (batchNo == null)
                    {
                        return;
                    }
                    if (batchNo != null && batchNo.data != null && batchNo.data.Count > 0)
                    {
                        frmBatchNoRef batchRef = new frmBatchNoRef();
                        // For refunds, the picker's choice fills sBatchNo and the two refund date
                        // columns.
                        batchRef.eventReturnRefData += Frmref_eventReturnRefDataRefund;
                        batchRef.batchNoData = batchNo.data;
                        batchRef.row = row;
                        batchRef.ShowDialog();
                    }
                }
            }
            else if (fieldname == "sn")
            {
                //序号参照
                if (enumListType == EnumListType.退货明细)
                {
                    SNData snData = GetSnInfoRefund(row, null);
                    if (snData == null)
                    {
                        return;
                    }
                    if (snData != null && snData.data != null && snData.data.Count > 0)
                    {
                        // The same picker class in serial mode. Its choice goes to
                        // Frmref_eventReturnRefSNData.
                        frmBatchNoRef snRef = new frmBatchNoRef(CommonCls.RefType.RefSN);
                        snRef.eventReturnRefData += Frmref_eventReturnRefSNData;
                        snRef.sndata = snData.data;
                        snRef.row = row;
                        snRef.ShowDialog();
                    }
                    
                }
            }
            else
            {
                if (PubFuncVoucher.isNeedOutRef(refid))
                {
                    PubFuncVoucher.MsgBox("需要在单据中处理参照事件。fieldname=" + refid + "fieldname=" + refid);
                    bCtrlInnerProcess = false;
                }
            }
		}

        /// <summary>
        /// 特殊参照返回
        /// 先实现oms参照
        /// 再实现特殊参照
        /// 目前特殊参照为 存货档案参照 和 成品SKU参照
        /// </summary>
        /// <param name="refId"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="dtReturn"></param>
        private void Frm_eventFrmReferOKClicked(string refId, bool bHeader, int row, string fieldname, DataTable dtReturn)
        {
            try
            {
                // The edited field's enumtypestring in the list-2 template is a JSON object
                // mapping body columns to returned columns. For example, {"dmdate":"producedate"}
                // copies producedate into dmdate. Each mapped column present on both sides is
                // taken from the first returned row. Exceptions are only written to the log.
                if (dtReturn == null || dtReturn.Rows.Count == 0)
                    return;

                string json = GetBodyTemplateValue(fieldname, "enumtypestring");
                Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                foreach (string item in dict.Keys)
                {
                    if (EBCtrl.IsBodyTableColumnsContained(item)
                        && dtReturn.Columns.Contains(dict[item]))
                    {
                        if (dtReturn.Rows[0][dict[item]] != null && dtReturn.Rows[0][dict[item]] != DBNull.Value
                         && (item == "dmdate" || item == "dvdate"))
                        {
                            // Non-null dmdate and dvdate values are reformatted to yyyy-MM-dd
                            // before they are stored.
                            EBCtrl.SetBodyValue_NoTrigger(row, item, PubFuncVoucher.FormatDateTime(dtReturn.Rows[0][dict[item]].ToString(), "yyyy-MM-dd"), ref errInfo);
                        }
                        else
                        {
                            EBCtrl.SetBodyValue_NoTrigger(row, item, dtReturn.Rows[0][dict[item]], ref errInfo);
                        }
                    }
                    // The current cell is refreshed inside the loop, once per mapped key, when
                    // exactly one row came back.
                    if (dtReturn.Rows.Count == 1)
                        EBCtrl.DisplayCurCellValueFromDataSource();
                    RefData.warehouse = null;
                    RefData.citemId = null;
                    RefData.sBachNo = null;
                }
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write(ex.StackTrace);
            }
        }

        /// <summary>
        ///  模板表体配置数据
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private string GetBodyTemplateValue(string fieldName, string returnField)
        {
            // Case-insensitive match on fieldname in the list-2 template. It returns the first
            // matching row's returnField value as text, or "" when no row matches.
            string returnString = "";
            foreach (DataRow dr in dtList2Template.Rows)
            {
                if (fieldName.ToLower() == dr["fieldname"].ToString().ToLower())
                {
                    returnString = dr[returnField].ToString();
                    break;

                }
            }
            return returnString;

        }

        /// <summary>
        /// 退货明细查询序号参照返回字段
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetRefSNReturnFieldsRefund()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            //序号与序号本身对应
            fields.Add("sn", "sn");
            return fields;
        }

        /// <summary>
        /// Copies the chosen serial from the picker's first row into sn, only when both the body
        /// and the result have the column.
        /// </summary>
        private void Frmref_eventReturnRefSNData(int row, DataTable dt)
        {
            Dictionary<string, string> dict;
           
                dict = GetRefSNReturnFieldsRefund();
            

            //这里不能用输出参数datasource只能用row
            foreach (string sKey in dict.Keys)
            {
                if (EBCtrl.IsBodyTableColumnsContained(sKey)
                    && dt.Columns.Contains(dict[sKey]))
                    EBCtrl.SetBodyValue_NoTrigger(row, sKey, dt.Rows[0][dict[sKey]], ref errInfo);
                if (dt.Rows.Count == 1)
                    EBCtrl.DisplayCurCellValueFromDataSource();
            }
        }

        /// <summary>
        /// 获取批号数据
        /// </summary>
        /// <param name="batchNo"></param>
        /// <returns></returns>
        private BatchNo GetBatchNoStr(int row, string batchNo)
        {
            // Reads warehouse (cwhcode) and SKU (citemid) from the lower row. The text "false"
            // from either read means the values could not be read, and the lookup is abandoned
            // with a warning.
            string batchinfo = string.Empty;
            string warehouseId = EBCtrl.GetBodyDataTableValue(row, "cwhcode");
            string productSkuId = EBCtrl.GetBodyDataTableValue(row, "citemid");//单据取的cbarcode
            if (warehouseId != "false" && productSkuId != "false")
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("wareHouseId", warehouseId);
                dic.Add("productSkuId", productSkuId);

                if (string.IsNullOrEmpty(batchNo))
                {
                    // Without a batch, the current-stock service lists every batch for the
                    // warehouse and SKU. With a batch, the by-batch service checks that single
                    // batch.
                    batchinfo = PubFuncYH.GetBatchInfoByCurStock(dic);
                }
                else
                {
                    dic.Add("batch", batchNo);
                    batchinfo = PubFuncYH.GetBatchInfoByBatchSKU(dic);
                }

                // Success needs "200" somewhere in the reply and at least one record. An empty
                // result is reported as a wrong batch or an item that is not batch-managed.
                if (batchinfo.Contains("200"))
                {
                    BatchNo result = new BatchNo();
                    result = JsonConvert.DeserializeObject<BatchNo>(batchinfo);
                    if (result != null && result.data != null && result.data.Count > 0)
                    {
                        return result;
                    }
                    else
                    {
                        DevTips.ShowMsg("输入批号有误，或商品非批次管理", DevTips.MsgType.Warning);
                        return null;
                    }
                }
                else
                {
                    DevTips.ShowMsg("批号参照出错", DevTips.MsgType.Warning);
                    return null;
                }
            }
            else
            {
                DevTips.ShowMsg("取批号数据出错，稍等重试", DevTips.MsgType.Warning);
                return null;
            }
        }

        /// <summary>
        /// 返回字段字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetRefBatchReturnFields()
        {
            // Maps body column to result column for shipped details. The same map drives filling
            // after a lookup and clearing on blank input.
            Dictionary<string, string> fields = new Dictionary<string, string>();
            //批号：batchno
            //有效期：producedate
            //无效期：invaliddate
            fields.Add("cbatch", "batchno");
            fields.Add("dmdate", "producedate");
            fields.Add("dvdate", "invaliddate");
            return fields;
        }

        /// <summary>
        /// 刷新表单
        /// </summary>
        /// <param name="dt"></param>
        private void Frmref_eventReturnRefData(int row, DataTable dt)
        {
            // Called with the picker's selection or the lookup table. Only row 0 is read, and only
            // columns present in both the body and dt are set. For example, a dt with batchno "B1"
            // and no invaliddate column sets cbatch to "B1" and leaves dvdate as it was.
            Dictionary<string, string> dict;
            dict = GetRefBatchReturnFields();

            //这里不能用输出参数datasource只能用row
            foreach (string sKey in dict.Keys)
            {
                if (EBCtrl.IsBodyTableColumnsContained(sKey)
                    && dt.Columns.Contains(dict[sKey]))
                    EBCtrl.SetBodyValue_NoTrigger(row, sKey, dt.Rows[0][dict[sKey]], ref errInfo);
                if (dt.Rows.Count == 1)
                    EBCtrl.DisplayCurCellValueFromDataSource();
            }
        }

        // 退货明细获取批号数据流程
        private BatchNo GetBatchNoStrRefund(int row, string batchNo)
        {
            // Refund variant keyed by SKU (itemid). Without a batch it lists the batches shipped
            // for the return line, passing the row's bodyid as tradeId. With a batch it checks
            // that batch for the SKU.
            string batchinfo = string.Empty;
          
            string bodyid = EBCtrl.GetBodyDataTableValue(row, "bodyid");//退货单子table的ID
            string itemid = EBCtrl.GetBodyDataTableValue(row, "itemid");//单据取的cbarcode
            if (itemid != "false")
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("productSkuId", itemid);
                if (string.IsNullOrEmpty(batchNo))
                {
                    dic.Add("tradeId", bodyid); 
                    // The shipped-detail service limits choices to batches that actually went out
                    // on the original order line.
                    batchinfo = PubFuncYH.GetBatchInfoByShipDetail(dic);
                }
                else
                {
                    dic.Add("batch", batchNo); 
                    batchinfo = PubFuncYH.GetBatchInfoByBatchSKU(dic);
                }
                
                if (batchinfo.Contains("200"))
                {
                    BatchNo result = new BatchNo();
                    result = JsonConvert.DeserializeObject<BatchNo>(batchinfo);
                    if (result != null && result.data != null && result.data.Count > 0)
                    {
                        return result;
                    }
                    else
                    {
                        DevTips.ShowMsg("输入批号有误，或参照对应订单批号未查询到批号", DevTips.MsgType.Warning);
                        return null;
                    }
                }
                else
                {
                    DevTips.ShowMsg("批号参照出错", DevTips.MsgType.Warning);
                    return null;
                }
            }
            else
            {
                DevTips.ShowMsg("取批号数据出错，稍等重试", DevTips.MsgType.Warning);
                return null;
            }
        }

        /// <summary>
        /// 退货明细返回字段字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetRefBatchReturnFieldsRefund()
        {
            // Refund body columns use different names than shipped details: sBatchNo, dProduceDate
            // and dInvalidDate.
            Dictionary<string, string> fields = new Dictionary<string, string>();
            //批号：batchno
            //有效期：producedate
            //无效期：invaliddate
            fields.Add("sBatchNo", "batchno");
            fields.Add("dProduceDate", "producedate");
            fields.Add("dInvalidDate", "invaliddate");
            return fields;
        }

        /// <summary>
        /// 退货明细刷新表单
        /// </summary>
        /// <param name="dt"></param>
        private void Frmref_eventReturnRefDataRefund(int row, DataTable dt)
        {
            // Same copy rule as the shipped variant: row 0 only, and only columns present on both
            // sides.
            Dictionary<string, string> dict;
            dict = GetRefBatchReturnFieldsRefund();

            //这里不能用输出参数datasource只能用row
            foreach (string sKey in dict.Keys)
            {
                if (EBCtrl.IsBodyTableColumnsContained(sKey)
                    && dt.Columns.Contains(dict[sKey]))
                    EBCtrl.SetBodyValue_NoTrigger(row, sKey, dt.Rows[0][dict[sKey]], ref errInfo);
                if (dt.Rows.Count == 1)
                    EBCtrl.DisplayCurCellValueFromDataSource();
            }
        }


        /// <summary>
        /// 退货明细获取收获通知行查询数据
        /// </summary>
        /// <param name="batchNo"></param>
        /// <returns></returns>
        private SNData GetSnInfoRefund(int row, string batchNo)
        {
            // Uses the focused upper row's cTradeLineId for the service call and its id to check
            // ownership. The lower row's bodyid must equal that id, or the user is told to
            // reselect and null is returned.
            string batchinfo = string.Empty;
            //退货明细自表单ID
            string InspectSonId = EBCtrlHead.GetBodyDataTableValue(EBCtrlHead.GetFocusedRow(), "cTradeLineId");
            //退货明细自表单ID对应父表ID
            string cidref_orderid = EBCtrlHead.GetBodyDataTableValue(EBCtrlHead.GetFocusedRow(), "id");
            //退货明细自表单ID
            string instatctnum = EBCtrl.GetBodyDataTableValue(row, "bodyid");
            if (instatctnum != cidref_orderid)
            {
                DevTips.ShowMsg("请重新选择数据操作！", DevTips.MsgType.Warning);
                return null;
            }
            else
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // With an empty or "false" line id no call is made, batchinfo stays empty, and the
                // success test below fails into the reference-error warning.
                if (!string.IsNullOrEmpty(InspectSonId) && InspectSonId != "false")
                {
                    dic.Add("tradeLineId", InspectSonId);
                    batchinfo = PubFuncYH.GetSnInfoByTradeLineId(dic);
                }

                if (batchinfo.Contains("200"))
                {
                    SNData result = new SNData();
                    result = JsonConvert.DeserializeObject<SNData>(batchinfo);
                    if (result != null && result.data != null && result.data.Count > 0)
                    {
                        return result;
                    }
                    else
                    {

                        DevTips.ShowMsg("参照对应订单序号，未查询到数据", DevTips.MsgType.Warning);
                        return null;
                    }
                }
                else
                {
                    DevTips.ShowMsg("参照序号出错", DevTips.MsgType.Warning);
                    return null;
                }
            }
        }

        /// <summary>
        /// 转义条件值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so a value can sit inside '...' in the condition text. For
            // example, O'Neil becomes O''Neil. A null value is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 参照取值
        /// </summary>
        /// <param name="refControl"></param>
        /// <param name="bHeader"></param>
		/// <param name="row"></param>
		/// <param name="fieldname"></param>
		/// <param name="fieldvalue"></param>
		void EBCtrl_eventFillEBRefCtrl(EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
		{
			// Prepares a reference control before it queries: web-service source, the shared URL
			// and helper, and a condition set to "1=1" when empty so each later clause can start
			// with " and". Only shipped details add filters.
			try
			{
				LogInfo("填充参照控件  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
				refControl.OriUrl = ListCommon.oriUrl;
				refControl.SourceFrom = DataSourceFrom.From_WebService;
				refControl.m_Helper = PubFuncYH.helper;

				if (refControl.Condition == null || refControl.Condition.Trim() == "")
					refControl.Condition = "1=1";

				if (enumListType == EnumListType.发货明细)
				{
					#region 明细发货单
					// The batch reference on cbatch filters by the upper row's warehouse and
					// inventory code and by each non-empty free field. For example, with an empty
					// starting condition, cwhcode "01" and cinvcode "A'1" give "1=1 and cwhcode =
					// '01' and cinvcode = 'A''1'".
					if (refControl.RefId == "ref_batch" && fieldname == "cbatch")
					{
						string cinvcode = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cinvcode");
						string cwhcode = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cwhcode");
						if (cwhcode != "")
							refControl.Condition = refControl.Condition + " and cwhcode = '" + EscapeSqlValue(cwhcode) + "'";
						if (cinvcode != "")
							refControl.Condition = refControl.Condition + " and cinvcode = '" + EscapeSqlValue(cinvcode) + "'";

						string str = "";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree1");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree1 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree2");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree2 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree3");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree3 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree4");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree4 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree5");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree5 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree6");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree6 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree7");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree7 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree8");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree8 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree9");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree9 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree10");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree10 = '" + EscapeSqlValue(str) + "'";

                        //结存数量控制放开20180423
						if (!PubFuncList.GetAccInformation_bPassOrderAuditCheckAvaQty())
						{
							// A positive balance-quantity clause is appended unless
							// PubFuncList.GetAccInformation_bPassOrderAuditCheckAvaQty returns
							// true.
							refControl.Condition = refControl.Condition + " and  结存数量>0 ";
						}
					}
					else if (refControl.RefId == "ref_pos" && fieldname == "cposname")
					{
						// The position reference also filters on the lower row's own cbatch, so
						// picking a batch first narrows the positions offered.
						string cwhcode = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cwhcode");
						if (cwhcode != "")
							refControl.Condition = refControl.Condition + " and cwhcode = '" + EscapeSqlValue(cwhcode) + "'";

						string cinvcode = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cinvcode");
						if (cinvcode != "")
							refControl.Condition = refControl.Condition + " and cinvcode = '" + EscapeSqlValue(cinvcode) + "'";

						string cbatch = EBCtrl.GetBodyDataTableValue(row, "cbatch");
						if (cbatch != "")
							refControl.Condition = refControl.Condition + " and cbatch = '" + EscapeSqlValue(cbatch) + "'";

						string str = "";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree1");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree1 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree2");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree2 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree3");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree3 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree4");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree4 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree5");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree5 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree6");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree6 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree7");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree7 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree8");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree8 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree9");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree9 = '" + EscapeSqlValue(str) + "'";
						str = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cfree10");
						if (str != "")
							refControl.Condition = refControl.Condition + " and cfree10 = '" + EscapeSqlValue(str) + "'";


                        if (!PubFuncList.GetAccInformation_bPassOrderAuditCheckAvaQty())
                        {
                            // The same balance-quantity clause and account setting apply to
                            // positions as to batches.
                            refControl.Condition = refControl.Condition + " and  结存数量>0 ";
                        }

                        
					}
					else if (refControl.RefId == "ref_sn" && fieldname == "cinvsn")
					{
						// The serial reference takes warehouse and inventory from the upper row
						// and batch and position from the lower row. The position code is matched
						// against a cposition column.
						string cinvcode = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cinvcode");
						string cwhcode = EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "cwhcode");
						string cposcode = EBCtrl.GetBodyDataTableValue(row, "cposcode");
						string cbatch = EBCtrl.GetBodyDataTableValue(row, "cbatch");
						if (cwhcode != "")
							refControl.Condition = refControl.Condition + " and cwhcode = '" + EscapeSqlValue(cwhcode) + "'";
						if (cinvcode != "")
							refControl.Condition = refControl.Condition + " and cinvcode = '" + EscapeSqlValue(cinvcode) + "'";
						if (cbatch != "")
							refControl.Condition = refControl.Condition + " and cbatch = '" + EscapeSqlValue(cbatch) + "'";
						if (cposcode != "")
							refControl.Condition = refControl.Condition + " and cposition = '" + EscapeSqlValue(cposcode) + "'";
					}
					#endregion  明细发货单
				}
			}
			catch (Exception ex)
			{
				// Logged with the stack trace and rethrown to the grid that raised the event.
				LogErr("ERR:e.Message = " + ex.Message + " e.StackTrace = " + ex.StackTrace);
				throw ex;
			}
		}

		/// <summary>
		/// 处理参照返回结果
		/// </summary>
		/// <param name="refControl"></param>
		/// <param name="bHeader"></param>
		/// <param name="row"></param>
		/// <param name="fieldname"></param>
		/// <param name="fieldvalue"></param>
		void EBCtrl_eventReferDataSelected(EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
		{
			try
			{
				LogInfo("参照返回  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
				// errInfo is reset so only errors from this fill are shown at the end.
				errInfo = "";

				DataTable dtResult = refControl.ResultData;
				// An empty selection changes nothing.
				if (dtResult == null || dtResult.Rows.Count < 1)
					return;

				string originalRefId = refControl.RefId.ToLower();
				// For simple-fill references, every returned column with a same-named list-2
				// column is copied from row 0. Header fills and missing columns are logged,
				// together with the list-2 data as XML.
				if (PubFuncList.IsSimpleFillAllReturnField(enumListType.ToString(), bHeader, fieldname, originalRefId))
				{
					foreach (DataColumn dc in dtResult.Columns)
					{
						string curReturnField = "";
						curReturnField = dc.ColumnName;
						if (!bHeader && dtList2Data.Columns.Contains(curReturnField))
						{
							EBCtrl.SetBodyValue_NoTrigger(row, curReturnField, PubFuncVoucher.ConvertToString(dtResult.Rows[0][curReturnField]), ref errInfo);
						}
						else
						{
							LogErr("参照信息填充失败，提供的数据表不包括参照返回的" + curReturnField + "字段。bHeader =" + bHeader + " refid =" + originalRefId + " fieldname =" + fieldname + "  FilledColName = " + curReturnField);
							LogInfo("模板表体数据 = " + PubFuncVoucher.GetDataTableXML(dtList2Data));
						}
					}
				}
				else
				{
					// Other references use an explicit body-to-result map from GetRefReturnFields
					// for list 2. Only columns present on both sides are set.
					Dictionary<string, string> dict = GetRefReturnFields(enumListType, originalRefId, fieldname, 2);
					foreach (string sKey in dict.Keys)
					{
						if (EBCtrl.IsBodyTableColumnsContained(sKey)
							&& dtResult.Columns.Contains(dict[sKey]))
							EBCtrl.SetBodyValue_NoTrigger(row, sKey, dtResult.Rows[0][dict[sKey]], ref errInfo);
					}
				}

				if (errInfo != "")
				{
					LogInfo(errInfo);
					PubFuncVoucher.MsgBox(errInfo);
				}
			}
			catch (Exception ex)
			{
				LogErr("ERR:e.Message = " + ex.Message + " e.StackTrace = " + ex.StackTrace);
				throw ex;
			}
		}

		/// <summary>
		/// 获取参照返回值字典
		/// </summary>
		/// <param name="listType"></param>
		/// <param name="refid"></param>
		/// <param name="fieldname"></param>
		/// <param name="iListNum">子表列表数量</param>
		/// <returns></returns>
        private Dictionary<string, string> GetRefReturnFields(EnumListType listType, string refid, string fieldname, int iListNum)
        {
            // Builds a body-to-result column map chosen by the form's enumListType field, the
            // reference id and the edited field. A combination that matches no branch returns an
            // empty map, so nothing is filled.
            Dictionary<string, string> fields = new Dictionary<string, string>();
          

            if (enumListType == EnumListType.赠品调整)
            {
                if (refid == "ref_item" && (fieldname == "precode" || fieldname == "prename"))
                {//赠品源商品
                    fields.Add("preid", "oid");
                    fields.Add("precode", "citemcode");
                    fields.Add("prename", "citemname");
                }
                if (refid == "ref_item" && (fieldname == "recode" || fieldname == "rename"))
                {//赠品商品参照
                    fields.Add("reid", "oid");
                    fields.Add("recode", "citemcode");
                    fields.Add("rename", "citemname");
                }
            }
            if (enumListType == EnumListType.商品调整)
            {
                if (refid == "ref_item" && (fieldname == "cprecode" || fieldname == "cprename"))
                {//调整前商品
                    fields.Add("cprecode", "citemcode");
                    fields.Add("cprename", "citemname");
                }
                if (refid == "ref_item" && (fieldname == "caftercode" || fieldname == "caftername"))
                {//调整后商品
                    fields.Add("caftercode", "citemcode");
                    fields.Add("caftername", "citemname");
                }
            }
            //新增手工拆单参照数据
            if (enumListType == EnumListType.手工拆单)
            {
                if (refid == "ref_item" && (fieldname == "citemcode" || fieldname == "citemname"))
                {//明细订单行
                    fields.Add("citemcode", "citemcode");
                    fields.Add("citemname", "citemname");
                }
                if (refid == "ref_warehouse" && (fieldname == "cwhcode" || fieldname == "cwhname"))
                {//仓库参照
                    fields.Add("cwhcode", "cwhcode");
                    fields.Add("cwhname", "cwhname");
                }
            }
            if (enumListType == EnumListType.批量拆单)
            {
                if (refid == "ref_item" && (fieldname == "citemcode" || fieldname == "citemname"))
                {//出单商品参照
                    fields.Add("citemid", "oid");
                    fields.Add("citemcode", "citemcode");
                    fields.Add("citemname", "citemname");
                }
            }
            if (enumListType == EnumListType.子件明细)
            {
                // Any field whose first five characters are "cfree" receives the returned cvalue.
                // Substring needs a field name of at least five characters.
                if (refid == "ref_invfree" && fieldname.Substring(0, 5) == "cfree")
                {
                    fields.Add(fieldname, "cvalue");
                }
                else if (refid == "ref_item" && (fieldname == "citemcode" || fieldname == "citemname"))
                {
                    fields.Add("citemid", "oid");
                    fields.Add("citemcode", "citemcode");
                    fields.Add("citemname", "citemname");
                }
            }
            if (enumListType == EnumListType.发货明细)
            {
                // Shipped details map only for list 2. The batch and position maps copy the same
                // attribute set, and the position map adds cposcode and cposname.
                if (iListNum == 2)
                {
                    if (refid == "ref_batch" && fieldname == "cbatch")
                    {
                        fields.Add("cbatch", "cbatch");
                        fields.Add("cexpirationdate", "cexpirationdate");
                        fields.Add("dexpirationdate", "dexpirationdate");
                        fields.Add("iexpiratdatecalcu", "iexpiratdatecalcu");
                        fields.Add("imassday", "imassday");
                        fields.Add("imassunit", "imassunit");
                        fields.Add("cfree1", "cfree1");
                        fields.Add("cfree10", "cfree10");
                        fields.Add("cfree2", "cfree2");
                        fields.Add("cfree3", "cfree3");
                        fields.Add("cfree4", "cfree4");
                        fields.Add("cfree5", "cfree5");
                        fields.Add("cfree6", "cfree6");
                        fields.Add("cfree7", "cfree7");
                        fields.Add("cfree8", "cfree8");
                        fields.Add("cfree9", "cfree9");
                        fields.Add("dmdate", "dmdate");
                        fields.Add("dvdate", "dvdate");
                    }
                    else if (refid == "ref_pos" && fieldname == "cposname")
                    {
                        fields.Add("cbatch", "cbatch");
                        fields.Add("cexpirationdate", "cexpirationdate");
                        fields.Add("dexpirationdate", "dexpirationdate");
                        fields.Add("iexpiratdatecalcu", "iexpiratdatecalcu");
                        fields.Add("imassday", "imassday");
                        fields.Add("imassunit", "imassunit");
                        fields.Add("cfree1", "cfree1");
                        fields.Add("cfree10", "cfree10");
                        fields.Add("cfree2", "cfree2");
                        fields.Add("cfree3", "cfree3");
                        fields.Add("cfree4", "cfree4");
                        fields.Add("cfree5", "cfree5");
                        fields.Add("cfree6", "cfree6");
                        fields.Add("cfree7", "cfree7");
                        fields.Add("cfree8", "cfree8");
                        fields.Add("cfree9", "cfree9");
                        fields.Add("cposcode", "cposcode");
                        fields.Add("cposname", "cposname");
                        fields.Add("dmdate", "dmdate");
                        fields.Add("dvdate", "dvdate");
                    }
                    else if (refid == "ref_sn" && fieldname == "cinvsn")
                        fields.Add("cinvsn", "cinvsn");
                }
            }


            return fields;
        }

        /// <summary>
        /// 保存检查
        /// </summary>
        /// <returns></returns>
        private bool savecheck()
        {
            //表头未发数量
            double unshippedQty, iqty;

            // The required lower-grid total is the parent's num minus its onsale_num, read from
            // dtHeadData on the inspection path and from the focused upper row otherwise. For
            // example, num 10 and onsale_num 4 mean the detail rows must sum to exactly 6.
            if (inspecFlag == "inspection")
            {
                //效检界面父表数据
                unshippedQty = PubFuncVoucher.ConvertToDouble(dtHeadData.Rows[HeaderCurRow]["num"].ToString());
                iqty = PubFuncVoucher.ConvertToDouble(dtHeadData.Rows[HeaderCurRow]["onsale_num"].ToString());
            }
            else
            {
                //非效检界面数量
                unshippedQty = PubFuncVoucher.ConvertToDouble(EBCtrlHead.GetBodyValue(HeaderCurRow, "num"));
                iqty = PubFuncVoucher.ConvertToDouble(EBCtrlHead.GetBodyValue(HeaderCurRow, "onsale_num"));
            }

            //未发数量
            unshippedQty = unshippedQty - iqty;

            //表体数量
            DataTable dtTemp = EBCtrl.GetBodyTable().Copy();
            // Works on a copy so the row filter does not change the grid's own view.
            DataView dvTemp = dtTemp.DefaultView;

            //必须是bodyid存在且不为空的明细数据
            dvTemp.RowFilter = "bodyid is not null";
            // Rows without a bodyid are dropped, so they count neither toward the total nor toward
            // the above-zero rule.
            dtTemp = dvTemp.ToTable();

            double detailQty = 0;
            foreach (DataRow dr in dtTemp.Rows)
            {
                //发货明细必须保证数量 大于0
                if (double.Parse(dr["iquantity"].ToString() == "" ? "0" : dr["iquantity"].ToString()) <= 0)
                {
                    MessageBox.Show("发货明细存在数量小于或等于0的行，请检查！");
                    return false;
                }

                // 批次效检
                if (dtTemp.Columns.Contains("cbatch") && dr["cbatch"] != null)
                {
                    // 批次产品，批号不能为空，发货时校验。
                    if (inspecFlag == "inspection" && dr["cbatch"].ToString().Trim() == "")
                    {
                        DevTips.Show("批次产品，批号不能为空，请检查！");
                        return false;
                    }
                }

                // Adds each row's quantity to the running total. For example, rows of 2 and 4
                // against 6 pass, while 2 and 3 fail at the comparison below.
                detailQty = detailQty + double.Parse(dr["iquantity"].ToString() == "" ? "0" : dr["iquantity"].ToString());

            }
            if (detailQty != unshippedQty)
            {
                MessageBox.Show("发货明细行汇总数量应与原订单表体行数量保持一致");
                return false;

            }
            return true;
        }
        
        /// <summary>
        /// 退货明细保存检查
        /// </summary>
        /// <returns></returns>
        private bool savecheckRefund()
        {

            // When isBatchNo is set and the flagged row has a batch, that batch must appear among
            // the batches shipped for the focused return line. Otherwise the cell is cleared and
            // the save stops.
            if (isBatchNo && !string.IsNullOrEmpty( EBCtrl.GetBodyValue(rowBatchNo, "sBatchNo")))
            {

                ShipDetailRoot shipDetailRoot = GetShipDetailRoot();

                bool isQuery=true;

                foreach(ShipDetailRootItem item in shipDetailRoot.shipDetailRoot)
                {

                    // Comparison is exact string equality against each shipped item's sBatchNo.
                    if (item.sBatchNo == EBCtrl.GetBodyValue(rowBatchNo, "sBatchNo"))
                    {
                        isQuery = false;
                    }

                }

                if (isQuery)
                {
                    DevTips.ShowMsg("输入的批号不是发出的批号,请重新输入！", DevTips.MsgType.Info);

                    EBCtrl.SetBodyValue_NoTrigger(rowBatchNo, "sBatchNo", "", ref errInfo);
                    return false;
                }
                    

            }

            // A blank batch on the flagged row also clears its produce and invalid dates, so no
            // dates remain from an earlier batch.
            if ( isBatchNo && string.IsNullOrEmpty(EBCtrl.GetBodyValue(rowBatchNo, "sBatchNo")))
            {
                EBCtrl.SetBodyValue_NoTrigger(rowBatchNo, "dProduceDate", "", ref errInfo);
                EBCtrl.SetBodyValue_NoTrigger(rowBatchNo, "dInvalidDate", "", ref errInfo);
            }

            //表头订单数量
            double returnQty = PubFuncVoucher.ConvertToDouble(EBCtrlHead.GetBodyDataTableValue(HeaderCurRow, "actualReturnQuantity"));

            //订单子表数据
            DataTable dtTemp = EBCtrl.GetBodyTable().Copy();
            // Detail rows with a bodyid must each have a quantity above 0 and sum exactly to the
            // upper row's actualReturnQuantity. For example, 3 returned units accept rows of 1 and
            // 2.
            DataView dvTemp = dtTemp.DefaultView;
            //子表数量必须是bodyid存在且不为空的明细数据
            dvTemp.RowFilter = "bodyid is not null";
            dtTemp = dvTemp.ToTable();

            //子表数量
            double detailQty = 0;
            foreach (DataRow dr in dtTemp.Rows)
            {
                //退货明细必须保证数量 大于0
                if (PubFuncVoucher.ConvertToDouble( (dr["iquantity"].ToString() == "" ? "0" : dr["iquantity"].ToString()))<= 0)
                {
                    DevTips.ShowMsg("退货明细存在数量小于或等于0的行，请检查！", DevTips.MsgType.Info);
                    return false;
                }

                detailQty = detailQty + PubFuncVoucher.ConvertToDouble((dr["iquantity"].ToString() == "" ? "0" : dr["iquantity"].ToString()));

            }
            if (detailQty != returnQty)
            {
                DevTips.ShowMsg("退货明细行汇总数量应与退货单表体行数量保持一致", DevTips.MsgType.Info);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 保存
        /// </summary>
        private bool SaveItem()
        {
            // Runs in this order: skip when the lower grid has no added, deleted or modified rows,
            // run the list-type checks, then ProtectUnLoad, build the save JSON and pass it with
            // partParam to the eventSaveItem subscriber. Saving the data is left to that
            // subscriber.
            try
            {
			    if (!EBCtrl.IsBodyAddDelModified()) return true;
				// ProcessBeforeSave runs before the quantity checks. Only the gift-adjustment type
				// has rules there.
				if (!ProcessBeforeSave()) return false;
                if (enumListType == EnumListType.退货明细)
                {
                    if (!savecheckRefund())
                        return false;
                }
                else
                {
                    if (!savecheck())
                        return false;
                }

				EBCtrl.ProtectUnLoad();
				// The JSON is logged in full before it is handed to the subscriber.
				string saveJson = EBCtrl.GetDataSaveJson(false);
				Logger.LogInfo("GetDataCurrentJson = " + saveJson);
				if (eventSaveItem != null)
				{
					eventSaveItem(saveJson, partParam);
				}

               
                // The card form is flagged for refresh, and AcceptChanges marks every list-2 row
                // as unchanged.
                CardFormFunc.bNeedRefresh = true;//刷新标记
                dtList2Data.AcceptChanges();
                return true;
            }
            catch (Exception ex)
            {
                // Logged, then rethrown to the focus-change handler or the save button.
                LogErr("ERR: e2.Message = " + ex.Message + " e2.StackTrace = " + ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// SaveItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Save_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // A successful save reloads the current parent's sub-lines from the source, replacing
            // the local rows.
            if (SaveItem())
            {
                reloadBody(HeaderCurRow);
            }

        }
        /// <summary>
        /// 删行前检查
        /// </summary>
        /// <returns></returns>
        private bool ProcessBeforeDelLine()
        {
            // Hook that can veto a line delete. It currently allows every delete.
            bool bProcess = true;
            return bProcess;
        }

        /// <summary>
        /// 删行后处理
        /// </summary>
        private void ProcessAfterDelLine()
        {
        }

        /// <summary>
        /// 保存前检查
        /// </summary>
        /// <returns></returns>
        private bool ProcessBeforeSave()
        {
            // Only the gift-adjustment type has rules: no row with an empty precode and no
            // repeated precode.
            bool bProcess = true;
			errInfo = "";
			if (enumListType == EnumListType.赠品调整)
            {
                DataView dv = EBCtrl.GetBodyView_Current();
                dv.RowFilter = "precode=''";
                if (dv.Count > 0)
                {
                    PubFuncVoucher.MsgBox("不可存在商品为空的行。");
                    bProcess = false;
                }
                else
                {
                    dv.RowFilter = "";
                    // Duplicates are found by comparing the distinct precode count with the row
                    // count. For example, codes A, A and B give 2 distinct values for 3 rows, so
                    // the save is refused.
                    if (dv.ToTable(true, new string[] { "precode" }).Rows.Count < dv.Count)
                    {
                        PubFuncVoucher.MsgBox("不可存在商品重复行。");
                        bProcess = false;
                    }
                }
            }
            return bProcess;
        }

        /// <summary>
        /// Handler of the hidden batch button. It asks the eventSpecifyBatch subscriber to assign
        /// batches for the focused upper row, passing its autoid as a long. A non-integer autoid
        /// ends the click.
        /// </summary>
        private void barButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            int row = EBCtrlHead.GetFocusedRow();
            string saveJson = EBCtrl.GetDataSaveJson(false);
            if (row >= 0 && eventSpecifyBatch != null)
            {
                string strParentId = EBCtrlHead.GetBodyDataTableValue(row, "autoid");
                if (!PubFuncVoucher.IsCanConvertToInt(strParentId))
                    return;

                DataTable dt;
                bool bFillDataSource = false;
                eventSpecifyBatch(PubFuncVoucher.ConvertToInt64(strParentId), out dt, ref bFillDataSource);
                // When the subscriber sets bFillDataSource, the lower grid reloads and the card
                // form is flagged for refresh.
                if (bFillDataSource)
                {
                    reloadBody(row);
                    CardFormFunc.bNeedRefresh = true;//刷新标记
                }
            }
        }
        /// <summary>
        /// 打指定货位窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SpecifyPosition_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Same pattern for positions: the focused upper row's autoid goes to the
            // eventSpecifyPosition subscriber, and a reload follows if it reports a change.
            int row = EBCtrlHead.GetFocusedRow();
            string saveJson = EBCtrl.GetDataSaveJson(false);
            if (row >= 0 && eventSpecifyPosition!=null)
            {
                string strParentId = EBCtrlHead.GetBodyDataTableValue(row, "autoid");
                if (!PubFuncVoucher.IsCanConvertToInt(strParentId))
                    return;

                DataTable dt;
                bool bFillDataSource = false;
                eventSpecifyPosition(PubFuncVoucher.ConvertToInt64(strParentId),out dt,ref bFillDataSource);
                if (bFillDataSource)
                {
                    reloadBody(row);
                    CardFormFunc.bNeedRefresh = true;//刷新标记
                }
            }

        }
       
        /// <summary>
        /// The subscriber receives the parent autoid and sets bFillDataSource to true when it
        /// changed the data, which triggers a reload of the lower grid.
        /// </summary>
        public event SpecifyBatchHandler eventSpecifyBatch;
        public delegate void SpecifyBatchHandler(long parentId, out DataTable dt, ref bool bFillDataSource);
		/// <summary>
		/// Raised by SaveItem with the lower grid's save JSON and partParam. Without a subscriber,
		/// SaveItem still accepts the changes locally.
		/// </summary>
		public event SaveItemHandler eventSaveItem;
		public delegate void SaveItemHandler(string saveJson, Dictionary<string, string> partParam);

        public event SpecifyPositionHandler eventSpecifyPosition;
        public delegate void SpecifyPositionHandler(long parentId, out DataTable dt, ref bool bFillDataSource);

        /// <summary>
        /// Set by the host and passed unchanged to eventSaveItem.
        /// </summary>
        public Dictionary<string, string> partParam { get; set; }
    }
}
