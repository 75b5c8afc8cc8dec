using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.Portal;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The refund card's save through the handler the refund list hangs on the card.</summary>
    [Collection("HttpHelper")]
    public class RefundScreenTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Until disposed, answers the message boxes with OK and collects their texts in seen.</summary>
        static Timer Boxes(List<string> seen)
        {
            return ModalForms.Close(seen, ModalForms.IsMessageBox);
        }

        [Fact]
        public void RefundCardSaveAcceptedByTheServerIsKept()
        {
            using (var s = new LocalServer())
            {
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"操作成功\",\"data\":\"插入-1-条-更新-0-条\"}";
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                ConstClass.refundModifySavePubts = new Dictionary<string, string> { { "301", "ts1" } };
                PubFuncYH.brefundsave = false;
                object list = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(FrmRefundList));
                var seen = new List<string>();
                using (Boxes(seen))
                    typeof(FrmRefundList).GetMethod("FrmRefund_EventMatchRefundOrderHandleSave", Any).Invoke(list, new object[] { "{\"id\":\"301\",\"reason\":\"改了原因\"}" });
                Assert.True(PubFuncYH.brefundsave);
                JObject b = OrderListTests.Body(s, "/billoperation/doaction");
                Assert.Equal("refundModifySave", (string)b["action"]);
                Assert.Contains("改了原因", (string)b["externalData"]);
            }
        }
    }
}
