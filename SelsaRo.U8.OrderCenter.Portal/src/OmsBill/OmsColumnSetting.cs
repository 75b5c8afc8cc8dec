/*
 * Describes one column-layout entry: the view to request (billno), the container group to extract
 * from it (schamegroup), the part of the bill it covers (billtype), the loaded column table, and
 * the key that names its local XML cache file.
 */
using System.Data;

namespace SelsaRo.U8.OrderCenter.Portal.OmsBill
{
    public class OmsColumnSetting
    {
        /// <summary>
        /// oms.view对应的key
        /// </summary>
        public string billno
        {
            get;
            set;
        }



        /// <summary>
        /// view中schamegroup的值
        /// </summary>
        public string schamegroup
        {
            get;
            set;
        }

        /// <summary>
        /// 单据"list","head","body","service","promotion"
        /// </summary>
        public string billtype
        {
            get;
            set;
        }

        /// <summary>
        /// 单据栏位
        /// </summary>
        public DataTable columnset
        {
            // Has no initializer here; it must hold a DataTable before ReadCacheFile reads into
            // it.
            get;
            set;
        }
        /// <summary>
        /// 本地存储文件名
        /// </summary>
        public string key
        {
            get;
            set;
        }
    }
}
