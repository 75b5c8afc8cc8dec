/*
 * Wraps the cloud e-waybill printing calls. Shop express settings and template data come back from
 * PubFuncYH as raw JSON; success is judged by a ":200" substring and turned into a result whose
 * code is "200" or "999" with a message. The user's own templates are fetched by posting the
 * session key to OriUrl and then filtering by carrier. The static OriUrl and CExpressCode are
 * shared state, so a caller must set them before GetstandardTemplate. Printer setup and the
 * printer list are delegated to PrintController: setup failures are rethrown, and list failures
 * are reported through errMsg.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CloudPrint
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using SelsaRo.U8.OrderCenter.CommonCls;
    using SelsaRo.U8.OrderCenter.CommonCls.Enum;
    using SelsaRo.U8.OrderCenter.HttpHelper;
    using SelsaRo.U8.OrderCenter.Portal.CloudPrint.Model;
    using System.Reflection;
    using log4net;//文件日志

    public class CloudController
    {
        /// <summary>
        /// Base address that GetstandardTemplate appends its request path to; it stays null until a
        /// caller assigns it.
        /// </summary>
        public static string OriUrl;
        /// <summary>
        /// Carrier code compared with each cpCode in GetUserTemplates; only templates of this
        /// carrier end up in the returned list.
        /// </summary>
        public static string CExpressCode;

        /// <summary>
        /// 根据selectshopExpressId 取得店铺详情信息
        /// </summary>
        /// <returns></returns>
        public static ShopExpress GetShopExpressInfo(string id)
        {
            ShopExpress shopExpress = new ShopExpress();
            string jsStr = PubFuncYH.GetShopExpressInfo("getshopexpressinfo", id);
            // Success is a substring test on the raw response; a response without ":200" falls to
            // the fixed "no matching configuration" message with code 999.
            if (jsStr.Contains(":200"))
            {
                var msg = JsonConvert.DeserializeObject<ResultMsg>(jsStr);
                // data is itself a JSON string; it is parsed into ShopExpressInfo only when it
                // mentions waybillType, otherwise the server's own message is passed back with
                // code 999.
                if (msg.data.Contains("waybillType"))
                {
                    var shop = JsonConvert.DeserializeObject<ShopExpressInfo>(msg.data);
                    shopExpress.code = "200";
                    shopExpress.shopExpressInfo = shop;
                }
                else
                {
                    shopExpress.code = "999";
                    shopExpress.message = msg.message;
                }
            }
            else
            {
                shopExpress.code = "999";
                shopExpress.message = "根据订单店铺和发货物流网点信息未匹配到获取电子面单接口配置！";
            }
            return shopExpress;
        }
        /// <summary>
        /// 获取标准模板列表
        /// </summary>
        /// <returns></returns>
        public static string GetWaybilltplpull()
        {
            string retStr = PubFuncYH.GetWaybilltplpull("waybilltplpull");
            return retStr;
        }

        /// <summary>
        /// 获取标准模板
        /// </summary>
        /// <param name="printType">模板类型</param>
        public static WayBillTpl GetWaybilltplQuery(int printType, string flagTemplateFrom)
        {
            WayBillTpl wayBill = new WayBillTpl();
            string jsStr = PubFuncYH.GetWaybilltplQuery("waybilltplquery", printType.ToString(), flagTemplateFrom);
            if (jsStr.Contains(":200"))
            {
                // On success the whole response becomes the result, so code and message come from
                // the server; on failure a fresh object gets code 999 and a fixed message.
                wayBill = JsonConvert.DeserializeObject<WayBillTpl>(jsStr);
            }
            else
            {
                wayBill.code = "999";
                wayBill.message = "获取打印模板失败！";
            }
            return wayBill;
        }
        /// <summary>
        /// 顺丰电子面单：获取标准模板(获取云端指定模板标准信息接口)
        /// </summary>
        /// <param name="printType">模板类型</param>
        public static SFZLTpl GetSFZLtplQuery(int printType, string flagTemplateFrom)
        {
            SFZLTpl wayBill = new SFZLTpl();
            string jsStr = PubFuncYH.GetSFZLtplQuery("SFZLtplquery", printType.ToString(), flagTemplateFrom);
            if (jsStr.Contains(":200"))
            {
                // Same pattern as GetWaybilltplQuery, but the response is parsed into SFZLTpl.
                wayBill = JsonConvert.DeserializeObject<SFZLTpl>(jsStr);
            }
            else
            {
                wayBill.code = "999";
                wayBill.message = "获取打印模板失败！";
            }
            return wayBill;
        }

        /// <summary>
        /// 将选中的数据，组装成待打印数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns>shopId+expressCode</returns>
        public static List<DataTable> SelectedDataToProcess(DataTable dt)
        {
            var shopId = new List<DataTable>();
            // These two column names are handed to DataTableHelper.GetTables; per the return note,
            // the resulting tables are organised by shop and express company.
            string[] tables = { "cShopId", "cExpressCoID" };
            shopId = DataTableHelper.GetTables(dt, tables);
            return shopId;
        }

        /// <summary>
        /// 初始化打印机
        /// </summary>
        public static void PrintInit(EnumExpressPrint enumPrintType)
        {
            try
            {
                PrintController.PrinterInit(enumPrintType);
            }
            catch (Exception ex)
            {
                // Any printer-initialisation failure reaches the caller as a plain Exception
                // carrying only the original message text.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取打印机列表
        /// </summary>
        public static PrinterList GetPrinterList(ref string errMsg)
        {
            Type t = MethodBase.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(t);

            // An empty or null list is treated as "no printer found" and returns an empty
            // PrinterList with an errMsg instead of throwing.
            var printList = PrintController.GetPrinterList();
            log.Debug("打印机列表：\r\n " + printList + "\r\n获取打印机列表结束");
            var result = new PrinterList();
            if (string.IsNullOrEmpty(printList))
            {
                errMsg = "没有检查到打印机，若已安装菜鸟组件，请先运行菜鸟组件并重启OMS系统！";
                return result;
            }
            try
            {
                // Text after the last closing brace is cut off so only the JSON object is parsed;
                // for example "{...}xyz" becomes "{...}". A parse failure sets errMsg and returns
                // the empty PrinterList.
                printList = printList.Substring(0, printList.LastIndexOf("}", StringComparison.Ordinal) + 1);
                result = JsonConvert.DeserializeObject<PrinterList>(printList);
                return result;
            }
            catch (Exception)
            {
                errMsg = "请检查菜鸟组件是否运行,若已运行菜鸟组件，请先运行菜鸟组件并重启OMS系统！！";
                return result;
            }
        }

    /// <summary>
    /// 获取我的标准模板列表
    /// </summary>
    /// <returns></returns>
        public static List<StandardTemplatesItem> GetstandardTemplate()
        {
            IDictionary<string, object> myparams = new Dictionary<string, object>();
            // OriUrl must already be set; the request body holds only the session key, serialised
            // as a one-entry JSON object.
            string url = OriUrl + "/trade/CloudprintMystdtemplatesGet";
            myparams.Add("SessionKey", PubFuncYH.SessionId);
            string strjson = JsonConvert.SerializeObject(myparams);
            string htmlstr = PubFuncYH.helper.post(url, string.Empty, strjson);
            var lstStandardTemplate = GetUserTemplates(htmlstr);
            return lstStandardTemplate;
        }

        public static List<StandardTemplatesItem> GetUserTemplates(string xmlStr)
        {
            List<StandardTemplatesItem> lstStandardTemplate = new List<StandardTemplatesItem>();
            try
            {
                // Any occurrence of "errMsg" in the response gives an empty list. A response that
                // fails to parse gives one item whose id is "errMsg" and whose name holds the raw
                // response, so callers can tell the two cases apart.
                if (xmlStr.Contains("errMsg")) return lstStandardTemplate;
                var userTemplate = JsonConvert.DeserializeObject<UserTemplate>(xmlStr);
                foreach (var data in userTemplate.result.datas)
                {
                    if (data.cpCode == CExpressCode)
                    {
                       
                        foreach (var userStdTemplatesItem in data.userStdTemplates)
                        {
                            StandardTemplatesItem standardTemplate = new StandardTemplatesItem();
                            // Each user template of the matching carrier is copied into the
                            // standard-template shape, with its id converted to a string.
                            standardTemplate.standardTemplateId = userStdTemplatesItem.userStdTemplateId.ToString();
                            standardTemplate.standardTemplateName = userStdTemplatesItem.userStdTemplateName;
                            standardTemplate.standardTemplateUrl = userStdTemplatesItem.userStdTemplateUrl;
                            lstStandardTemplate.Add(standardTemplate);
                        }
                    }
                }
                return lstStandardTemplate;
            }
            catch (Exception)
            {
                StandardTemplatesItem standardTemplate = new StandardTemplatesItem();
                standardTemplate.standardTemplateId = "errMsg";
                standardTemplate.standardTemplateName = xmlStr;
                lstStandardTemplate.Add(standardTemplate);
                return lstStandardTemplate;
            }
        }

        public static string GetTradeCode(string action , string typeNo)
        {
            string tradeCode = "";
            string jsStr = PubFuncYH.PostTradesingleadd("gettradecode", typeNo);
            var msg = JsonConvert.DeserializeObject<ResultMsg>(jsStr);
            // The data field is returned only when the parsed code is "200"; any other code gives
            // an empty string.
            if (msg.code == "200")
            {
                tradeCode = msg.data;
            }
            return tradeCode;
        }
    }
}
