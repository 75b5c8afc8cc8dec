/*
 * Backs an order list form that links returns and exchanges to trade orders. The user ticks one
 * order in the list grid and its lines in an embedded order-line control, and RefConfirm then
 * either hands those rows straight to the EventRefundRefTradeOkHandle subscriber or posts them to
 * the server and hands on the refund tables built from the reply. InitRefTradeTableBody must
 * create _uOrderBase before RefConfirm or BindRefTrdeBodyData use it. ColSetRefTrade rebuilds the
 * list columns after the column dialog is confirmed. The remaining helpers read list values by id,
 * convert configured columns to decimal, and validate the download filter.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraNavBar;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.VoucherControl;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraPrinting;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Net.WebSockets;
using System.Data.OleDb;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using WaitForm_SetDescription;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using Microsoft.Win32;
using System.Security.Cryptography;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using WebSocketSharp;
using System.Media;
using SelsaRo.U8.OrderCenter.Portal.Model;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using SelsaRo.U8.OrderCenter.EBFilter;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : XtraForm
    {
        private readonly List<string> _checkIds;
        private readonly Loading _loadingShow;
        private int _auditTotal;
        private int _countRate;
        private Dictionary<string, bool> _dicSelAllState;
        private int _failCount;
        private string _firstkey;
        private bool _isAuditMq;
        private string _secondkey;
        private int _tabIndex;
        private bool _isFocuEvent;
        private string _ids;
        TradeEnum _enValue;
        /// <summary>
        /// Created by InitRefTradeTableBody and read by RefConfirm and BindRefTrdeBodyData, so it
        /// stays null until that setup has run.
        /// </summary>
        XtraOrderBase _uOrderBase;

        private bool isMouseDown = false;
        private bool isSetStartRow = false;
        private bool isShiftKeyDown;
        private bool isCtrlKeyDown;
        private FrmWaitNew mWaitDailog;
        private SysyemSwitch _sysyemSwitches = new SysyemSwitch();//系统参数开关

        private bool isBillSaving = false;                          //判断订单是否正在保存，防止连续点击保存
        public string TidRef { get; set; }                          //退换货关联交易弹框，需要传入的数据，退换货单类型为交易单时设置为交易编号
        int iSelectedRowCount = 0;          //列表已选商品数
        private bool frmModifyIsCancel = false;
        private bool frmUnApproveReasonIsCancel = false;
        private string _solutionName = SelectedSolution.Instance.Name;
        /// <summary>
        /// 退换货补单生成的交易订单ID
        /// </summary>
        private List<string> InsertIds { get; set; }

        /// <summary>
        /// Passed by ref into GridViewSelItemHelper.InitColumns whenever ColSetRefTrade rebuilds
        /// the list columns.
        /// </summary>
        Dictionary<string, string> enumKV;
        /// <summary>
        /// 赠品的用料
        /// </summary>
        Dictionary<string, string> partPubtsDic;


        #region 定义所有的变量
        int pageCount = 0; //-- 总页数
        private DataSet ds; //-- 交易列表+表头表体的结果集 dataset
        private DataSet ds_ForSave;

        DataTable totalTable; //-- 收入合计表
        /// <summary>
        /// Order list rows that GetFieldValue searches; lookups need both an "id" column and the
        /// requested field column.
        /// </summary>
        DataTable listTable; //-- 交易列表信息
        object tempObject;
        string tradecode;
        DataTable vchTable_base;//-- 订单表头表        
        DataTable vchTable_body;//-- 订单单身表    
        DataTable vchTable_log;//-- 订单卡片操作日志
        DataTable vchTable_promotion;//--订单促销方案表
        private DataTable _selectDt_total;           //页面运行时的 选择列显示控制
        /// <summary>
        /// Replaced by ColSetRefTrade with the saved column layout plus the appended "selcol"
        /// selection row.
        /// </summary>
        private DataTable _selectDt_list;           //页面运行时的 选择列显示控制
        private DataTable _selectDt_base;               //表头     
        private DataTable _selectDt_body;               //表体

        private object _postResult;
        private object _postErr;
        #endregion

        /// <summary>
        /// 操作日志放在客户这里处理
        /// </summary>
        private List<string> newList;
        private Dictionary<string, object> newDictionary;
        private string newString;
        private string totalWhere;

        private ColSetSrv colSetSrv;
        List<OmsColumnSetting> omsColumnSettings;

        #region 手工下载问题
        /// <summary>
        /// 全选所有可操作订单
        /// </summary>
        bool checkFlag = false;
        /// <summary>
        /// 取消全选所有可操作订单
        /// </summary>
        bool unCheckFlag = false;
        /// <summary>
        /// 手工下载后焦点订单
        /// </summary>
        int focusRow = 0;
        /// <summary>
        /// 判断列表查询是否时手工下载引发的查询
        /// </summary>
        bool isHandSearch = false;
        #endregion

        private GridControl gridControl1;
        /// <summary>
        /// Order list grid whose ticked rows RefConfirm collects and whose columns ColSetRefTrade
        /// rebuilds.
        /// </summary>
        private GridView gridVch_list;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private ImageList imageList1;
        private BindingSource bdsInfo;
        private BindingNavigator bdnInfo;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel tslblLastPage;
        private ToolStripLabel tslblNext;
        private ToolStripLabel tslblPrevious;
        private ToolStripLabel tslblFirstPage;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel toolStripLabel6;
        private ToolStripTextBox tsTxtCurrentPage;
        private ToolStripLabel toolStripLabel5;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripLabel toolStripLabel8;
        private ToolStripTextBox tsTxtPageRows;
        private ToolStripLabel toolStripLabel7;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripLabel tslblTotalPages;
        private RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem MenuBatModHead;
        private ToolStripMenuItem MenuBatModBody;
        private ToolStripMenuItem MenuLock;
        private ToolStripMenuItem MenuUnLock;
        private ToolStripMenuItem MenuReCalcWeight;
        private ToolStripMenuItem MenuUnShipLot;
        private ToolStripMenuItem MenuAutoBatch;
        private ToolStripMenuItem MenuAutoPosition;
        private TableLayoutPanel tableLayoutPanel1;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripLabel tslblTotalRows;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripLabel toolStripSelectCount;
        /// <summary>
        /// Filter panel whose "tid", "cShopID" and "downloadByTid" conditions are validated by
        /// CheckServicecustomerDoc.
        /// </summary>
        private EBFilterCtrl ebFilterCtrl1;
        private SimpleSeparator item1;
        private SimpleSeparator item2;
        private SimpleSeparator item3;
        private EmptySpaceItem item4;
        private EmptySpaceItem item5;
        private EmptySpaceItem item6;
        private EmptySpaceItem item7;
        private EmptySpaceItem item8;
        private SimpleSeparator item10;
        private SplitContainerControl splitContainerControl1;
        /// <summary>
        /// Hosts the single order-line control; InitRefTradeTableBody clears it before adding a new
        /// one.
        /// </summary>
        private PanelControl panelControl2;
        private ToolStripMenuItem giftReCal;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem1;
        private CheckEdit chkLookCL;
        private LayoutControlItem layoutControlItem2;
        private ToolStripMenuItem upLoadFlagAndMemo;
        private ToolStripMenuItem lockTrade;
        private ToolStripMenuItem unlockTrade;
        private ToolStripMenuItem tmInvoice;

        protected override CreateParams CreateParams
        {
            get
            {
                // Starts from the flags the base form builds, so only the extra extended-style bit
                // is added and every other style is kept.
                var pm = base.CreateParams;
                pm.ExStyle |= 0x02000000;
                return pm;
            }
        }

        /// <summary>
        /// 退换货补充交易订单
        /// </summary>
        private void RefConfirm()
        {
            List<string> idList = new List<string>();
            ///单据ID和时间戳结合
            Dictionary<string, string> mainIdType = new Dictionary<string, string>();
            int selectCount = 0;
            List<DataRow> rows = new List<DataRow>();
            // Commits any pending cell edit, such as a just-clicked checkbox, so IsRowSelected
            // sees the latest tick state.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            // Every ticked row is counted and kept in rows, but an id seen before is skipped
            // afterwards, so mainIdType never gets a duplicate key and cannot throw on Add.
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    selectCount++;
                    rows.Add(gridVch_list.GetDataRow(i));
                    var id = gridVch_list.GetRowCellValue(i, "id").ToString();
                    var pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    if (idList.Contains(id)) continue;
                    idList.Add(id);
                    mainIdType.Add(id, pubts);

                }
            }

            if (selectCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;
            }

            // Builds a table from the selected rows before the single-order check, so the same
            // table feeds both the tid grouping and the Trade-mode handler.
            DataTable selectMainWindow = DataTableHelper.ToDataTable(rows.ToArray());
            // Only one order is allowed; with two ticked rows the warning is shown and the list is
            // refreshed before returning.
            if (rows.Count > 1)
            {
                DevTips.ShowMsg("一次仅能选择一张订单！", DevTips.MsgType.Warning);
                RefreshData();
                return;
            }
            string[] selectStrs = new string[] { "tid" };
            // Splits the selected rows into one table per distinct tid value; more than one table
            // means several trade numbers were chosen.
            var dataTables = DataTableHelper.GetTables(selectMainWindow, selectStrs);
            if (dataTables.Count > 1)
            {
                DevTips.ShowMsg("请确保选择的交易编号唯一！", DevTips.MsgType.Warning);
                return;
            }

            //1.判断选择的单身商品是否大于0
            DataTable bodyInfo = _uOrderBase.GetSelectDataTable();
            // Order lines come from the ticked lines in the embedded order-line control, not from
            // the list grid.
            if (bodyInfo == null || bodyInfo.Rows.Count == 0)
            {
                DevTips.ShowMsg("请至少选一条商品行！", DevTips.MsgType.Warning);
                RefreshData();
                return;
            }
            //1.退款退货关联交易补单
            if (ConstClass.refEnum == RefEnum.Trade)
            {
                // In Trade mode the selected order row and lines go to the subscriber unchanged;
                // with no subscriber nothing happens and the form stays open.
                if (EventRefundRefTradeOkHandle != null)
                {
                    EventRefundRefTradeOkHandle(selectMainWindow,
                        bodyInfo);
                    Close();
                }
            }
            else
            {
                //退货生成
                List<string> bodyids = bodyInfo.Rows.Cast<DataRow>().Select(dr => dr["id"].ToString()).ToList();
                string ids = string.Join(",", idList.ToArray());
                string bodyid = string.Join(",", bodyids.ToArray());
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("bodyIds", bodyid);
                // The shared dictionary holds the body ids only for the duration of the post; it
                // is reset right after, so later posts start from an empty dictionary.
                PubFuncYH.refundParamsDic = dic;
                DataTable refMain = new DataTable();
                DataTable refBody = new DataTable();
                var result = PubFuncYH.PostRefundHandle(ids, "refundOrderAddRef", mainIdType);
                PubFuncYH.refundParamsDic = new Dictionary<string, object>();
                // The response is classified by substring, so "200" or "999" appearing anywhere in
                // the text matches. A response containing neither code is shown to the user and
                // the handler is not called.
                if (result.Contains("200"))
                {
                    var resultObj = JsonConvert.DeserializeObject<ResultMsg>(result);
                    // A success reply with no data has nothing to convert, so its message is
                    // shown, the list refreshed and the handler skipped.
                    if (String.IsNullOrEmpty(resultObj.data))
                    {
                        DevTips.ShowMsg(resultObj.message);
                        RefreshData();
                        return;
                    }
                    else
                    {
                        // Wraps the data array as {"RefundMatchRoots":[...]} so the
                        // JSON-to-DataSet helper yields a table under that name; the order lines
                        // are then looked up as the "refundOrderDetail" table.
                        string dataAllJsonFormat = "{\"RefundMatchRoots\":" + resultObj.data + "}";
                        //执行新增退款单
                        //.退货使用
                        DataSet dsHandle = JsonHelper.GetJsonToDataSet(dataAllJsonFormat);
                        // DataSet.Tables[name] returns null for a name that is not present, so
                        // refMain or refBody can be null here.
                        refMain = dsHandle.Tables["RefundMatchRoots"];
                        refBody = dsHandle.Tables["refundOrderDetail"];
                    }
                }
                else if (result.Contains("999"))
                {
                    var resultObj = JsonConvert.DeserializeObject<ResultMsg>(result);
                    DevTips.ShowMsg(resultObj.message);
                    return;
                }
                else
                {
                    DevTips.ShowMsg(result, DevTips.MsgType.Warning);
                    return;
                }

                // Reached only when the reply contained "200" and non-empty data; without a
                // subscriber the built tables are dropped and the form stays open.
                if (EventRefundRefTradeOkHandle != null)
                {
                    // 2.退款退货关联交易补单
                    EventRefundRefTradeOkHandle(refMain,refBody);
                    Close();
                }
            }
        }

        /// <summary>
        /// 绑定主子表数据
        /// </summary>
        /// <param name="mainid"></param>
        private void BindRefTrdeBodyData(string mainid)
        {
            // Fetches the header and lines of the given order from "ec_tradeorder_ship" and passes
            // the raw reply to the order-line control, which must already exist.
            string result = PubFuncYH.OmsGetHeadAndBodyData(mainid, "ec_tradeorder_ship");
            _uOrderBase.BindRefundRefTrade(result);
        }

        /// <summary>
        /// 绑定单身表
        /// </summary>
        private void InitRefTradeTableBody()
        {
            DataSet setds = new DataSet();
            // Line column codes depend on the current trade type and card type and are handed to
            // the new control together with the data.
            List<string> bodyCodes = ConstClass.GetBodyList(_enValue, enumCardType);
            DataTable dt = GetRefTradeBodyCol();
            // Adds a copy because a DataTable can belong to only one DataSet; the copy is owned by
            // setds alone.
            setds.Tables.Add(dt.Copy());
            // The order-reference list shows the order lines as XtraOrderBase's 退货关联订单 (tickable lines).
            _uOrderBase = new XtraOrderBase(setds, enumCardType == enumCardType.enumRefundRefTrade ? enumCardType.退货关联订单 : enumCardType, bodyCodes)
            {
                Dock = DockStyle.Fill,
                Visible = true
            };
            // Removes the previous order-line control so only the new instance, now referenced by
            // _uOrderBase, stays in the panel.
            panelControl2.Controls.Clear();
            panelControl2.Controls.Add(_uOrderBase);
        }

        /// <summary>
        /// 表格列设置
        /// </summary>
        private void ColSetRefTrade()
        {
            // Loads the current column settings for the "ec_tradeorderlist_all" list and uses the
            // header part as the dialog's data.
            string result = PubFuncYH.OmsGetSetCol("ec_tradeorderlist_all", "Table_3");
            SetColData setColData = new SetColData(result);
            DataTable dt = setColData.GetHeadColSet();
            FrmColset frm = new FrmColset(dt, true, _enValue, enumCardType);
            // Cancelling the dialog leaves the grid columns and data untouched.
            if (DialogResult.OK != frm.ShowDialog()) return;
            // After OK the layout is read back from the saved SelectFieldInfo XML, not from the
            // dialog.
            DataTable sourceTable = CardFormFunc.ReadXml("ec_tradeorderlist_all", "\\SelectFieldInfo\\");
            // Appends the checkbox column definition: caption 选择, order 1 and width 33, marked as
            // shown, so the selection column is part of every rebuilt layout.
            DataRow row = sourceTable.NewRow();
            row["cName"] = "selcol";
            row["cShowCaption"] = "选择";
            row["cCaption"] = "选择";
            row["iOrder"] = "1";
            row["iColWidth"] = "33";
            row["bShowit"] = "True";
            row["cSubId"] = "EC";
            sourceTable.Rows.Add(row);
            _selectDt_list = sourceTable;
            // Rebuilds the grid columns from the layout; the checkbox, column editors and refresh
            // calls follow so they run against the rebuilt columns.
            GridViewSelItemHelper.InitColumns(enumCardType, sourceTable, gridVch_list, true, ref enumKV);
            setGridCheckBox();
            SetListColumnEdit();
            RefreshData();
        }

        /// <summary>
        /// 取列表中指定单据的字段值
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private string GetFieldValue(string id, string fieldName)
        {
            string result = string.Empty;
            try
            {
                // Any missing piece gives the empty string: an unknown field, no "id" column, no
                // matching row, or an exception, which is only logged.
                if (listTable.Columns.Contains(fieldName))
                {
                    // The id is placed unquoted into the filter, e.g. id "1024" gives the
                    // expression "id=1024"; Select runs again to fetch the first match.
                    if (listTable.Columns.Contains("id") && listTable?.Select("id=" + id) != null && listTable.Select("id=" + id).Length != 0)
                    {
                        var drs = listTable.Select("id=" + id)[0];
                        // A DBNull value passes this check and becomes "" through ToString.
                        if (drs[fieldName] != null)
                        {
                            result = drs[fieldName].ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WriteLogMsg.Write("取" + fieldName + e.Message);
            }
            return result;
        }

        //------   将原有数据集中指定列的类型转成数值类型
        private DataTable UpdateDataTable(DataTable argDataTable)
        {
            #region 将指定列的类型转成数值类型
            try
            {
                DataTable dtTemp = new DataTable();
                // Clone copies only the schema, so column types can still be changed here;
                // changing the DataType of a column that already holds rows would throw.
                dtTemp = argDataTable.Clone();
                foreach (DataColumn colTemp in dtTemp.Columns)
                {
                    // Every column named in ConstClass.GetTradeUpdateDateType becomes decimal,
                    // while all other columns keep their original type.
                    if (ConstClass.GetTradeUpdateDateType().Contains(colTemp.ColumnName))
                    {
                        colTemp.DataType = typeof(decimal);
                    }
                }
                foreach (DataRow rowTemp in argDataTable.Rows)
                {
                    DataRow newRowTemp = dtTemp.NewRow();
                    foreach (DataColumn colTemp in argDataTable.Columns)
                    {
                        // Only non-null values in the listed columns are converted, e.g. "12.50"
                        // becomes 12.50m; DBNull values are copied as they are.
                        if (ConstClass.GetTradeUpdateDateType().Contains(colTemp.ColumnName) && rowTemp[colTemp.ColumnName] != null && rowTemp[colTemp.ColumnName] != DBNull.Value)
                        {
                            newRowTemp[colTemp.ColumnName] = Convert.ToDecimal(rowTemp[colTemp.ColumnName]);
                        }
                        else
                        {
                            newRowTemp[colTemp.ColumnName] = rowTemp[colTemp.ColumnName];
                        }
                    }
                    dtTemp.Rows.Add(newRowTemp);
                }
                return dtTemp;
            }
            catch (Exception ex)
            {
                // Any failure, such as a value that cannot be converted to decimal, is logged and
                // the original table is returned unchanged, so callers always get a table back.
                LoggerUtils.Logger("******************更改数据类型异常[" + ex.Message + "]");
                return argDataTable;
            }
            #endregion
        }

        #region 服务客服直接下客服交易单
        private bool CheckServicecustomerDoc()
        {
            var isTid = false;
            // A trade number is required in every case; the shop is checked only afterwards and
            // only when download by trade number is ticked.
            var tid = ebFilterCtrl1.GetConditions("tid", false);
            if (String.IsNullOrEmpty(tid))
            {
                DevTips.ShowMsg("交易编号不能为空,请输入交易编号！", DevTips.MsgType.Warning);
                return false;
            }
            var shopcode = ebFilterCtrl1.GetConditions("cShopID", false);
            isTid = PubFuncVoucher.ConvertToBoolean(ebFilterCtrl1.GetConditions("downloadByTid", false));
            // With download by trade number unticked, the trade number alone is enough and the
            // shop condition is not checked.
            if (!isTid) return true;
            if (String.IsNullOrEmpty(shopcode))
            {
                DevTips.ShowMsg("按单号下载店铺不能为空,请选择店铺！", DevTips.MsgType.Warning);
                return false;
            }

            return true;
        }
        #endregion
    }
}
