/*
 * Drives the batch-modify dialog frmBatchModify against config files on disk and a LocalServer
 * that answers its HTTP calls, reaching its private controls by reflection to fill cells and press
 * buttons. Templates must run before the dialog is constructed, and Helper.URL must be set before
 * it is shown. The xUnit collection "HttpHelper" keeps these tests from running in parallel with
 * other tests of that collection that also set the static Helper.URL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using Xunit;
using Helper = SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper;

namespace OrderCenter.Tests.BatchModifyTests
{
    /// <summary>The batch-modify dialog (frmBatchModify) on the portal's BatchModifySet.xml and the order card's column templates.</summary>
    [Collection("HttpHelper")]
    public class BatchModifyTests
    {
        /// <summary>
        /// Writes the head and body templates under PubFuncFlt.Path, each with five text columns.
        /// With headField null both tables have no rows, which is how the last test makes the
        /// dialog fail to open. Otherwise the head row names headField and the body row names
        /// tradeOrderDetailCustomItem1, both captioned 自定义项1.
        /// </summary>
        static void Templates(string headField)
        {
            foreach (var t in new[] { "voucherHeadTemplate_ec_tradeorder_audit", "voucherBodyTemplate_ec_tradeorder_audit" })
            {
                var dt = new DataTable(t);
                foreach (var c in new[] { "fieldname", "fieldtype", "refertype", "formatdata", "cardformula1" }) dt.Columns.Add(c);
                if (headField != null) dt.Rows.Add(t.StartsWith("voucherHead") ? headField : "tradeOrderDetailCustomItem1", "1", "0", "", "自定义项1");
                PubFuncFlt.WriteXml(t, PubFuncFlt.Path, dt);
            }
        }

        /// <summary>
        /// If no private instance field has this name, GetField returns null and the call throws
        /// NullReferenceException, so renaming a field of frmBatchModify breaks these tests here.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Single throws unless the cell holds exactly one ImageComboBoxEdit. An entry matches only
        /// when its Value is a string equal to field.
        /// </summary>
        static void Set(frmBatchModify f, string cell, string field, string value)
        {
            var c = Field<BatchModifyCell>(f, cell);
            var cmb = c.Controls.OfType<ImageComboBoxEdit>().Single();
            cmb.SelectedIndex = cmb.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().ToList().FindIndex(i => (string)i.Value == field);
            ((BaseEdit)c.mCell.Ctrl1).EditValue = value;
        }

        [Fact]
        public void ChangedHeadBodyFieldsAndParsedAddressAreCollectedForTheBatchModify()
        {
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            Templates("tradeOrderCustomItem1");
            using (var s = new LocalServer())
            {
                s.Replies["/bill/query/region"] = "{\"code\":\"200\",\"data\":[{\"code\":\"11\",\"id\":11,\"name\":\"北京\",\"level\":1}]}";
                // The message is itself a JSON string holding the parsed address, and its ids 11,
                // 1101 and 110108 are the ones the final assert expects in addressInfo.
                s.Replies["/billoperation/doaction"] = "{\"code\":\"200\",\"message\":\"{\\\"province\\\":\\\"北京\\\",\\\"provinceId\\\":\\\"11\\\",\\\"city\\\":\\\"北京市\\\",\\\"cityId\\\":\\\"1101\\\",\\\"district\\\":\\\"海淀区\\\",\\\"districtId\\\":\\\"110108\\\",\\\"name\\\":\\\"张三\\\"}\"}";
                Helper.URL = s.Url;
                // shopIds is set before Show, and the next assert expects it joined as "S1,S2" in
                // the static RefData.shopIds.
                var f = new frmBatchModify { shopIds = new List<string> { "S1", "S2" } };
                f.Show();
                Assert.Equal("S1,S2", RefData.shopIds);
                Set(f, "batchModifyCell1", "seller_memo", "M1");
                Set(f, "batchModifyCell2", "tradeOrderCustomItem1", "C1");
                Set(f, "batchModifyCell4", "remark", "R1");
                // The full-width "１" lets the asserts tell sent text from kept text. The parse
                // request must contain the half-width "中关村1号", while addressInfo.addressDetail
                // keeps "中关村１号".
                Field<TextEdit>(f, "txtAddressDetail").Text = "北京海淀区中关村１号";
                f.GetType().GetMethod("simpleButton1_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, null });
                Assert.Contains("\"action\":\"resolutionService\",\"ids\":\"北京海淀区中关村1号\"", s.Requests["/billoperation/doaction"]);
                Field<SimpleButton>(f, "btnOk").PerformClick();

                Assert.True(f.bClose);
                Assert.Equal(DialogResult.OK, f.DialogResult);
                Assert.Equal(new Dictionary<string, string> { { "seller_memo", "M1" }, { "tradeOrderCustomItem1", "C1" } }, f.GetHeaDictionary());
                Assert.Equal(new Dictionary<string, string> { { "remark", "R1" } }, f.GetBoyDictionary());
                Assert.Equal(new[] { "11", "1101", "110108", "北京海淀区中关村１号" }, new[] { f.addressInfo.stateId, f.addressInfo.cityId, f.addressInfo.districtId, f.addressInfo.addressDetail });
                // Only the head fields reach the SET text. Each is written as name = 'value'
                // followed by a comma, the last one included.
                Assert.Equal("seller_memo = 'M1',tradeOrderCustomItem1 = 'C1',", f.GetSetSql());
            }
        }

        [Fact]
        public void AHeadCellFilledAfterAnEmptyOneIsStillCollected()
        {
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            Templates("tradeOrderCustomItem1");
            using (var s = new LocalServer())
            {
                s.Replies["/bill/query/region"] = "{\"code\":\"200\",\"data\":[{\"code\":\"11\",\"id\":11,\"name\":\"北京\",\"level\":1}]}";
                Helper.URL = s.Url;
                using (var f = new frmBatchModify())
                {
                    f.Show();
                    // An empty first cell must not end the collection: the expected dictionary
                    // drops seller_memo but still holds cell 2's field. The dictionary is read
                    // without pressing btnOk.
                    Set(f, "batchModifyCell1", "seller_memo", "");
                    Set(f, "batchModifyCell2", "tradeOrderCustomItem1", "C1");
                    Assert.Equal(new Dictionary<string, string> { { "tradeOrderCustomItem1", "C1" } }, f.GetHeaDictionary());
                }
            }
        }

        [Fact]
        public void WithoutTheOrderCardColumnTemplatesTheDialogRefusesToOpen()
        {
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            Templates(null);
            // Assert.Throws matches the exact type, so the constructor itself must throw
            // System.Exception and not a subclass, before Show is ever called.
            var ex = Assert.Throws<Exception>(() => new frmBatchModify());
            Assert.StartsWith("初始化批改界面失败", ex.Message);
        }
    }
}
