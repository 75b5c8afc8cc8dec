/*
 * Builds RibbonToolBar with a form code, a card type and auth codes, creates its handle, calls
 * InitMenu, and then finds buttons by name. Tests check which buttons exist or stay hidden, which
 * are enabled by auth code or admin flag, and that a click reaches ItemCommonClick.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter;
using Xunit;

namespace OrderCenter.Tests.RibbonToolBarPart
{
    /// <summary>The portal's toolbar: buttons from the menu code and card type, gated by the auth codes.</summary>
    public class RibbonToolBarTests
    {
        static ToolStripItem Button(RibbonToolBar bar, string name)
        {
            // Searches every ToolStrip inside the bar's child controls; it returns null when no
            // item has the name, which the Null asserts rely on.
            return bar.Controls.Cast<Control>().SelectMany(d => d.Controls.OfType<ToolStrip>())
                .SelectMany(t => t.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Name == name);
        }

        [Fact]
        public void OrderListButtonsRaiseItemCommonClickAndTemporarilyHiddenOnesStayHidden()
        {
            var bar = new RibbonToolBar { cFormCode = "NewEB1020", enumType = "tradeaudit", authCodes = new List<string>() };
            var clicked = new List<string>();
            bar.CreateControl();
            bar.ItemCommonClick += (s, e) => clicked.Add(e.Item.Name.ToLower());
            bar.InitMenu();
            Button(bar, "bizaudit").PerformClick();
            Assert.Equal(new[] { "bizaudit" }, clicked);
            // webtest exists but is not Available, whereas refconfirm is never added at all.
            Assert.False(Button(bar, "webtest").Available);
            Assert.Null(Button(bar, "refconfirm"));
            Assert.True(bar.bEnableModify);
        }

        [Theory]
        [InlineData(false, null, false)]
        [InlineData(false, "ECRefundDeal017", true)]
        [InlineData(true, null, true)]
        public void RefundSourceColumnSetNeedsItsAuthCodeUnlessAdmin(bool admin, string code, bool enabled)
        {
            var bar = new RibbonToolBar { cFormCode = "NewEB1046", enumType = "RefundSourceDoc", bAdmin = admin };
            // A null list covers the case of no auth codes; the rows require ECRefundDeal017 or
            // admin for colset to be enabled.
            bar.authCodes = code == null ? null : new List<string> { code };
            bar.CreateControl();
            bar.InitMenu();
            Assert.Equal(enabled, Button(bar, "colset").Enabled);
            Assert.NotNull(Button(bar, "refundmatch"));
            Assert.Null(Button(bar, "add"));
        }
    }
}
