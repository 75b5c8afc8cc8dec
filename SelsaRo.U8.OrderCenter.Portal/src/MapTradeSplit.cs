/*
 * Request shapes for four ways of splitting an order's goods, filled by ModelMap from grid rows.
 * SplitByHand rows carry original, split and remaining quantities plus a group key; SplitByLarge
 * lists item code, item id and quantity and has no type field; SplitBySku names goods only;
 * SplitBySkuNum adds a quantity per row. Quantities are strings, and ModelMap sets type to
 * "splitByHand", "splitByGoods" or "splitByCount".
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal
{
    #region 手工拆分
    public class SplitByHand
    {
        public string code { get; set; }
        public string originalQuantity { get; set; }
        public string splitQuantity { get; set; }
        public string remianQuantity { get; set; }
        public string splitGroup { get; set; }       
    }

    /// <summary>
    /// 手工拆分
    /// </summary>
    public class TradeSpiltData
    {
        public List<SplitByHand> goods { get; set; }
        public string type { get; set; }
    }
    #endregion

    #region 商品大单拆分

    public class SplitByLargeData
    {
        public string code { get; set; }
        public string splitQuantity { get; set; }
        public string itemid { get; set; }
    }
    /// <summary>
    /// 商品大单拆分
    /// </summary>
    public class SplitByLarge
    {
        public List<SplitByLargeData> data { get; set; }
    }
    #endregion

    #region 按商品拆分

    public class SplitBySkuData
    {
        public string code { get; set; }
    }
    /// <summary>
    /// 按商品拆分
    /// </summary>
    public class SplitBySku
    {
        public List<SplitBySkuData> goods { get; set; }
        public string type { get; set; }
    }
    #endregion

    #region 按数量拆分
    public class SplitBySkuNumData
    {
        public string code { get; set; }
        public string splitQuantity { get; set; }
    }

    /// <summary>
    /// 按数量拆分
    /// </summary>
    public class SplitBySkuNum
    {
        public List<SplitBySkuNumData> goods { get; set; }
        public string type { get; set; }
    }
    #endregion
}
