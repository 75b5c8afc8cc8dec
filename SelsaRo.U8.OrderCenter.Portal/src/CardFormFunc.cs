/*
 * Supplies helpers for the order-center list cards, covering default filters, button lists and
 * small cache files under the application's startup folder. For each card type it builds three
 * things in parallel switches: a SQL filter fragment, a list of column/value pairs and a
 * button-name key. For card types the filter and condition switches do not list, they return a
 * match-all fragment or an empty list. Table layouts are cached as .xml files with an embedded
 * schema, and plain text as .text files. Field-selection files go in a SelectFieldInfo folder with
 * names used as given. Paths are joined by plain concatenation, so a caller's path must start and
 * end with a backslash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Windows.Forms;
using System.Data;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 卡片中界面列表缓存方法
    /// </summary>
    static class CardFormFunc
    {
        /// <summary>
        /// 是否刷新
        /// </summary>
        public static bool bNeedRefresh = false;
        /// <summary>
        /// 获取不同卡片列表的默认查询条件（SQL）
        /// </summary>
        /// <param name="cardType"></param>
        /// <param name="sepcvoucher">特殊参数，用于未审核单据页面的特殊状态显示</param>
        /// <returns></returns>
        public static string getDefaultFilter(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType cardType, string sepcvoucher = "")
        {
            string fstrWhere = "";
            // Each branch yields a fragment without the WHERE keyword. isnull(col,0) makes NULL
            // flags count as 0, so a row with NULL isclosed passes isnull(isclosed,0)=0.
            switch (cardType)
            {
                case enumCardType.UnApprovedDoc:                  //未审核
                    // Only the exact value unavaUnApprove selects orders whose cApprovelog
                    // contains 可用量. An empty or any other value selects the rest: orders with an
                    // empty or NULL log, or a log without that text. Together the two filters
                    // split the unapproved orders.
                    if (sepcvoucher == "unavaUnApprove")
                    {
                        fstrWhere = " sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and cApprovelog like '%可用量%' ";
                    }
                    else if (sepcvoucher == "")
                    {
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    else
                    {
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    break;
                case enumCardType.UnBizApprovedDoc:              //业务审核
                    // Same split as the unapproved card, further limited to orders whose
                    // bbizaudited is 0 or NULL.
                    if (sepcvoucher == "unavaUnApprove")
                    {
                        fstrWhere = " sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=0   and cApprovelog like '%可用量%' ";
                    }
                    else if (sepcvoucher == "")
                    {
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=0   and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    else
                    {
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=0   and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    break;
                case enumCardType.UnFinApprovedDoc:              //财务审核
                    // Finance stage: the order is still UnApprove but already business-audited,
                    // with bbizaudited=1.
                    fstrWhere = " sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=1  ";
                    break;
                case enumCardType.ApprovedDoc:
                    // Produces exactly the same text as the UnShippedDoc fragment below.
                    fstrWhere = " sysstatus='Effective' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 ";
                    break;

                case enumCardType.UnShippedDoc:                   //未发货
                    fstrWhere = " sysstatus='Effective' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.ShippedDoc:                     //已发货
                    // Shipped rows must also have isupload 0 or NULL, and iStoreType 0, 1 or NULL.
                    fstrWhere = " sysstatus='ShipConfirm' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(isupload,0)=0 and isnull(iStoreType,0) in(0,1) and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.PrintDoc:                       //云打印
                    // Matches either of two statuses, enterprise delivery, a platform other than
                    // udh, and bprepaid 0, 2 or NULL. In SQL a NULL cebplatform fails the <> test,
                    // so such rows are excluded.
                    fstrWhere = " sysstatus in('Effective','ShipConfirm') and cshipmode='EnterpriseDeliver' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and cebplatform<>'udh' and isnull(bprepaid,0) in (0,2)  ";
                    break;
                case enumCardType.TradeUnPostDoc:                 //交易流水未记账
                    // bTradePosted is compared without isnull, so a row with NULL there matches
                    // neither trade card.
                    fstrWhere = "sysstatus='shipconfirm' and bTradePosted=0 and isnull(isclosed,0)=0 and isnull(iStoreType,0) in(0,1) and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.TradePostedDoc:                 //交易流水已记账
                    fstrWhere = "sysstatus='shipconfirm' and bTradePosted=1 and isnull(isclosed,0)=0 and isnull(iBizType,0)=1  ";
                    break;
                case enumCardType.HoldDoc:                        //挂起
                    // The hold card does not restrict sysstatus, so held orders of any status are
                    // listed.
                    fstrWhere = " isnull(isclosed,0)=0 and isnull(ishold,0)=1 and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.AllDoc:                         //历史订单
                    // 1=1 keeps the fragment valid when more "and" clauses are appended. AllDoc
                    // and HistoryAndNowAllDoc produce the same text.
                    fstrWhere = " 1=1 and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.HistoryAndNowAllDoc:
                    fstrWhere = " 1=1 and isnull(iBizType,0)=1 ";
                    break;
                default:
                    // Any other card type matches every row, with no iBizType limit either.
                    fstrWhere = " 1=1 ";
                    break;
            }
            return fstrWhere;
        }

        /// <summary>
        /// 获取不同卡片列表的默认查询条件（Key-Value对）
        /// </summary>
        /// <param name="cardType"></param>
        /// <param name="sepcvoucher">特殊参数，用于未审核单据页面的特殊状态显示</param>
        /// <returns></returns>
        public static List<CommonVOs> getDefaultCondition(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType cardType, string sepcvoucher = "")
        {
            // Result list: one CommonVOs per column/value pair collected below.
            List<CommonVOs> fvos = new List<CommonVOs>();
            string fstrWhere = "";
            // Column-to-value pairs filled by the switch. Dictionary.Add throws on a repeated key,
            // so each case adds each column only once.
            Dictionary<String, String> fdictemp = new Dictionary<String, String>();
            switch (cardType)
            {
                case enumCardType.UnApprovedDoc:                  //未审核
                    // All three sepcvoucher branches add the same four pairs. The pairs carry no
                    // operator, so whether the log must or must not contain 可用量 is not expressed
                    // in the result.
                    if (sepcvoucher == "unavaUnApprove")
                    {
                        fdictemp.Add("sysstatus", "UnApprove");
                        fdictemp.Add("isclosed", "0");
                        fdictemp.Add("ishold", "0");
                        fdictemp.Add("cApprovelog", "可用量");
                        fstrWhere = " sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and cApprovelog like '%可用量%' ";
                    }
                    else if (sepcvoucher == "")
                    {
                        fdictemp.Add("sysstatus", "UnApprove");
                        fdictemp.Add("isclosed", "0");
                        fdictemp.Add("ishold", "0");
                        fdictemp.Add("cApprovelog", "可用量");
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    else
                    {
                        fdictemp.Add("sysstatus", "UnApprove");
                        fdictemp.Add("isclosed", "0");
                        fdictemp.Add("ishold", "0");
                        fdictemp.Add("cApprovelog", "可用量");
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    break;
                case enumCardType.UnBizApprovedDoc:              //业务审核
                    // Only unavaUnApprove adds pairs for this card. An empty or other sepcvoucher
                    // leaves the dictionary empty, so an empty list is returned.
                    if (sepcvoucher == "unavaUnApprove")
                    {
                        fdictemp.Add("sysstatus", "UnApprove");
                        fdictemp.Add("isclosed", "0");
                        fdictemp.Add("ishold", "0");
                        fdictemp.Add("cApprovelog", "可用量");
                        fstrWhere = " sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=0   and cApprovelog like '%可用量%' ";
                    }
                    else if (sepcvoucher == "")
                    {
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=0   and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    else
                    {
                        fstrWhere = "  sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=0   and (isnull(cApprovelog,'')='' or cApprovelog not like '%可用量%') ";
                    }
                    break;
                case enumCardType.UnFinApprovedDoc:              //财务审核
                    fdictemp.Add("sysstatus", "UnApprove");
                    fdictemp.Add("isclosed", "0");
                    fdictemp.Add("ishold", "0");
                    // bbizaudited=1 is the pair that separates the finance card from the plain
                    // unapproved one.
                    fdictemp.Add("bbizaudited", "1");
                    fstrWhere = " sysstatus='UnApprove' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and isnull(bbizaudited,0)=1  ";
                    break;
                case enumCardType.ApprovedDoc:
                    fdictemp.Add("sysstatus", "Effective");
                    fdictemp.Add("isclosed", "0");
                    fdictemp.Add("ishold", "0");
                    fstrWhere = " sysstatus='Effective' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 ";
                    break;

                case enumCardType.UnShippedDoc:                   //未发货
                    fdictemp.Add("sysstatus", "Effective");
                    fdictemp.Add("isclosed", "0");
                    fdictemp.Add("ishold", "0");
                    fstrWhere = " sysstatus='Effective' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.ShippedDoc:                     //已发货
                    fdictemp.Add("sysstatus", "ShipConfirm");
                    fdictemp.Add("isclosed", "0");
                    fdictemp.Add("ishold", "0");
                    fdictemp.Add("isupload", "0");
                    // Multi-value conditions are stored as comma-separated text; for example, 0,1
                    // stands for in(0,1) in the SQL fragment.
                    fdictemp.Add("iStoreType", "0,1");
                    fstrWhere = " sysstatus='ShipConfirm' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(isupload,0)=0 and isnull(iStoreType,0) in(0,1) and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.PrintDoc:                       //云打印
                    // This status value already carries its own quotes, unlike the other values.
                    // udh is the platform the SQL excludes, not a required one, since the pairs
                    // hold no operator.
                    fdictemp.Add("sysstatus", "'Effective','ShipConfirm'");
                    fdictemp.Add("cshipmode", "EnterpriseDeliver");
                    fdictemp.Add("isclosed", "0");
                    fdictemp.Add("ishold", "0");
                    fdictemp.Add("cebplatform", "udh");
                    fdictemp.Add("bprepaid", "0,2");
                    fstrWhere = " sysstatus in('Effective','ShipConfirm') and cshipmode='EnterpriseDeliver' and isnull(isclosed,0)=0 and isnull(ishold,0)=0 and isnull(iBizType,0)=1 and cebplatform<>'udh' and isnull(bprepaid,0) in (0,2)  ";
                    break;
                case enumCardType.TradeUnPostDoc:                 //交易流水未记账
                    // Lowercase shipconfirm, the same spelling as in the matching SQL fragment.
                    fdictemp.Add("sysstatus", "shipconfirm");
                    fdictemp.Add("bTradePosted", "0");
                    fdictemp.Add("isclosed", "0");
                    fdictemp.Add("iStoreType", "0,1");
                    fstrWhere = "sysstatus='shipconfirm' and bTradePosted=0 and isnull(isclosed,0)=0 and isnull(iStoreType,0) in(0,1) and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.TradePostedDoc:                 //交易流水已记账
                    fdictemp.Add("sysstatus", "shipconfirm");
                    fdictemp.Add("bTradePosted", "1");
                    fdictemp.Add("isclosed", "0");
                    fstrWhere = "sysstatus='shipconfirm' and bTradePosted=1 and isnull(isclosed,0)=0 and isnull(iBizType,0)=1  ";
                    break;
                case enumCardType.HoldDoc:                        //挂起
                    fdictemp.Add("isclosed", "0");
                    fdictemp.Add("ishold", "1");
                    fstrWhere = " isnull(isclosed,0)=0 and isnull(ishold,0)=1 and isnull(iBizType,0)=1 ";
                    break;
                // AllDoc, HistoryAndNowAllDoc and unlisted types add no pairs and return an empty
                // list. iBizType never appears in any pair.
                case enumCardType.AllDoc:                         //历史订单
                    fstrWhere = " 1=1 and isnull(iBizType,0)=1 ";
                    break;
                case enumCardType.HistoryAndNowAllDoc:
                    fstrWhere = " 1=1 and isnull(iBizType,0)=1 ";
                    break;
                default:
                    fstrWhere = " 1=1 ";
                    break;
            }
            // Each pair becomes one CommonVOs, with itemName holding the column and value1 the
            // value, in the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> item in fdictemp)
            {
                CommonVOs fvo = new CommonVOs();
                fvo.itemName = item.Key;
                fvo.value1 = item.Value;
                fvos.Add(fvo);
            }
            return fvos;
        }
        /// <summary>
        /// 动态加载按钮（去重）
        /// </summary>
        /// <param name="list"></param>
        private static void removeDuplicateWithOrder(ref List<string> list)
        {
            // The HashSet drops repeats using the default ordinal, case-sensitive string
            // comparison, so "Save" and "save" both survive.
            System.Collections.Generic.HashSet<string> set = new System.Collections.Generic.HashSet<string>(list);
            // Clear empties the caller's list object. ref lets the next line point the caller's
            // variable at the de-duplicated list; without ref the caller would keep only the
            // cleared list.
            list.Clear();
            // The resulting order is the set's enumeration order.
            list = set.ToList<string>();
        }
        /// <summary>
        /// 获取界面上主表的默认查询条件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="cardType"></param>
        /// <param name="specCardType"></param>
        /// <returns></returns>
        public static string getbtnFilter(string url, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType cardType, string specCardType = "")
        {
            string sql = "";
            string CardName = GetBtnName(cardType, specCardType);

            System.Data.DataTable dt = new System.Data.DataTable();
            // When the table has rows, the first row's ButtonName column holds a comma-separated
            // list of button names.
            if (dt != null && dt.Rows.Count > 0)
            {
                string btntext = dt.Rows[0]["ButtonName"].ToString();
                // An empty ButtonName falls back to the single name Remark.
                if (btntext == "")
                {
                    btntext = "Remark";
                }
                List<String> buttonName = btntext.Split(',').ToList();
                removeDuplicateWithOrder(ref buttonName); //去除重复的放进去
                if (buttonName.Count > 0)
                {
                    foreach (string item in buttonName)
                    {
                        // Each name is wrapped in single quotes with inner quotes doubled for SQL.
                        // For example, "Save,Audit,Save" de-duplicates to two names and builds
                        // 'Save','Audit', with a trailing comma.
                        sql = sql + "'" + item.Replace("'", "''") + "',";
                    }
                    // Cuts the trailing comma. Split always returns at least one element, so this
                    // length is never below one.
                    sql = sql.Substring(0, sql.Length - 1);
                }
            }
            else
            {
                // With no rows, the in-list is the single quoted name 'Remark'.
                sql = "'Remark'";
            }
            return sql;
        }
        /// <summary>
        /// A non-empty specCardType is returned as the key. Otherwise the key is the enum member
        /// name: the listed cases spell out the same text the default gets from ToString.
        /// </summary>
        public static string GetBtnName(enumCardType cardType, string specCardType = "")
        {
            string CardName = "";
            // null is not equal to "", so a null specCardType is returned as null.
            if (specCardType != "")
            {
                CardName = specCardType;
            }
            else
            {
                switch (cardType)
                {
                    case enumCardType.UnApprovedDoc:
                        CardName = "UnApprovedDoc";
                        break;
                    case enumCardType.UnBizApprovedDoc:
                        CardName = "UnBizApprovedDoc";
                        break;
                    case enumCardType.UnFinApprovedDoc:
                        CardName = "UnFinApprovedDoc";
                        break;
                    case enumCardType.ApprovedDoc:
                        CardName = "ApprovedDoc";
                        break;
                    case enumCardType.UnShippedDoc:
                        CardName = "UnShippedDoc";
                        break;
                    case enumCardType.ShippedDoc:
                        CardName = "ShippedDoc";
                        break;
                    case enumCardType.PrintDoc:
                        CardName = "PrintDoc";
                        break;
                    case enumCardType.TradeUnPostDoc:
                        CardName = "TradeUnPostDoc";
                        break;
                    case enumCardType.TradePostedDoc:
                        CardName = "TradePostedDoc";
                        break;
                    case enumCardType.HoldDoc:
                        CardName = "HoldDoc";
                        break;
                    case enumCardType.AllDoc:
                        CardName = "AllDoc";
                        break;
                    case enumCardType.RefundDoc:
                        CardName = "RefundDoc";
                        break;
                    case enumCardType.bQueryStockReportDoc:
                        CardName = "bQueryStockReportDoc";
                        break;
                    case enumCardType.ReportDoc:
                        CardName = "ReportDoc";
                        break;
                    case enumCardType.OrderListDoc:
                        CardName = "OrderListDoc";
                        break;
                    case enumCardType.HistoryAndNowAllDoc:
                        CardName = "HistoryAndNowAllDoc";
                        break;
                    default:
                        CardName = cardType.ToString();
                        break;
                }
            }
            return CardName;
        }

        /// <summary>
        /// 保存界面缓存文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CreateCacheFile(string fileName)
        {
            try
            {
                // A fixed SelectFieldInfo folder is used and fileName is taken as given with no
                // extension, the same as DeleteCacheFile(fileName).
                string path = PubFuncYH.StartupPath + "\\SelectFieldInfo\\";
                if (!System.IO.Directory.Exists(path))//不存在则创建
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                // Returns true when the file already existed and false when it had to be created
                // empty, so false also means no cached content yet.
                if (System.IO.File.Exists(path + fileName)) //文件存在
                {
                    return true;
                }
                else
                {
                    System.IO.FileStream file = System.IO.File.Create(path + fileName);
                    // Close releases the handle so the new empty file can be written or deleted
                    // later.
                    file.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any IO error is shown to the user and reported as false, the same value as a
                // newly created file.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 查看本地缓存文件
        /// </summary>
        /// <param name="fileName"></param>

        public static bool IsExitsFile(string fileName, string path)
        {
          
            try
            {
                fileName = fileName + ".xml";
                path = PubFuncYH.StartupPath + path;

                // The result is true when the folder StartupPath + path exists. An exception
                // during the check also gives false.
                if (System.IO.Directory.Exists(path))//检查目录是否存在
                {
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
        /// 保存本地缓存文件
        /// </summary>
        /// <param name="fileName"></param>
        private static bool CreateCacheFile(string fileName, string path)
        {

            try
            {
                // Unlike the public overload, this adds .xml and takes the folder from the caller.
                // It returns true both when the file existed and when it was created, and false
                // only after an exception.
                fileName = fileName + ".xml";
                // Example: path "\\Layout\\" and fileName "Card" give StartupPath\Layout\Card.xml.
                path = PubFuncYH.StartupPath + path;

                if (!System.IO.Directory.Exists(path))//不存在则创建
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                if (System.IO.File.Exists(path + fileName)) //文件存在
                {
                    return true;
                }
                else
                {
                    System.IO.FileStream file = System.IO.File.Create(path + fileName);
                    file.Close();
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 将缓存的界面配置写到文档中
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="path">路径</param>
        /// <param name="dt">界面数据集</param>
        /// <returns>是否保存成功</returns>
        public static bool WriteXml(string fileName, string path, DataTable dt)
        {
            // Ensures the folder and file exist first. On false, whose error was already shown in
            // a message box, nothing is written.
            if (CreateCacheFile(fileName, path))
            {
                // WriteSchema stores column definitions with the rows, so ReadXml below can
                // rebuild the table into an empty DataTable. The file is overwritten.
                // DataTable.WriteXml needs a non-empty TableName, and its exceptions are not
                // caught here.
                dt.WriteXml(PubFuncYH.StartupPath + path + fileName + ".xml", XmlWriteMode.WriteSchema);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 将文本写到文档中
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="path">路径</param>
        /// <param name="str">文本内容</param>
        /// <returns>是否保存成功</returns>
        public static bool WriteText(string fileName, string path, string str)
        {
            // Creates or overwrites the .text file but does not create the folder. A missing
            // folder or IO error throws to the caller, so true only means no exception occurred.
            System.IO.File.WriteAllText(PubFuncYH.StartupPath + path + fileName + ".text", str);//将文本写入文件
            return true;
        }
        /// <summary>
        /// 读取本地选择库存
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ReadText(string fileName, string path)
        {
            // Throws when the file is missing; ExitText checks the same path first.
            string str = System.IO.File.ReadAllText(PubFuncYH.StartupPath + path + fileName + ".text");

            return str;

        }
        /// <summary>
        /// 只检查不创建
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool ExitText(string fileName, string path)
        {
            // Uses the same StartupPath + path + fileName + ".text" path as WriteText and
            // ReadText.
            if (System.IO.File.Exists(PubFuncYH.StartupPath + path + fileName + ".text"))
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 读取记录表格布局
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static DataTable ReadXml(string fileName, string path)
        {
            DataTable dt = new DataTable();
            // A missing file gives an empty table with no columns rather than null, so callers can
            // test Columns.Count.
            if (System.IO.File.Exists(PubFuncYH.StartupPath + path + fileName + ".xml"))
            {
                dt.ReadXml(PubFuncYH.StartupPath + path + fileName + ".xml");
            }
            return dt;

        }

        /// <summary>
        /// 删除一个卡片表格布局
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool DeleteCacheFile(string fileName, string path)
        {
            try
            {
                // .xml is added as in the private CreateCacheFile, so this removes the file
                // WriteXml wrote.
                fileName = fileName + ".xml";
                if (System.IO.File.Exists(PubFuncYH.StartupPath + path + fileName))
                {
                    System.IO.File.Delete(PubFuncYH.StartupPath + path + fileName);
                    return true;
                }
                else
                {
                    // A missing file counts as success; only an exception gives false.
                    return true;//检查由读取缓存的地方进行处理
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        public static bool DeleteCacheFile(string fileName)
        {
            try
            {
                // Same SelectFieldInfo folder and unchanged file name as
                // CreateCacheFile(fileName), so it removes the file that method created.
                if (System.IO.File.Exists(PubFuncYH.StartupPath + "\\SelectFieldInfo\\" + fileName))
                {
                    System.IO.File.Delete(PubFuncYH.StartupPath + "\\SelectFieldInfo\\" + fileName);
                    return true;
                }
                else
                {
                    return true;//检查由读取缓存的地方进行处理
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }
    }
}
