/*
 * Builds SQL text that reads the column-set layout of a list from the metadata column dictionary
 * merged with a shared column-set override, and turns a loaded column-set DataTable into the field
 * list or ordering list of a query. GetListString calls ColSetDataForList, which wraps
 * GetColDataSql and adds an ordering on iColPos. getDataTable packs a statement under the "SqlStr"
 * key and hands it to PostData to get a DataTable back. GetSqlField then reads cFld, cQryField,
 * cOrder, bDisp, bMustSel and cCaption from that table, which are aliases the generated SELECT
 * produces.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 列集对象的服务
    /// </summary>
    public class ColSetSrv
    {
        // 列集数据字典
        private Dictionary<CardSection, string> _colSetDataDic;

        /// <summary>
        /// LocaleId set here is the only locale filter used in GetColDataSql; the SQL builders take
        /// their key from their own ckey argument rather than from ColKey.
        /// </summary>
        public ColSetSrv(HttpHelper.HttpHelper helper, string colKey, string cardNum, string localeId, string url) {
            this.helper = helper;
            this.ColKey = colKey;
            this.CardNum = cardNum;
            this.LocaleId = localeId;
            this.Url = url;
            _colSetDataDic = new Dictionary<CardSection, string>();
        }

        public HttpHelper.HttpHelper helper { get; }

        public string ColKey { get; private set; }
        public string CardNum { get; private set; }
        public string LocaleId { get; }
        public string Url { get; }

        private string ColSetDataForList(string ckey) {
            StringBuilder strSql = new StringBuilder();


            strSql.Append(GetColDataSql(ckey));
            // Sorting on the computed iColPos puts listserialnum (-10001) ahead of selcol
            // (-10000), and both ahead of ordinary columns, whose positions come from the override
            // or the dictionary.
            strSql.AppendLine(" order by iColPos;");

            return strSql.ToString();
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' literal, e.g. O'Neil becomes
        /// O''Neil; null stays null, which string.Format renders as an empty literal.
        /// </summary>
        private static string EscapeSql(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each CASE prefers the override row S (user 'U8.Pub.Col') and falls back to the
        /// dictionary row D when no override matches, so a column nobody set up still gets its
        /// default width, alignment, order and other settings.
        /// </summary>
        private string GetColDataSql(string ckey) {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Select D.cKey,D.cFld,D.cQryField,");
            // selcol and listserialnum get fixed negative positions so they stay at the front
            // whatever position a saved override holds.
            strSql.AppendLine("(Case When S.cFld='selcol' or D.cFld='selcol' then -10000 when S.cFld='listserialnum' or D.cFld='listserialnum' then -10001  Else (Case when S.iColPos is null  then D.iColPos else S.iColPos end) end) As iColPos, ");
            // A dictionary caption beginning with '@' wins over any override caption.
            strSql.AppendLine("(Case When S.cKey is null or SubString(D.cCaption,1,1)='@' then D.cCaption  else S.cCaption end) As cCaption, ");
            strSql.AppendLine("(Case When S.cKey is null Then 'not set caption by column' Else S.cCaption End) As cSCaption, ");
            strSql.AppendLine("(Case When S.cKey is null then D.cCaptionPar else S.cCaptionPar end) As cCaptionPar, ");
            strSql.AppendLine("(Case When S.cKey is null then D.bFixed else S.bFixed end) As bFixed, ");
            // bDisp becomes 1 when the override has no value and either the inheritance row
            // enables the column (bStart) or the dictionary shows it; otherwise S.bDisp is taken
            // as is, which may be null.
            strSql.AppendLine("(Case When S.bDisp is null and (isNull(i.bStart,0)<>0 or isNull(D.bDisp,0)<>0) then 1 else S.bDisp  end) As bDisp, ");
            strSql.AppendLine("(Case When S.bDisp=1 then 1 When S.bDisp=0 and isnull(i.bStart,0)=0 then 0  When isNull(i.bStart,0) =0 and isNull(S.bDisp,0)<>1 then D.bDisp else i.bStart end) As bStart, ");
            strSql.AppendLine("(Case When S.cKey is null then D.iColWidth else S.iColWidth end) As iColWidth, ");
            strSql.AppendLine("(Case When S.cKey is null then D.iAlign else S.iAlign end) As iAlign, ");
            strSql.AppendLine("(Case When S.cKey is null then D.cOrder else S.cOrder end) As cOrder, ");
            strSql.AppendLine("(Case When S.cKey is null then D.bLock else S.bLock end) As bLock, ");
            strSql.AppendLine("D.bMustSel,");
            strSql.AppendLine("(Case When S.cKey is null then D.bNeedSum else S.bNeedSum end) As bNeedSum , ");
            strSql.AppendLine("Null As pubufts,D.LocaleID,D.IsEnum,D.EnumType,D.EnumTypeString,D.bFilter, ");
            strSql.AppendLine("(Case When S.bMerge is null then D.bMerge else S.bMerge end) As bMerge , D.CanModify, D.ReferType, D.bHideInColSet,  ");
            strSql.AppendLine("(Case When S.cSumType is null then D.cSumType else S.cSumType end) As cSumType, ");
            strSql.AppendLine("D.iMergeCols,D.cPointBit,D.cFormat,D.cProjectNO,D.cSubID,NULL,NULL As FormatString,NULL As StartProjectNO,D.cEditStyle,D.iFieldType,D.bExtended,D.EnumShowType,D.cCaption as cOriginalCaption,");
            // bMustInput is forced to 0 for any column whose CanModify is not 1, whatever the
            // override holds.
            strSql.AppendLine("(Case When D.CanModify=1 Then  (Case When S.bMustInput is null then D.bMustInput else S.bMustInput end) Else 0 End) As bMustInput,D.iLinkType,isnull(D.bCanModifyMustInput,1) as bCanModifyMustInput,");
            strSql.AppendLine(string.Format("isnull(D.bCanModifyOrder,1) as bCanModifyOrder from {0}..AA_ColumnDic_base D ", ListCommon.MetaDBName));
            strSql.AppendLine("left outer join AA_Columnset_base S on D.ckey=s.ckey and D.cfld=s.cfld and D.LocaleID=S.LocaleID and S.cUserID='U8.Pub.Col' ");
            strSql.AppendLine(string.Format("left outer join {0}..AA_ColumnDic_inherit i on D.ckey=i.ckey and i.cAppID='{1}' and D.cFld=i.cFld ", ListCommon.MetaDBName, EscapeSql(ckey)));
            // Extended columns are excluded; a null bExtended counts as not extended.
            strSql.AppendLine(string.Format("Where D.cKey='{0}' and D.LocaleID='{1}' and isnull(D.bExtended,0)=0 ", EscapeSql(ckey), EscapeSql(LocaleId)));

            return strSql.ToString();
        }

        /// <summary>
        /// Returns result.data only when the parsed reply has code 1 and an empty msg;
        /// bReturnDataTable chooses whether that data is parsed as a DataTable or as a name/value
        /// dictionary, and a reply of "error" or any other outcome yields null.
        /// </summary>
        private object PostData(Dictionary<string, string> para, bool bReturnDataTable) {
            string url = this.Url + "/common/query";

            string msgstr = string.Empty;
            if (msgstr != "error") {
                if (bReturnDataTable) {
                    JsonResult<DataTable> result = ParseTools.Parsemsg<DataTable>(msgstr);
                    if (result.code == 1 && string.IsNullOrEmpty(result.msg)) {
                        return result.data;
                    }
                    else {
                        return null;
                    }
                }
                else {
                    JsonResult<Dictionary<string, object>> result = ParseTools.Parsemsg<Dictionary<string, object>>(msgstr);
                    if (result.code == 1 && string.IsNullOrEmpty(result.msg)) {
                        return result.data;
                    }
                    else {
                        return null;
                    }
                }
            }
            else {
                return null;
            }
        }


        /// <summary>
        /// 创建读取列集所需要的sql语句
        /// </summary>
        /// <param name="isAsCaption">是否使用中文作为sql语句的字段名</param>
        public string GetSqlString(string ckey, string cardnum, CardSection cardSection, bool isAsCaption) {
            string colsetdata = "";

            return colsetdata;
        }

        public string GetListString(string ckey) {
            string colsetdata="";

            colsetdata = ColSetDataForList(ckey);
            return colsetdata;
        }

        public DataTable getDataTable(string strSql) {
            // A null or empty statement returns null without calling PostData.
            if (string.IsNullOrEmpty(strSql))
                return null;
            Dictionary<string, string> dic = new Dictionary<string, string>();//创建post内容字典集合
            dic.Add("SqlStr", strSql);//加入sql到第一个关键字
            // The cast also accepts null, so callers must check for null, which stands for any
            // failed or rejected query.
            return (DataTable)this.PostData(dic,true);
        }
        /// <summary>
        /// 创建列集的字段部分，Sql语句中 Select XX From YY的XX部分
        /// </summary>
        /// <param name="dtColSet">列集表</param>
        /// <param name="flag">是否创建paging外部sql语句的列集字段</param>
        /// <param name="isAsCaption">创建列集字段是否用中文做字段</param>
        /// <param name="bwithAs">是否加as答复字段</param>
        /// <param name="bdisp">是否忽略不显示的字段</param>
        public string GetSqlField(DataTable dtColSet, bool flag, bool isAsCaption, bool bwithAs=true, bool bdisp=false) {
            
            // A null table gives an empty string, so the calling SQL must cope with an empty field
            // list.
            if (dtColSet == null) {
                return string.Empty;
            }
            else {
                // With flag set the output is an ordering list, e.g. rows (cFld=cCode, cOrder=asc,
                // cQryField empty) and (cFld=iQty, cOrder=desc, cQryField=a.iQuantity) give "cCode
                // asc,a.iQuantity desc".
                if (flag) {
                    StringBuilder columnstr = new StringBuilder();
                    string corder, cQryField, cfld;
                    foreach (DataRow dr in dtColSet.Rows) {
                        corder = dr["cOrder"].ToString();
                        // Rows without cOrder take no part in ordering, and selcol is skipped
                        // below.
                        if (corder.Length == 0) {
                            continue;
                        }
                        else {
                            cQryField = dr["cQryField"].ToString();
                            cfld = dr["cFld"].ToString();
                            if (cfld.ToLower() == "selcol") {
                                continue;
                            }
                            if (cQryField.Length == 0) {
                                columnstr.Append(cfld + " " + corder + ",");
                            }
                            else {
                                columnstr.Append(cQryField + " " + corder + ",");
                            }
                        }
                    }
                    // Drops the trailing comma; when no row qualified the result is an empty
                    // string.
                    if (columnstr.Length > 0) columnstr.Remove(columnstr.Length - 1, 1);

                    return columnstr.ToString();
                }
                else {
                    //不创建paging外部sql语句的列集字段，
                    StringBuilder columnstr = new StringBuilder();
                    string cfld, cQryField, bDisp, cCaption;
                    foreach (DataRow dr in dtColSet.Rows) {

                        cfld = dr["cFld"].ToString();
                        cQryField = dr["cQryField"].ToString();
                        bDisp = dr["bDisp"].ToString();
                        cCaption = dr["cCaption"].ToString();
                        // The caption may become a column alias, so '@' and '.' are stripped from
                        // it.
                        cCaption = cCaption.Replace("@", "");
                        cCaption = cCaption.Replace(".", "");
                        // A row marked hidden (bDisp "0" or "false") is dropped unless bMustSel is
                        // "1" or "true" or bdisp is true; with bdisp true every row is kept
                        // regardless of bDisp.
                        if (dr["bMustSel"].ToString() != "1" && dr["bMustSel"].ToString().ToLower() != "true" && !bdisp) {
                            if (bDisp == "0" || bDisp.ToLower() == "false") {
                                continue;
                            }
                        }
                        if (cfld.ToLower() == "selcol") {
                            // selcol is emitted as a constant bit 0 so each result row carries an
                            // unchecked selection flag.
                            if (bwithAs) columnstr.Append(string.Format("cast(0 as bit) as {0},", cfld));
                            else columnstr.Append(cfld + ",");
                        }
                        else {
                            if (cQryField.Length == 0) {
                                // This branch runs only when cQryField is empty, so with bwithAs
                                // the field name itself is used before the alias.
                                if (bwithAs) columnstr.Append(cfld + " as " + (isAsCaption ? cCaption : cfld) + ",");
                                else columnstr.Append((isAsCaption ? cCaption : cfld) + ",");
                            }
                            else {
                                // The query expression is parenthesized before the alias, e.g.
                                // cQryField=a.iQuantity, cFld=iQty gives "(a.iQuantity) as iQty",
                                // or "(a.iQuantity) as Qty" with isAsCaption and caption Qty;
                                // without bwithAs only the alias name is written, the same as in
                                // the empty-cQryField branch.
                                if (bwithAs) columnstr.Append("(" + cQryField + ") as " + (isAsCaption ? cCaption : cfld) + ",");
                                else columnstr.Append((isAsCaption ? cCaption : cfld) + ",");
                            }
                        }
                    }
                    if (columnstr.Length > 0) columnstr.Remove(columnstr.Length - 1, 1);

                    return columnstr.ToString();
                }
            }
        }
    }
}
