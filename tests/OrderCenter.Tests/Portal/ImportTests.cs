/*
 * Builds an import spreadsheet from the template file shipped beside the application by adding two
 * order rows under its header row. It then runs the source-order list's import command against a
 * local server whose import reply refuses one of the rows. A timer fills each open Import window's
 * file box with the saved path and presses its import button, while ModalForms closes every other
 * modal form and records the message-box texts. Afterwards the test decrypts the logged request
 * body and checks that every spreadsheet row was sent, keyed by the template's header names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.Portal.YD;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>原单管理's 导入 of the template its 导出平台模板 copies, filled with two rows, against a local server.</summary>
    [Collection("HttpHelper")]
    public class ImportTests
    {
        /// <summary>
        /// Instance members of any visibility, so the test can reach the window's private file box
        /// and click handler.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        [Fact]
        public void SourceImportSendsTheTemplateRowsAndShowsTheRefusal()
        {
            IWorkbook book;
            using (var fs = File.OpenRead(Path.Combine(Application.StartupPath, "Template", "原单导入模板.xlsx"))) book = new XSSFWorkbook(fs);
            ISheet sheet = book.GetSheetAt(0);
            // Column of the product-code header in the template's first row; First throws when the
            // header is missing, which fails the test before anything is sent.
            int code = sheet.GetRow(0).Cells.First(c => c.StringCellValue == "商品编码").ColumnIndex;
            string[][] rows = { new[] { "IMP1", "TW-010" }, new[] { "IMP2", "TW-999" } };
            for (int i = 0; i < rows.Length; i++)
            {
                // Row 0 holds the headers, so data starts at row 1; column 0 is read back below as
                // the 平台单号 key.
                IRow r = sheet.CreateRow(i + 1);
                r.CreateCell(0).SetCellValue(rows[i][0]);
                r.CreateCell(code).SetCellValue(rows[i][1]);
            }
            string path = Path.Combine(Path.GetTempPath(), "source-import.xlsx");
            using (var fs = File.Create(path)) book.Write(fs);
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.SessionKey = null;
                // Any doaction call made during the run gets a plain code 200 reply.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"\",\"data\":\"0\"}";
                // The import reply is a quoted JSON string holding the base64 of a UTF-8 JSON
                // object with code -1; its msg text is expected to show up in a message box.
                s.Replies["/trade/Import"] = "\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"code\":-1,\"msg\":\"平台单号IMP2的商品TW-999不存在；其余导入1张\"}")) + "\"";
                var seen = new List<string>();
                // 导入窗口：选上文件后点导入；提示框、等待框随出随关
                var fill = new Timer { Interval = 100 };
                fill.Tick += (o, e) =>
                {
                    // The open forms are copied to a list first, because the click can open or
                    // close forms while the loop runs; the timer keeps ticking, so any Import
                    // window still open on a later tick is filled and clicked again.
                    foreach (Import f in Application.OpenForms.OfType<Import>().ToList())
                    {
                        ((DevExpress.XtraEditors.TextEdit)typeof(Import).GetField("txtFile", Any).GetValue(f)).Text = path;
                        typeof(Import).GetMethod("btnImport_Click", Any).Invoke(f, new object[] { null, null });
                    }
                };
                fill.Start();
                // Disposal runs innermost first: the list form, then the closer, then the fill
                // timer. Both timers therefore stay live for the whole tradeImport call.
                using (fill)
                using (ModalForms.Close(seen, f => f.Modal && !(f is Import)))
                using (var frm = new FrmYD(TradeEnum.原单))
                {
                    frm.InitForm(PubFuncYH.helper, enumCardType.on, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", s.Url, "");
                    // tradeImport blocks while its modal windows run their message loop, and the
                    // timers tick from that loop, which is how the Import window gets driven.
                    typeof(FrmYD).GetMethod("tradeImport", Any).Invoke(frm, null);
                }
                Assert.Contains("平台单号IMP2的商品TW-999不存在；其余导入1张", seen);
                // The logged request is a JSON envelope whose body field is AES-encrypted; the
                // decrypted object's Data field is itself a JSON string of the row array.
                JObject sent = JObject.Parse(AESHelper.AESDecrypt((string)JObject.Parse(s.Requests["/trade/Import"])["body"]));
                JArray data = JArray.Parse((string)sent["Data"]);
                Assert.Equal(new[] { "IMP1", "IMP2" }, data.Select(x => (string)x["平台单号"]));
                Assert.Equal(new[] { "TW-010", "TW-999" }, data.Select(x => (string)x["商品编码"]));
                // The keys of the first sent row must match the template's header order one for
                // one, so every template column is sent, even the ones left empty.
                Assert.Equal(sheet.GetRow(0).Cells.Select(c => c.StringCellValue), ((JObject)data[0]).Properties().Select(p => p.Name));
            }
        }
    }
}
