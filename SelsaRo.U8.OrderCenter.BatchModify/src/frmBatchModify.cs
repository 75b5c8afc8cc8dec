/*
 * Shows a dialog that gathers batch-edit values for order header and detail fields, plus an
 * optional province, city and district address. It hands these to the caller as SQL assignment
 * fragments or as field-to-value dictionaries. The constructor rewrites the filter configuration
 * XML from the voucher templates and loads provinces. Form1_Load binds the cells and fills
 * dicCell, which the Get methods read after the dialog closes. The address combos cascade through
 * SelectedIndexChanged handlers into addressInfo, and the isExcute flags let addItemToCmb place
 * parsed addresses without setting off that cascade.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter
{
    public partial class frmBatchModify : XtraForm
    {
        /// <summary>
        /// Maps positions 0 to 2 to the three header cells. GetSetSql and GetHeaDictionary loop
        /// over keys 0 to Count-1, so the keys must stay contiguous from zero. It is created in
        /// Form1_Load, so those methods need the form to have loaded first.
        /// </summary>
        Dictionary<int, BatchModifyCell> dicCell;
        /// <summary>
        /// Shop ids that Form1_Load joins with commas into RefData.shopIds, for example 3 and 7
        /// become "3,7". An empty list leaves RefData.shopIds as it was.
        /// </summary>
        public List<string> shopIds { get; set; }
        /// <summary>
        /// Suffix that InitConfig joins to the head and body template names with an underscore to
        /// pick the template tables it reads.
        /// </summary>
        private const string _biinum = "ec_tradeorder_audit";

        /// <summary>
        /// Construction fails with an exception when InitConfig finds no head or body template
        /// rows, so callers must be ready for the constructor to throw. The province list is loaded
        /// here, before the form is shown.
        /// </summary>
        public frmBatchModify()
        {
            InitializeComponent();
            shopIds = new List<string>();

            provinceList = new List<ListItem>();
            isExcuteProvinceChangeEvent = true;
            isExcuteCityChangeEvent = true;
            isExcuteDistChangeEvent = true;

            // InitConfig rewrites the configuration XML on disk before any control reads it. Its
            // exception message asks the user to set up the columns from the order audit detail
            // screen first.
            if (!InitConfig())
            {
                throw new Exception("初始化批改界面失败，请从[订单客审]菜单进入单据详情界面做栏目设置后再做批改操作！");
            }
         
            // The three combo boxes are then made pick-only, so their values always come from
            // ListItem entries carrying JSON code/id values that the handlers parse.
            this.StartPosition = FormStartPosition.CenterParent;
            (cmbState.Properties as DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            (cmbCity.Properties as DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            (cmbDistrtint.Properties as DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // addressInfo must exist before GetStateData and the selection handlers run, because
            // the handlers write into it.
            addressInfo = new AddressInfo();
            // Level 1 with an empty parent code loads the provinces after a blank entry whose id
            // is blankId. No item is selected yet, so no handler runs here.
            GetStateData("1", "");
            // Each handler is detached before it is attached so that it is subscribed exactly
            // once. Removing a handler that is not attached does nothing.
            this.cmbState.SelectedIndexChanged -= new System.EventHandler(this.CmbState_SelectedIndexChanged);
            this.cmbState.SelectedIndexChanged += new System.EventHandler(this.CmbState_SelectedIndexChanged);
            this.cmbCity.SelectedIndexChanged -= new System.EventHandler(CmbCity_SelectedIndexChanged);
            this.cmbCity.SelectedIndexChanged += new System.EventHandler(CmbCity_SelectedIndexChanged);
            this.cmbDistrtint.SelectedIndexChanged -= new System.EventHandler(CmbDistrtint_SelectedIndexChanged);
            this.cmbDistrtint.SelectedIndexChanged += new System.EventHandler(CmbDistrtint_SelectedIndexChanged);
        }



        /// <summary>
        /// Cache that getStateList fills on the first level-1 request, so later level-1 calls,
        /// including those from address parsing, skip the web request.
        /// </summary>
        List<ListItem> provinceList;
        /// <summary>
        /// While one of these flags is false, the matching SelectedIndexChanged handler returns at
        /// once. addItemToCmb clears a flag around its own SelectedIndex change so that the values
        /// it sets are not overwritten by the cascade.
        /// </summary>
        bool isExcuteProvinceChangeEvent;
        bool isExcuteCityChangeEvent;
        bool isExcuteDistChangeEvent;
        /// <summary>
        /// Compared with HeadId in Form1_Load: the body cell gets its filter id only while HeadId
        /// is still "head".
        /// </summary>
        private const string FilterId = "head";
        private const string BodyFilterId = "body";

        private string mHeadId = "head";
        public string HeadId
        {
            get { return mHeadId; }
            set { mHeadId = value; }
        }
        private string mBodyId = "body";
        public string BodyId
        {
            get;
            set;
        }
        int _iFlag = 0;
        /// <summary>
        /// 0:枚举  1：时间 2：字符 
        /// </summary>
        public int iFlag
        {
            get
            {
                return _iFlag;
            }
            set
            {
                _iFlag = value;
            }
        }
        /// <summary>
        /// Set true by btnOk_Click as soon as OK is clicked, even when address validation then
        /// stops the dialog from closing.
        /// </summary>
        bool _bClose = false;
        public bool bClose
        {
            get
            {
                return _bClose;
            }
            set
            {
                _bClose = value;
            }
        }
        /// <summary>
        /// When false, Form1_Load hides the body group, and GetBodySetSql and GetBoyDictionary
        /// return empty results.
        /// </summary>
        private bool mShowBodyCondition = true;
        public bool ShowBodyCondition
        {
            get { return mShowBodyCondition; }
            set { mShowBodyCondition = value; }
        }

        /// <summary>
        /// When false, Form1_Load hides the header group. The header getters still read the cells.
        /// </summary>
        private bool mShowHeadCondition = true;
        public bool ShowHeadCondition
        {
            get { return mShowHeadCondition; }
            set { mShowHeadCondition = value; }
        }


        /// <summary>
        /// Returns false when either template table is empty, before the XML is changed. Otherwise
        /// it replaces every custom item under the head and body filters with items built from the
        /// template rows. The file is saved after each part, so a failure in the body part leaves
        /// the head changes saved.
        /// </summary>
        bool InitConfig()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(PubFuncFlt.strBMConfigPath);
            DataTable dt = PubFuncFlt.ReadXml(PubFuncFlt.VoucherHeadTemplate + "_" + _biinum, PubFuncFlt.Path);
            DataTable dtBody = PubFuncFlt.ReadXml(PubFuncFlt.VoucherBodyTemplate + "_" + _biinum, PubFuncFlt.Path);
            if (dt.Rows.Count == 0 || dtBody.Rows.Count == 0)
            {
                return false;
            }
            // Only template rows whose fieldname starts with tradeOrderCustomItem become head
            // items; the trailing % in the Select filter matches that prefix.
            DataRow[] dr = dt.Select("fieldname like 'tradeOrderCustomItem%'");
            XmlNode mXmlNodeListHead = xmlDoc.DocumentElement.SelectSingleNode("/root/filter[@filterid=\"head\"]/items");
            XmlNodeList xmlNodeList = xmlDoc.DocumentElement.SelectNodes("/root/filter[@filterid=\"head\"]/items/item[@iscusdefine=\"1\"]");
            //把所有的自定义栏目删掉
            if (xmlNodeList != null && xmlNodeList.Count > 0)
            {
                // Walks backwards so that removing a node does not shift the indices of the nodes
                // still to be removed.
                for (int i = xmlNodeList.Count - 1; i >= 0; i--)
                {
                    mXmlNodeListHead.RemoveChild(xmlNodeList[i]);
                }
            }
            if (dr != null && dr.Length > 0)
            {
                UpdateDomByTemplate(mXmlNodeListHead, dr, "1");
            }
            xmlDoc.Save(PubFuncFlt.strBMConfigPath);

            // Body items come from rows whose fieldname starts with tradeOrderDetailCustomItem,
            // and they are tagged bheader 0.
            DataRow[] drBody = dtBody.Select("fieldname like 'tradeOrderDetailCustomItem%'");
            XmlNode mXmlNodeListBody = xmlDoc.DocumentElement.SelectSingleNode("/root/filter[@filterid=\"body\"]/items");
            XmlNodeList xmlNodeListBody = xmlDoc.DocumentElement.SelectNodes("/root/filter[@filterid=\"body\"]/items/item[@iscusdefine=\"1\"]");
            //把所有的自定义栏目删掉
            if (xmlNodeListBody != null && xmlNodeListBody.Count > 0)
            {
                for (int i = xmlNodeListBody.Count - 1; i >= 0; i--)
                    mXmlNodeListBody.RemoveChild(xmlNodeListBody[i]);
            }

            if (drBody != null && drBody.Length > 0)
            {
                UpdateDomByTemplate(mXmlNodeListBody, drBody, "0");
            }
            xmlDoc.Save(PubFuncFlt.strBMConfigPath);

            return true;
        }
        /// <param name="bheader">0表体，1表头</param>
        void UpdateDomByTemplate(XmlNode ownerNode, DataRow[] dataRows, string bheader)
        {
            // Each row becomes one item element appended at the end of ownerNode. Items are marked
            // iscusdefine 1 so that the next InitConfig run removes them again, and duplicate
            // field names are not checked.
            foreach (DataRow dr in dataRows)
            {
                XmlNode item = ownerNode.OwnerDocument.CreateElement("item");

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("position"));
                item.Attributes["position"].Value = "100";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("name"));
                item.Attributes["name"].Value = dr["fieldname"].ToString();

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("reftype"));
                // reftype is chosen in order: fieldtype 1 with refertype 0 gives 0, and fieldtype
                // 4 gives 3. Fieldtype 5 gives 21 or 2 when formatdata matches the date-time or
                // date pattern, ignoring case. Anything else copies fieldtype. For example,
                // fieldtype 5 with formatdata yyyy-mm-dd gives 2, fieldtype 5 with another format
                // gives 5, and fieldtype 1 with refertype 2 gives 1.
                if (dr["fieldtype"].ToString() == "1" && dr["refertype"].ToString() == "0")
                    item.Attributes["reftype"].Value = "0";
                else if (dr["fieldtype"].ToString() == "4")
                    item.Attributes["reftype"].Value = "3";
                else if (dr["fieldtype"].ToString() == "5" && dr["formatdata"].ToString().ToLower() == ("YYYY-MM-DD HH:mm:ss".ToLower()))
                    item.Attributes["reftype"].Value = "21";
                else if (dr["fieldtype"].ToString() == "5" && dr["formatdata"].ToString().ToLower() == ("YYYY-MM-DD".ToLower()))
                    item.Attributes["reftype"].Value = "2";
                else
                    item.Attributes["reftype"].Value = dr["fieldtype"].ToString();

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("refid"));
                item.Attributes["refid"].Value = "u8c-userdefine.pb_userdefine";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("commonlogic"));
                item.Attributes["commonlogic"].Value = "uq";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("pointbit"));
                item.Attributes["pointbit"].Value = "6";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("fieldname"));
                item.Attributes["fieldname"].Value = dr["fieldname"].ToString();

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("mustinput"));
                item.Attributes["mustinput"].Value = "0";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("rangeinput"));
                item.Attributes["rangeinput"].Value = "0";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("multselect"));
                item.Attributes["multselect"].Value = "0";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("ispara"));
                item.Attributes["ispara"].Value = "0";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("descvalue"));
                item.Attributes["descvalue"].Value = "[####]";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("caption"));
                // The caption shown for the item is taken from the template row's cardformula1
                // column.
                item.Attributes["caption"].Value = dr["cardformula1"].ToString();

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("defaultvalue"));
                item.Attributes["defaultvalue"].Value = "";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("iscusdefine"));
                item.Attributes["iscusdefine"].Value = "1";

                item.Attributes.Append(ownerNode.OwnerDocument.CreateAttribute("bheader"));
                item.Attributes["bheader"].Value = bheader;

                ownerNode.AppendChild(item);
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            if (shopIds != null && shopIds.Count > 0)
            {
                RefData.shopIds = string.Join(",", shopIds.ToArray());
            }
            this.batchModifyCell1.FilterId = mHeadId;
            this.batchModifyCell2.FilterId = mHeadId;
            this.batchModifyCell3.FilterId = mHeadId;


            // The body cell's filter id depends on HeadId; if a caller sets HeadId to anything
            // else, the body cell keeps its own FilterId.
            if (HeadId == FilterId)
            {
                this.batchModifyCell4.FilterId = mBodyId;
            }
            // The body cell is not in dicCell; it is read only through GetBodySetSql and
            // GetBoyDictionary.
            this.dicCell = new Dictionary<int, BatchModifyCell>();

            this.dicCell.Add(0, batchModifyCell1);
            this.dicCell.Add(1, batchModifyCell2);
            this.dicCell.Add(2, batchModifyCell3);

            if (mShowHeadCondition)
            {
                this.groupBox1.Visible = true;
            }
            else
            {
                this.groupBox1.Visible = false;
            }

            if (mShowBodyCondition)
            {
                this.groupBox2.Visible = true;

            }
            else
            {
                this.groupBox2.Visible = false;
            }
        }

        public AddressInfo addressInfo { get; set; }

        /// <summary>
        /// Address checks run only when a province, a city or detail text has been given, and then
        /// province, city and detail are all required; district and town are not. For example,
        /// detail text alone fails with the province message. A province chosen and then reset to
        /// the blank entry counts as empty, because its id is blankId.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            bClose = true;
            if (!(string.IsNullOrEmpty(addressInfo.stateId) || addressInfo.stateId == "blankId") || !(string.IsNullOrEmpty(addressInfo.cityId) || addressInfo.cityId == "blankId") || !string.IsNullOrEmpty(this.txtAddressDetail.Text.Trim()))
            {
                if (string.IsNullOrEmpty(addressInfo.stateId) || addressInfo.stateId == "blankId")
                {
                    DevTips.ShowMsg("省不能为空，请检查！", DevTips.MsgType.error);
                    return;
                }
                else if (string.IsNullOrEmpty(addressInfo.cityId) || addressInfo.cityId == "blankId")
                {
                    DevTips.ShowMsg("市不能为空，请检查！", DevTips.MsgType.error);
                    return;
                }
                else if (string.IsNullOrEmpty(this.txtAddressDetail.Text.Trim()))
                {
                    DevTips.ShowMsg("详细地址不能为空，请检查！", DevTips.MsgType.error);
                    return;
                }

                // The detail text is stored as typed, untrimmed, while the town is trimmed.
                addressInfo.addressDetail = this.txtAddressDetail.Text;
                addressInfo.town = this.txtTown.Text.Trim().ToString();
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public delegate void FrmIsCancel(Boolean isCancel);
        /// <summary>
        /// Raised with true by btnCancel_Click and again by frmBatchModify_FormClosed, so a cancel
        /// reaches subscribers twice and an OK close reaches them once, both with true. Callers
        /// that must tell the two apart need to check DialogResult.
        /// </summary>
        public event FrmIsCancel eventFrmIsCancel;
        /// <summary>
        /// 取消事件 
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            if (this.eventFrmIsCancel != null)
            {
                this.eventFrmIsCancel(true);

            }
            this.Close();
        }
        /// <summary>
        /// 获取批量修改表头的sql
        /// </summary>
        public string GetSetSql()
        {
            StringBuilder sbHead = new StringBuilder();
            // Joins the non-empty fragments from the header cells in key order, each followed by a
            // comma. For cells giving qty = 5 and memo = 'x', the result is "qty = 5,memo = 'x',".
            // It is empty when no cell has a value. GetNewSql runs twice per cell, once for the
            // check and once for the append.
            for (int i = 0; i < dicCell.Keys.Count; i++)
            {
                BatchModifyCell c;
                if (dicCell.TryGetValue(i, out c))
                {
                    if (GetNewSql(c) != "")
                    {
                        sbHead.Append(GetNewSql(c));
                        sbHead.Append(",");
                    }
                }
            }
            return sbHead.ToString();
        }


        /// <summary>
        /// 获取批量修改表头的值
        /// </summary>
        public Dictionary<string, string> GetHeaDictionary()
        {
            Dictionary<string, string> dicHead = new Dictionary<string, string>();
            for (int i = 0; i < dicCell.Keys.Count; i++)
            {
                BatchModifyCell c;
                DataTable dt = new DataTable();
                if (dicCell.TryGetValue(i, out c))
                {
                    EBFilter.HeadCell cell = c.mCell;
                    if (cell == null) continue;
                    if (cell.cellInfo == null) continue;
                    if (cell.Ctrl1 == null) continue;

                    string strVal = string.Empty;
                    // Reference cells take the first result row's id, or its name when there is no
                    // id column; other cells read the control through GetCtrlValByType.
                    if (c.mCell.RefType == CellRefType.Ref)
                    {
                        EBRefCtrl ctrl = cell.Ctrl1 as EBRefCtrl;
                        dt = ctrl.ResultData;
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0 && dt.Columns.Contains("id"))
                        {
                            strVal = dt.Rows[0]["id"].ToString();
                        }
                        else if (dt != null && dt.Rows != null && dt.Rows.Count > 0 && dt.Columns.Contains("name"))
                        {
                            strVal = dt.Rows[0]["name"].ToString();
                        }
                    }
                    else
                    {
                        strVal = PubFuncFlt.GetCtrlValByType(cell.Ctrl1, cell.cellInfo.RefType);
                    }

                    // A head cell with an empty value is skipped, and the scan goes on to read
                    // the later cells.
                    if (string.IsNullOrEmpty(strVal))
                    {
                        continue;
                    }
                    // Add throws if two header cells are bound to the same field name and both
                    // have values.
                    dicHead.Add(cell.cellInfo.FieldName, strVal);
                }
            }
            return dicHead;

        }

        /// <summary>
        /// 获取批量修改表体的sql
        /// </summary>
        public string GetBodySetSql()
        {
            if (this.mShowBodyCondition)
            {
                // Only the single body cell contributes, and its fragment has no trailing comma,
                // unlike GetSetSql.
                return GetNewSql(this.batchModifyCell4);
            }
            return "";
        }
        /// <summary>
        /// 获取批量修改表体的值
        /// </summary>
        public Dictionary<string, string> GetBoyDictionary()
        {
            Dictionary<string, string> dicBoy = new Dictionary<string, string>();
            if (this.mShowBodyCondition)
            {
                return GetBodyKeyValue(this.batchModifyCell4);
            }
            return dicBoy;
        }

        /// <summary>
        /// 获取批量修改的sql
        /// </summary>
        public string GetNewSql(BatchModifyCell cell)
        {
            // Returns an empty string when the cell has no bound field or control, or when the
            // control is empty; GetSetSql uses this to skip the cell.
            EBFilter.HeadCell hCell = cell.mCell;
            if (hCell == null) return "";
            if (hCell.cellInfo == null) return "";
            if (hCell.Ctrl1 == null) return "";

            string ctrlVal = PubFuncFlt.GetCtrlValByType(hCell.Ctrl1, hCell.cellInfo.RefType);
            if (string.IsNullOrEmpty(ctrlVal))
            {
                return "";
            }
            // Int fields are written bare. Every other type is quoted, with single quotes doubled,
            // so the value a'b becomes field = 'a''b'. Reference cells also go through
            // GetCtrlValByType here rather than through ResultData.
            if (hCell.cellInfo.RefType == CellRefType.Int)
            {
                return hCell.cellInfo.FieldName + " = " + ctrlVal;
            }
            return hCell.cellInfo.FieldName + " = " + "'" + ctrlVal.Replace("'", "''") + "'";
        }

        /// <summary>
        /// 获取批量修改表体的值
        /// </summary>
        public Dictionary<string, string> GetBodyKeyValue(BatchModifyCell cell)
        {
            EBFilter.HeadCell hCell = cell.mCell;
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            if (hCell == null) return keyValues;
            if (hCell.cellInfo == null) return keyValues;
            if (hCell.Ctrl1 == null) return keyValues;

            DataTable dt = new DataTable();
            string strVal = string.Empty;
            // For reference cells only the id column of the first result row is read; there is no
            // name fallback as there is in GetHeaDictionary.
            if (cell.mCell.RefType == CellRefType.Ref)
            {
                EBRefCtrl ctrl = hCell.Ctrl1 as EBRefCtrl;
                dt = ctrl.ResultData;
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    strVal = dt.Rows[0]["id"].ToString();
            }
            else
            {
                strVal = PubFuncFlt.GetCtrlValByType(hCell.Ctrl1, hCell.cellInfo.RefType);
            }

            if (!string.IsNullOrEmpty(strVal))
            {
                keyValues.Add(hCell.cellInfo.FieldName, strVal);
            }
            return keyValues;

        }

        #region 地址通用组件
        /// <summary>
        /// Records only the district id and name; nothing cascades below this level.
        /// </summary>
        private void CmbDistrtint_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDistrtint.SelectedItem == null) return;
            if (!isExcuteDistChangeEvent) return;
            ListItem li = cmbDistrtint.SelectedItem as ListItem;
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(li.Value);
            addressInfo.districtId = keyValues["id"];
            addressInfo.districtName = li.Text;
        }
        /// <summary>
        /// Stores the chosen city's id and name, then loads districts for its code. Picking the
        /// blank entry stores blankId and passes blankCode, which leaves the district list with
        /// only the blank entry.
        /// </summary>
        private void CmbCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbCity.SelectedItem == null) return;
            if (!isExcuteCityChangeEvent) return;
            ListItem li = cmbCity.SelectedItem as ListItem;
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(li.Value);
            addressInfo.cityId = keyValues["id"];
            addressInfo.cityName = li.Text;
            GetStateData("3", keyValues["code"]);
        }
        //省选择改变
        private void CmbState_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the province and reloads the cities for its code. GetStateData then sets the
            // city index to 0, which fires CmbCity_SelectedIndexChanged on the blank entry; that
            // sets cityId to blankId and resets the districts the same way. Choosing a province
            // therefore resets both city and district.
            if (cmbState.SelectedItem == null) return;
            if (!isExcuteProvinceChangeEvent) return;
            ListItem li = cmbState.SelectedItem as ListItem;
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(li.Value);
            addressInfo.stateId = keyValues["id"];
            addressInfo.stateName = li.Text;
            GetStateData("2", keyValues["code"]);
        }

        /// <summary>
        /// 根据level和parentcode参数的得到对应的数据集
        /// </summary>
        public List<ListItem> getStateList(string level, string parentcode)
        {
            List<ListItem> lst = new List<ListItem>();
            // Level 1 is served from provinceList once the list holds items.
            if (level == "1" && provinceList.Count > 0) return provinceList;
            string webResult = PubFuncVoucher.GetAreaData(level, parentcode);
            // The response is accepted only when its text contains both 200 and level as
            // substrings; otherwise an empty list comes back.
            if (webResult.Contains("200") && webResult.Contains("level"))
            {
                AreaDataModel model = JsonConvert.DeserializeObject<AreaDataModel>(webResult);
                foreach (DataItem item in model.data)
                {
                    Dictionary<string, string> keyValues = new Dictionary<string, string>();
                    keyValues.Add("code", item.code);
                    keyValues.Add("id", item.id.ToString());
                    // Each entry's value is a JSON object with code and id, which the selection
                    // handlers deserialize; code is the parent code for the next level.
                    ListItem l = new ListItem(item.name, JsonConvert.SerializeObject(keyValues));
                    lst.Add(l);
                    // Only level-1 items go into the cache. An empty first response leaves the
                    // cache empty, so the next level-1 call asks again.
                    if (level == "1")
                    {
                        provinceList.Add(l);
                    }
                }
            }
            return lst;
        }
        //目标控件和请求层级
        private void GetStateData(string level, string parentcode)
        {
            // Every list starts with a blank entry whose id is blankId and whose code is
            // blankCode. A parent code of blankCode skips the request, so the lower level shows
            // only that entry. Any exception from the request or from parsing is shown as an
            // error, and the combo lists stay as they were at that point.
            try
            {
                List<ListItem> lstItems = new List<ListItem>();
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("code", "blankCode");
                keyValues.Add("id", "blankId");
                ListItem l = new ListItem("", JsonConvert.SerializeObject(keyValues));
                lstItems.Add(l);
                if (parentcode != "blankCode")
                {
                    lstItems.AddRange(getStateList(level, parentcode));
                }
                // Each level clears its own list and the lists below it. Levels 2 and 3 also
                // select the blank entry, which runs the next handler in the cascade.
                if (level == "1")
                {
                    this.cmbState.Properties.Items.Clear();
                    this.cmbCity.Properties.Items.Clear();
                    this.cmbDistrtint.Properties.Items.Clear();
                    this.cmbState.Properties.Items.AddRange(lstItems);
                }
                else if (level == "2")
                {
                    this.cmbCity.Properties.Items.Clear();
                    this.cmbDistrtint.Properties.Items.Clear();
                    this.cmbCity.Properties.Items.AddRange(lstItems);
                    cmbCity.SelectedIndex = 0;
                }
                else if (level == "3")
                {
                    this.cmbDistrtint.Properties.Items.Clear();
                    this.cmbDistrtint.Properties.Items.AddRange(lstItems);
                    this.cmbDistrtint.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.error);
            }
        }

        /// <summary>
        /// 地址解析事件
        /// </summary>
        public event AddressResolveHandle AddressResolveEvent;
        public delegate void AddressResolveHandle(string addressDetail, Dictionary<string, object> reserveDic);




        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void frmBatchModify_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, including after OK and after btnCancel_Click has already raised
            // the event.
            if (this.eventFrmIsCancel != null)
            {
                this.eventFrmIsCancel(true);
            }
        }



        #region 地址解析 50%
        /// <summary>
        /// 转换为半角字符的方法 转换为半角字符的方法
        /// </summary>
        /// <param name="input">输入字符串</param>
        /// <returns>转换后的字符串</returns>
        public string ToDBC(string input)
        {
            // A null input throws here, since ToCharArray is called on it.
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // The ideographic space U+3000 (12288) becomes an ordinary space. Full-width forms
                // U+FF01 to U+FF5E move down by 65248 to ASCII; for example, full-width A (65313)
                // becomes 65, 'A'. All other characters are kept.
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }
        /// <summary>
        /// 地址解析
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Stops with a warning on blank text; otherwise the trimmed, half-width text is sent
            // with dataType only_address.
            string addressDetail = this.txtAddressDetail.Text;
            addressDetail = addressDetail.Trim();
            if (string.IsNullOrEmpty(addressDetail))
            {
                DevTips.ShowMsg("解析的内容为空,请输入！", DevTips.MsgType.warning);
                return;
            }
            string webResult = string.Empty;
            Dictionary<string, string> externalData = new Dictionary<string, string>();
            externalData.Add("dataType", "only_address");
            webResult = PostResolutionService(ToDBC(addressDetail), externalData);
            // Success is judged only by the response containing 200 somewhere. The three combos
            // are filled, in province, city, district order, only when the response also mentions
            // provinceId and name; the address is then read from the JSON inside the message
            // field.
            if (webResult.Contains("200"))
            {
                ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(webResult);
                if (webResult != null && webResult.Contains("provinceId") && webResult.Contains("name"))
                {
                    AddressMatch address = JsonConvert.DeserializeObject<AddressMatch>(resultMsg.message);
                    addItemToCmb("1", address);
                    addItemToCmb("2", address);
                    addItemToCmb("3", address);

                }
                else
                {
                    DevTips.ShowMsg(resultMsg.message, DevTips.MsgType.warning);
                }
            }
            else
            {
                // On failure the raw response text is shown.
                DevTips.ShowMsg(webResult, DevTips.MsgType.warning);
            }

        }
        /// <summary>
        /// 地址解析之后的结果添加到下拉框
        /// </summary>
        /// <param name="level">层级</param>
        /// <param name="address">地址解析之后的值</param>
        private void addItemToCmb(string level, AddressMatch address)
        {
            // Fills one combo with a blank entry and the parsed item, whose code and id are both
            // the parsed id, selects index 1, and writes that item into addressInfo. The change
            // handler is disabled around the selection so that it does not reload the lower level
            // and reset values just set. The finally block turns every flag back on, even after an
            // exception.
            try
            {
                List<ListItem> lstItems = new List<ListItem>();
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("code", "blankCode");
                keyValues.Add("id", "blankId");
                ListItem l = new ListItem("", JsonConvert.SerializeObject(keyValues));
                lstItems.Add(l);
                if (level == "1")
                {
                    this.cmbState.Properties.Items.Clear();
                    this.cmbCity.Properties.Items.Clear();
                    this.cmbDistrtint.Properties.Items.Clear();
                    Dictionary<string, string> keyValuesPro = new Dictionary<string, string>();
                    keyValuesPro.Add("code", address.provinceId);
                    keyValuesPro.Add("id", address.provinceId);
                    ListItem lState = new ListItem(address.province, JsonConvert.SerializeObject(keyValuesPro));
                    lstItems.Add(lState);
                    // The parsed province is followed by the full cached province list, so it can
                    // appear twice. The city and district lists hold only the blank and parsed
                    // entries.
                    lstItems.AddRange(getStateList("1", ""));
                    this.cmbState.Properties.Items.AddRange(lstItems);
                    isExcuteProvinceChangeEvent = false;
                    this.cmbState.SelectedIndex = 1;
                    addressInfo.stateId = address.provinceId;
                    addressInfo.stateName = address.province;
                    isExcuteProvinceChangeEvent = true;
                }
                else if (level == "2")
                {
                    this.cmbCity.Properties.Items.Clear();
                    this.cmbDistrtint.Properties.Items.Clear();
                    Dictionary<string, string> keyValuesCity = new Dictionary<string, string>();
                    keyValuesCity.Add("code", address.cityId);
                    keyValuesCity.Add("id", address.cityId);
                    ListItem lCity = new ListItem(address.city, JsonConvert.SerializeObject(keyValuesCity));
                    lstItems.Add(lCity);
                    this.cmbCity.Properties.Items.AddRange(lstItems);
                    isExcuteCityChangeEvent = false;
                    // If the user later picks this city again, its id serves as the parent code
                    // for the district request.
                    this.cmbCity.SelectedIndex = 1;
                    addressInfo.cityId = address.cityId;
                    addressInfo.cityName = address.city;
                    isExcuteCityChangeEvent = true;
                }
                else if (level == "3")
                {
                    this.cmbDistrtint.Properties.Items.Clear();
                    Dictionary<string, string> keyValuesDistrict = new Dictionary<string, string>();
                    keyValuesDistrict.Add("code", address.districtId);
                    keyValuesDistrict.Add("id", address.districtId);
                    ListItem lDistrict = new ListItem(address.district, JsonConvert.SerializeObject(keyValuesDistrict));
                    lstItems.Add(lDistrict);
                    this.cmbDistrtint.Properties.Items.AddRange(lstItems);
                    isExcuteDistChangeEvent = false;
                    this.cmbDistrtint.SelectedIndex = 1;
                    addressInfo.districtId = address.districtId;
                    addressInfo.districtName = address.district;
                    isExcuteDistChangeEvent = true;
                }
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.error);
            }
            finally
            {
                isExcuteProvinceChangeEvent = true;
                isExcuteCityChangeEvent = true;
                isExcuteDistChangeEvent = true;
            }


        }
        #endregion

        #region 地址解析方法
        /// <param name="externalData">externalData中必须有dataType,值为only_address或one_word_address,only_address就是只返回匹配的省市区，one_word_address表示第一个字符串返回，其他字符串添加到collectedamts字段里</param>
        public static string PostResolutionService(string jsonStr, Dictionary<string, string> externalData)
        {
            // The address text is sent under both ids and externalData. Entries from externalData
            // are added only for keys not already set, so they cannot replace billnum, action, ids
            // or externalData; a null or empty externalData adds nothing.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("action", "resolutionService");
            dic.Add("ids", jsonStr);
            dic.Add("externalData", jsonStr);
            if (externalData != null && externalData.Keys.Count > 0)
            {
                foreach (string externalKey in externalData.Keys)
                {
                    if (!dic.ContainsKey(externalKey))
                    {
                        dic.Add(externalKey, externalData[externalKey]);
                    }
                }
            }
            // Posted through OMSPostReturnJson to the doaction path. The caller inspects the
            // returned string itself for success.
            string uri = "/billoperation/doaction";
            return SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.OMSPostReturnJson("", uri, dic);
        }
        #endregion


        #endregion
    }
}
