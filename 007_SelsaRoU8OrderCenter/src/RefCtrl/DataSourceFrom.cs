namespace SelsaRo.U8.OrderCenter.RefCtrl
{
    /// <summary>
    /// 数据来源，DB：是从U8数据源直接获取，API：通过接口获取
    /// </summary>
    public enum DataSourceFrom
    {
        /// <summary>
        /// Values are explicit, so stored or serialized numbers keep their meaning.
        /// </summary>
        DB=0,
        API=1,
        // 以下来源在EBRefCtrl中均按DB方式（参照配置的SQL）取数
        RefCtrlData=2,
        LocalData=3,
        Query=4,
        Sql=5,
        NC=6,
        CS=7,
        From_WebService=8,
        OMSRef=9
    }
}
