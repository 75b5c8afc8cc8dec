/*
 * Handles an O2O refund request by turning the XML in ObjParam.XmlStr into a list of refund-order
 * ids and handing them to RefundConfirmBP. Do reads the refundcode at
 * ufinterface/o2o_refund/header/refundcode and looks up the matching eb_refundorder rows through
 * GetTrade. It stores their autoid values in ObjParam.AutoIDList, clears errMsg, runs
 * RefundConfirmBP with the same ObjParam and IsSysRequest, and returns whatever errMsg holds
 * afterwards. ObjParam is the shared state: it carries the input XML, login and connection data,
 * the id list and the error text, so it must be assigned before Do. The other helpers work with U8
 * COM objects, ADO and string-built SQL; they build sale-out vouchers with serial numbers, write
 * shipment status back, confirm shipments with the switch service and log errors. SqlText and
 * SqlNumber quote the values they are given before those values are spliced into SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Linq;
using System.Linq.Expressions;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.Text.RegularExpressions;
using System.Text;
using ADODB;
using Microsoft.VisualBasic;
using SelsaRo.U8.EB.BusinessDB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// Instances keep no state beyond the two properties, and both must be set before Do runs.
    /// </summary>
    public class TradeO2OUnShipBP
    {
        #region Attribute
        /// <summary>
        /// The request context: Do reads XmlStr and writes AutoIDList and errMsg, and the helpers
        /// read LoginInfo, the user name and User_Token from it.
        /// </summary>
        private ObjParam _objParam = null;

        /// <summary>
        /// Only copied into RefundConfirmBP.IsSysRequest; no code in this class branches on it.
        /// </summary>
        private bool _isSysRequest = false;
        #endregion

        #region Property
        public ObjParam ObjParam
        {
            set { this._objParam = value; }
            get { return this._objParam; }
        }

        public bool IsSysRequest
        {
            set { this._isSysRequest = value; }
            get { return this._isSysRequest; }
        }
        #endregion

        /// <summary>
        /// O2O退货：按传入XML(ufinterface/o2o_refund/header/refundcode)找到退货单并审核，返回审核失败信息
        /// </summary>
        public string Do()
        {
            // XmlStr is read without a null check, so ObjParam and XmlStr must both be non-null;
            // only an empty string produces the returned message.
            if (ObjParam.XmlStr.Length == 0)
                return "O2O传入信息为空，无法退货";

            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed input, and Do does not catch it, so the
            // caller gets an exception instead of a message.
            xmlDoc.LoadXml(_objParam.XmlStr);
            // GetTrade throws NullReferenceException when the refundcode path is missing from the
            // XML; that exception is not caught here either.
            DataSet ds = GetTrade(xmlDoc);
            // Two cases return the not-found message: a null DataSet, or a refundcode that matches
            // no row and so gives an empty first table. In both cases AutoIDList and errMsg are
            // left untouched.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return "找不到对应的退货单";

            // Each matching row adds one string. For example, two eb_refundorder rows with autoid
            // 15 and 16 give ["15","16"], so a refundcode shared by several rows passes all of
            // their ids on.
            _objParam.AutoIDList = EBPubClass.AsEnumerable(ds.Tables[0]).Select(p => p["autoid"].ToString()).ToList();
            ds.Dispose();
            // errMsg is cleared first, so the returned text holds only what is recorded during
            // this run.
            _objParam.errMsg = "";
            RefundConfirmBP bp = new RefundConfirmBP();
            bp.IsSysRequest = IsSysRequest;
            bp.ObjParam = _objParam;
            // The result is read from _objParam.errMsg after bp.Do returns; an empty string means
            // no failure was recorded.
            bp.Do();
            return _objParam.errMsg;
        }

        /// <summary>
        /// Creates a sale-out voucher from dispatch list lngID through the late-bound voucher
        /// object, after first saving any serial numbers carried under ele. sys and voucher are
        /// reached only through Interaction.CallByName, so a wrong member name fails at run time
        /// and comes back as the returned message. The result is an empty string or the text
        /// returned by SaveSN or by the voucher call.
        /// </summary>
        private string CreateSaleOut(U8Login.clsLogin login, object sys, object voucher, string lngID, string strVouchCode, ADODB.Connection CN, MSXML2.IXMLDOMElement ele)
        {
            try
            {
                string strError = "";
                
                // Sets boolean properties on sys by name before any voucher work. The bAuth_*
                // properties, the credit checks, the low-price check, the dispatch-formula check,
                // the zero-out check and the customer/inventory limit are set to false. The others
                // (manual transfer, maker, tax-rate change, automatic sale-out verification and
                // no-init) are set to true.
                Interaction.CallByName(sys, "bManualTrans", CallType.Let, new object[]{true});
				Interaction.CallByName(sys, "bAuth_Cus", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bAuth_Dep", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bAuth_Inv", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bAuth_Per", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bAuth_Quo", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bMaker", CallType.Let, new object[]{true});
				Interaction.CallByName(sys, "bChangTaxRate", CallType.Let, new object[]{true});
				Interaction.CallByName(sys, "bCrCheckBalance", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bCrCheckDate", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bLowPrice", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bCheckDispFormula", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bAutoVerSaleOut", CallType.Let, new object[]{true});
				Interaction.CallByName(sys, "bCheckZeroOut", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bCusInvLimited", CallType.Let, new object[]{false});
				Interaction.CallByName(sys, "bNotNeedInitEA", CallType.Let, new object[]{true});
				
                bool bSN = false;

                // SplitVouch returns null when ele has no serialno child. bSN becomes true only
                // when that node also has at least one child node, so an empty serialno element
                // skips SaveSN.
                MSXML2.IXMLDOMDocument2 domSN = SplitVouch(ele);                

                if (domSN!=null)
				{
					if (domSN.documentElement.childNodes.length >= 1)
					{					
						bSN = true;
                    }
                }

                // domBody receives the dispatch lines in ADO's XML persistence format. In that
                // format each row is a z:row element with its columns as attributes, which is what
                // SaveSN walks.
                MSXML2.IXMLDOMDocument2 domBody = new MSXML2.DOMDocumentClass(); 
                ADODB.Recordset rs=new ADODB.RecordsetClass();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(" select idlsid,d.isosid,isnull(d.cchildcode,N'') as childcode,icorrowno,");
                // lineid joins the inventory code and the ten free items with '||'. For example,
                // cinvcode A01 with only cfree1 Red gives A01||Red followed by nine more '||'
                // pairs. SaveSN matches serial rows on this exact string, so the format must match
                // the lineid attributes in the serialno XML.
                sb.Append(" isnull(d.cinvcode,'')+'||'+isnull(d.cfree1,'')+'||'+isnull(d.cfree2,'')+'||'+isnull(d.cfree3,'')+'||'+isnull(d.cfree4,'')+'||'+isnull(d.cfree5,'')+'||'+isnull(d.cfree6,'')+'||'+isnull(d.cfree7,'')+'||'+isnull(d.cfree8,'')+'||'+isnull(d.cfree9,'')+'||'+isnull(d.cfree10,'') as lineid");
                sb.Append(" from dispatchlists d");
                sb.Append(" inner join so_sodetails sd on d.isosid = sd.isosid");
                // Only lines with an empty parent code are selected. SqlNumber makes a non-integer
                // lngID throw before the query runs, and the catch below returns that error.
                sb.Append(" where dlid = " + SqlNumber(lngID) + " and isnull(d.cparentcode,N'') = N''");

                // A static cursor lets the whole result be persisted in one Save call.
                rs.Open(sb.ToString(), CN, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1);
                rs.Save(domBody,PersistFormatEnum.adPersistXML);
                
                if(bSN)
                {               
                    strError = SaveSN(login, CN, lngID, domSN, domBody);
                }
                
                // A serial-number failure returns before the temporary table or the voucher call,
                // so no sale-out is attempted.
                if (strError != "") return strError;

                object intAffected;
                ADODB.Connection sconn = CN;
                // Drops #saleconsignmentbp if an earlier call left it on this session; otherwise
                // the SELECT INTO below would fail because the table already exists. The temporary
                // table belongs to the session, so everything here runs on CN, the same connection
                // that is later passed to the voucher.
                sconn.Execute("if exists(select 1  where isnull(object_id(N'tempdb..#saleconsignmentbp'),0)<>0 ) drop table #saleconsignmentbp ", out intAffected, -1);
                // The condition where 1=2 copies only the column layout of the listed
                // dispatchlists columns and creates an empty table.
                sconn.Execute(" select idlsid,cbatch,cposition,dvdate,dmdate,imassdate,cmassunit,dexpirationdate,iexpiratdatecalcu,cexpirationdate into #saleconsignmentbp from dispatchlists with (nolock) where 1=2 ", out intAffected, -1);
                // Fills the table with the batch, position and date fields of the same top-level
                // lines selected above, keyed by idlsid, on the connection handed to the voucher
                // call.
                sconn.Execute("insert into #saleconsignmentbp(idlsid,cbatch,cposition,dvdate,dmdate,imassdate,cmassunit,dexpirationdate,iexpiratdatecalcu,cexpirationdate) select idlsid,cbatch,cposition,dvdate,dmdate,imassdate,cmassunit,dexpirationdate,iexpiratdatecalcu,cexpirationdate from dispatchlists where dlid = " + SqlNumber(lngID) + " and isnull(cparentcode,N'') = N'' ", out intAffected, -1);
                // int.Parse accepts only Int32 values; an id that passed SqlNumber as a long but
                // exceeds Int32 throws here and is returned as the exception message.
                int newID = int.Parse(lngID);
                bool addNew = true;
                string check = "1";
                // The late-bound CreateSaleOut receives its arguments by position: dispatch id,
                // connection, add-new flag and check string.
                object[] parameters = new object[] { newID, sconn, addNew, check };
                strError = (string)Interaction.CallByName(voucher, "CreateSaleOut", CallType.Method, parameters);
                return strError;
            }
            catch(Exception e)
            {
				 // Every exception, including COM errors from the late-bound calls, comes back as
				 // its message, so callers tell success from failure only by an empty result.
				 return e.Message;
            }
        }

        /// <summary>
        /// Builds a DataTable with one typed column per recordset field and copies every row. A
        /// recordset at BOF or EOF gives a table with no columns and no rows. Types that throw stop
        /// the whole conversion. Some mappings are not one to one: adBoolean maps to Int32,
        /// adBinary to String and adVarNumeric to Int64.
        /// </summary>
        private System.Data.DataTable ConvertRecordsetToDataTable(ADODB.Recordset recordSet)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            if (!recordSet.BOF && !recordSet.EOF)
            {
                System.Data.DataRow dr = null;
                string fieldName = string.Empty;
                ADODB.Field field;
                Type MytblAr = null;
                System.Data.DataColumn dc;
                object obField;
                recordSet.MoveFirst();//将记录指针移到开头
                for (int i = 0; i < recordSet.Fields.Count; i++)
                {
                    field = recordSet.Fields[i];
                    fieldName = field.Name;

                    // The ADO field type chosen here becomes the DataColumn type; every row value
                    // placed in this column must convert to it.
                    switch (field.Type)
                    {
                        case DataTypeEnum.adArray:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBSTR:
                            MytblAr = typeof(System.String);
                            break;
                        case DataTypeEnum.adBigInt:
                            MytblAr = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adBinary:
                            MytblAr = typeof(System.String);
                            break;
                        case DataTypeEnum.adBoolean:
                            MytblAr = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adChapter:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adChar:
                            MytblAr = typeof(System.String);
                            break;
                        case DataTypeEnum.adCurrency:
                            MytblAr = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDBDate:
                            MytblAr = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTime:
                            MytblAr = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTimeStamp:
                            MytblAr = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDate:
                            MytblAr = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDecimal:
                            MytblAr = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDouble:
                            MytblAr = typeof(System.Double);
                            break;
                        case DataTypeEnum.adEmpty:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adError:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adFileTime:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adGUID:
                            MytblAr = typeof(System.Guid);
                            break;
                        case DataTypeEnum.adIDispatch:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adIUnknown:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adInteger:
                            MytblAr = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adLongVarBinary:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adLongVarChar:
                            MytblAr = typeof(System.String);
                            break;
                        case DataTypeEnum.adLongVarWChar:
                            MytblAr = typeof(System.String);
                            break;
                        case DataTypeEnum.adNumeric:
                            MytblAr = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adPropVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adSingle:
                            MytblAr = typeof(System.Single);
                            break;
                        case DataTypeEnum.adSmallInt:
                            MytblAr = typeof(System.Int16);
                            break;
                        case DataTypeEnum.adTinyInt:
                            MytblAr = typeof(System.SByte);
                            break;
                        case DataTypeEnum.adUnsignedBigInt:
                            MytblAr = typeof(System.UInt64);
                            break;
                        case DataTypeEnum.adUnsignedInt:
                            MytblAr = typeof(System.UInt32);
                            break;
                        case DataTypeEnum.adUnsignedSmallInt:
                            MytblAr = typeof(System.UInt16);
                            break;
                        case DataTypeEnum.adUnsignedTinyInt:
                            MytblAr = typeof(System.Byte);
                            break;
                        case DataTypeEnum.adUserDefined:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adVarBinary:
                            MytblAr = typeof(System.Byte[]);
                            break;
                        case DataTypeEnum.adVarChar:
                            MytblAr = typeof(System.String);
                            break;
                        case DataTypeEnum.adVarNumeric:
                            MytblAr = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adVarWChar:
                            MytblAr = typeof(System.String);
                            break;
                        case DataTypeEnum.adVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adWChar:
                            MytblAr = typeof(System.String);break;
                    }
                  
                    obField = field.Value;
                   
                    // The column takes the field name, and the row loop below uses that same name
                    // to place values.
                    dc = new System.Data.DataColumn(fieldName, MytblAr);
                    dt.Columns.Add(dc);
                }

                recordSet.MoveFirst();//将记录指针移到开头
                while (!recordSet.EOF)
                {
                    dr = dt.NewRow();
                    for (int j = 0; j < recordSet.Fields.Count; j++)
                    {
                        obField = recordSet.Fields[j].Value;
                        // Values are assigned by field name into the columns created above; an ADO
                        // null arrives as DBNull and is stored as such.
                        dr[recordSet.Fields[j].Name] = obField;
                    }
                    dt.Rows.Add(dr);
                    recordSet.MoveNext();//将记录指针移到下一条记录
                }
            }
            return dt;
        }

        //检查是否存在当前的需求分类名称
        private string CheckAddDemandArc(string keyCode, string keyName, string sDate, U8Login.clsLogin login)
        {
            // Returns an empty string when keyCode already exists as a requirement class that is
            // not stopped as of sDate. Otherwise it adds the class through U8SrvTrans with login
            // and returns failure text if that fails.
            string funcReturn = "";
            try
            {
                // A null dstopdate is replaced by 9999-12-31, so a class with no stop date counts
                // as active for any sDate. sDate is compared as a quoted literal, so it must be a
                // date string that SQL Server can convert.
                string sql = "SELECT cRClassCode from AA_RequirementClass where cRClassCode=N'" + SqlText(keyCode) + "' and isnull(dstopdate,'9999-12-31') > '" + SqlText(sDate) + "'";
                object objScalar = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteScalar(sql);
                // A non-null scalar means at least one active class with this code exists, so
                // there is nothing to add.
                if (!(objScalar == null || objScalar == DBNull.Value))
                    return funcReturn;

                else
                {
                    U8SrvTrans.IClsCommon objCommon = new U8SrvTrans.IClsCommonClass();
                    string sReturn = "";
                    string strXmlRecord = "";
                    string strDebugInfo = "";
                    object objLogin = login;
                    // InitNew takes the login as a by-ref object; a false result produces the
                    // initialization failure message and no add is attempted.
                    if (!objCommon.InitNew(ref objLogin))
                    {
                        funcReturn = "初始化需求分类号保存失败！";
                        objCommon = null;
                    }
                    else
                    {
                        // The record XML holds the code, the name and an empty stop date; keyCode
                        // and keyName are inserted as given.
                        sReturn = "<aa_requirementclass><crclasscode>" + keyCode + "</crclasscode><crclassname>" + keyName + "</crclassname><dstopdate></dstopdate></aa_requirementclass>";

                        strXmlRecord = "aa_requirementclass";
                        // Add receives the record XML and the table name aa_requirementclass by
                        // ref. When it returns false, strDebugInfo holds the reason, which is
                        // appended to the message.
                        if (!objCommon.Add(ref sReturn, ref strXmlRecord, ref strDebugInfo))
                        {
                            funcReturn = "需求分类号增加失败，错误原因:" + strDebugInfo;
                            objCommon = null;
                        }
                        objCommon = null;
                    }
                }
            }
            catch (Exception err)
            {
                // Exceptions from the scalar query or the COM calls are returned as their message.
                funcReturn = err.Message;
            }
            return funcReturn;
        }

        /// <summary>
        /// Returns the eb_refundorder autoid rows whose refundcode equals the value in the request,
        /// queried through the .NET connection string.
        /// </summary>
        private DataSet GetTrade(System.Xml.XmlDocument doc)
        {
            string strSQL = "";

            DataSet ds = null;
            // SelectSingleNode returns null when the path is absent, and reading InnerText on null
            // throws NullReferenceException.
            string refundcode = doc.SelectSingleNode("ufinterface/o2o_refund/header/refundcode").InnerText;

            // The code is escaped by SqlText and compared as a Unicode N'' literal.
            strSQL = @"select  autoid from eb_refundorder where  refundcode = N'" + SqlText(refundcode) + "'";

            ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSQL);

            return ds;


        }

        /// <summary>
        /// Tags each serial-number row with the id of the dispatch line it belongs to, then passes
        /// the document to the serial import component. Returns an empty string when there is
        /// nothing to save or the save succeeds, and otherwise returns the failure text.
        /// </summary>
        private string SaveSN(U8Login.clsLogin login, ADODB.Connection CN, string strMainID, MSXML2.IXMLDOMDocument2 domSN, MSXML2.IXMLDOMDocument2 domBody)
		{
            string strError = "";
			string strBills="";
			
			if (domSN != null)
			{
				if (domSN.documentElement.childNodes.length >= 1)
				{					
					// Marks the root with vouchtype dispatchlist and mainid set to the dispatch
					// id.
					domSN.documentElement.setAttribute("vouchtype", "dispatchlist");
					domSN.documentElement.setAttribute("mainid", strMainID);

					MSXML2.IXMLDOMNodeList nodeList = domBody.selectNodes("//z:row");
				
					string strWhere="";
					foreach(MSXML2.IXMLDOMElement row in nodeList)
					{
						
						// A line with no child code matches serial rows whose pid is empty, and a
						// line with a child code matches rows whose pid is non-empty; both also
						// need an equal lineid. For example, an empty childcode with lineid
						// A01||Red… selects //row[@lineid='A01||Red…' and @pid=''].
						if(row.attributes.getNamedItem("childcode")==null || row.attributes.getNamedItem("childcode").nodeValue.ToString()=="" )
							strWhere="//row[@lineid='"+row.attributes.getNamedItem("lineid").nodeValue.ToString()+"' and @pid='']";
						else strWhere="//row[@lineid='"+row.attributes.getNamedItem("lineid").nodeValue.ToString()+"' and @pid!='']";
						
						MSXML2.IXMLDOMNodeList domSNList=domSN.documentElement.selectNodes(strWhere);

						foreach(MSXML2.IXMLDOMElement rowSN in domSNList)
						{
							// Every matched serial row gets saleautoid set to the line's idlsid. A
							// serial row that matches no dispatch line is left without saleautoid.
							rowSN.setAttribute("saleautoid",row.attributes.getNamedItem("idlsid").nodeValue);			
						}
					}

					//保存序列号
					Interop.U8SCMSTImportSN_EB.clsImportFromEAI objImportFromEAI = new Interop.U8SCMSTImportSN_EB.clsImportFromEAIClass();//对应dll文件名
					if (objImportFromEAI != null)
					{
						bool bSaveLog = true;
                        object temp = login;					
						// The full serial XML is logged before the save, so the log shows exactly
						// what was sent.
						LogHelper.Logger(domSN.xml.ToString());					
						// All arguments are passed by ref. A non-empty strBills afterwards is
						// taken as failure and appended to the error text.
						objImportFromEAI.SaveSNForSaleEAI(ref temp, ref CN, ref domSN, ref strBills, ref bSaveLog);
						if (strBills != "")
						{
							strError = "序列号处理失败" + strBills;
						}
					}
				}
			}
			return strError;
		}
		
        //分割序列号单据
        private MSXML2.IXMLDOMDocument2 SplitVouch(MSXML2.IXMLDOMElement ele)
        {
            MSXML2.IXMLDOMNode nodeN = ele.selectSingleNode("serialno");
            if (nodeN == null)
                return null;

            MSXML2.IXMLDOMDocument2 domSN = new MSXML2.DOMDocumentClass();
            // Re-parses only the serialno node as a separate document with its own declaration.
            // Later XPath queries and setAttribute calls therefore change this copy and not ele.
            domSN.loadXML("<?xml version='1.0' encoding='gb2312'?> \n" + nodeN.xml);

            nodeN = null;
            return domSN;
        }

        /// <summary>
        /// Writes shipment status for eb_trade autoID from the first z:row of dom. tradeOrderRow
        /// counts non-virtual items under the trade, and kitTradeOrderRow is 1 when the ship mode
        /// is ECDeliver. For example, a trade with two physical lines and another ship mode gives 2
        /// and 0, so it becomes Shipped. A trade with only virtual items gives 0 and becomes
        /// ShipConfirm, marked uploaded.
        /// </summary>
        private void WriteBack(long autoID, MSXML2.IXMLDOMDocument2 dom, ADODB.Connection conn)
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();

            string sqlTradeOrder = "";
            string sqlKitTradeOrder = "";
            string sqlIsUpload = "";

            string logName = "";

            MSXML2.IXMLDOMNode doc = null;
            int tradeOrderRow = 0;
            int kitTradeOrderRow = 0;
            int autoPackTradeOrderRow = 0;

            // Only the first row is read; dlid and cdlcode must exist as attributes there, or
            // reading their text throws NullReferenceException.
            doc = dom.getElementsByTagName("z:row").get_item(0);

            string shipID = doc.attributes.getNamedItem("dlid").text;

            string subST = doc.attributes.getNamedItem("cdlcode").text;

            sqlTradeOrder = @" select count(1) from EB_Order o inner join EB_Item i on i.OID = o.cItemID 
                                                where i.bVirtual = 0 and o.ParentID = " + autoID;

            sqlKitTradeOrder = @" select count(1) from EB_Trade with(nolock) where cShipMode = N'ECDeliver' and AutoID = " + autoID;

            sqlIsUpload = @" select count(1) from EB_Trade with(nolock) where isupload = 1 and tid = (select tid from eb_trade where autoid = " + autoID + ")";

            // count(1) comes back from SQL Server as an int, so the unboxing cast holds; a null
            // result from the scalar call would throw instead.
            tradeOrderRow = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sqlTradeOrder);

            kitTradeOrderRow = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sqlKitTradeOrder);

            autoPackTradeOrderRow = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sqlIsUpload);

            if (tradeOrderRow == 0 || kitTradeOrderRow > 0)
            {
                sbSql.Append(@"update eb_trade 
                        set dShipTime= getdate(),
                            sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),cShipCode=N'" + SqlText(subST) + "',cShipID = " + SqlNumber(shipID) + " where autoID = " + autoID.ToString() + ";");
                logName = "发货确认";
            }
            else
            {
                sbSql.Append(@"update eb_trade 
                                              set dShipTime= getdate(),
                                                  sysstatus=N'Shipped',cShipCode=N'" + SqlText(subST) + "',cShipID = " + SqlNumber(shipID) + " where autoID = " + autoID.ToString() + ";");
                logName = "发货";
            }

            if (sbSql.Length > 0)
            {
                object intAffected;
                // The update runs on the caller's ADO connection, while the operation log below
                // goes through the .NET connection string on a separate connection.
                conn.Execute(sbSql.ToString(), out intAffected, -1);
                // EB_PROC_Operationlog receives the trade id, the literal placeholders 'null',
                // N'null' and '0', the action name chosen above and the escaped user name.
                string strSql = @"exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'" + logName + "', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                SqlDB.ExecuteNonQuery(_objParam.LoginInfo.ConnectionStringForNet, strSql);
            }
        }
        /// <summary>
        /// Uses the same status rule as the overload above, but for a trade with no dispatch list.
        /// Both the update and the log run through the .NET connection string.
        /// </summary>
        private void WriteBack(long autoID)
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();

            string sqlTradeOrder = "";
            string sqlKitTradeOrder = "";
            int tradeOrderRow = 0;
            int kitTradeOrderRow = 0;
            // 无发货单：发货单号为空、发货单ID写null
            string strShipID = "null";
            string strSubST = "";
            string logName = "";

            sqlTradeOrder = @" select count(1) from EB_Order o inner join EB_Item i on i.OID = o.cItemID 
                                                where i.bVirtual = 0 and o.ParentID = " + autoID;

            sqlKitTradeOrder = @" select count(1) from EB_Trade with(nolock) where cShipMode = N'ECDeliver' and AutoID = " + autoID;

            tradeOrderRow = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sqlTradeOrder);

            kitTradeOrderRow = (int)SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, sqlKitTradeOrder);

            if (tradeOrderRow == 0 || kitTradeOrderRow > 0)
            {
                sbSql.Append(@"update eb_trade 
                        set dShipTime= getdate(),
                            sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate(),cShipCode=N'" + strSubST + "',cShipID = " + strShipID + " where autoID = " + autoID.ToString() + ";");
                logName = "发货确认";
            }
            else
            {
                sbSql.Append(@"update eb_trade 
                                              set dShipTime= getdate(),
                                                  sysstatus=N'Shipped',cShipCode=N'" + strSubST + "',cShipID = " + strShipID + " where autoID = " + autoID.ToString() + ";");
                logName = "发货";
            }

            if (sbSql.Length > 0)
            {

                SqlDB.ExecuteNonQuery(_objParam.LoginInfo.ConnectionStringForNet, sbSql.ToString());

                string strSql = @"exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'" + logName + "', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                SqlDB.ExecuteNonQuery(_objParam.LoginInfo.ConnectionStringForNet, strSql);
            }

        }

        /// <summary>
        /// Confirms a shipment with the online platform and then sets the trade to ShipConfirm.
        /// When the platform is yilian and the express company id or code is empty, it sends a
        /// self-pickup ship_info with empty carrier fields. Otherwise it first stores the express
        /// data on eb_trade and DispatchList and then uploads through UploadTrade. Both paths act
        /// only on trades whose isupload is 0.
        /// </summary>
        private void Upload(long autoID,ADODB.Connection conn, string cebplat, string cexcoid, string cexcode , string dlid)
        {
            string sbSql = "";            

            string strSqlTrade = "";

            string shopID = "";
            string shopName = "";
            string strtid = "";

            object ot;

            # region 单笔处理
            //发送
            if (cebplat.ToLower() == "yilian" && (cexcoid.Length == 0 || cexcode.Length == 0))
            {
                // A trade that is already uploaded returns no row, so nothing is sent and its
                // status is left unchanged.
                strSqlTrade = "select s.cebplatform,t.sysstatus,t.cshopid,s.cshopname,t.tid,isnull(t.isupload,0) as isupload from EB_Trade t with(nolock) inner join eb_shop s on t.cshopid = s.oid where isnull(t.isupload,0) = 0 and AutoID = " + autoID;

                DataSet dsST = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSqlTrade);
                if (dsST != null && dsST.Tables[0].Rows.Count > 0)
                {
                    shopID = dsST.Tables[0].Rows[0]["cshopid"].ToString().Trim();
                    shopName = dsST.Tables[0].Rows[0]["cshopname"].ToString().Trim();
                    strtid = dsST.Tables[0].Rows[0]["tid"].ToString().Trim();

                    ISwitchService service1 = new SwitchServiceClient();
                    // The caller's User_Token is used as the switch-service session id.
                    string sessionId = this.ObjParam.User_Token;
                    XmlDocument doc = new XmlDocument();
                    XmlElement ele = doc.CreateElement("ship_infos");
                    doc.AppendChild(ele);

                    XmlNode ele4 = doc.CreateElement("ship_info");

                    XmlElement ele3 = doc.CreateElement("shop_id");
                    ele3.InnerText = shopID;
                    ele4.AppendChild(ele3);

                    XmlElement ele1 = doc.CreateElement("shop_name");
                    ele1.InnerText = shopName;
                    ele4.AppendChild(ele1);

                    XmlElement ele2 = doc.CreateElement("tid");
                    ele2.InnerText = strtid;
                    ele4.AppendChild(ele2);

                    XmlElement ele5 = doc.CreateElement("company_code");
                    ele5.InnerText = "";
                    ele4.AppendChild(ele5);

                    XmlElement ele6 = doc.CreateElement("delivery_no");
                    ele6.InnerText = "";
                    ele4.AppendChild(ele6);

                    XmlElement ele7 = doc.CreateElement("is_success");
                    ele7.InnerText = "";
                    ele4.AppendChild(ele7);

                    XmlElement ele8 = doc.CreateElement("err_msg");
                    ele8.InnerText = "";
                    ele4.AppendChild(ele8);

                    XmlElement ele9 = doc.CreateElement("selfpick");
                    // selfpick 1 marks this ship_info as a pickup without a carrier, which is why
                    // company_code and delivery_no are empty.
                    ele9.InnerText = "1";
                    ele4.AppendChild(ele9);
                    ele.AppendChild(ele4);

                    string _str = string.Empty;  
                    // The service reply replaces the request in doc, and the checks below read
                    // only that reply.
                    string rxml = service1.ConfirmShipped(sessionId, doc.OuterXml);
                    doc.LoadXml(rxml);
                    // A reply without a ship_infos root is treated as success, and the status is
                    // updated.
                    if (doc.SelectNodes("ship_infos").Count != 0)
                    {
                        XmlNodeList errList = doc.SelectNodes("ship_infos/ship_info");
                        foreach (XmlNode node in errList)
                        {
                            if (node.SelectSingleNode("is_success").InnerText != "true")
                            {
                                // The DataSet is disposed before throwing because the throw skips
                                // the Dispose call at the end of this branch.
                                dsST.Dispose();
                                // The regex strips <a …>…</a> fragments, and the Replace call
                                // removes the Remote service error: prefix from the platform's
                                // message.
                                throw new Exception("线上订单修改发货状态出错：" + Regex.Replace(node.SelectSingleNode("err_msg").InnerText, @"<a(\s[^<>]+).*?</a>", "").Replace("Remote service error:", ""));
                            }
                        }
                    }

                    // The status is written only after every ship_info in the reply reports true.
                    // The update and the log entry both run on conn.
                    sbSql = @"update eb_trade set sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate() where autoid = " + autoID;
                    conn.Execute(sbSql.ToString(), out ot, -1);

                    string strSql = @"exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'O2O发货确认', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                    conn.Execute(strSql, out ot, -1);
                    doc = null;
                }
                dsST.Dispose();
            }
            else
            {
                // SqlNumber throws FormatException for a non-numeric company id or dlid before
                // anything runs. Both updates are sent as one batch.
                sbSql = @"update eb_trade set cexpresscoid = " + SqlNumber(cexcoid) + ",cexpresscode = N'" + SqlText(cexcode) + "' where autoid = " + autoID;
                sbSql = sbSql + " update DispatchList set cebexpresscode = N'" + SqlText(cexcode) + "', iebexpresscoid = " + SqlNumber(cexcoid) + " where dlid = " + SqlNumber(dlid);
                conn.Execute(sbSql.ToString(), out ot, -1);

                // Joining the express company and the platform relation table gives the platform's
                // own company code for the carrier. isOffline defaults to 0 when bOffline is null.
                strSqlTrade = @"select a.autoID,cShopID ,cShopName,tid,c.cCompany_Code,cExpressCode,b.Telephone,isnull(b.bOffline,0) as isOffline  from eb_view_tradelist_neweb a with(nolock) 
                     left join EB_ExpressCo b on cExpressCoID  = b.OID left join EB_EBCompanyRelation c on b.cCompanyCode = c.cCompanyCode and a.cEBPlatform = c.cEBPlatForm where a.isupload = 0 and autoID = " + autoID;

                DataSet dsTrade = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, strSqlTrade);
                if (dsTrade != null && dsTrade.Tables[0].Rows.Count > 0)
                {
                    XmlDocument xmlRet = new XmlDocument();
                    // UploadTrade sends one ship_info per row and returns the service reply, which
                    // is checked the same way as on the self-pickup path.
                    xmlRet = UploadTrade(dsTrade.Tables[0], cebplat);
                    if (xmlRet.SelectNodes("ship_infos").Count != 0)
                    {
                        XmlNodeList errList = xmlRet.SelectNodes("ship_infos/ship_info");
                        foreach (XmlNode node in errList)
                        {
                            if (node.SelectSingleNode("is_success").InnerText != "true")
                            {
                                dsTrade.Dispose();
                                throw new Exception("线上订单修改发货状态出错：" + Regex.Replace(node.SelectSingleNode("err_msg").InnerText, @"<a(\s[^<>]+).*?</a>", "").Replace("Remote service error:", ""));
                            }
                        }
                    }

                    sbSql = @"update eb_trade set sysstatus=N'ShipConfirm',isupload = 1,dUploadTime = getdate() where autoid = " + autoID;
                    conn.Execute(sbSql.ToString(), out ot, -1);

                    string strSql = @"exec EB_PROC_Operationlog  N'" + autoID.ToString() + "', 'null', N'null', '0', N'O2O发货确认', '" + SqlText(this.ObjParam.LoginInfo.UserInfo.UserName) + "';";
                    conn.Execute(strSql, out ot, -1);

                    xmlRet = null;

                }

                dsTrade.Dispose();
            }

            #endregion

        }

        /// <summary>
        /// Inserts one EB_ErrLog row per tid with the shipping action. An empty dictionary sends no
        /// SQL.
        /// </summary>
        private void WriteErrLog(Dictionary<string, string> dicErrLog)
        {            
            StringBuilder sb = new StringBuilder();
            foreach (string strTid in dicErrLog.Keys)
            {
                string _str = dicErrLog[strTid];
                // Regex.Split always returns at least one element, so element 0 is the text before
                // the first detail marker, or the whole message. For example, A followed by the
                // marker and then B gives A.
                string[] arrStr = Regex.Split(_str, "，详细错误如下", RegexOptions.IgnoreCase);
                if (arrStr.Length != 0)
                {
                    _str = arrStr[0];
                }
                // All inserts are collected into one batch and executed together.
                sb.Append("insert into EB_ErrLog (tid, cErrLog, cAction, time) values('" + SqlText(strTid) + "','" + SqlText(_str.Trim()) + "', '发货' , getdate());");
            }

            if (sb.Length > 0)
                SqlDB.ExecuteNonQuery(this.ObjParam.LoginInfo.ConnectionStringForNet, sb.ToString());
        }

        /// <summary>
        /// Returns 是 when a quality check is required for this inventory and customer on sale, and
        /// 否 otherwise. The UFArcCO check runs only when the SA option bFHQACheck is on; with the
        /// option off the result is always 否.
        /// </summary>
        private string bInvNeedQMCheck(U8Login.clsLogin login,string cinvcode,string ccuscode)
        {
           string bNeed = "否";
            bool bCheck = false;
            if(EBPubClass.getSAAccInfomation("bFHQACheck"))
            { 
                Interop.UFArcCO.clsIsCheck isCheckClass = new Interop.UFArcCO.clsIsCheckClass();
                U8Login.clsLogin objU8Log = login;
                string strCondition=cinvcode;
                string strCusCode=ccuscode;
                Interop.UFArcCO.QMCheckType eCheck =Interop.UFArcCO.QMCheckType.QM_SALE;
                bCheck=isCheckClass.IsCheck(ref strCondition, ref strCusCode,  ref eCheck, ref objU8Log); 
            }
            bNeed=(bCheck==true)?"是":"否";
            return bNeed;
        }

        //判断是否需要上传发货信息到线上订单
        private bool IsCanUpload(long shopID)
        {
            bool canUpload = false;

            var sql = @"select * from EB_Switch_ShopSetting where iAuthStatus = 1 and iShopID =  " + shopID;

            DataSet ds = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, sql);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                canUpload = true;
            }
            else
            {
                canUpload = false;
            }
            ds.Dispose();
            return canUpload;
        }

        /// <summary>
        /// Builds ship_infos with one ship_info per trade row, adds fields that depend on the
        /// platform, sends the whole document in one ConfirmShipped call and returns the reply
        /// document.
        /// </summary>
        private XmlDocument UploadTrade(DataTable tradeTable, string ebPlat)
        {
            ISwitchService service1 = new SwitchServiceClient();
            string sessionId = this.ObjParam.User_Token;
            XmlDocument doc = new XmlDocument();
            XmlElement ele = doc.CreateElement("ship_infos");
            doc.AppendChild(ele);

            foreach(DataRow trade in tradeTable.Rows)
            {
                XmlNode ele4 = doc.CreateElement("ship_info");

                XmlElement ele3 = doc.CreateElement("shop_id");
                ele3.InnerText = trade["cShopID"].ToString();
                ele4.AppendChild(ele3);

                XmlElement ele1 = doc.CreateElement("shop_name");
                ele1.InnerText = trade["cShopName"].ToString();
                ele4.AppendChild(ele1);

                XmlElement ele2 = doc.CreateElement("tid");
                ele2.InnerText = trade["tid"].ToString();
                ele4.AppendChild(ele2);

                XmlElement ele5 = doc.CreateElement("company_code");
                ele5.InnerText = trade["cCompany_Code"].ToString();
                ele4.AppendChild(ele5);

                XmlElement ele6 = doc.CreateElement("delivery_no");
                ele6.InnerText = trade["cExpressCode"].ToString();
                ele4.AppendChild(ele6);

                XmlElement ele7 = doc.CreateElement("is_success");
                ele7.InnerText = "";
                ele4.AppendChild(ele7);

                XmlElement ele8 = doc.CreateElement("err_msg");
                ele8.InnerText = "";
                ele4.AppendChild(ele8);

                // For top, isOffline is True only when the row's isOffline column reads 1; any
                // other value sends False.
                if (ebPlat.ToLower() == "top")
                {
                    string isoffline = "False";
                    if (trade["isOffline"].ToString() == "1")
                        isoffline = "True";
                    XmlElement ele9 = doc.CreateElement("isOffline");
                    ele9.InnerText = isoffline;
                    ele4.AppendChild(ele9);
                }
                else if (ebPlat.ToLower() == "paipai")
                {
                    string paipaideliveryDays = "15";
                    // For paipai, deliveryDays takes the EB AccInformation setting
                    // paipaideliveryDays and overwrites the initial 15.
                    paipaideliveryDays = SqlDB.ExecuteScalar(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cValue from AccInformation where cSysID = 'EB' and cName = 'paipaideliveryDays'").ToString();
                    XmlElement ele10 = doc.CreateElement("deliveryDays");
                    ele10.InnerText = paipaideliveryDays;
                    ele4.AppendChild(ele10);
                }
                else if (ebPlat.ToLower() == "dangdang")
                {
                    XmlElement ele11 = doc.CreateElement("delivery_company_tel");
                    ele11.InnerText = trade["Telephone"].ToString();
                    ele4.AppendChild(ele11);
                    // For dangdang, one ItemInfo is added per order line with a non-empty OID,
                    // carrying num_iid, the quantity and the promotion id, which defaults to
                    // empty.
                    DataSet dsCode = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select num_iid,num,isnull(belongProductsPromoID,N'') as belongProductsPromoID from EB_Order where isnull(OID,N'') <> N'' and parentid = " + trade["autoid"].ToString());
                    if (dsCode != null && dsCode.Tables[0].Rows.Count > 0)
                    {
                        XmlNode ele12 = doc.CreateElement("delivery_items");
                        for (int i = 0; i < dsCode.Tables[0].Rows.Count; i++)
                        {
                            XmlNode ele13 = doc.CreateElement("ItemInfo");
                            XmlElement ele14 = doc.CreateElement("itemID");
                            ele14.InnerText = dsCode.Tables[0].Rows[i][0].ToString();
                            ele13.AppendChild(ele14);

                            XmlElement ele15 = doc.CreateElement("sendGoodsCount");
                            // The quantity is converted to an integer string, so a stored 3.00 is
                            // sent as 3.
                            ele15.InnerText = Convert.ToInt32(dsCode.Tables[0].Rows[i][1]).ToString();
                            ele13.AppendChild(ele15);

                            XmlElement ele16 = doc.CreateElement("belongProductsPromoID");
                            ele16.InnerText = dsCode.Tables[0].Rows[i][2].ToString();
                            ele13.AppendChild(ele16);
                            ele12.AppendChild(ele13);
                        }
                        ele4.AppendChild(ele12);
                    }
                }
                else if (ebPlat.ToLower() == "suning")
                {
                    // For suning, the OIDs of order lines that have both an OID and a num_iid are
                    // sent as one comma-separated list.
                    System.Data.DataSet dsCode = SqlDB.ExecuteDataSet(this.ObjParam.LoginInfo.ConnectionStringForNet, "select oid from EB_Order where isnull(OID,N'') <> N'' and isnull(num_iid,N'') <> N'' and parentid = " + trade["autoid"].ToString());
                    if (dsCode != null && dsCode.Tables[0].Rows.Count > 0)
                    {
                        XmlElement ele12 = doc.CreateElement("orderLineNumbers");
                        string _orderlinenumbers = "";
                        for (int i = 0; i < dsCode.Tables[0].Rows.Count; i++)
                        {
                            _orderlinenumbers = _orderlinenumbers + dsCode.Tables[0].Rows[i][0].ToString() + ",";
                        }
                        // Substring drops the trailing comma, so OIDs 101 and 102 give 101,102.
                        // This runs only when rows exist, so the string is never empty here.
                        ele12.InnerText = _orderlinenumbers.Substring(0, _orderlinenumbers.Length - 1);
                        ele4.AppendChild(ele12);
                    }
                }
                
                ele.AppendChild(ele4);
            }

            string _str = string.Empty;  
            string rxml = service1.ConfirmShipped(sessionId, doc.OuterXml);
            // doc now holds the service reply instead of the request that was sent.
            doc.LoadXml(rxml);
           

            return doc;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside an N'…' or '…' literal; for example,
        /// a'b becomes a''b. A null value stays null and concatenates as nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Passes the value through long.Parse so that only an integer string reaches the SQL.
        /// Surrounding whitespace is dropped, so " 42 " becomes 42. Null throws
        /// ArgumentNullException, and text such as 4.5 throws FormatException.
        /// </summary>
        private static string SqlNumber(string value)
        {
            return long.Parse(value).ToString();
        }
    }
}
