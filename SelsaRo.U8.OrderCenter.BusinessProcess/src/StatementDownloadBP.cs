/*
 * Downloads account statements for one shop, drops those whose financial number the shop already
 * has, and saves the rest, reporting both counts back through ObjParam. Do takes statement XML
 * from ObjParam.XmlStr, or from GetTrade when that string is empty. GetTrade asks the switch
 * service for the shop's statements between StartTime and EndTime. The XML is parsed into
 * AccountStatement objects and matched against eb_accountstatement by CFinancialNo, and only the
 * unmatched ones go to AccountStatement.Save4Download. Before Do is called, ObjParam must carry
 * ShopID and LoginInfo, and for the service path also User_Token, ShopName and the two times.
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
using System.IO;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 对账单下载
    /// </summary>
    public class StatementDownloadBP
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

        #endregion

        #region Method

        public bool Do()
        {
            

            try
            {
                string xmlStr;
                // Only an exactly empty string triggers the service call. Any other XmlStr is used
                // as given and must be well-formed, since LoadXml below throws otherwise.
                if (this.ObjParam.XmlStr == "")
                {
                    xmlStr = GetTrade();
                }
                else
                {
                    xmlStr = this.ObjParam.XmlStr;
                }

                List<AccountStatement> accountstatements = new List<AccountStatement>();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlStr);

                List<string> RepeatFcodes = new List<string>();
                // Parsing reads doc.OuterXml, so the text has already passed LoadXml, and the
                // parsed statements are appended to the list in place.
                Parser.XmlToAccount(doc.OuterXml, "AccountStatements", "AccountStatement", accountstatements);
                //验证


                DataSet zsset = new DataSet();
                // Single quotes are doubled so each number fits inside a quoted SQL literal, and a
                // null number becomes an empty one. With numbers A1 and B'2 the list reads
                // ('A1','B''2'); with no statements it reads (''), which still runs.
                string[] FcodeArray = accountstatements.Select(t => (t.CFinancialNo ?? "").Replace("'", "''")).ToArray();
                string FcodeStr = string.Join("','", FcodeArray);
                string ConfirmsqlStr = "select CFinancialNo from eb_accountstatement where cshopid=" + ObjParam.ShopID + " and CFinancialNo in ('" + FcodeStr + "')";
                SqlDB.OpenConn();
                zsset = SqlDB.ExecuteDataSet(ConfirmsqlStr);
               
                
                Dictionary<string, DataRow> ConfirmMatch = new Dictionary<string, DataRow>();

                if (zsset.Tables[0].Rows.Count > 0)
                {
                    // ToDictionary throws if the query returns the same CFinancialNo twice for
                    // this shop, and that exception leaves Do.
                    ConfirmMatch = zsset.Tables[0].AsEnumerable().ToDictionary<DataRow, string>(p => p["CFinancialNo"].ToString());
                }
                // Walking from the end lets entries be removed without skipping the ones not yet
                // visited. A statement with a null number is never treated as a repeat and goes on
                // to be saved.
                for (int i = accountstatements.Count - 1; i >= 0; i--)
                {
                    if (accountstatements[i].CFinancialNo != null && ConfirmMatch.ContainsKey(accountstatements[i].CFinancialNo))
                    {

                        //处理
                        RepeatFcodes.Add(accountstatements[i].CFinancialNo);
                        accountstatements.Remove(accountstatements[i]);

                    }
                }
                
                
                zsset.Dispose();

                // Example: 5 parsed statements with 2 already stored leaves 3 to save; if
                // Save4Download returns 3 rows, AccountstatementCount becomes 3 and
                // AccountmentRepeatCount becomes 2.
                List<AccountStatement> saveResult = AccountStatement.Save4Download(accountstatements, this.ObjParam.LoginInfo.ConnectionStringForNet);
                accountstatements.Clear();
                //判定对账单下载结果处理
                if (saveResult == null || saveResult.Count == 0)
                {
                    
                    // Nothing was saved, so the import count is 0, but the repeats found above are
                    // still reported.
                    this.ObjParam.AccountstatementCount = 0;
                    this.ObjParam.AccountmentRepeatCount = RepeatFcodes.Count;
                    return true;
                    
                }
                else if (RepeatFcodes == null || RepeatFcodes.Count == 0)
                {
                    // Every branch returns true; together they set the saved total (0 for a null
                    // or empty result) and the repeat count, which here is 0.
                    this.ObjParam.AccountstatementCount = saveResult.Count;
                    this.ObjParam.AccountmentRepeatCount = 0;
                    return true;
                }
                else
                {
                    this.ObjParam.AccountstatementCount = saveResult.Count;
                    this.ObjParam.AccountmentRepeatCount = RepeatFcodes.Count;
                    return true;
                }
            
            }
            catch (System.Exception ex)
            {

                // Failures from the service, the parsing or the database all propagate to the
                // caller, so Do never returns false.
                throw ex;
            }
        }

        public static void ImportError(string message)
        {
            // The Logs folder under the application base directory must already exist, or the
            // FileStream constructor throws.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "\\Logs\\" + "StatementDownload.log";
            //如果文件已存在把只读属性去掉
            if (File.Exists(filePath))
            {
                // FileMode.Create cannot open a read-only file, so the attribute is cleared first.
                File.SetAttributes(filePath, FileAttributes.Normal);
            }
            //全部覆盖
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            // Each call replaces the whole file, so only the latest message is kept.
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

            // Every child value in this template is overwritten below before the request is sent.
            string qryXml = @"<statement_qry_paras>
                                        <shop_id>1</shop_id>
                                        <shop_name>淘宝小屋</shop_name>
                                        <start_created>2012-03-01</start_created>
                                        <end_created>2012-03-31</end_created>
                                   </statement_qry_paras>";

            XmlDocument doc = new XmlDocument();

            // Times go out with hours, minutes and seconds, e.g. 2012-03-01 00:00:00, not as bare
            // dates.
            string dateFormatString = "yyyy-MM-dd HH:mm:ss";
            doc.LoadXml(qryXml);
            //设置参数
            doc.DocumentElement.SelectSingleNode("shop_id").InnerText = this.ObjParam.ShopID.ToString();
            doc.DocumentElement.SelectSingleNode("shop_name").InnerText = this.ObjParam.ShopName;

            //开始结束时间设置
            doc.DocumentElement.SelectSingleNode("start_created").InnerText =this.ObjParam.StartTime.ToString(dateFormatString);
            doc.DocumentElement.SelectSingleNode("end_created").InnerText = this.ObjParam.EndTime.ToString(dateFormatString);

            // The request is authorized with the user token taken from ObjParam.
            String strTradeList = switchService.GetAccountStatement(
                token,
                doc.InnerXml
                );

            XmlDocument tradeDataDoc = new XmlDocument();
            // Reloading the reply makes malformed XML fail here with an XmlException, before Do
            // tries to parse it.
            tradeDataDoc.LoadXml(strTradeList);
            return tradeDataDoc.OuterXml;
            

        }
        #endregion


    }
}
