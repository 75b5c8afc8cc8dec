/*
 * Imports account statements from an XML payload into the database and writes a summary of
 * rejected data to a log file. Do gets a connection string from the user token, parses the
 * statements and drops records whose required columns are empty. Those required columns are read
 * from the database mapping tables. Do then removes duplicates, saves the rest and records counts
 * on ObjParam. GetTrade separately asks the switch service to parse a statement file and returns
 * the resulting XML. ObjParam must be set before either method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MSXML2;
using System.Data.SqlClient;
using System.Xml;
using SelsaRo.U8.Framework.LoginContext;
using System.Runtime.InteropServices;
using SelsaRo.U8.Framework.Login.UI;
using System.Data;
using SelsaRo.U8.EB.BusinessDB;
using SelsaRo.U8.EB.SwitchCenter.ServiceClient;
using System.ComponentModel;
using System.IO;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// The fixed Guid, ProgId and AutoDual class interface let COM clients create this class and
    /// call its public members directly.
    /// </summary>
    [Guid("0A388E78-11A5-401D-BE03-BF87EC09EF16")]
    [ProgId("SelsaRo_U8_OrderCenter_BusinessProcess.StatementEaiBP")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class StatementEaiBP
    {
        ObjParam _objParam;
        bool _isSysRequest;
        string _colGetString;
        string _filePath;
        string _XmlStr;

        public ObjParam ObjParam
        {
            get { return _objParam; }
            set { _objParam = value; }
        }
        public bool IsSysRequest
        {
            get { return _isSysRequest; }
            set { _isSysRequest = value; }
        }

        public string ColGetString
        {
            get { return _colGetString; }
            set { _colGetString = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        public string XmlStr
        {
            get { return _XmlStr; }
            set { _XmlStr = value; }
        }
       
        /// <summary>
        /// Splits the logged-in user's connection string on ';' and keeps every segment except the
        /// first and the last, each followed by ';'. For example "A;B;C;" splits into A, B, C and
        /// an empty string, and the result is "B;C;". A string with fewer than three segments gives
        /// an empty result.
        /// </summary>
        private StringBuilder GetNetConnStr()
        {
            clsLogin login = new clsLogin();
            login.userToken = this.ObjParam.User_Token;
            UserData userData = login.GetLoginInfo();
            string[] arrKey = userData.ConnString.Split(';');
            StringBuilder arrStr = new StringBuilder();

            for (int i = 1; i < arrKey.Length - 1; i++)
            {
                arrStr.Append(arrKey[i]);
                arrStr.Append(";");
            }
            return arrStr;
        }

        /// <summary>
        /// Returns an empty string on success with no problems, the summary text when some data was
        /// rejected, or the exception message when processing failed. Exceptions are never thrown
        /// to the caller.
        /// </summary>
        public string Do()
        {
            DOMDocument doc = new DOMDocumentClass();
            var returnMsg = new StringBuilder();
            try
            {
                var strXML = ObjParam.XmlStr;
                // A plain text replace renames the payload's element names to those the parser
                // expects, so any occurrence of these words in element text is changed as well.
                string strList = strXML.Replace("eb_statement", "AccountStatements").Replace("header", "AccountStatement");
                var xmldoc123 = new XmlDocument();
                xmldoc123.LoadXml(strList);
                System.Text.StringBuilder arrStr = GetNetConnStr();
                // This sets a static connection string, which affects every other user of SqlDB in
                // the process.
                SqlDB.ConnectionString = arrStr.ToString();
                List<AccountStatement> listAccountStatement = new List<AccountStatement>();
                XmlDocument tempxml = new XmlDocument();
                // If the payload has no AccountStatements node under ufinterface, nothing is
                // parsed and Do returns an empty string.
                if (xmldoc123.SelectNodes("//ufinterface/AccountStatements").Count > 0)
                {
                    tempxml.LoadXml(xmldoc123.SelectNodes("//ufinterface/AccountStatements").Item(0).OuterXml.ToString());
                    var table = "accountStatement";
                    Parser.XmlToAccountStatement(tempxml.OuterXml, "AccountStatements", "AccountStatement", listAccountStatement);
                    // Selects the columns that must be mapped for account statements, excluding
                    // three named keys, so records lacking any of them can be rejected.
                    string sql = "select cKeyCode ,cKeyName from EB_RefCommon, EB_Switch_DataMap where cKeyCode = cTargetCol and cKeyType = '" + table + "' and cItemKey = 'accountStatement' and bMustMap = 1 and cKeyCode <> 'cItemName' and   cKeyCode <> 'cBuyerAlipayNo' and ckeycode <>'cBusinessTypeName'";
                    List<string> keys = new List<string>();
                    List<string> keyNames = new List<string>();
                    SqlDataReader reader = SqlDB.ExecuteReader(ObjParam.LoginInfo.ConnectionStringForNet, sql);
                    List<int> listCount = new List<int>();
                    int loseCount = 0;
                    string key;
                    string keyName = "";

                    while (reader.Read())
                    {

                        // The four fee columns are merged into the single key decExpendPayment, so
                        // a record is checked once on that property. keys is de-duplicated, but
                        // listCount gets one entry per row read. Entries past keys.Count are never
                        // incremented and stay zero.
                        if (reader["cKeyCode"].ToString() == "decCommission" || reader["cKeyCode"].ToString() == "decDistrCost" || reader["cKeyCode"].ToString() == "decSrvCharge" || reader["cKeyCode"].ToString() == "decPromotion")
                        {
                            key = "decExpendPayment";
                            keyName = "佣金或代收配送费或手续费或固定促销费";
                        }
                        else
                        {
                            key = reader["cKeyCode"].ToString();
                            keyName = reader["cKeyName"].ToString();
                        }
                        if (!keys.Contains(key))
                        {
                            keys.Add(key);
                            keyNames.Add(keyName);
                        }
                        listCount.Add(0);
                    }

                    reader.Close();
                    // Iterating backwards lets records be removed without shifting the indexes
                    // still to be visited.
                    for (int i = listAccountStatement.Count - 1; i >= 0; i--)
                    {
                        listAccountStatement[i].CShopID = ObjParam.ShopID;
                        bool missingField = false;
                        for (int j = 0; j < keys.Count; j++)
                        {

                            // The property lookup ignores case. A key with no matching property on
                            // AccountStatement is simply not checked.
                            var field = TypeDescriptor.GetProperties(listAccountStatement[i]).Find(keys[j], true);
                            if (field != null)
                            {
                                // loseCount counts empty fields, not records. A record with two
                                // empty required properties adds 2 to loseCount and removes one
                                // record.
                                if (field.GetValue(listAccountStatement[i]).ToString().Equals(""))
                                {
                                    missingField = true;
                                    listCount[j]++;
                                    loseCount++;
                                }
                            }
                        }

                        // Records whose Memo contains the fixed text are dropped even when all
                        // their fields are filled.
                        if (missingField || listAccountStatement[i].Memo.ToString().Contains("贷款还款"))
                        {
                            listAccountStatement.Remove(listAccountStatement[i]);
                        }
                    }

                    var totalCount = listAccountStatement.Count;
                    int repeatCount = 0;
                    // Distinct keeps the first record of each group that ComparintAS treats as
                    // equal. Except, using AccountStatement's default equality, collects the
                    // records not found in the distinct list, and these are counted as repeats.
                    var distinctList = listAccountStatement.Distinct(new ComparintAS());
                    List<AccountStatement> RepeatList = new List<AccountStatement>();
                    RepeatList = listAccountStatement.Except(distinctList.ToList().AsEnumerable()).ToList<AccountStatement>();

                    listAccountStatement = distinctList.ToList<AccountStatement>();
                    List<string> nullCount = new List<string>();
                    // The length of the returned array becomes the saved count. When the call
                    // returns null, the saved count is set to 0 and the repeat count is left
                    // unchanged.
                    string[] countR = AccountStatement.Save4Import(listAccountStatement, ObjParam.LoginInfo.ConnectionStringForNet);

                    if (countR != null)
                    {
                        ObjParam.AccountstatementCount = countR.Length;
                        nullCount.AddRange(RepeatList.Select(t => t.CFinancialNo).ToList());
                        repeatCount = nullCount.Count;
                        ObjParam.AccountmentRepeatCount = repeatCount;
                    }
                    else
                    {
                        ObjParam.AccountstatementCount = 0;

                    }
                    if (loseCount != 0)
                    {
                        ObjParam.AccountstatementLoseCount = loseCount;
                        // Builds one line per required key that had empty values, giving the key
                        // name and how many times it was empty.
                        for (int i = 0; i < listCount.Count; i++)
                        {
                            if (listCount[i] != 0)
                            {
                                returnMsg.Append("[" + keyNames[i] + "]为空数量:[" + listCount[i] + "]\r\n");
                            }
                        }
                        returnMsg.Append("\r\n");
                    }
                    ObjParam.Filename = AppDomain.CurrentDomain.BaseDirectory;

                    // When nothing was saved, repeated or rejected, a fixed prompt is appended so
                    // the caller still receives a message.
                    if (ObjParam.AccountmentRepeatCount == 0 && ObjParam.AccountstatementCount == 0 && ObjParam.AccountstatementLoseCount == 0)
                    {
                        returnMsg.Append("\r\n请使用正确模板并导入有效数据！");
                    }
                    // The same summary is both written to the log and returned to the caller.
                    if (returnMsg.Length != 0)
                    {
                        ImportError(returnMsg.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = "";
                // Messages containing the fixed keyword get an extra hint appended. All other
                // messages are returned unchanged.
                if (ex.Message.Contains("关键字"))
                {
                    msg = ex.Message + "\r\n请使用正确模板！";
                }
                else
                { msg = ex.Message; }
                return msg;
            }


            return returnMsg.ToString();
        }
        /// <summary>
        /// Writes the message to StatementImport.log in the Logs folder under the application base
        /// directory. FileMode.Create truncates the file, so only the latest message is kept.
        /// </summary>
        public static void ImportError(string message)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "\\Logs\\StatementImport.log";
            if (System.IO.File.Exists(path))
            {
                // Resetting the attributes clears a read-only flag so the file can be overwritten.
                System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
            }

            FileStream filesStream = new FileStream(path, FileMode.Create, FileAccess.Write);
            StreamWriter writter = new StreamWriter(filesStream);

            writter.WriteLine(message);
            writter.Close();
            filesStream.Close();
        }


        /// <summary>
        /// Builds a statement_info request holding the shop id and FilePath and passes it to the
        /// switch service using the COM connection string. The reply is loaded into an XmlDocument
        /// and serialized again, so a reply that is not well-formed XML makes LoadXml throw.
        /// </summary>
        private string GetTrade()
        {
            SelsaRo.U8.EB.SwitchCenter.ServiceClient.ISwitchService iss = new SelsaRo.U8.EB.SwitchCenter.ServiceClient.SwitchServiceClient();
            string loginToken = this.ObjParam.User_Token;

            XmlDocument XMLparams = new XmlDocument();
            XMLparams.LoadXml("<statement_info><shop_id/><file_path/></statement_info>");
            XMLparams.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
            XMLparams.DocumentElement.SelectSingleNode("file_path").InnerText = this.FilePath;
            string sOrder = iss.ParseAccountStatement(this.ObjParam.LoginInfo.ConnectionStringForCom, XMLparams.InnerXml);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sOrder);

            return doc.OuterXml;
        }
    }
}
