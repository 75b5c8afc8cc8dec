/*
 * Checks shared-library helpers with literal inputs: enum numbers, SetColData turning
 * column-setting JSON into text tables, XMLNewHelper editing an XML file by XPath, and
 * FileUtilHelper.ClearDirectory. The file tests each work in a fresh temporary file or folder and
 * delete it at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using Xunit;

namespace OrderCenter.Tests.CommonCls
{
    /// <summary>The shared library's card types, column settings and local config files.</summary>
    public class CommonClsTests
    {
        [Fact]
        public void CardTypeEnumHoldsTheOldPortalValuesWithTheirNumbersAndTheCodesValues()
        {
            Assert.Equal(10, (int)enumCardType.AllDoc);
            Assert.Equal(30, (int)enumCardType.RefundSFWMS);
            // Enum.IsDefined with a string checks member names, so this asserts that a member
            // named 处理中心已处理列表 exists.
            Assert.True(Enum.IsDefined(typeof(enumCardType), "处理中心已处理列表"));
        }

        [Fact]
        public void ColumnSettingsBecomeTextTables()
        {
            // JSON values become text cells: true becomes "true", 150 becomes "150", null becomes
            // DBNull and "1" stays "1". The second row's bHidden is a column the first row lacks.
            string group = "{\"code\":200,\"data\":[{\"cName\":\"tid\",\"bShowIt\":true,\"iColWidth\":150,\"cCaption\":null},{\"cName\":\"memo\",\"bHidden\":\"1\"}]}";
            var head = new SetColData(group).GetHeadColSet();
            Assert.Equal("true", head.Rows[0]["bShowIt"]);
            Assert.Equal("150", head.Rows[0]["iColWidth"]);
            Assert.Equal(DBNull.Value, head.Rows[0]["cCaption"]);
            Assert.Equal("1", head.Rows[1]["bHidden"]);

            // The body group sits inside the page container. Asking only for "body" yields one
            // table named body, with rows b then c, and Table_3 is left out.
            string view = "{\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"Table_3\",\"controls\":[{\"cName\":\"a\"}]},"
                + "{\"cGroupCode\":\"page\",\"containers\":[{\"cGroupCode\":\"body\",\"controls\":[{\"cName\":\"b\"},{\"cName\":\"c\"}]}]}]}}}}";
            var ds = new SetColData(view).GetBodyCloSet(new List<string> { "body" });
            Assert.Equal(1, ds.Tables.Count);
            Assert.Equal("c", ds.Tables["body"].Rows[1]["cName"]);
        }

        [Fact]
        public void FilterConfigNodesAreAddedAndReplaced()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<root><filter><items><item name=\"x\"/></items></filter></root>");
            // Item x is removed, item d1 is added with two attributes, and then an enum child is
            // added with the text and an empty enumtype attribute. The space before = in the XPath
            // still selects d1.
            XMLNewHelper.DeleteXmlNodeByXPath(file, "/root/filter/items/item[@name=\"x\"]");
            XMLNewHelper.CreateXmlNodeByXPath(file, "/root/filter/items", "item", "", new Dictionary<string, string> { { "name", "d1" }, { "reftype", "4" } });
            XMLNewHelper.CreateXmlNodeByXPath(file, "/root/filter/items/item[@name =\"d1\"]", "enum", "{#}A{##}{#}A", "enumtype", "");
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("<items><item name=\"d1\" reftype=\"4\"><enum enumtype=\"\">{#}A{##}{#}A</enum></item></items>", doc.SelectSingleNode("/root/filter/items").OuterXml);
            File.Delete(file);
        }

        [Fact]
        public void ClearDirectoryKeepsTheListedFilesGivenWithBackslashes()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "loginInfo.xml"), "");
            File.WriteAllText(Path.Combine(dir, "a.xml"), "");
            File.WriteAllText(Path.Combine(dir, "sub", "b.xml"), "");
            // The keep list spells the path with a backslash. The assert expects loginInfo.xml
            // kept under its Path.Combine form, with a.xml and sub/b.xml removed.
            FileUtilHelper.ClearDirectory(dir, new List<string> { dir + "\\loginInfo.xml" });
            Assert.Equal(new[] { Path.Combine(dir, "loginInfo.xml") }, Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            Directory.Delete(dir, true);
        }
    }
}
