/*
 * Comparison operators for filter conditions, ranging from equality through Like, In, NotIn and
 * Between.
 */
namespace SelsaRo.U8.OrderCenter.EBFilter
{
    /// <summary>
    /// 比较运算符
    /// </summary>
    public enum CmpEnum
    {
        Equal,
        NotEqual,
        Greater,
        GreaterEqual,
        Less,
        LessEqual,
        Like,
        In,
        NotIn,
        Between
    }
}
