/*
 * Lists inspection outcomes; No is first, so it is the default.
 */
namespace SelsaRo.U8.OrderCenter.Portal.Inspection
{
    /// <summary>
    /// 异常情况
    /// </summary>
    public enum ExpectionEnum
    {
        No , SkuError, ScanError , OrderRepeat , NotExistsOrder, FliterError
    }
}
