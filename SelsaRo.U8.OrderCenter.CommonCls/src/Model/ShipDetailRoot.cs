/*
 * Wraps the shipment detail rows that belong to a return row.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 退货行对应的发货明细
    /// </summary>
    public class ShipDetailRoot
    {
        public List<ShipDetailRootItem> shipDetailRoot { get; set; }
    }
}
