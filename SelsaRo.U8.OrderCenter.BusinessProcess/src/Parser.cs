/*
 * Turns XML response text into lists of typed objects. It selects nodes by a root path and a child
 * path, then copies each single-text child element onto a property of a new object. The public
 * XmlTo* wrappers forward to generic walkers that share one shape: reject blank input, load the
 * document, return false when the root path matches nothing, then build one object per selected
 * node and append it to the caller's list. XmlToObject does the field copying, matching element
 * names to properties without regard to case and converting the text by property type. The trade
 * and refund walkers recurse into nested collection elements, and the inventory walker emits one
 * object per SKU.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Web;
using System.Text.RegularExpressions;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
   /// <summary>
   /// Only static members and no fields; each walker appends to a list the caller supplies and
   /// never clears it.
   /// </summary>
   public class Parser
   {

       /// <summary>
       /// The bool result is not passed on, so the caller learns the outcome only from what was
       /// appended to itemList.
       /// </summary>
       public static void XmlToItemInvContrapose(string strXml, string rootName, string childName, List<ItemInvContrapose> itemList, Int64 cShopOID)
       {
           ItemInvContraposeToObject(strXml, rootName, childName, itemList,cShopOID);
       }

       public static void XmlToAccountStatement(string strXml, string rootName, string childName, List<AccountStatement> statementList)
       {
           StatementXmlToObject<AccountStatement>(strXml, rootName, childName, statementList);
       }

       /// <summary>
       /// Fills the same AccountStatement type as XmlToAccountStatement but goes through
       /// AccountToObject, whose per-node logic is the same.
       /// </summary>
       public static void XmlToAccount(string strXml, string rootName, string childName, List<AccountStatement> statementList)
       {
           AccountToObject<AccountStatement>(strXml, rootName, childName, statementList);
       }


       /// <summary>
       /// Builds one T per matched node through Activator, so T needs a public parameterless
       /// constructor. Returns false for blank input or when rootName matches nothing. Returns true
       /// otherwise, even if the child path selects no node and nothing is added. Load or
       /// conversion errors are rethrown and leave any objects already added in the list.
       /// </summary>
       public static bool AccountToObject<T>(string strXml, string rootName, string childName, List<T> statementList)
       {
           try
           {
               // A null strXml fails on Trim and is rethrown by the catch below; blank or
               // whitespace-only text returns false without touching the list.
               if (strXml.Trim() == "")
               {
                   return false;
               }
               XmlDocument xmlDoc = new XmlDocument();
               xmlDoc.LoadXml(strXml);

               // Evaluated from the document node, so rootName "rsp" matches only when the
               // document element itself is <rsp>.
               if (xmlDoc.SelectNodes(rootName).Count != 0)
               {
                   // Example: rootName "rsp" with childName "item" selects rsp/item; a blank
                   // childName selects the rsp element itself as the single record.
                   XmlNodeList xmlNodes = xmlDoc.SelectNodes(childName.Trim() == "" ? rootName : rootName + "/" + childName);

                   foreach (XmlNode node in xmlNodes)
                   {
                       T t = (T)Activator.CreateInstance(typeof(T));
                       foreach (XmlNode child in node)
                       {
                           // Only elements with exactly one child node, normally a lone text node,
                           // are copied. Empty elements (zero children) and elements with nested
                           // structure are skipped and leave the property at its default.
                           if (child.ChildNodes.Count == 1)
                           {
                               //小到单据的某个字段
                               XmlToObject(t, child.Name, child.InnerText);
                           }
                           else
                           {

                           }

                       }
                       // The object is added even when none of its elements matched a property.
                       statementList.Add(t);

                   }

                   return true;
               }
               else
               {
                   return false;
               }
           }
           catch (Exception ex)
           {

               throw ex;
           }
       }



       public static void XmlToExpressStatement(string strXml, string rootName, string childName, List<ExpressStatement> statementList)
       {
           StatementXmlToObject<ExpressStatement>(strXml, rootName, childName, statementList);
       }

       /// <summary>
       /// Distributor records go through DistributorToObject, whose per-node logic matches the
       /// statement walker.
       /// </summary>
       public static void XmlToDistributor(string strXml, string rootName, string childName, List<Distributor> itemList)
       {
           DistributorToObject<Distributor>(strXml, rootName, childName, itemList);
       }


       /// <summary>
       /// Flattens shop items into inventory rows. An item with a skus element yields one row per
       /// skus/sku child, combining the item's leaf fields with that SKU's id, outer id and
       /// property fields. An item without skus yields one row from its own leaf fields. Every row
       /// gets cShopOID from the argument.
       /// </summary>
       public static bool ItemInvContraposeToObject(string strXml, string rootName, string childName, List<ItemInvContrapose> itemList, Int64 cShopOID)
       {
           try
           {
               if (strXml.Trim() == "")
               {
                   return false;
               }
               XmlDocument xmlDoc = new XmlDocument();
               xmlDoc.LoadXml(strXml);

               if (xmlDoc.SelectNodes(rootName).Count != 0)
               {
                   XmlNodeList xmlNodes = xmlDoc.SelectNodes(childName.Trim() == "" ? rootName : rootName + "/" + childName);

                   foreach (XmlNode node in xmlNodes)
                   {
                       ItemInvContrapose t = new ItemInvContrapose();
                       // An item whose skus element holds no sku children produces no row at all.
                       if (node.SelectNodes("skus").Count != 0)
                       {
                           XmlNodeList skus = node.SelectNodes("skus/sku");
                           foreach (XmlNode sku in skus)
                           {
                               // Climbs back to the item node so each SKU row repeats all
                               // item-level fields; reaching the skus child in that walk is where
                               // this SKU's own fields are written.
                               XmlNode parent = sku.ParentNode.ParentNode;
                               foreach (XmlNode child in parent.ChildNodes)
                               {

                                   // Fields are applied in document order, so an item-level
                                   // element named like a SKU field overwrites it when it follows
                                   // skus.
                                   if (child.Name != "skus")
                                   {
                                       if (child.ChildNodes.Count == 1)
                                       {
                                           //小到单据的某个字段
                                           XmlToObject(t, child.Name, child.InnerText);
                                       }
                                       else
                                       {

                                       }
                                   }
                                   else
                                   {
                                       // A SKU with no sku_id leaves x1 null; reading its Name
                                       // throws, and the outer catch rethrows it.
                                       XmlNode x1 = sku.SelectSingleNode("sku_id");
                                       XmlToObject(t, x1.Name, x1.InnerText);

                                       // The SKU's outer_id is stored under cOutSKUID rather than
                                       // the outer_id name that item-level fields use.
                                       XmlNode x2 = sku.SelectSingleNode("outer_id");
                                       if (x2 != null)
                                       XmlToObject(t, "cOutSKUID", x2.InnerText);

                                       XmlNode x3 = sku.SelectSingleNode("properties");
                                       if (x3 != null)
                                           XmlToObject(t, x3.Name, x3.InnerText);
                                       XmlNode x4 = sku.SelectSingleNode("properties_name");
                                       if (x4 != null)
                                           XmlToObject(t, x4.Name, x4.InnerText);
                                       
                                   }
                               }
                               // The shop id is turned into text so it goes through the same
                               // property lookup and type conversion as the XML fields.
                               XmlToObject(t, "cShopOID", cShopOID.ToString());
                               itemList.Add(t);
                               // A fresh object for the next SKU; reusing t would make later SKUs
                               // overwrite the row already added.
                               t = new ItemInvContrapose();
                           }
                          
                       }
                       else
                       {
                           foreach (XmlNode child in node)
                           {

                               if (child.ChildNodes.Count == 1)
                               {
                                   //小到单据的某个字段
                                   XmlToObject(t, child.Name, child.InnerText);
                               }
                               else
                               {

                               }
                           }
                           XmlToObject(t, "cShopOID", cShopOID.ToString());
                           itemList.Add(t);
                           t = new ItemInvContrapose();
                       }


                   }

                   return true;
               }
               else
               {
                   return false;
               }
           }
           catch (Exception ex)
           {

               throw ex;
           }
       }


       /// <summary>
       /// Generic walker for statement types; it does the same per-node copying as AccountToObject
       /// and also rethrows errors.
       /// </summary>
       public static bool StatementXmlToObject<T>(string strXml, string rootName,string childName, List<T> statementList)
       {
           try
           {
               if (strXml.Trim() == "")
               {
                   return false;
               }
               XmlDocument xmlDoc = new XmlDocument();
               xmlDoc.LoadXml(strXml);

               if (xmlDoc.SelectNodes(rootName).Count != 0)
               {
                   XmlNodeList xmlNodes = xmlDoc.SelectNodes(childName.Trim() == "" ? rootName : rootName + "/" + childName);

                   foreach (XmlNode node in xmlNodes)
                   {
                       T t = (T)Activator.CreateInstance(typeof(T));
                       foreach (XmlNode child in node)
                       {
                           if (child.ChildNodes.Count == 1)
                           {
                               //小到单据的某个字段
                               XmlToObject(t, child.Name, child.InnerText);
                           }
                           else
                           {
                               
                           }

                       }
                       statementList.Add(t);

                   }

                   return true;
               }
               else
               {
                   return false;
               }
           }
           catch (Exception ex)
           {

               throw ex;
           }
       }

       /// <summary>
       /// Same walker for distributors; errors are rethrown after XmlToObject has logged conversion
       /// failures.
       /// </summary>
       public static bool DistributorToObject<T>(string strXml, string rootName, string childName, List<T> distributorList)
       {
           try
           {
               if (strXml.Trim() == "")
               {
                   return false;
               }
               XmlDocument xmlDoc = new XmlDocument();
               xmlDoc.LoadXml(strXml);

               if (xmlDoc.SelectNodes(rootName).Count != 0)
               {
                   XmlNodeList xmlNodes = xmlDoc.SelectNodes(childName.Trim() == "" ? rootName : rootName + "/" + childName);

                   foreach (XmlNode node in xmlNodes)
                   {
                       T t = (T)Activator.CreateInstance(typeof(T));
                       foreach (XmlNode child in node)
                       {
                           if (child.ChildNodes.Count == 1)
                           {
                               //小到单据的某个字段
                               XmlToObject(t, child.Name, child.InnerText);
                           }
                           else
                           {

                           }

                       }
                       distributorList.Add(t);

                   }

                   return true;
               }
               else
               {
                   return false;
               }
           }
           catch (Exception ex)
           {

               throw ex;
           }
       }


       /// <summary>
       /// Works like the statement walker, but when T is Trade the orders, promotion_details and
       /// service_orders elements are parsed recursively into the Trade's own lists; for other T
       /// they are skipped. Exceptions become a false result. A nested call's result is ignored, so
       /// the parent Trade is still added with whatever lines were read.
       /// </summary>
       public static bool TradeXmlToObject<T>(string strXml, string rootName, string childName, List<T> objs)
       {
           try
           {
               if (strXml.Trim() == "")
               {
                   return false;
               }
               XmlDocument xmlDoc = new XmlDocument();
               xmlDoc.LoadXml(strXml);

               if (xmlDoc.SelectNodes(rootName).Count != 0)
               {
                   XmlNodeList xmlNodes = xmlDoc.SelectNodes(childName.Trim() == "" ? rootName : rootName + "/" + childName);

                   foreach (XmlNode node in xmlNodes)
                   {
                       T t = (T)Activator.CreateInstance(typeof(T));
                       foreach (XmlNode child in node)
                       {
                           if (child.Name == "orders")
                           {
                               ////大到单据的订单明细集合
                               if (t is Trade)
                               {
                                   Trade order = t as Trade;
                                   // child.OuterXml makes the orders element the nested document's
                                   // root, so orders/order is selected; the Order objects are
                                   // appended to the existing order.Orders list.
                                   TradeXmlToObject<Order>(child.OuterXml, "orders", "order", order.Orders);
                               }
                           }
                           else if (child.Name == "promotion_details")
                           {
                               if (t is Trade)
                               {
                                   Trade order = t as Trade;
                                   TradeXmlToObject<PromotionDetail>(child.OuterXml, "promotion_details", "promotion_detail", order.promotion_details);
                               }
                           }
                           else if (child.Name == "service_orders")
                           {
                               if (t is Trade)
                               {
                                   Trade order = t as Trade;
                                   TradeXmlToObject<ServiceOrder>(child.OuterXml, "service_orders", "service_order", order.service_orders);
                               }
                           }
                           else if (child.ChildNodes.Count == 1)
                           { 
                               //小到单据的某个字段
                               XmlToObject(t, child.Name, child.InnerText);
                           }
                           else
                           {

                           }
                        }
                       objs.Add(t);

                   }

                   return true;
               }
               else
               {
                   return false;
               }
           }
           catch (Exception)
           {

               // Errors are swallowed: a non-numeric price text, for example, fails in
               // XmlToObject, which logs it, and the caller sees only false.
               return false;
           }
       }

       /// <summary>
       /// Same pattern for refunds: a refunddetails element is parsed recursively into
       /// Refund.Details as RefundDetail objects, and any exception yields false.
       /// </summary>
       public static bool RefundXmlToObject<T>(string strXml, string rootName, string childName, List<T> objs)
       {
           try
           {
               if (strXml.Trim() == "")
               {
                   return false;
               }
               XmlDocument xmlDoc = new XmlDocument();
               xmlDoc.LoadXml(strXml);

               if (xmlDoc.SelectNodes(rootName).Count != 0)
               {
                   XmlNodeList xmlNodes = xmlDoc.SelectNodes(childName.Trim() == "" ? rootName : rootName + "/" + childName);

                   foreach (XmlNode node in xmlNodes)
                   {
                       T t = (T)Activator.CreateInstance(typeof(T));
                       foreach (XmlNode child in node)
                       {
                           if (child.Name == "refunddetails")
                           {
                               ////大到单据的订单明细集合
                               if (t is Refund)
                               {
                                   Refund order = t as Refund;
                                   RefundXmlToObject<RefundDetail>(child.OuterXml, "refunddetails", "refunddetail", order.Details);
                               }
                           }
                           else if (child.ChildNodes.Count == 1)
                           {
                               //小到单据的某个字段
                               XmlToObject(t, child.Name, child.InnerText);
                           }
                           else
                           {

                           }

                       }
                       objs.Add(t);

                   }

                   return true;
               }
               else
               {
                   return false;
               }
           }
           catch (Exception)
           {

               return false;
           }
       }


       /// <summary>
       /// Sets one property from text. It finds the property by element name ignoring case and
       /// converts value by the property's type. Names with no matching property, and property
       /// types outside the listed set such as long?, are ignored. A conversion failure is logged
       /// with name and value, then rethrown.
       /// </summary>
       protected static void XmlToObject(object oPut, string name, string value)
       {

           PropertyDescriptor pi = TypeDescriptor.GetProperties(oPut).Find(name, true);
           try
           {
               if (pi != null)
               {
                   // Nullable int, float and decimal use the same conversion as their plain types;
                   // the boxed result is accepted by the nullable property.
                   if ((pi.PropertyType == typeof(Int32))
                       || (pi.PropertyType == typeof(System.Nullable<Int32>))
                       || (pi.PropertyType == typeof(Int64))
                       || (pi.PropertyType == typeof(float))
                       || (pi.PropertyType == typeof(System.Nullable<float>))//float?
                       || (pi.PropertyType == typeof(bool))
                       || (pi.PropertyType == typeof(decimal))
                       || (pi.PropertyType == typeof(System.Nullable<decimal>))
                       || (pi.PropertyType == typeof(string))
                       || (pi.PropertyType == typeof(DateTime))
                       || (pi.PropertyType == typeof(System.Nullable<DateTime>)))
                   {
                       if (pi.PropertyType == typeof(Int32))
                       {
                           // Convert.ToInt32 throws on non-integer text such as "12.5", which
                           // lands in the catch below.
                           pi.SetValue(oPut, Convert.ToInt32(value));
                       }//int?
                       else if (pi.PropertyType == typeof(System.Nullable<Int32>))
                       {
                           pi.SetValue(oPut, Convert.ToInt32(value));
                       }
                       else if (pi.PropertyType == typeof(Int64))
                       {
                           pi.SetValue(oPut, Convert.ToInt64(value));
                       }
                       else if (pi.PropertyType == typeof(float))
                       {
                           pi.SetValue(oPut, Convert.ToSingle(value));
                       }//float?
                       else if (pi.PropertyType == typeof(System.Nullable<float>))
                       {
                           pi.SetValue(oPut, Convert.ToSingle(value));
                       }
                       else if (pi.PropertyType == typeof(bool))
                       {
                           // Convert.ToBoolean accepts only "true" or "false" in any case; "1" or
                           // "0" throws.
                           pi.SetValue(oPut, Convert.ToBoolean(value));
                       }
                       else if (pi.PropertyType == typeof(decimal))
                       {
                           pi.SetValue(oPut, Convert.ToDecimal(value));
                       }//decimal?
                       else if (pi.PropertyType == typeof(System.Nullable<decimal>))
                       {
                           pi.SetValue(oPut, Convert.ToDecimal(value));
                       }
                       else if (pi.PropertyType == typeof(string))
                       {
                           // Every string except seller_memo_online is HTML-decoded and each
                           // whitespace character becomes an underscore, e.g. "A&amp;B  C" becomes
                           // "A&B__C". The memo is kept verbatim without decoding. This name test
                           // is case-sensitive, unlike the property lookup.
                           if (name != "seller_memo_online")
                               pi.SetValue(oPut, Regex.Replace(HttpUtility.HtmlDecode(Convert.ToString(value)), @"\s", "_"));
                           else 
                               pi.SetValue(oPut, Convert.ToString(value));
                       }
                       else if (pi.PropertyType == typeof(DateTime))
                       {
                           // Dates earlier than SqlDateTime.MinValue are raised to that minimum so
                           // they fit SQL Server datetime. Both sides pass through ToString and
                           // Convert.ToDateTime under the current culture.
                           pi.SetValue(oPut, Convert.ToDateTime(value) < Convert.ToDateTime(SqlDateTime.MinValue.ToString()) ? Convert.ToDateTime(SqlDateTime.MinValue.ToString()) : Convert.ToDateTime(value));
                       }
                       else if (pi.PropertyType == typeof(System.Nullable<DateTime>))
                       {
                           // A value equal to DateTime.MinValue leaves the nullable property unset
                           // instead of storing it.
                           if (Convert.ToDateTime(value) != DateTime.MinValue)
                               pi.SetValue(oPut, Convert.ToDateTime(value));
                       }
                       else
                       {
                           pi.SetValue(oPut, value);
                       }

                   }

               }
               else
               {

               }
           }
           catch (Exception ex)
           {
               string strError = "下载导入时错误(对账单，订单，店铺商品档案,快递结算单):" + ex.Message + "[" + DateTime.Now.ToString() + "]：" + name + "=" + value;
               LogHelper.Logger(strError);

               // The original exception is replaced by a plain Exception whose message ends with
               // "(错误原因 name = value)".
               throw new Exception(ex.Message + "(错误原因 " + name + " = " + value + ")");
           }

       }

   }

}
