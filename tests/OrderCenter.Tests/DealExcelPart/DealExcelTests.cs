/*
 * Tests for reading order files from Excel. A one-sheet workbook in both the old binary format
 * (NPOI HSSF) and the newer format (XSSF) is written to the temp folder. It is then read with
 * ExcelToDataSet and normalised with convertData, and a text file with a workbook extension is
 * checked to give null and a message.
 */
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SelsaRo.U8.OrderCenter;
using Xunit;

namespace OrderCenter.Tests.DealExcelPart
{
    /// <summary>Order files read from Excel into the table whose first row becomes the headers.</summary>
    public class DealExcelTests
    {
        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void FirstSheetIsReadAndItsFirstRowBecomesTheColumnNames(string ext)
        {
            // HSSF writes .xls and XSSF writes .xlsx, so the theory covers both readers DealExcel
            // must pick between.
            IWorkbook book = ext == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            // The trailing space in the sheet name is there to check that the table name comes
            // back trimmed.
            ISheet sheet = book.CreateSheet("订单 ");
            IRow head = sheet.CreateRow(0), row = sheet.CreateRow(1);
            head.CreateCell(0).SetCellValue("交易编号");
            head.CreateCell(1).SetCellValue("购买数量");
            row.CreateCell(0).SetCellValue("T001");
            // A numeric cell, which after reading and convertData is compared as the string "2".
            row.CreateCell(1).SetCellValue(2);
            string path = Path.Combine(Path.GetTempPath(), "dealexcel" + ext);
            using (var fs = File.Create(path)) book.Write(fs);

            string msg;
            // The first table of the returned DataSet comes from the first sheet, and msg stays
            // unchecked here.
            DataTable dt = DealExcel.ExcelToDataSet(path, out msg).Tables[0];
            DealExcel.convertData(dt);
            Assert.Equal("订单", dt.TableName);
            Assert.Equal("T001", dt.Rows[0]["交易编号"]);
            Assert.Equal("2", dt.Rows[0]["购买数量"]);
            // Only the second row is data, since the first was consumed as column names.
            Assert.Equal(1, dt.Rows.Count);
        }

        [Fact]
        public void AFileThatIsNoWorkbookGivesNullAndTheReason()
        {
            string path = Path.Combine(Path.GetTempPath(), "dealexcel-bad.xlsx");
            File.WriteAllText(path, "not a workbook");
            string msg;
            // Content that is not a workbook gives a null DataSet rather than an exception, with
            // the reason in msg.
            Assert.Null(DealExcel.ExcelToDataSet(path, out msg));
            Assert.NotEmpty(msg);
        }
    }
}
