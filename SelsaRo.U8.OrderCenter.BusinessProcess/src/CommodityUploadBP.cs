/*
 * Uploads one ERP inventory item, with its variants, to the shop through the switch service. Do
 * reads every eb_item row that shares the inventory code linked to EBItemCode in this shop. It
 * builds a Products XML from the first row, plus one SKU entry for each row that has non-empty
 * cFree columns, and sends it with shop parameters taken from ObjParam. On an empty reply it marks
 * the related EB_ItemInvContrapose rows as onSale. ObjParam must be set before Do, since the
 * token, shop id, shop name and connection string all come from it.
 */
using System;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Xml;
using System.Data;
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
 
	public   class CommodityUploadBP
	{
        private ObjParam _objParam = null;

        private bool _isSysRequest = false;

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

            // The value read from the token property is replaced on the next lines, so the service
            // always receives ObjParam.User_Token.
            string tokenStr =token;
            ISwitchService switchService = new SwitchServiceClient();
            //获取上下文中的token
            tokenStr = this.ObjParam.User_Token;


            XmlDocument xmlDataDoc = new XmlDocument();
            XmlElement xmlElem = xmlDataDoc.CreateElement("Products");

            // Selects all columns of eb_item, inventory, unit and class, plus the unit name as
            // cEbUnitName. The rows are limited to the inventory code that the subquery finds
            // through EB_ItemInvContrapose for this item code and shop, and each row returned is
            // one eb_item row of that inventory.
            DataSet ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet,
                                                 @"   select *,unit.cComUnitName as cEbUnitName from eb_item item  inner join inventory inv  on inv.cInvCode =item.cInvCode     inner join computationunit  unit on unit.ccomunitcode =cebunitid inner join InventoryClass  ic on ic.cInvCCode =inv.cInvCCode   where inv.cInvCode = (select distinct cInvCode from EB_Item e inner join EB_ItemInvContrapose i on e.OID = i.cItemOID where i.cEBItemCode ='" + EscapeSql(cEBItemCode) + "'  and i.cshopoid = " + this.ObjParam.ShopID + ")");

            List<string> attrCodes = new List<string>();
            xmlDataDoc.AppendChild(xmlElem);
            int rowscount = ds.Tables[0].Rows.Count;
            // With no rows the method stops here and returns a not-found message naming the item
            // code, before any service call or update.
            if (rowscount == 0)
                return "未找到对应商品: " + cEBItemCode;
            //单规格

            DataRow dr = ds.Tables[0].Rows[0];
            // Product-level values come from the first row only. cCode and cERPCode both carry
            // cInvCode, and weight, status, minimum order, stock and deleted flag are fixed
            // values.
            XmlNode pNode = xmlDataDoc.CreateElement("product");
            //--ccode
            XmlElement xccode = xmlDataDoc.CreateElement("cCode");
            xccode.InnerText = dr["cInvCode"].ToString(); ;
            pNode.AppendChild(xccode);
            // Appending a node that is already a child moves it rather than copying it. The
            // repeated AppendChild calls in this method therefore leave exactly one product
            // element under Products.
            xmlElem.AppendChild(pNode);
            //--cName
            XmlElement xcName = xmlDataDoc.CreateElement("cName");
            xcName.InnerText = dr["cInvName"].ToString();
            pNode.AppendChild(xcName);
            xmlElem.AppendChild(pNode);
            //--cERPCode
            XmlElement xcERPCode = xmlDataDoc.CreateElement("cERPCode");
            xcERPCode.InnerText = dr["cInvCode"].ToString();
            pNode.AppendChild(xcERPCode);
            xmlElem.AppendChild(pNode);
            //--weight
            XmlElement xweight = xmlDataDoc.CreateElement("weight");
            xweight.InnerText = "0";
            pNode.AppendChild(xweight);
            xmlElem.AppendChild(pNode);
            //--iStatus
            XmlElement xiStatus = xmlDataDoc.CreateElement("iStatus");
            xiStatus.InnerText = "0";
            pNode.AppendChild(xiStatus);
            xmlElem.AppendChild(pNode);
            //--iMinOrderQuantity
            XmlElement xiMinOrderQuantity = xmlDataDoc.CreateElement("iMinOrderQuantity");
            xiMinOrderQuantity.InnerText = "1";
            pNode.AppendChild(xiMinOrderQuantity);
            xmlElem.AppendChild(pNode);
            //--lInventoryCount
            XmlElement xlInventoryCount = xmlDataDoc.CreateElement("lInventoryCount");
            xlInventoryCount.InnerText = "0";
            pNode.AppendChild(xlInventoryCount);
            xmlElem.AppendChild(pNode);
            //--dCreateTime
            XmlElement xdCreateTime = xmlDataDoc.CreateElement("dCreateTime");
            // Stamped with the local clock of the machine running Do, to millisecond precision.
            xdCreateTime.InnerText = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            pNode.AppendChild(xdCreateTime);
            xmlElem.AppendChild(pNode);
            //--iDeleted
            XmlElement xiDeleted = xmlDataDoc.CreateElement("iDeleted");
            xiDeleted.InnerText = "0";
            pNode.AppendChild(xiDeleted);
            xmlElem.AppendChild(pNode);
            //--unitname
            XmlElement xunit_name = xmlDataDoc.CreateElement("unit_name");
            xunit_name.InnerText = dr["cEbUnitName"].ToString();
            pNode.AppendChild(xunit_name);
            xmlElem.AppendChild(pNode);


            #region  对应父商品分类
            // The class code and name come from the InventoryClass columns joined on cInvCCode.
            XmlNode xPC = xmlDataDoc.CreateElement("oProductClass");

            XmlElement xPCecode = xmlDataDoc.CreateElement("cErpCode");
            xPCecode.InnerText = dr["cInvCCode"].ToString();
            xPC.AppendChild(xPCecode);

            XmlElement xPCName = xmlDataDoc.CreateElement("cName");
            xPCName.InnerText = dr["cInvCName"].ToString();
            xPC.AppendChild(xPCName);

            pNode.AppendChild(xPC);
            xmlElem.AppendChild(pNode);
            #endregion

            #region 对应商品详细描述

            // The description is always sent empty.
            XmlNode xPD = xmlDataDoc.CreateElement("oProductSub");

            XmlElement xPDdescribe = xmlDataDoc.CreateElement("cDescription");
            xPDdescribe.InnerText = "";
            xPD.AppendChild(xPDdescribe);
            pNode.AppendChild(xPD);
            xmlElem.AppendChild(pNode);

            #endregion


            #region  对应商品下的规格
            // editprop is 0 when the inventory has a single eb_item row and 1 when it has several;
            // for example, three variant rows give 1.
            XmlNode xPg = xmlDataDoc.CreateElement("lsProductSkus");

            XmlElement xPgediprop = xmlDataDoc.CreateElement("editprop");
            if (rowscount == 1)
                xPgediprop.InnerText = "0";
            else
                xPgediprop.InnerText = "1";
            xPg.AppendChild(xPgediprop);

            pNode.AppendChild(xPg);
            xmlElem.AppendChild(pNode);
            #endregion

            #region 规格属性

            //如果大于1个才是多属性，数据应该为多个
            if (rowscount >= 1)
            {
                //多规格
                for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
                {
                    // Counts the non-empty values in columns whose name contains cFree. A row with
                    // none of them adds no SKU entry at all.
                    int intchecked = 0;
                    DataRow _dr = ds.Tables[0].Rows[row];
                    foreach (DataColumn dc in _dr.Table.Columns)
                    {
                        if (dc.ColumnName.Contains("cFree"))
                        {
                            if (_dr[dc.ColumnName].ToString() != "")
                            {
                                intchecked++;
                            }
                        }
                    }
                    if (intchecked > 0)  //如果自由属性大于0则为
                    {
                        // Each qualifying row becomes its own lsProductSkus element, holding the
                        // row's cItemCode as both codes and status 1.
                        XmlNode _pNode = xmlDataDoc.CreateElement("lsProductSkus");

                        //--cCode
                        XmlElement _xccode = xmlDataDoc.CreateElement("cCode");
                        _xccode.InnerText = _dr["cItemCode"].ToString(); ;
                        _pNode.AppendChild(_xccode);

                        //--cERPCode
                        XmlElement _xcERPCode = xmlDataDoc.CreateElement("cErpCode");
                        _xcERPCode.InnerText = _dr["cItemCode"].ToString();
                        _pNode.AppendChild(_xcERPCode);

                        //--iStatus
                        XmlElement _xiStatus = xmlDataDoc.CreateElement("iStatus");
                        _xiStatus.InnerText = "1";
                        _pNode.AppendChild(_xiStatus);


                        #region 对应商品下的规格属性
                        // This first lsSkuSpecItems child only carries editprop 1. The spec items
                        // themselves are siblings added after it.
                        XmlNode _xPgEditprop = xmlDataDoc.CreateElement("lsSkuSpecItems");
                        XmlElement _xEw = xmlDataDoc.CreateElement("editprop");
                        _xEw.InnerText = "1";
                        _xPgEditprop.AppendChild(_xEw);
                        _pNode.AppendChild(_xPgEditprop);

                        //自由项所对应的临时属性
                        foreach (DataColumn dc in _dr.Table.Columns)
                        {
                            if (dc.ColumnName.Contains("cFree"))
                            {
                                if (_dr[dc.ColumnName].ToString() != "")
                                {
                                    // Adds one spec item per non-empty free column, with the value
                                    // as cErpName and the column name as oSpec/cErpCode. For
                                    // example, a row with cFree1 = Red and cFree2 empty yields a
                                    // single item Red under cFree1.
                                    XmlNode _xPA = xmlDataDoc.CreateElement("lsSkuSpecItems");

                                    XmlElement _xErpName = xmlDataDoc.CreateElement("cErpName");
                                    _xErpName.InnerText = _dr[dc.ColumnName].ToString();
                                    _xPA.AppendChild(_xErpName);

                                    XmlNode _xoSpec = xmlDataDoc.CreateElement("oSpec");

                                    XmlElement _xErpCode = xmlDataDoc.CreateElement("cErpCode");
                                    _xErpCode.InnerText = dc.ColumnName;
                                    _xoSpec.AppendChild(_xErpCode);

                                    _xPA.AppendChild(_xoSpec);

                                    _pNode.AppendChild(_xPA);
                                }
                            }

                            // Runs once per column, but because the SKU node is moved rather than
                            // copied, it ends up once, as the last child of the product.
                            pNode.AppendChild(_pNode);
                            xmlElem.AppendChild(pNode);
                        }
                        #endregion
                    }
                }
            }
            #endregion


            string result = "";
            // The shop id and name here come from ObjParam, not from the ShopId and ShopName
            // properties. num_iid and the other fields are left empty.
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
            search.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
            search.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;

            // Sends the parameter XML and the product XML as two strings. An empty reply is
            // treated as success.
            result = switchService.CommodityUpload(tokenStr, search.InnerXml, xmlDataDoc.InnerXml);

            if (result.Length == 0)
            {
                // Marks as onSale every row of this shop whose citemcode belongs to an eb_item
                // linked to the given item code through any EB_ItemInvContrapose row. Only the
                // item code is quoted and escaped; ShopID is inserted as is.
                string sql = "update EB_ItemInvContrapose set approve_status = N'onSale' where citemcode in(     select item.cItemCode from eb_item item  inner join inventory inv  on inv.cInvCode =item.cInvCode   inner join EB_ItemInvContrapose i on item.OID = i.cItemOID  where  i.cEBItemCode  = N'" + EscapeSql(cEBItemCode) + "') and cshopoid = " + this.ObjParam.ShopID;

                SqlDB.OpenConn();
                SqlDB.ExecuteNonQuery(sql);
            }
            return result;
        }

        /// <summary>
        /// Doubles single quotes so the item code stays inside its quoted literal. Null passes
        /// through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
