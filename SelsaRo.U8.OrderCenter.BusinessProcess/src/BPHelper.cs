/*
 * Holds one order line as a plain class whose properties map through LINQ to SQL attributes onto
 * columns of the EB_Order table, along with a query helper and a static file logger. Order keeps
 * each column in a private backing field with a default set at construction, and each property
 * only reads or writes that field, with no checks or conversion. Order.DsSelect sets the
 * connection string on SqlDB and then runs the SQL it is given through SqlDB. LogHelper.Logger
 * creates the log folder and file on first use and grants folder permissions by running cacls
 * through cmd.exe via RunCmd. After that it appends the message.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// The Table attribute binds the class to EB_Order. The Column attributes on the properties,
    /// not the field names, give LINQ to SQL the column names and types, and with no Storage set it
    /// reads and writes through the property accessors.
    /// </summary>
    [System.Data.Linq.Mapping.Table(Name = "EB_Order")]
    public class Order
    {
        /// <summary>
        /// Backs AutoID, which stays 0 on a new instance. The column is marked database-generated,
        /// so inserts through LINQ to SQL leave the value to the database.
        /// </summary>
        private Int64 _autoID = 0;
        /// <summary>
        /// Backs ParentID, a non-nullable bigint column; a new instance carries 0 until it is set.
        /// </summary>
        private Int64 _parentID = 0;
        /// <summary>
        /// _tid and _oid start as empty strings rather than null, which matches their CanBeNull =
        /// false mapping; the descriptive string fields after them start empty as well.
        /// </summary>
        private string _tid = string.Empty;
        private string _oid = string.Empty;
        private string _title = string.Empty;
        private string _num_iid = string.Empty;
        private string _outer_iid = string.Empty;
        private string _sku_id = string.Empty;
        private string _outer_sku_id = string.Empty;
        private string _sku_properties_name = string.Empty;
        /// <summary>
        /// Money and quantity fields are non-nullable decimals starting at 0.00M. Num is a decimal
        /// too, so a fractional quantity can be stored.
        /// </summary>
        private decimal _price = 0.00M;
        private decimal _num = 0.00M;
        private decimal _discount_fee = 0.00M;
        private decimal _adjust_fee = 0.00M;
        private decimal _total_fee = 0.00M;
        private decimal _payment = 0.00M;
        /// <summary>
        /// Nullable, so an unset modification time stays null instead of DateTime.MinValue;
        /// _timeout_action_time below works the same way.
        /// </summary>
        private DateTime? _modified = null;
        private string _status = string.Empty;
        private string _item_meal_id = string.Empty;
        private string _refund_id = string.Empty;
        /// <summary>
        /// The flag fields default to false and map to bit columns.
        /// </summary>
        private bool _is_oversold = false;
        private bool _is_service_order = false;
        private string _item_meal_name = string.Empty;
        private string _seller_nick = string.Empty;
        private string _buyer_nick = string.Empty;
        private string _refund_status = string.Empty;
        private string _snapshot = string.Empty;
        private DateTime? _timeout_action_time = null;
        private bool _buyer_rate = false;
        private bool _seller_rate = false;
        private string _seller_type = string.Empty;
        private string _cid = string.Empty;
        /// <summary>
        /// Backs CItemID, a non-nullable Int64 that starts at 0.
        /// </summary>
        private Int64 _cItemID=0;
        private decimal _post_fee = 0.00M;
        /// <summary>
        /// Initialised with a literal empty string, which equals string.Empty, so it behaves like
        /// the other empty-string defaults.
        /// </summary>
        private string _belongProductsPromoID = "";
        private string _cWhCode = string.Empty;
        private bool _isDiscount = false;
        private bool _isPostFee = false;
        private bool _isGift = false;
        private bool _isService = false;
        private bool _isEBPlatDiscount = false;
        /// <summary>
        /// The cDefine22 to cDefine37 fields start as null, unlike the earlier string fields, so an
        /// unassigned value reaches the column as NULL. Each field's C# type follows its column's
        /// DbType: nvarchar to string, float to float?, int to int?, and datetime to DateTime?.
        /// </summary>
        private string _cDefine22 = null;
        private string _cDefine23 = null;
        private string _cDefine24 = null;
        private string _cDefine25 = null;
        private float? _cDefine26 = null;
        private float? _cDefine27 = null;
        private string _cDefine28=null;
        private string _cDefine29 = null;
        private string _cDefine30 = null;
        private string _cDefine31 = null;
        private string _cDefine32 = null;
        private string _cDefine33 = null;
        private int? _cDefine34 = null;
        private int? _cDefine35 = null;
        private DateTime? _cDefine36 = null;
        private DateTime? _cDefine37 = null;
        /// <summary>
        /// The cFree1 to cFree10 fields are all nvarchar strings starting as null.
        /// </summary>
        private string _cFree1 = null;
        private string _cFree2 = null;
        private string _cFree3 = null;
        private string _cFree4 = null;
        private string _cFree5 = null;
        private string _cFree6 = null;
        private string _cFree7 = null;
        private string _cFree8 = null;
        private string _cFree9 = null;
        private string _cFree10 = null;
        /// <summary>
        /// These three are nullable yet start at 0.00M, so they read as zero, not null, until
        /// assigned.
        /// </summary>
        private decimal? _original_price = 0.00M;
        private decimal? _buyer_payment = 0.00M;
        private decimal? _bill_fee = 0.00M;
        private string _tc_order_id = null;
        /// <summary>
        /// Each new Order gets its own freshly generated GUID string in the standard hyphenated
        /// 36-character form, so instances differ before any value is assigned. Assigning guid
        /// replaces it.
        /// </summary>
        private string _guid = System.Guid.NewGuid().ToString();
        /// <summary>
        /// The two fStorage amounts are non-nullable decimals starting at zero.
        /// </summary>
        private decimal _fStorageOffsetMoney = 0.00M;
        private decimal _fStorageDiscountMoney = 0.00M;
        /// <summary>
        /// Like the fields at 79, these are nullable but start at 0.00M rather than null.
        /// </summary>
        private decimal? _part_mjz_discount =0.00M;
        private decimal? _divide_order_fee =0.00M;
        /// <summary>
        /// Logistics company, waybill number and store code start as null.
        /// </summary>
        private string _logistics_company = null;
        private string _invoice_no = null;
        private string _store_code = null;
        /// <summary>
        /// Starts empty rather than null, unlike the three fields just above.
        /// </summary>
        private string _order_memo = string.Empty;

        /// <summary>
        /// 自增主键
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "autoID", IsPrimaryKey=true, IsDbGenerated=true, DbType = "bigint", CanBeNull = false)]
        public Int64 AutoID
        {
            // IsPrimaryKey together with IsDbGenerated means LINQ to SQL identifies rows by this
            // value and does not send it in an INSERT.
            get { return _autoID; }
            set { _autoID = value; }
        }

        [System.Data.Linq.Mapping.Column(Name = "parentID", IsPrimaryKey=false, IsDbGenerated=false, DbType = "bigint", CanBeNull = false)]
        public Int64 ParentID
        {
            get { return _parentID; }
            set { _parentID = value; }
        }

        /// <summary>
        /// 交易号
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "tid", DbType = "nvarchar", CanBeNull = false)]
        public string Tid
        {
            // Tid and Oid are both mapped CanBeNull = false, but the setters store whatever they
            // receive, null included.
            get { return _tid; }
            set { _tid = value; }
        }

        /// <summary>
        /// 子交易号
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "oid", DbType = "nvarchar", CanBeNull = false)]
        public string Oid
        {
            get { return _oid; }
            set { _oid = value; }
        }

        /// <summary>
        /// 商品标题    宝贝标题
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "title", DbType = "nvarchar", CanBeNull = true)]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 商品ID    宝贝ID
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "num_iid", DbType = "nvarchar", CanBeNull = true)]
        public string Num_iid
        {
            get { return _num_iid; }
            set { _num_iid = value; }
        }

        /// <summary>
        /// 商家外部编码
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "outer_iid", DbType = "nvarchar", CanBeNull = true)]
        public string Outer_iid
        {
            get { return _outer_iid; }
            set { _outer_iid = value; }
        }

        /// <summary>
        /// SKU的ID
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "sku_id", DbType = "nvarchar", CanBeNull = true)]
        public string Sku_id
        {
            get { return _sku_id; }
            set { _sku_id = value; }
        }

        /// <summary>
        /// 外部网店自研商品SKU编号    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "outer_sku_id", DbType = "nvarchar", CanBeNull = true)]
        public string Outer_sku_id
        {
            get { return _outer_sku_id; }
            set { _outer_sku_id = value; }
        }

        /// <summary>
        /// SKU的值
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "sku_properties_name", DbType = "nvarchar", CanBeNull = true)]
        public string Sku_properties_name
        {
            get { return _sku_properties_name; }
            set { _sku_properties_name = value; }
        }

        /// <summary>
        /// 商品价格
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "price", DbType = "decimal", CanBeNull = true)]
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }

        /// <summary>
        ///  商品数量
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "num", DbType = "decimal", CanBeNull = true)]
        public decimal Num
        {
            get { return _num; }
            set { _num = value; }
        }

        /// <summary>
        /// 子订单的商品促销优惠金额
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "discount_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Discount_fee
        {
            get { return _discount_fee; }
            set { _discount_fee = value; }
        }

        /// <summary>
        /// 交易调整金额    正数表示加价，负数表示减价
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "adjust_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Adjust_fee
        {
            get { return _adjust_fee; }
            set { _adjust_fee = value; }
        }

        /// <summary>
        /// 商品总金额
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "total_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Total_fee
        {
            // Every amount is stored exactly as assigned. This class derives nothing from Price,
            // Num, Discount_fee or Adjust_fee, so any relation between those and Total_fee or
            // Payment is kept by whoever fills the object.
            get { return _total_fee; }
            set { _total_fee = value; }
        }

        /// <summary>
        /// 子订单实付款
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "payment", DbType = "decimal", CanBeNull = true)]
        public decimal Payment
        {
            get { return _payment; }
            set { _payment = value; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "modified", DbType = "datetime", CanBeNull = true)]
        public DateTime? Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        /// <summary>
        /// 子订单状态
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "status", DbType = "nvarchar", CanBeNull = true)]
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// 子订单中的套餐ID
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "item_meal_id", DbType = "nvarchar", CanBeNull = true)]
        public string Item_meal_id
        {
            get { return _item_meal_id; }
            set { _item_meal_id = value; }
        }

        /// <summary>
        /// 子订单关联的退款单id
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "refund_id", DbType = "nvarchar", CanBeNull = true)]
        public string Refund_id
        {
            get { return _refund_id; }
            set { _refund_id = value; }
        }

        /// <summary>
        /// 子订单是否超卖    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "is_oversold", DbType = "bit", CanBeNull = true)]
        public bool Is_oversold
        {
            // Boolean columns map to bit, and an unset flag reads false.
            get { return _is_oversold; }
            set { _is_oversold = value; }
        }

        /// <summary>
        /// 是否是服务子订单    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "is_service_order", DbType = "bit", CanBeNull = true)]
        public bool Is_service_order
        {
            get { return _is_service_order; }
            set { _is_service_order = value; }
        }

        /// <summary>
        /// 商品套餐名称
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "item_meal_name", DbType = "nvarchar", CanBeNull = true)]
        public string Item_meal_name
        {
            get { return _item_meal_name; }
            set { _item_meal_name = value; }
        }

        /// <summary>
        /// 卖家昵称    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "seller_nick", DbType = "nvarchar", CanBeNull = true)]
        public string Seller_nick
        {
            get { return _seller_nick; }
            set { _seller_nick = value; }
        }

        /// <summary>
        /// 买家昵称    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "buyer_nick", DbType = "nvarchar", CanBeNull = true)]
        public string Buyer_nick
        {
            get { return _buyer_nick; }
            set { _buyer_nick = value; }
        }

        /// <summary>
        /// 退款状态
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "refund_status", DbType = "nvarchar", CanBeNull = true)]
        public string Refund_status
        {
            get { return _refund_status; }
            set { _refund_status = value; }
        }

        /// <summary>
        /// 交易快照
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "snapshot", DbType = "nvarchar", CanBeNull = true)]
        public string Snapshot
        {
            get { return _snapshot; }
            set { _snapshot = value; }
        }

        /// <summary>
        /// 超时处理操作时间
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "timeout_action_time", DbType = "datetime", CanBeNull = true)]
        public DateTime? Timeout_action_time
        {
            get { return _timeout_action_time; }
            set { _timeout_action_time = value; }
        }

        /// <summary>
        /// 买家是否已评价    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "buyer_rate", DbType = "bit", CanBeNull = true)]
        public bool Buyer_rate
        {
            get { return _buyer_rate; }
            set { _buyer_rate = value; }
        }

        /// <summary>
        /// 卖家是否已评价    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "seller_rate", DbType = "bit", CanBeNull = true)]
        public bool Seller_rate
        {
            get { return _seller_rate; }
            set { _seller_rate = value; }
        }

        /// <summary>
        /// 卖家类型    
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "seller_type", DbType = "nvarchar", CanBeNull = true)]
        public string Seller_type
        {
            get { return _seller_type; }
            set { _seller_type = value; }
        }

        /// <summary>
        /// 商品类目
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cid",  DbType = "nvarchar", CanBeNull = true)]
        public string Cid 
        {
            get { return _cid; }
            set { _cid = value; }
        }

        /// <summary>
        /// 子订单中商品目录
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cItemID", DbType = "bigint", CanBeNull = true)]
        public Int64 CItemID
        {
            get { return _cItemID; }
            set { _cItemID = value; }
        }

        /// <summary>
        /// 子订单实付邮费
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "post_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Post_fee
        {
            // Each line keeps its own postage amount; nothing here sums it across lines.
            get { return _post_fee; }
            set { _post_fee = value; }
        }

        /// <summary>
        /// 商品促销回传编码
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "belongProductsPromoID",  DbType = "nvarchar", CanBeNull = true)]
        public string belongProductsPromoID
        {
            // This property name starts lower-case and matches its column name exactly.
            get { return _belongProductsPromoID; }
            set { _belongProductsPromoID = value; }
        }

        /// <summary>
        /// 订单商品实际子仓库
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cWhCode",  DbType = "nvarchar", CanBeNull = true)]
        public string CWhCode
        {
            get { return _cWhCode; }
            set { _cWhCode = value; }
        }

        /// <summary>
        /// 订单商品是否促销
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "isDiscount", DbType = "bit", CanBeNull = true)]
        public bool IsDiscount
        {
            get { return _isDiscount; }
            set { _isDiscount = value; }
        }

        /// <summary>
        /// 订单商品是否邮费
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "isPostFee", DbType = "bit", CanBeNull = true)]
        public bool IsPostFee
        {
            get { return _isPostFee; }
            set { _isPostFee = value; }
        }

        /// <summary>
        /// 订单商品是否赠品
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "isGift", DbType = "bit", CanBeNull = true)]
        public bool IsGift
        {
            get { return _isGift; }
            set { _isGift = value; }
        }

        /// <summary>
        /// 订单商品是否服务性商品
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "isService", DbType = "bit", CanBeNull = true)]
        public bool isService
        {
            get { return _isService; }
            set { _isService = value; }
        }
        /// <summary>
        /// 是否电商平台优惠
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "isEBPlatDiscount", DbType = "bit", CanBeNull = true)]
        public bool IsEBPlatDiscount
        {
            get { return _isEBPlatDiscount; }
            set { _isEBPlatDiscount = value; }
        }

        /// <summary>
        /// 自定义项22
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine22", DbType = "nvarchar", CanBeNull = true)]
        public string cDefine22
        {
            // cDefine22 alone among the cDefine properties starts lower-case. LINQ to SQL matches
            // the Name in the Column attribute, so property casing does not change the column
            // used.
            get { return _cDefine22; }
            set { _cDefine22 = value; }
        }

        /// <summary>
        /// 自定义项23
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine23",DbType="nvarchar",CanBeNull=true)]
        public string CDefine23
        {
            get { return _cDefine23; }
            set { _cDefine23 = value; }
        }

        /// <summary>
        /// 自定义项24
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine24",DbType="nvarchar",CanBeNull=true)]
        public string CDefine24
        {
            get { return _cDefine24; }
            set { _cDefine24 = value; }
        }

        /// <summary>
        /// 自定义项25
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine25", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine25
        {
            get { return _cDefine25; }
            set { _cDefine25 = value; }
        }

        /// <summary>
        /// 自定义项26
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine26",DbType="float",CanBeNull=true)]
        public float? CDefine26
        {
            get { return _cDefine26; }
            set { _cDefine26 = value; }
        }

        /// <summary>
        /// 自定义项27
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine27", DbType = "float", CanBeNull = true)]
        public float? CDefine27
        {
            get { return _cDefine27; }
            set { _cDefine27 = value; }
        }

        /// <summary>
        /// 自定义项28
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine28", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine28
        {
            get { return _cDefine28; }
            set { _cDefine28 = value; }
        }

        /// <summary>
        /// 自定义项29
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine29", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine29
        {
            get { return _cDefine29; }
            set { _cDefine29 = value; }
        }

        /// <summary>
        /// 自定义项30
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine30", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine30
        {
            get { return _cDefine30; }
            set { _cDefine30 = value; }
        }

        /// <summary>
        /// 自定义项31
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine31", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine31
        {
            get { return _cDefine31; }
            set { _cDefine31 = value; }
        }

        /// <summary>
        /// 自定义项32
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine32", DbType = "nvarchar",CanBeNull=true)]
        public string CDefine32
        {
            get { return _cDefine32; }
            set { _cDefine32 = value; }
        }

        /// <summary>
        /// 自定义项33
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine33", DbType = "nvarchar",CanBeNull=true)]
        public string CDefine33
        {
            get { return _cDefine33; }
            set { _cDefine33 = value; }
        }

        /// <summary>
        /// 自定义项34
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine34", DbType = "int",CanBeNull=true)]
        public int? CDefine34
        {
            get { return _cDefine34; }
            set { _cDefine34 = value; }
        }

        /// <summary>
        /// 自定义项35
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine35",DbType="int",CanBeNull=true)]
        public int? CDefine35
        {
            get { return _cDefine35; }
            set { _cDefine35 = value; }
        }

        /// <summary>
        /// 自定义项36
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine36",DbType="datetime",CanBeNull=true)]
        public DateTime? CDefine36
        {
            get { return _cDefine36; }
            set { _cDefine36 = value; }
        }

        /// <summary>
        /// 自定义项37
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cDefine37",DbType="datetime",CanBeNull=true)]
        public DateTime? CDefine37
        {
            get { return _cDefine37; }
            set { _cDefine37 = value; }
        }

        /// <summary>
        /// 自由项1
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree1",DbType="nvarchar",CanBeNull=true)]
        public string cFree1
        {
            // The cFree properties also start lower-case, and the Column Name decides the mapping
            // here as well.
            get { return _cFree1; }
            set { _cFree1 = value; }
        }

        /// <summary>
        /// 自由项2
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree2",DbType="nvarchar",CanBeNull=true)]
        public string cFree2
        {
            get { return _cFree2; }
            set { _cFree2 = value; }
        }

        /// <summary>
        /// 自由项3
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree3",DbType="nvarchar",CanBeNull=true)]
        public string cFree3
        {
            get { return _cFree3; }
            set { _cFree3 = value; }
        }

        /// <summary>
        /// 自由项4
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree4",DbType="nvarchar",CanBeNull=true)]
        public string cFree4
        {
            get { return _cFree4; }
            set { _cFree4 = value; }
        }

        /// <summary>
        /// 自由项5
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree5",DbType="nvarchar",CanBeNull=true)]
        public string cFree5
        {
            get { return _cFree5; }
            set { _cFree5 = value; }
        }

        /// <summary>
        /// 自由项6
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree6",DbType="nvarchar",CanBeNull=true)]
        public string cFree6
        {
            get { return _cFree6; }
            set { _cFree6 = value; }
        }

        /// <summary>
        /// 自由项7
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree7",DbType="nvarchar",CanBeNull=true)]
        public string cFree7
        {
            get { return _cFree7; }
            set { _cFree7 = value; }
        }

        /// <summary>
        /// 自由项8
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree8",DbType="nvarchar",CanBeNull=true)]
        public string cFree8
        {
            get { return _cFree8; }
            set { _cFree8 = value; }
        }

        /// <summary>
        /// 自由项9
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree9",DbType="nvarchar",CanBeNull=true)]
        public string cFree9
        {
            get { return _cFree9; }
            set { _cFree9 = value; }
        }

        /// <summary>
        /// 自由项10
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "cFree10",DbType="nvarchar",CanBeNull=true)]
        public string cFree10
        {
            get { return _cFree10; }
            set { _cFree10 = value; }
        }

        /// <summary>
        /// 商品原价
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "original_price", DbType = "decimal", CanBeNull = true)]
        public decimal? original_price
        {
            // The property type is nullable, so an assigned null is stored and read back as null,
            // replacing the 0.00M default.
            get { return _original_price; }
            set { _original_price = value; }
        }

        /// <summary>
        /// 买家实际支付金额
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "buyer_payment", DbType = "decimal", CanBeNull = true)]
        public decimal? buyer_payment
        {
            get { return _buyer_payment; }
            set { _buyer_payment = value; }
        }
        /// <summary>
        /// 商品附加费
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "bill_fee", DbType = "decimal", CanBeNull = true)]
        public decimal? bill_fee
        {
            get { return _bill_fee; }
            set { _bill_fee = value; }
        }
        /// <summary>
        /// 拆单后生成的 tid
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "tc_order_id", DbType = "nvarchar",CanBeNull=true)]
        public string tc_order_id
        {
            // Null by default, unlike Tid, which starts empty.
            get { return _tc_order_id; }
            set { _tc_order_id = value; }
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "guid", DbType = "nvarchar", CanBeNull = true)]
        public string guid
        {
            // Returns the value generated in the field initializer unless it has been overwritten,
            // for example when LINQ to SQL fills the object from a stored row.
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// 购物券抵额
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "fStorageOffsetMoney", DbType = "decimal", CanBeNull = true)]
        public decimal fStorageOffsetMoney
        {
            get { return _fStorageOffsetMoney; }
            set { _fStorageOffsetMoney = value; }
        }

        /// <summary>
        /// 购物券分摊金额
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "fStorageDiscountMoney", DbType = "decimal", CanBeNull = true)]
        public decimal fStorageDiscountMoney
        {
            get { return _fStorageDiscountMoney; }
            set { _fStorageDiscountMoney = value; }
        }
        /// <summary>
        /// 实际优惠的满减运费部分（保留）
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "part_mjz_discount", DbType = "decimal", CanBeNull = true)]
        public decimal? part_mjz_discount
        {
            get { return _part_mjz_discount; }
            set { _part_mjz_discount = value; }
        }
        /// <summary>
        /// 本子订单分摊到的主订单金额（保留）
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "divide_order_fee", DbType = "decimal", CanBeNull = true)]
        public decimal? divide_order_fee
        {
            get { return _divide_order_fee; }
            set { _divide_order_fee = value; }
        }
        /// <summary>
        /// 物流公司
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "logistics_company", DbType = "nvarchar", CanBeNull = true)]
        public string logistics_company
        {
            get { return _logistics_company; }
            set { _logistics_company = value; }
        }
        /// <summary>
        /// 运单号
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "invoice_no", DbType = "nvarchar", CanBeNull = true)]
        public string invoice_no
        {
            get { return _invoice_no; }
            set { _invoice_no = value; }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "store_code", DbType = "nvarchar", CanBeNull = true)]
        public string store_code
        {
            get { return _store_code; }
            set { _store_code = value; }
        }

        /// <summary>
        /// 订单备注
        /// </summary>
        [System.Data.Linq.Mapping.Column(Name = "order_memo", DbType = "nvarchar", CanBeNull = true)]
        public string order_memo
        {
            get { return _order_memo; }
            set { _order_memo = value; }
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="sqlStr">查询的语句</param>
        /// <param name="cnStr">操作的数据库</param>
        public System.Data.DataSet DsSelect(System.String sqlStr, string cnStr)
        {            
            // ds starts null and is replaced by whatever ExecuteDataSet returns.
            System.Data.DataSet ds = null;
            // ConnectionString is assigned on the SqlDB type itself, so the value outlives this
            // call and applies to later SqlDB use in the process until reassigned. It is set
            // before ExecuteDataSet so the query runs against cnStr.
            SelsaRo.U8.EB.BusinessDB.SqlDB.ConnectionString = cnStr;

            // sqlStr is passed unchanged, with null as the second argument. The method reads no
            // Order field, so it behaves the same on any instance.
            ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(sqlStr, null);
            return ds;
        }           
    }
   

    /// <summary>
    /// Static helpers with no instance state. The only shared value is the log folder path, fixed
    /// once when the type is initialised by appending "EB" directly to the application base
    /// directory.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// 日志文件夹
        /// </summary>
        private static string loggerFilePth = AppDomain.CurrentDomain.BaseDirectory + "EB";

        /// <summary>
        /// 执行dos命令
        /// </summary>
        /// <param name="Command">命令体</param>
        public static string RunCmd(string Command)
        {
            try
            {
                // Starts cmd.exe with /c, so the shell runs the given text and then exits. Command
                // is appended right after "/c" with no separator, so callers supply their own
                // leading space, as filegrant does.
                Process p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = "/c" + Command;
                // UseShellExecute must be false for the stream redirection below to take effect,
                // and CreateNoWindow keeps a console window from appearing.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // Error output is drained asynchronously while standard output is read
                // synchronously, so neither pipe fills up and stalls the child. No
                // ErrorDataReceived handler is attached, so the error lines are dropped. ReadToEnd
                // returns once cmd.exe closes its output.
                p.BeginErrorReadLine();
                p.StandardOutput.ReadToEnd();
                // The same fixed text is returned whatever the command printed; the output read
                // above is discarded.
                return "执行成功！";
            }
            catch (Exception e)
            {
                // Any failure, such as cmd.exe not starting, is rethrown as a plain Exception
                // whose message is the original's full ToString text. Callers then see the inner
                // stack trace inside the message but not the original exception type.
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// 调用dos文件授权命令
        /// </summary>
        /// <param name="filename">文件名</param>
        private static void filegrant(string filename)
        {
            // The leading space separates this text from "/c" in RunCmd, and echo Y is piped in to
            // answer a yes/no prompt should cacls show one. /E edits the existing access list
            // instead of replacing it, and /G grants Users change rights and administrator and
            // SYSTEM full control.
            string Command = " echo Y|cacls " + filename + " /E /G users:C administrator:F system:F";
            // RunCmd's return text is ignored, and an exception from it propagates to
            // CreateLogFile and then to Logger.
            RunCmd(Command);
        }

        /// <summary>
        /// 创建日志文件
        /// </summary>
        /// <param name="path">目录</param>
        /// <param name="FullFile">文件</param>
        public static void CreateLogFile(string path, string FullFile)
        {
            //先判断文件夹存不存在 
            if (!Directory.Exists(path))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(path);
            }
            //授权 
            filegrant("\"" + path + "\"");

            //创建文件 
            FileStream fs = File.Create(FullFile);
            // The grant above runs on every call, whether or not the folder already existed, and
            // it targets the folder, which is quoted so spaces survive cmd parsing. File.Create
            // makes an empty file or truncates an existing one, and closing the handle at once
            // frees the file for the StreamWriter in Logger.
            fs.Close();
        }
        /// <summary>
        /// 记录日志函数
        /// </summary>
        /// <param name="message">记录内容</param>
        public static void Logger(string message)
        {

            // Folder creation and the cacls call happen only when EBLog.txt is missing, normally
            // on the first message, and later calls go straight to appending. For example, with a
            // base directory of X\ the file is X\EB\EBLog.txt.
            if (!File.Exists(loggerFilePth + "\\EBLog.txt"))
                CreateLogFile(loggerFilePth, loggerFilePth + "\\EBLog.txt");
            // Passing true opens the file for appending, so messages accumulate across calls. The
            // using block flushes and closes the file after each message, and each call reopens
            // it.
            using (StreamWriter sw = new StreamWriter(loggerFilePth + "\\EBLog.txt", true))
            {
                sw.WriteLine(message + "\\r");
            }
        }
    }


}
