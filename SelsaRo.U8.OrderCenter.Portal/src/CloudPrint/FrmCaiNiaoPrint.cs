/*
 * Collects printer and template choices for up to three document kinds (express waybills, pick
 * lists and ship lists) for a set of order rows, then sends print requests through
 * CloudController, PubFuncYH and PrintController. The constructor removes duplicate rows by
 * cshipcode, loads the shop's express settings and reads the cached per-shop choices from XML.
 * Load applies the shop defaults to the three checkboxes, and their handlers fetch printers and
 * templates and restore the cached selections. Printing runs each checked kind on Task.Run while a
 * modal wait dialog blocks the UI thread until the task closes it; result texts collect in
 * _msgList and are shown before the refresh event fires and the form closes. The preview buttons
 * run a single kind synchronously and skip the status update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.Portal.Common;
using DevExpress.XtraBars;
using DevExpress.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static SelsaRo.U8.OrderCenter.CommonCls.DevTips;

namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint
{
    public partial class FrmCaiNiaoPrint : DevExpress.XtraEditors.XtraForm
    {
        #region 属性

        /// <summary>
        /// Rows to print after DealWith removes duplicates. Each row needs "id" and "pubts";
        /// "cshipcode" drives duplicate removal, numbering and sorting. dealWithDataTableBySort can
        /// replace this table with a reordered copy between print sections.
        /// </summary>
        public DataTable DtPrint { get; set; }
        /// <summary>
        /// Set only by InitPrintExPressTemplate (PinDuoDuo when waybillType is "6", otherwise
        /// CaiNiao). ExcutePrintToCNControl uses it to pick the express data builder and passes it
        /// to ExcutePrinterCmd for every print type.
        /// </summary>
        EnumExpressPrint enExpressPrint;
        /// <summary>
        /// 缓存数据
        /// </summary>
        DataTable cacheDt;
        /// <summary>
        /// 缓存数据文件名称
        /// </summary>
        string cacheDtFileName = "CacheDtPrintInfo";
        /// <summary>
        /// Mirrors of the three "print this kind" checkboxes. ChekPrintChk, the Init*Template
        /// methods, setDefalutValue and btnPrint_Click read these fields instead of the controls,
        /// so they must be updated together with Checked.
        /// </summary>
        bool _bChkPrintShip = false;
        bool _bChkPrintEx = false;
        bool _bChkPrintSaleOut = false;
        /// <summary>
        /// Assigned by the caller. For pick printing, when ConstClass.isCrossCompany is true and
        /// this list has entries, its ids replace the orderIds that GetValDic built from DtPrint.
        /// </summary>
        public List<string> _IdsAllList { get; set; }
        /// <summary>
        /// Mirror of chkCrossCompany; its new value is what ChkCrossCompanyOnCheckStateChanged
        /// passes to eventFrmCaiNiaoPrintPickingHandle.
        /// </summary>
        bool _bChkExpressCompany = false;
        /// <summary>
        /// Mirror of chkPostFee; sent as printpostfee "1" or "0" with ship documents when the
        /// template JSON has no such key.
        /// </summary>
        bool _bChkPostFee = false;
        /// <summary>
        /// Mirror of chkMegerNo; when true, pick requests carry mergeBySort "1".
        /// </summary>
        bool _bChkMegerNo = false;

        bool _bGrpShip = false;
        bool _bGrpPrint = false;
        bool _bGrpSaleOut = false;

        bool _bspanIsPrintPicking = false;

        bool _bchkCrossCompany = false;
        /// <summary>
        /// Starts as true, so GetValDic sends sortType 1 until chkSortByItem raises a state change.
        /// </summary>
        bool _bchkSortByItem = true;

        /// <summary>
        /// Set by the caller before the form loads. FrmCaiNiaoPrint_Load checks and locks
        /// chkCrossCompany from it and, with _iPrintCount above 1, turns pick printing off when it
        /// is true.
        /// </summary>
        public bool _bAllPick = false;
        /// <summary>
        /// Read only in FrmCaiNiaoPrint_Load: a value above 1 makes the pick checkbox follow
        /// !_bAllPick.
        /// </summary>
        public int _iPrintCount = 0;

        /// <summary>
        /// Printer names last read from the three printer combos; InitPrinter seeds them and every
        /// print or preview reads them again from the combos.
        /// </summary>
        string selectPrintShip = null;
        string selectPrintExp = null;
        string selectPrintSaleOut = null;

        public bool flagPrintJHD { get; set; }
        /// <summary>
        /// 出参
        /// </summary>
        public Dictionary<string, object> outParamsDic { get; set; }
        /// <summary>
        /// 是否已经写入了加单
        /// </summary>
        public bool baddpackagecount = false;

        /// <summary>
        /// Replaced by InitShopExpressInfo. shopId + expressId forms the cache key; cpCode filters
        /// waybill templates; waybillType "3" adds the extra combo values and "6" selects the
        /// PinDuoDuo path; logisticSource 1 enables the paper number.
        /// </summary>
        public Model.ShopExpressInfo _shopExpressInfo { get; set; }
        /// <summary>
        /// 等待提示框
        /// </summary>
        FrmWaitNew mWaitDailog = null;
        /// <summary>
        /// Created anew on each print click and filled from the background print tasks; ShowMsgFrm
        /// joins it, drops duplicate texts and then clears it.
        /// </summary>
        List<string> _msgList;
        #endregion
        #region 事件
        /// <summary>
        /// 打印完成后刷新
        /// </summary>
        public event FrmCaiNiaoPrintRereshHandle eventFrmCaiNiaoPrintReresh;
        /// <summary>
        /// Signature of the refresh event raised once btnPrint_Click has run all sections, just
        /// before the form closes.
        /// </summary>
        public delegate void FrmCaiNiaoPrintRereshHandle();

        /// <summary>
        /// Raised with the new cross-company state each time chkCrossCompany changes, including
        /// when FrmCaiNiaoPrint_Load sets it.
        /// </summary>
        public event FrmCaiNiaoPrintPickingHandle eventFrmCaiNiaoPrintPickingHandle;
        public delegate void FrmCaiNiaoPrintPickingHandle(bool isSpanIsPrintPicking);

        #endregion

        #region 构造函数
        /// <summary>
        /// Order matters: controls must exist before DealWith and InitFrm touch them.
        /// InitShopExpressInfo reads DtPrint.Rows[0], so dt needs at least one row that has a
        /// cshipcode column and an "id" value. cacheDt is loaded last, but before Load sets any
        /// checkbox, because the checkbox handlers call setDefalutValue, which reads it.
        /// </summary>
        public FrmCaiNiaoPrint(DataTable dt)
        {
            InitializeComponent();
            _shopExpressInfo = new Model.ShopExpressInfo();
            // Keeps one row per cshipcode, so later grouping and status updates see each shipment
            // once.
            DtPrint = DealWith(dt);
            InitFrm();
            InitShopExpressInfo();
            // Loads the saved printer and template choices from an XML file named by
            // cacheDtFileName in the SelectFieldInfo folder. A missing or empty result falls back
            // to an empty table with the expected columns, so UpdateDatatable and setDefalutValue
            // can always index by column name.
            cacheDt = CardFormFunc.ReadXml(cacheDtFileName, "\\SelectFieldInfo\\");
            if (cacheDt == null || cacheDt.Rows.Count == 0)
            {
                cacheDt = CreateDatatble();
            }
        }
        /// <summary>
        /// 去掉重复数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private DataTable DealWith(DataTable dt)
        {
            // Keeps the first row for each cshipcode value, in input order. Example: rows with
            // cshipcode A, B, A give rows 1 and 2. DBNull is not null, so its ToString() of ""
            // acts as one key and all rows without a code collapse into the first. If the column
            // is missing, no row is kept.
            DataTable dtResult = new DataTable();
            //协同发货单号集
            List<string> slist = new List<string>();
            List<DataRow> dataRows = new List<DataRow>();
            foreach (DataRow dr in dt.Rows)
            {
                string keyCol = "cshipcode";
                if (dt.Columns.Contains(keyCol) && dr[keyCol] != null)
                {
                    // List.Contains is a linear scan, so the check costs grow with the number of
                    // distinct codes.
                    if (!slist.Contains(dr[keyCol].ToString()))
                    {
                        dataRows.Add(dr);
                        slist.Add(dr[keyCol].ToString());
                    }
                }
            }
            dtResult = DataTableHelper.ToDataTable(dataRows.ToArray());
            return dtResult;
        }
        /// <summary>
        /// 初始化店铺
        /// </summary>
        void InitShopExpressInfo()
        {
            // Shop and express settings are fetched by the first row's id only; the remaining rows
            // are assumed to belong to the same shop and express. A code of "999" marks a failure:
            // the message is shown and the form closes.
            ShopExpress shopExpress = CloudController.GetShopExpressInfo(DtPrint.Rows[0]["id"].ToString());
            if (shopExpress.code == "999")
            {
                DevTips.ShowMsg(shopExpress.message, MsgType.Error);
                Close();
                return;
            }
            _shopExpressInfo = shopExpress.shopExpressInfo;
            // Shows which shop and express company the printing applies to.
            lblShopName.Text = "当前店铺：" + shopExpress.shopExpressInfo.shopName + "  快递公司：" + shopExpress.shopExpressInfo.expressName;
            //店铺物流来源 0:淘宝物流 1:官方物流
            if (Convert.ToInt16(shopExpress.shopExpressInfo.logisticSource) == 1)
            {
                // For logisticSource 1 the paper number box is enabled and prefilled with
                // expressnextcode; express printing sends this box's text as expressnextcode under
                // the same condition.
                txtPaperNo.Enabled = true;
                labelControl7.Enabled = true;
                txtPaperNo.Text = shopExpress.shopExpressInfo.expressnextcode;
            }
            else
            {
                txtPaperNo.Enabled = false;
                labelControl7.Enabled = false;
            }
            // All three preview buttons are shown once the shop info has loaded.
            btnFHD.Visible = true;
            btnKDD.Visible = true;
            btnJHD.Visible = true;
            // Runs after _shopExpressInfo is assigned because it branches on waybillType.
            setShunFengSetting();

        }
        /// <summary>
        /// 顺丰打印控件
        /// </summary>
        void setShunFengSetting()
        {
            // waybillType "3" shows three extra combos with their labels and fills them from
            // GetSFZLtplQuery with query types 0, 1 and 2. GetValDic reads these selections for
            // the same waybillType, so they must have an item selected before printing. Any other
            // waybillType hides them.
            if (_shopExpressInfo.waybillType == (3).ToString())
            {
                comboBoxEditYWLX.Visible = true;
                comboBoxEditFKFS.Visible = true;
                comboBoxEditBJ.Visible = true;

                labelControl8.Visible = true;
                labelControl9.Visible = true;
                labelControl10.Visible = true;

                // Query type 0 fills comboBoxEditYWLX, 1 fills comboBoxEditFKFS and 2 fills
                // comboBoxEditBJ, matching the type argument of AddSFToCmb.
                SFZLTpl ywlx = CloudController.GetSFZLtplQuery(0, _shopExpressInfo.waybillType);
                AddSFToCmb(0, ywlx);
                SFZLTpl fkfs = CloudController.GetSFZLtplQuery(1, _shopExpressInfo.waybillType);
                AddSFToCmb(1, fkfs);
                SFZLTpl bj = CloudController.GetSFZLtplQuery(2, _shopExpressInfo.waybillType);
                AddSFToCmb(2, bj);
            }
            else
            {
                comboBoxEditYWLX.Visible = false;
                comboBoxEditFKFS.Visible = false;
                comboBoxEditBJ.Visible = false;

                labelControl8.Visible = false;
                labelControl9.Visible = false;
                labelControl10.Visible = false;
            }
        }

        /// <summary>
        /// Called from Load. Each flag comes from the shop settings via ConvertToBoolean.
        /// baddpackagecount forces ship and pick off, so only express can start checked. Setting
        /// Checked fires the handlers wired in InitFrm when the state actually changes, and those
        /// handlers load printers, templates and cached choices.
        /// </summary>
        void setDefaultInfo()
        {
            // The field is set before Checked so the state is right even when the checkbox already
            // holds this value and no change event fires.
            _bChkPrintEx = _shopExpressInfo.isPrintDelivery.ConvertToBoolean();
            chkPrintEx.Checked = _bChkPrintEx;
            _bGrpPrint = _bChkPrintEx;
            grpPrint.Enabled = _bChkPrintEx;


            _bChkPrintShip = _shopExpressInfo.isPrintShipping.ConvertToBoolean();
            _bChkPrintShip = baddpackagecount ? false : _bChkPrintShip;
            _bGrpShip = _bChkPrintShip;
            chkPrintShip.Checked = _bChkPrintShip;
            grpShip.Enabled = _bChkPrintShip;

            _bChkPrintSaleOut = _shopExpressInfo.isPrintPicking.ConvertToBoolean();
            _bChkPrintSaleOut = baddpackagecount ? false : _bChkPrintSaleOut;
            chkPrintSaleOut.Checked = _bChkPrintSaleOut;
            _bGrpSaleOut = _bChkPrintSaleOut;
            grpSaleOut.Enabled = _bChkPrintSaleOut;
        }

        #endregion
        #region 界面初始化

        /// <summary>
        /// 获取快递单打印模板
        /// </summary>
        public void InitPrintExPressTemplate()
        {
            try
            {
                if (!_bChkPrintEx) return;
                WayBillTpl re = new WayBillTpl();
                if (_shopExpressInfo.waybillType == (6).ToString())
                {
                    // CheckCaiNiaoCtr returns false when the component is missing, after offering
                    // to install it, so the whole load is skipped for this toggle.
                    if (!CheckCaiNiaoCtr(EnumExpressPrint.PinDuoDuo)) return;
                    enExpressPrint = EnumExpressPrint.PinDuoDuo;
                    // The printer list is loaded before the templates because InitPrinter resets
                    // all three printer combos to their first item, and setDefalutValue later
                    // restores the cached names on top of that.
                    InitPrinter(EnumExpressPrint.PinDuoDuo);
                    re = CloudController.GetWaybilltplQuery(0, _shopExpressInfo.waybillType);
                    if (re.code == "999")
                    {
                        DevTips.ShowMsg(re.message, MsgType.Error);
                        return;
                    }
                    cmbTplExp.Properties.Items.Clear();
                    AddItemsToCmb(re);
                }
                else
                {
                    if (!CheckCaiNiaoCtr(EnumExpressPrint.CaiNiao)) return;
                    enExpressPrint = EnumExpressPrint.CaiNiao;
                    InitPrinter(EnumExpressPrint.CaiNiao);
                    re = CloudController.GetWaybilltplQuery(0, _shopExpressInfo.waybillType);
                    if (re.code == "999")
                {
                    DevTips.ShowMsg(re.message, MsgType.Error);
                    return;
                }
                AddItemsToCmb(re);
                    // The second query (type 2) adds more templates to the same combos;
                    // AddItemsToCmb routes each one by its own templateType.
                    WayBillTpl tjtemp = CloudController.GetWaybilltplQuery(2, _shopExpressInfo.waybillType);
                    if (tjtemp.code == "999")
                    {
                        DevTips.ShowMsg(tjtemp.message, MsgType.Error);
                        return;
                    }
                    AddItemsToCmb(tjtemp);
                }
                // Cache rows are keyed by the concatenation of shopId and expressId, for example
                // "10" + "3" gives "103".
                setDefalutValue(_shopExpressInfo.shopId + _shopExpressInfo.expressId);
            }
            catch (Exception e)
            {
                DevTips.ShowMsg(e.Message, MsgType.Error);
                Close();
            }

        }

        /// <summary>
        /// 初始化发货单打印模板情况
        /// </summary>
        public void InitPrintShipTemplate()
        {
            if (!_bChkPrintShip) return;
            if (!CheckCaiNiaoCtr(EnumExpressPrint.CaiNiao)) return;
            InitPrinter(EnumExpressPrint.CaiNiao);

            WayBillTpl shplist = CloudController.GetWaybilltplQuery(1, "taobao");
            if (shplist.code == "999")
            {
                DevTips.ShowMsg(shplist.message, MsgType.Error);
                return;
            }
            cmbTplShip.Properties.Items.Clear();
            AddItemsToCmb(shplist);
            setDefalutValue(_shopExpressInfo.shopId + _shopExpressInfo.expressId);

        }

        /// <summary>
        /// 初始化拣货单打印模板
        /// </summary>
        public void InitPrintPickTemplate()
        {
            if (!_bChkPrintSaleOut) return;
            if (!CheckCaiNiaoCtr(EnumExpressPrint.CaiNiao)) return;
            InitPrinter(EnumExpressPrint.CaiNiao);

            WayBillTpl pickList = CloudController.GetWaybilltplQuery(3, "taobao");
            if (pickList.code == "999")
            {
                DevTips.ShowMsg(pickList.message, MsgType.Error);
                return;
            }
            cmbTplSaleOut.Properties.Items.Clear();
            AddItemsToCmb(pickList);
            setDefalutValue(_shopExpressInfo.shopId + _shopExpressInfo.expressId);


        }

        /// <summary>
        ///  顺丰添加快数据
        /// </summary>
        /// <param name="sfzlTpl"></param>
        void AddSFToCmb(int type, SFZLTpl sfzlTpl)
        {
            // type 0, 1 and 2 select comboBoxEditYWLX, comboBoxEditFKFS and comboBoxEditBJ. The
            // chosen combo is cleared and refilled with ListItem(enumname, enumcode).
            // SelectedIndex is set to 0 inside the loop, so the first item ends up selected once
            // any item exists; with no data nothing is selected.
            if (type == (0))
                comboBoxEditYWLX.Properties.Items.Clear();
            if (type == (1))
                comboBoxEditFKFS.Properties.Items.Clear();
            if (type == (2))
                comboBoxEditBJ.Properties.Items.Clear();

            foreach (var item in sfzlTpl.data.data)
            {
                ListItem listItem = new ListItem(item.enumname, item.enumcode);
                if (type == (0))
                {
                    comboBoxEditYWLX.Properties.Items.Add(listItem);
                    comboBoxEditYWLX.SelectedIndex = 0;
                }
                if (type == (1))
                {
                    comboBoxEditFKFS.Properties.Items.Add(listItem);
                    comboBoxEditFKFS.SelectedIndex = 0;
                }
                if (type == (2))
                {
                    comboBoxEditBJ.Properties.Items.Add(listItem);
                    comboBoxEditBJ.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// 添加打印模板
        /// </summary>
        /// <param name="wayBillTpl"></param>
        void AddItemsToCmb(WayBillTpl wayBillTpl)
        {
            // Each template becomes a ListItem whose text is templateName and whose value is a
            // JSON object with its id, templateUrl, templateType and templateCode, keyed by the
            // names MemberInfoGetting returns. That JSON is later deserialized and merged into
            // print requests, stored in the cache and compared by exact string in setDefalutValue,
            // and CmbTplExpOnSelectedIndexChanged reads its "templateType" key.
            foreach (DataItemTpl item in wayBillTpl.data.data)
            {
                // templateType is a numeric string that maps onto EnumTemplateType; a non-numeric
                // value throws here.
                int ss = Convert.ToInt16(item.templateType);
                EnumTemplateType enTem = (EnumTemplateType)ss;
                Dictionary<string, string> dicTemp = new Dictionary<string, string>();
                dicTemp.Add(MemberInfoGetting.GetMemberName((() => item.id)), item.id);
                dicTemp.Add(MemberInfoGetting.GetMemberName((() => item.templateUrl)), item.templateUrl);
                dicTemp.Add(MemberInfoGetting.GetMemberName((() => item.templateType)), item.templateType);
                dicTemp.Add(MemberInfoGetting.GetMemberName((() => item.templateCode)), item.templateCode);
                string josnVal = JsonConvert.SerializeObject(dicTemp);
                ListItem listItem = new ListItem(item.templateName, josnVal);
                // The target combo depends on each item's templateType, not on which initializer
                // called. SendBill goes to ship, Summary to pick, and WayBill or PaperBill to
                // express only when item.cpCode equals the shop's cpCode. Other types are dropped.
                // Tag keeps the type of the last item added.
                switch (enTem)
                {
                    case EnumTemplateType.SendBill:
                        cmbTplShip.Properties.Items.Add(listItem);
                        cmbTplShip.Tag = enTem;
                        break;
                    case EnumTemplateType.WayBill:
                        //物流公司的cp_code 比较打印模板压面单的code
                        if (item.cpCode == _shopExpressInfo.cpCode)
                        {
                            cmbTplExp.Properties.Items.Add(listItem);
                            cmbTplExp.Tag = enTem;
                        }
                        break;
                    case EnumTemplateType.Summary:
                        cmbTplSaleOut.Properties.Items.Add(listItem);
                        cmbTplSaleOut.Tag = enTem;
                        break;
                    case EnumTemplateType.PaperBill:
                        //物流公司的cp_code 比较打印模板压面单的code
                        if (item.cpCode == _shopExpressInfo.cpCode)
                        {
                            cmbTplExp.Properties.Items.Add(listItem);
                            cmbTplExp.Tag = enTem;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 初始化打印机
        /// </summary>
        void InitPrinter(EnumExpressPrint enumPrintType)
        {
            string qmsg = string.Empty;
            PrinterList _printerList = new PrinterList();
            //拼多多要自己获取打印端口
            if (enumPrintType == EnumExpressPrint.PinDuoDuo)
            {
                _printerList = WebSocketPrintPdd.GetPrinterLsit();
            }
            else
            {
                CloudController.PrintInit(enumPrintType);
                _printerList = CloudController.GetPrinterList(ref qmsg);
            }
            if (string.IsNullOrEmpty(qmsg))
            {
                // The same printer names go into all three printer combos. With a null or empty
                // list the combos keep their previous items rather than being cleared.
                if (_printerList != null && _printerList.printers.Count > 0)
                {
                    cmbPrintShip.Properties.Items.Clear();
                    cmbPrintExp.Properties.Items.Clear();
                    cmbPrintSaleOut.Properties.Items.Clear();
                    foreach (PrintersItem prItem in _printerList.printers)
                    {
                        cmbPrintShip.Properties.Items.Add(prItem.name);
                        cmbPrintExp.Properties.Items.Add(prItem.name);
                        cmbPrintSaleOut.Properties.Items.Add(prItem.name);
                    }
                }

                // This runs even if no printer was returned. In that case SelectedItem is null and
                // the fields below are left null.
                cmbPrintShip.SelectedIndex = 0;
                cmbPrintExp.SelectedIndex = 0;
                cmbPrintSaleOut.SelectedIndex = 0;

                // ?. keeps the fields null when nothing could be selected; ChekPrintChk then
                // rejects printing for that kind.
                selectPrintShip = cmbPrintShip.SelectedItem?.ToString();
                selectPrintExp = cmbPrintExp.SelectedItem?.ToString();
                selectPrintSaleOut = cmbPrintSaleOut.SelectedItem?.ToString();
            }
            else
            {
                DevTips.ShowMsg(qmsg, MsgType.Error);
            }
        }
        #endregion

        #region 转SET

        /// <summary>
        /// Forces pick printing on or off. When false, the checkbox is unchecked and disabled so
        /// the user cannot turn it back on; setting Checked also runs
        /// ChkPrintSaleOutOnCheckStateChanged, which loads pick templates when the value becomes
        /// true.
        /// </summary>
        public void SetPrintSaleOutSattus(bool bVal)
        {
            _bChkPrintSaleOut = bVal;
            chkPrintSaleOut.Checked = bVal;
            chkPrintSaleOut.Enabled = bVal;
            grpSaleOut.Enabled = bVal;
        }
        #endregion

        #region 窗体,控件事件
        /// <summary>
        /// Detaching each handler before attaching it keeps exactly one subscription even if
        /// InitFrm runs more than once. chkMegerNo.Checked is assigned before its handler is
        /// attached, so that assignment raises no handler call.
        /// </summary>
        void InitFrm()
        {
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            lblShopName.ForeColor = Color.DimGray;
            chkMegerNo.Checked = _bChkMegerNo;
            chkPrintShip.CheckStateChanged -= ChkPrintShipOnCheckStateChanged;
            chkPrintShip.CheckStateChanged += ChkPrintShipOnCheckStateChanged;

            chkPrintEx.CheckStateChanged -= ChkPrintExOnCheckStateChanged;
            chkPrintEx.CheckStateChanged += ChkPrintExOnCheckStateChanged;

            chkPrintSaleOut.CheckStateChanged -= ChkPrintSaleOutOnCheckStateChanged;
            chkPrintSaleOut.CheckStateChanged += ChkPrintSaleOutOnCheckStateChanged;

            chkCrossCompany.CheckStateChanged -= ChkCrossCompanyOnCheckStateChanged;
            chkCrossCompany.CheckStateChanged += ChkCrossCompanyOnCheckStateChanged;

            chkSortByItem.CheckStateChanged -= ChkSortByItemOnCheckStateChanged;
            chkSortByItem.CheckStateChanged += ChkSortByItemOnCheckStateChanged;

            chkPostFee.CheckStateChanged -= ChkPostFeeOnCheckStateChanged;
            chkPostFee.CheckStateChanged += ChkPostFeeOnCheckStateChanged;

            chkMegerNo.CheckStateChanged -= ChkMegerNoOnCheckStateChanged;
            chkMegerNo.CheckStateChanged += ChkMegerNoOnCheckStateChanged;

            // cmbTplExp also has the designer-wired cmbTplExp_SelectedIndexChanged; both handlers
            // run on each selection change.
            cmbTplExp.SelectedIndexChanged -= CmbTplExpOnSelectedIndexChanged;
            cmbTplExp.SelectedIndexChanged += CmbTplExpOnSelectedIndexChanged;
        }

        /// <summary>
        /// The mirror fields exist so the background print tasks and GetValDic read plain flags.
        /// </summary>
        private void ChkMegerNoOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            _bChkMegerNo = chkMegerNo.Checked;
        }

        private void ChkPostFeeOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            _bChkPostFee = chkPostFee.Checked;
        }

        private void ChkSortByItemOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            _bchkSortByItem = chkSortByItem.Checked;
        }


        /// <summary>
        /// Besides storing the state, tells the owner whether cross-company picking is on.
        /// </summary>
        private void ChkCrossCompanyOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            _bChkExpressCompany = chkCrossCompany.Checked;
            if (eventFrmCaiNiaoPrintPickingHandle != null)
            {
                eventFrmCaiNiaoPrintPickingHandle(_bChkExpressCompany);
            }
        }

        /// <summary>
        /// Enabling the group, updating the flag and then loading templates must happen in this
        /// order, because InitPrintPickTemplate returns at once when _bChkPrintSaleOut is false.
        /// Each check re-queries printers and templates.
        /// </summary>
        private void ChkPrintSaleOutOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            grpSaleOut.Enabled = chkPrintSaleOut.Checked;
            _bChkPrintSaleOut = chkPrintSaleOut.Checked;
            _bGrpSaleOut = chkPrintSaleOut.Checked;
            InitPrintPickTemplate();
        }

        /// <summary>
        /// Same pattern for express: the flag must be set before InitPrintExPressTemplate, which
        /// exits early when it is false.
        /// </summary>
        private void ChkPrintExOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            grpPrint.Enabled = chkPrintEx.Checked;
            _bChkPrintEx = chkPrintEx.Checked;
            _bGrpPrint = chkPrintEx.Checked;
            InitPrintExPressTemplate();
        }

        /// <summary>
        /// Same pattern for ship documents.
        /// </summary>
        private void ChkPrintShipOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            grpShip.Enabled = chkPrintShip.Checked;
            _bChkPrintShip = chkPrintShip.Checked;
            _bGrpShip = chkPrintShip.Checked;
            InitPrintShipTemplate();
        }
        /// <summary>
        /// Reads templateType back from the JSON stored as the ListItem value and enables the paper
        /// number box only for PaperBill templates. This overrides the enabled state
        /// InitShopExpressInfo set from logisticSource; the express print still decides whether to
        /// send expressnextcode from logisticSource alone.
        /// </summary>
        private void CmbTplExpOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            if (cmbTplExp.SelectedItem == null)
                return;

            Dictionary<string, object> rulesDic = new Dictionary<string, object>();
            string itemV = (cmbTplExp.SelectedItem as ListItem).Value;
            rulesDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(itemV);
            EnumTemplateType et = (EnumTemplateType)Convert.ToInt16(rulesDic["templateType"]);
            if (et == EnumTemplateType.PaperBill)
            {
                txtPaperNo.Enabled = true;
                labelControl7.Enabled = true;
            }
            else
            {
                txtPaperNo.Enabled = false;
                labelControl7.Enabled = false;
            }
        }
        #endregion

        #region 打印预览打印相关

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 获取打印传参字典
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, object> GetValDic()
        {
            string ddh = string.Empty;
            List<string> ddhListUnique = new List<string>();
            Dictionary<string, object> pubValDic = new Dictionary<string, object>();
            Dictionary<string, object> pubValDic1 = new Dictionary<string, object>();
            Dictionary<string, object> addPack = new Dictionary<string, object>();
            //附加信息
            if (!pubValDic1.ContainsKey("expressId"))
            {
                pubValDic1.Add("expressId", _shopExpressInfo.expressId);
            }
            if (!pubValDic1.ContainsKey("shopId"))
            {
                pubValDic1.Add("shopId", _shopExpressInfo.shopId);
            }
            if (!pubValDic1.ContainsKey("logisticSource"))
            {
                pubValDic1.Add("logisticSource", _shopExpressInfo.logisticSource);
            }
            if (!pubValDic1.ContainsKey("expressName"))
            {
                pubValDic1.Add("expressName", _shopExpressInfo.expressName);
            }
            if (!pubValDic1.ContainsKey("platId"))
            {
                pubValDic1.Add("platId", _shopExpressInfo.platId);
            }
            if (!pubValDic1.ContainsKey("waybillType"))
            {
                pubValDic1.Add("waybillType", _shopExpressInfo.waybillType);
            }
            //按商品组合发货
            if (!pubValDic1.ContainsKey("sortType"))
            {
                pubValDic1.Add("sortType", (_bchkSortByItem ? 1 : 0));
            }
            if (!pubValDic1.ContainsKey("cpCode"))
            {
                pubValDic1.Add("cpCode", _shopExpressInfo.cpCode);
            }

            if (_shopExpressInfo.waybillType == (3).ToString())
            {
                if (!pubValDic1.ContainsKey("businessTypeSF"))
                {
                    // Throws when no item is selected or the item is not a ListItem, so
                    // setShunFengSetting must have filled these combos.
                    pubValDic1.Add("businessTypeSF", (comboBoxEditYWLX.SelectedItem as ListItem).Value);
                }
                if (!pubValDic1.ContainsKey("payType"))
                {
                    pubValDic1.Add("payType", (comboBoxEditFKFS.SelectedItem as ListItem).Value);
                }
                if (!pubValDic1.ContainsKey("sfBJ"))
                {
                    // Sent as a boolean: true only when the selected item's ToString() equals the
                    // literal "是".
                    pubValDic1.Add("quotationService", (comboBoxEditBJ.SelectedItem.ToString() == "是" ? 1 : 0 )== 1);
                }

            }

            foreach (DataRow dr in DtPrint.Rows)
            {
                // Rows with a DBNull id are skipped entirely and so never reach orderIds.
                if (dr["id"] != DBNull.Value)
                {
                    ddh = dr["id"].ToString();
                    if (!ddhListUnique.Contains(ddh))
                    {
                        ddhListUnique.Add(ddh);
                        // The ddhListUnique check above keeps this Add from throwing on a repeated
                        // id.
                        pubValDic.Add(ddh, dr["pubts"]);
                        if (DtPrint.Columns.Contains("addpackagecount"))
                        {
                            if (dr["addpackagecount"] != null && dr["addpackagecount"] != DBNull.Value)
                            {
                                if (!addPack.Keys.Contains(ddh))
                                {
                                    addPack[ddh] = dr["addpackagecount"];
                                }
                            }
                        }
                    }
                }
            }
            // additionalInfo and the flag are sent only when at least one row carries an
            // addpackagecount value.
            if (addPack.Count > 0)
            {
                pubValDic1.Add("additionalInfo", addPack);
                //是否为加单打印单据
                pubValDic1.Add("isAdditionalPrint", "1");
            }
            // Ids are joined in DtPrint row order, so the order set by dealWithDataTableBySort
            // reaches the server.
            string qAllDdh = string.Join(",", ddhListUnique.ToArray());
            pubValDic1.Add("orderIds", qAllDdh);
            pubValDic1.Add("idsKeyAndVale", pubValDic);
            return pubValDic1;
        }
        /// <summary>
        /// 获取打印信息并且执行打印预览
        /// </summary>
        /// <param name="valueDic"></param>
        /// <param name="printer"></param>
        /// <param name="Msg"></param> 
        private void PostWaybilltype( Dictionary<string, object> valueDic, string printer, ref string Msg, bool isPreview)
        {
            string ReCode = string.Empty;
            //获取打印信息
            ReCode = PubFuncYH.GetWaybillgetPrint(valueDic);
            //预览打印
            if (ReCode.Contains("200"))
            {
                // Both tests are plain substring checks on the raw reply text.
                if (ReCode.Contains("documentID"))
                {
                    var reMain = JsonConvert.DeserializeObject<ResultMsgPrint>(ReCode);
                    // data.data holds the document list as a JSON array string; null or "[]" means
                    // nothing to print.
                    if(reMain.data.data==null|| reMain.data.data== "[]")
                    {
                        DevTips.ShowMsg("没获取到打印数据，打印失败！", MsgType.Show);
                        return;
                    }
                    //格式{“data”：[{“code”：‘200’},{“docList”:[{“data”：“<object id=\"LODOP\"》”，“documentID”：“YT9054967883478_2”}】

                    if (ReCode.Contains("outParams"))
                    {
                        // Stored on the form so btnPrint_Click can reorder DtPrint with
                        // dealWithDataTableBySort before later express and ship sections.
                        outParamsDic = reMain.data.outParams;
                    }

                    // The array is wrapped as {"docList": …} because JObject.Parse needs an object
                    // at the root.
                    JObject obj = JObject.Parse("{\"docList\":"+ reMain.data.data+"}");
                    JToken docList= obj["docList"];
                    IList<JToken> removeItems = new List<JToken>();
                    List<string> errorList = new List<string>();
                    foreach (JToken item in docList)
                    {
                        if (item["errorID"] == null)
                        {   
                        }
                        else
                        {
                            // Entries are only collected here and removed after the loop, because
                            // removing a token while enumerating its parent array would break the
                            // enumeration.
                            removeItems.Add(item);
                            errorList.Add(item["errorID"].ToString());
                        }
                    }
                    foreach (var removeItem in removeItems)
                    {
                        removeItem.Remove();
                    }

                    if (errorList.Count > 0)
                    {
                        // printType was added as an int (0 express, 1 pick, 2 ship), so ToString
                        // gives "0", "1" or "2". The count of failed documents goes into Msg with
                        // wording that depends on isPreview.
                        switch (valueDic["printType"].ToString())
                        {
                            case "0":
                                if (!isPreview)
                                {
                                    Msg += "有" + errorList.Count + "张快递单预览失败,请查看错误日志！";
                                }
                                else
                                {
                                    Msg += "有" + errorList.Count + "张快递单打印失败,请查看错误日志！";
                                }
                                break;
                            case "1":
                                if (!isPreview)
                                {
                                    Msg += "有" + errorList.Count + "张拣货预览失败,请查看错误日志！";
                                }
                                else
                                {
                                    Msg += "有" + errorList.Count + "张拣货单打印失败,请查看错误日志！";
                                }
                                break;
                            case "2":
                                if (!isPreview)
                                {
                                    Msg += "有" + errorList.Count + "张发货单预览失败,请查看错误日志！";
                                }
                                else
                                {
                                    Msg += "有" + errorList.Count + "张发货单打印失败,请查看错误日志！";
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // DSFHList holds the shipment codes for the current batch and is what
                    // PostUpdateStatus receives after a successful print.
                    List<string> DSFHList = new List<string>();
                    IList<JToken> ieJToken = new List<JToken>();
                    foreach (JToken item in docList)
                    {
                        if (item["documentID"] == null)
                        { }
                        else
                        {
                            // Example: "T123_1" adds "T123", while an id with no underscore is
                            // used whole.
                            string djbh= item["documentID"].ToString();
                            //格式 T69824590545280_1  只取下划线之前的值
                            if (djbh.Contains("_"))
                            {
                                DSFHList.Add(djbh.Substring(0, djbh.IndexOf("_")));
                            }
                            else
                            {
                                DSFHList.Add(djbh);
                            }
                            ieJToken.Add(item);
                            // Batches of five: twelve documents are sent as 5, 5 and 2.
                            if (ieJToken.Count >= 5)
                            {
                                string strList = JsonConvert.SerializeObject(ieJToken);
                                ExcutePrintToCNControl(valueDic, printer, ref Msg, isPreview, strList, DSFHList);
                                // Both lists are replaced with fresh instances after each batch so
                                // the next batch starts empty.
                                DSFHList.Clear();
                                DSFHList = new List<string>();

                                ieJToken.Clear();
                                ieJToken = new List<JToken>();
                            }
                        }
                    }
                    // Sends the last partial batch, if any.
                    if (ieJToken.Count > 0)
                    {
                        string strList = JsonConvert.SerializeObject(ieJToken);
                        ExcutePrintToCNControl(valueDic, printer, ref Msg, isPreview, strList, DSFHList);
                        DSFHList.Clear();

                        ieJToken.Clear();
                    }
                }
                else
                {
                    //格式{“data”：[{“code”：‘200’},{“docList”:[{“data”：“<object id=\"LODOP\"》”，“documentID”：“YT9054967883478_2”}】
                    var reMain = JsonConvert.DeserializeObject<ResultMsgPrint>(ReCode);
                    // A "200" reply without documents: either the fixed failure text or the
                    // server's data text goes into Msg.
                    if ( reMain.data.data == null|| reMain.data.data == "[]")
                    {
                        Msg += "打印失败!没有获取到打印数据,所选单据不存在或对应主订单已关闭、已挂起!";
                    }
                    else
                        Msg += reMain.data.data;
                }
            }
            else
            {
                DevTips.ShowMsg(ReCode, MsgType.Error);
            }
        }
        /// <summary>
        /// 打印执行
        /// </summary>
        /// <param name="valueDic"></param>
        /// <param name="printer"></param>
        /// <param name="Msg"></param>
        /// <param name="isPreview"></param>
        /// <param name="josnStr"></param>
        private void ExcutePrintToCNControl(Dictionary<string, object> valueDic, string printer, ref string Msg, bool isPreview, string josnStr, List<string> DSFHList)
        {
            // An empty or "[]" batch returns before any command is built, so nothing is added to
            // Msg.
            if (string.IsNullOrEmpty(josnStr) || josnStr == "[]") return;
            string rCMD = string.Empty;
            switch (valueDic["printType"].ToString())
            {
                case "0":// 快
                    switch (enExpressPrint)
                    {
                        case EnumExpressPrint.CaiNiao:
                            rCMD = PrintController.GetPrintDataTemplate(printer, josnStr, false);
                            break;
                        case EnumExpressPrint.PinDuoDuo:
                            rCMD = PrintController.GetPddPrintData(666888, printer, josnStr, false);
                            break;
                        //用友云打印
                        case EnumExpressPrint.PrinoVikYun:
                            // For PrinoVikYun no command is built: rCMD stays empty, this note
                            // goes into Msg and the command call below still runs.
                            Msg += "用友云打印暂不支持";
                            break;
                        default:
                            break;
                    }
                    break;
                case "1"://拣
                    rCMD = PrintController.GetPrintDataTemplate(printer, josnStr, isPreview);
                    break;
                case "2"://发
                    rCMD = PrintController.GetPrintDataTemplate(printer, josnStr, isPreview);
                    break;
                default:
                    break;
            }
            // Success is decided by a substring check for "success" in the component's reply.
            if ((PrintController.ExcutePrinterCmd(rCMD,enExpressPrint, valueDic["printType"].ToString())).Contains("success"))
            {
                switch (valueDic["printType"].ToString())
                {
                    //快递单
                    case "0":
                        if (!isPreview)
                        {
                            Msg += "快递单预览成功;";
                        }
                        else
                        {
                            // The status update runs once per successful batch, with the codes
                            // joined by commas.
                            PubFuncYH.PostUpdateStatus("tradeprintstatus", string.Join(",", DSFHList.ToArray()), "1");
                            Msg += "快递单打印成功;";
                        }
                        break;
                    //拣
                    case "1":
                        if (!isPreview)
                        {
                            Msg += "拣货单预览成功;";
                        }
                        else
                        {
                            PubFuncYH.PostUpdateStatus("tradeprintstatus", string.Join(",", DSFHList.ToArray()), "3");
                            Msg += "拣货单打印成功;";
                        }
                        break;
                    //发
                    case "2":
                        if (!isPreview)
                        {
                            Msg += "发货单预览成功;";
                        }
                        else
                        {
                            PubFuncYH.PostUpdateStatus("tradeprintstatus", string.Join(",", DSFHList.ToArray()), "2");
                            Msg += "发货单打印成功;";
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // When the command fails, no status is updated and only a failure text is added.
                switch (valueDic["printType"].ToString())
                {
                    //快递单
                    case "0":
                        if (!isPreview)
                        {
                            Msg += "快递单预览失败,查看错误日志！";
                        }
                        else
                        {
                            Msg += "快递单打印失败,查看错误日志！";
                        }
                        break;
                    //拣
                    case "1":
                        if (!isPreview)
                        {
                            Msg += "拣货单预览失败,查看错误日志！";
                        }
                        else
                        {
                            Msg += "拣货单打印失败,查看错误日志！";
                        }
                        break;
                    //发
                    case "2":
                        if (!isPreview)
                        {
                            Msg += "发货单预览失败,查看错误日志！";
                        }
                        else
                        {
                            Msg += "发货单打印失败,查看错误日志！";
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 按钮打印
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            _msgList = new List<string>();
            try
            {
                bool ispreview = true;
                // Nothing happens, and the button stays enabled, unless at least one kind is
                // checked and every checked kind has a printer and a template.
                if (ChekPrintChk())
                {
                    btnPrint.Enabled = false;

                    //拣货
                    if (_bChkPrintSaleOut)
                    {
                        // Pick documents go out in one request covering every row; the chosen
                        // printer and template are saved to the cache first.
                        Task.Run(() =>
                        {
                            Dictionary<string, object> dicVal = GetValDic();
                            selectPrintSaleOut = cmbPrintSaleOut.SelectedItem.ToString();
                            string templatVal = (cmbTplSaleOut.SelectedItem as ListItem).Value;

                            UpdateDatatable(_shopExpressInfo.shopId + _shopExpressInfo.expressId, "pick", selectPrintSaleOut, templatVal, (cmbTplSaleOut.SelectedItem as ListItem).Text);

                            Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);
                            //按商品SKU合并拣货
                            if (_bChkMegerNo)
                            {
                                databomps.Add("mergeBySort", "1");
                            }
                            // Cross-company picking replaces orderIds with the caller's full id
                            // list; idsKeyAndVale still comes from DtPrint.
                            if (ConstClass.isCrossCompany && _IdsAllList.Count > 0)
                            {
                                string qAllDdh = string.Join(",", _IdsAllList.ToArray());
                                dicVal["orderIds"] = qAllDdh;
                            }
                            databomps.Add("printType", 1);
                            string Msg = string.Empty;
                            PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintSaleOut, ref Msg, ispreview);
                            if (!string.IsNullOrEmpty(Msg))
                            {
                                _msgList.Add(Msg);
                            }
                            // Closing the dialog at the end of the task releases ShowDialog below;
                            // the fault continuation closes it if the task throws.
                            CloseWaitDailog(true);
                        }).ContinueWith(t => CloseWaitDailog(true), TaskContinuationOptions.OnlyOnFaulted);
                        ShowWaitDialog("拣货单", true);
                    }
                    //快递
                    if (_bChkPrintEx)
                    {
                        // If the pick reply returned outParams, DtPrint is reordered once by it,
                        // so express groups follow that order.
                        if (outParamsDic != null && outParamsDic.Keys.Count > 0)
                        {
                            dealWithDataTableBySort();
                        }
                        string expressLot = string.Empty;
                        string shipCodeCount = string.Empty;
                        Dictionary<string, object> shipcodeSn = new Dictionary<string, object>();

                        // One lot code per click, shared by all express groups; shipCodeCount is
                        // the total row count, not the group size.
                        expressLot = CloudController.GetTradeCode("gettradecode", "expressprintlot");
                        shipCodeCount = DtPrint.Rows.Count.ToString();

                        UpdateDatatable(_shopExpressInfo.shopId + _shopExpressInfo.expressId, "express", cmbPrintExp.SelectedItem.ToString(), (cmbTplExp.SelectedItem as ListItem).Value, (cmbTplExp.SelectedItem as ListItem).Text);

                        //按配置条数分组打印
                        int cols = ReadConfig.GetConfigInt("groupNumForPrint");
                        // i counts groups for the wait text and j numbers each distinct cshipcode
                        // from 1. Example: with groups of 2 and ids 1 to 5 the groups are [1,2],
                        // [3,4] and [5], shown as groups "1", "2" and "3".
                        int i = 0;
                        int j = 0;
                        List<string> ids = new List<string>();
                        Dictionary<string, object> partParam = new Dictionary<string, object>();
                        foreach (DataRow dr in DtPrint.Rows)
                        {
                            if (dr["id"] != DBNull.Value)
                            {
                                string id = dr["id"].ToString();

                                string csocode = string.Empty;
                                if (DtPrint.Columns.Contains("cshipcode") && dr["cshipcode"] != null)
                                {
                                    csocode = dr["cshipcode"].ToString();
                                }
                                // The same shipcodeSn instance is passed to each group's request.
                                if (!shipcodeSn.ContainsKey(csocode))
                                {
                                    j++;
                                    shipcodeSn.Add(csocode, j);
                                }

                                if (!ids.Contains(id))
                                {
                                    ids.Add(id);
                                    partParam.Add(id, dr["pubts"]);
                                }
                            }
                            if (ids.Count >= cols)
                            {
                                //用于线程里使用
                                List<string> idsnew = new List<string>();
                                // The group is copied into new collections before ids and
                                // partParam are cleared, so the task keeps this group's data while
                                // the loop reuses the originals.
                                Dictionary<string, object> partParamnew = new Dictionary<string, object>();
                                idsnew.AddRange(ids);
                                //传参字段赋值
                                foreach (string ssId in partParam.Keys)
                                {
                                    partParamnew.Add(ssId, partParam[ssId]);
                                }

                                ids.Clear();
                                partParam.Clear();

                                i++;
                                // Exceptions inside this task are caught and dropped, so
                                // CloseWaitDailog always runs and the modal wait dialog is always
                                // released.
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        Dictionary<string, object> dicVal = GetValDic();
                                        if (dicVal.ContainsKey("orderIds"))
                                        {
                                            dicVal["orderIds"] = string.Join(",", idsnew.ToArray());
                                        }
                                        else
                                        {
                                            dicVal.Add("orderIds", string.Join(",", idsnew.ToArray()));
                                        }
                                        if (dicVal.ContainsKey("idsKeyAndVale"))
                                        {
                                            dicVal["idsKeyAndVale"] = partParamnew;
                                        }
                                        else
                                        {
                                            dicVal.Add("idsKeyAndVale", partParamnew);
                                        }
                                        if (!string.IsNullOrEmpty(expressLot))
                                        {
                                            dicVal.Add("expressLot", expressLot);
                                        }
                                        if (!string.IsNullOrEmpty(shipCodeCount))
                                        {
                                            dicVal.Add("shipCodeCount", shipCodeCount);
                                        }
                                        if (shipcodeSn.Keys.Count > 0)
                                        {
                                            dicVal.Add("shipcodeSn", shipcodeSn);
                                        }

                                        selectPrintExp = cmbPrintExp.SelectedItem.ToString();
                                        string templatVal = (cmbTplExp.SelectedItem as ListItem).Value;

                                        Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);
                                        //店铺物流来源 0:淘宝物流 1:官方物流

                                        if (Convert.ToInt16(_shopExpressInfo.logisticSource) == 1)
                                        {
                                            // Only shops with logisticSource 1 send the paper
                                            // number typed into txtPaperNo.
                                            databomps.Add("expressnextcode", txtPaperNo.Text);
                                        }

                                        // printType is merged after the template keys;
                                        // MergeDictionary adds it only because the request body
                                        // has no key of that name.
                                        databomps.Add("printType", 0);

                                        string Msg = string.Empty;

                                        PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintExp, ref Msg, ispreview);
                                        if (!string.IsNullOrEmpty(Msg))
                                        {
                                            _msgList.Add(Msg);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }                                  
                                    CloseWaitDailog(true);
                                });
                                ShowWaitDialog(i.ToString(), "快递单", true);

                            }
                        }
                        // Remaining ids that did not fill a whole group. The loop has finished, so
                        // the task can use ids and partParam directly.
                        if (ids.Count > 0)
                        {
                            i++;
                            Task.Run(() =>
                            {
                                Dictionary<string, object> dicVal = GetValDic();

                                if (dicVal.ContainsKey("orderIds"))
                                {
                                    dicVal["orderIds"] = string.Join(",", ids.ToArray());
                                }
                                else
                                {
                                    dicVal.Add("orderIds", string.Join(",", ids.ToArray()));
                                }
                                if (dicVal.ContainsKey("idsKeyAndVale"))
                                {
                                    dicVal["idsKeyAndVale"] = partParam;
                                }
                                else
                                {
                                    dicVal.Add("idsKeyAndVale", partParam);
                                }
                                if (!string.IsNullOrEmpty(expressLot))
                                {
                                    dicVal.Add("expressLot", expressLot);
                                }
                                if (!string.IsNullOrEmpty(shipCodeCount))
                                {
                                    dicVal.Add("shipCodeCount", shipCodeCount);
                                }
                                if (shipcodeSn.Keys.Count > 0)
                                {
                                    dicVal.Add("shipcodeSn", shipcodeSn);
                                }

                                selectPrintExp = cmbPrintExp.SelectedItem.ToString();
                                string templatVal = (cmbTplExp.SelectedItem as ListItem).Value;

                                Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);
                                //店铺物流来源 0:淘宝物流 1:官方物流
                                if (Convert.ToInt16(_shopExpressInfo.logisticSource) == 1)
                                {
                                    databomps.Add("expressnextcode", txtPaperNo.Text);
                                }

                                databomps.Add("printType", 0);

                                string Msg = string.Empty;
                                PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintExp, ref Msg, ispreview);
                                if (!string.IsNullOrEmpty(Msg))
                                {
                                    _msgList.Add(Msg);
                                }
                                CloseWaitDailog(true);
                            }).ContinueWith(t => CloseWaitDailog(true), TaskContinuationOptions.OnlyOnFaulted);
                            ShowWaitDialog(i.ToString(), "快递单", true);
                        }
                    }
                    //发货
                    if (_bChkPrintShip)
                    {
                        // Runs dealWithDataTableBySort only if no earlier section has already
                        // added the sortNo column.
                        if (outParamsDic != null && outParamsDic.Keys.Count > 0)
                        {
                            dealWithDataTableBySort();
                        }
                        UpdateDatatable(_shopExpressInfo.shopId + _shopExpressInfo.expressId, "ship", cmbPrintShip.SelectedItem.ToString(), (cmbTplShip.SelectedItem as ListItem).Value, (cmbTplShip.SelectedItem as ListItem).Text);

                        //按配置条数分组打印
                        int cols = ReadConfig.GetConfigInt("groupNumForPrint");

                        string cshipprintlot = string.Empty;
                        string shipCodeCount = string.Empty;
                        Dictionary<string, object> shipcodeSn = new Dictionary<string, object>();

                        // One lot code per click for ship documents, the counterpart of
                        // expressLot.
                        cshipprintlot = CloudController.GetTradeCode("gettradecode", "shipprintlot");
                        shipCodeCount = DtPrint.Rows.Count.ToString();


                        // Unlike the express loop, i numbers the cshipcodes here and j counts
                        // groups.
                        int i = 0;
                        int j = 0;
                        List<string> ids = new List<string>();
                        Dictionary<string, object> partParam = new Dictionary<string, object>();
                        foreach (DataRow dr in DtPrint.Rows)
                        {
                            string csocode = string.Empty;
                            if (DtPrint.Columns.Contains("cshipcode") && dr["cshipcode"] != null)
                            {
                                csocode = dr["cshipcode"].ToString();
                            }
                            if (!shipcodeSn.ContainsKey(csocode))
                            {
                                i++;
                                shipcodeSn.Add(csocode, i);
                            }

                            if (dr["id"] != DBNull.Value)
                            {
                                string id = dr["id"].ToString();
                                if (!ids.Contains(id))
                                {
                                    ids.Add(id);
                                    partParam.Add(id, dr["pubts"]);
                                }
                            }

                            // The task uses ids and partParam directly and clears them when it
                            // ends. The modal wait dialog keeps the loop paused until then, so the
                            // loop resumes with empty collections.
                            if (ids.Count >= cols)
                            {


                                j++;
                                Task.Run(() =>
                                {
                                    Dictionary<string, object> dicVal = GetValDic();
                                    if (dicVal.ContainsKey("orderIds"))
                                    {
                                        dicVal["orderIds"] = string.Join(",", ids.ToArray());
                                    }
                                    else
                                    {
                                        dicVal.Add("orderIds", string.Join(",", ids.ToArray()));
                                    }
                                    if (dicVal.ContainsKey("idsKeyAndVale"))
                                    {
                                        dicVal["idsKeyAndVale"] = partParam;
                                    }
                                    else
                                    {
                                        dicVal.Add("idsKeyAndVale", partParam);
                                    }
                                    if (!string.IsNullOrEmpty(cshipprintlot))
                                    {
                                        dicVal.Add("cshipprintlot", cshipprintlot);
                                    }
                                    if (!string.IsNullOrEmpty(shipCodeCount))
                                    {
                                        dicVal.Add("shipCodeCount", shipCodeCount);
                                    }
                                    if (shipcodeSn.Keys.Count > 0)
                                    {
                                        dicVal.Add("shipcodeSn", shipcodeSn);
                                    }

                                    selectPrintShip = cmbPrintShip.SelectedItem.ToString();
                                    string templatVal = (cmbTplShip.SelectedItem as ListItem).Value;

                                    Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);

                                    //2.22.49之前老版本打印发货单点击预览/打印，报远程打印端口不能为空
                                    if (!databomps.ContainsKey("printpostfee"))
                                    {
                                        // The checkbox value is used only when the template JSON
                                        // has no printpostfee key; the template's own value wins
                                        // otherwise.
                                        databomps.Add("printpostfee", (_bChkPostFee ? "1" : "0"));
                                    }

                                    databomps.Add("printType", 2);

                                    string Msg = string.Empty;
                                    PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintShip, ref Msg, ispreview);
                                    if (!string.IsNullOrEmpty(Msg))
                                    {
                                        _msgList.Add(Msg);
                                    }

                                    ids.Clear();
                                    partParam.Clear();
                                    CloseWaitDailog(true);
                                }).ContinueWith(t =>
                                {
                                    ids.Clear();
                                    partParam.Clear();
                                    CloseWaitDailog(true);
                                }, TaskContinuationOptions.OnlyOnFaulted);

                                ShowWaitDialog(j.ToString(), "发货单", true);

                            }
                        }
                        if (ids.Count > 0)
                        {
                            j++;
                            Task.Run(() =>
                            {
                                Dictionary<string, object> dicVal = GetValDic();
                                if (dicVal.ContainsKey("orderIds"))
                                {
                                    dicVal["orderIds"] = string.Join(",", ids.ToArray());
                                }
                                else
                                {
                                    dicVal.Add("orderIds", string.Join(",", ids.ToArray()));
                                }
                                if (dicVal.ContainsKey("idsKeyAndVale"))
                                {
                                    dicVal["idsKeyAndVale"] = partParam;
                                }
                                else
                                {
                                    dicVal.Add("idsKeyAndVale", partParam);
                                }
                                if (!string.IsNullOrEmpty(cshipprintlot))
                                {
                                    dicVal.Add("cshipprintlot", cshipprintlot);
                                }
                                if (!string.IsNullOrEmpty(shipCodeCount))
                                {
                                    dicVal.Add("shipCodeCount", shipCodeCount);
                                }
                                if (shipcodeSn.Keys.Count > 0)
                                {
                                    dicVal.Add("shipcodeSn", shipcodeSn);
                                }

                                selectPrintShip = cmbPrintShip.SelectedItem.ToString();
                                string templatVal = (cmbTplShip.SelectedItem as ListItem).Value;

                                Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);

                                //2.22.49之前老版本打印发货单点击预览/打印，报远程打印端口不能为空
                                if (!databomps.ContainsKey("printpostfee"))
                                {
                                    databomps.Add("printpostfee", (_bChkPostFee ? "1" : "0"));
                                }

                                databomps.Add("printType", 2);

                                string Msg = string.Empty;
                                PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintShip, ref Msg, ispreview);
                                if (!string.IsNullOrEmpty(Msg))
                                {
                                    _msgList.Add(Msg);
                                }

                                CloseWaitDailog(true);
                            }).ContinueWith(t => CloseWaitDailog(true), TaskContinuationOptions.OnlyOnFaulted);

                            ShowWaitDialog(j.ToString(), "发货单", true);
                        }
                    }
                    // Runs after every wait dialog has closed, so all section messages are in
                    // _msgList.
                    ShowMsgFrm();
                    if (eventFrmCaiNiaoPrintReresh != null)
                    {
                        eventFrmCaiNiaoPrintReresh();
                    }
                    Close();
                }
            }
            catch (Exception ex)
            {
                CloseWaitDailog(true);
                DevTips.ShowMsg(ex.Message, MsgType.Error);
            }

        }

        /// <summary>
        /// Identical texts, for example the same success text from two groups, are shown once. The
        /// remaining texts are joined in HashSet enumeration order, and the final terminator
        /// character is removed before display.
        /// </summary>
        private void ShowMsgFrm()
        {
            string msg = string.Empty;
            HashSet<string> hsNotMatchState = new HashSet<string>(_msgList);
            hsNotMatchState.ToList().ForEach(item => msg += item);

            if (!string.IsNullOrEmpty(msg))
            {
                msg = msg.Substring(0, msg.Length - 1);
                DevTips.ShowMsg(msg);
            }
            _msgList.Clear();

        }

        /// <summary>
        /// 按outParams 重新排序输出结果
        /// </summary>
        private void dealWithDataTableBySort()
        {
            if (DtPrint.Columns.Contains("sortNo"))
            {
                return;
            }
            DtPrint.Columns.Add("sortNo", typeof(int));
            foreach (DataRow dr in DtPrint.Rows)
            {
                string keyCol = "cshipcode";
                if (DtPrint.Columns.Contains(keyCol) && dr[keyCol] != null)
                {
                    dr["sortNo"] = outParamsDic[dr[keyCol].ToString()].ConvertToInt16();
                }
            }
            DataView dataView = DtPrint.DefaultView;
            dataView.Sort = "sortNo DESC";
            DtPrint = dataView.Table;
            DtPrint = LinqSortDataTable(dataView.Table);
        }
        /// <summary>
        /// 用linq方式进行排序 获取新数据集
        /// 菜鸟拣货单排序规则是 无视id的大小按打印时发货单给菜鸟的顺序逐张打印
        /// 等价于orderby row.cell
        /// </summary>
        /// <param name="tmpDt"></param>
        /// <returns></returns>
        public DataTable LinqSortDataTable(DataTable tmpDt)
        {

            // OrderBy compares the boxed sortNo values with the default comparer and keeps equal
            // keys in their original order. CopyToDataTable throws on an empty sequence, so the
            // input must have rows.
            DataView dv = tmpDt.DefaultView;
            //按 sortNo 排序
            var lnqSort = tmpDt.AsEnumerable().OrderBy(item => item["sortNo"]);

            return lnqSort.CopyToDataTable();
        }
        /// <summary>
        /// Changes and returns first. Keys already in first win, and second only adds missing keys.
        /// Example: first {a:1} and second {a:2, b:3} give {a:1, b:3}. Callers pass GetValDic
        /// output first, so shop and order fields override same-named template keys.
        /// </summary>
        public Dictionary<string, object> MergeDictionary(Dictionary<string, object> first, Dictionary<string, object> second)
        {
            if (first == null)
                first = new Dictionary<string, object>();
            if (second == null)
                return first;

            foreach (var secondKey in second.Keys)
            {
                if (!first.ContainsKey(secondKey))
                    first.Add(secondKey, second[secondKey]);
            }
            return first;
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <returns></returns>
        private bool ChekPrintChk()
        {
            if ((!_bChkPrintShip) && (!_bChkPrintEx) && (!_bChkPrintSaleOut))
            {
                DevTips.ShowMsg("请至少选择一项进行打印！", MsgType.Error);
                return false;
            }
            else
            {
                if (_bChkPrintShip)
                {
                    if (string.IsNullOrEmpty(cmbPrintShip.SelectedItem?.ToString()))
                    {
                        DevTips.ShowMsg("请为发货单打印选择打印机！", MsgType.Error);
                        return false;
                    }
                    if (string.IsNullOrEmpty(cmbTplShip.SelectedItem?.ToString()))
                    {
                        DevTips.ShowMsg("请为发货单打印选择打印模板！", MsgType.Error);
                        return false;
                    }
                }
                if (_bChkPrintEx)
                {
                    if (string.IsNullOrEmpty(cmbPrintExp.SelectedItem?.ToString()))
                    {
                        DevTips.ShowMsg("请为快递单打印选择打印机！", MsgType.Error);
                        return false;
                    }
                    if (string.IsNullOrEmpty(cmbTplExp.SelectedItem?.ToString()))
                    {
                        DevTips.ShowMsg("请为快递单打印选择打印模板！", MsgType.Error);
                        return false;
                    }
                }
                if (_bChkPrintSaleOut)
                {
                    if (string.IsNullOrEmpty(cmbPrintSaleOut.SelectedItem?.ToString()))
                    {
                        DevTips.ShowMsg("请为拣货单打印选择打印机！", MsgType.Error);
                        return false;
                    }
                    if (string.IsNullOrEmpty(cmbTplSaleOut?.SelectedItem?.ToString()))
                    {
                        DevTips.ShowMsg("请为拣货单打印选择打印模板！", MsgType.Error);
                        return false;
                    }
                }
                return true;
            }

        }

        /// <summary>
        /// 快递单预览
        /// </summary>
        private void btnKDD_Click(object sender, EventArgs e)
        {
            bool ispreview = false;
            string Msg = string.Empty;
            if (ChekPrintChk())
            {
                if (_bChkPrintEx)
                {
                    Dictionary<string, object> dicVal = GetValDic();
                    selectPrintExp = cmbPrintExp.SelectedItem.ToString();

                    string templatVal = (cmbTplExp.SelectedItem as ListItem).Value;

                    Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);
                    //店铺物流来源 0:淘宝物流 1:官方物流

                    if (Convert.ToInt16(_shopExpressInfo.logisticSource) == 1)
                    {
                        databomps.Add("expressnextcode", txtPaperNo.Text);
                    }

                    databomps.Add("printType", 0);

                    PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintExp, ref Msg, ispreview);
                }

            }
            if (string.IsNullOrEmpty(Msg)) return;
            Msg = Msg.Substring(0, Msg.Length - 1);
            DevTips.ShowMsg(Msg);
        }

        /// <summary>
        /// Ship preview; builds the same body as the ship print section but sends all rows in one
        /// request without lot fields.
        /// </summary>
        private void btnFHD_Click(object sender, EventArgs e)
        {
            bool ispreview = false;
            string Msg = string.Empty;
            if (ChekPrintChk())
            {
                if (_bChkPrintShip)
                {
                    Dictionary<string, object> dicVal = GetValDic();
                    selectPrintShip = cmbPrintShip.SelectedItem.ToString();

                    string templatVal = (cmbTplShip.SelectedItem as ListItem).Value;

                    Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);

                    databomps.Add("printType", 2);
                    //2.22.49之前老版本打印发货单点击预览/打印，报远程打印端口不能为空
                    if (!databomps.ContainsKey("printpostfee"))
                    {
                        databomps.Add("printpostfee", (_bChkPostFee ? "1" : "0"));
                    }

                    PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintShip, ref Msg, ispreview);
                }
            }
            if (string.IsNullOrEmpty(Msg)) return;
            Msg = Msg.Substring(0, Msg.Length - 1);
            DevTips.ShowMsg(Msg);
        }
        /// <summary>
        /// Pick preview, including the SKU-merge flag and the cross-company id replacement used by
        /// the print path.
        /// </summary>
        private void btnJHD_Click(object sender, EventArgs e)
        {
            bool ispreview = false;
            string Msg = string.Empty;
            if (ChekPrintChk())
            {
                if (_bChkPrintSaleOut)
                {
                    Dictionary<string, object> dicVal = GetValDic();
                    selectPrintSaleOut = cmbPrintSaleOut.SelectedItem.ToString();

                    string templatVal = (cmbTplSaleOut.SelectedItem as ListItem).Value;

                    Dictionary<string, object> databomps = JsonConvert.DeserializeObject<Dictionary<string, object>>(templatVal);

                    //按商品SKU合并拣货
                    if (_bChkMegerNo)
                    {
                        databomps.Add("mergeBySort", "1");
                    }
                    if (ConstClass.isCrossCompany && _IdsAllList.Count > 0)
                    {
                        string qAllDdh = string.Join(",", _IdsAllList.ToArray());
                        dicVal["orderIds"] = qAllDdh;
                    }
                    databomps.Add("printType", 1);

                    PostWaybilltype(MergeDictionary(dicVal, databomps), selectPrintSaleOut, ref Msg, ispreview);
                }
            }
            if (string.IsNullOrEmpty(Msg)) return;
            Msg = Msg.Substring(0, Msg.Length - 1);
            DevTips.ShowMsg(Msg);
        }
        #endregion
        #region 装载跟scrollView事件
        /// <summary>
        /// Both branches apply the same rule: cross-company is checked and locked exactly when
        /// _bAllPick is true, which also raises the picking event. setDefaultInfo then applies the
        /// shop defaults, and the _iPrintCount check runs last so it overrides the shop's pick
        /// default.
        /// </summary>
        private void FrmCaiNiaoPrint_Load(object sender, EventArgs e)
        {
            if (_bAllPick)
            {
                chkCrossCompany.Checked = _bAllPick;
                chkCrossCompany.Enabled = !_bAllPick;
            }
            else
            {
                chkCrossCompany.Checked = _bAllPick;
                chkCrossCompany.Enabled = !_bAllPick;
            }
            this.setDefaultInfo();
            if (_iPrintCount > 1)
            {
                this.SetPrintSaleOutSattus(!_bAllPick);
            }
        }

        /// <summary>
        /// Marshals action onto contol's thread when called from a worker.
        /// InvalidOperationException, as thrown by Invoke when the control has no window handle, is
        /// swallowed so a closing form does not fail the print tasks.
        /// </summary>
        private void RunMethod(Action action, Control contol)
        {
            try
            {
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
            {
                return;
            }
        }
        /// <summary>
        /// 关闭等待提示框
        /// </summary>
        private void CloseWaitDailog(bool isDailog = false)
        {
            try
            {
                if (mWaitDailog != null || InvokeRequired)
                {
                    RunMethod(() =>
                    {
                        if (mWaitDailog == null) return;
                        if (isDailog)
                        {
                            mWaitDailog.DialogResult = DialogResult.OK;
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
                DevTips.ShowMsg("关闭等待提示框出错", MsgType.Error);
            }
        }

        /// <summary>
        /// 显示等待提示框
        /// </summary>
        private void ShowWaitDialog(string name, bool isDailog = false)
        {
            try
            {
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }

                if (mWaitDailog == null)
                {
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    mWaitDailog.WindowState = FormWindowState.Normal;
                    mWaitDailog.SetFrmWaitValue("请稍候", name + "正在打印 ...");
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
                DevTips.ShowMsg("显示等待提示框出错", MsgType.Error);
            }
        }

        /// <summary>
        /// 显示等待提示框
        /// </summary>
        private void ShowWaitDialog(string groupNo, string name, bool isDailog = false)
        {
            try
            {
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }

                if (mWaitDailog == null)
                {
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    mWaitDailog.SetFrmWaitValue("请稍候", name + "第" + groupNo + " 组数据正在打印 ...");
                    if (isDailog)
                    {
                        mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        mWaitDailog.TopLevel = true;
                        mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                        mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", MsgType.Error);
            }
        }
        #endregion

        /// <summary>
        /// Opens the remote printer setting dialog modally.
        /// </summary>
        private void btnPrintIP_Click(object sender, EventArgs e)
        {
            FrmSetPrintIP frm = new FrmSetPrintIP();
            frm.ShowDialog();
        }

        private void radioGroup2_Properties_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns true only when PrintController finds the component for the given type. Otherwise
        /// it offers to install it and, if the user agrees, opens the download address for that
        /// type with Process.Start. PrinoVikYun, or a failing start, shows the exception text. The
        /// result is still false, so the caller skips loading until the user toggles the checkbox
        /// again.
        /// </summary>
        private bool CheckCaiNiaoCtr(EnumExpressPrint enumExpreeType)
        {
            if (!PrintController.CheckCainiao(enumExpreeType))
            {
                DialogResult ssIsInstall = DevTips.ShowMsgBox("系统检测到您还未安装打印组件，是否立即安装？", "提示", MsgType.Question);
                if (ssIsInstall == DialogResult.OK || ssIsInstall == DialogResult.Yes)
                {
                    try
                    {
                        string Url = string.Empty;
                        switch (enumExpreeType)
                        {
                            case EnumExpressPrint.CaiNiao:
                                Url = "https://cdn-cloudprint.cainiao.com/waybill-print/client/CNPrintSetup.exe?spm=a21da.8131346.884400.1.500d4979ihSXjE&file=CNPrintSetup.exe";
                                break;
                            case EnumExpressPrint.PinDuoDuo:
                                Url = "https://api.pinduoduo.com/api/app/v1/latest/com.xunmeng.pddprint/windows";
                                break;
                            case EnumExpressPrint.PrinoVikYun:
                                throw new Exception("用友云打印暂时不支持");
                            default:
                                break;
                        }
                        System.Diagnostics.Process.Start(Url);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
                return false;
            }
            return true;
        }
        private void radioGroup3_Properties_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void labelControl3_Click(object sender, EventArgs e)
        {

        }

        private void cmbTplExp_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Runs on every close path, including Cancel and the Close after printing.
        /// </summary>
        private void FrmCaiNiaoPrint_FormClosed(object sender, FormClosedEventArgs e)
        {
            PrintController.colseConnect();
        }


        /// <summary>
        /// 创建缓存数据
        /// </summary>
        /// <returns></returns>
        private DataTable CreateDatatble()
        {
            //创建表
            DataTable dt = new DataTable("Datas");
            // Columns must match the names UpdateDatatable and setDefalutValue index. ID
            // auto-increments from 1; shop_express holds the shopId+expressId key, with a printer,
            // template value and template name column for each of express, ship and pick.
            DataColumn dc;
            dc = dt.Columns.Add("ID", Type.GetType("System.Int32"));
            dc.AutoIncrement = true;
            dc.AutoIncrementSeed = 1;
            dc.AutoIncrementStep = 1;
            dc.AllowDBNull = false;
            dc = dt.Columns.Add("shop_express", Type.GetType("System.String"));
            dc = dt.Columns.Add("express_printer", Type.GetType("System.String"));
            dc = dt.Columns.Add("express_template_value", Type.GetType("System.String"));
            dc = dt.Columns.Add("express_template_name", Type.GetType("System.String"));
            dc = dt.Columns.Add("ship_printer", Type.GetType("System.String"));
            dc = dt.Columns.Add("ship_template_value", Type.GetType("System.String"));
            dc = dt.Columns.Add("ship_template_name", Type.GetType("System.String"));
            dc = dt.Columns.Add("pick_printer", Type.GetType("System.String"));
            dc = dt.Columns.Add("pick_template_value", Type.GetType("System.String"));
            dc = dt.Columns.Add("pick_template_name", Type.GetType("System.String"));
            return dt;
        }

        /// <summary>
        /// 更新缓存数据
        /// </summary>
        /// <param name="printType"></param>
        /// <param name="printer"></param>
        /// <param name="templateValue"></param>
        /// <param name="templateName"></param>
        private void UpdateDatatable(string shopcodeAndExpressCode, string printType, string printer, string templateValue, string templateName)
        {
            // Every row whose shop_express equals the key gets only the columns of the given kind
            // (express, ship or pick) overwritten. If none matches, a new row with just that kind
            // is added. The whole table is written back to XML on each call, and an unknown kind
            // still writes a row holding only the key.
            bool isBool = false;
            foreach (DataRow tempDr in cacheDt.Rows)
            {
                if (cacheDt.Columns.Contains("shop_express") && tempDr["shop_express"] != null)
                {
                    if (tempDr["shop_express"].ToString() == shopcodeAndExpressCode)
                    {
                        switch (printType)
                        {
                            case "express":
                                tempDr["express_printer"] = printer;
                                tempDr["express_template_value"] = templateValue;
                                tempDr["express_template_name"] = templateName;
                                break;
                            case "ship":
                                tempDr["ship_printer"] = printer;
                                tempDr["ship_template_value"] = templateValue;
                                tempDr["ship_template_name"] = templateName;
                                break;
                            case "pick":
                                tempDr["pick_printer"] = printer;
                                tempDr["pick_template_value"] = templateValue;
                                tempDr["pick_template_name"] = templateName;
                                break;
                            default:
                                break;
                        }
                        isBool = true;
                    }
                }
            }
            if (!isBool)
            {
                
                DataRow newRow;
                newRow = cacheDt.NewRow();
                newRow["shop_express"] = shopcodeAndExpressCode;
                switch (printType)
                {
                    case "express":
                        newRow["express_printer"] = printer;
                        newRow["express_template_value"] = templateValue;
                        newRow["express_template_name"] = templateName;
                        break;
                    case "ship":
                        newRow["ship_printer"] = printer;
                        newRow["ship_template_value"] = templateValue;
                        newRow["ship_template_name"] = templateName;
                        break;
                    case "pick":
                        newRow["pick_printer"] = printer;
                        newRow["pick_template_value"] = templateValue;
                        newRow["pick_template_name"] = templateName;
                        break;
                    default:
                        break;
                }                
                cacheDt.Rows.Add(newRow);
            }
            CardFormFunc.WriteXml(cacheDtFileName, "\\SelectFieldInfo\\", cacheDt);
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        private void setDefalutValue(string shopcodeAndExpressCode)
        {
            //拣货
            if (_bChkPrintSaleOut)
            {
                foreach (DataRow tempDr in cacheDt.Rows)
                {
                    if (cacheDt.Columns.Contains("shop_express") && tempDr["shop_express"] != null)
                    {
                        if (tempDr["shop_express"].ToString() == shopcodeAndExpressCode)
                        {
                            for (int i = 0; i < cmbPrintSaleOut.Properties.Items.Count; i++)
                            {
                                if (cacheDt.Columns.Contains("pick_printer") && tempDr["pick_printer"] != null)
                                {
                                    if (cmbPrintSaleOut.Properties.Items[i].ToString() == tempDr["pick_printer"].ToString())
                                    {
                                        cmbPrintSaleOut.SelectedIndex = i;
                                    }
                                }
                            }
                            for (int i = 0; i < cmbTplSaleOut.Properties.Items.Count; i++)
                            {
                                if (cacheDt.Columns.Contains("pick_template_value") && tempDr["pick_template_value"] != null)
                                {
                                    if ((cmbTplSaleOut.Properties.Items[i] as ListItem).Value == tempDr["pick_template_value"].ToString())
                                    {
                                        cmbTplSaleOut.SelectedIndex = i;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //快递
            if (_bChkPrintEx)
            {
                foreach (DataRow tempDr in cacheDt.Rows)
                {
                    if (cacheDt.Columns.Contains("shop_express") && tempDr["shop_express"] != null)
                    {
                        if (tempDr["shop_express"].ToString() == shopcodeAndExpressCode)
                        {
                            for (int i = 0; i < cmbPrintExp.Properties.Items.Count; i++)
                            {
                                if (cacheDt.Columns.Contains("express_printer") && tempDr["express_printer"] != null)
                                {
                                    if (cmbPrintExp.Properties.Items[i].ToString() == tempDr["express_printer"].ToString())
                                    {
                                        cmbPrintExp.SelectedIndex = i;
                                    }
                                }
                            }
                            for (int i = 0; i < cmbTplExp.Properties.Items.Count; i++)
                            {
                                if (cacheDt.Columns.Contains("express_template_value") && tempDr["express_template_value"] != null)
                                {
                                    if ((cmbTplExp.Properties.Items[i] as ListItem).Value == tempDr["express_template_value"].ToString())
                                    {
                                        cmbTplExp.SelectedIndex = i;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //发货
            if (_bChkPrintShip)
            {
                foreach (DataRow tempDr in cacheDt.Rows)
                {
                    if (cacheDt.Columns.Contains("shop_express") && tempDr["shop_express"] != null)
                    {
                        if (tempDr["shop_express"].ToString() == shopcodeAndExpressCode)
                        {
                            for (int i = 0; i < cmbPrintShip.Properties.Items.Count; i++)
                            {
                                if (cacheDt.Columns.Contains("ship_printer") && tempDr["ship_printer"] != null)
                                {
                                    if (cmbPrintShip.Properties.Items[i].ToString() == tempDr["ship_printer"].ToString())
                                    {
                                        cmbPrintShip.SelectedIndex = i;
                                    }
                                }
                            }
                            for (int i = 0; i < cmbTplShip.Properties.Items.Count; i++)
                            {
                                if (cacheDt.Columns.Contains("ship_template_value") && tempDr["ship_template_value"] != null)
                                {
                                    if ((cmbTplShip.Properties.Items[i] as ListItem).Value == tempDr["ship_template_value"].ToString())
                                    {
                                        cmbTplShip.SelectedIndex = i;
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
    }
}
