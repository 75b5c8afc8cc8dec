/*
 * A base DevExpress form that hosts an EBControl voucher (header fields plus a body grid) and
 * holds the behavior that concrete voucher forms share. On Load it shows the data through
 * ShowVouchMatch or ShowVouch, depending on actionMatch. It then wires the control's events, opens
 * the voucher for editing, and can drop it to browse mode based on permission tables. Lookup
 * handling runs in three steps: eventFillEBRefCtrl sets filter conditions, eventReferClicked
 * chooses between a modal FrmPopDevRef popup and the control's own lookup, and
 * eventReferDataSelected writes the chosen row back without raising change events. PostData sends
 * JSON through helper to postUrl and leaves the outcome in the shared _postResult and _postErr
 * fields, which callers read right after the call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using Newtonsoft.Json;
using DevExpress.XtraBars;
using WaitForm_SetDescription;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;


namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// Most virtual members here have empty bodies or return false or null, so a subclass gets real
    /// loading, saving and lookup behavior only from what it overrides.
    /// </summary>
    public class FrmVoucherBase : DevExpress.XtraEditors.XtraForm
    {
   #region
        public DataTable dtHeadRef { get; set; }
        public DataTable dtbodyRef { get; set; }
        // 预存辅助字段。仅仅编辑类窗体需要。新增窗体时不要初始化
        protected DataTable dtHeadTemplate; // 原始表头
        protected DataTable dtBodyTemplate; // 原始表体
        protected DataTable dtTemplateSummary; //  单据模板表体合并行
        protected DataTable dtModelHeadTemplate;
        protected DataTable dtModelBodyTemplate;

        /// <summary>
        /// Set in the constructor to the designer's EBCtrl, so Voucher and EBCtrl are one control;
        /// state changes go through Voucher, while event wiring and value access use EBCtrl
        /// directly.
        /// </summary>
        protected EBControl Voucher;  // 单据控件

        /// <summary>
        ///’新增行’的父行名称
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// Cleared at the start of EBCtrl_eventReferDataSelected and passed by ref into every
        /// SetHeadValue_NoTrigger and SetBodyValue_NoTrigger call there; if it is non-empty at the
        /// end, it is shown once in a message box. btn_GetAvaQty also passes it but does not clear
        /// or show it.
        /// </summary>
        protected string errInfo = "";    // 行赋值错误信息，因为很多行附值操作都是在循环体内，因此需要构造一个统一对象在各处用
        public bool isSplitSave { get; set; }
        #endregion
        /// <summary>
        /// Working header data. In the simple-fill lookup path its Columns decide which returned
        /// fields go to the header, and DataIsChange inspects it, so it needs to be assigned before
        /// either runs.
        /// </summary>
        public DataTable dtHeadData;
        /// <summary>
        /// Working body data, used like dtHeadData: its Columns filter simple-fill values for body
        /// rows, and DataIsChange checks it for pending changes.
        /// </summary>
        public DataTable dtBodyData;
        /// <summary>
        /// When equal to "refundmatch", Load calls ShowVouchMatch instead of ShowVouch, and the
        /// card-edit permission check no longer switches the voucher to browse mode.
        /// </summary>
        public string actionMatch = "";

        protected WaitForm_SetDescription.Loading _loading;
        private SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper _helper;
        /// <summary>
        /// Result of the most recent PostData call: a DataTable, a Dictionary&lt;string,string&gt;,
        /// a string or a boxed bool, depending on the convertType requested, or null on failure.
        /// </summary>
        protected object _postResult;
        /// <summary>
        /// Server message from PostData. It is written only on some paths, so after a call it may
        /// still hold the message of an earlier request.
        /// </summary>
        protected string _postErr;
        /// <summary>
        /// Selects the CardNum code and is also the key, via ToString, into
        /// PubParams.authCardEdits.CardAndAuthEdit during Load.
        /// </summary>
        private enumCardType _cardType;
        private string _postUrl;
        private string _dataJson;
        /// <summary>
        /// Starts as true; only read back through the bHasAuth property in this class.
        /// </summary>
        private bool _bHasAuth = true;
        /// <summary>
        /// When true, DataIsChange reports no change, whatever the data tables contain.
        /// </summary>
        private bool _bclosed;
        /// <summary>
        /// Base address that btn_GetAvaQty combines with "/common/query"; it starts as an empty
        /// string, not null.
        /// </summary>
        private string _oriUrl = "";   // http请求需要的url
        /// <summary>
        /// setvouchState compares this against two bill names to decide which audit permission code
        /// limits editing.
        /// </summary>
        protected string _billnum;
        protected string strTmp;

        public bool isAuditing;
        #region 单据父类重写的公用函数
        // 处理参照返回信息【插入参照按钮】之后 应处理的行业相关的难信息
        protected virtual void EBCtrl_eventTxtKeyDownHanleCtl(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// 需要RibbonButton 重写父类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void RibbonButton_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        // 处理【插入行】之后 应处理的行业相关的难信息
        protected virtual void ProcessAfterAddLine(int row)
        {

        }

        #region 保存相关
        /// <summary>
        /// Returns false in the base class; derived forms supply the real pre-save validation.
        /// </summary>
        protected virtual bool SaveCheck() // 需要保存后重写
        {
            return false;
        }
        protected virtual bool SaveVoucher()
        {
            return false;
        }
        #endregion
        #region 参照回写相关
        /// <summary>
        /// The base returns null. FillRowByNoInterfaceRefer passes this value straight to
        /// FillBodyAfterReferMultiLine, so overrides of that method must accept a null field map.
        /// </summary>
        protected virtual Dictionary<string, string> GetRefReturnFields(string refid, string fieldname)
        {
            return null;
        }



        // 刷新所有数据:需要参照后刷新数据的需要重写父类
        protected virtual void RefreshData()
        {

        }

        /// <summary>
        /// Attached to each FrmPopDevRef opened by EBCtrl_eventReferClicked, so it runs while that
        /// modal popup is still open, when the user confirms a choice.
        /// </summary>
        protected virtual void Frm_eventFrmReferOKClicked(string refId, bool bHeader, int row, string fieldname, DataTable dtReturn)
        {

        }
        #endregion

        #region ==============================　单据事件
        /// <summary>
        /// Attached to EBCtrl by SetCtrlEvent; ret is passed by ref so an override can report a
        /// result back to the control.
        /// </summary>
        protected virtual void EBCtrl_eventHeadValueChanged(string fieldName, string fieldValue, string fieldOldValue, ref int ret)
        {
        }
        /// <summary>
        /// Unlike the header version, fieldValue is passed by ref here, so an override can replace
        /// the value being written to the body cell.
        /// </summary>
        protected virtual void EBCtrl_eventBodyValueChanged(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret)
        {
        }
        protected virtual void EBCtrl_eventAfterDelLine(int row)
        {
        }
        protected virtual void EBCtrl_eventFocusedCellChanged(int row, string fieldname)
        {
        }

        #endregion ==============================　单据事件
        #endregion

        /// <summary>
        /// Construction only creates controls and defaults; data display, event wiring and state
        /// setting all wait for the Load event.
        /// </summary>
        public FrmVoucherBase()
        {
            InitializeComponent();
            Voucher = this.EBCtrl;
            isAuditing = false;
            isSplitSave = false;
            this.actionMatch = "";
            // The loading indicator receives this form, so it is tied to this window's lifetime.
            this._loading = new WaitForm_SetDescription.Loading(this);
        }


        #region 属性部分
        //创建页面按钮
        private void InitBar()
        {
            // The operation type and menu code are fixed here rather than taken from cardType, so
            // every form that calls InitBar gets the same toolbar menu.
            string operType = "RefundSourceDoc";
            string menuCode = "NewEB1046";
            RibbonToolBar ribbonTool = new RibbonToolBar();
            ribbonTool.Height = 22;
            ribbonTool.Dock = DockStyle.Fill;
            // Every toolbar click is routed to BarOnItemCommonClick, whose body is empty in this
            // class.
            ribbonTool.ItemCommonClick += new ItemClickEventHandler(BarOnItemCommonClick);
            ribbonTool.cFormCode = menuCode;
            ribbonTool.enumType = operType;
            ribbonTool.cPageName = this.Name;
            ribbonTool.InitMenu();
            // Places the toolbar in row 0, column 0 of the table layout; the designer sizes that
            // row to an absolute 23 pixels, and the voucher panel sits in row 1.
            DevExpress.XtraLayout.LayoutControlItem item = this.layoutControl1.AddItem("按钮", ribbonTool);
            item.TextVisible = false;
            item.OptionsTableLayoutItem.RowIndex = 0;
            item.OptionsTableLayoutItem.ColumnIndex = 0;
        }

        //点击页面按钮事件
        private void BarOnItemCommonClick(object sender, ItemClickEventArgs itemClickEventArgs)
        {
        }


        //当前窗体主要操作对象
        public SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper
        {
            get { return _helper; }
            set
            {
                _helper = value;
            }
        }
        //当前页面的类型
        public enumCardType cardType
        {
            get { return _cardType; }
            set
            {
                _cardType = value;
            }
        }

        public bool bAdd { get; set; }   // true:新增单据 false：打开单据


        /// <summary>
        /// Maps cardType to a card code for PubFuncList.IsSimpleFillAllReturnField: replenish gives
        /// "EB30", refundsource gives "EB07", and every other value, including the default, gives
        /// "EB08".
        /// </summary>
        protected string CardNum
        {
            get
            {
                if (this.cardType == enumCardType.replenish)
                    return "EB30";
                else if (this.cardType == enumCardType.refundsource)
                    return "EB07";
                else
                    return "EB08";
            }
        }

        public string postUrl
        {
            set { _postUrl = value; }
            get { return _postUrl; }
        }

        public bool bHasAuth
        {
            set { _bHasAuth = value; }
            get { return _bHasAuth; }
        }

        public string dataJson
        {
            set { _dataJson = value; }
            get { return _dataJson; }
        }

        public bool bclosed
        {
            set { _bclosed = value; }
            get { return _bclosed; }
        }

        public string oriUrl
        {
            set { _oriUrl = value; }
            get { return _oriUrl; }
        }
        #endregion

        //页面local加载的时候设置页面控件的大小
        public void SetLayoutControl()
        {
            // BeginUpdate and EndUpdate group the column changes into a single relayout. Column 0
            // becomes 100 percent and column 1 an absolute 0 pixels, replacing the designer's
            // 85/15 percent split so the content gets the full width.
            layoutControl1.BeginUpdate();
            //row0
            //row0 0
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].SizeType = System.Windows.Forms.SizeType.Percent;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].Width = 100;

            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = System.Windows.Forms.SizeType.Absolute;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].Width = 0;

            this.layoutControl1.EndUpdate();
        }

        public void SetMeVisible(bool bVisible)
        {
            this.EBCtrl.SetMeVisible(bVisible);
        }

        /// <summary>
        /// Virtual so that subclasses can add their own control changes when the voucher moves
        /// between edit and browse.
        /// </summary>
        protected virtual void SetVoucherState(EBVoucherState state)
        {
            this.Voucher.SetVoucherState(state);
        }

        protected virtual void ShowVouch()
        {
        }

        protected virtual void ShowVouchMatch()
        {
            
        }

        /// <summary>
        /// 窗口加载时，填充单据数据，设置控件状态 。【根据DataTable对象是不是为NULL来判断是增加还是编辑】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmVoucher_Load(object sender, EventArgs e)
        {
            // Any exception from loading, wiring or permission checks is logged and shown in a
            // message box, and the form stays open in whatever state it had reached.
            try
            {
                PubFuncList.LogInfo("FrmVoucher_Load Begin");
                // 填充单据数据
                if (this.actionMatch == "refundmatch")
                {
                    this.ShowVouchMatch();
                }
                else
                {
                    this.ShowVouch();
                }
                // Runs after the data is shown and before the state is set. The order of the
                // SetVoucherState calls matters: edit is set first, and the later permission
                // checks can only lower it to browse.
                SetCtrlEvent();
                SetVoucherState(EBVoucherState.edit);

                #region 权限控制页面控件状态

                // Only lowers the state when the map exists, contains cardType's name, and maps it
                // to false. For example, with cardType replenish mapped to false, bAdd false and
                // actionMatch "", the voucher becomes read-only; a new voucher or a refund match
                // stays editable.
                if (PubParams.authCardEdits != null && PubParams.authCardEdits.CardAndAuthEdit.ContainsKey(cardType.ToString()) && !PubParams.authCardEdits.CardAndAuthEdit[cardType.ToString()])
                {
                    if (actionMatch != "refundmatch" && !bAdd)
                    {
                        SetVoucherState(EBVoucherState.browse);
                    }
                }

                #endregion

                PubFuncList.LogInfo("FrmVoucher_Load End");
                this.SetMeVisible(true);
                // Runs last, so the bill-specific audit permissions can switch even new or
                // matching vouchers to browse.
                setvouchState();
            }
            catch (Exception err)
            {
                Logger.LogErr("ERR: e2.Message = " + err.Message + " e2.StackTrace = " + err.StackTrace);
                PubFuncVoucher.MsgBox(err.Message);
            }
        }
        private void setvouchState()
        {
            // Administrators skip the per-bill audit checks, so their voucher keeps whatever state
            // Load left it in.
            if (PubFuncYH.bAdmin)
                return;
            // For "ec_refundorder", the user needs the EnumRefundOrder.audit code in authCodeList;
            // for "ec_refundorderJD", EnumRefundOrderJD.auditmanual. Any other bill number is left
            // unchanged.
            if(_billnum == "ec_refundorder")
            {
                if (!PubFuncYH.authCodeList.Contains(EnumRefundOrder.audit.ToString()))
                {
                    Voucher.SetVoucherState(EBVoucherState.browse);
                }
            }
            if (_billnum == "ec_refundorderJD")
            {
                if (!PubFuncYH.authCodeList.Contains(EnumRefundOrderJD.auditmanual.ToString()))
                {
                    Voucher.SetVoucherState(EBVoucherState.browse);
                }
            }
        }
        /// <summary>
        /// Each handler is removed before it is added. Removing a delegate that was never attached
        /// does nothing, so repeated calls still leave exactly one subscription per event and each
        /// handler runs once.
        /// </summary>
        private void SetCtrlEvent()
        {
            this.EBCtrl.eventFillEBRefCtrl -= new SelsaRo.U8.OrderCenter.VoucherControl.EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            this.EBCtrl.eventReferClicked -= new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            this.EBCtrl.eventReferDataSelected -= new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            this.EBCtrl.eventHeadValueChanged -= new EBControl.HeadValueChangedHandle(EBCtrl_eventHeadValueChanged);
            this.EBCtrl.eventBodyValueChanged -= new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            this.EBCtrl.eventFocusedCellChanged -= new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);
            this.EBCtrl.eventAfterDelLine -= new EBControl.AfterDelLineHandle(EBCtrl_eventAfterDelLine);
            this.EBCtrl.eventTxtKeyDownHanleCtl -= new EBControl.TxtKeyDownHanleCtl(EBCtrl_eventTxtKeyDownHanleCtl);

            this.EBCtrl.eventFillEBRefCtrl += new SelsaRo.U8.OrderCenter.VoucherControl.EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            this.EBCtrl.eventReferClicked += new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            this.EBCtrl.eventReferDataSelected += new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            this.EBCtrl.eventHeadValueChanged += new EBControl.HeadValueChangedHandle(EBCtrl_eventHeadValueChanged);
            this.EBCtrl.eventBodyValueChanged += new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            this.EBCtrl.eventFocusedCellChanged += new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);
            this.EBCtrl.eventAfterDelLine += new EBControl.AfterDelLineHandle(EBCtrl_eventAfterDelLine);
            this.EBCtrl.eventTxtKeyDownHanleCtl += new EBControl.TxtKeyDownHanleCtl(EBCtrl_eventTxtKeyDownHanleCtl);
        }

        /// <summary>
        /// resize时设置界面控件大小
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // Resizes the panel and voucher before the base resize logic runs.
            ResezeControl();
            base.OnResize(e);
        }

        private void ResezeControl()
        {
            // The panel is offset 77 pixels down from the top. For example, a form 800 pixels tall
            // gives a panel 723 pixels tall with Top at 77, and EBCtrl then takes that same 723 by
            // full-width area.
            int TopEB = 0;
            int heightAuthInfo = 77;

            EBPanel.Width = this.Width;
            EBPanel.Height = this.Height - TopEB - heightAuthInfo;
            EBPanel.Left = 0;
            EBPanel.Top = TopEB + heightAuthInfo;

            this.EBCtrl.Width = EBPanel.Width;
            this.EBCtrl.Height = EBPanel.Height;
            this.EBCtrl.Left = 0;
            this.EBCtrl.Top = 0;
        }

        /// <summary>
        ///http请求返回集合
        /// </summary>
        /// <param name="para">数据</param>
        public void PostData(Dictionary<string, string> para, convertType ctype, string flag = "")
        {
            // Both dictionary overloads only serialize their argument to JSON with Newtonsoft and
            // delegate to the string overload, so all three behave the same after serialization.
            string spara = JsonConvert.SerializeObject(para);
            PostData(spara, ctype, flag);
        }

        public void PostData(Dictionary<string, object> para, convertType ctype, string flag = "")
        {
            string spara = JsonConvert.SerializeObject(para);
            PostData(spara, ctype, flag);
        }
        public void PostData(string jsonpara, convertType ctype, string flag = "")
        {
            string strResult = string.Empty;
            // _postResult is cleared before the request, so it is null after any failure,
            // including the "error" reply from helper.post; _postErr is not cleared.
            _postResult = null;

            strResult = helper.post(postUrl, "", jsonpara);
            // helper.post signals transport failure with the literal string "error". In that case
            // no branch runs, _postResult stays null and _postErr keeps its previous value.
            if (strResult != "error")
            {
                if (ctype == convertType.toDataTable)
                {
                    JsonResult<DataTable> jsonResult = ParseTools.Parsemsg<DataTable>(strResult);
                    // Success for a DataTable needs code 1 and an empty msg. A reply with code 1
                    // and a non-empty msg is treated as a failure: its msg goes to _postErr and
                    // the data is dropped.
                    if (jsonResult.code == 1 && String.IsNullOrEmpty(jsonResult.msg))
                    {
                        _postResult = jsonResult.data;
                    }
                    else
                    {
                        _postErr = jsonResult.msg;
                        _postResult = null;
                    }
                }
                else if (ctype == convertType.toDictionary)
                {
                    JsonResult<Dictionary<string, string>> jsonResult = ParseTools.Parsemsg<Dictionary<string, string>>(strResult);
                    // For dictionaries, code 1 alone means success, and msg is copied even then.
                    // On failure, passing flag "needresult" keeps the returned data in _postResult
                    // next to the error message.
                    if (jsonResult.code == 1)
                    {
                        _postResult = jsonResult.data;
                        _postErr = jsonResult.msg;
                    }
                    else
                    {
                        _postErr = jsonResult.msg;
                        if (flag == "needresult")
                            _postResult = jsonResult.data;
                        else
                            _postResult = null;
                    }
                }
                else if (ctype == convertType.toString)
                {
                    JsonResult<string> jsonResult = ParseTools.Parsemsg<string>(strResult);

                    if (jsonResult.code == 1)
                    {
                        _postResult = jsonResult.data;
                        _postErr = jsonResult.msg;
                    }
                    else
                    {
                        _postErr = jsonResult.msg;
                        _postResult = null;
                    }
                }
                else if (ctype == convertType.toBoolean)
                {
                    // A successful call stores a boxed bool, so callers must tell null (the
                    // request failed) apart from false (the server answered false).
                    JsonResult<bool> jsonResult = ParseTools.Parsemsg<bool>(strResult);
                    if (jsonResult.code == 1 && String.IsNullOrEmpty(jsonResult.msg))
                    {
                        _postResult = jsonResult.data;
                    }
                    else
                    {
                        _postErr = jsonResult.msg;
                        _postResult = null;
                    }
                }

            }
        }

        /// <summary>
        /// 单据关闭前的处理事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // SaveBeforeClose always returns true here, so closing always goes on; a false result
            // would set e.Cancel and keep the form open.
            if (SaveBeforeClose())
                base.OnClosing(e);
            else
                e.Cancel = true;
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <returns>true:关闭窗体</returns>
        private bool SaveBeforeClose()
        {
            return true;
        }
        //根据数据是否发生变化来决定能否关闭之前是否弹出提示
        private bool DataIsChange()
        {
            // Reports no change when either table is missing or bclosed is set. Otherwise it calls
            // ProtectUnLoad on EBCtrl, then treats any added, modified or deleted row, shown by a
            // non-null GetChanges, as a change.
            if (this.dtHeadData == null || this.dtBodyData == null)
                return false;
            if (this.bclosed) return false;

            this.EBCtrl.ProtectUnLoad();
            return (this.dtHeadData.GetChanges() != null || this.dtBodyData.GetChanges() != null);
        }



        /// <summary>
        /// 点击参照按钮前的处理事件
        /// </summary>
        /// <param name="refid"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldvalue"></param>
        /// <param name="bCtrlInnerProcess">true=控件继续处理参照</param>
        void EBCtrl_eventReferClicked(string refid, bool bHeader, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess)
        {
            PubFuncList.LogInfo("单据处理参照  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            // 参照自定义单据和常用输入使用UI参照
            if (!bHeader && (PubFuncVoucher.isNeedOutRef(refid) || (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))))
            {
                // 对指定字段不采用UI参照控件，而是直接填入
                if (fieldname == "product_code" || fieldname == "product_name"
                    || fieldname == "recode"      || fieldname == "Whouse_Name"
                    || fieldname == "Shop_Name"   || fieldname == "product_skucode"
                    || fieldname == "cWhCode"     || fieldname == "Whouse_Code"
                    || fieldname.Contains("CustomItem_define")
                    || fieldname == "Warehouse_code"
                    || fieldname == "provider_Code"
                    || (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define")))
                {
                    FrmPopDevRef frm = new FrmPopDevRef();
                    PubFuncList.LogInfo("FrmVoucher EBCtrl_eventReferClicked FrmPopDevRef Begin");
                    // The popup receives the session id and this form's helper, so its queries run
                    // under the same session and HTTP client.
                    frm.InitPara(refid, bHeader, row, fieldname, fieldvalue, "", PubFuncYH.SessionId, helper, "");
                    // The popup is a new instance each time; the remove-then-add only guards
                    // against a second subscription of the same handler.
                    frm.eventFrmReferOKClicked -= new FrmPopDevRef.FrmReferOKClickedHandle(Frm_eventFrmReferOKClicked);
                    frm.eventFrmReferOKClicked += new FrmPopDevRef.FrmReferOKClickedHandle(Frm_eventFrmReferOKClicked);
                    PubFuncList.LogInfo("FrmVoucher EBCtrl_eventReferClicked FrmPopDevRef Before SHowDialog");
                    // ShowDialog blocks until the popup closes, so any Frm_eventFrmReferOKClicked
                    // call happens before this method returns.
                    frm.ShowDialog(this);
                    PubFuncList.LogInfo("FrmVoucher EBCtrl_eventReferClicked FrmPopDevRef End");
                }
                // False tells EBCtrl not to run its own lookup after this handler. The
                // "u8c-userdefine.pb_userdefine" refid is the one exception and still gets the
                // control's lookup.
                bCtrlInnerProcess = false;
                if ("u8c-userdefine.pb_userdefine" == refid)
                    bCtrlInnerProcess = true;

            }
            // Runs for header and body alike and comes after the block above. For example, a body
            // field named "CustomItem_define1" first opens the popup, then still has
            // bCtrlInnerProcess set back to true.
            if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
            {
                bCtrlInnerProcess = true;
            }
        }
        /// <summary>
        /// Acts only on body "citemcode" and "citemname"; every other field returns true untouched.
        /// An empty value fills the row with a null table; no match shows a message and returns
        /// false; a match fills from the first row, writes that row's field value back through the
        /// ref parameter and clears focus.
        /// </summary>
        public bool FillRowByNoInterfaceRefer(string refid, bool bHeader, int row, string fieldname, ref string fieldvalue)
        {
            try
            {
                DataTable dt = null;

                if (!bHeader && (fieldname == "citemcode" || fieldname == "citemname"))
                {
                    // 如果未输入值直接填充空
                    if (fieldvalue == "")
                    {
                        // dt is still null here, so the override receives a null table together
                        // with bOnlyFirstLine true.
                        FillBodyAfterReferMultiLine(row, fieldname, dt, GetRefReturnFields(refid, fieldname), true);
                        return true;
                    }
                    dt = PubFuncList.GetPopDevRefNoInterfaceData(refid, bHeader, row, fieldname, fieldvalue);
                    if (dt.Rows.Count == 0)
                    {
                        PubFuncVoucher.MsgBox("没有找到匹配的数据源。");
                        return false;
                    }
                    FillBodyAfterReferMultiLine(row, fieldname, dt, GetRefReturnFields(refid, fieldname), true);
                    fieldvalue = dt.Rows[0][fieldname].ToString();
                    EBCtrl.SetFocusNull();
                    return true;
                }
                return true;
            }
            catch (Exception e2)
            {
                Logger.LogErr("ERR: e2.Message = " + e2.Message + " e2.StackTrace = " + e2.StackTrace);
                // throw e2 rethrows with a new stack trace starting here; the original trace is
                // only in the log line above.
                throw e2;
            }
        }
        protected virtual void FillBodyAfterReferMultiLine(int row, string fieldname, DataTable dtReturn, Dictionary<string, string> returFields, bool bOnlyFirstLine)
        {

        }

        // SQL字符串值转义
        private static string SqlQuote(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example a'b becomes a''b, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        #region 参照相关
        /// <summary>
        /// 参照前填充参照控件相关信息
        /// </summary>
        /// <param name="refControl"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldvalue"></param>
        void EBCtrl_eventFillEBRefCtrl(EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            // Every lookup gets the base URL, CS data source, shared helper, edited field name and
            // header flag before any refid-specific condition is set.
            PubFuncList.LogInfo("填充参照控件  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            refControl.OriUrl = ListCommon.oriUrl;
            refControl.SourceFrom = DataSourceFrom.CS;
            refControl.m_Helper = PubFuncYH.helper;
            refControl.editFieldName = fieldname;
            refControl.bHeader = bHeader;
            string tmpfilldstr = "";
            // The batch lookup starts with a subquery limited to batches on shipment details of
            // the trade whose tid matches the header. An AND clause is then added for cinvcode and
            // for each of cfree1 to cfree10 that is not empty; for example, cinvcode A1 and cfree2
            // red give "... and cinvcode = 'A1' and cfree2 = 'red'".
            if ((refControl.RefId == "ref_batch") && (fieldname == "cbatch"))
            {
                string cinvcode = EBCtrl.GetBodyDataTableValue(row, "cinvcode");
                string tradeId = EBCtrl.GetHeadValue("tid");
                refControl.Condition = " cbatch in (select s.cbatch from eb_shipdetail s inner join eb_trade t on t.autoid = s.parentid  and t.tid ='" + SqlQuote(tradeId) + "') ";
                if (cinvcode != "")
                    refControl.Condition = refControl.Condition + " and cinvcode = '" + SqlQuote(cinvcode) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree1");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree1 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree2");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree2 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree3");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree3 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree4");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree4 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree5");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree5 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree6");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree6 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree7");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree7 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree8");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree8 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree9");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree9 = '" + SqlQuote(tmpfilldstr) + "'";
                tmpfilldstr = EBCtrl.GetBodyDataTableValue(row, "cfree10");
                if (tmpfilldstr != "")
                    refControl.Condition = refControl.Condition + " and cfree10 = '" + SqlQuote(tmpfilldstr) + "'";
            }
            else if ((refControl.RefId == "ref_item_plat") && (fieldname == "citemcode"))   // 可以根据实际需求修改。fieldname也可以作为refid传入下级的UI控件里
            {

                string tid = EBCtrl.GetHeadValue("tid");
                // Unlike the other conditions, this one begins with " and ", so the lookup control
                // appends it to a where clause of its own.
                refControl.Condition = " and tid = '" + SqlQuote(tid) + "'";
            }
            // The city lookup is filtered to the chosen province. With no province set, the
            // condition is reset to empty, so a filter left over from an earlier lookup does not
            // apply.
            if ((refControl.RefId == "ref_city") && (fieldname == "receiver_city"))
            {
                tmpfilldstr = EBCtrl.GetHeadValue("cProvinceID");
                if (tmpfilldstr != "")
                    refControl.Condition = "cpcodeid='" + SqlQuote(tmpfilldstr) + "'";
                else
                    refControl.Condition = "";
            }
            // Same pattern one level down: districts are limited to the selected city, or
            // unfiltered when no city is set.
            if ((refControl.RefId == "ref_area") && (fieldname == "receiver_district"))
            {
                tmpfilldstr = EBCtrl.GetHeadValue("cCityID");
                if (tmpfilldstr != "")
                    refControl.Condition = "cpcodeid='" + SqlQuote(tmpfilldstr) + "'";
                else
                    refControl.Condition = "";
            }
        }

        /// <summary>
        /// 所有参照返回的封装，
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
                Logger.LogInfo("单据参照返回数据集 开始  bHeader = " + bHeader.ToString() + "   row = " + row.ToString() + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                string tmpfilldstr = "";
                // Reset here so that only errors from this one return are collected and shown at
                // the end.
                errInfo = "";
                DataTable dsm;
                string refid = refControl.RefId.ToLower();
                DataTable dtReturn = refControl.ResultData;
                string Jsonstr = refControl.JsonStr;
                // 参照未返回数据
                if (dtReturn == null || dtReturn.Rows.Count < 1)
                {
                    Logger.LogErr("单据参照返回数据集为空。refId=" + refid + "  bHeader = " + bHeader.ToString() + "  row = " + row.ToString() + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                    return;
                }

                // When the card code, side, field and refid qualify for a simple fill, each
                // returned column is copied from the first row only into the same-named header or
                // body column. Returned columns with no matching column are logged and skipped.
                if (PubFuncList.IsSimpleFillAllReturnField(CardNum, bHeader, fieldname, refid))
                {
                    // 把返回的信息逐项赋值到对应的表头及表体项目后退出
                    foreach (DataColumn col in dtReturn.Columns)
                    {
                        string FilledColName = "";
                        FilledColName = col.ColumnName;

                        if (bHeader && dtHeadData.Columns.Contains(FilledColName))
                        {
                            EBCtrl.SetHeadValue_NoTrigger(FilledColName, PubFuncVoucher.ConvertToString(dtReturn.Rows[0][FilledColName]), ref errInfo);
                        }
                        else if (bHeader == false && dtBodyData.Columns.Contains(FilledColName))
                        {
                            EBCtrl.SetBodyValue_NoTrigger(row, FilledColName, PubFuncVoucher.ConvertToString(dtReturn.Rows[0][FilledColName]), ref errInfo);
                        }
                        else
                        {
                            Logger.LogErr("参照信息填充失败，提供的数据表不包括参照返回的" + FilledColName + "字段。bHeader =" + bHeader.ToString() + " refid =" + refid + " fieldname =" + fieldname + "  FilledColName = " + FilledColName);
                        }
                    }
                    // Choosing an express company by name clears the header's express code.
                    if (fieldname == "cexpressconame")
                        EBCtrl.SetHeadValue_NoTrigger("cexpresscode", "", ref errInfo);

                }
                else
                {
                    if (bHeader)
                    {
                        #region hander
                        // Setting a province also clears city and district ids and names, so a
                        // city from another province is not kept.
                        if (refid == "ref_province")
                        {
                            EBCtrl.SetHeadValue_NoTrigger("cprovinceid", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["ccodeID"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_state", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["vsimplename"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("ccityid", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_city", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("ccontyid", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_district", "", ref errInfo);
                        }

                        if (refid == "ref_city")
                        {
                            EBCtrl.SetHeadValue_NoTrigger("ccityid", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["ccodeID"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_city", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["vsimplename"]), ref errInfo);
                            // When no province is set yet, the city row's cpcodeid is looked up in
                            // hr_ct007 and its ccodeID and vsimplename fill the province fields.
                            // The district is cleared in every case.
                            if (EBCtrl.GetHeadValue("cProvinceID") == "")
                            {
                                tmpfilldstr = PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["cpcodeid"]);
                                dsm = PubFuncList.GetDataTable("select top 1 ccodeid ,vdescription,vsimplename,cpcodeid from hr_ct007  where ccodeid='" + SqlQuote(tmpfilldstr) + "'", "");
                                EBCtrl.SetHeadValue_NoTrigger("cprovinceid", PubFuncVoucher.ConvertToString(dsm.Rows[0]["ccodeID"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("receiver_state", PubFuncVoucher.ConvertToString(dsm.Rows[0]["vsimplename"]), ref errInfo);
                            }
                            EBCtrl.SetHeadValue_NoTrigger("ccontyid", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_district", "", ref errInfo);
                        }
                        if (refid == "ref_area")
                        {
                            EBCtrl.SetHeadValue_NoTrigger("ccontyid", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["ccodeID"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_district", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["vsimplename"]), ref errInfo);
                            // When no city is set, the hierarchy is walked up two levels: the
                            // district's cpcodeid gives the city row, and that row's cpcodeid
                            // gives the province row. Each level fills its id and name.
                            if (EBCtrl.GetHeadValue("ccityid") == "")
                            {
                                tmpfilldstr = PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["cpcodeid"]);
                                dsm = PubFuncList.GetDataTable("select top 1 ccodeid ,vdescription,vsimplename,cpcodeid from hr_ct007  where ccodeid='" + SqlQuote(tmpfilldstr) + "'", "");
                                EBCtrl.SetHeadValue_NoTrigger("ccityid", PubFuncVoucher.ConvertToString(dsm.Rows[0]["ccodeID"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("receiver_city", PubFuncVoucher.ConvertToString(dsm.Rows[0]["vsimplename"]), ref errInfo);
                                tmpfilldstr = PubFuncVoucher.ConvertToString(dsm.Rows[0]["cpcodeid"]);
                                dsm = PubFuncList.GetDataTable("select top 1 ccodeid ,vdescription,vsimplename,cpcodeid from hr_ct007  where ccodeid='" + SqlQuote(tmpfilldstr) + "'", "");
                                EBCtrl.SetHeadValue_NoTrigger("cprovinceid", PubFuncVoucher.ConvertToString(dsm.Rows[0]["ccodeID"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("receiver_state", PubFuncVoucher.ConvertToString(dsm.Rows[0]["vsimplename"]), ref errInfo);
                            }
                        }

                        if (refid == "ref_expressco")
                        {
                            EBCtrl.SetHeadValue_NoTrigger("cexpresscoid", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["oid"]), ref errInfo);   // 物流公司
                        }
                        // For custom define fields, the value written is the row's "name" column
                        // when the lookup returned no JSON, and its "id" column when it did.
                        if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
                        {
                            if (string.IsNullOrEmpty(Jsonstr))
                            {
                                if (dtReturn != null && dtReturn.Rows.Count > 0)
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(fieldname, PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["name"]), ref errInfo);
                                }
                                else
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(fieldname, "", ref errInfo);
                                }
                            }
                            else
                            {
                                if (dtReturn != null && dtReturn.Rows.Count > 0)
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(fieldname, PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["id"]), ref errInfo);
                                }
                                else
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(fieldname, "", ref errInfo);
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {

                        #region body
                        // 商品编码库存式参照   【返回多个值】
                        if (refid == "ref_itemnopto" || refid == "ref_item")
                        {
                            // Item lookups fill three body cells from the first returned row: OID
                            // into num_iid, plus item code and name.
                            EBCtrl.SetBodyValue_NoTrigger(row, "num_iid", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["OID"]), ref errInfo);
                            EBCtrl.SetBodyValue_NoTrigger(row, "citemcode", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["cItemCode"]), ref errInfo);
                            EBCtrl.SetBodyValue_NoTrigger(row, "citemname", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["cItemName"]), ref errInfo);
                        } // 批次参照
                        else if (refid == "ref_batch")
                        {
                            EBCtrl.SetBodyValue_NoTrigger(row, "cbatch", PubFuncVoucher.ConvertToString(dtReturn.Rows[0]["cbatch"]), ref errInfo);
                        }
                        #endregion
                    }
                }

                // All errors from the writes above are shown together in one message box.
                if (errInfo != "")
                {
                    PubFuncVoucher.MsgBox(errInfo);
                }
                Logger.LogInfo("单据参照返回数据集 结束  bHeader = " + bHeader.ToString() + "   row = " + row.ToString() + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }
        #endregion [End]  参照相关
        #region 工具条按钮

        private void btn_GetAvaQty_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                Logger.LogInfo("FrmVoucher 获取现存量 Begin");
                string selfid = EBCtrl.GetHeadValue("autoid");
                // This overwrites _postUrl, which stays in place, so later PostData calls also
                // target the query endpoint unless postUrl is set again.
                _postUrl = this._oriUrl + "/common/query"; ;
                Dictionary<string, string> tmppara = new Dictionary<string, string>();
                // The header autoid is quoted into the stored-procedure call, and the session key
                // goes with the SQL text.
                tmppara.Add("SqlStr", "exec usp_getvouchstock '" + SqlQuote(selfid) + "'");
                tmppara.Add("SessionKey", PubFuncYH.SessionId);

                PostData(tmppara, convertType.toDataTable);
                DataTable dt = new DataTable();
                if (_postResult != null)
                {
                    dt = (DataTable)_postResult;
                    if (dt.Rows.Count > 0)
                    {
                        // Each body row with an autoid is matched to a result row by autoid
                        // through a RowFilter. For example, body row 2 with autoid 15 and a result
                        // row with autoid 15 and iavaqty 8 sets row 2's iquantity to "8". Rows
                        // with no match keep their quantity.
                        for (int i = 0; i < EBCtrl.GetRowsCount(); i++)
                        {
                            string lseid = EBCtrl.GetBodyValue(i, "autoid");
                            if (string.IsNullOrEmpty(lseid))
                                continue;
                            // The filter is built without quotes, so it compares autoid as a
                            // number and depends on the body autoid being numeric text.
                            dt.DefaultView.RowFilter = "autoid =" + lseid;
                            if (dt.DefaultView.Count > 0)
                            {
                                EBCtrl.SetBodyValue_NoTrigger(i, "iquantity", dt.DefaultView[0]["iavaqty"].ToString(), ref errInfo);   // 发货数量
                            }
                        }
                    }
                }
                Logger.LogInfo("FrmVoucher 获取现存量 End");
            }
            catch (Exception err)
            {
                Logger.LogInfo("FrmVoucher 获取现存量 Err:" + err.Message);
                PubFuncVoucher.MsgBox(err.Message);
            }
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// Nests tmppara under "AutoidUtfsDic" and adds the session key. Dictionary.Add throws if
        /// paras already holds either key, so this can be called only once per parameter
        /// dictionary.
        /// </summary>
        protected static void AddSessionKey(Dictionary<string, string> tmppara, Dictionary<string, object> paras)
        {
            paras.Add("AutoidUtfsDic", tmppara);
            paras.Add("SessionKey", PubFuncYH.SessionId);
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases designer components only on an explicit dispose, then lets the base form
        /// release its controls.
        /// </summary>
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
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.EBPanel = new System.Windows.Forms.Panel();
            this.EBCtrl = new SelsaRo.U8.OrderCenter.VoucherControl.EBControl();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemA = new DevExpress.XtraLayout.LayoutControlItem();
            this.EBPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemA)).BeginInit();
            this.SuspendLayout();
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 2;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // EBPanel
            // 
            this.EBPanel.Controls.Add(this.EBCtrl);
            this.EBPanel.Location = new System.Drawing.Point(2, 25);
            this.EBPanel.Name = "EBPanel";
            this.EBPanel.Size = new System.Drawing.Size(1053, 401);
            this.EBPanel.TabIndex = 3;
            // 
            // EBCtrl
            // 
            this.EBCtrl.AutoWrap = false;
            this.EBCtrl.BodyData = null;
            this.EBCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EBCtrl.HeadData = null;
            this.EBCtrl.isAddFrm = null;
            this.EBCtrl.IsAutoColumn = true;
            this.EBCtrl.isnewaddrow = false;
            this.EBCtrl.LayOutType = SelsaRo.U8.OrderCenter.VoucherControl.EBVoucherLayOutType.standard;
            this.EBCtrl.Location = new System.Drawing.Point(0, 0);
            this.EBCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.EBCtrl.Name = "EBCtrl";
            this.EBCtrl.SelectOneRow = false;
            this.EBCtrl.Size = new System.Drawing.Size(1053, 401);
            this.EBCtrl.TabIndex = 2;
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.EBPanel);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(293, 161, 450, 400);
            this.layoutControl1.OptionsView.UseDefaultDragAndDropRendering = false;
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(1057, 428);
            this.layoutControl1.TabIndex = 4;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemA});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "Root";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 85D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition2.Width = 15D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2});
            rowDefinition1.Height = 23D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition2.Height = 100D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2});
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(1057, 428);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItemA
            // 
            this.layoutControlItemA.Control = this.EBPanel;
            this.layoutControlItemA.Location = new System.Drawing.Point(0, 23);
            this.layoutControlItemA.Name = "layoutControlItemA";
            this.layoutControlItemA.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItemA.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItemA.Size = new System.Drawing.Size(1057, 405);
            this.layoutControlItemA.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemA.TextVisible = false;
            // 
            // FrmVoucherBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1057, 428);
            this.Controls.Add(this.layoutControl1);
            this.Name = "FrmVoucherBase";
            this.Text = "单据";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FrmVoucher_Load);
            this.EBPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemA)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private System.Windows.Forms.Panel EBPanel;
        /// <summary>
        /// The designer's voucher control; the constructor also exposes it to subclasses as
        /// Voucher.
        /// </summary>
        private SelsaRo.U8.OrderCenter.VoucherControl.EBControl EBCtrl;
        /// <summary>
        /// Protected so that subclasses, like InitBar and SetLayoutControl here, can add items to
        /// the table layout and resize its columns.
        /// </summary>
        protected DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemA;
    }
}
