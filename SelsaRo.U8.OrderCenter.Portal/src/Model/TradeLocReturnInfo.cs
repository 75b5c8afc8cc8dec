/*
 * Splits results into two string lists, and each stays null unless set.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model {
    public class TradeLocReturnInfo {
        public List<string> successSet { get; set; }
        public List<string> failSet { get; set; }
    }
}
