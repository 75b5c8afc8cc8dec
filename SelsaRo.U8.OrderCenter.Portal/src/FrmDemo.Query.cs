/*
 * Drives the trade order list form: it builds the filter SQL, counts matching rows, sets up
 * paging, reloads grid data, and runs the order actions picked from the list. getTblAndWhere
 * combines the filter control's conditions with the shop and warehouse permission strings. When
 * extra conditions exist, it copies the matching rows into temporary tables in tempdb through the
 * service, and the count and paging code then reads from those tables. The actions (edit,
 * download, auto-match, business approval) each serialize their parameters to JSON and call
 * PostData, which leaves its outcome in the shared fields _postResult and _postErr. Most actions
 * finish by calling RefreshData, which reloads the grid on a background task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : Form
    {
        /// <summary>
        /// Serializes the parameter dictionary to a JSON object string and passes it to the string
        /// overload of PostData, which sets _postResult and _postErr.
        /// </summary>
        public void PostData(Dictionary<string, string> para, convertType ctype)
        {
            string aa = JsonConvert.SerializeObject(para);
            PostData(aa, ctype);
        }
        /// <summary>
        /// Same JSON wrapping as above, forwarded to the string overload of PostDataDS with the
        /// flag unchanged.
        /// </summary>
        private void PostDataDS(Dictionary<string, string> para, bool bReturnDataTable)
        {
            string aa = JsonConvert.SerializeObject(para);
            PostDataDS(aa, bReturnDataTable);
        }
        /// <summary>
        /// Runs the SQL directly against ListCommon.ConnStr instead of going through the web
        /// service, and returns the first result table; Tables[0] throws if the statement returns
        /// no result set.
        /// </summary>
        DataTable getdatatable_test(string ssql) //得到datatable
        {
            SqlConnection conn1 = new SqlConnection(ListCommon.ConnStr);
            SqlCommand cmd1 = conn1.CreateCommand();
            // A CommandTimeout of 0 means ADO.NET waits for the statement without any time limit.
            cmd1.CommandTimeout = 0;
            cmd1.CommandText = ssql;
            SqlDataAdapter adpt1 = new SqlDataAdapter(cmd1);
            DataSet vdt1 = new DataSet();
            // Fill opens and closes the connection itself, so the code never calls Open.
            adpt1.Fill(vdt1);
            return vdt1.Tables[0];
        }

        /// <summary>
        /// Colours a cell's text red when its own value is above 100; ApplyToRow is false, so the
        /// rest of the row keeps its normal style.
        /// </summary>
        private void SetFormatCondition(ColumnView columnView, GridColumn column)
        {
            StyleFormatCondition condition = new StyleFormatCondition();
            condition.ApplyToRow = false;
            condition.Column = column;
            condition.Condition = FormatConditionEnum.Expression;
            condition.Enabled = true;
            // The expression refers to the column by its Name, so the condition only matches when
            // that name resolves to a field in the view.
            condition.Expression = "[" + column.Name + "]>100";
            condition.Appearance.ForeColor = Color.Red;
            condition.Appearance.Options.UseForeColor = true;
            columnView.FormatConditions.Add(condition);
        }

        /// <summary>
        /// Returns the number of rows that match the current filter, or 0 if any step throws,
        /// including a failed post or an unparsable count. The finally block passes the table name
        /// to DropTmpTbl, so the temporary tables from getTblAndWhere do not outlive the count.
        /// </summary>
        private int GetTotalCount()
        {
            string tableNames = "";
            string whereClause = "";
            try
            {
                int nCount = 0;
                string sql = "";
                string ualwhere = "";
                string spewhere = "";
                // Passing true makes getTblAndWhere fill tableNames and whereClause; with false,
                // both would stay empty.
                getTblAndWhere(ref tableNames, ref whereClause, out ualwhere, out spewhere, true);
                _postUrl = _oriUrl + "/common/query";

                // For example, with tableNames "tempdb..[lastbhb_x] aa " and whereClause
                // "aa.status='1'", the query becomes "select count(1) from tempdb..[lastbhb_x] aa
                // with (nolock) where aa.status='1'".
                sql = "select count(1) from " + tableNames + " with (nolock) where " + whereClause;

                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("SqlStr", sql);
                para.Add("SessionKey", PubFuncYH.SessionId);
                PostData(para, convertType.toDataTable);
                // The count is read from the first cell of the first row of the returned table;
                // the lines that follow read the same cell again through an as-cast.
                if (_postResult != null)
                    nCount = int.Parse(((DataTable)_postResult).Rows[0].ItemArray[0].ToString());

                DataTable dt = _postResult as DataTable;
                if (dt.Rows.Count > 0)
                    nCount = int.Parse(dt.Rows[0].ItemArray[0].ToString());
                return nCount;
            }
            catch
            {
                return 0;
            }
            finally
            {
                DropTmpTbl(tableNames);//释放临时表
            }
        }


        /// <summary>
        /// 判断是过滤当前表还是过滤临时表，
        /// 返回当前过滤条件
        /// </summary>
        private void getTblAndWhere(ref string tableNames, ref string whereClause, out string ualwhere, out string speWhere, bool bGetTotalCount)
        {
            //获取系统过滤条件、用户数据权限过滤
            string ualWhereClasuse = ebFilterCtrl1.GetSqlWhere();
            // A shop permission string that is blank or exactly " 1=1 " puts no restriction, so it
            // is only prefixed to the filter when it holds a real condition.
            if (PubFuncYH.ShopAuthString.Trim() != "" && PubFuncYH.ShopAuthString != " 1=1 ")
            {
                ualWhereClasuse = PubFuncYH.ShopAuthString + " and " + ualWhereClasuse;
            }

            // Each value in this dictionary is a complete SQL condition; the keys are not used
            // when the clause is built.
            Dictionary<string, string> dicWhereClasuse = ebFilterCtrl1.GetParaDic(); //获取动态过滤条件集合
            StringBuilder sbWhereClasuse = new StringBuilder();
            //根据获取的条件集合 动态生成where语句
            if (PubFuncYH.WareAuthString.Trim() != "" && PubFuncYH.WareAuthString != " 1=1 ")
            {
                // The trailing " and " is only added when dynamic conditions follow. For example,
                // a warehouse string "w=1" with values "a=1" and "b=2" gives "w=1 and a=1 and
                // b=2", and with no values it gives "w=1" alone.
                if (dicWhereClasuse.Count > 0)
                {
                    sbWhereClasuse.Append(PubFuncYH.WareAuthString + " and ");
                }
                else
                {
                    sbWhereClasuse.Append(PubFuncYH.WareAuthString);
                }
            }
            if (dicWhereClasuse != null)
            {
                int index = 0;
                foreach (var item in dicWhereClasuse)
                {
                    if (index > 0)
                    {
                        sbWhereClasuse.Append(" and " + item.Value);
                    }
                    else
                    {
                        sbWhereClasuse.Append(item.Value);
                    }
                    index++; ;
                }
            }

            // An empty combined clause becomes "1=1", and that value decides below whether
            // temporary tables are needed.
            string speClause = sbWhereClasuse.ToString().Trim() == "" ? "1=1" : sbWhereClasuse.ToString();
            if (bGetTotalCount)
            {
                // The special clause is applied in a second step. First the autoids that match the
                // user and default filters go into one temp table, then the full column list for
                // those autoids goes into a second one. Finally the special clause runs against
                // that copy under the alias aa.
                if (speClause != "1=1")
                {
                    // A new GUID, with its dashes turned into underscores, makes both temp table
                    // names unique for each call, so parallel queries do not collide.
                    string guid = System.Guid.NewGuid().ToString();
                    string fetchableName = "tempdb..[bhb_" + guid.ToString().Replace('-', '_') + "]";
                    string fetchableName2 = "tempdb..[lastbhb_" + guid.ToString().Replace('-', '_') + "]";
                    // Occurrences of the view name in the special clause are rewritten to the
                    // alias aa, because the later query reads from the copied table under that
                    // alias.
                    string speClause2 = speClause.Replace("eb_view_tradelist_neweb", "aa");
                    // Drops a leftover table with the same name first, builds the autoid table,
                    // indexes it on autoid for the IN lookup, and then selects the listed columns
                    // into the second table.
                    string sqlStr = "if exists(select * from tempdb..sysobjects where id=object_id('" + fetchableName + "')) "
                        + " drop table " + fetchableName + "  ;select autoid into " + fetchableName + " from eb_view_tradelist_neweb where " + ualWhereClasuse + " and " + defaultFilter
                        + " create index ix_test123 on " + fetchableName + "(autoid);"
                        + "select adjust_fee,alipay_no,applier_nick,autoid,bPrePaid,buyer_alipay_no,buyer_message,buyer_nick,cbizauditer"
                        + ",cbustype,ccloser,cConfirmer,ccuscode,ccusname,cDepCode,cdepname,cEBPlatform,cExpressCode,cExpressCoID"
                        + ",cExpressCoName,cfinauditer,cInvoiceCode,cmodifier,cpersoncode,cPersonName,cpickupcode,cprovinceid,created"
                        + ",csellernick,cshipcode,cShipMode,cshopid,cShopName,cstcode,cSTName,cstorecode,cstorename,ctradecode"
                        + ",dbizaudittime,dCloseTime,dcollectiontime,dConfirmTime,deffectivetime,dFinAuditTime,dUploadTime,has_post_fee"
                        + ",iEBPlatDiscount,invoice_name,isClosed,iscollection,isHold,isInvoice,ispickself,istoretype,isupload,iweight,modified"
                        + ",num,num_iid,pay_time,payment,point_fee,post_fee,promotion,received_payment,receiver_address,receiver_card_id"
                        + ",receiver_city,receiver_district,receiver_mobile,receiver_name,receiver_phone,receiver_state,receiver_zip,seller_cod_fee"
                        + ",seller_flag,seller_memo,shipping_type,status,sysstatus,tid,title,total_fee,trade_memo,type,ibiztype,cAPBillCode,bTradePosted"
                        + " into " + fetchableName2 + " from eb_view_tradelist_neweb "
                        + " WITH (NOLOCK) where autoid  in (select autoid from " + fetchableName + " WITH (NOLOCK))";

                    Dictionary<string, string> para = new Dictionary<string, string>();
                    para.Add("SqlStr", sqlStr);
                    para.Add("SessionKey", PubFuncYH.SessionId);
                    _postUrl = _oriUrl + "/common/ExecuteSql";
                    PostData(para, convertType.toString);
                    // A non-null result means the batch ran. The caller then queries the second
                    // temp table, aliased aa, with the rewritten special clause.
                    if (_postResult != null)
                    {
                        string fetchableName4 = fetchableName2;
                        tableNames = fetchableName4 + " aa ";
                        whereClause = speClause2.Replace("eb_view_tradelist_neWEB", "aa");
                    }
                    else
                    {
                        // If the batch failed, the caller falls back to the list view with "1=2",
                        // so the count comes out as zero instead of a query on a table that was
                        // never created.
                        tableNames = _listviewName;
                        whereClause = "1=2";
                    }
                }
                else
                {
                    // With no special conditions, no temp table is made, and the view is queried
                    // with the user filter plus defaultFilter.
                    tableNames = _listviewName;
                    whereClause = ualWhereClasuse + " and " + defaultFilter;
                }
            }
            // Both out values are set on every call, whatever bGetTotalCount is, so callers always
            // get the user filter and the special clause.
            ualwhere = ualWhereClasuse + " and " + defaultFilter;
            speWhere = speClause;
        }

        //得到当前过滤条件下的记录总数
        private int GetTotalCount(ref string LastTlb, ref string LastWhere, out string strwhere, out string spewhere)
        {
            string sql = "";
            int nCount = 0;
            strwhere = "";
            spewhere = "";
            getTblAndWhere(ref LastTlb, ref LastWhere, out strwhere, out spewhere, true);
            _postUrl = _oriUrl + "/common/query";
            sql = "select count(1) from " + LastTlb + " where " + LastWhere;

            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("SqlStr", sql);
            para.Add("SessionKey", PubFuncYH.SessionId);
            PostData(para, convertType.toDataTable);
            if (_postResult != null)
                nCount = int.Parse(((DataTable)_postResult).Rows[0].ItemArray[0].ToString());

            DataTable dt = _postResult as DataTable;
            // Unlike the parameterless overload, this one checks for a null table before reading
            // the row count.
            if (dt != null && dt.Rows.Count > 0)
                nCount = int.Parse(dt.Rows[0].ItemArray[0].ToString());
            return nCount;
        }

        #region 分页相关 

        //分页
        private void ResetPageInfo()
        {
            LoggerUtils.Logger("******************ResetPageInfo开始*********************");
            nTotalCount = GetTotalCount();
            tslblTotalRows.Text = string.Format("共{0}条记录", nTotalCount);
            // Integer division rounds down, and the remainder check adds one page for a partial
            // last page. For example, 45 rows with a page size of 20 give 2 + 1 = 3 pages; 0 rows
            // give 0 pages while the current page is still 1.
            pageCount = nTotalCount / pageSize;
            pageCurrent = 1;
            if ((nTotalCount % pageSize) > 0)
                pageCount++;
            // The label's Tag holds the format string, so the wording of the page total is set on
            // the control, not in code.
            tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), pageCount);
            tsTxtPageRows.Text = pageSize.ToString();
            tsTxtCurrentPage.Text = pageCurrent.ToString();
            LoggerUtils.Logger("******************ResetPageInfo结束*********************");
        }

        /// <summary>
        /// Same paging calculation as above, but based on the ref and out overload of
        /// GetTotalCount. The label updates go through RunMethod with the form, as the background
        /// work in RefreshData does for its grid change.
        /// </summary>
        private void ResetPageInfo(ref string LastTlb, ref string LastWhere, out string strwhere, out string spewhere)
        {
            LoggerUtils.Logger("******************ResetPageInfo开始*********************");
            nTotalCount = GetTotalCount(ref LastTlb, ref LastWhere, out strwhere, out spewhere);
            pageCount = nTotalCount / pageSize;
            pageCurrent = 1;
            if ((nTotalCount % pageSize) > 0)
                pageCount++;

            RunMethod(new Action(() =>
            {
                tslblTotalRows.Text = string.Format("共{0}条记录", nTotalCount);
                tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), pageCount);
                tsTxtPageRows.Text = pageSize.ToString();
                tsTxtCurrentPage.Text = pageCurrent.ToString();
            }), this);
            LoggerUtils.Logger("******************ResetPageInfo结束*********************");
        }

        #endregion

        #region 刷新数据

        /// <summary>
        /// 刷新页面数据
        /// </summary>
        private void RefreshData()
        {
            // The reload runs on a thread-pool task, and the wait dialog is shown after the task
            // starts. Any exception is logged and closes the wait dialog, so a failed load does
            // not leave the dialog open.
            Task t = Task.Run(new Action(() =>
           {
               try
               {
                   // The cached detail tables and the autoid list are cleared before loading, so
                   // nothing from the previous page set is used again.
                   dicBodyTableCache.Clear();
                   autoidList.Clear();//清空
                   RunMethod(new Action(() =>
                   {
                       // The detail grid is turned off through RunMethod while the list reloads.
                       setGridEnable(gridVch_body, false);
                   }),
                   this);

                   // Loads using the current pageCount and pageCurrent, so a call to ResetPageInfo
                   // beforehand decides which page appears.
                   LoadData(pageCount, pageCurrent, true, true);
               }
               catch (Exception ex)
               {
                   LoggerUtils.Logger("*********数据刷新异常：[" + ex.Message + ";" + ex.StackTrace + "]*********");
                   CloseWaitDailog(true);
               }
           }));
            ShowWaitDialog(true);
        }

        #endregion

        #region 获取业务数据

        /// <summary>
        /// Only logs UPDATE statements for aa_columndic_base with each column's current width times
        /// 15, keyed by _cKey and field name; nothing is run against the database here.
        /// </summary>
        public void WriteColumnWidth(GridView v)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("栏目设置列宽保存语句 cKey = " + _cKey + " GridView Name = " + v.Name + "  长度需要乘15 ");
            foreach (GridColumn vGridColumn in v.Columns)
            {
                sb.AppendLine("update aa_columndic_base set iColWidth = " + vGridColumn.Width + " * 15   where ckey = '" + _cKey + "' and cfld = '" + vGridColumn.FieldName + "' -------- ");
            }
            Logger.LogInfo(sb.ToString());
        }

        /// <summary>
        /// 栏目设置
        /// </summary>
        private void tradeColSet()
        {
            // Logs the list grid's current widths before the column settings dialog can change
            // them.
            WriteColumnWidth(gridVch_list);

            // The dialog edits a copy, so _selectDt_total stays unchanged if the user cancels.
            DataTable dtTemp = _selectDt_total.Copy();
            string sqlStr = colSetSrv.GetSqlString(_cKey, _cardNumber, CardSection.L, false);
            FrmColset frm = new FrmColset(dtTemp, helper, _oriUrl, _cKey, sqlStr, new string[] { "bDisp", "cFld", "cCaption", "iColPos", "iColWidth" });
            if (DialogResult.OK == frm.ShowDialog())
            {
                // After OK, the column settings are read again with the same SQL the dialog used,
                // so the grid matches what was saved.
                _selectDt_total = colSetSrv.getDataTable(sqlStr);

                // The XML cache under SelectFieldInfo is only rewritten when deleting the old file
                // succeeds; the schema is written with it so the file can be loaded back with its
                // column types.
                if (CardFormFunc.DeleteCacheFile(cKey + "_selectDt_total.xml"))
                {
                    CardFormFunc.CreateCacheFile(cKey + "_selectDt_total.xml");
                    _selectDt_total.WriteXml(PubFuncYH.StartupPath + @"/SelectFieldInfo/" + cKey + "_selectDt_total.xml", XmlWriteMode.WriteSchema);
                }

                // The new field list and column settings are applied to the list grid. Checkbox
                // setup runs again after InitColumns rebuilds the columns, and then the data is
                // reloaded.
                _selectField_list = colSetSrv.GetSqlField(_selectDt_total, false, false, false, false);
                _selectDt_list = _selectDt_total;

                InitColumns(colSetSrv, _selectDt_list, gridVch_list, true);

                setGridCheckBox();
                RefreshData();
            }
        }

        /// <summary>
        /// 订单栏目设置
        /// </summary>
        private void OrderColSet()
        {
            WriteColumnWidth(gridVch_body);

            // The detail grid always uses this fixed column key and card number, whatever list key
            // the form has. The card number is stored in the cardNumber field.
            string ckey = "EB_TradeDetails_NewEB";
            cardNumber = "EB01";
            DataTable dtTemp = _selectDt_body.Copy();
            string sqlStr = colSetSrv.GetSqlString(ckey, cardNumber, CardSection.B, false);
            FrmColset frm = new FrmColset(dtTemp, helper, _oriUrl, ckey, sqlStr, new string[] { "bDisp", "cFld", "cCaption", "iColPos", "iColWidth" });
            if (DialogResult.OK == frm.ShowDialog())
            {
                _selectDt_body = colSetSrv.getDataTable(sqlStr);

                // The cache file name is built from the form's cKey, not from the local detail
                // key.
                if (CardFormFunc.DeleteCacheFile(cKey + "_selectDt_body.xml"))
                {
                    CardFormFunc.CreateCacheFile(cKey + "_selectDt_body.xml");
                    _selectDt_body.WriteXml(PubFuncYH.StartupPath + @"/SelectFieldInfo/" + cKey + "_selectDt_body.xml", XmlWriteMode.WriteSchema);
                }

                _selectField_body = colSetSrv.GetSqlField(_selectDt_body, false, false, false, false);
                // parentid is always put first in the detail field list, whatever the column
                // settings say.
                _selectField_body = "parentid," + _selectField_body;

                InitColumns(colSetSrv, _selectDt_body, gridVch_body, true);

                RefreshData();
            }
        }
        #endregion

        /// <summary>
        /// Returns true as soon as a second checked row is found, so it never scans past that
        /// point. A SelCol value counts as checked when it is "1" or "true" in any letter case.
        /// </summary>
        private bool bMultiRowSelected()
        {
            int nCount = 0;
            // Closing the editor and updating the current row commits a checkbox edit that is
            // still in progress, so the latest click is counted.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if ((gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || (gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    nCount++;
                    if (nCount > 1) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With several rows checked, a double-click opens the batch header edit; otherwise it
        /// edits only the focused row.
        /// </summary>
        private void gridList_DoubleClick(object sender, EventArgs e)
        {
            if (bMultiRowSelected())
                tradeBatModHead();
            else
                tradeModify();
        }

        /// <summary>
        /// Opens the voucher form for the focused row and saves its result through the trade
        /// service. Without the EB102015 permission the form still opens, but with bHasAuth false.
        /// </summary>
        private void tradeModify()//单个修改订单
        {
            SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmDemo tradeModify Begin");
            // A negative FocusedRowHandle means no data row is focused, so there is nothing to
            // edit.
            if (gridVch_list.FocusedRowHandle < 0)
                return;
            SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmDemo tradeModify TaskApply Begin ");
            bool bHasAuth = true;
            string msg = PubFuncYH.PageTaskApply("EB102015", oriUrl); //申请权限
            // An empty message means the permission was granted; any text means the request
            // failed.
            if (msg != "")//申请权限失败：不可编辑
            {
                bHasAuth = false;
            }
            string autoid = gridVch_list.GetFocusedRowCellValue("autoID").ToString();
            // The pair sent with the save is keyed by autoID and holds the row's utfs value.
            string tid = gridVch_list.GetFocusedRowCellValue("utfs").ToString();

            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add(autoid, tid);
            SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmDemo tradeModify new FrmVoucher() ");
            FrmVoucher frm = new FrmVoucher();
            // The grid's active filter string is saved in SortFilterString before the modal form
            // opens.
            SortFilterString = gridVch_list.ActiveFilterString;
            frm.cardType = _enumcardType;
            frm.oriUrl = _oriUrl;
            frm.helper = helper;
            frm.bHasAuth = bHasAuth;
            // The row's autoid is removed from autoidList before the voucher form loads it.
            autoidList.Remove(autoid);
            frm.Init(autoid);

            SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmDemo tradeModify frm.ShowDialog Begin");
            frm.ShowDialog();
            SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmDemo tradeModify frm.ShowDialog End");

            // Nothing is saved unless the form reports it was closed and returned JSON other than
            // null or an empty object.
            if (frm.bclosed)
            {
                string json = frm.dataJson;
                if (json == "{}" || json == null)
                {
                    return;
                }

                Dictionary<string, object> paras = new Dictionary<string, object>();
                // Each table in the returned JSON DataSet becomes a parameter named after the
                // table, and AddSessionKey then combines these with the autoid pair.
                DataSet dt = JsonConvert.DeserializeObject<DataSet>(json);
                foreach (DataTable table in dt.Tables)
                {
                    paras.Add(table.TableName, table);
                }
                AddSessionKey(para, paras);
                _postUrl = _oriUrl + "/trade/SaveTrade";

                string aa = JsonConvert.SerializeObject(paras);
                PostData(aa, convertType.toString);
                // Refreshes only on success, so after a failed save the grid keeps its current
                // rows.
                ReturnInfo(_postResult, _postErr, "保存成功!", "保存失败:", false, true);
            }
        }

        /// <summary>
        /// The parameters are not read. Success is judged from the _postResult and _postErr fields,
        /// and a result counts as success only when its text is exactly "success".
        /// </summary>
        private void ReturnInfo(object postResult, object postErr, string trueMsg, string falseMsg, bool errNeedRef, bool sucNeedRef)
        {
            if (_postResult != null && _postResult.ToString() == "success")
            {
                MessageBox.Show(trueMsg);
                if (sucNeedRef)
                {
                    RefreshData();
                }
            }
            else
            {
                if (_postErr != null)
                {
                    MessageBox.Show(falseMsg + _postErr.ToString());
                }
                else
                {
                    // With no error text, the colon in the failure prefix becomes an exclamation
                    // mark; for example, "保存失败:" becomes "保存失败!".
                    MessageBox.Show(falseMsg.Replace(":", "!"));
                }
                if (errNeedRef)
                {
                    RefreshData();
                }
            }
        }

        public String TaskApply(String Auth_ID)
        {
            return "";
        }

        public String TaskFree(String Auth_ID)
        {
            return "";
        }

        #region 下载以及自动匹配

        /// <summary>
        /// 下载订单
        /// </summary>
        private void tradeDownload()
        {
            string msg = TaskApply("EB101020").Trim();
            if (!msg.Equals(""))
            {
                MessageBox.Show(msg);
                return;
            }
            _postUrl = _oriUrl + "/trade/downloadtrade";
            Dictionary<string, object> paras = new Dictionary<string, object>();
            // The shop id list is set to an empty list before the dialog opens, so the code below
            // always gets a list from the dialog.
            frmDownload frmdl = new frmDownload() { _oriUrl = _oriUrl, FilterId = "downloadtrade" };
            frmdl.cShopid = new List<string>();
            frmdl.ShowDialog();
            if (frmdl.bclosed)
            {
                Task t = System.Threading.Tasks.Task.Run(new Action(() =>
                {
                  try
                  {
                    List<string> shopid = frmdl.cShopid;
                    string shopname = frmdl.cShopname;
                    string starttime = frmdl.start_created;
                    string endtime = frmdl.end_created;
                    string tid = frmdl.tid;

                    string cebplatform = frmdl.cEBPlatform;
                    string Buyer_nike = frmdl.Buyer_nike;
                    string status = frmdl.status;

                    paras.Add("SessionKey", PubFuncYH.SessionId);
                    paras.Add("shipIDs", shopid);
                    paras.Add("cebplatform", cebplatform);
                    paras.Add("ShopName", shopname);
                    // A TidList is only added when a single order number was entered; the server
                    // gets it as a list with one item.
                    if (tid != null && tid != "")  //单号非空追加参数
                    {
                        List<string> ltid = new List<string>();
                        ltid.Add(tid);
                        paras.Add("TidList", ltid);
                    }
                    paras.Add("Buyer_nike", Buyer_nike);
                    // DateTime.Parse throws on text it cannot read, and the catch then sets
                    // _postResult to null, so the code below reports a failed download.
                    paras.Add("StartTime", DateTime.Parse(starttime).ToString("yyyy-MM-dd HH:mm:ss"));
                    paras.Add("EndTime", DateTime.Parse(endtime).ToString("yyyy-MM-dd HH:mm:ss"));
                    // The status is only added when it is not empty.
                    if (status != "")
                        paras.Add("Status", status);
                    string aa = JsonConvert.SerializeObject(paras);
                    PostData(aa, convertType.toDictionary);
                  }
                  catch (Exception ex)
                  {
                    LoggerUtils.Logger("*********订单下载异常：[" + ex.Message + ";" + ex.StackTrace + "]*********");
                    // Clearing _postResult makes the code below treat any exception the same as an
                    // empty server reply.
                    _postResult = null;
                  }
                  finally
                  {
                    // The finally block closes the wait dialog however the task ends.
                    CloseWaitDailog(true);
                  }
                }));
                ShowWaitDialog(true);
          
                // The reply is read as a string-to-string dictionary; the cast throws if PostData
                // left another type in _postResult.
                Dictionary<string, string> dicRet = (Dictionary<string, string>)_postResult;
                if (dicRet == null)
                {
                    if (_postErr != null && _postErr.ToString() != "")
                    {
                        MessageBox.Show("下载失败:" + _postErr.ToString());
                    }
                    else
                    {
                        MessageBox.Show("本次成功下载: 0 条，成功匹配: 0 条!");
                    }
                    RefreshData();
                    return;
                }
                string tmpdlCount = dicRet["DownloadCount"].ToString();
                string tmpCount = dicRet["ConfirmCount"].ToString();
                // Failures are counted as downloaded minus matched; for example, 10 downloaded and
                // 7 matched shows 3 failures.
                MessageBox.Show("本次成功下载: " + tmpdlCount + " 条，成功匹配: " + tmpCount + " 条,失败" + (PubFuncVoucher.ConvertToInt32(tmpdlCount) - PubFuncVoucher.ConvertToInt32(tmpCount)) + "条!");

            }//refresh单个窗体
            RefreshData();
        }

        /// <summary>
        /// 自动匹配
        /// </summary>
        private void tradeAutoMatch()
        {
            string autoid = "";
            string tid = "";
            string result = "";
            string _message = "";
            string _audit = "";
            int nAuditUnSucc = 0;
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if ((gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || (gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    result = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    _audit = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString();
                    if (!string.IsNullOrEmpty(_audit))
                    {
                        nAuditUnSucc++;
                        continue;
                    }
                    else if (!tmppara.ContainsKey(autoid)) tmppara.Add(autoid, result);
                }
            }

            if (tmppara.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/confirmtrade";
                Dictionary<string, object> paras = new Dictionary<string, object>();
                // AddSessionKey combines the autoid pairs with the session key in the parameters
                // that get posted.
                AddSessionKey(tmppara, paras);

                string aa = JsonConvert.SerializeObject(paras);
                PostData(aa, convertType.toDictionary);
                Dictionary<string, string> dicRet = (Dictionary<string, string>)_postResult;
                // A null reply shows the error text and still refreshes, so the grid shows
                // whatever the server did apply.
                if (dicRet == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }

                string tmpCount = dicRet["ConfirmCount"].ToString();
                // Skipped audited rows are added to the failures. For example, 5 sent, 2 skipped
                // and 4 matched gives 5 + 2 - 4 = 3 failures.
                if (nAuditUnSucc > 0)
                    MessageBox.Show("本次成功匹配: " + tmpCount + " 条,失败" + (tmppara.Count + nAuditUnSucc - PubFuncVoucher.ConvertToInt32(tmpCount)) + "条：已审核的不能自动匹配");
                else
                    MessageBox.Show("本次成功匹配: " + tmpCount + " 条,失败" + (tmppara.Count - PubFuncVoucher.ConvertToInt32(tmpCount)) + " 条");

                RefreshData();
            }
            else if (nAuditUnSucc > 0)//已审核失败的
            {
                MessageBox.Show("本次成功匹配: " + 0 + " 条,失败" + nAuditUnSucc.ToString() + "条：已审核的不能自动匹配");
            }
            else
            {
                if (!string.IsNullOrEmpty(_message)) MessageBox.Show(_message);
                else MessageBox.Show("没有需要自动匹配记录或没有勾选数据！");
            }
        }

        #endregion

        #region 客审

        /// <summary>
        /// 业务客审
        /// </summary>
        private void tradeBizApprove()
        {
            string autoid = "";
            string tid = "";
            string _message = "";
            string result = "";
            string _audit = "";
            int nAuditUnSucc = 0;
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if ((gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || (gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    result = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    _audit = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString();
                    if (!string.IsNullOrEmpty(_audit))
                    {
                        nAuditUnSucc++;
                        continue;
                    }
                    else if (!tmppara.ContainsKey(autoid)) tmppara.Add(autoid, result);

                }
            }

            if (tmppara.Count > 0)
            {
                Dictionary<string, string> dicRet;
                try
                {
                    // The post runs on a thread-pool task, which closes the wait dialog itself
                    // when it finishes; the finally block below closes it again.
                    System.Threading.Tasks.Task.Run(new Action(() =>
                    {
                        _postUrl = _oriUrl + "/trade/BizApproveTrade";
                        Dictionary<string, object> paras = new Dictionary<string, object>();
                        AddSessionKey(tmppara, paras);

                        string aa = JsonConvert.SerializeObject(paras);
                        PostData(aa, convertType.toDictionary);
                        CloseWaitDailog(true);
                    }));
                    ShowWaitDialog(true);

                    // The result is read from _postResult once ShowWaitDialog returns.
                    dicRet = (Dictionary<string, string>)_postResult;
                }
                finally
                {
                    CloseWaitDailog(true);
                }
                if (dicRet == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                string tmpCount = dicRet["BizAuditCount"].ToString();
                // When the server reports no more approvals than rows sent, failures are sent plus
                // skipped minus approved. For example, 3 sent, 1 skipped and 2 approved gives 2
                // failures; with no skipped rows, a negative result shows as 0.
                if (tmppara.Count >= PubFuncVoucher.ConvertToInt32(tmpCount))
                {
                    if (nAuditUnSucc > 0)
                        MessageBox.Show("本次成功客审: " + tmpCount + " 条,失败" + (tmppara.Count + nAuditUnSucc - PubFuncVoucher.ConvertToInt32(tmpCount)) + "条：已客审的单据不能再客审");
                    else
                        MessageBox.Show("本次成功客审: " + tmpCount + " 条,失败" + (tmppara.Count + nAuditUnSucc - PubFuncVoucher.ConvertToInt32(tmpCount) > 0 ? tmppara.Count + nAuditUnSucc - PubFuncVoucher.ConvertToInt32(tmpCount) : 0) + "条");
                }
                else
                {
                    // When the server reports more approvals than rows sent, the failure figure is
                    // approved minus sent plus skipped; with no skipped rows it is 0.
                    if (nAuditUnSucc > 0)
                        MessageBox.Show("本次成功客审: " + tmpCount + " 条,失败" + (PubFuncVoucher.ConvertToInt32(tmpCount) - tmppara.Count + nAuditUnSucc) + "条：已客审的单据不能再客审");
                    else
                        MessageBox.Show("本次成功客审: " + tmpCount + " 条,失败" + 0 + "条");
                }
                RefreshData();
            }
            else if (nAuditUnSucc > 0)//已审核失败的
            {
                // Every checked row was already approved, so nothing is posted and all of them are
                // reported as failures.
                MessageBox.Show("本次成功客审: " + 0 + " 条,失败" + nAuditUnSucc.ToString() + "条：已客审的单据不能再客审");
            }
            else
            {
                if (!string.IsNullOrEmpty(_message)) MessageBox.Show(_message);
                else MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        #endregion
    }
}
