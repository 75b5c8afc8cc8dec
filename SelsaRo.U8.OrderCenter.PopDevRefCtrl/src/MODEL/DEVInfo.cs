/*
 * Holds the settings of a popup reference list and fetches its rows, column layout and row count
 * through RefData. A caller sets RefId and the filter properties, puts page size and index on
 * PostDataValue, and then reads DevDT, which runs GetDT. GetDT also writes the total row count
 * into pageInfo, so PageInfo reports a count only after DevDT has been read. DevMeta similarly
 * runs GetMetaDT for the column table. A tree-shaped result skips the table and is stored whole in
 * refDataInfoDic.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;

using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.PostDataContract.PostData;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl.DAL;
namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl.MODEL
{
    public class DEVInfo : IDevInfo
    {
        #region Field
        /// <summary>
        /// These addresses are only stored and returned through their properties. No code in this
        /// class reads them.
        /// </summary>
        private string reqUrl = null, searchUrl = null, confirmUrl = null, metaUrl = null, dataUrl = null, dataCountUrl = null;
        private object postResult = null;
        private string contentType = null;
        private System.Data.DataTable devDT = null;
        private System.Data.DataTable devMeta = null;
        private System.Data.DataTable selectDT = null;
        /// <summary>
        /// Created in the constructor. GetDT converts its page size and page index to int for each
        /// fetch.
        /// </summary>
        private PostDataContract.PostData.PostData postDataValue = null;
        /// <summary>
        /// Created in the constructor so that GetDT can write TotalRowCount into it without a null
        /// check.
        /// </summary>
        private DevPageInfo pageInfo = null;


        private HttpHelper.HttpHelper _helper;
        private string _selectField;
        private string _viewName;
        private string _filterString;
        private string _primaryKey;
        private string _searchKey;


        private string _selectMetaField;
        private string _viewMetaName;
        private string _filterMetaString;

        private string _sessionId;
        private string _filtervalue;
        private string _filtername;
        private bool _bheader;
        private string _condition;
        private string _refid;
        private string _authtype;

        //用于标识哪个单据调用了参照
        public string billnum { get; set; }

        #endregion
        public DEVInfo()
        {
            this.postDataValue = new PostDataContract.PostData.PostData();
            this.pageInfo = new DevPageInfo();
        }

        #region Property
        /// <summary>
        /// When no table has been assigned, each read calls GetDT again. The fetched table is not
        /// saved into devDT.
        /// </summary>
        public System.Data.DataTable DevDT
        {
            get
            {
                if (devDT != null) {
                    return this.devDT;
                }
                return this.GetDT();
            }
            set { this.devDT = value; }
        }
        /// <summary>
        /// When no table has been assigned, each read calls GetMetaDT again without saving the
        /// result.
        /// </summary>
        public System.Data.DataTable DevMeta
        {
            get
            {
                if (this.devMeta != null)
                {
                    return this.devMeta;
                }
                return this.GetMetaDT();
            }
            set { this.devMeta = value; }
        }
        public System.Data.DataTable SelectDT
        {
            get { return this.selectDT; }
            set { this.selectDT = value; }
        }
        /// <summary>
        /// 用于获取树形参照信息
        /// </summary>
        public Dictionary<string, object> refDataInfoDic
        {
            get;
            set;
        }
        public string ReqUrl
        {
            get { return this.reqUrl; }
            set { this.reqUrl = value; }
        }
        public string SearchUrl
        {
            get { return this.searchUrl; }
            set { this.searchUrl = value; }
        }
        public string ConfirmUrl
        {
            get { return this.confirmUrl; }
            set { this.confirmUrl = value; }
        }
        public string MetaUrl
        {
            get { return this.metaUrl; }
            set { this.metaUrl = value; }
        }
        public string DataUrl
        {
            get { return this.dataUrl; }
            set { this.dataUrl = value; }
        }
        public string DataCountUrl
        {
            get { return this.dataCountUrl; }
            set { this.dataCountUrl = value; }
        }
        public string ContentType
        {
            get { return this.contentType; }
            set { this.contentType = value; }
        }
        public Object PostResult
        {
            get { return this.postResult; }
            set { this.postResult = value; }
        }
        public PostDataContract.PostData.PostData PostDataValue
        {
            get { return this.postDataValue; }
            set { this.postDataValue = value; }
        }
        /// <summary>
        /// When the count is 0, GetDTCount only hands back the same stored count, so it stays 0
        /// until GetDT has run.
        /// </summary>
        public DevPageInfo PageInfo
        {
            get {
                if (this.pageInfo.TotalRowCount == 0)
                {
                    this.pageInfo.TotalRowCount = this.GetDTCount("");
                }
                return this.pageInfo; 
            }
            set { this.pageInfo = value; }
        }

        public void PostData(Dictionary<string, string> paras)
        {
        }

        public string GetFilterString(string value)
        {
            return "";
        }
        public System.Data.DataTable GetDT()
        {
            try{
                Dictionary<string, Object> refDic = new Dictionary<string, object>();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                //参照编码
                dic.Add("refCode", this.RefId);
                //主键
                dic.Add("key", this.PrimaryKey);
                //用于确定哪个单据调用参照
                dic.Add("billnum", this.billnum);
                //过滤条件，模糊查询
                dic.Add("likeValue", this.FilterValue);               

                // These are assigned on the RefData type itself, not passed per call. They
                // therefore hold for whichever RefData call comes next, from any DEVInfo instance.
                RefData.editFieldName = this.FilterName;
                RefData.bHeader = this.bHeader;
                RefData.condition = this.condition;

                //拿到返回信息集合（返回数据和分页信息）
                refDic = RefData.GetDataAndPageInfo(dic, Convert.ToInt32(this.postDataValue.PostPageSize), Convert.ToInt32(this.postDataValue.PostPageIndex));
                // A tree result carries no flat table. The caller gets an empty DataTable and must
                // read refDataInfoDic instead.
                if (refDic.ContainsKey("treeData"))
                {
                    this.refDataInfoDic = refDic;
                    return new System.Data.DataTable();
                }
                // The keys "PagInfo" and "DataTable" must be spelled exactly as RefData returns
                // them. A missing key throws, and the exception is rewrapped below.
                Page page = (Page)refDic["PagInfo"];
                this.pageInfo.TotalRowCount = page.recordCount;
                return (System.Data.DataTable)refDic["DataTable"];
            }
            catch (Exception ex)
            {
                // Only the message text survives. Callers get a plain Exception without the
                // original type or stack trace.
                throw new Exception(ex.Message);
            }
        }
        public DataTable GetMetaDT()
        {
            try
            {
                Dictionary<string, Object> refDic = new Dictionary<string, object>();
                // The lookup uses RefId alone. None of the filter or paging settings affect the
                // column table.
                refDic = RefData.GetSourceData(this.RefId);
                return (System.Data.DataTable)refDic["refColumnsTB"];
            }
            catch (Exception ex)
            {
                // Concatenating ex inserts its full ToString text, including the type and stack
                // trace, after the prefix.
                throw new Exception("获取参照源数异常," + ex);
            }
        }
        public int GetDTCount(string filter)
        {
            // Ignores filter and returns whatever count GetDT last stored.
            return this.pageInfo.TotalRowCount;
        }


        #endregion


        #region nofunction
        /// <summary>
        /// These properties only store values. Of them, GetDT reads RefId, PrimaryKey, FilterValue,
        /// FilterName, bHeader and condition, and GetMetaDT reads RefId.
        /// </summary>
        public HttpHelper.HttpHelper Helper
        {
            get { return this._helper; }
            set { this._helper = value; }
        }
        public string SelectField
        {

            get { return this._selectField; }
            set { this._selectField = value; }
        }
        public string ViewName
        {
            get { return this._viewName; }
            set { this._viewName = value; }
        }
        public string FilterString
        {
            get { return this._filterString; }
            set { this._filterString = value; }
        }
        public string PrimaryKey
        {
            get { return this._primaryKey; }
            set { this._primaryKey = value; }
        }
        public string SearchKey
        {
            get { return this._searchKey; }
            set { this._searchKey = value; }
        }
        public string SelectMetaField
        {

            get { return this._selectMetaField; }
            set { this._selectMetaField = value; }
        }
        public string ViewMetaName
        {
            get { return this._viewMetaName; }
            set { this._viewMetaName = value; }
        }
        public string FilterMetaString
        {
            get { return this._filterMetaString; }
            set { this._filterMetaString = value; }
        }
        public string SessionId
        {
            get { return this._sessionId; }
            set { this._sessionId = value; }
        }
        public string FilterValue
        {
            get { return this._filtervalue; }
            set { this._filtervalue = value; }
        }
        public string FilterName
        {
            get { return this._filtername; }
            set { this._filtername = value; }
        }
        public bool bHeader
        {
            get { return this._bheader; }
            set { this._bheader = value; }
        }
        public string condition
        {
            get { return this._condition; }
            set { this._condition = value; }
        }
        public string RefId
        {
            get { return this._refid; }
            set { this._refid = value; }
        }
        public string AuthType
        {
            get { return this._authtype; }
            set { this._authtype = value; }
        }
        #endregion
    }
}
