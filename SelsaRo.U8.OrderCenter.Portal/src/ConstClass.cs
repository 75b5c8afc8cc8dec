/*
 * Holds the string keys the order portal works with: bill-type codes, column-setting and template
 * group names, API action words and home-page card flags, along with a few mutable static settings
 * shared across the process. The lookup methods turn a TradeEnum value and an enumCardType value
 * into one of these keys using switch or if chains. Inputs they do not match give an empty string
 * or an empty list, never an exception or null. The overloads without a card-type parameter read
 * the static EnumCardType field, so that field must hold the current screen before they are
 * called. Each collection helper builds a new list or dictionary on every call.
 */
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using System;
using System.Collections.Generic;


namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// Every member is const or static, so the class is used by name. Its static fields are
    /// process-wide state: a value written by one screen is what every later reader sees.
    /// </summary>
    public class ConstClass
    {
        /// <summary>
        /// Mutable process-wide flag that starts as false; this class only declares it and never
        /// reads or changes it.
        /// </summary>
        public static bool isLoginBack = false;

        /// <summary>
        /// Static rather than const, so other code can change it at run time. It starts at 18000;
        /// its unit is not fixed anywhere in this class.
        /// </summary>
        public static long waitExitClinet = 18000;
        //单据类型常量
        public const string LanguageSet = "zh";
        /// <summary>
        /// Every trade-or-voucher decision here compares enValue.ToString() with this text. That
        /// covers GetBillNum, GetSetColBiinum, GetSetColGroup, GetBodyList and GetBodyColSet. The
        /// order-side keys are chosen only when the TradeEnum member is named exactly 订单. Renaming
        /// that member, or this text, quietly sends every one of those calls to the voucher side.
        /// </summary>
        public const string TradeType = "订单";
        /// <summary>
        /// The two possible results of GetBillNum: EcTradeorder for the order enum value and
        /// EcTradevouch for any other value.
        /// </summary>
        public const string EcTradeorder = "ec_tradeorder";
        public const string EcTradevouch = "ec_tradevouch";

        /// <summary>
        /// Order-side list keys that GetSetColBiinum chooses by card type: one for the audit
        /// screens, one for the shipping screens, one as the catch-all list.
        /// </summary>
        public const string EcTradeorderlistAudit = "ec_tradeorderlist_audit";
        /// <summary>
        /// The literal ends with a space, and GetSetColBiinum returns that exact text, trailing
        /// space included, for the shipping-side card types.
        /// </summary>
        public const string EcTradeorderlistShip = "ec_tradeorderlist_ship ";
        public const string EcTradeorderlistAll = "ec_tradeorderlist_all";
        /// <summary>
        /// GetSetColBiinum returns this key for the three weighing card types: enum_weight,
        /// CardTypeOrder and 称重换单快递单.
        /// </summary>
        public const string EcTradeWeightList = "ec_TradeWeightList";
        /// <summary>
        /// The only card type that maps to this key is 当前客户电商订单界面, in GetSetColBiinum.
        /// </summary>
        public const string EcTradeCustomerList = "ec_tradecustomerlist_all";

        public const string EcTradeorderlist = "ec_tradeorderlist";
        /// <summary>
        /// GetSetColBiinum returns this for every non-order TradeEnum value, whatever card type is
        /// passed with it.
        /// </summary>
        public const string EcTradevouchlist = "ec_tradevouchlist";
        //以下为模板常量
        public const string EcTradeOrderGroup = "Table_3";
        public const string EcTradeVoucherHead = "ec_tradeorder_head_page_base_info";
        public const string EcTradeVoucherAdress = "ec_tradeorder_head_page_base_address";
        public const string EcTradeVoucherMemo = "ec_tradeorder_head_page_base_memo";
        public const string EcTradeVoucherInvoice = "ec_tradeorder_head_page_base_invoice";
        public const string EcTradeSourceGroup = "Tpl_ec_tradevouchlist_data";
        //字段设置
        public const string Path = "\\SelectFieldInfo\\";
        public const string ConfigPath = "\\ConfigFiles\\";

        /// <summary>
        /// Base-data column groups for the order and voucher headers. Their text follows the same
        /// entity_part_page_section_data pattern as the body groups below.
        /// </summary>
        public const string OrderBaseInfoColset = "ec_tradeorder_base_page_base_data";
        public const string VouchBaseInfoColset = "ec_tradevouch_base_page_base_data";

        /// <summary>
        /// GetBodyList returns these first three together, in this order, for any order-side card
        /// type that is not one of its refund screens. The error-log and current-stock groups
        /// beside them are not returned by any method in this class.
        /// </summary>
        public const string BodyColset = "ec_tradeorder_body_page_base_data";
        public const string OperationColset = "ec_tradeorder_body_page_operation_data";
        public const string PromotionColset = "ec_tradeorder_body_page_promotion_data";
        public const string ErrLogColset = "ec_tradeorder_body_page_errlog_data";
        public const string EcQueryStockColset = "ec_tradeorder_body_page_curstock_data";

        /// <summary>
        /// RefundSourceBody is the body group for the refund-source screen in both GetBodyList and
        /// GetRefundBodyList. RefundOrderBody is the fallback that GetRefundBodyList returns when
        /// no branch matches.
        /// </summary>
        public const string RefundSourceBody = "ec_refundsource_body_page_base_data";
        public const string RefundOrderBody = "ec_refundorder_body_page_base_data";


        /// <summary>
        /// GetBodyList uses this for the TM refund screen. GetRefundBodyList uses it for both TM
        /// refund-source card types, TM退单界面 and TMexchange.
        /// </summary>
        public const string RefundsourceTMBody = "ec_refundsourceTM_body_page_base_data";
        /// <summary>
        /// Its text matches RefundOrderBody and RefundorderGroupNameBody. So when GetRefundBodyList
        /// falls through to its default for the TM in-library screen, it still returns this value.
        /// </summary>
        public const string RefundOrderTMBody = "ec_refundorder_body_page_base_data";//天猫退订单使用通用退订单明细设置

        /// <summary>
        /// GetRefundBodyList returns RefundSourceJDBody for both JD refund-source card types. The
        /// operation group declared beside it is not returned by any method here.
        /// </summary>
        public const string RefundSourceJDBody = "ec_refundsourceJD_body_page_base_data";
        public const string RefundSourceJDOperation = "ec_refundsourceJD_body_page_operation_data";

        /// <summary>
        /// Same text as RefundorderJDGroupNameBody in the group-constants region. GetBodyList and
        /// GetRefundBodyList both return it for the JD in-library screen.
        /// </summary>
        public const string RefundOrderJDBody = "ec_refundorderJD_body_page_base_data";


        /// <summary>
        /// The four voucher-side body groups. GetBodyList returns them together, in this order, for
        /// every non-order TradeEnum value, and it ignores the card type when it does.
        /// </summary>
        public const string BodyColsetSource = "ec_tradevouch_body_page_base_data";
        public const string ServiceSource = "ec_tradevouch_body_page_service_data";
        public const string PromotionSource = "ec_tradevouch_body_page_promotion_data";
        public const string Operation = "ec_tradevouch_body_page_operation_data";

        /// <summary>
        /// GetVoucherBillnum hands out the audit and ship bill numbers; GetAddVoucherBillnum hands
        /// out the add bill number, and only for the audit screen.
        /// </summary>
        public const string EcTradeBillAudit = "ec_tradeorder_audit";
        public const string EcTradeBillShip = "ec_tradeorder_ship";
        public const string EcTradeBillAdd = "ec_tradeorder_add";


        /// <summary>
        /// Template keys come in head and body pairs, and each has a separate model variant.
        /// </summary>
        public const string VoucherHeadTemplate = "voucherHeadTemplate";
        public const string VoucherBodyTemplate = "voucherBodyTemplate";
        public const string VoucherModelHeadTemplate = "voucherModelHeadTemplate";
        public const string VoucherModelBodyTemplate = "voucherModelBodyTemplate";

        public const string LoginInfo = "loginInfo";
        #region 列表字段设置key
        /// <summary>
        /// Keys under which individual grid screens keep their column layouts. Each ends in
        /// _ListColumns, and the refund variants further down add a _refund suffix.
        /// </summary>
        public const string TradeItemAdjust = "ItemAdjust_ListColumns";
        public const string TradeReplaceGiftList = "ReplaceGiftList_ListColumns";
        public const string TradeManualSplit = "ManualSplitTrade_ListColumns";
        public const string TradeHandMerge = "TradeHandMerge_ListColumns";
        public const string TradeSplitItemList = "SplitItemList_ListColumns";
        public const string TradeShipdetailOrderList = "ItemDetail_ListColumns";
        public const string TradeShipdetailShipList = "ShipDetail_ListColumns";

        #endregion
        #region 重量 配货方案
        public const string WeightAndExpressColset = "Weight_ListColumns";

        /// <summary>
        /// 匹配Sku或匹配商品
        /// </summary>
        public const string tradeMatchSku = "tradeMatchSku";

        #endregion
        #region 拆分
        /// <summary>
        /// 按商品分配
        /// </summary>
        public const string SplitBySku = "SplitBySku";//{A12418A7-B92B-4239-8725-A321195606E9} 按商品分配支持比例分配+随机分配
        public const string SplitBySkuNum = "SplitBySkuNum";//按商品分配数量界面使用的单据类型

        /// <summary>
        /// 按方案拆分界面
        /// </summary>
        public const string SplitByPlanXML = "SplitByPlan";
        /// <summary>
        /// 按商品分配界面
        /// </summary>
        public const string SplitBySkuApiConst = "ec_tradeorderlist_all";
        /// <summary>
        /// 按方案拆分过滤条件预存标志
        /// </summary>
        public const string SplitByPlan = "ec_unPickOrderScheme";
        #endregion
        #region{1E8A0ED2-5B9C-420C-BA8F-A906D039CAD7} 订单标记打印界面添加复核及复核后处理
        /// <summary>
        /// 订单复核
        /// </summary>
        public const string OrderInspection = "ec_tradeorder_inspection";
        /// <summary>
        /// 订单分拣复核
        /// </summary>
        public const string OrderSortingInspection = "ec_tradeorder_sinspection";
        /// <summary>
        /// 复核后处理
        /// </summary>
        public const string OpenInspection = "ec_open_inspection";
        #endregion

        #region API类型

        /// <summary>
        /// The action words are mostly lowercase. A constant's name and its text can differ:
        /// ActionTradeshipconfirm holds tradeshipandupload, and ActionTradesingleadd holds
        /// tradeaddone. When tracing a request, search by value rather than by name.
        /// </summary>
        public const string ActionBizapprove = "bizapprove";
        public const string ActionFinapprove = "finapprove";
        public const string ActionUnapprove = "unapprove";
        public const string ActionTradematch = "tradematch";
        public const string ActionTradeopen = "tradeopen";
        public const string ActionTradeclose = "tradeclose";
        public const string ActionTradehold = "tradehold";
        public const string ActionTradeunhold = "tradeunhold";
        /// <summary>
        /// 新版解挂API
        /// </summary>
        public const string ActionTradeunholdnew = "tradeunholdunapprove";

        public const string ActionTradebatchmodify = "tradebatchmodify";
        public const string ActionTraderemark = "traderemark";
        public const string ActionTradeshipconfirm = "tradeshipandupload";//进度打印 + 订单发货 + 物流上传
        public const string ActionTradeshipconfirmLable = "tradeshipconfirmlable";//标记打印+订单发货 + 物流上传
        public const string ActionTradedelete = "tradedelete";
        public const string ActionTradeautomatch = "tradeautomatch";
        public const string ActionTradeweightcalculate = "tradeweightcalculate";
        public const string ActionTradegiftcalculate = "tradegiftcalculate";
        public const string ActionTradeupload = "tradeupload";
        public const string ActionTradeEndUpload = "ecTradeEndUpload";//{AF28C075-E251-4947-8D37-E33E810E61A9}订单后置物流上传，修复订单发货后，根据物流上传规则，通过订单后置物流上传进行订单物流上传的功能
        public const string ActionTradecancelupload = "tradecancelupload";
        public const string ActionTradesinglemodify = "tradesinglemodify";
        /// <summary>
        /// The constant name says single add, but the text sent is tradeaddone, so both forms need
        /// checking when following this action.
        /// </summary>
        public const string ActionTradesingleadd = "tradeaddone";
        public const string ActionGetTradeCode = "gettradecode";
        public const string ActionTradeforceupload = "tradeforceupload";
        public const string ActionSaveshipdetail = "saveshipdetail";
        public const string ActionWaybilltplQuery = "waybilltplquery";
        /// <summary>
        /// {79CF225C-3878-4123-A30D-2DD2C6E31FE7} 顺丰综合服务使用后台子菜单执行物流电子面单API
        /// </summary>
        public const string ActionSFZLtplQuery = "SFZLtplquery";
        public const string ActionWaybilltplpull = "waybilltplpull";
        public const string ActionWaybillget = "waybillget";
        public const string ActionTradeprintstatus = "tradeprintstatus";
        public const string ActionGetshopexpressinfo = "getshopexpressinfo";
        /// <summary>
        /// Actionsourcetradedelete here and ActionSourcetradedelete in the returns region hold the
        /// same text. C# identifiers are case-sensitive, so these are two separate constants with
        /// equal values.
        /// </summary>
        public const string ActionSourcetradeclose = "sourcetradeclose";
        public const string ActionSourcetradeopen = "sourcetradeopen";
        public const string Actionsourcetradedelete = "sourcetradedelete";

        /// <summary>
        /// ActionGetTradeOperation is written in mixed case, unlike most action words in this
        /// region. The casing is part of the value.
        /// </summary>
        public const string ActionGetTradeOperation = "getTradeOperation";
        public const string ActionGetHoldReason = "getreason";

        /// <summary>
        /// 推送全渠道云仓开发
        /// </summary>
        public const string ActionPostTrade2QDY = "PostTrade2QDY";
        /// <summary>
        /// 订单二次推送全渠道云仓
        /// </summary>
        public const string ActionOrderShipAgain2QDY = "orderShipAgain2QDY";
        /// <summary>
        /// 退单二次推送全渠道云仓
        /// </summary>
        public const string ActionRefundInBoundAgain2QDY = "postAgainRefundInbound2QDY";
        /// <summary>
        /// 推送退单到全渠道云仓
        /// </summary>
        public const string ActionPostRefundtoqdy = "postrefundtoqdy";
        /// <summary>
        /// 同步已完成旗标打印信息请求常量
        /// </summary>
        public const string ActionPostUploadFlag = "remarksUpload";

        #endregion

        #region 退换货API

        public const string ActionTradeSourceMatchProduct = "tradeSourceMatchProduct";//匹配商品
        public const string ActionRefundmatch = "refundmatch";//匹配退单
        public const string ActionRefusemoney = "refusemoney";//拒绝退款
        public const string ActionAgreemoney = "agreemoney";//同意退款
        public const string ActionAgreegoods = "agreegoods";//同意退货
        public const string ActionRefusegoods = "refusegoods";//拒绝退货
        /// <summary>
        /// Lowercase save action that sits beside ActionRefundmatch. ActionUpdateSubToken and
        /// ActionQueryAddress follow the same all-lowercase form.
        /// </summary>
        public const string ActionRefundMatchSave = "refundmatchsave";
        public const string ActionUpdateSubToken = "updatesubtoken";
        public const string ActionQueryAddress = "queryaddress";
        public const string ActionReundBatchUpdate = "refundBatchUpdateWarehouse";//退单批量修改
        public const string ActionRefundsourcedelete = "refundsourcedelete";
        /// <summary>
        /// These two values start with a capital letter, unlike most action words in this class.
        /// Their text is kept exactly as written.
        /// </summary>
        public const string ActionRefundOrderAuditing = "RefundOrderAuditing";
        public const string ActionRefundOrderUnAuditing = "RefundOrderUnAuditing";


        public const string ActionRefundsourceopen = "refundsourceopen";// 辅助菜单退单开启
        public const string ActionRefundsourceclose = "refundsourceclose";// 辅助菜单退单关闭

        public const string ActionRefundOrderrefundClose = "refundclose";//退换货中间库单关闭
        public const string ActionRefundOrderrefundOpen = "refundopen";//退换货中间库单开启
        public const string ActionRefundDelete = "refunddelete";//退换货中间库单删除

        /// <summary>
        /// Lowercase counterpart of the ship-confirm actions. HasShipCodeOnlyOneHttpList lists the
        /// matching ServiceIdEnum value Cancelshipconfirm.
        /// </summary>
        public const string ActionCancelshipconfirm = "cancelshipconfirm";

        /// <summary>
        /// Same text as Actionsourcetradedelete in the API-type region.
        /// </summary>
        public const string ActionSourcetradedelete = "sourcetradedelete";
        #endregion
        #region 退货退款单 新退单
        /// <summary>
        /// Starts with a capital letter like the auditing actions, while most of the documented
        /// refund actions that follow start in lower case.
        /// </summary>
        public const string ActionRefundOrderAddSave = "RefundOrderAddSave";

        /// <summary>
        /// 退单修改保存API
        /// </summary>
        public const string ActionRefundModifySave = "refundModifySave";
        /// <summary>
        /// 退换货订单操作日志查询
        /// </summary>
        public const string ActionRefundOrderOperationQuery = "refundOrderOperationQuery";
        /// <summary>
        /// 退换货订单确认收货
        /// </summary>
        public const string ActionRefundShipDetailUp = "refundShipDetail";
        /// <summary>
        /// 退换货订单重新收货
        /// </summary>
        public const string ActionRefundShipDetailDown = "refundShipDetailDown";
        /// <summary>
        /// 退款单收货明细修改保存
        /// </summary>
        public const string ActionRefundShipdetailModifySave = "refundShipdetailModifySave";
        /// <summary>
        /// 退款单确认收货
        /// </summary>
        public const string ActionRefundConfirmInbound = "refundConfirmInbound";
        /// <summary>
        /// 退款单取消确认收货
        /// </summary>
        public const string ActionRefundUnInbound = "refundUnInbound";
        /// <summary>
        /// 退款单确认退款操作
        /// </summary>
        public const string ActionRefundConfirmBackMoney = "refundconfirmbackmoney";
        /// <summary>
        /// 退单配置平台
        /// </summary>
        public const string ActionRefundGetPlatType = "refundgetplattype";
        /// <summary>
        /// 退单 确认退款金额规则
        /// </summary>
        public const string ACtionRefundAgreemoneyRule = "refundagreemoneyrule";
        /// <summary>
        /// 通过退单界面的收货明细表体ID查询收货明细
        /// </summary>
        public const string ActionRefundQueryShipDeatilByBoydId = "refundQueryShipDeatilByBoydId";
        /// <summary>
        /// 退货查询正单赠品
        /// </summary>
        public const string ActionRefundGetGifts = "refundGetGifts";
        /// <summary>
        /// 退单确认引用正单
        /// </summary>
        public const string ActionRefundOrderAddRef = "refundOrderAddRef";
        /// <summary>
        /// 退换货中间库单换货后单据生成
        /// </summary>
        public const string ACtionRefundExchangeTrade = "refundExchangeGenerateTrade";
        /// <summary>
        /// 拆分明细再次保存
        /// </summary>
        public const string ActionRefundSplitLineSave = "refundSplitLineSave";
        /// <summary>
        /// 退单自动匹配
        /// </summary>
        public const string ActionRefundMatchAuto = "refundMatchingByAuto";
        /// <summary>
        /// 退单列表获取索引显示数据
        /// </summary>
        public const string ActionGetIndexData = "getIndexData";
        /// <summary>
        /// 退单列表行指示器重新拆分文件名
        /// </summary>
        public const string RefundSplitLine = "refundSplitLineFileName";
        /// <summary>
        /// 匹配赠品
        /// </summary>
        public const string ActionResolutionService = "resolutionService";
        #endregion

        #region 天猫退换货API
        /// <summary>
        /// 备注
        /// </summary>
        public const string ActionTradeUpDateMemo = "tradeUpDateMemo";
        /// <summary>
        /// 还原退单
        /// </summary>
        public const string ActionConvertTm = "convert";
        /// <summary>
        /// 删除
        /// </summary>
        public const string ActionTmListdelete = "tmListdelete";
        #endregion

        #region 退货退款单JDAPI
        /// <summary>
        /// 删除京东退单API
        /// </summary>
        public const string ActionRefundJdSourcedelete = "sourcedelete";
        /// <summary>
        /// 匹配京东退单API
        /// </summary>
        public const string ActionRefundSourceMatchJD = "sourcematch";
        /// <summary>
        /// 修改接口返回标志API
        /// </summary>
        public const string ActionRefundUpdateIsSucReturn = "refundUpdateIsSucReturn";
        /// <summary>
        /// 生成换货单
        /// </summary>
        public const string ActionRefundExchangeToReturn = "refundExchangeToReturn";
        /// <summary>
        /// 发起场单按TID退货退款操作
        /// </summary>
        public const string ActionRefundOrderBatchAddByTid = "RefundOrderBatchAddByTid";


        #endregion
        #region 模板名常量
        /// <summary>
        /// These have the same text as TradeShipdetailOrderList and TradeShipdetailShipList plus a
        /// _refund suffix, which gives the refund screens keys distinct from the order ones.
        /// </summary>
        public const string RefundShipdetailOrderList = "ItemDetail_ListColumns_refund";
        public const string RefundShipdetailShipList = "ShipDetail_ListColumns_refund";

        public const string RefundAgreeItemSaveName = "RefundAgreeItemName";
        #endregion

        #region 单据响应
        /// <summary>
        /// ResultCode and ExceptionCode are stored as text, not numbers, so a status code is
        /// identified by its string form.
        /// </summary>
        public const string ResultCode = "200";
        //{B343FDE4-7BC0-4E22-81FD-E05B45C7F6B7} XML响应 本期范围内暂不使用code、data字段
        public const string ExceptionCode = "999";
        public const string GetDtName = "Result";

        /// <summary>
        /// The only integer sizes in the region. RowHeightFilter is the smaller of the two.
        /// </summary>
        public const int RowHeight = 30;
        public const int RowHeightFilter = 16;
        #endregion
        #region 单据
        public const string ec_exception_list_billnum = "ec_exception_list";//电商异常修订单界面单据类型编码
        public const string ec_exception_billnum = "ec_exception";           //电商异常管理界面单据类型编码
        public const string ec_notice_list_billnum = "ec_notice_list";
        /// <summary>
        /// Both cache keys are the audit list key EcTradeorderlistAudit with a suffix added:
        /// filterId for the filter id and filterDt for the filter table.
        /// </summary>
        public const string cacheFilterId = "ec_tradeorderlist_auditfilterId";
        public const string cacheFilterDt = "ec_tradeorderlist_auditfilterDt";
    
        #endregion
        #region 单据名称
        /// <summary>
        /// 退单列表
        /// </summary>       
        public const string EcRefund = "ec_refund"; //单据类型编码退单

   
        /// <summary>
        /// Same text as RefundsourceTMlist further down. GetSetColBiinum returns this name for both
        /// TM refund-source card types.
        /// </summary>
        public const string EcRefundsourceTMlist = "ec_refundsourceTMlist";//单据类型编码单据列表--天猫-退换货串表列表


    
        public const string EcRefundJd = "ec_jdrefund";//单据类型编码单据列表--京东-



        //退单
        /// <summary>
        /// 辅助菜单进入退换货列表界面编码
        /// </summary>
        public const string Refundsourcelist = "ec_refundsourcelist";
        /// <summary>
        /// 辅助菜单进入退换货退单界面编码
        /// </summary>
        public const string Refundsource = "ec_refundsource";

        /// <summary>
        /// 退单列表
        /// </summary>
        public const string RefundTradeList = "ec_refundorderlist";
        /// <summary>
        /// 退单卡片
        /// </summary>
        public const string Refundorder = "ec_refundorder";
        /// <summary>
        /// 退货退款单生成界面
        /// </summary>
        public const string RefundorderAdd = "ec_refundorder_add";
        /// <summary>
        /// 退货退款单参照界面
        /// </summary>
        public const string RefundorderRef = "ec_refundorder_ref";
        /// <summary>
        /// 退货退款单批量匹配界面
        /// </summary>
        public const string RefundorderMatch = "ec_refundorder_match";
        /// <summary>
        /// 天猫退单列表 --退换货串表列表
        /// </summary>
        public const string RefundsourceTMlist = "ec_refundsourceTMlist";
        /// <summary>
        /// 天猫退单单据界面
        /// </summary>
        public const string RefundsourceTM = "ec_refundsourceTM";
        /// <summary>
        /// 退换货已中间库单据
        /// </summary>
        public const string RefundOrderTMList = "ec_tmrefundorderlist";
        /// <summary>
        /// 退换货正单据
        /// </summary>
        public const string RefundOrderTM = "ec_tmrefundorder";


        /// <summary>
        /// 京东退单列表 --退换货串表列表
        /// </summary>
        public const string RefundSourceJDList = "ec_refundsourceJDlist";
        /// <summary>
        /// 京东退单单据界面
        /// </summary>
        public const string RefundSourceJD = "ec_refundsourceJD";
        /// <summary>
        /// 退换货已中间库单据
        /// </summary>
        public const string RefundorderJDlist = "ec_refundorderJDlist";
        /// <summary>
        /// 退换货正单据
        /// </summary>
        public const string RefundorderJD = "ec_refundorderJD";


        /// <summary>
        /// Shared mutable map that starts as null. This class never creates or fills it, so
        /// anything reading it must handle null until other code assigns it.
        /// </summary>
        public static Dictionary<string, string> refundModifySavePubts;
        #endregion
        #region 分组常量
        /// <summary>
        /// RefundorderGroupNameBody holds the same text as RefundOrderBody. The JD head and body
        /// names below follow the same pattern with a JD infix.
        /// </summary>
        public const string RefundorderGroupNameHead = "ec_refundorder_head_page_basr_data";
        public const string RefundorderGroupNameBody = "ec_refundorder_body_page_base_data";
        public const string RefundOrderTMGroupNameBody = "ec_tmrefundorder_body_page_base_data";//天猫退换货通用规则

        public const string RefundorderJDGroupNameHead = "ec_refundorderJD_head_page_basr_data";
        public const string RefundorderJDGroupNameBody = "ec_refundorderJD_body_page_base_data";
        #endregion
        #region 下载条件
        /// <summary>
        /// Two keys for saved download conditions: one for trades and one for refunds.
        /// </summary>
        public const string DownloadConditionTrade = "downloadConditionTrade";
        public const string DownloadConditionRefund = "downloadConditionRefund";
        #endregion
        #region 首页跳转卡片标志
        /// <summary>
        /// unapproveToCard holds the same text as ActionUnapprove, so the two are interchangeable
        /// as values even though they sit in different regions.
        /// </summary>
        public const string unapproveToCard = "unapprove";
        public const string finapproveToCard = "finapprvoe";
        public const string shipConfirmToCard = "shipConfirm";
        public const string holdToCard = "hold";
        public const string refundmoneyToCard = "refundmoney";
        public const string refundGoodToCard = "refundgood";
        public const string refundunAuditToCard = "refundunAudit";
        public const string refunduninboundToCard = "refunduninbound";
        public const string exchangeToCard = "exchange";
        public const string unpaymentToCard = "unpayment";
        public const string deliveryWarning = "deliveryWarning";
        public const string refundjduninboundToCard = "refundjduninbound";
        public const string refundjdAuditiToCard = "refundjdauditi";
        public const string UnFinancialExamination = "UnFinancialExamination";
        public const string refundjdexchangeToCard = "refundjdexchange";
        public const string wmsWaitIn = "wmsWaitIn";
        public const string wmsCutOrderFalse = "wmsCutOrderFalse";
        public const string wmsWaitConfirm = "wmsWaitConfirm";
        public const string wmsWaitHouseIn = "wmsWaitHouseIn";
        #endregion
        #region 物流对接 云仓 全渠道
        /// <summary>
        /// Each list or array name pairs with a card name for one logistics, cloud-warehouse or
        /// channel screen. GetDeliverySetColBiinum returns the card side,
        /// GetDeliveryArrySetColBiinum the array side, and GetRefundBodyColGroup the body groups.
        /// </summary>
        public const string DELIVERYORDER = "ec_delivery_order_list";
        public const string DELIVERYORDERARRY = "ec_delivery_order_arry";
        public const string BODYCOLGROUP = "ec_deliveryorde_body_page_base_data";
        public const string REFUNDWMSBODY = "ec_refund_wms_card";
        public const string REFUNDWMSHEAD = "ec_refund_wms_head";
        public const string REFUNDBODYCOLGROUP = "ec_refund_wms_body_page_base_data";
        public const string CHANNELCLOUD = "ec_channeltradelist";
        public const string CHANNELCLOUDBODY = "ec_channeltrade";
        public const string CHANNELCLOUDBODYGROUP = "ec_channeltrade_body_page_base_data";
        public const string CHANNELCLOUDOPERATIONGROUP = "ec_channeltrade_body_page_operation_data";
        public const string CHANNELCLOUDREFUNF = "ec_channelrefundlist";
        public const string CHANNELCLOUDBODYREFUND = "ec_channelrefund";
        public const string CHANNELCLOUDBODYGROUPREFUND = "ec_channelrefund_body_page_base_data";
        public const string CHANNELCLOUDOPERATIONGROUPREFUND = "ec_channelrefund_body_page_operation_data";
        /// <summary>
        /// The SF-prefixed set mirrors the names above with an sf infix. BODYCOLGROUPSF is the
        /// exception: it holds the same text as BODYCOLGROUP.
        /// </summary>
        public const string DELIVERYORDERSF = "ec_sf_delivery_order_list";
        public const string DELIVERYORDERARRYSF = "ec_sf_delivery_order_arry";
        public const string BODYCOLGROUPSF = "ec_deliveryorde_body_page_base_data";
        public const string REFUNDSFWMSBODY = "ec_sf_refund_wms_card";
        public const string REFUNDSFWMSHEAD = "ec_sf_refund_wms_head";
        public const string REFUNDSFBODYCOLGROUP = "ec_sf_refund_wms_body_page_base_data";
        #endregion
        /// <summary>
        /// Returns EcTradeorder when the enum value's name equals TradeType and EcTradevouch
        /// otherwise. There is no third outcome, so any newly added TradeEnum member lands on the
        /// voucher side.
        /// </summary>
        public static string GetBillNum(TradeEnum enValue)
        {
            if (enValue.ToString() == TradeType)
            {
                return EcTradeorder;
            }
            else
                return EcTradevouch;
        }

        /// <summary>
        /// Static and mutable. It starts as RefEnum.Trade, and every caller in the process shares
        /// the same value.
        /// </summary>
        public static RefEnum refEnum = RefEnum.Trade;

        /// <summary>
        /// The current card type used by the parameterless overloads GetAddVoucherBillnum,
        /// GetBodyList(TradeEnum) and GetRefundBodyList(). It starts as None, which none of their
        /// branches match. Until it is set, they return an empty string, their default body-group
        /// list, and RefundOrderBody respectively.
        /// </summary>
        public static CommonCls.Enum.enumCardType EnumCardType = CommonCls.Enum.enumCardType.None;
        public static bool IsRefundCol = false;
        public static bool isCrossCompany = false;
        /// <summary>
        /// Static text that starts as two dashes. Being a field rather than a const, it can be
        /// reassigned at run time.
        /// </summary>
        public static string INDEXTOCARDFlAG = "--";
        /// <summary>
        /// Both counts start at 10. They are static fields, so a change made by one screen applies
        /// to every later reader in the process.
        /// </summary>
        public static int groupReqNum = 10;
        public static int groupReqNum_ReGift = 10;

        /// <summary>
        /// Maps a card type to the bill number of its card view. Audit and financial screens give
        /// EcTradeBillAudit. Shipping, print, list and customer-search screens give
        /// EcTradeBillShip. Each refund screen gives its own code. Where a screen has both a
        /// Chinese enum name and an English alias, both are listed, so either spelling gives the
        /// same answer; for example, TMexchange and TM退单界面 both give RefundsourceTM.
        /// </summary>
        public static string GetVoucherBillnum(CommonCls.Enum.enumCardType _enumCardType)
        {
            // Starts empty. Card types whose case body holds only a break, and the default, return
            // this empty string.
            string strReturn = string.Empty;

            switch (_enumCardType)
            {
                case CommonCls.Enum.enumCardType.审核界面:
                case CommonCls.Enum.enumCardType.tradeaudit:
                case CommonCls.Enum.enumCardType.tradefin:
                    strReturn = EcTradeBillAudit;
                    break;
                // Kept as its own case block, but it assigns the same value as the audit group
                // above, so the split does not change the result.
                case CommonCls.Enum.enumCardType.审核后处理界面:
                    strReturn = EcTradeBillAudit;
                    break;
                case CommonCls.Enum.enumCardType.发货确认界面:
                case CommonCls.Enum.enumCardType.发货后处理界面:
                case CommonCls.Enum.enumCardType.tradeprint:
                case CommonCls.Enum.enumCardType.tradeship:
                case CommonCls.Enum.enumCardType.ShippedDoc:
                case CommonCls.Enum.enumCardType.tradelist:
                case CommonCls.Enum.enumCardType.ServicecustomerSearchTrade:
                    strReturn = EcTradeBillShip;
                    break;
                // This block and the next assign the same EcTradeBillShip as the shipping group
                // above; the separate blocks give no different output.
                case CommonCls.Enum.enumCardType.暂挂后处理界面:
                    strReturn = EcTradeBillShip;
                    break;
                case CommonCls.Enum.enumCardType.已中间库订单界面:
                case CommonCls.Enum.enumCardType.当前客户电商订单界面:
                    strReturn = EcTradeBillShip;
                    break;
                case CommonCls.Enum.enumCardType.退货退款单生成界面:
                case CommonCls.Enum.enumCardType.refundorder:
                    strReturn = Refundorder;
                    break;
                case CommonCls.Enum.enumCardType.退单界面:
                case CommonCls.Enum.enumCardType.refundsource:
                    strReturn = Refundsource;
                    break;
                case CommonCls.Enum.enumCardType.TM退单界面:
                case CommonCls.Enum.enumCardType.TMexchange:
                    strReturn = RefundsourceTM;
                    break;
                case CommonCls.Enum.enumCardType.TM已中间库退换货界面:
                case CommonCls.Enum.enumCardType.refundorderTMExchange:
                    strReturn = RefundOrderTM;
                    break;
                case CommonCls.Enum.enumCardType.京东退单界面:
                case CommonCls.Enum.enumCardType.refundsourceJD:
                    strReturn = RefundSourceJD;
                    break;
                case CommonCls.Enum.enumCardType.京东已中间库退换货界面:
                case CommonCls.Enum.enumCardType.refundorderJD:
                    strReturn = RefundorderJD;
                    break;
                // These platform screen cases break without assigning anything, so they return the
                // empty string exactly as the default does.
                case CommonCls.Enum.enumCardType.VIP订单界面:
                    break;
                case CommonCls.Enum.enumCardType.VIP退换货界面:
                    break;
                case CommonCls.Enum.enumCardType.抖音订单界面:
                    break;
                case CommonCls.Enum.enumCardType.抖音退款单界面:
                    break;
                case CommonCls.Enum.enumCardType.速卖通订单界面:
                    break;
                case CommonCls.Enum.enumCardType.速卖通退款单界面:
                    break;
                default:
                    break;
            }
            return strReturn;
        }

        /// <summary>
        /// Takes no argument and switches on the static EnumCardType. It returns EcTradeBillAdd
        /// only while that field is 审核界面, and an empty string for every other value, including the
        /// initial None.
        /// </summary>
        public static string GetAddVoucherBillnum()
        {
            string strReturn = string.Empty;

            switch (EnumCardType)
            {
                case CommonCls.Enum.enumCardType.审核界面:
                    strReturn = EcTradeBillAdd;
                    break;

                default:
                    break;
            }
            return strReturn;
        }

        /// <summary>
        /// Chooses the column-setting list key for a screen. For any non-order TradeEnum value the
        /// card type is ignored and EcTradevouchlist is returned. For the order value the card type
        /// picks the key. Example: (order value, tradeship) gives EcTradeorderlistShip, and (order
        /// value, 复核界面) gives OrderInspection.
        /// </summary>
        public static string GetSetColBiinum(TradeEnum enValue, CommonCls.Enum.enumCardType _enumCardType)
        {
            string strReturn = string.Empty;
            if (enValue.ToString() == TradeType)
            {
                switch (_enumCardType)
                {
                    case CommonCls.Enum.enumCardType.审核界面:
                    case CommonCls.Enum.enumCardType.审核后处理界面:
                    case CommonCls.Enum.enumCardType.tradeaudit:
                    case CommonCls.Enum.enumCardType.tradefin:
                        strReturn = EcTradeorderlistAudit;
                        break;

                    case CommonCls.Enum.enumCardType.发货确认界面:
                    case CommonCls.Enum.enumCardType.发货后处理界面:
                    case CommonCls.Enum.enumCardType.暂挂后处理界面:
                    case CommonCls.Enum.enumCardType.tradeprint:
                    case CommonCls.Enum.enumCardType.tradeship:
                    case CommonCls.Enum.enumCardType.ShippedDoc:
                        strReturn = EcTradeorderlistShip;
                        break;

                    // 商品匹配界面, further down, returns this same catch-all key as well.
                    case CommonCls.Enum.enumCardType.已中间库订单界面:
                    case CommonCls.Enum.enumCardType.tradelist:
                    case CommonCls.Enum.enumCardType.ServicecustomerSearchTrade:
                        strReturn = EcTradeorderlistAll;
                        break;
                    case CommonCls.Enum.enumCardType.当前客户电商订单界面:
                        strReturn = EcTradeCustomerList;
                        break;
                    case CommonCls.Enum.enumCardType.退货退款单生成界面:
                    case CommonCls.Enum.enumCardType.refundorder:
                        strReturn = RefundTradeList;
                        break;
                    case CommonCls.Enum.enumCardType.退单界面:
                    case CommonCls.Enum.enumCardType.refundsource:
                        strReturn = Refundsourcelist;
                        break;
                    case CommonCls.Enum.enumCardType.商品匹配界面:
                        strReturn = EcTradeorderlistAll;
                        break;
                    case CommonCls.Enum.enumCardType.TM退单界面:
                    case CommonCls.Enum.enumCardType.TMexchange:
                        strReturn = EcRefundsourceTMlist;
                        break;
                    case CommonCls.Enum.enumCardType.TM已中间库退换货界面:
                    case CommonCls.Enum.enumCardType.refundorderTMExchange:
                        strReturn = RefundOrderTMList;
                        break;
                    case CommonCls.Enum.enumCardType.京东退单界面:
                    case CommonCls.Enum.enumCardType.refundsourceJD:
                        strReturn = RefundSourceJDList;
                        break;
                    case CommonCls.Enum.enumCardType.京东已中间库退换货界面:
                    case CommonCls.Enum.enumCardType.refundorderJD:
                        strReturn = RefundorderJDlist;
                        break;
                    // Three card types share the weight list key. Of the methods here, only this
                    // one maps them.
                    case CommonCls.Enum.enumCardType.enum_weight:
                    case CommonCls.Enum.enumCardType.CardTypeOrder:
                    case CommonCls.Enum.enumCardType.称重换单快递单:
                        strReturn = EcTradeWeightList;
                        break;
                    case CommonCls.Enum.enumCardType.复核界面:
                        strReturn = OrderInspection;
                        break;
                    // From here on, each case breaks without assigning, so these screens get an
                    // empty key, as does any card type that is not listed at all.
                    case CommonCls.Enum.enumCardType.VIP订单界面:
                        break;
                    case CommonCls.Enum.enumCardType.VIP退换货界面:
                        break;
                    case CommonCls.Enum.enumCardType.抖音订单界面:
                        break;
                    case CommonCls.Enum.enumCardType.批量修改界面:
                        break;
                    case CommonCls.Enum.enumCardType.一次性编码获取界面:
                        break;
                    case CommonCls.Enum.enumCardType.拆分界面:
                        break;
                    case CommonCls.Enum.enumCardType.拆分还原界面:
                        break;
                    case CommonCls.Enum.enumCardType.退换货生成换货单界面:
                        break;
                    default:
                        break;
                }

                // This return closes the order branch. Without it, control would reach the voucher
                // return below, and every order screen would get EcTradevouchlist.
                return strReturn;
            }
            return EcTradevouchlist;
        }

        /// <summary>
        /// 获取 物流对接 订单 单据编码
        /// </summary>
        /// <param name="cardType"></param>
        /// <returns></returns>
        public static string GetDeliverySetColBiinum(CommonCls.Enum.enumCardType cardType)
        {
            // Six screens, each listed under two enum names, map to their card-level names;
            // GetDeliveryArrySetColBiinum gives the array-level name for the same card type. The
            // switch has no default, so a card type outside these twelve leaves the empty string.
            string strReturn = string.Empty;
            switch (cardType)
            {
                case CommonCls.Enum.enumCardType.物流对接:
                case CommonCls.Enum.enumCardType.QMWMSDelivery:
                    strReturn = DELIVERYORDER;
                    break;
                case CommonCls.Enum.enumCardType.云仓退换货:
                case CommonCls.Enum.enumCardType.QMWMSRefund:
                    strReturn = REFUNDWMSBODY;
                    break;
                case CommonCls.Enum.enumCardType.全渠道订单界面:
                case CommonCls.Enum.enumCardType.ChannelCloud:
                    strReturn = CHANNELCLOUDBODY;
                    break;
                case CommonCls.Enum.enumCardType.全渠道退换货界面:
                case CommonCls.Enum.enumCardType.ChannelCloudRefund:
                    strReturn = CHANNELCLOUDBODYREFUND;
                    break;
                case CommonCls.Enum.enumCardType.云仓退订单物流对接:
                case CommonCls.Enum.enumCardType.SFWMSDelivery:
                    strReturn = DELIVERYORDERSF;
                    break;
                case CommonCls.Enum.enumCardType.云仓退退货退款物流对接:
                case CommonCls.Enum.enumCardType.SFWMSRefund:
                    strReturn = REFUNDSFWMSBODY;
                    break;
            }
            return strReturn;
        }


        /// <summary>
        /// Companion of GetDeliverySetColBiinum over the same twelve card types, returning the
        /// array-level name instead. For example, QMWMSRefund gives REFUNDWMSHEAD here and
        /// REFUNDWMSBODY there.
        /// </summary>
        public static string GetDeliveryArrySetColBiinum(CommonCls.Enum.enumCardType cardType)
        {
            string strReturn = string.Empty;
            switch (cardType)
            {
                case CommonCls.Enum.enumCardType.物流对接:
                case CommonCls.Enum.enumCardType.QMWMSDelivery:
                    strReturn = DELIVERYORDERARRY;
                    break;
                case CommonCls.Enum.enumCardType.云仓退换货:
                case CommonCls.Enum.enumCardType.QMWMSRefund:
                    strReturn = REFUNDWMSHEAD;
                    break;
                case CommonCls.Enum.enumCardType.全渠道订单界面:
                case CommonCls.Enum.enumCardType.ChannelCloud:
                    strReturn = CHANNELCLOUD;
                    break;
                case CommonCls.Enum.enumCardType.全渠道退换货界面:
                case CommonCls.Enum.enumCardType.ChannelCloudRefund:
                    strReturn = CHANNELCLOUDREFUNF;
                    break;
                case CommonCls.Enum.enumCardType.云仓退订单物流对接:
                case CommonCls.Enum.enumCardType.SFWMSDelivery:
                    strReturn = DELIVERYORDERARRYSF;
                    break;
                case CommonCls.Enum.enumCardType.云仓退退货退款物流对接:
                case CommonCls.Enum.enumCardType.SFWMSRefund:
                    strReturn = REFUNDSFWMSHEAD;
                    break;
            }
            return strReturn;
        }
    
        /// <summary>
        /// Lists exactly the twelve card types that the two delivery lookups and
        /// GetRefundBodyColGroup handle, so membership here means those methods return non-empty
        /// results. A new logistics screen must be added here and to all three switches together. A
        /// new list is built on every call.
        /// </summary>
        public static List<CommonCls.Enum.enumCardType> GetWMSCardTypeList()
        {
            List<CommonCls.Enum.enumCardType> strCardTypes = new List<CommonCls.Enum.enumCardType>();
            strCardTypes.Add(CommonCls.Enum.enumCardType.物流对接);
            strCardTypes.Add(CommonCls.Enum.enumCardType.QMWMSDelivery);
            strCardTypes.Add(CommonCls.Enum.enumCardType.云仓退换货);
            strCardTypes.Add(CommonCls.Enum.enumCardType.QMWMSRefund);
            strCardTypes.Add(CommonCls.Enum.enumCardType.全渠道订单界面);
            strCardTypes.Add(CommonCls.Enum.enumCardType.ChannelCloud);
            strCardTypes.Add(CommonCls.Enum.enumCardType.全渠道退换货界面);
            strCardTypes.Add(CommonCls.Enum.enumCardType.ChannelCloudRefund);
            strCardTypes.Add(CommonCls.Enum.enumCardType.云仓退订单物流对接);
            strCardTypes.Add(CommonCls.Enum.enumCardType.SFWMSDelivery);
            strCardTypes.Add(CommonCls.Enum.enumCardType.云仓退退货退款物流对接);
            strCardTypes.Add(CommonCls.Enum.enumCardType.SFWMSRefund);
            return strCardTypes;
        }

        /// <summary>
        /// Returns the body column groups for a logistics card type. The delivery and refund
        /// screens get one group; the channel screens get two, body first and operation second. An
        /// unmatched card type gets an empty list, not null.
        /// </summary>
        public static List<string> GetRefundBodyColGroup(CommonCls.Enum.enumCardType cardType)
        {
            List<string> strBodyColGroup = new List<string>();
            string strReturn = string.Empty;
            switch (cardType)
            {
                case CommonCls.Enum.enumCardType.物流对接:
                case CommonCls.Enum.enumCardType.QMWMSDelivery:
                    strBodyColGroup.Add(BODYCOLGROUP);
                    break;
                case CommonCls.Enum.enumCardType.云仓退换货:
                case CommonCls.Enum.enumCardType.QMWMSRefund:
                    strBodyColGroup.Add(REFUNDBODYCOLGROUP);
                    break;
                case CommonCls.Enum.enumCardType.全渠道订单界面:
                case CommonCls.Enum.enumCardType.ChannelCloud:
                    strBodyColGroup.Add(CHANNELCLOUDBODYGROUP);
                    strBodyColGroup.Add(CHANNELCLOUDOPERATIONGROUP);
                    break;
                case CommonCls.Enum.enumCardType.全渠道退换货界面:
                case CommonCls.Enum.enumCardType.ChannelCloudRefund:
                    strBodyColGroup.Add(CHANNELCLOUDBODYGROUPREFUND);
                    strBodyColGroup.Add(CHANNELCLOUDOPERATIONGROUPREFUND);
                    break;
                case CommonCls.Enum.enumCardType.云仓退订单物流对接:
                case CommonCls.Enum.enumCardType.SFWMSDelivery:
                    strBodyColGroup.Add(BODYCOLGROUPSF);
                    break;
                case CommonCls.Enum.enumCardType.云仓退退货退款物流对接:
                case CommonCls.Enum.enumCardType.SFWMSRefund:
                    strBodyColGroup.Add(REFUNDSFBODYCOLGROUP);
                    break;
            }
            return strBodyColGroup;
        }

        /// <summary>
        /// Returns EcTradeOrderGroup for the order enum value and EcTradeSourceGroup for anything
        /// else; the card type plays no part.
        /// </summary>
        public static string GetSetColGroup(TradeEnum enValue)
        {
            if (enValue.ToString() == TradeType)
            {
                return EcTradeOrderGroup;
            }

            return EcTradeSourceGroup;
        }

        /// <summary>
        /// Passes the static EnumCardType along, so the result depends on whichever screen last set
        /// that field.
        /// </summary>
        public static List<string> GetBodyList(TradeEnum enValue)
        {
            return GetBodyList(enValue, EnumCardType);
        }
        /// <summary>
        /// On the order side, only the Chinese-named refund card types are tested. An alias such as
        /// refundsource is not tested, so it falls to the else branch and gets the three order body
        /// groups. On the voucher side, the card type is ignored and four groups are returned.
        /// Example: (order value, 京东退单界面) gives a one-element list holding RefundSourceJDBody.
        /// </summary>
        public static List<string> GetBodyList(TradeEnum enValue, CommonCls.Enum.enumCardType _enumCardType)
        {
            List<string> l = new List<string>();
            if (enValue.ToString() == TradeType)
            {
                if (_enumCardType == CommonCls.Enum.enumCardType.退单界面)
                {
                    l.Add(RefundSourceBody);
                }
                else if (_enumCardType == CommonCls.Enum.enumCardType.退货退款单生成界面)
                {
                    l.Add(RefundOrderBody);
                }
                else if (_enumCardType == CommonCls.Enum.enumCardType.TM退单界面)
                {
                    l.Add(RefundsourceTMBody);
                }
                else if (_enumCardType == CommonCls.Enum.enumCardType.京东退单界面)
                {
                    l.Add(RefundSourceJDBody);
                }
                else if (_enumCardType == CommonCls.Enum.enumCardType.TM已中间库退换货界面)
                {
                    l.Add(RefundOrderTMBody);
                }
                else if (_enumCardType == CommonCls.Enum.enumCardType.京东已中间库退换货界面)
                {
                    l.Add(RefundOrderJDBody);
                }
                else
                {
                    // Default for every other order-side card type, including None. The list keeps
                    // the three entries in this order.
                    l.Add(BodyColset);
                    l.Add(OperationColset);
                    l.Add(PromotionColset);
                }
            }
            else
            {
                l.Add(BodyColsetSource);
                l.Add(ServiceSource);
                l.Add(PromotionSource);
                l.Add(Operation);
            }
            return l;
        }

        /// <summary>
        /// Reads the static EnumCardType, so it returns RefundOrderBody until that field names a
        /// refund-source or JD screen.
        /// </summary>
        public static string GetRefundBodyList()
        {
            return GetRefundBodyList(EnumCardType);
        }
        /// <summary>
        /// Unlike GetBodyList, each test here accepts both the Chinese name and the English alias.
        /// Anything else falls to RefundOrderBody, including TM已中间库退换货界面. Because RefundOrderTMBody
        /// holds the same text, that screen still gets the key GetBodyList gives it.
        /// </summary>
        public static string GetRefundBodyList(CommonCls.Enum.enumCardType _enumCardType)
        {
            if (_enumCardType == CommonCls.Enum.enumCardType.退单界面 || _enumCardType == CommonCls.Enum.enumCardType.refundsource)
            {
                return RefundSourceBody;
            }
            else if (_enumCardType == CommonCls.Enum.enumCardType.TM退单界面 || _enumCardType == CommonCls.Enum.enumCardType.TMexchange)
            {
                return RefundsourceTMBody;
            }
            else if (_enumCardType == CommonCls.Enum.enumCardType.京东退单界面 || _enumCardType == CommonCls.Enum.enumCardType.refundsourceJD)
            {
                return RefundSourceJDBody;
            }
            else if (_enumCardType == CommonCls.Enum.enumCardType.京东已中间库退换货界面 || _enumCardType == CommonCls.Enum.enumCardType.refundorderJD)
            {
                return RefundOrderJDBody;
            }
            else
            {
                return RefundOrderBody;
            }

        }
        /// <summary>
        /// Single-group counterpart of GetBodyList: it returns the first entry of GetBodyList's
        /// default order list or of its voucher list.
        /// </summary>
        public static string GetBodyColSet(TradeEnum enValue)
        {
            if (enValue.ToString() == TradeType)
            {
                return BodyColset;
            }
            return BodyColsetSource;
        }
        #region 已被迁移至服务端配置
        /// <summary>
        /// Maps switch names to setting codes. Several keys share a code, which a Dictionary allows
        /// because only keys need to be unique. Adding an existing key again would make Add throw
        /// ArgumentException. A new dictionary is returned on each call.
        /// </summary>
        public static Dictionary<string, string> GetSysSwitchDic()
        {
            Dictionary<string, string> strSwitch = new Dictionary<string, string>();

            strSwitch.Add("bSensitiveDataEncryption", "bo0111");
            strSwitch.Add("isGiftCal", "bo0118");
            strSwitch.Add("isTransTradeByCainiaoShip", "bo0111");
            strSwitch.Add("TradeOrderAuth", "so0101");
            strSwitch.Add("isAuditByMQ", "so0101");

            return strSwitch;
        }
        #region 已被迁移至服务端配置
        /// <summary>
        /// Holds only the isGiftCal entry, with the same code it has in GetSysSwitchDic. It is
        /// rebuilt on every call.
        /// </summary>
        public static Dictionary<string, string> GetisGiftSwitch()
        {
            Dictionary<string, string> isGiftSwitch = new Dictionary<string, string>();
            isGiftSwitch.Add("isGiftCal", "bo0118");
            return isGiftSwitch;
        }
        #endregion

        /// <summary>
        /// Names the four receiver contact columns. The list is rebuilt on every call, so a caller
        /// can change its copy without affecting other callers.
        /// </summary>
        public static List<string> GetbSensitiveDataEncryptionList()
        {
            List<string> SensitiveDataEncryptionList = new List<string>();

            SensitiveDataEncryptionList.Add("receiver_name");
            SensitiveDataEncryptionList.Add("receiver_address");
            SensitiveDataEncryptionList.Add("receiver_mobile");
            SensitiveDataEncryptionList.Add("receiver_phone");

            return SensitiveDataEncryptionList;
        }

        #region 已被迁移至服务端配置
        /// <summary>
        /// 获取交易单影响差异处理字段
        /// </summary>
        /// <returns></returns>
        public static List<string> GetTradeUpdateDateType()
        {
            // The collection initializer builds eighteen field names. All of them except
            // iEBPlatDiscount and express_agency_fee also appear in the totals GetSumItem returns
            // for the audit screens.
            List<string> TradeUpdateDateTypeList = new List<string>() { "total_num", "total_fee", "payment",
                "discount_fee", "adjust_fee", "post_fee", "order_tax_fee", "iEBPlatDiscount",
                "coupon_card", "coupon_point", "coupon_ticket", "express_agency_fee","stored_card_pay",
                "stored_card_discount","insale_sc_refund","insale_sc_disrefund","aftersale_sc_refund","aftersale_sc_disrefund"
            };
            return TradeUpdateDateTypeList;
        }
        #endregion

        /// <summary>
        /// 未提单不允许执行ship_code数据单独执行的单个http请求列表
        /// </summary>
        /// <returns></returns>
        public static List<ServiceIdEnum> HasShipCodeOnlyOneHttpList()
        {
            // Nine ServiceIdEnum values. The list holds enum members, not the action strings
            // declared above, so membership has to be checked with ServiceIdEnum values.
            List<ServiceIdEnum> serviceIdList = new List<ServiceIdEnum>();
            serviceIdList.Add(ServiceIdEnum.Bizapprove);
            serviceIdList.Add(ServiceIdEnum.Finapprove);
            serviceIdList.Add(ServiceIdEnum.Cancelshipconfirm);
            serviceIdList.Add(ServiceIdEnum.Tradeshipconfirm);//进度打印 + 订单发货 + 物流上传
            serviceIdList.Add(ServiceIdEnum.TradeshipconfirmByLabel);//标记发货+订单发货 + 物流上传
            serviceIdList.Add(ServiceIdEnum.Tradeunhold);
            serviceIdList.Add(ServiceIdEnum.TradeunholdNew);
            serviceIdList.Add(ServiceIdEnum.Tradeupload);
            serviceIdList.Add(ServiceIdEnum.UnBizapprove);
            return serviceIdList;
        }

        #endregion

        /// <summary>
        /// 获取报表列表名
        /// </summary>
        /// <returns></returns>
        public static List<string> GetReportList()
        {
            // Returns a new, empty list on every call, so a caller can add to it without affecting
            // anyone else.
            List<string> list = new List<string>();
            return list;
        }

        #region 列表模板名称区分业务
        public static string getSimpleListName(EnumListType _enumlisttype)
        {
            // Only EnumListType.关联Sku is mapped, to tradeMatchSku. Every other list type gives an
            // empty string.
            string strReturn = string.Empty;
            switch (_enumlisttype)
            {
                case EnumListType.关联Sku:
                    strReturn = tradeMatchSku;
                    break;
                default:
                    break;
            }
            return strReturn;
        }
        #endregion

        #region  集中获取单据汇总的字段

        /// <summary>
        /// 根据单据类型，返回功能点汇总的数据项
        /// </summary>
        /// <param name="_enumcardtype"></param>
        /// <returns></returns>
        public static List<string> GetSumItem(CommonCls.Enum.enumCardType _enumcardtype)
        {
            // Each case adds one fixed array of field names. A card type that is not listed gets
            // an empty list. AddRange keeps repeats, so the refund group gives 11 entries but only
            // 9 distinct names, with payment appearing three times.
            List<string> field = new List<string>();

            switch (_enumcardtype)
            {
                // The split screen sums per-line num rather than total_num. It also includes
                // payment-channel fields such as buyer_cod_payment and credit_card_fee, which the
                // other groups do not sum.
                case enumCardType.拆分界面:
                    string[] part0 = { "num", "total_fee", "discount_fee", "adjust_fee", "post_fee", "coupon_point"
                                  , "coupon_ticket", "coupon_card", "invoice_amount", "credit_card_fee", "stored_card_pay"
                                  , "stored_card_discount", "buyer_cod_payment", "buyer_cod_fee", "service_fee"
                                  , "other_discount_fee", "payment", "order_tax_fee"
                                  };
                    field.AddRange(part0);
                    break;

                //审核界面
                case enumCardType.审核界面:
                case enumCardType.审核后处理界面:
                case enumCardType.发货确认界面:
                case enumCardType.发货后处理界面:
                case enumCardType.暂挂后处理界面:
                case enumCardType.已中间库订单界面:
                    //所有汇总字段都是在这里填的，有则填，无则不填
                    string[] part1 = { "ipackagecnt","total_num","total_fee","discount_fee","adjust_fee","payment"
                                  , "post_fee","order_tax_fee","coupon_point","coupon_ticket","coupon_card"
                                  ,"iweight","coupon_fee","stored_card_pay","stored_card_discount","insale_sc_refund","insale_sc_disrefund"
                                  ,"aftersale_sc_refund","aftersale_sc_disrefund","orderSumVolume"
                                  };
                    // Six order screens share this one set of twenty totals, which includes
                    // package count, weight and volume fields alongside the amounts.
                    field.AddRange(part1);
                    break;

                // Only the Chinese-named refund card types are listed, so an alias such as
                // refundorder or refundsourceJD gets no totals.
                case enumCardType.退货退款单生成界面:
                case enumCardType.退单界面:
                case enumCardType.TM退单界面:
                case enumCardType.京东退单界面:
                case enumCardType.京东已中间库退换货界面:
                    string[] part2 = { "refundNum", "refund_num", "payment", "total_fee", "refund_fee", "payment"
                                  , "payment", "num", "refundFee", "stored_card_refund", "stored_card_disrefund"
                                  };
                    field.AddRange(part2);
                    break;
            }
            // Returned even when no case matched. The method never returns null.
            return field;
        }
        #endregion

    }

 
}
