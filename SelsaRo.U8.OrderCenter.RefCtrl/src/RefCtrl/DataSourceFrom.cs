/*
 * Names where reference data comes from; caller-facing aliases share the DB or API value.
 */
namespace SelsaRo.U8.OrderCenter.RefCtrl
{
    /// <summary>
    /// 数据来源，DB：是从U8数据源直接获取，API：通过接口获取
    /// </summary>
    public enum DataSourceFrom
    {
        /// <summary>
        /// Zero makes DB the default for an unset field.
        /// </summary>
        DB=0,
        API=1,
        // 以下为调用方使用的来源名称，取数方式同DB（按参照配置的SQL）或API（参照接口）
        RefCtrlData=DB,
        LocalData=DB,
        Query=DB,
        Sql=DB,
        NC=DB,
        CS=DB,
        From_WebService=API,
        OMSRef=API
    }
}
