/*
 * Bundles four public collections. Each one is created empty when the object is built, so callers
 * can add to it without null checks.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// Three of the collections are keyed by the same delivery name, so one name looks up its shop
    /// IDs, ship lots and logistics map together.
    /// </summary>
    public class PrinterSetParamter
    {
        //key 配送名称，value 配送方式对应的shopID
        public Dictionary<string, List<string>> dicShopIDList = new Dictionary<string, List<string>>();

        //key 配送名称，value 配送方式对应的发货批次
        public Dictionary<string, List<string>> diccShipLotList = new Dictionary<string, List<string>>();

        //key 配送名称，Value:一个字典存放物流ID和名称
        public Dictionary<string, Dictionary<string, string>> dicshipAutoDic = new Dictionary<string, Dictionary<string, string>>();

        //所有的发货批次
        public List<string> AllShipLotList = new List<string>();
    }
}
