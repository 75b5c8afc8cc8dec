/*
 * Collects one shop plus either a document number or a time window and hands them to a PubFuncYH
 * download call, in one of four modes fixed by the constructor: 五种平台 for orders, or 天猫退款, 天猫换货 and
 * 京东退款 for refund-style documents. Each mode relabels the designer's controls, fills the status
 * list and embeds a shop picker whose OK event stores the shop in _shopid and switches inputs on
 * or off by the shop's platType. btnDownLoad_Click dispatches on the mode, builds a parameter
 * dictionary and runs the request on a pool thread, while the UI thread waits in a modal wait
 * dialog that the worker closes through Invoke. A reply containing "200" is shown, raises
 * eventFrmDownloadReresh and closes the form; any other reply is shown as a warning and the form
 * stays open.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using System.Threading.Tasks;
using DevExpress.XtraLayout.Utils;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDownLoading : XtraForm
    {
        /// <summary>
        /// The one wait dialog shared by the show and close methods below; a new box is created
        /// only while this is null, and CloseWaitDailog sets it back to null, so show and close
        /// calls must alternate.
        /// </summary>
        FrmWaitNew mWaitDailog;
        /// <summary>
        /// Shop id taken from the picker's return field; every download path refuses to run while
        /// it is null or empty. Set by the picker handler only when exactly one row comes back, and
        /// by ReadConditonToBind.
        /// </summary>
        private string _shopid;
        /// <summary>
        /// Mode of the form: chooses the init method, the status list, how the picker handler
        /// toggles controls and which download method btnDownLoad_Click calls.
        /// </summary>
        private enumCardType? _enumcardType;
        /// <summary>
        /// Shop picker docked inside panelControl1; each mode's init method creates a fresh one.
        /// </summary>
        private RefCtrl.PopRefCtrl _popRef;
        private CommonActionHttp comnonAction = new CommonActionHttp();

        /// <summary>
        /// Order-download mode. InitializeComponent must run first because Init and InitDateCtr
        /// configure the controls it creates.
        /// </summary>
        public FrmDownLoading()
        {
            InitializeComponent();
            _enumcardType = enumCardType.五种平台;
            Init();
            InitDateCtr(dateStar);
            InitDateCtr(dateEnd);
            // CheckForIllegalCrossThreadCalls is a static property, so this turns off the
            // cross-thread check for every control in the process, not only for this form.
            Control.CheckForIllegalCrossThreadCalls = false; //跨线程调用控件属性值。
        }

        /// <summary>
        /// Refund-style mode. InitRefund configures the form only for 天猫退款, 天猫换货 and 京东退款; with any
        /// other value the labels and status list stay as the designer set them and no shop picker
        /// is created.
        /// </summary>
        public FrmDownLoading(enumCardType enumcard)
        {
            InitializeComponent();
            _enumcardType = enumcard;
            InitRefund();
            InitDateCtr(dateStar);
            InitDateCtr(dateEnd);
            Control.CheckForIllegalCrossThreadCalls = false; //跨线程调用控件属性值。
        }

        /// <summary>
        /// Sets up order download: the buyer nickname row stays visible, the status list gets the
        /// seven order states and a new picker fills panelControl1.
        /// </summary>
        private void Init()
        {
            StartPosition = FormStartPosition.CenterParent;
            Text = "订单下载";
            labelControl4.Text = "交易编号:";
            labelControl5.Text = "交易状态:";
            labelControl3.Visible = true;
            txtBuyer.Visible = true;

            MaximizeBox = false;
            // The prompt only shows while the box is empty and is not part of Text, so the
            // IsNullOrEmpty checks in the download methods still see an empty box.
            SetWatermark(txtTids, "(请输入交易编号)");
            //设置交易状态默认值
            cmbStatus.Properties.Items.AddRange(GetCmbItemList());
            // Index 0 is the default, 待发货; the download methods also fall back to index 0 when the
            // selected item's text is empty.
            cmbStatus.SelectedIndex = 0;            
            // panelControl1 is the borderless panel the designer places beside the shop-name
            // label, left empty for this picker.
            _popRef = CreatePopRefCtrl("ec_allshopref");
            panelControl1.Controls.Add(_popRef);
        }

        private void InitRefund()
        {
            if (_enumcardType == enumCardType.天猫退款)
            {
                InitRefundDoc();
            }
            else if (_enumcardType == enumCardType.天猫换货)
            {
                InitRefundTM();
            }
            else if (_enumcardType == enumCardType.京东退款)
            {
                InitRefundJD();
            }
        }

        /// <summary>
        /// Relabels the form for refund documents: the number box becomes the refund id, the time
        /// label covers apply or modify time, and the buyer nickname row is hidden.
        /// </summary>
        private void InitRefundDoc()
        {
            StartPosition = FormStartPosition.CenterParent;
            Text = "退款单下载";
            labelControl4.Text = "退款单单号:";
            labelControl5.Text = "退款状态:";
            labelControl2.Text = "申请/修改时间:";
            labelControl3.Visible = false;
            txtBuyer.Visible = false;
            
            MaximizeBox = false;
            SetWatermark(txtTids, "(请输入退款单的单号)");
            //设置交易状态默认值
            cmbStatus.Properties.Items.AddRange(GetRefundCmbItemList());
            cmbStatus.SelectedIndex = 0; 
            _popRef = CreatePopRefCtrl("ec_allshopref");
            panelControl1.Controls.Add(_popRef);
        }

        /// <summary>
        /// Same layout as the refund-document mode, but the number box holds an exchange number and
        /// the status list uses the exchange codes.
        /// </summary>
        private void InitRefundTM()
        {
            StartPosition = FormStartPosition.CenterParent;
            Text = "天猫换货单下载";
            labelControl4.Text = "换货单号:";
            labelControl5.Text = "换货状态:";
            labelControl2.Text = "申请/修改时间:";
            labelControl3.Visible = false;
            txtBuyer.Visible = false;

            MaximizeBox = false;
            SetWatermark(txtTids, "(请输入换货单单号)");
            //设置交易状态默认值
            cmbStatus.Properties.Items.AddRange(GetRefundTMCmbItemList());
            cmbStatus.SelectedIndex = 0;
            _popRef = CreatePopRefCtrl("ec_allshopref");
            panelControl1.Controls.Add(_popRef);
        }

        /// <summary>
        /// Reuses the buyer row as an order-number box: labelControl3 and txtBuyer move to the spot
        /// the status label and combo had, and those two are hidden. RefundDownLoadJD reads
        /// txtBuyer as orderId and does not read cmbStatus, so the status list filled here is never
        /// sent.
        /// </summary>
        private void InitRefundJD()
        {
            StartPosition = FormStartPosition.CenterParent;
            Text = "京东自主售后原单下载";
            labelControl4.Text = "服务单号:";
            labelControl5.Text = "服务状态:";
            labelControl5.Visible = false;
            cmbStatus.Visible = false;
            labelControl2.Text = "申请时间:";
            labelControl3.Visible = true;
            // Same point labelControl5 has in the designer, so the moved label takes the hidden
            // status label's place; txtBuyer below likewise takes cmbStatus's point and width.
            labelControl3.Location = new Point(31, 72);
            labelControl3.Text = "交易编号:";
            txtBuyer.Visible = true;
            txtBuyer.Enabled = true;
            txtBuyer.Size = new Size(144, 20);
            txtBuyer.Location = new Point(112, 69);

            MaximizeBox = false;
            SetWatermark(txtTids, "(请输入服务单号)");
            // Both boxes get prompts because in this mode either one alone is enough to download.
            SetWatermark(txtBuyer, "(请输入交易编号)");
            cmbStatus.Properties.Items.AddRange(GetRefundJDCmbItemList());
            cmbStatus.SelectedIndex = 0;
            _popRef = CreatePopRefCtrl("ec_allshopref");
            panelControl1.Controls.Add(_popRef);
        }

        /// <summary>
        /// 读取存储的条件ReadConditonToBind
        /// </summary>
        /// <param name="fielName">文件名称</param>
        /// <returns></returns>
        private bool ReadConditonToBind(string fielName)
        {
            // Loads the first row of a saved condition table from the SelectFieldInfo folder, the
            // same folder and column names SaveDownLoadCondition writes, and pushes shop and dates
            // into the picker and editors. Returns false for a missing or empty table and for any
            // exception.
            try
            {
                var dtReturn = CardFormFunc.ReadXml(fielName, "\\SelectFieldInfo\\");
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    DateTime staTime = new DateTime();
                    var dataRow = dtReturn.Rows[0];
                    _popRef.DisplayText = dataRow["shopDisplayText"].ToString();
                    _popRef.EditValue = dataRow["shopEditValue"].ToString();
                    _popRef.ReturnValue = dataRow["shop_id"].ToString();
                    // Keeps _shopid in step with the picker so the download paths see the restored
                    // shop without a new OK click.
                    _shopid = _popRef.ReturnValue;

                    // A stored time equal to default(DateTime) in this format, "0001-01-01
                    // 00:00:00", means no time was kept; the start then falls back to one day
                    // before now.
                    if (dataRow["staTime"].ToString() == staTime.ToString("yyyy-MM-dd HH:mm:ss"))
                    {
                        dateStar.DateTime = DateTime.Now.AddDays(-1);
                    }
                    else
                    {
                        dateStar.DateTime = Convert.ToDateTime(dataRow["staTime"]);
                    }

                    // The same default check for the end time falls back to now.
                    if (dataRow["endTime"].ToString() == staTime.ToString("yyyy-MM-dd HH:mm:ss"))
                    {
                        dateEnd.DateTime = DateTime.Now;
                    }
                    else
                    {
                        dateEnd.DateTime = Convert.ToDateTime(dataRow["endTime"]);
                    }
                    return true;//读取成功。
                }
                else
                {
                    return false;
                }
            }
            catch (Exception er)
            {
                return false;

            }
        }

        /// <summary>
        /// 创建PopRefCtrl
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private RefCtrl.PopRefCtrl CreatePopRefCtrl(string id)
        {
            // Builds a single-select picker for the given reference id with empty field, filter
            // and session settings and its own HttpHelper; its OK event is the only place in this
            // form that sets _shopid from a user choice.
            bool isSingleSelect = true;
            string filterString = string.Empty;

            string result = string.Empty;

            var _popItem = new RefCtrl.PopRefCtrl()
            {
                RefId = id,
                Fieldname = "",
                ReturnField = "",
                Fieldvalue = "",
                FilterString = "",
                SessionId = "",
                OriUrl = "",
                m_Helper = new HttpHelper.HttpHelper(),
                IsSingleSelect = isSingleSelect,
            };
            _popItem.eventPopReferOKClicked += PopRef_eventPopReferOKClicked;
            _popItem.Dock = DockStyle.Fill;

            return _popItem;
        }

        /// <summary>
        /// Runs when the user confirms a shop; reads platType from the first returned row to switch
        /// inputs on or off, then records the shop id only if exactly one row came back.
        /// </summary>
        private void PopRef_eventPopReferOKClicked(string returnfield, string valuemember, string displaymemeber, DataTable dtReturn)
        {
            // For these six platType codes the buyer box is cleared and disabled, so no buyerNick
            // is sent; any other code re-enables it.
            if (dtReturn.Rows[0]["platType"].ToString() == "2" || dtReturn.Rows[0]["platType"].ToString() == "120"
                || dtReturn.Rows[0]["platType"].ToString() == "24" || dtReturn.Rows[0]["platType"].ToString() == "44"
                || dtReturn.Rows[0]["platType"].ToString() == "27" || dtReturn.Rows[0]["platType"].ToString() == "42")
            {
                txtBuyer.Text = string.Empty;
                txtBuyer.Enabled = false;
            }
            else
            {
                txtBuyer.Enabled = true;
            }
            // platType 120 also disables the status combo and stores "120" in platType, which
            // RefundDownLoad checks to omit sysStatus; in 天猫退款 mode the number box is cleared and
            // disabled too, leaving only the time window.
            if (dtReturn.Rows[0]["platType"].ToString() == "120")
            {
                //如果是微店店铺不支持买家昵称或者服务单号或者交易编号。微店退款才不支持
                platType = "120";
                cmbStatus.Enabled = false;
                if (_enumcardType == enumCardType.天猫退款)
                {
                    txtTids.Text = string.Empty;
                    txtTids.Enabled = false;
                }
                else
                {
                    txtTids.Enabled = true;
                }                
            }
            else
            {
                // Any other shop clears platType and turns the number box and status back on,
                // undoing an earlier 120 choice.
                platType = string.Empty;
                txtTids.Enabled = true;
                cmbStatus.Enabled = true;
            }
            // Only order mode swaps the status list by shop: platType 24 gets the four-item list,
            // any other platType the full seven. Example: picking a 24 shop leaves 待发货, 已发货, 交易关闭
            // and 全部 with index 0 selected, and the buyer box disabled by the check above.
            if (_enumcardType == enumCardType.五种平台)
            {
                //如果是唯品会店铺，则修改订单下载窗口的交易状态内容信息
                if (dtReturn.Rows[0]["platType"].ToString() == "24")
                {
                    cmbStatus.Properties.Items.Clear();
                    cmbStatus.Properties.Items.AddRange(GetCmbItemListForJITX());
                    cmbStatus.SelectedIndex = 0;
                }
                //考虑到微店店铺可能更改，若更改的话，更改为所有的交易状态
                else
                {
                    cmbStatus.Properties.Items.Clear();
                    cmbStatus.Properties.Items.AddRange(GetCmbItemList());
                    cmbStatus.SelectedIndex = 0;
                }
            }
            // In 京东退款 mode txtBuyer holds the order number, so it is re-enabled even when the
            // platType check above disabled it.
            if (_enumcardType == enumCardType.京东退款)
            {
                txtBuyer.Enabled = true;
            }
            // More than one row leaves _shopid at its previous value, which is either the last
            // single shop chosen or still empty.
            if (dtReturn.Rows.Count > 1)
            {
                DevTips.ShowMsg("目前仅支持单店铺下载！");
                return;
            }
            else if (dtReturn.Rows.Count == 1)
            {
                // The id is read from the column named by returnfield rather than a fixed column
                // name.
                _shopid = dtReturn.Rows[0][returnfield].ToString();
            }
        }

        /// <summary>
        /// Refund modes return through their own methods; the code after them handles order
        /// download. An exception from any path, including the one RefundDownLoadJD rethrows,
        /// reaches the catch below, which closes the wait dialog and shows the message.
        /// </summary>
        private void btnDownLoad_Click(object sender, EventArgs e)
        {
            try
            {
                if (_enumcardType == enumCardType.天猫退款)
                {
                    RefundDownLoad();
                    return;
                }
                if (_enumcardType == enumCardType.天猫换货)
                {
                    RefundDownLoadTM();
                    return;
                }
                if (_enumcardType == enumCardType.京东退款)
                {
                    RefundDownLoadJD();
                    return;
                }

                var paras = new Dictionary<string, object>();

                var shopId = _shopid;
                if (string.IsNullOrEmpty(shopId))
                {
                    DevTips.ShowMsg("店铺不能为空！");
                    return;
                }

                paras.Add("shopId", shopId);

                // A non-empty trade number is sent alone with the shop: dates, buyer and status
                // are then neither read nor checked.
                var tid = txtTids.Text;
                
                if (!string.IsNullOrEmpty(tid))
                {
                    paras.Add("tid", tid);
                }
                //if -时间范围为空时候弹出 start              
                else
                {
                    //tid没有时才判断时间范围和买家昵称和交易状态
                    if (string.IsNullOrEmpty(dateStar.DateTime.ToString()) || string.IsNullOrEmpty(dateEnd.DateTime.ToString()) || dateStar.DateTime == new DateTime())
                    {
                        // Reached when the start editor still holds default(DateTime), meaning no
                        // start time was picked.
                        DevTips.ShowMsg("请选择要下载的起始交易时间");
                        return;
                    }
                    // Start equal to end is allowed; only a start after the end is refused.
                    if (dateStar.DateTime > dateEnd.DateTime)
                    {
                        DevTips.ShowMsg("起止时间设置错误，请重新设置", DevTips.MsgType.警告);
                        return;
                    }

                    // Times go out in the same pattern InitDateCtr gives the editors, with
                    // seconds, e.g. midnight of a day becomes "… 00:00:00".
                    string staTime = dateStar.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    string endTime = dateEnd.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    paras.Add("startTime", staTime);
                    paras.Add("endTime", endTime);

                    if (!string.IsNullOrEmpty(txtBuyer.Text))
                    {
                        paras.Add("buyerNick", txtBuyer.Text);
                    }

                    // Status resolution: if the selected item's text is empty the combo is reset
                    // to index 0 and that item's code is used; otherwise the selected code is used
                    // when non-empty. With the order list the default is buyers_have_paid.
                    string status = string.Empty;
                    if (string.IsNullOrEmpty(cmbStatus.SelectedItem.ToString()))
                    {
                        cmbStatus.SelectedIndex = 0;
                        status = (cmbStatus.SelectedItem as ListItem).Value;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty((cmbStatus.SelectedItem as ListItem).Value))
                        {
                            status = (cmbStatus.SelectedItem as ListItem).Value;
                        }
                    }
                    if (!string.IsNullOrEmpty(status))
                    {
                        paras.Add("sysStatus", status);
                    }

                }
                //if -时间范围为空时候弹出 end

                string result = string.Empty;

                var loading = new WaitForm_SetDescription.Loading(this);

                // The request runs on a pool thread and writes its reply, or the exception
                // message, into result; afterwards it asks the UI thread to end the modal wait
                // dialog.
                Task t = Task.Run(() =>
                {

                    try
                    {
                        result = PubFuncYH.OmsDownLoad(paras);
                    }
                    catch (Exception er)
                    {
                        result = er.Message;
                    }
                    CloseWaitDailog(true);
                });

                // ShowDialog blocks here while still pumping messages, so the worker's Invoke in
                // CloseWaitDailog runs inside this modal loop and ends it; result therefore holds
                // the worker's value before it is read below.
                ShowWaitDialog(true);

                // Success is a substring test: any reply text containing "200" is deserialized as
                // ResultMsg and its data shown; anything else, an exception message included, is
                // shown as is and the form stays open for another try.
                if (result.Contains("200"))
                {
                    ResultMsg resultJson = JsonConvert.DeserializeObject<ResultMsg>(result);
                    DevTips.ShowMsg(resultJson.data, DevTips.MsgType.提示);
                    // Subscribers are notified only after a successful reply, and before this form
                    // closes.
                    this.eventFrmDownloadReresh?.Invoke();
                }
                else
                {
                    DevTips.ShowMsg(result, DevTips.MsgType.警告);
                    return;
                }

                Close();
            }
            catch (Exception er)
            {
                // The close is queued through RunMethod and does nothing when no dialog is open.
                CloseWaitDailog(true);
                DevTips.ShowMsg(er.Message, DevTips.MsgType.警告);
            }
        }

        /// <summary>
        /// Writes one row with the shop and time window into a table named after the file and saves
        /// it under SelectFieldInfo, in the shape ReadConditonToBind reads back. Any failure is
        /// rethrown to the caller.
        /// </summary>
        private void SaveDownLoadCondition(string shop_id, string shopEditValue, string shopDisplayText, string staTime, string endTime, string fielsName)
        {
            try
            {
                var dtConditio = new DataTable();
                DateTime dateDefault = new DateTime();
                dtConditio.TableName = fielsName;

                var fields = new List<string>();
                fields.Add("shop_id");
                fields.Add("shopEditValue");
                fields.Add("shopDisplayText");
                fields.Add("staTime");
                fields.Add("endTime");
                dtConditio = DataTableHelper.AddColums(dtConditio, fields);

                var dr = dtConditio.NewRow();
                dr["shop_id"] = shop_id;
                dr["shopEditValue"] = shopEditValue;
                dr["shopDisplayText"] = shopDisplayText;
                // A start string equal to default(DateTime) is stored as one day before now, and
                // the end below as now, the same fallbacks the read side applies.
                if (staTime == dateDefault.ToString("yyyy-MM-dd HH:mm:ss"))
                {
                    dr["staTime"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    dr["staTime"] = staTime;
                }

                if (endTime == dateDefault.ToString("yyyy-MM-dd HH:mm:ss"))
                {
                    dr["endTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    dr["endTime"] = endTime;
                }
                dtConditio.Rows.Add(dr);
                CardFormFunc.WriteXml(fielsName, "\\SelectFieldInfo\\", dtConditio);
            }
            catch (Exception er)
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow as order download, but the number box goes out as RefundId, the call is
        /// OmsDownLoadRefund, and sysStatus is left out for platType 120 shops.
        /// </summary>
        private void RefundDownLoad()
        {
            var paras = new Dictionary<string, object>();
            var shopId = _shopid;
            if (string.IsNullOrEmpty(shopId))
            {
                // Unlike btnDownLoad_Click there is no try here; exceptions outside the worker
                // reach btnDownLoad_Click's catch.
                DevTips.ShowMsg("店铺不能为空！");return;
            }

            paras.Add("shopId", shopId);

            var txt = txtTids.Text;

            if (!string.IsNullOrEmpty(txt))
            {
                paras.Add("RefundId", txt);
            }
            //if -时间范围为空时候弹出 start              
            else
            {
                if (string.IsNullOrEmpty(dateStar.DateTime.ToString()) || string.IsNullOrEmpty(dateEnd.DateTime.ToString()) || dateStar.DateTime == new DateTime())
                {
                    DevTips.ShowMsg("请选择要下载的起始交易时间"); return;
                }
                if (dateStar.DateTime > dateEnd.DateTime)
                {
                    DevTips.ShowMsg("起止时间设置错误，请重新设置", DevTips.MsgType.警告);
                    return;
                }

                string staTime = dateStar.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                string endTime = dateEnd.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                paras.Add("startTime", staTime);
                paras.Add("endTime", endTime);
                if (!string.IsNullOrEmpty(txtBuyer.Text))
                {
                    paras.Add("buyerNick", txtBuyer.Text);
                }

                string status = string.Empty;
                if (string.IsNullOrEmpty(cmbStatus.SelectedItem.ToString()))
                {
                    cmbStatus.SelectedIndex = 0;
                    status = (cmbStatus.SelectedItem as ListItem).Value;
                }
                else
                {
                    if (!string.IsNullOrEmpty((cmbStatus.SelectedItem as ListItem).Value))
                    {
                        status = (cmbStatus.SelectedItem as ListItem).Value;
                    }
                }
                //下载退款单如果是微店平台的不需要传退款状态。如果传平台不识别的交易状态下载不来退款单。
                if (!string.IsNullOrEmpty(status) && platType!="120")
                {
                    paras.Add("sysStatus", status);
                }

            }
            //if -时间范围为空时候弹出 end
           
            string result = string.Empty;
            
            // The worker closes the wait dialog on both the success and the failure path; the
            // modal wait below again makes result final before it is checked.
            Task t = Task.Run(() =>
            {
                try
                {

                    result = PubFuncYH.OmsDownLoadRefund(paras);

                    CloseWaitDailog(true);

                }
                catch (Exception er)
                {
                    result = er.Message;

                    CloseWaitDailog(true);
                }

            });
            ShowWaitDialog(true);

            if (result.Contains("200"))
            {
                ResultMsg resultJson = JsonConvert.DeserializeObject<ResultMsg>(result);
                DevTips.ShowMsg(resultJson.data, DevTips.MsgType.提示);
                this.eventFrmDownloadReresh?.Invoke(); //委托
            }
            else
            {
                DevTips.ShowMsg(result, DevTips.MsgType.警告);
                return;
            }

            Close();
        }

        /// <summary>
        /// Exchange download: the number goes out as disputeId, and the shared OmsDownLoadRefund
        /// call gets a downloadType of TMExchange added on the worker.
        /// </summary>
        private void RefundDownLoadTM()
        {
            var paras = new Dictionary<string, object>();
            var shopId = _shopid;
            if (string.IsNullOrEmpty(shopId))
            {
                DevTips.ShowMsg("店铺不能为空！"); return;
            }

            paras.Add("shopId", shopId);

            var txt = txtTids.Text;

            if (!string.IsNullOrEmpty(txt))
            {
                paras.Add("disputeId", txt);
            }
            //if -时间范围为空时候弹出 start              
            else
            {
                if (string.IsNullOrEmpty(dateStar.DateTime.ToString()) || string.IsNullOrEmpty(dateEnd.DateTime.ToString()) || dateStar.DateTime == new DateTime())
                {
                    DevTips.ShowMsg("请选择要下载的起始交易时间"); return;
                }

                if (dateStar.DateTime > dateEnd.DateTime)
                {
                    DevTips.ShowMsg("起止时间设置错误，请重新设置", DevTips.MsgType.警告);
                    return;
                }

                string staTime = dateStar.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                string endTime = dateEnd.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                paras.Add("startTime", staTime);
                paras.Add("endTime", endTime);
                if (!string.IsNullOrEmpty(txtBuyer.Text))
                {
                    paras.Add("buyerNick", txtBuyer.Text);
                }

                string status = string.Empty;
                if (string.IsNullOrEmpty(cmbStatus.SelectedItem.ToString()))
                {
                    cmbStatus.SelectedIndex = 0;
                    status = (cmbStatus.SelectedItem as ListItem).Value;
                }
                else
                {
                    if (!string.IsNullOrEmpty((cmbStatus.SelectedItem as ListItem).Value))
                    {
                        status = (cmbStatus.SelectedItem as ListItem).Value;
                    }
                }
                if (!string.IsNullOrEmpty(status))
                {
                    paras.Add("sysStatus", status);
                }

            }
            //if -时间范围为空时候弹出 end

            string result = string.Empty;

            Task t = Task.Run(() =>
            {
                try
                {
                    // Added on the worker just before the call; the UI thread no longer touches
                    // paras after Task.Run, so the dictionary has one writer at a time.
                    paras.Add("downloadType", "TMExchange");
                    result = PubFuncYH.OmsDownLoadRefund(paras);

                    CloseWaitDailog(true);

                }
                catch (Exception er)
                {
                    result = er.Message;

                    CloseWaitDailog(true);
                }

            });
            ShowWaitDialog(true);

            if (result.Contains("200"))
            {
                ResultMsg resultJson = JsonConvert.DeserializeObject<ResultMsg>(result);
                DevTips.ShowMsg(resultJson.data, DevTips.MsgType.提示);
                this.eventFrmDownloadReresh?.Invoke(); //委托
            }
            else
            {
                DevTips.ShowMsg(result, DevTips.MsgType.警告);
                return;
            }

            Close();
        }

        //京东下载退款
        private void RefundDownLoadJD()
        {
            // Either box is enough: the order number in txtBuyer goes as orderId and the service
            // number in txtTids as serviceId, and both may be sent together. Only when both are
            // empty is a time window required, sent as applyTimeBegin and applyTimeEnd; buyer
            // nickname and status are never sent.
            try
            {
                var paras = new Dictionary<string, object>();
                var shopId = _shopid;
                if (string.IsNullOrEmpty(shopId))
                {
                    DevTips.ShowMsg("店铺不能为空！"); return;
                }

                paras.Add("shopId", shopId);

                var txt = txtTids.Text;

                if (!string.IsNullOrEmpty(txt) || !string.IsNullOrEmpty(txtBuyer.Text))
                {
                    if (!string.IsNullOrEmpty(txtBuyer.Text))
                    {
                        paras.Add("orderId", txtBuyer.Text);
                    }
                    if (!string.IsNullOrEmpty(txt))
                    {
                        paras.Add("serviceId", txt);
                    }
                }
                //if -时间范围为空时候弹出 start              
                else
                {
                    if (string.IsNullOrEmpty(dateStar.DateTime.ToString()) || string.IsNullOrEmpty(dateEnd.DateTime.ToString()) || dateStar.DateTime == new DateTime())
                    {
                        DevTips.ShowMsg("请选择要下载的起始交易时间"); return;
                    }
                    if (dateStar.DateTime > dateEnd.DateTime)
                    {
                        DevTips.ShowMsg("起止时间设置错误，请重新设置", DevTips.MsgType.警告);
                        return;
                    }
                    string staTime = dateStar.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    string endTime = dateEnd.DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    paras.Add("applyTimeBegin", staTime);
                    paras.Add("applyTimeEnd", endTime);
                }

                //if -时间范围为空时候弹出 end
                string result = string.Empty;
                Task t = Task.Run(() =>
                {
                    try
                    {
                        // downloadType JD-RS-download marks this request in the shared refund
                        // call.
                        paras.Add("downloadType", "JD-RS-download");
                        result = PubFuncYH.OmsDownLoadRefund(paras);

                        CloseWaitDailog(true);
                    }
                    catch (Exception er)
                    {
                        result = er.Message;

                        CloseWaitDailog(true);
                    }

                });
                ShowWaitDialog(true);

                if (result.Contains("200"))
                {
                    ResultMsg resultJson = JsonConvert.DeserializeObject<ResultMsg>(result);
                    DevTips.ShowMsg(resultJson.data, DevTips.MsgType.提示);
                    this.eventFrmDownloadReresh?.Invoke(); //委托
                }
                else
                {
                    DevTips.ShowMsg(result, DevTips.MsgType.警告);
                    return;
                }

                Close();
            }
            catch(Exception er)
            {
                // Rethrows only the message as a new Exception, so btnDownLoad_Click's catch shows
                // that text and the original stack trace is not carried along.
                CloseWaitDailog(true);
                throw new Exception(er.Message);
            }
        }

        /// <summary>
        /// Closes without raising eventFrmDownloadReresh.
        /// </summary>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Makes display, edit and mask all use yyyy-MM-dd HH:mm:ss and turns on the Vista-style
        /// calendar with a time editor, so users can set seconds that the download methods send in
        /// the same pattern.
        /// </summary>
        private void InitDateCtr(DateEdit dateEdit)
        {
            dateEdit.Properties.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
            dateEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            dateEdit.Properties.EditFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
            dateEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            dateEdit.Properties.Mask.EditMask = "yyyy-MM-dd HH:mm:ss";
            dateEdit.Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
            dateEdit.Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;
            dateEdit.Properties.VistaTimeProperties.DisplayFormat.FormatString = "HH:mm:ss";
            dateEdit.Properties.VistaTimeProperties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            dateEdit.Properties.VistaTimeProperties.EditFormat.FormatString = "HH:mm:ss";
            dateEdit.Properties.VistaTimeProperties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            dateEdit.Properties.VistaTimeProperties.Mask.EditMask = "HH:mm:ss";
        }

        /// <summary>
        /// Seven order states; index 0 (待发货, buyers_have_paid) is what every SelectedIndex = 0
        /// picks, and 全部 maps to trade_all.
        /// </summary>
        private List<ListItem> GetCmbItemList()
        {
            var cmbItemList = new List<ListItem>();
            var item = new ListItem("待发货", "buyers_have_paid");
            cmbItemList.Add(item);
            item = new ListItem("未付款", "waiting_buyer_pay");
            cmbItemList.Add(item);
            item = new ListItem("已发货", "sellers_have_been_shipped");
            cmbItemList.Add(item);
            item = new ListItem("交易完成", "trade_finished");
            cmbItemList.Add(item);
            item = new ListItem("交易关闭", "trade_closed");
            cmbItemList.Add(item);
            item = new ListItem("全部", "trade_all");
            cmbItemList.Add(item);
            item = new ListItem("暂停", "trade_pause");
            cmbItemList.Add(item);
            return cmbItemList;
        }

        /// <summary>
        /// Refund states for 天猫退款; the last item, 全部, uses refund_all.
        /// </summary>
        private List<ListItem> GetRefundCmbItemList()
        {
            var cmbItemList = new List<ListItem>();
            var item = new ListItem("买家申请，等卖家同意", "refund_wait_agree");
            cmbItemList.Add(item);
            item = new ListItem("卖家同意，等买家退", "refund_wait_buyer_returnGoods");
            cmbItemList.Add(item);
            item = new ListItem("买家退货，等待卖家确认", "refund_wait_seller_confirmGoods");
            cmbItemList.Add(item);
            item = new ListItem("卖家拒绝退款", "refund_refuse");
            cmbItemList.Add(item);
            item = new ListItem("退款关闭", "refund_closed");
            cmbItemList.Add(item);
            item = new ListItem("退款成功", "refund_success");
            cmbItemList.Add(item);
            item = new ListItem("全部", "refund_all");
            cmbItemList.Add(item);
            return cmbItemList;
        }

        /// <summary>
        /// Exchange states with numeric codes, plus 全部 as refund_all, the same all-code the refund
        /// list uses.
        /// </summary>
        private List<ListItem> GetRefundTMCmbItemList()
        {
            var cmbItemList = new List<ListItem>();
            var item = new ListItem("换货待处理", "1");
            cmbItemList.Add(item);
            item = new ListItem("待买家退货", "2");
            cmbItemList.Add(item);
            item = new ListItem("买家已退货，待收货", "3");
            cmbItemList.Add(item);
            item = new ListItem("换货关闭", "4");
            cmbItemList.Add(item);
            item = new ListItem("换货成功", "5");
            cmbItemList.Add(item);
            item = new ListItem("待买家修改", "6");
            cmbItemList.Add(item);
            item = new ListItem("待发出换货商品", "12");
            cmbItemList.Add(item);
            item = new ListItem("待买家收货", "13");
            cmbItemList.Add(item);
            item = new ListItem("请退款", "14");
            cmbItemList.Add(item);
            item = new ListItem("全部", "refund_all");
            cmbItemList.Add(item);
            return cmbItemList;
        }
        /// <summary>
        /// Filled in 京东退款 mode even though the combo is hidden there and RefundDownLoadJD does not
        /// read it.
        /// </summary>
        private List<ListItem> GetRefundJDCmbItemList()
        {
            var cmbItemList = new List<ListItem>();
            var item = new ListItem("待收货", "receive_wait ");
            cmbItemList.Add(item);
            item = new ListItem("取消", "cancel");
            cmbItemList.Add(item);
            item = new ListItem("审核关闭", "audit_closed");
            cmbItemList.Add(item);
            item = new ListItem("待用户确认", "confirm_wait");
            cmbItemList.Add(item);
            item = new ListItem("完成", "complete");
            cmbItemList.Add(item);
            item = new ListItem("已收货，待处理", "buyer_have_get_goods");
            cmbItemList.Add(item);
            item = new ListItem("原返取消，待处理", "return_cancel");
            cmbItemList.Add(item);
            item = new ListItem("换新取消，待处理", "exchange_cancel");
            cmbItemList.Add(item);
            item = new ListItem("线下换新取消，待处理", "underline_exchange_cancel");
            cmbItemList.Add(item);
            item = new ListItem("商家催收", "merchant_collection");
            cmbItemList.Add(item);

            item = new ListItem("全部", "allstatus");
            cmbItemList.Add(item);
            return cmbItemList;
        }

        /// <summary>
        /// Four-item subset of the order list, swapped in by the picker handler for platType 24
        /// shops; each code matches the one in the full list.
        /// </summary>
        private List<ListItem> GetCmbItemListForJITX()
        {
            var cmbItemList = new List<ListItem>();
            var item = new ListItem("待发货", "buyers_have_paid");
            cmbItemList.Add(item);
            item = new ListItem("已发货", "sellers_have_been_shipped");
            cmbItemList.Add(item);
            item = new ListItem("交易关闭", "trade_closed");
            cmbItemList.Add(item);
            item = new ListItem("全部", "trade_all");
            cmbItemList.Add(item);
            return cmbItemList;
        }

        /// <summary>
        /// Shows the prompt whenever the editor has no value; the prompt text never becomes the
        /// editor's Text.
        /// </summary>
        private void SetWatermark(TextEdit textEdit, string watermark)
        {
            textEdit.Properties.NullValuePromptShowForEmptyValue = true;
            textEdit.Properties.NullValuePrompt = watermark;
        }

        /// <summary>
        /// Clears the prompt only if empty-value prompting was turned on.
        /// </summary>
        private void ClearWatermark(TextEdit textEdit)
        {
            if (textEdit.Properties.NullValuePromptShowForEmptyValue)
                textEdit.Properties.NullValuePrompt = string.Empty;
        }

        #region  线程执行方法
        /// <summary>
        /// Runs action on the UI thread: called off that thread it goes through contol.Invoke,
        /// which blocks the caller until the action finishes. InvalidOperationException, which
        /// Invoke raises for instance when the control's handle does not exist, is swallowed, so a
        /// close requested after the form is gone does nothing.
        /// </summary>
        private void RunMethod(Action action, Control contol)
        {
            try
            {
                if (InvokeRequired)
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
            }
        }
        #endregion

        #region  监控等待对话框显示
        /// <summary>
        /// 关闭等待框
        /// </summary>
        /// <param name="isDailog">false 可以前台线程调用时使用，true 表示后台线程使用</param>
        private void CloseWaitDailog(bool isDailog = false)
        {
            try
            {
                // When the box is already null, the close does nothing, so calling this twice is harmless.
                // A background close is queued to the UI thread, which runs it once the modal box is shown.
                if (mWaitDailog != null || isDailog)//否则可能重复打开
                {
                    RunMethod(new Action(() =>
                    {
                        // Checked again on the UI thread because with isDailog true the call is
                        // queued even when the field was null at the outer check.
                        if (mWaitDailog == null)
                        {
                            return;
                        }
                        // true ends a ShowDialog loop by setting DialogResult and disposes the
                        // box; false closes a box that was opened with Show.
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

                    }), this);
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.警告);
            }
        }
        /// <summary>
        /// 显示等待框
        /// </summary>
        /// <param name="isDailog">false 可以用在变量范围而不是后台线程显示，true 用在后台线程显示</param>
        private void ShowWaitDialogForBatch(string groupNo, bool isDailog = false)
        {
            // Same as ShowWaitDialog but the message names a batch group, e.g. groupNo "3" gives
            // 第3 组数据正在处理 ....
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
                    mWaitDailog.SetFrmWaitValue("请稍候", "第" + groupNo + " 组数据正在处理 ...");
                    if (isDailog)
                    {
                        // Modal: does not return until DialogResult is set, which
                        // CloseWaitDailog(true) does from the worker.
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
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.警告);
            }
        }

        /// <summary>
        /// Creates and shows a box only while mWaitDailog is null. With isDailog true it blocks in
        /// ShowDialog until CloseWaitDailog(true) ends it; with false it shows a top-level box and
        /// returns at once, and CloseWaitDailog() closes it.
        /// </summary>
        private void ShowWaitDialog(bool isDailog = false)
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
                    mWaitDailog.SetFrmWaitValue("请稍候", "正在处理 ...");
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
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.警告);
            }
        }

        /// <summary>
        /// Integer overload of the batch variant; the group number is placed into the message the
        /// same way.
        /// </summary>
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
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.警告);
            }
        }
        #endregion

        /// <summary>
        /// Signature for eventFrmDownloadReresh: no arguments and no return value.
        /// </summary>
        public delegate void FrmDownloadRereshHandle();

        /// <summary>
        /// Raised after a reply containing "200", just before the form closes.
        /// </summary>
        public event FrmDownloadRereshHandle eventFrmDownloadReresh;
        /// <summary>
        /// "120" while the last picked shop has platType 120, otherwise empty, and null until a
        /// shop is picked; RefundDownLoad uses it to leave out sysStatus.
        /// </summary>
        string platType;

        /// <summary>
        /// Runs after the constructor, so these defaults replace any earlier dates: start at
        /// midnight of the current day and end at 23:59:59 of the same day, a window that passes
        /// the start-after-end check.
        /// </summary>
        private void FrmDownLoading_Load(object sender, EventArgs e)
        {
            string staTime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
            dateStar.DateTime = Convert.ToDateTime(staTime);
            string endTime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
            dateEnd.DateTime = Convert.ToDateTime(endTime);
        }
    }
}
