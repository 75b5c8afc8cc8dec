/*
 * A two-value choice between batch-number lookup and serial-number lookup.
 */
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 批号/序列号参照类型（frmBatchNoRef）
    /// </summary>
    public enum RefType
    {
        RefBatch,
        RefSN
    }
}
