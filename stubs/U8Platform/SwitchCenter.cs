// 替身(stand-in)：电商交换中心(SwitchCenter)服务客户端。交换中心是调度其他机器的服务器，本机不重建它：
// 每个操作都答复"交换中心服务在本机不可用"。答复是一段非 XML 的文本——判断非空即失败的调用方把它记为错误，
// 解析 XML 的调用方解析失败后走错误分支。
namespace SelsaRo.U8.EB.SwitchCenter.ServiceClient
{
    public interface ISwitchService
    {
        string GetTrades(string token, string xml, string type);
        string GetRefunds(string token, string xml);
        string ConfirmShipped(string token, string xml);
        string CallCommonAPI(string token, string xml);
        string SetItemListing(string token, string xml);
        string SetItemDelisting(string token, string xml);
        string CommodityUpload(string token, string search, string data);
        string GetDistributors(string token, string xml);
        string ParseExpressStatement(string connString, string xml);
        string GetTrace(string token, string xml);
        string GetCommItems(string token, string xml);
        string RefundConfirm(string token, string xml);
        string GetAccountStatement(string token, string xml);
        string ParseAccountStatement(string connString, string xml);
        string GetWayBillMark(string token, string tableName);
        string GetWaybillCodeByCO(string token, string tableName);
        string GetCaiNiaoWlbWaybillCode(string token, string ecCode, string companyCode, string tableName);
        string UpdateItemQuantity(string token, string xml);
        string UploadCusCredit(string token, string xml);
    }

    public class SwitchServiceClient : ISwitchService
    {
        private static string NotAvailable(string operation)
        {
            return "交换中心服务在本机不可用，无法执行 " + operation + "。";
        }

        public string GetTrades(string token, string xml, string type)
        {
            return NotAvailable("GetTrades");
        }

        public string GetRefunds(string token, string xml)
        {
            return NotAvailable("GetRefunds");
        }

        public string ConfirmShipped(string token, string xml)
        {
            return NotAvailable("ConfirmShipped");
        }

        public string CallCommonAPI(string token, string xml)
        {
            return NotAvailable("CallCommonAPI");
        }

        public string SetItemListing(string token, string xml)
        {
            return NotAvailable("SetItemListing");
        }

        public string SetItemDelisting(string token, string xml)
        {
            return NotAvailable("SetItemDelisting");
        }

        public string CommodityUpload(string token, string search, string data)
        {
            return NotAvailable("CommodityUpload");
        }

        public string GetDistributors(string token, string xml)
        {
            return NotAvailable("GetDistributors");
        }

        public string ParseExpressStatement(string connString, string xml)
        {
            return NotAvailable("ParseExpressStatement");
        }

        public string GetTrace(string token, string xml)
        {
            return NotAvailable("GetTrace");
        }

        public string GetCommItems(string token, string xml)
        {
            return NotAvailable("GetCommItems");
        }

        public string RefundConfirm(string token, string xml)
        {
            return NotAvailable("RefundConfirm");
        }

        public string GetAccountStatement(string token, string xml)
        {
            return NotAvailable("GetAccountStatement");
        }

        public string ParseAccountStatement(string connString, string xml)
        {
            return NotAvailable("ParseAccountStatement");
        }

        public string GetWayBillMark(string token, string tableName)
        {
            return NotAvailable("GetWayBillMark");
        }

        public string GetWaybillCodeByCO(string token, string tableName)
        {
            return NotAvailable("GetWaybillCodeByCO");
        }

        public string GetCaiNiaoWlbWaybillCode(string token, string ecCode, string companyCode, string tableName)
        {
            return NotAvailable("GetCaiNiaoWlbWaybillCode");
        }

        public string UpdateItemQuantity(string token, string xml)
        {
            return NotAvailable("UpdateItemQuantity");
        }

        public string UploadCusCredit(string token, string xml)
        {
            return NotAvailable("UploadCusCredit");
        }
    }
}
