/*
 * Prints courier waybills for the trades that share one express code, and reaches the database
 * only through JSON posts to a back-end URL. The constructor loads the installed printers and the
 * courier's configured printer, the main-order trade and its shop, the eb21 templates and the
 * courier's stored template, all as SQL sent to the server's query endpoint. Each server call sets
 * postUrl, then PostData leaves its outcome in the shared _postResult and _postErr fields, which
 * the caller reads right away, so calls must not interleave. Printing stores the package count,
 * asks the server to allocate waybill numbers, then for each page fetches style and data, merges
 * locally saved print and paper settings, and drives the invisible ActiveX print control. The
 * settings button opens the control's page setup, and the settings it reports are written to a
 * local XML file that later prints reuse.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FormCZPrint : Form
    {
        /// <summary>
        /// Starts on the system default printer. GetPrinterData reads its name to preselect that
        /// printer, and expressPrinters_SelectedIndexChanged_1 replaces it whenever another printer
        /// is picked.
        /// </summary>
        PrintDocument printDoc = new PrintDocument();
        /// <summary>
        /// Only builds the controls and loads no printers, templates or trades, so printEx on a
        /// form built this way returns the prompt to choose a printer.
        /// </summary>
        public FormCZPrint()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Name of the printer sent with each style request; GetStyleAndData overwrites it from the
        /// printer combo box.
        /// </summary>
        private string printer = "";
        /// <summary>
        /// Output of the latest PostData call: the decoded data on success, or null on a
        /// server-reported failure. Callers set it to "" first, so it stays "" when the post
        /// returns "error".
        /// </summary>
        private object _postResult = "";
        private string _postUrl = "";
        private string _oriUrl = "";
        /// <summary>
        /// Maps the main-order trade autoid to its shipping lot. getShiplotList fills it and
        /// Distrabute sends it to the allocation endpoint; Distrabute sends nothing when it is
        /// empty.
        /// </summary>
        public Dictionary<string, string> shipAutoDic = null;
        private string strExCode = "";
        private Dictionary<string, string> _userParams = null;

        /// <summary>
        /// OID of the courier company. GetPrinterData finds it, and GetExpressPrintSeleted and
        /// Distrabute use it, so GetPrinterData must run first.
        /// </summary>
        private string cexpresscoid = "";
        /// <summary>
        /// Server message from the last failed PostData, or a fixed conversion-failure text; it is
        /// not cleared between calls.
        /// </summary>
        private object _postErr = "";

        private HttpHelper.HttpHelper _helper = null;

        /// <summary>
        /// Express code this form works on; every trade query filters eb_trade by it.
        /// </summary>
        private string mMainCode = null;
        
        /// <summary>
        /// Template id used for style requests. It stays 0 until a template is selected, and the
        /// settings button refuses to run while it is 0.
        /// </summary>
        private int ExpressVt_id = 0;

        /// <summary>
        /// Template ids in the same order as the cbExpressTemp items, so a combo index maps
        /// straight to an id.
        /// </summary>
        private List<string> vt_expressList = new List<string>();

        /// <summary>
        /// Courier record fields loaded by Distrabute. cStartExpressCode becomes the starting
        /// number, and cCompanyCode and ccodesrc must be non-empty for allocation to go on.
        /// </summary>
        private string cExpressCoName = "";
        private string cStartExpressCode = "";
        private string ccodesrc = "";
        private string cCompanyCode = "";

        /// <summary>
        /// Order matters here. oriUrl must be set before any query, because every request URL is
        /// built from it. GetPrinterData sets cexpresscoid, which GetExpressPrintSeleted needs.
        /// GetExpressPrintTemp must fill the combo and vt_expressList before GetExpressPrintSeleted
        /// selects an item, because that selection fires cbExpressTemp_SelectedIndexChanged, which
        /// indexes vt_expressList.
        /// </summary>
        public FormCZPrint(string ExpressCoID, string PackageCount, string toriUrl)
        {
            InitializeComponent();
            this.mMainCode = ExpressCoID;
            oriUrl = toriUrl;
            this.iPackageCount = PackageCount;
            // EnableSave and the two handlers let the control's settings dialog report its
            // settings, so getPrintSetting and printSettingOK can store them.
            this.axPrintControl1.EnableSave = true;            
            this.axPrintControl1.SettingChanged += new AxPRINTCONTROLLib._DPrintControlEvents_SettingChangedEventHandler(getPrintSetting);
            this.axPrintControl1.PressOK += new AxPRINTCONTROLLib._DPrintControlEvents_PressOKEventHandler(printSettingOK);
            this.GetPrinterData();
            // Fills shiplotList, shipAutoDic and shopId. The shiplotList field initializer has
            // already run before this body, so adding to the list is valid here.
            this.getShiplotList(ExpressCoID);
            this.GetExpressPrintTemp();
            this.GetExpressPrintSeleted();
        }

        public  HttpHelper.HttpHelper helper
        {
            get 
            {
                return this._helper; 
            }
            set 
            { 
                this._helper = value; 
            }

        }

        public Dictionary<string, string> userParams
        {
            get 
            {
                return this._userParams;
            }
            set 
            {
                this._userParams = value;
            }

        }
       public string postUrl
       {
            get
            {
                return this._postUrl;
            }
            set
            {
                 this._postUrl = value;
            }

       }

       public string oriUrl
       {
           get
           {
               return this._oriUrl;
           }
           set
           {
                this._oriUrl = value;
           }

       }

        /// <summary>
        /// Shop id of the main-order trade. getShiplotList sets it, and Distrabute sends it as the
        /// single entry of shipIDs.
        /// </summary>
        public object shopId { get; private set; }

        #region 参数设置

        /// <summary>
        /// Called by the print control when its settings change. The settings fragment is wrapped
        /// in a root 格式 element with a UTF-16 declaration, which LoadXml accepts from a string, and
        /// the result replaces ckPrintSetting_ex.xml under the startup folder. The file is written
        /// only when the sender's Name is "kdd", which button1_Click and printEx assign before
        /// loading data; events from a control with any other name are ignored.
        /// </summary>
        private void getPrintSetting(object sender, object e)//点设置保存参数
        {
            string sData = (e as AxPRINTCONTROLLib._DPrintControlEvents_SettingChangedEvent).varLocalSettings.ToString();
            //保存xml到文件夹
            string sShiftGuidFile = "";

            StringBuilder sb = new StringBuilder();
            XmlDocument doc = new XmlDocument();
            XmlDocument doct = new XmlDocument();
            sb.Append(@"<?xml version=""1.0"" encoding=""utf-16""?>");
            sb.Append(@"<格式 版本=""2.0"" 来源=""单据"" 语言=""zh-cn"">");
            sb.Append(sData);
            sb.Append("</格式>");
            doc.LoadXml(sb.ToString());
            // The name is lowercased before the comparison, so "KDD" also matches.
            if ((sender as AxPRINTCONTROLLib.AxPrintControl).Name.ToLower() == "kdd")
                sShiftGuidFile = PubFuncYH.StartupPath + @"/SelectFieldInfo/ckPrintSetting_ex.xml";

            if (string.IsNullOrEmpty(sShiftGuidFile) == false)
            {
                // Delete then Save replaces the earlier file. File.Delete does not throw when the
                // file is absent, but the SelectFieldInfo folder must exist for Save.
                File.Delete(sShiftGuidFile);
                doc.Save(sShiftGuidFile);
            }
        }

        /// <summary>
        /// Same saving steps as getPrintSetting, run when the user confirms the settings dialog.
        /// The file ends up holding whichever of the two events fired last.
        /// </summary>
        private void printSettingOK(object sender, object e)//点设置保存参数
        {
            string sData = (e as AxPRINTCONTROLLib._DPrintControlEvents_PressOKEvent).varLocalSettings.ToString();
            //保存xml到文件夹
            string sShiftGuidFile = "";

            StringBuilder sb = new StringBuilder();
            XmlDocument doc = new XmlDocument();
            XmlDocument doct = new XmlDocument();
            sb.Append(@"<?xml version=""1.0"" encoding=""utf-16""?>");
            sb.Append(@"<格式 版本=""2.0"" 来源=""单据"" 语言=""zh-cn"">");
            sb.Append(sData);
            sb.Append("</格式>");
            doc.LoadXml(sb.ToString());
            if ((sender as AxPRINTCONTROLLib.AxPrintControl).Name.ToLower() == "kdd") 
                sShiftGuidFile = PubFuncYH.StartupPath + @"/SelectFieldInfo/ckPrintSetting_ex.xml";

            if (string.IsNullOrEmpty(sShiftGuidFile) == false)
            {
                File.Delete(sShiftGuidFile);
                doc.Save(sShiftGuidFile);
            }
        }

        /// <summary>
        /// Fills the printer combo with the installed printers and preselects one. The system
        /// default is chosen first. The courier's configured printer, reached through the
        /// main-order trade of mMainCode, then replaces it when that name is among the installed
        /// printers; a configured name that is not installed is ignored. The same query stores the
        /// courier OID in cexpresscoid.
        /// </summary>
        private void GetPrinterData()
        { 
           List<string> printerlist = new List<string>();

            string printername = "";
            //通过循环枚举机器中所有可用的打印程序名称，并填充到打印机那个下拉复选框中
            for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
            {
                printername = PrinterSettings.InstalledPrinters[i];
                this.expressPrinters.Items.Add(printername);
                // printDoc still targets the default printer here, so each installed name is
                // compared with the default. Setting SelectedItem fires
                // expressPrinters_SelectedIndexChanged_1, which rebuilds printDoc for that same
                // name.
                this.printer = printDoc.PrinterSettings.PrinterName;
                if (printername == printer)
                {
                    this.expressPrinters.SelectedItem = printername;
                }
                // printerlist keeps one entry per name for the membership test below.
                if (!printerlist.Contains(printername)) printerlist.Add(printername);

            }

            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();
            string strPrinter = "";
            // QuoteSql doubles any single quotes in the code; only the first returned row is used.
            strSql.Append("select isnull(co.cExpressPrinter,'') as cExpressPrinter,co.oid from eb_expressco co inner join eb_trade t on t.cexpresscoid = co.oid  where t.cexpresscode='" + QuoteSql(mMainCode) + "' and t.bmainorder =1;");

            dt = this.GetSqlData(strSql.ToString());

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                strPrinter = dt.Rows[0]["cExpressPrinter"].ToString();
                this.cexpresscoid = dt.Rows[0]["oid"].ToString();
                if (printerlist.Contains(strPrinter))
                {
                    this.expressPrinters.SelectedItem = strPrinter;
                }
            }
        }
        #endregion
        /// <summary>
        /// Looks up main-order trades with a non-empty shipping lot for the given express code, and
        /// takes only the first row. Its autoid goes into shiplotList, the autoid-to-lot pair into
        /// shipAutoDic, and its shop id into shopId. With no rows the list stays empty and shopId
        /// stays null. The settings button then reports that no order was found, and printEx
        /// returns its no-data text.
        /// </summary>
        private List<string> getShiplotList(string cexpresscode)
        {
            shipAutoDic = new Dictionary<string, string>();
            string strSql
                = " select distinct autoid,cshiplot,cshopid from "
                + " eb_trade where isnull(cshiplot,'')<>'' and "
                + " cexpresscode='" + QuoteSql(cexpresscode) + "' and bmainorder =1;";
            DataTable dt = this.GetSqlData(strSql);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                shiplotList.Add(dt.Rows[0]["autoid"].ToString());
                shipAutoDic.Add(dt.Rows[0]["autoid"].ToString(), dt.Rows[0]["cshiplot"].ToString());
                shopId = dt.Rows[0]["cshopid"].ToString();
            }

            return shiplotList;
        }

        /// <summary>
        /// Posts a style-and-data request for the trade ids and returns the server's string, which
        /// callers split on "##@@" into a style head and a data body. ForSetting picks the
        /// GetStyleAndData1 endpoint used by the settings button; otherwise GetStyleAndData is
        /// used. If PostData left a string, including the "" preset when the post returned "error",
        /// that string is returned. After a server-reported failure a message box shows _postErr
        /// and "" comes back, unless _postErr reads "success". Callers treat "" as nothing to
        /// print.
        /// </summary>
        public string GetStyleAndData(string cardNum, List<string> strList, int vt_id, bool ForSetting = false)
        { 
            this.postUrl = "";
            this._postResult = "";
            if (ForSetting)
            {
                this.postUrl =  this.oriUrl + "/trade/GetStyleAndData1";
            }else 
            {
                this.postUrl = this.oriUrl + "/trade/GetStyleAndData";
            }

            if (!string.IsNullOrEmpty(this.expressPrinters.SelectedItem.ToString()))
            {
                this.printer = this.expressPrinters.SelectedItem.ToString();
            }
            else
            {
                this.printer = "";
            }
 
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("CardNum", cardNum);
            dic.Add("strids", strList);
            dic.Add("vt_id", vt_id);
            dic.Add("printer", this.printer);
            dic.Add("bOnlyBatchPrint", true);
            dic.Add("SessionKey", PubFuncYH.SessionId);
            string strUrl = Newtonsoft.Json.JsonConvert.SerializeObject(dic);

            PostData(strUrl, convertType.toString);

            string retData = "";
            if ((string)this._postResult != null )
            {
                retData = this._postResult.ToString();
            }
            else
            {
                if (this._postErr.ToString().Trim() == "success")
                {
                    retData = Convert.ToString(this._postResult);
                }
                else
                {
                    MessageBox.Show("打印失败:" + this._postErr.ToString());
                    return "";
                }
            }
            
            return retData; 
        
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b. Null stays null, which concatenates as an empty string.
        /// </summary>
        private static string QuoteSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        // 获取 sql
        public DataTable GetSqlData(string strSql)
        {
            // Sends the SQL text to /common/query and returns the rows as a DataTable. It returns
            // null on a server failure, and also when the post returned "error", since the ""
            // preset cast with as gives null.
            this.postUrl = "";
            this._postResult = "";
            this.postUrl = this.oriUrl + "/common/query";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SessionKey", PubFuncYH.SessionId);
            dic.Add("SqlStr", strSql);
            string strUrl = Newtonsoft.Json.JsonConvert.SerializeObject(dic);

            PostData(strUrl, convertType.toDataTable);
            DataTable dt = null;
            if (this._postResult != null)
            {
                dt = this._postResult as DataTable;
            }
            return dt;
        }

        //执行 sql
        public string ExecuteSqlData(string strSql)
        {
            // Runs SQL through /common/ExecuteSql and returns the server's string. The result is
            // "" both when the post returned "error" and when the server reports a failure,
            // because a null result leaves retStr unchanged.
            string retStr = "";
            this.postUrl = "";
            this._postResult = "";
            this.postUrl = this.oriUrl + "/common/ExecuteSql";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SessionKey", PubFuncYH.SessionId);
            dic.Add("SqlStr", strSql);
            string strUrl = Newtonsoft.Json.JsonConvert.SerializeObject(dic);

            PostData(strUrl, convertType.toString);
            if (this._postResult != null)
            {
                retStr = this._postResult.ToString();
            }
            return retStr;
        }

        #region 快递单

        /// <summary>
        /// Loads every template of card number eb21 into the template combo, and their ids into
        /// vt_expressList in the same order. The combo is not cleared first, so another call would
        /// append the same items again.
        /// </summary>
        public void GetExpressPrintTemp()//快递单模板
        {
            vt_expressList = new List<string>();
            string strSql = string.Format("Select vt_name,vt_id from VoucherTemplates where VT_CardNumber = 'eb21' ");

            DataTable dt = GetSqlData(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                string vtname = string.Empty;
                foreach (DataRow row in dt.Rows)
                {
                    string vt_id = row["vt_id"].ToString();
                    vtname = row["vt_name"].ToString();
                    this.cbExpressTemp.Items.Add(vtname);
                    vt_expressList.Add(vt_id);
                }
            }
        }
        /// <summary>
        /// Selects the courier's stored template by looking up cExpressPrintTempCode on its
        /// EB_ExpressCo row, and sets ExpressVt_id from it. Selecting by name fires
        /// cbExpressTemp_SelectedIndexChanged, which sets ExpressVt_id again from the list. With no
        /// matching row nothing is selected and ExpressVt_id stays 0.
        /// </summary>
        public void GetExpressPrintSeleted()//快递单上次选择的模板
        {
            string strSql = string.Format("Select top 1 vt_name,vt_id from " +
                "VoucherTemplates where VT_ID = (select cExpressPrintTempCode from EB_ExpressCo Where OID='{0}')", cexpresscoid);

            DataTable dt = GetSqlData(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string vtname = row["vt_name"].ToString();
                    ExpressVt_id = PubFuncVoucher.ConvertToInt32(row["vt_id"]);
                    this.cbExpressTemp.SelectedItem = vtname;
                }
            }
           
        }

        /// <summary>
        /// Maps the new index to a template id through vt_expressList and reloads that template to
        /// set ExpressVt_id. Reassigning the same name keeps the index, so the event does not fire
        /// again. If two templates share a name, the first of them becomes selected.
        /// </summary>
        private void cbExpressTemp_SelectedIndexChanged(object sender, EventArgs e)
        {
            string vt_id = vt_expressList[int.Parse(this.cbExpressTemp.SelectedIndex.ToString())];
            string strSql = string.Format("Select vt_name,vt_id from VoucherTemplates where VT_id =  '{0}'", vt_id);
            DataTable dt = GetSqlData(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string vtname = row["vt_name"].ToString();
                    ExpressVt_id = PubFuncVoucher.ConvertToInt32(row["vt_id"]);
                    this.cbExpressTemp.SelectedItem = vtname;
                }
            }
        }
        #endregion

        //Post 访问后台
        public void PostData(string jsonpara, convertType ctype)
        {
            // Sends the JSON to postUrl through PubFuncYH.helper and decodes the reply according
            // to ctype. A reply with code 1 and an empty msg stores its data in _postResult; any
            // other reply stores msg in _postErr and sets _postResult to null. When the helper
            // returns "error", or ctype matches no branch, neither field changes, so callers see
            // the value they preset. A parse exception sets only _postErr and leaves _postResult
            // as it was.
            string result = string.Empty;
            result = PubFuncYH.helper.post(this.postUrl, "", jsonpara);
            if (result != "error")
            {
                try
                {
                    if (ctype == convertType.toDataTable)
                    {
                        #region toDataTable
                        JsonResult<DataTable> ret = ParseTools.Parsemsg<DataTable>(result);
                        if (ret.code == 1 && string.IsNullOrEmpty(ret.msg))
                        {
                            _postResult = ret.data;
                        }
                        else
                        {
                            this._postErr = ret.msg;
                            this._postResult = null;
                        }
                        #endregion
                    }
                    else if (ctype == convertType.toDataSet)
                    {
                        #region toDataSet
                        JsonResult<DataSet> ret = ParseTools.Parsemsg<DataSet>(result);
                        if (ret.code == 1 && string.IsNullOrEmpty(ret.msg))
                        {
                            _postResult = ret.data;
                        }
                        else
                        {
                            this._postErr = ret.msg;
                            this._postResult = null;
                        }
                        #endregion
                    }
                    else if (ctype == convertType.toDictionary)
                    {
                        #region toDictionary
                        JsonResult<Dictionary<string, string>> ret = ParseTools.Parsemsg<Dictionary<string, string>>(result);
                        if (ret.code == 1 && string.IsNullOrEmpty(ret.msg))
                        {
                            _postResult = ret.data;
                        }
                        else
                        {
                            this._postErr = ret.msg;
                            this._postResult = null;
                        }
                        #endregion
                    }
                    else if (ctype == convertType.toString)
                    {
                        #region toString
                        JsonResult<string> ret = ParseTools.Parsemsg<string>(result);
                        if (ret.code == 1 && string.IsNullOrEmpty(ret.msg))
                        {
                            _postResult = ret.data;
                        }
                        else
                        {
                            this._postErr = ret.msg;
                            this._postResult = null;
                        }
                        #endregion
                    }
                    else
                    {
                        
                    }
                }
                catch (Exception)
                {
                    this._postErr = "返回数据转换失败，请检查调用是否出错";
                }
            }
        }


        /// <summary>
        /// Trade autoids to print. In the shown calls it holds at most the one main-order id added
        /// by getShiplotList.
        /// </summary>
        private List<string> shiplotList = new List<string>();

        /// <summary>
        /// Requires a chosen template and a trade id, fetches style and data in setting mode, then
        /// opens the print control's page setup. The reply must contain two parts separated by
        /// "##@@". When ckPrintSetting_ex.xml exists, its 打印设置 and 纸张设置 nodes replace those in the
        /// returned head, with the 打印机 attribute forced to the selected printer, so page setup
        /// opens on the last saved layout.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)//设置
        {
            string strHead = "";
            string strBody = "";
            string[] strarr;
            string cPrintModelType = "EB21";

            XmlDocument dataXml = new XmlDocument();
            XmlDocument printSetting = new XmlDocument();

            if (ExpressVt_id == 0)
            {
                MessageBox.Show("请选择快递单打印模板");
                return;
            }

            if (shiplotList.Count <= 0)
            {
                MessageBox.Show("根据快递单号未搜索到对应订单，请核对");
                return;
            }

            string _strData = GetStyleAndData(cPrintModelType, shiplotList, ExpressVt_id, true);
            if (!string.IsNullOrEmpty(_strData))
            {
                strarr = _strData.Split(new string[] { "##@@" }, StringSplitOptions.RemoveEmptyEntries);
                strHead = strarr[0];
                strBody = strarr[1];
                string sShiftGuidFile = PubFuncYH.StartupPath + @"/SelectFieldInfo/ckPrintSetting_ex.xml";
                if (System.IO.File.Exists(sShiftGuidFile))
                {
                    printSetting.Load(sShiftGuidFile);
                    dataXml.LoadXml(strHead);
                    //打印设置
                    XmlNode xnode = dataXml.SelectSingleNode("//打印设置");
                    dataXml.DocumentElement.RemoveChild(xnode);
                    XmlNode newnode = dataXml.ImportNode(printSetting.SelectSingleNode("//打印设置"), true);
                    newnode.Attributes["打印机"].Value = this.expressPrinters.SelectedItem.ToString();
                    dataXml.DocumentElement.AppendChild(newnode);

                    //纸张设置
                    xnode = dataXml.SelectSingleNode("//纸张设置");
                    dataXml.DocumentElement.RemoveChild(xnode);
                    newnode = dataXml.ImportNode(printSetting.SelectSingleNode("//纸张设置"), true);
                    dataXml.DocumentElement.AppendChild(newnode);

                    strHead = dataXml.OuterXml;
                }
                // Naming the control "kdd" lets getPrintSetting and printSettingOK recognise it
                // and save what the user changes in page setup.
                this.axPrintControl1.Name = "kdd";
                this.axPrintControl1.SetDataStyleXML(strBody, false, strHead, false, this.expressPrinters.SelectedItem.ToString());//设置表头数据和格式
                this.axPrintControl1.PageSetup();//单据打印格式
            }
            
        }

        private void cbExpressTemp_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        private void expressPrinters_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Package count passed in as text; btCZPrint_Click writes it to eb_trade only when it
        /// parses as an integer.
        /// </summary>
        private string iPackageCount = "";

        /// <summary>
        /// Replaces printDoc with one aimed at the chosen printer; index -1 (no selection) keeps
        /// the old one.
        /// </summary>
        private void expressPrinters_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (this.expressPrinters.SelectedIndex != -1)
            {
                printDoc = new PrintDocument();
                printDoc.PrinterSettings.PrinterName = this.expressPrinters.Text;
            }
        }

        private int ShipVt_id = 0;

        /// <summary>
        /// Asks the server to allocate waybill numbers before printing, and returns false after
        /// showing a message when printing must stop. It reads the courier's start number, company
        /// code and ccodesrc, requires the last two to be non-empty, then posts them with shopId
        /// and shipAutoDic to /trade/DistributeBill. With an empty shipAutoDic nothing is sent and
        /// the method returns true.
        /// </summary>
        private bool Distrabute()
        {
            string msgerr = "";

                try
                {
                        

                    string siplots = "";
                    {

                        if (shipAutoDic.Count > 0)
                        {
                            
                            this._postUrl = this._oriUrl + "/common/query";
                            Dictionary<string, object> dict = new Dictionary<string, object>();
                           
                            string strSql = "select isnull(cStartExpressCode,'') as cStartExpressCode," +
                                "cCompanyCode, cExpressCoName,ccodesrc from EB_ExpressCo where OID = '" + cexpresscoid + "'";

                            dict.Add("SessionKey", PubFuncYH.SessionId);
                            dict.Add("SqlStr", strSql);

                            string strUrl = Newtonsoft.Json.JsonConvert.SerializeObject(dict);

                            this.PostData(strUrl, convertType.toDataTable);

                            DataTable dt = new DataTable();
                            if (this._postResult != null)
                            {
                                dt = (DataTable)this._postResult != null ? (DataTable)this._postResult : null;
                            }
                            else
                            {
                                MessageBox.Show("物流公司不存在或物流公司档案信息有误！");
                                return false;
                            }
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                cExpressCoName = dt.Rows[0]["cExpressCoName"].ToString();
                                cStartExpressCode = dt.Rows[0]["cStartExpressCode"].ToString();
                                ccodesrc = dt.Rows[0]["ccodesrc"].ToString();
                                cCompanyCode = dt.Rows[0]["cCompanyCode"].ToString();
                            }
                            else
                            {
                                MessageBox.Show("物流公司不存在或物流公司档案信息有误！");
                                return false;
                            }


                            // The start number comes from the courier record, trimmed; an empty
                            // value is sent as it is.
                            siplots = cStartExpressCode.Trim();

                            if (cCompanyCode == "")
                            {
                                MessageBox.Show("该物流公司对应的标准物流公司代码不存在，请检查!");
                                return false;
                            }
                            if (ccodesrc == "")
                            {
                                MessageBox.Show("ccodesrc 不存在!");
                                return false;
                            }

                           
                            List<string> shopidlist = new List<string>();
                            shopidlist.Add(shopId.ToString());
                            this._postUrl = this._oriUrl + "/trade/DistributeBill";

                            dict = new Dictionary<string, object>();
                            dict.Add("iExCodeSrc", ccodesrc);
                            dict.Add("StartNo", siplots);
                            dict.Add("cExpressCoID", cexpresscoid);
                            dict.Add("shipIDs", shopidlist);
                            dict.Add("cCompanyCode", cCompanyCode);
                            dict.Add("shipAutoDic", shipAutoDic);
                            dict.Add("SessionKey", PubFuncYH.SessionId);
                            dict.Add("bOnlyBatchPrint", true);
                            strUrl = Newtonsoft.Json.JsonConvert.SerializeObject(dict);

                            this.PostData(strUrl, convertType.toString);
                            string retData = (string)this._postResult;
                            if (retData != null)
                            {
                                // The success test depends on ccodesrc. For "0" the reply must
                                // contain "success" but not equal it, so a longer reply holding
                                // that word passes and a bare "success" fails. For any other value
                                // the reply must be exactly "success".
                                if (ccodesrc == "0")
                                {
                                    if (retData.Contains("success") && retData != "success")
                                    {
                                    }
                                    else
                                    {
                                        msgerr = "分配单号失败" + retData;
                                    }
                                }
                                else
                                {
                                    if (retData == "success")
                                    {
                                        //ok 
                                    }
                                    else
                                    {
                                        msgerr = "分配单号失败" + retData;
                                    }
                                }
                            }
                            else
                            {
                                // A null reply means the post failed, so the server's message is
                                // used.
                                msgerr = _postErr.ToString();
                            }
                           
                        }
                    }

                }
                catch (Exception)
                {
                    // Any exception inside the block stops allocation and shows the last server
                    // message.
                    MessageBox.Show("分配单号失败" +_postErr.ToString());
                    return false;
                }
                
                // A failure text that contains 成功分配 is not treated as an error, so the method
                // still returns true.
                if (msgerr != "") 
                {
                    if (!msgerr.Contains("成功分配"))
                    {
                        MessageBox.Show(msgerr);
                        return false;
                    }
                }
               
                return true;
        }

        /// <summary>
        /// Stores the package count on every trade with this express code, allocates numbers
        /// through Distrabute, then prints shiplotList one id per page without preview. The form
        /// closes only when printEx returns no error; otherwise the text is shown and the form
        /// stays open. For example, iPackageCount "3" sets ipackagecnt = 3, while "" or "abc" skips
        /// the update.
        /// </summary>
        private void btCZPrint_Click(object sender, EventArgs e)//打印
        {
            string strSql = string.Empty;
            string folder = string.Empty;
            int packageCount;
            if (int.TryParse(this.iPackageCount, out packageCount))
            {
                strSql = " update eb_trade set ipackagecnt = " + packageCount + " where cexpresscode = '" + QuoteSql(this.mMainCode) + "'";

                this.postUrl = this.oriUrl + "/common/ExecuteSql";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("SqlStr", strSql);
                dic.Add("SessionKey", PubFuncYH.SessionId);

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(dic);
                // The update's result is not checked; printing goes on either way.
                PostData(param, convertType.toString);
            }

            //分配单号
            if (Distrabute() == false)
            {
                return;
            }
            
            string strerr = this.printEx(false, shiplotList, 1);

            if (!string.IsNullOrEmpty(strerr))
            {
                MessageBox.Show(strerr);
            }
            else
            {
                Close();
            }
        }

        //打印快递
        public string printEx(bool bpreview, List<string> tradeNums, int oPrintNum)
        {
            // Prints the trade ids in pages of oPrintNum ids each, with 0 meaning one page for
            // all, and returns "" on success or an error text. For each page it assigns print
            // serial numbers, fetches style and data, and merges the saved settings. It then
            // either prints the page and marks it printed, or, in preview mode, only previews it.
            // An exception on any page stops the loop and returns its message; pages already done
            // stay printed.
            string strErr = "";
            string strHead = "";
            string strBody = "";

            string[] strarr;
            string cPrintModelType = "EB21";
    
            XmlDocument dataXml = new XmlDocument();
            XmlDocument printSetting = new XmlDocument();

            List<string> tradeids = new List<string>();
            // tradeids refers to the same list as tradeNums; it is not a copy.
            tradeids = tradeNums;
            int count;
           
            if (this.expressPrinters.SelectedIndex == -1)
            {
                strErr = "请先选择打印机";
                return strErr;
            }

            if (this.cbExpressTemp.SelectedIndex == -1)
            {
                strErr = "请先选择打印模板";
                return strErr;
            }

            int pagenum = oPrintNum;

            Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            List<string> list = new List<string>();

            count = tradeids.Count;
            // Fewer than 10 ids give one page. Otherwise the page count is count / pagenum rounded
            // up: 12 ids with pagenum 5 give 2 + 1 = 3 pages, holding ids 0–4, 5–9 and 10–11. The
            // print button's call, 1 id with pagenum 1, gives one page of one id.
            if (pagenum == 0)
                pagenum = count;
            int total;
            if (count < 10)
            {
                total = 1;
            }
            else
            {
                total = count / pagenum;
                if ((count % pagenum) > 0)
                    total = total + 1;
            }

            int lineNum = 0;
            for (int pageCount = 0; pageCount < total; pageCount++)
            {
                lineNum = pagenum * pageCount;
                list = new List<string>();
                for (int num = 0; num < pagenum; num++)
                {
                    if (lineNum + num < count) list.Add(tradeids[lineNum + num]);
                }
                dic.Add(pageCount, list);
            }

            // With no ids the loop above still builds one empty page, so this count test is what
            // returns the no-data text.
            if (tradeNums.Count <= 0 || tradeids.Count <= 0) return "没有需要打印的数据";
            if (dic.Count == 0) return "没有需要打印的数据";
            
            foreach (List<string> printlist in dic.Values)
            {
                try
                {
                    if (!bpreview)
                    {
                        // Runs only for real printing. The temp table, procedure call and drop go
                        // in one SQL string, so #eb_trade still exists when
                        // EB_PROC_UpdatePrintSN_NewEB runs. The table holds one row per distinct
                        // shipping lot on the page, numbered by iautoid; the result is not
                        // checked.
                        this.ExecuteSqlData("select cshiplot,0 as iprintsn, identity(int,1,1) iautoid into #eb_trade from eb_trade where ISNULL(cshiplot,'')<>'' and autoID in(" + string.Join(",", printlist.ToArray()) + ") group by cshiplot;exec EB_PROC_UpdatePrintSN_NewEB;drop table #eb_trade; ");
                    }

                    strHead = "";
                    strBody = "";
                    cPrintModelType = "EB21";

                    string _strData = this.GetStyleAndData(cPrintModelType, printlist, ExpressVt_id, false);
                    // An empty reply skips this page without an error, and the loop goes on to the
                    // next page.
                    if (!string.IsNullOrEmpty(_strData))
                    {
                        strarr = _strData.Split(new string[] { "##@@" }, StringSplitOptions.RemoveEmptyEntries);
                        strHead = strarr[0];
                        strBody = strarr[1];
                        // Same merge as the settings button: the saved 打印设置 and 纸张设置 replace the
                        // server's, with 打印机 set to the chosen printer.
                        string sShiftGuidFile = PubFuncYH.StartupPath + @"/SelectFieldInfo/ckPrintSetting_ex.xml";
                        if (System.IO.File.Exists(sShiftGuidFile))
                        {
                            printSetting.Load(sShiftGuidFile);
                            dataXml.LoadXml(strHead);
                            //打印设置
                            XmlNode xnode = dataXml.SelectSingleNode("//打印设置");
                            dataXml.DocumentElement.RemoveChild(xnode);
                            XmlNode newnode = dataXml.ImportNode(printSetting.SelectSingleNode("//打印设置"), true);
                            newnode.Attributes["打印机"].Value = this.expressPrinters.SelectedItem.ToString();
                            dataXml.DocumentElement.AppendChild(newnode);

                            //纸张设置
                            xnode = dataXml.SelectSingleNode("//纸张设置");
                            dataXml.DocumentElement.RemoveChild(xnode);
                            newnode = dataXml.ImportNode(printSetting.SelectSingleNode("//纸张设置"), true);
                            dataXml.DocumentElement.AppendChild(newnode);

                            strHead = dataXml.OuterXml;
                        }
                        this.axPrintControl1.Name = "kdd";
                        this.axPrintControl1.SetDataStyleXML(strBody, false, strHead, false, this.expressPrinters.SelectedItem.ToString());//设置表头数据和格式

                        if (!bpreview)
                        {
                            this.axPrintControl1.PrintEx(bpreview);
                            // After printing, every trade whose shipping lot equals that of a
                            // printed trade, with null treated as empty, gets cExcoPrintStatus
                            // '1'.
                            this.ExecuteSqlData("update t set cExcoPrintStatus='1' from " +
                                " eb_trade t inner join eb_trade tt on isnull(t.cshiplot,'')=isnull(tt.cshiplot,'')" +
                                 " where tt.autoID in(" + string.Join(",", printlist.ToArray()) + ")");

                        }
                        else
                            this.axPrintControl1.PrintPreview();// 打印预览
                    }
                }
                catch (Exception ex)
                {
                    return "打印失败:" + ex.Message;
                }

            }
            // strErr is still "" at this point, which callers read as success.
            return strErr;
        }

        private void btExit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
