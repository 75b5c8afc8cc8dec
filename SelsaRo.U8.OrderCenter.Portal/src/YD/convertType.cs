/*
 * Names conversion targets: DataSet, DataTable, dictionary, string or boolean.
 */
namespace SelsaRo.U8.OrderCenter.Portal.YD
{
    /// <summary>
    /// 转换类型
    /// </summary>
    public enum convertType
    {
        toDataSet,
        toDataTable,
        toDictionary,
        toString,
        toBoolean
    }
}
