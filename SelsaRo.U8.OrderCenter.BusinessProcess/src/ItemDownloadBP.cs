/*
 * Gets item data for one shop and saves it as ItemInvContrapose records under that shop's ID. The
 * item data is either supplied by the caller or fetched from the switch service. Do drives the
 * flow. When no XML is supplied, it calls GetTrade, which builds a query document from ObjParam
 * and asks the service for items. Do then parses the XML into a list and saves it. ObjParam must
 * be set before Do runs, since both methods read every input from it. The outcome comes back as a
 * string: empty on success, "error" when the save reports false, or an exception message.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 商品下载
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("A4738F88-2B4F-4297-8B76-7DA1B3FAE87C")]
    [ProgId("SelsaRo_U8_OrderCenter_BusinessProcess.ItemDownloadBP")]
    public class ItemDownloadBP
    {
        #region Property
        /// <summary>
        /// Carries the shop ID, shop name, token, time range, status, connection string and
        /// optional item XML that Do and GetTrade read.
        /// </summary>
        private ObjParam _objParam;
        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }

        private bool _isSysRequest;
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        #endregion

        #region Method

        /// <summary>
        /// 商品下载
        /// </summary>
        /// <returns></returns>
        public string Do()
        {
            try
            {
                string xmlStr;
                // Only an exactly empty XmlStr triggers a platform download; any other value is
                // parsed as caller-supplied item XML.
                if (this.ObjParam.XmlStr == "")
                {
                    xmlStr = GetTrade();
                }
                else
                {
                    xmlStr = this.ObjParam.XmlStr;
                }

                List<ItemInvContrapose> listII = new List<ItemInvContrapose>();
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // Loading first makes malformed XML fail here, before the parser runs.
                doc.LoadXml(xmlStr);
                // The parser gets the root and row element names and the shop ID, and fills listII
                // in place.
                Parser.XmlToItemInvContrapose(doc.OuterXml, "items", "item", listII, this.ObjParam.ShopID);
                // Save uses the .NET connection string. A false result maps to "error", while an
                // exception thrown inside it is turned into its message by the catch below.
                if (ItemInvContrapose.Save(listII, this.ObjParam.LoginInfo.ConnectionStringForNet, this.ObjParam.ShopID))
                {
                    // Success is the empty string, so callers must compare with "" rather than
                    // null.
                    return "";
                }
                else
                {
                    return "error";
                }
               
            }
            catch (System.Exception ex)
            {
                // XML load failures, parse or save exceptions and service errors rethrown by
                // GetTrade all surface here as plain text. The caller tells them from "error" only
                // by the text.
                return ex.Message;
            }
        }

        /// <summary>
        /// 获得商品
        /// </summary>
        /// <returns></returns>
        private string GetTrade()
        {
            ISwitchService switchService = new SwitchServiceClient();
            string token = this.ObjParam.User_Token;
            // Template. shop_id, shop_name and status are always overwritten; the modified range
            // stays empty unless a bound is set.
            string qryXml = @"<commodity_qry_paras>
                                    <shop_id>1</shop_id>
                                    <shop_name>淘宝小屋</shop_name>
                                    <start_modified></start_modified>
                                    <end_modified></end_modified>
                                    <status></status>
                              </commodity_qry_paras>";
            // 24-hour clock with seconds, and month, day and hour zero-padded.
            string dateFormatString = "yyyy-MM-dd HH:mm:ss";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(qryXml);
            // SelectSingleNode here matches direct children of the root by element name.
            doc.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
            doc.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;
            //开始结束时间设置
            if (this.ObjParam.StartTime > DateTime.MinValue)
                doc.DocumentElement.SelectSingleNode("start_modified").InnerText = this.ObjParam.StartTime.ToString(dateFormatString);
            // DateTime.MinValue means unset and leaves that bound empty instead of sending year
            // 0001.
            if (this.ObjParam.EndTime > DateTime.MinValue)
                doc.DocumentElement.SelectSingleNode("end_modified").InnerText = this.ObjParam.EndTime.ToString(dateFormatString);

            //订单状态设置
            doc.DocumentElement.SelectSingleNode("status").InnerText = this.ObjParam.Status;

            try
            {
                // The token is passed alongside the filled query, sent as the document's inner
                // XML.
                String strItemList = switchService.GetCommItems(
                    token,
                    doc.InnerXml
                    );

                XmlDocument itemDataDoc = new XmlDocument();
                // Reloading the reply makes a non-XML response throw inside this try. OuterXml
                // then returns the reply re-serialized.
                itemDataDoc.LoadXml(strItemList);
                return itemDataDoc.OuterXml;

            }
            catch (Exception ex)
            {
                // Only the message is kept; Do returns it as its result string.
                throw new Exception(ex.Message);
            }

        }



        #endregion
    }
}
