namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 单据表头栏目信息（取自单据模板的一行）
    /// </summary>
    public class HeadCellInfo
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string fieldname { get; set; }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string carditemname { get; set; }
        /// <summary>
        /// 字段类型（4数值，5日期，7时间）
        /// </summary>
        public string fieldtype { get; set; }
        /// <summary>
        /// 字段值
        /// </summary>
        public string fieldvalue { get; set; }
        /// <summary>
        /// 格式
        /// </summary>
        public string formatdata { get; set; }
        /// <summary>
        /// 小数位数
        /// </summary>
        public int numpoint { get; set; }
        /// <summary>
        /// 横坐标
        /// </summary>
        public int cox { get; set; }
        /// <summary>
        /// 纵坐标
        /// </summary>
        public int coy { get; set; }
        /// <summary>
        /// 分组
        /// </summary>
        public int groupid { get; set; }
        /// <summary>
        /// 占用列数
        /// </summary>
        public int colwidth { get; set; }
        /// <summary>
        /// 是否可修改
        /// </summary>
        public bool canmodify { get; set; }
        /// <summary>
        /// 是否必输
        /// </summary>
        public string isnull { get; set; }
        /// <summary>
        /// 是否枚举
        /// </summary>
        public bool isenum { get; set; }
        public string enumtype { get; set; }
        public string enumtypestring { get; set; }
        /// <summary>
        /// 参照标识
        /// </summary>
        public string refid { get; set; }
        public string refertype { get; set; }
        /// <summary>
        /// 参照返回字段（json）
        /// </summary>
        public string cRefRetId { get; set; }
        /// <summary>
        /// 是否自定义项
        /// </summary>
        public bool bSelfDefine { get; set; }
        public string realControlType { get; set; }
    }
}
