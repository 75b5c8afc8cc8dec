/*
 * Tests for FrmPopDevRef and RefData against a LocalServer that serves one page of warehouse rows
 * and their column metadata. Server() also points HttpHelper's static URL and token at it, so
 * every reference call goes there. Buttons are pressed by finding ToolStrip items by caption once
 * the window handles exist. Checks cover the request fields, the grid built from the metadata, the
 * rows handed back on OK, paging and error and tree replies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using Xunit;
using Helper = SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper;

namespace OrderCenter.Tests.PopDevRefCtrlTests
{
    /// <summary>The popup reference the portal opens (FrmPopDevRef) and RefData, against a local order server.</summary>
    [Collection("HttpHelper")]
    public class PopDevRefTests
    {
        /// <summary>
        /// recordCount 250 against two listed rows lets the paging test work out a page count from
        /// the server's total.
        /// </summary>
        public const string Rows = "{\"code\":\"200\",\"data\":{\"recordCount\":250,\"recordList\":[{\"code\":\"W01\",\"name\":\"A\"},{\"code\":\"W02\",\"name\":\"B\"}]}}";
        /// <summary>
        /// Column definitions; the captions are what the grid headers should show.
        /// </summary>
        public const string Meta = "{\"code\":200,\"data\":[{\"cFieldName\":\"code\",\"cItemName\":\"code\",\"cName\":\"code\",\"cCaption\":\"编码\",\"cShowCaption\":\"编码\",\"iOrder\":1,\"iColWidth\":80,\"bShowIt\":true,\"bEnum\":false},"
            + "{\"cFieldName\":\"name\",\"cItemName\":\"name\",\"cName\":\"name\",\"cCaption\":\"名称\",\"cShowCaption\":\"名称\",\"iOrder\":2,\"iColWidth\":80,\"bShowIt\":true,\"bEnum\":false}]}";

        public static LocalServer Server()
        {
            var s = new LocalServer();
            s.Replies["/bill/ref/getRefData"] = Rows;
            s.Replies["/bill/ref/getRefMeta"] = Meta;
            Helper.URL = s.Url;
            Helper.TOKEN = "T1";
            return s;
        }

        /// <summary>Clicks the bar button with this caption, as a user would (bars are built once their window exists).</summary>
        public static bool Click(Control c, string caption)
        {
            // Handles are created first because the bars are only built once their window exists.
            CreateHandles(c);
            foreach (Control ch in c.Controls)
            {
                if (ch is ToolStrip)
                    foreach (ToolStripItem i in ((ToolStrip)ch).Items)
                        if (i.Text == caption) { i.PerformClick(); return true; }
                if (Click(ch, caption)) return true;
            }
            return false;
        }

        static void CreateHandles(Control c)
        {
            // Reading Handle creates the window if it is missing, so the whole child tree gets
            // handles.
            if (c.Handle != IntPtr.Zero)
                foreach (Control ch in c.Controls) CreateHandles(ch);
        }

        [Fact]
        public void PopupShowsThePageAndReturnsTheCheckedRowsToTheCaller()
        {
            using (var s = Server())
            {
                // shopIds is static and is read while InitPara makes its request, so it is reset
                // right after to keep other tests clean.
                RefData.shopIds = "7";
                var f = new FrmPopDevRef();
                // Row 3 and field cWhCode come back unchanged in the OK event; "W" is the search
                // text and ec_refund the bill number.
                f.InitPara("aa_warehouseref", false, 3, "cWhCode", "W", "1=1", "", null, "ec_refund");
                RefData.shopIds = null;
                string body = s.Requests["/bill/ref/getRefData"];
                // The request carries the reference code, bill, search text, first page, edited
                // field and shop ids, with terminal type and token in the query.
                foreach (string part in new[] { "\"refCode\":\"aa_warehouseref\"", "\"billnum\":\"ec_refund\"", "\"likeValue\":\"W\"", "\"pageIndex\":1", "\"editFieldName\":\"cWhCode\"", "\"shopIds\":\"7\"", "?terminalType=1&token=T1" })
                    Assert.Contains(part, body);

                var grid = ((CustomDevExpress)f.Controls[0]).gridView;
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("编码", grid.Columns["code"].Caption);
                // The grid has one more column than the two in the metadata.
                Assert.Equal(3, grid.Columns.Count);

                string call = null;
                DataTable chosen = null;
                f.eventFrmReferOKClicked += (refId, bHeader, row, field, dt) => { call = refId + "|" + bHeader + "|" + row + "|" + field; chosen = dt; };
                // Checking the second row through its selcol value picks W02.
                grid.GetDataRow(1)["selcol"] = true;
                Assert.True(Click(f, "确定"));
                Assert.Equal("aa_warehouseref|False|3|cWhCode", call);
                Assert.Equal(1, chosen.Rows.Count);
                Assert.Equal("W02", chosen.Rows[0]["code"]);

                // nothing checked: the caller gets no rows
                f = new FrmPopDevRef();
                f.InitPara("aa_warehouseref", false, 0, "cWhCode", "", "", "", null);
                f.eventFrmReferOKClicked += (refId, bHeader, row, field, dt) => chosen = dt;
                Click(f, "确定");
                // chosen still held the earlier table, so null here shows the event did fire and
                // passed a null table.
                Assert.Null(chosen);
            }
        }

        [Fact]
        public void PagingAsksTheServerForTheChosenPage()
        {
            using (var s = Server())
            {
                var f = new FrmPopDevRef();
                ((CustomDevExpress)f.Controls[0]).setPageSize(100);
                f.InitPara("aa_warehouseref", false, 0, "cWhCode", "", "", "", null);
                Click(f, "末页");
                // 250 records at 100 per page give 3 pages, so the last-page button asks for
                // pageIndex 3.
                Assert.Contains("\"pageSize\":100,\"pageIndex\":3,", s.Requests["/bill/ref/getRefData"]);
            }
        }

        [Fact]
        public void RefDataReportsServerErrorsAndTreeReplies()
        {
            using (var s = Server())
            {
                var para = new Dictionary<string, string> { { "refCode", "aa_dept" }, { "key", "" }, { "billnum", "" }, { "likeValue", "" } };
                s.Replies["/bill/ref/getRefData"] = "{\"code\":\"500\",\"message\":\"参照不存在\"}";
                // A non-200 reply makes GetDataAndPageInfo throw with the server message.
                Assert.Equal("参照不存在", Assert.Throws<Exception>(() => RefData.GetDataAndPageInfo(para, 100, 1)).Message);
                // The same error is served for the metadata path so GetSourceData can be checked
                // the same way.
                s.Replies["/bill/ref/getRefMeta"] = s.Replies["/bill/ref/getRefData"];
                Assert.Equal("参照不存在", Assert.Throws<Exception>(() => RefData.GetSourceData("aa_dept")).Message);

                s.Replies["/bill/ref/getRefData"] = "{\"code\":\"200\",\"data\":{\"treeData\":[{\"id\":\"1\",\"code\":\"01\",\"name\":\"HQ\",\"children\":[{\"id\":\"2\",\"code\":\"0101\",\"name\":\"Sales\"}]}]}}";
                var tree = RefData.GetDataAndPageInfo(para, 100, 1);
                // A tree reply is returned under its treeData key alone, with no page info, and
                // the children are kept in the value.
                Assert.Equal(new[] { "treeData" }, tree.Keys);
                Assert.Contains("\"0101\"", tree["treeData"].ToString());
            }
        }
    }
}
