/*
 * Maps one e-commerce trade row of the EB_Trade table for LINQ to SQL, and replaces a shop's
 * stored trades in bulk. Each column is a property over a private field, except the five
 * invoice-company columns, whose Column attributes sit on the fields themselves. The order,
 * promotion-detail and service-order lists hold child rows that are not columns. Save first copies
 * the matching stored trades into a scratch table over the shared SqlDB connection. Then, in one
 * LinqDB transaction, it deletes the copied trades that are still unprocessed and unchanged,
 * releases their gift counts and child rows, inserts the new trades and then their children keyed
 * by the generated AutoID, and fills in region codes.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Rows map to EB_Trade, and only members with a Column attribute are read or written. The
    /// three child lists at the end of the class are therefore stored by Save through separate
    /// inserts.
    /// </summary>
    [Table(Name = "EB_Trade")]
    public class Trade
    {
        /// <summary>
        /// Backing field for the identity key. It stays 0 on a new trade until the row is inserted
        /// and SubmitChanges brings back the value the database generated.
        /// </summary>
        private long _autoID;
        private bool _is_sh_ship = false;
        /// <summary>
        /// Most text fields start as string.Empty and most money fields as 0.00M. A trade built in
        /// code and saved without setting them therefore writes empty text and zero rather than
        /// NULL.
        /// </summary>
        private string _tid = string.Empty;
        private long _cShopID;
        private string _title = string.Empty;
        private string _num_iid = string.Empty;
        private decimal _num;
        private decimal _total_fee = 0.00M;
        private decimal _discount_fee = 0.00M;
        /// <summary>
        /// The JD coupon amounts are nullable columns but start at 0.00M. A new instance holds
        /// zero, not null, until a caller or a loaded row supplies null.
        /// </summary>
        private Nullable<decimal> _jd_coupon_jingdou = 0.00M;
        private Nullable<decimal> _jd_coupon_ticket = 0.00M;
        private Nullable<decimal> _jd_coupon_card = 0.00M;
        private Nullable<decimal> _jd_coupon_mobile = 0.00M;
        private decimal _adjust_fee = 0.00M;
        private decimal _iEBPlatDiscount = 0.00M;
        private decimal _post_fee = 0.00M;
        private decimal _payment = 0.00M;
        private string _promotion = string.Empty;
        private string _buyer_nick = string.Empty;
        private string _buyer_message = string.Empty;
        private string _receiver_name = string.Empty;
        private string _receiver_state = string.Empty;
        private string _receiver_city = string.Empty;
        private string _receiver_district = string.Empty;
        private string _receiver_address = string.Empty;
        private string _receiver_zip = string.Empty;
        private string _receiver_mobile = string.Empty;
        private string _receiver_phone = string.Empty;
        private string _buyer_email = string.Empty;
        private string _seller_memo = string.Empty;
        private string _seller_memo_online = string.Empty;
        /// <summary>
        /// The date fields have no initializer, so they stay null until set. Each of their columns
        /// is mapped with CanBeNull = true.
        /// </summary>
        private Nullable<DateTime> _created;
        private Nullable<DateTime> _pay_time;
        private Nullable<DateTime> _modified;
        private Nullable<DateTime> _end_time;
        private string _invoice_name = string.Empty;
        private string _shipping_type = string.Empty;
        private string _alipay_id = string.Empty;
        private string _buyer_alipay_no = string.Empty;
        private string _alipay_no = string.Empty;
        private decimal _received_payment = 0.00M;
        private decimal _seller_cod_fee = 0.00M;
        private decimal _buyer_cod_fee = 0.00M;
        private decimal _cod_fee = 0.00M;
        private decimal _express_agency_fee = 0.00M;
        private bool _has_post_fee = false;
        private string _trade_memo = string.Empty;
        private string _seller_flag = string.Empty;
        private bool _has_yfx = false;
        private decimal _yfx_fee = 0.00M;
        private string _yfx_id = string.Empty;
        private int _point_fee = 0;
        private int _real_point_fee = 0;
        private string _status = string.Empty;
        private string _type = string.Empty;
        private bool _is_lgtype = false;
        private bool _is_brand_sale = false;
        private bool _is_force_wlb = false;
        private string _buyer_area = string.Empty;
        private int _buyer_obtain_point_fee = 0;
        private string _trade_from = string.Empty;
        private string _alipay_warn_msg = string.Empty;
        private string _cod_status = string.Empty;
        private bool _can_rate = false;
        private decimal _commission_fee = 0.00M;
        private string _snapshot = string.Empty;
        private bool _seller_rate = false;
        private bool _buyer_rate = false;
        private Nullable<DateTime> _consign_time;
        private decimal _available_confirm_fee = 0.00M;
        private Nullable<DateTime> _timeout_action_time;
        private bool _is_3D = false;
        private string _cTradeCode = string.Empty;
        private string _sysStatus = string.Empty;
        private bool _isHold = false;
        /// <summary>
        /// Save's delete reads isUpload, isBlend and isClosed on the stored rows. A stored trade
        /// with any of them equal to 1 is kept rather than replaced.
        /// </summary>
        private bool _isUpLoad = false;
        private bool _isCollection = false;
        private bool _isClosed = false;
        private Nullable<long> _cExpressCoID;
        private string _cExpressCode = string.Empty;
        private string _cSOCode = string.Empty;
        private string _cShipCode = string.Empty;
        private Nullable<DateTime> _dappointdate;
        private string _cappointtime = string.Empty;
        private Nullable<DateTime> _dsenddate;
        private string _cAPBillCode = string.Empty;
        private string _cApproveLog = string.Empty;
        /// <summary>
        /// Backing flag for IsInvoice. The Buyer_message and Invoice_name setters can also raise
        /// it, and its own setter never lowers it once it is true.
        /// </summary>
        private bool _isInvoice = false;
        private string _cInvoiceCode = string.Empty;
        private string _cCusCode = string.Empty;
        private string _cDepCode = string.Empty;
        private string _cPersonCode = string.Empty;
        private string _cSTCode = string.Empty;
        private string _cSSCode = string.Empty;
        private string _cShipMode = string.Empty;
        private string _cConfirmer = string.Empty;
        private Nullable<DateTime> _dConfirmTime;
        private string _cBizAuditer = string.Empty;
        private Nullable<DateTime> _dBizAuditTime;
        private string _cFinAuditer = string.Empty;
        private Nullable<DateTime> _dFinAuditTime;
        private string _cCloser = string.Empty;
        private Nullable<DateTime> _dCloseTime;
        private Nullable<DateTime> _dEffectiveTime;
        private Nullable<DateTime> _dShipTime;
        private Nullable<DateTime> _dUploadTime;
        private Nullable<DateTime> _dCollectionTime;
        private decimal _fRefundMny = 0.00M;
        private bool _isBlend = false;
        private string _cBlender = string.Empty;
        private Nullable<DateTime> _dBlendTime;
        /// <summary>
        /// The cDefine fields have no initializer, so unlike most text fields here they start as
        /// null. Their column types vary by number: nvarchar, datetime, int or float.
        /// </summary>
        private string _cDefine1;
        private string _cDefine2;
        private string _cDefine3;
        private Nullable<DateTime> _cDefine4;
        private Nullable<int> _cDefine5;
        private Nullable<DateTime> _cDefine6;
        private Nullable<float> _cDefine7;
        private string _cDefine8;
        private string _cDefine9;
        private string _cDefine10;
        private string _cDefine11;
        private string _cDefine12;
        private string _cDefine13;
        private string _cDefine14;
        private Nullable<int> _cDefine15;
        private Nullable<float> _cDefine16;
        private string _cFenxiaoType;
        private string _applier_nick;
        private string _receiver_card_id;
        private string _cTradeID;
        private string _tc_order_id;
        /// <summary>
        /// Nullable but initialized to zero, so a new trade stores 0 here unless a caller assigns
        /// null.
        /// </summary>
        private Nullable<decimal> _buyer_payment = 0.00M;
        private string _cStoreCode;
        private string _cPlatMemberCode;
        private string _cPlatMemberID;
        /// <summary>
        /// The only boolean field initialized to true. A new trade is saved with this bit set
        /// unless a caller clears it.
        /// </summary>
        private bool _bOfflinePointed = true;
        private string _cPickupCode;
        /// <summary>
        /// Held as text rather than bool and mapped to an nvarchar column. Its default is the
        /// one-character string "0".
        /// </summary>
        private string _bPrePaid = "0";
        private decimal _fStorageOffsetSum = 0.00M;
        private decimal _fStorageDiscountSum = 0.00M;
        private string _payverifications = "";
        private string _payveripics = "";
        private string _rebatesinfo = "";
        private string _CSCCode;
        /// <summary>
        /// The invoice-company columns put the Column attribute on the private field. LINQ to SQL
        /// therefore reads and writes the field directly, and the public property is only a plain
        /// accessor. These fields have no initializer and start as null.
        /// </summary>
        [Column(Name = "cinvoicetaxpayernum", DbType = "nvarchar", CanBeNull = true)]
        private string _cinvoicetaxpayernum;
        public string cinvoicetaxpayernum
        {
            get { return _cinvoicetaxpayernum; }
            set { this._cinvoicetaxpayernum = value; }
        }

        [Column(Name = "cinvoicecompanyaddr", DbType = "nvarchar", CanBeNull = true)]
        private string _cinvoicecompanyaddr;
        public string cinvoicecompanyaddr
        {
            get { return _cinvoicecompanyaddr; }
            set { this._cinvoicecompanyaddr = value; }
        }

        [Column(Name = "cinvoicecompanyphone", DbType = "nvarchar", CanBeNull = true)]
        private string _cinvoicecompanyphone;
        public string cinvoicecompanyphone
        {
            get { return _cinvoicecompanyphone; }
            set { this._cinvoicecompanyphone = value; }
        }

        [Column(Name = "cinvoicecompanybank", DbType = "nvarchar", CanBeNull = true)]
        private string _cinvoicecompanybank;
        public string cinvoicecompanybank
        {
            get { return _cinvoicecompanybank; }
            set { this._cinvoicecompanybank = value; }
        }

        [Column(Name = "cinvoicecompanyaccount", DbType = "nvarchar", CanBeNull = true)]
        private string _cinvoicecompanyaccount;
        public string cinvoicecompanyaccount
        {
            get { return _cinvoicecompanyaccount; }
            set { this._cinvoicecompanyaccount = value; }
        }

        /// <summary>
        /// Primary key filled in by the database. Save reads it after the trade insert to key every
        /// child row and to build the returned id list, so it only holds the real key after
        /// SubmitChanges.
        /// </summary>
        [Column(Name = "autoID", IsPrimaryKey = true, IsDbGenerated = true, DbType = "bigint", CanBeNull = false)]
        public long AutoID { get => _autoID; set => _autoID = value; }
        [Column(Name = "is_sh_ship", DbType = "bit", CanBeNull = true)]
        public bool is_sh_ship { get => _is_sh_ship; set => _is_sh_ship = value; }
        /// <summary>
        /// Tid is the only non-nullable text column. Save matches stored trades by it together with
        /// the shop id, and drops incoming trades whose stored copy could not be deleted.
        /// </summary>
        [Column(Name = "tid", DbType = "nvarchar", CanBeNull = false)]
        public string Tid { get => _tid; set => _tid = value; }
        /// <summary>
        /// Save overwrites this with its shopID argument on every trade before inserting, so any
        /// value set earlier is discarded.
        /// </summary>
        [Column(Name = "cshopid", DbType = "bigint", CanBeNull = true)]
        public long cShopID { get => _cShopID; set => _cShopID = value; }
        [Column(Name = "title", DbType = "nvarchar", CanBeNull = true)]
        public string Title { get => _title; set => _title = value; }
        [Column(Name = "num_iid", DbType = "nvarchar", CanBeNull = true)]
        public string Num_iid { get => _num_iid; set => _num_iid = value; }
        [Column(Name = "num", DbType = "decimal", CanBeNull = true)]
        public decimal Num { get => _num; set => _num = value; }
        [Column(Name = "total_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Total_fee { get => _total_fee; set => _total_fee = value; }
        [Column(Name = "discount_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Discount_fee { get => _discount_fee; set => _discount_fee = value; }
        [Column(Name = "jd_coupon_jingdou", DbType = "decimal", CanBeNull = true)]
        public decimal? jd_coupon_jingdou { get => _jd_coupon_jingdou; set => _jd_coupon_jingdou = value; }
        [Column(Name = "jd_coupon_ticket", DbType = "decimal", CanBeNull = true)]
        public decimal? jd_coupon_ticket { get => _jd_coupon_ticket; set => _jd_coupon_ticket = value; }
        [Column(Name = "jd_coupon_card", DbType = "decimal", CanBeNull = true)]
        public decimal? jd_coupon_card { get => _jd_coupon_card; set => _jd_coupon_card = value; }
        [Column(Name = "jd_coupon_mobile", DbType = "decimal", CanBeNull = true)]
        public decimal? jd_coupon_mobile { get => _jd_coupon_mobile; set => _jd_coupon_mobile = value; }
        [Column(Name = "adjust_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Adjust_fee { get => _adjust_fee; set => _adjust_fee = value; }
        [Column(Name = "iEBPlatDiscount", DbType = "decimal", CanBeNull = true)]
        public decimal iEBPlatDiscount { get => _iEBPlatDiscount; set => _iEBPlatDiscount = value; }
        [Column(Name = "post_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Post_fee { get => _post_fee; set => _post_fee = value; }
        [Column(Name = "payment", DbType = "decimal", CanBeNull = true)]
        public decimal Payment { get => _payment; set => _payment = value; }
        [Column(Name = "promotion", DbType = "nvarchar", CanBeNull = true)]
        public string Promotion { get => _promotion; set => _promotion = value; }
        [Column(Name = "buyer_nick", DbType = "nvarchar", CanBeNull = true)]
        public string Buyer_nick { get => _buyer_nick; set => _buyer_nick = value; }
        [Column(Name = "buyer_message", DbType = "nvarchar", CanBeNull = true)]
        public string Buyer_message
        {
            get => _buyer_message;
            set
            {
                _buyer_message = value;
                // A message containing 发票 (invoice) marks the trade as invoiced; a null message is
                // stored without the check. Changing or clearing the message later doesn't undo
                // the flag, because IsInvoice can't go back to false.
                if (!IsInvoice && value != null && value.Contains("发票"))
                    IsInvoice = true;
            }
        }
        [Column(Name = "receiver_name", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_name { get => _receiver_name; set => _receiver_name = value; }
        [Column(Name = "receiver_state", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_state { get => _receiver_state; set => _receiver_state = value; }
        [Column(Name = "receiver_city", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_city { get => _receiver_city; set => _receiver_city = value; }
        [Column(Name = "receiver_district", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_district { get => _receiver_district; set => _receiver_district = value; }
        [Column(Name = "receiver_address", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_address { get => _receiver_address; set => _receiver_address = value; }
        [Column(Name = "receiver_zip", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_zip { get => _receiver_zip; set => _receiver_zip = value; }
        [Column(Name = "receiver_mobile", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_mobile { get => _receiver_mobile; set => _receiver_mobile = value; }
        [Column(Name = "receiver_phone", DbType = "nvarchar", CanBeNull = true)]
        public string Receiver_phone { get => _receiver_phone; set => _receiver_phone = value; }
        [Column(Name = "buyer_email", DbType = "nvarchar", CanBeNull = true)]
        public string Buyer_email { get => _buyer_email; set => _buyer_email = value; }
        [Column(Name = "seller_memo", DbType = "nvarchar", CanBeNull = true)]
        public string Seller_memo { get => _seller_memo; set => _seller_memo = value; }
        [Column(Name = "seller_memo_online", DbType = "nvarchar", CanBeNull = true)]
        public string seller_memo_online { get => _seller_memo_online; set => _seller_memo_online = value; }
        [Column(Name = "created", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> Created { get => _created; set => _created = value; }
        [Column(Name = "pay_time", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> Pay_time { get => _pay_time; set => _pay_time = value; }
        [Column(Name = "modified", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> Modified { get => _modified; set => _modified = value; }
        [Column(Name = "end_time", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> End_time { get => _end_time; set => _end_time = value; }
        [Column(Name = "invoice_name", DbType = "nvarchar", CanBeNull = true)]
        public string Invoice_name
        {
            get => _invoice_name;
            set
            {
                _invoice_name = value;
                // Any non-empty invoice name raises IsInvoice. For example, a name of length 3
                // sets it, while null or "" leaves the flag as it was.
                if (!IsInvoice && value != null && value.Length > 0)
                    IsInvoice = true;
            }
        }
        [Column(Name = "shipping_type", DbType = "nvarchar", CanBeNull = true)]
        public string Shipping_type { get => _shipping_type; set => _shipping_type = value; }
        [Column(Name = "alipay_id", DbType = "nvarchar", CanBeNull = true)]
        public string Alipay_id { get => _alipay_id; set => _alipay_id = value; }
        [Column(Name = "buyer_alipay_no", DbType = "nvarchar", CanBeNull = true)]
        public string Buyer_alipay_no { get => _buyer_alipay_no; set => _buyer_alipay_no = value; }
        [Column(Name = "alipay_no", DbType = "nvarchar", CanBeNull = true)]
        public string Alipay_no { get => _alipay_no; set => _alipay_no = value; }
        [Column(Name = "received_payment", DbType = "decimal", CanBeNull = true)]
        public decimal Received_payment { get => _received_payment; set => _received_payment = value; }
        [Column(Name = "seller_cod_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Seller_cod_fee { get => _seller_cod_fee; set => _seller_cod_fee = value; }
        [Column(Name = "buyer_cod_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Buyer_cod_fee { get => _buyer_cod_fee; set => _buyer_cod_fee = value; }
        [Column(Name = "cod_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Cod_fee { get => _cod_fee; set => _cod_fee = value; }
        [Column(Name = "express_agency_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Express_agency_fee { get => _express_agency_fee; set => _express_agency_fee = value; }
        [Column(Name = "has_post_fee", DbType = "bit", CanBeNull = true)]
        public bool Has_post_fee { get => _has_post_fee; set => _has_post_fee = value; }
        [Column(Name = "trade_memo", DbType = "nvarchar", CanBeNull = true)]
        public string Trade_memo { get => _trade_memo; set => _trade_memo = value; }
        [Column(Name = "seller_flag", DbType = "nvarchar", CanBeNull = true)]
        public string Seller_flag { get => _seller_flag; set => _seller_flag = value; }
        [Column(Name = "has_yfx", DbType = "bit", CanBeNull = true)]
        public bool Has_yfx { get => _has_yfx; set => _has_yfx = value; }
        [Column(Name = "yfx_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Yfx_fee { get => _yfx_fee; set => _yfx_fee = value; }
        [Column(Name = "yfx_id", DbType = "nvarchar", CanBeNull = true)]
        public string Yfx_id { get => _yfx_id; set => _yfx_id = value; }
        [Column(Name = "point_fee", DbType = "int", CanBeNull = true)]
        public int Point_fee { get => _point_fee; set => _point_fee = value; }
        [Column(Name = "real_point_fee", DbType = "int", CanBeNull = true)]
        public int Real_point_fee { get => _real_point_fee; set => _real_point_fee = value; }
        [Column(Name = "status", DbType = "nvarchar", CanBeNull = true)]
        public string Status { get => _status; set => _status = value; }
        [Column(Name = "type", DbType = "nvarchar", CanBeNull = true)]
        public string Type { get => _type; set => _type = value; }
        [Column(Name = "is_lgtype", DbType = "bit", CanBeNull = true)]
        public bool Is_lgtype { get => _is_lgtype; set => _is_lgtype = value; }
        [Column(Name = "is_brand_sale", DbType = "bit", CanBeNull = true)]
        public bool Is_brand_sale { get => _is_brand_sale; set => _is_brand_sale = value; }
        [Column(Name = "is_force_wlb", DbType = "bit", CanBeNull = true)]
        public bool Is_force_wlb { get => _is_force_wlb; set => _is_force_wlb = value; }
        [Column(Name = "buyer_area", DbType = "nvarchar", CanBeNull = true)]
        public string Buyer_area { get => _buyer_area; set => _buyer_area = value; }
        [Column(Name = "buyer_obtain_point_fee", DbType = "int", CanBeNull = true)]
        public int Buyer_obtain_point_fee { get => _buyer_obtain_point_fee; set => _buyer_obtain_point_fee = value; }
        [Column(Name = "trade_from", DbType = "nvarchar", CanBeNull = true)]
        public string Trade_from { get => _trade_from; set => _trade_from = value; }
        [Column(Name = "alipay_warn_msg", DbType = "nvarchar", CanBeNull = true)]
        public string Alipay_warn_msg { get => _alipay_warn_msg; set => _alipay_warn_msg = value; }
        [Column(Name = "cod_status", DbType = "nvarchar", CanBeNull = true)]
        public string Cod_status { get => _cod_status; set => _cod_status = value; }
        [Column(Name = "can_rate", DbType = "bit", CanBeNull = true)]
        public bool Can_rate { get => _can_rate; set => _can_rate = value; }
        [Column(Name = "commission_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Commission_fee { get => _commission_fee; set => _commission_fee = value; }
        [Column(Name = "snapshot", DbType = "nvarchar", CanBeNull = true)]
        public string Snapshot { get => _snapshot; set => _snapshot = value; }
        [Column(Name = "seller_rate", DbType = "bit", CanBeNull = true)]
        public bool Seller_rate { get => _seller_rate; set => _seller_rate = value; }
        [Column(Name = "buyer_rate", DbType = "bit", CanBeNull = true)]
        public bool Buyer_rate { get => _buyer_rate; set => _buyer_rate = value; }
        [Column(Name = "consign_time", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> Consign_time { get => _consign_time; set => _consign_time = value; }
        [Column(Name = "available_confirm_fee", DbType = "decimal", CanBeNull = true)]
        public decimal Available_confirm_fee { get => _available_confirm_fee; set => _available_confirm_fee = value; }
        [Column(Name = "timeout_action_time", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> Timeout_action_time { get => _timeout_action_time; set => _timeout_action_time = value; }
        [Column(Name = "is_3D", DbType = "bit", CanBeNull = true)]
        public bool Is_3D { get => _is_3D; set => _is_3D = value; }
        [Column(Name = "cTradeCode", DbType = "nvarchar", CanBeNull = true)]
        public string CTradeCode { get => _cTradeCode; set => _cTradeCode = value; }
        [Column(Name = "sysStatus", DbType = "nvarchar", CanBeNull = true)]
        public string SysStatus { get => _sysStatus; set => _sysStatus = value; }
        [Column(Name = "isHold", DbType = "bit", CanBeNull = true)]
        public bool IsHold { get => _isHold; set => _isHold = value; }
        [Column(Name = "isUpLoad", DbType = "bit", CanBeNull = true)]
        public bool IsUpLoad { get => _isUpLoad; set => _isUpLoad = value; }
        [Column(Name = "isCollection", DbType = "bit", CanBeNull = true)]
        public bool IsCollection { get => _isCollection; set => _isCollection = value; }
        [Column(Name = "isClosed", DbType = "bit", CanBeNull = true)]
        public bool IsClosed { get => _isClosed; set => _isClosed = value; }
        [Column(Name = "cExpressCoID", DbType = "bigint", CanBeNull = true)]
        public Nullable<long> CExpressCoID { get => _cExpressCoID; set => _cExpressCoID = value; }
        [Column(Name = "cExpressCode", DbType = "nvarchar", CanBeNull = true)]
        public string CExpressCode { get => _cExpressCode; set => _cExpressCode = value; }
        [Column(Name = "cSOCode", DbType = "nvarchar", CanBeNull = true)]
        public string CSOCode { get => _cSOCode; set => _cSOCode = value; }
        [Column(Name = "cShipCode", DbType = "nvarchar", CanBeNull = true)]
        public string CShipCode { get => _cShipCode; set => _cShipCode = value; }
        [Column(Name = "dappointdate", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> dappointdate { get => _dappointdate; set => _dappointdate = value; }
        [Column(Name = "cappointtime", DbType = "nvarchar", CanBeNull = true)]
        public string cappointtime { get => _cappointtime; set => _cappointtime = value; }
        [Column(Name = "dsenddate", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> dsenddate { get => _dsenddate; set => _dsenddate = value; }
        [Column(Name = "cAPBillCode", DbType = "nvarchar", CanBeNull = true)]
        public string CAPBillCode { get => _cAPBillCode; set => _cAPBillCode = value; }
        [Column(Name = "cApproveLog", DbType = "nvarchar", CanBeNull = true)]
        public string CApproveLog { get => _cApproveLog; set => _cApproveLog = value; }
        /// <summary>
        /// The setter only acts while the flag is false, so once true it stays true for the life of
        /// the object. Because Buyer_message or Invoice_name may already have raised it, a later
        /// assignment of false from any source has no effect.
        /// </summary>
        [Column(Name = "isInvoice", DbType = "bit", CanBeNull = true)]
        public bool IsInvoice { get => _isInvoice; set { if (!_isInvoice) _isInvoice = value; } }
        [Column(Name = "cInvoiceCode", DbType = "nvarchar", CanBeNull = true)]
        public string CInvoiceCode { get => _cInvoiceCode; set => _cInvoiceCode = value; }
        [Column(Name = "cCusCode", DbType = "nvarchar", CanBeNull = true)]
        public string CCusCode { get => _cCusCode; set => _cCusCode = value; }
        [Column(Name = "cDepCode", DbType = "nvarchar", CanBeNull = true)]
        public string CDepCode { get => _cDepCode; set => _cDepCode = value; }
        [Column(Name = "cPersonCode", DbType = "nvarchar", CanBeNull = true)]
        public string CPersonCode { get => _cPersonCode; set => _cPersonCode = value; }
        [Column(Name = "cSTCode", DbType = "nvarchar", CanBeNull = true)]
        public string CSTCode { get => _cSTCode; set => _cSTCode = value; }
        [Column(Name = "cSSCode", DbType = "nvarchar", CanBeNull = true)]
        public string CSSCode { get => _cSSCode; set => _cSSCode = value; }
        [Column(Name = "cShipMode", DbType = "nvarchar", CanBeNull = true)]
        public string CShipMode { get => _cShipMode; set => _cShipMode = value; }
        [Column(Name = "cConfirmer", DbType = "nvarchar", CanBeNull = true)]
        public string CConfirmer { get => _cConfirmer; set => _cConfirmer = value; }
        [Column(Name = "dConfirmTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DConfirmTime { get => _dConfirmTime; set => _dConfirmTime = value; }
        [Column(Name = "cBizAuditer", DbType = "nvarchar", CanBeNull = true)]
        public string CBizAuditer { get => _cBizAuditer; set => _cBizAuditer = value; }
        [Column(Name = "dBizAuditTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DBizAuditTime { get => _dBizAuditTime; set => _dBizAuditTime = value; }
        [Column(Name = "cFinAuditer", DbType = "nvarchar", CanBeNull = true)]
        public string CFinAuditer { get => _cFinAuditer; set => _cFinAuditer = value; }
        [Column(Name = "dFinAuditTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DFinAuditTime { get => _dFinAuditTime; set => _dFinAuditTime = value; }
        [Column(Name = "cCloser", DbType = "nvarchar", CanBeNull = true)]
        public string CCloser { get => _cCloser; set => _cCloser = value; }
        [Column(Name = "dCloseTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DCloseTime { get => _dCloseTime; set => _dCloseTime = value; }
        [Column(Name = "dEffectiveTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DEffectiveTime { get => _dEffectiveTime; set => _dEffectiveTime = value; }
        [Column(Name = "dShipTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DShipTime { get => _dShipTime; set => _dShipTime = value; }
        [Column(Name = "dUploadTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DUploadTime { get => _dUploadTime; set => _dUploadTime = value; }
        [Column(Name = "dCollectionTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DCollectionTime { get => _dCollectionTime; set => _dCollectionTime = value; }
        [Column(Name = "fRefundMny", DbType = "decimal", CanBeNull = true)]
        public decimal FRefundMny { get => _fRefundMny; set => _fRefundMny = value; }
        [Column(Name = "isBlend", DbType = "bit", CanBeNull = true)]
        public bool IsBlend { get => _isBlend; set => _isBlend = value; }
        [Column(Name = "cBlender", DbType = "nvarchar", CanBeNull = true)]
        public string CBlender { get => _cBlender; set => _cBlender = value; }
        [Column(Name = "dBlendTime", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> DBlendTime { get => _dBlendTime; set => _dBlendTime = value; }
        [Column(Name = "cDefine1", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine1 { get => _cDefine1; set => _cDefine1 = value; }
        [Column(Name = "cDefine2", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine2 { get => _cDefine2; set => _cDefine2 = value; }
        [Column(Name = "cDefine3", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine3 { get => _cDefine3; set => _cDefine3 = value; }
        [Column(Name = "cDefine4", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> CDefine4 { get => _cDefine4; set => _cDefine4 = value; }
        [Column(Name = "cDefine5", DbType = "int", CanBeNull = true)]
        public Nullable<int> CDefine5 { get => _cDefine5; set => _cDefine5 = value; }
        [Column(Name = "cDefine6", DbType = "datetime", CanBeNull = true)]
        public Nullable<DateTime> CDefine6 { get => _cDefine6; set => _cDefine6 = value; }
        [Column(Name = "cDefine7", DbType = "float", CanBeNull = true)]
        public Nullable<float> CDefine7 { get => _cDefine7; set => _cDefine7 = value; }
        [Column(Name = "cDefine8", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine8 { get => _cDefine8; set => _cDefine8 = value; }
        [Column(Name = "cDefine9", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine9 { get => _cDefine9; set => _cDefine9 = value; }
        [Column(Name = "cDefine10", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine10 { get => _cDefine10; set => _cDefine10 = value; }
        [Column(Name = "cDefine11", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine11 { get => _cDefine11; set => _cDefine11 = value; }
        [Column(Name = "cDefine12", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine12 { get => _cDefine12; set => _cDefine12 = value; }
        [Column(Name = "cDefine13", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine13 { get => _cDefine13; set => _cDefine13 = value; }
        [Column(Name = "cDefine14", DbType = "nvarchar", CanBeNull = true)]
        public string CDefine14 { get => _cDefine14; set => _cDefine14 = value; }
        [Column(Name = "cDefine15", DbType = "int", CanBeNull = true)]
        public Nullable<int> CDefine15 { get => _cDefine15; set => _cDefine15 = value; }
        [Column(Name = "cDefine16", DbType = "float", CanBeNull = true)]
        public Nullable<float> CDefine16 { get => _cDefine16; set => _cDefine16 = value; }
        [Column(Name = "cFenxiaoType", DbType = "nvarchar", CanBeNull = true)]
        public string cFenxiaoType { get => _cFenxiaoType; set => _cFenxiaoType = value; }
        [Column(Name = "applier_nick", DbType = "nvarchar", CanBeNull = true)]
        public string applier_nick { get => _applier_nick; set => _applier_nick = value; }
        [Column(Name = "receiver_card_id", DbType = "nvarchar", CanBeNull = true)]
        public string receiver_card_id { get => _receiver_card_id; set => _receiver_card_id = value; }
        [Column(Name = "cTradeID", DbType = "nvarchar", CanBeNull = true)]
        public string cTradeID { get => _cTradeID; set => _cTradeID = value; }
        [Column(Name = "tc_order_id", DbType = "nvarchar", CanBeNull = true)]
        public string tc_order_id { get => _tc_order_id; set => _tc_order_id = value; }
        [Column(Name = "buyer_payment", DbType = "decimal", CanBeNull = true)]
        public Nullable<decimal> buyer_payment { get => _buyer_payment; set => _buyer_payment = value; }
        [Column(Name = "cStoreCode", DbType = "nvarchar", CanBeNull = true)]
        public string cStoreCode { get => _cStoreCode; set => _cStoreCode = value; }
        [Column(Name = "cPlatMemberCode", DbType = "nvarchar", CanBeNull = true)]
        public string cPlatMemberCode { get => _cPlatMemberCode; set => _cPlatMemberCode = value; }
        [Column(Name = "cPlatMemberID", DbType = "nvarchar", CanBeNull = true)]
        public string cPlatMemberID { get => _cPlatMemberID; set => _cPlatMemberID = value; }
        [Column(Name = "bOfflinePointed", DbType = "bit", CanBeNull = true)]
        public bool bOfflinePointed { get => _bOfflinePointed; set => _bOfflinePointed = value; }
        [Column(Name = "cPickupCode", DbType = "nvarchar", CanBeNull = true)]
        public string cPickupCode { get => _cPickupCode; set => _cPickupCode = value; }
        [Column(Name = "bPrePaid", DbType = "nvarchar", CanBeNull = true)]
        public string bPrePaid { get => _bPrePaid; set => _bPrePaid = value; }
        [Column(Name = "fStorageOffsetSum", DbType = "decimal", CanBeNull = true)]
        public decimal fStorageOffsetSum { get => _fStorageOffsetSum; set => _fStorageOffsetSum = value; }
        [Column(Name = "fStorageDiscountSum", DbType = "decimal", CanBeNull = true)]
        public decimal fStorageDiscountSum { get => _fStorageDiscountSum; set => _fStorageDiscountSum = value; }
        [Column(Name = "payverifications", DbType = "nvarchar", CanBeNull = true)]
        public string payverifications { get => _payverifications; set => _payverifications = value; }
        [Column(Name = "payveripics", DbType = "nvarchar", CanBeNull = true)]
        public string payveripics { get => _payveripics; set => _payveripics = value; }
        [Column(Name = "rebatesinfo", DbType = "nvarchar", CanBeNull = true)]
        public string rebatesinfo { get => _rebatesinfo; set => _rebatesinfo = value; }
        [Column(Name = "CSCCode", DbType = "nvarchar", CanBeNull = true)]
        public string CSCCode { get => _CSCCode; set => _CSCCode = value; }

        /// <summary>
        /// Child order rows, not a column. Save sets each order's ParentID to the trade's generated
        /// AutoID and inserts the orders after the trade. Save calls ForEach on this list, so it
        /// must not be null when saving.
        /// </summary>
        private List<Order> _orders = new List<Order>();
        public List<Order> Orders { get => _orders; set => _orders = value; }

        /// <summary>
        /// Promotion details get both Itradeid, set to AutoID, and Ishopid, set to the shop
        /// argument, from Save.
        /// </summary>
        private List<PromotionDetail> _promotion_details = new List<PromotionDetail>();
        public List<PromotionDetail> promotion_details { get => _promotion_details; set => _promotion_details = value; }

        /// <summary>
        /// Service orders get only Itradeid from Save.
        /// </summary>
        private List<ServiceOrder> _service_orders = new List<ServiceOrder>();
        public List<ServiceOrder> service_orders { get => _service_orders; set => _service_orders = value; }

        /// <summary>
        /// Replaces one shop's stored trades with tradeList and returns the new AutoID values as
        /// strings, in tradeList order after filtering. The input list is changed in place: trades
        /// whose stored copy must be kept are removed, and cShopID, AutoID and child keys are
        /// written into the rest. Any error inside the transaction rolls everything back and is
        /// rethrown.
        /// </summary>
        public static List<string> Save(List<Trade> tradeList, string constr, long shopID)
        {
            List<string> list = new List<string>();
            // Null or empty input returns an empty list before any connection is opened or any
            // scratch table is created.
            if (tradeList == null || tradeList.Count == 0)
                return list;
            // A null Tid becomes empty text, and each single quote is doubled so the value can sit
            // inside a quoted SQL literal; for example O'1 becomes O''1. These escaped values feed
            // only the IN list below.
            var tids = tradeList.Select(t => (t.Tid ?? string.Empty).Replace("'", "''")).ToArray();
            var conn = SelsaRo.U8.EB.BusinessDB.SqlDB.Conn;
            // The scratch table is built through the static SqlDB connection. That connection is
            // given constr and opened only when it is missing or closed; an open one is reused as
            // is.
            if (conn == null || conn.State == System.Data.ConnectionState.Closed)
            {
                SelsaRo.U8.EB.BusinessDB.SqlDB.ConnectionString = constr;
                SelsaRo.U8.EB.BusinessDB.SqlDB.OpenConn();
            }
            Random rand = new Random();
            // The name joins the shop id and a random non-negative int inside brackets; shop 12
            // with 345 gives [tmpEBInsert12345]. It is a regular table, not a # temp table, so the
            // separate LinqDB connection below can see it.
            string tmpTable = string.Format("[tmpEBInsert{0}{1}]", shopID, rand.Next());
            // SELECT INTO with the always-false filter 1=2 copies only the column shape: autoid,
            // tid, utfs converted through MONEY to CHAR style 2 as the text ufts, and seller_memo.
            // SELECT INTO keeps the IDENTITY property of autoid, which is why the next statement
            // switches identity_insert on to store existing ids.
            SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery("select autoid,tid,CONVERT(CHAR, CONVERT(MONEY, utfs),2) as ufts,seller_memo into " + tmpTable + " from eb_trade where 1=2");
            // Copies this shop's stored trades whose tid is in the incoming list, keeping autoid,
            // the ufts text and seller_memo, with null turned into empty. The returned count is
            // kept as tradeNum; for example, three incoming tids of which two are already stored
            // give 2.
            int tradeNum = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteNonQuery(string.Format("set identity_insert {0} on insert into {0}(autoid,tid,ufts,seller_memo) select autoid,tid,CONVERT(CHAR, CONVERT(MONEY, utfs),2) as ufts,isnull(seller_memo,'') as seller_memo from eb_trade where tid in ('{1}') and cshopid = {2} set identity_insert {0} off",
            tmpTable, string.Join("','", tids), shopID));
            // Every write from here runs in one transaction on a separate LinqDB connection. The
            // snapshot above was taken before that transaction began.
            using (LinqDB db = new LinqDB(constr))
            {
                // The connection is opened and the transaction assigned before any command runs,
                // so every ExecuteCommand and SubmitChanges below takes part in it.
                db.Connection.Open();
                db.Transaction = db.Connection.BeginTransaction();
                // The delete that follows removes a stored trade only when four things hold. It
                // still matches its snapshot (same ufts text, so unchanged since the copy), it has
                // no cShipID or cSOID, and it is not uploaded, blended or closed. Any other copied
                // trade stays in eb_trade.
                try
                {
                    // 删除尚未发货和未生成销售订单的订单
                    // 删除数与临时表记录数一致时整体替换,否则只替换已删除的订单
                    int num = db.ExecuteCommand("delete a from eb_trade a inner join " + tmpTable + " b on a.autoid = b.autoid and CONVERT(CHAR, CONVERT(MONEY, a.utfs),2) = b.ufts and isnull(a.cShipID,N'') = N'' and isnull(a.cSOID,N'') = N'' and a.isUpload <> 1 and a.isBlend <> 1 and a.isClosed <> 1");
                    // When every copied trade was deleted, child cleanup can use the whole scratch
                    // table. Otherwise some survived, for example 3 copied and 2 deleted. Cleanup
                    // is then limited to scratch ids that no longer exist in eb_trade.
                    if (tradeNum == num)
                    {
                        //订单解锁活动数量
                        db.ExecuteCommand("update eb_promotionactdetails set gift_snum = (case when a.gift_snum < b.num then 0 else a.gift_snum - b.num end) from eb_promotionactdetails a " +
                        "inner join (select iactivityid,ischemeid,sum(igiftnum) as num from (select distinct iactivityid,ischemeid,igiftorderid,igiftnum from EB_TradePromotion where igiftorderid in " +
                        "( select autoid from eb_order where parentid in (select autoid from " + tmpTable + "))) cc group by iactivityid,ischemeid) b on a.parentid = b.iactivityid and a.ischemeid = b.ischemeid ");
                        // The update above subtracts the released gift quantities per activity and
                        // scheme, with a floor of zero. A stored 5 with 7 released gives 0; a
                        // stored 10 with 3 released gives 7. The distinct subquery counts a
                        // repeated (activity, scheme, gift order, quantity) row only once.
                        db.SubmitChanges();
                        // The gift update has to run before this delete and before the eb_order
                        // delete, because it reads EB_TradePromotion and the order ids in
                        // eb_order.
                        db.ExecuteCommand("delete from EB_TradePromotion where igifttradeid in ( select autoid from " + tmpTable + ")");
                        db.SubmitChanges();
                        db.ExecuteCommand("delete from EB_ServiceOrders where itradeid in ( select autoid from " + tmpTable + ")");
                        db.SubmitChanges();
                        db.ExecuteCommand("delete from EB_OrderPromationOnline where itradeid in ( select autoid from " + tmpTable + ")");
                        db.SubmitChanges();
                        // Order lines go last in this branch, after the gift update that reads
                        // them.
                        db.ExecuteCommand("delete from eb_order where parentid in (select autoid from " + tmpTable + ")");
                        db.SubmitChanges();
                    }
                    else
                    {
                        //订单解锁活动数量
                        db.ExecuteCommand("update eb_promotionactdetails set gift_snum = (case when a.gift_snum < b.num then 0 else a.gift_snum - b.num end) from eb_promotionactdetails a " +
                        "inner join (select iactivityid,ischemeid,sum(igiftnum) as num from (select distinct iactivityid,ischemeid,igiftorderid,igiftnum from EB_TradePromotion where igiftorderid in " +
                        "( select autoid from eb_order where parentid in (select autoid from " + tmpTable + " where not exists(select 1 from eb_trade where eb_trade.autoid = " + tmpTable + ".autoid)))) cc group by iactivityid,ischemeid) b on a.parentid = b.iactivityid and a.ischemeid = b.ischemeid ");
                        // Same gift release as in the other branch, but the inner filter keeps
                        // only scratch rows whose autoid no longer exists in eb_trade, meaning the
                        // trades this transaction deleted. Surviving trades keep their gift
                        // counts.
                        db.SubmitChanges();
                        // Each child delete here uses the same not-exists filter, so the children
                        // of trades still in eb_trade are untouched.
                        db.ExecuteCommand("delete from EB_TradePromotion where igifttradeid in (select autoid from " + tmpTable + " where not exists(select 1 from eb_trade where eb_trade.autoid = " + tmpTable + ".autoid))");
                        db.SubmitChanges();
                        db.ExecuteCommand("delete from EB_ServiceOrders where itradeid in ( select autoid from " + tmpTable + " where not exists(select 1 from eb_trade where eb_trade.autoid = " + tmpTable + ".autoid))");
                        db.SubmitChanges();
                        db.ExecuteCommand("delete from EB_OrderPromationOnline where itradeid in ( select autoid from " + tmpTable + " where not exists(select 1 from eb_trade where eb_trade.autoid = " + tmpTable + ".autoid))");
                        db.SubmitChanges();
                        db.ExecuteCommand("delete from eb_order where parentid in (select autoid from " + tmpTable + " where not exists(select 1 from eb_trade where eb_trade.autoid = " + tmpTable + ".autoid))");
                        db.SubmitChanges();
                        // Scratch tids whose trade still exists are the ones the delete skipped.
                        // The matching incoming trades are removed from tradeList so they aren't
                        // inserted beside the copy that was kept. The comparison uses the stored
                        // tid, not the quote-escaped form.
                        var notDelList = db.ExecuteQuery<string>("select distinct tid from " + tmpTable + " where exists(select 1 from eb_trade where eb_trade.autoid = " + tmpTable + ".autoid)").ToList();
                        tradeList.RemoveAll(t => notDelList.Contains(t.Tid));
                    }
                    // Incoming trades with no stored copy were never in the scratch table, so they
                    // pass through both branches untouched and are inserted as new.
                    tradeList.ForEach(T => T.cShopID = shopID);
                    var trades = tradeList.ToArray();
                    db.TradeList.InsertAllOnSubmit(trades.AsEnumerable());
                    // Trades are submitted alone first so their generated AutoID values are known
                    // before any child is keyed to them.
                    db.SubmitChanges();
                    // The returned ids follow the order of tradeList after any removals.
                    list = trades.Select(t => t.AutoID.ToString()).ToList();
                    trades = null;
                    List<Order> orders = new List<Order>();
                    List<PromotionDetail> promotiondetails = new List<PromotionDetail>();
                    List<ServiceOrder> serviceOrders = new List<ServiceOrder>();
                    // Copies each trade's new AutoID into its orders, promotion details and
                    // service orders, and gathers them into flat lists for bulk insert.
                    foreach (var trade in tradeList)
                    {
                        var autoID = trade.AutoID;
                        trade.Orders.ForEach(o => o.ParentID = autoID);
                        orders.AddRange(trade.Orders);
                        trade.promotion_details.ForEach(p =>
                        {
                            // Ishopid comes from the argument, the same value written into each
                            // trade's cShopID.
                            p.Itradeid = autoID;
                            p.Ishopid = shopID;
                        });
                        promotiondetails.AddRange(trade.promotion_details);
                        trade.service_orders.ForEach(p =>
                        {
                            p.Itradeid = autoID;
                        });
                        serviceOrders.AddRange(trade.service_orders);
                    }
                    var orderArry = orders.ToArray();
                    db.OrderList.InsertAllOnSubmit(orderArry.AsEnumerable());
                    // Orders are written now. Promotion details and service orders are only
                    // queued, and go out with the next SubmitChanges in the block below.
                    db.SubmitChanges();

                    var proarr = promotiondetails.ToArray();
                    db.PromotionDetailList.InsertAllOnSubmit(proarr.AsEnumerable());

                    var serarr = serviceOrders.ToArray();
                    db.ServiceOrderList.InsertAllOnSubmit(serarr.AsEnumerable());

                    // list is empty only when tradeList became empty after removals. In that case
                    // the child lists are empty too, and the block is skipped.
                    if (list.Count > 0)
                    {
                        // A comma-joined list of the new numeric AutoIDs, such as "101,102", used
                        // in the IN clauses below.
                        var ids = string.Join(",", list.ToArray());
                        //同步外部订单编号到主表
                        db.ExecuteCommand("update a set seller_memo = case when isnull(a.seller_memo,'') = isnull(b.seller_memo,'') then a.seller_memo else isnull(a.seller_memo,'') + '|' + isnull(b.seller_memo,'') end from eb_trade a inner join " + tmpTable + " b on a.tid = b.tid where a.autoid in (" + ids + ")");
                        // The update above merges memos of re-inserted trades. If the new and old
                        // memo match, with null counted as empty, the new one is kept; otherwise
                        // they are joined as new|old, so "A" and "B" give "A|B". Brand-new trades
                        // have no scratch row and are unaffected. This SubmitChanges also writes
                        // the queued promotion details and service orders.
                        db.SubmitChanges();
                        // Province code: uses a level-0 hr_ct007 row where the receiver state
                        // contains its short name, or its short name contains the state with 省
                        // removed. Only rows with a non-empty state and no province code yet are
                        // set.
                        db.ExecuteCommand("update eb_trade set cProvinceID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_state like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' + replace(a.receiver_state,N'省',N'') + N'%') and ilevels = 0 and isnull(a.receiver_state,N'') <> N'' where a.autoID in (" + ids + ") and isnull(cProvinceID,'') = ''");
                        db.SubmitChanges();
                        // City code: uses level-1 rows under the province just resolved, matched
                        // the same way with 市 removed. It depends on cProvinceID, so it must
                        // follow the province step. The four names in the NOT IN list are skipped
                        // here and handled next.
                        db.ExecuteCommand("update eb_trade set cCityID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_city like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' +  replace(a.receiver_city,N'市',N'') + N'%') and ilevels = 1 and isnull(a.receiver_city,N'') <> N'' and a.cProvinceID = b.cpcodeID where a.autoID in (" + ids + ")  and replace(a.receiver_city,N'市',N'') not in (N'北京',N'天津',N'上海',N'重庆')  and isnull(cCityID,'') = ''");
                        db.SubmitChanges();
                        // For those four names, the district text is matched against level-1 rows
                        // instead and stored as the city code.
                        db.ExecuteCommand("update eb_trade set cCityID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_district like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' +  receiver_district + N'%') and ilevels = 1 and isnull(a.receiver_district,N'') <> N'' and a.cProvinceID = b.cpcodeID where a.autoID in (" + ids + ")  and replace(a.receiver_city,N'市',N'') in (N'北京',N'天津',N'上海',N'重庆')  and isnull(cCityID,'') = ''");
                        db.SubmitChanges();
                        // County code: uses level-2 rows under the resolved city, matched on the
                        // district, so it depends on both city steps above.
                        db.ExecuteCommand("update eb_trade set cContyID = b.ccodeID from eb_trade a inner join hr_ct007 b on (a.receiver_district like N'%' + b.vsimplename + N'%' or b.vsimplename like N'%' + a.receiver_district + N'%') and ilevels = 2 and isnull(a.receiver_district,N'') <> N'' and a.cCityID = b.cpcodeID where a.autoID in (" + ids + ") and isnull(cContyID,'') = ''");
                        db.SubmitChanges();
                        // For the four listed names, a county code that is still empty takes the
                        // city code. cContyID is then filled even when no level-2 row matched.
                        db.ExecuteCommand("update eb_trade set cContyID = cCityID from eb_trade  where autoID in (" + ids + ") and replace(receiver_city,N'市',N'') in (N'北京',N'天津',N'上海',N'重庆') and isnull(cContyID,'') = ''");
                        db.SubmitChanges();
                    }
                    // Commit comes only after every insert and region update has succeeded. The
                    // lists are cleared afterwards, while the trades in tradeList keep their
                    // AutoID and child keys.
                    db.Transaction.Commit();
                    orders.Clear();
                    orderArry = null;
                    promotiondetails.Clear();
                    proarr = null;
                }
                catch (Exception ex)
                {
                    // A failure undoes the deletes, gift releases and inserts together, and the
                    // exception then goes to the caller. The input list may still hold the changes
                    // made above, such as removed trades and assigned shop ids.
                    db.Transaction.Rollback();
                    throw ex;
                }
                finally
                {
                    // Runs on success and failure alike. It releases the transaction and the
                    // LinqDB connection, then passes the scratch table name to
                    // EBPubClass.DropTable.
                    db.Transaction.Dispose();
                    db.Connection.Close();
                    EBPubClass.DropTable(tmpTable);
                }
            }
            // Returns the AutoID strings gathered inside the transaction. When an exception is
            // thrown, nothing is returned.
            return list;
        }
    }
}
