/*
 * Carries the inputs and outputs of an order-center operation between callers and business
 * processes. It holds shop and login data, lists of trade numbers and row keys, SQL fragments and
 * paging values, DataTables of head, body and changed rows, option flags, and success and failure
 * counters for each step. The class is exposed to COM with a fixed GUID, a ProgId and an AutoDual
 * class interface, so COM clients can create it by name and call its properties directly. Nearly
 * every property is plain storage with no checks. The exceptions are LoginInfo, which also
 * captures the session token; TaskID, which falls back to and updates the login context; and the
 * write-only array setters, which convert arrays to lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Linq;


namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// BusinessProcess模块ObjParam组件接口
    /// <para>功能：传递数据实体，以方便调用</para>
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("BFD110EB-3AE4-48C4-B3D5-17A6E0A13E40")]
    [ProgId("SelsaRo_U8_OrderCenter_BusinessProcess.ObjParam")]
    [ComVisible(true)]
    public class ObjParam
    {
        #region 基本信息

        string shopName;

        /// <summary>
        /// Null until the LoginInfo setter is used. TaskID reads through it when no local task ID
        /// is set.
        /// </summary>
        LoginInfo loginInfo = null;
        /// <summary>
        /// Only the LoginInfo setter writes this, so it holds the token read at the last LoginInfo
        /// assignment, or null after assigning null.
        /// </summary>
        private string user_Token;
        string status = "";
        /// <summary>
        /// Held as a plain object and handed back unchanged; nothing here inspects it.
        /// </summary>
        object m_U8Login;


        string buyer_nike;
        long shopID;
        DateTime startTime;
        DateTime endTime;

        List<string> tidList;       // 交易号列表
        List<string> autoIDList;    // 行唯一键列表
        List<string> uploadAutoIDList;    // 上载可用订单行唯一键列表

        string tempTableName = "";     //存储临时表表名

        string taskID = "";           //任务号,多用户多任务时,使用这个任务号来标识临时表的表名

        /// <summary>
        /// Auto-property with no initializer, so it is null until set. It is separate from
        /// User_Token, which comes from LoginInfo.
        /// </summary>
        public string SessionKey { get; set; }
        /// <summary>
        /// Starts as "0" rather than empty, so a reader sees "0" when no order number has been set.
        /// </summary>
        string _mainID = "0";   //下载的订单号
        bool _isLoadNoPay = false;
        bool _isLoadDeliver = false;
        bool _isLoadSucess = false;
        string _iDsTable = "";

        /// <summary>
        /// Like the three load flags above, these option flags default to false until a caller sets
        /// them.
        /// </summary>
        bool _bOnlyBatchPrint = false;  //只批量打印
        string xmlStr = string.Empty;
        bool _bMergeSeqKC = false;    //库存合并同一订单多货位时是否合并为一笔

        #endregion

        #region 风格回写需要参数

        /// <summary>
        /// These counters start at 0. Nothing in this class changes them, so each keeps the value
        /// its caller last assigned.
        /// </summary>
        public int DownloadCount { get; set; }
        public int AccountstatementCount { get; set; }
        public int AccountstatementLoseCount { get; set; }
        public int AccountmentRepeatCount { get; set; }
        private string _filename = string.Empty;
        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        public int ConfirmCount { get; set; }
        public int BizAuditCount { get; set; }
        public int BizAuditFCount { get; set; }
        public int FinAuditCount { get; set; }
        public int FinAuditFCount { get; set; }
        public int EffectiveCount { get; set; }
        public int EffectiveFCount { get; set; }
        public int SingleShipCount { get; set; }
        public int SingleShipFCount { get; set; }
        public int UnShipCount { get; set; }
        public int UnShipFCount { get; set; }
        public int ShipConfirmCount { get; set; }
        public int ShipConfirmFCount { get; set; }
        public int CancelShipConfirmCount { get; set; }
        public int CancelShipConfirmFCount { get; set; }
        public int UploadCount { get; set; }
        public int UploadFCount { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null, so its length can be tested without a null
        /// check.
        /// </summary>
        private string _errMsg = "";
        public string errMsg
        {
            get { return _errMsg; }
            set { _errMsg = value; }
        }

        #endregion

        #region 一些访问属性设置

        public string ShopName
        {
            get { return shopName; }
            set { shopName = value; }
        }

        /// <summary>
        /// Assigning a LoginInfo also copies its Context.token into User_Token. A non-null value
        /// must therefore have a Context, while null clears the token.
        /// </summary>
        public LoginInfo LoginInfo
        {
            get { return loginInfo; }
            // 登录凭证随登录信息一起传入
            set { loginInfo = value; user_Token = value == null ? null : value.Context.token; }
        }

        /// <summary>
        /// Read-only: the only way to change it is to assign LoginInfo.
        /// </summary>
        public string User_Token
        {
            get { return user_Token; }
        }

        /// <summary>
        /// Takes any object, so a caller can pass its own login object through unchanged.
        /// </summary>
        public object U8Login
        {
            get { return m_U8Login; }
            set { m_U8Login = value; }
        }

        public string Buyer_nike
        {
            get { return buyer_nike; }
            set { buyer_nike = value; }
        }

        public long ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }

        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        /// <summary>
        /// May be null until assigned, either directly or through TidArray.
        /// </summary>
        public List<string> TidList
        {
            get { return tidList; }
            set { tidList = value; }
        }
        /// <summary>
        /// Write-only setter for callers that pass arrays. The array must not be null, since its
        /// Length is read first. An empty array gives a new empty list, and any other array becomes
        /// a list of its items.
        /// </summary>
        public string[] TidArray
        {
            set
            {
                // 转换列表
                if (value.Length > 0)
                    tidList = value.ToList();
                else
                    tidList = new List<string>();
            }
        }

        /// <summary>
        /// Read and written directly; AutoIDArray also writes here through this setter.
        /// </summary>
        public List<string> AutoIDList
        {
            get { return autoIDList; }
            set { autoIDList = value; }
        }

        public List<string> UploadAutoIDList
        {
            get { return uploadAutoIDList; }
            set { uploadAutoIDList = value; }
        }

        /// <summary>
        /// Same conversion as TidArray, but routed through the AutoIDList setter, so it ends in the
        /// same field.
        /// </summary>
        public string[] AutoIDArray
        {
            set
            {
                if (value.Length > 0)
                    AutoIDList= value.ToList();
                else
                    AutoIDList = new List<string>();
            }
        }

        /// <summary>
        /// Defaults to "" like the task ID, so an unset name is empty rather than null.
        /// </summary>
        public string TempTableName
        {
            get { return tempTableName; }
            set { tempTableName = value; }
        }

        public string TaskID
        {
            get
            {
                // Only an empty string triggers the fallback. An unset task ID reads the login
                // context's TaskID, which needs LoginInfo and its Context to be set. A null stored
                // value is returned as null.
                if (taskID == "")
                {
                    return LoginInfo.Context.TaskID;
                }
                else
                {
                    return taskID;
                }
            }
            // The value is also pushed into the login context when one exists, so both places hold
            // the same task ID. Without a LoginInfo or Context, only the local copy changes.
            set
            {
                taskID = value;
                if (this.LoginInfo != null && this.LoginInfo.Context != null)
                    this.LoginInfo.Context.TaskID = value;
            }
        }

        public string MainID
        {
            get { return _mainID; }
            set { _mainID = value; }
        }

        public bool IsLoadNoPay
        {
            get { return _isLoadNoPay; }
            set { _isLoadNoPay = value; }
        }

        public bool IsLoadDeliver
        {
            get { return _isLoadDeliver; }
            set { _isLoadDeliver = value; }
        }

        public bool IsLoadSucess
        {
            get { return _isLoadSucess; }
            set { _isLoadSucess = value; }
        }

        public string IDsTable
        {
            get { return _iDsTable; }
            set { _iDsTable = value; }
        }

        public bool bOnlyBatchPrint
        {
            get { return _bOnlyBatchPrint; }
            set { _bOnlyBatchPrint = value; }
        }

        public string XmlStr
        {
            get { return xmlStr; }
            set { xmlStr = value; }
        }

        public bool bMergeSeqKC
        {
            get { return _bMergeSeqKC; }
            set { _bMergeSeqKC = value; }
        }

        #endregion

        #region 其他属性

        /// <summary>
        /// Single-trade and single-row values, unlike the list properties above. Their backing
        /// fields are declared below and start as null, or DateTime.MinValue for refund_time.
        /// </summary>
        public string tid
        {
            get { return _tid; }
            set { _tid = value; }
        }

        public string autoID
        {
            get { return _autoID; }
            set { _autoID = value; }
        }

        public string card_refund_money
        {
            get { return _card_refund_money; }
            set { _card_refund_money = value; }
        }

        public string card_refund_dismoney
        {
            get { return _card_refund_dismoney; }
            set { _card_refund_dismoney = value; }
        }

        public DateTime refund_time
        {
            get { return _refund_time; }
            set { _refund_time = value; }
        }

        string _tid;
        string _autoID;
        string _card_refund_money;
        string _card_refund_dismoney;
        DateTime _refund_time;

        //for 档案服务
        private string _updatestr;

        /// <summary>
        /// Update的where语句
        /// </summary>
        public string UpdateStr
        {
            // UpdateStr, WhereStr, InsertStr and ValuesStr hold SQL text fragments, stored exactly
            // as given.
            get { return _updatestr; }
            set { _updatestr = value; }
        }
        private string _whereStr;

        /// <summary>
        /// 更新SQL,Insert的where语句
        /// </summary>
        public string WhereStr
        {
            get { return _whereStr; }
            set { _whereStr = value; }
        }
        private string _insertStr;

        /// <summary>
        /// Insert的sql语句
        /// </summary>
        public string InsertStr
        {
            get { return _insertStr; }
            set { _insertStr = value; }
        }
        private string _valuesStr;

        /// <summary>
        /// Insert的value
        /// </summary>
        public string ValuesStr
        {
            get { return _valuesStr; }
            set { _valuesStr = value; }
        }
        /// <summary>
        /// Only the table reference is kept, so rows a caller changes after assignment are what a
        /// reader of Head or Body sees.
        /// </summary>
        private DataTable _Head;

        /// <summary>
        /// 主表
        /// </summary>
        public DataTable Head
        {
            get { return _Head; }
            set { _Head = value; }
        }
        private DataTable _Body;

        /// <summary>
        /// 子表
        /// </summary>
        public DataTable Body
        {
            get { return _Body; }
            set { _Body = value; }
        }
        /// <summary>
        /// Kept as a string, not a bool, so its meaning depends on the text the caller puts in.
        /// </summary>
        private string _isupdate;

        /// <summary>
        /// b是否更新
        /// </summary>
        public string IsUpdate
        {
            get { return _isupdate; }
            set { _isupdate = value; }
        }
        private string _tablename;

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get { return _tablename; }
            set { _tablename = value; }
        }
        private string _Field;

        /// <summary>
        /// select查询的字段
        /// </summary>
        public string Field
        {
            get { return _Field; }
            set { _Field = value; }
        }
        /// <summary>
        /// Held apart from LoginInfo's connection strings; nothing here copies one into the other.
        /// </summary>
        private string _connectionStr;

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string ConnectionStr
        {
            get { return _connectionStr; }
            set { _connectionStr = value; }
        }
        /// <summary>
        /// Page size and page number are both strings; nothing here parses or checks them.
        /// </summary>
        private string _PageCount;

        /// <summary>
        /// 每页的记录数
        /// </summary>
        public string PageCount
        {
            get { return _PageCount; }
            set { _PageCount = value; }
        }
        private string _PageNo;

        /// <summary>
        /// 页数
        /// </summary>
        public string PageNo
        {
            get { return _PageNo; }
            set { _PageNo = value; }
        }
        private string _AutoidStr;

        /// <summary>
        /// 查询的autoid
        /// </summary>
        public string AutoidStr
        {
            get { return _AutoidStr; }
            set { _AutoidStr = value; }
        }
        private string _PrimaryKey;

        /// <summary>
        /// 需要查询的字段，这个字段必须是数据库中已经存在的，类似Field属性
        /// </summary>
        public string PrimaryKey
        {
            get { return _PrimaryKey; }
            set { _PrimaryKey = value; }
        }
        private string _SqlStr;

        /// <summary>
        /// 直接传递，需要查询的Sql语句,重载用
        /// </summary>
        public string SqlStr
        {
            get { return _SqlStr; }
            set { _SqlStr = value; }
        }
        /// <summary>
        /// Starts as an empty dictionary, so callers can add entries without creating it first.
        /// </summary>
        private Dictionary<string, string> _AutoidUtfsDic = new Dictionary<string, string>();

        /// <summary>
        /// 主键对应的Utfs
        /// </summary>
        public Dictionary<string, string> AutoidUtfsDic
        {
            get { return _AutoidUtfsDic; }
            set { _AutoidUtfsDic = value; }
        }
        private string _utfs;

        /// <summary>
        /// 同一标识下需要插入值的时间戳
        /// </summary>
        public string utfs
        {
            get { return _utfs; }
            set { _utfs = value; }
        }
        private string _ItemIDStr;

        /// <summary>
        /// 作为ItemID的String值
        /// </summary>
        public string ItemIDStr
        {
            get { return _ItemIDStr; }
            set { _ItemIDStr = value; }
        }
        /// <summary>
        /// Null until assigned, unlike AutoidUtfsDic, so a caller must create the dictionary before
        /// adding entries.
        /// </summary>
        private Dictionary<string, string> _splitNumDic;

        /// <summary>
        /// 存储换算率和开单数量的字典
        /// </summary>
        public Dictionary<string, string> splitNumDic
        {
            get { return _splitNumDic; }
            set { _splitNumDic = value; }
        }
        /// <summary>
        /// Each of the three change tables is null until assigned; nothing here fills them from
        /// Head or Body.
        /// </summary>
        private DataTable _Added;

        /// <summary>
        /// 获得增加的行
        /// </summary>
        public DataTable Added
        {
            get { return _Added; }
            set { _Added = value; }
        }
        private DataTable _Modified;

        /// <summary>
        /// 获得修改的行
        /// </summary>
        public DataTable Modified
        {
            get { return _Modified; }
            set { _Modified = value; }
        }
        private DataTable _Deleted;

        /// <summary>
        /// 获得删除的行
        /// </summary>
        public DataTable Deleted
        {
            get { return _Deleted; }
            set { _Deleted = value; }
        }
        /// <summary>
        /// Defaults to an empty string, so an unset action compares equal to "" rather than being
        /// null.
        /// </summary>
        private string _cAction = "";

        /// <summary>
        /// 具体业务的操作类型
        /// </summary>
        public string cAction
        {
            get { return _cAction; }
            set { _cAction = value; }
        }
        /// <summary>
        /// Null until assigned, unlike shipIDs, which starts as an empty list.
        /// </summary>
        List<string> _strids;

        public List<string> strids
        {
            get { return _strids; }
            set { _strids = value; }
        }
        #endregion

        #region ZT
        /// <summary>
        /// Like the other string fields in this section except _cReason, this starts as "" rather
        /// than null.
        /// </summary>
        string _vt_id = "";
        /// <summary>
        /// 交易类型
        /// </summary>
        public string vt_id
        {
            get { return _vt_id; }
            set { _vt_id = value; }
        }

        string _cardNum = "";
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardNum
        {
            get { return _cardNum; }
            set { _cardNum = value; }
        }

        string _printer = "";
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string printer
        {
            get { return _printer; }
            set { _printer = value; }
        }
        string _filePath = "";
        /// <summary>
        /// 导出路径
        /// </summary>
        public string filePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        string _iExCodeSrc = "";
        public string iExCodeSrc
        {
            get { return _iExCodeSrc; }
            set { _iExCodeSrc = value; }
        }

        string _StartNo = "";
        /// <summary>
        /// 起始编码
        /// </summary>
        public string StartNo
        {
            get { return _StartNo; }
            set { _StartNo = value; }
        }


        /// <summary>
        /// Starts empty, so a caller can add ship IDs straight away; assigning null replaces the
        /// list.
        /// </summary>
        private List<string> _shipIDs = new List<string>();

        public List<string> shipIDs
        {
            get { return _shipIDs; }
            set { _shipIDs = value; }
        }

        
        /// <summary>
        /// 物流公司编码
        /// </summary>
        public string _cCompanyCode="";
        /// <summary>
        /// 物流编码
        /// </summary>
        public string _cExpressCoID="";

        /// <summary>
        /// 物流公司编码
        /// </summary>
        public string cCompanyCode
        {
            // The getter and setter use the public field _cCompanyCode, which callers can also
            // write directly, so both routes reach the same value.
            get { return _cCompanyCode; }
            set { _cCompanyCode = value; }
        }
        /// <summary>
        /// 物流编码
        /// </summary>
        public string cExpressCoID
        {
            get { return _cExpressCoID; }
            set { _cExpressCoID = value; }
        }
        /// <summary>
        /// Public field behind shipAutoDic. It has no initializer, so both the field and the
        /// property are null until one of them is assigned.
        /// </summary>
        public Dictionary<string , string> _shipAutoDic;
        /// <summary>
        /// 物流ID字典
        /// </summary>
        public Dictionary<string, string> shipAutoDic
        {
            get { return _shipAutoDic; }
            set { _shipAutoDic = value; }
        }
        /// <summary>
        /// Public backing field, reachable both directly and through cNewExCoID.
        /// </summary>
        public string _cNewExCoID = "";
        /// <summary>
        /// 额外参数：重新生成订单时候的物流编码
        /// </summary>
        public string cNewExCoID
        {
            get { return _cNewExCoID; }
            set { _cNewExCoID = value; }
        }
        /// <summary>
        /// Public backing field for cExCoID; direct writes and property writes land in the same
        /// place.
        /// </summary>
        public string _cExCoID = "";
        /// <summary>
        /// 物流编码，方便物流接口读取和传递的
        /// </summary>
        public string cExCoID
        {
            get { return _cExCoID; }
            set { _cExCoID = value; }
        }
        /// <summary>
        /// IsHandMerge, IsHandMatch, IsMerge and IsMergePosting all start false.
        /// </summary>
        private bool _IsHandMerge = false;
        /// <summary>
        /// 手动合单
        /// </summary>
        public bool IsHandMerge
        {
            get { return _IsHandMerge; }
            set { _IsHandMerge = value; }
        }
        private bool _isHandMatch = false;
        /// <summary>
        /// 手动配货
        /// </summary>
        public bool IsHandMatch
        {
            get { return _isHandMatch; }
            set { _isHandMatch = value; }
        }

        private bool _IsMerge = false;
        /// <summary>
        /// 合并拆分订单
        /// </summary>
        public bool IsMerge
        {
            get { return _IsMerge; }
            set { _IsMerge = value; }
        }
        private string _cReason;
        /// <summary>
        /// 重开原因,目前合并拆分中使用
        /// </summary>
        public string cReason
        {
            get { return _cReason; }
            set { _cReason = value; }
        }
        private DataTable _Current;
        /// <summary>
        /// 表里当前的订单主表
        /// </summary>
        public DataTable Current
        {
            get { return _Current; }
            set { _Current = value; }
        }

        private bool _isMergePosting = false;
        /// <summary>
        /// 订单合并过账
        /// </summary>
        public bool IsMergePosting
        {
            get { return _isMergePosting; }
            set { _isMergePosting = value; }
        }
        /// <summary>
        /// Starts at 0 like the counters in the write-back section; only callers change it, as they
        /// do SingleSaleOutFCount below.
        /// </summary>
        private int _transToSaFCount = 0;
        /// <summary>
        /// 其他业务转销售失败数
        /// </summary>
        public int TransToSaFCount
        {
            get { return _transToSaFCount; }
            set { _transToSaFCount = value; }
        }

        private int _singleSaleOutFCount = 0;
        /// <summary>
        /// 销售发货失败数
        /// </summary>
        public int SingleSaleOutFCount
        {
            get { return _singleSaleOutFCount; }
            set { _singleSaleOutFCount = value; }
        }

        private bool _bOneDocOneCode = false;
        /// <summary>
        /// 一个单据生成一个出口申报号的标志
        /// </summary>
        public bool bOneDocOneCode
        {
            get { return _bOneDocOneCode; }
            set { _bOneDocOneCode = value; }
        }

        /// <summary>
        /// Auto-property with no default, so it is null until set. The two values named in its
        /// comment are not checked here.
        /// </summary>
        public string IDType { get; set; }//修改类型：ByRow：以行为处理单元；Others：以单据为处理单元

        #endregion

        #region xml
        private string _cebplatform = string.Empty;

        /// <summary>
        /// 通关平台
        /// </summary>
        public string cebplatform
        {
            get { return _cebplatform; }
            set { _cebplatform = value; }
        }
        #endregion

        /// <summary>
        /// Like _bClearExpressStatus below, this defaults to false until a caller sets it.
        /// </summary>
        bool _bClearShipStatus;

        /// <summary>
        /// 反审核时是否清发货状态
        /// </summary>
        public bool bClearShipStatus
        {
            get { return _bClearShipStatus; }
            set { _bClearShipStatus = value; }
        }

        bool _bClearExpressStatus;

        /// <summary>
        /// 反审核时是否清物流状态
        /// </summary>
        public bool bClearExpressStatus
        {
            get { return _bClearExpressStatus; }
            set { _bClearExpressStatus = value; }
        }
    }
}
