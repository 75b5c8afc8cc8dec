/*
 * Runs a modal picker in which the user finds one trade with the filter bar and ticks its order
 * lines, then confirms. Load reads the head and body column templates from a local cache file or
 * the column service, turns each into a select list, and builds every query through GetDataSql,
 * which adds the shop and warehouse/inventory restrictions. Picking a head row reloads the body
 * grid for that parent id, and a search reloads the head grid and empties the body grid. OK puts
 * the head autoid and the ticked body autoids into SelectedHeadAutoIds and SelectedBodyAutoIds,
 * then closes the dialog. The reference-lookup handlers narrow a lookup's condition using the
 * current head and body rows, and copy the chosen result back into the body row.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Collections.Generic;
using DevExpress.XtraBars;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraEditors.Repository;
using System.Reflection;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Drawing;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 参照控件
    /// </summary>
    public class FrmRefer : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Select list for the head view, built by InitColumn from the head template. Every head
        /// query reuses it, and the head column dialog replaces it.
        /// </summary>
        string strFields1;                 //列集合字符串
        /// <summary>
        /// Select list for the body view. Load builds it, the body column dialog replaces it, and
        /// every body query uses it.
        /// </summary>
        string strFields2;                 //列集合字符串
        /// <summary>
        /// Rows shown in the head grid. Load, each search and a head column change replace the
        /// table as a whole and then rebind it.
        /// </summary>
        DataTable dtList1Data = null;
        /// <summary>
        /// Column definitions for the head grid, as returned by InitColumn. ColSet replaces them
        /// through its ref parameter when its dialog closes with OK.
        /// </summary>
        DataTable dtList1Template = null;
        /// <summary>
        /// Rows shown in the body grid. The row-selected handler empties it in place when no trade
        /// is selected. The reference fill checks its columns before it writes.
        /// </summary>
        DataTable dtList2Data = null;
        /// <summary>
        /// Column definitions for the body grid, as loaded by InitColumn and replaced by ColSet.
        /// </summary>
        DataTable dtList2Template = null;
        /// <summary>
        /// SQL condition joined to the head query on every search. At load it is used only when
        /// IsNew is false, and GetDataSql skips it there when it is empty.
        /// </summary>
        public string HeadFilter { get; set; }
        /// <summary>
        /// Optional extra body condition. When it is set, it goes between the parentid term and the
        /// platform-discount term.
        /// </summary>
        public string BodyFilter { get; set; }
        /// <summary>
        /// Holds the autoid of the chosen head row. Only a successful OK sets it.
        /// </summary>
        public string SelectedHeadAutoIds { get; set; }
        /// <summary>
        /// Comma-separated autoids of the ticked body rows, such as "12,15". Only a successful OK
        /// sets it.
        /// </summary>
        public string SelectedBodyAutoIds { get; set; }

        public delegate void SaveItemHandler(string saveJson);
        public delegate void SpecifyBatchHandler(long parentId, out DataTable dt, ref bool bFillDataSource);
        public delegate void SpecifyPositionHandler(long parentId, out DataTable dt, ref bool bFillDataSource);

        public event SaveItemHandler eventSaveItem;

        /// <summary>
        /// Chooses how lookup results are filled: it is passed by name to
        /// IsSimpleFillAllReturnField and passed to GetRefReturnFields. ProcessBeforeSave checks
        /// rows only when it is 赠品调整.
        /// </summary>
        internal EnumListType enumListType = EnumListType.发货明细;

        internal string strList1Filter = "(144,300,255)";
        internal string strList2Filter = "(-1)";

        /// <summary>
        /// Index of the head row that batch, position and serial lookups read their inventory,
        /// warehouse and free-item values from. It starts at -1.
        /// </summary>
        internal int HeaderCurRow = -1;

        /// <summary>
        /// State given to both grids by SetVoucherState during Load. The constructor changes it to
        /// Modify, so SetInitVoucherState has to be called before the form loads for any other
        /// state to apply.
        /// </summary>
        private EBVoucherState enumInitState = EBVoucherState.Browse;
        /// <summary>
        /// 卡片类型(添加：添加模板)(不含审核方,审核方参照cashsettlename)
        /// </summary>
        public string enumcardType = "";
        /// <summary>
        /// 错误信息
        /// </summary>
        private string errInfo = "";

        /// <summary>
        /// Key of the head column template in the column service. InitColumn also compares against
        /// it to decide which flag columns to cast.
        /// </summary>
        const string HEAD_COLUMN_KEY = "EB_TradeList_NewRef";
        const string BODY_COLUMN_KEY = "EB_ReferOrderList_NewRef";
        /// <summary>
        /// View that head queries select from. The next constant is the view for body queries.
        /// </summary>
        const string HEAD_VIEW = "eb_view_tradelist_all";
        const string BODY_VIEW = "EB_View_OrderList";
        /// <summary>
        /// Cache file names, relative to PubFuncYH.SelectFieldInfoPath, that hold each template
        /// with its schema.
        /// </summary>
        const string HEAD_CACHEFILE = "EB_TradeList_NewRef_FrmRef_Head.xml";
        const string BODY_CACHEFILE = "EB_ReferOrderList_NewRef_FrmRef_Body.xml";

        private DevExpress.XtraBars.Ribbon.RibbonControl EB_RibbonControl;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem btn_OK;
        private DevExpress.XtraBars.BarButtonItem btnColSetHead;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup2;
        private System.Windows.Forms.Panel EBPanel;
        private EBListControl EBList_2;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup EB_RibbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private EBListControl EBList_1;
        private SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl ebFilterCtrl1;
        private DevExpress.XtraBars.BarButtonItem btnColSetBody;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraBars.BarButtonItem btnSet;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private System.ComponentModel.IContainer components = null;

        private bool mShowFiler = true;
        /// <summary>
        /// 是否展示过滤栏
        /// </summary>
        public bool ShowFilter
        {
            get
            {
                return this.mShowFiler;
            }
            internal set
            {
                this.mShowFiler = value;
                // Setting this property only enables or disables the filter control; the control
                // stays visible either way.
                if (!this.mShowFiler)
                {
                    this.ebFilterCtrl1.Enabled = false;
                }
                else
                {
                    this.ebFilterCtrl1.Enabled = true;
                }
            }
        }


        /// <summary>
        /// 是否新单据生单（是：将根据上道工序来生成空单，否：则查询上道工序空表查询出来）
        /// </summary>
        public bool IsNew { get; internal set; }

        #region override
        /// <summary>
        /// 重写createp
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                // 0x02000000 is the WS_EX_COMPOSITED extended window style, which makes Windows
                // paint the form and all its child controls double-buffered.
                CreateParams param = base.CreateParams;

                //解决DevExpress生成的精灵抖动问题（开启虚拟双缓冲）,并且解决闪烁问题
                param.ExStyle |= 0x02000000;
                return param;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // This override only passes the call on. The layout adjustment itself happens in
            // FrmRefer_OnResize, which is hooked to the Resize event.
            base.OnResize(e);
        }
        #endregion

        public FrmRefer()
        {
            InitializeComponent();
            // This runs after InitializeComponent and overrides the field's Browse default.
            enumInitState = EBVoucherState.Modify;
        }
        /// <summary>
        /// 设置初始化状态
        /// </summary>
        public void SetInitVoucherState(EBVoucherState state)
        {
            // The state is applied only when Load calls SetVoucherState, so calling this after the
            // form has loaded does not change the grids.
            enumInitState = state;
        }

        /// <summary>
        /// 设置单据状态
        /// </summary>
        private void SetVoucherState()
        {
            // Both grids always get the same state.
            this.EBList_2.SetVoucherState(enumInitState);
            this.EBList_1.SetVoucherState(enumInitState);
        }

        private void FrmRefer_OnResize(object sender, EventArgs e)
        {
            // Each resize pins the filter row to the filter control's current height again.
            this.ResizeControl();
        }

        /// <summary>
        /// 按过滤栏高度调整布局
        /// </summary>
        private void ResizeControl()
        {
            // The first table row is pinned to the filter control's actual height, since Init may
            // change it, and set to absolute so the grids below take the rest.
            this.tableLayoutPanel1.RowStyles[0].Height = this.ebFilterCtrl1.Height;
            this.tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
        }

        private void FrmRefer_Load(object sender, EventArgs e)
        {
            try
            {
                this.ebFilterCtrl1.FilterId = "TradeRef";  //过滤栏唯一编码，用于区分用户不同功能存储
                this.ebFilterCtrl1.DataUrl = PubFuncYH.GetOriUrl(); //过滤栏查询URL
                this.ebFilterCtrl1.CellCaptionWidth = 60;//过滤框列门左侧标题栏宽度
                this.ebFilterCtrl1.CellEditorWidth = 110;//过滤框编辑框宽度
                this.ebFilterCtrl1.CellMarginWidth = 5;//过滤框间距宽度
                this.ebFilterCtrl1.m_Helper = PubFuncYH.helper;
                this.ebFilterCtrl1.IsShowBatchSearchButton = false;
                // The properties are set before Init. IsShowSolution is read only after Init, so
                // the solution link gets a handler only when the control shows solutions.
                this.ebFilterCtrl1.Init();

                if (this.ebFilterCtrl1.IsShowSolution)
                {
                    this.ebFilterCtrl1.SolutionClick += new LinkLabelLinkClickedEventHandler(EbFilterCtrl1_SolutionClick);
                }
                this.ebFilterCtrl1.SearchClick += new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl.SearchClickHandler(EbFilterCtrl1_SearchClick);
                this.ebFilterCtrl1.BatchSearchClick += new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl.SearchClickHandler(EbFilterCtrl1_BatchSearchClick);

                // One column service serves both templates at load. The column dialog in ColSet
                // builds its own service with GetOriUrl.
                ColSetSrv dall = new ColSetSrv(PubFuncYH.helper, "", "", "zh-cn", PubFuncYH.GetUrl(""));
                // InitColumn fills the out field lists, so both calls must come before any
                // GetDataSql call that reads strFields1 or strFields2.
                this.dtList1Template = InitColumn(dall, HEAD_COLUMN_KEY, HEAD_CACHEFILE, out strFields1);
                this.dtList2Template = InitColumn(dall, BODY_COLUMN_KEY, BODY_CACHEFILE, out strFields2);

                string sqlHead = "";
                if (IsNew)
                {
                    // A new document starts with an empty trade list: "1=2" returns the columns
                    // with no rows, so the grid can be laid out before any search.
                    sqlHead = GetDataSql(strFields1, HEAD_VIEW, "1=2");
                }
                else
                {
                    // Because GetDataSql ignores an empty filter, an empty HeadFilter here loads
                    // every head row that the auth restrictions allow.
                    sqlHead = GetDataSql(strFields1, HEAD_VIEW, this.HeadFilter);
                }

                // The body grid is only filled once a trade is selected; until then it gets the
                // column schema with no rows.
                string sqlBody = GetDataSql(strFields2, BODY_VIEW, "1=2", true);

                // Both tables are fetched before ShowVoucher binds them together with their
                // templates.
                this.dtList1Data = PubFuncList.GetDataTable(sqlHead, "head");
                this.dtList2Data = PubFuncList.GetDataTable(sqlBody, "body");

                // Only one trade may be chosen, because the body grid always shows the lines of a
                // single parent trade.
                this.EBList_1.SelectOneRow = true;

                // ShowVoucher binds templates and data before SetVoucherState and SetCtrlEvent
                // run. The row-selected handler is attached last, after both grids have a template
                // and data.
                SetButtonEnable();
                this.ShowVoucher();
                this.SetVoucherState();
                this.SetCtrlEvent();

                //调整过滤栏高度
                this.ResizeControl();
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged with its stack trace and shown. The form
                // stays open with whatever had been bound by then.
                this.LogErr("ERR: e2.Message = " + ex.Message + " e2.StackTrace = " + ex.StackTrace);
                PubFuncVoucher.MsgBox(ex.Message);
            }
        }

        private void EbFilterCtrl1_SearchClick(object sender, EventArgs e)
        {
            // The where text comes from the filter control as it is.
            string where = this.ebFilterCtrl1.GetSqlWhere() ;
            // HeadFilter is always joined with " and ", so when it is empty or null the resulting
            // SQL ends in a dangling "and" and the query fails; callers opening this dialog are
            // expected to set it.
            string sqlHead = GetDataSql(strFields1, HEAD_VIEW, where + " and "+this.HeadFilter);
            // A new search clears the order lines, since the previously selected trade may not be
            // in the new result.
            string sqlBody = GetDataSql(strFields2, BODY_VIEW, "1=2", true);

            this.dtList1Data = PubFuncList.GetDataTable(sqlHead, "head");
            this.dtList2Data = PubFuncList.GetDataTable(sqlBody, "body");

            // Only the data is rebound on a search. The templates stay as they are because the
            // select lists have not changed.
            SetVoucherDataInfo(this.EBList_1, this.dtList1Data);
            SetVoucherDataInfo(this.EBList_2, this.dtList2Data);
            this.EBList_1.RefreshData();
            this.EBList_2.RefreshData();
        }

        private void EbFilterCtrl1_BatchSearchClick(object sender, EventArgs e)
        {
        }
        private void EbFilterCtrl1_SolutionClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The solution link reruns the normal search. The search handler ignores both of its
            // arguments, so passing null is fine.
            EbFilterCtrl1_SearchClick(null, null);
        }

        /// <summary>
        /// Builds "select fields from table where auth [and filter]". For example, with fields
        /// "a,b", ShopAuthString " 1=1 ", WareAndInvAuthString "x=1" and filter "1=2", the result
        /// is "select a,b from EB_View_OrderList where x=1 and 1=2".
        /// </summary>
        private string GetDataSql(string fields, string table, string filter = "", bool isBodySql = false)
        {
            // The column list from the template spells the checkbox column as "SelCol"; it is
            // lowercased so the body replacement below and the "selcol" lookup in the confirm
            // handler both match.
            fields = fields.Replace("SelCol", "selcol");

            // Only body queries pass isBodySql as true. The replace has an effect only when the
            // field list contains exactly the text "cast(0 as bit) as selcol".
            if (isBodySql)
            {
                // Body rows arrive pre-ticked: the checkbox column is selected as 1 instead of 0,
                // so every order line of a chosen trade starts selected and the user unticks what
                // to leave out.
                fields = fields.Replace("cast(0 as bit) as selcol", "cast(1 as bit) as selcol");
            }

            string auth = "";
            // Shop and warehouse/inventory restrictions are each skipped when blank or exactly "
            // 1=1 " (with the surrounding spaces); any other spelling of an always-true condition
            // is still appended.
            if ((PubFuncYH.ShopAuthString.Trim()).Trim() != "" && PubFuncYH.ShopAuthString != " 1=1 ")
            {
                auth = PubFuncYH.ShopAuthString;
            }
            if ((PubFuncYH.WareAndInvAuthString.Trim()).Trim() != "" && PubFuncYH.WareAndInvAuthString != " 1=1 ")
            {
                // When both restrictions apply they are joined with " and ", shop first.
                if (auth == "")
                {
                    auth = PubFuncYH.WareAndInvAuthString;
                }
                else
                {
                    auth = auth + " and " + PubFuncYH.WareAndInvAuthString;
                }
            }
            // With no restriction at all the WHERE clause still needs a term, so "1=1" keeps the "
            // and " + filter concatenation below valid.
            if (auth == "")
            {
                auth = "1=1";
            }


            // An empty filter adds nothing; a non-empty filter is appended verbatim, so callers
            // must pass a complete boolean SQL expression.
            if (string.IsNullOrEmpty(filter))
            {
                // Without a filter the query is limited only by auth, which may be the always-true
                // "1=1".
                return "select " + fields + " from " + table + " where " + auth;
            }
            else
            {
                return "select " + fields + " from " + table + " where " + auth + " and " + filter;
            }

        }

        /// <summary>
        /// Returns the column template for ckey and puts the matching select list in strFields. It
        /// tries the local cache first and falls back to the server. ColSet calls it again after it
        /// rewrites the cache.
        /// </summary>
        private DataTable InitColumn(ColSetSrv colSetSrv, string ckey, string cacheFileName, out string strFields)
        {
            DataTable dtListTemplate = new DataTable();
            // The call both reports whether the cache file is there and creates it when it is not,
            // so the read below is attempted only for an existing file.
            bool isExists = CardFormFunc.CreateCacheFile(cacheFileName);

            //先从本地读取，如果本地没有，则服务器查询
            if (isExists)
            {
                try
                {
                    // The path is SelectFieldInfoPath with the file name appended directly, so
                    // SelectFieldInfoPath has to end with a separator.
                    dtListTemplate.ReadXml(PubFuncYH.SelectFieldInfoPath + cacheFileName);
                }
                catch (Exception ex)
                {
                    // A damaged or unreadable cache file is not fatal: the failure is logged and
                    // the template is fetched from the server and rewritten.
                    LoggerUtils.Logger(ex.Message);
                    isExists = false;
                }
            }

            if (!isExists)
            {
                // GetListString yields the template query for the key, and getDataTable runs it on
                // the server.
                dtListTemplate = colSetSrv.getDataTable(colSetSrv.GetListString(ckey));
                // The file is created before WriteXml writes the template into it.
                CardFormFunc.CreateCacheFile(cacheFileName);
                // The schema is written with the data so that the next ReadXml restores column
                // types and not just strings.
                dtListTemplate.WriteXml(PubFuncYH.SelectFieldInfoPath + cacheFileName, XmlWriteMode.WriteSchema);
            }

            // The flags passed to GetSqlField shape the select list; the Replace calls below
            // depend on it wrapping each field name in parentheses, e.g. "(isHold)".
            strFields = colSetSrv.GetSqlField(dtListTemplate, false, false, true, false);

            // The header and body views each have their own flag columns; each is cast to nvarchar
            // in the select list so the grid shows them as text. Any new flag column added to a
            // view needs the same treatment here.
            if (ckey == HEAD_COLUMN_KEY)
            {
                strFields = strFields.Replace("(has_post_fee)", "(cast(has_post_fee as nvarchar))");
                strFields = strFields.Replace("(has_yfx)", "(cast(has_yfx as nvarchar))");
                strFields = strFields.Replace("(isClosed)", "(cast(isClosed as nvarchar))");
                strFields = strFields.Replace("(isCollection)", "(cast(isCollection as nvarchar))");
                strFields = strFields.Replace("(isHold)", "(cast(isHold as nvarchar))");
                strFields = strFields.Replace("(isInvoice)", "(cast(isInvoice as nvarchar))");
                strFields = strFields.Replace("(isUpload)", "(cast(isUpload as nvarchar))");
            }
            else
            { 
                //订单表体
                strFields = strFields.Replace("(cRefundState)", "(cast(cRefundState as nvarchar))");
                strFields = strFields.Replace("(isDiscount)", "(cast(isDiscount as nvarchar))");
                strFields = strFields.Replace("(isGift)", "(cast(isGift as nvarchar))");
                strFields = strFields.Replace("(isPostFee)", "(cast(isPostFee as nvarchar))");
            }

            // The template is returned unchanged. Only the field list carries the casts.
            return dtListTemplate;
        }

        #region 事件设置SetCtrlEvent

        /// <summary>
        /// 设置控件处理机制
        /// </summary>
        private void SetCtrlEvent()
        {
            // Only row selection on the head grid is wired here.
            this.EBList_1.RowSelected += new EBListControl.RowSelectedHandle(EBCtrlHead_RowSelected);
        }

        /// <summary>
        /// 表头行选中事件触发表体显示
        /// </summary>
        private void EBCtrlHead_RowSelected()
        {
            // A negative index means no trade is selected; the order lines are cleared instead of
            // queried.
            if (EBList_1.SelectedRowIndex < 0)
            {
                // Clearing the rows in place keeps the columns, so the body grid keeps its layout.
                this.dtList2Data.Rows.Clear();
            }
            else
            {
                string where = this.ebFilterCtrl1.GetSqlWhere();
                // The body query is keyed by this head row's autoid, read as text from the grid.
                string headId = this.EBList_1.GetBodyValue(this.EBList_1.SelectedRowIndex, "autoid");
                long parentId;
                // A non-numeric or empty autoid leaves parentId at 0, which then queries lines
                // with parentid = 0.
                long.TryParse(headId, out parentId);

                string sqlBody = "";
                if (string.IsNullOrEmpty(this.BodyFilter))
                {
                    // Platform-discount lines are always excluded from the list, with or without
                    // an extra BodyFilter.
                    sqlBody = GetDataSql(strFields2, BODY_VIEW, "parentid = " + parentId + " and isnull(isEBPlatDiscount,0) = 0 ", true);
                }
                else
                    sqlBody = GetDataSql(strFields2, BODY_VIEW, "parentid = " + parentId + " and " + this.BodyFilter + " and isnull(isEBPlatDiscount,0) = 0 ", true);                

                // Each selection replaces the body table with a new query result.
                this.dtList2Data = PubFuncList.GetDataTable(sqlBody, "body");

            }
            
            // The body grid is rebound even when rows were only cleared, so it never keeps showing
            // lines of a trade that is no longer selected.
            SetVoucherDataInfo(this.EBList_2, this.dtList2Data);
            this.EBList_2.RefreshData();
        }

        #region 参照事件
        /// <summary>
        /// 设置表体编辑后，处理相应的操作
        /// </summary>
        private void EBCtrl_eventBodyValueChanged(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret)
        {
            // Clearing a reference field also clears its paired code/name field, so a code is
            // never left without its name or the other way round.
            if (fieldValue == "")
            {
                // SetRefNullValue returns true when it handled the field. Either way nothing else
                // follows in this handler.
                if (this.SetRefNullValue(row, fieldName)) return;
            }
        }

        /// <summary>
        /// 根据设置关键字置为空（通过参照）
        /// </summary>
        /// <param name="row">要设置表体行号</param>
        /// <param name="fieldName">需要设置字段</param>
        private bool SetRefNullValue(int row, string fieldName)
        {
            // Both halves of each pair are blanked with the no-trigger setter. Any error text is
            // collected in errInfo.
            if (fieldName == "cwhcode" || fieldName == "cwhname")
            {
                this.EBList_2.SetBodyValue_NoTrigger(row, "cwhcode", "", ref errInfo);
                this.EBList_2.SetBodyValue_NoTrigger(row, "cwhname", "", ref errInfo);
                return true;
            }
            else if (fieldName == "cposcode" || fieldName == "cposname")
            {
                this.EBList_2.SetBodyValue_NoTrigger(row, "cposcode", "", ref errInfo);
                this.EBList_2.SetBodyValue_NoTrigger(row, "cposname", "", ref errInfo);
                return true;
            }
            else if (fieldName == "cbatch" || fieldName == "cinvsn")
            {
                // Batch and serial number have no paired field, so only the edited field itself is
                // blanked.
                this.EBList_2.SetBodyValue_NoTrigger(row, fieldName, "", ref errInfo);
                return true;
            }
            else if (fieldName == "cfree1" || fieldName == "cfree2" || fieldName == "cfree3" || fieldName == "cfree4" || fieldName == "cfree5"
                || fieldName == "cfree6" || fieldName == "cfree7" || fieldName == "cfree8" || fieldName == "cfree9" || fieldName == "cfree10")
            {
                this.EBList_2.SetBodyValue_NoTrigger(row, fieldName, "", ref errInfo);
                return true;
            }
            // False tells the caller the field was not one of the reference fields handled here.
            return false;
        }

        /// <summary>
        /// 参照事件处理
        /// </summary>
        private void EBCtrl_eventReferClicked(string refid, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess)
        {
            this.LogInfo("单据处理参照  fieldName = " + fieldname + " fieldValue = " + fieldvalue);

            // When isNeedOutRef is true for this refid, a message is shown and bCtrlInnerProcess
            // is set to false, so the control does not run its own lookup handling.
            if (PubFuncVoucher.isNeedOutRef(refid))
            {
                PubFuncVoucher.MsgBox("需要在单据中处理参照事件。fieldname=" + refid + "fieldname=" + refid);
                bCtrlInnerProcess = false;
            }
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private string QuoteSqlValue(string value)
        {
            // Doubling single quotes keeps a value inside its SQL string literal; null becomes an
            // empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 参照调出前的控件处理事件
        /// </summary>
        private void EBCtrl_eventFillEBRefCtrl(EBRefCtrl refControl, int row, string fieldname, string fieldvalue)
        {
            try
            {
                this.LogInfo("填充参照控件  fieldName = " + fieldname + " fieldValue = " + fieldvalue);

                // Every lookup, whatever its RefId, gets the same URL, query-based data source and
                // helper before any field-specific narrowing.
                refControl.OriUrl = ListCommon.oriUrl;                      //参照URL
                refControl.SourceFrom = DataSourceFrom.Query;               //参照获取数据源方式（服务器,客户端）
                refControl.m_Helper = PubFuncYH.helper;
                // The reference condition must be a valid expression before the " and ..." terms
                // below are appended to it.
                if (refControl.Condition == null || refControl.Condition.Trim() == "")
                    refControl.Condition = "1=1";

                // Narrowing happens only when the RefId and the edited field match as a pair. Any
                // other combination keeps only the "1=1" or existing condition.
                if (refControl.RefId == "ref_batch" && fieldname == "cbatch")
                {
                    #region 参照 为了系统兼容，采取对现存量与库存账进行特殊处理

                    // Inventory, warehouse and free-item values come from the header row at
                    // HeaderCurRow, while batch and position come from the edited body row; only
                    // non-empty values narrow the lookup.
                    string cPiCode = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cinvcode");
                    string cWhCode = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cwhcode");
                    // Each value is quoted before it is appended. For example, a warehouse code
                    // W'1 adds " and cwhcode = 'W''1'".
                    if (cWhCode != "") refControl.Condition += " and cwhcode = '" + QuoteSqlValue(cWhCode) + "'";
                    if (cPiCode != "") refControl.Condition += " and cinvcode = '" + QuoteSqlValue(cPiCode) + "'";
                    string cfree = "";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree1");
                    if (cfree != "") refControl.Condition += " and cfree1 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree2");
                    if (cfree != "") refControl.Condition += " and cfree2 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree3");
                    if (cfree != "") refControl.Condition += " and cfree3 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree4");
                    if (cfree != "") refControl.Condition += " and cfree4 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree5");
                    if (cfree != "") refControl.Condition += " and cfree5 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree6");
                    if (cfree != "") refControl.Condition += " and cfree6 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree7");
                    if (cfree != "") refControl.Condition += " and cfree7 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree8");
                    if (cfree != "") refControl.Condition += " and cfree8 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree9");
                    if (cfree != "") refControl.Condition += " and cfree9 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree10");
                    if (cfree != "") refControl.Condition += " and cfree10 = '" + QuoteSqlValue(cfree) + "'";
                    // Unless the account allows passing the available-quantity check, only batches
                    // with positive stock are offered.
                    if (!PubFuncList.GetAccInformation_bPassOrderAuditCheckAvaQty())
                    {
                        // 结存数量 is a column of the lookup's own data. The condition is appended as
                        // written.
                        refControl.Condition += " and  结存数量>0 ";
                    }

                    #endregion
                }
                else if (refControl.RefId == "ref_pos" && fieldname == "cposname")
                {
                    #region 参照 为了系统兼容，采取对现存量与库存账进行特殊处理
                    // The position lookup filters by warehouse and inventory from the head row,
                    // and by the batch already entered on the body row.
                    string cwhcode = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cwhcode");
                    if (cwhcode != "") refControl.Condition += " and cwhcode = '" + QuoteSqlValue(cwhcode) + "'";
                    string cvencode = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cinvcode");
                    if (cvencode != "") refControl.Condition += " and cinvcode = '" + QuoteSqlValue(cvencode) + "'";
                    // Here the batch is read from the edited body row, not from the head row.
                    string cbatch = EBList_2.GetBodyDataTableValue(row, "cbatch");
                    if (cbatch != "") refControl.Condition += " and cbatch = '" + QuoteSqlValue(cbatch) + "'";
                    string cfree = "";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree1");
                    if (cfree != "") refControl.Condition += " and cfree1 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree2");
                    if (cfree != "") refControl.Condition += " and cfree2 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree3");
                    if (cfree != "") refControl.Condition += " and cfree3 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree4");
                    if (cfree != "") refControl.Condition += " and cfree4 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree5");
                    if (cfree != "") refControl.Condition += " and cfree5 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree6");
                    if (cfree != "") refControl.Condition += " and cfree6 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree7");
                    if (cfree != "") refControl.Condition += " and cfree7 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree8");
                    if (cfree != "") refControl.Condition += " and cfree8 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree9");
                    if (cfree != "") refControl.Condition += " and cfree9 = '" + QuoteSqlValue(cfree) + "'";
                    cfree = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cfree10");
                    if (cfree != "") refControl.Condition += " and cfree10 = '" + QuoteSqlValue(cfree) + "'";

                    // The same stock check as for batches, applied to positions.
                    if (!PubFuncList.GetAccInformation_bPassOrderAuditCheckAvaQty())
                    {
                        refControl.Condition += " and  结存数量>0 ";
                    }

                    #endregion
                }
                else if (refControl.RefId == "ref_sn" && fieldname == "cinvsn")
                {
                    // Serial numbers are filtered by the head row's inventory and warehouse and
                    // the body row's batch and position. No free-item terms are added.
                    string sPiCode = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cinvcode");
                    string sWhCode = EBList_1.GetBodyDataTableValue(HeaderCurRow, "cwhcode");
                    // Serial numbers are narrowed by the body row's position, matched against the
                    // cposition column of the lookup.
                    string sPosCode = EBList_2.GetBodyDataTableValue(row, "cposcode");
                    string sBatch = EBList_2.GetBodyDataTableValue(row, "cbatch");
                    if (sWhCode != "") refControl.Condition += " and cwhcode = '" + QuoteSqlValue(sWhCode) + "'";
                    if (sPiCode != "") refControl.Condition += " and cinvcode = '" + QuoteSqlValue(sPiCode) + "'";
                    if (sBatch != "") refControl.Condition += " and cbatch = '" + QuoteSqlValue(sBatch) + "'";
                    if (sPosCode != "") refControl.Condition += " and cposition = '" + QuoteSqlValue(sPosCode) + "'";
                }
            }
            catch (Exception err)
            {
                this.LogErr("ERR:e.Message = " + err.Message + " e.StackTrace = " + err.StackTrace);
                // Failures are logged and then rethrown to whatever raised the lookup event.
                throw err;
            }
        }

        /// <summary>
        /// 参照回填数据源处理
        /// </summary>
        private void EBCtrl_eventReferDataSelected(EBRefCtrl refControl, int row, string fieldname, string fieldvalue)
        {
            try
            {
                this.LogInfo("参照返回  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                errInfo = "";
                // ResultData holds the rows the user picked in the lookup. Only its first row is
                // used below.
                DataTable dtSource = refControl.ResultData;

                // An empty lookup result leaves the row unchanged.
                if (dtSource == null || dtSource.Rows.Count < 1)
                    return;

                // The refid is lowercased so that it matches the lowercase ids compared in
                // GetRefReturnFields.
                string deRefId = refControl.RefId.ToLower();

                // In the simple mode every returned column with the same name in the body table is
                // copied from the first result row; returned columns the body lacks are only
                // logged.
                if (PubFuncList.IsSimpleFillAllReturnField(enumListType.ToString(), false, fieldname, deRefId))
                {
                    string strFillName = "";
                    foreach (DataColumn dtc in dtSource.Columns)
                    {
                        strFillName = "";
                        strFillName = dtc.ColumnName;
                        if (this.dtList2Data.Columns.Contains(strFillName))
                        {
                            // Values go in through the no-trigger setter as strings. Errors add to
                            // errInfo rather than stopping the loop.
                            this.EBList_2.SetBodyValue_NoTrigger(row, strFillName, PubFuncVoucher.ConvertToString(dtSource.Rows[0][strFillName]), ref errInfo);
                        }
                        else
                        {
                            this.LogErr("参照信息填充失败，提供的数据表不包括参照返回的" + strFillName + "字段 refid =" + deRefId + " fieldname =" + fieldname + "  FilledColName = " + strFillName);
                            this.LogInfo("模板表体数据 = " + PubFuncVoucher.GetDataTableXML(dtList2Data));
                        }
                    }
                }
                else
                {
                    //获取表体和参照返回的字段对应关系(参照参照数据源到表头的设置关系)
                    Dictionary<string, string> headRefFields = GetRefReturnFields(enumListType, deRefId, fieldname, 2);

                    foreach (string key in headRefFields.Keys)
                    {
                        if (this.EBList_2.IsBodyTableColumnsContained(key) && dtSource.Columns.Contains(headRefFields[key].ToString()))
                            this.EBList_2.SetBodyValue_NoTrigger(row, key, dtSource.Rows[0][headRefFields[key].ToString()], ref errInfo);
                    }
                }

                // Errors from the individual no-trigger writes are collected in errInfo and shown
                // once at the end.
                if (errInfo != "")
                {
                    this.LogInfo(errInfo);
                    PubFuncVoucher.MsgBox(errInfo);
                }
            }
            catch (Exception err)
            {
                this.LogErr("ERR:e.Message = " + err.Message + " e.StackTrace = " + err.StackTrace);
                throw err;
            }
        }
        /// <summary>
        /// 获取表体和参照返回的字段对应关系
        /// </summary>
        /// <param name="refid">参照id</param>
        /// <param name="fieldname">焦点列（用于区分批次参照还是有效期参照）</param>
        /// <returns></returns>
        private Dictionary<string, string> GetRefReturnFields(EnumListType listType, string refid, string fieldname, int iListNum)
        {
            Dictionary<string, string> head_ref = new Dictionary<string, string>();

            // Mappings exist only for the body list (2); any other list number yields an empty
            // map, so nothing is filled.
            if (iListNum == 2)
            {
                if (refid == "ref_batch" && fieldname == "cbatch")
                {
                    head_ref.Add("cbatch", "cbatch");
                    head_ref.Add("cexpirationdate", "cexpirationdate");
                    head_ref.Add("dexpirationdate", "dexpirationdate");
                    head_ref.Add("iexpiratdatecalcu", "iexpiratdatecalcu");
                    head_ref.Add("imassday", "imassday");
                    head_ref.Add("imassunit", "imassunit");
                    head_ref.Add("cfree1", "cfree1");
                    head_ref.Add("cfree10", "cfree10");
                    head_ref.Add("cfree2", "cfree2");
                    head_ref.Add("cfree3", "cfree3");
                    head_ref.Add("cfree4", "cfree4");
                    head_ref.Add("cfree5", "cfree5");
                    head_ref.Add("cfree6", "cfree6");
                    head_ref.Add("cfree7", "cfree7");
                    head_ref.Add("cfree8", "cfree8");
                    head_ref.Add("cfree9", "cfree9");
                    head_ref.Add("dmdate", "dmdate");
                    head_ref.Add("dvdate", "dvdate");
                }
                else if (refid == "ref_pos" && fieldname == "cposname")
                {
                    head_ref.Add("cbatch", "cbatch");
                    head_ref.Add("cexpirationdate", "cexpirationdate");
                    head_ref.Add("dexpirationdate", "dexpirationdate");
                    head_ref.Add("iexpiratdatecalcu", "iexpiratdatecalcu");
                    head_ref.Add("imassday", "imassday");
                    head_ref.Add("imassunit", "imassunit");
                    head_ref.Add("cfree1", "cfree1");
                    head_ref.Add("cfree10", "cfree10");
                    head_ref.Add("cfree2", "cfree2");
                    head_ref.Add("cfree3", "cfree3");
                    head_ref.Add("cfree4", "cfree4");
                    head_ref.Add("cfree5", "cfree5");
                    head_ref.Add("cfree6", "cfree6");
                    head_ref.Add("cfree7", "cfree7");
                    head_ref.Add("cfree8", "cfree8");
                    head_ref.Add("cfree9", "cfree9");
                    head_ref.Add("cposcode", "cposcode");
                    head_ref.Add("cposname", "cposname");
                    head_ref.Add("dmdate", "dmdate");
                    head_ref.Add("dvdate", "dvdate");
                }
                else if (refid == "ref_sn" && fieldname == "cinvsn")
                {
                    // An unknown refid and field pair leaves the map empty, so the caller copies
                    // nothing.
                    head_ref.Add("cinvsn", "cinvsn");
                }
            }

            return head_ref;
        }
        #endregion
        #region 辅助方法：ProcessBeforeSave || GetNotContainsColumn
        /// <summary>
        /// 保证处理前检验
        /// </summary>
        private bool ProcessBeforeSave()
        {
            //数据有效验证
            bool ret = true;
            errInfo = "";

            #region 数据验证
            if (enumListType == EnumListType.赠品调整)
            {
                // The filter is set on this view, and the checks below count the rows it keeps.
                DataView dvOrderStatus = this.EBList_2.GetBodyView_Current();
                // An empty-string filter catches blank product codes only; rows where precode is
                // null do not match it.
                dvOrderStatus.RowFilter = "precode=''";

                if (dvOrderStatus.Count > 0)
                {
                    PubFuncVoucher.MsgBox("不可存在商品为空的行。");
                    ret = false;
                }
                else if (dvOrderStatus.ToTable(true, new string[] { "cprecode" }).Rows.Count < dvOrderStatus.Count)
                {
                    PubFuncVoucher.MsgBox("不可存在商品重复行。");
                    ret = false;
                }
            }
            #endregion
            return ret;
        }

        /// <summary>
        /// 保存时比较数据差异
        /// </summary>
        /// <param name="InnerData">备份数据（写死）</param>
        /// <param name="outerData">实际数据</param>
        /// <returns>露出的列</returns>
        private string GetNotContainsColumn(DataTable InnerData, DataTable outerData)
        {
            // Lists the column names of InnerData that outerData lacks, each followed by a space.
            // For example, inner a,b,c against outer a gives "b c ". The result is empty when all
            // are present.
            string columnName = "";
            string strNotContains = "";
            foreach (DataColumn c in InnerData.Columns)
            {
                columnName = c.ColumnName;
                if (!outerData.Columns.Contains(columnName))
                {
                    strNotContains = strNotContains + columnName + " ";
                }
            }
            return strNotContains;
        }

        /// <summary>
        /// Null, DBNull and any non-bool value all count as false instead of throwing.
        /// </summary>
        private bool ConvertToBool(object obj)
        {
            if (obj == null || DBNull.Value == obj)
            {
                return false;
            }
            else
            {
                try
                {
                    // Unboxing succeeds only for a boxed bool. Any other type, such as the string
                    // "true", falls into the cast catch.
                    return (bool)obj;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }
        }
        #endregion
        #endregion

        #region 用户交互事件
        /// <summary>
        /// 表头栏目设置点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnColSetHead_ItemClick(object sender, ItemClickEventArgs e)
        {
            // An empty field list means the column dialog was cancelled, so the current layout and
            // data stay as they are.
            string fields;
            // The ref argument replaces dtList1Template only when the dialog closes with OK.
            ColSet(HEAD_COLUMN_KEY, HEAD_CACHEFILE, ref dtList1Template, out fields);
            if (string.IsNullOrEmpty(fields))
            {
                return;
            }
            else
            {
                strFields1 = fields;
                // After a layout change the list reloads empty with the new columns, because the
                // old data table no longer matches the template.
                string sqlHead = GetDataSql(strFields1, HEAD_VIEW, "1=2");
                // The query uses "1=2", so the head grid is left with the new columns and no rows
                // until the next search.
                dtList1Data = PubFuncList.GetDataTable(sqlHead, "head");

                // Template and data are rebound together, because the grid's columns have changed.
                SetVoucherTemplateAndData(this.EBList_1, dtList1Template, dtList1Data);
            }
        }

        /// <summary>
        /// 表体栏目设置点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnColSetBody_ItemClick(object sender, ItemClickEventArgs e)
        {
            string fields;
            // Body column setup follows the head version, and passes true so that the empty result
            // has the pre-ticked selcol column.
            ColSet(BODY_COLUMN_KEY, BODY_CACHEFILE, ref dtList2Template, out fields);
            if (string.IsNullOrEmpty(fields))
            {
                return;
            }
            else
            {
                strFields2 = fields;
                string sqlHead = GetDataSql(strFields2, BODY_VIEW, "1=2", true);
                dtList2Data = PubFuncList.GetDataTable(sqlHead, "body");

                SetVoucherTemplateAndData(this.EBList_2, dtList2Template, dtList2Data);
            }
        }

        /// <summary>
        /// Opens the column-setup dialog for cKey. On OK it reloads the template from the server,
        /// refreshes the cache file, and returns the rebuilt template and select list. On cancel it
        /// leaves dtListTemplate unchanged and returns an empty field list.
        /// </summary>
        private void ColSet(string cKey, string cachefile, ref DataTable dtListTemplate, out string fields)
        {
            ColSetSrv dall = new ColSetSrv(PubFuncYH.helper, "", "", "zh-cn", PubFuncYH.GetOriUrl());

            //复制栏目数据
            DataTable dt = dtListTemplate.Copy();

            //构建要处理栏目集合的查询语句
            string _cmd2_2String = dall.GetSqlString(cKey, "", CardSection.L, false);
            StringBuilder sb = new StringBuilder();

            //实例化栏目选择界面，dt是要处理的单据栏目集合的数据
            FrmColset frmc = new FrmColset(dt, PubFuncYH.helper, PubFuncYH.GetOriUrl(),
                cKey, _cmd2_2String,
                new string[] { "bDisp", "cFld", "cCaption", "iColPos", "iColWidth" });

            //栏目处理界面关闭后
            if (DialogResult.OK == frmc.ShowDialog())
            {
                //根据模板数据构建单据栏目集合：L单据模板表体
                dtListTemplate = dall.getDataTable(_cmd2_2String);

                // The cache file is rewritten only if the old one could be deleted; InitColumn
                // then reads it back and rebuilds the field list with the same casts as at load.
                if (CardFormFunc.DeleteCacheFile(cachefile))
                {
                    // The delete, create and write steps run in that order, so a stale template is
                    // replaced rather than appended to.
                    CardFormFunc.CreateCacheFile(cachefile);
                    dtListTemplate.WriteXml(PubFuncYH.SelectFieldInfoPath + cachefile, XmlWriteMode.WriteSchema);
                }

                // Rereading through InitColumn applies the head or body casts, so the new field
                // list matches the one built at load.
                dtListTemplate = InitColumn(dall, cKey, cachefile, out fields);
            }
            else
            {
                // Returning an empty field list is how callers learn the dialog was cancelled.
                fields = "";
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_OK_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            
            // A head row has to be selected before any body row is considered.
            if (EBList_1.SelectedRowIndex < 0)
            {
                MessageBox.Show("未选择数据!");
                return;
            }

            StringBuilder sbSelBodyAutoids = new StringBuilder();
            StringBuilder sbSelBodyAutoidsForLog = new StringBuilder();

            // Every body row is checked, not just the visible or focused one.
            int dtListdataRows2Count = this.EBList_2.GetRowsCount();
            for (int i = 0; i < dtListdataRows2Count; i++)
            {
                // Each body row's checkbox value must parse as a bool; a row whose selcol is empty
                // or DBNull makes bool.Parse throw here.
                if (bool.Parse(this.EBList_2.GetDataRowByBodyIndex(i)["selcol"].ToString()))
                {
                    // The autoid is taken as the grid shows it and appended with a trailing comma.
                    string autoid = this.EBList_2.GetBodyValue(i, "autoid");

                    // Both builders receive the same text. The second one feeds
                    // SelectedBodyAutoIds and the log entry.
                    sbSelBodyAutoids.Append(autoid + ",");
                    sbSelBodyAutoidsForLog.Append(autoid + ",");
                }
            }
            
            // The trailing comma is removed, e.g. "12,15," becomes "12,15".
            string selBodyAutoids = sbSelBodyAutoids.Length > 0 ? sbSelBodyAutoids.Remove(sbSelBodyAutoids.Length - 1, 1).ToString() : "";

            if (selBodyAutoids == "")
            {
                MessageBox.Show("请至少选择一行数据!");
                return;
            }
            else
            { 
                // The trailing comma is removed the same way as above.
                this.SelectedBodyAutoIds = sbSelBodyAutoidsForLog.Length > 0 ? sbSelBodyAutoidsForLog.Remove(sbSelBodyAutoidsForLog.Length - 1, 1).ToString() : "";


                // The result is one header autoid plus a comma-separated list of body autoids,
                // read by the caller after the dialog closes with OK.
                this.SelectedHeadAutoIds = EBList_1.GetBodyValue(EBList_1.SelectedRowIndex, "autoid");

                // The logger is named after the form's type.
                log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                log.Debug("ebtrade: " + this.SelectedHeadAutoIds + "eborder: " + this.SelectedBodyAutoIds);

                // Setting DialogResult closes a modal dialog; the two Selected properties are set
                // only on this path.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
        #endregion

        #region 其他操作

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        private void SetButtonEnable()
        {
            // Both buttons are always enabled when this runs.
            this.btn_OK.Enabled = true;
            this.btnColSetHead.Enabled = true;
        }


        /// <summary>
        /// 日志记录
        /// </summary>
        /// <param name="str"></param>
        private void LogInfo(string str)
        {
            // Writes through the shared Logger at info level.
            Logger.LogInfo(str);
        }


        /// <summary>
        /// 日志记录
        /// </summary>
        private void LogErr(string str)
        {
            // Writes through the shared Logger at error level.
            Logger.LogErr(str);
        }
        #endregion

        #region 模板数据操作

        /// <summary>
        /// Binds both grids from the current templates and data. An error is shown here and
        /// rethrown; when Load is the caller, its handler logs the error and shows the message
        /// again.
        /// </summary>
        private void ShowVoucher()
        {
            try
            {
                this.SetVoucherTemplateAndData(this.EBList_1, this.dtList1Template, this.dtList1Data);
                this.SetVoucherTemplateAndData(this.EBList_2, this.dtList2Template, this.dtList2Data);
            }
            catch (Exception e2)
            {
                PubFuncVoucher.MsgBox(e2.Message);
                throw e2;
            }
        }
        /// <summary>
        /// 设置单据模板数据
        /// </summary>
        /// <param name="EBList">表格控件Ctrl</param>
        /// <param name="dtListTemplate">单据模板数据</param>
        /// <param name="dtListData">单据数据</param>
        private void SetVoucherTemplateAndData(EBListControl EBList, DataTable dtListTemplate, DataTable dtListData)
        {
            // The layout type is set before template and data because ShowVoucher builds the grid
            // from all three.
            EBList.LayOutType = EBVoucherLayOutType.GridLayOut;
            // Template before data, so the grid has its columns before rows are bound. ShowVoucher
            // then builds the grid.
            this.SetVoucherTemplateInfo(EBList, dtListTemplate);
            this.SetVoucherDataInfo(EBList, dtListData);
            EBList.ShowVoucher();
        }

        /// <summary>
        /// 设置单据模板
        /// </summary>
        /// <param name="EBCtrl">表格控件Ctrl</param>
        /// <param name="dtListTemplate">单据模板数据</param>
        private void SetVoucherTemplateInfo(EBListControl EBCtrl, DataTable dtListTemplate)
        {
            // A thin pass-through kept so that both grids are set up through one helper.
            EBCtrl.SetVoucherTemplateInfo(dtListTemplate);
        }

        /// <summary>
        /// 设置单据数据
        /// </summary>
        /// <param name="EBCtrl">表格控件Ctrl</param>
        /// <param name="dtListData">单据数据</param>
        private void SetVoucherDataInfo(EBListControl EBCtrl, DataTable dtListData)
        {
            // Rebinding data alone is how searches and row selection refresh a grid without
            // touching its columns.
            EBCtrl.SetVoucherDataInfo(dtListData);
        }
        #endregion

        #region 窗体设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            // Releases the designer-created components, which include the popup menu, before the
            // base form disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a ribbon with OK and a column-setting dropdown that holds the head
        /// and body items, above a two-row table. The filter bar is in the top row; the bottom row
        /// is a horizontal split with the head grid above the body grid. It also hooks Load and
        /// Resize. The head grid's SelectOneRow is set false here, and Load later sets it to true.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRefer));
            DevExpress.XtraBars.Ribbon.ReduceOperation reduceOperation1 = new DevExpress.XtraBars.Ribbon.ReduceOperation();
            this.EB_RibbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btn_OK = new DevExpress.XtraBars.BarButtonItem();
            this.btnColSetHead = new DevExpress.XtraBars.BarButtonItem();
            this.btnColSetBody = new DevExpress.XtraBars.BarButtonItem();
            this.btnSet = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.EBPanel = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.EBList_1 = new EBListControl();
            this.EBList_2 = new EBListControl();
            this.EB_RibbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ebFilterCtrl1 = new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.EBPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // EB_RibbonControl
            // 
            this.EB_RibbonControl.DrawGroupsBorderMode = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ExpandCollapseItem.Id = 0;
            this.EB_RibbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.EB_RibbonControl.ExpandCollapseItem,
            this.btn_OK,
            this.btnColSetHead,
            this.btnColSetBody,
            this.btnSet});
            this.EB_RibbonControl.Location = new System.Drawing.Point(0, 0);
            this.EB_RibbonControl.MaxItemId = 1;
            this.EB_RibbonControl.Name = "EB_RibbonControl";
            this.EB_RibbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.EB_RibbonControl.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowCategoryInCaption = false;
            this.EB_RibbonControl.ShowDisplayOptionsMenuButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.EB_RibbonControl.ShowToolbarCustomizeItem = false;
            this.EB_RibbonControl.Size = new System.Drawing.Size(1202, 77);
            this.EB_RibbonControl.Toolbar.ShowCustomizeItem = false;
            this.EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // btn_OK
            // 
            this.btn_OK.Caption = "确定";
            this.btn_OK.Id = 13;
            this.btn_OK.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_OK.ImageOptions.Image")));
            this.btn_OK.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_OK.ImageOptions.LargeImage")));
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btn_OK.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_OK_ItemClick);
            // 
            // btnColSetHead
            // 
            this.btnColSetHead.Caption = "表头";
            this.btnColSetHead.Id = 14;
            this.btnColSetHead.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnColSetHead.ImageOptions.Image")));
            this.btnColSetHead.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnColSetHead.ImageOptions.LargeImage")));
            this.btnColSetHead.Name = "btnColSetHead";
            this.btnColSetHead.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btnColSetHead.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnColSetHead_ItemClick);
            // 
            // btnColSetBody
            // 
            this.btnColSetBody.Caption = "表体";
            this.btnColSetBody.CategoryGuid = new System.Guid("6ffddb2b-9015-4d97-a4c1-91613e0ef537");
            this.btnColSetBody.Id = 24;
            this.btnColSetBody.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnColSetBody.ImageOptions.Image")));
            this.btnColSetBody.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnColSetBody.ImageOptions.LargeImage")));
            this.btnColSetBody.Name = "btnColSetBody";
            this.btnColSetBody.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btnColSetBody.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnColSetBody_ItemClick);
            // 
            // btnSet
            // 
            this.btnSet.ActAsDropDown = true;
            this.btnSet.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.btnSet.Caption = "栏目设置";
            this.btnSet.DropDownControl = this.popupMenu1;
            this.btnSet.Id = 7;
            this.btnSet.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSet.ImageOptions.Image")));
            this.btnSet.Name = "btnSet";
            this.btnSet.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            // 
            // popupMenu1
            // 
            this.popupMenu1.ItemLinks.Add(this.btnColSetHead);
            this.popupMenu1.ItemLinks.Add(this.btnColSetBody);
            this.popupMenu1.Name = "popupMenu1";
            this.popupMenu1.Ribbon = this.EB_RibbonControl;
            // 
            // ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup2});
            this.ribbonPage1.Name = "ribbonPage1";
            reduceOperation1.Behavior = DevExpress.XtraBars.Ribbon.ReduceOperationBehavior.Single;
            reduceOperation1.Group = null;
            reduceOperation1.ItemLinkIndex = 0;
            reduceOperation1.ItemLinksCount = 0;
            reduceOperation1.Operation = DevExpress.XtraBars.Ribbon.ReduceOperationType.ButtonGroups;
            this.ribbonPage1.ReduceOperations.Add(reduceOperation1);
            this.ribbonPage1.Text = "常用功能";
            // 
            // ribbonPageGroup2
            // 
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_OK);
            this.ribbonPageGroup2.ItemLinks.Add(this.btnSet);
            this.ribbonPageGroup2.Name = "ribbonPageGroup2";
            this.ribbonPageGroup2.Text = "操作";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 2;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // EBPanel
            // 
            this.EBPanel.BackColor = System.Drawing.SystemColors.Control;
            this.EBPanel.Controls.Add(this.splitContainer1);
            this.EBPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EBPanel.Location = new System.Drawing.Point(3, 179);
            this.EBPanel.Name = "EBPanel";
            this.EBPanel.Size = new System.Drawing.Size(1196, 449);
            this.EBPanel.TabIndex = 3;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.EBList_1);
            this.splitContainer1.Panel2.Controls.Add(this.EBList_2);
            this.splitContainer1.Size = new System.Drawing.Size(1196, 449);
            this.splitContainer1.SplitterDistance = 223;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 4;
            // 
            // EBList_1
            // 
            this.EBList_1.AutoWrap = false;
            this.EBList_1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EBList_1.IsSingleSelect = true;
            this.EBList_1.LayOutType = default(EBVoucherLayOutType);
            this.EBList_1.Location = new System.Drawing.Point(0, 0);
            this.EBList_1.Margin = new System.Windows.Forms.Padding(0);
            this.EBList_1.Name = "EBList_1";
            this.EBList_1.SelectOneRow = false;
            this.EBList_1.Size = new System.Drawing.Size(1196, 223);
            this.EBList_1.TabIndex = 3;
            // 
            // EBList_2
            // 
            this.EBList_2.AutoWrap = false;
            this.EBList_2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EBList_2.IsSingleSelect = true;
            this.EBList_2.LayOutType = default(EBVoucherLayOutType);
            this.EBList_2.Location = new System.Drawing.Point(0, 0);
            this.EBList_2.Margin = new System.Windows.Forms.Padding(0);
            this.EBList_2.Name = "EBList_2";
            this.EBList_2.SelectOneRow = false;
            this.EBList_2.Size = new System.Drawing.Size(1196, 221);
            this.EBList_2.TabIndex = 2;
            // 
            // EB_RibbonPageGroup1
            // 
            this.EB_RibbonPageGroup1.ImageOptions.ImageIndex = 1;
            this.EB_RibbonPageGroup1.Name = "EB_RibbonPageGroup1";
            this.EB_RibbonPageGroup1.Text = "编辑";
            // 
            // ribbonPageGroup1
            // 
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.Text = "浏览";
            // 
            // ebFilterCtrl1
            // 
            this.ebFilterCtrl1.batchSearchType = null;
            this.ebFilterCtrl1.CellCaptionWidth = 0;
            this.ebFilterCtrl1.CellEditorWidth = 0;
            this.ebFilterCtrl1.CellMarginWidth = 0;
            this.ebFilterCtrl1.DataUrl = null;
            this.ebFilterCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ebFilterCtrl1.FilterId = null;
            this.ebFilterCtrl1.IsNeedSaveLastInput = false;
            this.ebFilterCtrl1.isNotShowBtnClear = false;
            this.ebFilterCtrl1.IsShowAdvCodition = true;
            this.ebFilterCtrl1.IsShowBatchSearchButton = true;
            this.ebFilterCtrl1.IsShowSearchButton = true;
            this.ebFilterCtrl1.IsShowSolution = true;
            this.ebFilterCtrl1.Location = new System.Drawing.Point(1, 1);
            this.ebFilterCtrl1.m_Helper = null;
            this.ebFilterCtrl1.Margin = new System.Windows.Forms.Padding(1);
            this.ebFilterCtrl1.Name = "ebFilterCtrl1";
            this.ebFilterCtrl1.Size = new System.Drawing.Size(1200, 138);
            this.ebFilterCtrl1.TabIndex = 5;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.ebFilterCtrl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.EBPanel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 77);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 27.92453F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 72.07547F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1202, 631);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // FrmRefer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1202, 708);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.EB_RibbonControl);
            this.Name = "FrmRefer";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "参照";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FrmRefer_Load);
            this.Resize += new System.EventHandler(this.FrmRefer_OnResize);
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.EBPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
