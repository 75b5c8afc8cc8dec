namespace SelsaRo.U8.OrderCenter.HttpHelper
{
    /// <summary>
    /// 用于获取单条数据
    /// </summary>
    public class SimpleVORef
    {
        /// <summary>
        /// 获取单条数据的条件字段，如：Staffcode
        /// </summary>
        public string field{ get; set; }

        /// <summary>
        /// 获取单条数据的条件操作符，如：=
        /// </summary>
        public string op { get; set; }

        /// <summary>
        /// 获取单条数据的条件值，如：Staffcode="EMP00001"
        /// </summary>
        public string value1 { get; set; }
    }
}
