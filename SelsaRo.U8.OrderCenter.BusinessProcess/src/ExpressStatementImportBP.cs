/*
 * Imports an express statement file. GetTrade has the switch service parse the file at FilePath.
 * Do then drops in-file duplicates, records with an empty required field, fees of zero or less and
 * negative weights, saves the rest with ExpressStatement.Save, and writes the counts back to
 * ObjParam. It returns the saved rows from EB_View_ExpressStatementList, with the columns in
 * ColGetString, as an ADO recordset persisted to an MSXML document. It also writes a text report
 * to Logs\ExpStatementImport.log under the application base directory.
 */
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System;
using SelsaRo.U8.EB.BusinessDB;
using System.Linq;
using ADODB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using MSXML2;



namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 快递结算单导入流程
    /// </summary>
	public   class ExpressStatementImportBP
    {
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
        /// <summary>
        /// 接收Excel字段串
        /// </summary>
        private string _colGetString;
        /// <summary>
        /// Inserted verbatim as the select list of the result query, so it must be a valid
        /// comma-separated column list of that view.
        /// </summary>
        public string ColGetString
        {
            get
            {
                return _colGetString;
            }
            set
            {
                _colGetString = value;
            }
        }

        //绝对路径文件名
        private string _filePath;
        public string FilePath
        {
            get
            {
                return _filePath;
            }

            set
            {
                _filePath = value;
            }
        }

        /// <summary>
        /// Returns an empty DOMDocument when no record was saved or the result query yields no
        /// DataSet. In the latter case the report is not written either.
        /// </summary>
        public DOMDocument Do()
        {
            DOMDocument xmldoc = new DOMDocument();
            // Any exception from the service, the database or the file is rethrown as a plain
            // Exception carrying only the message.
            try
            {
                //获取平台快递结算单数据
                string tradeXml = GetTrade();

                //实例化快递结算单
                List<ExpressStatement> list = new List<ExpressStatement>();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(tradeXml);
                // The root's cMapKey attribute names the mapping key type used below to find which
                // fields are required.
                string _cKeyType = doc.SelectSingleNode("ExpressStatements").Attributes["cMapKey"].Value;

                Parser.XmlToExpressStatement(doc.OuterXml, "ExpressStatements", "ExpressStatement", list);

                //去除文件中重复过数据
                var distinctStatement = list.Distinct(new ComparintES());

                var repeated = new List<ExpressStatement>();

                repeated = list.Except(distinctStatement.ToList().AsEnumerable()).ToList();

                list = distinctStatement.ToList();

                //查询必输字段数据
                string strsql = " select cKeyCode ,cKeyName from EB_RefCommon, EB_Switch_DataMap " +
                   " where cKeyCode = cTargetCol and cKeyType = '" + EscapeSql(_cKeyType) + "' and cItemKey = '" + EscapeSql(_cKeyType) + "' and bMustMap = 1 ";

                List<string> lstConColName = new List<string>();
                List<string> lstConColDescName = new List<string>();


                //必须转换的字段
                SqlDataReader dr = (SqlDataReader)SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteReader(strsql);
                List<int> lstConCountForNotNull = new List<int>();
                int total = 0;
                string _strKeyName = "";
                while (dr.Read())
                {
                    string _strKeyCode = dr["cKeyCode"].ToString();
                    _strKeyName = dr["cKeyName"].ToString();
                    if (!lstConColName.Contains(_strKeyCode))
                    {
                        lstConColName.Add(_strKeyCode);
                        lstConColDescName.Add(_strKeyName);
                    }

                    // Adds one counter per row read, even for a duplicate code. Only the first
                    // lstConColName.Count counters are ever incremented, which keeps the later
                    // lookup into lstConColDescName in range.
                    lstConCountForNotNull.Add(0);


                }
                dr.Close();


                //先处理数据中的必输字字段为空的情况
                long intcExpFee = 0;
                long intiWeight = 0;

                StringBuilder sb = new StringBuilder();
                StringBuilder sbio = new StringBuilder();

                // Walks from the end so that removing list[i] does not shift entries not yet
                // visited.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    //Change, 增加一级，1级去除必输字段为空的,二级，去除不合法的

                    bool isNullExist = false;
                    for (int j = 0; j < lstConColName.Count; j++)
                    {
                        // The property is looked up by the required column name, ignoring case, so
                        // each cKeyCode must name an ExpressStatement property.
                        PropertyDescriptor pdor = TypeDescriptor.GetProperties(list[i]).Find(lstConColName[j], true);
                        if (pdor.GetValue(list[i]).ToString().Equals(""))
                        {
                            isNullExist = true;
                            // Each empty field is counted, so a record with two empty required
                            // fields adds 2 to total but is removed only once.
                            lstConCountForNotNull[j]++;
                            total++;
                        }


                    }
                    if (isNullExist)
                    {
                        list.Remove(list[i]);
                    }
                    else
                    {

                        // Only records with every required field filled reach these checks. A fee
                        // of 0 is rejected while a weight of 0 is accepted, and the fee is tested
                        // first, so a record failing both is counted only under fee.
                        if (list[i].IExpressFee <= 0)
                        {
                            total++;
                            intcExpFee++;
                            sbio.Append(list[i].CExpressCode + ",");
                            list.Remove(list[i]);
                        }
                        else if (list[i].IWeight < 0)
                        {
                            total++;
                            intiWeight++;
                            sb.Append(list[i].CExpressCode + ",");
                            list.Remove(list[i]);
                        }



                    }

                }


                StringBuilder _strImportStatus = new StringBuilder();
                _strImportStatus.Append("时间：" + DateTime.Now + "\r\n\r\n");
                _strImportStatus.Append("快递结算单导入详情如下:" + "\r\n");
                //插入数据
                int cntList = list.Count;
                int cntimport = 0;
                List<string> _cntImportOfEntity = new List<string>();

                // Save returns ids that are later placed in an oid list. _cntImportOfEntity is
                // passed to it empty, and whatever it holds afterwards is reported together with
                // the in-file duplicates as repeated codes.
                string[] str = ExpressStatement.Save(list, this.ObjParam.LoginInfo.ConnectionStringForNet, _cntImportOfEntity);
                if (str != null)
                {
                    this.ObjParam.AccountstatementCount = str.Length;

                    // This branch only runs when Save returned an array. With null, the duplicates
                    // are neither counted nor listed.
                    _cntImportOfEntity.AddRange(repeated.Select(t => t.CExpressCode).ToList());

                    cntimport = _cntImportOfEntity.Count;

                    this.ObjParam.AccountmentRepeatCount = cntimport;
                    _strImportStatus.Append("成功导入快递结算单[" + str.Length + "]个;\r\n");


                    if (cntimport != 0)
                    {
                        _strImportStatus.Append("重复导入快递结算单[" + cntimport + "]个,快递单号如下(相同快递公司快递单号不能相同);\r\n");
                        for (int i = 0; i < _cntImportOfEntity.Count; i++)
                        {
                            _strImportStatus.Append(_cntImportOfEntity[i]);
                            _strImportStatus.Append(",");
                        }
                        // Drops the trailing comma after the last code.
                        _strImportStatus.Remove(_strImportStatus.Length - 1, 1);
                        _strImportStatus.Append("\r\n");

                    }

                }
                else
                {
                    _strImportStatus.Append("成功导入快递结算单[0]个;\r\n");
                    this.ObjParam.AccountstatementCount = 0;

                }

                if (total != 0)
                {
                    // total counts empty fields plus fee and weight rejections, not records. With
                    // one record missing two fields and one with a negative weight, it is 3.
                    this.ObjParam.AccountstatementLoseCount = total;
                    for (int i = 0; i < lstConCountForNotNull.Count; i++)
                    {
                        if (lstConCountForNotNull[i] != 0)
                        {
                            _strImportStatus.Append("[" + lstConColDescName[i] + "]为空数量:[" + lstConCountForNotNull[i] + "]\r\n");
                        }
                    }
                    if (sbio.ToString() != "")
                    {
                        sbio.Remove(sbio.Length - 1, 1);
                        _strImportStatus.Append("金额为0或负的数量[" + intcExpFee + "]个,快递单号如下:" + sbio.ToString() + "\r\n");
                    }
                    if (sb.ToString() != "")
                    {
                        sb.Remove(sb.Length - 1, 1);
                        _strImportStatus.Append("重量为负的数量[" + intiWeight + "]个,快递单号如下:" + sb.ToString() + "\r\n");
                    }
                    _strImportStatus.Append("\r\n");
                }

                // The oids are inserted unquoted, one per saved record; for example, 12 and 15
                // give where oid in (12,15).
                if (str != null && str.Length != 0)
                {
                    StringBuilder strsqlIP = new StringBuilder();
                    strsqlIP.Append("select ");
                    strsqlIP.Append(this.ColGetString);
                    strsqlIP.Append(" from EB_View_ExpressStatementList where oid in (");
                    foreach (string i in str)
                    {
                        strsqlIP.Append(i);
                        strsqlIP.Append(",");
                    }
                    strsqlIP.Remove(strsqlIP.Length - 1, 1);
                    strsqlIP.Append(");");

                    DataSet ds = null;

                    try
                    {
                        ds = SelsaRo.U8.EB.BusinessDB.SqlDB.ExecuteDataSet(strsqlIP.ToString());
                        if (ds == null)
                        {
                            return xmldoc;
                        }
                        // The first table is converted to an ADO recordset and persisted as XML
                        // into xmldoc, which is what Do returns.
                        _Recordset rd = SelsaRo.U8.EB.BusinessDB.DataSetToRecordSet.ConvertToRecordset(ds.Tables[0]);
                        rd.Save(xmldoc, PersistFormatEnum.adPersistXML);
                    }
                    catch (System.Exception ex)
                    {

                        throw ex;
                    }

                }

                // ObjParam.Filename is given the base directory, the folder under which
                // ImportError writes Logs.
                this.ObjParam.Filename = AppDomain.CurrentDomain.BaseDirectory;

                if (_strImportStatus.Length != 0)
                {
                    ImportError(_strImportStatus.ToString());

                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return xmldoc;
         
        }

        /// <summary>
        /// 导入出错记录实体
        /// </summary>
        /// <param name="message"></param>
        public static void ImportError(string message)
        {

            // The Logs folder must already exist, since FileStream does not create directories.
            string filename1 = AppDomain.CurrentDomain.BaseDirectory + "\\Logs\\ExpStatementImport.log";//打log路径  
            // Attributes are reset to Normal first so a read-only log can still be overwritten.
            if (File.Exists(filename1))
                File.SetAttributes(filename1, FileAttributes.Normal);
            // FileMode.Create replaces the previous report, so the file only holds the latest
            // import.
            FileStream fs1 = new FileStream(filename1, FileMode.Create, FileAccess.Write);//创建写入文件 
            StreamWriter sw1 = new StreamWriter(fs1);
            sw1.WriteLine(message);//开始写入值
            sw1.Close();
            fs1.Close();
        }

        /// <summary>
        /// 调用服务解析快递结算单文件
        /// </summary>
        /// <returns>快递结算单数据</returns>
        private string GetTrade()
        {

            //初始化调接口类
            ISwitchService ss = new SwitchServiceClient();
            string token = this.ObjParam.User_Token;
            // cexpresscoid receives ObjParam.ShopID, file_path the FilePath property and
            // ebplatform the fixed value express.
            string strTrade = @"<statement_info><cexpresscoid/><file_path/><ebplatform/></statement_info>";  

            XmlDocument search = new XmlDocument();
            search.LoadXml(strTrade);
            search.DocumentElement.SelectSingleNode("cexpresscoid").InnerText = this.ObjParam.ShopID.ToString();
            search.DocumentElement.SelectSingleNode("file_path").InnerText = FilePath;
            search.DocumentElement.SelectSingleNode("ebplatform").InnerText = "express";
            string strtemp = string.Empty;

            // The service is given the COM connection string and parses the file itself. Its reply
            // is loaded once to make sure it is well-formed before it is returned.
            strtemp = ss.ParseExpressStatement(this.ObjParam.LoginInfo.ConnectionStringForCom,search.InnerXml);



            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strtemp);
            return doc.OuterXml;

        }

        /// <summary>
        /// Doubles single quotes. It is used on cMapKey for both literals of the required-field
        /// query.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
