using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.Model {

    /// <summary>
    /// 查询预计占用数据查询模型
    /// </summary>
    public class StockModel {
        /// <summary>
        /// 商品ID
        /// </summary>
        public string citemId { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public string whcode { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public string whId { get; set; }
    }

    /// <summary>
    /// 实际可用量结果
    /// </summary>
    public class StockResult {
        /// <summary>
        /// 预计到货量
        /// </summary>
        public string preecqty { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public string citemId { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string whcode { get; set; }

        /// <summary>
        /// 预计可用量
        /// </summary>
        public string ecavailableqty { get; set; }

        /// <summary>
        /// 当前现存量
        /// </summary>
        public string currentqty { get; set; }

        /// <summary>
        /// 实际可用量
        /// </summary>
        public string availableqty { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public string whId { get; set; }
    }

    /// <summary>
    /// Wrapper matching a reply whose stock rows sit under stockResultList.
    /// </summary>
    public class StockRoot {
        public List<StockResult> stockResultList { get; set; }
    }
}
