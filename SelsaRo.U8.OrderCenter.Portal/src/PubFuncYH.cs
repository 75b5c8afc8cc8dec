/*
 * Builds request bodies for the order and refund server, posts them through the shared HttpHelper,
 * and hands the raw response text back to callers. OmsHttpRequest maps each ServiceIdEnum value to
 * one poster and a fixed action string, and each poster fills billnum, action, ids and partParam
 * as it needs. Login and setLogin store the server address and token in static properties, and
 * getUserOrgs fills the user name, admin flag, menu codes and org list. The refund posters all
 * read the static refundParamsDic, so whatever a caller leaves in it goes out with later refund
 * requests. The rest converts XML to a DataTable, builds SQL text for account settings, plays WAV
 * cues and closes the splash form.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraSplashScreen;
using SelsaRo.U8.OrderCenter.Portal.Model;
using System.IO;
using System.Data;
using System.Xml;
using System.Reflection;
using log4net;

using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.Portal.Weight;
using SelsaRo.U8.OrderCenter.VoucherControl;
using System.Speech.Synthesis;
using System.Net.Sockets;
using System.Text;
using System.Security.Cryptography;
using System.Timers;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// Static helper shared by the whole client. Every Oms request here builds a dictionary and
    /// posts it to a server path. Most requests go to "/billoperation/doaction", where "billnum"
    /// picks the bill type and "action" picks the operation. Login state (TOKEN, url, user, orgs,
    /// rights) is kept in static properties, so it is shared process-wide. The exceptions are
    /// errmessage and MultiUserInfos, which are per instance.
    /// </summary>
    public class PubFuncYH
    {
        #region 属性

        /// <summary>
        /// Private to this class. Only PlaySound reads or assigns it, and it stays null until the
        /// first sound file is found on disk.
        /// </summary>
        private static System.Media.SoundPlayer sp;

        public static SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper = new HttpHelper.HttpHelper();
        public static bool IsHttps = false;
        public static bool IsUseProxy = false;
        /// <summary>
        /// Read once when the type is initialized, so it is the executable's folder and does not
        /// follow later changes of the working directory. PlaySound builds its path from the
        /// working directory, not from this value.
        /// </summary>
        public static readonly string StartupPath = Application.StartupPath;
        /// <summary>
        /// Folder under the startup path for selected-field files. It ends with a slash, so file
        /// names can be appended directly.
        /// </summary>
        public static readonly string SelectFieldInfoPath = StartupPath + "/SelectFieldInfo/";

        /// <summary>
        /// 排序的标准
        /// </summary>
        public static string SortFilterString { get; set; }

        /// <summary>
        /// 排序对应的字段
        /// </summary>
        public static string SortFildKey { get; set; }

        /// <summary>
        /// 当前要排序的列
        /// </summary>
        public static List<GridColumn> SortList { get; set; }

        /// <summary>
        /// token
        /// </summary>
        public static string SessionId { get; set; }

        /// <summary>
        /// A successful Login sets it from the helper's token, and setLogin sets it directly from
        /// its argument. getUserOrgs puts it into its failure text so the token that was used can
        /// be seen.
        /// </summary>
        public static string TOKEN { get; set; }

        /// <summary>
        /// getUserOrgs fills it from root/data/name. When that node is missing it is set to empty
        /// text, not left null.
        /// </summary>
        public static string userName { get; set; }

        //是否admin 管理员——有所有权限，不需要角色授权
        public static bool bAdmin { get; set; }

        /// <summary>
        /// 保存当前用户角色所拥有的菜单菜单名称列表
        /// </summary>
        public static List<String> authCodeList { get; set; }

        /// <summary>
        /// 用户所拥有的组织列表json字符串 [{"org":"100","org_name":"这是默认组织"},{"org":"200","org_name":"上海组织"}]
        /// </summary>
        public static string userOrg { get; set; }

        //登陆时的组织id
        public static string LoginOrg { get; set; }

        public static string curOrg { get; set; }

        /// <summary>
        /// 记录登录错误提示
        /// </summary>
        public string errmessage { get; set; }

        /// <summary>
        /// Shared extra data for refund-type requests. See PostRefundHandle for when it is sent.
        /// </summary>
        public static Dictionary<string, object> refundParamsDic = new Dictionary<string, object>();
        /// <summary>
        /// Login and setLogin assign it, GetOriUrl and GetUrl return it, and getUserOrgs quotes it
        /// in its failure text. Inside GetDTBySql and the other SQL helpers a parameter named url
        /// hides this property, so they use only the address they are given.
        /// </summary>
        public static string url { get; set; }

        public static string ShopAuthString { get; set; }

        public static string WareAndInvAuthString { get; set; }

        public static string WareAuthString { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly can assign it.
        /// </summary>
        public static object statesLocker { get; internal set; }
        /// <summary>
        /// Result of the last refund match or split save, set from the response text.
        /// </summary>
        public static bool brefundsave { get; set; }

        /// <summary>
        /// 当用户在多个组织时返回信息
        /// </summary>
        public MultiUserInfo MultiUserInfos { get; set; }

        #endregion

        #region Oms请求方法

        /// <summary>
        /// 根据不同的服务调用oms的redm接口
        /// </summary>
        /// <param name="serviceId">操作类型</param>
        /// <param name="idsStr">订单Id集合</param>        
        /// <param name="partParam">参考参数</param>
        /// <param name="reserveDic">拆单等方法对应的参数</param>    
        /// <returns></returns>
        public static string OmsHttpRequest(ServiceIdEnum serviceId, string idsStr, Dictionary<string, string> partParam, Dictionary<string, object> reserveDic)
        {
            String result = string.Empty;
            // A serviceId not listed here sends nothing and returns an empty string.
            switch (serviceId)
            {
                case ServiceIdEnum.Tradeupload:
                    // Each case passes idsStr and partParam through unchanged and fixes the action
                    // text the server receives. The enum name and the action text often differ:
                    // Tradeshipconfirm sends tradeshipandupload, and Tradeupload sends
                    // tradeupload.
                    result = PostTradeupload(idsStr, "tradeupload", partParam);
                    break;
                // Auto combine and cancel combine post to their own paths, combineByAuto and
                // cancelCombine, and send no action key at all.
                case ServiceIdEnum.TradeCombineByAuto: //自动合单
                    result = PostCombineByAuto(idsStr, partParam);
                    break;
                case ServiceIdEnum.Tradeshipconfirm://批量确认发货
                    result = PostTradeShipconfirm(idsStr, "tradeshipandupload", partParam);
                    break;
                case ServiceIdEnum.TradeshipconfirmByLabel:
                    // Label-based ship confirm sends the action text tradeshipconfirmlable exactly
                    // as spelled here, through a poster whose body matches the plain ship confirm.
                    result = PostTradeShipconfirmByLabel(idsStr, "tradeshipconfirmlable", partParam);
                    break;
                case ServiceIdEnum.Bizapprove:// 批量业务审核
                    // Business approve forwards reserveDic as externalData. Financial approve
                    // below uses the overload that sends no externalData.
                    result = PostTradeApprove(idsStr, "bizapprove", partParam, reserveDic);
                    break;
                case ServiceIdEnum.Finapprove://批量财务审核
                    result = PostTradeApprove(idsStr, "finapprove", partParam);
                    break;
                case ServiceIdEnum.Tradeautomatch://自动匹配关联源单
                    // Automatic matching and manual matching below both post under ec_tradeorder.
                    // Only the action text, tradeautomatch or tradematch, tells them apart.
                    result = PostTradeautomatch(idsStr, "tradeautomatch", partParam);
                    break;
                case ServiceIdEnum.Tradecancelupload://取消传wms
                    result = PostTradecancelupload(idsStr, "tradecancelupload", partParam);
                    break;
                case ServiceIdEnum.TradeCancelCombine://取消合单
                    result = PostCancelCombine(idsStr, partParam);
                    break;
                case ServiceIdEnum.Tradeopen://开启
                    result = PostTradeOPen(idsStr, "tradeopen", partParam);
                    break;
                case ServiceIdEnum.Tradeclose://关闭
                    result = PostTradeClose(idsStr, "tradeclose", partParam);
                    break;
                case ServiceIdEnum.Tradeunhold://解挂
                    result = PostTradeUnhold(idsStr, "tradeunhold", partParam);
                    break;
                case ServiceIdEnum.TradeunholdNew:
                    // Sends action tradeunholdunapprove and forwards reserveDic as externalData.
                    // The older Tradeunhold case sends no externalData. Both send path 0.
                    result = PostTradeUnholdNew(idsStr, "tradeunholdunapprove", partParam, reserveDic);
                    break;
                case ServiceIdEnum.Tradedelete://删除
                    result = PostTradedelete(idsStr, "tradedelete", partParam);
                    break;
                case ServiceIdEnum.Cancelshipconfirm:
                    result = PostCancelshipconfirm(idsStr, "cancelshipconfirm", partParam);
                    break;
                case ServiceIdEnum.Tradeforceupload:
                    result = PostTradeforceupload(idsStr, "tradeforceupload", partParam);
                    break;
                case ServiceIdEnum.Sourcetradedelete://删除源单
                    // Order delete and source delete share PostTradedelete and differ only in the
                    // action text, so the source delete is also posted under billnum
                    // ec_tradeorder.
                    result = PostTradedelete(idsStr, "sourcetradedelete", partParam);
                    break;
                case ServiceIdEnum.Sourcetradeopen://开启源单
                    // Source open and close reuse the order open and close posters with a
                    // sourcetrade action, so they too go out under ec_tradeorder rather than a
                    // refund billnum.
                    result = PostTradeOPen(idsStr, "sourcetradeopen", partParam);
                    break;
                case ServiceIdEnum.Sourcetradeclose://源单关闭
                    result = PostTradeClose(idsStr, "sourcetradeclose", partParam);
                    break;
                case ServiceIdEnum.Refusemoney://驳回退款
                    // Every case routed to PostRefundHandle goes out under billnum ec_refund and
                    // also carries refundParamsDic as externalData whenever that shared dictionary
                    // holds any key.
                    result = PostRefundHandle(idsStr, "refusemoney", partParam);
                    break;
                case ServiceIdEnum.PostTrade2QDY:
                    // The two order channel pushes use billnum ec_tradeorder. The action texts
                    // differ in case, PostTrade2QDY against orderShipAgain2QDY, and are sent
                    // exactly as written.
                    result = PostChannelPush(idsStr, "PostTrade2QDY", partParam);
                    break;
                case ServiceIdEnum.OrderShipAgain2QDY:
                    result = PostChannelPush(idsStr, "orderShipAgain2QDY", partParam);
                    break;
                case ServiceIdEnum.RefundInBoundAgain2QDY:
                    result = PostChannelRefundPush(idsStr, "postAgainRefundInbound2QDY", partParam);
                    break;
                case ServiceIdEnum.PostTradeToQDY:
                    // Although the enum name mentions a trade, this case goes to the refund
                    // channel poster with action postrefundtoqdy, so the ids are read under
                    // billnum ec_refund.
                    result = PostChannelRefundPush(idsStr, "postrefundtoqdy", partParam);
                    break;
                case ServiceIdEnum.PostTradeWeightCalculate:
                    // Weight calculation and gift calculation share one poster, and the action
                    // text is the only difference between the two requests.
                    result = PostTradeWeightCalculate(idsStr, "tradeweightcalculate", partParam);
                    break;
                case ServiceIdEnum.tradegiftcalculate:
                    result = PostTradeWeightCalculate(idsStr, "tradegiftcalculate", partParam);
                    break;

                case ServiceIdEnum.PostSplitByLarge:
                    // Split and adjust services read their arguments from reserveDic. A null
                    // reserveDic or a missing "type", "action" or "data" key throws before any
                    // request is sent.
                    result = PostSplitByLarge(idsStr, reserveDic["type"].ToString(), reserveDic["data"].ToString(), partParam);
                    break;
                case ServiceIdEnum.PostSplitBySku://按商品拆单
                    // The SKU, SKU-count and stock-out splits read action and data from
                    // reserveDic, while the large split reads type and sends it as the action.
                    // Both values are turned into text with ToString, so a key that is present
                    // with a null value throws NullReferenceException before anything is posted.
                    result = PostSplitBySku(idsStr, reserveDic["action"].ToString(), reserveDic["data"].ToString(), partParam);
                    break;
                case ServiceIdEnum.PostSplitBySkuNum://按SKU数量拆单
                    result = PostSplitBySkuNum(idsStr, reserveDic["action"].ToString(), reserveDic["data"].ToString(), partParam);
                    break;
                case ServiceIdEnum.PostSplitByStockOut://暂时发货拆单
                    result = PostSplitByStockOut(idsStr, reserveDic["action"].ToString(), reserveDic["data"].ToString(), partParam);
                    break;
                case ServiceIdEnum.PostGoodsAdjust://商品调换
                    // Goods and gift adjust read only data from reserveDic. Their posters send it
                    // under the key data, not externalData, and post to goodsAdjust or giftAdjust
                    // instead of doaction.
                    result = PostGoodsAdjust(idsStr, reserveDic["data"].ToString(), partParam);
                    break;
                case ServiceIdEnum.PostGiftAdjust://赠品调换
                    result = PostGiftAdjust(idsStr, reserveDic["data"].ToString(), partParam);
                    break;

                case ServiceIdEnum.Tradematch://手工匹配关联源单
                    result = PostTradeMatch(idsStr, "tradematch", partParam);
                    break;
                case ServiceIdEnum.refundConfirmInbound://确认入库
                    result = PostRefundHandle(idsStr, "refundConfirmInbound", partParam);
                    break;
                case ServiceIdEnum.refundUnInbound://取消入库
                    result = PostRefundHandle(idsStr, "refundUnInbound", partParam);
                    break;
                case ServiceIdEnum.sourcedeletejd:
                    // These two values post under billnum ec_jdrefund with actions sourcedelete
                    // and sourcematch. sourcematch is one of the three actions that add dataType
                    // hand in that poster.
                    result = PostRefundJDHandle(idsStr, "sourcedelete", partParam);
                    break;
                case ServiceIdEnum.sourcematchjd:
                    result = PostRefundJDHandle(idsStr, "sourcematch", partParam);
                    break;
                case ServiceIdEnum.refundsourceopen:
                    result = PostRefundHandle(idsStr, "refundsourceopen", partParam);
                    break;
                case ServiceIdEnum.refundsourceclose:
                    result = PostRefundHandle(idsStr, "refundsourceclose", partParam);
                    break;
                case ServiceIdEnum.tmListdelete:
                    // tmListdelete and converttm post under billnum ec_refundsourceTMlist.
                    // converttm sends the action convert, which makes the poster add dataType
                    // hand.
                    result = PostRefundTMHandle(idsStr, "tmListdelete", partParam);
                    break;
                case ServiceIdEnum.converttm:
                    result = PostRefundTMHandle(idsStr, "convert", partParam);
                    break;
                case ServiceIdEnum.refunddelete:
                    result = PostRefundHandle(idsStr, "refunddelete", partParam);
                    break;
                case ServiceIdEnum.RefundOrderUnAuditing:
                    result = PostRefundHandle(idsStr, "RefundOrderUnAuditing", partParam);
                    break;
                case ServiceIdEnum.RefundOrderAuditing:
                    result = PostRefundHandle(idsStr, "RefundOrderAuditing", partParam);
                    break;
                case ServiceIdEnum.refundopen:
                    result = PostRefundHandle(idsStr, "refundopen", partParam);
                    break;
                case ServiceIdEnum.refundclose:
                    result = PostRefundHandle(idsStr, "refundclose", partParam);
                    break;
                case ServiceIdEnum.refundsourcedelete:
                    result = PostRefundHandle(idsStr, "refundsourcedelete", partParam);
                    break;
                case ServiceIdEnum.refundMatchingByAuto:
                    // refundMatchingByAuto is one of the three action texts for which
                    // PostRefundHandle adds dataType hand to the body.
                    result = PostRefundHandle(idsStr, "refundMatchingByAuto", partParam);
                    break;
                //直接完结
                case ServiceIdEnum.TradeEndUpload:
                    // The direct-finish action is sent as ecTradeEndUpload under ec_tradeorder,
                    // with partParam and no externalData.
                    result = PostTradeEndupload(idsStr, "ecTradeEndUpload", partParam);
                    break;
                case ServiceIdEnum.RefundBatchUpdate:
                    // Forwards reserveDic as externalData under billnum ec_refund. When reserveDic
                    // is null, the key is still added and its value is null.
                    result = PostRefundBatchUpdate(idsStr, "refundBatchUpdateWarehouse", partParam, reserveDic);
                    break;
                case ServiceIdEnum.RefundOrderBatchAddRef:
                    // Unlike the others, this call passes no partParam and puts the action first
                    // in the argument order.
                    result = PostRefundOrderBatchRef("RefundOrderBatchAddByTid", idsStr, null);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 平台推渠道
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="action"></param>
        public static string PostChannelPush(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The body has four keys: billnum, action, ids and partParam. The order operations
            // further down use the same shape.
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // Every request in this class passes an empty string as the first argument. The reply
            // comes back as unparsed text for the caller to read.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        public static string PostChannelRefundPush(string ids, string action, Dictionary<string, string> partParam)
        {
            // Same body as PostChannelPush except billnum ec_refund, so the ids given here must be
            // refund ids.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        public static string searchTradeByTidRule(string tid)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Looks up a single tid under the key id, not ids, and sends no partParam. The refund
            // billnum scopes the search.
            dic.Add("billnum", "ec_refund");
            dic.Add("action", "searchTradeByTidRule");
            dic.Add("id", tid);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        /// <summary>
        /// 获取模板，返回模板文件流
        /// </summary>
        /// <param name="billno">模板单据类型</param>
        public static byte[] OmsPostTemplateFile(string billno)
        {
            // A thin wrapper. The bytes come straight from PostSaveTemplateFile with no check, so
            // a caller gets exactly what OMSPostBytes returns.
            byte[] result = PostSaveTemplateFile(billno);
            return result;
        }


        /// <summary>
        /// 获取WEB-SHOT开关配置
        /// </summary>
        /// <param name="groupCode"></param>
        /// <param name="fieldname"></param>
        public static string GetSysSwitch(string groupCode, string fieldname)
        {
            Dictionary<string, string> externalData = new Dictionary<string, string>();
            externalData.Add("groupCode", groupCode);
            externalData.Add("fieldname", fieldname);
            // groupCode and fieldname travel inside externalData as a string dictionary. No ids or
            // partParam are sent, and the action is always getSysOption.
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", "getSysOption" }, { "externalData", externalData } };
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        //获取当前单据所有可用视图——PC调用
        public static string OmsGetView(string billnum)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", billnum);
            string URL = "/bill/getview";
            // Uses OMSPost rather than OMSPostReturnJson. OmsGetViewRetrunJson below posts the
            // identical body to the identical path through the JSON variant.
            return HttpHelper.HttpHelper.OMSPost("", URL, externalData);
        }

        /// <summary>
        /// 获取当前单据所有可用视图——PC调用
        /// </summary>
        /// <param name="billnum"></param>
        /// <returns></returns>
        public static string OmsGetViewRetrunJson(string billnum)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", billnum);
            string URL = "/bill/getview";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        //获取当前单据所有可用视图、动态表单模型——PC调用
        public static string OmsGetViewAndModelRetrunJson(string billnum)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", billnum);
            string URL = "/bill/getviewandmodel";
            // Same one-key body as the view requests, sent to /bill/getviewandmodel. The caller
            // gets the raw reply text back.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, externalData);
        }

        /// <summary>
        /// 保存列视图布局
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string OmsPostSetCol(object obj)
        {
            String URL = "/omsbillmeta/groupset";
            // obj is the whole request body, so its serialized shape is entirely up to the caller.
            // Nothing here adds billnum or any other key.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, obj);
        }

        /// <summary>
        /// 获取列视图布局信息
        /// </summary>
        /// <param name="billnum"></param> 
        public static string OmsGetSetCol(string billnum, String group)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            // The column layout endpoints expect the key billno, not billnum as the view and
            // detail requests use.
            externalData.Add("billno", billnum);
            externalData.Add("group", group);
            String URL = "/omsbillmeta/omsgroup";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, externalData);
        }

        /// <summary>
        /// 获取用户默认列视图布局信息
        /// </summary>
        /// <param name="billnum">单据类型</param>
        /// <param name="group">视图</param>
        /// <param name="tplid">列视图布局id，默认null</param>
        public static string OmsGetSetDefaultCol(string billnum, string group, string tplid)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billno", billnum);
            externalData.Add("group", group);
            String URL = "/omsbillmeta/restoreUserSet";
            // The body carries only billno and group. The layout to restore is whatever the server
            // stores for this bill and group.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, externalData);
        }

        /// <summary>
        /// 获取单据表头和表体默认视图下的列布局，用于动态布局时使用
        /// </summary>
        /// <param name="billnum">单据类型</param>
        public static string OmsGetVoucherSetCol(string billnum)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billno", billnum);
            string getcolset = "/omsbillmeta/getcolset";
            // Also keyed by billno. No group is sent, so the server answers for the bill's default
            // views of both header and body.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",getcolset, externalData);
        }

        /// <summary>
        /// 根据主键打开明细界面
        /// </summary>
        /// <param name="id"></param>
        /// <param name="biinum"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static string OmsGetHeadAndBodyData(string id, string biinum, string flag)
        {
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            // flag is wrapped in its own partParam dictionary, so the server receives
            // partParam.flag next to billnum and id.
            partParam.Add("flag", flag);
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", biinum);
            externalData.Add("id", id);
            externalData.Add("partParam", partParam);
            string vouchdetail = "/bill/vouchdetail";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",vouchdetail, externalData);
        }

        /// <summary>
        /// 根据主键打开明细/模板界面
        /// </summary>
        /// <param name="id"></param>
        /// <param name="biinum"></param>
        /// <returns></returns>
        public static string OmsGetHeadAndBodyData(string id, string biinum)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", biinum);
            externalData.Add("id", id);
            // The two-argument overload posts to the same path with the same billnum and id, but
            // without partParam.
            string URL = "/bill/vouchdetail";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 根据主键打开明细界面
        /// </summary>
        /// <param name="id"></param>
        /// <param name="biinum"></param>
        /// <returns></returns>
        public static string OmsGetHeadAndBodyDataSF(string id, string biinum)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", biinum);
            // The value passed as id is sent under cshipcode instead of id, so the detail is
            // looked up by that code.
            externalData.Add("cshipcode", id);
            string URL = "/bill/vouchdetail";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 导出单据界面数据
        /// </summary>
        /// <returns></returns>
        public static string OmsDownLoad(Dictionary<string, object> objParams)
        {
            string URL = "/switch/download";
            // objParams is sent as the whole body. The refund export further down posts to
            // /switch/downloadrefund and wraps failures.
            string json = HttpHelper.HttpHelper.OMSPostReturnJson("",URL, objParams);
            return json;
        }

        #region 数据操作

        /// <summary>
        /// 批量审核操作
        /// </summary>
        /// <param name="ids">单据ID集合</param>
        /// <param name="action">操作</param>
        /// <param name="partParam">参考参数</param>
        public static string PostTradeApprove(string ids, string action, Dictionary<string, string> partParam, Dictionary<string, object> reserdic)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            // externalData is added even when reserdic is null, in which case the key is present
            // with a null value.
            dic.Add("externalData", reserdic);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string PostTradeApprove(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            // The overload that financial approve uses through OmsHttpRequest. It sends no
            // externalData key at all.
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 审批操作
        /// </summary>
        /// <param name="ids">单据ID集合</param>
        /// <param name="action">操作</param>
        public static string PostTradeUnApprove(string ids, string action, Dictionary<string, string> partParam, Dictionary<string, object> externalData)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            // Same shape as the four-argument approve, but the caller's externalData is passed
            // straight through and the action is the caller's choice.
            dic.Add("externalData", externalData);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 手工匹配关联源单操作
        /// </summary>
        /// <param name="ids">单据ID集合</param>
        /// <param name="action">操作</param>
        public static string PostTradeMatch(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // Manual matching through OmsHttpRequest uses the action tradematch. Automatic
            // matching goes through PostTradeautomatch with the same body.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 开启操作
        /// </summary>
        /// <param name="ids">单据ID集合</param>
        /// <param name="action">操作</param>
        public static string PostTradeOPen(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // Serves both order open and source open. The action text decides which kind of bill
            // the server opens.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 关闭操作
        /// </summary>
        /// <param name="ids">单据ID集合</param>
        /// <param name="action">操作</param>
        public static string PostTradeClose(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // Serves both order close and source close, chosen by the action text, with the same
            // four-key body as open.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string PostTradeWeightCalculate(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            // A local url hides the static url property inside this method. It holds the same
            // doaction path the other posters use.
            string url = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", url, dic);
        }

        /// <summary>
        /// 获取挂起原因
        /// </summary>
        /// <param name="action"></param>
        public static string GetTradeHoldReason(string action)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            // No ids or partParam are sent, only billnum, action and path. What comes back depends
            // on the action text.
            dic.Add("action", action);
            // path "4" is sent when reading hold reasons and when holding. Unhold sends "0".
            dic.Add("path", "4");
            string URL = "/billoperation/doaction";
            string result = HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
            return result;
        }

        /// <summary>
        /// 挂起操作
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="action"></param>
        /// <param name="partParam"></param>
        /// <param name="externalData"></param>
        /// <returns></returns>
        public static string PostTradeHold(string ids, string action, Dictionary<string, string> partParam, Dictionary<string, string> externalData)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("path", "4");
            dic.Add("partParam", partParam);
            // externalData here is a string-keyed, string-valued dictionary, unlike the object
            // dictionaries the approve calls take.
            dic.Add("externalData", externalData);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 解挂操作
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="action"></param>
        /// <param name="partParam"></param>
        /// <returns></returns>
        public static string PostTradeUnhold(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            // The older unhold sends path 0 and no externalData. PostTradeUnholdNew sends the same
            // path plus the caller's externalData.
            dic.Add("path", "0");
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string PostTradeUnholdNew(string ids, string action, Dictionary<string, string> partParam, Dictionary<string, object> externaldata)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("path", "0");
            dic.Add("partParam", partParam);
            dic.Add("externalData", externaldata);

            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 客服备注/仓库备注 操作
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="action"></param>
        /// <param name="partParam"></param>
        /// <param name="externalData"></param>
        /// <returns></returns>
        public static string PostTradeRemark(string ids, string action, Dictionary<string, string> partParam, Dictionary<string, string> externalData)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            // This is the batch form over ids. PostTradeUpDateMemo further down sends one id under
            // the key id with object-valued dictionaries.
            dic.Add("externalData", externalData);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 批量发货操作
        /// </summary>
        /// <param name="ids">单据ID集合</param>
        /// <param name="action">操作action</param>
        /// <returns></returns>
        public static string PostTradeShipconfirm(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // Batch ship confirm through OmsHttpRequest sends action tradeshipandupload. The ship
            // and the upload are requested in one action.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string PostTradeShipconfirmByLabel(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string GetIndexData(string action, string time)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            // The time value goes out under the ids key, because the server reads its argument
            // from that slot for this request.
            dic.Add("ids", time);
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            // The current organisation comes from PubParams.ContionRef, and the time value is sent
            // in the ids field.
            externalData.Add("curOrg", HttpHelper.PubParams.ContionRef);
            dic.Add("externalData", externalData);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }
        /// <summary>
        /// 批量删除操作
        /// </summary>
        /// <param name="ids">单据ID集合</param>
        /// <param name="action">操作</param>
        /// <returns></returns>
        public static string PostTradedelete(string ids, string action, Dictionary<string, string> partParam)
        {
            // Shared by order delete and source delete through OmsHttpRequest. Both go out under
            // ec_tradeorder.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 自动匹配源单
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static string PostTradeautomatch(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 传WMs操作
        /// </summary>
        /// <param name="ids"></param>
        public static string PostTradeupload(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // The Tradeupload case calls this with action tradeupload. Force upload and cancel
            // upload below build the same four keys.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string PostRefundBatchUpdate(string ids, string action, Dictionary<string, string> partParam, Dictionary<string, object> reserveDic)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            dic.Add("externalData", reserveDic);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 直接完结
        /// </summary>
        /// <param name="ids"></param>
        public static string PostTradeEndupload(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        /// <summary>
        /// 强行传WMs操作
        /// </summary>
        /// <param name="ids"></param>
        public static string PostTradeforceupload(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // The same body as the plain upload. Only the action tradeforceupload differs.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 取消传WMs操作
        /// </summary>
        /// <param name="ids"></param>
        public static string PostTradecancelupload(string ids, string action, Dictionary<string, string> partParam)
        {

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // The same body as the plain upload. Only the action tradecancelupload differs.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 批量修改操作
        /// </summary>
        /// <param name="postString"></param>
        /// <returns></returns>
        public static string PostTradeBatchModify(string ids, string action, string postString, Dictionary<string, string> partParam)
        {
            // postString goes into externalData as text, so the caller must already have
            // serialized it. The batch modify, single modify and ship-detail save build identical
            // bodies.
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", action }, { "ids", ids }, { "externalData", postString }, { "partParam", partParam } };
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }


        /// <summary>
        /// 标记上传操作标识列
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="action"></param>
        /// <param name="partParam"></param>
        /// <param name="externalParam"></param>
        /// <returns></returns>
        public static string PostTradeBatchUploadFlag(string ids, string action, Dictionary<string, string> partParam, Dictionary<string, object> externalParam)
        {
            // Unlike the modify calls, externalData here is an object dictionary that is
            // serialized together with the outer body.
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", action }, { "ids", ids }, { "externalData", externalParam }, { "partParam", partParam } };
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }
        /// <summary>
        /// 单个修改操作
        /// </summary>
        /// <param name="postString"></param>
        /// <returns></returns>
        public static string PostTradesinglemodify(string ids, string action, string postString, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", action }, { "ids", ids }, { "externalData", postString }, { "partParam", partParam } };
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 新增订单
        /// </summary>
        /// <param name="postString"></param>
        /// <returns></returns>
        public static string PostTradesingleadd(string action, string postString)
        {
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", action }, { "externalData", postString } };
            string URL = "/billoperation/doaction";
            // Only billnum, action and the order text are sent. There are no ids and no partParam.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string GetTradeOperation(string action, string id)
        {
            string URL = "/billoperation/doaction";
            // A single id under the key id, with no partParam or externalData.
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", action }, { "id", id } };
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        public static string GetRefundOperation(string action, string id)
        {
            string URL = "/billoperation/doaction";
            // The refund counterpart of GetTradeOperation: the same three keys under billnum
            // ec_refund.
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_refund" }, { "action", action }, { "id", id } };
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        #endregion

        #region 拆单处理
        /// <summary>
        /// 获取赠品调整数据
        /// </summary>
        /// <returns></returns>
        public static string GetGiftAdjustData(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            Dictionary<string, object> partParam = new Dictionary<string, object>();
            externalData.Add("ids", ids);
            string URL = "/uiBind/tradeGiftAdjust";
            // Like the other /uiBind readers in this region, only billnum and ids go into the
            // body, and the raw JSON text is returned.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);

        }

        /// <summary>
        /// 获取商品调整数据显示
        /// </summary>
        /// <returns></returns>
        public static string GetProductAdjustData(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind/tradeProductAdjust";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 获取按单手工配货数据显示
        /// </summary>
        /// <returns></returns>
        public static string GetSplitByHandData(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind/tradeSplitByHand";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 获取匹配商品手工配货数据显示
        /// </summary>
        /// <returns></returns>
        public static string GetTradeMatchSkuByHandData(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind//queryTradeMatchSkuData";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 获取匹配商品信息
        /// </summary>
        /// <returns></returns>
        public static string GetTradeSkuInfo(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind//queryTradeSkuInfo";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }
        /// <summary>
        /// 获取合单手工配货数据显示
        /// </summary>
        /// <returns></returns>
        public static string GetMergeByHandData(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind/tradeMergerByHand";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 根据物流编码查询定制面单打印明细信息
        /// </summary>
        /// <returns></returns>
        public static string GetQueryExpressDetail(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind/tradeExpressList";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 物流轨迹查询
        /// </summary>
        /// <returns></returns>
        public static string GetTrackQuery(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind/trackQuery";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 查询错误信息
        /// </summary>
        /// <param name="paramsDic"></param>
        /// <returns></returns>
        public static string GetQueryErrorLogs(Dictionary<string, string> paramsDic)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            // The caller's string dictionary is nested under externalData. The outer body has no
            // action and no ids.
            externalData.Add("externalData", paramsDic);
            string URL = "/uiBind/queryErrorLogs";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 查询单据现存量
        /// </summary>
        /// <param name="ids"></param>
        public static string GetCurrentStock(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("action", "querycurrentstock");
            externalData.Add("ids", ids);
            // Stock for the bills in ids. The other overload sends JSON text as externalData with
            // action querybillcurrentstock instead.
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 查询现存量
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="resverMap"></param>
        /// <returns></returns>
        public static string GetCurrentStock(string jsonStr, Dictionary<string, object> resverMap)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("action", "querybillcurrentstock");
            externalData.Add("externalData", jsonStr);
            // jsonStr is sent as text under externalData, under the bill-level stock action rather
            // than the ids-based one.
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 拆单处理
        /// </summary>
        /// <param name="ids">单据Ids集合</param>
        /// <param name="data"></param> 
        public static string PostChaiDanData(string ids, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("action", "tradeSplit");
            externalData.Add("externalData", data);
            externalData.Add("partParam", partParam);
            // Sends action tradeSplit with the split data as text. PostSplitByPlan below posts the
            // same keys in a different order.
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 批量拆单处理--大额拆单
        /// </summary>
        public static string PostSplitByLarge(string ids, string type, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("action", type);
            externalData.Add("externalData", data);
            externalData.Add("partParam", partParam);
            // type becomes the action value. The path is splitByLarge instead of doaction, so both
            // the path and the action select the split.
            string URL = "/billoperation/splitByLarge";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 手工拆单处理
        /// </summary>
        /// <param name="ids">单据Ids集合</param>
        /// <param name="data"></param> 
        public static string PostSplitBySku(string ids, string action, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("action", action);
            externalData.Add("externalData", data);
            externalData.Add("partParam", partParam);
            // The manual split by SKU takes its action from reserveDic through OmsHttpRequest, so
            // the same poster can serve several split actions.
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 手工拆分按sku数量拆单
        /// </summary>
        public static string PostSplitBySkuNum(string ids, string action, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("action", action);
            externalData.Add("externalData", data);
            string URL = "/billoperation/doaction";
            externalData.Add("partParam", partParam);
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        ///  套装/组合拆单
        /// </summary>
        public static string PostSplitByGoodsLineCombineSuit(string ids, string action, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("action", action);
            externalData.Add("externalData", data);
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // The combination-suite split and the goods-line split below build the same body as
            // PostSplitBySku. Only the action text tells the server which one is meant.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }
        /// <summary>
        /// 订单货品拆单
        /// </summary>
        public static string PostSplitByGoodsLine(string ids, string action, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("action", action);
            externalData.Add("externalData", data);
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 暂时发货拆单
        /// </summary>
        public static string PostSplitByStockOut(string ids, string action, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("action", action);
            externalData.Add("externalData", data);
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // The stock-out split gets its action and data from reserveDic in OmsHttpRequest, like
            // the SKU splits.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        #endregion

        #region 仓库方案
        /// <summary>
        /// 获取拆单方案
        /// </summary>
        /// <param name="externalData"></param>
        /// <returns></returns>
        public static string GetSplitPlan(ExternalData externalData)
        {
            Dictionary<string, object> externalData1 = new Dictionary<string, object>();
            externalData1.Add("billnum", "ec_unPickOrderScheme");
            externalData1.Add("action", "getUnpickSchme");
            externalData1.Add("externalData", externalData);
            string URL = "/billoperation/doaction";
            // The ExternalData object is nested as it is, so the fields sent depend on how that
            // model class serializes. The local is named externalData1 so it does not clash with
            // the parameter.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData1);
        }

        /// <summary>
        /// 选择拆单方案后，做的拆单动作
        /// </summary>
        /// <returns></returns>
        public static string PostSplitByPlan(string ids, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("action", "tradeSplit");
            externalData.Add("ids", ids);
            externalData.Add("partParam", partParam);
            externalData.Add("externalData", data);
            string URL = "/billoperation/doaction";
            // Used after a plan has been chosen. It sends action tradeSplit with the plan's data
            // as text, the same request as PostChaiDanData.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        #endregion

        #region  出库复核

        /// <summary>
        /// 根据条码获取定制单明细的id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetOrderIdByScan(string id, string type)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("id", id);
            //判断是转单或者缺货
            if (type != null)
            {
                externalData.Add("type", type);
            }
            string URL = "/billoperation/getExamOrder";
            // The scanned code goes under the key id. No billnum or action is sent, because the
            // path getExamOrder names the operation.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 提交出库复核数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string PostInspection(List<Dictionary<string, string>> data)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("action", "ordertradeexam");
            // data is a list of string dictionaries. It is serialized as a JSON array under the
            // key data, not externalData.
            externalData.Add("data", data);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 分拣复核清除拣货数据
        /// </summary>
        public static string SortingInspectionCleacPickMsg(List<string> idList)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            // Only the id list is sent, under externalData, with no billnum or action.
            externalData.Add("externalData", idList);
            string URL = "/billoperation/SortingInspectionCleacPickMsg";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }
        #endregion

        #region 商品调换
        /// <summary>
        /// 商品调换
        /// </summary>
        /// <returns></returns>
        public static string PostGoodsAdjust(string ids, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("data", data);
            externalData.Add("partParam", partParam);
            // data is text placed under the key data. The goodsAdjust path names the operation, so
            // no action key is sent.
            string URL = "/billoperation/goodsAdjust";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }
        #endregion

        #region 赠品调换
        /// <summary>
        /// 赠品调换
        /// </summary>
        /// <returns></returns>
        public static string PostGiftAdjust(string ids, string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("data", data);
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/giftAdjust";
            // The same body as PostGoodsAdjust, posted to giftAdjust.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }
        #endregion

        #region 合单处理
        /// <summary>
        /// 合单处理
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="partParam">The part param.</param>
        /// <returns></returns>
        public static string PostMergeByHandData(string data, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            // data must be a JSON object. A JSON "null" gives a null dictionary and the Add below
            // throws. If data already has billnum or partParam, Add throws ArgumentException.
            externalData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/combineByHand";
            // Whatever keys data contained are posted to combineByHand together with the two keys
            // added above.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        public static string PostCombineByAuto(string ids, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/combineByAuto";
            // Automatic combine sends only billnum, ids and partParam. The path selects the
            // operation.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        public static string PostCancelCombine(string ids, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/cancelCombine";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        public static string PostCancelshipconfirm(string ids, string action, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("action", action);
            externalData.Add("ids", ids);
            externalData.Add("partParam", partParam);
            string URL = "/billoperation/doaction";
            // Cancel ship confirm goes through doaction with an action key, unlike the combine
            // calls above, which use their own paths.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        #endregion

        #region 发货明细/面单明细接口

        /// <summary>
        /// 获取订单面单明细信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static string GetShipdetail_Orders(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind//queryTradeOrderDetail";
            // The order and ship detail readers send only billnum and ids, and differ in their
            // query path.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }

        /// <summary>
        /// 获取订单发货明细信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static string GetShipdetail_Ships(string ids)
        {
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            externalData.Add("billnum", "ec_tradeorder");
            externalData.Add("ids", ids);
            string URL = "/uiBind//queryShipDetail";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, externalData);
        }
        /// <summary>
        /// 保存发货明细
        /// </summary>
        /// <returns></returns>
        public static string PostTradeSaveshipdetail(string ids, string action, string postString, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", action }, { "ids", ids }, { "externalData", postString }, { "partParam", partParam } };
            string URL = "/billoperation/doaction";
            // The same body as PostTradeBatchModify. postString must already be serialized text.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }
        #endregion

        #region 批量配货策略

        /// <summary>
        /// 实时库存配货
        /// </summary>
        /// <param name="newdic"></param>
        /// <returns></returns>
        public static string GetBatchInfoByCurStock(Dictionary<string, object> newdic)
        {
            // The caller's dictionary is nested under partParam instead of being sent as the top
            // level.
            Dictionary<string, object> ext = new Dictionary<string, object>()
                {{"partParam",newdic}};
            string URL = "/billoperation/getBatchInfoByCurStock";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, ext);
        }

        /// <summary>
        /// 固定批次配货
        /// </summary>
        /// <param name="newdic"></param>
        /// <returns></returns>
        public static string GetBatchInfoByBatchSKU(Dictionary<string, object> newdic)
        {
            Dictionary<string, object> ext = new Dictionary<string, object>()
                {{"partParam",newdic}};
            String URL = "/billoperation/getBatchInfoByBatchSKU";
            // The same nesting under partParam as GetBatchInfoByCurStock. Only the path differs.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, ext);
        }

        /// <summary>
        /// 出货单配货
        /// </summary>
        /// <returns></returns>
        public static string GetBatchInfoByShipDetail(Dictionary<string, object> newdic)
        {
            Dictionary<string, object> ext = new Dictionary<string, object>()
                {{"partParam",newdic}};
            string URL = "/billoperation/getBatchInfoByShipDetail";
            // The same partParam nesting, used for allocation by ship detail.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, ext);
        }

        /// <summary>
        /// sn码
        /// </summary>
        /// <returns></returns>
        public static string GetSnInfoByTradeLineId(Dictionary<string, object> newdic)
        {
            Dictionary<string, object> ext = new Dictionary<string, object>()
                {{"partParam",newdic}};
            string URL = "/billoperation/getSnInfoByTradeLineId";
            // The same partParam nesting. The SN lookup path is the only difference.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, ext);
        }
        #endregion



        /// <summary>
        /// 匹配商品拆分
        /// </summary>
        public static string PostTradeMatchSkuInfo(string ids, string action, string postString, Dictionary<string, string> partParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object> { { "billnum", "ec_tradeorder" }, { "action", action }, { "ids", ids }, { "externalData", postString }, { "partParam", partParam } };
            string URL = "/billoperation/doaction";
            // The same five-key body as the modify calls, with the matched SKU data as text in
            // externalData.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }


        /// <summary>
        /// 获取商家物流公司列表
        /// </summary>
        /// <param name="action"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static string GetShopExpressInfo(string action, string ids)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("ids", ids);
            string URL = "/billoperation/doaction";
            // No partParam or externalData. Action and ids alone make up the query.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 修改订单状态
        /// </summary>
        /// <returns></returns>
        public static string PostUpdateStatus(string action, string ids, string path)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("path", path);
            dic.Add("ids", ids);
            string URL = "/billoperation/doaction";
            // path is chosen by the caller here. Hold and unhold fix it at 4 and 0.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        #region 面单打印相关
        /// <summary>
        /// 根据物流拼装顺丰面单模板
        /// </summary>
        /// <param name="action"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetSFZLtplQuery(string action, string data, string flagTemplateFrom)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("data", data);
            Dictionary<string, object> externaldata = new Dictionary<string, object>();
            // flagTemplateFrom is sent under the key flagMap inside externalData.
            externaldata.Add("flagMap", flagTemplateFrom);
            dic.Add("externalData", externaldata);
            string URL = "/billoperation/waybillaction";
            // Waybill template requests post to waybillaction. data is text under the key data,
            // and the flag is nested one level down.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 根据物流拼装京东平台面单模板
        /// </summary>
        /// <param name="action"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetWaybilltplQuery(string action, string data, string flagTemplateFrom)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("data", data);
            Dictionary<string, object> externaldata = new Dictionary<string, object>();
            externaldata.Add("flagMap", flagTemplateFrom);
            dic.Add("externalData", externaldata);
            string URL = "/billoperation/waybillaction";
            // The same body as GetSFZLtplQuery. Only the caller's action text differs.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string GetWaybilltplpull(string action)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            string URL = "/billoperation/waybillaction";
            // Only billnum and action are sent to waybillaction, so the action alone decides what
            // is pulled.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string GetWaybillgetPrint(Dictionary<string, object> valueDic)
        {
            // The values are serialized to a JSON string before sending. The Jd and CaiNiao print
            // calls below send the dictionary object instead.
            string exexternalData = JsonConvert.SerializeObject(valueDic);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", "waybillget");
            dic.Add("externalData", exexternalData);
            string URL = "/billoperation/waybillaction";
            // The action is always waybillget. The caller controls only the serialized values.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        //获取供货商实收单号用来对各物流的物流号
        public static string GetTradeCode(string action, string typeNo)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("externalData", typeNo);
            string URL = "/billoperation/doaction";
            // typeNo is sent as plain text under externalData with the caller's action.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 京东Alpha面单加密
        /// </summary>
        public static string GetJdAlphaPrint(Dictionary<string, object> valueDic)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("externalData", valueDic);
            string URL = "/billoperation/jdAlphaPrint";
            // The three waybill encryption calls send valueDic as a nested object under
            // externalData, each to its own path, with no action key.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        /// <summary>
        /// 京东非Alpha面单加密
        /// </summary>
        public static string GetjdPrintData(Dictionary<string, object> valueDic)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("externalData", valueDic);
            string URL = "/billoperation/jdPrint";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 菜鸟面单加密
        /// </summary>
        public static string GetCaiNiaoPrint(Dictionary<string, object> valueDic)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("externalData", valueDic);
            string URL = "/billoperation/caiNiaoPrint";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }
        #endregion

        /// <summary>
        /// 删除Oms日志
        /// </summary>
        public static string PostDeleteLog(string beginDate, string endDate)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("beginDate", beginDate);
            dic.Add("endDate", endDate);
            string URL = "/switch/deleteLog";
            // The two dates are sent as given, with no format check, as top-level keys with no
            // billnum.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 客服备注，仓库备注
        /// </summary>
        /// <param name="action"></param>
        /// <param name="id"></param>
        /// <param name="partParam"></param>
        /// <param name="externalData"></param>
        /// <returns></returns>
        public static string PostTradeUpDateMemo(string action, string id, Dictionary<string, object> partParam, Dictionary<string, object> externalData)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_tradeorder");
            dic.Add("action", action);
            dic.Add("id", id);
            dic.Add("partParam", partParam);
            dic.Add("externalData", externalData);
            string URL = "/billoperation/doaction";
            // One id under the key id, with object-valued partParam and externalData.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string PostRefundOrderBatchRef(string action, string ids, Dictionary<string, object> externalData)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("action", action);
            dic.Add("ids", ids);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string OmsDownLoadRefund(Dictionary<string, object> objParams)
        {
            try
            {
                string URL = "/switch/downloadrefund";
                string json = HttpHelper.HttpHelper.OMSPostReturnJson("",URL, objParams);
                // The same as OmsDownLoad but posted to /switch/downloadrefund.
                return json;
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception that carries only the message, so callers cannot
                // catch by the original type.
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region 售后单

        /// <summary>
        /// 从售后单列表只能操作块
        /// </summary>
        /// <param name="ids"></param>        
        /// <param name="action"></param>
        /// <returns></returns>
        public static string PostRefundHandle(string ids, string action, Dictionary<string, string> pubts)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("action", action);
            dic.Add("ids", ids);
            // The pubts argument fills partParam, the same slot the order posters use.
            dic.Add("partParam", pubts);
            // These three actions are sent with dataType "hand". All other actions omit the key.
            if (action == "refundMatchingByAuto" || action == "convert" || action == "sourcematch")
            {
                dic.Add("dataType", "hand");
            }
            // refundParamsDic is static and is sent whenever it holds any key. Values set for one
            // refund action stay until a caller clears them, and they travel with every later
            // PostRefundHandle, PostRefundTMHandle, PostRefundJDHandle and PostUpdateSubToken
            // call.
            if (refundParamsDic.Keys.Count > 0)
            {
                // The shared dictionary is added by reference, not copied, so this body and
                // refundParamsDic are the same object while the request is built.
                dic.Add("externalData", refundParamsDic);
            }
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 从售后单列表只能操作块  大数据量测试用
        /// </summary>
        /// <param name="ids"></param>        
        /// <returns></returns>
        public static string PostTestHandle(string billnum, string ids, string action, Dictionary<string, string> pubts, Dictionary<string, object> externalDic, string externalStr)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", billnum);
            dic.Add("action", action);
            dic.Add("ids", ids);
            dic.Add("partParam", pubts);
            // billnum comes from the caller, unlike the fixed refund posters, and path 0 is always
            // sent.
            dic.Add("path", "0");
            // A non-empty string externalData wins over the dictionary. The dictionary is sent
            // only when the string is null or empty and the dictionary has keys.
            if (!string.IsNullOrEmpty(externalStr) && externalStr != null)
            {
                dic.Add("externalData", externalStr);
            }
            else if (externalDic != null && externalDic.Keys.Count > 0)
            {
                dic.Add("externalData", externalDic);
            }

            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        /// <summary>
        /// 从售后单列表只能操作块  天猫
        /// </summary>
        /// <param name="ids"></param>        
        /// <param name="action"></param>
        /// <returns></returns>
        public static string PostRefundTMHandle(string ids, string action, Dictionary<string, string> pubts)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refundsourceTMlist");
            dic.Add("action", action);
            dic.Add("ids", ids);
            // Same steps as PostRefundHandle, posted under billnum ec_refundsourceTMlist.
            dic.Add("partParam", pubts);
            if (action == "refundMatchingByAuto" || action == "convert" || action == "sourcematch")
            {
                dic.Add("dataType", "hand");
            }
            if (refundParamsDic.Keys.Count > 0)
            {
                dic.Add("externalData", refundParamsDic);
            }
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 从售后单列表只能操作块  京东
        /// </summary>
        /// <param name="ids"></param>        
        /// <param name="action"></param>
        /// <returns></returns>
        public static string PostRefundJDHandle(string ids, string action, Dictionary<string, string> pubts)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_jdrefund");
            dic.Add("action", action);
            dic.Add("ids", ids);
            // Same steps as PostRefundHandle, posted under billnum ec_jdrefund.
            dic.Add("partParam", pubts);
            if (action == "refundMatchingByAuto" || action == "convert" || action == "sourcematch")
            {
                dic.Add("dataType", "hand");
            }
            if (refundParamsDic.Keys.Count > 0)
            {
                dic.Add("externalData", refundParamsDic);
            }
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 更新TOKEN
        /// </summary>
        /// <param name="ids"></param>        
        /// <param name="action"></param>
        /// <returns></returns>
        public static string PostUpdateSubToken(string ids, string action)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_shop");
            dic.Add("action", action);
            // The shop token update under ec_shop sends no partParam but still picks up
            // refundParamsDic when it has keys.
            dic.Add("ids", ids);
            if (refundParamsDic.Keys.Count > 0)
            {
                dic.Add("externalData", refundParamsDic);
            }
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 查询地址
        /// </summary>
        /// <param name="ids"></param>        
        /// <param name="action"></param>
        /// <returns></returns>
        public static string GetQueryAddress(string ids, string action)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_queryaddress");
            dic.Add("action", action);
            dic.Add("ids", ids);
            string URL = "/billoperation/doaction";
            // Only billnum, action and ids are sent, under billnum ec_queryaddress.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }


        /// <summary>
        /// 售后单匹配主商品
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static string PostRefundMatchSaveHandle(string action, Dictionary<string, string> pubts, string jsonStr, Dictionary<string, object> reserveDic)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            // No ids are sent. The lines to save travel in jsonStr as externalData.
            dic.Add("action", action);
            if (reserveDic != null && reserveDic.Keys.Count > 0)
            {
                // A non-empty reserveDic replaces pubts entirely as partParam. The two are never
                // merged.
                dic.Add("partParam", reserveDic);
            }
            else
            {
                dic.Add("partParam", pubts);
            }
            dic.Add("externalData", jsonStr);
            string URL = "/billoperation/doaction";
            string result = HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
            // brefundsave is false only when the response text contains 保存失败. Any other response,
            // including an error without that text, sets it to true.
            if (result.Contains("保存失败"))
            {
                brefundsave = false;
            }
            else
            {
                brefundsave = true;
            }
            return result;
        }

        /// <summary>
        /// 售后单商品信息拆分商品
        /// </summary>
        /// <param name="action"></param>
        public static string PostRefundSplitSaveHandle(string action, Dictionary<string, string> pubts, string jsonStr, string bCancel)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("action", action);
            // bCancel is sent under the key cSelfDefineType.
            dic.Add("cSelfDefineType", bCancel);
            dic.Add("partParam", pubts);
            // Posted under ec_refund with the cancel flag at the top level of the body, beside
            // partParam and externalData.
            dic.Add("externalData", jsonStr);
            string URL = "/billoperation/doaction";
            string result = HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
            // Same rule as the match save: only the 保存失败 text marks the save as failed.
            if (result.Contains("保存失败"))
            {
                brefundsave = false;
            }
            else
            {
                brefundsave = true;
            }
            return result;
        }
        #endregion

        #region 打印模板参数用
        /// <summary>
        /// 获取模板文件流
        /// </summary>
        /// <param name="billno"></param>
        public static byte[] PostSaveTemplateFile(string billno)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", billno);
            // The bill type goes under billnum, and the export path returns the file rather than
            // JSON.
            string URL = "/billtemp/export";
            // Returns the raw response bytes of the template file instead of JSON text.
            return HttpHelper.HttpHelper.OMSPostBytes("", URL, dic);
        }

        #endregion

        #region 获取企业续费信息
        /// <summary>
        /// 获取企业续费信息
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetTenancyInfo()
        {
            try
            {
                Dictionary<string, string> retrunmap = new Dictionary<string, string>();
                List<string> tradfiles = new List<string>();
                StringBuilder strUrl = new StringBuilder("/tenant/find?terminalType=1");
                // Uses GET with the terminal type in the query string and no body.
                string retrunResult = HttpHelper.HttpHelper.OMSGet(strUrl.ToString(), null);
                // Success is detected by the substring ":200" in the raw response. Anything else,
                // or any exception (including an unparsable overTime), returns null.
                if (retrunResult.Contains(":200"))
                {
                    DataTable TradedSList = new DataTable();
                    // JsonHelper turns the JSON into a DataSet. The table named data holds the
                    // tenant fields read below.
                    DataSet retrundataSet = JsonHelper.GetJsonToDataSet(retrunResult);
                    TradedSList = retrundataSet.Tables["data"];
                    // A successful response with no data rows returns an empty map, not null.
                    if (TradedSList != null && TradedSList.Rows != null && TradedSList.Rows.Count > 0)
                    {
                        // overTime is reduced to a date, so "2000-01-02 10:00:00" becomes
                        // "2000-01-02". Only the first row is read.
                        retrunmap.Add("overTime", DateTime.Parse(TradedSList.Rows[0]["overTime"].ToString()).ToString("yyyy-MM-dd"));
                        // leftTime is copied as text without any parsing, unlike overTime.
                        retrunmap.Add("leftTime", TradedSList.Rows[0]["leftTime"].ToString());
                    }
                    return retrunmap;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
        #endregion

        #region 过滤方案

        /// <summary>
        /// 获取单据过滤方案
        /// </summary>
        /// <param name="billnum">单据编码</param>
        /// <param name="filterId">方案Id，为null时获取默认</param>
        /// <returns></returns>
        public static string GetFilterInfo(string billnum, string filterId)
        {
            string URL = "/client/getInitFilterInfo";
            // A null filterId asks the server for the default filter plan.
            return HttpHelper.HttpHelper.OMSGetFilter("", URL, filterId, billnum);
        }

        #endregion

        public static string GetRefundShipdetail(string ids, string action, string upOrDown)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("ids", ids);
            dic.Add("action", action);
            dic.Add("externalData", upOrDown);
            string URL = "/billoperation/doaction";
            // upOrDown is sent as plain text under externalData.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 查找菜单树
        /// </summary>
        /// <returns></returns>
        public string GetMenuTree(string terminalType)
        {
            string URL = "/menu/getMenuTree";
            // terminalType is passed straight through. getMenuTree below asks for "5", while the
            // tenant and org requests use terminalType=1.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, terminalType, null);
        }

        /// <summary>
        /// 解析回调接口
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        public static string PostResolutionService(string jsonStr, string action, Dictionary<string, string> externalData)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_refund");
            dic.Add("action", action);
            dic.Add("ids", jsonStr);
            // The same jsonStr is sent as both ids and externalData.
            dic.Add("externalData", jsonStr);
            if (externalData != null && externalData.Keys.Count > 0)
            {
                foreach (string tmpKey in externalData.Keys)
                {
                    // Extra keys never overwrite billnum, action, ids or externalData. A key equal
                    // to one of these is silently skipped.
                    if (!dic.ContainsKey(tmpKey))
                    {
                        dic.Add(tmpKey, externalData[tmpKey]);
                    }
                }
            }

            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("", URL, dic);
        }

        public static string PostWriteCache(string ids, string gudinew)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_pubRule");
            // Posts to billnum ec_pubRule with action writeCachePatam, spelled as shown. A null
            // gudinew throws ArgumentNullException at the Add below, because a dictionary key
            // cannot be null.
            dic.Add("action", "writeCachePatam");
            Dictionary<string, object> extenomap = new Dictionary<string, object>();
            // The caller's gudinew becomes the key and ids the value inside externalData.
            extenomap.Add(gudinew, ids);
            dic.Add("externalData", extenomap);
            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 获取合作记录计算称重包数
        /// </summary>
        /// <param name="weights"></param>
        /// <returns></returns>
        public static string Postordertradeweight(List<WeightParams> weights)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("billnum", "ec_expresslist");
            // Posted under billnum ec_expresslist with the fixed action ordertradeweight.
            dic.Add("action", "ordertradeweight");
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            // The weight list itself is sent as externalData, serialized as a JSON array.
            dic.Add("externalData", weights);

            string URL = "/billoperation/doaction";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        public static string PostcheckRepeatOrder(string lastExpressCode, string expressCode)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("lastExpressCode", lastExpressCode);
            dic.Add("expressCode", expressCode);
            // Both codes go at the top level of the body with no billnum. The path names the
            // check.
            string URL = "/billoperation/checkRepeatOrder";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// xml 转 datatable格式
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <returns></returns>
        public static DataTable XmlToDataTable(string xmlStr)
        {
            // Only this exact string is treated as empty. Any other element-free input reaches
            // ReadXml, finds no tables, and Tables[0] throws. The catch below then turns that into
            // null.
            if (xmlStr == "<root></root>")
            {
                return null;
            }
            else
            {
                // Null or empty text also returns null without creating any reader.
                if (!string.IsNullOrEmpty(xmlStr))
                {
                    // Declared outside the try so that the finally block can reach and close them.
                    StringReader StrStream = null;
                    XmlTextReader Xmlrdr = null;
                    try
                    {
                        DataSet ds = new DataSet();

                        //读取StrXML的xml文档到Xmlrdr中
                        StrStream = new StringReader(xmlStr);
                        //获取StrStream中的数据
                        Xmlrdr = new XmlTextReader(StrStream);
                        // With no resolver, external DTDs and entities referenced by the XML are
                        // not fetched while reading.
                        Xmlrdr.XmlResolver = null;

                        //ds获取Xmlrdr中的数据(也就是StrXML中的数据)
                        ds.ReadXml(Xmlrdr);
                        // Only the first table is returned. Nested or repeated elements that
                        // ReadXml puts into further tables are dropped.
                        return ds.Tables[0];

                    }
                    catch (Exception)
                    {
                        // Any read or parse error gives null, the same result as empty input, so
                        // callers cannot tell the two apart.
                        return null;
                    }
                    finally
                    {
                        if (Xmlrdr != null)
                        {
                            // The XmlTextReader is closed before its StringReader. The finally
                            // runs on success and after the catch alike.
                            Xmlrdr.Close();
                            StrStream.Close();
                            StrStream.Dispose();
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 寄件单打印，获取物流商打印模板
        /// </summary>
        /// <returns></returns>
        public static string GetShipPrintTpl(List<string> cardNums, string fullname, string range)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // cardNums is sent as a JSON array. The key fullName differs in case from the fullname
            // parameter.
            dic.Add("cardNums", cardNums);
            dic.Add("range", range);
            dic.Add("fullName", fullname);
            string URL = "/templatesPrn/queryVoucherTemplates";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 寄件单打印，获取打印模板
        /// </summary>
        /// <returns></returns>
        public static string GetShipPrintData(string tradeIds)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Trade ids go under ids with no billnum or action.
            dic.Add("ids", tradeIds);
            string URL = "/uiBind/shipPrint";
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dic);
        }

        /// <summary>
        /// 查询优惠价格明细
        /// </summary>
        /// <param name="dics"></param>
        /// <returns></returns>
        public static string GetQueryDealPrice(Dictionary<string, object> dics)
        {
            string URL = "/bill/query/dealPrice";
            // dics is the whole request body for /bill/query/dealPrice.
            return HttpHelper.HttpHelper.OMSPostReturnJson("",URL, dics);
        }

        public static string GetOriUrl()
        {

            // Returns the static url that Login or setLogin stored. It is null until something
            // assigns it.
            return url;
        }

        public static DataTable GetDTBySql(string url, string strSql)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The SQL text is sent under the key SqlStr and handed to GetDataTable with the
            // caller's url.
            dic.Add("SqlStr", strSql);
            return GetDataTable(url, dic);
        }

        public static DataSet GetDSBySql(string url, string strSql)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SqlStr", strSql);
            return new DataSet();
        }

        public static DataTable GetDataTable(string url, Dictionary<string, string> dic)
        {
            DataTable dt;
            JsonResult<DataTable> r = GetInfoResult<DataTable>(url, dic);
            if (r == null)
            {
                return null;
            }

            // code 1 is treated as success. Any other code, like a null result, gives null.
            if (r.code == 1)
            {
                dt = r.data;
                return dt;
            }
            return null;
        }

        public static JsonResult<T> GetInfoResult<T>(string url, Dictionary<string, string> dic)
        {
            Type t = MethodBase.GetCurrentMethod().DeclaringType;
            // The logger is looked up by the declaring type, so entries are filed under PubFuncYH.
            ILog log = LogManager.GetLogger(t);
            try
            {
                string result = "";
                if (result.Contains("\"code\":-1") && typeof(T) != typeof(string))
                    return null;
                else
                    if (result != "" && result != "error")
                    {
                        return HttpHelper.ParseTools.Parsemsg<T>(result);
                    }
                return null;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                // Only the message is logged. throw ex then rethrows the same object, with its
                // stack trace restarted at this line.
                throw ex;
            }
        }

        public static string PageTaskApply(string Auth_ID, string url)
        {
            object result = null;
            object obj = null;
            string URL = url + "/trade/TaskApply";
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add("Field", Auth_ID);
            par.Add("SessionKey", PubFuncYH.SessionId);
            string str = JsonConvert.SerializeObject(par);
            if (result != null && result.ToString() == "success")
            {
                return "";
            }
            else if (obj != null)
            {
                return obj.ToString();
            }
            else
            {

                return "";
            }
        }

        /// <summary>
        /// 获取sql语句？
        /// </summary>
        /// <param name="name"></param>
        /// <param name="csysid"></param>
        /// <returns></returns>
        public static string GetAccInfoSql(string name, string csysid = "eb")
        {
            // Single quotes are doubled so the value stays inside its SQL literal. A null csysid
            // concatenates as empty text, giving csysid = ''.
            string safeSysId = csysid == null ? csysid : csysid.Replace("'", "''");
            // A comma means name is a list of names, and the query uses IN instead of equality.
            if (name.Contains(","))
            {
                // A null name throws NullReferenceException at the Contains test before either
                // query is built.
                return "select cid,cname,ccaption,ctype,cvalue,convert(money,pubufts) as pubufts from accinformation where csysid = '" + safeSysId + "' and cname in (" + QuoteSqlList(name) + ");";
            }
            else
            {
                // A single name is escaped the same way, by doubling its quotes, and compared with
                // equality.
                return "select cid,cname,ccaption,ctype,cvalue,convert(money,pubufts) as pubufts from accinformation where csysid = '" + safeSysId + "' and cname = '" + name.Replace("'", "''") + "'";
            }
        }

        private static string QuoteSqlList(string names)
        {
            List<string> items = new List<string>();
            // Split keeps empty entries, so "a,,b" yields 'a','','b', with an empty literal in the
            // middle.
            foreach (string part in names.Split(','))
            {
                string item = part.Trim();
                // An item already wrapped in quotes is unwrapped and un-doubled first, so it is
                // not quoted twice. "'a', b" gives 'a','b'. "'it''s'" becomes it's, then 'it''s'
                // again.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                // Any single quote still left in the item is doubled before wrapping, so the value
                // stays one SQL literal.
                items.Add("'" + item.Replace("'", "''") + "'");
            }
            // Joined with commas and no spaces, so "a , b" becomes 'a','b'.
            return string.Join(",", items);
        }

        public static string GetCZDetailSql(string strWhere)
        {
            // strWhere is appended as is. It must start with its own WHERE (or be empty) and must
            // already be escaped by the caller. ismain 1 shows 是 and any other value shows 否.
            return @"select id,parentid,cexpresscode,iweight,cweighter,cweightername,dweighttime,tid,cshiplot,case when ismain=1 then '是' else '否' end ismain,'' as cuploaderr from eb_view_expresslist " + strWhere;
        }

        /// <summary>
        /// 获取用户的所属账套和用户的性质
        /// </summary>
        /// <param name="badmin">用户类型：是不是Admin</param>
        /// <param name="userOrgs">登录用户切换的所属账套</param>
        /// <param name="autuCodes">登录用户的菜单授权列表</param>
        /// <returns></returns>
        public string getUserOrgs(ref bool badmin, ref string userOrgs, ref List<string> autuCodes)
        {
            // This instance is used only for ParseXml. The request itself goes through the static
            // OMSGet.
            HttpHelper.HttpHelper r = new HttpHelper.HttpHelper();
            string URL = "/user/getAuthOrgs?terminalType=1";
            string retrunResult = HttpHelper.HttpHelper.OMSGet(URL.ToString(), null);
            XmlDocument doc = new XmlDocument();
            // The JSON reply is converted to XML, and every XPath below reads under root/data of
            // that document.
            doc = Newtonsoft.Json.JsonConvert.DeserializeXmlNode(retrunResult);
            string json = string.Empty;
            // On a parse failure this returns the message text. On success it returns an empty
            // string, so callers test for empty.
            if (!r.ParseXml(doc.InnerXml, out json))
            {
                return "通过yxytoken获取用户和组织信息失败，请检查传入的服务器地址和yxytoken是否正确：服务器地址:" + url + ",yxytoken:" + TOKEN;
            }
            badmin = false;  //用户类型
            // Admin only when the userType node exists and its text is exactly "1". A missing node
            // or any other value means not admin.
            badmin = (doc.SelectSingleNode("root/data/userType") == null || doc.SelectSingleNode("root/data/userType").InnerText != "1") ? false : true;
            userName = doc.SelectSingleNode("root/data/name") != null ? doc.SelectSingleNode("root/data/name").InnerText : "";
            // The raw response is checked for the key first, so SelectSingleNode is only read when
            // omsWebUrl is present. When it is absent, WebURL keeps its previous value.
            if (retrunResult.Contains("omsWebUrl"))
            {
                HttpHelper.HttpHelper.WebURL = doc.SelectSingleNode("root/data/omsWebUrl").InnerText;
            }
            // Each element of an authCodes JSON array becomes its own node, so the loop sees one
            // code per element.
            XmlNodeList list = doc.SelectNodes("root/data/authCodes");
            if (list != null && list.Count > 0)
            {
                foreach (XmlNode nodefile in list)
                {
                    // Appends to the caller's list without clearing it, and skips duplicate codes.
                    // Calling this twice keeps the codes from both calls.
                    if (!autuCodes.Contains(nodefile.InnerText))
                        autuCodes.Add(nodefile.InnerText);
                }
            }
            XmlNode lxmlnode = doc.SelectSingleNode("root/data/orgId");
            if (lxmlnode != null)
            {
                // LoginOrg only changes when orgId is returned. Otherwise it keeps its earlier
                // value.
                LoginOrg = lxmlnode.InnerText;
            }
            //多账套时返回所有账套信息
            XmlNodeList nodelist = doc.SelectNodes("root/data/userOrgs");
            if (nodelist != null && nodelist.Count > 0)
            {
                // Each node adds one object. Org 100 named Main gives
                // {"org":100,"org_name":"Main"} followed by a comma.
                StringBuilder sb = new StringBuilder();
                sb.Append("[");
                foreach (XmlNode nodefile in nodelist)
                {
                    sb.Append("{");
                    string org = nodefile.SelectSingleNode("org") != null ? nodefile.SelectSingleNode("org").InnerText : "";
                    string org_name = nodefile.SelectSingleNode("org_name") != null ? nodefile.SelectSingleNode("org_name").InnerText : "";
                    sb.Append("\"org\":" + org + ",");
                    sb.Append("\"org_name\":\"" + org_name + "\"");
                    sb.Append("},");
                }
                userOrgs = sb.ToString();
                // Drops the trailing comma left by the last "}," and closes the array. Two orgs
                // give "[{..},{..}," then "[{..},{..}]". This only runs when at least one node
                // exists, so there is always a comma to remove. org is written unquoted, so it
                // must be numeric or the JSON is invalid. org_name is not escaped, so a quote in a
                // name breaks the JSON.
                userOrgs = userOrgs.Substring(0, userOrgs.Length - 1);
                userOrgs = userOrgs + "]";
            }
            // On success this returns empty text. When no userOrgs nodes came back, the caller's
            // userOrgs keeps whatever it held before.
            return "";
        }
        public bool Login(string turl, string username, string password, string userid, string token)
        {
            try
            {
                // url is stored before the helper call, so it changes even when the login fails.
                url = turl;
                HttpHelper.HttpHelper r = new HttpHelper.HttpHelper();
                // Only a successful login copies token, admin flag, menu codes, org list and login
                // org into the static state. A failed login leaves the earlier values untouched.
                if (r.Login(url, username, password, userid, token))
                {
                    // These five values are read from the same helper instance that just logged
                    // in, so they all belong to one session.
                    TOKEN = r.GetTOKEN();
                    bAdmin = r.bAdmin();  //用户
                    authCodeList = r.GetAuthCodes();  //菜单数据列表
                    userOrg = r.GetUserOrg();  //用户选择默认账套
                    LoginOrg = r.LoginOrgId;
                    return true;
                }
                else
                {
                    // When the user belongs to several organisations, the choices are kept in
                    // MultiUserInfos and errmessage is not updated.
                    if (r.MultiUserInfos != null)
                    {
                        this.MultiUserInfos = r.MultiUserInfos;
                        return false;
                    }
                    else
                        errmessage = r.errmessage;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // throw ex rethrows the same exception object, with its stack trace restarted at
                // this line.
                throw ex;
            }

        }

        public bool setLogin(string turl, string token)
        {
            try
            {
                // The address and token are copied both into this class and into HttpHelper's
                // static URL and TOKEN.
                url = turl;
                TOKEN = token;
                HttpHelper.HttpHelper r = new HttpHelper.HttpHelper();
                HttpHelper.HttpHelper.TOKEN = token;
                HttpHelper.HttpHelper.URL = turl;
                errmessage = r.errmessage;
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public List<string> getMenuTree()
        {
            // Only the name column of each row in the children table is kept. Other menu fields
            // are dropped.
            List<string> userTrees = new List<string>();
            //返回的结果
            string result = "";
            result = GetMenuTree("5");//请求数据
            // Success is detected by ":200" in the text. Otherwise, or when there is no children
            // table, the list is empty, never null.
            if (result.Contains(":200"))//判断是否拿到想要的提示信息
            {
                DataTable drpJson = new DataTable();
                DataSet dataSet = JsonHelper.GetJsonToDataSet(result);
                drpJson = dataSet.Tables["children"];
                if (drpJson != null && drpJson.Rows != null && drpJson.Rows.Count > 0)
                {
                    foreach (DataRow dr in drpJson.Rows)
                    {
                        // A DBNull name adds an empty string, since DBNull.ToString returns empty
                        // text. A table without a name column throws ArgumentException here.
                        userTrees.Add(dr["name"].ToString());
                    }
                }
            }
            return userTrees;
        }

        /// <summary>
        /// 发货确认
        /// </summary>
        /// <param name="mOriUrl"></param>
        /// <param name="voucherId">单据ID</param>
        /// <param name="voucherUtfs"></param>
        /// <returns></returns>
        public static string ShipConfirm(string mOriUrl, string voucherId, string voucherUtfs)
        {
            Dictionary<string, string> idUtfs = new Dictionary<string, string>();
            if (!idUtfs.ContainsKey(voucherId))
                idUtfs.Add(voucherId, voucherUtfs);
            string result = "";
            return "";
        }

        public static string GetUrl(string method)
        {
            // Returns the static url, the same value GetOriUrl gives.
            return url;
        }

        #region 播放声音
        private static void PlaySound(string fileName)
        {
            try
            {
                // The path is relative to the current working directory, not StartupPath. A
                // missing file plays nothing.
                string filepath = @".\WAV\" + fileName;
                if (!System.IO.File.Exists(filepath)) return;
                // One player is created lazily and reused. Play is asynchronous, so a new sound
                // replaces one still playing.
                if (sp == null)
                    sp = new System.Media.SoundPlayer();
                sp.SoundLocation = filepath;
                // Load and play errors are swallowed by the empty catch, so a broken WAV file
                // fails silently.
                sp.Play();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 初始化声音
        /// </summary>
        public static void StartSound() { PlaySound("start.wav"); }

        /// <summary>
        /// 报错声音
        /// </summary>
        public static void ErrorSound()
        {
            // Uses the same lookup as the other cues, so a missing error.wav gives no sound and no
            // exception.
            PlaySound("error.wav");
        }

        /// <summary>
        /// 报OK声音
        /// </summary>
        public static void OKSound()
        {
            PlaySound("OK.wav");
        }

        /// <summary>
        /// 完成声音
        /// </summary>
        public static void CompleteSound()
        {
            PlaySound("complete.wav");
        }

        /// <summary>
        /// 关闭等待动态窗口
        /// </summary>
        /// <param name="isDailog">isDailog为true，只关闭Dailog窗体，不关闭父窗体</param>
        public static void CloseWaitDailog(bool isDailog = false)
        {
            // Waits briefly before closing the splash form. The close only happens when a default
            // splash manager exists.
            Thread.Sleep(30);
            if (SplashScreenManager.Default != null)
                SplashScreenManager.CloseForm();
        }
        #endregion
    }
}
