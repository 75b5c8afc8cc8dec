/*
 * Imports account statements from a file for one shop and returns the saved rows as an ADO
 * recordset persisted into an MSXML document. Do has GetTrade ask the switch service to parse the
 * file at FilePath. It then drops statements that: miss a required mapped column; carry excluded
 * memo or business type text; repeat within the file; or already exist in eb_accountstatement for
 * the shop. The remaining statements go to AccountStatement.Save4Import. Its returned ids drive a
 * fee update for "jingdong" shops and the final query on v_EB_AccountStatement, which uses the
 * column list in ColGetString. Counts of saved, repeated and incomplete statements go to ObjParam,
 * and a readable summary goes to StatementImport.log.
 */
using System;
using System.Data;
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
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Transactions;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using U8Login;
using ADODB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 对账单导入
    /// </summary>
    public class StatementImportBP
    {
        #region Property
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


        /// <summary>
        /// 列名集合
        /// </summary>
        private string _colGetString;
        public string ColGetString
        {
            get { return _colGetString; }
            set { _colGetString = value; }
        }

        private string _filePath;
        public string FilePath {
            get { return _filePath; }
            set { _filePath = value; }
        }

        #endregion

        #region Method
        /// <summary>
        /// 对账单导入
        /// </summary>
        /// <remarks>
        /// 流程：1、得到订单文档(XML)
        ///       2、对订单文档(XML)进行处理
        ///       3、保存订单文档(XML)
        /// </remarks>
        /// <returns></returns>
        public MSXML2.DOMDocument Do()
        {
            MSXML2.DOMDocument doc = new MSXML2.DOMDocument();
            
            try
            {
                string str_result = GetTrade();
                string shopType = "";

                // The shop's platform code is read first but used only after saving, to decide on
                // the "jingdong" fee update; with no EB_Shop row it stays empty.
                SqlDataReader myDr = SqlDB.ExecuteReader(this.ObjParam.LoginInfo.ConnectionStringForNet, "select cEBPlatform from EB_Shop where OID = " + ObjParam.ShopID);
                if (myDr.Read())
                {
                    shopType = myDr["cEBPlatform"].ToString();
                }
                myDr.Close();
                
                List<AccountStatement> accountstatements = new List<AccountStatement>();

                XmlDocument doc1 = new XmlDocument();
                doc1.LoadXml(str_result);
                // The root element must be AccountStatements with a cMapKey attribute, or reading
                // Value fails and Do throws. The key picks which data map rows count as required.
                string type = doc1.SelectSingleNode("AccountStatements").Attributes["cMapKey"].Value;
                Parser.XmlToAccountStatement(doc1.OuterXml, "AccountStatements", "AccountStatement", accountstatements);

                //价税合计等一定要与数据对应表中的标必须对照的字段对应才可以
                string mapstr = " select cKeyCode ,cKeyName from EB_RefCommon, EB_Switch_DataMap where cKeyCode = cTargetCol and cKeyType = '" + type.Replace("'", "''") + "' and cItemKey = '" + type.Replace("'", "''") +
                    "' and bMustMap = 1 and cKeyCode <> 'cItemName'";
                //有这个对应的要验证不为空的字段都在对账单集合中
                List<string> accountColName = new List<string>();
                //显示用的字段名真实
                List<string> mustNullColName = new List<string>();

                // Reads the columns that the map for this type marks bMustMap, other than
                // cItemName. Each cKeyCode names an AccountStatement property, and cKeyName is the
                // name shown in the log.
                myDr = SqlDB.ExecuteReader(mapstr);

                // loseCont gets one zero per map row read, while accountColName grows only for new
                // names, so loseCont can be longer. Counters are indexed by accountColName
                // position, so the extra tail entries stay 0 and mustNullColName[i] stays in range
                // when they are reported.
                List<int> loseCont = new List<int>();//列对应缺失行数统计
                int loseContSum = 0;//总数统计
                string columnEqual = "";
                string columnName = "";

                while (myDr.Read())
                {
                    
                    // The four fee columns are checked as one property, decExpendPayment, under a
                    // combined display name, so a map listing all four yields a single required
                    // column.
                    if (myDr["cKeyCode"].ToString() == "decCommission" || myDr["cKeyCode"].ToString() == "decDistrCost" || myDr["cKeyCode"].ToString() == "decSrvCharge" ||
                        myDr["cKeyCode"].ToString() == "decPromotion")
                    {
                        columnEqual = "decExpendPayment";//相同的字段统一名称
                        columnName = "佣金或代收配送费或手续费或固定促销费";
                        
                    }
                    else
                    {
                        columnEqual = myDr["cKeyCode"].ToString();//获得的字段为空的地方做统计处理
                        columnName = myDr["cKeyName"].ToString();//获得的对应中文字段名
                    }

                    if (!accountColName.Contains(columnEqual))
                    {
                        accountColName.Add(columnEqual);
                        mustNullColName.Add(columnName);
                    }
                    
                    loseCont.Add(0);
                }
                myDr.Close();
                // Backward walk, so removals do not skip rows. Each required column is looked up
                // as a property by name, ignoring case. A missing property is not counted; a
                // property whose value prints as an empty string marks the row incomplete.
                for (int i = accountstatements.Count - 1; i >= 0; i--)
                {
                    bool isCatchNull = false;//是否存在某个字段为空的情况
                    for (int j = 0; j < accountColName.Count; j++)
                    {
                        
                        PropertyDescriptor prof = TypeDescriptor.GetProperties(accountstatements[i])
                                               .Find(accountColName[j], true);
                        //搜寻到了这列并且是空的
                        if (prof != null && prof.GetValue(accountstatements[i]).ToString().Equals(""))
                        {
                            isCatchNull = true;
                            loseCont[j]++;
                            // loseContSum counts empty cells, not rows: a row empty in two
                            // required columns adds 2 here but is removed only once.
                            loseContSum++;
                        }
                    }
                    //验证运行到这里还没有更改那么就加入集合否则不加入
                    if (isCatchNull || accountstatements[i].Memo.ToString().Contains("贷款还款") || accountstatements[i].CBusinessTypeName.ToString().Contains("提现"))
                    {
                        // Rows that are incomplete, whose Memo contains "贷款还款", or whose
                        // CBusinessTypeName contains "提现" are dropped and skip the fee-item step.
                        accountstatements.Remove(accountstatements[i]);
                        continue;
                    }
                    //匹配京东那个特殊处理商品返回的手续费，手续费标志为 pay
                    if (accountstatements[i].CFeeItem.ToString().Contains("pay"))
                    {
                        // A fee item containing "pay" is saved as an empty string.
                        accountstatements[i].CFeeItem = "";
                    }


                }
                //验证没有在写了那就最后写入文档
                StringBuilder errLog = new StringBuilder();
                // errLog starts with this header, so it is never empty when checked at the end.
                errLog.Append("时间："+DateTime.Now+"\r\n\r\n");
                errLog.Append("对账单导入详情如下:\r\n");
                //重复的订单数量
                int RepeatCount = 0;
                //判断集合中元素是否有重复的代销单号，如果有重复就打印到日志中
                var distinctList = accountstatements.Distinct(new ComparintAS());       
                //distinctList为Distinct后的集合。       
                List<AccountStatement> repeatUp =new List<AccountStatement>();
                // repeatUp is what Except finds in the full list but not in the
                // ComparintAS-distinct list, using the type's default equality. These copies count
                // as repeats but are never saved.
                repeatUp = accountstatements.Except(distinctList.AsEnumerable().ToList()).ToList();
                //repeatUp为Distinct之前的集合 .Except(distinctList)后的集合，为重复数据集合。
               accountstatements=distinctList.ToList();
                List<string> repeatFcode =new List<string>();
                DataSet zsset = new DataSet();
                // Quoted as in a literal list: single quotes are doubled and null numbers are sent
                // as empty literals.
                string[] FcodeArray = accountstatements.Select(t => (t.CFinancialNo ?? "").Replace("'", "''")).ToArray();
                string FcodeStr = string.Join("','", FcodeArray);
                string ConfirmsqlStr = "select CFinancialNo from eb_accountstatement where cshopid=" + ObjParam.ShopID + " and CFinancialNo in ('" + FcodeStr + "')";
                SqlDB.OpenConn();
                zsset = SqlDB.ExecuteDataSet(ConfirmsqlStr);
                
               
                
                Dictionary<string, DataRow> ConfirmMatch = new Dictionary<string, DataRow>();

                if (zsset.Tables[0].Rows.Count > 0)
                {
                    // ToDictionary throws if the shop already has two rows with the same
                    // CFinancialNo.
                    ConfirmMatch = zsset.Tables[0].AsEnumerable().ToDictionary<DataRow, string>(p => p["CFinancialNo"].ToString());
                }
                for (int i = accountstatements.Count - 1; i >= 0; i--)
                {
                    // ContainsKey throws on a null key, so every remaining statement must have a
                    // CFinancialNo at this point.
                    if (ConfirmMatch.ContainsKey(accountstatements[i].CFinancialNo))
                    {
                        
                        //处理
                        repeatFcode.Add(accountstatements[i].CFinancialNo);
                        accountstatements.Remove(accountstatements[i]);
                        
                    }
                }
                zsset.Dispose();


                // Save4Import returns the ids of the saved rows. They are spliced unquoted into IN
                // lists below, so each must be numeric.
                string[] confirmRet = AccountStatement.Save4Import(accountstatements, this.ObjParam.LoginInfo.ConnectionStringForNet);
                if (confirmRet != null && confirmRet.Count() > 0)
                {
                    if (shopType == "jingdong")
                    {
                        // In a single UPDATE every right-hand side reads the old row, so
                        // decreceivedpayment receives the original decexpendpayment even though
                        // decexpendpayment is set to 0 in the same statement. Only rows just saved
                        // with fee item fee_distrcost are touched.
                        SqlDB.ExecuteNonQuery("update eb_accountstatement set decexpendpayment = 0,decreceivedpayment = decexpendpayment,cfeeitem = '',memo = N'代收/返还配送费' where isnull(cfeeitem,'') = 'fee_distrcost' and oid in(" + (string.Join(",", confirmRet)) + ")");
                    }
                    //导入数量
                    this.ObjParam.AccountstatementCount = confirmRet.Length;
                    //重复的订单数量为上面的.Except(distinctList)得到重复数据集合，和后应该重复的集合

                    repeatFcode.AddRange(repeatUp.Select(t => t.CFinancialNo).ToList());

                    // The repeat total adds rows already stored to copies within the file: 2
                    // stored plus 1 in-file copy gives 3.
                    RepeatCount = repeatFcode.Count;
                    this.ObjParam.AccountmentRepeatCount = RepeatCount;

                    errLog.Append("成功导入对账单[" + confirmRet.Length + "]个;\r\n");
                    if (RepeatCount != 0)
                    {
                        errLog.Append("重复导入对账单[" + RepeatCount + "]个,财务流水号如下(财务流水号不能相同);\r\n");
                        
                        for (int i = 0; i < repeatFcode.Count; i++)
                        {
                            errLog.Append(repeatFcode[i]);
                            errLog.Append(",");
                        }
                        // Drops the comma left after the last number.
                        errLog.Remove(errLog.Length - 1, 1);
                        errLog.Append("\r\n");
                    }

                }
                else
                {
                    errLog.Append("成功导入对账单[" + 0 + "]个;\r\n");
                    // The repeat count is written on this path too, so the empty-import check below
                    // sees rows that were all repeats.
                    this.ObjParam.AccountstatementCount = 0;
                    repeatFcode.AddRange(repeatUp.Select(t => t.CFinancialNo).ToList());
                    RepeatCount = repeatFcode.Count;
                    this.ObjParam.AccountmentRepeatCount = RepeatCount;
                    if (RepeatCount != 0)
                    {
                        errLog.Append("重复导入对账单[" + RepeatCount + "]个,财务流水号如下(财务流水号不能相同);\r\n");
                        errLog.Append(string.Join(",", repeatFcode.ToArray()) + "\r\n");
                    }
                }

                if (loseContSum != 0)
                {
                    // Set only when something was missing; otherwise the property keeps whatever
                    // value it held before Do.
                    this.ObjParam.AccountstatementLoseCount = loseContSum;
                    // Only counters belonging to real required columns can be non-zero, so the
                    // display name lookup stays in range.
                    for (int i = 0; i < loseCont.Count; i++)
                    {
                        if (loseCont[i] != 0)
                        {
                            errLog.Append("[" + mustNullColName[i] + "]为空数量:[" + loseCont[i] + "]\r\n");
                        }
                    }
                    errLog.Append("\r\n");
                }
                //写入记录文档
                if (!(confirmRet == null || confirmRet.Length == 0))
                {
                    // ColGetString is inserted as is and must be a valid select list for
                    // v_EB_AccountStatement.
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.Append(@"select ");
                    sbSql.Append(ColGetString);
                    sbSql.Append(" from v_EB_AccountStatement where oid in (");
                    foreach (string s in confirmRet)
                    {
                        sbSql.Append(s);
                        sbSql.Append(",");
                    }
                    sbSql.Remove(sbSql.Length - 1, 1);
                    sbSql.Append(");");
                    DataSet myDs=null;
                    try
                    {
                        myDs = SqlDB.ExecuteDataSet(sbSql.ToString());
                        // A null DataSet returns the still-empty document at once, skipping the
                        // Filename and log steps below.
                        if (myDs == null) return doc;
                        Recordset oRS = SelsaRo.U8.EB.BusinessDB.DataSetToRecordSet.ConvertToRecordset(myDs.Tables[0]);
                        // The first table becomes an ADO Recordset, which is persisted in ADO XML
                        // format into doc, the document Do returns.
                        oRS.Save(doc, PersistFormatEnum.adPersistXML);
                    }
                    catch(Exception ex)
                    {
                        throw ex;
                    }
                   
                }

                // Filename holds the base directory, which contains the Logs folder that
                // ImportError writes to.
                this.ObjParam.Filename = System.AppDomain.CurrentDomain.BaseDirectory;
                
                // All three counts at zero means nothing was saved, repeated or found incomplete,
                // so the log also asks for the correct template and valid data.
                if ((ObjParam.AccountmentRepeatCount == 0 &&
                    ObjParam.AccountstatementCount == 0 &&
                    ObjParam.AccountstatementLoseCount == 0) )
                { 
                    errLog.Append("\r\n请使用正确模板并导入有效数据！");
                }
                if(errLog.Length !=0)
                {
                // The log file is overwritten, so it describes only this run.
                ImportError(errLog.ToString());
                }

               
            }
            catch (System.Exception ex)
            {
                string errMessage = "";
                // Errors whose message contains "关键字" get a hint to use the correct template
                // appended. Every failure is rethrown as a plain Exception carrying only the
                // message text.
                if (ex.Message.Contains("关键字"))
                {
                    errMessage = ex.Message + "\r\n请使用正确模板！";
                }
                else
                {
                    errMessage = ex.Message;
                }
                throw new Exception(errMessage);
            }

            return doc;
        }


        public static void ImportError(string message)
        {
            // Same overwrite rules as the download log, but the file is StatementImport.log.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\Logs\\" + "StatementImport.log";
            //如果文件已存在把只读属性去掉
            if (File.Exists(filePath))
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
            }
            //全部覆盖
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            StreamWriter w = new StreamWriter(fs);
            w.WriteLine(message);
            w.Close();
            fs.Close();
        }

        /// <summary>
        /// 获得订单
        /// </summary>
        /// <returns></returns>
        private string GetTrade()
        {
            ISwitchService switchService = new SwitchServiceClient();
            string token = this.ObjParam.User_Token;
            // The service parses the file itself. It receives the COM connection string instead of
            // a user token, with the shop id and file path inside statement_info.
            string qryXml = @"<statement_info><shop_id/><file_path/></statement_info>";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(qryXml);
            doc.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
            doc.DocumentElement.SelectSingleNode("file_path").InnerText = FilePath;
            string strAccountStatementList = switchService.ParseAccountStatement(
                this.ObjParam.LoginInfo.ConnectionStringForCom,
                doc.InnerXml);
            XmlDocument accountstatementsDataDoc = new XmlDocument();
            // Reloading makes a malformed reply fail with an XmlException, which the catch in Do
            // turns into a plain Exception.
            accountstatementsDataDoc.LoadXml(strAccountStatementList);
            return accountstatementsDataDoc.OuterXml;
        }


        #endregion
    }

}
