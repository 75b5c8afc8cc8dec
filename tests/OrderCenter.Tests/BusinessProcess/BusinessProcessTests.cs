/*
 * Runs the business processes as the ERP host calls them, with an ObjParam built from environment
 * variables and a login context while no database answers at 127.0.0.1. Each test takes a fresh
 * ObjParam from NewParam. The checks cover values derived from it, messages that guards return
 * before any database work, events that end in failure, and the XML step that turns gift
 * promotions into order lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SelsaRo.U8.Framework.LoginContext;
using SelsaRo.U8.OrderCenter.BusinessProcess;
using Xunit;

namespace OrderCenter.Tests.BusinessProcess
{
    /// <summary>The business processes as the ERP host drives them, with no SQL Server on this machine.</summary>
    public class BusinessProcessTests
    {
        /// <summary>
        /// The environment variables are process-wide and are set again on every call, so all tests
        /// share one user and one connection string. Connect Timeout=1 keeps each failed connection
        /// attempt short.
        /// </summary>
        static ObjParam NewParam(params string[] autoIds)
        {
            // 平台登录替身从这里取用户；127.0.0.1上没有数据库
            Environment.SetEnvironmentVariable("U8ConnString", "Provider=SQLOLEDB;Data Source=127.0.0.1;Initial Catalog=UFDATA_001;User ID=sa;Password=;Connect Timeout=1;X=");
            Environment.SetEnvironmentVariable("U8UserName", "demo");
            // 日志文件已存在时不再调用Windows的授权命令
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "EB");
            // Appending an empty string creates EB/EBLog.txt under the base directory when it is
            // absent and leaves an existing file unchanged.
            File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "EB/EBLog.txt", "");
            ObjParam p = new ObjParam();
            p.LoginInfo = new LoginInfo(new CalledContext { token = "tok-1", TaskID = "task-9" });
            p.AutoIDArray = autoIds;
            return p;
        }

        /// <summary>
        /// Records every event passed to it. The test loop calls it itself after each DoEvent.
        /// </summary>
        class RecordingListener : IListener
        {
            public List<IEvent> Seen = new List<IEvent>();
            public void ActionCompleted(IEvent e) { Seen.Add(e); }
        }

        [Fact]
        public void ParamsCarryTheHostsTokenTaskAndIds()
        {
            ObjParam p = NewParam("7", "8");
            Assert.Equal("tok-1", p.User_Token);
            Assert.Equal("task-9", p.TaskID);
            Assert.Equal(new[] { "7", "8" }, p.AutoIDList);
            // The expected .NET connection string is the host's string without its Provider part
            // and without the trailing X= key.
            Assert.Equal("Data Source=127.0.0.1;Initial Catalog=UFDATA_001;User ID=sa;Password=;Connect Timeout=1;", p.LoginInfo.ConnectionStringForNet);
            // Setting TaskID on the parameter writes through to the login context it was built
            // from.
            p.TaskID = "t2";
            Assert.Equal("t2", p.LoginInfo.Context.TaskID);
        }

        [Fact]
        public void OperationWithoutDatabaseReturnsTheErrorText()
        {
            TradeOperatorBP bp = new TradeOperatorBP { ObjParam = NewParam("1") };
            // With no database, Confirm is expected to return a non-empty error text rather than
            // throw, and that text must not mention cmd.exe.
            string msg = bp.Confirm();
            Assert.NotEqual("", msg);
            Assert.DoesNotContain("cmd.exe", msg);
        }

        [Fact]
        public void HandSplitRejectsRulesItCannotParse()
        {
            TradeOperatorBP bp = new TradeOperatorBP { ObjParam = NewParam("1") };
            string code = null;
            // An empty rule array gives the empty-rules message. Entries that yield no rule give
            // the cannot-parse message, and code, passed in as null, comes back as an empty
            // string.
            Assert.Equal("拆分规则不能为空", bp.HandSplitOrder(1, "0", new string[0], ref code));
            Assert.Equal("根据传入的拆分规则数据无法解析出拆分规则", bp.HandSplitOrder(1, "0", new[] { "5##9##1", null, "" }, ref code));
            Assert.Equal("", code);
        }

        [Fact]
        public void GuardsAnswerBeforeTheDatabase()
        {
            // With no auto IDs, each guard answers at once: merge and delete report nothing to do,
            // and AutoMergeBeforeBizApprove returns an empty string. A single ID with no shop gets
            // the empty-shop message.
            ObjParam p = NewParam();
            Assert.Equal("没有需要合并的订单", EBPubClass.Merge(p));
            Assert.Equal("没有需要删除的订单", EBPubClass.TradeDelete(p));
            Assert.Equal("", EBPubClass.AutoMergeBeforeBizApprove(p));
            Assert.Equal("店铺不能为空", EBPubClass.Merge(NewParam("3")));
            Assert.Equal("O2O传入信息为空，无法退货", new TradeOperatorBP { ObjParam = p }.O2Orefund());
        }

        [Fact]
        public void EventsRunTheirProcessAndHandTheResultToTheListener()
        {
            ObjParam p = NewParam();
            RecordingListener listener = new RecordingListener();
            IEvent[] events = { new CloseEvent(p, false), new ShipConfirmEvent(p, false), new TradeUnPostEvent(p, true),
                new RefundUnApproveEvent(p, false), new RefundRefuseEvent(p, false), new RefundMergeConfirmEvent(p, false) };
            foreach (IEvent e in events)
            {
                // EventSuccessd is set to true before each DoEvent, so the final assert proves
                // that DoEvent itself writes false without a database, rather than the flag
                // keeping its default.
                e.EventSuccessd = true;
                e.DoEvent();
                listener.ActionCompleted(e);
            }
            Assert.Equal(events.Length, listener.Seen.Count);
            Assert.All(listener.Seen, e => { Assert.Same(p, e.ObjParam); Assert.False(e.EventSuccessd); });
        }

        [Fact]
        public void GiftPromotionsBecomeOrderLinesOfTheDownloadedTrade()
        {
            XmlDocument doc = new XmlDocument();
            // One trade has one order line and two promotions. P9 names gift G5, while P8's
            // gift_item_id is the text null. The asserts expect two order lines, the second a gift
            // line with Oid P9, so P8 adds no line, and both promotion_details are kept.
            doc.LoadXml("<trades><trade><tid>T1</tid><num>2</num><orders><order><oid>O1</oid><num>2</num></order></orders>"
                + "<promotion_details><promotion_detail><promotion_id>P9</promotion_id><gift_item_id>G5</gift_item_id><gift_item_name>cup</gift_item_name><gift_item_num>1</gift_item_num></promotion_detail>"
                + "<promotion_detail><promotion_id>P8</promotion_id><gift_item_id>null</gift_item_id></promotion_detail></promotion_details></trade></trades>");
            string xml = PreprocessXml.PromotionToOrder(doc);
            List<Trade> trades = new List<Trade>();
            Assert.True(Parser.TradeXmlToObject(xml, "trades", "trade", trades));
            Trade t = Assert.Single(trades);
            Assert.Equal("T1", t.Tid);
            Assert.Equal(2, t.Orders.Count);
            Assert.Equal("P9", t.Orders[1].Oid);
            Assert.True(t.Orders[1].IsGift);
            Assert.Equal(2, t.promotion_details.Count);
            // A document whose root is not trades gives the plain text "no trades" instead of XML.
            doc.LoadXml("<refunds/>");
            Assert.Equal("no trades", PreprocessXml.PromotionToOrder(doc));
        }

        [Fact]
        public void GiftLineKeepsThePromotionItBelongsTo()
        {
            XmlDocument doc = new XmlDocument();
            // With an empty orders element the gift line is the only order, and it records P9 in
            // belongProductsPromoID.
            doc.LoadXml("<trades><trade><tid>T1</tid><orders/><promotion_details><promotion_detail><promotion_id>P9</promotion_id>"
                + "<gift_item_id>G5</gift_item_id><gift_item_num>1</gift_item_num></promotion_detail></promotion_details></trade></trades>");
            List<Trade> trades = new List<Trade>();
            Parser.TradeXmlToObject(PreprocessXml.PromotionToOrder(doc), "trades", "trade", trades);
            Assert.Equal("P9", Assert.Single(trades[0].Orders).belongProductsPromoID);
        }
    }
}
