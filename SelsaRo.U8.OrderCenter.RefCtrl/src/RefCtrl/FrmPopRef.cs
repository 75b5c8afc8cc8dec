/*
 * A pop-up window that hosts a paged grid control and sets it up to query one reference source
 * over HTTP. The constructor stores its arguments, builds the grid and then runs InitReferCtrl.
 * InitReferCtrl takes the value, display, search and return fields from the XML configuration for
 * ids listed by RefConfig, or else from the JSON carried in the cell info. It then points the grid
 * at the common query URLs and builds the grid's filter. When the grid reports OK, the selected
 * rows are kept in DataResult and forwarded through eventFrmReferOKClicked. GetNoInterfaceData
 * instead fetches rows without showing the window, so a typed value can be matched directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.RefCtrl;
using Newtonsoft.Json;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using System.Linq;
using System.Xml;
using System.Drawing.Text;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using DevExpress.XtraGrid.Localization;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using DevExpress.XtraEditors.Repository;

namespace SelsaRo.U8.OrderCenter.RefCtrl
{
    /// <summary>
    /// 查询参照窗口
    /// </summary>
    public class FrmPopRef : Form
    {
        /// <summary>
        /// 返回找到的行数(单选返回数据时,单选的数据)
        /// </summary>
        public string DisplayMember { get; set; }
        /// <summary>
        /// 找到的数据值(单选返回数据时,单选的数据)
        /// </summary>
        public string ValueMember { get; set; }
        /// <summary>
        /// 返回的字段
        /// </summary>
        public string ReturnField { get; set; }
        /// <summary>
        /// 搜索选定的字段
        /// </summary>
        public string SearchFields { get; set; }
        /// <summary>
        /// http连接
        /// </summary>
        public HttpHelper.HttpHelper m_Helper;
        /// <summary>
        /// 返回的字段类型
        /// </summary>
        public string ReturnFieldType { get; set; }
        /// <summary>
        /// 返回的数据结果
        /// </summary>
        public DataTable DataResult { get; set; }

        private string m_RefID = "";
        private string m_fieldname = "";

        private string m_fieldvalue = "";
        //可以用于（查询参照）

        private string m_filterString = "";
        //可以用于（查询参照）

        private string m_sessionId = "";
        //可以用于（查询参照）

        private string UrlHeader = "";
        /// <summary>
        /// The filter element read from the configuration file; it stays null when the reference id
        /// is not in the RefConfig list.
        /// </summary>
        XmlNode mConfigXMLNode;
        private string _refId;
        private string _filterString;
        /// <summary>
        /// 参照单元格信息
        /// </summary>
        public HeadCellInfo _cellInfo { get; set; }
        /// <summary>
        /// Read by InitReferCtrl. The constructor runs InitReferCtrl before a caller can set this,
        /// so at that point it is still false.
        /// </summary>
        private bool m_isNoInterface = false;
        public bool IsNoInterface { get { return m_isNoInterface; } set { m_isNoInterface = value; } }


        bool m_isSingle = true;
        /// <summary>
        /// 参照窗口初始化
        /// </summary>
        /// <param name="refId"> 参照id</param>
        /// <param name="fieldname">搜索字段名</param>
        /// <param name="fieldvalue">搜索值</param>
        /// <param name="filterString">附加搜素条件</param>
        /// <param name="sessionId">sessionId</param>
        /// <param name="url">原始路径</param>
        /// <param name="helper">http连接</param>
        /// <param name="isSingle">是否单选</param>
        public FrmPopRef(string refId, string fieldname, string fieldvalue, string filterString, string sessionId, string url, HttpHelper.HttpHelper helper, bool isSingle = true, string returnfield = "", String returntype = "string")
        {
            // Fields must be set before InitializeComponent, which hands m_Helper to the grid, and
            // before InitReferCtrl, which reads the search field name, the search value and the
            // selection mode.
            m_RefID = refId;
            m_Helper = helper;
            m_fieldname = fieldname;
            m_fieldvalue = fieldvalue;

            m_isSingle = isSingle;
            this._refId = refId;
            this._filterString = filterString;
            // A blank filter becomes " 1=1 " so that further conditions can always be appended to
            // it.
            m_filterString = string.IsNullOrWhiteSpace(filterString) ? " 1=1 " : filterString;
            m_sessionId = sessionId;
            // All grid URLs are built from this prefix, e.g. a base of X gives
            // X/common/QuerySQLByPage.
            UrlHeader = url + "/common/";
            InitializeComponent();
            InitReferCtrl(refId, filterString);
        }
        /// <summary>
        /// 参照窗口初始化
        /// </summary>
        /// <param name="cellInfo">ufida参照点击刷新信息</param>
        /// <param name="refId">参照id</param>
        /// <param name="fieldname">搜索字段名</param>
        /// <param name="fieldvalue">搜索值</param>
        /// <param name="filterString">附加搜素条件</param>
        /// <param name="sessionId">sessionId</param>
        /// <param name="url">原始路径</param>
        /// <param name="helper">http连接</param>
        /// <param name="isSingle">是否单选</param>
        public FrmPopRef(HeadCellInfo cellInfo, string refId, string fieldname, string fieldvalue, string filterString, string sessionId, string url, HttpHelper.HttpHelper helper, bool isSingle = true, string returnfield = "", String returntype = "string")
        {
            // Same steps as the other constructor, except that _cellInfo is set first.
            // InitReferCtrl can then fall back to the cell's cRefRetId JSON when the id has no
            // configuration entry.
            _cellInfo = cellInfo;
            m_RefID = refId;
            m_Helper = helper;
            m_fieldname = fieldname;
            m_fieldvalue = fieldvalue;

            m_isSingle = isSingle;
            this._refId = refId;
            this._filterString = filterString;
            m_filterString = string.IsNullOrWhiteSpace(filterString) ? " 1=1 " : filterString;
            m_sessionId = sessionId;
            UrlHeader = url + "/common/";
            InitializeComponent();
            InitReferCtrl(refId, filterString);
        }
        /// <summary>
        /// 初始化订单参照界面
        /// </summary>
        public void InitReferCtrl(String refId, String filterString)
        {

            #region 参照相关信息
            // A missing id only shows a message, and the grid is left unconfigured.
            if (string.IsNullOrEmpty(refId))
            {
                MessageBox.Show("该参照未设置RefId");
            }
            else
            {
                String selectField = string.Empty;

                String tableName = string.Empty;

                String ownerType = string.Empty;
                String FilterString = string.Empty;
                String CkeyField = string.Empty;

                #region 配置文件
                // For listed ids, values already set on ValueMember, DisplayMember, SearchFields,
                // ReturnField and ReturnFieldType win over the file. The fields, table,
                // valuefield, displayfield, ckey and condition attributes are read without null
                // checks, so they must be present. The searchfields, returnfield and authtype
                // attributes may be absent.
                if (RefConfig.ReturnReflist().Contains(refId))
                {
                    Common.LoadConfig(ref mConfigXMLNode, refId);
                    selectField = mConfigXMLNode.Attributes["fields"].Value == null ? "" : mConfigXMLNode.Attributes["fields"].Value;
                    tableName = mConfigXMLNode.Attributes["table"].Value;
                    if (string.IsNullOrEmpty(ValueMember))
                    {
                        ValueMember = mConfigXMLNode.Attributes["valuefield"].Value;
                    }

                    if (string.IsNullOrEmpty(DisplayMember))
                    {
                        DisplayMember = mConfigXMLNode.Attributes["displayfield"].Value;
                    }

                    if (string.IsNullOrEmpty(SearchFields))
                    {
                        if (mConfigXMLNode.Attributes["searchfields"] != null)
                        {
                            SearchFields = mConfigXMLNode.Attributes["searchfields"].Value;
                        }
                    }

                    if (string.IsNullOrEmpty(ReturnField))
                    {
                        if (mConfigXMLNode.Attributes["returnfield"] == null || mConfigXMLNode.Attributes["returnfield"].Value == "")
                        {
                            // With no returnfield attribute, or an empty one, the value field is
                            // returned.
                            ReturnField = ValueMember;
                        }
                        else
                        {
                            ReturnField = mConfigXMLNode.Attributes["returnfield"].Value;
                        }
                    }
                    if (string.IsNullOrEmpty(ReturnFieldType))
                    {
                        ReturnFieldType = "string";
                    }
                    CkeyField = mConfigXMLNode.Attributes["ckey"].Value;
                    FilterString = mConfigXMLNode.Attributes["condition"].Value;
                    if (mConfigXMLNode.Attributes["authtype"] != null)
                    {
                        ownerType = mConfigXMLNode.Attributes["authtype"].Value;
                    }
                    else
                    {
                        ownerType = "";
                    }
                }
                else if (_cellInfo != null)
                {//参照编号是定死为cRefRetId，也是idloreftemp表的
                    string refjson = _cellInfo.cRefRetId;

                    var refinfos = new Dictionary<string, string>();
                    // cRefRetId is parsed as a flat JSON object of string pairs; an empty string
                    // or a JSON null leaves an empty dictionary.
                    refinfos = string.IsNullOrEmpty(refjson) ? refinfos : (JsonConvert.DeserializeObject<Dictionary<string, string>>(refjson) ?? refinfos);

                    #region 表头自定义参照参照，返回的值根据具体的自定义项来确定，并添加2个配置项、自定义项、displayname到【refinfos】中【作用等同ufida编码与名称里的返回值与显示值模式一样】
                    //表头自定义项参照参照
                    //如果该单元格是表头自定义项
                    //如果该单元格的参照为表头自定义，并且该参照已创建

                    if (_cellInfo.fieldname.Contains("CustomItem") && _cellInfo.fieldname.Contains("define"))
                    {
                        // Example: a field name CustomItem_1_cdefine1 with cRefRetId
                        // {"code":"ccode"} sets ValueMember and ReturnField to ccode, the first
                        // value enumerated. DisplayMember and SearchFields become cdefine1. Add
                        // throws if the JSON already has a key equal to the field name.
                        if (_cellInfo.fieldname.Split('_').Length > 2)
                        {
                            foreach (string key in refinfos.Keys)
                            {
                                ValueMember = refinfos[key];
                                ReturnField = ValueMember;
                                break;
                            }
                            refinfos.Add(_cellInfo.fieldname, _cellInfo.fieldname.Split('_')[2]);
                            DisplayMember = refinfos[_cellInfo.fieldname];
                            SearchFields = DisplayMember;
                            ReturnFieldType = "string";
                        }
                        else
                        {   //为兼容问题保留处理模式
                            // Names with fewer than three underscore parts take the first JSON
                            // value for the value, return and display fields, and only when the
                            // JSON is non-empty.
                            if (!string.IsNullOrEmpty(refjson))
                            {
                                foreach (string key in refinfos.Keys)
                                {
                                    ValueMember = refinfos[key];
                                    ReturnField = ValueMember;
                                    DisplayMember = ValueMember;
                                    break;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 非表头自定义参照

                    else
                    {
                        // The JSON value keyed by the cell's field name becomes the value, return
                        // and display field. With no such key, the properties keep whatever they
                        // held.
                        if (!string.IsNullOrEmpty(refjson)
                            && !string.IsNullOrEmpty(_cellInfo.fieldname)
                            && refinfos.ContainsKey(_cellInfo.fieldname))
                        {
                            //参考参照ID： 收款部门 cRefRetId	{"cdeptcode":"cdept_name","cdept_name":"cdept_name"} "cRefRetId":"{}""cRefRetId":"7EC76A13-8BC4-4659-970B-B364962552A0"
                            //"finance.def_check_out_type.check_out_type_name":"cdefine1"
                            //key,cdefine1
                            ValueMember = refinfos[_cellInfo.fieldname];
                            ReturnField = ValueMember;
                            DisplayMember = ValueMember;
                        }
                    }

                    #endregion
                }
                #endregion
                // ec_productskuref pages 500 rows at a time; every other reference pages 100.
                if (refId == "ec_productskuref")
                {
                    customDevExpress1.setPageSize(500);
                }
                else
                {
                    customDevExpress1.setPageSize(100);
                }


                customDevExpress1.Dock = DockStyle.Fill;


                // The grid's OK event drives the hand-off of the selected rows, and its return
                // event closes this window.
                customDevExpress1.eventCtrlReferOKClicked += customDevExpress1_eventCtrlReferOKClicked;


                customDevExpress1.eventCtrlReferReturnClicked += customDevExpress1_eventCtrlReferReturnClicked;


                customDevExpress1.ContentType = "application/json";
                customDevExpress1.Helper = m_Helper;

                // The row count, paged data, column metadata and search queries each use their own
                // endpoint under the common prefix.
                customDevExpress1.DataCountUrl = UrlHeader + "query";
                customDevExpress1.DataUrl = UrlHeader + "QuerySQLByPage";
                customDevExpress1.MetaUrl = UrlHeader + "QueryMetaSQL";
                customDevExpress1.SearchUrl = UrlHeader + "QuerySQL";
                customDevExpress1.Sessionid = m_sessionId;
                // Column layout is read from aa_columndic_base, narrowed by the ckey filter set
                // below.
                customDevExpress1.SelectMetaField = "cFld,iColPos,iColWidth,cCaption,bDisp,bFixed";
                customDevExpress1.ViewMetaName = "aa_columndic_base";
                customDevExpress1.RefId = refId;
                customDevExpress1.SelectField = selectField;

                customDevExpress1.FilterName = m_fieldname;
                customDevExpress1.ViewName = tableName;
                customDevExpress1.IsSingleSelect = m_isSingle;
                // ValueMember serves as the grid's primary key. SearchKey uses SearchFields when
                // set and falls back to ValueMember.
                customDevExpress1.PrimaryKey = ValueMember;
                customDevExpress1.AuthType = ownerType;

                if (string.IsNullOrEmpty(SearchFields))
                {
                    customDevExpress1.SearchKey = ValueMember;
                }
                else
                {
                    customDevExpress1.SearchKey = SearchFields;
                }
                customDevExpress1.FilterMetaString = "ckey='" + CkeyField + "'";
                customDevExpress1.FilterValue = m_fieldvalue;
                // Single-select mode, or a value with no comma, narrows by prefix. Multi-select
                // with a comma-separated value builds an IN list instead.
                if (m_isSingle || m_fieldvalue.IndexOf(",") < 0)
                {
                    if (!string.IsNullOrEmpty(FilterString))
                    {
                        //不根据编码搜索
                        if (!string.IsNullOrWhiteSpace(m_fieldvalue))
                        {
                            // Example: condition 1=1, ValueMember ccode and value A'1 give "1=1
                            // and ccode like 'A''1%'", with single quotes doubled.
                            FilterString = FilterString + " and " + ValueMember + " like '" + m_fieldvalue.Replace("'", "''") + "%'";
                        }
                        // A condition that is only 1=1, with no value appended, is cleared
                        // entirely; spaces are ignored in the comparison.
                        if (FilterString.Replace(" ", "") == "1=1")
                        {
                            FilterString = "";
                        }
                        customDevExpress1.FilterString = FilterString;
                    }
                    else
                    {
                        // With no configured condition, the raw typed value itself becomes the
                        // grid's filter.
                        customDevExpress1.FilterString = m_fieldvalue;
                    }
                }
                else
                {
                    if (m_fieldvalue.IndexOf(",") >= 0)
                    {
                        // Example: A,B with ValueMember ccode gives "ccode in ('A','B')". Items
                        // are not trimmed, so "A, B" keeps the space before B.
                        String[] vals = m_fieldvalue.Split(",".ToCharArray());
                        StringBuilder str = new StringBuilder();
                        str.Append(ValueMember + " in (");
                        for (int i = 0; i < vals.Length; i++)
                        {
                            if (i != 0)
                            {
                                str.Append(",");
                            }
                            str.Append("'" + vals[i].Replace("'", "''") + "'");
                        }
                        str.Append(")");
                        customDevExpress1.FilterString = str.ToString();
                    }
                    else
                    {
                        customDevExpress1.FilterString = FilterString;
                    }
                }

                // When IsNoInterface is set, the select list is prefixed with a space and
                // InitDevDT is skipped. Otherwise InitDevDT is called on the grid.
                if (IsNoInterface)
                {
                    customDevExpress1.SelectField = " " + customDevExpress1.SelectField;
                }
                if (!IsNoInterface)
                    customDevExpress1.InitDevDT();
            }
            #endregion

        }
        /// <summary>
        /// 获取结果数据
        /// </summary>
        public DataTable GetNoInterfaceData()
        {
            // FilterValue holds the raw search value given to the constructor. It replaces the
            // built filter before the grid refetches.
            String orignalFillterString = customDevExpress1.FilterValue;
            String oldfillterstring = customDevExpress1.FilterString;
            // The id comparison is case-insensitive.
            if (m_RefID.ToLower() == "ec_platgoods")
            {
                customDevExpress1.FilterString = orignalFillterString;
                var result = customDevExpress1.ReGetResultData();
                if (result.Rows.Count == 1)
                {
                    return result;
                }
                else if (result.Rows.Count > 1)
                {
                    // When several rows come back, exact matches are tried on the search field,
                    // then citemcode, then citemname. RowFilter narrows only DefaultView, so the
                    // returned table still holds every fetched row. Its view keeps the first
                    // filter that matched, or the citemname filter if none did.
                    result.DefaultView.RowFilter = this.m_fieldname + " = '" + orignalFillterString.Replace("'", "''") + "'";
                    if (result.DefaultView.Count >= 1)
                        return result;
                    result.DefaultView.RowFilter = "citemcode = '" + orignalFillterString.Replace("'", "''") + "'";
                    if (result.DefaultView.Count >= 1)
                        return result;
                    result.DefaultView.RowFilter = "citemname = '" + orignalFillterString.Replace("'", "''") + "'";
                    if (result.DefaultView.Count >= 1)
                        return result;
                }
                // In this branch DataResult is never set.
                return result;
            }
            else
            {
                if (ValueMember == DisplayMember)
                {
                    customDevExpress1.FilterString = orignalFillterString;
                }
                else
                {
                    customDevExpress1.FilterString = orignalFillterString;
                }
                var result = customDevExpress1.ReGetResultData();
                // DataResult is set for a single row, or for an exact match on ValueMember and
                // then on DisplayMember; otherwise it keeps its earlier value. The full table is
                // returned either way.
                if (result.Rows.Count == 1)
                {
                    DataResult = result;
                }
                else if (result.Rows.Count > 1)
                {
                    result.DefaultView.RowFilter = this.ValueMember + " = '" + orignalFillterString.Replace("'", "''") + "'";
                    if (result.DefaultView.Count >= 1)
                        DataResult = result;
                    else
                    {
                        result.DefaultView.RowFilter = this.DisplayMember + " = '" + orignalFillterString.Replace("'", "''") + "'";
                        if (result.DefaultView.Count >= 1)
                            DataResult = result;
                    }
                }
                return result;
            }

        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        void customDevExpress1_eventCtrlReferReturnClicked()
        {
            // Return closes the window without touching DataResult.
            this.Close();
        }
        /// <summary>
        /// 窗体选定值
        /// </summary>
        /// <param name="dtReturn">选定的数据集</param>
        public delegate void FrmReferOKClickedHandle(string refId, string returnfield, string valuemember, string displaymemeber, DataTable dtReturn);
        /// <summary>
        /// 窗体选定值
        /// </summary>
        public event FrmReferOKClickedHandle eventFrmReferOKClicked;
        /// <summary>
        /// 供外部获取选定的值
        /// </summary>
        /// <param name="dtReturn"></param>
        void customDevExpress1_eventCtrlReferOKClicked(DataTable dtReturn)
        {
            // The selection is kept even with no subscriber, but the window closes itself only
            // when a subscriber is attached.
            this.DataResult = dtReturn;
            if (eventFrmReferOKClicked != null)
            {
                eventFrmReferOKClicked(m_RefID, ReturnField, ValueMember, DisplayMember, dtReturn);
                this.Close();
            }
        }

        private SelsaRo.U8.OrderCenter.PopDevRefCtrl.CustomDevExpress customDevExpress1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid gets m_Helper at creation and again in InitReferCtrl, so the helper must be
        /// assigned before this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.customDevExpress1 = new SelsaRo.U8.OrderCenter.PopDevRefCtrl.CustomDevExpress() { Helper = m_Helper };
            this.SuspendLayout();
            // 
            // customDevExpress1
            // 
            this.customDevExpress1.IsSingleSelect = false;
            this.customDevExpress1.Location = new System.Drawing.Point(0, -1);
            this.customDevExpress1.MetaUrl = null;
            this.customDevExpress1.Name = "customDevExpress1";
            this.customDevExpress1.Size = new System.Drawing.Size(800, 400);
            this.customDevExpress1.TabIndex = 0;
            // 
            // FrmPopRef
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(682, 397);
            this.Controls.Add(this.customDevExpress1);
            this.Name = "FrmPopDevRef";
            this.Text = "参照";
            this.ResumeLayout(false);
        }
    }
}
