/*
 * Holds one trade order as flat properties and is carried as the data of HeadAndBodyData. Money
 * and flag fields are int and time fields are non-nullable DateTime. An unset value therefore
 * reads as 0 or default(DateTime) and cannot be told apart from a real zero.
 */
using System;
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model {
    public class Data {
        /// <summary>
        /// Stays null unless assigned, because nothing here initialises it.
        /// </summary>
        public List<TradeOrderOperation> tradeOrderOperation { get; set; }

        /// <summary>
        /// Like every fee field here it is an int, so only whole amounts fit.
        /// </summary>
        public int adjust_fee { get; set; }

        public int received_payment { get; set; }

        public DateTime dFinAuditTime { get; set; }

        public string tid { get; set; }

        public string invoice_name { get; set; }

        public int point_fee { get; set; }

        public int total_fee { get; set; }

        public string cExpressCode { get; set; }

        public DateTime modified { get; set; }

        public int payment { get; set; }

        public int id { get; set; }

        public string receiver_country { get; set; }

        public int seller_cod_fee { get; set; }

        public int commission_fee { get; set; }

        public int cod_fee { get; set; }

        public string cConfirmer { get; set; }

        public string buyer_message { get; set; }

        public string seller_memo { get; set; }

        public DateTime created { get; set; }

        public int buyer_cod_fee { get; set; }

        public DateTime pay_time { get; set; }

        public int real_point_fee { get; set; }

        /// <summary>
        /// Used as a flag but typed int, so no range is enforced and any value is accepted.
        /// </summary>
        public int has_post_fee { get; set; }

        public int coupon_fee { get; set; }

        public int cExpressCoID { get; set; }

        public int tenant_id { get; set; }

        public DateTime dBizAuditTime { get; set; }

        public string receiver_city { get; set; }

        public string shipping_type { get; set; }

        public int cShopID { get; set; }

        public int discount_fee { get; set; }

        public string receiver_state { get; set; }

        /// <summary>
        /// A single string, not a list of entries.
        /// </summary>
        public string cApproveLog { get; set; }

        public string receiver_zip { get; set; }

        public int express_agency_fee { get; set; }

        public string receiver_name { get; set; }

        /// <summary>
        /// Another int flag, and nothing limits it to 0 and 1.
        /// </summary>
        public int isInvoice { get; set; }

        public int org { get; set; }

        public string receiver_district { get; set; }

        public string receiver_town { get; set; }

        public DateTime end_time { get; set; }

        public string receiver_mobile { get; set; }

        public string buyer_nick { get; set; }

        public string receiver_address { get; set; }

        public string receiver_phone { get; set; }

        public string trade_memo { get; set; }

        /// <summary>
        /// Like the other audit and confirm times, it stays default(DateTime) when never set.
        /// </summary>
        public DateTime dConfirmTime { get; set; }

        public string cTradeCode { get; set; }
    }
}
