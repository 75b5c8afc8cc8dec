/*
 * Holds dashboard figures: IndexDataModel carries one count per order, refund or warehouse queue,
 * and IndexException describes one card with its title, action, read state and count.
 */
namespace SelsaRo.U8.OrderCenter.Portal.Model {
    public class IndexDataModel {
        /// <summary>
        /// Every count here is a string, so callers must parse it before doing arithmetic, and a
        /// null or empty value is not turned into zero.
        /// </summary>
        public string unPaymentCount { get; set ; }

        public string unAuditCount { get; set; }

        public string unShipCount { get; set; }

        public string shipCount { get; set; }

        public string holdCount { get; set; }

        public string refundMoneyCount { get; set; }

        public string refundGoodCount { get; set; }

        public string refundAudit { get; set; }

        public string refundExchange { get; set; }

        public string refundUninound { get; set; }

        public string deliveryWarning { get; set; }

        public string refundSourceJDUnapprove { get; set; }

        public string refundSourceJDUninbound { get; set; }

        public string refundOrderListJD { get; set; }

        public string WmsUntransform { get; set; }

        public string WmsInterceptFailOrder { get; set; }

        public string WmsUnsendgoods { get; set; }

        public string WmsUninbound { get; set; }

        public string UnfinanceApprove { get; set; }

        public string ToChangeOrder { get; set; }
    }

    /// <summary>
    /// All fields are strings, including isRead, num and created, so no boolean, number or date
    /// check happens here.
    /// </summary>
    public class IndexException {
        public string title { get; set; }

        public string action { get; set; }

        public string isRead { get; set; }

        public string cardType { get; set; }

        public string num { get; set; }

        public string created { get; set; }
    }
}
