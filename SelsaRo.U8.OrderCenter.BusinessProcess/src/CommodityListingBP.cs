/*
 * Puts one shop item on sale with a given quantity. Do writes the shop id, shop name, item code
 * and Quantity into a parameter XML and passes it with the token to the switch service's listing
 * call. When the reply is an empty string, it sets approve_status to onSale for that shop's rows
 * of the item in EB_ItemInvContrapose. Every property Do reads must be set first, and Quantity is
 * sent as text without any check.
 */
using System;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Xml;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
 
	public   class CommodityListingBP
	{
        /// <summary>
        /// token签名
        /// </summary>
        private string _token = "";
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }

        /// <summary>
        /// 商品编码
        /// </summary>
        private string cEBItemCode;
        public string EBItemCode
        {
            get { return cEBItemCode; }
            set { cEBItemCode = value; }
        }

        /// <summary>
        /// 店铺oid
        /// </summary>
        private string cShopId;
        public string ShopId
        {
            get { return cShopId; }
            set { cShopId = value; }
        }

        /// <summary>
        /// 店铺名称
        /// </summary>
        private string cShopName;
        public string ShopName
        {
            get { return cShopName; }
            set { cShopName = value; }
        }

        /// <summary>
        /// 商品数量
        /// </summary>
        private string iQuantity;
        /// <summary>
        /// Kept as a string and copied verbatim into the num element, so the caller must supply it
        /// in whatever format the service accepts.
        /// </summary>
        public string Quantity
        {
            get { return iQuantity; }
            set { iQuantity = value; }
        }

        private ObjParam _objParam = null;

        private bool _isSysRequest = false;

        public ObjParam ObjParam
        {
            get
            {
                return _objParam;
            }
            set
            {
                _objParam = value;
            }
        }

        public bool IsSysRequest
        {
            get
            {
                return _isSysRequest;
            }
            set
            {
                _isSysRequest = value;
            }
        }

        public string Do()
        {
            string tokenStr =token;
            ISwitchService switchService = new SwitchServiceClient();

            // Unlike the delisting template, this one carries a num element, which receives
            // Quantity. The literal shop values are placeholders replaced below.
            string commoditySearch = @"<commodity_qry_paras>
                                        <shop_id>1</shop_id>
                                        <shop_name>淘宝小屋</shop_name>
                                        <num_iid></num_iid>
                                        <type></type>
                                        <sku_id></sku_id>
                                        <coutskuid></coutskuid>
                                        <num></num>
                                  </commodity_qry_paras>";
            XmlDocument search = new XmlDocument();
            search.LoadXml(commoditySearch);
            search.DocumentElement.SelectSingleNode("shop_id").InnerText = cShopId;
            search.DocumentElement.SelectSingleNode("shop_name").InnerText = cShopName;
            search.DocumentElement.SelectSingleNode("num_iid").InnerText = cEBItemCode;
            search.DocumentElement.SelectSingleNode("num").InnerText = iQuantity;
            string result = "";

            result = switchService.SetItemListing(tokenStr, search.InnerXml);

            // An empty reply is the success signal. Any other text is returned to the caller and
            // the database is not touched.
            if (result.Length == 0)
            {
                // EscapeSql doubles the single quotes in the shop id and item code before they are
                // placed inside the N'' literals.
                string sql = "update EB_ItemInvContrapose set approve_status = N'onSale' where cshopoid = N'" + EscapeSql(cShopId) + @"' and cEBItemCode = N'" + EscapeSql(cEBItemCode) + "'";
                SqlDB.OpenConn();
                SqlDB.ExecuteNonQuery(sql);

            }
            return result;
         
        }

        /// <summary>
        /// Returns null for null input, which string concatenation then turns into an empty literal
        /// in the update.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
