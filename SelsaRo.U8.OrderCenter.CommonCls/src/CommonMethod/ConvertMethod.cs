/*
 * Turns text into a double using the current culture's format. Null, empty or non-numeric text
 * such as "abc" gives 0.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// 类型转换
    /// </summary>
    public static class ConvertMethod
    {
        /// <summary>
        /// 转为double，空或非数字为0
        /// </summary>
        public static double ConvertToDouble(string value)
        {
            double result;
            return double.TryParse(value, out result) ? result : 0;
        }
    }
}
