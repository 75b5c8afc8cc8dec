/*
 * Holds system switches as booleans, each false until set, so an unset switch reads as off.
 */
namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 系统开关
    /// </summary>
    public class SysyemSwitch
    {
        public bool bSensitiveDataEncryption { get; set; }
        public bool isGiftCal { get; set; }
        public bool isTransTradeByCainiaoShip { get; set; }
        public bool TradeOrderAuth { get; set; }
        public bool isAuditByMQ { get; set; }
        
    }
}
