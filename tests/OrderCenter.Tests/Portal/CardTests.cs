/*
 * Drives the order card and the refund list through their private handlers by reflection, so no
 * grid or user input is needed. Card builds a one-row head table and a body table from the given
 * rows, puts both into the form's private fields and hands them to its edit control. Edit then
 * raises the body value-changed handler with the argument array the grid would pass, and reads the
 * edited value and the ret flag back out of that array. Message boxes raised by the handlers are
 * answered by the Boxes timer, and the tests compare the texts it collects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.VoucherControl;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The order card's body edit rules and the refund card's save, through the cards' own handlers.</summary>
    [Collection("HttpHelper")]
    public class CardTests
    {
        /// <summary>
        /// Finds instance members of any visibility, since the card's data fields, edit control and
        /// handlers are all reached by reflection.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>An order card holding one head row and these body rows (product_code, num, price, total_fee, discount_fee, payment).</summary>
        static FrmVoucher Card(params object[][] rows)
        {
            // The head gets exactly one row with every column empty, so recomputed totals land in
            // row 0 and a refused edit can be seen to leave total_num blank.
            var head = new DataTable();
            foreach (string c in new[] { "total_num", "total_fee", "payment", "order_tax_fee", "doctype" }) head.Columns.Add(c);
            head.Rows.Add(head.NewRow());
            var body = new DataTable();
            // Test rows fill only the first six columns; the remaining fee, tax, discount and gift
            // columns stay unset.
            foreach (string c in new[] { "product_code", "num", "price", "total_fee", "discount_fee", "payment", "adjust_fee", "post_fee", "sub_order_tax_fee", "fStorageDiscountMoney", "isGift" }) body.Columns.Add(c);
            foreach (object[] r in rows) body.Rows.Add(r);
            var v = new FrmVoucher();
            // The form's fields and its edit control receive the same table objects, so values the
            // handler writes can be read back through the control.
            typeof(FrmVoucher).GetField("dtHeadData", Any).SetValue(v, head);
            typeof(FrmVoucher).GetField("dtBodyData", Any).SetValue(v, body);
            ((EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v)).SetVoucherDataInfo(head, body, null, null);
            return v;
        }

        /// <summary>Raises the card's body value-changed handler as the grid does; returns ret, leaves the edited value in value.</summary>
        static int Edit(FrmVoucher v, int row, string field, ref string value, string old)
        {
            // ret starts at 1; the tests expect 1 back for an accepted edit and -1 or 0 for a
            // refused one.
            object[] a = { row, field, value, old, 1 };
            typeof(FrmVoucher).GetMethod("EBCtrl_eventBodyValueChanged", Any).Invoke(v, a);
            // Invoke copies ref arguments back into the array, so the possibly rewritten value and
            // ret are read from slots 2 and 4.
            value = (string)a[2];
            return (int)a[4];
        }

        /// <summary>Until disposed, answers the message boxes with OK and collects their texts in seen.</summary>
        static Timer Boxes(List<string> seen)
        {
            // Callers dispose the timer with using, so boxes stop being answered once the test's
            // block ends.
            return ModalForms.Close(seen, ModalForms.IsMessageBox);
        }

        [Fact]
        public void PriceEditRecomputesTheLineAndTheHeadTotals()
        {
            // Row 1 has quantity 4 at price 10 with discount 5; raising its price to 12.5 gives
            // total_fee 4 × 12.5 = 50 and payment 50 − 5 = 45, and the head sums become 30 + 50 =
            // 80 and 30 + 45 = 75.
            FrmVoucher v = Card(new object[] { "P1", "1", "30", "30", "0", "30" }, new object[] { "P2", "4", "10", "40", "5", "35" });
            string price = "12.5";
            Assert.Equal(1, Edit(v, 1, "price", ref price, "10"));
            // The accepted price comes back with six decimals, while money fields carry two.
            Assert.Equal("12.500000", price);
            EBControl c = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
            Assert.Equal("50.00", c.GetBodyDataTableValue(1, "total_fee"));
            Assert.Equal("45.00", c.GetBodyDataTableValue(1, "payment"));
            Assert.Equal("80.00", c.GetHeadValue("total_fee"));
            Assert.Equal("75.00", c.GetHeadValue("payment"));
        }

        [Fact]
        public void QuantityEditIsRefusedWithoutProductOrWhenNotWhole()
        {
            // Row 0 has an empty product code, which refuses its edit; row 1 has a product, so its
            // 2.5 is refused only for not being whole.
            FrmVoucher v = Card(new object[] { "", "1", "30", "30", "0", "30" }, new object[] { "P2", "4", "10", "40", "0", "40" });
            var boxes = new List<string>();
            using (Boxes(boxes))
            {
                string num = "3";
                // The two refusals report different ret values, -1 and 0, and each puts the old
                // value back into value.
                Assert.Equal(-1, Edit(v, 0, "num", ref num, "1"));
                Assert.Equal("1", num);
                num = "2.5";
                Assert.Equal(0, Edit(v, 1, "num", ref num, "4"));
                Assert.Equal("4", num);
                // Neither edit was accepted, so total_num was never written.
                Assert.Equal("", ((EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v)).GetHeadValue("total_num"));
            }
            // One box per refused edit, in the order the edits were made.
            Assert.Equal(new[] { "请先录入商品!", "数量必须为大于0的整数!" }, boxes);
        }

        [Fact]
        public void RefundSaveRefusedByTheServerShowsItsMessage()
        {
            using (var s = new LocalServer())
            {
                // The reply has code 200 but its message carries the refusal, and the test expects
                // that message to reach the user.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"保存失败:退货仓库不能为空\",\"data\":null}";
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Maps bill id 301 to ts1; the save request must carry that pair.
                ConstClass.refundModifySavePubts = new Dictionary<string, string> { { "301", "ts1" } };
                var boxes = new List<string>();
                // the handler FrmRefundList hangs on the refund card's save event; it uses no state of the list
                object list = FormatterServices.GetUninitializedObject(typeof(FrmRefundList));
                using (Boxes(boxes))
                    typeof(FrmRefundList).GetMethod("FrmRefund_EventMatchRefundOrderHandleSave", Any).Invoke(list, new object[] { "{\"id\":\"301\"}" });
                // Single also requires that exactly one box was shown.
                Assert.Contains("保存失败:退货仓库不能为空", boxes.Single());
                // A refused save leaves the shared brefundsave flag false.
                Assert.False(PubFuncYH.brefundsave);
                Assert.Contains("\"action\":\"refundModifySave\"", s.Requests["/billoperation/doaction"]);
                Assert.Contains("\"301\":\"ts1\"", s.Requests["/billoperation/doaction"]);
            }
        }
    }
}
