/*
 * Reads the first worksheet of an .xls or .xlsx file into DataTables with NPOI, and offers helpers
 * that reshape such tables before they are mapped onto typed objects. The NPOI loaders name
 * columns by position (A to E, or A0, A1, …), so convertData is what gives a table real column
 * names, using the values in its first row. RemoveNotExistsColumn compares column names with a
 * map's values, which are the English field names built by GetInsertDdictionay, so names must
 * already be in that form. ToList then turns whatever columns remain into objects through JSON.
 * ExcelToDS opens the file through OLE DB instead, and returns only an empty string on success.
 */
using NPOI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using System.Data.OleDb;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace SelsaRo.U8.OrderCenter
{
    public static class DealExcel
    {
        /// <summary>
        /// Replaces both parameters with new maps from Chinese spreadsheet header text to order
        /// field names: one for order header columns and one for order line columns. Whatever the
        /// caller passed in is discarded. Dictionary.Add throws on a duplicate key, so each header
        /// text may appear only once per map.
        /// </summary>
        public static void GetInsertDdictionay(ref Dictionary<string, string> ExcelCoTableCODicHead, ref Dictionary<string, string> ExcelCoTableCODicBody)
        {
            ExcelCoTableCODicHead = new Dictionary<string, string>();
            ExcelCoTableCODicBody = new Dictionary<string, string>();
            ExcelCoTableCODicHead.Add("店铺编码", "shopcode");//电商是店铺编号
            ExcelCoTableCODicHead.Add("渠道", "plat");
            ExcelCoTableCODicHead.Add("交易编号", "tid");
            ExcelCoTableCODicHead.Add("下单时间", "created");
            ExcelCoTableCODicHead.Add("付款时间", "pay_time");
            ExcelCoTableCODicHead.Add("线上交易状态", "status");
            ExcelCoTableCODicHead.Add("订单类型", "order_type");
            ExcelCoTableCODicHead.Add("订单类别", "doctype");
            ExcelCoTableCODicHead.Add("交易类型", "type");
            ExcelCoTableCODicHead.Add("交易标题", "title");
            ExcelCoTableCODicHead.Add("买家昵称", "buyer_nick");
            ExcelCoTableCODicHead.Add("收货人姓名", "receiver_name");
            ExcelCoTableCODicHead.Add("邮编", "receiver_zip");
            ExcelCoTableCODicHead.Add("收货手机号", "receiver_mobile");
            ExcelCoTableCODicHead.Add("收货电话", "receiver_phone");
            ExcelCoTableCODicHead.Add("国籍", "receiver_country");
            ExcelCoTableCODicHead.Add("收货人所在省", "receiver_state");
            ExcelCoTableCODicHead.Add("收货人所在城市", "receiver_city");
            ExcelCoTableCODicHead.Add("收货人所在地区", "receiver_district");
            ExcelCoTableCODicHead.Add("收货人所在乡镇/街道", "receiver_town");
            ExcelCoTableCODicHead.Add("收货详细地址", "receiver_address");
            ExcelCoTableCODicHead.Add("买家留言", "buyer_message");
            ExcelCoTableCODicHead.Add("买家备注旗帜", "buyer_flag");
            ExcelCoTableCODicHead.Add("卖家备注", "seller_memo");
            ExcelCoTableCODicHead.Add("运费", "post_fee");
            ExcelCoTableCODicHead.Add("物流方式", "shipping_type");
            ExcelCoTableCODicHead.Add("卖家发货时间", "consign_time");
            ExcelCoTableCODicHead.Add("发票类型", "invoice_kind");
            ExcelCoTableCODicHead.Add("发票抬头", "invoice_name");
            ExcelCoTableCODicHead.Add("购买方税号", "taxpayer_ident");
            ExcelCoTableCODicHead.Add("购方注册地址", "registered_address");
            ExcelCoTableCODicHead.Add("购方注册电话", "registered_phone");
            ExcelCoTableCODicHead.Add("购方开户银行", "deposit_bank");
            ExcelCoTableCODicHead.Add("购方银行账户", "bank_account");
            ExcelCoTableCODicHead.Add("积分抵扣额", "coupon_point");
            ExcelCoTableCODicHead.Add("优惠券抵扣额", "coupon_ticket");
            ExcelCoTableCODicHead.Add("礼品卡抵扣额", "coupon_card");
            ExcelCoTableCODicHead.Add("自有发货快递公司编码", "shipExpressCoCode");
            ExcelCoTableCODicHead.Add("预付定金时间", "advance_paytime");
            // Adds 30 numbered custom-item headers; for example, type 3 maps 表头自定义项3 to
            // tradeVouchCustomItem_define3.
            for (int type = 1; type <= 30; type++)
            {
                ExcelCoTableCODicHead.Add("表头自定义项" + type, "tradeVouchCustomItem_define" + type);
            }

            // Shop code and trade id are mapped in both dictionaries, so line rows carry the same
            // key fields as header rows.
            ExcelCoTableCODicBody.Add("店铺编码", "shopcode");
            ExcelCoTableCODicBody.Add("交易编号", "tid");
            ExcelCoTableCODicBody.Add("SKU编码", "itemcode");
            ExcelCoTableCODicBody.Add("店铺商品编码", "num_iid");
            ExcelCoTableCODicBody.Add("店铺商品SKU", "sku_id");
            ExcelCoTableCODicBody.Add("商品价格", "price");
            ExcelCoTableCODicBody.Add("经销价", "dealPrice");
            ExcelCoTableCODicBody.Add("购买数量", "num");
            ExcelCoTableCODicBody.Add("商品金额", "total_fee");
            ExcelCoTableCODicBody.Add("优惠金额", "discount_fee");
            ExcelCoTableCODicBody.Add("手工调整金额", "adjust_fee");
            ExcelCoTableCODicBody.Add("实收金额", "payment");

            ExcelCoTableCODicBody.Add("关税", "sub_order_tax_fee");
            ExcelCoTableCODicBody.Add("自有发货快递单号", "shipExpressCode");
            ExcelCoTableCODicBody.Add("自有发货仓库编码", "shipWarehouseCode");
            // Same numbering for line custom items; for example, type 30 maps 表体自定义项30 to
            // tradeVouchDetailCustomItem_define30.
            for (int type = 1; type <= 30; type++)
            {
                ExcelCoTableCODicBody.Add("表体自定义项" + type, "tradeVouchDetailCustomItem_define" + type);
            }
        }

        /// <summary>
        /// Serializes the table to a JSON array with one object per row, keyed by column name, then
        /// deserializes that array as List&lt;T&gt;. Json.NET matches column names to T's
        /// properties without regard to case and by default ignores columns that have no matching
        /// property. A cell value that cannot convert to the property type makes the whole call
        /// throw.
        /// </summary>
        public static List<T> ToList<T>(this DataTable dataTable)
        {
            string dtJson = JsonConvert.SerializeObject(dataTable, new JsonConverter[] { new DataTableConverter() });
            return JsonConvert.DeserializeObject<List<T>>(dtJson);
        }

        /// <summary>
        /// 重命名不规范的列名
        /// </summary>
        public static void convertData(DataTable dt)
        {
            //遍历每个列名
            foreach (DataColumn dc in dt.Columns)
            {
                //获取列名对应的第一行的数据
                string columnName = dt.Rows[0][dc.ColumnName].ToString();

                //数据不为空,就用第1行的数据，替换原来的列名
                if (!string.IsNullOrEmpty(columnName))
                {
                    // Reads dt.Rows[0], so the table needs at least one row. A column whose
                    // first-row cell is empty keeps its old name. getDataColumnName appends a
                    // counter when the name is already taken, so two header cells both reading 数量
                    // become 数量 and 数量1 instead of throwing.
                    dc.ColumnName = getDataColumnName(dt, columnName);
                }
            }
            //删除第1行（已用作列名）
            dt.Rows.RemoveAt(0);
        }

        /// <summary>
        /// 防止列名重复抛异常
        /// </summary>
        private static string getDataColumnName(DataTable dt, string cn)
        {
            string target = cn;
            int i = 1;
            // Tries cn, then cn1, cn2, and so on until a name is free. For example, with 价格 and
            // 价格1 already present, the result is 价格2.
            while (dt.Columns.Contains(target))
            {
                target = cn + (i++);
            }
            return target;
        }

        /// <summary>
        /// Trims every cell in place, reading it through ToString so any cell type works. Only
        /// non-empty trimmed text is written back, so DBNull cells stay DBNull and whitespace-only
        /// cells keep their original spaces.
        /// </summary>
        public static void DatatableTrim(DataTable dt)
        {
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    string s = dt.Rows[j][i].ToString().Trim();
                    if (s != "")
                    {
                        dt.Rows[j][i] = s;
                    }
                }
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filepath"></param>
        public static void DropFile(string filepath)
        {
            // Any exception from the existence check or the delete is caught and dropped, so the
            // caller gets no signal when a file could not be removed.
            try
            {
                if (File.Exists(filepath))
                {
                    System.IO.File.Delete(filepath);
                }
            }
            catch { }
        }

        /// <summary>
        /// 移除不存在的列
        /// </summary>
        /// <param name="columnNames"></param>
        /// <param name="TargetTable"></param>
        public static List<String> RemoveNotExistsColumn(Dictionary<string, string> columnNames, DataTable TargetTable)
        {
            // Keeps a column only when its name equals one of the map's values (field names such
            // as tid, not the Chinese keys). Returns the kept names without duplicates, in reverse
            // column order.
            var Columns = TargetTable.Columns;
            List<String> ExcelHeadCoName = new List<string>();
            string strCoName = "";
            // Walks from last to first so that removing a column does not shift unvisited columns
            // into indexes already passed. For example, columns tid, foo, num checked against the
            // body map leave the table with tid and num and return [num, tid].
            for (int i = Columns.Count - 1; i >= 0; i--)
            {
                strCoName = Columns[i].ColumnName.ToString();
                if (!columnNames.Values.Contains(strCoName))
                {
                    Columns.Remove(Columns[i]);
                }
                else
                {
                    if (!ExcelHeadCoName.Contains(strCoName))
                        ExcelHeadCoName.Add(strCoName);
                }
            }
            return ExcelHeadCoName;
        }

        /// <summary>
        /// Excel 文件导入DataSet
        /// </summary>
        /// <param name="Path">Excel 物理路径</param>
        /// <returns>返回空字符串</returns>
        /// 
        public static String ExcelToDS(String TemperTable, String shopid, string Path, string ebPlatform, String oleConnStr)
        {
            // Opens the workbook through the OLE DB Excel provider and reads the sheet name from
            // the TABLE_NAME column (index 2) of the first row of the Tables schema. It then
            // counts that sheet's rows and reads one row into a DataSet. On success it returns an
            // empty string.
            string errMsgStr = String.Empty;
            DataSet ds = null;
            OleDbConnection conn = null;
            try
            {
                String strConn;
                // 连接EXCEL字符串
                strConn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + Path + ";Extended Properties=Excel 8.0;";
                conn = new OleDbConnection(strConn);
                conn.Open();

                // 获取EXCEL中第一个表名
                string strExcel = "";
                DataTable schemaTable = conn.GetSchema("Tables");
                String tableName = schemaTable.Rows[0][2].ToString();


                OleDbDataAdapter oleAdapter = null;
                ds = new DataSet();
                DataTable dataTable = null;

                Guid guid = Guid.NewGuid();
                string strGuid = guid.ToString();

                #region 查询要添加数据的条数

                // Count(*) comes back as an object. If its text does not parse as an Int32, an
                // ArgumentException is thrown, which the catch below rewraps.
                String strCount = "select Count(*) from [" + tableName + "]";
                OleDbCommand oleCmd = new OleDbCommand(strCount, conn);
                String strrecordsAffected = oleCmd.ExecuteScalar().ToString();
                Int32 recordsAffected = 0;
                if (!Int32.TryParse(strrecordsAffected, out recordsAffected))
                    throw new ArgumentException("strCount Convert is err");

                #endregion
                int columnCount = 0;

                #region 添加要导入数据的记录
                // Top 1 limits the read to a single row, which is enough for the DataSet to carry
                // the sheet's column layout; columnCount records its width.
                string strTemperExcel = "select  Top 1 * from [" + tableName + "]";
                strExcel = strTemperExcel;
                oleAdapter = new OleDbDataAdapter(strExcel, strConn);
                ds = new DataSet();
                oleAdapter.Fill(ds, "table1");
                dataTable = ds.Tables[0];
                columnCount = dataTable.Columns.Count;
                for (int i = dataTable.Rows.Count, j = 0; j < i; j++)
                {
                    dataTable.Rows.RemoveAt(j);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Every failure, including the count check above, surfaces as an
                // InvalidOperationException that carries only the original message, not the inner
                // exception.
                throw new InvalidOperationException(e.Message);
            }
            finally
            {
                //关闭连接
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return "";
        }


        /// <summary>
        /// Excel文件导入DataTable
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static DataTable ExcelToDataTable(string filePath)
        {
            // Reads the first sheet of a legacy .xls workbook (HSSF) into a table with exactly
            // five columns named A to E, whatever the sheet's width. Each sheet row that exists
            // becomes one DataRow, with cell i stored in column i, so rows must not have more than
            // five cells. Blank cells become the text [null]. Numeric cells become their ToString
            // text. Formula cells become their numeric result, or their string result when reading
            // a number throws.
            DataTable data = new DataTable();
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                HSSFWorkbook hSSFWorkbook = new HSSFWorkbook(fileStream);
                ISheet sheet = hSSFWorkbook.GetSheetAt(0);
                for (int i = 0; i < 5; i++)
                {
                    // 65 + i gives the character codes of the letters A to E.
                    data.Columns.Add(System.Convert.ToChar(65 + i).ToString());
                }
                IEnumerator rows = sheet.GetRowEnumerator();
                while (rows.MoveNext())
                {
                    HSSFRow row = (HSSFRow)rows.Current;
                    DataRow dr = data.NewRow();
                    for (int i = 0; i < row.LastCellNum; i++)
                    {
                        ICell cell = row.GetCell(i);
                        if (cell == null)
                        {
                            dr[i] = null;
                        }
                        else
                        {
                            switch (cell.CellType)
                            {
                                case CellType.Blank:
                                    dr[i] = "[null]";
                                    break;
                                case CellType.Boolean:
                                    dr[i] = cell.BooleanCellValue;
                                    break;
                                case CellType.Numeric:
                                    dr[i] = cell.ToString();
                                    break;
                                case CellType.String:
                                    dr[i] = cell.StringCellValue;
                                    break;
                                case CellType.Error:
                                    dr[i] = cell.ErrorCellValue;
                                    break;
                                case CellType.Formula:
                                    try
                                    {
                                        dr[i] = cell.NumericCellValue;
                                    }
                                    catch
                                    {
                                        dr[i] = cell.StringCellValue;
                                    }

                                    break;
                                default:
                                    dr[i] = "=" + cell.CellFormula;
                                    break;

                            }
                        }
                    }
                    data.Rows.Add(dr);
                }
            }
            return data;

        }

        /// <summary> 
        /// Excel文件导入DataSet 
        /// </summary> 
        /// <param name="filePath">文件路径</param> 
        /// <returns></returns> 
        public static DataSet ExcelToDataSet(string filePath, out string strMsg)
        {
            // Chooses the NPOI workbook type from the lower-cased extension: XSSF for .xlsx, HSSF
            // for .xls. Only the sheet at index 0 is read, through GetSheetDataTable. Any other
            // extension returns an empty DataSet. When the sheet has no rows, a message box shows
            // the reason and the DataSet stays empty. When anything throws, the method returns
            // null with the exception message in strMsg, so callers need to check both for null
            // and for Tables.Count.
            strMsg = "";
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            string fileExt = Path.GetExtension(filePath).ToLower();
            string fileName = Path.GetFileName(filePath).ToLower();
            try
            {
                ISheet sheet = null;
                int sheetCount = 0;
                FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                if (fileExt == ".xlsx")
                {
                    XSSFWorkbook workBook = new XSSFWorkbook(stream);
                    sheetCount = workBook.NumberOfSheets;
                    // The loop bound of 1 limits the read to the first sheet.
                    for (int i = 0; i < 1; i++)
                    {
                        string sheetName = workBook.GetSheetName(i);
                        sheet = workBook.GetSheet(sheetName);
                        if (sheet != null)
                        {
                            dt = GetSheetDataTable(sheet, out strMsg);
                            if (dt != null)
                            {
                                // The table is named after the trimmed sheet name, so callers can
                                // look it up in ds.Tables by that name.
                                dt.TableName = sheetName.Trim();
                                ds.Tables.Add(dt);
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("Sheet数据获取失败，原因：" + strMsg);
                            }
                        }
                    }
                }
                else if (fileExt == ".xls")
                {
                    HSSFWorkbook workBook = new HSSFWorkbook(stream);
                    sheetCount = workBook.NumberOfSheets;
                    for (int i = 0; i < 1; i++)
                    {
                        string sheetName = workBook.GetSheetName(i);
                        sheet = workBook.GetSheet(sheetName);
                        if (sheet != null)
                        {
                            dt = GetSheetDataTable(sheet, out strMsg);
                            if (dt != null)
                            {
                                dt.TableName = sheetName.Trim();
                                ds.Tables.Add(dt);
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("Sheet数据获取失败，原因：" + strMsg);
                            }
                        }
                    }

                }
                return ds;
            }
            catch (Exception ex)
            {
                strMsg = ex.Message;
                return null;
            }
        }

        /// <summary> 
        /// 将Excel工作表内容导入DataTable 
        /// </summary> 
        /// <param name="sheet">Excel工作表</param> 
        /// <param name="strMsg">错误信息</param> 
        /// <returns></returns> 
        static DataTable GetSheetDataTable(ISheet sheet, out string strMsg)
        {
            // Builds a table as wide as the widest row. It first scans every row for the largest
            // LastCellNum, then creates columns A0, A1, and so on, so each cell lands at its own
            // column index. When the sheet has no rows, columnRow is null, the column loop throws,
            // and the method returns null with a message naming the sheet.
            strMsg = "";
            DataTable dataTable = new DataTable();
            string sheetName = sheet.SheetName;
            int rowBeginIndex = 0;
            int rowEndIndex = sheet.LastRowNum;
            int columnCount = 0;
            IRow columnRow = sheet.GetRow(0);

            for (int i = rowBeginIndex; i <= rowEndIndex; i++)
            {
                IRow row = sheet.GetRow(i);
                // The strict comparison keeps the first row of greatest width. For example, rows
                // with 3, 7 and 7 cells give 7 columns, taken from the second row.
                if (row != null && columnCount < row.LastCellNum)
                {
                    columnCount = row.LastCellNum;
                    columnRow = row;
                }
            }

            try
            {
                for (int i = 0; i < columnRow.LastCellNum; i++)
                {
                    dataTable.Columns.Add("A" + i.ToString());
                }
            }
            catch
            {
                strMsg = "工作表" + sheetName + "中无数据";
                return null;
            }

            // Adds a DataRow for every index from 0 to LastRowNum, even where the sheet has no
            // row. A missing row becomes an all-DBNull row, so table row positions match sheet row
            // numbers and row 0 is the sheet's first row, ready for convertData.
            for (int i = rowBeginIndex; i <= rowEndIndex; i++)
            {
                IRow rows = sheet.GetRow(i);
                DataRow dataRow = dataTable.NewRow();
                if (rows != null)
                {
                    // Cells before FirstCellNum and null cells are not assigned, so they stay
                    // DBNull.
                    for (int j = rows.FirstCellNum; j < rows.LastCellNum; j++)
                    {
                        if (rows.GetCell(j) != null)
                        {
                            ICell cell = rows.GetCell(j);
                            switch (cell.CellType)
                            {
                                case CellType.Blank: dataRow[j] = ""; break;
                                case CellType.Numeric:
                                    // Numeric cells whose style uses one of the date format codes
                                    // listed are stored as DateTime, and all others as double. The
                                    // next check then replaces the value with two-decimal text for
                                    // the listed number format codes; for example, 3.5 becomes
                                    // 3.50.
                                    short format = cell.CellStyle.DataFormat;
                                    if (format == 14 || format == 31 || format == 57 || format == 58)  //excel中时间格式的CellStyle的DataFormat统一为14或31或57或58，其他日期格式
                                        dataRow[j] = cell.DateCellValue;
                                    else
                                        dataRow[j] = cell.NumericCellValue;
                                    if (cell.CellStyle.DataFormat == 177 || cell.CellStyle.DataFormat == 178 || cell.CellStyle.DataFormat == 188) //excel中数字格式  
                                        dataRow[j] = cell.NumericCellValue.ToString("#0.00");
                                    break;
                                case CellType.String: dataRow[j] = cell.StringCellValue; break;
                                case CellType.Formula:
                                    {
                                        // A formula cell first tries its cached numeric result,
                                        // with the same two-decimal rule. When reading a number
                                        // throws, it falls back to the string result, and when
                                        // that also throws the cell stays DBNull.
                                        try
                                        {
                                            dataRow[j] = cell.NumericCellValue;
                                            if (cell.CellStyle.DataFormat == 177 || cell.CellStyle.DataFormat == 178 || cell.CellStyle.DataFormat == 188) //excel中数字格式  
                                                dataRow[j] = cell.NumericCellValue.ToString("#0.00");
                                            break;
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                dataRow[j] = cell.StringCellValue;
                                                break;
                                            }
                                            catch
                                            { break; }
                                        }
                                    }
                                default: dataRow[j] = cell.StringCellValue; break;  //其他类型先保存为文本类型
                            }
                        }
                    }
                }
                dataTable.Rows.Add(dataRow);
            }
            return dataTable;
        }
    }
}
