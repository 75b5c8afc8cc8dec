/*
 * Shows a log list: a filter control at the top, a voucher grid below it, and a ribbon with a
 * delete-log button. Every refresh starts a worker thread that turns the filter conditions into
 * parameters, loads templates and rows through ListFormServices into this form's DataTable fields,
 * and then calls back to close a modal wait dialog. Only after that dialog returns does the UI
 * thread pass those tables to EBCtrl and switch it to browse state. The filter string comes from
 * InitListPara or the batch search; the per-field parameters are rebuilt from the filter control
 * on every refresh.
 */
using DevExpress.XtraBars;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmFilterList : DevExpress.XtraEditors.XtraForm
    {
        #region 变量
        /// <summary>
        /// Signature of the callback that the worker thread runs once loading ends; RefreshData
        /// binds it to BindDaToCtr.
        /// </summary>
        public delegate void RefreshCallBack();

        /// <summary>
        /// 界面类型
        /// </summary>
        internal EnumListType m_enumListType = EnumListType.日志;
        /// <summary>
        ///  优易通请求帮助
        /// </summary>
        internal HttpHelper.HttpHelper m_Helper;
        /// <summary>
        /// 查询串
        /// </summary>
        internal string strFilter = "1=2";
        /// <summary>
        /// 头数据
        /// </summary>
        private DataTable dtHeadData;
        /// <summary>
        /// 主数据
        /// </summary>
        private DataTable dtBodyData;
        /// <summary>
        /// 头模板
        /// </summary>
        private DataTable dtHeadTemplate;
        /// <summary>
        /// 体模板
        /// </summary>
        private DataTable dtBodyTemplate;
        /// <summary>
        /// 类型模板
        /// </summary>
        private DataTable dtTemplateSummary;
        /// <summary>
        /// 只取数据
        /// </summary>
        private Boolean bOnlyData = false;
        /// <summary>
        /// 点击查询等待对话框
        /// </summary>
        private FrmWaitNew mWaitDailog;
        #endregion

        #region 构造
        /// <summary>
        /// Order matters here: m_Helper must be set before InitEBFilterCtrl hands it to the filter
        /// control, and InitializeComponent must run first because it creates ebFilterCtrl1 and
        /// EBCtrl.
        /// </summary>
        public FrmFilterList(HttpHelper.HttpHelper helper)
        {
            m_Helper = helper;
            Text = m_enumListType.ToString();
            InitializeComponent();
            EBCtrl.SetFocusNull();
            InitEBFilterCtrl();
            Control.CheckForIllegalCrossThreadCalls = false;
        }
        #endregion

        #region 调用接口

        /// <summary>
        /// 列表界面初始化化
        /// </summary>
        /// <param name="listType">列表类型 可不填</param>
        /// <param name="filterString">sql串</param>
        public void InitListPara(EnumListType listType, string filterString)
        {
            // Only stores the values; nothing reloads until RefreshData runs next, on Load or on a
            // search.
            m_enumListType = listType;
            Text = m_enumListType.ToString();
            strFilter = filterString;
        }
        #endregion

        #region 基础控制
        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="state">状态</param>
        private void SetVoucherState(EBVoucherState state)
        {
            EBCtrl.SetVoucherState(state);
        }
        /// <summary>
        /// The base OnResize raises Resize, so during one resize ResezeControl runs from the
        /// override and then again from this handler.
        /// </summary>
        private void FrmLogList_OnResize(object sender, EventArgs e)
        {
            ResezeControl();
        }

        private void FrmLogList_Load(object sender, EventArgs e)
        {
            try
            {
                RefreshData();
            }
            catch (Exception ex1)
            {
                // The message is logged and also shown to the user.
                LogErr("ERR: e2.Message = " + ex1.Message + " e2.StackTrace = " + ex1.StackTrace);
                PubFuncVoucher.MsgBox(ex1.Message);
            }
        }
        /// <summary>
        /// 大小改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            ResezeControl();
            base.OnResize(e);
        }
        /// <summary>
        /// 改变控件大小
        /// </summary>
        private void ResezeControl()
        {
            //筛选控件
            ebFilterCtrl1.Width = this.Width;
            // Stacks the controls top-down: ribbon, filter control, then the panel filling the
            // rest. For example, with a ribbon height of 29, a filter height of 138 and a form
            // height of 478, the filter top is 29, the panel top is 167 and the panel height is
            // 478 - 29 - 138 = 311.
            ebFilterCtrl1.Left = 0;
            ebFilterCtrl1.Top = EB_RibbonControl.Top + EB_RibbonControl.Height;

            EBPanel.Width = this.Width;
            EBPanel.Height = this.Height - ebFilterCtrl1.Top - ebFilterCtrl1.Height;
            EBPanel.Left = 0;
            EBPanel.Top = ebFilterCtrl1.Top + ebFilterCtrl1.Height;

            //单据解析控件
            EBCtrl.Width = EBPanel.Width;
            // EBCtrl already docks Fill inside EBPanel; these lines also set its size to match the
            // panel.
            EBCtrl.Height = EBPanel.Height;
            EBCtrl.Left = 0;
            EBCtrl.Top = 0;
        }
        /// <summary>
        /// 初始化筛选方案
        /// </summary>
        private void InitEBFilterCtrl()
        {
            // All properties are set before Init so that Init sees the final helper, id, url and
            // cell widths.
            ebFilterCtrl1.m_Helper = m_Helper;
            ebFilterCtrl1.FilterId = "filter_log";
            ebFilterCtrl1.DataUrl = ListCommon.oriUrl;
            ebFilterCtrl1.CellCaptionWidth = 65;
            ebFilterCtrl1.CellEditorWidth = 100;
            ebFilterCtrl1.CellMarginWidth = 5;
            ebFilterCtrl1.IsShowAdvCodition = false;
            ebFilterCtrl1.IsShowBatchSearchButton = false;
            ebFilterCtrl1.IsShowSolution = false;
            ebFilterCtrl1.Init();
            // Removing before adding keeps each handler attached once, even if this method runs
            // again.
            ebFilterCtrl1.SearchClick -= EbFilterCtrl1_SearchClick;
            ebFilterCtrl1.SearchClick += EbFilterCtrl1_SearchClick;
            ebFilterCtrl1.BatchSearchClick -= EbFilterCtrl1_BatchSearchClick;
            ebFilterCtrl1.BatchSearchClick += EbFilterCtrl1_BatchSearchClick;
        }
        /// <summary>
        /// 高级查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EbFilterCtrl1_BatchSearchClick(object sender, EventArgs e)
        {
            // Only the batch search replaces strFilter; the plain search keeps the current string
            // and depends on GetParams.
            strFilter = ebFilterCtrl1.GetSqlWhere();
            RefreshData();
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EbFilterCtrl1_SearchClick(object sender, EventArgs e)
        {
            RefreshData();
        }
        #endregion

        private void RefreshData()
        {
            try
            {
                // Flow: the worker thread loads the data and then runs BindDaToCtr, which closes
                // the wait dialog. ShowWaitDialog(true) blocks here through ShowDialog until then,
                // so ShowVoucher runs after the tables are filled.
                RefreshCallBack callBack = new RefreshCallBack(BindDaToCtr);
                Thread thread = new Thread(RefreshCallBackMethod);
                thread.Start(callBack);
                this.ShowWaitDialog(true);//显示等待提示框
                ShowVoucher();
                SetVoucherState(EBVoucherState.Browse);
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.MsgError);
            }
          
        }
        private void RefreshCallBackMethod(Object o)
        {
            // Gives the summary, head-template and head-data tables empty instances so that
            // ShowVoucher passes tables rather than nulls. The body tables come back through the
            // ref arguments.
            if (dtTemplateSummary == null) { dtTemplateSummary = new DataTable(); };
            if (dtHeadTemplate == null) { dtHeadTemplate = new DataTable(); };
            if (dtHeadData == null) { dtHeadData = new DataTable(); };
            try
            {
                ListFormServices.ParamsDic = GetParams();
                // bOnlyData is false on the first call and becomes true only after a call that
                // returns without throwing, so all later calls pass true.
                ListFormServices.SetTemplateAndData(m_enumListType, strFilter, ref dtBodyTemplate, ref dtBodyData, bOnlyData, 1, "");
                bOnlyData = true;
                if (dtBodyData != null && dtBodyData.Rows.Count > 0)
                {
                    // Sorting needs a "time" column in the body data; it is skipped when no rows
                    // are returned.
                    dtBodyData.DefaultView.Sort = "time desc";
                }
            }
            catch (Exception ex)
            {
                LogErr("ERR: ex.Message = " + ex.Message + " ex.StackTrace = " + ex.StackTrace);
            }
            // Runs whether or not loading threw, so the wait dialog is closed even after a logged
            // failure.
            RefreshCallBack refresh = o as RefreshCallBack;
            refresh();
        }
        /// <summary>
        /// 根据筛选的条件获取数据
        /// </summary>
        public void BindDaToCtr()
        {
            // isDailog true takes the DialogResult-and-Dispose branch, which ends the modal
            // ShowDialog started in RefreshData.
            CloseWaitDailog(true);
        }
        /// <summary>
        /// 获取筛选条件
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetParams()
        {
            // Maps filter fields to request keys: tid to tids, actions, date to startTime/endTime,
            // shop_id to shop and errinfo to errInfo. Fields not listed are ignored.
            // Dictionary.Add throws if two conditions produce the same key.
            List<Dictionary<string, object>> paraDic = ebFilterCtrl1.GetConditions();

            Dictionary<string, string> paras = new Dictionary<string, string>();

            foreach (var item in paraDic)
            {
                CellInfo cell = (CellInfo)item["cellInfo"];
                switch (cell.FieldName)
                {
                    case "tid":
                        paras.Add("tids", item["value1"].ToString());
                        break;
                    case "actions":
                        paras.Add("actions", item["value1"].ToString());
                        break;
                    // Each bound is added only when present. For example, an empty value1 with a
                    // filled value2 yields only endTime.
                    case "date":
                        if (!string.IsNullOrEmpty(item["value1"].ToString()))
                        {
                            paras.Add("startTime", item["value1"].ToString());
                        }
                        if (!string.IsNullOrEmpty(item["value2"].ToString()))
                        {
                            paras.Add("endTime", item["value2"].ToString());
                        }
                        break;
                    case "shop_id":
                        // The shop value comes from a second call to GetConditions with "shop_id"
                        // and true, not from item["value1"]; it is skipped when empty.
                        string shopname = ebFilterCtrl1.GetConditions("shop_id", true);
                        if (!string.IsNullOrEmpty(shopname))
                        {
                            paras.Add("shop", shopname);
                        }
                        break;
                    case "errinfo":
                        paras.Add("errInfo", item["value1"].ToString());
                        break;
                    default:
                        break;
                }
            }
            return paras;
        }
        /// <summary>
        /// 显示单据表头 单据体
        /// </summary>
        private void ShowVoucher()
        {
            try
            {
                // Layout, templates and data are set before ShowVoucher renders them; IsAutoColumn
                // false keeps the columns defined by the templates.
                EBCtrl.LayOutType = EBVoucherLayOutType.主视图;
                EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, null, null);
                EBCtrl.SetVoucherDataInfo(dtHeadData, dtBodyData, null, null);
                EBCtrl.IsAutoColumn = false;
                EBCtrl.ShowVoucher();
            }
            catch (Exception ex)
            {
                PubFuncVoucher.MsgBox(ex.Message);
            }
        }

        #region 日志
        private void LogInfo(string str)
        {
            Logger.LogInfo(str);
        }

        private void LogErr(string str)
        {
            Logger.LogErr(str);
        }
        #endregion

        private void btn_Clear_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Runs only when the date dialog reports OK through bOK.
            FrmFilterDate frm = new FrmFilterDate();
            frm.ShowDialog();
            if (frm.bOK)
            {
                DateTime date1 = frm.date1;
                DateTime date2 = frm.date2;
                string sd1 = string.Empty;
                string sd2 = string.Empty;
                // DateTime.MinValue means that bound was not chosen, and it is sent as an empty
                // string. Chosen days are widened to whole days: 00:00:00 for the start and
                // 23:59:59 for the end.
                if (date1 != DateTime.MinValue)
                {
                    sd1 = date1.ToString("yyyy-MM-dd");
                    sd1 += " 00:00:00";
                }
                if (date2 != DateTime.MinValue)
                {
                    sd2 = date2.ToString("yyyy-MM-dd");
                    sd2 += " 23:59:59";
                }
                string ret = PubFuncYH.PostDeleteLog(sd1, sd2);
                // Success is judged only by the response text containing "success".
                if (ret.Contains("success"))
                {
                    DevTips.ShowMsg("删除成功！");
                }
                else
                {
                    DevTips.ShowMsg("删除失败！", DevTips.MsgType.MsgError);
                }
                // The list reloads after both success and failure.
                RefreshData();
            }
        }

        #region 等待窗体
        /// <summary>
        /// 执行绑定控件
        /// </summary>
        /// <param name="action"></param>
        /// <param name="contol"></param>
        private void RunMethod(Action action, Control contol)
        {
            try
            {
                // InvokeRequired is read on the form, but the action is marshalled through contol;
                // both are the form in the calls shown. An InvalidOperationException is swallowed,
                // so in that case the action is skipped without notice.
                if (InvokeRequired)
                {
                    contol.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (InvalidOperationException) { }
        }
        /// <summary>
        /// 关闭等待提示框
        /// </summary>
        private void CloseWaitDailog(bool isDailog = false)
        {
            try
            {
                // The outer check avoids marshalling when there is nothing to close, unless
                // isDailog forces it. The null check inside is repeated because the field may
                // change before the action runs on the UI thread.
                if (isDailog || mWaitDailog != null)
                {
                    this.RunMethod(new Action(() =>
                    {
                        if (mWaitDailog == null) return;
                        if (isDailog)
                        {
                            // Setting DialogResult on a modal form ends its ShowDialog; Dispose
                            // then releases it, and clearing the field lets the next
                            // ShowWaitDialog build a new one.
                            mWaitDailog.DialogResult = System.Windows.Forms.DialogResult.OK;
                            mWaitDailog.Dispose();
                            mWaitDailog = null;
                        }
                        else
                        {
                            mWaitDailog.Close();
                            mWaitDailog = null;
                        }
                    }), this);
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.MsgError);
            }
        }

        /// <summary>
        /// 显示等待提示框
        /// </summary>
        private void ShowWaitDialog(bool isDailog = false)
        {
            try
            {
                // A visible dialog is closed, but a new one is built only when the field is null.
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }
                if (mWaitDailog == null)
                {
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    mWaitDailog.SetFrmWaitValue("请稍候", "正在处理 ...");
                    if (isDailog)
                    {
                        // The modal path blocks the caller until CloseWaitDailog(true) ends it;
                        // the non-modal path returns immediately.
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
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.MsgError);
            }
        }
        /// <summary>
        /// 显示等待提示框
        /// </summary>
        /// <param name="groupNo"></param>
        private void ShowWaitDialog(int groupNo, bool isDailog = false)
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
                    // Same as the other overload except for the message, which includes the group
                    // number; for example, groupNo 3 shows "第3 组数据正在处理 ...".
                    mWaitDailog.SetFrmWaitValue("请稍候", "第" + groupNo + " 组数据正在处理 ...");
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
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.MsgError);
            }

        }
        #endregion
    }
}
