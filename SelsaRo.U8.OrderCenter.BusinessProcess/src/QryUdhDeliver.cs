/*
 * Plain data holders for a delivery. UdhDeliver carries the order number, the external key, the
 * receiver's contact fields and a list of oDeliveryDetail lines. Each line holds an order number,
 * a product code, and a price, a quantity and iSKUId, all kept as strings. Every field starts as
 * an empty string or an empty list rather than null.
 */
using System.Collections.Generic;
using  SelsaRo.U8.Framework.Login.BO;
using SelsaRo.U8.EB.BusinessDB;
using System.Data.SqlClient;
 
 
namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public class UdhDeliver
    {
        //单据号
        public string cOrderNo = "";
        //外部系统订单key
        public string cOutSysKey = "";
        //收货人姓名
        public string cReceiver = "";
        //收货人电话
        public string cReceiveMobile = "";
        //收货人地址
        public string cReceiveAddress = "";
        //收货人邮政编码
        public string cReceiveZipCode = "";
        //物流明细
        public List<oDeliveryDetail> oDeliveryDetails = new List<oDeliveryDetail>();

    }
    public class oDeliveryDetail
    {
        //单据号
        public string cOrderNo = "";
        //商品编码
        public string cProductCode = "";
        //随货发票商品成交单价
        public string fSalePrice = "";
        //随货发票发货数量
        public string iSendQuantity = "";
        public string iSKUId = "";
    }
}
