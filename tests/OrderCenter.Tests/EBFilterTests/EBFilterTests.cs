/*
 * Tests for EBFilterCtrl and the where-clause helpers in PubFuncFlt. Each filter is built by
 * copying the portal's shipped scheme files beside the test runner, setting FilterId and calling
 * Init. Its dialogs are driven with a Windows Forms timer that fills them once they open. Private
 * click handlers are invoked by reflection. Saved solutions are written under Solutions as
 * FilterId__name.xml and deleted in finally blocks. Single HeadCell objects are built by hand to
 * check the SQL fragments for each cell type, range and field template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.EBFilter;
using Xunit;

namespace OrderCenter.Tests.EBFilterTests
{
    /// <summary>The list filter (EBFilterCtrl) on the portal's shipped scheme files, and the where-clause rules under it.</summary>
    [Collection("HttpHelper")]
    public class EBFilterTests
    {
        /// <summary>Copies the portal's ConfigFiles beside the runner, as the portal does at start (the _Bak copies become the live files).</summary>
        public static void PortalConfigFiles()
        {
            // ConfigFiles under the runner's StartupPath is where the filter reads its schemes.
            string dir = Path.Combine(Application.StartupPath, "ConfigFiles");
            Directory.CreateDirectory(dir);
            // The portal project's ConfigFiles folder is reached four levels up from the runner's
            // output folder; copies overwrite, and "_Bak" is dropped from the names.
            foreach (string f in Directory.GetFiles(Path.Combine(Application.StartupPath, "../../../../SelsaRo.U8.OrderCenter.Portal/ConfigFiles")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f).Replace("_Bak", "")), true);
        }

        /// <summary>
        /// Every call recopies the config files, so each filter starts from the shipped schemes;
        /// AdvConditionCount is set before Init.
        /// </summary>
        static EBFilterCtrl Filter(string id = "AllDoc")
        {
            PortalConfigFiles();
            var f = new EBFilterCtrl { FilterId = id, AdvConditionCount = 3 };
            f.Init();
            return f;
        }

        /// <summary>Runs a dialog that the filter opens: fill is called on it once it shows.</summary>
        static void OnDialog<T>(Action<T> fill) where T : Form
        {
            // A Windows Forms timer ticks through this thread's message loop, so it can fire while
            // a dialog opened by a later click is pumping messages.
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<T>().FirstOrDefault();
                // Until the dialog is open, the tick does nothing and the timer keeps polling
                // every 50 ms.
                if (dlg == null) return;
                // The timer stops before fill runs, so fill is called only once even if the dialog
                // stays open.
                t.Stop();
                fill(dlg);
            };
            t.Start();
        }

        static void Click(object target, string handler)
        {
            // Finds a private instance handler by name and calls it with null sender and event
            // args, as a click would without the UI.
            target.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, new object[] { null, null });
        }

        [Fact]
        public void CellValuesBecomeTheConditionsAndWhereClauseOfTheList()
        {
            var f = Filter();
            // The AllDoc scheme defines exactly these two cells, in this order.
            Assert.Equal(new[] { "tid", "created" }, f.DicCells.Keys);
            ((TextEdit)f.DicCells["tid"].Ctrl1).EditValue = " T1 ";
            ((DateEdit)f.DicCells["created"].Ctrl1).EditValue = "2024-01-02 00:00:00";
            // One condition per filled cell, in cell order, each holding its CellInfo and the two
            // values.
            var conditions = f.GetConditions();
            Assert.Equal(new[] { "tid", "created" }, conditions.Select(c => ((CellInfo)c["cellInfo"]).FieldName));
            // The leading and trailing spaces of " T1 " are trimmed, and an unused second value is
            // an empty string.
            Assert.Equal(new object[] { "T1", "" }, new[] { conditions[0]["value1"], conditions[0]["value2"] });
            Assert.Equal(new object[] { "2024-01-02 00:00:00", "" }, new[] { conditions[1]["value1"], conditions[1]["value2"] });
            Assert.Equal(CellRefType.DateTime, ((CellInfo)conditions[1]["cellInfo"]).RefType);
            // The clause starts with " 1=1 " so each condition can be appended with AND; the date
            // cell becomes a >= bound because only its first value is set.
            Assert.Equal(" 1=1  AND tid =  'T1' AND created >= '2024-01-02 00:00:00'", f.GetSqlWhere());
            f.ClearCondition();
            Assert.Empty(f.GetConditions());
        }

        [Fact]
        public void ReferenceListSearchesThePlatformOrderNumberItIsOpenedWith()
        {
            // The RefundRefTrade scheme is what the refund card's trade reference list uses.
            var f = Filter("RefundRefTrade");
            int refreshed = 0;
            f.RefresfDataHanleEvent += d => refreshed++;
            // Opening the reference with tid T5 fills that cell and searches straight away,
            // raising the refresh event once.
            f.GetSolutionAndSearchForRef(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumRefundRefTrade, "refundRefTrade", new Dictionary<string, object> { { "tid", "T5" } });
            Assert.Equal(1, refreshed);
            Assert.Equal("T5", f.GetConditions().Single()["value1"]);
        }

        [Fact]
        public void SavedSolutionIsListedByTheNextFilterAndRestoresItsInput()
        {
            // A random name keeps the solution file from clashing with real ones or earlier runs.
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string file = Path.Combine(Application.StartupPath, "Solutions", "AllDoc__" + name + ".xml");
            try
            {
                var f = Filter();
                ((TextEdit)f.DicCells["tid"].Ctrl1).EditValue = "T9";
                // The handler is armed before the save click because the save dialog opens during
                // that click.
                OnDialog<FrmSaveSolution>(d =>
                {
                    d.Controls.OfType<TextEdit>().Single().Text = name;
                    // Typing the name and pressing the dialog's first button saves the solution.
                    d.Controls.OfType<SimpleButton>().First().PerformClick();
                });
                Click(f, "btnSaveSolution_Click");
                Assert.True(File.Exists(file));

                // A second filter must find the saved solution on disk and show it as a
                // LblSolution control named after it.
                var g = Filter();
                var label = g.Controls.Find(name, true).OfType<LblSolution>().Single();
                LblSolution clicked = null;
                g.SolutionClick += (s, e) => clicked = (LblSolution)s;
                // Clicking the link raises SolutionClick with the label as sender and loads the
                // saved input into g.
                Click(label, "linkLabel1_LinkClicked");
                Assert.Same(label, clicked);
                Assert.Equal("T9", g.GetConditions().Single()["value1"]);
            }
            finally
            {
                // The solution file is removed even when an assertion fails, so later runs do not
                // list it.
                File.Delete(file);
            }
        }

        [Fact]
        public void ACellWithoutAnItemInTheSolutionTakesNoValueOfAnotherCell()
        {
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string file = Path.Combine(Application.StartupPath, "Solutions", "RefundDoc__" + name + ".xml");
            try
            {
                var f = Filter("RefundDoc");
                ((TextEdit)f.DicCells["refund_id"].Ctrl1).EditValue = "R1";
                OnDialog<FrmSaveSolution>(d =>
                {
                    d.Controls.OfType<TextEdit>().Single().Text = name;
                    d.Controls.OfType<SimpleButton>().First().PerformClick();
                });
                Click(f, "btnSaveSolution_Click");
                // a solution saved before the tid cell was configured
                var doc = new XmlDocument();
                doc.Load(file);
                // The tid item is removed from the saved XML so the file holds values only for the
                // other cells.
                XmlNode tid = doc.SelectSingleNode("//item[@name=\"tid\"]");
                tid.ParentNode.RemoveChild(tid);
                doc.Save(file);

                var g = Filter("RefundDoc");
                Click(g.Controls.Find(name, true).OfType<LblSolution>().Single(), "linkLabel1_LinkClicked");
                Assert.Equal("R1", g.GetConditions().Single(c => ((CellInfo)c["cellInfo"]).FieldName == "refund_id")["value1"]);
                // With no item in the file, tid stays empty and adds no condition instead of
                // taking a value meant for another cell.
                Assert.DoesNotContain(g.GetConditions(), c => ((CellInfo)c["cellInfo"]).FieldName == "tid");
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BatchSearchHandsOnTheOrderNumbersUntilTheNextNormalSearch()
        {
            var f = Filter();
            int batch = 0;
            f.BatchSearchClick += (s, e) => batch++;
            OnDialog<FrmBatchSearch>(d =>
            {
                // Mixed separators (CRLF, a full-width comma, LF) and a repeated T1 test how the
                // order numbers are split and de-duplicated.
                d.Controls.OfType<MemoEdit>().Single().Text = "T1\r\nT2，T1\n";
                d.Controls.OfType<SimpleButton>().First().PerformClick();
            });
            Click(f, "btnBatchSearch_Click");
            Assert.Equal(1, batch);
            // The batch numbers are kept under the tid key in order of first appearance, so T1 and
            // T2 each appear once.
            Assert.Equal(new[] { "T1", "T2" }, (List<string>)f.GetBatchConditions()["tid"]);
            Click(f, "btnSearch_Click");
            // A normal search drops the batch numbers, so GetBatchConditions gives null again.
            Assert.Null(f.GetBatchConditions());
        }

        /// <summary>
        /// Builds one filter cell outside any scheme; range "0" means a single input, and
        /// GenerateCellControl creates Ctrl1 (and Ctrl2 for ranges) to match the type.
        /// </summary>
        static HeadCell Cell(CellRefType type, string field, string range = "0", string fieldType = "")
        {
            var c = new HeadCell();
            c.cellInfo.EdtName = "f";
            c.cellInfo.FieldName = field;
            c.cellInfo.RefType = type;
            c.cellInfo.RangeInput = range;
            c.cellInfo.FieldType = fieldType;
            // An empty operator leaves the comparison to the CmpEnum passed to GetCellWhere.
            c.cellInfo.Operator = "";
            c.GenerateCellControl();
            return c;
        }

        [Theory]
        [InlineData(CellRefType.Text, "f", "0", "", CmpEnum.Like, "ab,cd", null, " AND (f like '%ab%' OR f like '%cd%')")]
        [InlineData(CellRefType.Text, "f", "0", "", CmpEnum.NotEqual, "O'N", null, " AND f <>  'O''N'")]
        [InlineData(CellRefType.Number, "f", "1", "", CmpEnum.Equal, "", "2.50", " AND f <= 2.50")]
        [InlineData(CellRefType.Text, "x in ([###])", "0", "string", CmpEnum.Equal, "A,B", null, " AND x in ('A','B')")]
        [InlineData(CellRefType.Time, "f", "0", "", CmpEnum.Equal, "08:30:00", null, " AND f =  '08:30:00'")]
        public void WhereClauseFollowsTheCellsTypeRangeAndTemplate(CellRefType type, string field, string range, string fieldType, CmpEnum op, string v1, string v2, string expected)
        {
            var c = Cell(type, field, range, fieldType);
            ((BaseEdit)c.Ctrl1).EditValue = v1;
            // Ctrl2 exists only for range cells, so it is set only when a second value is given.
            if (v2 != null) ((BaseEdit)c.Ctrl2).EditValue = v2;
            var sb = new StringBuilder();
            PubFuncFlt.GetCellWhere(sb, c, op);
            Assert.Equal(expected, sb.ToString());
        }

        [Fact]
        public void MultiSelectDefaultChecksOnlyTheListedValues()
        {
            var c = new HeadCell();
            c.cellInfo.EdtName = "f";
            c.cellInfo.FieldName = "f";
            c.cellInfo.RefType = CellRefType.CheckCombo;
            c.cellInfo.RangeInput = "0";
            // The expression lists both 1 and 10, so a default of 10 must not also check the item
            // 1.
            c.cellInfo.EnumExpression = "1{#}10{##}一{#}十";
            c.cellInfo.DefaultValue = "10";
            c.GenerateCellControl();
            // The control reports only the default value, "10".
            Assert.Equal("10", PubFuncFlt.GetCellCtrlValue(c));
        }

        [Fact]
        public void NumberCellWithTextStopsTheWhereClause()
        {
            var c = Cell(CellRefType.Number, "f");
            ((BaseEdit)c.Ctrl1).EditValue = "abc";
            // Text in a number cell is not quoted as a string; the conversion throws
            // FormatException out of GetCellWhere.
            Assert.Throws<FormatException>(() => PubFuncFlt.GetCellWhere(new StringBuilder(), c));
        }
    }
}
