/*
 * Turns the gift items listed in each trade's promotion details into extra order entries under
 * that trade. The XmlDocument passed in is edited in place and then serialized, so the caller's
 * document also carries every change. For each trade the method reads its promotion_detail nodes
 * and stamps each one with empty itradeid and ishopid elements. When a promotion has a usable
 * gift_item_id, the method builds a new order from its gift fields and appends it to the trade's
 * orders node.
 */
using System;
using System.Xml;

using ADODB; //微软的ADODB组件引用类
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 预处理入单传入的XML
    /// </summary>
    public class PreprocessXml
    {
        /// <summary>
        /// 处理促销订单,包括赠品,换购品
        /// </summary>
        /// <param name="document">传入的XmlDocument</param>
        /// <returns>处理完成的XML</returns>
        public static string PromotionToOrder(XmlDocument document)
        {
            // The XPath is evaluated from the document node, so it matches only a root element
            // named trades; any other root makes the method return the "no trades" marker string
            // instead of XML.
            if (document.SelectNodes("trades").Count != 0)
            {
                XmlNodeList xmlNodeList = document.SelectNodes("trades/trade");

                foreach (XmlNode xmlNode in xmlNodeList)//获取trade节点
                {
                    XmlNode xmlNodeOrders = xmlNode.SelectSingleNode("orders");

                    XmlNodeList xmlNodeListPromotion = xmlNode.SelectNodes("promotion_details/promotion_detail");//获取trade下面的促销调整订单Node结合

                    // A trade without promotion_detail children gets no new elements at all, not
                    // even the empty itradeid and ishopid.
                    if (xmlNodeListPromotion.Count == 0)
                    {
                        continue;
                    }

                    foreach (XmlNode xmlNodePromotion in xmlNodeListPromotion)//遍历每一个促销订单
                    {
                        // These two empty elements are added to the promotion_detail before the
                        // gift check below, so a promotion that is skipped for lacking a gift
                        // still carries them.
                        XmlElement itradeid = document.CreateElement("itradeid");
                        XmlElement ishopid = document.CreateElement("ishopid");

                        XmlText itradeidValue = document.CreateTextNode("");
                        XmlText ishopidValue = document.CreateTextNode("");
                        xmlNodePromotion.AppendChild(itradeid);
                        xmlNodePromotion.AppendChild(ishopid);
                        itradeid.AppendChild(itradeidValue);
                        ishopid.AppendChild(ishopidValue);


                        XmlElement order = document.CreateElement("order");

                        XmlElement num_iid = document.CreateElement("num_iid");
                        XmlElement title = document.CreateElement("title");
                        XmlElement oid = document.CreateElement("oid");
                        XmlElement num = document.CreateElement("num");
                        XmlElement isGift = document.CreateElement("isGift");
                        XmlElement belongProductsPromoID = document.CreateElement("belongProductsPromoID");

                        string itemID = "";
                        string itemTitle = "";
                        string promotionID = "";
                        string itemNum = "";
                        string parentPromotionID = "";
                        // Every order built here is marked as a gift; fields missing from the
                        // promotion stay as empty strings and produce empty elements rather than
                        // absent ones.
                        string isGiftValue = "true";

                        // The gift_item_id must exist, be non-empty and not read "null" after
                        // trimming, so " null " is rejected and that promotion produces no order;
                        // whitespace-only text still passes and is copied as is.
                        if (xmlNodePromotion.SelectSingleNode("gift_item_id") != null&&xmlNodePromotion.SelectSingleNode("gift_item_id").InnerText!="" && xmlNodePromotion.SelectSingleNode("gift_item_id").InnerText.Trim() != "null")
                        {
                            if (xmlNodePromotion.SelectSingleNode("gift_item_id").InnerText != "")
                            {
                                itemID = xmlNodePromotion.SelectSingleNode("gift_item_id").InnerText;
                            }
                        }
                        else
                        {
                            continue;
                        }
                        // The promotion_id fills both oid and belongProductsPromoID, so these two
                        // elements of a gift order always hold the same value.
                        if (xmlNodePromotion.SelectSingleNode("promotion_id") != null)
                        {
                            if (xmlNodePromotion.SelectSingleNode("promotion_id").InnerText != "")
                            {
                                promotionID = xmlNodePromotion.SelectSingleNode("promotion_id").InnerText;
                                parentPromotionID = xmlNodePromotion.SelectSingleNode("promotion_id").InnerText;
                            }
                        }
                       
                        if (xmlNodePromotion.SelectSingleNode("gift_item_name") != null)
                        {
                            if (xmlNodePromotion.SelectSingleNode("gift_item_name").InnerText != "")
                            {
                                itemTitle = xmlNodePromotion.SelectSingleNode("gift_item_name").InnerText;
                            }
                        }
                        if (xmlNodePromotion.SelectSingleNode("gift_item_num") != null)
                        {
                            if (xmlNodePromotion.SelectSingleNode("gift_item_num").InnerText != "")
                            {
                                itemNum = xmlNodePromotion.SelectSingleNode("gift_item_num").InnerText;
                            }
                        }
                        

                        XmlText tNum_iid = document.CreateTextNode(itemID);
                        XmlText tTitle = document.CreateTextNode(itemTitle);
                        XmlText PromotionID = document.CreateTextNode(promotionID);
                        XmlText tnum = document.CreateTextNode(itemNum);
                        XmlText isGiftTextValue = document.CreateTextNode(isGiftValue );
                        XmlText belongProductsPromoIDValue = document.CreateTextNode(parentPromotionID);
          

                        // Children keep a fixed order: num_iid, title, oid, num, isGift,
                        // belongProductsPromoID. For example, gift_item_id 123, gift_item_name
                        // Mug, gift_item_num 2 and promotion_id P1 give an order holding 123, Mug,
                        // P1, 2, true and P1 in that order.
                        order.AppendChild(num_iid);
                        order.AppendChild(title);
                        order.AppendChild(oid);
                        order.AppendChild(num);
                        //促销订单增加是否赠品字段
                        order.AppendChild(isGift);
                        //促销订单增加所属促销活动ID字段
                        order.AppendChild(belongProductsPromoID);


                        num_iid.AppendChild(tNum_iid);
                        oid.AppendChild(PromotionID);
                        title.AppendChild(tTitle);
                        num.AppendChild(tnum);
                        isGift.AppendChild(isGiftTextValue);
                        belongProductsPromoID.AppendChild(belongProductsPromoIDValue);

                        // The new order goes after the trade's existing orders, and each
                        // qualifying promotion_detail adds one, so two gift promotions in a trade
                        // add two orders.
                        xmlNodeOrders.AppendChild(order);                        
                    }                         
                }

                return document.OuterXml;
            }
            else
            {
                return "no trades";
            }
        }
    }
}
