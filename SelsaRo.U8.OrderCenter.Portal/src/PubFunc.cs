/*
 * Static helpers that send SQL text to server endpoints built from a base URL and turn the JSON
 * replies into ADO.NET objects. GetDataTable and GetDataSet each serialize a body with SqlStr and
 * the session key from PubFuncYH, then hand it to PostDataPub through the shared PubFuncYH.helper.
 * PostDataPub parses the reply into the type chosen by convertType and returns the data or null.
 * loginDoc is static state that EBApplication.InitData fills from the command line before the
 * portal form opens. The class also has a process exit helper and a modal message helper.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.RefCtrl;
using Newtonsoft.Json.Linq;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 通用方法
    /// </summary>
    public class PubFunc
    {
        public static bool IsTest = false;

        /// <summary>
        /// 保存登录信息
        /// </summary>
        public static Dictionary<string, string> loginDoc { get; set; }

        /// <summary>
        /// Caption text kept as a shared static value.
        /// </summary>
        public static string MsgCaption = "电商管理";

        /// <summary>
        /// bMeta chooses the metadata query endpoint. On a failed request an empty DataTable is
        /// returned; a failure reported by the server gives null. Either way it is logged, so
        /// callers must check for both.
        /// </summary>
        public static DataTable GetDataTable(string oriUrl, string ssql, string tableName, bool bMeta)
        {
            object resultJson;
            string postUrl = "";
            if (bMeta)
                postUrl = oriUrl + "/common/queryMetaBySQL";
            else
                postUrl = oriUrl + "/common/query";


            // The body carries two keys, so a query such as "select 1" is posted as an object with
            // SqlStr set to that text and SessionKey set to the current session id.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("SqlStr", ssql);
            dic.Add("SessionKey", PubFuncYH.SessionId);
            string strJson = JsonConvert.SerializeObject(dic);
            // The shared helper is the one whose proxy setting and global server
            // EBApplication.InitData sets on the command-line path, so requests follow those
            // settings.
            resultJson = PostDataPub(strJson, convertType.toDataTable, PubFuncYH.helper, postUrl);

            // Starting with a new table means a null result from PostDataPub leaves the caller an
            // empty table with no columns rather than null.
            DataTable dt = new DataTable();
            if (resultJson != null)
            {
                // PostDataPub returns only the requested type or null, so the cast holds for the
                // toDataTable call.
                dt = resultJson != null ? (DataTable)resultJson : null;
            }

            // The log check looks only at columns, so a query that returns a schema but zero rows
            // is not logged.
            if (dt == null ||dt.Columns==null|| dt.Columns.Count==0)SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogErr("获取数据表没有返回为空，没有任何栏目。ssql = " + ssql);

            return dt;
        }

        /// <summary>
        /// Same contract as GetDataTable but against the endpoint that returns every result table;
        /// a failed request gives an empty DataSet.
        /// </summary>
        public static DataSet GetDataSet(string oriUrl, string ssql)
        {
            object resultJson;
            string postUrl = oriUrl + "/common/queryall";


            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("SqlStr", ssql);
            dic.Add("SessionKey", PubFuncYH.SessionId);
            string strJson = JsonConvert.SerializeObject(dic);
            // Goes through the same PostDataPub path as GetDataTable; only the endpoint and the
            // requested convertType differ.
            resultJson = PostDataPub(strJson, convertType.toDataSet, PubFuncYH.helper, postUrl);

            DataSet ds = new DataSet();
            if (resultJson != null)
            {
                ds = resultJson != null ? (DataSet)resultJson : null;
            }

            // A DataSet with at least one table is not logged, even when every table in it is
            // empty.
            if (ds == null ||ds.Tables==null|| ds.Tables.Count==0)SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogErr("获取数据集失败，没有任何数据表。ssql = " + ssql);

            return ds;
        }

        public static void LogOut()
        {
        }


        /// <summary>
        /// 退出系统-双击退出
        /// </summary>
        public static void ExitEnvironment()
        {
            Type rootType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog log = log4net.LogManager.GetLogger(rootType);
            log.Debug("Exit");
            try
            {
                log.Debug("LogOut");
                // Environment.Exit ends the process with code 0 without returning; the catch only
                // logs an exception that Exit itself throws.
                Environment.Exit(0);//强制关闭
            }
            catch (Exception e)
            {
                log.Error(e.Message + e.StackTrace);
            }
        }


        /// <summary>
        /// 向服务器发送请求
        /// </summary>
        /// <param name="jsonpara">请求数据</param>
        /// <param name="postUrl">请求地址</param>
        /// <returns></returns>
        public static object PostDataPub(string jsonpara, convertType ctype, HttpHelper.HttpHelper helper, string postUrl)
        {
            // The exact reply "error" from the helper counts as a failed request. Apart from
            // toDictionary, a reply is accepted only when code is 1 and msg is empty, so a success
            // code carrying a message still gives null.
            object rt = null;
            string msg = "";
            string retData = string.Empty;
            // The reply is kept as raw text; everything after this depends on how
            // ParseTools.Parsemsg reads it.
            retData = helper.post(postUrl, "", jsonpara);
            if (retData == "error")
            {
            }
            else
            {
                // A reply that cannot be parsed into the requested type is caught here and the
                // method returns null, the same as a rejected reply.
                try
                {
                    // Example: for toDataTable, a parsed result with code 1 and an empty msg
                    // returns its DataTable; the same code with msg "busy" returns null.
                    if (ctype == convertType.toDataTable)
                    {
                        JsonResult<DataTable> dt = ParseTools.Parsemsg<DataTable>(retData);
                        if (dt.code == 1 && string.IsNullOrEmpty(dt.msg))
                        {
                            rt = dt.data;
                        }
                        else
                        {
                            msg = dt.msg;
                            rt = null;
                        }
                    }
                    else if (ctype == convertType.toDataSet)
                    {
                        JsonResult<DataSet> dt = ParseTools.Parsemsg<DataSet>(retData);
                        if (dt.code == 1 && string.IsNullOrEmpty(dt.msg))
                        {
                            rt = dt.data;
                        }
                        else
                        {
                            msg = dt.msg;
                            rt = null;
                        }
                    }
                    else if (ctype == convertType.toDictionary)
                    {
                        // Unlike the other types, the dictionary's data is kept even when msg is
                        // filled.
                        JsonResult<Dictionary<string, string>> dt = ParseTools.Parsemsg<Dictionary<string, string>>(retData);
                        // For dictionaries a message does not mean failure; only the code is
                        // checked.
                        if (dt.code == 1)
                        {
                            rt = dt.data;
                            msg = dt.msg;
                        }
                        else
                        {
                            msg = dt.msg;
                            rt = null;
                        }
                    }
                    else if (ctype == convertType.toString)
                    {
                        JsonResult<string> dt = ParseTools.Parsemsg<string>(retData);
                        if (dt.code == 1 && string.IsNullOrEmpty(dt.msg))
                        {
                            rt = dt.data;
                        }
                        else
                        {
                            msg = dt.msg;
                            rt = null;
                        }
                    }
                    else if (ctype == convertType.toBoolean)
                    {
                        // The bool comes back boxed in the object, so a caller unboxes it and must
                        // first check for null, which a rejected reply gives.
                        JsonResult<bool> dt = ParseTools.Parsemsg<bool>(retData);
                        if (dt.code == 1 && string.IsNullOrEmpty(dt.msg))
                        {
                            rt = dt.data;
                        }
                        else
                        {
                            msg = dt.msg;
                            rt = null;
                        }
                    }

                    // A convertType value that matches no branch leaves rt null, so this returns
                    // null without posting any error.
                    return rt;
                }
                catch (Exception)
                {
                    msg = "返回数据转换失败，请检查调用是否出错";
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// ShowDialog blocks the caller until the user closes the message form.
        /// </summary>
        public static void ShowMessage(string text)
        {
            var fm = new FrmMessage();
            fm.Message = text;
            fm.ShowDialog();
        }

    }
}
